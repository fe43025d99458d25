/*
 * Implements the edit commands of the symbol grid (delete, undo, redo, select all) and the CanXxx
 * queries that enable them. Both commands and queries check focus in a fixed order: the find box,
 * then the replace form, then an in-place cell editor, and only then the grid selection and the
 * symbol store. Undo and Redo wrap the store's UndoRedo between SetUpdateTree(false/true), a paint
 * freeze and a SaveLastChanged true/false toggle, so that the changed cells are selected again
 * after the step. The selection helpers map a symbol ID, or a group ID raised by
 * Symbols.GROUP_OFFSET, to a grid row after opening the parent group. OnModelCellsChanged
 * snapshots an edited row and posts it to CellValueChanged asynchronously.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ElveRo.PG5.SymbolDB;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Data;
using System.IO;
using System.Linq;
using System.Collections;
using Syncfusion.Windows.Forms.Tools;

namespace ElveRo.PG5.SymbolManager
{
	/// <summary>
	/// Summary description for SymbolGrid.
	/// </summary>
	public partial class SymbolGrid : UserControl
	{
		#region Edit Grid Events

        /// <summary>
        /// Marks for deletion the rows whose GroupID equals this group's GrID and that are not new,
        /// recursing into subgroups so the whole subtree is marked. It searches every table except
        /// "Table0" and stops after the first table that returns matching rows. Returns true on
        /// every path.
        /// </summary>
        private bool MarkDeleteGroup(DataRow dr)
        {
            // DataTable.Select filter expression; GrID 7 gives "GroupID = 7".
            string sFilter = string.Format("GroupID = {0}", dr["GrID"].ToString());
            ArrayList lsGroup = new ArrayList();
            foreach (DataTable dt in m_Tables)
            {
                if (dt.TableName != "Table0")
                {
                    DataRow[] rows = dt.Select(sFilter);
                    if (rows.Length > 0)
                    {
                        foreach (DataRow row in rows)
                        {
                            // Only rows with New == 0 are marked, so new rows are skipped.
                            if ((int)row["New"] == 0)
                            {
                                // Subgroups are marked through SetGroupMarked by GrID and
                                // collected for recursion; plain symbols are marked through
                                // SetMarked by ID.
                                if (row["Type"].ToString() == "GROUP")
                                {
                                    lsGroup.Add(row);
                                    m_Symbols.SetGroupMarked((int)row["GrID"], true);
                                }
                                else
                                {
                                    m_Symbols.SetMarked((int)row["ID"], true);
                                }
                            }
                        }

                        // Recursion runs after the current table's rows are handled, and each call
                        // scans the tables again for that subgroup's children.
                        foreach (DataRow group in lsGroup)
                        {
                            MarkDeleteGroup(group);
                        }

                        break;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Does nothing while a cell is being edited, leaving the editor's own text handling alone;
        /// otherwise it replaces the selection with rows 2 through RowCount.
        /// </summary>
        public void SelectAll()
        {
            GridCurrentCell curCell = gdbSyms.CurrentCell;

            if (curCell != null && curCell.IsEditing)
            {
                return;
            }

            gdbSyms.Selections.Clear();
            gdbSyms.Selections.Add(GridRangeInfo.Rows(2, gdbSyms.Model.RowCount));
        }

        /// <summary>
        /// Use to implement the scrolling when selection changed in Symbol Grid
        /// </summary>
        public void NavigateToCurrentCell()
        {
            if (gdbSyms.CurrentCell != null)
            {
                // Moves only when the current row is above the top row or below the last visible
                // row; MoveTo to the same cell with ScrollInView just scrolls it into view.
                if (gdbSyms.TopRowIndex > gdbSyms.CurrentCell.RowIndex || gdbSyms.ViewLayout.LastVisibleRow < gdbSyms.CurrentCell.RowIndex)
                {
                    gdbSyms.CurrentCell.MoveTo(gdbSyms.CurrentCell.RowIndex, gdbSyms.CurrentCell.ColIndex, GridSetCurrentCellOptions.ScrollInView);

                }
         
            }
        }

        /// <summary>
        /// When the find box or the replace form has focus, the delete acts on them; in an editing
        /// cell it acts on the text; otherwise the selected symbols are deleted.
        /// </summary>
        public void Delete()
		{
            if (tsFind.Focused)
            {
                tsFind.SelectedText = "";
            }
            else if (m_ReplaceForm != null && m_ReplaceForm.IsFocused())
            {
                m_ReplaceForm.Delete();
            }
            else if (gdbSyms.CurrentCell != null && gdbSyms.CurrentCell.IsEditing)
            {
                this.NavigateToCurrentCell();
                string sValue;
                GetGrid().CurrentCell.Renderer.GetSelectedText(out sValue);
                // Combo box cells are left untouched.
                if (gdbSyms.CurrentCell.Model.GetType().Name != "GridComboBoxCellModel")
                {
                    // When text is selected and the renderer allows cutting, the selection is
                    // replaced with empty text, and any exception from the renderer is swallowed.
                    if (sValue.Length > 0 && GetGrid().CurrentCell.Renderer.CanCut())
                    {
                        try { GetGrid().CurrentCell.Renderer.ReplaceSel(""); } catch { }
                    }
                    else
                    {
                        // With no selection, a WM_KEYDOWN with virtual key 46 (VK_DELETE) is sent
                        // to the editor's text box, so it deletes the character after the caret as
                        // the Delete key would.
                        SendMessage((GetGrid().CurrentCell.Renderer.Control as TextBoxBase).Handle, WM_KEYDOWN, 46, 0);
                        return;

                    }

                }
            }
            else
			{
				// Tree updates are suspended around DeleteSymbols, which also saves the editing
				// position and shows the wait cursor; Invalidate then repaints the grid.
				SetUpdateTree(false);
				DeleteSymbols();
				SetUpdateTree(true);
                gdbSyms.Invalidate();
            }
		}

        public bool SaveLastChanged
        {
            get
            {
                return m_bSaveLastChanged;
            }
            set
            {
                // Only a real change acts. Changing to false posts SelectLastEditedSymbols through
                // BeginInvoke, so it runs after the current message; changing to true clears both
                // ID lists so the next operation collects fresh IDs.
                if (m_bSaveLastChanged != value)
                {
                    m_bSaveLastChanged = value;
                    if (!m_bSaveLastChanged)
                        this.BeginInvoke(new MethodInvoker(this.SelectLastEditedSymbols));
                    else
                    {
                        IDList.Clear();
                        GroupIDList.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Selects again the cells changed by the last undo or redo. For each symbol ID, the store
        /// gives the changed column. The first selection clears the old one and later ones add to
        /// it. Groups are selected on their Name column with the group offset added. Only IDList is
        /// cleared here; GroupIDList is cleared the next time SaveLastChanged becomes true.
        /// </summary>
        private void SelectLastEditedSymbols()
        {
            bool bClearSelection = true;
            gdbSyms.FreezePaint = true;
            foreach (int id in IDList)
            {
                // The direction flag is inverted: undo passes false and redo passes true. IDs with
                // no changed column are skipped.
                string sColumn = m_Symbols.GetSymbolChangeColumn(id, !m_bUndoStep);
                if (!string.IsNullOrEmpty(sColumn))
                {
                    SelectSymbolCell(id, sColumn, bClearSelection); 
                    bClearSelection = false;
                }
            }
            foreach (int id in GroupIDList)
            {
                SelectSymbolCell(id + Symbols.GROUP_OFFSET, "Name", bClearSelection);
                bClearSelection = false;
            }
            gdbSyms.FreezePaint = false;
            IDList.Clear();
        }

        /// <summary>
        /// While editing, only the text box's own last change is undone, and its undo buffer is
        /// then cleared, so a second Undo in the editor does nothing. Otherwise m_bUndoStep must be
        /// set before SaveLastChanged goes back to false, because the posted
        /// SelectLastEditedSymbols reads it.
        /// </summary>
        public void Undo()
		{
            this.Cursor = Cursors.WaitCursor;
            m_DB.SendToStatusBar("WORKING", false);
			if (gdbSyms.CurrentCell != null && gdbSyms.CurrentCell.IsEditing)
			{
                if ((gdbSyms.CurrentCell.Renderer.Control as TextBoxBase).CanUndo)
                {
                    (gdbSyms.CurrentCell.Renderer.Control as TextBoxBase).Undo();
                    (gdbSyms.CurrentCell.Renderer.Control as TextBoxBase).ClearUndo();
                }
            }
			else
            {
                gdbSyms.Selections.Clear();
                m_bUndoStep = true;
                SetUpdateTree(false);
                // Setting true first clears the ID lists; setting false afterwards posts the
                // reselection of what UndoRedo changed.
                SaveLastChanged = true;
                gdbSyms.FreezePaint = true;
                m_Symbols.UndoRedo(true);

                // Applies the grid's current sort column and direction to all levels again after
                // the data changed.
                SortAllLevels(gdbSyms.SortColumnName, gdbSyms.SortAsc);

                gdbSyms.FreezePaint = false;
                SetUpdateTree(true);
                SaveLastChanged = false;
                // When no undo steps remain, the document is reported as unmodified.
                if (!CanUndo())
                {
                    m_DB.SetModified(false);
                }
            }
            m_DB.SendToStatusBar("READY", false);
            this.Cursor = Cursors.Default;
		}

        /// <summary>
        /// Same sequence as the grid branch of Undo with the direction reversed. While a cell is
        /// being edited only the status bar and cursor change, and the modified flag is never reset
        /// here.
        /// </summary>
        public void Redo()
        {
            this.Cursor = Cursors.WaitCursor;
            m_DB.SendToStatusBar("WORKING", false);
            if (gdbSyms.CurrentCell == null || !gdbSyms.CurrentCell.IsEditing)
            {
                gdbSyms.Selections.Clear();
                m_bUndoStep = false;
                SetUpdateTree(false);
                SaveLastChanged = true;
                gdbSyms.FreezePaint = true;
                m_Symbols.UndoRedo(false);

                SortAllLevels(gdbSyms.SortColumnName, gdbSyms.SortAsc);

                gdbSyms.FreezePaint = false;
                SetUpdateTree(true);
                SaveLastChanged = false;
            }
            m_DB.SendToStatusBar("READY", false);
            this.Cursor = Cursors.Default;
        }

        public void Find()
        {

        }

        /// <summary>
        /// Tells whether the current selection suits a command. The flags allow read-only targets,
        /// new rows, any cell shape, and marked items. A range selection is checked range by range;
        /// with no range the current cell alone is checked; with neither, the result is false.
        /// </summary>
        private bool CheckSelection(bool p_bAllowReadOnly, bool p_bAllowNew, bool p_AllowCells, bool p_bAllowMarked)
        {
            int row;
            int col;
            int iCount = 0;
            int iReadOnly = 0;
            List<int> cols = new List<int>();
            int iRowKeep = -1;
            int iColKeep = -1;
            if (!gdbSyms.Selections.Ranges.ActiveRange.IsEmpty)
            {
                GridRangeInfoList ranges = gdbSyms.Selections.Ranges;
                foreach (GridRangeInfo range in ranges)
                {
                    // A whole-table selection is always rejected.
                    if (range.IsTable)
                        return false;
                    if (range.IsRows)
                    {
                        // For row ranges, a read-only store rejects at once unless read-only
                        // targets are allowed.
                        if (!p_bAllowReadOnly && m_Symbols.ReadOnly)
                            return false;
                        // iCount counts rows and iReadOnly counts rows that cannot be acted on.
                        // Such rows reject only when they make up the whole selection: 2 locked
                        // rows out of 3 pass, 3 out of 3 fail.
                        for (int i = range.Top; i <= range.Bottom; i++)
                        {
                            iCount++;
                            DataRow dr = gdbSyms.GetDataRow(i);
                            // A marked group, or a row whose parent group is marked, rejects at
                            // once when marked items are not allowed. ROOT rows and rows with
                            // GroupID -1 skip the parent check.
                            if (dr != null && dr["Type"].ToString() == "GROUP")
                            {
                                if (!p_bAllowMarked && m_Symbols.IsGroupMarked((int)dr["GrID"]))
                                    return false;
                            }
                            else if (dr != null && dr["Type"].ToString() != "ROOT" && (int)dr["GroupID"] != -1 && !p_bAllowMarked
                                  && m_Symbols.IsGroupMarked((int)dr["GroupID"]))
                            {
                                return false;
                            }

                            // A row without data counts as unusable. Row index 1 skips the lock
                            // and read-only checks below.
                            if (dr == null)
                                iReadOnly++;
                            else if ((int)dr["New"] == 1)
                            {
                                if (!p_bAllowNew)
                                    iReadOnly++;
                            }
                            else if (i != 1)
                            {
                                if (dr["Type"].ToString() == "GROUP")
                                {
                                    if (!p_bAllowMarked && m_Symbols.IsGroupMarked((int)dr["GrID"]))
                                        return false;
                                    // The group lock check is tied to p_bAllowMarked, not to
                                    // p_bAllowReadOnly.
                                    if (!p_bAllowMarked && m_Symbols.GroupIsLocked((int)dr["GrID"]))
                                        iReadOnly++;
                                }
                                else
                                {
                                    if (!p_bAllowMarked && m_Symbols.IsMarked((int)dr["ID"]))
                                        return false;
                                    if (!p_bAllowReadOnly && m_Symbols.SymbolIsReadOnly((int)dr["ID"], false, true))
                                        iReadOnly++;
                                }
                            }
                        }
                    }
                    else if(range.GetFirstCell(out row, out col))
                    {
                        // For cell ranges the cells are walked from the first to the last. A row
                        // without data rejects the selection.
                        DataRow dr = gdbSyms.GetDataRow(row);
                        if (dr != null && dr["Type"].ToString() == "GROUP")
                        {
                            if (!p_bAllowMarked && m_Symbols.IsGroupMarked((int)dr["GrID"]))
                                return false;
                        }
                        else if(dr != null && dr["Name"].ToString().StartsWith(";"))
                        {
                            // When the row's Name starts with ";" and the range is a plain cell
                            // range, the whole check returns true at once, skipping any ranges
                            // still unchecked.
                            if(range.IsCells)
                                return true;
                        }
                        else if (dr != null && dr["Type"].ToString() != "ROOT" && (int)dr["GroupID"] != -1 && !p_bAllowMarked 
                                && m_Symbols.IsGroupMarked((int)dr["GroupID"]))
                        {
                            return false;
                        }


                        // Without p_AllowCells the cells must form a block row by row. In the same
                        // row a column may be at most one past the previous one, and in a new row
                        // the column must already have been seen. (5,2),(5,3),(6,2) pass, while
                        // (5,2),(5,4) fail because 4 > 2+1. The tracking state carries across
                        // ranges.
                        if (!p_AllowCells)
                        {
                            if (row != iRowKeep && iRowKeep > -1)
                            {
                                if (!cols.Contains(col))
                                    return false;
                            }
                            else if (col > iColKeep + 1 && iColKeep > -1)
                            {
                                return false;
                            }
                        }
                        cols.Add(col);
                        iRowKeep = row;
                        iColKeep = col;
                        if (dr == null)
                            return false;
                        if ((int)dr["New"] == 1 && !p_bAllowNew)
                        {
                            return false;
                        }
                        else if (!p_bAllowReadOnly && gdbSyms.Model[row, col].ReadOnly)
                        {
                            return false;
                        }

                        // The read-only check applies to every cell, while the shape check applies
                        // only when p_AllowCells is false.
                        while (range.GetNextCell(ref row, ref col))
                        {
                            if (!p_AllowCells)
                            {
                                if (row != iRowKeep)
                                {
                                    if (!cols.Contains(col))
                                        return false;
                                }
                                else if (col > iColKeep + 1)
                                {
                                    return false;
                                }
                                iRowKeep = row;
                                iColKeep = col;
                                cols.Add(col);
                            }
                            if (!p_bAllowReadOnly && gdbSyms.Model[row, col].ReadOnly)
                            {
                                return false;
                            }
                        }
                    }
                } // end for
                // Only reached for range selections.
                if (iReadOnly > 0 && iReadOnly == iCount)
                {
                    return false;
                }
            }
            else if (gdbSyms.CurrentCell != null)
            {
                // With no range, the current cell's style decides read-only, and its data row must
                // exist.
                if (!p_bAllowReadOnly && gdbSyms.CurrentCell.Renderer != null && gdbSyms.CurrentCell.Renderer.StyleInfo.ReadOnly)
                    return false;
                DataRow dr = gdbSyms.GetDataRow(gdbSyms.CurrentCell.RowIndex);
                if (dr == null)
                    return false;
                if ((int)dr["New"] == 1 && !p_bAllowNew)
                {
                    return false;
                }
                else if (dr["Type"].ToString() == "GROUP")
                {
                    if (!p_bAllowMarked && m_Symbols.IsGroupMarked((int)dr["GrID"]))
                        return false;
                }
                else if (dr["Type"].ToString() != "ROOT" && (int)dr["GroupID"] != -1 && !p_bAllowMarked 
                        && m_Symbols.IsGroupMarked((int)dr["GroupID"]))
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
            return true;
        }

		/// <summary>
		/// Copying from the grid allows read-only and marked items but not new rows, and needs a
		/// block-shaped cell selection.
		/// </summary>
		public bool CanCopy()
		{
            if (tsFind.Focused)
            {
                return tsFind.SelectedText.Length > 0;
            }
            else if (m_ReplaceForm != null && m_ReplaceForm.IsFocused())
            {
                return m_ReplaceForm.CanCopy();
            }
            else if (gdbSyms.CurrentCell != null && gdbSyms.CurrentCell.IsEditing)
            {
                return gdbSyms.CurrentCell.Renderer.CanCopy();
            }
            else if (m_Filter == null || m_Symbols == null)
            {
                return false;
            }
            else if (!CheckSelection(true, false, false, true))
            {
                return false;
            }
            return true;
		}

        /// <summary>
        /// Needs a saved symbol that is not a group or root and has a ScopeID; a DBNull ScopeID
        /// gives false. It is then true for scope 2, a global data source, a local non-editable
        /// one, or an owner file whose extension is .pcd or .pcx in any case.
        /// </summary>
        public bool CanGotoDef()
        {
            DataRow dr = null;
            GridCurrentCell curCell = gdbSyms.CurrentCell;
            if (curCell != null)
            {
                dr = gdbSyms.GetDataRow(curCell.RowIndex);
            }

            if (dr != null && dr["Type"].ToString() != "GROUP" && dr["Type"].ToString() != "ROOT" && (int)dr["New"] == 0)
            {
                if (dr["ScopeID"] != System.DBNull.Value)
                {
                    if ((int)dr["ScopeID"] == 2 || Filter.DataSource == UsedDataSource.global || (Filter.DataSource == UsedDataSource.local && !Filter.Editable)
                        || string.Compare(Path.GetExtension(m_Symbols.FOwner), ".pcd", StringComparison.OrdinalIgnoreCase) == 0
                        || string.Compare(Path.GetExtension(m_Symbols.FOwner), ".pcx", StringComparison.OrdinalIgnoreCase) == 0)
                        return true;
                }

            }
            return false;
        }

		/// <summary>
		/// With the find box focused any text can be pasted; in an editing cell only text is
		/// accepted.
		/// </summary>
		public bool CanPaste()
		{
            if (tsFind.Focused)
            {
                return Clipboard.ContainsText() || Clipboard.ContainsData(DataFormats.Text);
            }
            else if (m_ReplaceForm != null && m_ReplaceForm.IsFocused())
            {
                return m_ReplaceForm.CanPaste();
            }
            else if (gdbSyms.CurrentCell != null && gdbSyms.CurrentCell.IsEditing)
            {
                return Clipboard.ContainsText();
            }

            try
            {
                // Grid paste accepts the three custom clipboard formats or text. The target must
                // not be read-only, but new rows are allowed. Any exception from the clipboard
                // query yields false.
                if (Clipboard.ContainsData("CF_PG5_SAIASE3") || Clipboard.ContainsData("CF_PG5_GRINTERNAL") || Clipboard.ContainsData("CF_PG5_INTERNAL") || Clipboard.ContainsText())
                {
                    if (m_Filter == null || m_Symbols == null)
                    {
                        return false;
                    }
                    else if (!CheckSelection(false, true, false, true))
                    {
                        return false;
                    }
                    return true;
                }
            }
            catch
            {
                return false;
            }
            return false;
		}

        /// <summary>
        /// False whenever the find box, the replace form or an editing cell has focus, which
        /// matches SelectAll's early return while editing.
        /// </summary>
        public bool CanSelectAll()
        {
            if (tsFind.Focused)
            {
                return false;
            }
            else if (m_ReplaceForm != null && m_ReplaceForm.IsFocused())
            {
                return false;
            }
            else if (gdbSyms.CurrentCell != null && gdbSyms.CurrentCell.IsEditing)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Deleting from the grid rejects read-only targets and new rows but allows any cell shape
        /// and marked items.
        /// </summary>
        public bool CanDelete()
        {
            if (tsFind.Focused)
            {
                return tsFind.Text.Length > 0;
            }
            else if (m_ReplaceForm != null && m_ReplaceForm.IsFocused())
            {
                return m_ReplaceForm.CanCopy();
            }
            else if (gdbSyms.CurrentCell != null && gdbSyms.CurrentCell.IsEditing)
            {
                return gdbSyms.CurrentCell.Renderer.CanCut();
            }
            else if (m_Filter == null || m_Symbols == null)
            {
                return false;
            }
            else if (!CheckSelection(false, false, true, true))
            {
                return false;
            }
            return true;
		}

		/// <summary>
		/// Undo and redo are not offered in a filtered view or while a cell is being edited. Undo
		/// also calls this after a step to decide whether to clear the modified flag.
		/// </summary>
		public bool CanUndo()
		{
            if (m_bFilteredView)
            {
                return false;
            }
            else if (gdbSyms.CurrentCell != null && gdbSyms.CurrentCell.IsEditing)
            {
                return false;
            }
            else
            {
                return (m_Symbols != null && m_Symbols.HasUndo());
            }
		}

		public bool CanRedo()
		{
            if (m_bFilteredView)
            {
                return false;
            }
            else if (gdbSyms.CurrentCell != null && gdbSyms.CurrentCell.IsEditing)
            {
                return false;
            }
            return (m_Symbols != null && m_Symbols.HasRedo());
		}

        #endregion

        /// <summary>
        /// Check if a filter exists.
        /// </summary>
        public bool HasFilter()
        {
            return m_Filter != null;
        }

        /// <summary>
        /// Check if a settings exist.
        /// </summary>
        public bool HasSettings()
        {
            return m_Settings != null;
        }

        /// <summary>
        /// Returns false for IDs of 0 or less, with no store, for unknown IDs, or when the row is
        /// not shown. The parent group is opened so that the row exists before its index is looked
        /// up.
        /// </summary>
        public bool SelectSymbolFromID(int p_ID, bool p_bClearSelection)
        {
            bool bSel = false;
            if (p_ID > 0 && m_Symbols != null)
            {
                // For a symbol, the ID given to GetRowIndex is GetArraySymbol's result, or p_ID
                // itself when that is -1; for a group it is replaced below by the ID without the
                // offset.
                int id = m_Symbols.GetArraySymbol(p_ID);

                if (id == -1)
                {
                    id = p_ID;
                }

                DataRow datRow;
                bool bIsGroup = false;
                if (p_ID >= ElveRo.PG5.SymbolDB.Symbols.GROUP_OFFSET)
                {
                    datRow = m_Symbols.GroupTable.FindByID(p_ID - ElveRo.PG5.SymbolDB.Symbols.GROUP_OFFSET);
                    id = (p_ID - ElveRo.PG5.SymbolDB.Symbols.GROUP_OFFSET);
                    bIsGroup = true;
                }
                else
                {
                    datRow = m_Symbols.SymbolTable.FindByID(p_ID);
                }

                if (datRow != null)
                {
                    OpenGroup((int)datRow["GroupID"]);
                    int iRow = gdbSyms.GetRowIndex(bIsGroup, id);
                    if (iRow > -1)
                    {
                        if (p_bClearSelection)
                        {
                            try
                            {
                                // The flag keeps the clear from running the selection-change
                                // handling. Painting is frozen and BeginUpdate called first; the
                                // matching unfreeze, EndUpdate and Refresh come only when the
                                // selection was cleared.
                                m_bDisableSelectionChangeHandling = true;
                                gdbSyms.FreezePaint = true;
                                gdbSyms.BeginUpdate();
                                gdbSyms.Model.Selections.Clear();
                            }
                            catch (Exception ex)
                            {
                                System.Diagnostics.Trace.WriteLine(ex.Message);
                            }
                        }
                        // Reset before Add, so adding the row does run the selection-change
                        // handling.
                        m_bDisableSelectionChangeHandling = false;
                        gdbSyms.Selections.Add(GridRangeInfo.Row(iRow));
                        GridCurrentCell curCell = gdbSyms.CurrentCell;
                        // The current cell goes to column 2 of the found row and is scrolled into
                        // view.
                        curCell.MoveTo(iRow, 2, GridSetCurrentCellOptions.ScrollInView);
                        bSel = true;
                    }

                    // Runs whenever the data row exists, even when the row index was not found, so
                    // it matches the BeginUpdate above only on the found path.
                    if (p_bClearSelection)
                    {
                        gdbSyms.FreezePaint = false;
                        gdbSyms.EndUpdate();
                        gdbSyms.Refresh();
                    }
                }
            }
            return bSel;
        }

        /// <summary>
        /// Get Grid Index from ID
        /// </summary>
        private int GetIndexFromID(int p_ID)
        {
            // Unlike SelectSymbolFromID, the symbol ID is not mapped through GetArraySymbol.
            // Opening the parent group is a side effect even though nothing gets selected. Returns
            // -1 when the ID is not positive, the store is missing, the row is unknown, or the row
            // is not shown.
            if (p_ID > 0 && m_Symbols != null)
            {
                int id = p_ID;

                bool bIsGroup = false;

                DataRow datRow;

                if (p_ID >= ElveRo.PG5.SymbolDB.Symbols.GROUP_OFFSET)
                {
                    // For group IDs, GROUP_OFFSET is subtracted. GROUP_OFFSET + 5
                    // looks up group 5.
                    id = (p_ID - ElveRo.PG5.SymbolDB.Symbols.GROUP_OFFSET);
                    datRow = m_Symbols.GroupTable.FindByID(id);
                    bIsGroup = true;
                }
                else
                {
                    datRow = m_Symbols.SymbolTable.FindByID(p_ID);
                }

                if (datRow != null)
                {
                    OpenGroup((int)datRow["GroupID"]);
                    return gdbSyms.GetRowIndex(bIsGroup, id);
                }
            }
            return -1;
        }

        /// <summary>
        /// Select symbol's column and row by modify containt 
        /// </summary>
        /// <param name="p_ID">symbol ID</param>
        /// <param name="sColumn">name of the changed column</param>
        /// <param name="p_bClearSelection">clear the current selection first</param>
        public bool SelectSymbolCell(int p_ID, string sColumn, bool p_bClearSelection)
        {
            // Used in a chain by SelectLastEditedSymbols: only the first call clears the selection
            // and moves the current cell, and later calls just add to the selection.
            if (p_bClearSelection)
            {
                try
                {
                    gdbSyms.Model.Selections.Clear();
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine(ex.Message);
                }
            }
            int iCol = 2;

            // These internal column names, matched case-sensitively, select the whole row.
            if (sColumn == "Deleted" || sColumn == "SortID" || sColumn == "GroupID" || sColumn == "SortIndex")
            {
                iCol = -1;
            }
            else
            {
                // Other names are matched against the bound columns' MappingName
                // case-insensitively and turned into a grid column; an unknown name keeps the
                // default column 2.
                for (int i = 0; i < gdbSyms.GridBoundColumns.Count; i++)
                {
                    if (String.Compare(gdbSyms.GridBoundColumns[i].MappingName, sColumn, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        iCol = gdbSyms.Binder.FieldToColIndex(i);
                        break;
                    }
                }
            }
            int iRow = GetIndexFromID(p_ID);
            if (iRow > -1)
            {
                if (p_bClearSelection)
                {
                    // Any column index below 2 places the current cell on column 2 and selects the
                    // whole row instead of one cell.
                    if (iCol < 2)
                    {
                        gdbSyms.CurrentCell.MoveTo(iRow, 2, GridSetCurrentCellOptions.ScrollInView);
                    }
                    else
                    {
                        gdbSyms.CurrentCell.MoveTo(iRow, iCol, GridSetCurrentCellOptions.ScrollInView);
                    }
                }

                if (iCol < 2)
                {
                    gdbSyms.Selections.Add(GridRangeInfo.Row(iRow));
                }
                else
                {
                    gdbSyms.Selections.Add(GridRangeInfo.Cell(iRow, iCol));
                }
                return true;
            }
            return false;
        }

        public bool SelectSymbolFromID(int p_ID)
        {
            // Clears the current selection before selecting.
            return SelectSymbolFromID(p_ID, true);
        }

        public bool SelectGroupFromSymbolID(int p_ID)
        {
            DataRow dtRow = m_Symbols.SymbolTable.FindByID(p_ID);

            if (dtRow != null)
            {
                // Moves the symbol's GroupID into the group ID range: GroupID 3 becomes
                // GROUP_OFFSET + 3, which SelectSymbolFromID treats as a group.
                int groupID = (int)dtRow["GroupID"] + ElveRo.PG5.SymbolDB.Symbols.GROUP_OFFSET;
                SelectSymbolFromID(groupID, true);
            }
            return false;
        }

		public string GetSelectedSymbol()
		{
			// Builds one line per row range with the ID of the range's first row, each ended by
			// "\n"; cell ranges are ignored, and an empty selection gives "". Row ranges 4-6 and 9
			// give two IDs.
			string selecteditems = "";
			if (!gdbSyms.Selections.Ranges.ActiveRange.IsEmpty)
			{
				int row;
				int col;

				GridRangeInfoList ranges = gdbSyms.Selections.Ranges;
				foreach(GridRangeInfo range in ranges)
				{
					if (range.IsRows && range.GetFirstCell(out row, out col))
					{
						DataRow dr = gdbSyms.GetDataRow(row);
						selecteditems = selecteditems + string.Format("{0}\n", dr["ID"].ToString());
					}
				}
			}
			return selecteditems;
		}

		#region Helper Functions

        private void OnFieldUpdateEvent(int p_iRow, int p_iCol, string p_sValue, bool p_bNewSession)
        {
            // A batch starts with p_bNewSession: the new-ID table is cleared, a new store session
            // starts, and closing and updates are disabled. Each later call writes one value
            // through SetColumnValue. A call with row and column 0 ends the batch, enables things
            // again and repaints.
            if (p_bNewSession)
            {
                htNewID.Clear();
                m_Symbols.SetNewSession();
                m_DB.EnableCloseSymbolChanged = false;
                m_DB.EnableUpdate(false);
                UpdateProcess = true;
            }

            if(p_iRow == 0 &&  p_iCol == 0)
            {
                htNewID.Clear();
                m_DB.EnableCloseSymbolChanged = true;
                UpdateProcess = false;
                m_DB.EnableUpdate(true);
                gdbSyms.Invalidate();
            }
            else
            {
                SetColumnValue(p_iRow, p_iCol, p_sValue); // In Main Part
            }
        }

        private void OnUpdateEvent(bool p_bEnable)
        {
            // Posts SetUpdateTree to the control's UI thread and returns without waiting.
            UpdateTreeDelegate scrollDelegate = new UpdateTreeDelegate(this.SetUpdateTree);
            this.BeginInvoke(scrollDelegate, p_bEnable);
        }

        public void SetUpdateTree(bool p_bEnable)
        {
            // Calls are paired, false then true, as in Delete, Undo and Redo. Disabling saves the
            // editing position and shows the wait cursor; GroupRefresh and CollectSyntaxChecking
            // follow the inverse of p_bEnable; enabling restores the default cursor.
            if (!p_bEnable)
			{
				SaveEditingPosition();
			}
			if (!p_bEnable)
			{
				Cursor = Cursors.WaitCursor;
			}

            GroupRefresh = !p_bEnable;
            m_DB.CollectSyntaxChecking = !p_bEnable;

            if (p_bEnable)
            {
				Cursor = Cursors.Default;
			}
		}

        private void OnModelCellsChanged(object sender, GridCellsChangedEventArgs e)
        {
            // m_EndEdit stops reentry, so changes raised while handling (by CancelEdit or
            // RefreshRange) are ignored; the finally block clears it even on an exception.
            if (!m_EndEdit)
            {
                m_EndEdit = true;
                try
                {
                m_iEditRow = e.Range.Top;
                DataRow editrow = gdbSyms.GetDataRow(e.Range.Top);
                if (editrow != null)
                {
                    // NewRow gives a detached row that is never added to the table, so the copy is
                    // a snapshot of the edited values for CellValueChanged. A copy failure is
                    // shown in a message box and handling goes on.
                    DataRow trow = editrow.Table.NewRow();
                    try
                    {
                        foreach (System.Data.DataColumn column in editrow.Table.Columns)
                        {
                            trow[column] = editrow[column];
                        }
                    }
                    catch (System.Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.Message);
                    }

                    DataRow preSibling = gdbSyms.GetDataRow(e.Range.Top - 1);
                    // A new row in the same group as the row above gets that row's SortID + 1 in
                    // the copy, so 10 becomes 11 and the row sorts right after it.
                    if (preSibling != null && (int)editrow["GroupID"] == (int)preSibling["GroupID"] && (int)editrow["New"] == 1)
                    {
                        trow["SortID"] = (int)preSibling["SortID"] + 1;
                    }

                    // The grid edit is cancelled and the value travels in the snapshot instead,
                    // and CellValueChanged is posted with BeginInvoke, so it runs after this
                    // handler returns.
                    GetGrid().m_bEditingClosed = true;
                    GetGrid().CurrentCell.CancelEdit();
                    // m_sNewType is reused and holds the edited row's Type.
                    m_sNewType.Length = 0;
                    m_sNewType.Append(trow["Type"].ToString());

                    CellChanged del = new CellChanged(this.CellValueChanged);
                    object[] p = {trow};
                    this.BeginInvoke(del, p);
                    GridCurrentCell cell = GetGrid().CurrentCell;
                    // Refreshes the 3×3 block of cells around the current cell.
                    GridRangeInfo range = GridRangeInfo.Cells(cell.RowIndex - 1, cell.ColIndex - 1, (int)cell.RowIndex + 1, cell.ColIndex + 1);
                    GetGrid().RefreshRange(range);

                    // Both branches record the current cell and set m_bSelectNext in the same way.
                    if ((int)editrow["New"] == 1)
                    {
                        m_bSelectNext = true;
                        m_bCurrentRow = cell.RowIndex;
                        m_bCurrentCol = cell.ColIndex;
                    }
                    else
                    {
                        m_bSelectNext = true;
                        m_bCurrentRow = cell.RowIndex;
                        m_bCurrentCol = cell.ColIndex;
                    }
                }
                }
                finally
                {
                    m_EndEdit = false;
                }
            }
        }
		#endregion
    }
}
