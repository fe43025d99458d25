// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
    public class GridDrawCellEventArgs : EventArgs
    {
        public Graphics Graphics;
        public Rectangle Bounds;
        public GridStyleInfo Style;
        public int RowIndex;
        public int ColIndex;
        public bool Cancel;
        public GridDrawCellEventArgs(Graphics graphics, Rectangle bounds, GridStyleInfo style, int rowIndex, int colIndex)
        {
            Graphics = graphics;
            Bounds = bounds;
            Style = style;
            RowIndex = rowIndex;
            ColIndex = colIndex;
        }
    }
}
