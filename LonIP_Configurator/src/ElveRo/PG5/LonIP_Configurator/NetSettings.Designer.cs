namespace ElveRo.PG5.LonIP_Configurator
{
	partial class NetSettings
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

		private System.Windows.Forms.TextBox Field(string sLabel, int iRow)
		{
			System.Windows.Forms.Label label = new System.Windows.Forms.Label();
			label.Location = new System.Drawing.Point(12, 15 + iRow * 26);
			label.Size = new System.Drawing.Size(150, 16);
			label.Text = sLabel;
			System.Windows.Forms.TextBox textBox = new System.Windows.Forms.TextBox();
			textBox.Location = new System.Drawing.Point(168, 12 + iRow * 26);
			textBox.Name = "text" + sLabel.Substring(0, sLabel.IndexOf(' '));
			textBox.Size = new System.Drawing.Size(120, 20);
			this.Controls.Add(label);
			this.Controls.Add(textBox);
			return textBox;
		}

		private void InitializeComponent()
		{
			this.OK_button = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.btDefaults = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.textCSIP = Field("CSIP (configuration server)", 0);
			this.textCSPORT = Field("CSPORT (server port)", 1);
			this.textCCPORT = Field("CCPORT (client port)", 2);
			this.textNATIP = Field("NATIP (address translator)", 3);
			this.textNATPORT = Field("NATPORT (translator port)", 4);
			this.btDefaults.Location = new System.Drawing.Point(12, 145);
			this.btDefaults.Name = "btDefaults";
			this.btDefaults.Size = new System.Drawing.Size(75, 23);
			this.btDefaults.Text = "Defaults";
			this.btDefaults.Click += new System.EventHandler(this.btDefaults_Click);
			this.OK_button.Location = new System.Drawing.Point(132, 145);
			this.OK_button.Name = "OK_button";
			this.OK_button.Size = new System.Drawing.Size(75, 23);
			this.OK_button.Text = "OK";
			this.OK_button.Click += new System.EventHandler(this.OK_button_Click);
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.Location = new System.Drawing.Point(213, 145);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(75, 23);
			this.btCancel.Text = "Cancel";
			this.AcceptButton = this.OK_button;
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(300, 180);
			this.Controls.AddRange(new System.Windows.Forms.Control[] { this.btDefaults, this.OK_button, this.btCancel });
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NetSettings";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Net Settings";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.TextBox textCSIP;
		private System.Windows.Forms.TextBox textCSPORT;
		private System.Windows.Forms.TextBox textCCPORT;
		private System.Windows.Forms.TextBox textNATIP;
		private System.Windows.Forms.TextBox textNATPORT;
		private System.Windows.Forms.Button OK_button;
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.Button btDefaults;
	}
}
