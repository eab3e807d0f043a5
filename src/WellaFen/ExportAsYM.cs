using System;
using System.IO;

namespace WellaFen
{
    /// <summary>
    /// Class to export a Song as a YM file.
    /// </summary>
    static class ExportAsYM
    {
        // YM6!LeOnArD!
        private const string YMHeader = "YM6!LeOnArD!";

        // "End!"
        private const string YMEndString = "End!";

        /// <summary>
        /// Each frame holds 16 register bytes in the file, but only the 14 PSG registers come from
        /// the player. Registers 14 and 15 are always written as zeros.
        /// </summary>
        private const int NB_REGISTERS_TO_ENCODE = 16;
        /// <summary>
        /// Saves as a YM6 file.
        /// </summary>
        /// <param name="mySong">The song. Must have been compiled.</param>
        /// <param name="filename">File name.</param>
        /// <param name="interleaved">True if data should be interleaved.</param>
        /// <returns>The number of frames written if success, -1 if an error occured.</returns>
        public static int ExportAsYMFile(Song mySong, string filename, bool interleaved)
        {
            // indexFrame ends up as the frame count of the whole song. A song with no frames
            // returns 0, which stays distinct from the -1 of a failure.
            bool bSuccess = false;
            int indexFrame = -1;

            FileStream aFile = null;
            BinaryWriter aWritter = null;
            try
            {
                // Opens the file.
                aFile = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.None);
                aWritter = new BinaryWriter(aFile);


                // Count the number of frames by playing the song.
                indexFrame = 0;

                Boolean endReached = false;
                Player.InitializePlayingSequence(mySong, 0, 0, mySong.BeginningSpeed, true, true, true); // Play the song even if it is looping, too risky.
                while (!endReached)
                {
                    // ReadTick returns true once the end is reached, and that final tick is not
                    // counted as a frame.
                    endReached = Player.ReadTick();
                    if (!endReached)
                    {
                        indexFrame++;
                    }
                }

                // Number of frames in the loop.
                int nbFramesInLoop = 0;

                // With LoopStart at 0, the loop frame stays 0, the first frame.
                if (mySong.LoopStart != 0)  // If the start loop is at 0, no need to simulate.
                {
                    // Why doing a new simulate locally for the loop instead of storing the number of frames from loopStart when we read the song?
                    // 2 reasons : 
                    // - Loop happens AFTER the read, so either in the middle of the code (lots of option checking). The number of frames
                    //   is not the same than the number of lines.
                    // - Not all the songs have an accurate, known looping point. Sometimes, only the end of the music is known. It is reasonable
                    //   not to waste space and ask the user for this end looping point, without saving in the file how many frames are the
                    //   ending.
                    // So we need a second analyze method... it is easier to reuse the code, removing its work we already know.

                    // Counts the number of frames

                    endReached = false;
                    // This pass counts the frames from LoopStart to the end. Subtracting that from
                    // the total gives the frame where the loop starts: 1000 frames in all and 400
                    // from the loop point gives loop frame 600.
                    Player.InitializePlayingSequence(mySong, mySong.LoopStart, 0, mySong.BeginningSpeed, true, true, true); // Play the song even if it is looping, too risky.
                    while (!endReached)
                    {
                        endReached = Player.ReadTick();
                        if (!endReached)
                        {
                            nbFramesInLoop++;
                        }
                    }

                    //  If we started at the looping point, we would already have counted the number of frames. Thyus, we need to remove this amount from the end.
                    nbFramesInLoop = indexFrame - nbFramesInLoop;
                }

                // Writes the header.
                WriteString(aWritter, YMHeader, false);
                // All header numbers are written big-endian, see WriteLWord and WriteWord.
                WriteLWord(aWritter, indexFrame);                                              // Number of frames
                WriteLWord(aWritter, (interleaved) ? 1 : 0);                                    // Interleaved?
                WriteWord(aWritter, 0);                                                        // No samples
                WriteLWord(aWritter, mySong.MasterFrequency);                                 // Master clock in Hertz
                WriteWord(aWritter, Song.ReplayFrequencyToHz(mySong.Frequency));              // Replay frequency in Hz
                // This holds the index of the loop frame counted from the start of the song, not
                // the length of the loop.
                WriteLWord(aWritter, nbFramesInLoop);                                         // Loop frame
                WriteWord(aWritter, 0);                                                        // No samples
                WriteString(aWritter, mySong.Name, true);
                WriteString(aWritter, mySong.Author, true);
                WriteString(aWritter, mySong.Comments, true);

                // In this layout each frame takes 16 bytes: registers 0 to 13, then two zeros.
                if (!interleaved) // Normal export, the registers follow each others.
                {
                    // The PSG is reset before the pass whose register values are written, as each
                    // interleaved pass does.
                    Player.MuteFeeds();
                    Player.InitializePlayingSequence(mySong, 0, 0, mySong.BeginningSpeed, true, true, true); // Plays the song, no looping.
                    endReached = false;
                    while (!endReached)
                    {
                        endReached = Player.ReadTick();
                        if (!endReached)
                        {
                            // Outputs the 14 PSG sound registers.
                            for (int index = 0; index < Player.NbPSGRegisters; index++)
                            {
                                aWritter.Write((byte)Player.GetPSGRegisterValue(index));
                            }

                            // Necessary since it is a 16 bits. There are no samples anyway.
                            aWritter.Write((byte)0);
                            aWritter.Write((byte)0);
                        }
                    }
                }
                else // Interleaved.
                {
                    // So sad, we have to read the whole song 14 times instead of writing while reading, since the reader is used to read the registers in the right order. Sigh.
                    for (int registerIndex = 0; registerIndex < Player.NbPSGRegisters; registerIndex++)   // In this mode, register R14 should not be written since it is for output only.
                    {
                        // Resets the PSG.
                        Player.MuteFeeds();
                        Player.InitializePlayingSequence(mySong, 0, 0, mySong.BeginningSpeed, true, true, true);

                        // In this layout each register gets one block covering all frames. Reading
                        // a tick before the loop skips the end tick the same way the counting loop
                        // does, so each block gets one byte per counted frame, provided playback
                        // repeats the same ticks.
                        endReached = Player.ReadTick();
                        while (!endReached)
                        {
                            // Outputs the n-th register.
                            aWritter.Write((byte)Player.GetPSGRegisterValue(registerIndex));

                            endReached = Player.ReadTick();
                        }
                    }

                    // Outputs empty registers.
                    for (int registerIndex = Player.NbPSGRegisters; registerIndex < NB_REGISTERS_TO_ENCODE; registerIndex++)
                    {
                        // The zero blocks for registers 14 and 15 have the same length as the
                        // others, indexFrame bytes each.
                        for (int udpateIndex = 0; udpateIndex < indexFrame; udpateIndex++)
                        {
                            aWritter.Write((byte)0);
                        }
                    }
                }

                // End file
                WriteString(aWritter, YMEndString, false);

                bSuccess = true;
            }
            catch
            {
                bSuccess = false;
            }
            finally
            {
                if (aWritter != null)
                {
                    // Closing the writer also closes the file stream. The second Close covers a
                    // throw between opening the file and creating the writer.
                    aWritter.Close();
                }
                if (aFile != null)
                {
                    aFile.Close();
                }
            }

