/*
 * Holds one instrument: a list of line items (InstrumentItem) plus speed, loop bounds and a retrig
 * flag. The editing methods assume the list holds exactly DefaultLength items, as the preparing
 * constructor builds it. Whole-line insert and delete move item references and keep the size
 * constant. The per-field InsertValue, DeleteValue and SpreadValues methods instead copy one field
 * between existing items, and they treat Volume as a group with IsRetrig, IsHard and
 * HardwareEnvelope. The per-index get and set accessors narrow ints by casting, without clamping.
 * Editing methods clamp indexes through CheckIndex; the accessors do not.
 */
using System;
using System.Collections.Generic;

namespace WellaFen
{
    public class Instrument
    {
        /// <summary>
        /// Limits for sound/hard commands values.
        /// </summary>
        public const int MinimumPitch = -4095;
        /// <summary>
        /// Only the arpeggio limits are applied inside this class, by CheckArpeggio; the pitch and
        /// frequency setters below cast without checking against these bounds.
        /// </summary>
        public const int MaximumPitch = 4095;
        /// <summary>
        /// This is the number of lines in a prepared instrument. Because the last index is 255, the
        /// loop bounds fit in their byte fields once clamped.
        /// </summary>
        public const int DefaultLength = 256;
        public const int MinimumArpeggio = -95;
        public const int MaximumArpeggio = 95;
        public const int MinimumFrequency = 0;
        public const int MaximumFrequency = 4095;
        public const int MinimumHardwareFrequency = 0;
        public const int MaximumHardwareFrequency = 65535;

        private string _version = "";
        private string _name = "Empty";
        private string _comments;
        private byte _speed;
        private bool _loop;
        /// <summary>
        /// Loop bounds are bytes. The LoopStart and LoopEnd setters clamp to 0..255 before
        /// narrowing, so a stored bound never wraps.
        /// </summary>
        private byte _loopStart;
        private byte _loopEnd;
        private bool _retrig;
        /// <summary>
        /// This stays null after the parameterless constructor, or after the constructor with
        /// false. Every indexing method needs it assigned first.
        /// </summary>
        private List<InstrumentItem> _instrumentItems;

        #region Accessors

        public string Version
        {
            get { return this._version; }
            set { this._version = value; }
        }

        public string Name
        {
            get { return _name; }
            set { this._name = value; }
        }
		public string Comments
		{
			get{ return _comments; }
			set{ this._comments = value; }
		}
		
		/// <summary>
		/// The global instrument Speed (actually, a divider)
		/// </summary>
		public int Speed
		{
			get{ return _speed; }
			// The value is narrowed with a plain cast, so out-of-range speeds wrap rather than
			// clamp: 300 is stored as 44.
			set{ this._speed = (byte)value; }
		}

		public bool Loop
		{
			get{ return _loop; }
			set{ this._loop = value; }
		}
		
		public int LoopStart
		{
			get{ return this._loopStart;}
			set{ 
				// The value is clamped into 0..DefaultLength-1 before the cast: -5 becomes 0 and
				// 300 becomes 255.
				if (value < 0)
					value = 0;
				else if (value >= Instrument.DefaultLength)
					value = DefaultLength - 1;
				this._loopStart = (byte)value; 
			}
		}
		
		public int LoopEnd
		{
			get{ return this._loopEnd;}
			set{ 
				// LoopEnd is clamped the same way as LoopStart. Its order relative to LoopStart is
				// not enforced here; CheckLoop does that.
				if (value < 0)
					value = 0;
				else if (value >= Instrument.DefaultLength)
					value = DefaultLength - 1;
				this._loopEnd = (byte)value; 
			}
		}
		
		public bool Retrig
		{
			get{ return this._retrig;}
			set{ this._retrig = value; }
		}
		
		public List<InstrumentItem> InstrumentItems
		{
			get{ return this._instrumentItems; }
			// A list assigned here replaces the items wholesale. The shifting methods index up to
			// DefaultLength-1, so a shorter list makes them throw.
			set{ this._instrumentItems = value; }
		}
		#endregion

