using System;
using System.Collections.Generic;

namespace WellaFen
{
	/// <summary>
	/// Main part of an instrument
	/// </summary>
	public class Instrument
	{

	    /// <summary>
	    /// Starts empty and is never set in this file.
	    /// </summary>
	    private string _version = "";

	    public string Version
	    {
	        get
	        { return _version; }
	        set
	        { _version = value; }
	    }

	    private string _name = "Empty";

	    public string Name
	    {
	        get
	        { return _name; }
	        set
	        { _name = value; }
	    }

	    private string _comments;

	    public string Comments
	    {
	        get
	        { return _comments; }
	        set
	        { _comments = value; }
	    }

	    public const int MinimumPitch = -4095;

	    public const int MaximumPitch = 4095;

	    public const int DefaultLength = 256;

	    private byte _speed;

	    /// <summary>
	    /// Stored as a byte, so values wrap rather than clamp: 300 becomes 44 and -1 becomes 255.
	    /// </summary>
	    public int Speed
	    {
	        get
	        { return _speed; }
	        set
	        { _speed = (byte)value; }
	    }
            

	    private bool _loop;

	    public bool Loop
	    {
	        get
	        { return _loop; }
	        set
	        { _loop = value; }
	    }

	    private byte _loopStart;

	    /// <summary>
	    /// Clamped to the line range 0..255 instead of wrapping like Speed, so -5 becomes 0 and 300
	    /// becomes 255.
	    /// </summary>
	    public int LoopStart
	    {
	        get { return _loopStart; }
	        set
	        {
	            if (value < 0)
	            {
	                value = 0;
	            }
	            else if (value >= Instrument.DefaultLength)
	            {
	                value = 255;
	            }
	            _loopStart = (byte)value;
	        }
	    }


	    private byte _loopEnd;

	    /// <summary>
	    /// Clamped to 0..255 like LoopStart. The order against LoopStart is only enforced by
	    /// CheckLoop.
	    /// </summary>
	    public int LoopEnd
	    {
	        get { return _loopEnd; }
	        set
	        {
	            if (value < 0)
	            {
	                value = 0;
	            }
	            else if (value >= Instrument.DefaultLength)
	            {
	                value = 255;
	            }
	            _loopEnd = (byte)value;
	        }
	    }

	    private bool _retrig;

	    public bool Retrig
	    {
	        get
	        { return _retrig; }
	        set
	        { _retrig = value; }
	    }

	    private List<InstrumentItem> _instrumentItems;

	    public List<InstrumentItem> InstrumentItems
	    {
	        get
	        { return _instrumentItems; }
	        set
	        { _instrumentItems = value; }
	    }

	    /// <summary>
	    /// Contains the parameters for every instrument line
	    /// </summary>
	    public Instrument(bool prepare)
	    {
	        if (prepare)
	        {
	            _instrumentItems = new List<InstrumentItem>(DefaultLength);
	            for (int instrumentItemIndex = 0; instrumentItemIndex < DefaultLength; instrumentItemIndex++)
	            {
	                _instrumentItems.Add(new InstrumentItem());
	            }
	        }
	    }

		/// <summary>
		/// Default constructor
		/// </summary>
		public Instrument()
		{
		}
		
		public InstrumentItem GetInstrumentItem(int index)
		{
		    return _instrumentItems[index];
		}

		public void SetInstrumentItem(int index, InstrumentItem myInstrumentItem)
		{
		    _instrumentItems[index] = myInstrumentItem;
		}
		
		public void InsertInstrumentItem(int index)
		{
			index = CheckIndex(index);
			for (int instrumentItemIndex = 255; instrumentItemIndex > index; instrumentItemIndex--)
		    {
		        _instrumentItems[instrumentItemIndex] = _instrumentItems[instrumentItemIndex - 1];
		    }
		    // We erase the current one
		    var instrumentItem = new InstrumentItem();
		    _instrumentItems[index] = instrumentItem;
		}
		
		/// <summary>
		/// Pulls lines index+1..255 up one slot, overwriting line index, and puts a fresh empty
		/// line at 255. For index 255 only the last line is cleared.
		/// </summary>
		public void DeleteInstrumentItem(int index)
		{
			index = CheckIndex(index);
			int indexToClear;
			for (indexToClear = index; indexToClear < 255; indexToClear++)
			{
			    _instrumentItems[indexToClear] = _instrumentItems[indexToClear + 1];
			}
			var instrumentItem = new InstrumentItem();
			_instrumentItems[indexToClear] = instrumentItem;
		}
		
