// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>Copy and paste of the selected cells through the clipboard; the model's ClipboardCopy and ClipboardPaste events may take over.</summary>
    public class GridModelCutPaste
    {
        GridModel m_Model;
        public GridModelCutPaste(GridModel model) { m_Model = model; }

        GridRangeInfoList Ranges()
        {
            GridRangeInfoList list = new GridRangeInfoList();
            list.AddRange(m_Model.Selections.Ranges);
            GridCurrentCell cc = m_Model.Grid.CurrentCell;
            if (list.Count == 0 && cc.RowIndex > 0) list.Add(GridRangeInfo.Cell(cc.RowIndex, cc.ColIndex));
            return list;
        }

        public bool Copy()
        {
            GridCutPasteEventArgs e = new GridCutPasteEventArgs(Ranges(), false, 0);
            m_Model.RaiseClipboardCopy(e);
            if (e.Handled) return e.Result;
            string text; int rows, cols;
            if (!m_Model.TextDataExchange.CopyTextToBuffer(out text, e.RangeList, out rows, out cols)) return false;
            Clipboard.SetDataObject(new DataObject(DataFormats.Text, text), true);
            return true;
        }

        public bool Paste()
        {
            GridCutPasteEventArgs e = new GridCutPasteEventArgs(Ranges(), false, 0);
            m_Model.RaiseClipboardPaste(e);
            if (e.Handled) return e.Result;
            if (!Clipboard.ContainsText()) return false;
            GridCurrentCell cc = m_Model.Grid.CurrentCell;
            string[] lines = Clipboard.GetText().Replace("\r\n", "\n").TrimEnd('\n').Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                string[] cells = lines[i].Split('\t');
                for (int j = 0; j < cells.Length; j++) m_Model.Grid.SetCellText(cc.RowIndex + i, cc.ColIndex + j, cells[j]);
            }
            return true;
        }
    }
}
