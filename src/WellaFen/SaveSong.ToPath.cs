using System.IO;
using System.IO.Compression;
using System.Xml.Serialization;

namespace WellaFen
{
    /// <summary>
    /// Writes a song or an instrument as XML inside a GZip stream. The serializer and streams are
    /// static fields shared by both save paths, so concurrent saves would clash.
    /// </summary>
    static partial class SaveSong
    {
        static private string currentSongVersionHeader = "WellaFenSong 1.0a";

        /// <summary>
        /// Saves the song file to the given path.
        /// </summary>
        /// <param name="song">The song to save.</param>
        /// <param name="path">The file to write.</param>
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
                fileStream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None);
                gzip = new GZipStream(fileStream, CompressionMode.Compress, false);
                formatter.Serialize(gzip, song);
                // Closing the gzip stream writes the rest of the file, so it is part of the save.
                CloseGzip();
                // The modified flag is reset only after the file is written.
                song.ResetSongModified();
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
                    gzip = null;
                }

                if (fileStream != null)
                {
                    fileStream.Close();
                    fileStream.Dispose();
                    fileStream = null;
                }
            }

            return ret;
        }
    }
}
