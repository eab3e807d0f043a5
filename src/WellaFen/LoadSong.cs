/*
 * Reads a gzip-compressed XML file back into a Song or an Instrument using XmlSerializer. Any
 * exception while opening or deserializing yields null instead of an object. The streams live in
 * static fields shared by both methods and are closed and cleared in the finally block whether or
 * not loading worked.
 */
using System.Xml.Serialization;
using System.IO;
using System.IO.Compression;

namespace WellaFen
{
    static class LoadSong
    {
        #region Attributes
        /// <summary>
        /// The last song loaded; it is null after a failed load.
        /// </summary>
        private static Song song = null;

        // Serializing declarations and variables
        static XmlSerializer formatter = null;
        static GZipStream gzip = null;
        static FileStream fileStream = null;
        #endregion

        #region Functions
        public static Song LoadSongFile(string filename)
        {
            try
            {
                // Init XML serializer
                formatter = new XmlSerializer(typeof(WellaFen.Song));
                // Stream declarations
                fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.None);
                // The file is opened with no sharing, so other attempts to open it fail while it
                // is read.
                gzip = new GZipStream(fileStream, CompressionMode.Decompress, false);

                // Create Song
                song = (Song)formatter.Deserialize(gzip);
                // A freshly loaded song starts with no pending changes.
                song.ResetSongModified();
            }
            catch
            {
                song = null;
            }
            finally
            {
                // Closes all my streams
                if (gzip != null)
                {
                    // Each stream is reset to null so the next call, of either method, starts with
                    // none.
                    gzip.Flush();
                    gzip.Close();
                    gzip = null;
                }
                if (fileStream != null)
                {
                    fileStream.Close();
                    fileStream.Dispose();
                    fileStream = null;
                }
            }
            return song;
        }

        public static Instrument LoadInstrument(string filename)
        {
            Instrument instrument;
            try
            {
                // Init XML serializer
                formatter = new XmlSerializer(typeof(WellaFen.Instrument));
                // Stream declarations
                fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.None);
                gzip = new GZipStream(fileStream, CompressionMode.Decompress, false);

                // Create Instrument
                instrument = (Instrument)formatter.Deserialize(gzip);
            }
            catch
            {
                // Failure at any step, such as a missing file or XML that does not match
                // Instrument, returns null.
                instrument = null;
            }
            finally
            {
                // Closes all my streams
                if (gzip != null)
                {
                    gzip.Flush();
                    gzip.Close();
                    gzip = null;
                }
                if (fileStream != null)
                {
                    fileStream.Close();
                    fileStream.Dispose();
                    fileStream = null;
                }
            }
            return instrument;
        }
        #endregion
    }
}
