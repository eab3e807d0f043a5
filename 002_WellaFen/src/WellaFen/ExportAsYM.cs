using System.Linq;
using System.Text;
using System.IO;

namespace WellaFen
{
    /// <summary>
    /// Class that provides the function to export songs as YM6 tunes.
    /// </summary>
    static class ExportAsYM
    {
        #region Private constants.
        private const string YMHeader = "YM6!LeOnArD!";
        private const string YMEndString = "End!";
        #endregion

        #region Private const variables
        private const int NB_REGISTERS_TO_ENCODE = 16;
        #endregion

        #region Methods
        /// <summary>Export a song as a YM track.</summary>
        /// <param name="mySong">The song to export.</param>
        /// <param name="filename">The file name.</param>
        /// <param name="interleaved">True if interleaved, false if non-interleaved.</param>
        /// <returns>The number of calls to the replay (tick), or -1 if there was a problem.</returns>
        public static int ExportAsYMFile(Song mySong, string filename, bool interleaved)
        {
            bool bHasLoop;
            int nbTicks = -1;
            int nbTicksLoop;

            FileStream FS = null;
            BinaryWriter bWritter = null;
            try
            {
                FS = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.None);
                bWritter = new BinaryWriter(FS);

                // Count the number of frames.
                nbTicks = 0;
                bHasLoop = false;
                Player.InitializePlayingSequence(mySong, 0, 0, mySong.BeginningSpeed, true, true, true);

                // ReadTick returns true on the tick where the song loops. That tick is not
                // counted, so nbTicks is the number of frames before the first loop.
                while (!bHasLoop)
                {
                    bHasLoop = Player.ReadTick();
                    
                    if (!bHasLoop)
                    {
                        nbTicks++;
                    }
                }

                // Count the number of ticks from the loop start, if it exists.
                nbTicksLoop = 0;
                // A loop start of 0 leaves the loop frame at 0, meaning the song loops back to the
                // first frame.
                if (mySong.LoopStart != 0)
                {
                    bHasLoop = false;
                    Player.InitializePlayingSequence(mySong, mySong.LoopStart, 0, mySong.BeginningSpeed, true, true, true);

                    while (!bHasLoop)
                    {
                        bHasLoop = Player.ReadTick();
                        if (!bHasLoop)
                        {
                            nbTicksLoop++;
                        }
                    }

                    // The loop frame is the total minus the frames played from the loop start. For
                    // example, 1000 total frames with 300 frames from the loop start gives frame
                    // 700.
                    nbTicksLoop = nbTicks - nbTicksLoop;
                }

                // Writes the header.
                WriteString(bWritter, YMHeader, false);

                // The header fields are big-endian and written in this fixed order. The
                // interleaved flag is stored as a 32-bit value of 1 or 0.
                WriteLWord(bWritter, nbTicks);
                WriteLWord(bWritter, interleaved ? 1 : 0);
                WriteWord(bWritter, 0);
                WriteLWord(bWritter, mySong.MasterFrequency);
                WriteWord(bWritter, Song.ReplayFrequencyToHz(mySong.Frequency));
                WriteLWord(bWritter, nbTicksLoop);
                WriteWord(bWritter, 0);// Additional data.

                // Each text field is null-terminated. WriteString throws on a null string, which
                // turns the whole export into -1.
                WriteString(bWritter, mySong.Name, true);
                WriteString(bWritter, mySong.Author, true);
                WriteString(bWritter, mySong.Comments, true);

                // Write the sounds.

                if (!interleaved)
                {
                    // Non interleaved. We simply write PSG registers.
                    Player.MuteFeeds();
                    // The exporter mutes the player and replays from the start, so the frame count
                    // matches the one counted above.
                    Player.InitializePlayingSequence(mySong, 0, 0, mySong.BeginningSpeed, true, true, true);
                    bHasLoop = false;
                    while (!bHasLoop)
                    {
                        bHasLoop = Player.ReadTick();

                        if (!bHasLoop)
                        {
                            // Each frame is 16 bytes: registers 0 to 13 followed by two zero
                            // bytes. This keeps the same register count as the interleaved layout.
                            for (int i = 0; i < 14; i++)
                            {
                                bWritter.Write((byte)Player.GetPSGRegisterValue(i));
                            }
                            bWritter.Write((byte)0);
                            bWritter.Write((byte)0);
                        }
                    }
                }
                else
                {
                    // Interleaved. We have to re-read the song 14 times, to dump per register, due to interleaved mode.
                    for (int reg = 0; reg < 14; reg++)
                    {
                        Player.MuteFeeds();
                        Player.InitializePlayingSequence(mySong, 0, 0, mySong.BeginningSpeed, true, true, true);
                        bHasLoop = Player.ReadTick();
                        while (!bHasLoop)
                        {
                            bWritter.Write((byte)Player.GetPSGRegisterValue(reg));
                            bHasLoop = Player.ReadTick();
                        }
                    }

                    // Registers 14 and 15 are filled with nbTicks zero bytes each, so every
                    // register column has the same length.
                    for (int reg = 14; reg < NB_REGISTERS_TO_ENCODE; reg++)
                    {
                        for (int renv = 0; renv < nbTicks; renv++)
                        {
                            bWritter.Write((byte)0);
                        }
                    }
                }

                // End.
                WriteString(bWritter, YMEndString, false);
            }
            catch
            {
                nbTicks = -1;
            }
            finally
            {
                if (bWritter != null)
                {
                    bWritter.Close();
                }
                if (FS != null)
                {
                    FS.Close();
                }
            }

            return nbTicks;
        }
        #endregion

        #region Encoding functions
        /// <summary>Writes a string to the file.</summary>
        /// <param name="bWritter">The writer.</param>
        /// <param name="str">The string to write.</param>
        /// <param name="nullTerminated">True if must be terminated with a 0.</param>
        private static void WriteString(BinaryWriter bWritter, string str, bool nullTerminated)
        {
            // Each character is written as a char through BinaryWriter, which uses its encoding
            // (UTF-8 by default). A non-ASCII character can therefore take more than one byte.
            for (int i = 0; i < str.Length; i++)
            {
                bWritter.Write((char)str[i]);
            }

            if (nullTerminated)
            {
                bWritter.Write((byte)0);
            }
        }

        /// <summary>Writes a 32 bits word in big endian to the file.</summary>
        /// <param name="bWritter">The writer.</param>
        /// <param name="value">The value to write.</param>
        private static void WriteLWord(BinaryWriter bWritter, int value)
        {
            // Splits the value by division rather than shifting. For non-negative values,
            // 0x01020304 gives the bytes 01 02 03 04.
            bWritter.Write((byte)((value / 16777216) & 0xff));
            bWritter.Write((byte)((value / 65536) & 0xff));
            bWritter.Write((byte)((value / 256) & 0xff));
            bWritter.Write((byte)(value & 0xff));
        }

        /// <summary>Writes a 16 bits word in big endian to the file.</summary>
        /// <param name="bWritter">The writer.</param>
        /// <param name="value">The value to write.</param>
        private static void WriteWord(BinaryWriter bWritter, int value)
        {
            // Only the low 16 bits are kept. For example, 50000 gives C3 50.
            bWritter.Write((byte)((value / 256) & 0xff));
            bWritter.Write((byte)(value & 0xff));
        }
        #endregion
    }
}
