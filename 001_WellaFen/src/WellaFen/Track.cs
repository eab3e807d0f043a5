using System.Drawing;
using System.Xml.Serialization;

namespace WellaFen
{
    public class Track
    {
        private static Color defaultColor = Color.FromArgb(245, 245, 224);
        private Cell[] _track;
        public Cell[] track { get { return _track; } set { _track = value; } }
        private string _trackName = "";
        public string TrackName { get { return _trackName; } set { _trackName = value; } }
        private Color _trackColor;
        [XmlIgnore]
        public Color TrackColor { get { return _trackColor; } set { _trackColor = value; } }
    	/// <summary>
    	/// The color is serialized as an ARGB int because Color itself is marked XmlIgnore.
    	/// </summary>
    	public int TrackColorInt { get { return _trackColor.ToArgb(); } set { _trackColor = Color.FromArgb(value); } }

        /// <summary>
        /// The parameterless constructor leaves _track null and the color default; the XML
        /// serializer fills them in.
        /// </summary>
        public Track() // Needed for Serialization
        {

        }

        // Initializes a <paramref name="MaximumTrackHeight"/> long track.
        public Track(int MaximumTrackHeight) 
        {
            _track = new Cell[MaximumTrackHeight];
            for (int i = 0; i < MaximumTrackHeight; i++)
            {
                _track[i] = new Cell();
            }
            _trackColor = defaultColor;
        }

        // Returns existing cell
        public Cell GetCell(int noLine){
            return _track[noLine];
        }
        // Copy <paramref name="myCell"> to track at position <paramref name="noLine">
        public void SetCell(int noLine, Cell myCell)
        {
            _track[noLine].Note = myCell.Note;
            _track[noLine].Instrument = myCell.Instrument;
            _track[noLine].Volume = myCell.Volume;
            _track[noLine].Pitch = myCell.Pitch;
        }

        // Set Note of track at position <paramref name="noLine">
        public void SetNote(int noLine,int note)
        {
            _track[noLine].Note = note;
        }
        // Set Instrument of track at position <paramref name="noLine">
        public void SetInstrument(int noLine,int instrument)
        {
            _track[noLine].Instrument = instrument;
        }
        // Set Volume of track at position <paramref name="noLine">
        public void SetVolume(int noLine,int volume)
        {
            _track[noLine].Volume = volume;
        }
        // Set Pitch of track at position <paramref name="noLine">
        public void SetPitch(int noLine,int pitch)
        {
            _track[noLine].Pitch = pitch;
        }

        // return Track length starting by the end
        public int GetEffectiveHeight()
        {
            bool found = false;
            int i;
            for (i = 127; !found && i > 0;)
            {
                if (GetCell(i).IsCellEmpty())
                {
                    i--;
                }
                else
                {
                    found = true;
                }
            }
            return (i + 1);
        }
    }
}
