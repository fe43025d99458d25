// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
    public class GridDrawCellDisplayTextEventArgs : EventArgs
    {
        public Graphics Graphics;
        public string DisplayText;
        public Rectangle TextRectangle;
        public GridStyleInfo Style;
        public int RowIndex;
        public int ColIndex;
        public bool Cancel;
        public GridDrawCellDisplayTextEventArgs(Graphics graphics, string displayText, Rectangle textRectangle, GridStyleInfo style, int rowIndex, int colIndex)
        {
            Graphics = graphics;
            DisplayText = displayText;
            TextRectangle = textRectangle;
            Style = style;
            RowIndex = rowIndex;
            ColIndex = colIndex;
        }
    }
}
