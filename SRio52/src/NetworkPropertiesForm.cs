/*
 * Dialog that edits one flag choosing unicast or broadcast: the caller sets bBroadcast before
 * showing it, Load copies the flag into the two radio buttons, and OK writes the checked state
 * back.
 */
using System.Windows.Forms;

namespace ElveRo.PG5.SRIO
{
	/// <summary>The properties of the network: how the manager sends to the RIOs (one by one, or broadcast).</summary>
	public class NetworkPropertiesForm : DialogForm
	{
		public bool bBroadcast;

		readonly RadioButton radioUnicast = new RadioButton { Text = "&Point to point (unicast)", AutoSize = true };
		readonly RadioButton radioBroadcast = new RadioButton { Text = "&Broadcast", AutoSize = true };

		public NetworkPropertiesForm()
		{
			Text = "Network Properties";
			AddField("Manager to RIO communication:", (Control)null);
			AddField("", radioUnicast);
			AddField("", radioBroadcast);
			Load += (s, e) =>
			{
				radioBroadcast.Checked = bBroadcast;
				radioUnicast.Checked = !bBroadcast;
				// With a read-only network both buttons are disabled, so OK returns the flag
				// unchanged.
				radioUnicast.Enabled = radioBroadcast.Enabled = !Program.Network.IsReadOnly;
			};
		}

		protected override bool OnOK()
		{
			bBroadcast = radioBroadcast.Checked;
			return true;
		}
	}
}
