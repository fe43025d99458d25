// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
namespace Syncfusion.Windows.Forms.Grid
{
    [System.Flags] public enum GridControllerOptions
    {
        None=0,
        ClickCells=1,
        DragColumnHeader=2,
        DragSelectRowOrColumn=4,
        ExcelLikeSelection=8,
        OleDataSource=16,
        OleDropTarget=32,
        ResizeCells=64,
        SelectCells=128,
        All=255
    }
}
