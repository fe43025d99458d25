// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
namespace Syncfusion.Windows.Forms.Grid
{
    public class GridCellIdentity
    {
        public int RowIndex, ColIndex;
        public GridCellIdentity(int rowIndex, int colIndex) { RowIndex = rowIndex; ColIndex = colIndex; }
    }
}
