/*
 * Edits three optional IP settings, each a tick box paired with a text box: Load copies the public
 * fields into the controls, and OnOK checks every ticked value with Utils.StrToIPAdds before
 * writing the ticks and the normalized texts back to the fields.
 */
using System.Windows.Forms;

namespace ElveRo.PG5.SRIO
{
	/// <summary>
	/// The IP settings given to the selected RIOs: the first IP address (the next ones follow it),
	/// the subnet mask and the default router, each only when its box is ticked.
	/// </summary>
	public class RenumIPAddsForm2 : DialogForm
	{
		public bool m_bDoAddress = true, m_bDoSubnetMask, m_bDoDefaultRouter;
		public string m_sIPAddress = "", m_sSubnetMask = "", m_sDefaultRouter = "";

		/// <summary>
		/// Index 0, 1 and 2 in both arrays are the address, the mask and the router, the order that
		/// Load and OnOK rely on.
		/// </summary>
		readonly CheckBox[] checks = { new CheckBox { Text = "First &IP address:", AutoSize = true },
			new CheckBox { Text = "&Subnet mask:", AutoSize = true }, new CheckBox { Text = "Default &router:", AutoSize = true } };
		readonly TextBox[] texts = { new TextBox { Width = 200 }, new TextBox { Width = 200 }, new TextBox { Width = 200 } };

		public RenumIPAddsForm2()
		{
			Text = "Renumber IP Addresses";
			for (int i = 0; i < 3; i++)
			{
				fields.Controls.Add(checks[i]);
				fields.Controls.Add(texts[i]);
			}
			Load += (s, e) =>
			{
				bool[] bDo = { m_bDoAddress, m_bDoSubnetMask, m_bDoDefaultRouter };
				string[] values = { m_sIPAddress, m_sSubnetMask, m_sDefaultRouter };
				for (int i = 0; i < 3; i++)
				{
					checks[i].Checked = bDo[i];
					texts[i].Text = values[i];
				}
			};
		}

		protected override bool OnOK()
		{
			for (int i = 0; i < 3; i++)
			{
				uint adds;
				// Unticked boxes are not checked; the first ticked invalid text refuses the OK and
				// leaves every field unchanged.
				if (checks[i].Checked && !Utils.StrToIPAdds(texts[i].Text, out adds))
					return Refuse(string.Format("'{0}' is not a valid IP address.", texts[i].Text));
			}
			m_bDoAddress = checks[0].Checked;
			m_bDoSubnetMask = checks[1].Checked;
			m_bDoDefaultRouter = checks[2].Checked;
			m_sIPAddress = Utils.NormalizeIPAdds(texts[0].Text.Trim());
			m_sSubnetMask = Utils.NormalizeIPAdds(texts[1].Text.Trim());
			m_sDefaultRouter = Utils.NormalizeIPAdds(texts[2].Text.Trim());
			return true;
		}
	}
}
