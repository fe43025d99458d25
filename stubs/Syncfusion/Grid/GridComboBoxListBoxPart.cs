// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
    public class GridComboBoxListBoxPart
    {
        ComboBox m_Box;
        public GridComboBoxListBoxPart(ComboBox box) { m_Box = box; }
        public int DropDownRows { get { return m_Box.MaxDropDownItems; } set { m_Box.MaxDropDownItems = value; } }
    }
}
