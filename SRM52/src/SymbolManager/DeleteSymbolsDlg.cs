/*
 * Fills a checked list from symbol IDs, with every found symbol starting checked, and on close
 * turns the checked items back into IDs in DeleteList.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using ElveRo.PG5.SymbolDB;

namespace ElveRo.PG5.SymbolManager
{
	/// <summary>
	/// Lists the unused symbols; OK deletes the checked ones (DeleteList holds their IDs).
	/// </summary>
	public class DeleteSymbolsDlg : SimpleDialog
	{
		private CheckedListBox lbSymbols;
		/// <summary>
		/// Parallel to the list items: item i shows the symbol of m_IDs[i], and IDs that aren't
		/// found are left out of both.
		/// </summary>
		private List<int> m_IDs = new List<int>();
		public List<int> DeleteList = new List<int>();

		public DeleteSymbolsDlg()
		{
			lbSymbols = new CheckedListBox();
			lbSymbols.CheckOnClick = true;
			SetBody(lbSymbols);
			Text = "Delete unused symbols";
		}

		public void Init(Symbols p_ds, List<int> p_IDs)
		{
			foreach (int id in p_IDs)
			{
				DataRow dr = p_ds.SymbolTable.FindByID(id);
				if (dr == null)
					continue;
				m_IDs.Add(id);
				lbSymbols.Items.Add(string.Format("{0} {1} {2}", dr["FullName"], dr["Type"], dr["Expression"]), true);
			}
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			// DeleteList is rebuilt on every close, whatever the dialog result.
			DeleteList.Clear();
			foreach (int i in lbSymbols.CheckedIndices)
				DeleteList.Add(m_IDs[i]);
			base.OnFormClosed(e);
		}
	}
}
