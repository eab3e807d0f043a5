/*
 * Runs playback of a three-channel PSG song, writing each tick's output into a shared 14-byte
 * register array. A multimedia timer fires at the player frequency and its callback calls Play.
 * Play either reads the song one tick at a time or, in free play, only advances the channel feeds.
 * The register array then goes to the AyLib emulator, which WaveOut drains through
 * fillSoundBuffer, or it is packed into a byte stream and sent over the serial link for the CPC
 * Booster output. Initialize must run before anything else, and StartPlaying starts the emulator,
 * the output and the timer.
 */
using System;
using System.Collections.Generic;
using AYLib;
using MultimediaTimer;
using WaveOut;

namespace WellaFen
{
    static class Player
    {
        #region Constants
        /// <summary>
        /// Passed to WaveOut as the buffer length each time the sound card player is rebuilt.
        /// </summary>
        private const int BUFFER_LENGTH_DEFAULT = 512;
        private const int NB_BUFFERS_DEFAULT = 32;
        /// <summary>
        /// The position of each name is its index in _PSGRegisters, so the order of the 14 names
        /// must match NbPSGRegisters and the register layout.
        /// </summary>
        private enum PSGRegistersNames
        {
            FrequencyChannel1LowByte,
            FrequencyChannel1HighByte,
            FrequencyChannel2LowByte,
            FrequencyChannel2HighByte,
            FrequencyChannel3LowByte,
            FrequencyChannel3HighByte,
            Noise,
            Mixer,
            VolumeChannel1,
            VolumeChannel2,
            VolumeChannel3,
            HardwareFequencyLowByte,
            HardwareFequencyHighByte,
            HardwareEnvelope
        };
        public const Int32 CPCBoosterComPort_Min = 1;
        public const Int32 CPCBoosterComPort_Max = 9;
        public const Int32 NbPSGRegisters = 14;
        #endregion
        #region Playing variables
        // Song parameters
        static outputEnum _output;
        private static string _CPCBoosterComPort = "COM1";
        static bool _play;
        static bool _isOutputMuted;
        static Song _song;
        static int _currentPattern;
        static int _currentLine;
        static bool _loopSong;
        /// <summary>
        /// True for normal replay, where lines advance; false keeps the player on one line and
        /// clears pitches once its ticks run out.
        /// </summary>
        static bool _canMoveForward;
        static int _currentTick;
        static int _currentSpeed;
        /// <summary>
        /// When true, ReadTick does not raise EventPlayerLineSpeedChanged.
        /// </summary>
        static bool _silentMode;
        static bool _freePlay;
        // Polyphony
        static bool _polyphony;
        /// <summary>
        /// In polyphony, the channel last returned by FindNextActiveChannel; the next search starts
        /// after it. Starting at 2 makes the first search try channel 3 first.
        /// </summary>
        static int _channelUsedWhenPolyphony = 2;
        static int _nbChannels;
        static List<SoundFeed> _soundFeedsList;
        /// <summary>
        /// Null until Initialize runs; every feed writes its output here before the registers reach
        /// the emulator or the stream.
        /// </summary>
        static byte[] _PSGRegisters;
        /// <summary>
        /// Built by PrepareFeedsToHardware and sent as is by TransmitPSGRegisters.
        /// </summary>
        static byte[] _hardwareOutputStream;
        /// <summary>
        /// Last register 13 value taken as a new envelope, compared each tick to detect a change.
        /// </summary>
        static int _PSGPreviousRegister13;
        /// <summary>
        /// Set by any hard feed that asks for retrig during a tick, so an unchanged envelope value
        /// is still sent as new.
        /// </summary>
        static bool _PSGRegister13MustRetrig = true;
        /// <summary>
        /// Replay frequency index last sent to the CPC Booster; a different index adds the
        /// frequency change to the stream.
        /// </summary>
        static int _PSGCurrentReplayFrequencyIndex = 2;
        /// <summary>
        /// Silent register values: 63 sets bits 0–5 of the mixer, which by the layout used in
        /// SendFeedToPSGRegistersArray disables tone and noise on all three channels. Every volume
        /// is 0.
        /// </summary>
        static int[] _PSGRegistersNoSoundValues = new Int32[NbPSGRegisters] { 0, 0, 0, 0, 0, 0, 0, 63, 0, 0, 0, 0, 0, 0 };
        /// <summary>
        /// Calls threadPlayerCallback once per period; StartPlaying and StopPlaying start and stop
        /// it.
        /// </summary>
        static MultimediaTimer.MultimediaTimer threadPlayer;
        public static bool IsPlaying { get { return _play; } }
        public delegate void DelegatePlayerLineSpeedChanged(int noPattern, int noLine, int speed);
        public delegate void DelegatePlayerVolumesAndNoisesChanged(int volume1, int volume2, int volume3, int noise1, int noise2, int noise3);
        public static event DelegatePlayerLineSpeedChanged EventPlayerLineSpeedChanged;
        public static event DelegatePlayerVolumesAndNoisesChanged EventPlayerVolumesAndNoisesChanged;
        public static bool IsFreePlay { get { return _freePlay; } }
        public static bool Polyphony { get { return _polyphony; } set { _polyphony = value; } }
        public static int CurrentPattern { get { return _currentPattern; } set { _currentPattern = value; } }
        public static int CurrentLine { get { return _currentLine; } set { _currentLine = value; } }
        public static int CurrentSpeed { get { return _currentSpeed; } set { _currentSpeed = value; } }
        public static bool CanMoveForward { get { return _canMoveForward; } }
        public static string CPCBoosterComPort { get { return _CPCBoosterComPort; } set { _CPCBoosterComPort = value; } }
        public enum outputEnum { soundcard, CPCBooster };
        public static outputEnum output { get { return _output; } set { _output = value; } }
        #endregion
        #region Sound management
        // List containing available frequencies on the sound card
        public static int[] FrequenciesAvailableSoundCardOutput = new int[3] { 11025, 22050, 44100 };
        public static int[] BitRateAvailableSoundCardOutput = new int[2] { 8, 16 };

