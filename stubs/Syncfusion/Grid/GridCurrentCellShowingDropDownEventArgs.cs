// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
    public class GridCurrentCellShowingDropDownEventArgs : EventArgs
    {
        public Size Size;
        public bool Cancel;
        public GridCurrentCellShowingDropDownEventArgs(Size size)
        {
            Size = size;
        }
    }
}
