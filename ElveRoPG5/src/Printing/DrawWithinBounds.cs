namespace ElveRo.PG5.Printing
{
	/// <summary>
	/// How a print primitive fits the space left on the page: all of it, part of it (the rest
	/// goes on the next page), or nothing (it starts on the next page).
	/// </summary>
	public enum DrawWithinBounds
	{
		Within,
		OverflowLeftSide,
		Overflow
	}
}
