// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
    public class GridQueryDragColumnHeaderEventArgs : EventArgs
    {
        public int Column;
        public int InsertBeforeColumn;
        public GridQueryDragColumnHeaderReason Reason;
        public bool AllowDrag = true;
        public GridQueryDragColumnHeaderEventArgs(int column, int insertBeforeColumn, GridQueryDragColumnHeaderReason reason)
        {
            Column = column;
            InsertBeforeColumn = insertBeforeColumn;
            Reason = reason;
        }
    }
}
