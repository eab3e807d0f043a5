namespace WellaFen
{
    /// <summary>
    /// A cell contains the 4 fields of a line, i.e. the note, the instrument, the 1/16 effect and the 16/16 effect.
    /// </summary>
    /// <param name="newNote">Must be between 0 and 144. 144 beeing RST.</param>
    /// <param name="newInstrument">Must be between 1 and 255.</param>
    /// <param name="newEffectValue">Must be between 0 and 15 and MAX_INSTRUMENT (case 255) if no effect.</param>
    /// <param name="newEffectPitch">Must be between -4096 and 4095.</param>
    public class Cell
    {
        /// <summary>The tag to tell a cell hasn't any note.</summary>
        public const byte NoNoteTag = 145;
        /// <summary>The tag to tell a cell hasn't any instrument.</summary>
        public const byte NoInstrumentTag = 1;
        /// <summary>The tag to tell a cell hasn't any 1/16 volume.</summary>
        public const byte NoVolumeTag = 255;
        /// <summary>The tag to tell an cell hasn't any pitch change.</summary>
        public const short NoPitchTag = 0;

        /// <summary>The minimum volume for a cell.</summary>
        public const int MinimumVolume = 0;
        /// <summary>The maximum volume for a cell.</summary>
        public const int MaximumVolume = 0x0F;

        /// <summary>The minimum instrument index.</summary>
        public const int MinimumInstrument = 1;
        /// <summary>The maximum instrument index.</summary>
        public const int MaximumInstrument = 255;

        /// <summary>The minimum pitch.</summary>
        public const int MinimumPitch = -4095;
        /// <summary>The maximum pitch.</summary>
        public const int MaximumPitch = 4095;

        /// <summary>The different types of notes available.</summary>
        public enum NoteTypes
        {
            /// <summary>Minimum, lowest possible note.</summary>
            MinimumNote = 0,
            /// <summary>Maximum, highest standard note.</summary>
            MaximumStandardNote = 143,
            /// <summary>The RST.</summary>
            RST = 144,
            /// <summary>Maximum note, including the RST.</summary>
            MaximumNote = RST,
            /// <summary>The no note flag.</summary>
            NoNote = 145
        }


        #region Variables
        private byte _note;
        private byte _instrument;
        private byte _volume;
        private short _pitch;
        #endregion

        /// <summary>
        /// Only the note is clamped, to 0..144. Instrument, volume and pitch are cast without
        /// checks and can wrap, for example -1 becomes 255 as an instrument.
        /// </summary>
        public Cell(int noteValue, int instrumentValue, int volumeValue, int pitchValue)
        {
            _note = (byte)CheckNote(noteValue);
            _instrument = (byte)instrumentValue;
            _volume = (byte)volumeValue;
            _pitch = (short)pitchValue;
        }

        public Cell()
        {
            // Creates a no-note (RST is 144).
            _note = NoNoteTag;
            // An empty cell uses 145 as the note, 1 as the instrument, 255 as the volume and 0 as
            // the pitch. IsCellEmpty checks exactly these values.
            _instrument = NoInstrumentTag;
            _volume = NoVolumeTag;
            _pitch = NoPitchTag;
        }


        #region Accessors.
        public int Note
        {
            get { return _note; }
            // Setters truncate without clamping, so a note of 300 is stored as 44.
            set { _note = (byte)value; }
        }

        public int Instrument
        {
            get { return _instrument; }
            set { _instrument = (byte)value; }
        }

        public int Volume
        {
            get { return _volume; }
            set { _volume = (byte)value; }
        }

        public int Pitch
        {
            get { return _pitch; }
            set { _pitch = (short)value; }
        }
        #endregion

        #region Methods.
        /// <summary>Keeps the value between 0 and 144.</summary>
        /// <param name="note">The note.</param>
        /// <returns>The note checked.</returns>
        public static int CheckNote(int note)
        {
            // CheckNote lets RST (144) through. Use CheckStandardNote to exclude it.
            if (note < (int)NoteTypes.MinimumNote)
            {
                note = (int)NoteTypes.MinimumNote;
            }
            else if (note > (int)NoteTypes.MaximumNote)
            {
                note = (int)NoteTypes.MaximumNote;
            }

            return note;
        }

        /// <summary>Keeps the value between 0 and 143 (minus RST).</summary>
        /// <param name="note">The note.</param>
        /// <returns>The note checked.</returns>
        public static int CheckStandardNote(int note)
        {
            if (note < (int)NoteTypes.MinimumNote)
            {
                note = (int)NoteTypes.MinimumNote;
            }
            else if (note > (int)NoteTypes.MaximumStandardNote)
            {
                note = (int)NoteTypes.MaximumStandardNote;
            }

            return note;
        }

        /// <summary>Returns true if the standard note is standard, i.e. is between 0 and MAX_STANDARD_NOTE included.</summary>
        /// <param name="note">The note to test.</param>
        /// <returns>True if the note standard.</returns>
        public static bool IsNoteStandard(int note)
        {
            return (note >= (int)NoteTypes.MinimumNote) && (note <= (int)NoteTypes.MaximumStandardNote);
        }

        /// <summary>Returns true if the given note value is a note (so between MIN_NOTE and MAX_NOTE included).</summary>
        /// <param name="note">The note to test.</param>
        /// <returns>True if the note is a note.</returns>
        public static bool IsNotePresent(int note)
        {
            return (note >= (int)NoteTypes.MinimumNote) && (note <= (int)NoteTypes.MaximumNote);
        }

        /// <summary>Saturate the instrument between MIN_INSTRUMENT and MAX_INSTRUMENT.</summary>
        /// <param name="instrument">The instrument></param>
        /// <returns>The instrument.</returns>
        public static int CheckInstrument(int instrument)
        {
            if (instrument < MinimumInstrument)
            {
                instrument = MinimumInstrument;
            }
            else if (instrument > MaximumInstrument)
            {
                instrument = MaximumInstrument;
            }

            return instrument;
        }

        /// <summary>Saturate the pitch between MIN_PITCH and MAX_PITCH.</summary>
        /// <param name="pitch">The pitch.</param>
        /// <returns>The pitch.</returns>
        public static int CheckPitch(int pitch)
        {
            // The pitch is clamped to the symmetric range -4095..4095.
            if (pitch > MaximumPitch)
            {
                pitch = MaximumPitch;
            }
            else if (pitch < MinimumPitch)
            {
                pitch = MinimumPitch;
            }

            return pitch;
        }

        /// <summary>Saturate the volume between MIN_VOLUME and MAX_VOLUME.</summary>
        /// <param name="volume">The volume.</param>
        /// <returns>The volume.</returns>
        public static int CheckVolume(int volume)
        {
            if (volume > MaximumVolume)
            {
                volume = MaximumVolume;
            }
            else if (volume < MinimumVolume)
            {
                volume = MinimumVolume;
            }

            return volume;
        }

        /// <summary>Returns true if the given value is between MIN_PITCH and MAX_PITCH included.</summary>
        /// <param name="pitch">The pitch.</param>
        /// <returns>True if in range.</returns>
        public static bool IsPitchValid(int pitch)
        {
            return (pitch >= MinimumPitch) && (pitch <= MaximumPitch);
        }

        /// <summary>As its name suggets, tells if the cell is empty or not.</summary>
        /// <returns>true if the cell is empty</returns>
        public bool IsCellEmpty()
        {
            return (_note == NoNoteTag) && (_instrument == NoInstrumentTag) && (_volume == NoVolumeTag) && (_pitch == NoPitchTag);
        }

        /// <summary>
        /// Transposes a note. Does not affect the note if it is beyond the standard limit.
        /// </summary>
        /// <param name="myNote">The note to transpose.</param>
        /// <param name="myValue">The transposition value.</param>
        /// <returns>The transposed cell.</returns>
        public static int TransposeStandardNote(int myNote, int myValue)
        {
            // Values above 143, meaning RST and no-note, are returned unchanged. Standard notes
            // are clamped after shifting, so note 140 shifted by 10 gives 143.
            if (myNote > (int)NoteTypes.MaximumStandardNote)
            {
                return myNote;
            }

            return CheckStandardNote(myNote + myValue);
        }

        /// <summary>
        /// Amplifies/Defaplify a cell. Use the default volume if one does not exist yet (or if cancel amplification).
        /// </summary>
        /// <param name="volume">The volume to amplify.</param>
        /// <param name="amplificationValue">The apmlification value.</param>
        /// <returns>The new volume.</returns>
        public static int AmplifyVolume(int volume, int amplificationValue)
        {
            // A cell without a volume keeps that tag and is not amplified. Other volumes are
            // clamped to 0..15, so 12 plus 5 gives 15.
            if (volume == NoVolumeTag)
            {
                return volume;
            }

            return CheckVolume(volume + amplificationValue);
        }
        #endregion
    }
}
