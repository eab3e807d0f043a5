using System;

namespace WellaFen
{
    /// <summary>
    /// Plays an instrument on one channel, tick by tick. Player feeds it the note, the track volume
    /// and the track pitch, calls PlayFeed once a tick and reads the chip values it computed. The
    /// timer thread plays while the window may feed a note, so PlayFeed works on copies and never
    /// throws.
    /// </summary>
    class SoundFeed
    {
        #region Constants
        private const int NOTE_A4 = 57;
        private const double FREQUENCY_A4 = 440.0;
        /// <summary>Master clock cycles in one step of a tone period, and in one of an envelope period (one sawtooth).</summary>
        private const int TONE_PERIOD_CLOCKS = 16;
        private const int HARDWARE_PERIOD_CLOCKS = 256;
        private const int TONE_PERIOD_MAX = 0xFFF;
        private const int HARDWARE_PERIOD_MAX = 0xFFFF;
        private const int MAXIMUM_VOLUME = 15;
        /// <summary>Bit 4 of a volume register: the channel follows the hardware envelope.</summary>
        private const int HARDWARE_VOLUME = 0x10;
        private const int SOUND_LINK = 1;
        private const int HARDWARE_LINK = 2;
        #endregion

        #region Variables
        // A null instrument is silence: after Mute, or after the end of an instrument that doesn't loop.
        private Instrument _instrument;
        private int _note;
        private int _line;
        private int _tick;
        private bool _forceRetrig;
        private bool _noteStarts;
        private int _pitch;
        private int _pitchAdd;
        private int _volume = MAXIMUM_VOLUME;
        #endregion

        #region Accessors
        public bool Enabled { get; set; } = true;
        public Instrument InstrumentUsed { set { _instrument = value; } }
        public int Note { set { _note = value; } }
        public int Line { set { _line = value; } }
        public bool ForceRetrig { set { _forceRetrig = value; } }
        public int Pitch { set { _pitch = value; } }
        /// <summary>The track pitch: added to the pitch on every tick while it is fed.</summary>
        public int PitchAdd { set { _pitchAdd = value; } }
        public int Volume { set { _volume = value; } }

        public bool OutputIsNoise { get; private set; }
        public int OutputNoise { get; private set; }
        public bool OutputIsSound { get; private set; }
        public int OutputSoundFrequency { get; private set; }
        public int OutputVolume { get; private set; }
        public bool OutputIsHard { get; private set; }
        public int OutputHardwareFrequency { get; private set; }
        public bool OutputIsRetrig { get; private set; }
        public int OutputHardwareEnvelope { get; private set; }
        #endregion

        #region Methods
        public void Mute()
        {
            _instrument = null;
        }

        /// <summary>
        /// A note starts: its first line plays from its first tick, and the instrument's retrig
        /// (ForceRetrig) is done on that tick.
        /// </summary>
        public void ResetTickCounter()
        {
            _tick = 0;
            _noteStarts = true;
        }

        /// <summary>
        /// Plays one tick: computes the outputs from the current line, then moves on. Each line
        /// lasts Speed + 1 ticks; after LoopEnd the instrument goes back to LoopStart if it loops,
        /// else it is silent.
        /// </summary>
        public void PlayFeed()
        {
            Instrument instrument = _instrument;
            int line = _line & 0xFF;
            if ((instrument == null) || (instrument.InstrumentItems == null))
            {
                Silence();
                return;
            }

            InstrumentItem item = instrument.GetInstrumentItem(line);
            bool retrig = (item.IsRetrig && (_tick == 0)) || (_noteStarts && _forceRetrig);
            _noteStarts = false;
            _pitch += _pitchAdd;
            if (Enabled)
                SetOutputs(item, retrig);
            else
                Silence();

            if (++_tick > instrument.Speed)
            {
                _tick = 0;
                if (++line > instrument.LoopEnd)
                {
                    if (instrument.Loop)
                        line = instrument.LoopStart;
                    else
                        _instrument = null;
                }
                _line = line;
            }
        }

        /// <summary>
        /// A software line sounds its own volume, lowered by the track volume. A hardware line
        /// follows the envelope; its link (only with the sound on) says which period drives the
        /// other: the sound link shifts the software period right to make the hardware one, the
        /// hardware link shifts the hardware period left to make the software one; without a
        /// link both come from the note. Pitches are added negated, so a positive pitch raises the
        /// tone; the track pitch moves the software period.
        /// </summary>
        private void SetOutputs(InstrumentItem item, bool retrig)
        {
            int note = _note;
            int softwarePeriod = Period(item.SoundFrequency, note + item.SoundArpeggio, item.SoundPitch + _pitch, TONE_PERIOD_CLOCKS);
            int hardwarePeriod = 0;
            if (item.IsHard)
            {
                int link = item.IsSound ? item.LinkValue : 0;
                if (link == SOUND_LINK)
                {
                    hardwarePeriod = (softwarePeriod >> item.Shift) - item.HardwarePitch;
                }
                else
                {
                    hardwarePeriod = Period(item.HardwareFrequency, note + item.HardwareArpeggio, item.HardwarePitch, HARDWARE_PERIOD_CLOCKS);
                    if (link == HARDWARE_LINK)
                        softwarePeriod = (hardwarePeriod << item.Shift) - item.SoundPitch - _pitch;
                }
            }

            OutputIsNoise = item.Noise != 0;
            OutputNoise = item.Noise;
            OutputIsSound = item.IsSound;
            OutputSoundFrequency = Math.Min(Math.Max(softwarePeriod, 0), TONE_PERIOD_MAX);
            OutputIsHard = item.IsHard;
            OutputIsRetrig = item.IsHard && retrig;
            OutputHardwareFrequency = Math.Min(Math.Max(hardwarePeriod, 0), HARDWARE_PERIOD_MAX);
            OutputHardwareEnvelope = item.IsHard ? item.HardwareEnvelope : 0;
            OutputVolume = item.IsHard ? HARDWARE_VOLUME : Math.Max(item.Volume - (MAXIMUM_VOLUME - _volume), 0);
        }

        private void Silence()
        {
            OutputIsNoise = false;
            OutputNoise = 0;
            OutputIsSound = false;
            OutputSoundFrequency = 0;
            OutputVolume = 0;
            OutputIsHard = false;
            OutputHardwareFrequency = 0;
            OutputIsRetrig = false;
            OutputHardwareEnvelope = 0;
        }

        /// <summary>
        /// A forced period (non-zero) is the period itself; else the period of the note (kept in
        /// 0..143) at the player's master clock, equal temperament with A-4 at 440 Hz, less the
        /// pitch.
        /// </summary>
        private static int Period(int forcedPeriod, int note, int pitch, int clocksPerStep)
        {
            if (forcedPeriod != 0)
                return forcedPeriod;
            double frequency = FREQUENCY_A4 * Math.Pow(2, (Cell.CheckStandardNote(note) - NOTE_A4) / 12.0);
            return (int)Math.Round(Player.MasterFrequency / (clocksPerStep * frequency)) - pitch;
        }
        #endregion
    }
}
