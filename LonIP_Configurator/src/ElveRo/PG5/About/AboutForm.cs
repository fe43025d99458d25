using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;

namespace ElveRo.PG5.About
{
	/// <summary>
	/// The about box: the program's name and version and the links to the maker's and the
	/// support's web pages, opened with the browser named in IExplorer.
	/// </summary>
	public partial class AboutForm : Form
	{
		public string LinkSaia;
		public string LinkSBCSupport;
		public string IExplorer;

		public AboutForm()
		{
			InitializeComponent();
			this.Load += new EventHandler(this.AboutForm_Load);
		}

		private void AboutForm_Load(object sender, EventArgs e)
		{
			AssemblyName name = Assembly.GetExecutingAssembly().GetName();
			lblProduct.Text = string.Format("{0}  {1}", name.Name, name.Version);
			linkHome.Text = LinkSaia;
			linkSupport.Text = LinkSBCSupport;
			linkSupport.Visible = !string.IsNullOrEmpty(LinkSBCSupport);
		}

		private void link_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				Process.Start(IExplorer, ((LinkLabel)sender).Text);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Text);
			}
		}
	}
}
