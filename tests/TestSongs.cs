using System;
using System.IO;
using System.Reflection;
using Xunit;
using WellaFen;

// The programs keep their state in static fields (streams, player, console): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WellaFen.Tests
{
    /// <summary>Songs and files made by the tests, and a way to start a program's Main.</summary>
    static class TestSongs
    {
        public static string TempPath(string name)
        {
            string dir = Path.Combine(Path.GetTempPath(), "wellafen-tests");
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, name);
        }

        /// <summary>
        /// Two patterns, notes on the three channels, a speed change in the special track, two
        /// instruments (a plain software one, and one with a hardware line).
        /// </summary>
        public static Song TwoPatternSong()
        {
            Song song = new Song(true, true);
            song.InsertPattern(1);
            song.LoopEnd = 1;
            song.Author = "Tester";

            Instrument hard = new Instrument(true);
            hard.Name = "Hard";
            hard.SetIsHard(0, true);
            hard.SetHardwareEnvelope(0, 8);
            hard.SetLink(0, 1);
            hard.SetShift(0, 4);
            hard.LoopEnd = 0;
            song.CreateInstrument(hard);

            song.SetCell(0, 1, 0, new Cell(57, 1, Cell.NoVolumeTag, 0));
            song.SetCell(0, 2, 4, new Cell(45, 2, 12, 0));
            song.SetCell(1, 3, 0, new Cell(60, 1, Cell.NoVolumeTag, 5));
            song.SetCell(1, 1, 8, new Cell((int)Cell.NoteTypes.RST, Cell.NoInstrumentTag, Cell.NoVolumeTag, 0));
            song.SetSpecialCell(song.GetSpecialTrackNumber(1), 2, new SpecialCell((int)SpecialCell.EffectList.SPD, 3));
            return song;
        }

        /// <summary>
        /// One pattern of four lines, speed 3: A-4 on a plain software instrument (volume 15), a
        /// speed change to 2 on line 1, then A-4 on a hardware line (envelope 8, sound link, shift 4).
        /// </summary>
        public static Song YmSong()
        {
            Song song = new Song(true, false);
            song.SetHeight(0, 4);
            song.BeginningSpeed = 3;
            song.CreateInstrument(LoopedInstrument(15));
            Instrument hard = LoopedInstrument(15);
            hard.SetIsHard(0, true);
            hard.SetHardwareEnvelope(0, 8);
            hard.SetLink(0, 1);
            hard.SetShift(0, 4);
            song.CreateInstrument(hard);
            song.SetCell(0, 1, 0, new Cell(57, 1, Cell.NoVolumeTag, 0));
            song.SetCell(0, 1, 2, new Cell(57, 2, Cell.NoVolumeTag, 0));
            song.SetSpecialCell(0, 1, new SpecialCell((int)SpecialCell.EffectList.SPD, 2));
            return song;
        }

        /// <summary>An instrument whose lines have the given volumes, sound on, looping over all of them.</summary>
        public static Instrument LoopedInstrument(params int[] volumes)
        {
            Instrument instrument = new Instrument(true);
            for (int line = 0; line < volumes.Length; line++)
                instrument.SetVolume(line, volumes[line]);
            instrument.Loop = true;
            instrument.LoopEnd = volumes.Length - 1;
            return instrument;
        }

        /// <summary>Runs a program's Main as its command line would, returning what it printed.</summary>
        public static string RunMain(string assemblyName, params string[] args)
        {
            MethodInfo main = Assembly.Load(assemblyName).EntryPoint;
            TextWriter previous = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                main.Invoke(null, new object[] { args });
            }
            finally
            {
                Console.SetOut(previous);
            }
            return output.ToString();
        }
    }
}
