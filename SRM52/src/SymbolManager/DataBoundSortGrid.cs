using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;

namespace ElveRo.PG5.SymbolManager
{
	/// <summary>
	/// The data-bound grid of the symbol grid: a click on a column header sorts the view by that
	/// column (SortColumnHandlerEvent before and after, the symbol grid sorts the view tables), the
	/// data row of a grid row and the grid row of a symbol or group, and the state flags that the
	/// symbol grid keeps on it.
	/// </summary>
	public class DataBoundSortGrid : GridDataBoundGrid
	{
		public bool m_bListView = false;
		public bool m_bIgnoreSelChange = false;
		public bool m_bSelRange = false;
		public bool m_bSelLine = false;
		public bool m_bInvertLine = false;
		public bool m_bEditingClosed = false;
		public bool m_bDragStarted = false;
		public bool m_bCellClicked = false;
		public bool m_bCellClickMoved = false;
		public int m_iLastRow = -1;
		public Point m_tcc = new Point(0, 0);

		private string m_sSortColumnName = "SortIndex";
		private bool m_bSortAsc = true;
		private int m_iSortColumnIndex = 0;
		private bool m_bInRowMove = false;
		private int m_iDragSourceRow = -1;

		public event SortColumnHandler SortColumnHandlerEvent;
		public event RowsMovedHandler RowsMoved;
		public event RowsMovedHandler RowsAdded;

		public string SortColumnName
		{
			get { return m_sSortColumnName; }
			set { m_sSortColumnName = value; }
		}

		public bool SortAsc
		{
			get { return m_bSortAsc; }
			set { m_bSortAsc = value; }
		}

		public int SortColumnIndex
		{
			get { return m_iSortColumnIndex; }
		}

		/// <summary>
		/// True while rows dragged from their row headers are moved.
		/// </summary>
		public bool InRowMove
		{
			get { return m_bInRowMove; }
		}

		public int DragSourceRow
		{
			get { return m_iDragSourceRow; }
		}

		/// <summary>
		/// The data row shown in a grid row, or null for the headers, a row out of range or a deleted row.
		/// </summary>
		public DataRow GetDataRow(int p_iRow)
		{
			GridBoundRecordState state = Binder.GetRecordStateAtRowIndex(p_iRow);
			if (state == null || state.Row.RowState == DataRowState.Deleted || state.Row.RowState == DataRowState.Detached)
				return null;
			return state.Row;
		}

		/// <summary>
		/// Whether the row of the view shows its child rows.
		/// </summary>
		public bool IsRowExpanded(DataRow p_dr)
		{
			return Binder.IsExpanded(p_dr);
		}

		/// <summary>
		/// The grid row that shows a group (by its GrID) or a symbol (by its ID), or -1.
		/// </summary>
		public int GetRowIndex(bool p_bGroup, int p_ID)
		{
			for (int i = 1; i <= Model.RowCount; i++)
			{
				DataRow dr = GetDataRow(i);
				if (dr == null)
					continue;
				bool bGroup = dr["Type"].ToString() == "GROUP" || dr["Type"].ToString() == "ROOT";
				if (p_bGroup && bGroup && dr["GrID"] != DBNull.Value && (int)dr["GrID"] == p_ID)
					return i;
				if (!p_bGroup && !bGroup && dr["ID"] != DBNull.Value && (int)dr["ID"] == p_ID && (int)dr["New"] == 0)
					return i;
			}
			return -1;
		}

		/// <summary>
		/// A click on a column header sorts by its column, ascending first and turned over by a
		/// second click on the same column.
		/// </summary>
		protected override void OnColumnHeaderClick(int p_iCol)
		{
			int iField = Binder.ColIndexToField(p_iCol);
			if (iField < 0 || CurrentCell.IsEditing)
				return;
			string sName = Binder.InternalColumns[iField].MappingName;
			if (SortColumnHandlerEvent != null)
				SortColumnHandlerEvent(p_iCol, this, 0);
			m_bSortAsc = sName == m_sSortColumnName ? !m_bSortAsc : true;
			m_sSortColumnName = sName;
			m_iSortColumnIndex = p_iCol;
			if (SortColumnHandlerEvent != null)
				SortColumnHandlerEvent(p_iCol, this, 1);
		}

		/// <summary>
		/// Rows dragged by their row header are moved (or, with Ctrl, copied) through the drag and
		/// drop of the symbol grid, which packs the selected rows; RowsMoved or RowsAdded follow a
		/// drop on this grid.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			int iRow, iCol;
			if (e.Button == MouseButtons.Left && !m_bInRowMove && m_iDragSourceRow > 0 && PointToRowCol(e.Location, out iRow, out iCol) && iRow != m_iDragSourceRow)
			{
				m_bInRowMove = true;
				m_bDragStarted = false;
				DataObject data = new DataObject();
				DragDropEffects effect = DoDragDrop(data, DragDropEffects.Copy | DragDropEffects.Move);
				m_bInRowMove = false;
				m_bDragStarted = false;
				m_iDragSourceRow = -1;
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			int iRow, iCol;
			m_iDragSourceRow = PointToRowCol(e.Location, out iRow, out iCol) && iCol == 0 && iRow > 0 && e.X >= 14 ? iRow : -1;
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			m_iDragSourceRow = -1;
			base.OnMouseUp(e);
		}

		protected override void OnDragDrop(DragEventArgs e)
		{
			base.OnDragDrop(e);
			// the symbol grid's own data (symbols, groups) is moved or copied, plain text adds symbols
			RowsMovedHandler handler = e.Data.GetDataPresent("CF_PG5_INTERNAL") || e.Data.GetDataPresent("CF_PG5_GRINTERNAL") ? RowsMoved : RowsAdded;
			if (handler != null)
				handler(e);
		}
	}
}
