namespace ElveRo.PG5.SymbolManager
{
	/// <summary>
	/// A selected symbol of the grid by its ID, with the first and last selected column (-1: the whole row).
	/// </summary>
	public class SelSymbol
	{
		public int ID;
		public int FirstCol;
		public int LastCol;
	}
}
