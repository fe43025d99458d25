namespace ElveRo.PG5.SymbolManager
{
	/// <summary>
	/// A view row of a group being moved: its group ID, its depth below the moved group and the
	/// values of the row.
	/// </summary>
	public class SMMoveObject
	{
		public int m_ID;
		public int m_iLevel;
		public object m_object;
	}
}
