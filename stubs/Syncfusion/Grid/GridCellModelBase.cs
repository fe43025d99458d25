// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>A cell type; its renderer edits the cell with a text box (or a combo box).</summary>
    public class GridCellModelBase
    {
        public GridModel Model;
        public GridCellModelBase(GridModel model) { Model = model; }
        public virtual GridCellRendererBase CreateRenderer(GridControlBase control) { return new GridCellRendererBase(control, this, control.EditBox); }
    }
}
