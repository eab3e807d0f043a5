using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO.Ports;



namespace WellaFen
{
    /// <summary>
    /// Keeps three channel feeds and turns them each tick into the 14 sound chip registers,
    /// optionally packing them for the serial playback device.
    /// </summary>
    static class Player
    {
        private static Song _song;
        public enum outputEnum { soundcard = 0, CPCBooster = 1 };
        static outputEnum _output = outputEnum.soundcard;
        static string _CPCBoosterComPort = "COM1";

        // Number of PSG registers
        public const int NbPSGRegisters = 14;


        // Default buffer length
        const int BUFFER_LENGTH_DEFAULT = 512;
        const int NB_BUFFERS_DEFAULT = 32;


        public delegate void DelegatePlayerLineSpeedChanged(int noPattern, int noLine, int speed);
        public delegate void DelegatePlayerVolumesAndNoisesChanged(int volume1, int volume2, int volume3, int noise1, int noise2, int noise3);

        static bool _play = false;

        static int _currentPattern;
        static int _currentLine;
        static bool _loopSong;
        static bool _canMoveForward;

        static int _currentTick;
        static int _currentSpeed;

        static bool _silentMode;

        static bool _freePlay;

        static bool _polyphony = false;
        static int _channelUsedWhenPolyphony = 2;

        // Number of channels 
        static int _nbChannels;

        private static List<SoundFeed> _soundFeedsList;

        private static byte[] _PSGRegisters;


        private static byte[] _hardwareOutputStream;
        static int _PSGPreviousRegister13 = 0;
        static bool _PSGRegister13MustRetrig = true;
        static int _PSGCurrentReplayFrequencyIndex = 2; // 50Hz

        private enum PSGRegistersNames
        {
            FrequencyChannel1LowByte = 0,
            FrequencyChannel1HighByte = 1,
            FrequencyChannel2LowByte = 2,
            FrequencyChannel2HighByte = 3,
            FrequencyChannel3LowByte = 4,
            FrequencyChannel3HighByte = 5,
            Noise = 6,
            Mixer = 7,
            VolumeChannel1 = 8,
            VolumeChannel2 = 9,
            VolumeChannel3 = 10,
            HardwareFequencyLowByte = 11,
            HardwareFequencyHighByte = 12,
            HardwareEnvelope = 13
        }

        /// <summary>
        /// Register 7 is the mixer, and 63 sets bits 0 to 5, which turns off tone and noise on all
        /// three channels. Every other register starts at zero.
        /// </summary>
        static int[] _PSGRegistersNoSoundValues = { 0, 0, 0, 0, 0, 0, 0, 63, 0, 0, 0, 0, 0, 0 };


        public static bool IsPlaying
        {
            get { return _play; }
        }

        public static bool IsFreePlay
        {
            get { return _freePlay; }
        }




        public static bool Polyphony
        {
            get { return _polyphony; }
            set { _polyphony = value; }
        }

        public static event DelegatePlayerLineSpeedChanged EventPlayerLineSpeedChanged;
        public static event DelegatePlayerVolumesAndNoisesChanged EventPlayerVolumesAndNoisesChanged;



        public static int CurrentPattern
        {
            get { return _currentPattern; }
            set { _currentPattern = value; }
        }

        public static int CurrentLine
        {
            get { return _currentLine; }
            set { _currentLine = value; }
        }

        public static int CurrentSpeed
        {
            get { return _currentSpeed; }
            set { _currentSpeed = value; }
        }

        public static bool CanMoveForward
        {
            get { return _canMoveForward; }
        }

        public static string CPCBoosterComPort
        {
            get { return _CPCBoosterComPort; }
            set { _CPCBoosterComPort = value; }
        }

        public static outputEnum output 
        { 
            get {return _output; } 
            set { _output = value;}
        }

