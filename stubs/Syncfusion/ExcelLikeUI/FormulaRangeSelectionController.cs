// Stand-in for the Excel-like mouse controllers of the Syncfusion grid samples (not served: paid licence), over the grid stand-in.
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;

namespace ExcelLikeUI
{
    /// <summary>Selecting a range for a formula; the stand-in takes no mouse input of its own.</summary>
    public class FormulaRangeSelectionController : IMouseController
    {
        GridControlBase m_Grid;
        public FormulaRangeSelectionController(GridControlBase grid) { m_Grid = grid; }
        public string Name { get { return "FormulaRangeSelection"; } }
        public bool MouseDown(MouseEventArgs e) { return false; }
        public bool MouseMove(MouseEventArgs e) { return false; }
        public bool MouseUp(MouseEventArgs e) { return false; }
    }
}
