// Stand-in for the Syncfusion Windows Forms tools (not served: paid licence), over plain Windows Forms.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    /// <summary>A tab control: a row of tab headers (with close buttons) over the selected page.</summary>
    public class TabControlAdv : Panel, System.ComponentModel.ISupportInitialize
    {
        FlowLayoutPanel m_Headers = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 24, WrapContents = false, AutoScroll = false };
        TabPageAdv m_Selected;
        bool m_ShowTabCloseButton;
        public TabPageAdvCollection TabPages;
        public bool HotTrack, UserMoveTabs, ShowCloseButtonForActiveTabOnly, ThemesEnabled;
        public Font ActiveTabFont;
        public Size ItemSize;
        TabAlignment m_Alignment;
        public TabAlignment Alignment { get { return m_Alignment; } set { m_Alignment = value; m_Headers.Dock = value == TabAlignment.Bottom ? DockStyle.Bottom : DockStyle.Top; } }
        public Type TabStyle;
        public Color TabPanelBackColor;
        public event SelectedIndexChangingEventHandler SelectedIndexChanging;
        public event EventHandler SelectedIndexChanged;

        public TabControlAdv()
        {
            TabPages = new TabPageAdvCollection(this);
            Controls.Add(m_Headers);
            m_Headers.DoubleClick += (s, e) => OnDoubleClick(e);
        }

        public bool ShowTabCloseButton { get { return m_ShowTabCloseButton; } set { m_ShowTabCloseButton = value; UpdateHeaders(); } }

        public TabPageAdv SelectedTab
        {
            get { return m_Selected; }
            set
            {
                if (value == m_Selected) return;
                SelectedIndexChangingEventArgs e = new SelectedIndexChangingEventArgs(TabPages.IndexOf(value));
                if (SelectedIndexChanging != null) SelectedIndexChanging(this, e);
                if (e.Cancel) return;
                if (m_Selected != null) m_Selected.Visible = false;
                m_Selected = value;
                if (m_Selected != null) { m_Selected.Visible = true; m_Selected.BringToFront(); }
                UpdateHeaders();
                if (SelectedIndexChanged != null) SelectedIndexChanged(this, EventArgs.Empty);
            }
        }
        public int SelectedIndex { get { return TabPages.IndexOf(m_Selected); } set { SelectedTab = value >= 0 && value < TabPages.Count ? TabPages[value] : null; } }

        /// <summary>The index of the page whose tab header is at the point, or -1.</summary>
        public int HitTestTabs(Point pt)
        {
            foreach (Control c in m_Headers.Controls)
                if (c.Bounds.Contains(pt)) return TabPages.IndexOf((TabPageAdv)c.Tag);
            return -1;
        }

        public void BeginInit() { }
        public void EndInit() { }

        internal void PageAdded(TabPageAdv page) { page.Owner = this; Controls.Add(page); page.Visible = false; m_Headers.SendToBack(); UpdateHeaders(); }
        internal void PageRemoved(TabPageAdv page) { Controls.Remove(page); page.Owner = null; if (page == m_Selected) { m_Selected = null; SelectVisible(); } UpdateHeaders(); }
        internal void PageVisibilityChanged(TabPageAdv page) { if (!page.TabVisible && page == m_Selected) SelectVisible(); UpdateHeaders(); }

        void SelectVisible()
        {
            foreach (TabPageAdv p in TabPages) if (p.TabVisible && p != m_Selected) { SelectedTab = p; return; }
            if (m_Selected != null && !m_Selected.TabVisible) { m_Selected.Visible = false; m_Selected = null; }
        }

        internal void UpdateHeaders()
        {
            m_Headers.SuspendLayout();
            m_Headers.Controls.Clear();
            foreach (TabPageAdv page in TabPages)
            {
                if (!page.TabVisible) continue;
                Label header = new Label { Text = page.Text, AutoSize = true, Tag = page, Padding = new Padding(4), Margin = new Padding(1, 2, 1, 0), BorderStyle = BorderStyle.FixedSingle };
                header.BackColor = page == m_Selected ? SystemColors.Window : SystemColors.Control;
                if (page == m_Selected && ActiveTabFont != null) header.Font = ActiveTabFont;
                TabPageAdv p = page;
                header.MouseDown += (s, e) => SelectedTab = p;
                header.DoubleClick += (s, e) => OnDoubleClick(e);
                m_Headers.Controls.Add(header);
                if (m_ShowTabCloseButton && (!ShowCloseButtonForActiveTabOnly || page == m_Selected))
                {
                    Button close = new Button { Text = "x", Width = 20, Height = 20, Tag = page, FlatStyle = FlatStyle.Flat, Margin = new Padding(0, 2, 4, 0) };
                    close.Click += (s, e) => p.Close();
                    m_Headers.Controls.Add(close);
                }
            }
            m_Headers.ResumeLayout();
        }
    }
}
