// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
using System.Drawing;

namespace Syncfusion.Windows.Forms.Grid
{
    public class GridFontInfo
    {
        public bool Bold, Italic, Underline;
        public string Facename;
        public float Size;

        public Font GetFont(Font baseFont)
        {
            FontStyle style = (Bold ? FontStyle.Bold : 0) | (Italic ? FontStyle.Italic : 0) | (Underline ? FontStyle.Underline : 0);
            return new Font(Facename ?? baseFont.FontFamily.Name, Size > 0 ? Size : baseFont.Size, style);
        }
    }
}
