using System;
using System.Windows.Forms;
using ElveRo.PG5.LanguageManagement;
using ElveRo.PG5.HelpManagement;

namespace ElveRo.PG5.LonIP_Configurator
{
	public partial class rgDefForm : Form
	{
		public int iB;
		public int iS;
		public LanguageManager languageManager;

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Runs in the constructor before Load, so languageManager is never null in the Load and OK
		/// handlers unless a caller sets it to null.
		/// </summary>
		public void SetLanguage()
		{
			// Create a LanguageManager and connect it to this form.
			if (languageManager == null)
				languageManager = new LanguageManager(this);
			languageManager.SetControlLanguage(this);
			// Set the language also for the HelpManager
			helpMan.Language = languageManager.CurrentLanguage;
		}

		HelpManager helpMan = new HelpManager();
		static private string sWindowName = "rgDefFormWnd";

		/// <summary>
		/// our personal error provider to hightlight the field in error
		/// </summary>
		static private ErrorProvider ep = new ErrorProvider();

		public rgDefForm()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
			SetLanguage();
			// position the form
			LanverexLib.RestoreWindowPlacement(this, System.Reflection.Assembly.GetExecutingAssembly().GetName().ToString(), sWindowName, true);
			// A restored placement with a different width falls back to the default size. The
			// restored position is kept.
			if  (this.Width != 224)
            {
				this.Size = new System.Drawing.Size(224, 154);   // default size
			}
			// subscribe to FormClosing. This applies also to the buttons OK and Cancel
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(OnFormClosing);
			this.Load += new System.EventHandler(this.rgDefForm_Load);
		}

		/// <summary>
		/// Load runs after the constructor, so the caller must set iB before showing the form.
		/// </summary>
		private void rgDefForm_Load(object sender, EventArgs e)
        {
			// A profile value of 1 matches the standard of one decimal place, so the profile
			// option would add nothing and is disabled.
			if (iB == 1)
			{
				rButtLM.Enabled = false;
				rButtLM.Text = this.languageManager.GetMessage("@LonMarkPG5SameValue");
			}
            else
            {
				rButtLM.Enabled = true;
				rButtLM.Text = string.Format(this.languageManager.GetMessage("@LonMarkValue"), iB);
			}
        }

		/// <summary>
		/// save position here. This way it applies to OK and Cancel
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnFormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			LanverexLib.SaveWindowPlacement(this, System.Reflection.Assembly.GetExecutingAssembly().GetName().ToString(), sWindowName);
		}

		private void OkButton_Click(object sender, EventArgs e)
		{
			// Clears an earlier error marker before validating again.
			ep.Clear();
			textDecPlaces.Refresh();
			rButtStd.Refresh();
			rButtLM.Refresh();
			rButtSpec.Refresh();
			if (rButtSpec.Checked)
            {
				// The out parameter writes 0 into iS when parsing fails. The dialog then stays
				// open. MaxLength 2 limits input to values such as 0 to 99 or -9.
				if (Int32.TryParse(textDecPlaces.Text.Trim(), out iS) == false)
                {
					MessageBox.Show(languageManager.GetMessage("@INVALIDNUMBER"), "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					ep.SetError(textDecPlaces, languageManager.GetMessage("@INVALIDNUMBER"));
					return;
				}
			}
			// Setting DialogResult closes the modal dialog, which also raises FormClosing and
			// saves the placement.
			DialogResult = System.Windows.Forms.DialogResult.OK;
		}

        private void rButtStd_CheckedChanged(object sender, EventArgs e)
        {
			if (rButtStd.Checked)
			{
				iS = 1;
				this.textDecPlaces.Enabled = false;
			}
		}

        private void rButtLM_CheckedChanged(object sender, EventArgs e)
        {
			if (rButtLM.Checked)
			{
				iS = iB;
				this.textDecPlaces.Enabled = false;
			}
		}

        private void rButtSpec_CheckedChanged(object sender, EventArgs e)
        {
			if (rButtSpec.Checked)
            {
				int decPlaces;
				// Unparsable text keeps the previous iS. OK parses the text again anyway.
				if (Int32.TryParse(textDecPlaces.Text.Trim(), out decPlaces))
					iS = decPlaces;
				this.textDecPlaces.Enabled = true;
			}
		}

		private void btCancel_Click(object sender, EventArgs e)
        {
			DialogResult = System.Windows.Forms.DialogResult.Cancel;
		}

		private void rgDefForm_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			// Reconnect the HelpMan. In the Designer the other HelpManagement was shown, which can not exist anymore because the HelpFile was changed.
			helpMan.HelpFiles = Properties.Settings.Default.HelpFile;
			helpMan.Language = languageManager.CurrentLanguage;
			helpMan.ShowTopic(this, "rgDefForm");
		}
    }
}
