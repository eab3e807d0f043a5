using System;
using System.Linq;
using System.IO;
using System.Windows.Forms;

namespace WellaFen
{
    static class ExportAsWAV
    {
        /// <summary>
        /// Delegate for progress report during the export
        /// </summary>
        /// <param name="progress">Progression value</param>
        /// <param name="maximum">Progression maximum</param>
        public delegate void DelegateProgressReport(int progress, int maximum);

        public static event DelegateProgressReport EventProgressReport;

        private static FileStream exportFileStream = null;
        private static BinaryWriter bWritter = null;

        private static int currentIteration;

        /// <summary>
        /// Feed the AYLib with register data.
        /// </summary>
        /// <returns>14 PSG bytes.</returns>
        public static byte[] FeedRegisters()
        {
            // AyLib calls this back while generating. Each call advances the player one tick, so
            // the number of calls sets how much of the song is rendered.
            Player.ReadTick();

            byte[] dataRegs = new byte[Player.NbPSGRegisters];
            for (int i = 0; i < Player.NbPSGRegisters; i++)
            {
                dataRegs[i] = (byte)Player.GetPSGRegisterValue(i);
            }
            currentIteration++;
            return dataRegs;
        }

        /// <summary>
        /// Export Song
        /// </summary>
        /// <param name="filename">Filename to export to</param>
        /// <param name="frequency">Samples per second (e.g. 44100)</param>
        /// <param name="bitRate">Bits per sample (8, 16)</param>
        /// <param name="nbChannels">Number of channels (1, 2)</param>
        /// <param name="period">Period between AY registers updates (in ms), usually 20ms</param>
        /// <param name="masterFrequency">Master frequency of the CPU (e.g. 1000000)</param>
        public static bool ExportAsWAVFile(Song mySong, String filename, int frequency, int bitRate, int nbChannels, int period, int masterFrequency)
        {
            uint iStartSong, iDecal;
            int cbBuffer;
            long lSizePos, lSubSizePos;
            bool over;
            bool status;

            // FeedRegisters is the register source, so Generate drives both the player and
            // currentIteration.
            AYLib.AyLib aylib = new AYLib.AyLib(masterFrequency, frequency, Song.ReplayFrequencyToHz(mySong.Frequency), bitRate, nbChannels, FeedRegisters);
            cbBuffer = Player.BufferLength;
            byte[] soundBuffer = new byte[cbBuffer];

            try
            {
                // Creates the export file.
                exportFileStream = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.None);
                bWritter = new BinaryWriter(exportFileStream);

                // Evaluates the music length.
                iStartSong = 1;
                over = false;

                // First pass plays the song once only to count its ticks. iStartSong starts at 1
                // to include the tick read before the loop.
                Player.InitializePlayingSequence(mySong, 0, 0, mySong.BeginningSpeed, true, true, true);
                
                over = Player.ReadTick();

                while (!over)
                {
                    over = Player.ReadTick();
                    iStartSong++;
                }

                // Start the part writting.
                WriteString("RIFF", false);
                // Remember where the RIFF size goes. 0xffffffff is a placeholder, patched once the
                // data length is known.
                lSizePos = exportFileStream.Position;
                bWritter.Write(0xffffffff);
                WriteString("WAVE", false);

                // The format.
                WriteString("fmt ", false);
                // 16 is the PCM fmt chunk size, and format tag 1 means uncompressed PCM.
                bWritter.Write(16);
                bWritter.Write((ushort)1);
                bWritter.Write((ushort)nbChannels);
                bWritter.Write(frequency);
                // Example: 2 channels at 16 bits give 4 bytes per frame, so 44100 Hz needs 176400
                // bytes per second.
                int blockAlign = nbChannels * (bitRate / 8);
                bWritter.Write(blockAlign * frequency); // Bytes per second.
                bWritter.Write((ushort)blockAlign);
                bWritter.Write((ushort)bitRate);

                // The data.
                WriteString("data", false);
                lSubSizePos = exportFileStream.Position;
                bWritter.Write(0xffffffff);

                // Start converting.
                Player.MuteFeeds();

                aylib.Prepare();                

                // Restarts the song from the beginning.
                Player.InitializePlayingSequence(mySong, 0, 0, mySong.BeginningSpeed, true, true, true);
                    
                over = false;
                iDecal = 0;

                // Reset after the restart so the loop renders exactly iStartSong ticks; the
                // measuring pass had already consumed the song.
                currentIteration = 0;                

                // Every pass writes a whole buffer, so the data length is always a multiple of
                // cbBuffer.
                while (currentIteration < iStartSong)
                {
                    // Generation first.
                    aylib.Generate(soundBuffer, cbBuffer, 0);
                    
                    // Writes the sample.
                    bWritter.Write(soundBuffer, 0, cbBuffer);
                    iDecal += (uint)cbBuffer;

                    if (EventProgressReport != null && currentIteration <= iStartSong)
                    {
                        EventProgressReport(currentIteration, (int)iStartSong);
                    }
                }

                // Fills in the holes.
                exportFileStream.Seek(lSizePos, SeekOrigin.Begin);
                // RIFF size excludes the 8 bytes of "RIFF" and this size field itself.
                bWritter.Write((int)(exportFileStream.Length - 8));
                exportFileStream.Seek(lSubSizePos, SeekOrigin.Begin);
                // The data chunk size is the total of PCM bytes written.
                bWritter.Write(iDecal);

                status = true;
            }
            catch
            {
                // Any exception is reported as false rather than thrown, and a partly written file
                // may remain.
                status = false;
            }
            finally
            {
                if (bWritter != null)
                {
                    // Closing the BinaryWriter also closes the stream, so the second Close finds
                    // it already closed.
                    bWritter.Close();
                }
                if (exportFileStream != null)
                {
                    exportFileStream.Close();
                }
            }

            return status;
        }

        /// <summary>
        /// Write a string out to the file
        /// </summary>
        /// <param name="str">string to write</param>
        /// <param name="nullTerminated">TRUE=Null Terminate String</param>
        private static void WriteString(String str, Boolean nullTerminated)
        {
            // Under BinaryWriter's default UTF-8 encoding each ASCII char takes one byte, giving
            // four-byte chunk IDs.
            for (int i = 0; i < str.Length; i++)
                bWritter.Write(str[i]);
            if (nullTerminated)
                bWritter.Write((byte)0);
        }

        /// <summary>
        /// Write a 32bit Long Word
        /// </summary>
        /// <param name="value">value to write</param>
        private static void WriteLWord(int value)
        {
            // Most significant byte first, the reverse of BinaryWriter.Write(int): 0x12345678
            // becomes 12 34 56 78.
            bWritter.Write((byte)((value / 0x1000000) & 0xFF));
            bWritter.Write((byte)((value / 0x10000) & 0xFF));
            bWritter.Write((byte)((value / 0x100) & 0xFF));
            bWritter.Write((byte)(value & 0xFF));
        }

        /// <summary>
        /// Write a 16bit Word
        /// </summary>
        /// <param name="value">value to write</param>
        private static void WriteWord(int value)
        {
            // Big-endian as well: 0x1234 becomes 12 34.
            bWritter.Write((byte)((value / 0x100) & 0xFF));
            bWritter.Write((byte)(value & 0xFF));
        }
    }
}
