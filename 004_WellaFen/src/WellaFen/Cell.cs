namespace WellaFen
{
    /// <summary>
    /// One note slot of a track: note, instrument, volume and pitch, each with a tag meaning
    /// "nothing here".
    /// </summary>
    public class Cell
    {
        /// <summary>
        /// Notes 0 to 143 are playable, 144 (RST) is a rest, and 145 means no note. MaximumNote
        /// equals RST, so rests pass the note checks.
        /// </summary>
        public enum NoteTypes {MinimumNote = 0, MaximumStandardNote = 143, RST = 144, MaximumNote = 144, NoNote=145};
        public const byte NoNoteTag = (byte)NoteTypes.NoNote;
        public const byte NoInstrumentTag = 1;
        public const byte NoVolumeTag = 255;
        public const short NoPitchTag = 0;
        public const int MinimumVolume = 0;
        public const int MaximumVolume = 15;
        public const int MinimumInstrument = 1;
        public const int MaximumInstrument = 255;
        public const int MinimumPitch = -4095;
        public const int MaximumPitch = 4095;

        private byte _note;
        private byte _instrument;
        private byte _volume;
        private short _pitch;
        
        #region Accessors

        public int Note
        {
            get { return _note; }
            set { this._note = (byte)value; }
        }

        public int Instrument
        {
            get { return _instrument; }
            set { this._instrument = (byte)value; }
        }
        
        public int Volume
        {
            get { return _volume; }
            set { this._volume = (byte)value; }
        }

        public int Pitch
        {
            get { return _pitch; }
            set { this._pitch = (short)value; }
        }

        #endregion

        /// <summary>
        /// Only the note is clamped here. Instrument, volume and pitch are cast as given and wrap
        /// when out of range.
        /// </summary>
        public Cell(int noteValue, int instrumentValue, int volumeValue, int pitchValue)
        {
            this._note = (byte)Cell.CheckNote(noteValue);
            this._instrument = (byte)instrumentValue;
            this._volume = (byte)volumeValue;
            this._pitch = (short)pitchValue;
        }

        /// <summary>
        /// Builds an empty cell.
        /// </summary>
        public Cell()
        {
            this._note = NoNoteTag;
            this._instrument = NoInstrumentTag;
            // The empty volume marker is 255, the value of MaximumInstrument, and lies outside the
            // 0 to 15 volume range. IsCellEmpty and AmplifyVolume test the same value.
            this._volume = MaximumInstrument;
            this._pitch = NoPitchTag;
        }
		
		/// <summary>
		/// Clamps to 0..144, so a rest survives, while an out-of-range value becomes a rest rather
		/// than "no note".
		/// </summary>
		public static int CheckNote(int note)
		{
			if (note < (int)NoteTypes.MinimumNote)
				note = (int)NoteTypes.MinimumNote;
			else if (note > (int)NoteTypes.MaximumNote)
                note = (int)NoteTypes.MaximumNote;
			
			return note;
		}

        /// <summary>
        /// Clamps to 0..143, so any input yields a playable note and never a rest.
        /// </summary>
        public static int CheckStandardNote(int note)
        {
            if (note < (int)NoteTypes.MinimumNote)
                note = (int)NoteTypes.MinimumNote;
            else if (note > (int)NoteTypes.MaximumStandardNote)
                note = (int)NoteTypes.MaximumStandardNote;

            return note;
        }
		
		public static bool IsNoteStandard(int note)
		{
			return ((int)NoteTypes.MinimumNote <= note) && (note <= (int)NoteTypes.MaximumStandardNote);
		}
		
		public static bool IsNotePresent(int note)
		{
			return ((int)NoteTypes.MinimumNote <= note) && (note <= (int)NoteTypes.MaximumNote);
		}
		
		public static int CheckInstrument(int instrument)
		{
			if (instrument < MinimumInstrument)
				instrument = MinimumInstrument;
			else if (instrument > MaximumInstrument)
				instrument = MaximumInstrument;
			
			return instrument;
		}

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
			else if (volume < MinimumVolume)
				volume = MinimumVolume;
			
			return volume;
		}

        /// <summary>
        /// Returns true if the given pitch is on a correct value.
        /// </summary>
        public static bool IsPitchValid(int pitch)
        {
            return (MinimumPitch <= pitch && pitch <= MaximumPitch);
        }

        /// <summary>
        /// Returns true if the whole cell is "empty" (no note, no effect).
        /// </summary>
        public bool IsCellEmpty()
        {
            return (this._note == NoNoteTag && this._instrument == NoInstrumentTag && this._volume == MaximumInstrument && this._pitch == NoPitchTag);
        }

        /// <summary>
        /// Rests and no-note tags (above 143) pass through unchanged. Playable notes are shifted
        /// and clamped, e.g. 140 + 10 gives 143.
        /// </summary>
        public static int TransposeStandardNote(int myNote, int myValue)
        {
            if (myNote > 143)
                return myNote;
            else
                return CheckStandardNote(myNote + myValue);
        }

        /// <summary>
        /// The empty-volume marker is kept as is, so amplifying never turns "no volume" into a real
        /// volume. Other values are clamped to 0..15, e.g. 12 + 8 gives 15.
        /// </summary>
        public static int AmplifyVolume(int volume, int amplificationValue)
        {
            if (volume == MaximumInstrument)
                return volume;
            else
                return Cell.CheckVolume(volume + amplificationValue);
        }
    }
}