		public void InsertValue(int index, InstrumentItem.fieldsName fieldName)
		{
			if (fieldName != InstrumentItem.fieldsName.noField)
			{
				index = CheckIndex(index);
				for (int instrumentItemIndex = 255; instrumentItemIndex > index; instrumentItemIndex--)
				{
					// Volume moves together with IsRetrig, IsHard and HardwareEnvelope, so these
					// four always shift as one column.
					if (fieldName == InstrumentItem.fieldsName.Volume)
					{
						_instrumentItems[instrumentItemIndex].SetValue(InstrumentItem.fieldsName.Volume, _instrumentItems[instrumentItemIndex - 1].GetValue(InstrumentItem.fieldsName.Volume));
						_instrumentItems[instrumentItemIndex].SetValue(InstrumentItem.fieldsName.IsRetrig, _instrumentItems[instrumentItemIndex - 1].GetValue(InstrumentItem.fieldsName.IsRetrig));
						_instrumentItems[instrumentItemIndex].SetValue(InstrumentItem.fieldsName.IsHard, _instrumentItems[instrumentItemIndex - 1].GetValue(InstrumentItem.fieldsName.IsHard));
						_instrumentItems[instrumentItemIndex].SetValue(InstrumentItem.fieldsName.HardwareEnvelope, _instrumentItems[instrumentItemIndex - 1].GetValue(InstrumentItem.fieldsName.HardwareEnvelope));
					}
					else
					{
						_instrumentItems[instrumentItemIndex].SetValue(fieldName, _instrumentItems[instrumentItemIndex - 1].GetValue(fieldName));						
					}	
				}
			}
		}
		
		/// <summary>
		/// Shifts one column up from index. The last line then receives 0, or 1 for IsSound.
		/// </summary>
		public void DeleteValue(int index, InstrumentItem.fieldsName fieldName)
		{
			int instrumentItemIndex;
			if (fieldName != InstrumentItem.fieldsName.noField)
			{
				index = CheckIndex(index);
				for (instrumentItemIndex = index; instrumentItemIndex < 255; instrumentItemIndex++)
				{
					if (fieldName == InstrumentItem.fieldsName.Volume)
					{
						_instrumentItems[instrumentItemIndex].SetValue(InstrumentItem.fieldsName.Volume, _instrumentItems[instrumentItemIndex + 1].GetValue(InstrumentItem.fieldsName.Volume));
						_instrumentItems[instrumentItemIndex].SetValue(InstrumentItem.fieldsName.IsRetrig, _instrumentItems[instrumentItemIndex + 1].GetValue(InstrumentItem.fieldsName.IsRetrig));
						_instrumentItems[instrumentItemIndex].SetValue(InstrumentItem.fieldsName.IsHard, _instrumentItems[instrumentItemIndex + 1].GetValue(InstrumentItem.fieldsName.IsHard));
						_instrumentItems[instrumentItemIndex].SetValue(InstrumentItem.fieldsName.HardwareEnvelope, _instrumentItems[instrumentItemIndex + 1].GetValue(InstrumentItem.fieldsName.HardwareEnvelope));
					}
					else
					{
						_instrumentItems[instrumentItemIndex].SetValue(fieldName, _instrumentItems[instrumentItemIndex + 1].GetValue(fieldName));						
					}	
				}
				int valueToWrite = 0;
				if (fieldName == InstrumentItem.fieldsName.IsSound)
				{
					valueToWrite = 1;
				}
				// The loop has left instrumentItemIndex at 255 here, so this writes the last line.
				_instrumentItems[instrumentItemIndex].SetValue(fieldName, valueToWrite);
			}
		}
		
