using System.Windows.Forms;

namespace ElveRo.PG5.SRIO
{
	/// <summary>
	/// A new data transfer array of a RIO, or one edited: the RIO, the array's name, its media
	/// type (flags or registers), their number and the direction. A name that the RIO already
	/// uses, or that is no valid symbol, is refused.
	/// </summary>
	public class DataTransferForm : DialogForm
	{
		public bool EditDialog;
		public string sStationName;
		public string sModuleID;
		public string sArrayName = "DataTransfer";
		public string sType = "R";
		public int NumberOfMedia = 1;
		/// <summary>1: to the manager (input), 0: to the RIO (output).</summary>
		public int Direction = 1;
		public int NumberOfFlags, NumberOfRegisters;

		readonly ComboBox comboStation = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
		readonly TextBox textName = new TextBox();
		readonly ComboBox comboType = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
		readonly NumericUpDown numberOfMedia = new NumericUpDown { Minimum = 1, Maximum = 1024 };
		readonly ComboBox comboDirection = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };

		public DataTransferForm()
		{
			comboType.Items.AddRange(new object[] { "Registers (R)", "Flags (F)" });
			comboDirection.Items.AddRange(new object[] { "RIO to manager", "Manager to RIO" });
			AddField("&RIO:", comboStation);
			AddField("Array &name:", textName);
			AddField("Media &type:", comboType);
			AddField("Number of &media:", numberOfMedia);
			AddField("&Direction:", comboDirection);
			ClientSize = new System.Drawing.Size(380, 210);
			Load += (s, e) =>
			{
				Text = EditDialog ? "Edit Data Transfer Array" : "New Data Transfer Array";
				foreach (Network.Station station in Program.Network.Stations)
					comboStation.Items.Add(station.StationName);
				comboStation.SelectedItem = sStationName;
				comboStation.Enabled = !EditDialog;
				textName.Text = sArrayName;
				comboType.SelectedIndex = sType == "F" ? 1 : 0;
				numberOfMedia.Value = NumberOfMedia;
				comboDirection.SelectedIndex = Direction == 1 ? 0 : 1;
			};
		}

		protected override bool OnOK()
		{
			string sName = textName.Text.Trim();
			Network.Station station = Program.Network.FindStationName((string)comboStation.SelectedItem ?? "");
			if (station == null)
				return Refuse("Please choose a RIO.");
			if (!ElveRo.PG5.Build.Utils.IsValidUserSymbol(sName))
				return Refuse(string.Format("'{0}' is not a valid array name.", sName));
			if (Program.Network.DataTransferArrayNameUsed(station.StationID, sModuleID, sName))
				return Refuse(string.Format("The RIO already has an array named '{0}'.", sName));
			sStationName = station.StationName;
			sArrayName = sName;
			sType = comboType.SelectedIndex == 1 ? "F" : "R";
			NumberOfMedia = (int)numberOfMedia.Value;
			Direction = comboDirection.SelectedIndex == 0 ? 1 : 0;
			return true;
		}
	}
}
