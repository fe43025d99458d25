/*
 * Asks the user how to handle a symbol whose name is taken: keep the existing one, replace it, or
 * add the new one under another name, optionally for all the symbols that follow. SetSymbols fills
 * and enables the choices before the dialog is shown. After it closes, DoAction and DoItForAll
 * give the answer.
 */
using System;
using System.Windows.Forms;

namespace ElveRo.PG5.SymbolManager
{
	/// <summary>
	/// Asks what to do with a symbol whose name is taken: keep the existing one, update it, paste
	/// the new one beside it; optionally for all the following ones. Yes goes on, Cancel stops.
	/// </summary>
	public class ImportForm : SimpleDialog
	{
		private Label lblExisting;
		private Label lblNew;
		private RadioButton rbKeep;
		private RadioButton rbUpdate;
		private RadioButton rbPaste;
		private CheckBox cbAll;
		private bool m_bDoItForAll;

		public ImportForm()
		{
			FlowLayoutPanel body = new FlowLayoutPanel();
			body.FlowDirection = FlowDirection.TopDown;
			lblExisting = new Label();
			lblNew = new Label();
			rbKeep = new RadioButton();
			rbUpdate = new RadioButton();
			rbPaste = new RadioButton();
			cbAll = new CheckBox();
			lblExisting.AutoSize = lblNew.AutoSize = rbKeep.AutoSize = rbUpdate.AutoSize = rbPaste.AutoSize = cbAll.AutoSize = true;
			rbKeep.Text = "Keep the existing symbol";
			rbUpdate.Text = "Replace the existing symbol";
			rbPaste.Text = "Add the symbol under a new name";
			cbAll.Text = "Do this for all";
			// Keep is preselected, so DoAction gives NOCHANGE unless another choice is picked.
			rbKeep.Checked = true;
			body.Controls.AddRange(new Control[] { lblExisting, lblNew, rbKeep, rbUpdate, rbPaste, cbAll });
			SetBody(body);
			btnOK.DialogResult = DialogResult.Yes;
			Text = "Symbol exists";
		}

		public void SetSymbols(string p_sExisting, string p_sNew, bool p_bUpdate, bool p_bPaste)
		{
			lblExisting.Text = string.Format("Existing: {0}", p_sExisting);
			lblNew.Text = string.Format("New: {0}", p_sNew);
			rbUpdate.Enabled = p_bUpdate;
			rbPaste.Enabled = p_bPaste;
		}

		public ImportAction DoAction
		{
			get
			{
				if (rbUpdate.Checked)
					return ImportAction.UPDATE;
				if (rbPaste.Checked)
					return ImportAction.PASTE;
				return ImportAction.NOCHANGE;
			}
		}

		public bool DoItForAll
		{
			get { return m_bDoItForAll; }
			// Setting the property also ticks the box, so a preset answer shows when the dialog
			// opens.
			set { m_bDoItForAll = value; cbAll.Checked = value; }
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			// The box counts only when OK closed the dialog with Yes; closing with Cancel clears
			// the for-all answer even when the box is ticked.
			m_bDoItForAll = cbAll.Checked && DialogResult == DialogResult.Yes;
			base.OnFormClosed(e);
		}
	}
}
