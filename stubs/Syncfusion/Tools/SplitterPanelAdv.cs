// Stand-in for the Syncfusion Windows Forms tools (not served: paid licence), over plain Windows Forms.
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    public class SplitterPanelAdv : Panel
    {
        public bool ThemesEnabled;
    }
}
