using System.Collections.Generic;
using System.Windows.Forms;

namespace ElveRo.PG5.SRIO
{
	/// <summary>The tag names of the selected manager (or RIO) symbols, one a line, edited in place unless read-only.</summary>
	public class TagNamesForm : DialogForm
	{
		public List<string> TagNames;
		public bool bReadOnly, bMasterSymbols, bEditWithDC;

		readonly TextBox textTags = new TextBox { Multiline = true, Height = 150, ScrollBars = ScrollBars.Vertical };

		public TagNamesForm()
		{
			AddField("&Tag names:", textTags);
			ClientSize = new System.Drawing.Size(380, 230);
			Load += (s, e) =>
			{
				Text = bMasterSymbols ? "Manager Symbol Tag Names" : "RIO Symbol Tag Names";
				textTags.Lines = TagNames.ToArray();
				textTags.ReadOnly = bReadOnly;
				buttonOK.Enabled = !bReadOnly;
			};
		}

		protected override bool OnOK()
		{
			TagNames.Clear();
			foreach (string sLine in textTags.Lines)
				if (sLine.Trim().Length > 0)
					TagNames.Add(sLine.Trim());
			return true;
		}
	}
}
