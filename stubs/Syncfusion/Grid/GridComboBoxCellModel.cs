// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
namespace Syncfusion.Windows.Forms.Grid
{
    public class GridComboBoxCellModel : GridCellModelBase
    {
        public GridComboBoxCellModel(GridModel model) : base(model) { }
        public override GridCellRendererBase CreateRenderer(GridControlBase control) { return new GridComboBoxCellRenderer(control, this); }
    }
}
