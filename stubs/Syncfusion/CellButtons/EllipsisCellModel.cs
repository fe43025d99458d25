// Stand-in for the cell types of the Syncfusion grid samples (not served: paid licence), over the grid stand-in.
using Syncfusion.Windows.Forms.Grid;

namespace CellButtons
{
    /// <summary>A text cell with a "..." button; the grid raises CellButtonClicked for the button.</summary>
    public class EllipsisCellModel : GridTextBoxCellModel
    {
        public EllipsisCellModel(GridModel model) : base(model) { }
    }
}
