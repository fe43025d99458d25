// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>One level of a hierarchical data source: the root table or the child rows of a relation.</summary>
    public class GridHierarchyLevel
    {
        public string RelationName;
        public bool ShowHeaders = true;
        public GridBoundColumnsCollection GridBoundColumns = new GridBoundColumnsCollection();
        internal GridModelDataBinder Binder;
        public GridHierarchyLevel(string relationName) { RelationName = relationName; }

        /// <summary>
        /// Puts the bound columns in the order of the names given; without columns of its own the root
        /// takes the named columns of the data source alone.
        /// </summary>
        public void LayoutColumns(string[] names)
        {
            GridBoundColumnsCollection list = new GridBoundColumnsCollection();
            GridBoundColumnsCollection from = GridBoundColumns.Count == 0 && Binder != null ? Binder.InternalColumns : GridBoundColumns;
            foreach (string n in names) { GridBoundColumn c = from[n]; if (c != null) list.Add(c); }
            foreach (GridBoundColumn c in GridBoundColumns) if (!list.Contains(c)) list.Add(c);
            GridBoundColumns.Clear();
            GridBoundColumns.AddRange(list);
        }
    }
}
