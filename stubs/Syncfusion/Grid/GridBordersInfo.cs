// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
namespace Syncfusion.Windows.Forms.Grid
{
    public class GridBordersInfo
    {
        public GridBorder Top, Bottom, Left, Right;
        public GridBorder All { get { return Bottom; } set { Top = Bottom = Left = Right = value; } }
    }
}
