using System;
using System.Net;
using System.Windows.Forms;
using LonIP_Configurator;

namespace ElveRo.PG5.LonIP_Configurator
{
	/// <summary>
	/// Edits the network settings of the LON IP configuration (LonIP_NetSettings.txt): the
	/// configuration server's address and ports and the address translator.
	/// </summary>
	public partial class NetSettings : Form
	{
		private LONIPSettings settings;

		public NetSettings()
		{
			InitializeComponent();
		}

		public void Init(string sFile)
		{
			settings = new LONIPSettings(sFile);
			settings.LoadSettings();
			ShowSettings();
		}

		private void ShowSettings()
		{
			textCSIP.Text = Convert.ToString(settings.ipServer);
			textCSPORT.Text = settings.portServer.ToString();
			textCCPORT.Text = settings.portClient.ToString();
			textNATIP.Text = Convert.ToString(settings.ipNAT);
			textNATPORT.Text = settings.portNAT.ToString();
		}

		private void btDefaults_Click(object sender, EventArgs e)
		{
			settings.SetDefaults();
			ShowSettings();
		}

		/// <summary>
		/// An address is four numbers: a single number (such as a port) would parse as one too.
		/// </summary>
		private bool Refused(TextBox text, bool bParsed)
		{
			if (!bParsed || (text == textCSIP || text == textNATIP) && text.Text.Trim().Split('.').Length != 4)
			{
				MessageBox.Show(text.Name.Substring(4) + " is not valid.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return true;
			}
			return false;
		}

		private void OK_button_Click(object sender, EventArgs e)
		{
			// A value that does not parse is refused before the file is rewritten.
			if (Refused(textCSIP, IPAddress.TryParse(textCSIP.Text.Trim(), out settings.ipServer))
				|| Refused(textCSPORT, int.TryParse(textCSPORT.Text.Trim(), out settings.portServer))
				|| Refused(textCCPORT, int.TryParse(textCCPORT.Text.Trim(), out settings.portClient))
				|| Refused(textNATIP, IPAddress.TryParse(textNATIP.Text.Trim(), out settings.ipNAT))
				|| Refused(textNATPORT, int.TryParse(textNATPORT.Text.Trim(), out settings.portNAT)))
				return;
			if (settings.SaveSettings())
				DialogResult = DialogResult.OK;
		}
	}
}
