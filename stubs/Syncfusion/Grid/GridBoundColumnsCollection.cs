// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
using System.Collections.Generic;

namespace Syncfusion.Windows.Forms.Grid
{
    public class GridBoundColumnsCollection : List<GridBoundColumn>
    {
        /// <summary>The columns that the last Clear removed.</summary>
        public List<GridBoundColumn> Cleared;
        public new void Clear() { Cleared = new List<GridBoundColumn>(this); base.Clear(); }
        public GridBoundColumn this[string mappingName] { get { return Find(c => c.MappingName == mappingName); } }
        public int IndexOf(string mappingName) { return FindIndex(c => c.MappingName == mappingName); }
    }
}
