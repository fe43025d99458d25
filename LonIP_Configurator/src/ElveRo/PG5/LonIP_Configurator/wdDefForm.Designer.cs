namespace ElveRo.PG5.LonIP_Configurator
{
	partial class wdDefForm
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.lblWorkDir = new System.Windows.Forms.Label();
			this.workDirName_textBox = new System.Windows.Forms.TextBox();
			this.btBrowse = new System.Windows.Forms.Button();
			this.OK_button = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.lblWorkDir.Location = new System.Drawing.Point(12, 12);
			this.lblWorkDir.Size = new System.Drawing.Size(360, 16);
			this.lblWorkDir.Text = "Project folder";
			this.workDirName_textBox.Location = new System.Drawing.Point(12, 30);
			this.workDirName_textBox.Name = "workDirName_textBox";
			this.workDirName_textBox.Size = new System.Drawing.Size(330, 20);
			this.btBrowse.Location = new System.Drawing.Point(348, 28);
			this.btBrowse.Name = "btBrowse";
			this.btBrowse.Size = new System.Drawing.Size(28, 23);
			this.btBrowse.Text = "...";
			this.btBrowse.Click += new System.EventHandler(this.btBrowse_Click);
			this.OK_button.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OK_button.Location = new System.Drawing.Point(220, 62);
			this.OK_button.Name = "OK_button";
			this.OK_button.Size = new System.Drawing.Size(75, 23);
			this.OK_button.Text = "OK";
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.Location = new System.Drawing.Point(301, 62);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(75, 23);
			this.btCancel.Text = "Cancel";
			this.AcceptButton = this.OK_button;
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(388, 97);
			this.Controls.AddRange(new System.Windows.Forms.Control[] { this.lblWorkDir, this.workDirName_textBox, this.btBrowse, this.OK_button, this.btCancel });
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "wdDefForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "LON IP project";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Label lblWorkDir;
		public System.Windows.Forms.TextBox workDirName_textBox;
		private System.Windows.Forms.Button btBrowse;
		private System.Windows.Forms.Button OK_button;
		private System.Windows.Forms.Button btCancel;
	}
}
