// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
    public class GridCellButtonClickedEventArgs : EventArgs
    {
        public int RowIndex;
        public int ColIndex;
        public int Button;
        public bool Cancel;
        public GridCellButtonClickedEventArgs(int rowIndex, int colIndex, int button)
        {
            RowIndex = rowIndex;
            ColIndex = colIndex;
            Button = button;
        }
    }
}
