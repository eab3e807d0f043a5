using System.Drawing;
using System.Xml.Serialization;

namespace WellaFen
{
	public class Track
	{
		Cell[] _track;
		public Cell[] track {
			get { return this._track; }
			set { this._track = value; }
		}
	
		private string _trackName="";
		public string TrackName {
			get { return  this._trackName; }
			set { this._trackName = value; }
		}
		
		static Color defaultColor =  Color.FromArgb(245,245,224);
		Color _trackColor;
		
		[XmlIgnore]
		public Color TrackColor {
			get { return this._trackColor; }
			set { this._trackColor = value; }
		}
		
		/// <summary>
		/// Colour is stored as an ARGB integer because XmlSerializer cannot write Color directly.
		/// </summary>
		public int TrackColorInt {
			get { return this._trackColor.ToArgb(); }
			set { this._trackColor = Color.FromArgb(value); }
		}
		
		/// <summary>
		/// Needed by XmlSerializer; leaves the cell array null.
		/// </summary>
		public Track()
		{
		}
	   
		public Track(int MaximumTrackHeight)
		{
			_track=new Cell[MaximumTrackHeight];
			for (int n=0;n<MaximumTrackHeight;n++)
			{
				_track[n]=new Cell();
			}
			_trackColor=defaultColor;
		}
		
		public Cell GetCell(int noLine) { return _track[noLine]; }
	   
		/// <summary>
		/// Copies field by field, so the caller's cell is never shared with this track.
		/// </summary>
		public void SetCell(int noLine, Cell myCell)
		{
			_track[noLine].Note=myCell.Note;
			_track[noLine].Instrument=myCell.Instrument;
			_track[noLine].Volume=myCell.Volume;
			_track[noLine].Pitch=myCell.Pitch;
		}
	
		public void SetNote(int noLine, int note) { _track[noLine].Note=note; }
	
		public void SetInstrument(int noLine, int instrument) { _track[noLine].Instrument=instrument; }
	   
		public void SetVolume(int noLine, int volume) { _track[noLine].Volume=volume; }
		
		public void SetPitch(int noLine, int pitch) { _track[noLine].Pitch=pitch; }
		
		/// <summary>
		/// Scans down from row 127 and returns the last non-empty row plus one; e.g. last used row
		/// 40 gives 41. The track must hold at least 128 cells, and the result is 1 when nothing
		/// below is used.
		/// </summary>
		public int GetEffectiveHeight()
		{
			bool found=false;
			int n=127;
			while ((!found) && (n>0))
			{
				if (GetCell(n).IsCellEmpty() == false) found=true;
				else n--;
			}
			return n+1;
		}
	}
}
