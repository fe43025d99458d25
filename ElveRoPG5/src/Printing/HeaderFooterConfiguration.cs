using System;

namespace ElveRo.PG5.Printing
{
	/// <summary>The text of a page header or footer: left, centre and right. "[Page]" is replaced by the page number, "[Project]", "[CPU]", "[File]" and "[User]" by the print information.</summary>
	[Serializable]
	public class HeaderFooterConfiguration
	{
		public string Left = "";
		public string Center = "";
		public string Right = "";

		public HeaderFooterConfiguration()
		{
		}

		public HeaderFooterConfiguration(string sLeft, string sCenter, string sRight)
		{
			Left = sLeft;
			Center = sCenter;
			Right = sRight;
		}
	}
}
