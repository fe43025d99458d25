// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
using System.Drawing;

namespace Syncfusion.Windows.Forms.Grid
{
    public class GridViewLayout
    {
        GridControlBase m_Grid;
        public GridViewLayout(GridControlBase grid) { m_Grid = grid; }
        public int LastVisibleRow { get { return System.Math.Min(m_Grid.Model.RowCount, m_Grid.TopRowIndex + m_Grid.VisibleRowCount - 1); } }
        public Point RowColToPoint(int row, int col) { return m_Grid.CellRectangle(row, col).Location; }
        public Rectangle RangeInfoToRectangle(GridRangeInfo range)
        {
            Rectangle a = m_Grid.CellRectangle(range.Top, range.Left), b = m_Grid.CellRectangle(range.Bottom, range.Right);
            return Rectangle.Union(a, b);
        }
    }
}