        /// <summary>
        /// Initializes the player.
        /// </summary>
        /// <param name="nbChannels">Number of channels</param>
        public static void Initialize(int nbChannels)
        {
            _nbChannels = nbChannels;
            _soundFeedsList = new List<SoundFeed>(nbChannels);

            for (int i = 0; i < _nbChannels; i++)
            {
                _soundFeedsList.Add(new SoundFeed());
            }

            _PSGRegisters = new byte[NbPSGRegisters];
            ClearPSGRegisters();
        }

        private static void ClearPSGRegisters()
        {
            if (_PSGRegisters != null)
            {
                for (int i = 0; i < NbPSGRegisters; i++)
                {
                    _PSGRegisters[i] = (byte)_PSGRegistersNoSoundValues[i];
                }
            }
        }

        /// <summary>
        /// Turns a rate in Hz into a period in whole milliseconds, rounded up; for example 50 Hz
        /// gives 20 and 300 Hz gives 4. A frequency of zero gives infinity, and the cast of that is
        /// undefined.
        /// </summary>
        public static int FrequencyToPeriod(int frequency)
        {
            return (int)Math.Ceiling(1.0 / (frequency) * 1000.0);
        }

        /// <summary>
        /// Gets value of the PSG Register (using enumerations)
        /// </summary>
        /// <param name="index">Index of register</param>
        /// <returns>Value of the register</returns>
        public static int GetPSGRegisterValue(int index)
        {
            return _PSGRegisters[index];
        }


        /// <summary>
        /// Resets the tick counter and the envelope tracking so the first tick writes register 13
        /// again. When the player can move forward, all three channels start at volume 15.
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
            if (canMoveForward)
            {
                for(int count=1; count<=3; count++)
                {
                    FeedVolume(15, count);
                }
            }
        }

        public static void InitializeFreePlay()
        {
            _freePlay = true;
        }

        public static bool IsChannelFeedActive(int noChannel)
        {
            return _soundFeedsList[noChannel - 1].Enabled;
        }


        /// <summary>
        /// Clears the retrigger request before the feeds are played, so only a channel that asks
        /// for it during this call can set it.
        /// </summary>
        public static void PlayFeeds(bool sendRegistersToHardware)
        {
            _PSGRegister13MustRetrig = false;
            // Reads and plays the feads
            for (int i = 1; i <= 3; i++)
            {
                PlayFeed(i);
            }
            PrepareFeedsToHardware();
        }

