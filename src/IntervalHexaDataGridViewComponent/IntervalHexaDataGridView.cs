using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using WellaFen.Components;

namespace IntervalHexaDataGridViewComponent
{
    /// <summary>
    /// A grid whose cells hold hexadecimal numbers, each column within its own interval: what the
    /// user types is parsed as hex, brought back into the column's range and written back with the
    /// column's number of digits. One row per item, in order, so rows can't be added, deleted or
    /// sorted by the user. Its vertical bar is its own, so that a row can be centred. Bound to a
    /// DataTable, it adds a text column for each column added to the table, as soon as it is added.
    /// </summary>
    public class IntervalHexaDataGridView : DataGridView
    {
        #region Variables
        private struct ColumnParameters
        {
            public int minValue;
            public int maxValue;
            public int defaultValue;
            public int nbDigitsToDisplay;
        }

        private List<ColumnParameters> _columnsParameters = new List<ColumnParameters>();
        private CustomVerticalScrollBar _verticalBar;
        private int _pointedRow;
        #endregion

        #region Accessors
        /// <summary>The row under the mouse when the last button was pressed (the context menu's row).</summary>
        public int PointedRow { get { return _pointedRow; } }
        #endregion

        public IntervalHexaDataGridView()
        {
            AutoGenerateColumns = false;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            AllowUserToResizeRows = false;
            AllowUserToResizeColumns = false;
            RowHeadersVisible = false;
            ColumnHeadersVisible = false;
            MultiSelect = false;
            SelectionMode = DataGridViewSelectionMode.CellSelect;
            ScrollBars = ScrollBars.None;
        }

        #region Columns
        protected override void OnDataSourceChanged(EventArgs e)
        {
            base.OnDataSourceChanged(e);
            DataTable table = DataSource as DataTable;
            if (table != null)
            {
                table.Columns.CollectionChanged += new CollectionChangeEventHandler(boundColumns_CollectionChanged);
            }
        }

        private void boundColumns_CollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            DataColumn column = e.Element as DataColumn;
            if ((e.Action == CollectionChangeAction.Add) && (column != null))
            {
                DataGridViewTextBoxColumn gridColumn = new DataGridViewTextBoxColumn();
                gridColumn.Name = column.ColumnName;
                gridColumn.DataPropertyName = column.ColumnName;
                Columns.Add(gridColumn);
            }
        }

        /// <summary>
        /// Gives the interval and the number of digits of the next column: called once per column,
        /// in the order of the columns.
        /// </summary>
        public void AddColumnParameters(int minValue, int maxValue, int defaultValue, int nbDigitsToDisplay)
        {
            ColumnParameters parameters;
            parameters.minValue = minValue;
            parameters.maxValue = maxValue;
            parameters.defaultValue = defaultValue;
            parameters.nbDigitsToDisplay = nbDigitsToDisplay;
            _columnsParameters.Add(parameters);
        }

