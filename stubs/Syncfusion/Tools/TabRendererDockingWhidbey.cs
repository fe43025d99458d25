// Stand-in for the Syncfusion Windows Forms tools (not served: paid licence), over plain Windows Forms.
namespace Syncfusion.Windows.Forms.Tools
{
    /// <summary>A tab style: the stand-in draws every style as plain header buttons.</summary>
    public class TabRendererDockingWhidbey
    {
    }
}
