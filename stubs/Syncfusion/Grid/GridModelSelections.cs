// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>The selected ranges of a grid; changes go through the model's SelectionChanging and SelectionChanged events (a range added by code has no click range).</summary>
    public class GridModelSelections
    {
        GridModel m_Model;
        public GridRangeInfoList Ranges = new GridRangeInfoList();
        public GridModelSelections(GridModel model) { m_Model = model; }

        public void Add(GridRangeInfo range)
        {
            if (range == null || range.IsEmpty) return;
            GridSelectionChangingEventArgs e = new GridSelectionChangingEventArgs(range, GridRangeInfo.Empty, GridSelectionReason.SelectRange);
            m_Model.RaiseSelectionChanging(e);
            if (e.Cancel) return;
            Ranges.Add(range);
            m_Model.RaiseSelectionChanged(new GridSelectionChangedEventArgs(range, GridSelectionReason.SetCurrentCell));
        }

        public void Clear(bool clearCurrentCell) { Clear(); }

        public void Clear()
        {
            if (Ranges.Count == 0) return;
            Ranges.Clear();
            m_Model.RaiseSelectionChanged(new GridSelectionChangedEventArgs(GridRangeInfo.Empty, GridSelectionReason.SelectRange));
        }

        /// <summary>The selected rows, each as a range of one row (with the current cell's row when nothing is selected and considerCurrentCell is set).</summary>
        public GridRangeInfoList GetSelectedRows(bool bRangeRowsOnly, bool considerCurrentCell)
        {
            GridRangeInfoList list = new GridRangeInfoList();
            foreach (GridRangeInfo r in Ranges) if (!bRangeRowsOnly || r.IsRows || r.IsTable) list.Add(r);
            if (list.Count == 0 && considerCurrentCell && m_Model.Grid.CurrentCell.RowIndex > 0) list.Add(GridRangeInfo.Row(m_Model.Grid.CurrentCell.RowIndex));
            return list.GetRowRanges(m_Model.RowCount);
        }
    }
}
