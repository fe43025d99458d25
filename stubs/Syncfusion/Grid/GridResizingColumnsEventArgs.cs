// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
    public class GridResizingColumnsEventArgs : EventArgs
    {
        public GridRangeInfo Columns;
        public GridResizeCellsReason Reason;
        public bool Cancel;
        public int Width;
        public GridResizingColumnsEventArgs(GridRangeInfo columns, GridResizeCellsReason reason)
        {
            Columns = columns;
            Reason = reason;
        }
    }
}
