using System.Windows.Forms;

namespace ElveRo.PG5.SRIO
{
	/// <summary>
	/// Lists the public symbols renamed since the last save (old name, new name), before the
	/// project manager is told to rename them in the programs; Cancel stops the save.
	/// </summary>
	public class RenameGlobalSymbolsForm2 : DialogForm
	{
		readonly ListView listSymbols = new ListView { View = View.Details, Height = 180, FullRowSelect = true };

		public RenameGlobalSymbolsForm2()
		{
			Text = "Rename Global Symbols";
			listSymbols.Columns.Add("Old name", 170);
			listSymbols.Columns.Add("New name", 170);
			AddField("These symbols are renamed in the programs:", (Control)null);
			fields.Controls.Add(listSymbols);
			fields.SetColumnSpan(listSymbols, 2);
			listSymbols.Width = 350;
			ClientSize = new System.Drawing.Size(380, 260);
			Load += (s, e) =>
			{
				foreach (Network.Station station in Program.Network.Stations)
				{
					List(station.Modules);
					if (station.DataTransfers != null)
						List(station.DataTransfers);
				}
			};
		}

		void List(System.Collections.Generic.List<Network.Module> modules)
		{
			foreach (Network.Module module in modules)
				foreach (Network.Symbol symbol in module.Symbols)
				{
					if (symbol.OriginalMasterName != null && symbol.OriginalMasterName != symbol.MasterName)
						listSymbols.Items.Add(new ListViewItem(new string[] { symbol.OriginalMasterName, symbol.MasterName }));
					if (symbol.OriginalSlaveName != null && symbol.OriginalSlaveName != symbol.SlaveName)
						listSymbols.Items.Add(new ListViewItem(new string[] { symbol.OriginalSlaveName, symbol.SlaveName }));
				}
		}
	}
}
