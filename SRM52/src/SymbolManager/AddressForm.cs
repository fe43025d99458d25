using System.Data;
using System.Windows.Forms;

namespace ElveRo.PG5.SymbolManager
{
	/// <summary>
	/// Edits the address ranges of the address mode (start and end per type), opened on the ranges
	/// of one kind of resource; OK keeps the changes (a range that ends below its start is refused),
	/// Cancel drops them.
	/// </summary>
	public class AddressForm : SimpleDialog
	{
		private DataGridView dgvRanges;
		private DataSet m_AddressDB;

		public AddressForm()
		{
			dgvRanges = new DataGridView();
			dgvRanges.AllowUserToAddRows = false;
			SetBody(dgvRanges);
			Text = "Address ranges";
		}

		public void SetDataBase(DataSet p_AddressDB, string p_sKindOfRessource)
		{
			m_AddressDB = p_AddressDB;
			Text = string.Format("Address ranges: {0}", p_sKindOfRessource);
			if (p_AddressDB != null && p_AddressDB.Tables.Count > 0)
			{
				dgvRanges.DataSource = p_AddressDB.Tables[0];
			}
		}

		/// <summary>
		/// OK is refused while a range ends below its start.
		/// </summary>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			dgvRanges.EndEdit();
			if (DialogResult == DialogResult.OK && m_AddressDB != null)
			{
				foreach (DataRow dr in m_AddressDB.Tables[0].Select("Start > End"))
				{
					MessageBox.Show(string.Format("The range of {0} ends below its start.", dr["Type"]), Text);
					e.Cancel = true;
					return;
				}
			}
			base.OnFormClosing(e);
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			dgvRanges.EndEdit();
			if (DialogResult != DialogResult.OK && m_AddressDB != null)
				m_AddressDB.RejectChanges();
			base.OnFormClosed(e);
		}
	}
}
