// Stand-in for Syncfusion's XP menus: a bar of the bar manager, shown as the form's menu strip
// (IsMainMenu) or as a tool strip; its Visible style shows or hides it.
using System.Collections.Generic;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools.XPMenus
{
    public class Bar
    {
        BarStyle _barStyle = BarStyle.Visible;
        internal ToolStrip ToolStrip;

        public MainFrameBarManager Manager;
        public string BarName;
        public string Caption;
        public bool AllowCustomizing;
        public readonly BarItemCollection Items = new BarItemCollection();
        public readonly List<int> SeparatorIndices = new List<int>();

        public Bar(MainFrameBarManager manager, string sBarName)
        {
            Manager = manager;
            BarName = sBarName;
        }

        public BarStyle BarStyle
        {
            get { return _barStyle; }
            set
            {
                _barStyle = value;
                if (ToolStrip != null)
                    ToolStrip.Visible = (value & BarStyle.Visible) != 0;
            }
        }

        internal ToolStrip CreateToolStrip()
        {
            bool bMenu = (_barStyle & BarStyle.IsMainMenu) != 0;
            ToolStrip = bMenu ? new MenuStrip() : new ToolStrip();
            ToolStrip.Text = Caption;
            AddItems(ToolStrip.Items, Items, SeparatorIndices, !bMenu);
            ToolStrip.Visible = (_barStyle & BarStyle.Visible) != 0;
            return ToolStrip;
        }

        internal static void AddItems(ToolStripItemCollection target, List<BarItem> items, List<int> separators, bool bButtons)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (separators.Contains(i))
                    target.Add(new ToolStripSeparator());
                target.Add(bButtons && !(items[i] is ParentBarItem) ? items[i].CreateButton() : items[i].CreateMenuItem());
            }
        }
    }
}