        /// <summary>
        /// Creates an empty instrument.
        /// </summary>
        public Instrument()
        {
        }

        /// <summary>
        /// With true, DefaultLength fresh items are created. With false, the list is left null,
        /// just as the parameterless constructor leaves it.
        /// </summary>
        public Instrument(bool prepare)
        {
            if (prepare)
            {
                this._instrumentItems = new List<InstrumentItem>(Instrument.DefaultLength);
                for (int i = 0; i < Instrument.DefaultLength; i++)
                    this._instrumentItems.Add(new InstrumentItem());
            }
        }

        public InstrumentItem GetInstrumentItem(int index)
        {
            // No clamping is done, so an index outside the list throws from the List indexer.
            return _instrumentItems[index];
        }

        public void SetInstrumentItem(int index, InstrumentItem myInstrumentItem)
        {
            // This stores the given object itself, so later changes made through either reference
            // are shared.
            _instrumentItems[index] = myInstrumentItem;
        }

        /// <summary>
        /// Inserts an empty line at a given index in the instrument. Removes the last line, so the size of the instrument doesn't change.
        /// </summary>
        /// <param name="index">The index at which the insertion will be made.</param>
        public void InsertInstrumentItem(int index)
        {
            // The index is clamped. An index of 300 becomes 255, the loop body does not run, and
            // only the last line is replaced.
            index = CheckIndex(index);

            // The shift runs from the end backward so each reference is moved before its slot is
            // overwritten; the former last line drops off. Moved lines keep their objects, and
            // only the inserted line is new.
            for (int i = DefaultLength - 1; i > index; i--)
            {
                _instrumentItems[i] = _instrumentItems[i - 1];
            }

            InstrumentItem empty = new InstrumentItem();
            _instrumentItems[index] = empty;
        }

        /// <summary>
        /// Deletes line[index], and moves following lines (size is kept constant).
        /// </summary>
        /// <param name="index">The index of the line to delete.</param>
        public void DeleteInstrumentItem(int index)
        {
            index = CheckIndex(index);

            for (int i = index; i < DefaultLength - 1; i++)
                _instrumentItems[i] = _instrumentItems[i + 1];

            InstrumentItem empty = new InstrumentItem();
            _instrumentItems[(DefaultLength - 1)] = empty;
        }

        /// <summary>
        /// Values are copied, not references, moving one column down by one line. The line at index
        /// keeps its own value, so afterwards it equals the line after it, and the last line's old
        /// value is lost.
        /// </summary>
        public void InsertValue(int index, InstrumentItem.fieldsName fieldName)
        {
            if (fieldName == InstrumentItem.fieldsName.noField)
                return;
            
            index = CheckIndex(index);

            for (int i = DefaultLength - 1; i > index; i--)
            {
                // Volume is moved together with the retrig, hard and envelope flags, so those four
                // stay aligned on each line.
                if (fieldName == InstrumentItem.fieldsName.Volume)
                {
                    _instrumentItems[i].SetValue(InstrumentItem.fieldsName.Volume, _instrumentItems[i - 1].GetValue(InstrumentItem.fieldsName.Volume));
                    _instrumentItems[i].SetValue(InstrumentItem.fieldsName.IsRetrig, _instrumentItems[i - 1].GetValue(InstrumentItem.fieldsName.IsRetrig));
                    _instrumentItems[i].SetValue(InstrumentItem.fieldsName.IsHard, _instrumentItems[i - 1].GetValue(InstrumentItem.fieldsName.IsHard));
                    _instrumentItems[i].SetValue(InstrumentItem.fieldsName.HardwareEnvelope, _instrumentItems[i - 1].GetValue(InstrumentItem.fieldsName.HardwareEnvelope));
                }
                else
                {
                    _instrumentItems[i].SetValue(fieldName, _instrumentItems[i - 1].GetValue(fieldName));
                }
            }
        }

