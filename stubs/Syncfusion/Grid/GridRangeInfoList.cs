// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
using System.Collections.Generic;

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>A list of ranges; the last one added is the active range.</summary>
    public class GridRangeInfoList : List<GridRangeInfo>
    {
        public GridRangeInfo ActiveRange { get { return Count > 0 ? this[Count - 1] : GridRangeInfo.Empty; } }

        public bool AnyRangeIntersects(GridRangeInfo range) { return Exists(r => r.IntersectsWith(range)); }
        public bool AnyRangeContains(GridRangeInfo range) { return Exists(r => r.Contains(range)); }

        /// <summary>The rows that the ranges touch, each as a range of one row, top to bottom.</summary>
        public GridRangeInfoList GetRowRanges(int rowCount)
        {
            SortedSet<int> rows = new SortedSet<int>();
            foreach (GridRangeInfo r in this)
                for (int i = r.Top; i <= System.Math.Min(r.Bottom, rowCount); i++) rows.Add(i);
            GridRangeInfoList list = new GridRangeInfoList();
            foreach (int i in rows) list.Add(GridRangeInfo.Row(i));
            return list;
        }
    }
}
