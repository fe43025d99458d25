// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
namespace Syncfusion.Windows.Forms.Grid
{
    public class GridMarginsInfo
    {
        public int Left = 2, Top = 2, Right = 2, Bottom = 2;
    }
}
