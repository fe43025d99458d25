// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
using System.Drawing;

namespace Syncfusion.Windows.Forms.Grid
{
    public class GridProperties
    {
        public Color BackgroundColor = SystemColors.AppWorkspace;
    }
}