        /// <summary>
        /// Values move up the column by one line, overwriting the value at index. The last line
        /// then gets a default.
        /// </summary>
        public void DeleteValue(int index, InstrumentItem.fieldsName fieldName)
        {
            if (fieldName == InstrumentItem.fieldsName.noField)
                return;

            index = CheckIndex(index);

            int i;

            for (i = index; i < DefaultLength - 1; i++)
            {
                if (fieldName == InstrumentItem.fieldsName.Volume)
                {
                    _instrumentItems[i].SetValue(InstrumentItem.fieldsName.Volume, _instrumentItems[i + 1].GetValue(InstrumentItem.fieldsName.Volume));
                    _instrumentItems[i].SetValue(InstrumentItem.fieldsName.IsRetrig, _instrumentItems[i + 1].GetValue(InstrumentItem.fieldsName.IsRetrig));
                    _instrumentItems[i].SetValue(InstrumentItem.fieldsName.IsHard, _instrumentItems[i + 1].GetValue(InstrumentItem.fieldsName.IsHard));
                    _instrumentItems[i].SetValue(InstrumentItem.fieldsName.HardwareEnvelope, _instrumentItems[i + 1].GetValue(InstrumentItem.fieldsName.HardwareEnvelope));
                }
                else
                {
                    _instrumentItems[i].SetValue(fieldName, _instrumentItems[i + 1].GetValue(fieldName));
                }
            }
            // After the loop, i equals DefaultLength-1. The vacated last line gets 1 for IsSound
            // and 0 for any other field.
            int newVal = (fieldName == InstrumentItem.fieldsName.IsSound) ? 1 : 0;
            _instrumentItems[i].SetValue(fieldName, newVal);
        }

        /// <summary>
        /// Spreads the value of the given index to the next values in the selected Field Name.
        /// </summary>
        /// <param name="index">The number of the index from which to spread.</param>
        public void SpreadValues(int index, InstrumentItem.fieldsName fieldName)
        {
            if (fieldName == InstrumentItem.fieldsName.noField)
                return;

            index++;
            // When the line after index already lies past the loop end, there is nothing to fill
            // and the method returns.
            if (index > _loopEnd)
                return;

            index = CheckIndex(index);
            // The chosen line, then each line just written, is copied into the next one.
            int i = index - 1;
            for (int j = index; j <= _loopEnd; j++)
            {
                if (fieldName == InstrumentItem.fieldsName.Volume)
                {
                    _instrumentItems[j].SetValue(InstrumentItem.fieldsName.Volume, _instrumentItems[i].GetValue(InstrumentItem.fieldsName.Volume));
                    _instrumentItems[j].SetValue(InstrumentItem.fieldsName.IsRetrig, _instrumentItems[i].GetValue(InstrumentItem.fieldsName.IsRetrig));
                    _instrumentItems[j].SetValue(InstrumentItem.fieldsName.IsHard, _instrumentItems[i].GetValue(InstrumentItem.fieldsName.IsHard));
                    _instrumentItems[j].SetValue(InstrumentItem.fieldsName.HardwareEnvelope, _instrumentItems[i].GetValue(InstrumentItem.fieldsName.HardwareEnvelope));
                }
                else
                {
                    _instrumentItems[j].SetValue(fieldName, _instrumentItems[i].GetValue(fieldName));
                }
                i++;
            }
        }

        /// <summary>
        /// Clamps an index into 0..DefaultLength-1: -3 becomes 0 and 999 becomes 255.
        /// </summary>
        public static int CheckIndex(int index)
        {
            if (index < 0)
                index = 0;
            else if (index >= Instrument.DefaultLength)
                index = DefaultLength - 1;

            return index;
        }

        public void CheckLoop()
        {
            if (this._loopStart < 0)
                this._loopStart = 0;
            if (this._loopEnd < 0)
                this._loopEnd = 0;
            // When the start lies past the end, the end is raised to meet it: start 10 with end 4
            // becomes 10..10.
            if (this._loopStart > this._loopEnd)
                this._loopEnd = this._loopStart;
            if (this._loopEnd < this._loopStart)
                this._loopStart = this._loopEnd;
        }

