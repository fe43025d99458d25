/*
 * Declares the delegate types through which the symbol grid, its grid control and its dialogs call
 * back to their owners. VoidFunction takes and returns nothing, so it serves ProgressForm's
 * CancelPressed and the grid's posted view refresh.
 */
using System.Data;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;

namespace ElveRo.PG5.SymbolManager
{
	// delegates of the symbol grid, its dialogs and its grid control
	public delegate void FindDelegate();
	public delegate void ShowTree(bool p_bState);
	public delegate void CloseDlgDelegate(int p_id, Form p_ctrl);
	public delegate void VoidFunction();
	public delegate void DelayClickInvoker(GridCellClickEventArgs e);
	public delegate void CellChanged(DataRow dr);
	public delegate void ObjectPasted();
	public delegate void RowsMovedHandler(DragEventArgs e);
	public delegate void SortColumnHandler(int colIndex, GridDataBoundGrid grid, int sortStep);
	public delegate void UpdateTreeDelegate(bool p_bEnable);
	public delegate void RefreshGroupDelegate(int p_grID);
	public delegate void ExpandGroup(int p_GroupID);
	public delegate void DoDropSymbols(DragDropEffects p_effect, string p_data, string p_sGroup, int id, int sortid, int sortix);
}
