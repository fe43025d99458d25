// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
using System.Collections.Generic;

namespace Syncfusion.Windows.Forms.Grid
{
    public class GridCellRendererCollection
    {
        GridControlBase m_Grid;
        Dictionary<string, GridCellRendererBase> m_Renderers = new Dictionary<string, GridCellRendererBase>();
        public GridCellRendererCollection(GridControlBase grid) { m_Grid = grid; }
        public GridCellRendererBase this[string name]
        {
            get
            {
                GridCellRendererBase r;
                if (!m_Renderers.TryGetValue(name ?? "", out r)) m_Renderers[name ?? ""] = r = m_Grid.Model.CellModels[name].CreateRenderer(m_Grid);
                return r;
            }
        }
        internal void Remove(string name) { m_Renderers.Remove(name); }
    }
}
