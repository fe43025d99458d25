namespace ElveRo.PG5.LonIP_Configurator
{
	partial class cpDefForm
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
			this.lblName = new System.Windows.Forms.Label();
			this.textBoxName = new System.Windows.Forms.TextBox();
			this.lblProfNr = new System.Windows.Forms.Label();
			this.profNr_textBox = new System.Windows.Forms.TextBox();
			this.lblType = new System.Windows.Forms.Label();
			this.textBoxType = new System.Windows.Forms.TextBox();
			this.lblApplies = new System.Windows.Forms.Label();
			this.listBoxApplies = new System.Windows.Forms.ListBox();
			this.lblDefault = new System.Windows.Forms.Label();
			this.textBoxDefault = new System.Windows.Forms.TextBox();
			this.chkBxCpRedOnly = new System.Windows.Forms.CheckBox();
			this.OK_button = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.lblName.Location = new System.Drawing.Point(12, 15);
			this.lblName.Size = new System.Drawing.Size(80, 16);
			this.lblName.Text = "Name";
			this.textBoxName.Location = new System.Drawing.Point(97, 12);
			this.textBoxName.MaxLength = 24;
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.Size = new System.Drawing.Size(186, 20);
			this.lblProfNr.Location = new System.Drawing.Point(12, 41);
			this.lblProfNr.Size = new System.Drawing.Size(80, 16);
			this.lblProfNr.Text = "Member nr.";
			this.profNr_textBox.Location = new System.Drawing.Point(97, 38);
			this.profNr_textBox.MaxLength = 3;
			this.profNr_textBox.Name = "profNr_textBox";
			this.profNr_textBox.Size = new System.Drawing.Size(60, 20);
			this.lblType.Location = new System.Drawing.Point(12, 67);
			this.lblType.Size = new System.Drawing.Size(80, 16);
			this.lblType.Text = "Type";
			this.textBoxType.Location = new System.Drawing.Point(97, 64);
			this.textBoxType.Name = "textBoxType";
			this.textBoxType.ReadOnly = true;
			this.textBoxType.Size = new System.Drawing.Size(186, 20);
			this.lblApplies.Location = new System.Drawing.Point(12, 93);
			this.lblApplies.Size = new System.Drawing.Size(80, 16);
			this.lblApplies.Text = "Applies to";
			this.listBoxApplies.Location = new System.Drawing.Point(97, 90);
			this.listBoxApplies.Name = "listBoxApplies";
			this.listBoxApplies.Size = new System.Drawing.Size(186, 56);
			this.lblDefault.Location = new System.Drawing.Point(12, 155);
			this.lblDefault.Size = new System.Drawing.Size(80, 16);
			this.lblDefault.Text = "Default";
			this.textBoxDefault.Location = new System.Drawing.Point(97, 152);
			this.textBoxDefault.Name = "textBoxDefault";
			this.textBoxDefault.Size = new System.Drawing.Size(186, 20);
			this.chkBxCpRedOnly.Location = new System.Drawing.Point(97, 178);
			this.chkBxCpRedOnly.Name = "chkBxCpRedOnly";
			this.chkBxCpRedOnly.Size = new System.Drawing.Size(186, 20);
			this.chkBxCpRedOnly.Text = "Read only";
			this.OK_button.Location = new System.Drawing.Point(127, 208);
			this.OK_button.Name = "OK_button";
			this.OK_button.Size = new System.Drawing.Size(75, 23);
			this.OK_button.Text = "OK";
			this.OK_button.Click += new System.EventHandler(this.OK_button_Click);
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.Location = new System.Drawing.Point(208, 208);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(75, 23);
			this.btCancel.Text = "Cancel";
			this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
			this.AcceptButton = this.OK_button;
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(295, 243);
			this.Controls.AddRange(new System.Windows.Forms.Control[] { this.lblName, this.textBoxName, this.lblProfNr, this.profNr_textBox,
				this.lblType, this.textBoxType, this.lblApplies, this.listBoxApplies, this.lblDefault, this.textBoxDefault,
				this.chkBxCpRedOnly, this.OK_button, this.btCancel });
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "cpDefForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Configuration property";
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.cpDefForm_HelpRequested);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Label lblName;
		public System.Windows.Forms.TextBox textBoxName;
		private System.Windows.Forms.Label lblProfNr;
		public System.Windows.Forms.TextBox profNr_textBox;
		private System.Windows.Forms.Label lblType;
		public System.Windows.Forms.TextBox textBoxType;
		private System.Windows.Forms.Label lblApplies;
		public System.Windows.Forms.ListBox listBoxApplies;
		private System.Windows.Forms.Label lblDefault;
		public System.Windows.Forms.TextBox textBoxDefault;
		public System.Windows.Forms.CheckBox chkBxCpRedOnly;
		private System.Windows.Forms.Button OK_button;
		private System.Windows.Forms.Button btCancel;
	}
}
