/*
 * Shows a fixed-size dialog with a text line, a progress bar and a Cancel button for a long symbol
 * update. The caller drives it through UpdateProgress. Cancel does not close the form; it raises
 * CancelPressed so the owner can stop the work.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ElveRo.PG5.SymbolManager
{
	/// <summary>
	/// Shows the progress of a long update of the symbols, with a button that cancels it.
	/// </summary>
	public class ProgressForm : Form
	{
		private ProgressBar progressBar;
		private Label lblText;
		private Button btnCancel;

		public event VoidFunction CancelPressed;

		public ProgressForm()
		{
			progressBar = new ProgressBar();
			lblText = new Label();
			btnCancel = new Button();
			lblText.SetBounds(12, 9, 360, 20);
			progressBar.SetBounds(12, 32, 360, 20);
			btnCancel.SetBounds(297, 60, 75, 23);
			btnCancel.Text = "Cancel";
			btnCancel.Click += new EventHandler(btnCancel_Click);
			ClientSize = new Size(384, 92);
			Controls.AddRange(new Control[] { lblText, progressBar, btnCancel });
			FormBorderStyle = FormBorderStyle.FixedDialog;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Update";
		}

		public void UpdateProgress(int p_iPercent, string p_sText, string p_sTitle)
		{
			// The percentage is clamped to the bar's default range, so 130 shows as 100 and -5 as
			// 0.
			progressBar.Value = Math.Max(0, Math.Min(100, p_iPercent));
			// A null text or title keeps the one shown now.
			if (p_sText != null)
				lblText.Text = p_sText;
			if (p_sTitle != null)
				Text = p_sTitle;
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			if (CancelPressed != null)
				CancelPressed();
		}
	}
}
