// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
using System.Text;

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>The cells of ranges as text: tab between cells, a new line after each row.</summary>
    public class GridModelTextDataExchange
    {
        GridModel m_Model;
        public GridModelTextDataExchange(GridModel model) { m_Model = model; }

        public bool CopyTextToBuffer(out string buffer, GridRangeInfoList rangeList, out int nRows, out int nCols)
        {
            StringBuilder sb = new StringBuilder();
            nRows = nCols = 0;
            foreach (GridRangeInfo range in rangeList)
            {
                GridRangeInfo r = range.ExpandRange(1, 2, m_Model.RowCount, m_Model.ColCount);
                for (int row = r.Top; row <= r.Bottom; row++)
                {
                    int cols = 0;
                    for (int col = r.Left; col <= r.Right; col++)
                    {
                        if (m_Model.Cols.Hidden[col] || m_Model.ColWidths[col] == 0) continue;
                        if (cols++ > 0) sb.Append('\t');
                        sb.Append(m_Model[row, col].Text);
                    }
                    sb.Append("\r\n");
                    nRows++;
                    nCols = System.Math.Max(nCols, cols);
                }
            }
            buffer = sb.ToString();
            return nRows > 0;
        }
    }
}
