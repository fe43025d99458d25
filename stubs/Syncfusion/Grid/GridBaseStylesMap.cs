// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
using System.Collections.Generic;

namespace Syncfusion.Windows.Forms.Grid
{
    public class GridBaseStylesMap
    {
        Dictionary<string, GridBaseStyle> m_Styles = new Dictionary<string, GridBaseStyle>();
        public GridBaseStyle this[string name]
        {
            get { GridBaseStyle s; if (!m_Styles.TryGetValue(name, out s)) m_Styles[name] = s = new GridBaseStyle(); return s; }
        }
    }
}
