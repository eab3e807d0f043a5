/*
 * Draws a row of vertical bar columns, one per entry in _valuesList, and lets the user edit them
 * with mouse drags, keys and a context menu, reporting each change through the public events.
 * Values from MinimumValue to MaximumValue are drawn as bars with a hexadecimal label, and values
 * above MaximumValue are "special" values drawn as bitmaps. A visible column number plus the
 * static FirstIndexDisplayed gives the absolute index used by the events and by the static
 * CursorIndex, and both statics are shared by every instance. The Load handler computes the step
 * height, the special-value range and all brushes, so the image initializers must run before it
 * and Paint depends on it. Every edit path ends in SetIndexValue, which writes the list, raises
 * EventValueChange, and then invalidates the column so that Paint redraws it through a
 * BufferedGraphics buffer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DiagramComponentNamespace
{
    public partial class DiagramComponent : UserControl
    {
        #region event delegates
        /// <summary>
        /// Raised by SetIndexValue after each write, with the absolute index and the new value,
        /// whether the value came from a drag, a key or a menu item.
        /// </summary>
        public event DelegateValueChange EventValueChange;
        public delegate void DelegateValueChange(int index, int value);

        /// <summary>
        /// Raised only by SetRetrigValue, which is reached only when a special value is chosen from
        /// the context menu.
        /// </summary>
        public event DelegateRetrigChange EventRetrigChange;
        public delegate void DelegateRetrigChange(int index, bool value);

        /// <summary>
        /// Raised when the cursor moves. SetIndexValue, SetRetrigValue and GetIndexValue also raise
        /// it before they touch the list, whenever the index lies outside the displayed window.
        /// </summary>
        public event DelegateCursorIndexChange EventCursorIndexChange;
        public delegate void DelegateCursorIndexChange(int index);

        /// <summary>
        /// Called by OnKeyDown only for keys that no case handled; a true return marks the key as
        /// handled.
        /// </summary>
        public event DelegateUnhandledKey EventUnhandledKey;
        public delegate bool DelegateUnhandledKey(KeyEventArgs e);

        /// <summary>
        /// Receives +1 or -1 from ManageMouseWheel, one call per wheel event of at least one notch.
        /// </summary>
        public event DelegateMouseWheel EventMouseWheel;
        public delegate void DelegateMouseWheel(int direction);

        /// <summary>
        /// Raised from OnEnter before the base handler runs.
        /// </summary>
        public event DelegateGetFocus EventGetFocus;
        public delegate void DelegateGetFocus();
        #endregion

        #region general properties

        /// <summary>
        /// Used by GetColumnRectangle, hit testing and SetWidth. The gradient brush built in Load
        /// also sizes itself from this value, so a change made after Load does not rebuild that
        /// brush.
        /// </summary>
        private int _columnWidth = 30;
        [Description("Width of each Column")]
        public int ColumnWidth
        {
            get { return _columnWidth; }
            set { _columnWidth = value; }
        }

        /// <summary>
        /// Load splits this height into value steps by integer division. For example, 100 / (15 - 0
        /// + 1) gives 6 pixels per step, leaving 4 pixels unused.
        /// </summary>
        private int _columnHeight = 100;
        [Description("Height of each Column")]
        public int ColumnHeight
        {
            get { return _columnHeight; }
            set { _columnHeight = value; }
        }

        /// <summary>
        /// This is the gradient start colour at the top of a bar. It is read only in Load.
        /// </summary>
        private Color _columnTopColor = Color.Red;
        [Description("Color 1 of a Column")]
        public Color ColumnTopColor
        {
            get { return _columnTopColor; }
            set { _columnTopColor = value; }
        }

        /// <summary>
        /// This is the gradient end colour at the bottom of a bar. It is read only in Load.
        /// </summary>
        private Color _columnBottomColor = Color.Bisque;
        [Description("Color 2 of a Column")]
        public Color ColumnBottomColor
        {
            get { return _columnBottomColor; }
            set { _columnBottomColor = value; }
        }

        /// <summary>
        /// Used with MaximumValue for the step count, the clamping in GetValueFromMouseY and
        /// AddValue, and the background image slicing.
        /// </summary>
        private int _minimumValue = 0;
        [Description("Minimum Value")]
        public int MinimumValue
        {
            get { return _minimumValue; }
            set { _minimumValue = value; }
        }

        /// <summary>
        /// Any value above this is a special value, and Load places the first special value at
        /// MaximumValue + 1. With the default 15, special values start at 16.
        /// </summary>
        private int _maximumValue = 15;
        [Description("Maximum Value")]
        public int MaximumValue
        {
            get { return _maximumValue; }
            set { _maximumValue = value; }
        }

        /// <summary>
        /// The three per-column lists are sized from this count in the constructor, and
        /// Resize_Component keeps them in step with it. This setter only stores the number.
        /// </summary>
        private int _nbColumns = 12;
        [Description("Number of columns")]
        public int NbColumns
        {
            get { return _nbColumns; }
            set { _nbColumns = value; }
        }

        /// <summary>
        /// This is the left margin before column 0. SetWidth counts it twice, once for each side.
        /// </summary>
        private int _offsetColumnsX = 5;
        [Description("Offset in X from where the columns are drawn")]
        public int OffsetColumnsX
        {
            get { return _offsetColumnsX; }
            set { _offsetColumnsX = value; }
        }

        /// <summary>
        /// Top edge of every column rectangle; the gradient brush height in Load also includes it.
        /// </summary>
        private int _offsetColumnsY = 5;
        [Description("Offset in Y from where the columns are drawn")]
        public int OffsetColumnsY
        {
            get { return _offsetColumnsY; }
            set { _offsetColumnsY = value; }
        }

        /// <summary>
        /// This extra vertical shift applies only when a special bitmap is drawn.
        /// </summary>
        private int _offsetSpecialColumnsY = 0;
        [Description("Offset in Y added ti the OffsetColumnsY from where the special columns are drawn")]
        public int OffsetSpecialColumnsY
        {
            get { return _offsetSpecialColumnsY; }
            set { _offsetSpecialColumnsY = value; }
        }

        /// <summary>
        /// This is the thickness in pixels of the four border strips Paint draws around a bar. The
        /// bar fill is shifted right by the same amount.
        /// </summary>
        private int _borderColumns = 1;
        [Description("Border around each Column")]
        public int BorderColumns
        {
            get { return _borderColumns; }
            set { _borderColumns = value; }
        }

        /// <summary>
        /// Used as the precision of the "X" format. For example, value 10 with length 2 is shown as
        /// "0A".
        /// </summary>
        private int _numberLength = 1;
        [Description("Minimum number of caracters to display.")]
        public int NumberLength
        {
            get { return _numberLength; }
            set { _numberLength = value; }
        }

        #endregion

        #region add properties

        /// <summary>
        /// This is the step for the Add, Subtract, PageUp and PageDown keys when no modifier is
        /// held.
        /// </summary>
        private int _addValue = 1;
        public int SmallAddValue
        {
            get { return _addValue; }
            set { _addValue = value; }
        }

        /// <summary>
        /// This is the step for Shift+PageUp and Shift+PageDown.
        /// </summary>
        private int _largeAddValue = 5;
        public int LargeAddValue
        {
            get { return _largeAddValue; }
            set { _largeAddValue = value; }
        }

        #endregion

        #region cursor management

        /// <summary>
        /// Fills a bar under the cursor, and also the full-height stripe behind a special bitmap
        /// under the cursor. The brushes are created from it in Load.
        /// </summary>
        private Color _cursorColor = System.Drawing.Color.Blue;
        [Description("Color of a column when the cursor is on it.")]
        public Color CursorColor
        {
            get { return _cursorColor; }
            set { _cursorColor = value; }
        }

        /// <summary>
        /// Load builds borderBrush from this colour once.
        /// </summary>
        private Color _borderColor = System.Drawing.Color.Blue;
        [Description("Color of border around the column.")]
        public Color BorderColor
        {
            get { return _borderColor; }
            set { _borderColor = value; }
        }

        /// <summary>
        /// Load builds cursorTextBrush from this colour once.
        /// </summary>
        private Color _cursorTextColor = System.Drawing.Color.Red;
        [Description("Color of the text on a column when the cursor is on it.")]
        public Color CursorTextColor
        {
            get { return _cursorTextColor; }
            set { _cursorTextColor = value; }
        }

        /// <summary>
        /// Set on a left MouseDown and cleared on a left MouseUp. MouseMove edits only while it is
        /// true.
        /// </summary>
        private bool _isDiagramLeftClicked = false;
        /// <summary>
        /// When false, no cursor highlight is painted, focus changes do not toggle _canShowCursor,
        /// and a left click does not move CursorIndex.
        /// </summary>
        private bool _useCursor = true;
        [Description("Indicates if a cursor is used in the component.")]
        public bool UseCursor
        {
            get { return _useCursor; }
            set { _useCursor = value; }
        }

        /// <summary>
        /// Cleared in Load and toggled by OnGotFocus and OnLostFocus. Paint highlights the cursor
        /// column only while it is true, so an unfocused control shows no cursor.
        /// </summary>
        private bool _canShowCursor = true;

        /// <summary>
        /// This is the absolute index shown in visible column 0. Because it is static, every
        /// instance sees the same value, and every conversion between index and column subtracts
        /// it.
        /// </summary>
        private static int _firstIndexDisplayed = 0;
        [Browsable(false)]
        public static int FirstIndexDisplayed
        {
            get { return _firstIndexDisplayed; }
            set { _firstIndexDisplayed = value; }
        }

        /// <summary>
        /// This is the absolute index of the cursor. Being static, it is shared across instances,
        /// and its visible column is CursorIndex - FirstIndexDisplayed.
        /// </summary>
        private static int _cursorIndex = 0;
        [Browsable(false)]
        public static int CursorIndex
        {
            get { return _cursorIndex; }
            set { _cursorIndex = value; }
        }

        /// <summary>
        /// This is the lower bound for AddCursorIndex and for the edits made in MouseMove and
        /// DiagramClicked.
        /// </summary>
        private int _minimumCursorIndex = 0;
        [Description("Minimum index reachable by the cursor.")]
        public int MinimumCursorIndex
        {
            get { return _minimumCursorIndex; }
            set { _minimumCursorIndex = value; }
        }

        /// <summary>
        /// This is the upper bound for the same checks. DuplicateColumnIndex also stops when the
        /// cursor has reached it.
        /// </summary>
        private int _maximumCursorIndex = 255;
        [Description("Maximum index reachable by the cursor.")]
        public int MaximumCursorIndex
        {
            get { return _maximumCursorIndex; }
            set { _maximumCursorIndex = value; }
        }


        #endregion

        #region variables

        /// <summary>
        /// The Opening handler puts this text on one menu item, and clickContextMenu compares the
        /// chosen item's text with it to decide the retrig flag.
        /// </summary>
        const string contextMenuRetrigText = "FORCE RETRIG";

        /// <summary>
        /// In the values style a drag sets each bar from the mouse height. In the special style a
        /// drag writes _currentSpecialValue into each column it crosses.
        /// </summary>
        private enum EditStyleEnum
        {
            values = 0,
            special = 1,
        }

        private EditStyleEnum editStyle = EditStyleEnum.values;

        /// <summary>
        /// Load sets the special range to MaximumValue + 1 through that plus the image count minus
        /// 1. For example, a maximum of 15 with 3 images gives 16..18.
        /// </summary>
        private int _firstSpecialValue;
        private int _lastSpecialValue;
        private int nbSpecialValue;
        /// <summary>
        /// Holds the special value that a special-style drag writes. It is taken from the clicked
        /// column or from the chosen menu item.
        /// </summary>
        private int _currentSpecialValue;

        /// <summary>
        /// The three lists below run in parallel and are indexed by visible column, not by absolute
        /// index.
        /// </summary>
        private List<int> _valuesList;
        private List<bool> _isRetrigList;
        private List<bool> _isNaturalRetrigList;

        /// <summary>
        /// Indexed by value - MaximumValue - 1. Paint picks the retrig, natural-retrig or plain
        /// image by the column's flags.
        /// </summary>
        private List<Bitmap> _imagesList;
        private List<Bitmap> _imagesRetrigList;
        private List<Bitmap> _imagesNaturalRetrigList;

        /// <summary>
        /// These three lists run parallel to the menu items by position. The Opening handler
        /// restores texts and images from them before it possibly relabels one item.
        /// </summary>
        private List<Bitmap> _contextMenuBitmapsList;
        private List<string> _contextMenuTextsList;
        private List<int> _contextMenuValuesList;

        /// <summary>
        /// Both fields are computed once in Load from the value range and ColumnHeight.
        /// </summary>
        private int _stepHeight;
        private int _nbVerticalSteps;

        /// <summary>
        /// IsMouseBrakeOff returns true on every fourth call. The counter reaches 4, which exceeds
        /// 3, and then resets to 0.
        /// </summary>
        int mouseBrakeCounter = 0;
        const int mouseBrake = 3;

        /// <summary>
        /// True when a left press or drag changed a value. MouseUp opens the menu only when it is
        /// false.
        /// </summary>
        bool _hasMouseMoved = false;

        /// <summary>
        /// Kept from the last MouseDown so that a menu item with value 0 can set the bar from the
        /// original click height.
        /// </summary>
        MouseEventArgs clickPositionMouseEventArgs;

        #endregion

        #region graphic components

        /// <summary>
        /// A vertical gradient for ordinary bars that are not under the cursor.
        /// </summary>
        Brush columnBrush;
        // used for special column in column mode
        Brush cursorSpecialBrush;

        Brush columnTextBrush;
        Color columnTextColor;

        Brush cursorBrush;
        Brush cursorTextBrush;
        Brush backBrush;
        Brush borderBrush;

        /// <summary>
        /// Items are added through AddContextMenuItem. Opening resizes the menu by hand, which is
        /// why AutoSize is turned off.
        /// </summary>
        ContextMenuStrip myContextMenuStrip;

        /// <summary>
        /// Both are allocated and disposed inside each Paint call.
        /// </summary>
        BufferedGraphics bg;
        Graphics g;

        /// <summary>
        /// One standard wheel notch (120). The Opening handler also reuses this constant as the
        /// menu width.
        /// </summary>
        const int mouseWheelDelta = 120;

        #endregion

        #region contructor

        /// <summary>
        /// InitializeComponent runs first so that the Load, Paint and mouse handlers are attached.
        /// The lists then get one zero value and two false flags for each of the default 12
        /// columns.
        /// </summary>
        public DiagramComponent()
        {
            InitializeComponent();

            // create menu popping up
            myContextMenuStrip = new ContextMenuStrip();

            _contextMenuValuesList = new List<int>();
            _contextMenuTextsList = new List<string>();
            _contextMenuBitmapsList = new List<Bitmap>();
            // Keeps the menu from sizing itself, so the Width and Height set in the Opening
            // handler take effect.
            myContextMenuStrip.AutoSize = false;

            // Fires before every display, letting the menu texts be rebuilt for the column under
            // the cursor.
            myContextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(myContextMenuStrip_Opening);

            _valuesList = new List<int>();
            _isRetrigList = new List<bool>();
            _isNaturalRetrigList = new List<bool>();

            for (int noColumn = 0; noColumn < _nbColumns; noColumn++)
            {
                _valuesList.Add(0);
                _isRetrigList.Add(false);
                _isNaturalRetrigList.Add(false);
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // do not repaint backgroud on flicking :: replaced by BufferedGraphic
        }

        #endregion

        #region focus

        /// <summary>
        /// Raises EventGetFocus before the base class handles the enter.
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            if (EventGetFocus != null)
            {
                EventGetFocus();
            }
            base.OnEnter(e);
        }

        #endregion

        #region images

        /// <summary>
        /// Stores the plain special images and sets the count that Load turns into
        /// _lastSpecialValue, so it must be called before Load. An empty call leaves no special
        /// values, and the last one becomes first minus one.
        /// </summary>
        public void InitializeSpecialImages(params Bitmap[] imagesList)
        {
            _imagesList = new List<Bitmap>();

            foreach (Bitmap _bitmap in imagesList)
            {
                _imagesList.Add(_bitmap);
            }
            nbSpecialValue = imagesList.Count();
        }

        /// <summary>
        /// Paint draws special values only when this list is non-null. Its images line up by
        /// position with the plain special images.
        /// </summary>
        public void InitializeRetrigImages(params Bitmap[] imagesList)
        {
            _imagesRetrigList = new List<Bitmap>();

            foreach (Bitmap _bitmap in imagesList)
            {
                _imagesRetrigList.Add(_bitmap);
            }
        }

        /// <summary>
        /// Used by Paint for special columns whose natural-retrig flag is set and whose retrig flag
        /// is not.
        /// </summary>
        public void InitializeNaturalRetrigImages(params Bitmap[] imagesList)
        {
            _imagesNaturalRetrigList = new List<Bitmap>();

            foreach (Bitmap _bitmap in imagesList)
            {
                _imagesNaturalRetrigList.Add(_bitmap);
            }
        }


        /// <summary>
        /// Adds a menu item with its value and keeps copies of its text and image. In
        /// clickContextMenu a value above 0 writes that special value, and a value of 0 sets the
        /// bar from the click height.
        /// </summary>
        public void AddContextMenuItem(string itemText, Bitmap image, int itemValue)
        {
            myContextMenuStrip.Items.Add(itemText, image, new EventHandler(clickContextMenu));
            _contextMenuValuesList.Add(itemValue);
            _contextMenuBitmapsList.Add(image);
            _contextMenuTextsList.Add(itemText);
        }

        #endregion

        #region context menu opening

        /// <summary>
        /// Scans the items for the one whose Pressed flag is set and takes that item's value. For
        /// example, a value of 16 selects the special style and writes 16 at the cursor, with
        /// retrig true only if the item text is the retrig label. A value of 0 writes the value
        /// read from the MouseDown Y. If no item is pressed, the style resets to values and nothing
        /// is written.
        /// </summary>
        void clickContextMenu(Object sender, EventArgs e)
        {
            int newSpecialValue = -1;
            string itemText = "";

            int j = 0;
            while ((newSpecialValue < 0) && (j < myContextMenuStrip.Items.Count))
            {
                if (myContextMenuStrip.Items[j].Pressed)
                {
                    newSpecialValue = _contextMenuValuesList[j];
                    itemText = myContextMenuStrip.Items[j].Text;
                }
                else
                {
                    j++;
                }
            }

            // Only positive values count as special; 0 falls through to the values style.
            if (newSpecialValue > 0)
            {
                this.editStyle = EditStyleEnum.special;
                _currentSpecialValue = newSpecialValue;
            }
            else
            {
                this.editStyle = EditStyleEnum.values;
            }

            if (newSpecialValue >= 0)
            {
                if (this.editStyle == EditStyleEnum.values)
                {
                    // Uses the stored MouseDown arguments, because the click on the menu item
                    // carries no diagram position.
                    SetIndexValue(_cursorIndex, GetValueFromMouseY(clickPositionMouseEventArgs));
                }
                else
                {
                    SetIndexValue(_cursorIndex, _currentSpecialValue);

                    // The item text may be the retrig label that the Opening handler put there, so
                    // choosing that item sets the flag.
                    if (itemText == contextMenuRetrigText)
                    {
                        SetRetrigValue(_cursorIndex, true);
                    }
                    else
                    {
                        SetRetrigValue(_cursorIndex, false);
                    }
                }
                RefreshIndexColumn(_cursorIndex);
            }
        }

        #endregion

        #region events Load and Paint

        /// <summary>
        /// Computes the geometry and the brushes from the current property values and image count,
        /// so properties changed later do not affect them. It hides the cursor until focus arrives
        /// and attaches the wheel handler.
        /// </summary>
        private void DiagramComponent_Load(object sender, EventArgs e)
        {
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);

            // For example, with range 0..15 and height 100 there are 16 steps of 100 / 16 = 6
            // pixels each.
            _nbVerticalSteps = _maximumValue - _minimumValue + 1;
            _stepHeight = _columnHeight / _nbVerticalSteps;

            // Special values start just above MaximumValue. The drag value defaults to the first
            // one.
            _firstSpecialValue = _maximumValue + 1;
            _lastSpecialValue = _firstSpecialValue + nbSpecialValue - 1;
            _currentSpecialValue = _firstSpecialValue;

            // The 90-degree angle runs the gradient vertically, from the top colour to the bottom
            // colour, over the column height plus the top offset.
            columnBrush = new System.Drawing.Drawing2D.LinearGradientBrush(new Rectangle(0, 0, _columnWidth, _columnHeight + _offsetColumnsY), _columnTopColor, _columnBottomColor, 90f);
            columnTextColor = System.Drawing.Color.White;
            columnTextBrush = new SolidBrush(columnTextColor);
            cursorBrush = new SolidBrush(_cursorColor);
            cursorTextBrush = new SolidBrush(_cursorTextColor);
            cursorSpecialBrush = new SolidBrush(_cursorColor);

            backBrush = new SolidBrush(this.BackColor);
            borderBrush = new SolidBrush(this.BorderColor);

            _canShowCursor = false;

            MouseWheel += new MouseEventHandler(ManageMouseWheel);
        }

        /// <summary>
        /// Maps a visible column to its rectangle. For example, with the defaults, column 2 sits at
        /// x = 5 + 2 * 30 = 65, y = 5, size 30 x 100.
        /// </summary>
        Rectangle GetColumnRectangle(int noColumn)
        {
            return new Rectangle(_offsetColumnsX + noColumn * _columnWidth, _offsetColumnsY, _columnWidth, _columnHeight);
        }

        /// <summary>
        /// Trims entries from the end or appends zero values and false flags so that all three
        /// lists match the new count, then resizes the control. For example, 12 to 10 removes the
        /// last 2 entries of each list.
        /// </summary>
        public void Resize_Component(int nbColumns)
        {
            if (_nbColumns != nbColumns)
            {
                if (_nbColumns > nbColumns)
                {
                    _valuesList.RemoveRange(_valuesList.Count - (_nbColumns - nbColumns), (_nbColumns - nbColumns));
                    _isRetrigList.RemoveRange(_isRetrigList.Count - (_nbColumns - nbColumns), (_nbColumns - nbColumns));
                    _isNaturalRetrigList.RemoveRange(_isNaturalRetrigList.Count - (_nbColumns - nbColumns), (_nbColumns - nbColumns));
                }
                else if (_nbColumns < nbColumns)
                {
                    for (int i = 0; i < nbColumns - _nbColumns; i++)
                    {
                        _valuesList.Add(0);
                        _isRetrigList.Add(false);
                        _isNaturalRetrigList.Add(false);
                    }
                }

                _nbColumns = nbColumns;
                SetWidth();
            }
        }

        /// <summary>
        /// For example, 12 columns of 30 with an offset of 5 and a border of 1 give 360 + 10 + 1 =
        /// 371 pixels.
        /// </summary>
        void SetWidth()
        {
            Width = _nbColumns * _columnWidth + (2 * _offsetColumnsX) + _borderColumns;
        }

        /// <summary>
        /// Restores every item's text and image, since an earlier opening may have relabelled one.
        /// If the cursor column is not retrig and holds a special value matching an item's value,
        /// that item gets the retrig label, so picking it forces retrig.
        /// </summary>
        void myContextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {

            for (int i = 0; i < _contextMenuTextsList.Count; i++)
            {
                myContextMenuStrip.Items[i].Text = _contextMenuTextsList[i];
                myContextMenuStrip.Items[i].Image = _contextMenuBitmapsList[i];
            }

            if (!_isRetrigList[_cursorIndex - FirstIndexDisplayed])
            {
                if (_valuesList[_cursorIndex - FirstIndexDisplayed] >= _firstSpecialValue)
                {
                    int indexRetrigOn = _contextMenuValuesList.IndexOf(_valuesList[_cursorIndex - FirstIndexDisplayed]);
                    if (indexRetrigOn >= 0)
                    {
                        myContextMenuStrip.Items[indexRetrigOn].Text = contextMenuRetrigText;
                    }
                }
            }

            myContextMenuStrip.Width = mouseWheelDelta;


            // Height allows each item the font height plus 7 pixels.
            myContextMenuStrip.Height = myContextMenuStrip.Items.Count * (myContextMenuStrip.Font.Height + 7);
        }

        /// <summary>
        /// Draws into a buffer allocated on a fresh window Graphics covering the whole client area.
        /// Every column is redrawn, not only the invalidated one, and then the buffer is rendered
        /// and released.
        /// </summary>
        private void DiagramComponent_Paint(object sender, PaintEventArgs e)
        {
            // The window's graphics is released with the buffer drawn to it.
            Graphics windowGraphics = CreateGraphics();
            bg = BufferedGraphicsManager.Current.Allocate(windowGraphics, ClientRectangle);
            g = bg.Graphics;

            // Clears the left margin strip; each column clears its own area.
            g.FillRectangle(backBrush, 0, 0, OffsetColumnsX + _borderColumns, ClientRectangle.Height);

            int no_column = 0;

            while (no_column < NbColumns)
            {
                Rectangle columnRectangle = GetColumnRectangle(no_column);
                int value = _valuesList[no_column];

                // A special value is drawn only when retrig images have been set; otherwise
                // nothing is painted for that column.
                if (value > _maximumValue)
                {
                    // For example, value 17 with a maximum of 15 selects image 1.
                    int no_image = value - _maximumValue - 1;

                    Bitmap bitmap;
                    if (_imagesRetrigList != null)
                    {
                        if (_isRetrigList[no_column])
                        {
                            bitmap = _imagesRetrigList[no_image];
                        }
                        else
                        {
                            bitmap = _isNaturalRetrigList[no_column] ? _imagesNaturalRetrigList[no_image] : _imagesList[no_image];
                        }

                        int heightBitmap = bitmap.Height;

                        int top;
                        if (heightBitmap < columnRectangle.Height)
                        {
                            // Centres a shorter bitmap. For example, a 100-pixel column, a
                            // 40-pixel bitmap and top 5 give 30 + 5 = 35.
                            top = (columnRectangle.Height - heightBitmap) / 2 + columnRectangle.Top;
                        }
                        else
                        {
                            top = columnRectangle.Top;
                        }

                        Brush brush;
                        if ((_useCursor) && (no_column == _cursorIndex - FirstIndexDisplayed) && (_canShowCursor))
                        {
                            brush = cursorSpecialBrush;
                        }
                        else
                        {
                            brush = backBrush;
                        }
                        // Fills a full-height stripe behind the bitmap so that a previously drawn
                        // bar or highlight is erased.
                        g.FillRectangle(brush, columnRectangle.X + _borderColumns, 0, columnRectangle.Width, ClientRectangle.Height);

                        g.DrawImage(bitmap, columnRectangle.X, top + OffsetSpecialColumnsY, columnRectangle.Width, heightBitmap);
                    }
                }

                else
                {
                    // Even the value 0 gets one step. For example, value 7 with a 6-pixel step
                    // gives a height of 48 and a top of 105 - 48 = 57.
                    int height = (_valuesList[no_column] + 1) * _stepHeight;
                    int top = columnRectangle.Bottom - height;

                    Brush brush;
                    Brush textBrush;
                    if ((_useCursor) && (no_column == _cursorIndex - FirstIndexDisplayed) && (_canShowCursor))
                    {
                        brush = cursorBrush;
                        textBrush = cursorTextBrush;
                    }
                    else
                    {
                        brush = columnBrush;
                        textBrush = columnTextBrush;
                    }

                    // Erases the area above the bar so that a formerly taller bar does not remain.
                    g.FillRectangle(backBrush, columnRectangle.X + _borderColumns, 0, _columnWidth, top - _borderColumns);

                    if (BackgroundImage == null)
                    {
                        g.FillRectangle(brush, columnRectangle.X + _borderColumns, top, columnRectangle.Width - _borderColumns, height);
                    }
                    else
                    {
                        // Chooses the source row where the image slice starts, using integer
                        // division of the image height. For example, with range 0..15 and a
                        // 150-pixel image, value 7 starts at row (15 - 7) * 10 = 80.
                        int yBitmap = (_maximumValue - value) * (BackgroundImage.Height / (_maximumValue - _minimumValue));
                        g.DrawImage(BackgroundImage, new Rectangle(columnRectangle.X + _borderColumns, top, columnRectangle.Width - _borderColumns, height), 0, yBitmap, BackgroundImage.Width, BackgroundImage.Height - yBitmap, GraphicsUnit.Pixel);
                    }

                    // These four strips are the left, right, top and bottom borders, each
                    // BorderColumns thick.
                    g.FillRectangle(borderBrush, columnRectangle.X, top, _borderColumns, height);
                    g.FillRectangle(borderBrush, columnRectangle.X + _columnWidth, top, _borderColumns, height);
                    g.FillRectangle(borderBrush, columnRectangle.X, top - _borderColumns, _columnWidth + _borderColumns, _borderColumns);
                    g.FillRectangle(borderBrush, columnRectangle.X, top + height, _columnWidth + _borderColumns, _borderColumns);

                    var text = _valuesList[no_column].ToString("X" + _numberLength.ToString());

                    var textWidth = System.Windows.Forms.TextRenderer.MeasureText(text, Font).Width;
                    // Centres the label vertically within the column rectangle, whatever the bar
                    // height.
                    int textHeight = (columnRectangle.Height - Font.Height) / 2 + columnRectangle.Y;

                    g.DrawString(text, Font, textBrush, columnRectangle.X + (columnRectangle.Width - textWidth) / 2, textHeight);
                }
                no_column++;
            }

            // Copies the buffer to the screen, after which all three graphics objects are
            // released.
            bg.Render();
            g.Dispose();
            bg.Dispose();
            windowGraphics.Dispose();
        }

        #endregion  

        #region events mouse and keyboard

        /// <summary>
        /// Stores the click for later menu use and turns the pointer column into an absolute index.
        /// A left click chooses the edit style from the value under the pointer, applies the click,
        /// and moves the cursor. A right click moves the cursor and opens the menu.
        /// </summary>
        private void DiagramComponent_MouseDown(object sender, MouseEventArgs e)
        {

            clickPositionMouseEventArgs = e;

            int no_columnUnderMouse = GetColumnNumberUnderMouse(e);
            int no_indexUnderMouse = no_columnUnderMouse + FirstIndexDisplayed;

            switch (e.Button)
            {
                case MouseButtons.Left:
                    {
                        _isDiagramLeftClicked = true;

                        _hasMouseMoved = false;

                        int index_columnValue = GetIndexValue(no_indexUnderMouse);

                        // Clicking a special column makes the following drag copy that same
                        // special value into the other columns.
                        if (index_columnValue < _firstSpecialValue)
                            editStyle = EditStyleEnum.values;
                        else
                        {
                            editStyle = EditStyleEnum.special;
                            _currentSpecialValue = index_columnValue;
                        }

                        // The result records whether the click changed a value, which stops
                        // MouseUp from opening the menu.
                        _hasMouseMoved = DiagramClicked(e);
                        RefreshIndexColumn(no_indexUnderMouse);

                        if (_useCursor)
                        {
                            if (no_indexUnderMouse != _cursorIndex)
                            {
                                // Invalidates the old cursor column before the move so that its
                                // highlight is redrawn away.
                                RefreshIndexColumn(_cursorIndex);
                                _cursorIndex = no_indexUnderMouse;
                                NotifyCursorIndexChange(_cursorIndex);
                            }
                        }

                        break;
                    }

                case MouseButtons.Right:
                    {
                        _cursorIndex = no_indexUnderMouse;
                        NotifyCursorIndexChange(_cursorIndex);

                        ShowContextMenu(e); ;
                        break;
                    }

            }
        }

        /// <summary>
        /// Acts only during a left drag that started on this control and only while the index under
        /// the pointer is within the cursor bounds. Beyond the right edge or left of x 0 the cursor
        /// moves one step on every fourth event; otherwise it follows the pointer column.
        /// DiagramClicked then writes at the pointer column, clamped to the first or last column.
        /// </summary>
        private void DiagramComponent_MouseMove(object sender, MouseEventArgs e)
        {
            if ((_isDiagramLeftClicked) && (e.Button == MouseButtons.Left))
            {
                int n_columnUnderMouse = GetColumnNumberUnderMouse(e);

                int n_indexUnderMouse = n_columnUnderMouse + FirstIndexDisplayed;

                bool changedColumn = false;

                if ((n_indexUnderMouse >= _minimumCursorIndex) && (n_indexUnderMouse <= _maximumCursorIndex))
                {
                    // This is the right edge of the last column. With the defaults it is 5 + 12 *
                    // 30 = 365.
                    if (e.X > OffsetColumnsX + NbColumns * ColumnWidth)
                    {
                        if (IsMouseBrakeOff())
                        {
                            changedColumn = true;
                            NotifyCursorIndexChange(++_cursorIndex);
                        }
                    }

                    else if (e.X < 0)
                    {
                        if (IsMouseBrakeOff())
                        {
                            changedColumn = true;
                            NotifyCursorIndexChange(--_cursorIndex);
                        }
                    }
                    else
                    {
                        changedColumn = true;
                        _cursorIndex = n_indexUnderMouse;
                    }

                    if (changedColumn == true)
                    {
                        DiagramClicked(e);
                        RefreshIndexColumn(_cursorIndex);
                        _hasMouseMoved = true;
                    }
                }
            }
        }

        /// <summary>
        /// Ends the drag and notifies the final cursor index. A left click that changed nothing
        /// opens the context menu.
        /// </summary>
        private void DiagramComponent_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                _isDiagramLeftClicked = false;

                NotifyCursorIndexChange(_cursorIndex);

                if (!_hasMouseMoved)
                    ShowContextMenu(e);
            }
        }



        /// <summary>
        /// For the right button it notifies and refreshes the column under the pointer. For the
        /// left button it only shows the menu at the pointer.
        /// </summary>
        private void ShowContextMenu(MouseEventArgs e)
        {

            if (e.Button == MouseButtons.Right)
            {
                int no_columnUnderMouse = GetColumnNumberUnderMouse(e);
                int no_indexUnderMouse = no_columnUnderMouse + FirstIndexDisplayed;

                NotifyCursorIndexChange(no_indexUnderMouse);
                RefreshIndexColumn(no_indexUnderMouse);
            }

            myContextMenuStrip.Show(this, e.X, e.Y);

        }

        /// <summary>
        /// The counter is kept across calls and drags; it is not reset by MouseDown.
        /// </summary>
        bool IsMouseBrakeOff()
        {
            bool answer = false;
            mouseBrakeCounter++;
            if (mouseBrakeCounter > mouseBrake)
            {
                mouseBrakeCounter = 0;
                answer = true;
            }

            return answer;
        }

        /// <summary>
        /// In the special style it writes _currentSpecialValue; otherwise it writes the value read
        /// from the mouse height. It writes only when the value differs and the index is within the
        /// cursor bounds, and it returns true only when it wrote.
        /// </summary>
        bool DiagramClicked(MouseEventArgs e)
        {
            int no_columnUnderMouse = GetColumnNumberUnderMouse(e);

            int no_indexUnderMouse = no_columnUnderMouse + FirstIndexDisplayed;

            bool answer = false;

            if ((no_indexUnderMouse >= MinimumCursorIndex) && (no_indexUnderMouse <= MaximumCursorIndex))
            {
                int index_columnValue = GetIndexValue(no_indexUnderMouse);

                if (editStyle == EditStyleEnum.special)
                {
                    if (index_columnValue != _currentSpecialValue)
                    {
                        SetIndexValue(no_indexUnderMouse, _currentSpecialValue);

                        answer = true;
                    }
                }
                else
                {
                    int newValue = GetValueFromMouseY(e);

                    if (index_columnValue != newValue)
                    {
                        SetIndexValue(no_indexUnderMouse, newValue);

                        answer = true;
                    }
                }
            }

            return answer;
        }

        /// <summary>
        /// For example, x = 100 with an offset of 5 and a width of 30 gives 95 / 30 = 3. A negative
        /// x gives 0, and anything past the end gives the last column.
        /// </summary>
        int GetColumnNumberUnderMouse(MouseEventArgs e)
        {
            int no_columnUnderMouse;
            if (e.X < 0)
                no_columnUnderMouse = 0;
            else
            {
                no_columnUnderMouse = (e.X - OffsetColumnsX) / _columnWidth;
                if (no_columnUnderMouse >= _nbColumns)
                    no_columnUnderMouse = _nbColumns - 1;
            }

            return no_columnUnderMouse;
        }



        /// <summary>
        /// Counts whole steps up from the column bottom, then clamps the result to the value range.
        /// For example, bottom 105, step 6 and y = 60 give 45 / 6 = 7.
        /// </summary>
        int GetValueFromMouseY(MouseEventArgs e)
        {
            int columnValue = (GetColumnRectangle(0).Bottom - e.Y) / _stepHeight;

            if (columnValue > _maximumValue)
                columnValue = _maximumValue;
            else if (columnValue < _minimumValue)
                columnValue = _minimumValue;

            return columnValue;
        }

        /// <summary>
        /// The out-of-window notification runs before the list index is computed, so the column
        /// uses FirstIndexDisplayed as it stands after any handler runs.
        /// </summary>
        void SetIndexValue(int index, int columnValue)
        {
            if (index < FirstIndexDisplayed || index >= FirstIndexDisplayed + _nbColumns)
            {
                // if the index is out of the diagram, changed the geometry
                if (EventCursorIndexChange != null)
                {
                    EventCursorIndexChange(index);
                }
            }

            _valuesList[index - FirstIndexDisplayed] = columnValue;

            if (EventValueChange != null)
            {
                EventValueChange(index, columnValue);
            }
        }

        /// <summary>
        /// Follows the same order as SetIndexValue: notify when outside the window, write the
        /// visible column, then raise EventRetrigChange.
        /// </summary>
        void SetRetrigValue(int index, bool retrigValue)
        {
            if (index < FirstIndexDisplayed || index >= FirstIndexDisplayed + _nbColumns)
            {
                // if the index is out of the diagram, changed the geometry
                if (EventCursorIndexChange != null)
                {
                    EventCursorIndexChange(index);
                }
            }

            _isRetrigList[index - FirstIndexDisplayed] = retrigValue;

            if (EventRetrigChange != null)
            {
                EventRetrigChange(index, retrigValue);
            }
        }

        /// <summary>
        /// May raise EventCursorIndexChange before reading, like the setters do.
        /// </summary>
        int GetIndexValue(int index)
        {
            if (index < FirstIndexDisplayed || index >= FirstIndexDisplayed + _nbColumns)
            {
                // if the index is out of the diagram, changed the geometry
                if (EventCursorIndexChange != null)
                {
                    EventCursorIndexChange(index);
                }
            }

            return _valuesList[index - FirstIndexDisplayed];
        }

        /// <summary>
        /// AddValue clamps the sum within the value's own range before it is written.
        /// </summary>
        void AddColumnIndexValue(int index, int valueToAdd)
        {
            int oldValue = GetIndexValue(index);
            SetIndexValue(index, AddValue(oldValue, valueToAdd));
        }

        void AddColumnIndexValueAndRefresh(int index, int valueToAdd)
        {
            AddColumnIndexValue(index, valueToAdd);
            RefreshIndexColumn(index);
        }


        /// <summary>
        /// Copies the value at the given index into the next column and moves the cursor there. It
        /// does nothing once the cursor is at MaximumCursorIndex.
        /// </summary>
        void DuplicateColumnIndex(int index)
        {
            if (_cursorIndex < _maximumCursorIndex)
            {
                int oldValue = GetIndexValue(index);
                AddCursorIndex(1);
                SetIndexValue(_cursorIndex, oldValue);
            }
        }

        /// <summary>
        /// Clamps the target to the cursor bounds. When it changes, both the old and new columns
        /// are repainted and the new index is notified; at a bound nothing happens.
        /// </summary>
        void AddCursorIndex(int valueToAdd)
        {
            int newIndex = _cursorIndex + valueToAdd;

            if (newIndex < _minimumCursorIndex)
                newIndex = _minimumCursorIndex;
            else if (newIndex > _maximumCursorIndex)
                newIndex = _maximumCursorIndex;

            if (newIndex != _cursorIndex)
            {
                RefreshIndexColumn(_cursorIndex);
                RefreshIndexColumn(newIndex);
                _cursorIndex = newIndex;
                NotifyCursorIndexChange(_cursorIndex);
            }
        }

        /// <summary>
        /// Converts a visible column to an absolute index without clamping it to the cursor bounds.
        /// </summary>
        void SetCursorColumn(int noColumn)
        {
            int newIndex = FirstIndexDisplayed + noColumn;

            if (newIndex != _cursorIndex)
            {
                RefreshIndexColumn(_cursorIndex);
                RefreshIndexColumn(newIndex);
                _cursorIndex = newIndex;
                NotifyCursorIndexChange(_cursorIndex);
            }
        }

        /// <summary>
        /// Unlike AddCursorIndex, it neither clamps nor repaints.
        /// </summary>
        void SetCursorIndex(int index)
        {
            _cursorIndex = index;
            NotifyCursorIndexChange(_cursorIndex);
        }

        /// <summary>
        /// Keeps ordinary values within MinimumValue..MaximumValue and special values within their
        /// own range. For example, with a maximum of 15 and 3 specials, 14 + 5 gives 15, 17 + 5
        /// gives 18, and 16 - 5 gives 16.
        /// </summary>
        int AddValue(int value, int addValue)
        {
            int min, max;

            if (value < _firstSpecialValue)
            {
                min = _minimumValue;
                max = _maximumValue;
            }
            else
            {
                min = _firstSpecialValue;
                max = _lastSpecialValue;
            }

            value += addValue;

            if (value < min)
                value = min;
            else if (value > max)
                value = max;

            return value;

        }

        /// <summary>
        /// Invalidation triggers Paint, which redraws all columns into its buffer.
        /// </summary>
        void RefreshColumn(int column)
        {
            this.Invalidate(GetColumnRectangle(column));
        }

        /// <summary>
        /// Indices outside the displayed window are ignored.
        /// </summary>
        void RefreshIndexColumn(int index)
        {
            int noColumn = index - FirstIndexDisplayed;

            if ((noColumn >= 0) && (noColumn < _nbColumns))
                RefreshColumn(noColumn);
        }

        /// <summary>
        /// Stores a value by absolute index without raising events or repainting, so the caller
        /// must refresh the control.
        /// </summary>
        public void Populate(int index, int value)
        {
            _valuesList[index - _firstIndexDisplayed] = value;
        }

        /// <summary>
        /// Sets both retrig flags and then the value, again without events or repaint.
        /// </summary>
        public void Populate(int index, int value, bool isRetrig, bool isNaturalRetrig)
        {
            _isRetrigList[index - _firstIndexDisplayed] = isRetrig;
            _isNaturalRetrigList[index - _firstIndexDisplayed] = isNaturalRetrig;
            Populate(index, value);
        }

        /// <summary>
        /// Shows the cursor highlight only while focused, repainting the whole control.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            if (_useCursor)
            {
                _canShowCursor = true;
                this.Invalidate();
            }
            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            if (_useCursor)
            {
                _canShowCursor = false;
                this.Invalidate();
            }
            base.OnLostFocus(e);
        }

        /// <summary>
        /// Makes Tab, Shift+Tab and the arrows reach OnKeyDown instead of moving focus. Up, Down
        /// and Tab are not handled there and go to EventUnhandledKey.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData)
            {
                case (Keys.Tab):
                case (Keys.Left):
                case (Keys.Up):
                case (Keys.Right):
                case (Keys.Down):
                case (Keys.Shift | Keys.Tab):
                    return true;
                default:
                    return base.IsInputKey(keyData);
            }
        }

        /// <summary>
        /// Unmodified keys edit the cursor column or move the cursor, and Shift+PageUp/PageDown use
        /// the large step. Any key left unhandled is offered to EventUnhandledKey.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Modifiers == Keys.None)
            {

                switch (e.KeyCode)
                {
                    case Keys.Add:
                        AddColumnIndexValueAndRefresh(_cursorIndex, _addValue);
                        e.Handled = true;
                        break;

                    case Keys.Subtract:
                        AddColumnIndexValueAndRefresh(_cursorIndex, -_addValue);
                        e.Handled = true;
                        break;

                    case (Keys.PageUp):
                        AddColumnIndexValueAndRefresh(_cursorIndex, _addValue);
                        e.Handled = true;
                        break;

                    case Keys.PageDown:
                        AddColumnIndexValueAndRefresh(_cursorIndex, -_addValue);
                        e.Handled = true;
                        break;

                    case (Keys.Space):
                        DuplicateColumnIndex(_cursorIndex);
                        e.Handled = true;
                        break;

                    case (Keys.Right):
                        AddCursorIndex(1);
                        e.Handled = true;
                        break;

                    case (Keys.Left):
                        AddCursorIndex(-1);
                        e.Handled = true;
                        break;

                    case (Keys.Decimal):
                        // Toggles the cursor column between the ordinary and special ranges.
                        SwitchVolumeAndHardwareEnvelope();
                        e.Handled = true;
                        break;

                    case (Keys.Back):
                        // Clears the column to 0 and then advances the cursor.
                        SetIndexValue(_cursorIndex, 0);
                        AddCursorIndex(1);
                        e.Handled = true;
                        break;

                    default:
                        // A result of 0 or more is treated as a typed digit; other keys fall
                        // through to the unhandled-key event.
                        int digit = WellaFen.Song.KeyToDigit(e.KeyCode);
                        if (digit >= 0)
                        {
                            EnterValue(digit);
                            e.Handled = true;
                        }
                        break;
                }
            }
            else if (e.Modifiers == Keys.Shift)
            {
                switch (e.KeyCode)
                {

                    case (Keys.PageUp):
                        AddColumnIndexValueAndRefresh(_cursorIndex, _largeAddValue);
                        e.Handled = true;
                        break;

                    case Keys.PageDown:
                        AddColumnIndexValueAndRefresh(_cursorIndex, -_largeAddValue);
                        e.Handled = true;
                        break;
                }
            }

            if (!e.Handled)
            {
                if (EventUnhandledKey != null)
                {
                    if (EventUnhandledKey(e))
                        e.Handled = true;
                }
            }
        }

        void NotifyCursorIndexChange(int index)
        {
            if (EventCursorIndexChange != null)
            {
                EventCursorIndexChange(index);
            }
        }

        /// <summary>
        /// Only a delta of at least one notch counts. For example, 240 sends +1 once, and 60 sends
        /// nothing.
        /// </summary>
        void ManageMouseWheel(object sender, MouseEventArgs e)
        {
            int upOrDown = 0;

            if (e.Delta >= mouseWheelDelta)
                upOrDown = 1;
            else if (e.Delta <= -mouseWheelDelta)
                upOrDown = -1;

            if (upOrDown != 0)
            {
                if (EventMouseWheel != null)
                {
                    EventMouseWheel(upOrDown);
                }
            }
        }

        /// <summary>
        /// Merges the typed digit into the current value through
        /// WellaFen.Song.InsertOneHexaDigitTrimmed. A result above MaximumValue keeps only its low
        /// four bits; for example, 26 becomes 26 &amp; 15 = 10.
        /// </summary>
        void EnterValue(int value)
        {
            int oldValue = GetIndexValue(_cursorIndex);

            value = WellaFen.Song.InsertOneHexaDigitTrimmed(oldValue, value);

            if (value > _maximumValue)
                value = value & 0x0f;

            SetIndexValue(_cursorIndex, value);
            RefreshIndexColumn(_cursorIndex);
        }

        /// <summary>
        /// Works only when special images exist. An ordinary value becomes the first special value,
        /// and a special value becomes MaximumValue.
        /// </summary>
        void SwitchVolumeAndHardwareEnvelope()
        {
            if (nbSpecialValue > 0)
            {
                int noColumn = _cursorIndex - _firstIndexDisplayed;

                if (_valuesList[noColumn] < _firstSpecialValue)
                    SetIndexValue(_cursorIndex, _firstSpecialValue);
                else
                    SetIndexValue(_cursorIndex, _maximumValue);
            }
        }

        #endregion


    }
}
