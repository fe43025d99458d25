// Stand-in for the Syncfusion Windows Forms tools (not served: paid licence), over plain Windows Forms.
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    /// <summary>Shows a tool tip of header, body and footer text at a screen point.</summary>
    public class SuperToolTip
    {
        Control m_Owner;
        ToolTip m_Tip = new ToolTip();
        public SuperToolTip(Control owner) { m_Owner = owner; }
        public int InitialDelay { get { return m_Tip.InitialDelay; } set { m_Tip.InitialDelay = value; } }

        public void Show(ToolTipInfo info, Point screenPoint)
        {
            string text = string.Join("\n", new[] { info.Header.Text, info.Body.Text, info.Footer.Text }.Where(s => !string.IsNullOrEmpty(s)));
            m_Tip.BackColor = info.BackColor;
            m_Tip.Show(text, m_Owner, m_Owner.PointToClient(screenPoint) + new Size(12, 16));
        }
        public void Show(ToolTipInfo info, Point screenPoint, int duration)
        {
            Show(info, screenPoint);
        }
        public void Hide() { m_Tip.Hide(m_Owner); }
    }
}