		public void SpreadValues(int index, InstrumentItem.fieldsName fieldName)
		{
			if (fieldName != InstrumentItem.fieldsName.noField)
			{
				index = index + 1;
				if (index <= _loopEnd)
				{
					index = CheckIndex(index);
					int keepItemIndex = 0;
					for (int instrumentItemIndex = index; instrumentItemIndex <= _loopEnd; instrumentItemIndex++)
					{
						if (fieldName == InstrumentItem.fieldsName.Volume)
						{
							_instrumentItems[instrumentItemIndex].SetValue(InstrumentItem.fieldsName.Volume, _instrumentItems[keepItemIndex].GetValue(InstrumentItem.fieldsName.Volume));
							_instrumentItems[instrumentItemIndex].SetValue(InstrumentItem.fieldsName.IsRetrig, _instrumentItems[keepItemIndex].GetValue(InstrumentItem.fieldsName.IsRetrig));
							_instrumentItems[instrumentItemIndex].SetValue(InstrumentItem.fieldsName.IsHard, _instrumentItems[keepItemIndex].GetValue(InstrumentItem.fieldsName.IsHard));
							_instrumentItems[instrumentItemIndex].SetValue(InstrumentItem.fieldsName.HardwareEnvelope, _instrumentItems[keepItemIndex].GetValue(InstrumentItem.fieldsName.HardwareEnvelope));
						}
						else
						{
							_instrumentItems[instrumentItemIndex].SetValue(fieldName, _instrumentItems[keepItemIndex].GetValue(fieldName));
						}
						keepItemIndex++;
					}
				}
			}
		}
		
		/// <summary>
		/// Clamps to a valid line number 0..255, e.g. -3 becomes 0 and 256 becomes 255.
		/// </summary>
		public static int CheckIndex(int index)
		{
			if (index < 0)
			{
				index = 0;
			}
			else if (index >= Instrument.DefaultLength)
			{
				index = 255;
			}
			return index;
		}
		
		public void CheckLoop()
		{
			if (_loopStart < 0)
			{
				_loopStart = 0;
			}
			if (_loopEnd < 0)
			{
				_loopEnd = 0;
			}
			// Keeps LoopStart <= LoopEnd by raising the end to the start, not lowering the start.
			if (_loopStart > _loopEnd)
			{
				_loopEnd = _loopStart;
			}
			if (_loopEnd < _loopStart)
			{
				_loopStart = _loopEnd;
			}
		}
		
		/// <summary>
		/// Builds a separate line field by field, so editing the copy never touches the original. A
		/// field not listed here is left at its default in the copy.
		/// </summary>
		public InstrumentItem DuplicateInstrumentItem(int index)
		{
		    var instrumentItem = new InstrumentItem();
		    InstrumentItem myInstrumentItem = GetInstrumentItem(index);
			instrumentItem.HardwareArpeggio = myInstrumentItem.HardwareArpeggio;
			instrumentItem.HardwareEnvelope = myInstrumentItem.HardwareEnvelope;
			instrumentItem.HardwareFrequency = myInstrumentItem.HardwareFrequency;
			instrumentItem.HardwarePitch = myInstrumentItem.HardwarePitch;
			instrumentItem.IsHard = myInstrumentItem.IsHard;
			instrumentItem.IsRetrig = myInstrumentItem.IsRetrig;
			instrumentItem.IsSound = myInstrumentItem.IsSound;
			instrumentItem.LinkValue = myInstrumentItem.LinkValue;
			instrumentItem.Noise = myInstrumentItem.Noise;
			instrumentItem.Pitch = myInstrumentItem.Pitch;
			instrumentItem.Shift = myInstrumentItem.Shift;
			instrumentItem.SoundArpeggio = myInstrumentItem.SoundArpeggio;
			instrumentItem.SoundFrequency = myInstrumentItem.SoundFrequency;
			instrumentItem.SoundPitch = myInstrumentItem.SoundPitch;
			instrumentItem.Volume = myInstrumentItem.Volume;
			return instrumentItem;
		}
		
		public void SetIsSound(int index, int value)
		{
			// Any non-zero value counts as true.
			SetIsSound(index, value == 0 ? false : true);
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
		    return _instrumentItems[index].IsSound ? 1 : 0;
		}

		public void SetIsHard(int index, int value)
		{
			SetIsHard(index, value == 0 ? false : true);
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
		    return _instrumentItems[index].IsHard ? 1 : 0;
		}

		public void SetLink(int index, int value)
		{
			_instrumentItems[index].LinkValue = value;
		}
		
		public int GetLink(int index)
		{
		    return _instrumentItems[index].LinkValue;
		}