        /// <summary>
        /// When register 13 has not changed and no channel asked for a retrigger, it is set to 255,
        /// so the envelope is not written again and the shape does not restart.
        /// </summary>
        private static void PrepareFeedsToHardware()
        {

            bool isTrigInByte13 = false;
            // Hard envelope 
            if (_PSGRegisters != null)
            {

                // Check conditions to send Retrig instruction
                if (_PSGPreviousRegister13 == _PSGRegisters[(int)PSGRegistersNames.HardwareEnvelope])
                {
                    if (!_PSGRegister13MustRetrig)
                    {
                        _PSGRegisters[(int)PSGRegistersNames.HardwareEnvelope] = 255;
                    }
                    else
                    {
                        isTrigInByte13 = true;
                    }
                }
                else
                {
                    _PSGPreviousRegister13 = _PSGRegisters[(int)PSGRegistersNames.HardwareEnvelope];
                    isTrigInByte13 = true;
                }

                if (_output == outputEnum.CPCBooster)
                {
                    // Replay frequency to send ?
                    bool isTrigInByteNever = _PSGCurrentReplayFrequencyIndex != Song.PeriodToIndex(20);
                    byte[] hardwareOutputStreamTemp;
                    // The packet is 11 bytes when the envelope or the replay rate must be sent,
                    // and 10 bytes otherwise. Bit 7 of byte 9 marks the envelope and bit 6 marks
                    // the rate.
                    if (isTrigInByte13 || isTrigInByteNever)
                    {
                        hardwareOutputStreamTemp = new byte[11];
                        hardwareOutputStreamTemp[10] = _PSGRegisters[(int)PSGRegistersNames.HardwareEnvelope];
                    }
                    else
                    {
                        hardwareOutputStreamTemp = new byte[10];
                    }
                    hardwareOutputStreamTemp[0] = _PSGRegisters[(int)PSGRegistersNames.FrequencyChannel1LowByte];
                    hardwareOutputStreamTemp[1] = _PSGRegisters[(int)PSGRegistersNames.FrequencyChannel2LowByte];
                    hardwareOutputStreamTemp[2] = _PSGRegisters[(int)PSGRegistersNames.FrequencyChannel3LowByte];
                    hardwareOutputStreamTemp[3] = _PSGRegisters[(int)PSGRegistersNames.HardwareFequencyLowByte];
                    hardwareOutputStreamTemp[4] = _PSGRegisters[(int)PSGRegistersNames.HardwareFequencyHighByte];
                    // The high bytes of the tone periods are packed as nibbles, channel 2 in the
                    // top half and channel 1 in the bottom half.
                    hardwareOutputStreamTemp[5] = (byte)((_PSGRegisters[(int)PSGRegistersNames.FrequencyChannel2HighByte] << 4) + _PSGRegisters[(int)PSGRegistersNames.FrequencyChannel1HighByte]);
                    hardwareOutputStreamTemp[6] = (byte)((_PSGRegisters[(int)PSGRegistersNames.FrequencyChannel3HighByte] << 4) + (_PSGRegisters[(int)PSGRegistersNames.VolumeChannel1] & 0x0F));
                    hardwareOutputStreamTemp[7] = (byte)(((_PSGRegisters[(int)PSGRegistersNames.VolumeChannel3] & 0x0F) << 4) + (_PSGRegisters[(int)PSGRegistersNames.VolumeChannel2] & 0x0F));
                    // Bit 4 of each volume, the hardware envelope flag, goes into bits 7, 6 and 5
                    // for channels 3, 2 and 1, above the noise value.
                    hardwareOutputStreamTemp[8] = (byte)(((_PSGRegisters[(int)PSGRegistersNames.VolumeChannel3] & 0x10) << 3) + ((_PSGRegisters[(int)PSGRegistersNames.VolumeChannel2] & 0x10) << 2) + ((_PSGRegisters[(int)PSGRegistersNames.VolumeChannel1] & 0x10) << 1) + _PSGRegisters[(int)PSGRegistersNames.Noise]);
                    hardwareOutputStreamTemp[9] = (byte)(_PSGRegisters[(int)PSGRegistersNames.Mixer] + (isTrigInByte13 ? 0x80 : 0x00) + (isTrigInByteNever ? 0x40 : 0x00));
                    // Replay frequency
                    if (isTrigInByteNever)
                    {
                        _PSGCurrentReplayFrequencyIndex = Song.PeriodToIndex(20);
                        // The replay rate index goes into the high nibble of byte 10, with the
                        // envelope shape in the low nibble.
                        hardwareOutputStreamTemp[10] += (byte)(_PSGCurrentReplayFrequencyIndex << 4);
                    }
                    _hardwareOutputStream = hardwareOutputStreamTemp;
                }
            }
        }


        /// <summary>
        /// Plays the player.
        /// </summary>
        /// <returns>End of song ?</returns>
        public static bool Play()
        {
            bool endSong = false;
            if (!_freePlay)
            {
                endSong = ReadTick();
            }
            else
            {
                PlayFeeds(true);
            }
            return endSong;
        }




