// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
namespace Syncfusion.Windows.Forms.Grid
{
    [System.Flags] public enum GridResizeCellsBehavior
    {
        None=0,
        ResizeSingle=1,
        ResizeAll=2,
        OnSplitterDoubleClick=4
    }
}
