using System.Data;

namespace ElveRo.PG5.SymbolManager
{
	/// <summary>
	/// The elements of a DB symbol while its element editor is open: one row per element.
	/// </summary>
	public class DBSet : DataSet
	{
		public DataTable DBTable;

		public DBSet()
		{
			DBTable = Tables.Add("DBTable");
			DBTable.Columns.Add("ID", typeof(int));
			DBTable.Columns.Add("Index", typeof(string));
			DBTable.Columns.Add("Name", typeof(string));
			DBTable.Columns.Add("Value", typeof(string));
			DBTable.Columns.Add("Size", typeof(string));
			DBTable.Columns.Add("Comment", typeof(string));
		}
	}
}
