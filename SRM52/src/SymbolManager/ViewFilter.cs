using System.Text;
using ElveRo.PG5.SymbolDB;

namespace ElveRo.PG5.SymbolManager
{
	public delegate void FilterChangedDelegate(ViewFilter p_filter);

	/// <summary>
	/// Which symbols a view shows: the local file, the global symbols, those of the project or of
	/// the current database.
	/// </summary>
	public enum UsedDataSource
	{
		local,
		global,
		ProjectDb,
		CurrentDb
	}

	/// <summary>
	/// Whether a view lists the symbols or the blocks.
	/// </summary>
	public enum ViewType
	{
		symbol,
		block
	}

	/// <summary>
	/// A view of the symbol tree: which symbols its grid shows, as a filter of the symbol table
	/// (GetFilterString), and how they may be edited. A grid keeps its view state string here.
	/// </summary>
	public class ViewFilter
	{
		public string Name = "";
		public string TreeNodeName = "";
		public int Block = -1;
		public UsedDataSource DataSource = UsedDataSource.local;
		public ViewType BlockView = ViewType.symbol;
		public bool UserView;
		public bool Editable = true;
		public bool EditOverrides;
		public bool ShowInternals;
		public string NameFilter = "";
		public string GroupFilter = "";
		public string Type = "";
		public string Expression = "";
		public string CommentFilter = "";
		public string Tag = "";
		public string Scopes = "";
		public string FreeFilter = "";
		public SymbolDataBase DB;
		public string m_sState;

		public event FilterChangedDelegate FilterChangedEvent;

		/// <summary>
		/// Called when a grid takes this view.
		/// </summary>
		public void AttachView()
		{
		}

		/// <summary>
		/// Tells the grids of this view that its filter changed.
		/// </summary>
		public void FilterChanged()
		{
			if (FilterChangedEvent != null)
				FilterChangedEvent(this);
		}

		/// <summary>
		/// The select expression of the symbol table for this view, joined with p_sAnd when that is not
		/// empty. "*" and "?" in the name, type, comment and tag filters match as in a file name.
		/// </summary>
		public string GetFilterString(string p_sAnd)
		{
			StringBuilder sb = new StringBuilder(ShowInternals ? "Deleted = 0" : "Hidden = 0 AND Deleted = 0");
			if (Block > 0)
				sb.AppendFormat(" AND BlockID = {0}", Block);
			AddLike(sb, "Name", NameFilter);
			AddLike(sb, "Type", Type);
			AddLike(sb, "Expression", Expression);
			AddLike(sb, "Comment", CommentFilter);
			AddLike(sb, "Tags", Tag);
			if (Scopes.Trim().Length > 0 && Scopes.Trim() != "*")
				sb.AppendFormat(" AND ScopeID IN ({0})", Scopes);
			if (FreeFilter != null && FreeFilter.Trim().Length > 0)
				sb.AppendFormat(" AND ({0})", FreeFilter);
			if (p_sAnd != null && p_sAnd.Length > 0)
				sb.AppendFormat(" AND {0}", p_sAnd);
			return sb.ToString();
		}

		static void AddLike(StringBuilder sb, string sColumn, string sFilter)
		{
			if (sFilter == null || sFilter.Trim().Length == 0 || sFilter.Trim() == "*")
				return;
			sb.AppendFormat(" AND {0} LIKE '{1}'", sColumn, sFilter.Trim().Replace("'", "''").Replace('?', '_').Replace("*", "%"));
		}
	}
}
