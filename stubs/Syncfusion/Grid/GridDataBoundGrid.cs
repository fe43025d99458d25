// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// A grid bound to a DataSet table and its related child tables (see GridModelDataBinder): one row per
    /// data row shown, the expand buttons in the row header, editing writes into the data row.
    /// </summary>
    public class GridDataBoundGrid : GridControlBase
    {
        public GridModelDataBinder Binder;
        public bool IndentHierarchies;

        public GridDataBoundGrid() { Binder = new GridModelDataBinder(this); }

        public object DataSource { get { return Binder.DataSource; } set { Binder.DataSource = value; } }
        public string DataMember { get { return Binder.DataMember; } set { Binder.DataMember = value; } }
        public GridBoundColumnsCollection GridBoundColumns { get { return Binder.InternalColumns; } }

        public event GridRowEventHandler RowExpanding, RowExpanded, RowCollapsing, RowCollapsed;
        public event GridRowRangeEventHandler RowsDeleting;

        public override int GetRowCount() { return Binder.Records.Count; }
        public override int GetColCount() { return Binder.InternalColumns.Count + Binder.FirstFieldColIndex - 1; }
        public override int NameToColIndex(string name) { return Binder.FieldToColIndex(Binder.InternalColumns.IndexOf(name)); }
        protected override int GetRowLevel(int row) { GridBoundRecordState s = Binder.GetRecordStateAtRowIndex(row); return s != null ? s.LevelIndex : 0; }

        protected override GridStyleInfo GetStyleInfo(int row, int col)
        {
            int field = Binder.ColIndexToField(col);
            GridBoundRecordState state = row > 0 ? Binder.GetRecordStateAtRowIndex(row) : null;
            // a row takes the style of its own level's column of that name
            GridBoundColumn column = field > -1 ? Binder.InternalColumns[field] : null;
            if (column != null && state != null && state.GridHierarchyLevel.GridBoundColumns[column.MappingName] != null)
                column = state.GridHierarchyLevel.GridBoundColumns[column.MappingName];
            GridStyleInfo style = column != null ? column.StyleInfo.Clone() : new GridStyleInfo();
            if (!TableStyle.WrapText) style.WrapText = false;
            if (row == 0) { style.Text = field > -1 ? Binder.InternalColumns[field].HeaderText : ""; return style; }
            if (state != null && field > -1)
            {
                string name = Binder.InternalColumns[field].MappingName;
                if (state.Row.Table.Columns.Contains(name) && state.Row.RowState != DataRowState.Deleted && state.Row.RowState != DataRowState.Detached)
                {
                    style.CellValue = state.Row[name];
                    style.Text = style.FormatValue(style.CellValue);
                }
            }
            return style;
        }

        protected override void SetCellValue(int row, int col, object value, Func<bool> cancelled)
        {
            GridBoundRecordState state = Binder.GetRecordStateAtRowIndex(row);
            int field = Binder.ColIndexToField(col);
            if (state == null || field < 0) return;
            DataRow dataRow = state.Row;
            string name = Binder.InternalColumns[field].MappingName;
            Binder.SuspendBinding();
            try
            {
                dataRow.BeginEdit();
                dataRow[name] = value == null || (value is string && (string)value == "" && dataRow.Table.Columns[name].DataType != typeof(string)) ? (object)DBNull.Value : value;
                Model.RaiseCellsChanged(new GridCellsChangedEventArgs(GridRangeInfo.Cell(row, col)));
                if (cancelled()) dataRow.CancelEdit(); else dataRow.EndEdit();
            }
            catch (Exception ex)
            {
                dataRow.CancelEdit();
                MessageBox.Show(ex.Message);
            }
            finally { Binder.ResumeBinding(); }
        }

        #region expand and collapse
        public bool IsExpandedAtRowIndex(int rowIndex) { GridBoundRecordState s = Binder.GetRecordStateAtRowIndex(rowIndex); return s != null && s.Expanded; }

        public void ExpandAtRowIndex(int rowIndex) { SetExpanded(rowIndex, true); }
        public void CollapseAtRowIndex(int rowIndex) { SetExpanded(rowIndex, false); }

        void SetExpanded(int rowIndex, bool expand)
        {
            GridBoundRecordState s = Binder.GetRecordStateAtRowIndex(rowIndex);
            if (s == null || s.Expanded == expand) return;
            GridRowEventArgs e = new GridRowEventArgs(rowIndex);
            GridRowEventHandler before = expand ? RowExpanding : RowCollapsing;
            if (before != null) before(this, e);
            if (e.Cancel) return;
            Binder.SetExpanded(s.Row, expand);
            GridRowEventHandler after = expand ? RowExpanded : RowCollapsed;
            if (after != null) after(this, new GridRowEventArgs(rowIndex));
        }

        public void ExpandAll() { Binder.ExpandAll(true); }
        public void CollapseAll() { Binder.ExpandAll(false); }

        protected override void OnRowHeaderButtonClick(int row)
        {
            GridBoundRecordState s = Binder.GetRecordStateAtRowIndex(row);
            if (s != null && s.HasChildList) SetExpanded(row, !s.Expanded);
        }

        protected override void DrawExpander(Graphics g, int row, Rectangle rc)
        {
            GridBoundRecordState s = Binder.GetRecordStateAtRowIndex(row);
            if (s == null || !s.HasChildList) return;
            Rectangle box = new Rectangle(rc.X + 2, rc.Y + (rc.Height - 9) / 2, 9, 9);
            g.FillRectangle(Brushes.White, box);
            g.DrawRectangle(Pens.Gray, box);
            g.DrawLine(Pens.Black, box.X + 2, box.Y + 4, box.Right - 2, box.Y + 4);
            if (!s.Expanded) g.DrawLine(Pens.Black, box.X + 4, box.Y + 2, box.X + 4, box.Bottom - 2);
        }
        #endregion

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete && !CurrentCell.IsEditing && RowsDeleting != null)
            {
                GridRangeInfoList rows = Selections.GetSelectedRows(true, false);
                if (rows.Count > 0)
                {
                    GridRowRangeEventArgs args = new GridRowRangeEventArgs(rows[0].Top, rows[rows.Count - 1].Bottom);
                    RowsDeleting(this, args);
                    if (!args.Cancel) foreach (GridRangeInfo r in rows) { GridBoundRecordState s = Binder.GetRecordStateAtRowIndex(r.Top); if (s != null) s.Row.Delete(); }
                }
            }
            base.OnKeyDown(e);
        }
    }
}
