// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
using System;
using System.ComponentModel;

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>The data side of a grid: sizes, hidden columns, options, selections, cell types and the change events.</summary>
    public class GridModel
    {
        public GridControlBase Grid;
        public GridModelOptions Options = new GridModelOptions();
        public GridModelRowColOperations Rows, Cols;
        public GridModelRowColSizeIndexer ColWidths;
        public GridModelSelections Selections;
        public GridModelCommandManager CommandStack = new GridModelCommandManager();
        public GridCellModelCollection CellModels;
        public GridModelTextDataExchange TextDataExchange;
        public GridModelCutPaste CutPaste;
        public bool ReadOnly;
        int m_Suspend;

        public GridModel(GridControlBase grid)
        {
            Grid = grid;
            Rows = new GridModelRowColOperations(this);
            Cols = new GridModelRowColOperations(this);
            ColWidths = new GridModelRowColSizeIndexer(this);
            Selections = new GridModelSelections(this);
            CellModels = new GridCellModelCollection(this);
            TextDataExchange = new GridModelTextDataExchange(this);
            CutPaste = new GridModelCutPaste(this);
        }

        /// <summary>
        /// RowCount and ColCount are read-only here and are taken from the grid's GetRowCount and
        /// GetColCount, whereas Syncfusion's GridModel lets RowCount and ColCount be set to size
        /// the grid.
        /// </summary>
        public int RowCount { get { return Grid.GetRowCount(); } }
        public int ColCount { get { return Grid.GetColCount(); } }
        public int NameToColIndex(string name) { return Grid.NameToColIndex(name); }
        public GridStyleInfo this[int row, int col] { get { return Grid.GetViewStyleInfo(row, col); } }

        public void BeginInit() { }
        public void EndInit() { }
        public void SuspendChangeEvents() { m_Suspend++; }
        public void ResumeChangeEvents() { if (m_Suspend > 0) m_Suspend--; }
        public bool ChangeEventsSuspended { get { return m_Suspend > 0; } }

        public event GridQueryCellInfoEventHandler QueryCellInfo;
        public event GridQueryCoveredRangeEventHandler QueryCoveredRange;
        public event GridCellsChangingEventHandler CellsChanging;
        public event GridCellsChangedEventHandler CellsChanged;
        public event GridCutPasteEventHandler ClipboardCopy;
        public event GridCutPasteEventHandler ClipboardPaste;
        public event GridRowColSizeChangedEventHandler ColWidthsChanged;
        public event GridRowColHiddenEventHandler ColsHidden;
        public event GridRowColHidingEventHandler ColsHiding;
        public event GridRangeMovedEventHandler ColsMoved;
        public event GridRangeMovingEventHandler ColsMoving;
        public event GridSelectionChangedEventHandler SelectionChanged;
        public event GridSelectionChangingEventHandler SelectionChanging;
        public event CancelEventHandler QueryDragDropMoveClearCells;

        public void RaiseQueryCellInfo(GridQueryCellInfoEventArgs e) { if (QueryCellInfo != null) QueryCellInfo(this, e); }
        public void RaiseQueryCoveredRange(GridQueryCoveredRangeEventArgs e) { if (QueryCoveredRange != null) QueryCoveredRange(this, e); }
        public void RaiseCellsChanging(GridCellsChangingEventArgs e) { if (CellsChanging != null && m_Suspend == 0) CellsChanging(this, e); }
        public void RaiseCellsChanged(GridCellsChangedEventArgs e) { if (CellsChanged != null && m_Suspend == 0) CellsChanged(this, e); }
        public void RaiseClipboardCopy(GridCutPasteEventArgs e) { if (ClipboardCopy != null) ClipboardCopy(this, e); }
        public void RaiseClipboardPaste(GridCutPasteEventArgs e) { if (ClipboardPaste != null) ClipboardPaste(this, e); }
        public void RaiseColWidthsChanged(GridRowColSizeChangedEventArgs e) { if (ColWidthsChanged != null && m_Suspend == 0) ColWidthsChanged(this, e); }
        public void RaiseColsHidden(GridRowColHiddenEventArgs e) { if (ColsHidden != null && m_Suspend == 0) ColsHidden(this, e); }
        public void RaiseColsHiding(GridRowColHidingEventArgs e) { if (ColsHiding != null && m_Suspend == 0) ColsHiding(this, e); }
        public void RaiseColsMoved(GridRangeMovedEventArgs e) { if (ColsMoved != null) ColsMoved(this, e); }
        public void RaiseColsMoving(GridRangeMovingEventArgs e) { if (ColsMoving != null) ColsMoving(this, e); }
        public void RaiseSelectionChanged(GridSelectionChangedEventArgs e) { if (SelectionChanged != null) SelectionChanged(this, e); Grid.Invalidate(); }
        public void RaiseSelectionChanging(GridSelectionChangingEventArgs e) { if (SelectionChanging != null) SelectionChanging(this, e); }
        public void RaiseQueryDragDropMoveClearCells(CancelEventArgs e) { if (QueryDragDropMoveClearCells != null) QueryDragDropMoveClearCells(this, e); }
    }
}
