// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
    public class GridRowColHidingEventArgs : EventArgs
    {
        public int From;
        public int To;
        public bool Cancel;
        public GridRowColHidingEventArgs(int from, int to)
        {
            From = from;
            To = to;
        }
    }
}
