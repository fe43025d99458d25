using System.Drawing;

namespace ElveRo.PG5.Printing
{
	/// <summary>A piece of a printed document: measured, then drawn, page by page.</summary>
	public interface IPrintPrimitive
	{
		/// <summary>Called before the first measure of each print pass.</summary>
		void OnBeginDraw();

		/// <summary>The height that the primitive takes of the bounds left on the page, and how it fits.</summary>
		float CalculateHeight(PrintEngine engine, Graphics graphics, RectangleF elementBounds, out DrawWithinBounds elementWithinBounds);

		/// <summary>Draws what the last CalculateHeight chose to print.</summary>
		void Draw(PrintEngine engine, float fYPos, Graphics graphics, RectangleF elementBounds);
	}
}
