/*
 * Dialog that exports a song as a binary file placed at a chosen hexadecimal start address. The
 * caller must set songToGenerate and songName before showing it, because Load already generates
 * the song to measure it. Each edit of the address box, or toggle of the SFX-only box, re-parses
 * or re-measures and then refreshes the read-only end-address and length boxes. Ok generates the
 * bytes again, writes them to the songName path, reports the outcome in a message box and closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Globalization;

namespace WellaFen
{
    public class GenerateSongForm : Form
    {
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.TextBox generationAddressTextBox;
        private System.Windows.Forms.Label generationAddresslabel;
        private System.Windows.Forms.CheckBox generateSFXOnlyCheckBox;
        private System.Windows.Forms.Label EndAddressLabel;
        private System.Windows.Forms.TextBox generationEndAddressTextBox;
        private System.Windows.Forms.Label invalidAddressLabel;
        private System.Windows.Forms.TextBox songLengthTextBox;
        private System.Windows.Forms.Label songLengthLabel;

        private System.ComponentModel.IContainer components = null;

        public GenerateSongForm()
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
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.generationAddressTextBox = new System.Windows.Forms.TextBox();
            this.generationAddresslabel = new System.Windows.Forms.Label();
            this.generateSFXOnlyCheckBox = new System.Windows.Forms.CheckBox();
            this.EndAddressLabel = new System.Windows.Forms.Label();
            this.generationEndAddressTextBox = new System.Windows.Forms.TextBox();
            this.invalidAddressLabel = new System.Windows.Forms.Label();
            this.songLengthTextBox = new System.Windows.Forms.TextBox();
            this.songLengthLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();

            this.okButton.Location = new System.Drawing.Point(43, 85);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 0;
            this.okButton.Text = "Ok";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);

            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(124, 85);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;

            this.generationAddressTextBox.Location = new System.Drawing.Point(116, 6);
            this.generationAddressTextBox.MaxLength = 4;
            this.generationAddressTextBox.Name = "generationAddressTextBox";
            this.generationAddressTextBox.Size = new System.Drawing.Size(39, 20);
            this.generationAddressTextBox.TabIndex = 2;
            this.generationAddressTextBox.Text = "4000";
            this.generationAddressTextBox.TextChanged += new System.EventHandler(this.generationAddressTextBox_TextChanged);

            this.generationAddresslabel.AutoSize = true;
            this.generationAddresslabel.Location = new System.Drawing.Point(8, 9);
            this.generationAddresslabel.Name = "generationAddresslabel";
            this.generationAddresslabel.Size = new System.Drawing.Size(104, 13);
            this.generationAddresslabel.TabIndex = 2;
            this.generationAddresslabel.Text = "Export Address (hex)";

            this.generateSFXOnlyCheckBox.AutoSize = true;
            this.generateSFXOnlyCheckBox.Location = new System.Drawing.Point(6, 34);
            this.generateSFXOnlyCheckBox.Name = "generateSFXOnlyCheckBox";
            this.generateSFXOnlyCheckBox.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.generateSFXOnlyCheckBox.Size = new System.Drawing.Size(101, 17);
            this.generateSFXOnlyCheckBox.TabIndex = 3;
            this.generateSFXOnlyCheckBox.Text = "Export SFX only";
            this.generateSFXOnlyCheckBox.UseVisualStyleBackColor = true;
            this.generateSFXOnlyCheckBox.CheckedChanged += new System.EventHandler(this.generateSFXOnlyCheckBox_CheckedChanged);

            this.EndAddressLabel.AutoSize = true;
            this.EndAddressLabel.Location = new System.Drawing.Point(159, 9);
            this.EndAddressLabel.Name = "EndAddressLabel";
            this.EndAddressLabel.Size = new System.Drawing.Size(16, 13);
            this.EndAddressLabel.TabIndex = 4;
            this.EndAddressLabel.Text = "to";

            this.generationEndAddressTextBox.Enabled = false;
            this.generationEndAddressTextBox.Location = new System.Drawing.Point(178, 6);
            this.generationEndAddressTextBox.MaxLength = 4;
            this.generationEndAddressTextBox.Name = "generationEndAddressTextBox";
            this.generationEndAddressTextBox.Size = new System.Drawing.Size(39, 20);
            this.generationEndAddressTextBox.TabIndex = 2;

            this.invalidAddressLabel.AutoSize = true;
            this.invalidAddressLabel.ForeColor = System.Drawing.Color.Red;
            this.invalidAddressLabel.Location = new System.Drawing.Point(1, 61);
            this.invalidAddressLabel.Name = "invalidAddressLabel";
            this.invalidAddressLabel.Size = new System.Drawing.Size(228, 13);
            this.invalidAddressLabel.TabIndex = 5;
            this.invalidAddressLabel.Text = "Please enter an address between 0 and FFFF !";

            this.songLengthTextBox.Enabled = false;
            this.songLengthTextBox.Location = new System.Drawing.Point(178, 32);
            this.songLengthTextBox.MaxLength = 4;
            this.songLengthTextBox.Name = "songLengthTextBox";
            this.songLengthTextBox.Size = new System.Drawing.Size(39, 20);
            this.songLengthTextBox.TabIndex = 2;

            this.songLengthLabel.AutoSize = true;
            this.songLengthLabel.Location = new System.Drawing.Point(137, 35);
            this.songLengthLabel.Name = "songLengthLabel";
            this.songLengthLabel.Size = new System.Drawing.Size(40, 13);
            this.songLengthLabel.TabIndex = 4;
            this.songLengthLabel.Text = "Length";

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(230, 117);
            this.Controls.Add(this.invalidAddressLabel);
            this.Controls.Add(this.songLengthLabel);
            this.Controls.Add(this.EndAddressLabel);
            this.Controls.Add(this.generateSFXOnlyCheckBox);
            this.Controls.Add(this.generationAddresslabel);
            this.Controls.Add(this.songLengthTextBox);
            this.Controls.Add(this.generationEndAddressTextBox);
            this.Controls.Add(this.generationAddressTextBox);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GenerateSongForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Export as binary";
            this.Load += new System.EventHandler(this.GenerateSongForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region Getters / Setters

        /// <summary>
        /// Returns the last address that parsed successfully; invalid text in the box leaves it
        /// unchanged.
        /// </summary>
        public int GenerationAddress
        {
            get { return _generationAddress; }
            set { _generationAddress = value; }
        }

        public Song songToGenerate
        {
            set { _song=value; }
        }

        public string songName
        {
            set { _songName=value; }
        }
        #endregion

        private int _generationAddress;
        /// <summary>
        /// Offset of the last generated byte from the start address, that is the byte count minus
        /// one.
        /// </summary>
        private int _songLength;
        private Song _song;
        private string _songName;

        /// <summary>
        /// Kept as fields so the finally block can close whichever of the two was actually opened.
        /// </summary>
        private FileStream exportFileStream;
        private BinaryWriter bWritter;

        private void GenerateSongForm_Load(object sender, EventArgs e)
        {
            //Take data from the address textbox and convert to integer
            interpretGenerationAddressFromUserTextbox();
            //Calculate the song length
            calculateSongLength();
            //Update end address and disaply it
            displayGenerationEndAddressAndLength();
        }

        private void okButton_Click(object sender, EventArgs e)
        {

            bool songExported = false;

            //Generate the song and convert to a list<byte>
            List<byte> generatedSong = GenerateSongClass.GenerateSong(_song,_generationAddress,generateSFXOnlyCheckBox.Checked);

            //Write song
            try
            {
                // FileMode.Create replaces any existing file at the songName path, and
                // FileShare.None keeps other opens out while writing.
                exportFileStream = new FileStream(_songName, FileMode.Create, FileAccess.Write, FileShare.None);
                bWritter = new BinaryWriter(exportFileStream);
                for (int index = 0; index < generatedSong.Count(); index++)
                    bWritter.Write(generatedSong[index]);
                songExported = true;
            }
            catch
            {
                // Any failure while opening or writing is reported by the message box below
                // instead of propagating.
                songExported = false;
            }
            finally
            {//Closing file stream in any cases (success or not)
                
                // Closing the writer first flushes its buffered bytes into the stream before the
                // stream is closed.
                if (bWritter != null)
                    bWritter.Close();
                if (exportFileStream != null)
                    exportFileStream.Close();
            }

            //Displaying messages
            if (songExported == false)
                MessageBox.Show("Unable to write the exported song.", "Export as binary", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            else
                MessageBox.Show("Song successfully exported.", "Export as binary", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
         
            // The dialog closes whether or not the write succeeded.
            Close();
        }

        //Take data from the address textbox and convert it to a 16 bits address
        //If conversion fails, show the invalid address label and disable the Ok button
        public void interpretGenerationAddressFromUserTextbox()
        {
            // MaxLength 4 limits typed input to four hex digits, so a parsed value stays within 0
            // to FFFF; -1 marks text that failed to parse, such as an empty box.
            int generationAddress = ConvertTextTo16BitsNumber(generationAddressTextBox.Text);

            if (generationAddress < 0)
            {
                invalidAddressLabel.Visible = true;
                okButton.Enabled = false;
            }
            else
            {
                invalidAddressLabel.Visible=false;
                okButton.Enabled=true;
                _generationAddress = generationAddress;
            }
        }

        //Calculate the song length
        //if generating SFX only, get the SFX length
        //else the whole song lenth
        private void calculateSongLength()
        {
            // Generates the whole byte list only to count it; for 0x100 bytes, _songLength becomes
            // 0xFF.
            _songLength = GenerateSongClass.GenerateSong(_song,_generationAddress,generateSFXOnlyCheckBox.Checked).Count-1;
        }

        //Displaying calculated end address (based on start address and song length)
        //Also display song length for quick information
        private void displayGenerationEndAddressAndLength()
        {
            // Example: start C000 with _songLength 4FFF gives 10FFF, which wraps below to 0FFF.
            int endAddress = _generationAddress + _songLength;

            //Considering overflow from FFFF to 0000
            if (endAddress > 65535)
                endAddress = endAddress - 65536;

            generationEndAddressTextBox.Text = endAddress.ToString("X4");
            // _songLength is the offset of the last byte: the length is one more.
            songLengthTextBox.Text = (_songLength + 1).ToString("X4");

        }

        //Convert string in hexa
        //Return the converted value (0000h to FFFFH) for no problem
        //else return -1 for invalid value
        private int ConvertTextTo16BitsNumber(string str)
        {
            int address;
            // HexNumber accepts digits 0-9, A-F and a-f with optional surrounding spaces but no 0x
            // prefix; empty or malformed text throws and becomes -1.
            try { address = int.Parse(str, NumberStyles.HexNumber); }
            catch { address = -1; }
            return address;
        }

        //If generate SFX only, calculate new song length and display the new end address
        private void generateSFXOnlyCheckBox_CheckedChanged(object sender, EventArgs e)
        {
                // The checkbox value is passed to GenerateSong, so the length has to be recomputed
                // before the end address is shown.
                calculateSongLength();
                displayGenerationEndAddressAndLength();
        }

        //When generation address cahnged in the textbox: convert it back to a 16 bit address and update the end address and song length
        private void generationAddressTextBox_TextChanged(object sender, EventArgs e)
        {
            // Only the end address is refreshed, not the length; after invalid text the last valid
            // start address is still used.
            interpretGenerationAddressFromUserTextbox();
            displayGenerationEndAddressAndLength();
        }
    }
}
