// Stand-in for Syncfusion's XP menus: a menu of commands. Its items get their UpdateUI before it
// opens; a separator stands before each item whose index is in SeparatorIndices.
using System.Collections.Generic;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools.XPMenus
{
    public class ParentBarItem : BarItem
    {
        public readonly BarItemCollection Items = new BarItemCollection();
        public readonly List<int> SeparatorIndices = new List<int>();

        internal override ToolStripItem CreateMenuItem()
        {
            ToolStripMenuItem menu = new ToolStripMenuItem(Text);
            Bar.AddItems(menu.DropDownItems, Items, SeparatorIndices, false);
            menu.DropDownOpening += (s, e) => { foreach (BarItem item in Items) item.RaiseUpdateUI(); };
            ToolStripItems.Add(menu);
            return menu;
        }
    }
}
