/*
 * Round-trips songs and instruments built by TestSongs through SaveSong and LoadSong and checks
 * the loaded values field by field. The other tests cover an explicit save path, which must leave
 * the file at the song's FileName untouched, and failures. A missing or non-song file loads as
 * null, and a save into a missing folder returns false.
 */
using System.IO;
using Xunit;
using WellaFen;

namespace WellaFen.Tests
{
    public class LoadSaveTests
    {
        [Fact]
        public void SongRoundTripsThroughSaveAndLoad()
        {
            Song song = TestSongs.TwoPatternSong();
            song.FileName = TestSongs.TempPath("roundtrip.aks");
            // A colour set on track 3 must survive the round trip; the check compares ARGB values.
            song.SetColorTrack(3, System.Drawing.Color.FromArgb(10, 20, 30));
            Assert.True(SaveSong.SaveSongFile(song));
            // Saving clears the modified flag, and the loaded song starts unmodified too.
            Assert.False(song.Modified);

            Song loaded = LoadSong.LoadSongFile(song.FileName);

            Assert.False(loaded.Modified);
            Assert.Equal(2, loaded.Length);
            Assert.Equal(1, loaded.LoopEnd);
            Assert.Equal("Tester", loaded.Author);
            Assert.Equal(new[] { 3, 4, 5 }, new[] { loaded.GetTrackNumber(1, 1), loaded.GetTrackNumber(1, 2), loaded.GetTrackNumber(1, 3) });
            Cell cell = loaded.GetCell(0, 2, 4);
            Assert.Equal(new[] { 45, 2, 12, 0 }, new[] { cell.Note, cell.Instrument, cell.Volume, cell.Pitch });
            Assert.Equal(5, loaded.GetCell(1, 3, 0).Pitch);
            Assert.True(loaded.GetCell(1, 1, 9).IsCellEmpty());
            SpecialCell speed = loaded.GetSpecialCellFromPattern(1, 2);
            Assert.Equal(new[] { (int)SpecialCell.EffectList.SPD, 3 }, new[] { speed.Effect, speed.Value });
            Assert.Equal(System.Drawing.Color.FromArgb(10, 20, 30).ToArgb(), loaded.GetTrack(3).TrackColor.ToArgb());
            Assert.Equal(3, loaded.CountInstruments());
            Instrument hard = loaded.GetInstrument(2);
            Assert.Equal("Hard", hard.Name);
            Assert.True(hard.GetIsHard(0));
            Assert.Equal(new[] { 8, 1, 4 }, new[] { hard.GetHardwareEnvelope(0), hard.GetLink(0), hard.GetShift(0) });
            Assert.Equal(13, loaded.GetInstrument(1).GetVolume(2));
        }

        [Fact]
        public void SaveSongFileWithAPathWritesThere()
        {
            Song song = TestSongs.TwoPatternSong();
            song.FileName = TestSongs.TempPath("not-this-one.aks");
            File.Delete(song.FileName);
            string path = TestSongs.TempPath("this-one.aks");

            Assert.True(SaveSong.SaveSongFile(song, path));

            // The file at song.FileName was deleted first, so its absence shows the save wrote
            // only to the given path.
            Assert.False(File.Exists(song.FileName));
            Assert.Equal("Tester", LoadSong.LoadSongFile(path).Author);
        }

        [Fact]
        public void InstrumentRoundTripsThroughSaveAndLoad()
        {
            Instrument instrument = TestSongs.TwoPatternSong().GetInstrument(2);
            // A negative pitch and the retrig flag are set so that the round trip covers a signed
            // value and a flag.
            instrument.SetSoundPitch(0, -7);
            instrument.Retrig = true;
            string path = TestSongs.TempPath("hard.aki");

            Assert.True(SaveSong.SaveInstrument(path, instrument));
            Instrument loaded = LoadSong.LoadInstrument(path);

            Assert.Equal("Hard", loaded.Name);
            Assert.True(loaded.Retrig);
            Assert.Equal(-7, loaded.GetSoundPitch(0));
            Assert.Equal(8, loaded.GetHardwareEnvelope(0));
        }

        [Fact]
        public void AFailedLoadAfterAGoodOneGivesNull()
        {
            Song song = TestSongs.TwoPatternSong();
            song.FileName = TestSongs.TempPath("good.aks");
            SaveSong.SaveSongFile(song);
            string notASong = TestSongs.TempPath("not-a-song.aks");
            File.WriteAllText(notASong, "plain text");

            // The good load comes first, so the null results below show that nothing from it
            // carries into a later failed load.
            Assert.NotNull(LoadSong.LoadSongFile(song.FileName));
            Assert.Null(LoadSong.LoadSongFile(notASong));
            Assert.Null(LoadSong.LoadSongFile(TestSongs.TempPath("missing.aks")));
            Assert.Null(LoadSong.LoadInstrument(notASong));
            // A folder that does not exist makes the save return false, and the next save to the
            // song's own file still succeeds.
            Assert.False(SaveSong.SaveSongFile(song, TestSongs.TempPath("no-such-dir/x.aks")));
            Assert.True(SaveSong.SaveSongFile(song));
        }
    }
}
