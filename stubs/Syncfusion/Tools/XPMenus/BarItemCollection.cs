// Stand-in for Syncfusion's XP menus: the items of a bar, a menu or a bar manager.
using System.Collections.Generic;

namespace Syncfusion.Windows.Forms.Tools.XPMenus
{
    public class BarItemCollection : List<BarItem>
    {
    }
}
