namespace WellaFen
{
    public class Cell
    {
        /// <summary>
        /// 0..143 are playable notes. 144 is RST and also the highest value CheckNote allows. 145
        /// marks an empty note.
        /// </summary>
        public enum NoteTypes {MinimumNote=0,MaximumStandardNote=144-1,RST=144,MaximumNote=144,NoNote=145};
        public const byte NoNoteTag = (byte)NoteTypes.NoNote;
        public const byte NoInstrumentTag = 1;
        /// <summary>
        /// Equals 255, outside the 0..15 volume range, so it cannot be mistaken for a real volume.
        /// </summary>
        public const byte NoVolumeTag = MaximumInstrument;
        public const short NoPitchTag = 0;
        public const int MinimumVolume = 0;
        public const int MaximumVolume = 15;
        public const int MinimumInstrument = 1;
        public const int MaximumInstrument = 255;
        public const int MinimumPitch = -4095;
        public const int MaximumPitch = 4095;

        /// <summary>
        /// Only the note is clamped. Instrument, volume and pitch are cast, so out-of-range values
        /// wrap (instrument 256 becomes 0).
        /// </summary>
        public Cell(int noteValue, int instrumentValue, int volumeValue, int pitchValue)
        {
            _note=(byte)CheckNote(noteValue);
            _instrument = (byte)instrumentValue;
            _volume = (byte)volumeValue;
            _pitch = (short)pitchValue;
        }

        /// <summary>
        /// These four values are exactly what IsCellEmpty tests for.
        /// </summary>
        public Cell()
        {
            _note = NoNoteTag;
            _instrument = NoInstrumentTag;
            _volume = MaximumInstrument;
            _pitch = NoPitchTag;
        }

        public int Note { get { return _note; } set { _note = (byte)value; } }
        public int Instrument { get { return _instrument; } set { _instrument = (byte)value; } }
        public int Volume { get { return _volume; } set { _volume = (byte)value; } }
        public int Pitch { get { return _pitch; } set { _pitch = (short)value; } }

        #region Check values in allowed ranges
        /// <summary>
        /// Clamps to 0..144, so RST is kept but 145 (no note) becomes 144.
        /// </summary>
        public static int CheckNote(int note)
        {
            if (note < (int)NoteTypes.MinimumNote)
                note = (int)NoteTypes.MinimumNote;
            else if (note > (int)NoteTypes.MaximumNote)
                note = (int)NoteTypes.MaximumNote;
            return note;
        }
        
        public static int CheckStandardNote(int note)
        {
            if (note < (int)NoteTypes.MinimumNote)
                note = (int)(int)NoteTypes.MinimumNote;
            else if (note > (int)NoteTypes.MaximumStandardNote)
                note = (int)NoteTypes.MaximumStandardNote;
            return note;
        }
        

        public static bool IsNoteStandard(int note)
        {
            return (note >= (int)NoteTypes.MinimumNote) && (note <= (int)NoteTypes.MaximumStandardNote);
        }

        public static bool IsNotePresent(int note)
        {
            return (note >= (int)NoteTypes.MinimumNote) && (note <= (int)NoteTypes.MaximumNote);
        }
        

        public static int CheckInstrument(int instrument)
        {
            if (instrument < MinimumInstrument)
                instrument = MinimumInstrument;
            else if (instrument > MaximumInstrument)
                instrument = MaximumInstrument;
            return instrument;
        }
        #endregion Check values in allowed ranges ------------------------

        public static int CheckPitch(int pitch)
        {
            if (pitch > MaximumPitch)
                pitch = MaximumPitch;
            else if (pitch < MinimumPitch)
                pitch = MinimumPitch;
            return pitch;
        }

        public static int CheckVolume(int volume)
        {
            if (volume > MaximumVolume)
                volume = MaximumVolume;
            else if (volume < 0)
                volume = 0;
            return volume;
        }

        public static bool IsPitchValid(int pitch)
        {
            return pitch >= MinimumPitch && pitch <= MaximumPitch;
        }

        
        public bool IsCellEmpty()
        {
            return ( ( _note == NoNoteTag) && (_instrument == NoInstrumentTag) && ((_volume == MaximumInstrument) && (_pitch==NoPitchTag)));
        }

        /// <summary>
        /// RST and no-note values pass through unchanged. Other notes are clamped to 0..143, for
        /// example 140 + 5 gives 143.
        /// </summary>
        public static int TransposeStandardNote(int myNote, int myValue)
        {
            if (myNote > (int)NoteTypes.MaximumStandardNote)
                return myNote;
            else
                return CheckStandardNote(myNote + myValue);
        }

        /// <summary>
        /// 255 means no volume and is returned untouched. Other volumes are clamped, for example 12
        /// + 6 gives 15.
        /// </summary>
        public static int AmplifyVolume(int volume, int amplificationValue)
        {
            //Amplifying no volume ?
            if (volume == MaximumInstrument)
                return volume;
            else
            {
                volume += amplificationValue;
                return CheckVolume(volume);
            }
        }

        private byte _note;
        private byte _instrument;
        private byte _volume;
        private short _pitch;
    }
}
