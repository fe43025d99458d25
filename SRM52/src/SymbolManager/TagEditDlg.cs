using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using ElveRo.PG5.SymbolDB;

namespace ElveRo.PG5.SymbolManager
{
	/// <summary>
	/// Chooses the tags of a symbol from the tags of the file, or types a new one in the box. OK (or
	/// Enter, the dialog's accept key) writes the checked tags and the one typed in the box, comma
	/// separated, to the symbol. The root row is no symbol: it shows the file's tags.
	/// </summary>
	public class TagEditDlg : SimpleDialog
	{
		private CheckedListBox lbTags;
		private TextBox txtNew;
		private Symbols m_Symbols;
		private int m_ID;

		public event CloseDlgDelegate CloseEvent;

		public TagEditDlg()
		{
			lbTags = new CheckedListBox();
			lbTags.CheckOnClick = true;
			txtNew = new TextBox();
			txtNew.Dock = DockStyle.Top;
			SetBody(lbTags);
			Controls.Add(txtNew);
		}

		public void Init(Symbols p_ds, int p_id, bool p_bReadOnly, SymbolGrid p_grid)
		{
			m_Symbols = p_ds;
			m_ID = p_id;
			DataRow drSymbol = p_ds.SymbolTable.FindByID(p_id);
			List<string> tags = new List<string>((drSymbol == null ? "" : drSymbol["Tags"].ToString()).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
			foreach (DataRow dr in p_ds.TagTable.Select("", "Name ASC"))
				lbTags.Items.Add(dr["Name"].ToString(), tags.Contains(dr["Name"].ToString()));
			foreach (string sTag in tags)
				if (!lbTags.Items.Contains(sTag))
					lbTags.Items.Add(sTag, true);
			lbTags.Enabled = txtNew.Enabled = btnOK.Enabled = !p_bReadOnly && drSymbol != null;
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			if (DialogResult == DialogResult.OK)
			{
				if (txtNew.Text.Trim().Length > 0)
					lbTags.Items.Add(txtNew.Text.Trim(), true);
				List<string> tags = new List<string>();
				foreach (object o in lbTags.CheckedItems)
					tags.Add(o.ToString());
				DataRow dr = m_Symbols.SymbolTable.FindByID(m_ID);
				string sTags = string.Join(",", tags.ToArray());
				if (dr["Tags"].ToString() != sTags)
					dr["Tags"] = sTags;
			}
			if (CloseEvent != null)
				CloseEvent(m_ID, this);
			base.OnFormClosed(e);
		}
	}
}
