namespace WellaFen
{
    partial class SongInformation
    {
        /// <summary>
        /// Variable nécessaire au concepteur.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Nettoyage des ressources utilisées.
        /// </summary>
        /// <param name="disposing">true si les ressources managées doivent être supprimées ; sinon, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code généré par le Concepteur Windows Form

        /// <summary>
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            this.songNameLabel = new System.Windows.Forms.Label();
            this.authorLabel = new System.Windows.Forms.Label();
            this.commentsLabel = new System.Windows.Forms.Label();
            this.beginningSpeedLabel = new System.Windows.Forms.Label();
            this.formatLabel = new System.Windows.Forms.Label();
            this.songNameTextBox = new System.Windows.Forms.TextBox();
            this.authorTextBox = new System.Windows.Forms.TextBox();
            this.commentsTextBox = new System.Windows.Forms.TextBox();
            this.formatTextBox = new System.Windows.Forms.TextBox();
            this.beginningSpeedNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.highlightLabel = new System.Windows.Forms.Label();
            this.highlightComboBox = new System.Windows.Forms.ComboBox();
            this.sampleChannelNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.sampleChannelLabel = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.dosNameTextBox = new System.Windows.Forms.TextBox();
            this.masterClockGroupBox = new System.Windows.Forms.GroupBox();
            this.freqCustomTextBox = new System.Windows.Forms.TextBox();
            this.freqCustomRadioButton = new System.Windows.Forms.RadioButton();
            this.freq2MhzRadioButton = new System.Windows.Forms.RadioButton();
            this.freq1_7734MhzRadioButton = new System.Windows.Forms.RadioButton();
            this.freq1_75MhzRadioButton = new System.Windows.Forms.RadioButton();
            this.freq1MhzRadioButton = new System.Windows.Forms.RadioButton();
            this.durationTextBox = new System.Windows.Forms.TextBox();
            this.durationLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.beginningSpeedNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sampleChannelNumericUpDown)).BeginInit();
            this.masterClockGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // songNameLabel
            // 
            this.songNameLabel.AutoSize = true;
            this.songNameLabel.Location = new System.Drawing.Point(12, 13);
            this.songNameLabel.Name = "songNameLabel";
            this.songNameLabel.Size = new System.Drawing.Size(63, 13);
            this.songNameLabel.TabIndex = 3;
            this.songNameLabel.Text = "Song Name";
            // 
            // authorLabel
            // 
            this.authorLabel.AutoSize = true;
            this.authorLabel.Location = new System.Drawing.Point(12, 41);
            this.authorLabel.Name = "authorLabel";
            this.authorLabel.Size = new System.Drawing.Size(38, 13);
            this.authorLabel.TabIndex = 0;
            this.authorLabel.Text = "Author";
            // 
            // commentsLabel
            // 
            this.commentsLabel.AutoSize = true;
            this.commentsLabel.Location = new System.Drawing.Point(12, 70);
            this.commentsLabel.Name = "commentsLabel";
            this.commentsLabel.Size = new System.Drawing.Size(56, 13);
            this.commentsLabel.TabIndex = 0;
            this.commentsLabel.Text = "Comments";
            // 
            // beginningSpeedLabel
            // 
            this.beginningSpeedLabel.AutoSize = true;
            this.beginningSpeedLabel.Location = new System.Drawing.Point(210, 189);
            this.beginningSpeedLabel.Name = "beginningSpeedLabel";
            this.beginningSpeedLabel.Size = new System.Drawing.Size(63, 13);
            this.beginningSpeedLabel.TabIndex = 0;
            this.beginningSpeedLabel.Text = "Initial speed";
            // 
            // formatLabel
            // 
            this.formatLabel.AutoSize = true;
            this.formatLabel.Location = new System.Drawing.Point(234, 108);
            this.formatLabel.Name = "formatLabel";
            this.formatLabel.Size = new System.Drawing.Size(39, 13);
            this.formatLabel.TabIndex = 0;
            this.formatLabel.Text = "Format";
            // 
            // songNameTextBox
            // 
            this.songNameTextBox.Location = new System.Drawing.Point(82, 10);
            this.songNameTextBox.Name = "songNameTextBox";
            this.songNameTextBox.Size = new System.Drawing.Size(335, 20);
            this.songNameTextBox.TabIndex = 2;
            this.songNameTextBox.TextChanged += new System.EventHandler(this.songNameTextBox_TextChanged);
            // 
            // authorTextBox
            // 
            this.authorTextBox.Location = new System.Drawing.Point(82, 38);
            this.authorTextBox.Name = "authorTextBox";
            this.authorTextBox.Size = new System.Drawing.Size(335, 20);
            this.authorTextBox.TabIndex = 3;
            this.authorTextBox.TextChanged += new System.EventHandler(this.authorTextBox_TextChanged);
            // 
            // commentsTextBox
            // 
            this.commentsTextBox.Location = new System.Drawing.Point(82, 67);
            this.commentsTextBox.Name = "commentsTextBox";
            this.commentsTextBox.Size = new System.Drawing.Size(335, 20);
            this.commentsTextBox.TabIndex = 4;
            this.commentsTextBox.TextChanged += new System.EventHandler(this.commentsTextBox_TextChanged);
            // 
            // formatTextBox
            // 
            this.formatTextBox.Enabled = false;
            this.formatTextBox.Location = new System.Drawing.Point(275, 105);
            this.formatTextBox.Name = "formatTextBox";
            this.formatTextBox.Size = new System.Drawing.Size(106, 20);
            this.formatTextBox.TabIndex = 5;
            this.formatTextBox.TextChanged += new System.EventHandler(this.formatTextBox_TextChanged);
            // 
            // beginningSpeedNumericUpDown
            // 
            this.beginningSpeedNumericUpDown.Hexadecimal = true;
            this.beginningSpeedNumericUpDown.Location = new System.Drawing.Point(275, 186);
            this.beginningSpeedNumericUpDown.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.beginningSpeedNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.beginningSpeedNumericUpDown.Name = "beginningSpeedNumericUpDown";
            this.beginningSpeedNumericUpDown.Size = new System.Drawing.Size(40, 20);
            this.beginningSpeedNumericUpDown.TabIndex = 8;
            this.beginningSpeedNumericUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.beginningSpeedNumericUpDown.ValueChanged += new System.EventHandler(this.beginningSpeedNumericUpDown_ValueChanged);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(227, 248);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(136, 248);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 0;
            this.okButton.Text = "Ok";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // highlightLabel
            // 
            this.highlightLabel.AutoSize = true;
            this.highlightLabel.Location = new System.Drawing.Point(226, 215);
            this.highlightLabel.Name = "highlightLabel";
            this.highlightLabel.Size = new System.Drawing.Size(48, 13);
            this.highlightLabel.TabIndex = 0;
            this.highlightLabel.Text = "Highlight";
            // 
            // highlightComboBox
            // 
            this.highlightComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.highlightComboBox.FormattingEnabled = true;
            this.highlightComboBox.Location = new System.Drawing.Point(275, 212);
            this.highlightComboBox.Name = "highlightComboBox";
            this.highlightComboBox.Size = new System.Drawing.Size(40, 21);
            this.highlightComboBox.TabIndex = 9;
            this.highlightComboBox.SelectedIndexChanged += new System.EventHandler(this.highlightComboBox_SelectedIndexChanged);
            // 
            // sampleChannelNumericUpDown
            // 
            this.sampleChannelNumericUpDown.Location = new System.Drawing.Point(275, 159);
            this.sampleChannelNumericUpDown.Maximum = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.sampleChannelNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.sampleChannelNumericUpDown.Name = "sampleChannelNumericUpDown";
            this.sampleChannelNumericUpDown.Size = new System.Drawing.Size(33, 20);
            this.sampleChannelNumericUpDown.TabIndex = 7;
            this.sampleChannelNumericUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.sampleChannelNumericUpDown.ValueChanged += new System.EventHandler(this.sampleChannelNumericUpDown_ValueChanged);
            // 
            // sampleChannelLabel
            // 
            this.sampleChannelLabel.AutoSize = true;
            this.sampleChannelLabel.Location = new System.Drawing.Point(207, 162);
            this.sampleChannelLabel.Name = "sampleChannelLabel";
            this.sampleChannelLabel.Size = new System.Drawing.Size(66, 13);
            this.sampleChannelLabel.TabIndex = 0;
            this.sampleChannelLabel.Text = "Spl. channel";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(214, 136);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(59, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "DOS name";
            // 
            // dosNameTextBox
            // 
            this.dosNameTextBox.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.dosNameTextBox.Location = new System.Drawing.Point(275, 132);
            this.dosNameTextBox.MaxLength = 8;
            this.dosNameTextBox.Name = "dosNameTextBox";
            this.dosNameTextBox.Size = new System.Drawing.Size(72, 20);
            this.dosNameTextBox.TabIndex = 6;
            this.dosNameTextBox.TextChanged += new System.EventHandler(this.dosNameTextBox_TextChanged);
            // 
            // masterClockGroupBox
            // 
            this.masterClockGroupBox.Controls.Add(this.freqCustomTextBox);
            this.masterClockGroupBox.Controls.Add(this.freqCustomRadioButton);
            this.masterClockGroupBox.Controls.Add(this.freq2MhzRadioButton);
            this.masterClockGroupBox.Controls.Add(this.freq1_7734MhzRadioButton);
            this.masterClockGroupBox.Controls.Add(this.freq1_75MhzRadioButton);
            this.masterClockGroupBox.Controls.Add(this.freq1MhzRadioButton);
            this.masterClockGroupBox.Location = new System.Drawing.Point(15, 98);
            this.masterClockGroupBox.Name = "masterClockGroupBox";
            this.masterClockGroupBox.Size = new System.Drawing.Size(182, 140);
            this.masterClockGroupBox.TabIndex = 11;
            this.masterClockGroupBox.TabStop = false;
            this.masterClockGroupBox.Text = "Master Clock";
            // 
            // freqCustomTextBox
            // 
            this.freqCustomTextBox.Location = new System.Drawing.Point(79, 109);
            this.freqCustomTextBox.MaxLength = 10;
            this.freqCustomTextBox.Name = "freqCustomTextBox";
            this.freqCustomTextBox.Size = new System.Drawing.Size(79, 20);
            this.freqCustomTextBox.TabIndex = 5;
            this.freqCustomTextBox.TextChanged += new System.EventHandler(this.freqCustomTextBox_TextChanged);
            // 
            // freqCustomRadioButton
            // 
            this.freqCustomRadioButton.AutoSize = true;
            this.freqCustomRadioButton.Location = new System.Drawing.Point(15, 111);
            this.freqCustomRadioButton.Name = "freqCustomRadioButton";
            this.freqCustomRadioButton.Size = new System.Drawing.Size(60, 17);
            this.freqCustomRadioButton.TabIndex = 4;
            this.freqCustomRadioButton.TabStop = true;
            this.freqCustomRadioButton.Text = "Custom";
            this.freqCustomRadioButton.UseVisualStyleBackColor = true;
            this.freqCustomRadioButton.CheckedChanged += new System.EventHandler(this.freqCustomRadioButton_CheckedChanged);
            // 
            // freq2MhzRadioButton
            // 
            this.freq2MhzRadioButton.AutoSize = true;
            this.freq2MhzRadioButton.Location = new System.Drawing.Point(15, 88);
            this.freq2MhzRadioButton.Name = "freq2MhzRadioButton";
            this.freq2MhzRadioButton.Size = new System.Drawing.Size(98, 17);
            this.freq2MhzRadioButton.TabIndex = 3;
            this.freq2MhzRadioButton.TabStop = true;
            this.freq2MhzRadioButton.Text = "2Mhz (Atari ST)";
            this.freq2MhzRadioButton.UseVisualStyleBackColor = true;
            this.freq2MhzRadioButton.CheckedChanged += new System.EventHandler(this.freq2MhzRadioButton_CheckedChanged);
            // 
            // freq1_7734MhzRadioButton
            // 
            this.freq1_7734MhzRadioButton.AutoSize = true;
            this.freq1_7734MhzRadioButton.Location = new System.Drawing.Point(15, 65);
            this.freq1_7734MhzRadioButton.Name = "freq1_7734MhzRadioButton";
            this.freq1_7734MhzRadioButton.Size = new System.Drawing.Size(160, 17);
            this.freq1_7734MhzRadioButton.TabIndex = 2;
            this.freq1_7734MhzRadioButton.TabStop = true;
            this.freq1_7734MhzRadioButton.Text = "1,7734Mhz (Spectrum/MSX)";
            this.freq1_7734MhzRadioButton.UseVisualStyleBackColor = true;
            this.freq1_7734MhzRadioButton.CheckedChanged += new System.EventHandler(this.freq1_7734MhzRadioButton_CheckedChanged);
            // 
            // freq1_75MhzRadioButton
            // 
            this.freq1_75MhzRadioButton.AutoSize = true;
            this.freq1_75MhzRadioButton.Location = new System.Drawing.Point(15, 42);
            this.freq1_75MhzRadioButton.Name = "freq1_75MhzRadioButton";
            this.freq1_75MhzRadioButton.Size = new System.Drawing.Size(149, 17);
            this.freq1_75MhzRadioButton.TabIndex = 1;
            this.freq1_75MhzRadioButton.TabStop = true;
            this.freq1_75MhzRadioButton.Text = "1,75Mhz (Pentagon 128K)";
            this.freq1_75MhzRadioButton.UseVisualStyleBackColor = true;
            this.freq1_75MhzRadioButton.CheckedChanged += new System.EventHandler(this.freq1_75MhzRadioButton_CheckedChanged);
            // 
            // freq1MhzRadioButton
            // 
            this.freq1MhzRadioButton.AutoSize = true;
            this.freq1MhzRadioButton.Location = new System.Drawing.Point(15, 19);
            this.freq1MhzRadioButton.Name = "freq1MhzRadioButton";
            this.freq1MhzRadioButton.Size = new System.Drawing.Size(122, 17);
            this.freq1MhzRadioButton.TabIndex = 0;
            this.freq1MhzRadioButton.TabStop = true;
            this.freq1MhzRadioButton.Text = "1Mhz (Amstrad CPC)";
            this.freq1MhzRadioButton.UseVisualStyleBackColor = true;
            this.freq1MhzRadioButton.TextChanged += new System.EventHandler(this.freq1MhzRadioButton_TextChanged);
            // 
            // durationTextBox
            // 
            this.durationTextBox.Enabled = false;
            this.durationTextBox.Location = new System.Drawing.Point(354, 212);
            this.durationTextBox.Name = "durationTextBox";
            this.durationTextBox.Size = new System.Drawing.Size(63, 20);
            this.durationTextBox.TabIndex = 12;
            this.durationTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // durationLabel
            // 
            this.durationLabel.AutoSize = true;
            this.durationLabel.Location = new System.Drawing.Point(349, 196);
            this.durationLabel.Name = "durationLabel";
            this.durationLabel.Size = new System.Drawing.Size(73, 13);
            this.durationLabel.TabIndex = 13;
            this.durationLabel.Text = "Song duration";
            // 
            // SongInformation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(434, 279);
            this.Controls.Add(this.durationLabel);
            this.Controls.Add(this.durationTextBox);
            this.Controls.Add(this.masterClockGroupBox);
            this.Controls.Add(this.highlightComboBox);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.sampleChannelNumericUpDown);
            this.Controls.Add(this.beginningSpeedNumericUpDown);
            this.Controls.Add(this.formatTextBox);
            this.Controls.Add(this.commentsTextBox);
            this.Controls.Add(this.authorTextBox);
            this.Controls.Add(this.dosNameTextBox);
            this.Controls.Add(this.songNameTextBox);
            this.Controls.Add(this.highlightLabel);
            this.Controls.Add(this.formatLabel);
            this.Controls.Add(this.sampleChannelLabel);
            this.Controls.Add(this.beginningSpeedLabel);
            this.Controls.Add(this.commentsLabel);
            this.Controls.Add(this.authorLabel);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.songNameLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SongInformation";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Song information";
            this.Load += new System.EventHandler(this.SongInformation_Load);
            ((System.ComponentModel.ISupportInitialize)(this.beginningSpeedNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sampleChannelNumericUpDown)).EndInit();
            this.masterClockGroupBox.ResumeLayout(false);
            this.masterClockGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label songNameLabel;
        private System.Windows.Forms.Label authorLabel;
        private System.Windows.Forms.Label commentsLabel;
        private System.Windows.Forms.Label beginningSpeedLabel;
        private System.Windows.Forms.Label formatLabel;
        private System.Windows.Forms.TextBox songNameTextBox;
        private System.Windows.Forms.TextBox authorTextBox;
        private System.Windows.Forms.TextBox commentsTextBox;
        private System.Windows.Forms.TextBox formatTextBox;
        private System.Windows.Forms.NumericUpDown beginningSpeedNumericUpDown;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Label highlightLabel;
        private System.Windows.Forms.ComboBox highlightComboBox;
        private System.Windows.Forms.NumericUpDown sampleChannelNumericUpDown;
        private System.Windows.Forms.Label sampleChannelLabel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox dosNameTextBox;
        private System.Windows.Forms.GroupBox masterClockGroupBox;
        private System.Windows.Forms.TextBox freqCustomTextBox;
        private System.Windows.Forms.RadioButton freqCustomRadioButton;
        private System.Windows.Forms.RadioButton freq2MhzRadioButton;
        private System.Windows.Forms.RadioButton freq1_7734MhzRadioButton;
        private System.Windows.Forms.RadioButton freq1_75MhzRadioButton;
        private System.Windows.Forms.RadioButton freq1MhzRadioButton;
        private System.Windows.Forms.TextBox durationTextBox;
        private System.Windows.Forms.Label durationLabel;
    }
}
