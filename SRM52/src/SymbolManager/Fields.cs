namespace ElveRo.PG5.SymbolManager
{
	/// <summary>
	/// The columns that find and replace search, as bits.
	/// </summary>
	public enum Fields
	{
		Name = 1,
		Value = 2,
		Type = 4,
		Comment = 8,
		Scope = 16,
		Tags = 32
	}
}
