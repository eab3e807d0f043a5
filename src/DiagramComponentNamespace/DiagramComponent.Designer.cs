namespace DiagramComponentNamespace
{
    partial class DiagramComponent
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // DiagramComponent
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.Name = "DiagramComponent";
            this.Load += new System.EventHandler(this.DiagramComponent_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.DiagramComponent_Paint);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.DiagramComponent_MouseMove);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DiagramComponent_MouseDown);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.DiagramComponent_MouseUp);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
