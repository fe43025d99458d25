using System.Data;

namespace ElveRo.PG5.SymbolManager
{
	/// <summary>
	/// An imported row and the existing row that it replaces (null when there is none).
	/// </summary>
	public class DataRowPair
	{
		public DataRow dr;
		public DataRow drExisting;

		public DataRowPair(DataRow p_dr, DataRow p_drExisting)
		{
			dr = p_dr;
			drExisting = p_drExisting;
		}
	}
}
