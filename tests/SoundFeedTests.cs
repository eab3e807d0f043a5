using System.Linq;
using Xunit;
using WellaFen;

namespace WellaFen.Tests
{
    /// <summary>The rules an instrument is played by, read from the chip registers Player writes for channel 1.</summary>
    public class SoundFeedTests
    {
        private const int A4 = 57;

        public SoundFeedTests()
        {
            Player.Initialize(3);
        }

        /// <summary>Starts the note on channel 1 and plays the given number of ticks, returning R0..R13 of each.</summary>
        private static int[][] Play(Instrument instrument, int ticks, int note = A4, int trackVolume = 15, int trackPitch = 0, bool newSequence = true)
        {
            if (newSequence)
                Player.InitializePlayingSequence(new Song(true, false), 0, 0, 6, true, true, true);
            Player.FeedNote(instrument, note, 1);
            Player.FeedVolume(trackVolume, 1);
            Player.FeedPitch(trackPitch, 1);
            return Enumerable.Range(0, ticks).Select(t =>
            {
                Player.PlayFeeds(false);
                return Enumerable.Range(0, Player.NbPSGRegisters).Select(Player.GetPSGRegisterValue).ToArray();
            }).ToArray();
        }

        private static int TonePeriod(int[] registers)
        {
            return registers[0] + (registers[1] << 8);
        }

        [Fact]
        public void LinesLastSpeedPlusOneTicksAndLoopBackToLoopStart()
        {
            Instrument instrument = TestSongs.LoopedInstrument(15, 14, 13);
            instrument.Speed = 1;
            instrument.LoopStart = 1;

            Assert.Equal(new[] { 15, 15, 14, 14, 13, 13, 14, 14, 13 }, Play(instrument, 9).Select(r => r[8]));
        }

        [Fact]
        public void AnInstrumentThatDoesNotLoopIsSilentAfterItsEnd()
        {
            Instrument instrument = TestSongs.LoopedInstrument(15, 12);
            instrument.Loop = false;

            int[][] ticks = Play(instrument, 4);

            Assert.Equal(new[] { 15, 12, 0, 0 }, ticks.Select(r => r[8]));
            Assert.Equal(0x3E, ticks[1][7]);
            Assert.Equal(0x3F, ticks[2][7]);
        }

        [Fact]
        public void TheTrackVolumeLowersTheLineVolume()
        {
            Assert.Equal(12, Play(TestSongs.LoopedInstrument(15), 1, trackVolume: 12)[0][8]);
            Assert.Equal(0, Play(TestSongs.LoopedInstrument(2), 1, trackVolume: 12)[0][8]);
        }

        [Fact]
        public void ArpeggioPitchesAndForcedPeriodsSetTheTonePeriod()
        {
            Instrument instrument = TestSongs.LoopedInstrument(15, 15, 15);
            instrument.SetSoundArpeggio(0, 12);
            instrument.SetSoundPitch(1, 2);
            instrument.SetSoundFrequency(2, 300);

            Assert.Equal(new[] { 71, 140, 300 }, Play(instrument, 3).Select(TonePeriod));
            // A track pitch slides the period by its value on every tick.
            Assert.Equal(new[] { 141, 140, 139 }, Play(TestSongs.LoopedInstrument(15), 3, trackPitch: 1).Select(TonePeriod));
            // Notes stay in 0..143.
            Assert.Equal(Play(TestSongs.LoopedInstrument(15), 1, note: 143)[0], Play(instrument, 1, note: 140)[0]);
        }

        [Fact]
        public void EachHardwareLinkDerivesOnePeriodFromTheOther()
        {
            Instrument instrument = TestSongs.LoopedInstrument(15, 15, 15, 15);
            for (int line = 0; line < 4; line++)
            {
                instrument.SetIsHard(line, true);
                instrument.SetHardwareEnvelope(line, 10);
                instrument.SetShift(line, 4);
            }
            instrument.SetLink(0, 1);
            instrument.SetLink(1, 2);
            instrument.SetHardwareFrequency(1, 10);
            instrument.SetLink(3, 1);
            instrument.SetIsSound(3, false);

            int[][] ticks = Play(instrument, 4);

            // Sound link: the hardware period is the tone period shifted right.
            Assert.Equal(new[] { 142, 142 >> 4, 0x10, 10 }, new[] { TonePeriod(ticks[0]), ticks[0][11], ticks[0][8], ticks[0][13] });
            // Hardware link: the tone period is the hardware period shifted left.
            Assert.Equal(new[] { 10 << 4, 10 }, new[] { TonePeriod(ticks[1]), ticks[1][11] });
            // No link, or a link without the sound: both from the note, the envelope at the note's frequency.
            Assert.Equal(new[] { 142, 9 }, new[] { TonePeriod(ticks[2]), ticks[2][11] });
            Assert.Equal(9, ticks[3][11]);
            Assert.Equal(0x3F, ticks[3][7]);
        }

        [Fact]
        public void NoiseOpensTheNoiseChannel()
        {
            Instrument instrument = TestSongs.LoopedInstrument(15, 15);
            instrument.SetNoise(0, 5);
            instrument.SetIsSound(0, false);

            int[][] ticks = Play(instrument, 2);

            Assert.Equal(new[] { 5, 0x37 }, new[] { ticks[0][6], ticks[0][7] });
            Assert.Equal(0x3E, ticks[1][7]);
        }

        [Fact]
        public void RetrigRestartsTheEnvelopeOnTheFirstTickOnly()
        {
            Instrument instrument = TestSongs.LoopedInstrument(15, 15);
            instrument.Speed = 1;
            for (int line = 0; line < 2; line++)
            {
                instrument.SetIsHard(line, true);
                instrument.SetHardwareEnvelope(line, 8);
            }
            Assert.Equal(8, Play(instrument, 1)[0][13]);

            // The same envelope again: left running, unless the instrument retrigs on its first tick...
            Assert.Equal(new[] { 255, 255, 255, 255 }, Play(instrument, 4, newSequence: false).Select(r => r[13]));
            instrument.Retrig = true;
            Assert.Equal(new[] { 8, 255, 255, 255 }, Play(instrument, 4, newSequence: false).Select(r => r[13]));
            // ... or a line retrigs, on its first tick.
            instrument.Retrig = false;
            instrument.SetIsRetrig(1, true);
            Assert.Equal(new[] { 255, 255, 8, 255 }, Play(instrument, 4, newSequence: false).Select(r => r[13]));
        }
    }
}
