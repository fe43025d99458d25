using System.Windows.Forms;

namespace ElveRo.PG5.SRIO
{
	/// <summary>
	/// Renames the selected manager (or RIO) symbols from a template, where "#" characters stand
	/// for the digits of a number counting up from the start index ("Symbol##" from 0 gives
	/// Symbol00, Symbol01, ...). Default sets the default template and index.
	/// </summary>
	public class RenameSymbolsForm : DialogForm
	{
		public bool bRenameSlaveSymbols;
		public string SymbolTemplate = "";
		public string DefaultTemplate = "";
		public int StartIndex;
		public int DefaultIndex;

		readonly TextBox textTemplate = new TextBox();
		readonly TextBox textStart = new TextBox();

		public RenameSymbolsForm()
		{
			AddField("Symbol &template:", textTemplate);
			AddField("&Start index:", textStart);
			Button buttonDefault = new Button { Text = "&Default" };
			buttonDefault.Click += (s, e) => { textTemplate.Text = DefaultTemplate; textStart.Text = DefaultIndex.ToString(); };
			buttons.Controls.Add(buttonDefault);
			Load += (s, e) =>
			{
				Text = bRenameSlaveSymbols ? "Rename RIO Symbols" : "Rename Manager Symbols";
				textTemplate.Text = SymbolTemplate;
				textStart.Text = StartIndex.ToString();
			};
		}

		protected override bool OnOK()
		{
			if (textTemplate.Text.Trim().Length == 0)
				return Refuse("Please enter a symbol template.");
			if (!GetNumber(textStart, "Start index", out StartIndex))
				return false;
			SymbolTemplate = textTemplate.Text.Trim();
			return true;
		}
	}
}
