// Stand-in for the Excel-like mouse controllers of the Syncfusion grid samples (not served: paid licence), over the grid stand-in.
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;

namespace ExcelLikeUI
{
    /// <summary>
    /// The fill marker of a selection. The stand-in keeps its events and its number helpers; it takes
    /// no mouse input of its own, so the grid handles every click.
    /// </summary>
    public class ExcelMarkerMouseController : IMouseController
    {
        GridControlBase m_Grid;
        public bool IncrementValues = true;
        public event FieldUpdatedDelegate FieldUpdateEvent;
        public event UpdateDelegate UpdateEvent;
        public ExcelMarkerMouseController(GridControlBase grid) { m_Grid = grid; }

        public string Name { get { return "ExcelMarker"; } }
        public bool MouseDown(MouseEventArgs e) { return false; }
        public bool MouseMove(MouseEventArgs e) { return false; }
        public bool MouseUp(MouseEventArgs e) { return false; }

        /// <summary>Cuts the number at the end of the text off and returns it ("Motor07" gives "Motor" and 7; no number gives 0).</summary>
        public static int GetNumeric(ref string text)
        {
            Match m = Regex.Match(text, @"\d+$");
            if (!m.Success) return 0;
            text = text.Substring(0, m.Index);
            int value;
            return int.TryParse(m.Value, out value) ? value : 0;
        }

        /// <summary>The last number in the text, the text before and after it and its digit count; -1 when there is none.</summary>
        public static int GetLastNumeric(string text, out string front, out string end, out int digits)
        {
            Match m = Regex.Match(text, @"\d+(?=\D*$)");
            front = text; end = ""; digits = 0;
            int value;
            if (!m.Success || !int.TryParse(m.Value, out value)) return -1;
            front = text.Substring(0, m.Index);
            end = text.Substring(m.Index + m.Length);
            digits = m.Length;
            return value;
        }
    }
}
