using System.Drawing;
using System.Windows.Forms;

namespace ElveRo.PG5.SymbolManager
{
	/// <summary>
	/// The frame of the small dialogs of the symbol grid: a body control filling the window above
	/// an OK and a Cancel button.
	/// </summary>
	public class SimpleDialog : Form
	{
		protected Button btnOK;
		protected Button btnCancel;
		protected Panel panelButtons;

		public SimpleDialog()
		{
			btnOK = new Button();
			btnCancel = new Button();
			panelButtons = new Panel();
			btnOK.Text = "OK";
			btnOK.DialogResult = DialogResult.OK;
			btnCancel.Text = "Cancel";
			btnCancel.DialogResult = DialogResult.Cancel;
			panelButtons.Dock = DockStyle.Bottom;
			panelButtons.Height = 36;
			btnOK.Anchor = btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			panelButtons.Controls.AddRange(new Control[] { btnOK, btnCancel });
			Controls.Add(panelButtons);
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			ClientSize = new Size(400, 300);
			btnOK.SetBounds(ClientSize.Width - 170, 6, 75, 23);
			btnCancel.SetBounds(ClientSize.Width - 88, 6, 75, 23);
			FormBorderStyle = FormBorderStyle.SizableToolWindow;
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;
		}

		protected void SetBody(Control p_body)
		{
			p_body.Dock = DockStyle.Fill;
			Controls.Add(p_body);
			p_body.BringToFront();
		}
	}
}
