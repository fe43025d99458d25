/*
 * Shows the program's name, the executing assembly's version and a link whose target the caller
 * sets in LinkLanverex before the form loads.
 */
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;

namespace ElveRo.PG5.SRIO
{
	/// <summary>The program's name, version and web link.</summary>
	public class AboutForm : DialogForm
	{
		public string LinkLanverex;

		public AboutForm()
		{
			Text = "About S-RIO";
			buttonCancel.Visible = false;
			CancelButton = buttonOK;
			AddField("RIO Network Configurator", (Control)null);
			AddField("Version " + Assembly.GetExecutingAssembly().GetName().Version, (Control)null);
			LinkLabel link = AddField("", new LinkLabel());
			// If Process.Start throws, for example for a null link, the click simply does nothing.
			link.LinkClicked += (s, e) => { try { Process.Start(LinkLanverex); } catch (System.Exception) { } };
			Load += (s, e) => link.Text = LinkLanverex;
		}
	}
}
