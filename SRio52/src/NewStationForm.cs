/*
 * Edits the Network.Station passed in m_stn, either a new station or an existing one, and writes
 * the checked values back to it on OK. The Load handler fills the fields from m_stn, so m_stn must
 * be set before the form is shown. The number of stations to create can be changed only when
 * m_bNew is true.
 */
using System.Windows.Forms;

namespace ElveRo.PG5.SRIO
{
	/// <summary>
	/// A new RIO station (how many to create) or the properties of one: name, IP address,
	/// description and whether it is enabled. An IP address that is not valid and a name that
	/// another station has are refused.
	/// </summary>
	public class NewStationForm : DialogForm
	{
		public bool m_bNew;
		public Network.Station m_stn;
		public int m_numberOfStationsToCreate = 1;

		readonly TextBox textName = new TextBox();
		readonly TextBox textAddress = new TextBox();
		readonly TextBox textDescription = new TextBox { Multiline = true, Height = 48 };
		readonly CheckBox checkEnabled = new CheckBox { Text = "&Enabled", AutoSize = true };
		readonly NumericUpDown numberToCreate = new NumericUpDown { Minimum = 1, Maximum = Network.MaxStations };

		public NewStationForm()
		{
			AddField("&Name:", textName);
			AddField("&IP address:", textAddress);
			AddField("&Description:", textDescription);
			AddField("", checkEnabled);
			AddField("Number of RIOs to &create:", numberToCreate);
			ClientSize = new System.Drawing.Size(380, 230);
			Load += (s, e) =>
			{
				Text = m_bNew ? "New RIO" : "RIO Properties";
				textName.Text = m_stn.StationName;
				textAddress.Text = m_stn.Address;
				textDescription.Text = m_stn.Description;
				checkEnabled.Checked = m_stn.IsEnabled;
				numberToCreate.Enabled = m_bNew;
				// OK stays disabled when the station or the whole network is read-only.
				buttonOK.Enabled = !m_stn.IsReadOnly && !Program.Network.IsReadOnly;
			};
		}

		protected override bool OnOK()
		{
			string sName = textName.Text.Trim();
			if (sName.Length == 0)
				return Refuse("Please enter a name for the RIO.");
			Network.Station other = Program.Network.FindStationName(sName);
			// Finding the station's own name is not a clash, so an unchanged name passes.
			if (other != null && other.StationID != m_stn.StationID)
				return Refuse(string.Format("A RIO named '{0}' already exists.", sName));
			uint adds;
			if (!Utils.StrToIPAdds(textAddress.Text, out adds))
				return Refuse(string.Format("'{0}' is not a valid IP address.", textAddress.Text));
			// Example: a FilePath ending in Old\Old.lanverex5pc, renamed to Pump, becomes
			// Pump\Pump.lanverex5pc in the same grandparent folder. The comparison is
			// case-sensitive, so a change in case alone also moves the path.
			if (string.Compare(sName, m_stn.StationName) != 0)
				m_stn.FilePath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.IO.Path.GetDirectoryName(m_stn.FilePath)), System.IO.Path.Combine(sName, sName + ".lanverex5pc"));
			m_stn.StationName = sName;
			// The address is stored as IPAddsToStr formats the parsed value, not as the user typed
			// it.
			m_stn.Address = Utils.IPAddsToStr(adds);
			m_stn.Description = textDescription.Text;
			m_stn.IsEnabled = checkEnabled.Checked;
			m_numberOfStationsToCreate = (int)numberToCreate.Value;
			return true;
		}
	}
}
