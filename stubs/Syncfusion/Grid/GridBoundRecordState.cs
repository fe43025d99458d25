// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
using System.Data;

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>What a grid row shows: its data row, its depth and whether it has child rows.</summary>
    public class GridBoundRecordState
    {
        public DataRow Row;
        public int LevelIndex;
        public int Position;
        public int ChildCount;
        public GridHierarchyLevel GridHierarchyLevel;
        public System.Collections.IList Table;
        public bool Expanded;
        public bool HasChildList;
        public System.Windows.Forms.CurrencyManager ListManager;
    }
}
