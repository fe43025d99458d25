namespace ElveRo.PG5.SymbolManager
{
	// delegates for updating the symbols in the SRM window.
	public delegate void UpdateGrids (SymbolGrid p_Grid);
	/// <summary>
	/// Takes true or false to switch the symbol grid's state.
	/// </summary>
	public delegate void SetGridState (bool p_bState);
	/// <summary>
	/// The same for the symbol tree.
	/// </summary>
	public delegate void SetTreeState (bool p_bState);
}
