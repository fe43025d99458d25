using System.Drawing;

namespace ElveRo.PG5.Printing
{
	/// <summary>Text in one font, split between pages at the lines that fit.</summary>
	public class PrintPrimitiveText : IPrintPrimitive
	{
		// Unclipped, as the tabbed text: a printer's graphics under Mono place text in points, outside a clip in hundredths of an inch.
		static readonly StringFormat format = new StringFormat(StringFormatFlags.LineLimit | StringFormatFlags.NoClip);
		readonly string sText;
		readonly Font font;
		string sRest;
		string sPrint;

		public PrintPrimitiveText(string sText, Font font)
		{
			this.sText = sText;
			this.font = font;
		}

		public void OnBeginDraw()
		{
			sRest = sText;
		}

		public float CalculateHeight(PrintEngine engine, Graphics graphics, RectangleF elementBounds, out DrawWithinBounds elementWithinBounds)
		{
			int charsFitted, linesFilled;
			SizeF size = graphics.MeasureString(sRest.Length == 0 ? " " : sRest, font, elementBounds.Size, format, out charsFitted, out linesFilled);
			if (sRest.Length == 0 || charsFitted >= sRest.Length)
			{
				elementWithinBounds = DrawWithinBounds.Within;
				sPrint = sRest;
				return size.Height;
			}
			if (linesFilled == 0)
			{
				elementWithinBounds = DrawWithinBounds.Overflow;
				return 0f;
			}
			elementWithinBounds = DrawWithinBounds.OverflowLeftSide;
			sPrint = sRest.Substring(0, charsFitted);
			sRest = sRest.Substring(charsFitted);
			return size.Height;
		}

		public void Draw(PrintEngine engine, float fYPos, Graphics graphics, RectangleF elementBounds)
		{
			graphics.DrawString(sPrint, font, engine.PrintBrush, elementBounds, format);
		}
	}
}
