// Stand-in for Syncfusion's visual styles: the look is plain Windows Forms whatever is chosen.
namespace Syncfusion.Windows.Forms
{
    public enum VisualStyle
    {
        Default,
        Office2003
    }
}
