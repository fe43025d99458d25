using System.IO;
using System.Text;
using ElveRo.PG5;
using Syncfusion.Windows.Forms.Grid;

namespace ElveRo.PG5.SymbolManager
{
	/// <summary>
	/// Saves and restores the column widths of a grid in a layout file of the user's folder, one
	/// "mapping name:width" a line.
	/// </summary>
	public static class ColumnHandling
	{
		public static void SaveColumns(GridDataBoundGrid p_grid, string p_sFile)
		{
			StringBuilder sb = new StringBuilder();
			foreach (GridBoundColumn column in p_grid.Binder.InternalColumns)
			{
				sb.AppendFormat("{0}:{1}\n", column.MappingName, p_grid.Model.ColWidths[column.MappingName]);
			}
			try
			{
				File.WriteAllText(Path.Combine(LanverexLib.GetUserLocalAppDataDir(), p_sFile), sb.ToString());
			}
			catch (IOException)
			{
			}
		}

		public static void LoadColumns(GridDataBoundGrid p_grid, string p_sFile)
		{
			string sPath = Path.Combine(LanverexLib.GetUserLocalAppDataDir(), p_sFile);
			if (!File.Exists(sPath))
				return;
			foreach (string sLine in File.ReadAllLines(sPath))
			{
				string[] parts = sLine.Split(':');
				int iWidth;
				if (parts.Length == 2 && int.TryParse(parts[1], out iWidth) && p_grid.Model.NameToColIndex(parts[0]) > -1)
					p_grid.Model.ColWidths[parts[0]] = iWidth;
			}
		}
	}
}
