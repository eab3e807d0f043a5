using System.Collections.Generic;

namespace WellaFen
{
    /// <summary>
    /// An instrument: a fixed table of DefaultLength items played at Speed, with an optional loop
    /// between LoopStart and LoopEnd.
    /// </summary>
    public class Instrument
    {
        // Attributes
        private string _version = "";
        private string _name = "Empty";
        private string _comments;

        private byte _speed;

        private bool _loop;
        private byte _loopStart;
        private byte _loopEnd;

        private bool _retrig;

        private List<InstrumentItem> _instrumentItems;

        /// <summary>
        /// Pitch range is the same as Cell's 12-bit pitch limit.
        /// </summary>
        public const int MinimumPitch = -4095;
        public const int MaximumPitch = 4095;
        public const int DefaultLength = 256;
        public const int MinimumArpeggio = -95;
        public const int MaximumArpeggio = 95;
        public const int MinimumFrequency = 0;
        public const int MaximumFrequency = 4095;
        public const int MinimumHardwareFrequency = 0;
        public const int MaximumHardwareFrequency = 65535;

        //getters/setters
        public string Version
        {
            get
            {
                return this._version;
            }
            set
            {
                this._version = value;
            }
        }

        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                this._name = value;
            }
        }

        public string Comments
        {
            get
            {
                return this._comments;
            }
            set
            {
                this._comments = value;
            }
        }

        /// <summary>
        /// Stored as a byte: values wrap modulo 256.
        /// </summary>
        public int Speed
        {
            get
            {
                return (int)this._speed;
            }
            set
            {
                this._speed = (byte)value;
            }
        }

        public bool Loop
        {
            get
            {
                return this._loop;
            }
            set
            {
                this._loop = value;
            }
        }

        /// <summary>
        /// Clamped to 0..255 so the byte store cannot wrap. The order against LoopEnd is not kept
        /// here; CheckLoop does that.
        /// </summary>
        public int LoopStart
        {
            get
            {
                return (int)this._loopStart;
            }
            set
            {
                if (value < 0)
                {
                    value = 0;
                }
                else
                {
                    if (value >= DefaultLength)
                    {
                        value = DefaultLength - 1;
                    }
                }
                this._loopStart = (byte)value;
            }
        }

        public int LoopEnd
        {
            get
            {
                return (int)this._loopEnd;
            }
            set
            {
                if (value < 0)
                {
                    value = 0;
                }
                else
                {
                    if (value >= DefaultLength)
                    {
                        value = DefaultLength - 1;
                    }
                }
                this._loopEnd = (byte)value;
            }
        }

        public bool Retrig
        {
            get
            {
                return this._retrig;
            }
            set
            {
                this._retrig = value;
            }
        }

        public List<InstrumentItem> InstrumentItems
        {
            get
            {
                return this._instrumentItems;
            }
            set
            {
                this._instrumentItems = value;
            }
        }

        //methods
        public Instrument()
        {
        }

        public Instrument(bool prepare)
        {
            if (prepare)
            {
                // Every index method here assumes exactly DefaultLength items; a shorter list
                // makes the shifts go out of range.
                this._instrumentItems = new List<InstrumentItem>(DefaultLength);
                for (int i = 0; i < DefaultLength; i++)
                {
                    this._instrumentItems.Add(new InstrumentItem());
                }
            }
        }

        public InstrumentItem GetInstrumentItem(int index)
        {
            return this._instrumentItems[index];
        }
        
        public void SetInstrumentItem(int index, InstrumentItem myInstrumentItem)
        {
            this._instrumentItems[index] = myInstrumentItem;
        }
        
        public void InsertInstrumentItem(int index)
        {
            index = CheckIndex(index);
            // Shifts from the end downward so that no item is overwritten before it has moved; the
            // last item falls off and a fresh default item fills index.
            for (int i = DefaultLength - 1; i > index; i--)
            {
                this._instrumentItems[i] = this._instrumentItems[i - 1];
            }
            InstrumentItem myInstrumentItem = new InstrumentItem();
            this._instrumentItems[index] = myInstrumentItem;
        }
        
        public void DeleteInstrumentItem(int index)
        {
            index = CheckIndex(index);
            int i;
            // Shifts upward; the freed last slot gets a fresh default item.
            for (i = index; i < DefaultLength - 1; i++)
            {
                this._instrumentItems[i] = this._instrumentItems[i + 1];
            }
            InstrumentItem myInstrumentItem = new InstrumentItem();
            this._instrumentItems[i] = myInstrumentItem;
        }
        
        /// <summary>
        /// Shifts one column down by one row in place, keeping the item objects. Volume also moves
        /// IsRetrig, IsHard and HardwareEnvelope, so these four act as one column. The value at
        /// index is left as it was.
        /// </summary>
        public void InsertValue(int index, InstrumentItem.fieldsName fieldName)
        {
            if (fieldName != InstrumentItem.fieldsName.noField)
            {
                index = CheckIndex(index);
                for (int i = DefaultLength - 1; i > index; i--)
                {
                    if (fieldName == InstrumentItem.fieldsName.Volume)
                    {
                        this._instrumentItems[i].SetValue(InstrumentItem.fieldsName.Volume, this._instrumentItems[i - 1].GetValue(InstrumentItem.fieldsName.Volume));
                        this._instrumentItems[i].SetValue(InstrumentItem.fieldsName.IsRetrig, this._instrumentItems[i - 1].GetValue(InstrumentItem.fieldsName.IsRetrig));
                        this._instrumentItems[i].SetValue(InstrumentItem.fieldsName.IsHard, this._instrumentItems[i - 1].GetValue(InstrumentItem.fieldsName.IsHard));
                        this._instrumentItems[i].SetValue(InstrumentItem.fieldsName.HardwareEnvelope, this._instrumentItems[i - 1].GetValue(InstrumentItem.fieldsName.HardwareEnvelope));
                    }
                    else
                    {
                        this._instrumentItems[i].SetValue(fieldName, this._instrumentItems[i - 1].GetValue(fieldName));
                    }
                }
            }
        }
        
        public void DeleteValue(int index, InstrumentItem.fieldsName fieldName)
        {
            if (fieldName != InstrumentItem.fieldsName.noField)
            {
                index = CheckIndex(index);
                int i = index;
                while (i < DefaultLength - 1)
                {
                    if (fieldName == InstrumentItem.fieldsName.Volume)
                    {
                        this._instrumentItems[i].SetValue(InstrumentItem.fieldsName.Volume, this._instrumentItems[i + 1].GetValue(InstrumentItem.fieldsName.Volume));
                        this._instrumentItems[i].SetValue(InstrumentItem.fieldsName.IsRetrig, this._instrumentItems[i + 1].GetValue(InstrumentItem.fieldsName.IsRetrig));
                        this._instrumentItems[i].SetValue(InstrumentItem.fieldsName.IsHard, this._instrumentItems[i + 1].GetValue(InstrumentItem.fieldsName.IsHard));
                        this._instrumentItems[i].SetValue(InstrumentItem.fieldsName.HardwareEnvelope, this._instrumentItems[i + 1].GetValue(InstrumentItem.fieldsName.HardwareEnvelope));
                    }
                    else
                    {
                        this._instrumentItems[i].SetValue(fieldName, this._instrumentItems[i + 1].GetValue(fieldName));
                    }
                    i++;
                }
                // The freed last slot is reset to 0, except IsSound, which is set to 1 so the row
                // defaults to sound on like a new InstrumentItem.
                int value = 0;
                if (fieldName == InstrumentItem.fieldsName.IsSound)
                {
                    value = 1; //no sound bug fix
                }
                this._instrumentItems[i].SetValue(fieldName, value);
            }
        }
        
        /// <summary>
        /// Repeats the items from row 0 onward into rows index+1..LoopEnd, e.g. index 1 with
        /// LoopEnd 5 copies rows 0..3 into rows 2..5. Nothing happens when index is already at or
        /// past LoopEnd.
        /// </summary>
        public void SpreadValues(int index, InstrumentItem.fieldsName fieldName)
        {
            if (fieldName != InstrumentItem.fieldsName.noField)
            {
                index++; //"copy to following" begin from index to end, so the current value doesn't change
                if (index <= this._loopEnd)
                {
                    // Source row increment trails the target, so copying in place repeats a
                    // pattern of index+1 rows.
                    index = CheckIndex(index);
                    int increment = 0;
                    for (int i = index; i <= this._loopEnd; i++)
                    {
                        if (fieldName == InstrumentItem.fieldsName.Volume)
                        {
                            this._instrumentItems[i].SetValue(InstrumentItem.fieldsName.Volume, this._instrumentItems[increment].GetValue(InstrumentItem.fieldsName.Volume));
                            this._instrumentItems[i].SetValue(InstrumentItem.fieldsName.IsRetrig, this._instrumentItems[increment].GetValue(InstrumentItem.fieldsName.IsRetrig));
                            this._instrumentItems[i].SetValue(InstrumentItem.fieldsName.IsHard, this._instrumentItems[increment].GetValue(InstrumentItem.fieldsName.IsHard));
                            this._instrumentItems[i].SetValue(InstrumentItem.fieldsName.HardwareEnvelope, this._instrumentItems[increment].GetValue(InstrumentItem.fieldsName.HardwareEnvelope));
                        }
                        else
                        {
                            this._instrumentItems[i].SetValue(fieldName, this._instrumentItems[increment].GetValue(fieldName));
                        }
                        increment++;
                    }
                }
            }
        }
        
        public static int CheckIndex(int index)
        {
            if (index < 0)
            {
                index = 0;
            }
            else
            {
                if (index >= DefaultLength)
                {
                    index = DefaultLength - 1;
                }
            }
            return index;
        }

        public void CheckLoop()
        {
            // The fields are bytes, so these two tests never pass; the real work is the order fix
            // below.
            if (this._loopStart < 0)
            {
                this._loopStart = 0;
            }
            if (this._loopEnd < 0)
            {
                this._loopEnd = 0;
            }

            // If start is past end, end is raised to start, so the next test can no longer be
            // true.
            if (this._loopStart > this._loopEnd)
            {
                this._loopEnd = this._loopStart;
            }

            if (this._loopEnd < this._loopStart)
            {
                this._loopStart = this._loopEnd;
            }
        }

        /// <summary>
        /// Field-by-field copy so the new item shares nothing with the source row.
        /// </summary>
        public InstrumentItem DuplicateInstrumentItem(int index)
        {
            InstrumentItem instrumentItem = new InstrumentItem();
            InstrumentItem source = GetInstrumentItem(index);
            instrumentItem.HardwareArpeggio = source.HardwareArpeggio;
            instrumentItem.HardwareEnvelope = source.HardwareEnvelope;
            instrumentItem.HardwareFrequency = source.HardwareFrequency;
            instrumentItem.HardwarePitch = source.HardwarePitch;
            instrumentItem.IsHard = source.IsHard;
            instrumentItem.IsRetrig = source.IsRetrig;
            instrumentItem.IsSound = source.IsSound;
            instrumentItem.LinkValue = source.LinkValue;
            instrumentItem.Noise = source.Noise;
            instrumentItem.Pitch = source.Pitch;
            instrumentItem.Shift = source.Shift;
            instrumentItem.SoundArpeggio = source.SoundArpeggio;
            instrumentItem.SoundFrequency = source.SoundFrequency;
            instrumentItem.SoundPitch = source.SoundPitch;
            instrumentItem.Volume = source.Volume;
            return instrumentItem;
        }

        public void SetIsSound(int index, int value)
        {
            SetIsSound(index, (value == 0) ? false : true);
        }

        public void SetIsSound(int index, bool value)
        {
            this._instrumentItems[index].IsSound = value;
        }

        public bool GetIsSound(int index)
        {
            return this._instrumentItems[index].IsSound;
        }

        public int GetIsSoundAsInt(int index)
        {
            return (this._instrumentItems[index].IsSound) ? 1 : 0;
        }

        public void SetIsHard(int index, int value)
        {
            SetIsHard(index, (value == 0) ? false : true);
        }

        public void SetIsHard(int index, bool value)
        {
            this._instrumentItems[index].IsHard = value;
        }

        public bool GetIsHard(int index)
        {
            return this._instrumentItems[index].IsHard;
        }

        public int GetIsHardAsInt(int index)
        {
            return (this._instrumentItems[index].IsHard) ? 1 : 0;
        }

        public void SetLink(int index, int value)
        {
            this._instrumentItems[index].LinkValue = value;
        }

        public int GetLink(int index)
        {
            return this._instrumentItems[index].LinkValue;
        }

        public void SetShift(int index, int value)
        {
            this._instrumentItems[index].Shift = (byte)value;
        }

        public int GetShift(int index)
        {
            return this._instrumentItems[index].Shift;
        }

        public void SetVolume(int index, int value)
        {
            this._instrumentItems[index].Volume = (byte)value;
        }

        public int GetVolume(int index)
        {
            return this._instrumentItems[index].Volume;
        }

        public void SetNoise(int index, int value)
        {
            this._instrumentItems[index].Noise = (byte)value;
        }

        public int GetNoise(int index)
        {
            return this._instrumentItems[index].Noise;
        }

        public void SetHardwareEnvelope(int index, int value)
        {
            this._instrumentItems[index].HardwareEnvelope = (byte)value;
        }

        public int GetHardwareEnvelope(int index)
        {
            return this._instrumentItems[index].HardwareEnvelope;
        }

        public void SetSoundFrequency(int index, int value)
        {
            this._instrumentItems[index].SoundFrequency = (ushort)value;
        }

        public int GetSoundFrequency(int index)
        {
            return this._instrumentItems[index].SoundFrequency;
        }

        public void SetSoundArpeggio(int index, int value)
        {
            this._instrumentItems[index].SoundArpeggio = (sbyte)value;
        }

        public int GetSoundArpeggio(int index)
        {
            return this._instrumentItems[index].SoundArpeggio;
        }

        public void SetSoundPitch(int index, int value)
        {
            this._instrumentItems[index].SoundPitch = (short)value;
        }

        public int GetSoundPitch(int index)
        {
            return this._instrumentItems[index].SoundPitch;
        }

        public void SetHardwareFrequency(int index, int value)
        {
            this._instrumentItems[index].HardwareFrequency = (ushort)value;
        }

        public int GetHardwareFrequency(int index)
        {
            return this._instrumentItems[index].HardwareFrequency;
        }

        public void SetHardwareArpeggio(int index, int value)
        {
            this._instrumentItems[index].HardwareArpeggio = (sbyte)value;
        }

        public int GetHardwareArpeggio(int index)
        {
            return this._instrumentItems[index].HardwareArpeggio;
        }

        public void SetHardwarePitch(int index, int value)
        {
            this._instrumentItems[index].HardwarePitch = (short)value;
        }

        public int GetHardwarePitch(int index)
        {
            return this._instrumentItems[index].HardwarePitch;
        }

        public void SetIsRetrig(int index, int value)
        {
            SetIsRetrig(index, (value == 0) ? false : true);
        }

        public void SetIsRetrig(int index, bool value)
        {
            this._instrumentItems[index].IsRetrig = value;
        }

        public bool GetIsRetrig(int index)
        {
            return this._instrumentItems[index].IsRetrig;
        }

        public int GetIsRetrigAsInt(int index)
        {
            return (this._instrumentItems[index].IsRetrig) ? 1 : 0;
        }

        public static int CheckArpeggio(int arp)
        {
            if (arp > MaximumArpeggio)
            {
                arp = MaximumArpeggio;
            }
            else
            {
                if (arp < MinimumArpeggio)
                {
                    arp = MinimumArpeggio;
                }
            }
            return arp;
        }

        /// <summary>
        /// Returns the index of the last non-empty row plus one, ignoring trailing empty rows. Row
        /// 0 is never tested, so the result is at least 1 even for a fully empty instrument.
        /// </summary>
        public int GetEffectiveHeight()
        {
            bool found = false;
            int longueurEffective = DefaultLength - 1;
            while ((!found) && (longueurEffective > 0))
            {
                if (!this._instrumentItems[longueurEffective].IsInstrumentItemEmpty())
                {
                    found = true;
                }
                else
                {
                    longueurEffective--;
                }
            }
            return longueurEffective + 1;
        }
    }
}
