// Stand-in for the Syncfusion Windows Forms tools (not served: paid licence), over plain Windows Forms.
using System.ComponentModel;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    /// <summary>Two panels side by side with a splitter between them; either panel may be collapsed.</summary>
    public class SplitContainerAdv : Control, ISupportInitialize
    {
        public SplitterPanelAdv Panel1 = new SplitterPanelAdv { Dock = DockStyle.Left, Width = 200 };
        public SplitterPanelAdv Panel2 = new SplitterPanelAdv { Dock = DockStyle.Fill };
        Splitter m_Splitter = new Splitter { Dock = DockStyle.Left };
        bool m_Panel1Collapsed, m_Panel2Collapsed;
        public bool ThemesEnabled;
        public int Panel2MinSize;

        public SplitContainerAdv()
        {
            Controls.Add(Panel2);
            Controls.Add(m_Splitter);
            Controls.Add(Panel1);
        }

        public int SplitterDistance { get { return Panel1.Width; } set { Panel1.Width = value; } }
        public int Panel1MinSize { get { return m_Splitter.MinSize; } set { m_Splitter.MinSize = value; } }
        public bool Panel1Collapsed { get { return m_Panel1Collapsed; } set { m_Panel1Collapsed = value; Arrange(); } }
        public bool Panel2Collapsed { get { return m_Panel2Collapsed; } set { m_Panel2Collapsed = value; Arrange(); } }

        void Arrange()
        {
            Panel1.Visible = !m_Panel1Collapsed;
            Panel2.Visible = !m_Panel2Collapsed;
            m_Splitter.Visible = !m_Panel1Collapsed && !m_Panel2Collapsed;
            Panel1.Dock = m_Panel2Collapsed ? DockStyle.Fill : DockStyle.Left;
        }

        public void BeginInit() { }
        public void EndInit() { }
    }
}
