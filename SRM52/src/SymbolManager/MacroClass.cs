namespace ElveRo.PG5.SymbolManager
{
	/// <summary>
	/// A macro of the symbol grid: an action on one column of the symbols that its filter selects,
	/// with its parameters (Replace "old;new", Set "value", SetIncrement "start").
	/// </summary>
	public class MacroClass
	{
		public enum Actions
		{
			Clear,
			Replace,
			Set,
			SetIncrement
		}

		public enum Columns
		{
			Name,
			Value,
			Comment,
			Tag
		}

		public string Name = "";
		public Actions Action = Actions.Set;
		public Columns Column = Columns.Comment;
		public string Filter = "";
		public string Parameters = "";

		public override string ToString()
		{
			return Name.Length > 0 ? Name : string.Format("{0} {1} {2}", Action, Column, Parameters);
		}
	}
}
