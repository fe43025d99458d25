// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
    public class GridQueryCoveredRangeEventArgs : EventArgs
    {
        public int RowIndex;
        public int ColIndex;
        public GridRangeInfo Range = GridRangeInfo.Empty;
        public bool Handled;
        public GridQueryCoveredRangeEventArgs(int rowIndex, int colIndex)
        {
            RowIndex = rowIndex;
            ColIndex = colIndex;
        }
    }
}