            return (bSuccess) ? indexFrame : -1;
        }




        /// <summary>
        /// Writes a string.
        /// </summary>
        /// <remarks> Can be optionnally be null-terminated.</remarks>
        /// <param name="bWritter">The writer.</param>
        /// <param name="str">The string to write (or simulate write).</param>
        /// <param name="nullTerminated">True if the string must be null-terminated.</param>
        private static void WriteString(BinaryWriter bWritter, string str, Boolean nullTerminated)
        {
            // A null str throws here, which ExportAsYMFile turns into a -1 result.
            for (int indexChar = 0; indexChar < str.Length; indexChar++)
            {
                // Write(char) goes through the writer's encoding, UTF-8 by default, so ASCII
                // characters take one byte and others take more.
                bWritter.Write(str[indexChar]);
            }
            if (nullTerminated)
            {
                bWritter.Write((byte)0);
            }
        }


        /// <summary>
        /// Writes an "L Word", ex (HH,HL,LH,LL) = toto = (74,6F,74,6F).
        /// </summary>
        /// <param name="bWritter">The writer.</param>
        /// <param name="value">The value.</param>
        private static void WriteLWord(BinaryWriter bWritter, int value)
        {
            // Most significant byte first, so 1000 gives 00 00 03 E8.
            bWritter.Write((byte)((value / (256*256*256)) & 0xFF));
            bWritter.Write((byte)((value / (256*256)) & 0xFF));
            bWritter.Write((byte)((value / (256)) & 0xFF));
            bWritter.Write((byte)((value) & 0xFF));
        }


        /// <summary>
        /// Writes a "Word", ex (HH,LL) = toto = (6F,74).
        /// </summary>
        /// <param name="bWritter">The writter.</param>
        /// <param name="value">The value.</param>
        private static void WriteWord(BinaryWriter bWritter, int value)
        {
            // Most significant byte first, so 50 gives 00 32; values above 65535 lose their upper
            // bytes.
            bWritter.Write((byte)((value / (256)) & 0xFF));
            bWritter.Write((byte)((value) & 0xFF));
        }


    }
}
