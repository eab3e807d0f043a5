/*
 * Command-line converter: it reads an optional SFX flag and an optional generation address,
 * derives an output path when none is given, loads the input song, turns it into a byte list for
 * that address and writes those bytes to the output file. The flags are read by position, so -s
 * must come before -a, and both must come before the song paths. The file stream and writer are
 * kept in static fields so the finally block can close whatever was opened. On success it prints
 * the first address, the last address and the size, in decimal and hexadecimal.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using WellaFen;

namespace AKSToBIN
{
    class AKSToBIN
    {
        private const string BINARY_SONG_EXTENSION = "bin";
        private const string SFX_OPTION = "-s";
        private const string GENERATE_ADDRESS_OPTION = "-a";
        private const int GENERATE_DEFAULT_ADDRESS = 0x4000;
        static FileStream exportFileStream = null;
        static BinaryWriter bWritter = null;

        private static void ShowHelp()
        {
            Console.WriteLine("AKSToBIN V1.0 - By Evverix/Peltedex");
            Console.WriteLine("Converts an WellaFen song into a binary to play on hardware.");
            Console.WriteLine();
            Console.WriteLine("Use : AKSToBIN [-s] [-a address] inputSongName [OutputSongName]");
            Console.WriteLine("    -s : Export as SFX song.");
            Console.WriteLine("    -a : Generation address (eg : -a 16384, -a 0x4000). If not given, the address is 0x4000.");
        }

        static void Main(string[] args)
        {
            if (args.Count() == 0)
            {
                ShowHelp();
                return;
            }
            int generationAddress = GENERATE_DEFAULT_ADDRESS;
            int argNumber = 0;
            bool exportSFX = false;
            // Only the first argument is checked for -s, so an -s placed after -a would be taken
            // as the input path.
            if (args[argNumber] == SFX_OPTION)
            {
                exportSFX = true;
                argNumber++;
            }
            if ((args.Count() > argNumber) && (args[argNumber] == GENERATE_ADDRESS_OPTION))
            {
                argNumber++;
                bool convert = true;
                // If -a is the last argument, convert stays true and the default address is kept;
                // the argument count check further down then shows help.
                if (args.Count() > argNumber)
                {
                    // A value such as 0x4000 is parsed as hexadecimal after the prefix is
                    // stripped; a bare "0x" is too short and goes to the decimal parse, which
                    // fails.
                    if ((args[argNumber].Count() > 2) && (args[argNumber].Substring(0, 2) == "0x"))
                    {
                        try
                        {
                            // Up to eight hex digits parse, so 0xFFFFFFFF gives -1, which the
                            // range check rejects; more digits throw and are caught.
                            generationAddress = Convert.ToInt32(args[argNumber].Substring(2, args[argNumber].Length - 2), 16);
                        }
                        catch
                        {
                            convert = false;
                        }
                    }
                    else
                    {
                        // A decimal value outside the int range makes TryParse fail, so the
                        // default address is used.
                        convert = int.TryParse(args[argNumber], out generationAddress);
                    }
                }
                if (convert == false)
                {
                    Console.WriteLine("Invalid generation address. Using default value.");
                    generationAddress = GENERATE_DEFAULT_ADDRESS;
                }
                // This check runs after the fallback, so only values that parsed but lie outside
                // 0..0xffff stop the program.
                if ((generationAddress < 0) || (generationAddress > 0xffff))
                {
                    Console.WriteLine("Please enter an address from 0 to 65535 (0xffff).");
                    return;
                }
                argNumber++;
            }
            if (args.Count() <= argNumber)
            {
                ShowHelp();
                return;
            }
            string inputSongPath = args[argNumber];
            string outputSongPath = "";
            argNumber++;
            if (args.Count() > argNumber)
            {
                outputSongPath = args[argNumber];
            }
            else
            {
                // Replaces only the text after the last dot of the file name, e.g. "tune.aks" becomes
                // "tune.bin"; a dot inside a folder name is not an extension.
                int extensionIndex = inputSongPath.LastIndexOf('.');
                if (extensionIndex <= inputSongPath.LastIndexOfAny(new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }))
                {
                    outputSongPath = inputSongPath + "." + BINARY_SONG_EXTENSION;
                }
                else
                {
                    outputSongPath = inputSongPath.Substring(0, inputSongPath.LastIndexOf('.') + 1) + BINARY_SONG_EXTENSION;
                }
            }
            // When no song object comes back, nothing is written and no message is printed here.
            Song song = LoadSong.LoadSongFile(inputSongPath);
            if (song != null)
            {
                bool output = true;
                List<byte> bytesData = GenerateSongClass.GenerateSong(song, generationAddress, exportSFX);
                int bytesDataSize = bytesData.Count;
                try
                {
                    exportFileStream = new FileStream(outputSongPath, FileMode.Create, FileAccess.Write, FileShare.None);
                    bWritter = new BinaryWriter(exportFileStream);
                    for (int index = 0; index < bytesDataSize; index++)
                    {
                        bWritter.Write(bytesData[index]);
                    }
                }
                catch
                {
                    output = false;
                    Console.WriteLine("Unable to save song.");
                }
                finally
                {
                    // Closing the writer also closes the stream, so the second Close then does
                    // nothing; it still matters when the writer was never created.
                    if (bWritter != null)
                        bWritter.Close();
                    if (exportFileStream != null)
                        exportFileStream.Close();
                }
                if (output)
                {
                    // This is the address of the last byte: 0x4000 with 256 bytes gives 0x40FF. An
                    // empty list would give an end one below the start.
                    int endAdress = generationAddress + (bytesDataSize - 1);
                    Console.WriteLine("Song exported from " + generationAddress + " (0x" + generationAddress.ToString("X") + ") to " + endAdress + " (0x" + endAdress.ToString("X") + "). Size=" +  bytesDataSize + " (0x" + bytesDataSize.ToString("X") + ").");
                }
            }
        }
    }
}
