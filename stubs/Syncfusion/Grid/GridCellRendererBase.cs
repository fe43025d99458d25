// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>Draws and edits the cells of one cell type; the editing control is shared by the grid.</summary>
    public class GridCellRendererBase
    {
        protected GridControlBase Grid;
        public GridCellModelBase Model;
        public Control Control;
        public GridCellRendererBase(GridControlBase grid, GridCellModelBase model, Control control) { Grid = grid; Model = model; Control = control; }

        public GridStyleInfo StyleInfo { get { GridCurrentCell cc = Grid.CurrentCell; return Grid.GetViewStyleInfo(cc.RowIndex, cc.ColIndex); } }
        public virtual string ControlText { get { return Control.Text; } set { Control.Text = value; } }

        TextBoxBase TextBox { get { return Grid.CurrentCell.IsEditing ? Control as TextBoxBase : null; } }
        public void GetSelectedText(out string text) { text = TextBox != null ? TextBox.SelectedText : ""; }
        public bool CanCopy() { return TextBox != null && TextBox.SelectionLength > 0; }
        public bool CanCut() { return CanCopy() && !StyleInfo.ReadOnly; }
        public bool CanPaste() { return TextBox != null && !StyleInfo.ReadOnly && Clipboard.ContainsText(); }
        public void Copy() { if (TextBox != null) TextBox.Copy(); }
        public void Cut() { if (TextBox != null) TextBox.Cut(); }
        public void Paste() { if (TextBox != null) TextBox.Paste(); }
        public void ReplaceSel(string text) { if (TextBox != null) TextBox.SelectedText = text; }
    }
}
