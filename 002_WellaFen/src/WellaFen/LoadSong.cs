using System.Xml.Serialization;
using System.IO;
using System.IO.Compression;

namespace WellaFen
{
    /// <summary>
    /// Reads gzip-compressed XML saved files back into Song and Instrument objects, returning null
    /// instead of throwing when anything goes wrong.
    /// </summary>
    static class LoadSong
    {
        private static XmlSerializer formatter = null;
        private static GZipStream gzip = null;
        private static FileStream fileStream = null;
        private static Song song;

        public static Song LoadSongFile(string filename)
        {
            try
            {
                // The serializer, streams and result live in static fields, so two loads must not
                // run at once.
                formatter = new XmlSerializer(typeof(Song));
                fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.None);
                gzip = new GZipStream(fileStream, CompressionMode.Decompress, false);
                song = (Song)formatter.Deserialize(gzip);
                // A song that has just been read from disk starts out as unmodified.
                song.ResetSongModified();
            }
            catch
            {
                // Any failure, whether a missing file, bad gzip data or XML that does not match,
                // gives a null song.
                song = null;
            }
            finally
            {
                // The gzip stream was opened without leaveOpen, so closing it also closes the
                // file; the second close is harmless.
                if (gzip != null) { gzip.Flush(); gzip.Close(); }
                if (fileStream != null) { fileStream.Close(); fileStream.Dispose(); }
            }
            return song;
        }

        public static Instrument LoadInstrument(string filename)
        {
            Instrument instrument;
            try
            {
                formatter = new XmlSerializer(typeof(Instrument));
                fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.None);
                gzip = new GZipStream(fileStream, CompressionMode.Decompress, false);
                instrument = (Instrument)formatter.Deserialize(gzip);
            }
            catch
            {
                instrument = null;
            }
            finally
            {
                if (gzip != null) { gzip.Flush(); gzip.Close(); }
                if (fileStream != null) { fileStream.Close(); fileStream.Dispose(); }
            }
            return instrument;
        }

    }
}
