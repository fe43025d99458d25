using System;
using System.Windows.Forms;
using ElveRo.PG5.LanguageManagement;
using ElveRo.PG5.HelpManagement;

namespace ElveRo.PG5.LonIP_Configurator
{
	/// <summary>
	/// Properties of a configuration property (CP) of the profile: its name, member number, type,
	/// the member it applies to, its default value and whether it is read-only.
	/// </summary>
	public partial class cpDefForm : Form
	{
		HelpManager helpMan = new HelpManager();
		public LanguageManager languageManager;
		private static string sWindowName = "cpDefFormWnd";

		public cpDefForm()
		{
			InitializeComponent();
			SetLanguage();
			LanverexLib.RestoreWindowPlacement(this, System.Reflection.Assembly.GetExecutingAssembly().GetName().ToString(), sWindowName, false);
			this.FormClosing += new FormClosingEventHandler(this.OnFormClosing);
		}

		public void SetLanguage()
		{
			if (this.languageManager == null)
			{
				this.languageManager = new LanguageManager(this);
			}
			this.languageManager.SetControlLanguage(this);
			helpMan.Language = languageManager.CurrentLanguage;
		}

		private void OnFormClosing(object sender, FormClosingEventArgs e)
		{
			LanverexLib.SaveWindowPlacement(this, System.Reflection.Assembly.GetExecutingAssembly().GetName().ToString(), sWindowName);
		}

		public void SetReadOnly(bool bSet)
		{
			this.profNr_textBox.ReadOnly = bSet;
			this.textBoxName.ReadOnly = bSet;
			this.textBoxDefault.ReadOnly = bSet;
			this.chkBxCpRedOnly.Enabled = !bSet;
			this.listBoxApplies.Enabled = !bSet;
		}

		private void OK_button_Click(object sender, EventArgs e)
		{
			// The name must begin with nci and the member number be above zero, as for the NVs.
			short tempNum;
			if (!this.textBoxName.Text.Trim().StartsWith("nci"))
			{
				MessageBox.Show(this.textBoxName.Text + " needs to start with nci", "CP name not valid");
				return;
			}
			if (!Int16.TryParse(this.profNr_textBox.Text, out tempNum) || tempNum <= 0)
			{
				MessageBox.Show(languageManager.GetMessage("@INVALIDNUMBER"), "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			this.DialogResult = DialogResult.OK;
		}

		private void btCancel_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		private void cpDefForm_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			helpMan.HelpFiles = Properties.Settings.Default.HelpFile;
			helpMan.Language = languageManager.CurrentLanguage;
			helpMan.ShowTopic(this, "cpDefForm");
		}
	}
}
