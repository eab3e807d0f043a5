/*
 * Draws a horizontal row of cells, each showing the bitmap picked by that cell's integer state,
 * and lets the keyboard and mouse move a highlighted cursor across the cells and cycle, copy or
 * reset their states. States and enabled flags are stored per visible cell, while callers and
 * events use absolute indexes that become cell positions by subtracting FirstIndexDisplayed. A
 * left click without movement advances the clicked state by one, a sideways drag copies the
 * clicked value along the row, and a drag above or below the control steps the value up or down.
 * Apart from Populate, state writes go through SetIndexState, which raises EventValueChanged, and
 * cursor moves raise EventCursorIndexChange.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace StatesButton
{
    /// <summary>
    /// une image par etat afficher sur une rangée sur l'axe horizontal
    /// la position du curseur retourner par l'evenement est relative à
    /// touts les états ( plage d'affichage + hors plage )
    /// </summary>
    public class StatesButton : UserControl
    {
        /// <summary>
        /// A handler returns true to mark the key as handled, which sets KeyEventArgs.Handled in
        /// OnKeyDown.
        /// </summary>
        public delegate bool DelegateUnhandledKey(KeyEventArgs e);
        public delegate void DelegateMouseWheel(int direction);
        public delegate void DelegateValueChanged(int index, int value);
        public delegate void DelegateGetFocus();
        public delegate void DelegateCursorIndexChange(int index);

        /// <summary>
        /// Pixels of vertical mouse travel per value step; Load replaces the default with half the
        /// control height, so a 24-pixel-high control steps every 12 pixels.
        /// </summary>
        private int mouseYIncreaseStep = 6;
        const int mouseWheelDelta = 120;
        /// <summary>
        /// While the mouse is dragged past the left or right edge, the cursor moves only on every
        /// fourth move event (counter above 3), which slows scrolling.
        /// </summary>
        const int mouseBrake = 3;

        /// <summary>
        /// The first mouse move after a press picks one of two modes and sets these flags: stepping
        /// the value vertically, or dragging across cells.
        /// </summary>
        bool _isIncreaseableByMouseAuthorized = false;
        bool _choiceOfBehaviourDragMade = false;
        /// <summary>
        /// Thresholds around the last stepping position; crossing the upper one adds 1, crossing
        /// the lower one subtracts 1, and both are then re-centred on the new position.
        /// </summary>
        int _MouseYUpperIncreaseLimit, _MouseYLowerIncreaseLimit;

        private int _nbButtons = 12;
        private int _buttonWidth = 16;

        private bool _useCursor = true;
        private bool _canShowCursor = true;
        private Color _cursorColor = Color.Blue;

        /// <summary>
        /// These fields are static, so every StatesButton instance shares one window offset and one
        /// cursor index.
        /// </summary>
        private static int _firstIndexDisplayed = 0;
        private static int _cursorIndex = 0;

        private int _minimumCursorIndex = 0;
        private int _maximumCursorIndex = 255;
        private bool _clickableIfDisabled = false;
        private int _largeAddValue = 1;

        /// <summary>
        /// Paired by AddImages: entry n of each list is the enabled and disabled picture for state
        /// n.
        /// </summary>
        List<Bitmap> _imagesList;
        List<Bitmap> _imagesDisabledList;

        /// <summary>
        /// One entry per visible cell, indexed by absolute index minus the window offset; paint
        /// reads entries 0 to _nbButtons - 1, so both lists must hold at least that many.
        /// </summary>
        List<int> _statesList;
        List<bool> _enabledList;

        /// <summary>
        /// Cell under the mouse at the last press or move, used to notice when a drag enters a new
        /// cell.
        /// </summary>
        int _noButtonClicked;
        BufferedGraphics bg;
        Graphics g;
        Brush cursorBrush;
        Brush backBrush;
        Bitmap usedImage;
        /// <summary>
        /// Set once a drag has moved the cursor to another cell, so the release does not also
        /// advance the state.
        /// </summary>
        bool _dragNDrop;
        /// <summary>
        /// State of the pressed cell, read at mouse down and written into each cell the drag
        /// reaches.
        /// </summary>
        int _valueButtonClicked;

        //================
        //OWN

        public int NbButtons { get { return _nbButtons; } set { _nbButtons = value; } }
        public int ButtonWidth { get { return _buttonWidth; } set { _buttonWidth = value; } }
        public Color CursorColor { get { return _cursorColor; } set { _cursorColor = value; } }
        public bool ShowCursor { get { return _useCursor; } set { _useCursor = value; } }

        [Browsable(false)]
        public static int FirstIndexDisplayed { get { return _firstIndexDisplayed; } set { _firstIndexDisplayed = value; } }

        [Browsable(false)]
        public static int CursorIndex { get { return _cursorIndex; } set { _cursorIndex = value; } }
        public int MinimumCursorIndex { get { return _minimumCursorIndex; } set { _minimumCursorIndex = value; } }
        public int MaximumCursorIndex { get { return _maximumCursorIndex; } set { _maximumCursorIndex = value; } }

        [Browsable(true)]
        public bool ClickableIfDisabled { get { return _clickableIfDisabled; } set { _clickableIfDisabled = value; } }

        public int LargeAddValue { get { return _largeAddValue; } set { _largeAddValue = value; } }

        /// <summary>
        /// Counts move events toward the brake threshold in IsMouseBrakeOff.
        /// </summary>
        int mouseBrakeCounter { get; set; }

        int _deleteValue { get; set; }

        public int DeleteValue { get => _deleteValue; set => _deleteValue = value; }
        //================
        //EVENT

        public event DelegateValueChanged EventValueChanged;

        public event DelegateCursorIndexChange EventCursorIndexChange;

        public event DelegateUnhandledKey EventUnhandledKey;

        public event DelegateMouseWheel EventMouseWheel;

        public event DelegateGetFocus EventGetFocus;
        #region Initialisation

        /// <summary>
        /// Fills both per-cell lists with one entry per default cell (state 0, enabled) so paint
        /// and the accessors can index them before any resize.
        /// </summary>
        public StatesButton()
        {
            InitializeComponent();
            _imagesList = new List<Bitmap>();
            _imagesDisabledList = new List<Bitmap>();
            _statesList = new List<int>();
            _enabledList = new List<bool>();

            for (int i = 0; i < _nbButtons; i++)
            {
                _statesList.Add(0);
                _enabledList.Add(true);
            }

            MouseWheel += ManageMouseWheel;
        }

        /// <summary>
        /// The brushes are built here from the colours at load time, so later CursorColor or
        /// BackColor changes do not reach them; the cursor stays hidden until the control gets
        /// focus.
        /// </summary>
        private void StatesButton_Load(object sender, EventArgs e)
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
            cursorBrush = new SolidBrush(_cursorColor);
            backBrush = new SolidBrush(BackColor);
            mouseYIncreaseStep = this.Height / 2;
            _canShowCursor = false;
        }
        #endregion

        /// <summary>
        /// Trims from or appends to the end of both lists so they keep matching the cell count,
        /// then resizes the control; shrinking from 12 to 8 removes the last 4 entries and keeps
        /// the first 8 states.
        /// </summary>
        public void Resize_Component(int nbButtons)
        {
            if (_nbButtons != nbButtons)
            {
                if (_nbButtons > nbButtons)
                {
                    _statesList.RemoveRange(_statesList.Count - (_nbButtons - nbButtons), _nbButtons - nbButtons);
                    _enabledList.RemoveRange(_enabledList.Count - (_nbButtons - nbButtons), _nbButtons - nbButtons);
                }
                else if (_nbButtons < nbButtons)
                {
                    for (int i = 0; i < nbButtons - _nbButtons; i++)
                    {
                        _statesList.Add(0);
                        _enabledList.Add(true);
                    }
                }
                _nbButtons = nbButtons;
                SetWidth();
            }
        }

        private void SetWidth()
        {
            Width = _nbButtons * _buttonWidth;
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnEnter(EventArgs e)
        {
            if (EventGetFocus != null)
                EventGetFocus();

            base.OnEnter(e);
        }

        /// <summary>
        /// Arguments alternate enabled and disabled pictures: AddImages(a, a2, b, b2) gives enabled
        /// [a, b] and disabled [a2, b2]; each call restarts at an enabled picture.
        /// </summary>
        public void AddImages(params Bitmap[] imagesList)
        {
            bool enabledImage = true;
            foreach (Bitmap image in imagesList)
            {
                if (enabledImage)
                    _imagesList.Add(image);
                else
                    _imagesDisabledList.Add(image);
                enabledImage = !enabledImage;
            }
        }

        private void StatesButton_Paint(object sender, PaintEventArgs e)
        {
            // A buffer is allocated per paint, rendered, then disposed, so no buffer outlives a
            // paint.
            // The window's graphics is released with the buffer drawn to it.
            Graphics windowGraphics = CreateGraphics();
            bg = BufferedGraphicsManager.Current.Allocate(windowGraphics, ClientRectangle);
            g = bg.Graphics;

            // With no images, nothing can be drawn for a state, so the buffer is just cleared to
            // the back colour.
            if (_imagesList.Count > 0)
            {
                int x, y, posX;
                Brush backgroundBrush;

                // Offsets come from the first image only, centring it in the cell: an image 10
                // wide in a 16-wide cell gives x = 3.
                int imageWidth = _imagesList[0].Width;
                if (imageWidth < _buttonWidth)
                    x = (_buttonWidth - imageWidth) / 2;
                else
                    x = 0;

                int imageHeight = _imagesList[0].Height;
                if (imageHeight < this.Height)
                    y = (this.Height - imageHeight) / 2;
                else
                    y = 0;

                // Every cell gets its background filled first, so the cursor colour shows around
                // images narrower or shorter than the cell.
                for (int noButton = 0; noButton < _nbButtons; noButton++)
                {
                    posX = _buttonWidth * noButton;

                    // The cursor cell is the absolute cursor index minus the window offset; it is
                    // highlighted only while ShowCursor is on and the control has focus.
                    if (_useCursor && noButton == (_cursorIndex) - _firstIndexDisplayed && _canShowCursor)
                        backgroundBrush = cursorBrush;
                    else
                        backgroundBrush = backBrush;

                    g.FillRectangle(backgroundBrush, posX, 0, _buttonWidth, ClientRectangle.Height);
                    // The cell's state picks the picture; a disabled cell needs a disabled picture
                    // at the same state number.
                    if (_enabledList[noButton])
                        usedImage = _imagesList[_statesList[noButton]];
                    else
                        usedImage = _imagesDisabledList[_statesList[noButton]];

                    // Width is the first image's width and height is that of the state's enabled
                    // image, whichever list supplied the picture.
                    g.DrawImage(usedImage, posX + x, y, imageWidth, _imagesList[_statesList[noButton]].Height);
                }
            }
            else
                g.Clear(BackColor);

            bg.Render();
            g.Dispose();
            bg.Dispose();
            windowGraphics.Dispose();
        }

        /// <summary>
        /// Showing or hiding the cursor on focus changes repaints the whole control, so the
        /// highlight follows the focus.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            if (_useCursor)
            {
                _canShowCursor = true;
                Invalidate();
            }

            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            if (_useCursor)
            {
                _canShowCursor = false;
                Invalidate();
            }

            base.OnLostFocus(e);
        }

        /// <summary>
        /// A press resets the mode flags and places the cursor on the pressed cell; the mode itself
        /// is chosen by the first move.
        /// </summary>
        private void StatesButton_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                _dragNDrop = false;
                int noButtonClicked = GetButtonNumberClicked(e);
                // A press past the last allowed index is pulled back: with offset 250 and maximum
                // 255, pressing cell 8 (index 258) puts the cursor on cell 5.
                if (noButtonClicked + _firstIndexDisplayed > _maximumCursorIndex)
                    noButtonClicked = _maximumCursorIndex - _firstIndexDisplayed;
                _noButtonClicked = noButtonClicked;
                _cursorIndex = _firstIndexDisplayed + _noButtonClicked;
                _valueButtonClicked = GetIndexState(_cursorIndex);
                _isIncreaseableByMouseAuthorized = false;
                _choiceOfBehaviourDragMade = false;

            }
        }
        /// <summary>
        /// A release with no mode chosen and no cell change counts as a click and advances the
        /// state by one, wrapping through CheckValue.
        /// </summary>
        private void StatesButton_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (!_choiceOfBehaviourDragMade)
                {
                    if (!_dragNDrop)
                    {
                        AddIndexStateValue(_cursorIndex, 1);
                        RefreshIndexButton(_cursorIndex);
                        NotifyCursorIndexChange(_cursorIndex);
                    }
                }
            }
            // Flags are reset for any button, so the next press starts undecided.
            _choiceOfBehaviourDragMade = false;
            _dragNDrop = false;
            _isIncreaseableByMouseAuthorized = false;
        }

        /// <summary>
        /// Runs only while the left button is held; mode choice happens once per press, and later
        /// moves act on the chosen mode.
        /// </summary>
        private void StatesButton_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                bool change = false;
                int noButtonClicked = GetButtonNumberClicked(e);
                int noState = GetIndexState(noButtonClicked + _firstIndexDisplayed);
                int mX = e.X;
                int mY = e.Y;

                // Until a mode is chosen, the cursor column decides: leaving it sideways chooses
                // the drag mode, while leaving the control above or below first chooses value
                // stepping.
                if (!_choiceOfBehaviourDragMade)
                {
                    int xCursor = _cursorIndex - _firstIndexDisplayed;

                    // Column bounds are in pixels: cursor column 2 with 16-pixel cells spans x
                    // from 32 to 47.
                    if (mX < xCursor * _buttonWidth || mX >= (xCursor * _buttonWidth) + _buttonWidth)
                    {
                        _choiceOfBehaviourDragMade = true;
                        _isIncreaseableByMouseAuthorized = false;
                    }
                    else if (mY < 0 || mY >= Height)
                    {
                        _choiceOfBehaviourDragMade = true;
                        _isIncreaseableByMouseAuthorized = true;
                        _dragNDrop = false;
                        CreateUpperAndLowerLimit(mY);
                    }
                }
           
                // Stepping: moving up by mouseYIncreaseStep pixels adds 1 and moving down
                // subtracts 1; each step re-centres the limits, so another step needs another full
                // distance.
                if (_isIncreaseableByMouseAuthorized)
                {
                    //VALUE INCREASE
                    bool refreshDone = false;
                    int valueToAdd = 0;
                    if (mY <= _MouseYUpperIncreaseLimit)
                    {
                        valueToAdd = 1;
                        refreshDone = true;
                    }
                    else if (mY >= _MouseYLowerIncreaseLimit)
                    {
                        valueToAdd = -1;
                        refreshDone = true;
                    }

                    if (refreshDone)
                    {
                        CreateUpperAndLowerLimit(mY);

                        AddIndexButtonStateValueAndRefresh(_cursorIndex, valueToAdd);

                    }
                }
                else if (e.X < 0)
                {
                    // Left of the control the cursor moves one index left per brake release, and
                    // the pressed value is written there below.
                    if (IsMouseBrakeOff())
                    {
                        change = true;
                        --_cursorIndex;
                        NotifyCursorIndexChange(_cursorIndex);
                    }
                }
                else if (e.X > _nbButtons * _buttonWidth)
                {
                    if (IsMouseBrakeOff())
                    {
                        change = true;
                        ++_cursorIndex;
                        NotifyCursorIndexChange(_cursorIndex);
                    }
                }
                else
                {
                    // Inside the control, entering a different cell moves the cursor there and
                    // marks a drag, so the release will not add a click step.
                    if (noButtonClicked != _noButtonClicked)
                    {
                        _dragNDrop = true;
                        change = true;
                        _noButtonClicked = noButtonClicked;
                       
                        _cursorIndex = _firstIndexDisplayed + _noButtonClicked;
                        NotifyCursorIndexChange(_cursorIndex);
                    }
                }

                // Each cursor move in the drag mode copies the pressed cell's value into the new
                // cursor index and repaints the cell under the mouse.
                if (change)
                {
                    SetIndexState(_cursorIndex, _valueButtonClicked);
                    RefreshButton(noButtonClicked);
                }
            }
        }

        /// <summary>
        /// Puts the thresholds one step above and one step below the given y, for example y 40 with
        /// step 12 gives 28 and 52.
        /// </summary>
        void CreateUpperAndLowerLimit(int mY)
        {
            _MouseYUpperIncreaseLimit = mY - mouseYIncreaseStep;
            _MouseYLowerIncreaseLimit = mY + mouseYIncreaseStep;
        }
        /// <summary>
        /// Returns true on every fourth call, resetting the counter each time.
        /// </summary>
        bool IsMouseBrakeOff()
        {
            bool isOff = false;
            ++mouseBrakeCounter;
            if (mouseBrakeCounter > mouseBrake)
            {
                mouseBrakeCounter = 0;
                isOff = true;
            }

            return isOff;
        }

        /// <summary>
        /// convient la position dans la fenetre du clic (x) en un indice pour un tableau de bools,
        /// l'indice est situer entre ( 0 / nb - 1 ) = [-]
        /// </summary>
        private int GetButtonNumberClicked(MouseEventArgs e)
        {
            // Pixel x is turned into a cell and clamped to 0..nbButtons - 1, so positions left or
            // right of the control map to the edge cells.
            int noButton = e.X / _buttonWidth;
            if (noButton < 0)
                noButton = 0;
            else if (noButton >= _nbButtons)
                noButton = _nbButtons - 1;

            return noButton;
        }

        //ACCESSEURS
        /// <summary>
        /// retourne l'etat en fonction de l'index
        /// l'emplacement du curseur est compté a partir de ( 0 / 255 ) = [ - ], ce n'est pas la position sur la barre [ - ]
        /// </summary>
        public int GetIndexState(int index)
        {
            // Outside the displayed window, EventCursorIndexChange fires before the read, so a
            // handler changing FirstIndexDisplayed changes which entry is read.
            if (index < _firstIndexDisplayed || index >= _firstIndexDisplayed + _nbButtons)
            {
                if (EventCursorIndexChange != null)
                    EventCursorIndexChange(index);
            }

            return _statesList[index - _firstIndexDisplayed];
        }

        public bool GetIndexEnabledState(int index)
        {
            return _enabledList[index - _firstIndexDisplayed];
        }

        /// <summary>
        /// defini l'etat en fonction de l'index
        /// l'emplacement du curseur est compté a partir de ( 0 / 255 ) = [-], ce n'est pas la position sur la barre [ - ]
        /// </summary>
        public void SetIndexState(int index, int stateButton)
        {
            // Writes only up to MaximumCursorIndex and only to enabled cells, unless
            // ClickableIfDisabled is set; the event fires only when the write happens.
            if (index <= _maximumCursorIndex && (_enabledList[index - _firstIndexDisplayed] || _clickableIfDisabled))
            {
                _statesList[index - _firstIndexDisplayed] = stateButton;

                if (EventValueChanged != null)
                    EventValueChanged(index, stateButton);
            }
        }

        public void SetIndexEnabledState(int index, bool state)
        {
            _enabledList[index - _firstIndexDisplayed] = state;
        }

        /// <summary>
        /// The sum is wrapped by CheckValue before SetIndexState, so the enabled and maximum rules
        /// still apply.
        /// </summary>
        private void AddIndexStateValue(int index, int valueToAdd)
        {
            int value = GetIndexState(index);
            
            SetIndexState(index, CheckValue(value + valueToAdd));
        }

        private void AddIndexButtonState(int index, int valueToAdd)
        {
            AddIndexStateValue(index, valueToAdd);
        }

        private void AddIndexButtonStateValueAndRefresh(int index, int valueToAdd)
        {
            AddIndexButtonState(index, valueToAdd);
            RefreshIndexButton(index);
        }
        /// <summary>
        /// Copies the cursor value one index to the right and moves the cursor there; at
        /// MaximumCursorIndex the cursor cannot move, so the value is written back onto the same
        /// index.
        /// </summary>
        private void DuplicateItem(int cursorIndex)
        {
            int duplicatedValue = GetIndexState(cursorIndex);

            AddCursorIndex(1);

            SetIndexState(_cursorIndex, duplicatedValue);
        }

        /// <summary>
        /// Wraps a state into the image range: with 3 images, 3 becomes 0 and 4 becomes 1, and any
        /// negative value becomes 2, the last image.
        /// </summary>
        private int CheckValue(int value)
        {
            if (value < 0)
                value = _imagesList.Count - 1;
            else
                value %= _imagesList.Count;
            return value;
        }

        /// <summary>
        /// rafraichi que le bouton cliquer
        /// </summary>
        /// <remarks>
        /// le refresh doit etre fait 2 fois, 1 fois sur le bouton actif et 1 fois sur le bouton sur lequel le curseur se positionne
        /// </remarks>
        private void RefreshButton(int buttonClicked)
        {
            // Invalidates only the cell's column, so Paint runs for that region.
            Invalidate(new Rectangle(buttonClicked * _buttonWidth, 0, _buttonWidth, ClientRectangle.Height));
        }

        /// <summary>
        /// Converts an absolute index to a cell and skips indexes outside the displayed window.
        /// </summary>
        private void RefreshIndexButton(int index)
        {
            int noButtonClicked = index - FirstIndexDisplayed;
            if (noButtonClicked >= 0 && noButtonClicked < _nbButtons)
                RefreshButton(noButtonClicked);
        }

        /// <summary>
        /// Clamps the new index to the minimum and maximum; only an actual move repaints the old
        /// and new cells and notifies.
        /// </summary>
        private void AddCursorIndex(int valueToAdd)
        {
            int value = _cursorIndex + valueToAdd;
            if (value < _minimumCursorIndex)
                value = _minimumCursorIndex;
            else if (value > _maximumCursorIndex)
                value = _maximumCursorIndex;

            if (value != _cursorIndex)
            {
                RefreshIndexButton(_cursorIndex);
                RefreshIndexButton(value);
                _cursorIndex = value;
                NotifyCursorIndexChange(_cursorIndex);
            }
        }
        //OVERRIDE CONTROLS
        private void SetCursorColumn(int noButton)
        {
            // Sets the cursor to a column of the displayed window without clamping to the minimum
            // or maximum.
            int value = _firstIndexDisplayed + noButton;

            if (value != _cursorIndex)
            {
                RefreshIndexButton(_cursorIndex);
                RefreshIndexButton(value);
                _cursorIndex = value;
                NotifyCursorIndexChange(_cursorIndex);
            }
        }

        /// <summary>
        /// Arrow keys and Tab with or without Shift reach OnKeyDown instead of moving focus to
        /// another control.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Right:
                case Keys.Left:
                case Keys.Up:
                case Keys.Down:
                case Keys.Tab | Keys.Shift:
                case Keys.Tab:
                    return true;
            }

            return base.IsInputKey(keyData);
        }

        /// <summary>
        /// Keys with no modifier edit the cursor cell or move the cursor; Shift with PageUp or
        /// PageDown steps by LargeAddValue.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (!e.Shift && !e.Control && !e.Alt)
            {
                switch (e.KeyCode)
                {
                    case Keys.Space:
                        DuplicateItem(_cursorIndex);
                        e.Handled = true;
                        break;
                    case Keys.Add:
                    case Keys.PageUp:
                        AddIndexButtonStateValueAndRefresh(_cursorIndex, +1);
                        e.Handled = true;
                        break;
                    case Keys.Subtract:
                    case Keys.PageDown:
                        AddIndexButtonStateValueAndRefresh(_cursorIndex, -1);
                        e.Handled = true;
                        break;
                    case Keys.Right:
                        AddCursorIndex(+1);
                        e.Handled = true;
                        break;
                    case Keys.Left:
                        AddCursorIndex(-1);
                        e.Handled = true;
                        break;
                    // Backspace writes DeleteValue to the cursor cell and then moves right, so
                    // repeated presses clear cells in sequence.
                    case Keys.Back:
                        SetIndexState(_cursorIndex, _deleteValue);
                        AddCursorIndex(1);

                        e.Handled = true;
                        break;
                    default:
                        if (EventUnhandledKey != null)
                        {
                            if (EventUnhandledKey(e))
                                e.Handled = true;
                        }
                        break;
                }
            }
            else if (e.Modifiers == Keys.Shift)
            {
                switch (e.KeyCode)
                {
                    case Keys.PageUp:
                        AddIndexButtonStateValueAndRefresh(_cursorIndex, _largeAddValue);
                        e.Handled = true;
                        break;
                    case Keys.PageDown:
                        AddIndexButtonStateValueAndRefresh(_cursorIndex, -_largeAddValue);
                        e.Handled = true;
                        break;
                }
            }
            // Any key still unhandled, including keys with other modifiers, is offered to
            // EventUnhandledKey.
            if(!e.Handled)
            {
                if (EventUnhandledKey != null)
                {
                    if (EventUnhandledKey(e))
                        e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Only full notches count: a delta of 120 or more gives +1, -120 or less gives -1, and
        /// smaller deltas are dropped without being summed.
        /// </summary>
        private void ManageMouseWheel(object sender, MouseEventArgs e)
        {
            int direction = 0;
            if (e.Delta >= mouseWheelDelta)
                direction = 1;
            else if (e.Delta <= -mouseWheelDelta)
                direction = -1;

            if (direction != 0)
                if (EventMouseWheel != null)
                    EventMouseWheel(direction);
        }
        #region Populate
        /// <summary>
        /// permet de preremplir le tableau d'etats sans changer d'indexdebut
        /// </summary>
        public void Populate(int index, int value)
        {
            // Writes the list entry directly, with no enabled check, no event and no repaint.
            _statesList[index - _firstIndexDisplayed] = value;
        }
        #endregion
        #region notify
        /// <summary>
        /// Raised with the absolute index, not the cell position.
        /// </summary>
        private void NotifyCursorIndexChange(int index)
        {
            if (EventCursorIndexChange != null)
                EventCursorIndexChange(index);
        }
        #endregion
        /// <summary>
        /// Both brushes are disposed here together, since Load creates them at the same time.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The brushes exist once the control is loaded.
            if (disposing && (cursorBrush != null))
            {
                cursorBrush.Dispose();
                backBrush.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Sets the default size and back colour and connects the load, paint and mouse handlers
        /// that drive the control.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // StatesButton
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.Name = "StatesButton";
            this.Size = new System.Drawing.Size(176, 133);
            this.Load += new System.EventHandler(this.StatesButton_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.StatesButton_Paint);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.StatesButton_MouseMove);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StatesButton_MouseDown);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.StatesButton_MouseUp);
            this.ResumeLayout(false);

        }

    }
}
