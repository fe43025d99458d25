namespace ElveRo.PG5.SymbolManager
{
	/// <summary>
	/// The clipboard formats in which the symbol grid copies symbols and groups.
	/// </summary>
	public enum SEClipboardFormats
	{
		Group,
		Internal,
		Text,
		Tab,
		OldFormat
	}
}
