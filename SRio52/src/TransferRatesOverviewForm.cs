/*
 * Lists one row per base symbol of every station's modules and data transfers, and tags each row
 * with a ChangedRate. Double-clicking a row edits only that tag's new rate and the shown rate. OK
 * collects the rows whose new rate differs from the old one. Column widths are read from the
 * settings as a comma-separated list and written back on close.
 */
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace ElveRo.PG5.SRIO
{
	/// <summary>
	/// All transfers of the network, one a row (RIO, slot, manager symbol, rate, transfer ID); a
	/// rate is changed by double-clicking its row. OK gives the changed rates (null when none);
	/// the column widths are kept in the settings.
	/// </summary>
	public class TransferRatesOverviewForm : DialogForm
	{
		/// <summary>
		/// Finds a transfer again by station ID, module ID and the base symbol's index, and holds
		/// its rate before and after editing.
		/// </summary>
		public class ChangedRate
		{
			public int StationID;
			public string sModuleID;
			public int BaseIndex;
			public int iOldRate;
			public int iNewRate;
		}

		public List<ChangedRate> ChangedRateList;

		readonly ListView listTransfers = new ListView { View = View.Details, FullRowSelect = true, Dock = DockStyle.Fill };

		public TransferRatesOverviewForm()
		{
			Text = "Transfer Rates Overview";
			Controls.Remove(fields);
			Controls.Add(listTransfers);
			listTransfers.BringToFront();
			foreach (string sColumn in new string[] { "RIO", "Slot", "Manager Symbol", "Rate (ms)", "Transfer ID" })
				listTransfers.Columns.Add(sColumn);
			string[] widths = LanverexLib.ReadSettingsString(Program.sAppName, "Columns", "TransferRatesOverviewForm").Split(',');
			for (int i = 0; i < listTransfers.Columns.Count; i++)
			{
				int width;
				// A missing or unreadable width falls back to 100, so "120,x" gives 120 for the
				// first column and 100 for each of the others.
				listTransfers.Columns[i].Width = i < widths.Length && int.TryParse(widths[i], out width) ? width : 100;
			}
			listTransfers.DoubleClick += OnEditRate;
			ClientSize = new System.Drawing.Size(600, 360);
			FormBorderStyle = FormBorderStyle.Sizable;
			Load += (s, e) =>
			{
				foreach (Network.Station station in Program.Network.Stations)
				{
					AddRows(station, station.Modules);
					if (station.DataTransfers != null)
						AddRows(station, station.DataTransfers);
				}
			};
			FormClosed += (s, e) =>
			{
				StringBuilder sb = new StringBuilder();
				foreach (ColumnHeader column in listTransfers.Columns)
					sb.Append(sb.Length > 0 ? "," : "").Append(column.Width);
				LanverexLib.WriteSettingsString(Program.sAppName, "Columns", "TransferRatesOverviewForm", sb.ToString());
			};
		}

		void AddRows(Network.Station station, List<Network.Module> modules)
		{
			foreach (Network.Module module in modules)
				for (int i = 0; i < module.Symbols.Count; i++)
				{
					Network.Symbol symbol = module.Symbols[i];
					if (!symbol.IsBaseSymbol)
						continue;
					// BaseIndex counts every symbol of the module, so skipped non-base symbols
					// still shift it.
					ChangedRate rate = new ChangedRate { StationID = station.StationID, sModuleID = module.ModuleID, BaseIndex = i, iOldRate = symbol.TransferRate, iNewRate = symbol.TransferRate };
					ListViewItem item = new ListViewItem(new string[] { station.StationName, MediaMappingView2.GetModuleText(module),
						symbol.MasterName, symbol.TransferRate.ToString(), symbol.TransferID.ToString() });
					item.Tag = rate;
					listTransfers.Items.Add(item);
				}
		}

		void OnEditRate(object sender, System.EventArgs e)
		{
			if (listTransfers.FocusedItem == null || Program.Network.IsReadOnly)
				return;
			ChangedRate rate = (ChangedRate)listTransfers.FocusedItem.Tag;
			TransferRateForm dlg = new TransferRateForm();
			dlg.TransferRate = rate.iNewRate;
			// The rate form's selection text then reads "1 transfers in 1 modules of 1 RIOs".
			dlg.NumTransferItems = dlg.NumModules = dlg.NumStations = 1;
			if (dlg.ShowDialog(this) != DialogResult.OK)
				return;
			rate.iNewRate = dlg.TransferRate;
			listTransfers.FocusedItem.SubItems[3].Text = rate.iNewRate.ToString();
		}

		protected override bool OnOK()
		{
			List<ChangedRate> list = new List<ChangedRate>();
			foreach (ListViewItem item in listTransfers.Items)
			{
				ChangedRate rate = (ChangedRate)item.Tag;
				if (rate.iNewRate != rate.iOldRate)
					list.Add(rate);
			}
			// Null tells the caller nothing changed. A rate edited and then set back to its old
			// value counts as unchanged.
			ChangedRateList = list.Count > 0 ? list : null;
			return true;
		}
	}
}
