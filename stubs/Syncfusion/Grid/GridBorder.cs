// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
using System.Drawing;

namespace Syncfusion.Windows.Forms.Grid
{
    public class GridBorder
    {
        public GridBorderStyle Style;
        public Color Color = Color.Silver;
        public GridBorder(GridBorderStyle style) { Style = style; }
        public GridBorder(GridBorderStyle style, Color color) { Style = style; Color = color; }
    }
}
