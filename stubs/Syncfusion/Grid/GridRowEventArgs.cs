// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
    public class GridRowEventArgs : EventArgs
    {
        public int RowIndex;
        public bool Cancel;
        public GridRowEventArgs(int rowIndex)
        {
            RowIndex = rowIndex;
        }
    }
}
