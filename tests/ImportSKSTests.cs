/*
 * Builds SKS songs with the SksFile helper and converts them, either through the STKToAKS command
 * run by TestSongs.RunMain or directly with ImportSKS.ImportSKSSong. It then checks the resulting
 * Song field by field. The command test also covers the output path, the usage text and a file
 * that only looks like an SKS header, and the last test checks inputs for which the import gives
 * null.
 */
using System.IO;
using Xunit;
using WellaFen;

namespace WellaFen.Tests
{
    public class ImportSKSTests
    {
        [Fact]
        public void STKToAKSConvertsAnSksSongIntoAnAksOne()
        {
            string sks = SksFile.Song().Save("convert.sks");
            // Without a destination, the converted song is read from convert.aks in the temporary
            // folder. Deleting that file first makes the load read only this run's output.
            string aks = TestSongs.TempPath("convert.aks");
            File.Delete(aks);

            Assert.Contains("Convertion successful.", TestSongs.RunMain("STKToAKS", sks));

            Song song = LoadSong.LoadSongFile(aks);
            Assert.Equal("Tester", song.Author);
            Assert.Equal(new[] { 2, 1, 1, 5, 2 }, new[] { song.Length, song.LoopEnd, song.LoopStart, song.BeginningSpeed, song.SamplesChannel });
            Assert.Equal(Song.replayFrequencies.freq50hz, song.Frequency);
            Assert.Equal(new[] { 1, 0, 1, 32 }, new[] { song.GetTrackNumber(1, 1), song.GetTrackNumber(1, 2), song.GetTrackNumber(1, 3), song.GetHeight(1) });
            Assert.Equal(57, song.GetNote(0, 0));
            Assert.Equal(12, song.GetVolume(0, 0));
            Assert.Equal((int)Cell.NoteTypes.RST, song.GetNote(0, 5));
            Assert.Equal(2, song.GetInstrument(1, 1));
            Assert.Equal(3, song.GetSpecialTrackValue(0, 2));
            Assert.Equal("Hard", song.GetInstrument(2).Name);
            Assert.True(song.GetInstrument(2).GetIsHard(0));
            Assert.Equal(0x123, song.GetInstrument(2).GetHardwareFrequency(0));

            string elsewhere = TestSongs.TempPath("elsewhere.aks");
            // A second argument names the output file.
            Assert.Contains("Convertion successful.", TestSongs.RunMain("STKToAKS", sks, elsewhere));
            Assert.NotNull(LoadSong.LoadSongFile(elsewhere));

            Assert.Contains("Use : STKToAKS", TestSongs.RunMain("STKToAKS"));
            string notSks = TestSongs.TempPath("notsks.txt");
            // The text begins with an SKS-like tag and is longer than a header, so only its
            // content can reject it; the command then prints nothing and writes no .aks file.
            File.WriteAllText(notSks, "STK1.1SONG and more text than a header holds, more text than a header holds.");
            File.Delete(TestSongs.TempPath("notsks.aks"));
            Assert.Equal("", TestSongs.RunMain("STKToAKS", notSks));
            Assert.False(File.Exists(TestSongs.TempPath("notsks.aks")));
        }

        [Fact]
        public void TracksKeepTheirRunsInstrumentsVolumesAndPitches()
        {
            Song song = ImportSKS.ImportSKSSong(SksFile.Song().Save("tracks.sks"));

            Assert.False(song.Modified);
            // Three empty lines after line 0, then C-5 with the instrument given once and the pitch negated.
            Assert.True(song.GetCell(0, 1).IsCellEmpty() && song.GetCell(0, 3).IsCellEmpty());
            Cell cell = song.GetCell(0, 4);
            Assert.Equal(new[] { 60, 1, Cell.NoVolumeTag, 2 }, new[] { cell.Note, cell.Instrument, cell.Volume, cell.Pitch });
            // A volume with no note is stored as 15 - v.
            cell = song.GetCell(1, 0);
            // Since a volume is stored as 15 - v, the 10 read here came from 5 in the file.
            Assert.Equal(new[] { Cell.NoNoteTag, 10 }, new[] { cell.Note, cell.Volume });
            // The empty run of the special track: speed on line 2 only.
            Assert.True(song.GetSpecialCell(0, 1).IsCellEmpty());
            Assert.Equal((int)SpecialCell.EffectList.SPD, song.GetSpecialTrackEffect(0, 2));
            // The transposition bits of a position.
            Assert.Equal(new[] { -2, 0 }, new[] { song.GetTransposition(1, 1), song.GetTransposition(0, 1) });
        }

        [Fact]
        public void InstrumentLinesKeepTheirSoundNoiseAndHardwareParts()
        {
            Song song = ImportSKS.ImportSKSSong(SksFile.Song().Save("instruments.sks"));

            Instrument soft = song.GetInstrument(1);
            Assert.Equal(new[] { 2, 1, 1 }, new[] { soft.Speed, soft.LoopStart, soft.LoopEnd });
            Assert.True(soft.Loop);
            Assert.True(soft.GetIsSound(0));
            Assert.Equal(15, soft.GetVolume(0));
            Assert.False(soft.GetIsSound(1));
            Assert.Equal(new[] { 8, 5 }, new[] { soft.GetVolume(1), soft.GetNoise(1) });
            Instrument hard = song.GetInstrument(2);
            Assert.True(hard.Retrig);
            Assert.True(hard.GetIsRetrig(0) && hard.GetIsSound(0));
            Assert.Equal(new[] { 10, 3, 1 }, new[] { hard.GetHardwareEnvelope(0), hard.GetShift(0), hard.GetLink(0) });
        }

        [Fact]
        public void TheSongTranspositionIsAddedToEveryNote()
        {
            // The track's note 57 comes out as 60, so this header gives a song transposition of 3.
            // The rest after it stays a rest.
            Song song = ImportSKS.ImportSKSSong(new SksFile().Header(0, 0, 3, 1).Pattern(0, 0, 0, 0, 0x3F, 0)
                .Word(0xFFFF).Word(0xFFFF)
                .Word(0).Word(0).Byte(57, 0x40, 1, 0x63, 0xFF).Word(0xFFFF).Save("transposed.sks"));

            Assert.Equal(60, song.GetNote(0, 0));
            Assert.Equal((int)Cell.NoteTypes.RST, song.GetNote(0, 1));
        }

        [Fact]
        public void AFileThatIsNotAnSksSongGivesNull()
        {
            Assert.Null(ImportSKS.ImportSKSSong(TestSongs.TempPath("missing.sks")));
            // The file holds only the tag, which is shorter than a header, so the import gives
            // null.
            Assert.Null(ImportSKS.ImportSKSSong(new SksFile().Text("STK1.0SONG", 10).Save("short.sks")));
            Song song = TestSongs.TwoPatternSong();
            song.FileName = TestSongs.TempPath("an-aks.aks");
            // A valid AKS file is not an SKS song either.
            SaveSong.SaveSongFile(song);
            Assert.Null(ImportSKS.ImportSKSSong(song.FileName));
        }
    }
}
