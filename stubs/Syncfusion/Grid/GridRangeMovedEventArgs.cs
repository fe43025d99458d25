// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
    public class GridRangeMovedEventArgs : EventArgs
    {
        public int From;
        public int To;
        public int Count;
        public GridRangeMovedEventArgs(int from, int to, int count)
        {
            From = from;
            To = to;
            Count = count;
        }
    }
}
