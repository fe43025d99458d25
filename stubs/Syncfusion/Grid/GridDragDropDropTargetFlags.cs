// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
namespace Syncfusion.Windows.Forms.Grid
{
    [System.Flags] public enum GridDragDropDropTargetFlags
    {
        Default=0,
        EnableCloneModelDispose=1
    }
}
