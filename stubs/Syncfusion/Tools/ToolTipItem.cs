// Stand-in for the Syncfusion Windows Forms tools (not served: paid licence), over plain Windows Forms.
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    public class ToolTipItem
    {
        public string Text = "";
        public Font Font;
        public ContentAlignment TextAlign;
        public Padding TextMargin;
    }
}
