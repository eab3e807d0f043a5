namespace WellaFen.Components
{
    partial class OnOffButtons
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // OnOffButtons
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "OnOffButtons";
            this.Load += new System.EventHandler(this.OnOffButtons_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.OnOffButtons_Paint);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnOffButtons_MouseMove);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnOffButtons_MouseDown);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnOffButtons_MouseUp);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
