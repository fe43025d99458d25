using System;
using System.Drawing;
using System.Drawing.Printing;
using ElveRo.PG5.Printing;

namespace ElveRo.PG5.SRIO.Printing
{
	/// <summary>
	/// S-RIO's print settings, kept in its print settings file: the sections to print, the station
	/// of the RIO symbols section (empty: all), the font, the page and the preview window.
	/// </summary>
	[Serializable]
	public class SpecificPrintSettings
	{
		public bool NetworkSummary = true;
		public bool MasterDiagnosticFlags = true;
		public bool MasterSymbols = true;
		public bool DataTransferSummary = true;
		public bool RIOSymbols = true;
		public string sRIOName = "";
		public Font Font = new Font("Arial", 10f);
		public PrintPreviewFormSettings PrintPreviewFormSettings = new PrintPreviewFormSettings();
		public bool bLandscape;
		public int iMarginLeft, iMarginRight, iMarginTop, iMarginBottom;
		public PrintRange PrintRange;
		public int iFromPage, iToPage;

		public void UpdatePageSettingsWithSpecificSettings(PageSettings pageSettings)
		{
			pageSettings.Landscape = bLandscape;
			pageSettings.Margins = new Margins(iMarginLeft, iMarginRight, iMarginTop, iMarginBottom);
		}

		public void UpdateSpecificSettingWithPageSettings(PageSettings pageSettings)
		{
			bLandscape = pageSettings.Landscape;
			iMarginLeft = pageSettings.Margins.Left;
			iMarginRight = pageSettings.Margins.Right;
			iMarginTop = pageSettings.Margins.Top;
			iMarginBottom = pageSettings.Margins.Bottom;
		}
	}
}
