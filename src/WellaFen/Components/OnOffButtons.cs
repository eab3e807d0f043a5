using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace WellaFen.Components
{
    /// <summary>
    /// This control is a ON/OFF blocks. 
    /// (creation date: 02-01-2013)
    /// You have to give it the number of blocks, a call back. 
    /// If blocks are pushed into, and released, it calls it if the Call back is not null. 
    /// </summary>
    public partial class OnOffButtons : UserControl
    {
        // Subroutine called when the radio buttons are released.
        public delegate void DelegateEndAction();

        /// <summary>
        /// Raised once on every mouse release, after the state changes have been reported through
        /// EventStateChange.
        /// </summary>
        public event DelegateEndAction EventEndAction;

        /// <summary>
        /// Constructor.
        /// </summary>
        public OnOffButtons()
        {
            InitializeComponent();
        }

        // The number of buttons.
        private int _nbButtons;
        public int NbButtons { get => _nbButtons; set => _nbButtons = value; }
        
        // The width of each button.
        private int _buttonWidth = 20;
        public int ButtonWidth { get => _buttonWidth; set => _buttonWidth = value; }
        // The distance between two buttons.
        private int _buttonBorder = 1;
        public int ButtonBorder { get => _buttonBorder; set => _buttonBorder = value; }

        /// <summary>
        /// Returns the state of a button.
        /// </summary>
        /// <param name="index">The index of the button that we want to know if it is pushed or not.</param>
        /// <returns></returns>
        public bool GetState(int index)
        {
            // The index is zero-based, unlike Solo and MuteUnmuteChannel, which take one-based
            // channel numbers. The states list exists only after Load has run.
            return _statesList[index];
        }


        // The subroutine that handles the changed state of the buttons.
        public delegate void DelegateStateChange();

        public event DelegateStateChange EventStateChange;

        /// <summary>
        /// Solos a button. Triggers all the correct behaviors.
        /// </summary>
        /// <param name="noChannel"></param>
        public void Solo(int noChannel) {
            // Channel numbers start at 1 and button indexes at 0, so channel 1 is button 0.
            SoloButton(noChannel - 1);
            // Calls the call back, if any.
            NotifyStateChange();
            // Redraw all.
            Invalidate();
        }

        /// <summary>
        /// Invert the state of the button. Triggers all the correct behaviors.
        /// </summary>
        /// <param name="noChannel"></param>
        public void MuteUnmuteChannel(int noChannel)
        {
            // Channel 1 toggles button 0. A channel outside 1 to NbButtons throws.
            _statesList[noChannel - 1] = !_statesList[noChannel - 1];
            // Calls the call back, if any.
            NotifyStateChange();
            // Redraw all.
            Invalidate();
        }

        /// <summary>
        /// Sets all the buttons in the same state. Triggers all the correct behaviors.
        /// </summary>
        /// <param name="state"></param>
        public void SetButtonsState(bool state)
        {
            SetStatesToAllButton(state);
            // Calls the call back, if any.
            NotifyStateChange();
            // Redraw all.
            Invalidate();
        }



        /// <summary>
        /// -1 means no press is in progress. MouseMove changes buttons only while this holds a
        /// button index.
        /// </summary>
        private int _selectedButton = -1;
        private List<bool> _statesList;
        private List<Bitmap> _imagesEnabledList;
        private List<Bitmap> _imagesDisabledList;

        /// <summary>
        /// Called when this UserControl is loaded.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnOffButtons_Load(object sender, EventArgs e)
        {
            // With these styles and the empty OnPaintBackground, all drawing goes through the
            // Paint handler.
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);

            // The lists are sized from NbButtons when the control loads. NbButtons must therefore
            // be set before Load, and AddImages must be called after it.
            _imagesEnabledList = new List<Bitmap>(_nbButtons);
            _imagesDisabledList = new List<Bitmap>(_nbButtons);

            // Initializes the states list with all buttons "on".
            _statesList = new List<bool>(_nbButtons);
            for (int i = 0; i < _nbButtons; ++i)
            {
                _statesList.Add(true);
            }
        }

        /// <summary>
        /// To avoid flickering at loading.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Do not call the OnPaintBackground br to avoid flickering at Load.
        }

        // Buffer.
        Graphics g;
        BufferedGraphics bg;

        Bitmap usedImage;

        /// <summary>
        /// Called when the UserControl must be redrawn.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnOffButtons_Paint(object sender, PaintEventArgs e)
        {
            // Drawing into an off-screen buffer and rendering it once avoids visible flicker. The
            // buffer is allocated on every paint and disposed at the end.
            // The window's graphics is released with the buffer drawn to it.
            Graphics windowGraphics = this.CreateGraphics();
            bg = BufferedGraphicsManager.Current.Allocate(windowGraphics, this.ClientRectangle);
            g = bg.Graphics;
            g.Clear(this.BackColor);
            
            // Draws the buttons.
            if (_imagesEnabledList.Count >= _nbButtons)     // Some errors occurred with debug. Like, not finding an image for a button.
            {
                // Nothing is drawn until at least NbButtons enabled images have been added. The
                // disabled list is indexed the same way.
                for (int i = 0; i < _nbButtons; ++i)
                {
                    // Buttons overlap by ButtonBorder pixels. With width 20 and border 1, button i
                    // starts at x = 19 * i and is drawn 20 pixels wide.
                    if (_statesList[i])
                        usedImage = _imagesEnabledList[i];
                    else
                        usedImage = _imagesDisabledList[i];

                    // We keep the true width although to offset it, to hide a repetition error in the image. 
                    g.DrawImage(usedImage, 0 + i * (_buttonWidth - _buttonBorder), 0, _buttonWidth, usedImage.Height);
                }
            }
            
            // Draw the buffered back.
            bg.Render();
            

            // Release buffers.
            g.Dispose();
            bg.Dispose();
            windowGraphics.Dispose();

        }


        /// <summary>
        /// Calls it when the mouse is pushed down
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnOffButtons_MouseDown(object sender, MouseEventArgs e)
        {
            // Gets the button number.
            _selectedButton = GetButtonUnderMouse(e);
            // Realize different operations according to the button pressed.
            if (e.Button == MouseButtons.Left)
            {
                // Alternates the button state.
                _statesList[_selectedButton] = !_statesList[_selectedButton];
            }
            else if (e.Button == MouseButtons.Right)
            {
                // A right click solos the button; a left click toggles it.
                SoloButton(_selectedButton);
            }

            // Calls the call back, if any.
            NotifyStateChange();

            // Redraw all.
            Invalidate();
        }

        /// <summary>
        /// Disabled all the buttons except one.
        /// </summary>
        /// <param name="selectedButton"></param>
        private void DisabledAllExceptSelected(int selectedButton)
        {
            // Disabled all the buttons.
            SetStatesToAllButton(false);
            // Activates the selected one.
            _statesList[selectedButton] = true;
        }

        /// <summary>
        /// Solos the button, or enables all if it was already soloed.
        /// </summary>
        /// <param name="noButton"></param>
        private void SoloButton(int noButton)
        {
            // An off button becomes the only one on. An on button that is already the only one on
            // switches all buttons on. Otherwise the button becomes the only one on, so a second
            // right click undoes a solo.
            if (!_statesList[noButton])
            {
                DisabledAllExceptSelected(noButton);
            }
            else
            {
                // Counts the number of states enabled.
                int nbStateEnable = 0;
                for (int i = 0; i < _nbButtons; ++i)
                {
                    if (_statesList[i])
                        ++nbStateEnable;
                }
                // If there is one only.
                if (nbStateEnable == 1)
                {
                    SetStatesToAllButton(true);
                }
                else
                {
                    DisabledAllExceptSelected(noButton);
                }
            }
        }

        /// <summary>
        /// Sets the buttons all in the same state.
        /// </summary>
        /// <param name="state"></param>
        private void SetStatesToAllButton(bool state)
        {
            for (int i = 0; i < _nbButtons; ++i)
            {
                _statesList[i] = state;
            }
        }

        /// <summary>
        /// Called when the mouse button is released. Calls the Call back.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnOffButtons_MouseUp(object sender, MouseEventArgs e)
        {
            // Ends the drag, so later mouse moves without a press change nothing.
            _selectedButton = -1;

            // Calls the call back, if any.
            if (EventEndAction != null)
                EventEndAction();
        }

        /// <summary>
        /// Called when the mouse move over it.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnOffButtons_MouseMove(object sender, MouseEventArgs e)
        {
            // If it is over a button but when the mouse isn't down at first
            if (_selectedButton >= 0 && e.Button == MouseButtons.Left)
            {
                // Dragging copies the pressed button's new state to every button the cursor
                // crosses. For example, pressing an on button turns it off, and dragging turns off
                // each button passed.
                int buttonUnderCursor = GetButtonUnderMouse(e);
                if (buttonUnderCursor != _selectedButton)
                {
                    _statesList[buttonUnderCursor] = _statesList[_selectedButton];

                    // Redraws the control.
                    Invalidate();

                    // Calls the callback if any.
                    NotifyStateChange();
                }
            }
        }

        // Returns the button position from the current mouse position.
        private int GetButtonUnderMouse(MouseEventArgs e)
        {
            // With width 20 and border 1, x = 45 gives 45 / 19 = 2. The result is clamped so drags
            // past either end hit the first or last button. ButtonWidth must differ from
            // ButtonBorder, or this divides by zero.
            int result = e.X / (_buttonWidth - _buttonBorder);
            if (result < 0)
                result = 0;
            else if (result >= _nbButtons)
                result = _nbButtons - 1;
            return result;
        }

        /// <summary>
        /// Calls the Function.
        /// </summary>
        private void NotifyStateChange()
        {
            // Raised on every change, including each button crossed while dragging.
            if (EventStateChange != null)
                EventStateChange();
        }

        /// <summary>
        /// Add some images that represent the blocks, when they are enabled or disabled.
        /// </summary>
        /// <param name="bmp"></param>
        public void AddImages(params Bitmap[] imagesList)
        {
            // Arguments alternate enabled, disabled, enabled..., so button i uses arguments 2i and
            // 2i + 1. With an odd count, the last enabled image has no disabled partner.
            bool enabled = true;
            foreach (Bitmap bmp in imagesList)
            {
                if (enabled)
                    _imagesEnabledList.Add(bmp);
                else
                    _imagesDisabledList.Add(bmp);

                enabled = !enabled;
            }
        }
    }
}
