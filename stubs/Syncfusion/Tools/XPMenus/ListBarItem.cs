// Stand-in for Syncfusion's XP menus (not served: paid licence), over Windows Forms tool strips.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools.XPMenus
{
    /// <summary>
    /// A list of commands in a menu, one per caption (such as the recently used files); a click on one
    /// raises Click with a ListBarItemClickedEventArgs that tells its index. Tags holds an object per caption.
    /// </summary>
    public class ListBarItem : BarItem
    {
        public StringCollection ChildCaptions = new StringCollection();
        public ArrayList Tags = new ArrayList();
        public new event EventHandler Click;

        /// <summary>Puts the captions as menu items into a menu, after the items that are there (to be called when the menu opens).</summary>
        public void FillMenu(ToolStripMenuItem menu, int firstIndex)
        {
            while (menu.DropDownItems.Count > firstIndex) menu.DropDownItems.RemoveAt(firstIndex);
            for (int i = 0; i < ChildCaptions.Count; i++)
            {
                int index = i;
                ToolStripMenuItem item = new ToolStripMenuItem(string.Format("&{0} {1}", i + 1, ChildCaptions[i]));
                item.Click += (s, e) => PerformClick(index);
                menu.DropDownItems.Add(item);
            }
        }

        public void PerformClick(int index)
        {
            if (Click != null) Click(this, new ListBarItemClickedEventArgs(index));
        }
    }
}
