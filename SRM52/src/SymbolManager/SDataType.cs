namespace ElveRo.PG5.SymbolManager
{
	/// <summary>
	/// The kind of data of a symbol type, which selects its icon.
	/// </summary>
	public enum SDataType
	{
		Bool,
		Integer,
		Float,
		Const,
		Data,
		Block
	}
}
