// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
using System.ComponentModel;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>The current cell of a grid: moving it, and editing its value in the cell's control.</summary>
    public class GridCurrentCell
    {
        GridControlBase m_Grid;
        bool m_bEditing, m_bCancelled;
        public int RowIndex, ColIndex;
        public GridCurrentCell(GridControlBase grid) { m_Grid = grid; }

        public bool IsEditing { get { return m_bEditing; } }
        public GridCellRendererBase Renderer { get { return m_Grid.CellRenderers[m_Grid.GetViewStyleInfo(RowIndex, ColIndex).CellType]; } }
        public GridCellModelBase Model { get { return Renderer.Model; } }
        public bool HasCurrentCell { get { return RowIndex > 0 && ColIndex > 0; } }

        public bool MoveTo(int row, int col) { return MoveTo(row, col, GridSetCurrentCellOptions.ScrollInView); }
        public bool MoveTo(int row, int col, GridSetCurrentCellOptions options)
        {
            if ((options & GridSetCurrentCellOptions.OnlyIfInBounds) != 0 && (row < 1 || row > m_Grid.Model.RowCount || col < 1 || col > m_Grid.Model.ColCount)) return false;
            row = System.Math.Max(0, System.Math.Min(row, m_Grid.Model.RowCount));
            col = System.Math.Max(0, System.Math.Min(col, m_Grid.Model.ColCount));
            if (row == RowIndex && col == ColIndex) return true;
            GridCurrentCellMovingEventArgs moving = new GridCurrentCellMovingEventArgs(row, col, options);
            m_Grid.RaiseCurrentCellMoving(moving);
            if (moving.Cancel || !EndEdit())
            {
                m_Grid.RaiseCurrentCellMoveFailed(new GridCurrentCellMoveFailedEventArgs(row, col));
                return false;
            }
            GridCurrentCellActivatingEventArgs activating = new GridCurrentCellActivatingEventArgs(row, col);
            m_Grid.RaiseCurrentCellActivating(activating);
            if (activating.Cancel) return false;
            RowIndex = activating.RowIndex; ColIndex = activating.ColIndex;
            if ((options & GridSetCurrentCellOptions.ScrollInView) != 0) m_Grid.ScrollCellInView(RowIndex, ColIndex);
            if ((options & GridSetCurrentCellOptions.SetFocus) != 0) m_Grid.Focus();
            m_Grid.RaiseCurrentCellMoved(new GridCurrentCellMovedEventArgs(options));
            m_Grid.Invalidate();
            return true;
        }

        /// <summary>Starts editing the current cell (not a read-only one); the grid's CurrentCellStartEditing may refuse.</summary>
        public bool BeginEdit()
        {
            if (m_bEditing || !HasCurrentCell) return m_bEditing;
            GridStyleInfo style = m_Grid.GetViewStyleInfo(RowIndex, ColIndex);
            if (style.ReadOnly || !style.Enabled || m_Grid.Model.ReadOnly) return false;
            CancelEventArgs e = new CancelEventArgs();
            m_Grid.RaiseCurrentCellStartEditing(e);
            if (e.Cancel) return false;
            m_bEditing = true;
            m_Grid.ShowEditControl(Renderer.Control, style, RowIndex, ColIndex);
            return true;
        }

        /// <summary>Takes the edited text into the cell; false when the change was refused.</summary>
        public bool EndEdit()
        {
            if (!m_bEditing) return true;
            string text = Renderer.ControlText;
            m_bEditing = false;
            m_bCancelled = false;
            m_Grid.HideEditControl(Renderer.Control);
            m_Grid.CommitCellText(RowIndex, ColIndex, text, () => m_bCancelled);
            m_Grid.RaiseCurrentCellEditingComplete();
            // In this stub EndEdit returns true in every case, whereas Syncfusion's EndEdit can
            // return false when the cell's new value fails validation.
            return true;
        }

        public bool ConfirmChanges() { return EndEdit(); }

        /// <summary>Drops the edit; called while the grid takes a change in, it reverts the change.</summary>
        public void CancelEdit()
        {
            m_bCancelled = true;
            if (m_bEditing)
            {
                m_bEditing = false;
                m_Grid.HideEditControl(Renderer.Control);
            }
        }

        public bool Deactivate(bool discardChanges)
        {
            if (discardChanges) CancelEdit(); else EndEdit();
            m_Grid.RaiseDeactivated();
            return true;
        }
    }
}
