// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>The text box that edits a cell.</summary>
    public class GridTextBoxControl : TextBox
    {
        internal GridControlBase Grid;
        public GridTextBoxControl(GridControlBase grid) { Grid = grid; BorderStyle = BorderStyle.None; Visible = false; }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (Grid.ProcessEditKey(this, ref msg, keyData)) return true;
            return base.ProcessCmdKey(ref msg, keyData);
        }
        protected override void OnKeyPress(KeyPressEventArgs e) { Grid.RaiseCurrentCellKeyPress(e); if (!e.Handled) base.OnKeyPress(e); }
        protected override void OnKeyDown(KeyEventArgs e) { Grid.RaiseCurrentCellKeyDown(e); if (!e.Handled) base.OnKeyDown(e); }
    }
}
