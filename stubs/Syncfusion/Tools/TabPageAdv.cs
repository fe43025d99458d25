// Stand-in for the Syncfusion Windows Forms tools (not served: paid licence), over plain Windows Forms.
using System;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    /// <summary>A page of a TabControlAdv; a page whose tab is not visible stays in the control's pages.</summary>
    public class TabPageAdv : Panel
    {
        bool m_TabVisible = true;
        internal TabControlAdv Owner;
        public event TabPageAdvClosingEventHandler Closing;
        public event EventHandler Closed;

        public TabPageAdv() { Dock = DockStyle.Fill; Visible = false; }
        public TabPageAdv(string text) : this() { Text = text; }

        public override string Text { get { return base.Text; } set { base.Text = value; if (Owner != null) Owner.UpdateHeaders(); } }
        public bool TabVisible
        {
            get { return m_TabVisible; }
            set { m_TabVisible = value; if (Owner != null) Owner.PageVisibilityChanged(this); }
        }

        /// <summary>Closes the page as its close button does: Closing may cancel, then the tab is hidden and Closed raised.</summary>
        public bool Close()
        {
            TabPageAdvClosingEventArgs e = new TabPageAdvClosingEventArgs(this);
            if (Closing != null) Closing(this, e);
            if (e.Cancel) return false;
            Visible = false;
            TabVisible = false;
            if (Closed != null) Closed(this, EventArgs.Empty);
            return true;
        }
    }
}
