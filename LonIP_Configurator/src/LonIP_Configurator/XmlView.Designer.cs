namespace LonIP_Configurator
{
	partial class XmlView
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
			this.textView = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			this.textView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textView.Font = new System.Drawing.Font("Courier New", 9F);
			this.textView.Multiline = true;
			this.textView.Name = "textView";
			this.textView.ReadOnly = true;
			this.textView.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.ClientSize = new System.Drawing.Size(600, 450);
			this.Controls.Add(this.textView);
			this.Name = "XmlView";
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "XmlView";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.TextBox textView;
	}
}
