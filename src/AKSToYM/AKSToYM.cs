/*
 * Converts a song file into a YM file from the command line. Main reads an optional interleave
 * flag, then an input path, then an optional output path; with no output path it derives one from
 * the input by swapping its last extension for "ym". It loads the song, sets up the player with
 * the song's master frequency, and exports. The exporter returns a tick count, where a negative
 * value means failure. All results and errors go to the console only.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using WellaFen;

namespace AKSToYM
{
    class AKSToYM
    {
        private const string YM_SONG_EXTENSION = "ym";

        private const string INTERLEAVED_OPTION = "-i";
        private const string NON_INTERLEAVED_OPTION = "-n";

        static void ShowHelp()
        {
            Console.WriteLine("AKSToYM V1.0 - By Zorbek/Peltedex");
            Console.WriteLine("Converts an WellaFen song into an YM file.");

            Console.WriteLine();
            Console.WriteLine("Use : AKSToYM [-i|-n] inputSongName [outputSongName]");
            Console.WriteLine("      -i : Creates an interleaved YM (default).");
            Console.WriteLine("      -n : Creates a non-interleaved YM.");
        }

        static void Main(string[] args)
        {
            if (args.Count() == 0)
            {
                ShowHelp();
            }
            else
            {
                int index = 0;

                // Looks for parameters
                bool interleaved = true;
                // Only the first argument is checked for a flag, so a flag in any later position
                // is taken as a file name.
                if (args[index] == INTERLEAVED_OPTION)
                {
                    // Interleaved by default. Just continues.
                    index++;
                }
                else if (args[index] == NON_INTERLEAVED_OPTION)
                {
                    interleaved = false;
                    index++;
                }



                // A lone flag with no input name shows the help and stops.
                if (args.Count() <= index)
                {
                    ShowHelp();
                    return;
                }

                string inputSongName = args[index];
                string outputSongName = "";

                index++;
                if (args.Count() > index)
                {
                    outputSongName = args[index];
                }
                else
                {
                    // No output song name. Find it from the intput.
                    int dotPos = inputSongName.LastIndexOf('.');
                    if (dotPos < 0)
                    {
                        // Input with no dot gets the extension appended: "song" becomes "song.ym".
                        outputSongName = inputSongName + '.' + YM_SONG_EXTENSION;
                    }
                    else
                    {
                        // Keeps everything up to and including the last dot: "song.aks" becomes
                        // "song.ym".
                        outputSongName = inputSongName.Substring(0, inputSongName.LastIndexOf('.') + 1) + YM_SONG_EXTENSION;
                    }
                }



                Song song = LoadSong.LoadSongFile(inputSongName);

                if (song != null)
                {
                    // The player is set up before the export runs.
                    Player.Initialize(3);
                    Player.SetNewMasterFrequency(song.MasterFrequency);

                    int nbTicks = ExportAsYM.ExportAsYMFile(song, outputSongName, interleaved);
                    // Zero ticks still counts as success; only negative values report an error.
                    if (nbTicks >= 0)
                    {
                        Console.WriteLine("Song successfully converted to YM. Nb iterations : " + nbTicks);
                    }
                    else
                    {
                        Console.WriteLine("ERROR while exporting to YM.");
                    }
                }
                else
                {
                    Console.WriteLine("ERROR while loading the song.");
                }
            }
        }
    }
}
