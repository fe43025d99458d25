// Stand-in for the Syncfusion Windows Forms controls (not served: paid licence), over plain Windows Forms.
namespace Syncfusion.Windows.Forms
{
    public enum PopupCloseType { Done, Canceled, Deactivated }
}