        /// <summary>
        /// Moves on one tick. On tick 0 it reads the current line, and the line only advances once
        /// the tick reaches speed minus 1. It returns true at the end of the song or when the song
        /// loops.
        /// </summary>
        public static bool ReadTick()
        {
            bool endSong = false;


            _PSGRegister13MustRetrig = false; // Default : no Retrig asked by a channel reader

            // First tick ?
            if (_currentTick == 0)
            {
                // Checks whether the end of the pattern is reached.
                if (_currentLine >= _song.GetHeight(_currentPattern))
                {
                    // When the line is past the pattern height, it wraps to 0 before the next
                    // pattern is chosen, so the new pattern starts at its top.
                    _currentLine = 0;

                    // Must loop ?
                    if (_loopSong)
                    {
                        // Was this the last pattern ?
                        if (_currentPattern >= _song.LoopEnd)
                        {
                            _currentPattern = _song.LoopStart;
                            endSong = true; // It's a song loop after all, so tell to stop
                        }
                        else
                        {
                            _currentPattern++;
                        }
                    }
                    else
                    {
                        endSong = true;
                    }
                }




                // Reads each track of the PSG.
                int internalSoundNote;
                for (int noPSGChannel = 1; noPSGChannel <= 3; noPSGChannel++)
                {
                    internalSoundNote = _song.GetNote(_currentPattern, noPSGChannel, _currentLine);
                    // Is there a note here ?
                    if (internalSoundNote != 145)
                    {
                        if (Cell.IsNoteStandard(internalSoundNote))
                        {
                            // Only standard notes are transposed, and the result is checked
                            // because transposing can push it out of range.
                            internalSoundNote = Cell.CheckStandardNote(internalSoundNote + _song.GetTransposition(_currentPattern, noPSGChannel));
                        }



                        // Retrieves the instrument.
                        int instrument = _song.GetInstrument(_song.GetTrackNumber(_currentPattern, noPSGChannel), _currentLine);
                        FeedNote(_song.GetInstrument(instrument), internalSoundNote, noPSGChannel);
                    }

                    // Volume change ?
                    int curVolume = _song.GetVolume(_song.GetTrackNumber(_currentPattern, noPSGChannel), _currentLine);
                    if (curVolume != 255)
                    {
                        FeedVolume(curVolume, noPSGChannel);
                    }

                    // Pitch change ?
                    int curPitch = _song.GetPitch(_song.GetTrackNumber(_currentPattern, noPSGChannel), _currentLine);
                    FeedPitch(curPitch, noPSGChannel); // This function is always called, because it's used as a "cancel pitch" if none is defined
                }


                // Decodes the (special) effect.
                int effect = _song.GetSpecialTrackEffect(_song.GetSpecialTrackNumber(_currentPattern), _currentLine);
                if (effect == 1) // Speed
                {
                    // Special effect 1 sets the speed from this line onward. Each line plays for
                    // speed ticks.
                    _currentSpeed = _song.GetSpecialTrackValue(_song.GetSpecialTrackNumber(_currentPattern), _currentLine);
                }

                // Can we show the line update ? (not in silent mode)
                if (_canMoveForward && (EventPlayerLineSpeedChanged != null) && !_silentMode)
                {
                    EventPlayerLineSpeedChanged(_currentPattern, _currentLine, _currentSpeed);
                }


            }
            PlayFeeds(false);


            // Means we're at the end of the line ?
            if (_currentTick >= _currentSpeed - 1)
            {
                if (_canMoveForward)
                {
                    _currentTick = 0;
                    _currentLine++;
                }
                else
                {
                    // For each voice.
                    for (int i = 1; i <= 3; i++)
                    {
                        // When the player cannot move forward, the line is never left, and at each
                        // line end the pitch slides on all channels are cleared instead.
                        FeedPitch(0, i);
                    }
                }
            }
            else
            {
                _currentTick++;
            }


            return endSong;
        }


        public static void SetFeedEnableState(int noChannel, bool state)
        {
            _soundFeedsList[noChannel - 1].Enabled = state;
        }