		/// <summary>
		/// The setters below cast without range checks. Out-of-range values wrap, e.g.
		/// SetSoundArpeggio(200) stores -56 and SetVolume(256) stores 0. Callers must clamp first.
		/// </summary>
		public void SetShift(int index, int value)
		{
			_instrumentItems[index].Shift = (byte)value;
		}
		
		public int GetShift(int index)
		{
		    return _instrumentItems[index].Shift;
		}

		public void SetVolume(int index, int value)
		{
			_instrumentItems[index].Volume = (byte)value;
		}
		
		public int GetVolume(int index)
		{
		    return _instrumentItems[index].Volume;
		}

		public void SetNoise(int index, int value)
		{
			_instrumentItems[index].Noise = (byte)value;
		}
		
		public int GetNoise(int index)
		{
		    return _instrumentItems[index].Noise;
		}

		public void SetHardwareEnvelope(int index, int value)
		{
			_instrumentItems[index].HardwareEnvelope = (byte)value;
		}
		
		public int GetHardwareEnvelope(int index)
		{
		    return _instrumentItems[index].HardwareEnvelope;
		}

		public void SetSoundFrequency(int index, int value)
		{
			_instrumentItems[index].SoundFrequency = (ushort)value;
		}
		
		public int GetSoundFrequency(int index)
		{
		    return _instrumentItems[index].SoundFrequency;
		}

		public void SetSoundArpeggio(int index, int value)
		{
			_instrumentItems[index].SoundArpeggio = (sbyte)value;
		}
		
		public int GetSoundArpeggio(int index)
		{
		    return _instrumentItems[index].SoundArpeggio;
		}

		public void SetSoundPitch(int index, int value)
		{
			_instrumentItems[index].SoundPitch = (Int16)value;
		}
		
		public int GetSoundPitch(int index)
		{
		    return _instrumentItems[index].SoundPitch;
		}

		public void SetHardwareFrequency(int index, int value)
		{
			_instrumentItems[index].HardwareFrequency = (ushort)value;
		}
		
		public int GetHardwareFrequency(int index)
		{
		    return _instrumentItems[index].HardwareFrequency;
		}

		public void SetHardwareArpeggio(int index, int value)
		{
			_instrumentItems[index].HardwareArpeggio = (sbyte)value;
		}
		
		public int GetHardwareArpeggio(int index)
		{
		    return _instrumentItems[index].HardwareArpeggio;
		}

		public void SetHardwarePitch(int index, int value)
		{
			_instrumentItems[index].HardwarePitch = (Int16)value;
		}
		
		public int GetHardwarePitch(int index)
		{
		    return _instrumentItems[index].HardwarePitch;
		}

		public void SetIsRetrig(int index, int value)
		{
			SetIsRetrig(index, value == 0 ? false : true);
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
		    return _instrumentItems[index].IsRetrig ? 1 : 0;
		}

		public const int MinimumArpeggio = -95; // 96 : en negatif il faut aller à -95
		public const int MaximumArpeggio = 95; // 96
		/// <summary>
		/// 0..4095.
		/// </summary>
		public const int MinimumFrequency = 0x000; // 12 bits
		public const int MaximumFrequency = 0xFFF; // 12 bits
		/// <summary>
		/// Hardware frequency uses the full 16 bits, 0..65535.
		/// </summary>
		public const int MinimumHardwareFrequency = 0x0000;
		public const int MaximumHardwareFrequency = 0xFFFF;

		/// <summary>
		/// Clamps to -95..95.
		/// </summary>
		public static int CheckArpeggio(int arp)
		{
			if (arp > Instrument.MaximumArpeggio)
			{
				arp = Instrument.MaximumArpeggio;
			}
			else if (arp < Instrument.MinimumArpeggio)
			{
				arp = Instrument.MinimumArpeggio;
			}
			return arp;

		}

		/// <summary>
		/// Returns the height of the instrument, on full lines.
		/// </summary>
		/// <returns>The height</returns>
		public int GetEffectiveHeight()
		{
			bool isEnd = false;
			int height = 255;
			while ((!isEnd) && (height > 0))
			{
				if (!_instrumentItems[height].IsInstrumentItemEmpty())
				{
					isEnd = true;
				}
				else
				{
					height--;
				}
			}
			return height + 1;
		}

	}

}
