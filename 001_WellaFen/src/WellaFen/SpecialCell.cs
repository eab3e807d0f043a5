namespace WellaFen
{
    /// <summary>
    /// A cell of the special track: an effect number and its value. Effect 0 with value 1 marks an
    /// empty cell.
    /// </summary>
    public class SpecialCell
    {
        //fields
        public const byte NoEffectTag = 0;
        public const byte NoValueTag = 1;
        public const int MinimumValue = 1;
        public const int MaximumValue = 255;
        //attributes
        private byte _effect;
        private byte _value;

        //constructor
        public SpecialCell(int effectValue, int valueValue)
        {
            // Only the effect is clamped to the known list; the value is cast as given and wraps
            // above 255.
            this._effect = (byte)CheckEffect(effectValue);
            this._value = (byte)valueValue;
        }

        public SpecialCell()
        {
            this._effect = NoEffectTag;
            this._value = NoValueTag;
        }

        //methods
        public int Effect
        {
            get
            {
                return this._effect;
            }
            set
            {
                this._effect = (byte)CheckEffect(value);
            }
        }
        
        public int Value
        {
            get
            {
                return this._value;
            }
            set
            {
                this._value = (byte)value;
            }
        }

        /// <summary>
        /// Effects are numbered after NoEffectTag; adding one means raising MaximumEffect too,
        /// otherwise CheckEffect clamps it away.
        /// </summary>
        public enum EffectList
        {
            NoEffect = 0,
            SPD = NoEffectTag + 1,
            SPL = NoEffectTag + 2,
            MaximumEffect = NoEffectTag + 2
        }

        public static int CheckEffect(int effect)
        {
            if (effect < 0)
            {
                effect = 0;
            }
            else
            {
                if (effect > (int)EffectList.MaximumEffect)
                {
                    effect = (int)EffectList.MaximumEffect;
                }
            }
            return effect;
        }

        /// <summary>
        /// Clamps to 1..255; 0 is not accepted as a value.
        /// </summary>
        public static int CheckValue(int myValue)
        {
            if (myValue < MinimumValue)
            {
                myValue = MinimumValue;
            }
            else
            {
                if (myValue > MaximumValue)
                {
                    myValue = MaximumValue;
                }   
            }
            return myValue;
        }

        public bool IsCellEmpty()
        {
            return (this._effect == NoEffectTag) && (this._value == NoValueTag);
        }
    }
}
