// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
    public class GridCellsChangingEventArgs : EventArgs
    {
        public GridRangeInfo Range;
        public bool Cancel;
        public GridCellsChangingEventArgs(GridRangeInfo range)
        {
            Range = range;
        }
    }
}
