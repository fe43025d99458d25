// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
    public class GridModelOptions
    {
        public GridCellActivateAction ActivateCurrentCellBehavior = GridCellActivateAction.ClickOnCellWhenNotCurrent;
        public bool AllowDragSelectedCols, AllowDragSelectedRows, ExcelLikeCurrentCell, ExcelLikeSelectionFrame;
        public GridSelectionFlags AllowSelection = GridSelectionFlags.Any;
        public GridControllerOptions ControllerOptions = GridControllerOptions.All;
        public GridBorderStyle DefaultGridBorderStyle = GridBorderStyle.Solid;
        public int DragDropDropTargetFlags;
        public GridDirectionType EnterKeyBehavior = GridDirectionType.Down;
        public int MinResizeColSize = 5, MinResizeRowSize = 5;
        public GridResizeCellsBehavior ResizeColsBehavior = GridResizeCellsBehavior.ResizeSingle, ResizeRowsBehavior = GridResizeCellsBehavior.ResizeSingle;
        public MouseButtons SelectCellsMouseButtonsMask = MouseButtons.Left;
        public GridWrapCellBehavior WrapCellBehavior = GridWrapCellBehavior.Disabled;
    }
}
