// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
namespace Syncfusion.Windows.Forms.Grid
{
    public enum GridSelectionReason { SetCurrentCell, MouseDown, SelectRange, Keyboard }
}
