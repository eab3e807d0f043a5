/*
 * Fixed-size modal dialog where the user picks an interleaved or non-interleaved register layout
 * for a YM export. Export returns DialogResult.OK and Cancel returns DialogResult.Cancel, also
 * through Enter and Escape.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WellaFen
{
    public class ExportAsYmSetupForm : Form
    {
        private System.Windows.Forms.Button exportButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.GroupBox exportOptionsBox;
        private System.Windows.Forms.TextBox InterleavedTextBox;
        private System.Windows.Forms.TextBox nonInterleavedTextBox;
        private System.Windows.Forms.RadioButton nonInterleavedRadioButton;
        /// <summary>
        /// Public so the caller can read the chosen layout after the dialog closes; it starts
        /// checked.
        /// </summary>
        public System.Windows.Forms.RadioButton interleavedRadioButton;

        private System.ComponentModel.IContainer components = null;

        public ExportAsYmSetupForm()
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
            this.exportButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.exportOptionsBox = new System.Windows.Forms.GroupBox();
            this.InterleavedTextBox = new System.Windows.Forms.TextBox();
            this.nonInterleavedTextBox = new System.Windows.Forms.TextBox();
            this.nonInterleavedRadioButton = new System.Windows.Forms.RadioButton();
            this.interleavedRadioButton = new System.Windows.Forms.RadioButton();
            this.exportOptionsBox.SuspendLayout();
            this.SuspendLayout();

            this.exportButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.exportButton.Location = new System.Drawing.Point(53, 153);
            this.exportButton.Name = "exportButton";
            this.exportButton.Size = new System.Drawing.Size(75, 23);
            this.exportButton.TabIndex = 0;
            this.exportButton.Text = "Export";
            this.exportButton.UseVisualStyleBackColor = true;

            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(134, 153);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;

            this.exportOptionsBox.Controls.Add(this.InterleavedTextBox);
            this.exportOptionsBox.Controls.Add(this.nonInterleavedTextBox);
            this.exportOptionsBox.Controls.Add(this.nonInterleavedRadioButton);
            this.exportOptionsBox.Controls.Add(this.interleavedRadioButton);
            this.exportOptionsBox.Location = new System.Drawing.Point(12,12);
            this.exportOptionsBox.Name = "exportOptionsBox";
            this.exportOptionsBox.Size = new System.Drawing.Size(248, 130);
            this.exportOptionsBox.TabIndex = 2;
            this.exportOptionsBox.TabStop = false;
            this.exportOptionsBox.Text = "Options";


            this.InterleavedTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.InterleavedTextBox.Location = new System.Drawing.Point(30, 37);
            this.InterleavedTextBox.Multiline = true;
            this.InterleavedTextBox.Name = "InterleavedTextBox";
            this.InterleavedTextBox.ReadOnly = true;
            this.InterleavedTextBox.Size = new System.Drawing.Size(205, 39);
            this.InterleavedTextBox.TabIndex = 1;
            this.InterleavedTextBox.TabStop = false;
            this.InterleavedTextBox.Text = "The compression ratio is higher when using LHA. Each register stream is encoded one after the other.";
            
            this.nonInterleavedTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.nonInterleavedTextBox.Location = new System.Drawing.Point(31, 94);
            this.nonInterleavedTextBox.Multiline = true;
            this.nonInterleavedTextBox.Name = "nonInterleavedTextBox";
            this.nonInterleavedTextBox.ReadOnly = true;
            this.nonInterleavedTextBox.Size = new System.Drawing.Size(202, 32);
            this.nonInterleavedTextBox.TabIndex = 3;
            this.nonInterleavedTextBox.TabStop = false;
            this.nonInterleavedTextBox.Text = "Data is stored registers per registers. Some converters needs this format.";

            this.nonInterleavedRadioButton.AutoSize = true;
            this.nonInterleavedRadioButton.Location = new System.Drawing.Point(12, 77);
            this.nonInterleavedRadioButton.Name = "nonInterleavedRadioButton";
            this.nonInterleavedRadioButton.Size = new System.Drawing.Size(101, 17);
            this.nonInterleavedRadioButton.TabIndex = 2;
            this.nonInterleavedRadioButton.Text = "Non Interleaved";
            this.nonInterleavedRadioButton.UseVisualStyleBackColor = true;

            this.interleavedRadioButton.AutoSize = true;
            this.interleavedRadioButton.Checked = true;
            this.interleavedRadioButton.Location = new System.Drawing.Point(12, 20);
            this.interleavedRadioButton.Name = "interleavedRadioButton";
            this.interleavedRadioButton.Size = new System.Drawing.Size(78, 17);
            this.interleavedRadioButton.TabIndex = 0;
            this.interleavedRadioButton.TabStop = true;
            this.interleavedRadioButton.Text = "Interleaved";
            this.interleavedRadioButton.UseVisualStyleBackColor = true;


            this.AcceptButton = this.exportButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(272, 187);
            this.Controls.Add(this.exportOptionsBox);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.exportButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExportAsYmSetupForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Export As YM";
            this.exportOptionsBox.ResumeLayout(false);
            this.exportOptionsBox.PerformLayout();
            this.ResumeLayout(false);
            
        }
        #endregion
    }
}
