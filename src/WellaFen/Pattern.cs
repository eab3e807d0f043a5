/*
 * Holds one pattern's settings as eight plain integers: a track number and a transposition for
 * each of channels 1 to 3, a special track number and a height. Channel-indexed get and set
 * methods pick one of the three per-channel fields through a switch, while the properties reach
 * each field directly, so both routes read and write the same storage. No value is range-checked,
 * and Clone copies all eight fields into a new instance.
 */
using System.Diagnostics;

namespace WellaFen
{
    /// <summary>
    /// A pattern refers to three channel tracks, each with a transposition, plus a special track
    /// and a height.
    /// </summary>
    public class Pattern
    {
        /// <summary>
        /// Track numbers are stored as given and are not checked against any list of tracks here.
        /// </summary>
        private int _track1Number;
        private int _track2Number;
        private int _track3Number;
        private int _transp1;
        private int _transp2;
        private int _transp3;
        private int _height;
        private int _specialTrackNumber;

        /// <summary>
        /// Every field keeps its default of 0, so a new pattern points all three channels and the
        /// special track at number 0 with no transposition and a height of 0.
        /// </summary>
        public Pattern()
        {

        }

        /// <summary>
        /// The argument order matters because all parameters are int: three track numbers, then
        /// three transpositions, then the height, then the special track number.
        /// </summary>
        public Pattern(int Track1Number, int Track2Number, int Track3Number, int Transp1, int Transp2, int Transp3, int Height, int SpecialTrackNumber)
        {
            this._track1Number = Track1Number;
            this._track2Number = Track2Number;
            this._track3Number = Track3Number;
            this._transp1 = Transp1;
            this._transp2 = Transp2;
            this._transp3 = Transp3;
            this._height = Height;
            this._specialTrackNumber = SpecialTrackNumber;
        }

        #region Encapsulation

        /// <summary>
        /// Channels are numbered 1 to 3. Trace.Assert(true, ...) never fires, so an invalid channel
        /// silently falls back to channel 1.
        /// </summary>
        public int GetTrackNumber(int noChannel)
        {
            switch (noChannel)
            {
                case 1:
                    return this._track1Number;
                case 2:
                    return this._track2Number;
                case 3:
                    return this._track3Number;
                default:
                    Trace.Assert(true, string.Format("Invalid Channel for Track Request : {0}", noChannel));
                    return this._track1Number;
            }
        }

        /// <summary>
        /// Channel 1 writes _track1Number, 2 writes _track2Number and 3 writes _track3Number.
        /// </summary>
        public void SetTrackNumber(int noChannel, int noTrack)
        {
            switch (noChannel)
            {
                case 1:
                    this._track1Number = noTrack;
                    break;
                case 2:
                    this._track2Number = noTrack;
                    break;
                case 3:
                    this._track3Number = noTrack;
                    break;
                // An out-of-range channel writes nothing, so SetTrackNumber(4, 7) or
                // SetTrackNumber(0, 7) leaves the pattern unchanged, unlike the getter, which
                // returns channel 1's value.
                default:
                    Trace.Assert(true, string.Format("Invalid Channel for Track Request : {0}", noChannel));
                    break;
            }
        }

        /// <summary>
        /// On an invalid channel this falls back to channel 1's transposition.
        /// </summary>
        public int GetTransposition(int noChannel)
        {
            switch (noChannel)
            {
                case 1:
                    return this._transp1;
                case 2:
                    return this._transp2;
                case 3:
                    return this._transp3;
                default:
                    Trace.Assert(true, string.Format("Invalid Channel for Transposition Request : {0}", noChannel));
                    return this._transp1;

            }
        }

        /// <summary>
        /// The same channel mapping as SetTrackNumber applies, and an invalid channel leaves every
        /// transposition as it was.
        /// </summary>
        public void SetTransposition(int noChannel, int transp)
        {
            switch (noChannel)
            {
                case 1:
                    this._transp1 = transp;
                    break;
                case 2:
                    this._transp2 = transp;
                    break;
                case 3:
                    this._transp3 = transp;
                    break;
                default:
                    Trace.Assert(true, string.Format("Invalid Channel for Transposition Request : {0}", noChannel));
                    break;
            }
        }

        /// <summary>
        /// Track1Number reads the same field as GetTrackNumber(1), so a value set through either
        /// route is seen by the other.
        /// </summary>
        public int Track1Number
        {
            get { return _track1Number; }
            set { _track1Number = value; }
        }

        public int Track2Number
        {
            get { return _track2Number; }
            set { _track2Number = value; }
        }

        public int Track3Number
        {
            get { return _track3Number; }
            set { _track3Number = value; }
        }


        public int Transposition1
        {
            get { return _transp1; }
            set { _transp1 = value; }
        }

        public int Transposition2
        {
            get { return _transp2; }
            set { _transp2 = value; }
        }

        public int Transposition3
        {
            get { return _transp3; }
            set { _transp3 = value; }
        }

        /// <summary>
        /// The height is kept as given, so zero or negative values are accepted.
        /// </summary>
        public int Height
        {
            get { return _height; }
            set { _height = value; }
        }

        public int SpecialTrackNumber
        {
            get { return _specialTrackNumber; }
            set { _specialTrackNumber = value; }
        }
        #endregion

        /// <summary>
        /// All fields are value types, so the clone is fully independent.
        /// </summary>
        public Pattern Clone()
        {
            // The fields are copied one by one, so a field added to the class stays at its default
            // of 0 in the clone unless it is also copied here.
            Pattern pattern = new Pattern();
            pattern._track1Number = this._track1Number;
            pattern._track2Number = this._track2Number;
            pattern._track3Number = this._track3Number;
            pattern._transp1 = this._transp1;
            pattern._transp2 = this._transp2;
            pattern._transp3 = this._transp3;
            pattern._height = this._height;
            pattern._specialTrackNumber = this._specialTrackNumber;

            return pattern;
        }
    }
}
