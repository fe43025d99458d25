// Stand-in for Syncfusion's XP menus (not served: paid licence), over Windows Forms tool strips.
using System;

namespace Syncfusion.Windows.Forms.Tools.XPMenus
{
    public class ListBarItemClickedEventArgs : EventArgs
    {
        public int IndexClicked;
        public ListBarItemClickedEventArgs(int indexClicked) { IndexClicked = indexClicked; }
    }
}
