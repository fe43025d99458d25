/*
 * Compares two DataRows column by column; the first column that differs decides, its sign turned
 * over when descending, and rows equal everywhere give 0.
 */
using System;
using System.Collections;
using System.Data;

namespace ElveRo.PG5.SymbolManager
{
	/// <summary>
	/// Orders data rows by one or more columns, each ascending or descending. Numbers compare as
	/// numbers, text without case; DBNull comes first.
	/// </summary>
	public class CompareDataset : IComparer
	{
		private string[] m_Columns;
		/// <summary>
		/// Direction per column, matched by index to m_Columns.
		/// </summary>
		private bool[] m_Asc;

		public CompareDataset(string p_sColumn, bool p_bAsc)
			: this(new string[] { p_sColumn }, new bool[] { p_bAsc })
		{
		}

		public CompareDataset(string[] p_Columns, bool[] p_Asc)
		{
			m_Columns = p_Columns;
			m_Asc = p_Asc;
		}

		public int Compare(object x, object y)
		{
			DataRow r1 = (DataRow)x;
			DataRow r2 = (DataRow)y;
			for (int i = 0; i < m_Columns.Length; i++)
			{
				// Null names and columns missing from the first row's table are skipped and decide
				// nothing.
				if (m_Columns[i] == null || !r1.Table.Columns.Contains(m_Columns[i]))
					continue;
				int iResult = CompareValues(r1[m_Columns[i]], r2[m_Columns[i]]);
				if (iResult != 0)
					return m_Asc[i] ? iResult : -iResult;
			}
			return 0;
		}

		private static int CompareValues(object o1, object o2)
		{
			// A lone DBNull gives -1 or 1, so it sorts first when ascending.
			if (o1 == DBNull.Value || o2 == DBNull.Value)
				return (o1 == DBNull.Value ? 0 : 1) - (o2 == DBNull.Value ? 0 : 1);
			double d1, d2;
			// Values that both parse as numbers compare by value, so "9" precedes "10".
			if (double.TryParse(o1.ToString(), out d1) && double.TryParse(o2.ToString(), out d2))
				return d1.CompareTo(d2);
			return string.Compare(o1.ToString(), o2.ToString(), StringComparison.OrdinalIgnoreCase);
		}
	}
}
