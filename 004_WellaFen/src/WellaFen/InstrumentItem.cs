using System;

namespace WellaFen
{
    /// <summary>
    /// Class for an instrument line (contains hardware/sound values for one tick).
    /// </summary>
    public class InstrumentItem
    {
        /// <summary>
        /// Selects one field of a line for GetValue and SetValue; noField means no field and is
        /// rejected by both with ArgumentOutOfRangeException.
        /// </summary>
        public enum fieldsName
        {
            IsSound, Volume, Noise, Pitch, IsHard, HardwareEnvelope, SoundFrequency, SoundArpeggio,
            SoundPitch, LinkValue, Shift, HardwareFrequency, HardwareArpeggio,
            HardwarePitch, IsRetrig, noField
        }

        /// <summary>
        /// A new line is a sound line, so a default-constructed item counts as empty in
        /// IsInstrumentItemEmpty.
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
        
		/// <summary>
		/// Exposed as int but stored in a byte, so values wrap modulo 256: setting 300 reads back
		/// 44.
		/// </summary>
		public int LinkValue
		{
			get{ return this._linkValue; }
			set{ this._linkValue = (byte)value; }
		}
		public bool IsSound
		{
			get{ return this._isSound; }
			set{ this._isSound = value; }
		}
		public byte Volume
		{
			get{ return this._volume; }
			set{ this._volume = value; }
		}
		public byte Noise
		{
			get{ return this._noise; }
			set{ this._noise = value; }
		}
		public Int16 Pitch
		{
			get{ return this._pitch; }
			set{ this._pitch = value; }
		}
		public bool IsHard 
		{
			get { return this._isHard; }
			set { this._isHard = value; }
		}
		public byte HardwareEnvelope 
		{
			get { return this._hardwareEnvelope; }
			set { this._hardwareEnvelope = value; }
		}
		public byte Shift 
		{
			get { return this._shift; }
			set { this._shift = value; }
		}
		public UInt16 SoundFrequency 
		{
			get { return this._soundFrequency; }
			set { this._soundFrequency = value; }
		}
		public SByte SoundArpeggio 
		{
			get { return this._soundArpeggio; }
			set { this._soundArpeggio = value; }
		}
		public Int16 SoundPitch 
		{
			get { return this._soundPitch; }
			set { this._soundPitch = value; }
		}
		public UInt16 HardwareFrequency 
		{
			get { return this._hardwareFrequency; }
			set { this._hardwareFrequency = value; }
		}
		public SByte HardwareArpeggio 
		{
			get { return this._hardwareArpeggio; }
			set { this._hardwareArpeggio = value; }
		}
		public Int16 HardwarePitch 
		{
			get { return this._hardwarePitch; }
			set { this._hardwarePitch = value; }
		}
        public bool IsRetrig 
		{
			get { return this._isRetrig; }
			set { this._isRetrig = value; }
		}

        /// <summary>
        /// Initializes the class with default values.
        /// </summary>
        public InstrumentItem()
        {
        }
		
		/// <summary>
		/// Empty means a sound line with no hardware and no retrig whose values are all zero.
		/// HardwarePitch is not part of the test, so a line holding only a hardware pitch still
		/// counts as empty.
		/// </summary>
		public bool IsInstrumentItemEmpty()
		{
            bool ret = false;

            if (this._isSound && !this._isHard && !this._isRetrig)
                if (this._volume == 0 && this._noise == 0 && this._pitch == 0 && this._hardwareEnvelope == 0
                    && this.SoundFrequency == 0 && this.SoundArpeggio == 0 && this.SoundPitch == 0 && this.LinkValue == 0
                    && this.Shift == 0 && this.HardwareFrequency == 0 && this.HardwareArpeggio == 0)
                {
                    ret = true;
                }
			
			return ret;
		}
		
		/// <summary>
		/// Returns any field widened to int, with booleans as 0 or 1, so callers can shift or copy
		/// any column through one generic path.
		/// </summary>
		public int GetValue(fieldsName fieldName)
        {
            int ret;
            switch (fieldName)
            {
                case fieldsName.IsSound:
                    ret = (this._isSound) ? 1 : 0;
                    break;
                case fieldsName.Volume:
                    ret = this._volume;
                    break;
                case fieldsName.Noise:
                    ret = this._noise;
                    break;
                case fieldsName.Pitch:
                    ret = this._pitch;
                    break;
                case fieldsName.IsHard:
                    ret = (this._isHard) ? 1 : 0;
                    break;
                case fieldsName.HardwareEnvelope:
                    ret = this._hardwareEnvelope;
                    break;
                case fieldsName.SoundFrequency:
                    ret = this._soundFrequency;
                    break;
                case fieldsName.SoundArpeggio:
                    ret = this._soundArpeggio;
                    break;
                case fieldsName.SoundPitch:
                    ret = this._soundPitch;
                    break;
                case fieldsName.LinkValue:
                    ret = this._linkValue;
                    break;
                case fieldsName.Shift:
                    ret = this._shift;
                    break;
                case fieldsName.HardwareFrequency:
                    ret = this._hardwareFrequency;
                    break;
                case fieldsName.HardwareArpeggio:
                    ret = this._hardwareArpeggio;
                    break;
                case fieldsName.HardwarePitch:
                    ret = this._hardwarePitch;
                    break;
                case fieldsName.IsRetrig:
                    ret = (this._isRetrig) ? 1 : 0;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("Field name out of range.");
            }

			return ret;
		}
		
		/// <summary>
		/// Values are cast to the field's type without range checks, so out-of-range input wraps:
		/// 200 stored as SoundArpeggio reads back -56. Any non-zero value sets a boolean field to
		/// true.
		/// </summary>
		public void SetValue(fieldsName fieldName, Int32 value)
		{
			switch (fieldName)
			{
				case fieldsName.IsSound:
					this._isSound = (value == 0) ? false : true;
					break;
				case fieldsName.Volume:
					this._volume = (byte)value;
					break;
				case fieldsName.Noise:
					this._noise = (byte)value;
					break;
				case fieldsName.Pitch:
					this._pitch = (Int16)value;
					break;
				case fieldsName.IsHard:
					this._isHard = (value == 0) ? false : true;
					break;
				case fieldsName.HardwareEnvelope:
					this._hardwareEnvelope = (byte)value;
					break;
				case fieldsName.SoundFrequency:
					this._soundFrequency = (UInt16)value;
					break;
				case fieldsName.SoundArpeggio:
					this._soundArpeggio = (SByte)value;
					break;
				case fieldsName.SoundPitch:
					this._soundPitch = (Int16)value;
					break;
				case fieldsName.LinkValue:
					this._linkValue = (byte)value;
					break;
				case fieldsName.Shift:
					this._shift = (byte)value;
					break;
				case fieldsName.HardwareFrequency:
					this._hardwareFrequency = (UInt16)value;
					break;
				case fieldsName.HardwareArpeggio:
					this._hardwareArpeggio = (SByte)value;
					break;
				case fieldsName.HardwarePitch:
					this._hardwarePitch = (Int16)value;
					break;
				case fieldsName.IsRetrig:
					this._isRetrig = (value == 0) ? false : true;
					break;
                default:
                    throw new ArgumentOutOfRangeException("Field name out of range.");
			}
		}
    }
}
