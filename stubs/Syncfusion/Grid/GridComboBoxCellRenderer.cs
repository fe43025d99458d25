// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>Edits a cell with a drop-down list of the texts of its style's data source.</summary>
    public class GridComboBoxCellRenderer : GridCellRendererBase
    {
        public GridComboBoxListBoxPart ListBoxPart;
        public GridComboBoxCellRenderer(GridControlBase grid, GridCellModelBase model) : base(grid, model, grid.ComboBox) { ListBoxPart = new GridComboBoxListBoxPart(grid.ComboBox); }
    }
}
