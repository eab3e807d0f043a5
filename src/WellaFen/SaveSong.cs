using System;
using System.IO.Compression;
using System.Xml.Serialization;
using System.IO;

namespace WellaFen {
    /// <summary>
    /// The serializer and streams are shared static fields, so two saves must not run at the same
    /// time.
    /// </summary>
    static partial class SaveSong {

        // Used to store the song data.
        static XmlSerializer formatter = null;
        static Stream fileStream = null;
        static GZipStream gzip = null;

        // Closes the gzip stream, which writes its remaining compressed data into the file and
        // closes it. The field is cleared first, so finally does not close it a second time.
        static void CloseGzip()
        {
            GZipStream written = gzip;
            gzip = null;
            written.Close();
        }

        // Saves a song to the wanted file.
        public static bool SaveSongFile(Song song) {
            bool noErrorWhenSaving = true;

            // Updates the version!
            song.Version = Song.Song_DefaultFormatVersion;

            // The version is stamped before the attempt, so the song keeps it even when saving
            // fails.
            try {
                // Opens the file.
                formatter = new XmlSerializer(typeof(Song));
                // FileMode.Create replaces the existing file, so a failed save can leave it
                // truncated.
                fileStream = new FileStream(song.FileName, FileMode.Create, FileAccess.Write, FileShare.None);
                gzip = new GZipStream(fileStream, CompressionMode.Compress, false);

                // Saves it.
                formatter.Serialize(gzip, song);
                // A failure while closing is a failed save too.
                CloseGzip();

                // This is reached only after the file is written, so the modified flag stays set
                // when saving fails.
                song.ResetSongModified();
            } catch
            {
                noErrorWhenSaving = false;
            }finally
            {
                // A gzip stream left open by a failure is closed first, because its close writes
                // the remaining compressed data into the file. With leaveOpen false, that close
                // also closes fileStream.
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

            return noErrorWhenSaving;
        }


        ////////////////////////
        /// INSTRUMENT
        ////////////////////////
        static string currentInstrumentVersionHeader = "WellaFenInstrument 1.0a";

        // Writes an instrument.
        // Saves the instrument with the current version.
        static bool WriteInstrument(string filename, Instrument instr)
        {
            bool noErrorWhenSavingInstrument = true;
            // The version is stamped on the instrument even when the write then fails.
            instr.Version = currentInstrumentVersionHeader;

            try
            {
                // Opens the file.
                formatter = new XmlSerializer(typeof(Instrument));
                fileStream = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.None);
                gzip = new GZipStream(fileStream, CompressionMode.Compress, false);

                // Saves it.
                formatter.Serialize(gzip, instr);
                CloseGzip();
            }
            catch
            {
                noErrorWhenSavingInstrument = false;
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

            return noErrorWhenSavingInstrument;
        }

        public static bool SaveInstrument(string filename, Instrument instr)
        {
            return WriteInstrument(filename, instr);
        }
    }

}