        /// <summary>
        /// A missing instrument is treated like note 144 and cuts the channel. Otherwise the
        /// instrument restarts from line 0 with its pitch cleared.
        /// </summary>
        public static void FeedNote(Instrument myInstrument, int note, int noChannel)
        {
            if (myInstrument == null)
            {
                note = 144;
            }
            if (note == 144)
            {
                _soundFeedsList[noChannel - 1].Mute();
            }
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
        public static void FeedVolume(int volume, int noChannel)
        {
            _soundFeedsList[noChannel - 1].Volume = volume;
        }

        public static void FeedPitch(int pitch, int noChannel)
        {
            _soundFeedsList[noChannel - 1].PitchAdd = pitch;
        }
        /// <summary>
        /// Sends the current feed to PSG registers (without sending it to the hardware)
        /// </summary>
        /// <param name="noChannel">1 based (from 1 to 3)</param>
        /// <exception cref="System.ArgumentOutOfRangeException">noChannel</exception>
        public static void SendFeedToPSGRegistersArray(int noChannel)
        {
            noChannel--; // 0 based (from 0 to 2)
            int byteIndexFrequency, byteIndexVolume, mixerMask;
            // These hold mixer bit values: 8 for noise and 1 for tone, before they are shifted to
            // the channel.
            int isNoise, isSound; // Actually means "noise opened, sound closed" etc.
            int oldMixerValue;
            switch (noChannel)
            {
                case 0:
                    byteIndexFrequency = (int)PSGRegistersNames.FrequencyChannel1LowByte;
                    byteIndexVolume = (int)PSGRegistersNames.VolumeChannel1;
                    break;
                case 1:
                    byteIndexFrequency = (int)PSGRegistersNames.FrequencyChannel2LowByte;
                    byteIndexVolume = (int)PSGRegistersNames.VolumeChannel2;
                    break;
                case 2:
                    byteIndexFrequency = (int)PSGRegistersNames.FrequencyChannel3LowByte;
                    byteIndexVolume = (int)PSGRegistersNames.VolumeChannel3;
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException("Channel used by Player out of range");
            }

            // Noise ?
            if (_soundFeedsList[noChannel].OutputIsNoise)
            {
                isNoise = 8; // bit 3
                // All channels share one noise register, so the last channel that uses noise sets
                // its value.
                _PSGRegisters[(int)PSGRegistersNames.Noise] = (byte)_soundFeedsList[noChannel].OutputNoise;
            }
            else
            {
                isNoise = 0;
            }

            // Sound ?
            if (_soundFeedsList[noChannel].OutputIsSound)
            {
                isSound = 1; // bit 0
            }
            else
            {
                isSound = 0;
            }

            int period = _soundFeedsList[noChannel].OutputSoundFrequency;

            _PSGRegisters[byteIndexFrequency] = (byte)(period & 0xff);
            // The low 8 bits of the period go in the low byte and the rest in the high byte; for
            // example a period of 0x1A3 becomes 0xA3 and 0x01.
            _PSGRegisters[byteIndexFrequency + 1] = (byte)(period / 256);

            // Gets the volume and sends it to PSG registers

            _PSGRegisters[byteIndexVolume] = (byte)_soundFeedsList[noChannel].OutputVolume;

            // Hardware envelope ?
            if (_soundFeedsList[noChannel].OutputIsHard)
            {
                period = _soundFeedsList[noChannel].OutputHardwareFrequency;

                // The hardware envelope period and shape are also shared, so a later channel using
                // hardware output overwrites an earlier one.
                _PSGRegisters[11] = (byte)(period & 0xff);
                _PSGRegisters[12] = (byte)(period / 256);
                if (_soundFeedsList[noChannel].OutputIsRetrig)
                {
                    _PSGRegister13MustRetrig = true;
                }
                _PSGRegisters[(int)PSGRegistersNames.HardwareEnvelope] = (byte)_soundFeedsList[noChannel].OutputHardwareEnvelope;
            }
                // In the mixer a 0 bit turns a source on. Both bits for this channel are first set
                // to off, then cleared for each active source. For channel index 1 this sets 0x12
                // and then clears it as needed.
                oldMixerValue = _PSGRegisters[(int)PSGRegistersNames.Mixer];
                // initialiser bit channel à 1 (aucun des 2 ne joue)
                oldMixerValue |= 0x09 << noChannel;
                // Si son, actif à 0. Si Noise actif à 0
                oldMixerValue &= ~(((isNoise + isSound) << noChannel));
                _PSGRegisters[(int)PSGRegistersNames.Mixer] = (byte)oldMixerValue;
        }

        /// <summary>
        /// Plays a feed, and sends its content to PSG registers
        /// </summary>
        /// <param name="noChannel">Channel (from 1 to 3)</param>
        public static void PlayFeed(int noChannel)
        {
            _soundFeedsList[noChannel - 1].PlayFeed();
            SendFeedToPSGRegistersArray(noChannel);
        }

        public static void MuteFeeds()
        {
            for (int i = 1; i <= _nbChannels; i++)
            {
                MuteFeed(i);
            }
        }
        public static void MuteFeed(int noChannel)
        {
            _soundFeedsList[noChannel - 1].Mute();
            PlayFeed(noChannel);
        }

        public static void NotifyVolumeAndNoiseChanges()
        {
            if (EventPlayerVolumesAndNoisesChanged != null)
            {
                int noise1 = 0;
                int noise2 = 0;
                int noise3 = 0;
                int noiseGeneral = _PSGRegisters[(int)PSGRegistersNames.Noise];
                int mixerState = _PSGRegisters[(int)PSGRegistersNames.Mixer];

                // Noise is reported for a channel only when its mixer bit is 0, meaning enabled,
                // and the shared noise value is non-zero.
                if (noiseGeneral > 0) // Sound ?
                {
                    if ((mixerState & 0x08) == 0)
                    {
                        noise1 = noiseGeneral;
                    }
                    if ((mixerState & 0x10) == 0)
                    {
                        noise2 = noiseGeneral;
                    }
                    if ((mixerState & 0x20) == 0)
                    {
                        noise3 = noiseGeneral;
                    }
                }

 
                EventPlayerVolumesAndNoisesChanged(_PSGRegisters[(int)PSGRegistersNames.VolumeChannel1], _PSGRegisters[(int)PSGRegistersNames.VolumeChannel2], _PSGRegisters[(int)PSGRegistersNames.VolumeChannel3], noise1, noise2, noise3);
            }
        }

        /// <summary>
        /// Searches from channel 1, so channel 2 is checked first.
        /// </summary>
        public static int FindNextActiveChannel()
        {
            return FindNextActiveChannel(1);
        }

        /// <summary>
        /// Sets the next active channel, regarding the polyphony. If all channels are inactive, returns -1.
        /// </summary>
        /// <param name="noChannel">Last channel played ('1' to '3')</param>
        /// <returns>Next active channel</returns>
        public static int FindNextActiveChannel(int noChannel)
        {
            int channel = -1; // -1 means "not found"
            // The counter lets the loop make up to four checks before it gives up with -1.
            int counter = 3; // 0 is NOT checked, as it means "muted by user"
            if (_polyphony)
            {
                // With polyphony on, the search starts after the last channel this method gave
                // out, so notes are spread round the three channels.
                noChannel = _channelUsedWhenPolyphony;
            }
            while (counter >= 0 && channel < 0)
            {
                if (++noChannel > 3)
                {
                    noChannel = 1;
                }
                if (IsChannelFeedActive(noChannel))
                {
                    channel = noChannel;
                }
                else
                {
                    counter--;
                }
            }
            if (_polyphony && channel > 0)
            {
                _channelUsedWhenPolyphony = channel;
            }

            return channel;
        }

        public static int[] FrequenciesAvailableSoundCardOutput = { 11025, 22050, 44100 };
        public static int[] BitRateAvailableSoundCardOutput = { 8, 16 };
        public const int CPCBoosterComPort_Min = 1;
        public const int CPCBoosterComPort_Max = 9;






    }
}
