// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
using System.Collections.Generic;

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>Hidden state of the columns, by index or by the mapping name of a bound column.</summary>
    public class GridModelHideRowColsIndexer
    {
        GridModel m_Model;
        HashSet<int> m_Hidden = new HashSet<int>();
        public GridModelHideRowColsIndexer(GridModel model) { m_Model = model; }

        public bool this[int index]
        {
            get { return m_Hidden.Contains(index); }
            set
            {
                if (value == this[index]) return;
                GridRowColHidingEventArgs e = new GridRowColHidingEventArgs(index, index);
                m_Model.RaiseColsHiding(e);
                if (e.Cancel) return;
                if (value) m_Hidden.Add(index); else m_Hidden.Remove(index);
                m_Model.RaiseColsHidden(new GridRowColHiddenEventArgs(index, index));
                m_Model.Grid.Invalidate();
            }
        }
        public bool this[string name]
        {
            get { int i = m_Model.NameToColIndex(name); return i > -1 && this[i]; }
            set { int i = m_Model.NameToColIndex(name); if (i > -1) this[i] = value; }
        }
    }
}
