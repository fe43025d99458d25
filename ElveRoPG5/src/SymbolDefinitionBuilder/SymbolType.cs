namespace ElveRo.PG5.SymbolDefinitionBuilder
{
	/// <summary>
	/// The media types of a symbol: flags are transferred as bytes of bits, registers as words.
	/// </summary>
	public enum SymbolType
	{
		Byte,
		Word
	}
}
