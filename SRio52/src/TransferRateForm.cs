/*
 * Offers a few rates in an editable combo box and shows the caller's rate and selection counts on
 * load. On OK it puts any typed or picked whole number of at least 50 into TransferRate.
 */
using System.Windows.Forms;

namespace ElveRo.PG5.SRIO
{
	/// <summary>The transfer rate (ms) given to the selected transfers; what is selected is told.</summary>
	public class TransferRateForm : DialogForm
	{
		public int TransferRate = 100;
		public int NumModules, NumStations, NumTransferItems;

		readonly ComboBox comboRate = new ComboBox();
		readonly Label labelSelection = new Label { AutoSize = true };

		public TransferRateForm()
		{
			Text = "Transfer Rate";
			comboRate.Items.AddRange(new object[] { "50", "100", "200", "400", "800" });
			AddField("Transfer &rate (ms):", comboRate);
			AddField("", labelSelection);
			Load += (s, e) =>
			{
				comboRate.Text = TransferRate.ToString();
				labelSelection.Text = string.Format("{0} transfers in {1} modules of {2} RIOs", NumTransferItems, NumModules, NumStations);
			};
		}

		protected override bool OnOK()
		{
			int rate;
			// "abc" or "30" is refused and TransferRate stays as it was, while "75" passes even
			// though it is not in the list.
			if (!int.TryParse(comboRate.Text.Trim(), out rate) || rate < 50)
				return Refuse("The transfer rate must be a number of milliseconds, at least 50.");
			TransferRate = rate;
			return true;
		}
	}
}
