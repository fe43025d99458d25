// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
namespace Syncfusion.Windows.Forms.Grid
{
    [System.Flags] public enum GridSetCurrentCellOptions
    {
        None=0,
        ScrollInView=1,
        SetFocus=2,
        OnlyIfInBounds=4
    }
}
