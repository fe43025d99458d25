/*
 * The Load handler fills the form from StandardPageSettings and the header and footer
 * configurations. btn_Ok_Click writes the choices back into them and closes with OK. The caller
 * must set all three fields before showing the form, because Load reads them straight away. Cancel
 * closes through CancelButton and leaves the fields as they were. Help goes to the HelpManager
 * given through the write-only property.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using ElveRo.PG5.HelpManagement;

namespace ElveRo.PG5.Printing
{
	/// <summary>
	/// The page setup dialog that the programs extend: a tab for the program's own choices
	/// (panel1), one for the page (orientation, margins) and one for the header and footer texts.
	/// </summary>
	public class CustomPageSetupDialog : Form
	{
		protected TabControl tabPageSetup = new TabControl();
		protected Panel panel1 = new Panel();
		protected HelpManager helpManager;
		public PageSettings StandardPageSettings;
		public HeaderFooterConfiguration HeaderConfiguration;
		public HeaderFooterConfiguration FooterConfiguration;

		readonly CheckBox checkLandscape = new CheckBox();
		/// <summary>
		/// Ordered left, right, top, bottom, matching marginNames and the order of the Margins
		/// constructor in btn_Ok_Click.
		/// </summary>
		readonly NumericUpDown[] margins = new NumericUpDown[4];
		/// <summary>
		/// Indexes 0 to 2 hold the header's left, centre and right texts, and 3 to 5 hold the
		/// footer's.
		/// </summary>
		readonly TextBox[] texts = new TextBox[6];

		public CustomPageSetupDialog()
		{
			TabPage options = new TabPage("Options");
			panel1.Dock = DockStyle.Fill;
			options.Controls.Add(panel1);
			TabPage page = new TabPage("Page");
			checkLandscape.Text = "&Landscape";
			checkLandscape.Location = new Point(12, 12);
			page.Controls.Add(checkLandscape);
			string[] marginNames = { "Left", "Right", "Top", "Bottom" };
			for (int i = 0; i < 4; i++)
			{
				page.Controls.Add(new Label { Text = marginNames[i] + " margin:", Location = new Point(12, 45 + i * 28), AutoSize = true });
				// Rows are 28 pixels apart, and each box sits 3 pixels above its label; row 2, for
				// example, has its label at y 101 and its box at y 98. Load throws if a stored
				// margin is above 1000 or below 0.
				margins[i] = new NumericUpDown { Location = new Point(120, 42 + i * 28), Maximum = 1000 };
				page.Controls.Add(margins[i]);
			}
			TabPage header = new TabPage("Header/Footer");
			string[] textNames = { "Header left", "Header centre", "Header right", "Footer left", "Footer centre", "Footer right" };
			for (int i = 0; i < 6; i++)
			{
				header.Controls.Add(new Label { Text = textNames[i] + ":", Location = new Point(12, 15 + i * 28), AutoSize = true });
				texts[i] = new TextBox { Location = new Point(120, 12 + i * 28), Width = 200 };
				header.Controls.Add(texts[i]);
			}
			tabPageSetup.TabPages.AddRange(new TabPage[] { options, page, header });
			tabPageSetup.Dock = DockStyle.Fill;
			// DialogResult.None keeps the button from closing the form by itself, so btn_Ok_Click,
			// which a subclass may override, decides when to set OK and close.
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.None };
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			Button help = new Button { Text = "&Help" };
			ok.Click += btn_Ok_Click;
			help.Click += (s, e) => ShowHelpOnContents();
			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 32 };
			// The right-to-left flow places the first control at the far right, so the buttons
			// read OK, Cancel, Help from left to right.
			buttons.Controls.AddRange(new Control[] { help, cancel, ok });
			Controls.Add(tabPageSetup);
			Controls.Add(buttons);
			AcceptButton = ok;
			CancelButton = cancel;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = MaximizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			// Filling is left until Load so the caller can set the public fields after
			// constructing the form.
			Load += (s, e) =>
			{
				checkLandscape.Checked = StandardPageSettings.Landscape;
				margins[0].Value = StandardPageSettings.Margins.Left;
				margins[1].Value = StandardPageSettings.Margins.Right;
				margins[2].Value = StandardPageSettings.Margins.Top;
				margins[3].Value = StandardPageSettings.Margins.Bottom;
				string[] values = { HeaderConfiguration.Left, HeaderConfiguration.Center, HeaderConfiguration.Right,
					FooterConfiguration.Left, FooterConfiguration.Center, FooterConfiguration.Right };
				for (int i = 0; i < 6; i++)
					texts[i].Text = values[i];
			};
		}

		public HelpManager HelpManager
		{
			set { helpManager = value; }
		}

		protected void SetLanguage()
		{
		}

		/// <summary>
		/// Uses the form's Name as the topic; with no HelpManager set, the button does nothing.
		/// </summary>
		protected virtual void ShowHelpOnContents()
		{
			if (helpManager != null)
				helpManager.ShowTopic(Name);
		}

		/// <summary>Takes the page and header/footer choices and closes with OK.</summary>
		protected virtual void btn_Ok_Click(object sender, EventArgs e)
		{
			StandardPageSettings.Landscape = checkLandscape.Checked;
			StandardPageSettings.Margins = new Margins((int)margins[0].Value, (int)margins[1].Value, (int)margins[2].Value, (int)margins[3].Value);
			// New objects replace the old configurations, so a caller holding the previous
			// instances must read these fields again after OK.
			HeaderConfiguration = new HeaderFooterConfiguration(texts[0].Text, texts[1].Text, texts[2].Text);
			FooterConfiguration = new HeaderFooterConfiguration(texts[3].Text, texts[4].Text, texts[5].Text);
			DialogResult = DialogResult.OK;
			Close();
		}
	}
}
