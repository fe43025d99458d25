/*
 * Shows the caller's start addresses and media counts on load, and on OK reads back the addressing
 * choice and the two first addresses. The caller sets the public fields before showing the form
 * and reads them afterwards. The check box switches the two address boxes on and off.
 */
using System.Windows.Forms;

namespace ElveRo.PG5.SRIO
{
	/// <summary>
	/// The first register and flag addresses from which the manager's (or a station's) media are
	/// numbered again, or symbolic addressing; the numbers of registers and flags are shown.
	/// </summary>
	public class RenumAddsForm2 : DialogForm
	{
		public int FirstRegisterAddress, FirstFlagAddress, NumberOfRegisters, NumberOfFlags;
		public bool bAbsoluteAddressing = true;
		public bool bSlaveAddresses;
		public string StationName;

		readonly CheckBox checkAbsolute = new CheckBox { Text = "&Absolute addresses", AutoSize = true };
		readonly TextBox textRegister = new TextBox();
		readonly TextBox textFlag = new TextBox();
		readonly Label labelCounts = new Label { AutoSize = true };

		public RenumAddsForm2()
		{
			AddField("", checkAbsolute);
			AddField("First &register address:", textRegister);
			AddField("First &flag address:", textFlag);
			AddField("", labelCounts);
			// Load also sets this state itself, because setting Checked to the value it already
			// has raises no CheckedChanged, and the boxes would then stay enabled.
			checkAbsolute.CheckedChanged += (s, e) => textRegister.Enabled = textFlag.Enabled = checkAbsolute.Checked;
			Load += (s, e) =>
			{
				Text = bSlaveAddresses ? string.Format("Renumber RIO Addresses: {0}", StationName) : "Renumber Manager Addresses";
				checkAbsolute.Checked = bAbsoluteAddressing;
				textRegister.Text = FirstRegisterAddress.ToString();
				textFlag.Text = FirstFlagAddress.ToString();
				textRegister.Enabled = textFlag.Enabled = bAbsoluteAddressing;
				labelCounts.Text = string.Format("{0} registers, {1} flags", NumberOfRegisters, NumberOfFlags);
			};
		}

		protected override bool OnOK()
		{
			bAbsoluteAddressing = checkAbsolute.Checked;
			// With symbolic addressing the boxes are not read, so FirstRegisterAddress and
			// FirstFlagAddress keep their loaded values. The && stops at the first box GetNumber
			// turns down.
			return !bAbsoluteAddressing
				|| GetNumber(textRegister, "First register address", out FirstRegisterAddress) && GetNumber(textFlag, "First flag address", out FirstFlagAddress);
		}
	}
}