        /// <summary>
        /// Builds an InstrumentItem with values from the index of the instrument.
        /// </summary>
        public InstrumentItem DuplicateInstrumentItem(int index)
        {
            // A new object receives each field value, so editing the copy leaves the stored line
            // untouched. This differs from GetInstrumentItem, which returns the shared object.
            InstrumentItem returnValue = new InstrumentItem();
            InstrumentItem originalItem = GetInstrumentItem(index);
            returnValue.HardwareArpeggio = originalItem.HardwareArpeggio;
            returnValue.HardwareEnvelope = originalItem.HardwareEnvelope;
            returnValue.HardwareFrequency = originalItem.HardwareFrequency;
            returnValue.HardwarePitch = originalItem.HardwarePitch;
            returnValue.IsHard = originalItem.IsHard;
            returnValue.IsRetrig = originalItem.IsRetrig;
            returnValue.IsSound = originalItem.IsSound;
            returnValue.LinkValue = originalItem.LinkValue;
            returnValue.Noise = originalItem.Noise;
            returnValue.Pitch = originalItem.Pitch;
            returnValue.Shift = originalItem.Shift;
            returnValue.SoundArpeggio = originalItem.SoundArpeggio;
            returnValue.SoundFrequency = originalItem.SoundFrequency;
            returnValue.SoundPitch = originalItem.SoundPitch;
            returnValue.Volume = originalItem.Volume;
            return returnValue;
        }

        #region Procedures for Accessing Instrument values

        /// <summary>
        /// Sets the Sound state of an index.
        /// </summary>
        public void SetIsSound(int index, int value)
        {
            // Any nonzero int counts as true. The other int overloads of SetIsHard and SetIsRetrig
            // follow the same rule.
            SetIsSound(index, value != 0);
        }

        public void SetIsSound(int index, bool value)
        {
            _instrumentItems[index].IsSound = value;
        }

        public bool GetIsSound(int index)
        {
            return _instrumentItems[index].IsSound;
        }

        public int GetIsSoundAsInt(int index)
        {
            return (_instrumentItems[index].IsSound) ? 1 : 0;
        }

        /// <summary>
        /// Sets the Hard state of an index.
        /// </summary>
        public void SetIsHard(int index, int value)
        {
            SetIsHard(index, value != 0);
        }

        public void SetIsHard(int index, bool value)
        {
            _instrumentItems[index].IsHard = value;
        }

        public bool GetIsHard(int index)
        {
            return _instrumentItems[index].IsHard;
        }

        public int GetIsHardAsInt(int index)
        {
            return (_instrumentItems[index].IsHard) ? 1 : 0;
        }

        /// <summary>
        /// Sets the Link value of an instrument line.
        /// </summary>
        public void SetLink(int index, int value)
        {
            _instrumentItems[index].LinkValue = value;
        }

        public int GetLink(int index)
        {
            return _instrumentItems[index].LinkValue;
        }

        public void SetShift(int index, int value)
        {
            // The cast to byte wraps: 257 is stored as 1.
            _instrumentItems[index].Shift = (byte)value;
        }

        public int GetShift(int index)
        {
            return _instrumentItems[index].Shift;
        }

        /// <summary>
        /// Sets the Volume of an instrument line.
        /// </summary>
        public void SetVolume(int index, int value)
        {
            // Volume and noise are narrowed to a byte with no range check.
            _instrumentItems[index].Volume = (byte)value;
        }

        public int GetVolume(int index)
        {
            return _instrumentItems[index].Volume;
        }

        /// <summary>
        /// Sets the Noise of an instrument line.
        /// </summary>
        public void SetNoise(int index, int value)
        {
            _instrumentItems[index].Noise = (byte)value;
        }

        public int GetNoise(int index)
        {
            return _instrumentItems[index].Noise;
        }

        /// <summary>
        /// Sets the Envelope of an instrument line.
        /// </summary>
        public void SetHardwareEnvelope(int index, int value)
        {
            _instrumentItems[index].HardwareEnvelope = (byte)value;
        }

