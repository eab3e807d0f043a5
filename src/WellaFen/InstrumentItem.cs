using System;
using System.Linq;

namespace WellaFen
{
    /// <summary>
    /// One line of an instrument: a sound or hard step with its volume, noise, pitch and link
    /// settings.
    /// </summary>
    public class InstrumentItem
    {
        // These values are not volatile.

        // See accessors below.
        private bool _isSound = true;  

        /// <summary>Not always in use. Padded not to mess up the structure.</summary>
        private byte _volume;

        /// <summary>
        /// bit7 = tone, bit6 = noise, bit5 = tone (hard part only)
        /// bit4.3 = hard shift (6 values)
        /// bit 7.6.5.4.3 = 0 => 0xFF. Bit 7.6.5 = 0, bit 4.3 not 0 => 0x0..6 if 6-shift, else 0xFF
        /// FF is just a convenient value, outside the 16 bits range.
        /// </summary>
        private byte _noise;   

        /// <summary>In halfnote (INTERNAL, allow any value, even 0).</summary>
        private short _pitch;  

        // These are currently not in use, volatile.

        // See accessors below.
        private bool _isHard;
        /// <summary>0 => 15~0.</summary>
        private byte _hardwareEnvelope; 

        // -------------------------------------------------

        /// <summary>0=>$fff. Not used if Hard.</summary>
        private UInt16 _soundFrequency = 0;  
        
        /// <summary>++
        /// Not used if Hard.</summary>
        private SByte _soundArpeggio = 0;    

        /// <summary>In semitones because it has to be close to the note.
        /// Not used if Hard.</summary>
        private Int16 _soundPitch = 0;       
        
        /// <summary>++ Linked instr. 0 => without link.</summary>
        private byte _linkValue = 0;    

        /// <summary>Hard</summary>
        private byte _shift = 0;

        /// <summary>0 => 0xffff. Hard.</summary>
        private UInt16 _hardwareFrequency = 0; 

        /// <summary>Hard.</summary>
        private SByte _hardwareArpeggio = 0;   

        /// <summary>Hard, in semitones because it has to be close to the note.</summary>
        private Int16 _hardwarePitch = 0;

        /// <summary>True if retrigger on tne current cell. Nothing to do with the table retrig.</summary>
        private bool _isRetrig = false;


        /// <summary>
        /// The setter truncates to a byte, so 256 is stored as 0.
        /// </summary>
        public int LinkValue
        {
            set { _linkValue = (byte)value; }
            get { return _linkValue; }
        }


        #region Accessors.
        public bool IsSound
        {
            get { return _isSound; }
            set { _isSound = value; }
        }

        public byte Volume
        {
            get { return _volume; }
            set { _volume = value; }
        }

        public byte Noise
        {
            get { return _noise; }
            set { _noise = value; }
        }

        public short Pitch
        {
            get { return _pitch; }
            set { _pitch = value; }
        }

        public bool IsHard
        {
            get { return _isHard; }
            set { _isHard = value; }
        }

        public byte HardwareEnvelope
        {
            get { return _hardwareEnvelope; }
            set { _hardwareEnvelope = value; }
        }

        public byte Shift
        {
            get { return _shift; }
            set { _shift = value; }
        }

        public ushort SoundFrequency
        {
            get { return _soundFrequency; }
            set { _soundFrequency = value; }
        }

        public sbyte SoundArpeggio
        {
            get { return _soundArpeggio; }
            set { _soundArpeggio = value; }
        }

        public short SoundPitch
        {
            get { return _soundPitch; }
            set { _soundPitch = value; }
        }

        public ushort HardwareFrequency
        {
            get { return _hardwareFrequency; }
            set { _hardwareFrequency = value; }
        }

        public sbyte HardwareArpeggio
        {
            get { return _hardwareArpeggio; }
            set { _hardwareArpeggio = value; }
        }

        public short HardwarePitch
        {
            get { return _hardwarePitch; }
            set { _hardwarePitch = value; }
        }

        public bool IsRetrig
        {
            get { return _isRetrig; }
            set { _isRetrig = value; }
        }
        #endregion

        #region Enumeration of the fields (used for getters and setters).
        /// <summary>
        /// The member order matters to any code that stores or iterates these values numerically.
        /// noField marks the end and has no storage.
        /// </summary>
        public enum fieldsName
        {
            IsSound, Volume, Noise, Pitch, IsHard, HardwareEnvelope, SoundFrequency, SoundArpeggio, SoundPitch, LinkValue, Shift, 
            HardwareFrequency, HardwareArpeggio, HardwarePitch, IsRetrig, noField
        };
        #endregion

        #region Constructor
        public InstrumentItem()
        {
        }
        #endregion

        #region General methods.
        /// <summary>As its name suggests, tells if the cell is empty or not.</summary>
        /// <returns>true if the cell is empty</returns>
        public bool IsInstrumentItemEmpty()
        {
            bool bIsEmpty = false;

            // A default-constructed item passes this test, because _isSound starts out true.
            if (_isSound && ! _isHard && ! _isRetrig)
            {
                if (Volume == 0 && Noise == 0 && Pitch == 0 && HardwareEnvelope == 0 &&
                    SoundFrequency == 0 && SoundArpeggio == 0 && SoundPitch == 0 && LinkValue == 0 && Shift == 0 &&
                    HardwareFrequency == 0 && HardwareArpeggio == 0 && HardwarePitch == 0)
                {
                    bIsEmpty = true;
                }
            }

            return bIsEmpty;
        }
        #endregion

        #region Setters and Getters.
        /// <summary>Returns the value from its name. Quite slow due to switch
        /// but more convenient and safer, as easier to add/delete a field.</summary>
        /// <param name="fieldName">The field.</param>
        /// <returns>The value.</returns>
        public int GetValue(fieldsName fieldName)
        {
            switch (fieldName)
            {
                case fieldsName.Volume:
                    return _volume;
                case fieldsName.HardwareArpeggio:
                    return _hardwareArpeggio;
                case fieldsName.HardwareEnvelope:
                    return _hardwareEnvelope;
                case fieldsName.HardwareFrequency:
                    return _hardwareFrequency;
                case fieldsName.HardwarePitch:
                    return _hardwarePitch;
                case fieldsName.IsHard:
                    return _isHard ? 1 : 0;
                case fieldsName.IsRetrig:
                    return _isRetrig ? 1 : 0;
                case fieldsName.IsSound:
                    return _isSound ? 1 : 0;
                case fieldsName.LinkValue:
                    return _linkValue;
                case fieldsName.Noise:
                    return _noise;
                case fieldsName.Pitch:
                    return _pitch;
                case fieldsName.Shift:
                    return _shift;
                case fieldsName.SoundArpeggio:
                    return _soundArpeggio;
                case fieldsName.SoundFrequency:
                    return _soundFrequency;
                case fieldsName.SoundPitch:
                    return _soundPitch;
                default:
                    // noField and any undefined enum value throw an exception.
                    throw new ArgumentOutOfRangeException("Field name out of range.");
            }
        }

        /// <summary>Returns the value from its name. Quite slow due to switch
        /// but more convenient and safer, as easier to add/delete a field.</summary>
        /// <param name="fieldName">The field.</param>
        /// <param name="value">The value.</param>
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
                    _isHard = value != 0;
                    break;
                case fieldsName.IsRetrig:
                    _isRetrig = value != 0;
                    break;
                case fieldsName.IsSound:
                    _isSound = value != 0;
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
                    throw new ArgumentOutOfRangeException("Field name out of range.");
            }
        }
        #endregion
    }
}
