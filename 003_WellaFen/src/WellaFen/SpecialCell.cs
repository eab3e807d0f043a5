namespace WellaFen
{
	/// <summary>
	/// Represents a special code
	/// </summary>
	public class SpecialCell
	{

		public const byte NoEffectTag = 0;
		public const byte NoValueTag = 1;
		public const int MinimumValue = 1;
		public const int MaximumValue = 255;

        /// <summary>
        /// MaximumEffect aliases the last real effect, and CheckEffect uses it as its upper bound.
        /// A new effect added after SPL needs this alias moved.
        /// </summary>
        public enum EffectList
        {
            NoEffect,
            SPD,
            SPL,
            MaximumEffect = SPL
        }
		
		private byte _effect;

		private byte _value;

		/// <summary>
		/// The effect is clamped but the value is only truncated to its low 8 bits, so 256 is
		/// stored as 0.
		/// </summary>
		public SpecialCell(int effectValue, int valueValue)
		{
			_effect = (byte)CheckEffect(effectValue);
			_value = (byte)valueValue;
		}

		public SpecialCell()
		{
			_effect = NoEffectTag;
			// Effect 0 with value 1 is the empty cell. A cell with effect 0 and value 0 is not
			// empty.
			_value = NoValueTag;
		}

	    public int Effect
	    {
	        get
	        { return _effect; }
	        set
	        { _effect = (byte)CheckEffect(value); }
	    }
	    
	    public int Value
	    {
	        get
	        { return _value; }
	        set
	        { _value = (byte)value; }
	    }
		
		
		public static int CheckEffect(int effect)
		{
			if (effect < 0)
			{
				effect = 0;
			}
			else if (effect > (int)EffectList.MaximumEffect)
			{
				effect = (int)EffectList.MaximumEffect;
			}
			return effect;
		}

		/// <summary>
		/// Clamps to 1..255. Neither the Value setter nor the constructor calls this.
		/// </summary>
		public static int CheckValue(int myValue)
		{
			if (myValue < MinimumValue)
			{
				myValue = MinimumValue;
			}
			else if (myValue > MaximumValue)
			{
				myValue = MaximumValue;
			}
			return myValue;
		}

		public bool IsCellEmpty()
		{
			return (_effect == NoEffectTag && _value == NoValueTag);
		}

  
		
		
		
	}
}