        public int GetHardwareEnvelope(int index)
        {
            return _instrumentItems[index].HardwareEnvelope;
        }

        /// <summary>
        /// Sets the Sound Frequency of an instrument line.
        /// </summary>
        public void SetSoundFrequency(int index, int value)
        {
            // The cast to UInt16 wraps rather than clamps: 70000 is stored as 4464.
            _instrumentItems[index].SoundFrequency = (UInt16)value;
        }

        public int GetSoundFrequency(int index)
        {
            return _instrumentItems[index].SoundFrequency;
        }

        /// <summary>
        /// Sets the Sound Arpeggio of an instrument line.
        /// </summary>
        public void SetSoundArpeggio(int index, int value)
        {
            // The cast to SByte wraps: 200 is stored as -56. Callers wanting the ±95 range should
            // pass the value through CheckArpeggio first.
            _instrumentItems[index].SoundArpeggio = (SByte)value;
        }

        public int GetSoundArpeggio(int index)
        {
            return _instrumentItems[index].SoundArpeggio;
        }

        /// <summary>
        /// Sets the Sound Pitch of an instrument line.
        /// </summary>
        public void SetSoundPitch(int index, int value)
        {
            // Pitches within ±4095 fit Int16 exactly. Only values beyond ±32767 would wrap.
            _instrumentItems[index].SoundPitch = (Int16)value;
        }

        public int GetSoundPitch(int index)
        {
            return _instrumentItems[index].SoundPitch;
        }

        /// <summary>
        /// Sets the Hardware Frequency of an instrument line.
        /// </summary>
        public void SetHardwareFrequency(int index, int value)
        {
            _instrumentItems[index].HardwareFrequency = (UInt16)value;
        }

        public int GetHardwareFrequency(int index)
        {
            return _instrumentItems[index].HardwareFrequency;
        }

        /// <summary>
        /// Sets the Hardware Arpeggio of an instrument line.
        /// </summary>
        public void SetHardwareArpeggio(int index, int value)
        {
            _instrumentItems[index].HardwareArpeggio = (SByte)value;
        }

        public int GetHardwareArpeggio(int index)
        {
            return _instrumentItems[index].HardwareArpeggio;
        }

        /// <summary>
        /// Sets the Hardware Pitch of an instrument line.
        /// </summary>
        public void SetHardwarePitch(int index, int value)
        {
            _instrumentItems[index].HardwarePitch = (Int16)value;
        }

        public int GetHardwarePitch(int index)
        {
            return _instrumentItems[index].HardwarePitch;
        }

        /// <summary>
        /// Sets the Retrig state of an instrument line.
        /// </summary>
        public void SetIsRetrig(int index, int value)
        {
            SetIsRetrig(index, value != 0);
        }

        public void SetIsRetrig(int index, bool value)
        {
            _instrumentItems[index].IsRetrig = value;
        }

        public bool GetIsRetrig(int index)
        {
            return _instrumentItems[index].IsRetrig;
        }

        public int GetIsRetrigAsInt(int index)
        {
            return (_instrumentItems[index].IsRetrig) ? 1 : 0;
        }

        #endregion

        #region "Utilities"

        /// <summary>
        /// Clamps to MinimumArpeggio..MaximumArpeggio: 120 becomes 95 and -100 becomes -95.
        /// </summary>
        public static int CheckArpeggio(int arp)
        {
            if (arp > MaximumArpeggio)
                arp = MaximumArpeggio;
            else if (arp < MinimumArpeggio)
                arp = MinimumArpeggio;

            return arp;
        }

        /// <summary>
        /// Returns the position of the last interesting line .
        /// </summary>
        public int GetEffectiveHeight()
        {
            bool found = false;
            int i = DefaultLength - 1;

            while (found == false && i > 0)
            {
                if (_instrumentItems[i].IsInstrumentItemEmpty() == false)
                    found = true;
                else
                    i--;
            }

            return i + 1;
        }

        #endregion
    }
}