        static AyLib ayEmuSoundCardOutput;
        static WaveOut.WaveOut playerSoundCardOutput;

        /// <summary>
        /// These defaults are what InitializeSoundCardPlayer builds with, and they are overwritten
        /// by each SetParametersSoundCardPlayer call.
        /// </summary>
        static int _currentFrequencySoundCardOutput = 44100;
        static int _currentBitRateSoundCardOutput = 16;
        static int _currentNbChannelsSoundCardOutput = 2;
        static int _currentMasterFrequency = 1000000;
        static int _currentPlayerFrequency = 50;
        static int _currentNbBuffers = NB_BUFFERS_DEFAULT;

        public static int FrequencySoundCardOutput { get { return _currentFrequencySoundCardOutput; } set { _currentFrequencySoundCardOutput = value; } }
        public static int BitRateSoundCardOutput { get { return _currentBitRateSoundCardOutput; } set { _currentBitRateSoundCardOutput = value; } }
        public static int NbChannelsSoundCardOutput { get { return _currentNbChannelsSoundCardOutput; } set { _currentNbChannelsSoundCardOutput = value; } }
        public static int NbBuffersSoundCardOutput { get { return _currentNbBuffers; } set { _currentNbBuffers = value; } }
        public static int MasterFrequency { get { return _currentMasterFrequency; } }
        public static Int32 BufferLength { get; private set; }
        #endregion
        #region General methods
        /// <summary>
        /// Must be called once before playback. The callers index feeds 1 to 3, so nbChannels needs
        /// to be at least 3.
        /// </summary>
        public static void Initialize(int nbChannels)
        {
            _nbChannels = nbChannels;
            // Create the list of feeds
            _soundFeedsList = new List<SoundFeed>(nbChannels);
            // Callers number feeds from 1, so channel n is stored at index n - 1.
            for (int i = 0; i < _nbChannels; i++) { _soundFeedsList.Add(new SoundFeed()); }
            // Create PSG registers array
            _PSGRegisters = new byte[NbPSGRegisters];
            ClearPSGRegisters();
            // Initialize the sound card player
            InitializeSoundCardPlayer();
        }
        /// <summary>
        /// Puts the register array back to the silent values; before Initialize it does nothing.
        /// </summary>
        private static void ClearPSGRegisters()
        {
            if (_PSGRegisters != null)
            {
                for (int i = 0; i < NbPSGRegisters; i++) { _PSGRegisters[i] = (byte)_PSGRegistersNoSoundValues[i]; }
            }
        }
        private static void InitializeSoundCardPlayer() { SetParametersSoundCardPlayer(_currentFrequencySoundCardOutput, _currentBitRateSoundCardOutput, _currentPlayerFrequency, _currentNbChannelsSoundCardOutput, _currentMasterFrequency, _currentNbBuffers); }

