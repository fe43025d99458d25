// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
using System.Collections.Generic;
using System.Drawing;

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>Column widths, by index or by the mapping name of a bound column.</summary>
    public class GridModelRowColSizeIndexer
    {
        GridModel m_Model;
        Dictionary<int, int> m_Sizes = new Dictionary<int, int>();
        public int DefaultSize = 100;
        public GridModelRowColSizeIndexer(GridModel model) { m_Model = model; }

        public int this[int index]
        {
            get { int s; return m_Sizes.TryGetValue(index, out s) ? s : (index == 1 ? 16 : DefaultSize); }
            set
            {
                m_Sizes[index] = value;
                m_Model.RaiseColWidthsChanged(new GridRowColSizeChangedEventArgs(index, index));
                m_Model.Grid.Invalidate();
            }
        }
        public int this[string name]
        {
            get { int i = m_Model.NameToColIndex(name); return i > -1 ? this[i] : 0; }
            set { int i = m_Model.NameToColIndex(name); if (i > -1) this[i] = value; }
        }

        /// <summary>Widens the columns of the range to their longest text.</summary>
        public void ResizeToFit(GridRangeInfo range)
        {
            using (Graphics g = m_Model.Grid.CreateGraphics())
            {
                for (int c = System.Math.Max(range.Left, 0); c <= System.Math.Min(range.Right, m_Model.ColCount); c++)
                {
                    float width = 20;
                    for (int r = 0; r <= m_Model.RowCount; r++)
                    {
                        GridStyleInfo style = m_Model.Grid.GetViewStyleInfo(r, c);
                        width = System.Math.Max(width, g.MeasureString(style.Text, style.GdipFont).Width + 8);
                    }
                    this[c] = (int)width;
                }
            }
        }
    }
}
