/*
 * Checks three sound paths: the AKSToYM command, whose interleaved YM6 output is parsed back into
 * per-register frame arrays; the WAV export; and real-time playing recorded through the
 * WINMM_WAVEOUT_FILE variable. A note's pitch is measured by ToneFrequency on 16-bit samples taken
 * from file bytes with Samples. Player is static and shared, so tests that change its master
 * frequency or output parameters set them back afterward.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;
using WellaFen;

namespace WellaFen.Tests
{
    public class PlaybackTests
    {
        /// <summary>
        /// The YM song runs 9 frames, and the converter's message, the YM header and the length
        /// estimate must all agree on that count.
        /// </summary>
        private const int NB_FRAMES = 9;

        /// <summary>The register blocks of an interleaved YM file: 16 registers, one byte a frame each.</summary>
        private static byte[][] ReadInterleavedYM(string path, out int nbFrames, out int masterClock)
        {
            byte[] data = File.ReadAllBytes(path);
            Assert.Equal("YM6!LeOnArD!", System.Text.Encoding.ASCII.GetString(data, 0, 12));
            // The frame count and master clock are 32-bit big-endian, so bytes 00 00 00 09 give 9.
            nbFrames = (data[12] << 24) | (data[13] << 16) | (data[14] << 8) | data[15];
            masterClock = (data[22] << 24) | (data[23] << 16) | (data[24] << 8) | data[25];
            // Three zero-terminated strings start at offset 34. The loop steps past each
            // terminator, leaving position at the first register block.
            int position = 34;
            for (int text = 0; text < 3; text++)
                while (data[position++] != 0) { }
            byte[][] registers = new byte[16][];
            for (int r = 0; r < 16; r++)
                registers[r] = data.Skip(position + r * nbFrames).Take(nbFrames).ToArray();
            // The End! tag right after the 16 blocks confirms the frame count used to slice them.
            Assert.Equal("End!", System.Text.Encoding.ASCII.GetString(data, position + 16 * nbFrames, 4));
            return registers;
        }

        [Fact]
        public void AKSToYMWritesTheRegistersOfEachFrame()
        {
            Song song = TestSongs.YmSong();
            song.FileName = TestSongs.TempPath("toym.aks");
            SaveSong.SaveSongFile(song);
            string ym = TestSongs.TempPath("toym.ym");

            Assert.Contains("Song successfully converted to YM. Nb iterations : " + NB_FRAMES, TestSongs.RunMain("AKSToYM", song.FileName));

            byte[][] r = ReadInterleavedYM(ym, out int nbFrames, out int clock);
            Assert.Equal(NB_FRAMES, nbFrames);
            Assert.Equal(1000000, clock);
            // Lines 0 and 1 (3 ticks, then 2 at the new speed): A-4 at 1 MHz, period 142, volume 15, tone on channel 1 only.
            Assert.All(Enumerable.Range(0, 5), f => Assert.Equal(new[] { 142, 0, 15, 0x3E }, new int[] { r[0][f], r[1][f], r[8][f], r[7][f] }));
            // Lines 2 and 3: the hardware line, envelope 8 once then left running (255), period 142 >> 4.
            Assert.All(Enumerable.Range(5, 4), f => Assert.Equal(new[] { 142, 0x10, 8, 0 }, new int[] { r[0][f], r[8][f], r[11][f], r[12][f] }));
            Assert.Equal(new byte[] { 8, 255, 255, 255 }, r[13].Skip(5).ToArray());
            // The length estimate must give the same 9 frames as the conversion.
            Assert.Equal(NB_FRAMES, EstimateSongLength.EstimateSongLengthAction(song));

            string plain = TestSongs.TempPath("toym-n.ym");
            TestSongs.RunMain("AKSToYM", "-n", song.FileName, plain);
            byte[] frames = File.ReadAllBytes(plain);
            // The -n output has the same length as the interleaved file.
            Assert.Equal(File.ReadAllBytes(ym).Length, frames.Length);

            // The song's own master clock sets the periods.
            song.MasterFrequency = 2000000;
            SaveSong.SaveSongFile(song);
            TestSongs.RunMain("AKSToYM", "-i", song.FileName, ym);
            r = ReadInterleavedYM(ym, out nbFrames, out clock);
            Assert.Equal(2000000, clock);
            // Registers 0 and 1 are the low and high bytes of the channel 1 period. At twice the
            // clock, 142 doubles to 284, which needs both bytes.
            Assert.Equal(284, r[0][0] + (r[1][0] << 8));
            // Player keeps the master frequency as static state, so it is set back to 1 MHz after
            // the 2 MHz run.
            Player.SetNewMasterFrequency(1000000);

            Assert.Contains("ERROR while loading the song.", TestSongs.RunMain("AKSToYM", TestSongs.TempPath("missing.aks")));
            Assert.Contains("Use : AKSToYM", TestSongs.RunMain("AKSToYM", "-n"));
        }

        /// <summary>Frequency of a recorded 16-bit mono tone, from its rising crossings of the mean.</summary>
        private static double ToneFrequency(short[] samples, int sampleRate)
        {
            double mean = samples.Average(s => (double)s);
            int rising = 0;
            for (int i = 1; i < samples.Length; i++)
                if (samples[i - 1] < mean && samples[i] >= mean)
                    rising++;
            // Each rising crossing of the mean is one cycle, so the crossing count times the rate,
            // divided by the length, gives cycles per second. For example, 440 crossings in 44100
            // samples at 44100 Hz give 440 Hz.
            return rising * (double)sampleRate / samples.Length;
        }

        private static short[] Samples(byte[] pcm, int offset, int count)
        {
            // count is in bytes, so an odd last byte is dropped.
            short[] samples = new short[count / 2];
            Buffer.BlockCopy(pcm, offset, samples, 0, samples.Length * 2);
            return samples;
        }

        private static Song ToneSong()
        {
            Song song = new Song(true, false);
            song.CreateInstrument(TestSongs.LoopedInstrument(15));
            song.SetCell(0, 1, 0, new Cell(57, 1, Cell.NoVolumeTag, 0));
            return song;
        }

        [Fact]
        public void ExportAsWAVRendersTheNoteAtItsFrequency()
        {
            Player.Initialize(3);
            string wav = TestSongs.TempPath("tone.wav");

            Assert.True(ExportAsWAV.ExportAsWAVFile(ToneSong(), wav, 44100, 16, 1, 20, 1000000));

            byte[] data = File.ReadAllBytes(wav);
            Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(data, 0, 4));
            // The RIFF size field counts the file length less its first 8 bytes, and the data size
            // at offset 40 counts everything after the 44-byte header.
            Assert.Equal(data.Length - 8, BitConverter.ToInt32(data, 4));
            int dataSize = BitConverter.ToInt32(data, 40);
            // At 44100 Hz, 16-bit mono, a second is 88200 bytes, so 7.68 s comes to 677376 bytes,
            // inside the range checked next.
            Assert.Equal(data.Length - 44, dataSize);
            // 64 lines at speed 6 and 50 Hz: 7.68 seconds.
            Assert.InRange(dataSize, 7.6 * 88200, 7.8 * 88200);
            short[] samples = Samples(data, 44, dataSize);
            Assert.True(samples.Max() - samples.Min() > 10000);
            Assert.InRange(ToneFrequency(samples, 44100), 436, 444);
        }

        [Fact]
        public void PlayingSoundsTheSongThroughTheWaveOutputUntilStopped()
        {
            string record = TestSongs.TempPath("played.pcm");
            File.Delete(record);
            Environment.SetEnvironmentVariable("WINMM_WAVEOUT_FILE", record);
            try
            {
                Player.Initialize(3);
                // 16-bit mono at 44100 Hz matches how the recorded file is read below; the finally
                // block sets the channel count back to 2.
                Player.SetParametersSoundCardPlayer(44100, 16, 1, 32);
                Player.InitializePlayingSequence(ToneSong(), 0, 0, 6, true, true, false);
                Player.StartPlaying();
                // Playing stops after 700 ms. The length read 100 ms later must be unchanged 200
                // ms after that, which shows output ends once playing is stopped.
                Thread.Sleep(700);
                Player.StopPlaying();
                Thread.Sleep(100);
                long played = new FileInfo(record).Length;
                Thread.Sleep(200);
                Assert.Equal(played, new FileInfo(record).Length);

                // Real time: about 0.7 s of 44100 Hz 16-bit mono, less the silent buffers queued first.
                Assert.InRange(played, 0.4 * 88200, 0.9 * 88200);
                // The tone follows the silent buffers queued when playing started.
                short[] samples = Samples(File.ReadAllBytes(record), 0, (int)played);
                // The recording opens with silent buffers, so the tone is measured from the first
                // non-zero sample over 44100 / 5 = 8820 samples, a fifth of a second.
                int start = Array.FindIndex(samples, s => s != 0);
                Assert.InRange(ToneFrequency(samples.Skip(start).Take(44100 / 5).ToArray(), 44100), 435, 445);
            }
            finally
            {
                Environment.SetEnvironmentVariable("WINMM_WAVEOUT_FILE", null);
                Player.SetParametersSoundCardPlayer(44100, 16, 2, 32);
            }
        }
    }
}
