using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace WellaFen.Components
{
    public class VolumeEqualizer : UserControl
    {
        Bitmap _bitmapOn;
        Bitmap _bitmapOff;
        Bitmap _bitmapHard;
        Bitmap _bitmapNoiseOn;
        Bitmap _bitmapNoiseOff;


        public Bitmap BitmapOn 
        { 
            get { return this._bitmapOn; }
            set { this._bitmapOn = value; }
        }

        public Bitmap BitmapOff 
        { 
            get { return this._bitmapOff; }
            set { this._bitmapOff = value; }
        }
        
        public Bitmap BitmapHard 
        { 
            get { return this._bitmapHard; }
            set { this._bitmapHard = value; }
        }

        public Bitmap BitmapNoiseOn 
        { 
            get { return this._bitmapNoiseOn; }
            set { this._bitmapNoiseOn = value; }
        }

        public Bitmap BitmapNoiseOff 
        { 
            get { return this._bitmapNoiseOff; }
            set { this._bitmapNoiseOff = value; }
        }

        private System.Drawing.Graphics g;
        private System.Drawing.BufferedGraphics bg;
        private Bitmap usedBitmapEqualizer;

        /// <summary>
        ///   Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///   Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing && (backgroundBrush != null))
            {
                backgroundBrush.Dispose();
            }
            base.Dispose(disposing);            
        }

        #region Code généré par le Concepteur de composants

        /// <summary>
        ///   Required method for Designer support - do not modify
        ///   the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // VolumeEqualizer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.Name = "VolumeEqualizer";
            this.Size = new System.Drawing.Size(30, 50);
            this.Load += new System.EventHandler(this.VolumeEqualizer_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.VolumeEqualizer_Paint);
            this.ResumeLayout(false);
        }
   
        #endregion


        private int _volume = 0;
        private int _noise = 0;
        private int _spaceBetweenEqualizerAndNoise = 4;

        /// <summary>
        /// Sets the space between equalizer and noise.
        /// </summary>
        public int SpaceBetweenEqualizerAndNoise
        {
            get { return _spaceBetweenEqualizerAndNoise; }
            set { _spaceBetweenEqualizerAndNoise = value; }
        }


        public VolumeEqualizer()
        {
            InitializeComponent();
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);          
        }


        private void VolumeEqualizer_Load(object sender, EventArgs e)
        {
            // Built once from BackColor, so later BackColor changes do not reach the gap fill.
            backgroundBrush = new SolidBrush(this.BackColor);
        }

        /// <summary>
        /// Left empty so the background is never erased; the paint handler has to cover every pixel
        /// itself.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {

        }

        private Brush backgroundBrush;

        private void VolumeEqualizer_Paint(object sender, PaintEventArgs e)
        {
            // Nothing is drawn until the on, off and hard bitmaps are set; the noise pair is
            // optional.
            if (_bitmapOff != null && _bitmapOn != null && _bitmapHard != null)
            {
                // Drawing goes to an off-screen buffer, and Render copies it to the control in one
                // step.
                // The window's graphics is released with the buffer drawn to it.
                Graphics windowGraphics = this.CreateGraphics();
                bg = BufferedGraphicsManager.Current.Allocate(windowGraphics, this.ClientRectangle);
                g = bg.Graphics;

                // Volumes above 15 show the whole hard bitmap instead of a partial bar.
                if (_volume > 15)
                    g.DrawImage(_bitmapHard, 0, 0, _bitmapHard.Width, _bitmapHard.Height);
                else
                {
                    int lineToRedrawOnMiddle = 15 - _volume;

                    // Each volume step is one fifteenth of the off bitmap height. With height 60
                    // and volume 10 there are 5 off steps and y = 20: off rows above y, on rows
                    // from y down. Multiplying first keeps a height that is not a multiple of 15
                    // whole.
                    int y = lineToRedrawOnMiddle * _bitmapOff.Height / 15;

                    if (lineToRedrawOnMiddle > 0)
                        g.DrawImageUnscaledAndClipped(_bitmapOff, new Rectangle(0, 0, _bitmapOff.Width, y));

                    if (_volume > 0)
                        g.DrawImage(_bitmapOn, new Rectangle(0, y, _bitmapOn.Width, _bitmapOn.Height - y), new Rectangle(0, y, _bitmapOn.Width, _bitmapOn.Height - y), GraphicsUnit.Pixel);
                }

                // The gap is painted here because background erasing is disabled.
                if (_spaceBetweenEqualizerAndNoise > 0)
                    g.FillRectangle(backgroundBrush, 0, _bitmapOn.Height, this.Width, _spaceBetweenEqualizerAndNoise);

                // Is there a noise?
                if (_bitmapNoiseOff != null && _bitmapNoiseOn != null)
                {
                    usedBitmapEqualizer = (_noise > 0) ? _bitmapNoiseOn : _bitmapNoiseOff;
                    // The noise image sits below the on bitmap plus the gap, so the on bitmap
                    // height sets where it goes.
                    g.DrawImage(usedBitmapEqualizer, 0, _bitmapOn.Height + _spaceBetweenEqualizerAndNoise, usedBitmapEqualizer.Width, usedBitmapEqualizer.Height);
                }

                bg.Render();
                g.Dispose();
                bg.Dispose();
                windowGraphics.Dispose();
            }
        }


        public void setVolumeAndNoise(int volume, int noise)
        {
            // Repaints only when a value changes, so repeated identical updates trigger no redraw.
            if (_volume != volume || _noise != noise)
            {
                _volume = volume;
                _noise = noise;

                Invalidate();
            }
        }

    }
}
