// Stand-in for Syncfusion's XP menus: a command of the menus and toolbars, shown as Windows Forms
// tool strip items. UpdateUI is raised before its menu opens and, for toolbar buttons, when the
// application is idle; Click when any of its items is clicked.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools.XPMenus
{
    public class BarItem : Component
    {
        internal readonly List<ToolStripItem> ToolStripItems = new List<ToolStripItem>();
        string _sText = "";
        string _sTooltip;
        bool _bEnabled = true;
        bool _bChecked;

        public string ID;
        public int CategoryIndex;
        public Font CustomTextFont;
        public ImageList ImageList;
        public int ImageIndex = -1;
        public Shortcut Shortcut;
        public string ShortcutText;
        public bool UpdateUIMFCStyle;

        public event EventHandler Click;
        public event EventHandler UpdateUI;

        public string Text
        {
            get { return _sText; }
            set { _sText = value; foreach (ToolStripItem item in ToolStripItems) item.Text = value; }
        }

        public string Tooltip
        {
            get { return _sTooltip; }
            set { _sTooltip = value; foreach (ToolStripItem item in ToolStripItems) item.ToolTipText = value; }
        }

        public bool Enabled
        {
            get { return _bEnabled; }
            set { _bEnabled = value; foreach (ToolStripItem item in ToolStripItems) item.Enabled = value; }
        }

        public bool Checked
        {
            get { return _bChecked; }
            set
            {
                _bChecked = value;
                foreach (ToolStripItem item in ToolStripItems)
                {
                    if (item is ToolStripMenuItem) ((ToolStripMenuItem)item).Checked = value;
                    else if (item is ToolStripButton) ((ToolStripButton)item).Checked = value;
                }
            }
        }

        public void PerformClick()
        {
            if (Click != null)
                Click(this, EventArgs.Empty);
        }

        internal void RaiseUpdateUI()
        {
            if (UpdateUI != null)
                UpdateUI(this, EventArgs.Empty);
        }

        internal virtual ToolStripItem CreateMenuItem()
        {
            ToolStripMenuItem item = new ToolStripMenuItem(Text);
            if (Shortcut != Shortcut.None)
                item.ShortcutKeys = (Keys)Shortcut;
            item.ShortcutKeyDisplayString = ShortcutText;
            return Register(item);
        }

        internal ToolStripItem CreateButton()
        {
            ToolStripButton button = new ToolStripButton(Text);
            button.DisplayStyle = ImageList != null && ImageIndex >= 0 ? ToolStripItemDisplayStyle.Image : ToolStripItemDisplayStyle.Text;
            return Register(button);
        }

        protected ToolStripItem Register(ToolStripItem item)
        {
            if (ImageList != null && ImageIndex >= 0 && ImageIndex < ImageList.Images.Count)
                item.Image = ImageList.Images[ImageIndex];
            item.ToolTipText = Tooltip;
            item.Enabled = _bEnabled;
            item.Click += (s, e) => PerformClick();
            ToolStripItems.Add(item);
            return item;
        }
    }
}
