/*
 * Converts a song file named on the command line into a WellaFen song and writes it to disk. With
 * no arguments it only prints usage. Otherwise it imports args[0] through ImportSKS and takes the
 * output name from the second argument or derives it from the input name. It then adds instruments
 * until there are at least two and saves through SaveSong, printing a message only when the save
 * returns true. Any exception is caught and dropped, so a failed conversion prints nothing.
 */
using System;
using System.Linq;

using WellaFen;

namespace STKToAKS
{
    class STKToAKS
    {
        private const string WELLAFEN_SONG_EXTENSION = "aks";

        static void Main(string[] args)
        {
            try
            {
                if (args.Count() == 0)
                {
                    Console.WriteLine("STKToAKS V1.0 - By Evverix/Peltedex");
                    Console.WriteLine("Converts a STarKos song into an WellaFen song.");
                    Console.WriteLine();
                    Console.WriteLine("Use : STKToAKS inputSongName [OutputSongName]");
                }
                else
                {

                    Song song = ImportSKS.ImportSKSSong(args[0]);
                    string filename = "";

                    if (args.Count() >= 2)
                    {
                        filename = args[1];
                    }
                    else
                    {
                        // Without an explicit output name, the text after the last dot is
                        // replaced: "tune.sks" becomes "tune.aks", and "tune" becomes "tune.aks".
                        // A dot inside a directory name is not an extension.
                        int tmpPosition = args[0].LastIndexOf('.');
                        // LastIndexOf and LastIndexOfAny both return -1 when nothing is found, so
                        // a bare name with neither a dot nor a separator also takes this append
                        // branch (-1 <= -1).
                        if (tmpPosition <= args[0].LastIndexOfAny(new char[] { System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar }))
                        {
                            filename = args[0] + "." + WELLAFEN_SONG_EXTENSION;
                        }
                        else
                        {
                            // The substring length is the dot's index plus one, so the dot itself
                            // is kept and only the extension text is appended: in "tune.sks" the
                            // dot is at 4, leaving "tune." plus "aks".
                            filename = args[0].Substring(0, (args[0].LastIndexOf('.') + 1)) + WELLAFEN_SONG_EXTENSION;
                        }
                    }

                    song.FileName = filename;

                    if (song != null)
                    {
                        // CreateNewInstrument is called until CountInstruments reaches two, so a
                        // song imported with zero or one instruments is padded before it is
                        // written.
                        while (song.CountInstruments() < 2)
                            song.CreateNewInstrument();
                        if (SaveSong.SaveSongFile(song, song.FileName))
                        {
                            Console.WriteLine("Convertion successful.");
                        }
                    }
                }
            }
            catch{}
        }
    }
}
