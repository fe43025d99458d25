using System.Windows.Forms;

namespace ElveRo.PG5.SRIO
{
	/// <summary>
	/// The first IDs to give the stations and the data transfers when they are numbered again; it
	/// starts from the IDs in use (the network's ID info), whose ranges it shows.
	/// </summary>
	public class RenumIDsForm : DialogForm
	{
		public int FirstStationID = 1;
		public int FirstDataID = 1;

		readonly TextBox textStation = new TextBox();
		readonly TextBox textData = new TextBox();
		readonly Label labelIDs = new Label { AutoSize = true };

		public RenumIDsForm()
		{
			Text = "Renumber IDs";
			AddField("First &station ID:", textStation);
			AddField("First &data transfer ID:", textData);
			AddField("", labelIDs);
			Load += (s, e) =>
			{
				int lastStationID, numStationIDs, lastDataID, numDataIDs;
				Program.Network.GetIDInfo(out FirstStationID, out lastStationID, out numStationIDs, out FirstDataID, out lastDataID, out numDataIDs);
				textStation.Text = FirstStationID.ToString();
				textData.Text = FirstDataID.ToString();
				labelIDs.Text = string.Format("{0} station IDs ({1}-{2}), {3} transfer IDs ({4}-{5})",
					numStationIDs, FirstStationID, lastStationID, numDataIDs, FirstDataID, lastDataID);
			};
		}

		protected override bool OnOK()
		{
			return GetNumber(textStation, "First station ID", out FirstStationID) && GetNumber(textData, "First data transfer ID", out FirstDataID);
		}
	}
}
