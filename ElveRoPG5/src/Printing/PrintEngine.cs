/*
 * Prints the Body of the print engine through its PrintDocument, whose BeginPrint and PrintPage
 * events the constructor subscribes to. BeginPrint resets the page count and position and lets
 * every body primitive reset itself. Each PrintPage draws the header and footer, then measures the
 * primitives one at a time against the space between them, drawing what fits. The pageNumber and
 * primitiveIndex fields carry the position from one page event to the next. Body must be set
 * before printing starts.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace ElveRo.PG5.Printing
{
	/// <summary>
	/// Prints a document body page by page under a header and above a footer: each primitive is
	/// measured against the space left on the page, drawn, and what overflows goes on the next page.
	/// </summary>
	public class PrintEngine
	{
		public delegate void DelegateStoreSpecificSettings();

		public PrintElement Body;
		public PageSettings DefaultPageSettings;
		public HeaderFooterConfiguration HeaderConfiguration = new HeaderFooterConfiguration("[Project]", "[CPU]", "[File]");
		public HeaderFooterConfiguration FooterConfiguration = new HeaderFooterConfiguration("[User]", "", "Page [Page]");
		public DelegateStoreSpecificSettings StoreSpecificSetting;
		public Brush PrintBrush = Brushes.Black;
		public Font HeaderFont = new Font("Arial", 8f);
		public PrintInfo PrintInfo = new PrintInfo();
		public readonly PrintDocument Document = new PrintDocument();

		/// <summary>
		/// These persist between PrintPage events: primitiveIndex is the primitive printed next, so
		/// each page resumes where the previous one stopped.
		/// </summary>
		int pageNumber;
		int primitiveIndex;

		public PrintEngine()
		{
			DefaultPageSettings = Document.DefaultPageSettings;
			// Every print or preview pass raises BeginPrint first, so each pass starts again at
			// page 1 and the first primitive.
			Document.BeginPrint += OnBeginPrint;
			Document.PrintPage += OnPrintPage;
		}

		/// <summary>True when a printer is installed; otherwise false, said in a message box when bShowMessage.</summary>
		public bool PrinterInstalled(bool bShowMessage)
		{
			if (PrinterSettings.InstalledPrinters.Count > 0)
				return true;
			if (bShowMessage)
				MessageBox.Show("No printer is installed.", "Print", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			return false;
		}

		/// <summary>Stores the settings that all programs share, then the program's own ones.</summary>
		public void StoreCommonSettings()
		{
			// Copies back the page settings a dialog may have replaced, before the program stores
			// its own settings.
			Document.DefaultPageSettings = DefaultPageSettings;
			if (StoreSpecificSetting != null)
				StoreSpecificSetting();
		}

		void OnBeginPrint(object sender, PrintEventArgs e)
		{
			pageNumber = 0;
			primitiveIndex = 0;
			if (Body != null)
				foreach (IPrintPrimitive primitive in Body.Primitives)
					primitive.OnBeginDraw();
		}

		string Fill(string sText)
		{
			return sText.Replace("[Page]", pageNumber.ToString()).Replace("[Project]", PrintInfo.ProjectName)
				.Replace("[CPU]", PrintInfo.CPUName).Replace("[File]", PrintInfo.FileName).Replace("[User]", PrintInfo.UserName);
		}

		/// <summary>
		/// The left, centre and right texts share one full-width rectangle at y and differ only in
		/// their alignment.
		/// </summary>
		void DrawLine(Graphics g, HeaderFooterConfiguration config, float y, RectangleF bounds)
		{
			StringFormat format = new StringFormat(StringFormatFlags.NoClip);
			g.DrawString(Fill(config.Left), HeaderFont, PrintBrush, new RectangleF(bounds.X, y, bounds.Width, HeaderFont.Height), format);
			format.Alignment = StringAlignment.Center;
			g.DrawString(Fill(config.Center), HeaderFont, PrintBrush, new RectangleF(bounds.X, y, bounds.Width, HeaderFont.Height), format);
			format.Alignment = StringAlignment.Far;
			g.DrawString(Fill(config.Right), HeaderFont, PrintBrush, new RectangleF(bounds.X, y, bounds.Width, HeaderFont.Height), format);
		}

		void OnPrintPage(object sender, PrintPageEventArgs e)
		{
			pageNumber++;
			RectangleF bounds = e.MarginBounds;
			// The body starts 1.5 header heights below the top margin and ends 1.5 above the
			// bottom one. For example, a height of 10 with margins at 100 and 1000 gives a body
			// from 115 to 985.
			float lineHeight = HeaderFont.GetHeight(e.Graphics) * 1.5f;
			DrawLine(e.Graphics, HeaderConfiguration, bounds.Top, bounds);
			DrawLine(e.Graphics, FooterConfiguration, bounds.Bottom - HeaderFont.GetHeight(e.Graphics), bounds);
			float y = bounds.Top + lineHeight;
			float bottom = bounds.Bottom - lineHeight;
			while (Body != null && primitiveIndex < Body.Primitives.Count)
			{
				IPrintPrimitive primitive = Body.Primitives[primitiveIndex];
				RectangleF area = new RectangleF(bounds.X, y, bounds.Width, bottom - y);
				DrawWithinBounds within;
				float height = primitive.CalculateHeight(this, e.Graphics, area, out within);
				// A primitive that does not fit on a page with content waits for the next page. If
				// it does not fit even at the top of an empty page, it is skipped, so printing
				// cannot run on with endless blank pages.
				if (within == DrawWithinBounds.Overflow)
				{
					if (y > bounds.Top + lineHeight)
						break;
					primitiveIndex++;
					continue;
				}
				primitive.Draw(this, y, e.Graphics, new RectangleF(area.X, y, area.Width, height));
				y += height;
				// The primitive keeps its unprinted rest and stays the current one, so the next
				// page measures it again.
				if (within == DrawWithinBounds.OverflowLeftSide)
					break;
				primitiveIndex++;
			}
			e.HasMorePages = Body != null && primitiveIndex < Body.Primitives.Count;
		}
	}
}
