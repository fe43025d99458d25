// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
    public class GridCurrentCellControlKeyMessageEventArgs : EventArgs
    {
        public Message Msg;
        public Keys KeyData;
        public bool Handled;
        public bool Result;
        public GridCurrentCellControlKeyMessageEventArgs(Message msg, Keys keyData)
        {
            Msg = msg;
            KeyData = keyData;
        }
    }
}
