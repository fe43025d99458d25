// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
namespace Syncfusion.Windows.Forms.Grid
{
    [System.Flags] public enum GridCellActivateAction
    {
        None=0,
        SetCurrent=1,
        SelectAll=2,
        ClickOnCell=4,
        ClickOnCellWhenNotCurrent=8
    }
}
