// Stand-in for Syncfusion's docking: a button of a docked window's caption.
namespace Syncfusion.Windows.Forms.Tools
{
    public class CaptionButton
    {
        public CaptionButtonType Type;
        public string Name;

        public CaptionButton(CaptionButtonType type, string sName)
        {
            Type = type;
            Name = sName;
        }
    }
}
