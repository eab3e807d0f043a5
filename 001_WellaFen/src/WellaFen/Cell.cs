namespace WellaFen
{
    /// <summary>
    /// One note cell of a track. The tags mark unset parts; a cell holding all of them is empty.
    /// </summary>
    public class Cell
    {
        //fields
        public const byte NoNoteTag = (byte)NoteTypes.NoNote;
        /// <summary>
        /// Instrument 1 is the "no instrument" tag, which is why MinimumInstrument also starts at
        /// 1.
        /// </summary>
        public const byte NoInstrumentTag = 1;
        public const byte NoVolumeTag = 255;
        public const short NoPitchTag = 0;
        public const int MinimumVolume = 0;
        public const int MaximumVolume = 15;
        public const int MinimumInstrument = 1;
        public const int MaximumInstrument = 255;
        public const int MinimumPitch = -4095;
        public const int MaximumPitch = 4095;
        //fields
        private byte _note;
        private byte _instrument;
        private byte _volume;
        /// <summary>
        /// Only 12 bits are meant to be used, which CheckPitch enforces as -4095..4095; the setters
        /// do not clamp.
        /// </summary>
        private short _pitch; //12 bits signed

        //constructor
        public Cell(int noteValue, int instrumentValue, int volumeValue, int pitchValue)
        {
            // Only the note is clamped here; instrument, volume and pitch are cast as given and
            // wrap when out of range.
            this._note = (byte)CheckNote(noteValue);
            this._instrument = (byte)instrumentValue;
            this._volume = (byte)volumeValue;
            this._pitch = (short)pitchValue;
        }

        public Cell()
        {
            this._note = NoNoteTag;
            this._instrument = NoInstrumentTag;
            // MaximumInstrument is 255, the same value as NoVolumeTag, so a default cell has "no
            // volume", which IsCellEmpty relies on.
            this._volume = MaximumInstrument;
            this._pitch = 0;
        }

        //attributes
        public int Note
        {
            get
            {
                return this._note;
            }
            set
            {
                this._note = (byte)value;
            }
        }

        public int Instrument
        {
            get
            {
                return this._instrument;
            }
            set
            {
                this._instrument = (byte)value;
            }
        }

        public int Volume
        {
            get
            {
                return this._volume;
            }
            set
            {
                this._volume = (byte)value;
            }
        }

        public int Pitch
        {
            get
            {
                return this._pitch;
            }
            set
            {
                this._pitch = (short)value;
            }
        }

        //methods
        public static int CheckNote(int note)
        {
            if (note < (int)NoteTypes.MinimumNote)
            {
                note = (int)NoteTypes.MinimumNote;
            }
            else
            {
                if (note > (int)NoteTypes.MaximumNote)
                {
                    note = (int)NoteTypes.MaximumNote;
                }
            }
            return note;
        }

        public static int CheckStandardNote(int note)
        {
            if (note < (int)NoteTypes.MinimumNote)
            {
                note = (int)NoteTypes.MinimumNote;
            }
            else
            {
                if (note > (int)NoteTypes.MaximumStandardNote)
                {
                    note = (int)NoteTypes.MaximumStandardNote;
                }
            }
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
            {
                instrument = MinimumInstrument;
            }
            else
            {
                if (instrument > MaximumInstrument)
                {
                    instrument = MaximumInstrument;
                }
            }
            return instrument;
        }

        public static int CheckPitch(int pitch)
        {
            if (pitch > MaximumPitch)
            {
                pitch = MaximumPitch;
            }
            else
            {
                if (pitch < MinimumPitch)
                {
                    pitch = MinimumPitch;
                }
            }
            return pitch;
        }

        public static int CheckVolume(int volume)
        {
            if (volume > MaximumVolume)
            {
                volume = MaximumVolume;
            }
            else
            {
                if (volume < MinimumVolume)
                {
                    volume = MinimumVolume;
                }
            }
            return volume;
        }

        public static bool IsPitchValid(int pitch)
        {
            return (pitch >= MinimumPitch) && (pitch <= MaximumPitch);
        }

        /// <summary>
        /// Notes 0..143 are pitched notes, 144 is the rest (RST) and 145 means no note. MaximumNote
        /// includes the rest, MaximumStandardNote does not.
        /// </summary>
        public enum NoteTypes
        {
            MinimumNote = 0,
            MaximumStandardNote = 143,
            RST = 144,
            MaximumNote = 144,
            NoNote = 145
        }

        public bool IsCellEmpty()
        {
            return (this._note == NoNoteTag) && (this._instrument == NoInstrumentTag) && (this._volume == MaximumInstrument) && (this._pitch == NoPitchTag);
        }

        /// <summary>
        /// Only pitched notes move; a rest or "no note" is returned unchanged. The result is
        /// clamped to 0..143, e.g. 140 + 10 gives 143.
        /// </summary>
        public static int TransposeStandardNote(int myNote, int myValue)
        {
            if (myNote <= (int)NoteTypes.MaximumStandardNote)
            {
                myNote = CheckStandardNote(myNote + myValue);
            }
            return myNote;
        }

        public static int AmplifyVolume(int volume, int amplificationValue)
        {
            // 255 means no volume and is left as is; otherwise the sum is clamped to 0..15.
            if (volume != MaximumInstrument)
            {
                volume = CheckVolume(volume + amplificationValue);
            }
            return volume;
        }
    }
}
