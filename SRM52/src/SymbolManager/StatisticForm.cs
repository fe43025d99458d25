using System.Data;
using System.Windows.Forms;

namespace ElveRo.PG5.SymbolManager
{
	/// <summary>
	/// Shows the statistic of the symbols: per type their number and lowest and highest address.
	/// </summary>
	public class StatisticForm : SimpleDialog
	{
		private DataGridView dgvStatistic;

		public StatisticForm()
		{
			dgvStatistic = new DataGridView();
			dgvStatistic.ReadOnly = true;
			dgvStatistic.AllowUserToAddRows = false;
			SetBody(dgvStatistic);
			btnCancel.Visible = false;
			Text = "Statistic";
		}

		public void Init(DataSet p_Statistic)
		{
			if (p_Statistic != null && p_Statistic.Tables.Count > 0)
				dgvStatistic.DataSource = p_Statistic.Tables[0];
		}
	}
}