        /// <summary>
        /// When an edit ends, the typed text is parsed as hex (with a leading '-' for negative
        /// numbers), clamped into the column's interval and written back with the column's digits,
        /// before the edit is reported. Text that is no number gives the column's default.
        /// </summary>
        protected override void OnCellEndEdit(DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && e.ColumnIndex < _columnsParameters.Count)
            {
                ColumnParameters parameters = _columnsParameters[e.ColumnIndex];
                DataGridViewCell cell = Rows[e.RowIndex].Cells[e.ColumnIndex];
                int value;
                if (!TryParseHexa(Convert.ToString(cell.Value), out value))
                {
                    value = parameters.defaultValue;
                }
                value = Math.Min(Math.Max(value, parameters.minValue), parameters.maxValue);
                string digits = Math.Abs(value).ToString("X" + parameters.nbDigitsToDisplay);
                cell.Value = (value < 0) ? "-" + digits : digits;
            }
            base.OnCellEndEdit(e);
        }

        /// <summary>The number a cell shows; 0 when it shows none.</summary>
        public int GetCellNumber(int row, int column)
        {
            int value;
            return TryParseHexa(Convert.ToString(Rows[row].Cells[column].Value), out value) ? value : 0;
        }

        private static bool TryParseHexa(string text, out int value)
        {
            text = text.Trim();
            bool negative = text.StartsWith("-");
            bool parsed = Int32.TryParse(negative ? text.Substring(1) : text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value);
            value = negative ? -value : value;
            return parsed;
        }
        #endregion

        #region Vertical bar
        /// <summary>
        /// Puts the grid's own vertical bar on its right side; it scrolls the rows.
        /// </summary>
        public void SetVerticalBar()
        {
            _verticalBar = new CustomVerticalScrollBar();
            _verticalBar.Minimum = 0;
            _verticalBar.ValueChanged += new EventHandler(verticalBar_ValueChanged);
            Controls.Add(_verticalBar);
            ResizeVerticalBar();
        }

        /// <summary>
        /// Puts the bar along the grid's right side, and sets its range from the rows and the
        /// number of them that fit in the grid.
        /// </summary>
        public void ResizeVerticalBar()
        {
            if (_verticalBar != null)
            {
                _verticalBar.Bounds = new System.Drawing.Rectangle(ClientSize.Width - _verticalBar.Width, 0, _verticalBar.Width, ClientSize.Height);
                int nbRowsDisplayed = Math.Max(1, DisplayedRowCount(false));
                _verticalBar.LargeChange = nbRowsDisplayed;
                _verticalBar.Maximum = Math.Max(0, RowCount - 1);
                _verticalBar.Enabled = RowCount > nbRowsDisplayed;
                SynchronizeVerticalBar();
            }
        }

        /// <summary>
        /// Makes the row current (in the same column) and scrolls so that it stands in the middle
        /// of the grid, or as near as the ends allow.
        /// </summary>
        public void SetVerticalCentering(int row)
        {
            if (row >= 0 && row < RowCount)
            {
                if (CurrentCell != null && CurrentCell.RowIndex != row)
                {
                    CurrentCell = Rows[row].Cells[CurrentCell.ColumnIndex];
                }
                int nbRowsDisplayed = Math.Max(1, DisplayedRowCount(false));
                FirstDisplayedScrollingRowIndex = Math.Max(0, Math.Min(row - nbRowsDisplayed / 2, RowCount - nbRowsDisplayed));
                ResizeVerticalBar();
            }
        }

        public void SetVerticalCentering()
        {
            if (CurrentCell != null)
            {
                SetVerticalCentering(CurrentCell.RowIndex);
            }
        }

        private void verticalBar_ValueChanged(object sender, EventArgs e)
        {
            if (_verticalBar.Value < RowCount && FirstDisplayedScrollingRowIndex != _verticalBar.Value)
            {
                FirstDisplayedScrollingRowIndex = _verticalBar.Value;
            }
        }

        private void SynchronizeVerticalBar()
        {
            int first = Math.Max(0, FirstDisplayedScrollingRowIndex);
            if (_verticalBar != null && first <= _verticalBar.Maximum && _verticalBar.Value != first)
            {
                _verticalBar.Value = first;
            }
        }

        protected override void OnScroll(ScrollEventArgs e)
        {
            base.OnScroll(e);
            SynchronizeVerticalBar();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // Without the built-in bar, the wheel scrolls through the own bar: three rows a notch.
            if (_verticalBar != null && RowCount > 0)
            {
                int first = Math.Max(0, FirstDisplayedScrollingRowIndex) - Math.Sign(e.Delta) * 3;
                FirstDisplayedScrollingRowIndex = Math.Max(0, Math.Min(first, RowCount - 1));
                SynchronizeVerticalBar();
            }
        }
        #endregion

        protected override void OnMouseDown(MouseEventArgs e)
        {
            _pointedRow = HitTest(e.X, e.Y).RowIndex;
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Mono's grid lets a key (End, Right, Tab) move the current cell onto the hidden columns
        /// past the last shown one, which leaves no current cell: the cell then stays where it was.
        /// </summary>
        protected override bool ProcessDataGridViewKey(KeyEventArgs e)
        {
            DataGridViewCell cell = CurrentCell;
            bool processed = base.ProcessDataGridViewKey(e);
            if (CurrentCell == null && cell != null)
            {
                CurrentCell = cell;
            }
            return processed;
        }
    }
}
