namespace ElveRo.PG5.SymbolManager
{
	/// <summary>
	/// A clipboard line of a symbol to paste, its name and what to do with it.
	/// </summary>
	public class SMSymLine
	{
		public string sLine = "";
		public string sName = "";
		public ImportAction aAction = ImportAction.None;
	}
}
