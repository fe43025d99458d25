using System.Windows.Forms;

namespace ElveRo.PG5.SRIO
{
	/// <summary>The first IDs to give the stations and the data transfers when they are numbered again.</summary>
	public class RenumIDsForm : DialogForm
	{
		public int FirstStationID = 1;
		public int FirstDataID = 1;

		readonly TextBox textStation = new TextBox();
		readonly TextBox textData = new TextBox();

		public RenumIDsForm()
		{
			Text = "Renumber IDs";
			AddField("First &station ID:", textStation);
			AddField("First &data transfer ID:", textData);
			Load += (s, e) => { textStation.Text = FirstStationID.ToString(); textData.Text = FirstDataID.ToString(); };
		}

		protected override bool OnOK()
		{
			return GetNumber(textStation, "First station ID", out FirstStationID) && GetNumber(textData, "First data transfer ID", out FirstDataID);
		}
	}
}
