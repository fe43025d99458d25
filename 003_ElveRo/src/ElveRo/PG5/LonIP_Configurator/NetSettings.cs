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

		private void OK_button_Click(object sender, EventArgs e)
		{
			IPAddress.TryParse(textCSIP.Text.Trim(), out settings.ipServer);
			int.TryParse(textCSPORT.Text.Trim(), out settings.portServer);
			int.TryParse(textCCPORT.Text.Trim(), out settings.portClient);
			IPAddress.TryParse(textNATIP.Text.Trim(), out settings.ipNAT);
			int.TryParse(textNATPORT.Text.Trim(), out settings.portNAT);
			if (settings.SaveSettings())
				DialogResult = DialogResult.OK;
		}
	}
}
