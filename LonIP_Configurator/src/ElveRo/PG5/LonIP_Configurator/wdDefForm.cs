using System;
using System.Windows.Forms;

namespace ElveRo.PG5.LonIP_Configurator
{
	/// <summary>
	/// Asks for the project folder when the program starts without a project; the folder is
	/// given in workDirName_textBox, starting at InitDir.
	/// </summary>
	public partial class wdDefForm : Form
	{
		public string InitDir;

		public wdDefForm()
		{
			InitializeComponent();
			this.Load += new EventHandler(this.wdDefForm_Load);
		}

		private void wdDefForm_Load(object sender, EventArgs e)
		{
			workDirName_textBox.Text = InitDir;
		}

		private void btBrowse_Click(object sender, EventArgs e)
		{
			FolderBrowserDialog dlg = new FolderBrowserDialog();
			dlg.SelectedPath = workDirName_textBox.Text;
			if (dlg.ShowDialog(this) == DialogResult.OK)
				workDirName_textBox.Text = dlg.SelectedPath;
		}
	}
}
