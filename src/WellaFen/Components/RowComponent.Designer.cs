using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WellaFen.Components
{
    public class RowComponent : UserControl
    {
        #region Public Event Delegate Declarations
        public delegate void DelegateValueChange(int index, int value);
        public delegate void DelegateCursorIndexChange(int index);
        public delegate bool DelegateUnhandledKey(KeyEventArgs e);
        public delegate void DelegateMouseWheel(int direction);
        public delegate void DelegateGetFocus();
        #endregion

        #region Public Events
        /// <summary>
        /// Event triggered when the value changed.
        /// </summary>
        public event DelegateValueChange EventValueChange;
        /// <summary>
        /// Event triggered when the index of the cursor is currently setting or changing.
        /// </summary>
        public event DelegateCursorIndexChange EventCursorIndexChange;
        /// <summary>
        /// Event triggered when an unhandled key attribute is received.
        /// </summary>
        public event DelegateUnhandledKey EventUnhandledKey;
        /// <summary>
        /// Event triggered when a mouse wheel action is received.
        /// </summary>
        public event DelegateMouseWheel EventMouseWheel;
        /// <summary>
        /// Event triggered when the RowComponent control receives a get focus message.
        /// </summary>
        public event DelegateGetFocus EventGetFocus;
        #endregion

        #region Public properties
        /// <summary>
        /// The number of columns for display.
        /// </summary>
        public int NbColumns
        {
            get { return _nbColumns; }
            set { _nbColumns = value; }
        }
        /// <summary>
        /// Width dimension of the box containing a value.
        /// </summary>
        public int ColumnWidth
        {
            get { return _columnWidth; }
            set { _columnWidth = value; }
        }
        /// <summary>
        /// Height dimension of the box containing a value.
        /// </summary>
        public int ColumnHeight
        {
            get { return _columnHeight; }
            set { _columnHeight = value; }
        }

        /// <summary>
        /// Horizontal margin of the rectangle inside the column.
        /// </summary>
        [Description("Horizontal margin of the rectangle inside the column.")]
        public int MarginX
        {
            get { return _marginX; }
            set { _marginX = value; }
        }

        /// <summary>
        /// Set an offset for the middle height position of the text in a box.
        /// </summary>
        public int OffsetTextY
        {
            get { return _offsetTextY; }
            set { _offsetTextY = value; }
        }

        /// <summary>
        /// Set the color of the box border drawing.
        /// </summary>
        public Color GridColor
        {
            get { return _gridColor; }
            set { _gridColor = value; }
        }

        /// <summary>
        /// Set the color of the box cursor drawing.
        /// </summary>
        public Color CursorColor
        {
            get { return _cursorColor; }
            set { _cursorColor = value; }
        }

        /// <summary>
        /// Set the color of the text inside a disable item.
        /// </summary>
        public Color TextDisabledColor
        {
            get { return _textDisabledColor; }
            set { _textDisabledColor = value; }
        }
        /// <summary>
        /// Color of the outside of the rectangle when margins are set.
        /// </summary>
        [Description("Color of the outside of the rectangle when margins are set.")]
        public Color BackOutsideColor
        {
            get { return _backOutsideColor; }
            set { _backOutsideColor = value; }
        }

        /// <summary>
        /// Set the color to set disabled items with.
        /// </summary>
        public Color BackDisabledColor
        {
            get { return _backDisabledColor; }
            set { _backDisabledColor = value; }
        }
        #endregion

        #region Public properties
        /// <summary>
        /// The index of the cursor.
        /// </summary>
        [Browsable(false)]
        public static int CursorIndex
        {
            get { return _cursorIndex; }
            set { _cursorIndex = value; }
        }

        /// <summary>
        /// The maximum length of edited text.
        /// </summary>
        public int EditBoxMaxLength
        {
            get { return _editBoxMaxLength; }
            set { _editBoxMaxLength = value; }
        }

        /// <summary>
        /// The maximum value to set.
        /// </summary>
        public int MaximumValue
        {
            get { return _maximumValue; }
            set { _maximumValue = value; }
        }

        /// <summary>
        /// The minimum value to set.
        /// </summary>
        public int MinimumValue
        {
            get { return _minimumValue; }
            set { _minimumValue = value; }
        }

        /// <summary>
        /// The minimum number of digits to display of hexadecimal display.
        /// </summary>
        public int MinimumNumberDigitsToDisplay
        {
            get { return _minimumNumberDigitsToDisplay; }
            set { _minimumNumberDigitsToDisplay = value; }
        }

        /// <summary>
        /// The index of the value that is displayed first on the left.
        /// </summary>
        [Browsable(false)]
        public static int FirstIndexDisplayed
        {
            get { return _firstIndexDisplayed; }
            set { _firstIndexDisplayed = value; }
        }

        /// <summary>
        /// When this is false, the cursor doesn't draw.
        /// </summary>
        [Browsable(false)]
        public bool CanShowCursor
        {
            get { return _canShowCursor; }
            set { _canShowCursor = value; }
        }
        /// <summary>
        /// At false, 0 will appear as 00. At true, 0 will appear as Auto.
        /// </summary>
        public bool ZeroToAuto
        {
            get { return _zeroToAuto; }
            set { _zeroToAuto = value; }
        }

        /// <summary>
        /// Large add value that can be used. Not shift.
        /// </summary>
        public int LargeAddValue
        {
            get { return _largeAddValue; }
            set { _largeAddValue = value; }
        }

        /// <summary>
        /// Small add value that can be used. Not shift not control.
        /// </summary>
        public int SmallAddValue
        {
            get { return _addValue; }
            set { _addValue = value; }
        }
        #endregion

        #region Private properties
        int _nbColumns = 12;
        int _columnWidth = 40;
        int _columnHeight = 20;
        int _marginX = 0;
        int _offsetTextY = 3;
        Color _gridColor = Color.Red;
        Color _cursorColor = Color.LightBlue;
        Color _backDisabledColor = Color.Beige;
        Color _textDisabledColor = Color.Red;
        Color _backOutsideColor = Color.Gray;
        int _minimumValue = -127;
        int _maximumValue = 127;
        int _minimumNumberDigitsToDisplay = 2;
        int _addValue = 1;
        int _largeAddValue = 16;
        bool _zeroToAuto = false;
        int _editBoxMaxLength = 4;
        int mouseBrakeCounter = 0;

        bool _canShowCursor = true;
        bool _isDragNDropAuthorized;
        bool _isIncreaseableByMouseAuthorized;
        bool _choiceOfBehaviourDragMade;
        bool _isTextBoxVisible = false;
        int _MouseYUpperIncreaseLimit;
        int _MouseYLowerIncreaseLimit;
        int _valueClickedIndex = 0;

        int _minimumCursorIndex = 0;
        int _maximumCursorIndex = 255;

        //Hack : pseudo static fields.
        static int _cursorIndex = 0;
        static int _firstIndexDisplayed = 0;

        System.Collections.Generic.List<int> _valuesList;
        System.Collections.Generic.List<bool> _enabledList;

        CustomTextBox myTextBox;

        Graphics g;
        BufferedGraphics bg;
        Pen gridPen;
        Brush textBrush;
        Font textFont;
        Brush textDisabledBrush;
        Brush textUsedBrush;
        Brush backgroundBrush;
        Brush cursorBrush;
        Brush backgroundUsedBrush;
        Brush backgroundDisabledBrush;
        Brush backgroundOutsideBrush;

        //key to digit
        int[] keyToHexaDigitTable = new int[] { 
                (int)Keys.Subtract, (int)'-', 
                (int)Keys.A, (int)'a', 
                (int)Keys.B, (int)'b', 
                (int)Keys.C, (int)'c', 
                (int)Keys.D, (int)'d', 
                (int)Keys.E, (int)'e', 
                (int)Keys.F, (int)'f', 
                (int)Keys.D0, (int)'0', 
                (int)Keys.D1, (int)'1', 
                (int)Keys.D2, (int)'2', 
                (int)Keys.D3, (int)'3', 
                (int)Keys.D4, (int)'4', 
                (int)Keys.D5, (int)'5', 
                (int)Keys.D6, (int)'6', 
                (int)Keys.D7, (int)'7', 
                (int)Keys.D8, (int)'8', 
                (int)Keys.D9, (int)'9', 
                (int)Keys.NumPad0, (int)'0', 
                (int)Keys.NumPad1, (int)'1', 
                (int)Keys.NumPad2, (int)'2', 
                (int)Keys.NumPad3, (int)'3', 
                (int)Keys.NumPad4, (int)'4', 
                (int)Keys.NumPad5, (int)'5', 
                (int)Keys.NumPad6, (int)'6', 
                (int)Keys.NumPad7, (int)'7', 
                (int)Keys.NumPad8, (int)'8', 
                (int)Keys.NumPad9, (int)'9'};
        #endregion

        #region Constructor
        public RowComponent()
        {
            InitializeComponent();

            _valuesList = new System.Collections.Generic.List<int>(_nbColumns);
            _enabledList = new System.Collections.Generic.List<bool>(_nbColumns);
            for (int i = 0; i < _nbColumns; i++)
            {
                _valuesList.Add(0);
                _enabledList.Add(true);
            }
        }
        #endregion

        #region Events
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnGotFocus(EventArgs e)
        {
            _canShowCursor = true;
            RefreshIndexColumn(_cursorIndex);
            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            _canShowCursor = false;
            RefreshIndexColumn(_cursorIndex);
            base.OnLostFocus(e);
        }

        private void RowComponent_Leave(object sender, EventArgs e)
        {
            if (_isTextBoxVisible)
                ValidateAndCloseTextBox();
        }

        private void RowComponent_Load(object sender, EventArgs e)
        {
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            //The row keeps the focus itself: as a container, Mono would hand it back to the hidden textbox.
            SetStyle(ControlStyles.ContainerControl, false);
            gridPen = new Pen(_gridColor);
            textBrush = new SolidBrush(ForeColor);
            textDisabledBrush = new SolidBrush(_textDisabledColor);
            textFont = Font;
            backgroundBrush = new SolidBrush(BackColor);
            cursorBrush = new SolidBrush(_cursorColor);
            backgroundDisabledBrush = new SolidBrush(_backDisabledColor);
            backgroundOutsideBrush = new SolidBrush(_backOutsideColor);

            // Initializes myTextBox.
            myTextBox = new CustomTextBox();
            myTextBox.Width = _columnWidth - 1;
            myTextBox.Height = _columnHeight;
            myTextBox.Font = this.Font;
            myTextBox.BorderStyle = BorderStyle.None;
            myTextBox.MaxLength = EditBoxMaxLength;
            myTextBox.BackColor = BackColor;
            myTextBox.ForeColor = ForeColor;
            myTextBox.TextAlign = HorizontalAlignment.Center;
            Controls.Add(myTextBox);
            myTextBox.Hide();
            myTextBox.EventValidateValue += new CustomTextBox.DelegateValidateValue(ValidateValueFromTextBox);

            _canShowCursor = false;

            MouseWheel += new MouseEventHandler(ManageMouseWheel);
        }

        protected override void OnEnter(EventArgs e)
        {
            if (EventGetFocus != null)
                EventGetFocus();
            base.OnEnter(e);
        }
        #endregion


        #region Resize component
        /// <summary>
        /// Resizes the component. The width is automatically recalculated.
        /// </summary>
        /// <param name="nbColumns"></param>
        public void Resize_Component(int nbColumns)
        {

            if (_nbColumns != nbColumns)
            {
                if (_nbColumns > nbColumns)
                {
                    _valuesList.RemoveRange(_valuesList.Count - (_nbColumns - nbColumns), _nbColumns - nbColumns);
                    _enabledList.RemoveRange(_enabledList.Count - (_nbColumns - nbColumns), _nbColumns - nbColumns);
                }
                else if (_nbColumns < nbColumns)
                {
                    for (int i = 0; i < (nbColumns - _nbColumns); i++)
                    {
                        _valuesList.Add(0);
                        _enabledList.Add(true);
                    }
                }
                _nbColumns = nbColumns;
                SetWidth();
            }
        }
        private void SetWidth()
        {
            Width = _nbColumns * _columnWidth;
        }
        #endregion

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Tab:
                case Keys.Left:
                case Keys.Up:
                case Keys.Right:
                case Keys.Down:
                case Keys.Shift | Keys.Tab:
                    return true;

                default:
                    return base.IsInputKey(keyData);
            }
        }

        private void RowComponent_Paint(object sender, PaintEventArgs e)
        {
            //We are using a back buffer, for faster animation rendering.
            // The window's graphics is released with the buffer drawn to it.
            Graphics windowGraphics = this.CreateGraphics();
            bg = BufferedGraphicsManager.Current.Allocate(windowGraphics, this.ClientRectangle);
            g = bg.Graphics;

            int startX, textWidth, columnRectXOffset, columnRectInternalWidth, i;
            string text;
            for (i = 0; i < _nbColumns; i++)
            {
                startX = i * _columnWidth;

                //We fill the background outside of the column, with the margin color.
                if (_marginX > 0)
                    g.FillRectangle(backgroundOutsideBrush, startX, 0, _columnWidth, _columnHeight);

                //We calculate once for all the inner column positions.
                columnRectInternalWidth = _columnWidth - _marginX * 2;
                columnRectXOffset = startX + (_columnWidth - columnRectInternalWidth) / 2;

                //Computes the text.
                if (_zeroToAuto && _valuesList[i] == 0)
                    text = "auto";
                else
                    text = IntToHexaString(_valuesList[i]);

                textWidth = TextRenderer.MeasureText(text, this.Font).Width;

                //Manages the backgrounds. If the cursor, cursor, else inactive/active computed color.
                if (i + _firstIndexDisplayed == _cursorIndex && _canShowCursor == true)
                    backgroundUsedBrush = cursorBrush;
                else
                {
                    if (_enabledList[i])
                        backgroundUsedBrush = backgroundBrush;
                    else
                        backgroundUsedBrush = backgroundDisabledBrush;
                }

                //Manages the text color. If enabled, the standard text color, else disabled color.
                if (_enabledList[i])
                    textUsedBrush = textBrush;
                else
                    textUsedBrush = textDisabledBrush;

                //Draws the column.
                g.DrawRectangle(gridPen, columnRectXOffset, 0, columnRectInternalWidth, _columnHeight - 1);
                g.FillRectangle(backgroundUsedBrush, columnRectXOffset + 1, 1, columnRectInternalWidth - 1, _columnHeight - 2);
                g.DrawString(text, textFont, textUsedBrush, columnRectXOffset + 2 + (columnRectInternalWidth - textWidth) / 2, _offsetTextY);
            }

            bg.Render();

            g.Dispose();
            bg.Dispose();
            windowGraphics.Dispose();
        }

        #region Mouse Events
        private void RowComponent_MouseDown(object sender, MouseEventArgs e)
        {
            if (_isTextBoxVisible)
                ValidateAndCloseTextBox();
            
            int columnIndex = GetColumnIndexNumberUnderMouse(e);
            _valueClickedIndex = GetIndexValue(columnIndex);
            _isDragNDropAuthorized = IsIndexEnabled(columnIndex);
            _isIncreaseableByMouseAuthorized = true;
            _choiceOfBehaviourDragMade = false;

            if (columnIndex != _cursorIndex)
            {
                RefreshIndexColumn(columnIndex);
                RefreshIndexColumn(_cursorIndex);
                _cursorIndex = columnIndex;
                NotifyCursorIndexChange(_cursorIndex);
            }
        }

        private void RowComponent_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (_cursorIndex >= 0)
                {
                    bool cursorMoved = false;
                    int columnIndex = GetColumnIndexNumberUnderMouse(e);
                    int mouseX = e.X;
                    int mouseY = e.Y;
                    if (_choiceOfBehaviourDragMade == false)
                    {
                        int xNormalizedIndex = _cursorIndex - _firstIndexDisplayed;

                        if (mouseX < xNormalizedIndex * _columnWidth || mouseX >= (xNormalizedIndex * _columnWidth + _columnWidth))
                        {
                            _choiceOfBehaviourDragMade = true;
                            _isIncreaseableByMouseAuthorized = false;
                        }
                        else
                        {
                            if (mouseY < 0 || mouseY >= _columnHeight)
                            {
                                _choiceOfBehaviourDragMade = true;
                                _isIncreaseableByMouseAuthorized = true;
                                _isDragNDropAuthorized = false;
                                _MouseYUpperIncreaseLimit = mouseY - MOUSE_Y_INCREASE_STEP;
                                _MouseYLowerIncreaseLimit = mouseY + MOUSE_Y_INCREASE_STEP;
                            }
                        }
                    }
                    else
                    {
                        if (_isIncreaseableByMouseAuthorized)
                        {
                            bool addValue = false;
                            int addedValue = 0;
                            if (mouseY <= _MouseYUpperIncreaseLimit)
                            {
                                addedValue = 1;
                                addValue = true;
                            }
                            else if (mouseY >= _MouseYLowerIncreaseLimit)
                            {
                                addedValue = -1;
                                addValue = true;
                            }
                            if (addValue == true)
                            {
                                _MouseYUpperIncreaseLimit = mouseY - MOUSE_Y_INCREASE_STEP;
                                _MouseYLowerIncreaseLimit = mouseY + MOUSE_Y_INCREASE_STEP;
                                AddValue(addedValue);
                            }
                        }
                        else if (_isDragNDropAuthorized)
                        {
                            if (e.X < 0)
                            {
                                if (IsMouseBrakeOff())
                                {
                                    cursorMoved = true;
                                    _cursorIndex--;
                                    NotifyCursorIndexChange(_cursorIndex);
                                }
                            }
                            else if (e.X > _nbColumns * _columnWidth)
                            {
                                if (IsMouseBrakeOff())
                                {
                                    cursorMoved = true;
                                    _cursorIndex++;
                                    NotifyCursorIndexChange(_cursorIndex);
                                }
                            }
                            else
                            {
                                if (columnIndex != _cursorIndex)
                                {
                                    _cursorIndex = columnIndex;
                                    cursorMoved = true;
                                    NotifyCursorIndexChange(_cursorIndex);
                                }
                            }
                            if (cursorMoved)
                            {
                                SetIndexValue(_cursorIndex, _valueClickedIndex);
                                RefreshIndexColumn(_cursorIndex);
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region Private Methods
        private bool IsMouseBrakeOff()
        {
            bool mouseBrakeOff = false;
            mouseBrakeCounter++;
            if (mouseBrakeCounter > mouseBrake)
            {
                mouseBrakeCounter = 0;
                mouseBrakeOff = true;
            }
            return mouseBrakeOff;
        }

        private bool IsIndexEnabled(int index)
        {
            return _enabledList[index - _firstIndexDisplayed];
        }

        /// <summary>
        /// Gets the index of the column the mouse is on.
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private int GetColumnIndexNumberUnderMouse(MouseEventArgs e)
        {
            int index = e.X / _columnWidth;
            if (index < 0)
                index = 0;
            else if (index >= _nbColumns)
                index = _nbColumns - 1;

            return index + _firstIndexDisplayed;
        }

        private int GetIndexValue(int index)
        {
            //If we try to modify a cell that's not in the package
            if (index < _firstIndexDisplayed || index >= (_firstIndexDisplayed + _nbColumns))
                NotifyCursorIndexChange(index);
            return _valuesList[index - _firstIndexDisplayed];
        }

        private void SetIndexValue(int index, int value)
        {
            if (_enabledList[index - _firstIndexDisplayed])
            {
                value = CheckValue(value);
                _valuesList[index - _firstIndexDisplayed] = value;
                if (EventValueChange != null)
                    EventValueChange(index, value);
            }
        }

        private void AddValue(int addValue)
        {
            SetIndexValue(_cursorIndex, GetIndexValue(_cursorIndex) + addValue);
            RefreshIndexColumn(_cursorIndex);
        }

        private void SetValue(int value)
        {
            SetIndexValue(_cursorIndex, value);
            RefreshIndexColumn(_cursorIndex);
        }


        public void SetIndexState(int index, bool state)
        {
            _enabledList[index - _firstIndexDisplayed] = state;
        }
        public bool GetIndexState(int index)
        {
            //If we try to modify a cell that's not in the package
            if (index < _firstIndexDisplayed || index >= (_firstIndexDisplayed + _nbColumns))
                NotifyCursorIndexChange(index);
            return _enabledList[index - _firstIndexDisplayed];
        }

        private void RefreshIndexColumn(int index)
        {
            int xNormalizedIndex = index - _firstIndexDisplayed;
            if (xNormalizedIndex >= 0 && xNormalizedIndex < _nbColumns)
            {
                Rectangle rect = new Rectangle(xNormalizedIndex * _columnWidth, 0, _columnWidth - 1, _columnHeight);
                Invalidate(rect);
            }
        }
        private void DuplicateItem()
        {
            int value = GetIndexValue(_cursorIndex);
            MoveCursor(1);
            SetIndexValue(_cursorIndex, value);
        }

        private void InvertSign()
        {
            int newValue = -GetIndexValue(_cursorIndex);
            if (newValue >= _minimumValue)
                SetIndexValue(_cursorIndex, newValue);
        }


        private void RowComponent_KeyDown(object sender, KeyEventArgs e)
        {
            int value;
            value = GetValueFromKey(e.KeyCode);
            if (e.Modifiers == Keys.None && value >= 0 && GetIndexState(_cursorIndex) == true)
            {
                //the key opens the textbox and is typed in it, over the value shown.
                ShowTextBox();
                String strkey = new string((char)value, 1).ToLower();
                myTextBox.SelectedText = strkey;
            }
            else
            {
                KeyPressed(e);
            }
        }

        private void KeyPressed(KeyEventArgs e)
        {
            if (e.Modifiers == Keys.None)
            {
                switch (e.KeyCode)
                {
                    case Keys.Space:
                        DuplicateItem();
                        e.Handled = true;
                        break;
                    case Keys.Right:
                        MoveCursor(1);
                        e.Handled = true;
                        break;
                    case Keys.Left:
                        MoveCursor(-1);
                        e.Handled = true;
                        break;
                    case Keys.PageUp:
                        AddValue(_addValue);
                        e.Handled = true;
                        break;
                    case Keys.PageDown:
                        AddValue(-_addValue);
                        e.Handled = true;
                        break;
                    case Keys.Q:
                        InvertSign();
                        e.Handled = true;
                        break;
                    case Keys.Back:
                        SetValue(0);
                        MoveCursor(1);
                        e.Handled = true;
                        break;
                    default:
                        if (EventUnhandledKey != null)
                            e.Handled = EventUnhandledKey(e);
                        break;
                }
            }
            else if (e.Modifiers == Keys.Shift)
            {
                switch (e.KeyCode)
                {
                    case Keys.PageUp:
                        AddValue(_largeAddValue);
                        e.Handled = true;
                        break;
                    case Keys.PageDown:
                        AddValue(-_largeAddValue);
                        e.Handled = true;
                        break;
                }
            }

            if (e.Handled == false)
            {
                if (EventUnhandledKey != null)
                    if (EventUnhandledKey(e) == true)
                        e.Handled = true;
            }
        }

        private void ShowTextBox()
        {
            int index = _cursorIndex - _firstIndexDisplayed;
            myTextBox.Location = new System.Drawing.Point(index * _columnWidth + 1 + _marginX, _offsetTextY + 1);
            myTextBox.Text = IntToHexaString(_valuesList[index]);
            myTextBox.Width = _columnWidth - 1 - 2 * _marginX;
            _isTextBoxVisible = true;
            myTextBox.Show();
            myTextBox.Focus();
            myTextBox.SelectAll();
        }

        public void ValidateAndCloseTextBox()
        {
            if (_isTextBoxVisible)
            {
                int value = HexaStringToInt(myTextBox.Text);
                SetIndexValue(_cursorIndex, value);
                CloseTextBox();
            }
        }

        private void CloseTextBox()
        {
            if (_isTextBoxVisible)
            {
                _isTextBoxVisible = false;
                myTextBox.Hide();
                Focus();
            }
        }

        private void ValidateValueFromTextBox(System.Windows.Forms.KeyEventArgs exitKeyEventArg)
        {
            if (exitKeyEventArg.KeyCode == Keys.Escape)
                CloseTextBox();
            else
            {
                ValidateAndCloseTextBox();
                KeyPressed(exitKeyEventArg);
            }
        }

        /*Conversion of key number to digit */
        private int GetValueFromKey(System.Windows.Forms.Keys myKey_Keys)
        {
            int keyNumber = (int)myKey_Keys;
            int digit = -1;
            int i = 0;
            bool stop = false;
            while (i < keyToHexaDigitTable.Length && stop == false)
            {
                if (keyNumber == keyToHexaDigitTable[i])
                {
                    digit = keyToHexaDigitTable[i + 1];
                    stop = true;
                }
                i += 2;
            }

            return digit;
        }

        private int HexaStringToInt(string str)
        {
            int value, i;
            bool sign;
            if (str.Length > 0 && str[0] == '-')
            {
                sign = true;
                i = 1;
            }
            else
            {
                sign = false;
                i = 0;
            }
            try
            {
                value = Int32.Parse(str.Substring(i), System.Globalization.NumberStyles.HexNumber);
            }
            catch
            {
                value = 0;
            }
            if (sign == true)
                value = -value;

            return value;
        }

        /// <summary>
        /// Converts to a number that is parsed as Hexa. If OriginalValue<0, '-' is the first char, then the corresponding hexa string.
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        private string IntToHexaString(int val)
        {
            string chaineResult;
            try
            {
                if (val < 0)
                    chaineResult = '-' + (-val).ToString("X" + _minimumNumberDigitsToDisplay.ToString());
                else
                    chaineResult = val.ToString("X" + _minimumNumberDigitsToDisplay.ToString());
            }
            catch
            {
                chaineResult = "0";
            }
            return chaineResult;
        }

        /// <summary>
        /// Called every time we send a value. Check it before project it to the Core.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private int CheckValue(int value)
        {
            if (value > _maximumValue)
                value = _maximumValue;
            else if (value < _minimumValue)
                value = _minimumValue;

            return value;
        }

        /// <summary>
        /// Moves a cursor between inclusive boundaries min and max.
        /// </summary>
        /// <param name="step"></param>
        private void MoveCursor(int step)
        {
            int newIndex = _cursorIndex + step;

            if (newIndex < _minimumCursorIndex)
                newIndex = _minimumCursorIndex;
            else if (newIndex > _maximumCursorIndex)
                newIndex = _maximumCursorIndex;

            if (newIndex != _cursorIndex)
                SetCursorIndex(newIndex);
        }

        /// <summary>
        /// Sets the index of the cursor. Handles repaint.
        /// </summary>
        /// <param name="index"></param>
        private void SetCursorIndex(int index)
        {
            if (index != _cursorIndex && IsIndexInsideVisibleBoundaries(index))
            {
                //Refreshes the old and new locations.
                RefreshIndexColumn(_cursorIndex);
                RefreshIndexColumn(index);
            }

            _cursorIndex = index;
            NotifyCursorIndexChange(_cursorIndex);
        }

        #region Generated methods.
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // RowComponent
            // 
            this.Name = "RowComponent";
            this.Load += new System.EventHandler(this.RowComponent_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.RowComponent_Paint);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.RowComponent_MouseMove);
            this.Leave += new System.EventHandler(this.RowComponent_Leave);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.RowComponent_MouseDown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.RowComponent_KeyDown);
            this.ResumeLayout(false);
        }
        #endregion
        #endregion

        #region Public methods.

        /// <summary>
        /// Tells whether the given index is in the region. Used for scrolling.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private bool IsIndexInsideVisibleBoundaries(int index)
        {
            return (index >= _firstIndexDisplayed) && (index < (_firstIndexDisplayed + _nbColumns));
        }

        /// <summary>
        /// Sets the value at the given index.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        public void Populate(int index, int value)
        {
            _valuesList[index - _firstIndexDisplayed] = value;
        }
        #endregion

        /// <summary>
        /// Notifies when the cursor index is changed or read.
        /// </summary>
        /// <param name="index"></param>
        private void NotifyCursorIndexChange(int index)
        {
            if (EventCursorIndexChange != null)
                EventCursorIndexChange(index);
        }

        private void ManageMouseWheel(object sender, MouseEventArgs e)
        {
            int direction = 0;
            if (e.Delta >= mouseWheelDelta)
                direction = 1;
            else if (e.Delta <= -mouseWheelDelta)
                direction = -1;

            if (direction != 0)
            {
                if (EventMouseWheel != null)
                {
                    ValidateAndCloseTextBox();
                    EventMouseWheel(direction);
                }
            }
        }

        /// <summary>
        /// Constant for the standard wheel step.
        /// </summary>
        const int mouseWheelDelta = 120;
        const int mouseBrake = 3;
        const int MOUSE_Y_INCREASE_STEP = 8;
    }

    class CustomVerticalScrollBar : VScrollBar
    {
        public CustomVerticalScrollBar()
        {
        }
    }
}
