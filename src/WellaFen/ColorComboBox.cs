/*
 * Shows a drop-down list of solid color swatches. Colors are kept in a list parallel to the combo
 * box items, so each item index picks its color for drawing and for the color passed to
 * EventColorChanged when the selection changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace WellaFen
{
    class ColorComboBox : ComboBox
    {
        private List<Color> colorList;
        private SolidBrush brush;
        public delegate void DelegateColorChanged(Color color);
        public event DelegateColorChanged EventColorChanged;
        public ColorComboBox()

        {
            this.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.DrawItem += new DrawItemEventHandler(this.ColorComboBox_DrawItem);
            this.SelectedIndexChanged += new System.EventHandler(this.ColorComboBox_SelectedIndexChanged);
            colorList = new List<Color>();
            this.Items.Clear();
        }
        public  void AddColorItem(Color color)
        {
            colorList.Add(color);
            // The item is only a placeholder that keeps the item count equal to the color count;
            // its value is never drawn.
            this.Items.Add(0);
        }

        private void ColorComboBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            int index = e.Index;
            // Index is -1 when the box draws with nothing selected, so nothing is painted then.
            if (index >= 0 && index < colorList.Count())
            {
                brush = new System.Drawing.SolidBrush(colorList[e.Index]);
                e.Graphics.FillRectangle(brush, e.Bounds);
                brush.Dispose();
            }
        }
        private void ColorComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Handlers get the color at the same index as the chosen item.
            if(EventColorChanged!=null)
                EventColorChanged(colorList[this.SelectedIndex]);          
        }
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.ResumeLayout(false);

        }

    }
}
