namespace WellaFen
{
    //* Pattern
    //* Contains all the positions / transpositions of all the three tracks.
    public class Pattern
    {
        //* The positions for each channel
        private int _track1Number;
        private int _track2Number;
        private int _track3Number;

        /// <summary>
        /// Leaves every field at 0; Clone starts from this.
        /// </summary>
        public Pattern() { }

        public Pattern(int Track1Number, int Track2Number, int Track3Number, int Transp1, int Transp2, int Transp3, int Height, int SpecialTrackNumber)
        {
            _track1Number = Track1Number;
            _track2Number = Track2Number;
            _track3Number = Track3Number;
            _transp1 = Transp1;
            _transp2 = Transp2;
            _transp3 = Transp3;
            _height = Height;
            _specialTrackNumber = SpecialTrackNumber;
        }

        /// <summary>
        /// Channels are numbered 1 to 3. Any other number returns channel 1's track.
        /// </summary>
        public int GetTrackNumber(int noChannel)
        {
            switch (noChannel)
            {
                case 1:
                    return _track1Number;
                case 2:
                    return _track2Number;
                case 3:
                    return _track3Number;
            }

            return _track1Number;
        }

        /// <summary>
        /// Channel numbers other than 1 to 3 are ignored.
        /// </summary>
        public void SetTrackNumber(int noChannel, int noTrack)
        {
            switch (noChannel)
            {
                case 1:
                    _track1Number = noTrack;
                    break;
                case 2:
                    _track2Number = noTrack;
                    break;
                case 3:
                    _track3Number = noTrack;
                    break;
            }
        }

        //* The transposition for each channel
        private int _transp1;
        private int _transp2;
        private int _transp3;

        /// <summary>
        /// Channels are numbered 1 to 3, as in GetTrackNumber.
        /// </summary>
        public int GetTransposition(int noChannel)
        {
            switch (noChannel)
            {
                case 1:
                    return _transp1;
                case 2:
                    return _transp2;
                case 3:
                    return _transp3;
            }

            return _track1Number;
        }

        /// <summary>
        /// Channel numbers other than 1 to 3 are ignored.
        /// </summary>
        public void SetTransposition(int noChannel, int transp)
        {
            switch (noChannel)
            {
                case 1:
                    _transp1 = transp;
                    break;
                case 2:
                    _transp2 = transp;
                    break;
                case 3:
                    _transp3 = transp;
                    break;
            }
        }

        //* Track number of channel 1.
        public int Track1Number { get => _track1Number; set => _track1Number = value; }
        //* Track number of channel 2.
        public int Track2Number { get => _track2Number; set => _track2Number = value; }
        //* Track number of channel 3.
        public int Track3Number { get => _track3Number; set => _track3Number = value; }

        //* Transposition of track of channel 1.
        public int Transposition1 { get => _transp1; set => _transp1 = value; }
        //* Transposition of track of channel 2.
        public int Transposition2 { get => _transp2; set => _transp2 = value; }
        //* Transposition of track of channel 3.
        public int Transposition3 { get => _transp3; set => _transp3 = value; }

        //* The size of this Pattern.
        private int _height;
        private int _specialTrackNumber;

        public int Height { get => _height; set => _height = value; }
        public int SpecialTrackNumber { get => _specialTrackNumber; set => _specialTrackNumber = value; }

        //* Clone an instance
        public Pattern Clone()
        {
            // Every field is an int, so the copy shares nothing with the original. A new field
            // must be copied here too, or clones lose it.
            var r = new Pattern();

            r._track1Number = this._track1Number;
            r._track2Number = this._track2Number;
            r._track3Number = this._track3Number;

            r._transp1 = this._transp1;
            r._transp2 = this._transp2;
            r._transp3 = this._transp3;

            r._height = this._height;

            r._specialTrackNumber = this._specialTrackNumber;

            return r;
        }
    }
}
