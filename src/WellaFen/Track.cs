/*
 * Holds one column of cells along with a name and a colour. The colour reaches XML only through
 * its integer ARGB form, because the Color property is marked to be skipped. The sizing
 * constructor fills every slot up front, and the setters write fields into the cell already at a
 * row. GetEffectiveHeight scans downward to find the last used row.
 */
using System.Drawing;

namespace WellaFen
{
    public class Track
    {

        private static Color defaultColor = Color.FromArgb(245,245,224);
        private Cell[] _track;
        private string _trackName = "";

        
        private Color _trackColor;

        public Cell[] track
        {
            get { return _track;  }
            set { _track = value; }
        }

        public string TrackName
        {
            get { return _trackName;  }
            set { _trackName = value; }
        }

        [System.Xml.Serialization.XmlIgnore]
        public Color TrackColor
        {
            get { return _trackColor; }
            set
            {
                _trackColor = value;
            }
        }

        /// <summary>
        /// The value is signed. For example, the default colour has alpha 255, so it gives
        /// 0xFFF5F5E0, which is a negative int.
        /// </summary>
        public int TrackColorInt
        {
            get { return _trackColor.ToArgb(); }
            set { _trackColor = Color.FromArgb(value); }
        }

        /// <summary>
        /// Parameterless constructor required for loading
        /// </summary>
        public Track()
        {
        }

        /// <summary>
        /// New Track
        /// </summary>
        /// <param name="MaximumTrackHeight"></param>
        public Track(int MaximumTrackHeight)
        {
            _track = new Cell[MaximumTrackHeight];
            // Each slot gets its own Cell so that the Set methods can write fields without meeting
            // null.
            for (int i = 0; i < MaximumTrackHeight; i++)
                _track[i] = new Cell();
            _trackColor = defaultColor;
        }

        public Cell GetCell(int noLine)
        {
            return _track[noLine];
        }

        public void SetCell(int noLine, Cell myCell)
        {
            // Only these four fields are copied into the row's cell. A row outside the array
            // throws IndexOutOfRangeException.
            _track[noLine].Note = myCell.Note;
            _track[noLine].Instrument = myCell.Instrument;
            _track[noLine].Volume = myCell.Volume;
            _track[noLine].Pitch = myCell.Pitch;
        }

        public void SetNote(int noLine, int note)
        {
            _track[noLine].Note = note;
        }

        public void SetInstrument(int noLine, int instrument)
        {
            _track[noLine].Instrument = instrument;
        }

        public void SetVolume(int noLine, int volume)
        {
            _track[noLine].Volume = volume;
        }

        public void SetPitch(int noLine, int pitch)
        {
            _track[noLine].Pitch = pitch;
        }

        public int GetEffectiveHeight()
        {
            bool found = false;
            // The scan moves down from row 127 to the first non-empty cell. If only row 10 holds
            // data, the result is 11. If rows 1 to 127 are all empty, the loop ends at 0 without
            // testing it and returns 1.
            int index = 127;
            while (!found && index > 0)
            {
                if (!GetCell(index).IsCellEmpty())
                {
                    found = true;
                }
                else
                {
                    index--;
                }
            }
            return index + 1;
        }
    }
}
