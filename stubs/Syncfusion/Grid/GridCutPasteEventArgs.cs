// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
    public class GridCutPasteEventArgs : EventArgs
    {
        public GridRangeInfoList RangeList;
        public bool ClearCells;
        public int Flags;
        public bool Handled;
        public bool Result;
        public GridCutPasteEventArgs(GridRangeInfoList rangeList, bool clearCells, int flags)
        {
            RangeList = rangeList;
            ClearCells = clearCells;
            Flags = flags;
        }
    }
}
