namespace WellaFen
{
    partial class ExportAsWAVSetupForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.sampleRateRadioButton3 = new System.Windows.Forms.RadioButton();
            this.sampleRategroupBox = new System.Windows.Forms.GroupBox();
            this.sampleRateRadioButton1 = new System.Windows.Forms.RadioButton();
            this.sampleRateRadioButton2 = new System.Windows.Forms.RadioButton();
            this.nbChannelsGroupBox = new System.Windows.Forms.GroupBox();
            this.nbChannelsRadioButton2 = new System.Windows.Forms.RadioButton();
            this.nbChannelsRadioButton1 = new System.Windows.Forms.RadioButton();
            this.bitRateGroupBox = new System.Windows.Forms.GroupBox();
            this.bitRateRadioButton1 = new System.Windows.Forms.RadioButton();
            this.bitRateRadioButton2 = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.OKButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.exportProgressBar = new System.Windows.Forms.ProgressBar();
            this.sampleRategroupBox.SuspendLayout();
            this.nbChannelsGroupBox.SuspendLayout();
            this.bitRateGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // sampleRateRadioButton3
            // 
            this.sampleRateRadioButton3.AutoSize = true;
            this.sampleRateRadioButton3.Checked = true;
            this.sampleRateRadioButton3.Location = new System.Drawing.Point(12, 65);
            this.sampleRateRadioButton3.Name = "sampleRateRadioButton3";
            this.sampleRateRadioButton3.Size = new System.Drawing.Size(71, 17);
            this.sampleRateRadioButton3.TabIndex = 2;
            this.sampleRateRadioButton3.TabStop = true;
            this.sampleRateRadioButton3.Text = "44100 Hz";
            this.sampleRateRadioButton3.UseVisualStyleBackColor = true;
            // 
            // sampleRategroupBox
            // 
            this.sampleRategroupBox.Controls.Add(this.sampleRateRadioButton1);
            this.sampleRategroupBox.Controls.Add(this.sampleRateRadioButton2);
            this.sampleRategroupBox.Controls.Add(this.sampleRateRadioButton3);
            this.sampleRategroupBox.Location = new System.Drawing.Point(12, 32);
            this.sampleRategroupBox.Name = "sampleRategroupBox";
            this.sampleRategroupBox.Size = new System.Drawing.Size(93, 92);
            this.sampleRategroupBox.TabIndex = 1;
            this.sampleRategroupBox.TabStop = false;
            this.sampleRategroupBox.Text = "Sample Rate";
            // 
            // sampleRateRadioButton1
            // 
            this.sampleRateRadioButton1.AutoSize = true;
            this.sampleRateRadioButton1.Location = new System.Drawing.Point(12, 22);
            this.sampleRateRadioButton1.Name = "sampleRateRadioButton1";
            this.sampleRateRadioButton1.Size = new System.Drawing.Size(71, 17);
            this.sampleRateRadioButton1.TabIndex = 0;
            this.sampleRateRadioButton1.Text = "11025 Hz";
            this.sampleRateRadioButton1.UseVisualStyleBackColor = true;
            // 
            // sampleRateRadioButton2
            // 
            this.sampleRateRadioButton2.AutoSize = true;
            this.sampleRateRadioButton2.Location = new System.Drawing.Point(12, 43);
            this.sampleRateRadioButton2.Name = "sampleRateRadioButton2";
            this.sampleRateRadioButton2.Size = new System.Drawing.Size(71, 17);
            this.sampleRateRadioButton2.TabIndex = 1;
            this.sampleRateRadioButton2.Text = "22050 Hz";
            this.sampleRateRadioButton2.UseVisualStyleBackColor = true;
            // 
            // nbChannelsGroupBox
            // 
            this.nbChannelsGroupBox.Controls.Add(this.nbChannelsRadioButton2);
            this.nbChannelsGroupBox.Controls.Add(this.nbChannelsRadioButton1);
            this.nbChannelsGroupBox.Location = new System.Drawing.Point(189, 32);
            this.nbChannelsGroupBox.Name = "nbChannelsGroupBox";
            this.nbChannelsGroupBox.Size = new System.Drawing.Size(72, 70);
            this.nbChannelsGroupBox.TabIndex = 2;
            this.nbChannelsGroupBox.TabStop = false;
            this.nbChannelsGroupBox.Text = "Channels";
            // 
            // nbChannelsRadioButton2
            // 
            this.nbChannelsRadioButton2.AutoSize = true;
            this.nbChannelsRadioButton2.Checked = true;
            this.nbChannelsRadioButton2.Location = new System.Drawing.Point(7, 43);
            this.nbChannelsRadioButton2.Name = "nbChannelsRadioButton2";
            this.nbChannelsRadioButton2.Size = new System.Drawing.Size(56, 17);
            this.nbChannelsRadioButton2.TabIndex = 1;
            this.nbChannelsRadioButton2.TabStop = true;
            this.nbChannelsRadioButton2.Text = "Stereo";
            this.nbChannelsRadioButton2.UseVisualStyleBackColor = true;
            // 
            // nbChannelsRadioButton1
            // 
            this.nbChannelsRadioButton1.AutoSize = true;
            this.nbChannelsRadioButton1.Location = new System.Drawing.Point(7, 20);
            this.nbChannelsRadioButton1.Name = "nbChannelsRadioButton1";
            this.nbChannelsRadioButton1.Size = new System.Drawing.Size(52, 17);
            this.nbChannelsRadioButton1.TabIndex = 0;
            this.nbChannelsRadioButton1.TabStop = true;
            this.nbChannelsRadioButton1.Text = "Mono";
            this.nbChannelsRadioButton1.UseVisualStyleBackColor = true;
            // 
            // bitRateGroupBox
            // 
            this.bitRateGroupBox.Controls.Add(this.bitRateRadioButton1);
            this.bitRateGroupBox.Controls.Add(this.bitRateRadioButton2);
            this.bitRateGroupBox.Location = new System.Drawing.Point(111, 32);
            this.bitRateGroupBox.Name = "bitRateGroupBox";
            this.bitRateGroupBox.Size = new System.Drawing.Size(72, 70);
            this.bitRateGroupBox.TabIndex = 2;
            this.bitRateGroupBox.TabStop = false;
            this.bitRateGroupBox.Text = "Bit Rate";
            // 
            // bitRateRadioButton1
            // 
            this.bitRateRadioButton1.AutoSize = true;
            this.bitRateRadioButton1.Location = new System.Drawing.Point(6, 22);
            this.bitRateRadioButton1.Name = "bitRateRadioButton1";
            this.bitRateRadioButton1.Size = new System.Drawing.Size(50, 17);
            this.bitRateRadioButton1.TabIndex = 0;
            this.bitRateRadioButton1.Text = "8 bits";
            this.bitRateRadioButton1.UseVisualStyleBackColor = true;
            // 
            // bitRateRadioButton2
            // 
            this.bitRateRadioButton2.AutoSize = true;
            this.bitRateRadioButton2.Checked = true;
            this.bitRateRadioButton2.Location = new System.Drawing.Point(6, 43);
            this.bitRateRadioButton2.Name = "bitRateRadioButton2";
            this.bitRateRadioButton2.Size = new System.Drawing.Size(56, 17);
            this.bitRateRadioButton2.TabIndex = 1;
            this.bitRateRadioButton2.TabStop = true;
            this.bitRateRadioButton2.Text = "16 bits";
            this.bitRateRadioButton2.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(189, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Please choose the output parameters :";
            // 
            // OKButton
            // 
            this.OKButton.Location = new System.Drawing.Point(56, 168);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(75, 23);
            this.OKButton.TabIndex = 0;
            this.OKButton.Text = "Export";
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(137, 168);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // exportProgressBar
            // 
            this.exportProgressBar.Location = new System.Drawing.Point(12, 134);
            this.exportProgressBar.Name = "exportProgressBar";
            this.exportProgressBar.Size = new System.Drawing.Size(249, 23);
            this.exportProgressBar.TabIndex = 5;
            // 
            // ExportAsWAVSetupForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            // The caption comes before the client size: without a control box, Mono keeps the
            // window's size, not its client size, when a caption is added later, cutting the buttons.
            this.Text = "Export as WAV";
            this.ClientSize = new System.Drawing.Size(269, 197);
            this.ControlBox = false;
            this.Controls.Add(this.exportProgressBar);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.bitRateGroupBox);
            this.Controls.Add(this.nbChannelsGroupBox);
            this.Controls.Add(this.sampleRategroupBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExportAsWAVSetupForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Load += new System.EventHandler(this.ExportAsWAVSetupForm_Load);
            this.sampleRategroupBox.ResumeLayout(false);
            this.sampleRategroupBox.PerformLayout();
            this.nbChannelsGroupBox.ResumeLayout(false);
            this.nbChannelsGroupBox.PerformLayout();
            this.bitRateGroupBox.ResumeLayout(false);
            this.bitRateGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.RadioButton sampleRateRadioButton3;
        private System.Windows.Forms.GroupBox sampleRategroupBox;
        private System.Windows.Forms.RadioButton sampleRateRadioButton1;
        private System.Windows.Forms.RadioButton sampleRateRadioButton2;
        private System.Windows.Forms.GroupBox nbChannelsGroupBox;
        private System.Windows.Forms.RadioButton nbChannelsRadioButton2;
        private System.Windows.Forms.RadioButton nbChannelsRadioButton1;
        private System.Windows.Forms.GroupBox bitRateGroupBox;
        private System.Windows.Forms.RadioButton bitRateRadioButton1;
        private System.Windows.Forms.RadioButton bitRateRadioButton2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button OKButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.ProgressBar exportProgressBar;
    }
}
