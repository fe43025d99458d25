namespace ElveRo.PG5.SymbolManager
{
	/// <summary>
	/// The layout of a view's grid: the column configuration string and the width, by view.
	/// </summary>
	public class ViewProperties
	{
		public string FilterName = "";
		public string Cols;
		public int Size;
	}
}
