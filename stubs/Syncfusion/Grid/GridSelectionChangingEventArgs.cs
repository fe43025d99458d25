// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
    public class GridSelectionChangingEventArgs : EventArgs
    {
        public GridRangeInfo Range;
        public GridRangeInfo ClickRange;
        public GridSelectionReason Reason;
        public bool Cancel;
        public GridSelectionChangingEventArgs(GridRangeInfo range, GridRangeInfo clickRange, GridSelectionReason reason)
        {
            Range = range;
            ClickRange = clickRange;
            Reason = reason;
        }
    }
}
