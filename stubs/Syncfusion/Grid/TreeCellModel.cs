// Stand-in for the cell types of the Syncfusion grid samples (not served: paid licence), over the grid stand-in.
namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>A text cell indented by the depth of its row, with the row's icon.</summary>
    public class TreeCellModel : GridTextBoxCellModel
    {
        public TreeCellModel(GridModel model) : base(model) { }
    }
}
