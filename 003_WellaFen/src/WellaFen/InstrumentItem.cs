using System;

namespace WellaFen
{
    /// <summary>
    /// One step of an instrument. Each setting is kept in a fixed-width field. In the default
    /// unchecked context, a wider value written through a setter or SetValue wraps around instead
    /// of throwing.
    /// </summary>
    public class InstrumentItem
    {
        /// <summary>
        /// The int is cast to byte, so 256 is stored as 0 and -1 as 255.
        /// </summary>
        public int LinkValue { get { return _linkValue; } set { _linkValue = (byte)value; } }
        public bool IsSound { get { return _isSound; } set { _isSound = value; } }
        public byte Volume { get { return _volume; } set { _volume = value; } }
        public byte Noise { get { return _noise; } set { _noise = value; } }
        public short Pitch { get { return _pitch; } set { _pitch = value; } }
        public bool IsHard { get { return _isHard; } set { _isHard = value; } }
        public byte HardwareEnvelope { get { return _hardwareEnvelope; } set { _hardwareEnvelope = value; } }
        public byte Shift { get { return _shift; } set { _shift = value; } }
        public ushort SoundFrequency { get { return _soundFrequency; } set { _soundFrequency = value; } }
        public sbyte SoundArpeggio { get { return _soundArpeggio; } set { _soundArpeggio = value; } }
        public short SoundPitch { get { return _soundPitch; } set { _soundPitch = value; } }
        public ushort HardwareFrequency { get { return _hardwareFrequency; } set { _hardwareFrequency = value; } }
        public sbyte HardwareArpeggio { get { return _hardwareArpeggio; } set { _hardwareArpeggio = value; } }
        public short HardwarePitch { get { return _hardwarePitch; } set { _hardwarePitch = value; } }
        public bool IsRetrig { get { return _isRetrig; } set { _isRetrig = value; } }

        /// <summary>
        /// Starts true because IsInstrumentItemEmpty requires it, so a newly built item counts as
        /// empty.
        /// </summary>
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

        public InstrumentItem()
        {

        }

        /// <summary>
        /// True only when sound is on, hard and retrig are off, and every numeric setting tested
        /// below is zero.
        /// </summary>
        public bool IsInstrumentItemEmpty()
        {
            bool instrumentItemIsEmpty = false;

            if (_isSound == true)
                if (_isHard == false)
                    if (_isRetrig == false)

                        if (_volume == 0 && _noise == 0
                            && _pitch == 0
                            && _hardwareEnvelope == 0
                            && SoundFrequency == 0
                            && SoundArpeggio == 0
                            && SoundPitch == 0
                            && LinkValue == 0
                            && Shift == 0
                            && HardwareFrequency == 0
                            && HardwareArpeggio == 0)
                            instrumentItemIsEmpty = true;

            return instrumentItemIsEmpty;
        }

        /// <summary>
        /// Returns each field widened to int. The sbyte fields come back signed (-128..127), the
        /// ushort fields as 0..65535, and the bools as 0 or 1. noField falls through to the
        /// exception.
        /// </summary>
        public int GetValue(fieldsName fieldName)
        {
            int returnValue;

            switch (fieldName)
            {

                case fieldsName.Volume:
                    returnValue = _volume;
                    break;

                case fieldsName.HardwareArpeggio:
                    returnValue = _hardwareArpeggio;
                    break;

                case fieldsName.HardwareEnvelope:
                    returnValue = _hardwareEnvelope;
                    break;

                case fieldsName.HardwareFrequency:
                    returnValue = _hardwareFrequency;
                    break;

                case fieldsName.HardwarePitch:
                    returnValue = _hardwarePitch;
                    break;

                case fieldsName.IsHard:
                    returnValue = _isHard ? 1 : 0;
                    break;

                case fieldsName.IsRetrig:
                    returnValue = _isRetrig ? 1 : 0;
                    break;

                case fieldsName.IsSound:
                    returnValue = _isSound ? 1 : 0;
                    break;

                case fieldsName.LinkValue:
                    returnValue = _linkValue;
                    break;

                case fieldsName.Noise:
                    returnValue = _noise;
                    break;

                case fieldsName.Pitch:
                    returnValue = _pitch;
                    break;

                case fieldsName.Shift:
                    returnValue = _shift;
                    break;

                case fieldsName.SoundArpeggio:
                    returnValue = _soundArpeggio;
                    break;

                case fieldsName.SoundFrequency:
                    returnValue = _soundFrequency;
                    break;

                case fieldsName.SoundPitch:
                    returnValue = _soundPitch;
                    break;

                default:
                    throw new System.ArgumentOutOfRangeException("Field name out of range.");

            }

            return returnValue;

        }

        /// <summary>
        /// Nothing is range-checked here; each value is cast to its field type. For example, Volume
        /// 300 is stored as 44, and SoundArpeggio 200 is stored as -56. noField throws.
        /// </summary>
        public void SetValue(fieldsName fieldName, int value)
        {
            switch (fieldName)
            {

                case fieldsName.Volume:
                    _volume = (byte)value;
                    break;

                case fieldsName.HardwareArpeggio:
                    _hardwareArpeggio = (sbyte)value;
                    break;

                case fieldsName.HardwareEnvelope:
                    _hardwareEnvelope = (byte)value;
                    break;

                case fieldsName.HardwareFrequency:
                    _hardwareFrequency = (ushort)value;
                    break;

                case fieldsName.HardwarePitch:
                    _hardwarePitch = (short)value;
                    break;

                case fieldsName.IsHard:
                    // Any nonzero value, including a negative one, becomes true.
                    _isHard = (value==0?0:1)==0?false:true;
                    break;

                case fieldsName.IsRetrig:
                    _isRetrig = (value==0?0:1)==0?false:true;
                    break;

                case fieldsName.IsSound:
                    _isSound = (value==0?0:1)==0?false:true;
                    break;

                case fieldsName.LinkValue:
                    _linkValue = (byte)value;
                    break;

                case fieldsName.Noise:
                    _noise = (byte)value;
                    break;

                case fieldsName.Pitch:
                    _pitch = (short)value;
                    break;

                case fieldsName.Shift:
                    _shift = (byte)value;
                    break;

                case fieldsName.SoundArpeggio:
                    _soundArpeggio = (sbyte)value;
                    break;

                case fieldsName.SoundFrequency:
                    _soundFrequency = (ushort)value;
                    break;

                case fieldsName.SoundPitch:
                    _soundPitch = (short)value;
                    break;

                default:
                    throw new System.ArgumentOutOfRangeException("Field name out of range.");
            }
        }

        /// <summary>
        /// Members are numbered in order from IsSound = 0, so inserting a member shifts the value
        /// of every member after it. noField has no case in GetValue or SetValue, so passing it
        /// throws.
        /// </summary>
        public enum fieldsName { IsSound = 0, Volume, Noise, Pitch, IsHard, HardwareEnvelope, SoundFrequency, SoundArpeggio, SoundPitch, LinkValue, Shift, HardwareFrequency, HardwareArpeggio, HardwarePitch, IsRetrig, noField 
        }
    }
}