        /// <summary>
        /// The emulator and WaveOut are rebuilt on every call, but the timer is replaced only when
        /// the period changes. The values are stored last so the short overloads can rebuild with
        /// everything else kept.
        /// </summary>
        public static void SetParametersSoundCardPlayer(int frequency, int bitRate, int playerFrequency, int nbChannels, int masterFrequency, int nbBuffers)
        {
            ayEmuSoundCardOutput = new AyLib(masterFrequency, frequency, playerFrequency, bitRate, nbChannels, null);
            // Check if multimedia timer must be restarted
            int actualPeriod = FrequencyToPeriod(playerFrequency);
            // An existing timer keeps its period, so a new rate needs a new timer; a matching one
            // is reused as it is.
            if ((threadPlayer != null) && (threadPlayer.actualPeriod != actualPeriod))
            {
                threadPlayer.Stop();
                threadPlayer = null;
            }
            if (threadPlayer == null)
            {
                // StartPlaying is what calls Start on this timer.
                threadPlayer = new MultimediaTimer.MultimediaTimer(actualPeriod, 0, threadPlayerCallback);
            }
            // Set player buffer parameters
            BufferLength = BUFFER_LENGTH_DEFAULT;
            // The output it replaces is closed, and a song being played goes on in the new one.
            if (playerSoundCardOutput != null) { playerSoundCardOutput.Close(); }
            playerSoundCardOutput = new WaveOut.WaveOut(frequency, bitRate, nbChannels, BufferLength, nbBuffers, nbBuffers, fillSoundBuffer);
            if (_play) { playerSoundCardOutput.Start(); }
            // Keep values for futur use
            _currentFrequencySoundCardOutput = frequency;
            _currentBitRateSoundCardOutput = bitRate;
            _currentNbChannelsSoundCardOutput = nbChannels;
            _currentMasterFrequency = masterFrequency;
            _currentNbBuffers = nbBuffers;
            _currentPlayerFrequency = playerFrequency;
        }
        /// <summary>
        /// Keeps the current player and master frequencies and changes only the output format and
        /// buffer count.
        /// </summary>
        public static void SetParametersSoundCardPlayer(int frequency, int bitRate, int nbChannels, int nbBuffers) { SetParametersSoundCardPlayer(frequency, bitRate, _currentPlayerFrequency, nbChannels, _currentMasterFrequency, nbBuffers); }
        public static void SetNewPlayerFrequencySoundCardPlayer(int frequency)
        {
            SetParametersSoundCardPlayer(_currentFrequencySoundCardOutput, _currentBitRateSoundCardOutput, frequency, _currentNbChannelsSoundCardOutput, _currentMasterFrequency, _currentNbBuffers);
        }
        public static void SetNewMasterFrequency(int masterFrequency)
        {
            SetParametersSoundCardPlayer(_currentFrequencySoundCardOutput, _currentBitRateSoundCardOutput, _currentPlayerFrequency, _currentNbChannelsSoundCardOutput, masterFrequency, _currentNbBuffers);
        }
        /// <summary>
        /// Converts a frequency to milliseconds, rounded up: 50 gives 20, and 60 gives 16.67, which
        /// rounds to 17.
        /// </summary>
        public static int FrequencyToPeriod(int frequency) { return (int)Math.Ceiling((1 / (double)frequency) * 1000); }
        /// <summary>
        /// Called by WaveOut to fill a buffer. Samples come from the emulator only while playing
        /// with sound card output, so the CPC Booster output and a stopped player leave the buffer
        /// untouched.
        /// </summary>
        private static void fillSoundBuffer(byte[] buffer, int bufferSize, int bufferOffset)
        {
            if (_play)
            {
                if (_output == outputEnum.CPCBooster) { }
                else { ayEmuSoundCardOutput.Generate(buffer, bufferSize, bufferOffset); }
            }
        }
        /// <summary>
        /// Play must run first, because it fills _PSGRegisters and, for the CPC Booster,
        /// _hardwareOutputStream before they are sent.
        /// </summary>
        private static void threadPlayerCallback(int id, int msg, int user, int param1, int param2)
        {
            if (_play)
            {
                Play();
                if (_output == outputEnum.CPCBooster)
                {
                    TransmitPSGRegisters();
                    // Lets StopPlaying know that silence still has to be sent to the hardware.
                    _isOutputMuted = false;
                }
                else { ayEmuSoundCardOutput.SetRegisters(_PSGRegisters); }        // Update PSG directly is much faster for soundcard output
                NotifyVolumeAndNoiseChanges();
            }
        }
        /// <summary>
        /// index is a register number from 0 to 13.
        /// </summary>
        public static int GetPSGRegisterValue(int index) { return _PSGRegisters[index]; }
        #endregion
        #region Song playing methods
        /// <summary>
        /// Resets the tick to 0 so the next ReadTick reads the current line. Clearing the
        /// remembered register 13 while forcing retrig makes the first envelope count as new.
        /// </summary>
        public static void InitializePlayingSequence(Song mySong, int currentPattern, int currentLine, int currentSpeed, bool loopSong, bool canMoveForward, bool silentMode)
        {
            _freePlay = false;
            _song = mySong;
            _currentPattern = currentPattern;
            _currentLine = currentLine;
            _loopSong = loopSong;
            _canMoveForward = canMoveForward;
            _currentSpeed = currentSpeed;
            _currentTick = 0;
            _PSGPreviousRegister13 = 0;
            _PSGRegister13MustRetrig = true;
            _silentMode = silentMode;
            // If player must move forward into sequence (normal playing) some feeds may be not initialized in line 00 and thus retrigged all the time
            // so we set the volume to 0 in this case
            if (canMoveForward)
            {
                for (int i = 1; i <= 3; i++) { FeedVolume(0xF, i); }
            }
        }
        /// <summary>
        /// From then on Play only advances the feeds and no longer reads the song.
        /// </summary>
        public static void InitializeFreePlay() { _freePlay = true; }
        /// <summary>
        /// noChannel runs from 1 to 3.
        /// </summary>
        public static bool IsChannelFeedActive(int noChannel) { return _soundFeedsList[noChannel - 1].Enabled; }
        /// <summary>
        /// The retrig flag is cleared before the feeds run, so only a feed played in this tick can
        /// set it again.
        /// </summary>
        public static void PlayFeeds(bool sendRegistersToHardware)
        {
            _PSGRegister13MustRetrig = false;
            for (int i = 1; i <= 3; i++) { PlayFeed(i); }
            PrepareFeedsToHardware();
        }
        /// <summary>
        /// Decides whether register 13 is a new envelope. An unchanged value with no retrig request
        /// is replaced by 255 in the array, and the emulator or the stream receives that value. For
        /// the CPC Booster it also packs the registers into 10 bytes, or 11 when the envelope or
        /// the replay frequency changes.
        /// </summary>
        private static void PrepareFeedsToHardware()
        {
            bool newEnvelope = false;
            if (_PSGRegisters != null)
            {
                if (_PSGPreviousRegister13 == _PSGRegisters[(int)PSGRegistersNames.HardwareEnvelope])     // New envelope?
                {
                    if (!_PSGRegister13MustRetrig) { _PSGRegisters[(int)PSGRegistersNames.HardwareEnvelope] = 255; }// No retrig
                    else { newEnvelope = true; }
                }
                else
                {
                    _PSGPreviousRegister13 = _PSGRegisters[(int)PSGRegistersNames.HardwareEnvelope];
                    newEnvelope = true;
                }
                if (_output == outputEnum.CPCBooster)
                {
                    // Converts the player frequency to the index that Song uses, then compares it
                    // with the index last sent.
                    int replayFrequencyIndex = Song.PeriodToIndex(Song.FrequencyToPeriod(Song.FrequencyToReplayFrequency(_currentPlayerFrequency)));
                    bool newReplayFrequency = !(_PSGCurrentReplayFrequencyIndex == replayFrequencyIndex);
                    byte[] transmissionStream;
                    // Only the 11-byte form carries register 13, in its last byte.
                    if (newEnvelope || newReplayFrequency) { transmissionStream = new byte[11]; transmissionStream[10] = _PSGRegisters[(int)PSGRegistersNames.HardwareEnvelope]; }
                    else { transmissionStream = new byte[10]; }
                    transmissionStream[0] = _PSGRegisters[(int)PSGRegistersNames.FrequencyChannel1LowByte];
                    transmissionStream[1] = _PSGRegisters[(int)PSGRegistersNames.FrequencyChannel2LowByte];
                    transmissionStream[2] = _PSGRegisters[(int)PSGRegistersNames.FrequencyChannel3LowByte];
                    transmissionStream[3] = _PSGRegisters[(int)PSGRegistersNames.HardwareFequencyLowByte];
                    transmissionStream[4] = _PSGRegisters[(int)PSGRegistersNames.HardwareFequencyHighByte];
                    // Two 4-bit period high bytes share one byte. For example, channel 1 high 0x02
                    // and channel 2 high 0x01 give 0x12. The two nibbles stay apart only while
                    // each high byte is below 16.
                    transmissionStream[5] = (byte)((_PSGRegisters[(int)PSGRegistersNames.FrequencyChannel2HighByte] << 4) + _PSGRegisters[(int)PSGRegistersNames.FrequencyChannel1HighByte]);
                    // The volume is masked to its low 4 bits, because bit 4 goes into byte 8.
                    transmissionStream[6] = (byte)((_PSGRegisters[(int)PSGRegistersNames.FrequencyChannel3HighByte] << 4) + (_PSGRegisters[(int)PSGRegistersNames.VolumeChannel1] & 0xF));
                    transmissionStream[7] = (byte)(((_PSGRegisters[(int)PSGRegistersNames.VolumeChannel3] & 0xF) << 4) + (_PSGRegisters[(int)PSGRegistersNames.VolumeChannel2] & 0xF));
                    // Bit 4 of the volumes of channels 3, 2 and 1 moves to bits 7, 6 and 5, and
                    // the noise value fills the low bits. For example, a channel 3 volume of 0x10
                    // adds 0x80.
                    transmissionStream[8] = (byte)(((_PSGRegisters[(int)PSGRegistersNames.VolumeChannel3] & 0x10) << 3) + ((_PSGRegisters[(int)PSGRegistersNames.VolumeChannel2] & 0x10) << 2) + ((_PSGRegisters[(int)PSGRegistersNames.VolumeChannel1] & 0x10) << 1) + _PSGRegisters[(int)PSGRegistersNames.Noise]);
                    // The mixer uses bits 0–5, so bit 7 flags a new envelope and bit 6 flags a new
                    // replay frequency.
                    transmissionStream[9] = (byte)(_PSGRegisters[(int)PSGRegistersNames.Mixer] + (newEnvelope ? 128 : 0) + (newReplayFrequency ? 64 : 0));
                    // The index goes into the high nibble of byte 10, so index 3 adds 0x30 to the
                    // envelope value.
                    if (newReplayFrequency) { _PSGCurrentReplayFrequencyIndex = replayFrequencyIndex; transmissionStream[10] += (byte)(_PSGCurrentReplayFrequencyIndex << 4); }
                    _hardwareOutputStream = transmissionStream;
                }
            }
        }
        /// <summary>
        /// _play is set last, so any earlier callback from the timer or WaveOut sees false and does
        /// nothing.
        /// </summary>
        public static void StartPlaying()
        {
            ayEmuSoundCardOutput.Prepare();
            playerSoundCardOutput.Start();
            threadPlayer.Start();
            _play = true;
        }
        /// <summary>
        /// The feeds are muted while the register array is still live. _play is cleared before the
        /// timer stops, so a late callback does nothing. The CPC Booster is sent silence only once,
        /// until a callback marks it unmuted again.
        /// </summary>
        public static void StopPlaying()
        {
            MuteFeeds();
            _play = false;
            if (threadPlayer != null) { threadPlayer.Stop(); }
            if (playerSoundCardOutput != null) { playerSoundCardOutput.Stop(); }
            if ((_output == outputEnum.CPCBooster) && (!_isOutputMuted))
            {
                // The stream is rebuilt from the silent values before it is sent.
                ClearPSGRegisters();
                PrepareFeedsToHardware();
                TransmitPSGRegisters();
                _isOutputMuted = true;
            }
            NotifyVolumeAndNoiseChanges();
        }
        /// <summary>
        /// Returns true when ReadTick wraps the song or reaches its end; free play never reports an
        /// end.
        /// </summary>
        public static bool Play()
        {
            bool songHasEnded = false;
            if (!_freePlay) { songHasEnded = ReadTick(); }
            else { PlayFeeds(true); }
            return songHasEnded;
        }
        /// <summary>
        /// The current line is read only at tick 0, while the feeds advance on every tick. The tick
        /// counts from 0 to speed - 1: with speed 6, ticks 0 to 5 play the line and the sixth call
        /// moves to the next line.
        /// </summary>
        public static bool ReadTick()
        {
            bool songHasEnded = false;
            _PSGRegister13MustRetrig = false;
            if (_currentTick == 0)
            {
                // Go to song end?
                if (_currentLine >= _song.GetHeight(_currentPattern))
                {
                    _currentLine = 0;
                    if (_loopSong)
                    {
                        // Past LoopEnd, playback jumps to LoopStart and still reports the end, so
                        // the caller learns of the loop while the song goes on.
                        if (_currentPattern >= _song.LoopEnd)
                        {
                            _currentPattern = _song.LoopStart;
                            songHasEnded = true;
                        }
                        else { _currentPattern++; }
                    }
                    else { songHasEnded = true; }
                }
                // Handling events for 3 channels
                for (int i = 1; i <= 3; i++)
                {
                    int note = _song.GetNote(_currentPattern, i, _currentLine);
                    if (note != Cell.NoNoteTag)
                    {
                        // Track notes are always standards
                        if (Cell.IsNoteStandard(note)) { note = Cell.CheckStandardNote(note + _song.GetTransposition(_currentPattern, i)); }
                        // The cell gives an instrument number, which is then resolved to the
                        // Instrument passed to FeedNote.
                        int noInst = _song.GetInstrument(_song.GetTrackNumber(_currentPattern, i), _currentLine);
                        FeedNote(_song.GetInstrument(noInst), note, i);
                    }
                    int volume = _song.GetVolume(_song.GetTrackNumber(_currentPattern, i), _currentLine);
                    if (volume != Cell.NoVolumeTag) { FeedVolume(volume, i); }
                    int pitch = _song.GetPitch(_song.GetTrackNumber(_currentPattern, i), _currentLine);
                    // The pitch is fed on every line read, so each line replaces the previous
                    // pitch value.
                    FeedPitch(pitch, i);
                }
                // Handling special track events
                int specialEffect = _song.GetSpecialTrackEffect(_song.GetSpecialTrackNumber(_currentPattern), _currentLine);
                // A speed change takes effect at once, because the tick comparison below uses the
                // new _currentSpeed.
                if (specialEffect == (int)SpecialCell.EffectList.SPD) { _currentSpeed = _song.GetSpecialTrackValue(_song.GetSpecialTrackNumber(_currentPattern), _currentLine); }     // Speed
                else if (specialEffect == (int)SpecialCell.EffectList.SPL) { }    // Not yet implemented
                // Update GUI
                if (_canMoveForward) { if ((EventPlayerLineSpeedChanged != null) && (!_silentMode)) { EventPlayerLineSpeedChanged(_currentPattern, _currentLine, _currentSpeed); } }
            }
            // Feed feeds
            PlayFeeds(false);
            // When lines cannot advance, the tick keeps rising past speed - 1 and never returns to
            // 0. The line is therefore read only once, and its pitches are zeroed on every later
            // tick.
            if (_currentTick < (_currentSpeed - 1)) { _currentTick++; }
            else
            {
                if (_canMoveForward) // Only for normal replay
                {
                    _currentTick = 0;
                    _currentLine++;
                }
                else
                {
                    for (int i = 1; i <= 3; i++) { FeedPitch(0, i); }
                    _currentTick++;
                }
            }
            return songHasEnded;
        }
        public static void SetFeedEnableState(int noChannel, bool state) { _soundFeedsList[noChannel - 1].Enabled = state; }
        /// <summary>
        /// A null instrument is treated as a rest and mutes the channel. Otherwise the feed
        /// restarts the note from its first line with no pitch.
        /// </summary>
        public static void FeedNote(Instrument myInstrument, int note, int noChannel)
        {
            if (myInstrument == null) { note = (int)Cell.NoteTypes.RST; }
            if (note == (int)Cell.NoteTypes.RST) { _soundFeedsList[noChannel - 1].Mute(); }
            else
            {
                _soundFeedsList[noChannel - 1].InstrumentUsed = myInstrument;
                _soundFeedsList[noChannel - 1].Note = note;
                _soundFeedsList[noChannel - 1].Line = 0;
                _soundFeedsList[noChannel - 1].ForceRetrig = myInstrument.Retrig;
                _soundFeedsList[noChannel - 1].Pitch = 0;
                _soundFeedsList[noChannel - 1].PitchAdd = 0;
                _soundFeedsList[noChannel - 1].ResetTickCounter();
            }
        }
        public static void FeedVolume(int volume, int noChannel) { _soundFeedsList[noChannel - 1].Volume = volume; }
        public static void FeedPitch(int pitch, int noChannel) { _soundFeedsList[noChannel - 1].PitchAdd = pitch; }
        // noChannel = 1~3
        public static void SendFeedToPSGRegistersArray(int noChannel)
        {
            noChannel--;        // For easier indexing
            int mixerRegisterValue, noiseBit, soundBit;
            int frequencyLowByte;
            int frequencyHighByte;
            int volumeRegister;
            switch (noChannel)
            {
                case 0:
                    frequencyLowByte = (int)PSGRegistersNames.FrequencyChannel1LowByte;
                    frequencyHighByte = (int)PSGRegistersNames.FrequencyChannel1HighByte;
                    volumeRegister = (int)PSGRegistersNames.VolumeChannel1;
                    break;
                case 1:
                    frequencyLowByte = (int)PSGRegistersNames.FrequencyChannel2LowByte;
                    frequencyHighByte = (int)PSGRegistersNames.FrequencyChannel2HighByte;
                    volumeRegister = (int)PSGRegistersNames.VolumeChannel2;
                    break;
                case 2:
                    frequencyLowByte = (int)PSGRegistersNames.FrequencyChannel3LowByte;
                    frequencyHighByte = (int)PSGRegistersNames.FrequencyChannel3HighByte;
                    volumeRegister = (int)PSGRegistersNames.VolumeChannel3;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("Channel used by Player out of range");
            }
            if (_soundFeedsList[noChannel].OutputIsNoise)
            {
                noiseBit = 0x8;
                // Feeds are played in order 1 to 3, so channel 3's noise value overrides the
                // others when several use noise.
                _PSGRegisters[(int)PSGRegistersNames.Noise] = (byte)_soundFeedsList[noChannel].OutputNoise;
            }
            else { noiseBit = 0; }
            if (_soundFeedsList[noChannel].OutputIsSound) { soundBit = 1; }
            else { soundBit = 0; }
            int outputSoundFrequency = _soundFeedsList[noChannel].OutputSoundFrequency;
            _PSGRegisters[frequencyLowByte] = (byte)(outputSoundFrequency & 0xFF);
            // For example, 0x1A3 gives a low byte of 0xA3 and a high byte of 0x01.
            _PSGRegisters[frequencyHighByte] = (byte)(outputSoundFrequency / 0x100);
            _PSGRegisters[volumeRegister] = (byte)_soundFeedsList[noChannel].OutputVolume;
            // Hardware period and envelope are written only by feeds that output hard sound, so
            // otherwise they keep earlier values.
            if (_soundFeedsList[noChannel].OutputIsHard)
            {
                int outputHardwareFrequency = _soundFeedsList[noChannel].OutputHardwareFrequency;
                _PSGRegisters[(int)PSGRegistersNames.HardwareFequencyLowByte] = (byte)(outputHardwareFrequency & 0xFF);
                _PSGRegisters[(int)PSGRegistersNames.HardwareFequencyHighByte] = (byte)(outputHardwareFrequency / 0x100);
                if (_soundFeedsList[noChannel].OutputIsRetrig) { _PSGRegister13MustRetrig = true; }
                _PSGRegisters[(int)PSGRegistersNames.HardwareEnvelope] = (byte)_soundFeedsList[noChannel].OutputHardwareEnvelope;
            }
            mixerRegisterValue = _PSGRegisters[(int)PSGRegistersNames.Mixer];
            // Bit n is tone and bit n+3 is noise, where 1 disables. For channel index 1 with sound
            // only, 0x12 is set first and then 0x02 is cleared, leaving noise disabled and tone
            // enabled.
            mixerRegisterValue |= 0x9 << noChannel;      // Disable sounds & noise (1=disabled)
            mixerRegisterValue &= 0xFF - ((noiseBit + soundBit) << noChannel);    // Clear bits in register
            _PSGRegisters[(int)PSGRegistersNames.Mixer] = (byte)mixerRegisterValue;
        }
        /// <summary>
        /// The feed advances one step before its output is copied into the registers.
        /// </summary>
        public static void PlayFeed(int noChannel) { _soundFeedsList[noChannel - 1].PlayFeed(); SendFeedToPSGRegistersArray(noChannel); }
        public static void MuteFeeds() { for (int i = 1; i <= _nbChannels; i++) { MuteFeed(i); } }       // Feeds are numbered 1~_nbChannels
        /// <summary>
        /// PlayFeed runs after Mute so the register array holds the muted output.
        /// </summary>
        public static void MuteFeed(int noChannel) { _soundFeedsList[noChannel - 1].Mute(); PlayFeed(noChannel); }
        #endregion
        #region Hardware specific methods
        /// <summary>
        /// Sends whatever PrepareFeedsToHardware last built, so it must be called after that
        /// method.
        /// </summary>
        public static void TransmitPSGRegisters() { SerialCommunication.Transmit(_hardwareOutputStream); }
        /// <summary>
        /// A channel's noise value is reported only when the noise register is nonzero and that
        /// channel's mixer noise bit (0x8, 0x10 or 0x20) is clear; otherwise 0 is reported.
        /// </summary>
        public static void NotifyVolumeAndNoiseChanges()
        {
            if (EventPlayerVolumesAndNoisesChanged != null)
            {
                int volume1 = 0, volume2 = 0, volume3 = 0;
                int noiseValue = _PSGRegisters[(int)PSGRegistersNames.Noise];
                int mixerValue = _PSGRegisters[(int)PSGRegistersNames.Mixer];
                if (noiseValue > 0)
                {
                    if ((mixerValue & 0x8) == 0) { volume1 = noiseValue; }
                    if ((mixerValue & 0x10) == 0) { volume2 = noiseValue; }
                    if ((mixerValue & 0x20) == 0) { volume3 = noiseValue; }
                }
                EventPlayerVolumesAndNoisesChanged(_PSGRegisters[(int)PSGRegistersNames.VolumeChannel1], _PSGRegisters[(int)PSGRegistersNames.VolumeChannel2], _PSGRegisters[(int)PSGRegistersNames.VolumeChannel3], volume1, volume2, volume3);
            }
        }
        #endregion
        #region Misc methods
        /// <summary>
        /// Starting from channel 1 means the search tries channel 2 first.
        /// </summary>
        public static int FindNextActiveChannel() { return FindNextActiveChannel(1); }
        /// <summary>
        /// Tries channels after noChannel, wrapping from 3 to 1, for up to four tries, and returns
        /// -1 when none is active. In polyphony the search starts after the last channel chosen and
        /// records the new choice. For example, a last choice of 3 tries channel 1 first.
        /// </summary>
        public static int FindNextActiveChannel(int noChannel)
        {
            int noChannelToUse = -1;
            int noTentatives = 3;
            if (_polyphony) { noChannel = _channelUsedWhenPolyphony; }
            while ((noTentatives >= 0) && (noChannelToUse < 0))
            {
                if (++noChannel > 3) { noChannel = 1; }
                if (IsChannelFeedActive(noChannel)) { noChannelToUse = noChannel; }
                else { noTentatives--; }
            }
            if (_polyphony && (noChannelToUse > 0)) { _channelUsedWhenPolyphony = noChannelToUse; }
            return noChannelToUse;
        }
        #endregion
    }
}
