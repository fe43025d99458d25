namespace ElveRo.PG5.SymbolManager
{
	/// <summary>
	/// The value and comment of a DB element, kept while the element list is rebuilt.
	/// </summary>
	public class dbitem
	{
		public string sValue = "";
		public string sComment = "";
	}
}
