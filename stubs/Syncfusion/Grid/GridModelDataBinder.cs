// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// Binds a grid to a table of a DataSet and, through the relations added as hierarchy levels, to
    /// the child rows of each row: the grid shows each row followed by the child rows of the expanded
    /// rows. With child levels column 1 is the expand column and the bound columns start at column 2,
    /// without them they start at column 1.
    /// </summary>
    public class GridModelDataBinder
    {
        GridDataBoundGrid m_Grid;
        object m_DataSource;
        string m_DataMember;
        List<GridHierarchyLevel> m_Levels = new List<GridHierarchyLevel>();
        List<GridBoundRecordState> m_Records;
        GridBoundColumnsCollection m_AutoColumns;
        HashSet<DataRow> m_Expanded = new HashSet<DataRow>();
        int m_Suspend;
        public bool EnableAddNew = true;

        public GridModelDataBinder(GridDataBoundGrid grid)
        {
            m_Grid = grid;
            m_Levels.Add(new GridHierarchyLevel(null) { Binder = this });
        }

        public int FirstFieldColIndex { get { return m_Levels.Count > 1 ? 2 : 1; } }
        public GridHierarchyLevel RootHierarchyLevel { get { return m_Levels[0]; } }
        public int HierarchyLevelCount { get { return m_Levels.Count; } }
        public GridHierarchyLevel GetHierarchyLevel(int index) { return m_Levels[index]; }

        public object DataSource
        {
            get { return m_DataSource; }
            set
            {
                if (m_DataSource is DataSet) Listen((DataSet)m_DataSource, false);
                m_DataSource = value;
                if (m_DataSource is DataSet) Listen((DataSet)m_DataSource, true);
                Reset();
            }
        }
        public string DataMember { get { return m_DataMember; } set { m_DataMember = value; Reset(); } }

        void Listen(DataSet ds, bool add)
        {
            ds.Tables.CollectionChanged -= TablesChanged;
            foreach (DataTable t in ds.Tables) ListenTable(t, false);
            if (!add) return;
            ds.Tables.CollectionChanged += TablesChanged;
            foreach (DataTable t in ds.Tables) ListenTable(t, true);
        }
        void ListenTable(DataTable t, bool add)
        {
            t.RowChanged -= RowChanged; t.RowDeleted -= RowChanged; t.TableCleared -= TableCleared; t.DefaultView.ListChanged -= ViewChanged;
            if (add) { t.RowChanged += RowChanged; t.RowDeleted += RowChanged; t.TableCleared += TableCleared; t.DefaultView.ListChanged += ViewChanged; }
        }
        void ViewChanged(object sender, System.ComponentModel.ListChangedEventArgs e) { if (e.ListChangedType == System.ComponentModel.ListChangedType.Reset) Reset(); }
        void TablesChanged(object sender, System.ComponentModel.CollectionChangeEventArgs e) { if (e.Element is DataTable) ListenTable((DataTable)e.Element, e.Action != System.ComponentModel.CollectionChangeAction.Remove); Reset(); }
        void RowChanged(object sender, DataRowChangeEventArgs e) { if (e.Action != DataRowAction.Commit) Reset(); }
        void TableCleared(object sender, DataTableClearEventArgs e) { Reset(); }

        /// <summary>Marks the rows to be read again from the data source.</summary>
        public void Reset()
        {
            m_Records = null;
            m_AutoColumns = null;
            if (m_Suspend == 0) m_Grid.Invalidate();
        }

        public void SuspendBinding() { m_Suspend++; }
        public void ResumeBinding() { if (m_Suspend > 0) m_Suspend--; if (m_Suspend == 0) Reset(); }
        /// <summary>Values go to the data row as soon as a cell edit ends, so no record edit is left pending.</summary>
        public void EndEdit() { }

        public GridHierarchyLevel AddRelation(string relationName)
        {
            GridHierarchyLevel level = new GridHierarchyLevel(relationName);
            m_Levels.Add(level);
            Reset();
            return level;
        }
        public void ResetHierarchyLevels() { m_Levels.RemoveRange(1, m_Levels.Count - 1); Reset(); }

        public DataTable RootTable
        {
            get
            {
                DataSet ds = m_DataSource as DataSet;
                if (ds != null) return m_DataMember != null && ds.Tables.Contains(m_DataMember) ? ds.Tables[m_DataMember] : (ds.Tables.Count > 0 ? ds.Tables[0] : null);
                return m_DataSource as DataTable;
            }
        }

        /// <summary>The bound columns: those of the root level, or one for each column of the root table.</summary>
        public GridBoundColumnsCollection InternalColumns
        {
            get
            {
                if (RootHierarchyLevel.GridBoundColumns.Count > 0) return RootHierarchyLevel.GridBoundColumns;
                if (m_AutoColumns == null)
                {
                    m_AutoColumns = new GridBoundColumnsCollection();
                    DataTable t = RootTable;
                    if (t != null) foreach (System.ComponentModel.PropertyDescriptor pd in ((System.ComponentModel.ITypedList)t.DefaultView).GetItemProperties(null))
                        if (!(pd.PropertyType == typeof(System.ComponentModel.IBindingList))) m_AutoColumns.Add(new GridBoundColumn(pd));
                }
                return m_AutoColumns;
            }
        }
        /// <summary>Builds the columns again: those bound last (their styles kept), or one for each column of the root table.</summary>
        public void InitializeColumns()
        {
            m_AutoColumns = null;
            GridBoundColumnsCollection root = RootHierarchyLevel.GridBoundColumns;
            if (root.Count == 0 && root.Cleared != null) root.AddRange(root.Cleared);
            m_Grid.Invalidate();
        }
        public void LayoutColumns(string[] names)
        {
            RootHierarchyLevel.LayoutColumns(names);
            m_Grid.Invalidate();
        }

        public int ColIndexToField(int colIndex) { int f = colIndex - FirstFieldColIndex; return f >= 0 && f < InternalColumns.Count ? f : -1; }
        public int FieldToColIndex(int field) { return field < 0 ? -1 : field + FirstFieldColIndex; }

        public List<GridBoundRecordState> Records
        {
            get
            {
                if (m_Records == null)
                {
                    m_Records = new List<GridBoundRecordState>();
                    DataTable t = RootTable;
                    if (t != null && m_Suspend == 0) AddRecords(t.DefaultView, 0);
                }
                return m_Records;
            }
        }

        void AddRecords(DataView view, int level)
        {
            // the list of a level is its table's default view: its sort orders the child rows of every record of that level
            CurrencyManager manager = m_Grid.BindingContext != null ? m_Grid.BindingContext[view.Table.DefaultView] as CurrencyManager : null;
            for (int i = 0; i < view.Count; i++)
            {
                DataRowView rowView = view[i];
                DataView children = ChildView(rowView, level);
                GridBoundRecordState state = new GridBoundRecordState
                {
                    Row = rowView.Row, LevelIndex = level, Position = i, Table = view, ListManager = manager,
                    GridHierarchyLevel = m_Levels[level], HasChildList = children != null && children.Count > 0
                };
                state.Expanded = m_Expanded.Contains(rowView.Row);
                m_Records.Add(state);
                // ChildCount: the rows shown below an expanded record, 0 while it is collapsed
                if (state.Expanded && children != null) { int first = m_Records.Count; AddRecords(children, level + 1); state.ChildCount = m_Records.Count - first; }
            }
        }

        /// <summary>The child rows of a row through the relation of the next level, in the order of their table's default view.</summary>
        DataView ChildView(DataRowView rowView, int level)
        {
            if (level + 1 >= m_Levels.Count) return null;
            string relation = m_Levels[level + 1].RelationName;
            if (!rowView.Row.Table.ChildRelations.Contains(relation)) return null;
            DataView view = rowView.CreateChildView(relation);
            view.Sort = rowView.Row.Table.ChildRelations[relation].ChildTable.DefaultView.Sort;
            return view;
        }

        public GridBoundRecordState GetRecordStateAtRowIndex(int rowIndex)
        {
            List<GridBoundRecordState> records = Records;
            return rowIndex >= 1 && rowIndex <= records.Count ? records[rowIndex - 1] : null;
        }

        public int RowIndexOf(DataRow row) { return Records.FindIndex(r => r.Row == row) + 1; }

        /// <summary>The grid row of the root-level record at a position.</summary>
        public int PositionToRowIndex(int position) { return Records.FindIndex(r => r.LevelIndex == 0 && r.Position == position) + 1; }

        public bool IsExpanded(DataRow row) { return m_Expanded.Contains(row); }
        public void SetExpanded(DataRow row, bool expanded)
        {
            if (expanded) m_Expanded.Add(row); else m_Expanded.Remove(row);
            m_Records = null;
            m_Grid.Invalidate();
        }
        public void ExpandAll(bool expanded)
        {
            if (!expanded) m_Expanded.Clear();
            else
            {
                DataSet ds = m_DataSource as DataSet;
                if (ds != null) foreach (DataTable t in ds.Tables) foreach (DataRow r in t.Rows) m_Expanded.Add(r);
            }
            m_Records = null;
            m_Grid.Invalidate();
        }
    }
}
