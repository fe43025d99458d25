// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
namespace Syncfusion.Windows.Forms.Grid
{
    public delegate void GridSelectionChangingEventHandler(object sender, GridSelectionChangingEventArgs e);
}
