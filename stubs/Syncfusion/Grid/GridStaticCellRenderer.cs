// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
using System.Drawing;

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// Always draws one line, ignoring style.WrapText; Syncfusion's renderer wraps text when
    /// WrapText is set.
    /// </summary>
    public class GridStaticCellRenderer
    {
        public static void DrawText(Graphics g, string text, Font font, Rectangle bounds, GridStyleInfo style, Color textColor)
        {
            using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap) { Trimming = style.Trimming, LineAlignment = StringAlignment.Center })
            using (Brush brush = new SolidBrush(textColor))
            {
                format.Alignment = style.HorizontalAlignment == GridHorizontalAlignment.Right ? StringAlignment.Far : style.HorizontalAlignment == GridHorizontalAlignment.Center ? StringAlignment.Center : StringAlignment.Near;
                g.DrawString(text ?? "", font, brush, bounds, format);
            }
        }
    }
}
