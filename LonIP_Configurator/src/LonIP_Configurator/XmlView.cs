using System;
using System.Windows.Forms;

namespace LonIP_Configurator
{
	/// <summary>
	/// Shows a text read-only in a window of its own: the source of a resource, a profile or the
	/// .lip file, or the errors of a generation.
	/// </summary>
	public partial class XmlView : Form
	{
		public XmlView()
		{
			InitializeComponent();
		}

		/// <summary>Sets the title and the text; an XML source is shown without wrapping its lines.</summary>
		public void SetText(string sTitle, string sText, bool bXml)
		{
			Text = sTitle;
			textView.WordWrap = !bXml;
			textView.Text = sText.Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
			textView.Select(0, 0);
		}
	}
}
