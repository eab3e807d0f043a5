/*
 * Holds one special-track cell: an effect code and a byte value. The effect is passed through
 * CheckEffect on every write, so it stays within 0..2. The value is only cast to a byte;
 * CheckValue clamps to 1..255 but is never called by the setters. A cell counts as empty only with
 * no effect and value 1.
 */
namespace WellaFen
{
    public class SpecialCell
    {
        public enum EffectList
        {
            NoEffect = 0,
            SPD = 1,
            SPL = 2,
            /// <summary>
            /// MaximumEffect shares the value 2 with SPL, so CheckEffect maps any code above 2 to
            /// SPL.
            /// </summary>
            MaximumEffect = 2
        };
        public const byte NoEffectTag = 0;
        /// <summary>
        /// An empty cell holds value 1, not 0. A cell with no effect and value 0 is therefore not
        /// reported empty by IsCellEmpty.
        /// </summary>
        public const byte NoValueTag = 1;
        public const int MinimumValue = 1;
        public const int MaximumValue = 255;

        private byte _effect;
        private byte _value;

        #region Accessors

        public int Effect
        {
            get { return _effect; }
            set { this._effect = (byte)CheckEffect(value); }
        }

        public int Value
        {
            get { return _value; }
            // The cast wraps, so 256 is stored as 0.
            set { this._value = (byte)value; }
        }

        #endregion

        public SpecialCell(int effectValue, int valueValue)
        {
            this._effect = (byte)CheckEffect(effectValue);
            this._value = (byte)valueValue;
        }

        /// <summary>
        /// Builds an empty cell.
        /// </summary>
        public SpecialCell()
        {
            this._effect = NoEffectTag;
            this._value = NoValueTag;
        }

        public static int CheckEffect(int effect)
        {
            if (effect < (int)EffectList.NoEffect)
                effect = (int)EffectList.NoEffect;
            else if (effect > (int)EffectList.MaximumEffect)
                effect = (int)EffectList.MaximumEffect;

            return effect;
        }

        public static int CheckValue(int myValue)
        {
            // Clamps into MinimumValue..MaximumValue: 0 becomes 1 and 300 becomes 255.
            if (myValue < MinimumValue)
                myValue = MinimumValue;
            else if (myValue > MaximumValue)
                myValue = MaximumValue;

            return myValue;
        }
		
        /// <summary>
        /// Returns true if this cell is empty (ie. contains no effect).
        /// </summary>
        public bool IsCellEmpty()
        {
            return (this._effect == NoEffectTag && this._value == NoValueTag);
        }
    }
}
