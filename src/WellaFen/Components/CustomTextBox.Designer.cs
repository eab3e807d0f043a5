using System.Windows.Forms;

namespace WellaFen.Components
{
    class CustomTextBox : TextBox
    {
        public delegate void DelegateValidateValue(System.Windows.Forms.KeyEventArgs exitKeyEventArgs);
        public event DelegateValidateValue EventValidateValue;


        public CustomTextBox()
        {
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CustomTextBox_KeyDown);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.ResumeLayout(false);
        }

        private void CustomTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter:
                case Keys.Escape:
                case Keys.Left:
                case Keys.Up:
                case Keys.Right:
                case Keys.Down:
                    if (EventValidateValue != null)
                        EventValidateValue(e);
                    break;
                default:
                    break;
            }
        }
    }
}
