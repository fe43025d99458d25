// Stand-in for the Syncfusion Windows Forms tools (not served: paid licence), over plain Windows Forms.
namespace Syncfusion.Windows.Forms.Tools
{
    public delegate void TabPageAdvClosingEventHandler(object sender, TabPageAdvClosingEventArgs args);
}
