// Stand-in for Syncfusion's docking: the kinds of buttons of a docked window's caption.
namespace Syncfusion.Windows.Forms.Tools
{
    public enum CaptionButtonType
    {
        Close,
        Pin,
        Menu,
        Maximize,
        Restore
    }
}
