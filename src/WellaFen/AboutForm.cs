using System.Windows.Forms;

namespace WellaFen
{
    /// <summary>
    /// The About dialog: the logo, the program and its authors. Kept by the main window and shown
    /// again each time.
    /// </summary>
    public class AboutForm : Form
    {
        private System.Windows.Forms.PictureBox logoPictureBox;
        private System.Windows.Forms.Label productLabel;
        private System.Windows.Forms.Label formatLabel;
        private System.Windows.Forms.Button okButton;

        private System.ComponentModel.IContainer components = null;

        public AboutForm()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.logoPictureBox = new System.Windows.Forms.PictureBox();
            this.productLabel = new System.Windows.Forms.Label();
            this.formatLabel = new System.Windows.Forms.Label();
            this.okButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.logoPictureBox)).BeginInit();
            this.SuspendLayout();

            this.logoPictureBox.Image = WellaFen.Properties.Resources.Logo;
            this.logoPictureBox.Location = new System.Drawing.Point(12, 12);
            this.logoPictureBox.Name = "logoPictureBox";
            this.logoPictureBox.Size = new System.Drawing.Size(64, 64);
            this.logoPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.logoPictureBox.TabStop = false;

            this.productLabel.AutoSize = true;
            this.productLabel.Location = new System.Drawing.Point(90, 16);
            this.productLabel.Name = "productLabel";
            this.productLabel.Text = "WellaFen V1.0 - By Evverix/Peltedex";

            this.formatLabel.AutoSize = true;
            this.formatLabel.Location = new System.Drawing.Point(90, 40);
            this.formatLabel.Name = "formatLabel";
            this.formatLabel.Text = "A music tracker for the AY-3-8912 sound chip.\r\nSongs: " + Song.Song_DefaultFormatVersion + ".";

            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(137, 90);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 0;
            this.okButton.Text = "Ok";
            this.okButton.UseVisualStyleBackColor = true;

            this.AcceptButton = this.okButton;
            this.CancelButton = this.okButton;
            this.ClientSize = new System.Drawing.Size(350, 125);
            this.Controls.Add(this.logoPictureBox);
            this.Controls.Add(this.productLabel);
            this.Controls.Add(this.formatLabel);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "About WellaFen";
            ((System.ComponentModel.ISupportInitialize)(this.logoPictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
