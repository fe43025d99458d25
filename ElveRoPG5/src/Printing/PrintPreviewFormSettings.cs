using System;
using System.Drawing;

namespace ElveRo.PG5.Printing
{
	/// <summary>Where the print preview window was and how large, kept between previews.</summary>
	[Serializable]
	public class PrintPreviewFormSettings
	{
		public Rectangle Bounds = new Rectangle(100, 100, 800, 600);
		public bool Maximized;
	}
}
