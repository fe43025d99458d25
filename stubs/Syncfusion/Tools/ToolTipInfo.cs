// Stand-in for the Syncfusion Windows Forms tools (not served: paid licence), over plain Windows Forms.
using System.Drawing;

namespace Syncfusion.Windows.Forms.Tools
{
    public class ToolTipInfo
    {
        public ToolTipItem Header = new ToolTipItem(), Body = new ToolTipItem(), Footer = new ToolTipItem();
        public Color BackColor = SystemColors.Info;
    }
}
