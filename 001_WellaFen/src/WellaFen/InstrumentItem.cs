using System;

namespace WellaFen
{
    /// <summary>
    /// One line of an instrument: the sound, hardware and link settings a single step of the
    /// instrument uses.
    /// </summary>
    public class InstrumentItem
    {
        //fields
        private bool _isSound = true;
        private byte _volume;
        private byte _noise;
        private short _pitch;

        private bool _isHard;
        private byte _hardwareEnvelope;

        private ushort _soundFrequency;
        private sbyte _soundArpeggio;
        private short _soundPitch;

        private byte _linkValue;
        private byte _shift;

        private ushort _hardwareFrequency;
        private sbyte _hardwareArpeggio;
        private short _hardwarePitch;

        private bool _isRetrig;

        /// <summary>
        /// Exposed as int but stored as a byte, so values outside 0..255 wrap, e.g. 256 becomes 0.
        /// </summary>
        public int LinkValue
        {
            get
            {
                return this._linkValue;
            }
            set
            {
                this._linkValue = (byte)value;
            }
        }

        public bool IsSound
        {
            get
            {
                return this._isSound;
            }
            set
            {
                this._isSound = value;
            }
        }

        public byte Volume
        {
            get
            {
                return this._volume;
            }
            set
            {
                this._volume = value;
            }
        }

        public byte Noise
        {
            get
            {
                return this._noise;
            }
            set
            {
                this._noise = value;
            }
        }

        public short Pitch
        {
            get
            {
                return this._pitch;
            }
            set
            {
                this._pitch = value;
            }
        }

        public bool IsHard
        {
            get
            {
                return this._isHard;
            }
            set
            {
                this._isHard = value;
            }
        }

        public byte HardwareEnvelope
        {
            get
            {
                return this._hardwareEnvelope;
            }
            set
            {
                this._hardwareEnvelope = value;
            }
        }

        public byte Shift
        {
            get
            {
                return this._shift;
            }
            set
            {
                this._shift = value;
            }
        }

        public ushort SoundFrequency
        {
            get
            {
                return this._soundFrequency;
            }
            set
            {
                this._soundFrequency = value;
            }
        }

        public sbyte SoundArpeggio
        {
            get
            {
                return this._soundArpeggio;
            }
            set
            {
                this._soundArpeggio = value;
            }
        }

        public short SoundPitch
        {
            get
            {
                return this._soundPitch;
            }
            set
            {
                this._soundPitch = value;
            }
        }

        public ushort HardwareFrequency
        {
            get
            {
                return this._hardwareFrequency;
            }
            set
            {
                this._hardwareFrequency = value;
            }
        }

        public sbyte HardwareArpeggio
        {
            get
            {
                return this._hardwareArpeggio;
            }
            set
            {
                this._hardwareArpeggio = value;
            }
        }

        public short HardwarePitch
        {
            get
            {
                return this._hardwarePitch;
            }
            set
            {
                this._hardwarePitch = value;
            }
        }

        public bool IsRetrig
        {
            get
            {
                return this._isRetrig;
            }
            set
            {
                this._isRetrig = value;
            }
        }

        //methods
        public bool IsInstrumentItemEmpty()
        {
            // An item counts as empty only in plain software-sound mode with every numeric field
            // zero. HardwarePitch is not tested, so an item whose only non-zero field is
            // HardwarePitch still counts as empty.
            bool empty = false;
            if (this._isSound && (!this._isHard) && (!this._isRetrig))
            {
                if ((this._volume == 0) && (this._noise == 0) && (this._pitch == 0) && (this._hardwareEnvelope == 0) && (this.SoundFrequency == 0) && (this.SoundArpeggio == 0) && (this.SoundPitch == 0) && (this.LinkValue == 0) && (this.Shift == 0) && (this.HardwareFrequency == 0) && (this.HardwareArpeggio == 0))
                {
                    empty = true;
                }
            }
            return empty;
        }

        /// <summary>
        /// Names each field for GetValue/SetValue. noField marks "no column" and makes both methods
        /// throw.
        /// </summary>
        public enum fieldsName
        {
            IsSound,
            Volume,
            Noise,
            Pitch,
            IsHard,
            HardwareEnvelope,
            SoundFrequency,
            SoundArpeggio,
            SoundPitch,
            LinkValue,
            Shift,
            HardwareFrequency,
            HardwareArpeggio,
            HardwarePitch,
            IsRetrig,
            noField
        }

