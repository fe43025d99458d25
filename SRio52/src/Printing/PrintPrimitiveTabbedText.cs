/*
 * Lays out tab-separated text for printing and splits it across successive areas when it does not
 * fit. OnBeginDraw resets the pending text to the full string. Each CalculateHeight call measures
 * the pending text against the offered bounds and picks the portion to print there. Draw prints
 * that portion, so CalculateHeight must run before each Draw.
 */
using System;
using System.Drawing;

using ElveRo.PG5.Printing;

namespace ElveRo.PG5.SRIO.Printing
{
	public class PrintPrimitiveTabbedText : IPrintPrimitive
	{
		string		sText;
		Font		printFont;
		string		sOverflowText;
		string		sPrintText;
		StringFormat stringFormat;
		
		public PrintPrimitiveTabbedText( string sText, Font printFont, float[] tabStops )
		{
			this.sText = sText;
			this.printFont = printFont;
			
			// create a string format object for printing
			stringFormat = new StringFormat();
			stringFormat.Alignment = StringAlignment.Near;
			// LineLimit lays out only whole lines, so the fitted character count never includes a
			// partly visible last line.
			stringFormat.FormatFlags = StringFormatFlags.LineLimit | StringFormatFlags.NoClip;
			stringFormat.Trimming = StringTrimming.Word;
			
			stringFormat.SetTabStops( 0, tabStops );
		}
		#region IPrintPrimitive Members
		public float CalculateHeight(PrintEngine engine, Graphics graphics, RectangleF elementBounds, out DrawWithinBounds elementWithinBounds)
		{
			int charsFitted;
			int linesFilled;
			SizeF stringSize;
			float fHeight = 0f;
			elementWithinBounds = DrawWithinBounds.Within;

			if( !String.IsNullOrEmpty( sOverflowText ) ) {
				stringSize = graphics.MeasureString( sOverflowText, printFont, elementBounds.Size, stringFormat, out charsFitted, out linesFilled );

				// test if the text fits within the bounds
				if( charsFitted == sOverflowText.Length ) {
					// within height bounds?
					if( stringSize.Height < elementBounds.Size.Height ) {
						// it all fits
						sPrintText = sOverflowText;
						fHeight = stringSize.Height;
						return fHeight;
					}
				}

				// Partial fit: if 100 characters are pending and 60 fit in the area's lines, the
				// first 60 print here and the last 40 stay pending for the next call.
				if( charsFitted < sOverflowText.Length && linesFilled > 0 ) {
					// within height bounds?
					if( stringSize.Height < elementBounds.Size.Height ) {
						// only part fits, keep the rest as overflow
						elementWithinBounds = DrawWithinBounds.OverflowLeftSide;
						sPrintText = sOverflowText.Substring( 0, charsFitted );
						// needs further string processing
						sOverflowText = sOverflowText.Substring( charsFitted );
						fHeight = stringSize.Height;
						return fHeight;
					}
				}
				// Reaching here means no whole line fit, or the measured height reached the area's
				// height.
				elementWithinBounds = DrawWithinBounds.Overflow;
			} else {
				// With nothing pending, the height of one line of the font is reported.
				fHeight = printFont.GetHeight( graphics );
			}

			return fHeight;
		}

		public void OnBeginDraw()
		{
			sOverflowText = sText;
		}
		
		public void Draw(PrintEngine engine, float fYPos, Graphics graphics, RectangleF elementBounds )
		{
			graphics.DrawString( sPrintText, printFont, engine.PrintBrush, elementBounds, stringFormat );
		}
		#endregion
	}
}
