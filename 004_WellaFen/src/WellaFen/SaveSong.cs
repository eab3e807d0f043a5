using System.IO;
using System.IO.Compression;
using System.Xml.Serialization;

namespace WellaFen
{
    /// <summary>
    /// Writes a song or an instrument as XML inside a GZip stream. The serializer and streams are
    /// static fields shared by both save paths, so concurrent saves would clash.
    /// </summary>
    static class SaveSong
    {
        static private XmlSerializer formatter = null;
        static private Stream fileStream = null;
        static private GZipStream gzip = null;

        static private string currentSongVersionHeader = "WellaFenSong 1.0a";
        static private string currentInstrumentVersionHeader = "WellaFenInstrument 1.0a";

        /// <summary>
        /// Saves the song file.
        /// </summary>
        /// <param name="song">The song to save.</param>
        /// <returns>True is saving is complete.</returns>
        public static bool SaveSongFile(Song song, string path)
        {
            // Returns false if serialization or file creation throws; the exception itself is
            // discarded.
            bool ret = true;

            // Always saves to the latest version.
            song.Version = currentSongVersionHeader;

            try
            {
                formatter = new XmlSerializer(typeof(Song));
                // Writes to song.FileName, not to the path parameter.
                fileStream = new FileStream(song.FileName, FileMode.Create, FileAccess.Write, FileShare.None);
                gzip = new GZipStream(fileStream, CompressionMode.Compress, false);
                formatter.Serialize(gzip, song);
                // The modified flag is reset only after serialization succeeds.
                song.ResetSongModified();
            }

            catch
            {
                ret = false;
            }

            finally
            {
                // Static fields keep the streams from the previous save, so after a failed open
                // this may flush and close an old, already closed stream.
                if (gzip != null)
                {
                    gzip.Flush();
                    gzip.Close();
                }

                if (fileStream != null)
                {
                    fileStream.Close();
                    fileStream.Dispose();
                }
            }

            return ret;
        }

        private static bool WriteInstrument(string filename, Instrument instr)
        {
            bool ret = true;

            // The instrument's version is overwritten with the current header before writing.
            instr.Version = currentInstrumentVersionHeader;
            try
            {
                formatter = new XmlSerializer(typeof(Instrument));
                fileStream = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.None);
                gzip = new GZipStream(fileStream, CompressionMode.Compress, false);
                formatter.Serialize(gzip, instr);
            }

            catch
            {
                ret = false;
            }

            finally
            {
                if (gzip != null)
                {
                    gzip.Flush();
                    gzip.Close();
                }

                if (fileStream != null)
                {
                    fileStream.Close();
                    fileStream.Dispose();
                }
            }

            return ret;
        }

        public static bool SaveInstrument(string filename, Instrument instr)
        {
            return WriteInstrument(filename, instr);
        }
    }
}
