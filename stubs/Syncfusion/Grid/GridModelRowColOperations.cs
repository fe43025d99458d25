// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>The rows or the columns of a grid model.</summary>
    public class GridModelRowColOperations
    {
        public int HeaderCount;
        public int FrozenCount;
        public GridModelHideRowColsIndexer Hidden;
        public GridModelRowColOperations(GridModel model) { Hidden = new GridModelHideRowColsIndexer(model); }

        /// <summary>Freezes the columns up to the last one given (0: none).</summary>
        public void FreezeRange(int from, int to) { FrozenCount = to; }
    }
}
