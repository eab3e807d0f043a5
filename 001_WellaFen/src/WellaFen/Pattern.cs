using System.Diagnostics;

namespace WellaFen
{
    /// <summary>
    /// One position in the song: a track number and transposition per channel 1..3, a row height
    /// and the special track number.
    /// </summary>
    public class Pattern
    {
        //fields
        private int _track1Number;
        private int _track2Number;
        private int _track3Number;
        private int _transp1;
        private int _transp2;
        private int _transp3;
        private int _height;
        private int _specialTrackNumber;

        public Pattern()
        {
        }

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

        //methods
        public int GetTrackNumber(int noChannel)
        {
            // Channels are numbered from 1, not 0.
            switch (noChannel)
            {
                case 1:
                    return this._track1Number;
                case 2:
                    return this._track2Number;
                case 3:
                    return this._track3Number;
                default:
                    // Trace.Assert(true, ...) never fires, so an invalid channel gets no report
                    // and falls back to channel 1's track.
                    Trace.Assert(true, string.Format("Invalid Channel for Track Request : {0}", noChannel));
                    return this._track1Number;
            }
        }

        public void SetTrackNumber(int noChannel, int noTrack)
        {
            switch (noChannel)
            {
                case 1:
                    this._track1Number = noTrack;
                    return;
                case 2:
                    this._track2Number = noTrack;
                    return;
                case 3:
                    this._track3Number = noTrack;
                    return;
                default:
                    Trace.Assert(true, string.Format("Invalid Channel for Track Request : {0}", noChannel));
                    return;
            }
        }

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
                    // The fallback here returns channel 1's track number, not a transposition
                    // value.
                    return this._track1Number;
            }
        }

        public void SetTransposition(int noChannel, int transp)
        {
            switch (noChannel)
            {
                case 1:
                    this._transp1 = transp;
                    return;
                case 2:
                    this._transp2 = transp;
                    return;
                case 3:
                    this._transp3 = transp;
                    return;
                default:
                    Trace.Assert(true, string.Format("Invalid Channel for Transposition Request : {0}", noChannel));
                    return;
            }
        }

        public int Track1Number
        {
            get
            {
                return this._track1Number;
            }
            set
            {
                this._track1Number = value;
            }
        }

        public int Track2Number
        {
            get
            {
                return this._track2Number;
            }
            set
            {
                this._track2Number = value;
            }
        }

        public int Track3Number
        {
            get
            {
                return this._track3Number;
            }
            set
            {
                this._track3Number = value;
            }
        }

        public int Transposition1
        {
            get
            {
                return this._transp1;
            }
            set
            {
                this._transp1 = value;
            }
        }

        public int Transposition2
        {
            get
            {
                return this._transp2;
            }
            set
            {
                this._transp2 = value;
            }
        }

        public int Transposition3
        {
            get
            {
                return this._transp3;
            }
            set
            {
                this._transp3 = value;
            }
        }

        public int Height
        {
            get
            {
                return this._height;
            }
            set
            {
                this._height = value;
            }
        }

        public int SpecialTrackNumber
        {
            get
            {
                return this._specialTrackNumber;
            }
            set
            {
                this._specialTrackNumber = value;
            }
        }

        /// <summary>
        /// All fields are value types, so this member-wise copy shares nothing with the source.
        /// </summary>
        public Pattern Clone()
        {
            Pattern newPattern = new Pattern();
            newPattern._track1Number = this._track1Number;
            newPattern._track2Number = this._track2Number;
            newPattern._track3Number = this._track3Number;
            newPattern._transp1 = this._transp1;
            newPattern._transp2 = this._transp2;
            newPattern._transp3 = this._transp3;
            newPattern._height = this._height;
            newPattern._specialTrackNumber = this._specialTrackNumber;
            return newPattern;
        }
    }
}
