namespace ElveRo.PG5.About
{
	partial class AboutForm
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
			this.lblProduct = new System.Windows.Forms.Label();
			this.linkHome = new System.Windows.Forms.LinkLabel();
			this.linkSupport = new System.Windows.Forms.LinkLabel();
			this.OK_button = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.lblProduct.Location = new System.Drawing.Point(12, 12);
			this.lblProduct.Size = new System.Drawing.Size(300, 20);
			this.linkHome.Location = new System.Drawing.Point(12, 40);
			this.linkHome.Size = new System.Drawing.Size(300, 20);
			this.linkHome.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.link_LinkClicked);
			this.linkSupport.Location = new System.Drawing.Point(12, 64);
			this.linkSupport.Size = new System.Drawing.Size(300, 20);
			this.linkSupport.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.link_LinkClicked);
			this.OK_button.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OK_button.Location = new System.Drawing.Point(237, 92);
			this.OK_button.Size = new System.Drawing.Size(75, 23);
			this.OK_button.Text = "OK";
			this.AcceptButton = this.OK_button;
			this.CancelButton = this.OK_button;
			this.ClientSize = new System.Drawing.Size(324, 127);
			this.Controls.AddRange(new System.Windows.Forms.Control[] { this.lblProduct, this.linkHome, this.linkSupport, this.OK_button });
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About";
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.Label lblProduct;
		private System.Windows.Forms.LinkLabel linkHome;
		private System.Windows.Forms.LinkLabel linkSupport;
		private System.Windows.Forms.Button OK_button;
	}
}
