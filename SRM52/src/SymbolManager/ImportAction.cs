namespace ElveRo.PG5.SymbolManager
{
	/// <summary>
	/// What happens to a pasted or imported symbol whose name is taken: INV while no answer for
	/// all was given yet.
	/// </summary>
	public enum ImportAction
	{
		INV,
		None,
		NOCHANGE,
		UPDATE,
		PASTE,
		Move,
		ReplaceShifted,
		IA_ADDAS,
		IA_REMOVE,
		IA_CANCEL
	}
}