        /// <summary>
        /// Returns any field widened to int; signed fields keep their sign, e.g. SoundArpeggio -12
        /// gives -12, and booleans give 1 or 0.
        /// </summary>
        public int GetValue(fieldsName fieldName)
        {
            int result;
            switch (fieldName)
            {
                case fieldsName.Volume:
                    result = this._volume;
                    break;
                case fieldsName.HardwareArpeggio:
                    result = (int)this._hardwareArpeggio;
                    break;
                case fieldsName.HardwareEnvelope:
                    result = (int)this._hardwareEnvelope;
                    break;
                case fieldsName.HardwareFrequency:
                    result = (int)this._hardwareFrequency;
                    break;
                case fieldsName.HardwarePitch:
                    result = (int)this._hardwarePitch;
                    break;
                case fieldsName.IsHard:
                    {
                        bool flag = this._isHard;
                        if (flag)
                        {
                            result = 1;
                        }
                        else
                        {
                            result = 0;
                        }
                        break;
                    }
                case fieldsName.IsRetrig:
                    {
                        bool flag = this._isRetrig;
                        if (flag)
                        {
                            result = 1;
                        }
                        else
                        {
                            result = 0;
                        }
                        break;
                    }
                case fieldsName.IsSound:
                    {
                        bool flag = this._isSound;
                        if (flag)
                        {
                            result = 1;
                        }
                        else
                        {
                            result = 0;
                        }
                        break;
                    }
                case fieldsName.LinkValue:
                    result = (int)this._linkValue;
                    break;
                case fieldsName.Noise:
                    result = (int)this._noise;
                    break;
                case fieldsName.Pitch:
                    result = (int)this._pitch;
                    break;
                case fieldsName.Shift:
                    result = (int)this._shift;
                    break;
                case fieldsName.SoundArpeggio:
                    result = (int)this._soundArpeggio;
                    break;
                case fieldsName.SoundFrequency:
                    result = (int)this._soundFrequency;
                    break;
                case fieldsName.SoundPitch:
                    result = (int)this._soundPitch;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("Field name out of range.");
            }
            return result;
        }

        /// <summary>
        /// Casts truncate without range checks: Volume 300 stores 44 and SoundArpeggio 200 stores
        /// -56, so callers must clamp first. Any non-zero value sets a boolean field.
        /// </summary>
        public void SetValue(fieldsName fieldName, int value)
        {
            switch (fieldName)
            {
                case fieldsName.Volume:
                    this._volume = (byte)value;
                    break;
                case fieldsName.HardwareArpeggio:
                    this._hardwareArpeggio = (sbyte)value;
                    break;
                case fieldsName.HardwareEnvelope:
                    this._hardwareEnvelope = (byte)value;
                    break;
                case fieldsName.HardwareFrequency:
                    this._hardwareFrequency = (ushort)value;
                    break;
                case fieldsName.HardwarePitch:
                    this._hardwarePitch = (short)value;
                    break;
                case fieldsName.IsHard:
                    this._isHard = ((value == 0) ? false : true);
                    break;
                case fieldsName.IsRetrig:
                    this._isRetrig = ((value == 0) ? false : true);
                    break;
                case fieldsName.IsSound:
                    this._isSound = ((value == 0) ? false : true);
                    break;
                case fieldsName.LinkValue:
                    this._linkValue = (byte)value;
                    break;
                case fieldsName.Noise:
                    this._noise = (byte)value;
                    break;
                case fieldsName.Pitch:
                    this._pitch = (short)value;
                    break;
                case fieldsName.Shift:
                    this._shift = (byte)value;
                    break;
                case fieldsName.SoundArpeggio:
                    this._soundArpeggio = (sbyte)value;
                    break;
                case fieldsName.SoundFrequency:
                    this._soundFrequency = (ushort)value;
                    break;
                case fieldsName.SoundPitch:
                    this._soundPitch = (short)value;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("Field name out of range.");
            }
        }
    }
}
