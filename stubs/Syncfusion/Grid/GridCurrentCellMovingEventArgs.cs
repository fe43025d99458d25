// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
    public class GridCurrentCellMovingEventArgs : EventArgs
    {
        public int RowIndex;
        public int ColIndex;
        public GridSetCurrentCellOptions Options;
        public bool Cancel;
        public GridCurrentCellMovingEventArgs(int rowIndex, int colIndex, GridSetCurrentCellOptions options)
        {
            RowIndex = rowIndex;
            ColIndex = colIndex;
            Options = options;
        }
    }
}
