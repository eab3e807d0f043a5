using System.Collections.Generic;
using System.IO;
using System.Text;

namespace WellaFen.Tests
{
    /// <summary>Writes a small SKS song, byte by byte, as shared/sks-format.md lays it out.</summary>
    class SksFile
    {
        private readonly List<byte> bytes = new List<byte>();

        public SksFile Byte(params int[] values)
        {
            foreach (int value in values)
                bytes.Add((byte)value);
            return this;
        }

        public SksFile Word(int value)
        {
            return Byte(value & 0xFF, (value >> 8) & 0xFF);
        }

        public SksFile Text(string text, int length)
        {
            bytes.AddRange(Encoding.ASCII.GetBytes(text.PadRight(length)));
            return this;
        }

        /// <summary>The header: sample channel 2, given end and loop positions, transposition, speed 5, 50 Hz.</summary>
        public SksFile Header(int end, int loop, int transposition, int nbPatterns)
        {
            return Text("STK1.0SONG", 10).Text("Tester", 10).Text("A test song", 32).Byte(2, end, loop, transposition, 5, 2, nbPatterns - 1, 0);
        }

        public SksFile Pattern(int track1, int transposition1, int track2, int track3, int lastRow, int specialTrack)
        {
            return Word(track1 | (transposition1 << 9)).Word(track2).Word(track3).Byte(lastRow, specialTrack);
        }

        /// <summary>
        /// Two positions, two tracks with notes, volumes and a reset, a special track with a speed
        /// change, two instruments (the second with a hardware line).
        /// </summary>
        public static SksFile Song()
        {
            return new SksFile().Header(1, 1, 0, 2)
                .Pattern(0, 0, 1, 1, 0x3F, 0)
                .Pattern(1, -2, 0, 1, 0x1F, 0)
                // Instrument 1: two software lines (volume 15 with sound, volume 8 with noise 5), looped on line 1.
                .Word(1).Word(0).Word(0).Byte(2, 0, 1, 1, 1).Text("Soft", 8)
                .Byte(0x1F, 0x20).Byte(0x18, 0x05)
                // Instrument 2: one hardware line: retrig, curve 2, shift 3, synchronised, hardware period 0x123.
                .Word(2).Word(0).Word(0).Byte(0, 1, 0, 0, 0).Text("Hard", 8)
                .Byte(0xE0, 0x80 | ((7 - 3) << 2) | 1).Word(0x123)
                .Word(0xFFFF)
                // Special track 0: speed 3 on line 2, after an empty run of two lines.
                .Word(0).Byte(5, 0x81, 0x03, 0xFF)
                .Word(0xFFFF)
                // Track 0: A-4 (57), volume 15 - 3, instrument 1; three empty lines; C-5 with the same instrument and pitch 2; then a reset.
                .Word(0).Word(0).Byte(57, 0x03, 1, 0x82, 60, 0x70, 0xFE, 0x63, 0xFF)
                // Track 1: a volume change to 15 - 5 on line 0, then A-3 (45) with instrument 2.
                .Word(1).Word(0).Byte(0x60, 5, 45, 0x40, 2, 0xFF)
                .Word(0xFFFF).Byte(0xFF, 0x1A);
        }

        public string Save(string name)
        {
            string path = TestSongs.TempPath(name);
            File.WriteAllBytes(path, bytes.ToArray());
            return path;
        }
    }
}
