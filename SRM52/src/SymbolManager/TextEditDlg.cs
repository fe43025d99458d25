using System;
using System.Data;
using System.Windows.Forms;
using ElveRo.PG5.SymbolDB;

namespace ElveRo.PG5.SymbolManager
{
	/// <summary>
	/// Edits the text of a TEXT symbol (its init value); OK writes it back to the symbol and defines it.
	/// </summary>
	public class TextEditDlg : SimpleDialog
	{
		private TextBox txtText;
		private Symbols m_Symbols;
		private int m_ID;

		public event CloseDlgDelegate CloseEvent;

		public TextEditDlg()
		{
			txtText = new TextBox();
			txtText.Multiline = true;
			txtText.ScrollBars = ScrollBars.Both;
			SetBody(txtText);
		}

		public void Init(Symbols p_ds, int p_id, bool p_bReadOnly)
		{
			m_Symbols = p_ds;
			m_ID = p_id;
			DataRow dr = p_ds.SymbolTable.FindByID(p_id);
			txtText.Text = dr["InitValue"].ToString().Trim('"');
			txtText.ReadOnly = p_bReadOnly;
			btnOK.Enabled = !p_bReadOnly;
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			if (DialogResult == DialogResult.OK)
			{
				DataRow dr = m_Symbols.SymbolTable.FindByID(m_ID);
				string sText = string.Format("\"{0}\"", txtText.Text);
				if (dr["InitValue"].ToString() != sText)
					dr["InitValue"] = sText;
				// a text without a definition ("-1") is written only once it has one; "0" takes the text's length
				if (dr["Size"].ToString() == "-1")
					dr["Size"] = "0";
			}
			if (CloseEvent != null)
				CloseEvent(m_ID, this);
			base.OnFormClosed(e);
		}
	}
}
