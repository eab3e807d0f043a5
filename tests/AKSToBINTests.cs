/*
 * Runs the AKSToBIN command on a saved two-pattern song and checks the binary it writes, the start
 * address it prints and accepts with -a, and the byte that -s sets. It also checks how a special
 * event of value 0 changes the size of the generated song, and what is printed with no song or a
 * missing one.
 */
using System.IO;
using Xunit;
using WellaFen;

namespace WellaFen.Tests
{
    public class AKSToBINTests
    {
        [Fact]
        public void ConvertsASavedSongToABinaryAtTheGivenAddress()
        {
            Song song = TestSongs.TwoPatternSong();
            song.FileName = TestSongs.TempPath("tobin.aks");
            Assert.True(SaveSong.SaveSongFile(song));
            string bin = TestSongs.TempPath("tobin.bin");
            // Deleting the expected output first makes the later read prove that this run wrote
            // it; with no output path given, the binary is written beside the song with a .bin
            // extension.
            File.Delete(bin);

            string printed = TestSongs.RunMain("AKSToBIN", song.FileName);

            byte[] data = File.ReadAllBytes(bin);
            Assert.Equal("AT10", System.Text.Encoding.ASCII.GetString(data, 0, 4));
            Assert.Equal(new byte[] { 1, 0x40, 0x42, 0x0F, 2, 6 }, new System.ArraySegment<byte>(data, 4, 6));
            // The last byte's address is the start plus the size minus one: a 100-byte binary at
            // 0x4000 ends at 16483 (0x4063).
            int end = 0x4000 + data.Length - 1;
            Assert.Contains("Song exported from 16384 (0x4000) to " + end + " (0x" + end.ToString("X") + "). Size=" + data.Length, printed);

            string moved = TestSongs.TempPath("tobin8000.bin");
            printed = TestSongs.RunMain("AKSToBIN", "-a", "0x8000", song.FileName, moved);
            Assert.Contains("Song exported from 32768 (0x8000)", printed);
            byte[] movedData = File.ReadAllBytes(moved);
            Assert.Equal(data.Length, movedData.Length);
            // Same length but different bytes, so moving the start address changes values inside
            // the binary without changing its size.
            Assert.NotEqual(data, movedData);

            string sfx = TestSongs.TempPath("tobinsfx.bin");
            TestSongs.RunMain("AKSToBIN", "-s", song.FileName, sfx);
            // The -s flag shows in byte 9, the last of the six header bytes checked above for the
            // default run, where it is 6.
            Assert.Equal(0xFF, File.ReadAllBytes(sfx)[9]);
        }

        [Fact]
        public void WritesAZeroSpecialEventInTheLongForm()
        {
            // A compact event byte holding 0 would read as the long form's marker.
            int[] sizes = new int[3];
            // Value 0 is compared with 1, which must come out one byte shorter, and with 64, which
            // must come out the same size as 0.
            int[] values = { 0, 1, 64 };
            for (int i = 0; i < values.Length; i++)
            {
                // Each pass builds a fresh default song, so the one special cell is the only
                // difference between the three sizes.
                Song song = new Song(true, true);
                song.SetSpecialCell(0, 0, new SpecialCell((int)SpecialCell.EffectList.SPL, values[i]));
                sizes[i] = GenerateSongClass.GenerateSong(song, 0x4000, false).Count;
            }
            Assert.Equal(sizes[1] + 1, sizes[0]);
            Assert.Equal(sizes[2], sizes[0]);
        }

        [Fact]
        public void PrintsHelpWithoutArgumentsAndNothingForAMissingSong()
        {
            // Help is printed with no arguments and also when options are given without a song; a
            // missing song prints nothing at all.
            Assert.Contains("Use : AKSToBIN", TestSongs.RunMain("AKSToBIN"));
            Assert.Contains("Use : AKSToBIN", TestSongs.RunMain("AKSToBIN", "-s", "-a", "0x4000"));
            Assert.Equal("", TestSongs.RunMain("AKSToBIN", TestSongs.TempPath("missing.aks")));
        }
    }
}
