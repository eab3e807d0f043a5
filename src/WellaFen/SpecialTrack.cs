using System.Drawing;

namespace WellaFen
{
    /// <summary>
    /// The special track of a pattern: one column of speed and digidrum events. Built as Track
    /// is, its colour saved as an ARGB int because Color is skipped by the serializer.
    /// </summary>
    public class SpecialTrack
    {
        private static Color defaultColor = Color.FromArgb(245, 245, 224);
        private SpecialCell[] _specialTrack;

        private Color _specialTrackColor;

        public SpecialCell[] specialTrack
        {
            get { return _specialTrack; }
            set { _specialTrack = value; }
        }

        [System.Xml.Serialization.XmlIgnore]
        public Color SpecialTrackColor
        {
            get { return _specialTrackColor; }
            set { _specialTrackColor = value; }
        }

        public int SpecialTrackColorInt
        {
            get { return _specialTrackColor.ToArgb(); }
            set { _specialTrackColor = Color.FromArgb(value); }
        }

        /// <summary>
        /// Parameterless constructor required for loading
        /// </summary>
        public SpecialTrack()
        {
        }

        public SpecialTrack(int MaximumTrackHeight)
        {
            _specialTrack = new SpecialCell[MaximumTrackHeight];
            for (int i = 0; i < MaximumTrackHeight; i++)
                _specialTrack[i] = new SpecialCell();
            _specialTrackColor = defaultColor;
        }

        public SpecialCell GetSpecialCell(int noLine)
        {
            return _specialTrack[noLine];
        }

        /// <summary>
        /// Copies the values into the existing cell, as Track.SetCell does.
        /// </summary>
        public void SetSpecialCell(int noLine, SpecialCell mySpecialCell)
        {
            _specialTrack[noLine].Effect = mySpecialCell.Effect;
            _specialTrack[noLine].Value = mySpecialCell.Value;
        }

        public void SetEffect(int noLine, int effect)
        {
            _specialTrack[noLine].Effect = effect;
        }

        public void SetValue(int noLine, int value)
        {
            _specialTrack[noLine].Value = value;
        }
    }
}
