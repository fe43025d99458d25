/*
 * Implements searching, reordering and insertion for the symbol grid `gdbSyms` and its backing
 * `m_Symbols.SymbolTable`. Find-all runs a `DataTable.Select` filter and hands tab-joined IDs and
 * texts to a results handler. Find-next and find-previous walk grid cells from the current cell,
 * using `FindInStr` for matching. As they go they expand collapsed groups on the fly, track them
 * on a stack and collapse them again once passed. `m_bRestart` makes the search after an
 * end-of-list hit start over from the top or bottom. Move-up and move-down exchange `SortIndex`
 * and `SortID` between neighbouring symbols of one group. New rows take their sort position from
 * the current row.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.Collections;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Drawing;
using System.Diagnostics;
using System.Collections.Generic;

using System.Reflection;

using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;

using ElveRo.PG5.SymbolDB;

namespace ElveRo.PG5.SymbolManager
{
    public partial class SymbolGrid : UserControl
    {

        #region private field variables
        /// <summary>
        /// Placeholder text for the find box: it is shown in gray while the box is empty and
        /// unfocused. `CheckFindText` treats it like no search text.
        /// </summary>
        public static string FindTextString;
        #endregion

        /// <summary>
        /// Builds a filter from the find box text, and the result strings get one tab-terminated
        /// entry per matching symbol. For example, IDs 5 and 9 give "5\t9\t", and each text entry
        /// reads "FullName Type Expression ; Comment\t". An exception from `Select` leaves both
        /// strings as far as they were built and is shown in a message box.
        /// </summary>
        private void tbFindAll_Click(object sender, EventArgs e)
        {
            String filter = GetFilterString(tsFind.Text);

            string sId  = "";
            string sTxt = "";

            if (filter.Length > 0)
            {
                try
                {
                    // `Select` searches the whole symbol table, not just the rows visible in the
                    // grid.
                    DataRow[] rows = m_Symbols.SymbolTable.Select(filter);

                    foreach (DataRow r in rows)
                    {
                        sId  += string.Format("{0}\t", r["ID"].ToString());
                        sTxt += string.Format  ("{0} {1} {2} ; {3}\t",
                            r["FullName"].ToString(),
                            r["Type"].ToString(),
                            r["Expression"].ToString(),
                            r["Comment"].ToString());
                    }
                }
                catch (Exception xx)
                {
                    MessageBox.Show(xx.Message);
                }

                // Results go to m_ShowFindResultsHandler only if at least one row matched; otherwise m_ShowErrorMsgHandler is called with
                // empty strings.
                if (sId.Length > 0)
                {
                    if (m_ShowFindResultsHandler != null)
                    {
                        m_ShowFindResultsHandler(sId, sTxt);
                    }
                }
                else
                {
                    if (m_ShowErrorMsgHandler != null)
                    {
                        m_ShowErrorMsgHandler(sId, sTxt);
                    }
                }
            }
            else
            {
                // An empty filter string skips the search and reports with two empty strings.
                if (m_ShowErrorMsgHandler != null)
                {
                    m_ShowErrorMsgHandler(sId, sTxt);
                }
            }
        }

        /// <summary>
        /// Searches the configured find columns from the top and stops at the first hit, which
        /// becomes the current cell.
        /// </summary>
        public  Boolean FindItem(string p_sTxt)
        {
            return FindStrItem(p_sTxt, m_FindInColumn, true);
        }

        private Boolean FindStrItem(string p_sWhat, List<String> p_Columns, Boolean p_bShowFirst)
        {
            return FindStrItem(p_sWhat, p_Columns, p_bShowFirst, false, "");
        }

        /// <summary>
        /// Scans every data row from the first one below the headers. Column 2 is the first data
        /// column and maps to internal column 0 of the binder, so `col - 2` picks the mapping name.
        /// Only columns listed in `p_Columns` and not hidden are tested. With `p_bShowFirst` the
        /// first hit becomes the current cell and the scan ends. Otherwise every hit is selected,
        /// as a whole row when `m_bSelectRows` is set or else as a single cell. The return value
        /// tells whether anything matched.
        /// </summary>
        private Boolean FindStrItem(string p_sWhat, List<String> p_Columns, Boolean p_bShowFirst, Boolean p_bReplace, string p_sReplace)
        {
            Boolean bFound = false;

            // Old selections are dropped first, so only this call's hits end up selected.
            gdbSyms.Model.Selections.Clear();

            // Stack of grid row indices of groups this scan expanded itself. Each is collapsed
            // again once the scan reaches the group's new-entry row.
            ArrayList groups = new ArrayList();

            for (int row = gdbSyms.Model.Rows.HeaderCount + 1; row <= gdbSyms.Model.RowCount; row++)
            {
                for (int col = 2; col <= gdbSyms.Model.ColCount; col++)
                {
                    if (gdbSyms.Model[row, col].CellValue != null)
                    {
                        string colName = GetGrid().Binder.InternalColumns[col - 2].MappingName;

                        if ((p_Columns.IndexOf(colName) != -1) &&
                             !gdbSyms.Model.Cols.Hidden[colName])
                        {
                            string value = gdbSyms.Model[row, col].CellValue.ToString();

                            if (colName == "ScopeID")
                            {
                                // The scope column stores a number; it is compared as text: 1
                                // gives "Public", 2 "External", 3 "Local", and any other value an
                                // empty string that only an empty search can match.
                                value = (value == "1") ? "Public" : ((value == "2") ? "External" : ((value == "3") ? "Local" : ""));
                            }

                            if (FindInStr(value, p_sWhat))
                            {
                                if (p_bReplace)
                                {
                                    if (colName == "ScopeID")
                                    {
                                        // A scope can only be replaced by another scope name. If
                                        // either the search text or the replacement is not one of
                                        // the three names, a status message is shown. The break
                                        // then leaves the rest of this row's columns unchecked.
                                        if(!((p_sWhat == "Public")   ||
                                             (p_sWhat == "External") ||
                                             (p_sWhat == "Local")) ||
                                           !((p_sReplace == "Public")   ||
                                             (p_sReplace == "External") ||
                                             (p_sReplace == "Local")))
                                        {
                                            m_DB.SendToStatusBar("SCOPEREPLACE", true);
                                            break;
                                        }
                                    }
                                    ReplaceEx(value, p_sWhat, p_sReplace);
                                }
                
                                if (!bFound)
                                {
                                    // In show-first mode the break ends the column loop, and the
                                    // `bFound` check below the column loop then ends the row loop.
                                    if (p_bShowFirst)
                                    {
                                        gdbSyms.CurrentCell.MoveTo(row, col);
                                        bFound = true;
                                        break;
                                    }
                                }
                                bFound = true;
   
                                // In row mode one selection per row is enough, so the other
                                // columns of the row are skipped.
                                if (m_bSelectRows)
                                {
                                    gdbSyms.Selections.Add(GridRangeInfo.Row(row));
                                    break;
                                }
                                gdbSyms.Model.Selections.Add(GridRangeInfo.Cell(row, col));
                            }

                            // Group handling runs on the last column only. It runs only when that
                            // column itself passed the searched, visible and non-null tests above.
                            if (col == gdbSyms.Model.ColCount)
                            {
                                DataRow tempRow = gdbSyms.GetDataRow(row);

                                if ((tempRow != null) && (tempRow["Type"].ToString() == "GROUP"))
                                {
                                    GridBoundRecordState gRec = gdbSyms.Binder.GetRecordStateAtRowIndex(row);

                                    // A group with a child list but no visible children is
                                    // collapsed. Expanding it lets the scan continue into its
                                    // members, and its row is pushed so it can be collapsed later.
                                    if (gRec != null && gRec.HasChildList && gRec.ChildCount == 0)
                                    {
                                        gdbSyms.ExpandAtRowIndex(row);
                                        groups.Add(row);
                                    }
                                }
                                else
                                {
                                    // A row with `New` set to 1 is the new-entry row that closes
                                    // an expanded group. The most recently expanded group is
                                    // collapsed and `row` is set back to it. The loop's `row++`
                                    // then resumes right after the collapsed group. For example:
                                    // group at row 10 expanded with members at 11–13 and the new
                                    // row at 14. At 14 the group collapses, `row` becomes 10, and
                                    // the next row checked is 11, now the row that followed the
                                    // group.
                                    if ((tempRow != null) && ((int)tempRow["New"] == 1))
                                    {
                                        if (groups.Count > 0)
                                        {
                                            gdbSyms.CollapseAtRowIndex((int)groups[groups.Count - 1]);
                                            row = (int)groups[groups.Count - 1];
                                            groups.RemoveAt(groups.Count - 1);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                if (bFound)
                {
                    if (p_bShowFirst)
                    {
                        break;
                    }
                }
            }
            // Resets the cursor and forces a repaint, so that new selections and expand changes
            // are drawn.
            this.Cursor = Cursors.Default;
            gdbSyms.Invalidate();

            return bFound;
        }

        /// <summary>
        /// Searches backwards, then puts the search text at the top of the find box's drop-down
        /// list if it is not listed yet.
        /// </summary>
        private void tbFindPrev_Click(object sender, EventArgs e)
        {
            FindPrev(tsFind.Text);

            if (!this.tsFind.Items.Contains(tsFind.Text))
            {
                this.tsFind.Items.Insert(0, this.tsFind.Text);
            }
        }

        /// <summary>
        /// Walks cells backwards, from right to left and bottom to top, from just before the
        /// current cell. The first hit becomes the current cell. If the top is reached without a
        /// hit, `m_bRestart` is set and the next find starts from the last row and column. Painting
        /// stays frozen while it runs and is unfrozen on each exit path.
        /// </summary>
        public void FindPrev(string sTxt)
        {
            int startRow = gdbSyms.Model.RowCount;
            int startCol = gdbSyms.Model.ColCount;

            if ((gdbSyms.CurrentCell != null) && !m_bRestart)
            {
                startRow = gdbSyms.CurrentCell.RowIndex;
                // The current cell itself is excluded by starting one column to its left. When
                // that gives 0 it becomes 1. Data columns start at 2, so no column of the start
                // row qualifies and the walk begins on the row above.
                startCol = gdbSyms.CurrentCell.ColIndex - 1;

                if (startCol == 0)
                {
                    startCol = 1;
                }
            }
            m_bRestart = false;

            gdbSyms.FreezePaint = true;
            m_DB.SendToStatusBar("SEARCHING", false);

            this.Cursor = Cursors.WaitCursor;

            ArrayList groups = new ArrayList();

            for (int row = startRow; row > gdbSyms.Model.Rows.HeaderCount; row--)
            {
                for (int col = gdbSyms.Model.ColCount; col >= 2; col--)
                {
                    // Mirror of FindNext: on the start row only columns left of the current cell
                    // qualify, and every row above it qualifies in full.
                    if ((startRow > row) || (col <= startCol))
                    {
                        string colName = GetGrid().Binder.InternalColumns[col - 2].MappingName;

                        // Unlike `FindStrItem`, hidden columns are not excluded here.
                        if (m_FindInColumn.IndexOf(colName) != -1)
                        {
                            if (gdbSyms.Model[row, col].CellValue != null)
                            {
                                string value = gdbSyms.Model[row, col].CellValue.ToString();

                                if (FindInStr(value, sTxt))
                                {
                                    gdbSyms.CurrentCell.MoveTo(row, col);
                                    if (m_bSelectRows)
                                    {
                                        gdbSyms.Selections.Clear();
                                        gdbSyms.Selections.Add(GridRangeInfo.Row(row));
                                    }
                                    this.Cursor = Cursors.Default;
                                    m_DB.SendToStatusBar("READY", false);
                                    gdbSyms.FreezePaint = false;
                                    gdbSyms.Invalidate();
                                    return;
                                }

                                // For an ordinary symbol row (not a group and not a new-entry
                                // row), the Name column also matches against the symbol's
                                // `FullName` from the table. This finds a symbol even when only
                                // the qualified name contains the text.
                                if (String.Compare(colName, "Name", StringComparison.OrdinalIgnoreCase) == 0)
                                {
                                    DataRow tempRow = gdbSyms.GetDataRow(row);

                                    if ((tempRow != null) &&
                                         (tempRow["Type"].ToString() != "GROUP") &&
                                         ((int)tempRow["New"] != 1))
                                    {
                                        DataRow r = m_Symbols.SymbolTable.FindByID((int)tempRow["ID"]);

                                        if (r != null)
                                        {
                                            value = r["FullName"].ToString();

                                            if (FindInStr(value, sTxt))
                                            {
                                                MarkItem(row, col);
                                                m_DB.SendToStatusBar("READY", false);
                                                this.Cursor = Cursors.Default;
                                                gdbSyms.FreezePaint = false;
                                                return;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Column 2 is the last column visited on a row when walking leftwards, so
                        // group handling runs once per row here, after its cells are checked.
                        if (col == 2)
                        {
                            DataRow gRow = gdbSyms.GetDataRow(row);

                            if ((gRow != null) && (gRow["Type"].ToString() == "GROUP"))
                            {
                                // A group met again on the way up was expanded by this walk while
                                // it passed its members. It is collapsed again and popped from the
                                // stack.
                                if (groups.Contains(row))
                                {
                                    gdbSyms.CollapseAtRowIndex(row);
                                    groups.RemoveAt(groups.Count - 1);
                                }
                                else
                                {
                                    GridBoundRecordState gRec = gdbSyms.Binder.GetRecordStateAtRowIndex(row);

                                    // A collapsed group is expanded, and its record state is
                                    // re-read to get the new child count. `row` is moved down by
                                    // that count so the descending loop walks back up through the
                                    // members just shown. `startRow` moves by the same amount
                                    // because the expansion pushed every row below the group,
                                    // including the start row, down by that many indices.
                                    if (gRec != null && gRec.HasChildList && gRec.ChildCount == 0)
                                    {
                                        gdbSyms.ExpandAtRowIndex(row);
                                        gRec = gdbSyms.Binder.GetRecordStateAtRowIndex(row);
                                        groups.Add(row);
                                        row += gRec.ChildCount;
                                        startRow += gRec.ChildCount;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // End reached with no match: the next `FindPrev` or `FindNext` starts over from its
            // own end of the grid.
            m_bRestart = true;

            this.Cursor = Cursors.Default;
            m_DB.SendToStatusBar("ENDOFFILEREACHED", true);
            gdbSyms.FreezePaint = false;
            gdbSyms.Invalidate();
        }

        /// <summary>
        /// Searches forwards, then puts the search text at the top of the find box's drop-down list
        /// if it is not listed yet.
        /// </summary>
        private void tbFindNext_Click(object sender, EventArgs e)
        {
            this.FindNext(tsFind.Text);
            if (!this.tsFind.Items.Contains(tsFind.Text))
            {
                this.tsFind.Items.Insert(0, this.tsFind.Text);
            }
        }

        /// <summary>
        /// Walks cells from left to right and top to bottom, starting after the current cell. It
        /// stops at the first hit. If the last row is passed with no hit, it reports end of list
        /// and sets `m_bRestart`, so the next find starts from the first data row. Groups are
        /// expanded and collapsed along the way as in `FindStrItem`.
        /// </summary>
        public void FindNext(string sTxt)
        {
            int startRow = gdbSyms.Model.Rows.HeaderCount + 1;
            // With `startCol` 0 every column of the first row qualifies. When started from the
            // current cell, for example (20,5), row 20 is checked from column 6 onward and every
            // later row in full.
            int startCol = 0;

            if ((gdbSyms.CurrentCell != null) && !m_bRestart)
            {
                startRow = gdbSyms.CurrentCell.RowIndex;
                startCol = gdbSyms.CurrentCell.ColIndex;
            }
            m_bRestart = false;

            gdbSyms.FreezePaint = true;
            m_DB.SendToStatusBar("SEARCHING", false);

            this.Cursor = Cursors.WaitCursor;

            ArrayList groups = new ArrayList();

            for (int row = startRow; row <= gdbSyms.Model.RowCount; row++)
            {
                for (int col = 2; col <= gdbSyms.Model.ColCount; col++)
                {
                    if ((startRow < row) || (col > startCol))
                    {
                        string colName = GetGrid().Binder.InternalColumns[col - 2].MappingName;

                        // Columns outside the search list are skipped, except the last column.
                        // There the row's group handling runs before falling through to the cell
                        // check below.
                        if (m_FindInColumn.IndexOf(colName) == -1)
                        {
                            if (col != gdbSyms.Model.ColCount)
                            {
                                continue;
                            }

                            DataRow tempRow = gdbSyms.GetDataRow(row);

                            // Same expand and collapse stack as in `FindStrItem`. After a
                            // collapse, `row` points at the group and the loop's `row++` resumes
                            // after it.
                            if ((tempRow != null) && (tempRow["Type"].ToString() == "GROUP"))
                            {
                                GridBoundRecordState gRec = gdbSyms.Binder.GetRecordStateAtRowIndex(row);

                                if (gRec != null && gRec.HasChildList && gRec.ChildCount == 0)
                                {
                                    gdbSyms.ExpandAtRowIndex(row);
                                    groups.Add(row);
                                }
                            }
                            else
                            {
                                if ((tempRow != null) && ((int)tempRow["New"] == 1))
                                {
                                    if (groups.Count > 0)
                                    {
                                        gdbSyms.CollapseAtRowIndex((int)groups[groups.Count - 1]);
                                        row = (int)groups[groups.Count - 1];
                                        groups.RemoveAt(groups.Count - 1);
                                    }
                                }
                            }
                        }
                        if (gdbSyms.Model[row, col].CellValue != null)
                        {
                            string value = gdbSyms.Model[row, col].CellValue.ToString();

                            if (FindInStr(value, sTxt))
                            {
                                MarkItem(row, col);
                                m_DB.SendToStatusBar("READY", false);
                                this.Cursor = Cursors.Default;
                                gdbSyms.FreezePaint = false;
                                return;
                            }
                            // For an ordinary symbol row, the Name column also matches against the
                            // symbol's `FullName` from the table.
                            if (String.Compare(colName, "Name", StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                DataRow tempRow = gdbSyms.GetDataRow(row);

                                if ((tempRow != null) &&
                                     (tempRow["Type"].ToString() != "GROUP") &&
                                     ((int)tempRow["New"] != 1))
                                {
                                    DataRow r = m_Symbols.SymbolTable.FindByID((int)tempRow["ID"]);

                                    if (r != null)
                                    {
                                        value = r["FullName"].ToString();

                                        if (FindInStr(value, sTxt))
                                        {
                                            MarkItem(row, col);
                                            m_DB.SendToStatusBar("READY", false);
                                            this.Cursor = Cursors.Default;
                                            gdbSyms.FreezePaint = false;
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // No match before the last row: unfreezes, reports end of list and sets the flag so
            // the next find restarts from the top.
            gdbSyms.FreezePaint = false;
            gdbSyms.Invalidate();
            this.Cursor = Cursors.Default;
            m_DB.SendToStatusBar("ENDOFFILEREACHED", true);
            m_bRestart = true;
        }

        /// <summary>
        /// Makes the hit the current cell. In row-selection mode it replaces the selection with
        /// that whole row.
        /// </summary>
        private void MarkItem(int p_iRow, int p_iCol)
        {
            gdbSyms.CurrentCell.MoveTo(p_iRow, p_iCol);

            if (m_bSelectRows)
            {
                gdbSyms.Selections.Clear();
                gdbSyms.Selections.Add(GridRangeInfo.Row(p_iRow));
            }
        }

        private void tsFind_TextChanged(object sender, EventArgs e)
        {
            CheckFindText();
        }

        /// <summary>
        /// Find buttons are enabled only for real text of two or more characters: "A" disables them
        /// and "AB" enables them. The placeholder and an empty box always disable them, and
        /// `m_bEnableFind` mirrors that state.
        /// </summary>
        private void CheckFindText()
        {
            if ((tsFind.Text != FindTextString) && (tsFind.Text != ""))
            {
                m_bEnableFind = tsFindNext.Enabled = tsFindPrev.Enabled = (tsFind.Text.Length > 1);
            }
            else
            {
                m_bEnableFind = tsFindNext.Enabled = tsFindPrev.Enabled = false;
            }
        }

        private void tsFind_Leave(object sender, EventArgs e)
        {
            // An emptied find box gets the gray placeholder back, and both direction buttons are
            // disabled.
            if (tsFind.Text == "")
            {
                tsFind.ForeColor = Color.Gray;
                tsFind.Text = SymbolGrid.FindTextString;

                tsFindNext.Enabled = false;
                tsFindPrev.Enabled = false;
            }
        }

        private void tsFind_Enter(object sender, EventArgs e)
        {
            // On entering, the placeholder is cleared so typing starts fresh. Real text instead
            // triggers a search from the top, which moves to its first hit.
            if (tsFind.Text == SymbolGrid.FindTextString)
            {
                tsFind.ForeColor = Color.Black;
                tsFind.Text = "";
            }
            else if (tsFind.Text.Length > 0)
            {
                this.FindStrItem(tsFind.Text, m_FindInColumn, true);
            }
        }

        private void tbCmdMoveUp_Click(object sender, EventArgs e)
        {
            MoveUp();
        }

        /// <summary>
        /// Moves each selected symbol one place up within its group by exchanging sort values with
        /// the row above. The undo step is recorded before anything changes. Tree updates and
        /// painting are suspended during the swaps. Afterwards the moved rows are selected again,
        /// their IDs are stored in `m_lSelectSymbols`, and the toolbar state is refreshed.
        /// </summary>
        public void MoveUp()
        {
            CloseEditing();
            if (!CanMoveSelectedSymbol(true))
                return;

            m_Symbols.SetUndoStep(UndoStep.MoveUp);                   // 030317

            gdbSyms.FreezePaint = true;
            SetUpdateTree(false);

            int rowPos = gdbSyms.CurrentCell.RowIndex;

            // Collects every selected row index once, in ascending order, so that overlapping
            // selection ranges don't move a row twice.
            SortedList<int, int> list = new SortedList<int, int>();

            GridRangeInfoList selected = gdbSyms.Selections.GetSelectedRows(false, true);

            foreach (GridRangeInfo selection in selected)
            {
                for (int i = selection.Top; i <= selection.Bottom; i++)
                {
                    if (!list.ContainsKey(i))
                    {
                        list.Add(i, i);
                    }
                }
            }
            int index;
            List<int> rows = new List<int>();
            List<int> skip = new List<int>();


            // Rows are handled from the top down. A row whose upper neighbour stayed put also
            // stays put, so a selected block never moves through a blocked row. For example: rows
            // 5 and 6 are selected and row 5 is first in its group. `Swap(4,5)` fails, so 5 is
            // skipped. Then 6 is skipped because 5 is in `skip`, and both keep their places.
            for (int i = 0; i < list.Count; i++)
            {
                index = list.Keys[i];
                if (skip.Contains(index-1))
                {
                    skip.Add(index);
                    rows.Add(index);
                }
                else if (!Swap(index - 1, index))
                {
                    skip.Add(index);
                    rows.Add(index);
                }
                else
                {
                    rows.Add(index - 1);
                    // The current cell follows its own symbol when that symbol moved up.
                    if (index == rowPos)
                    {
                        rowPos--;
                    }
                }
            }
            gdbSyms.Selections.Clear();
            gdbSyms.Selections.Clear();

            // Records the IDs of the rows now selected at their new positions.
            m_lSelectSymbols.Clear();
            foreach (int r in rows)
            {
                gdbSyms.Selections.Add(GridRangeInfo.Row(r));

                DataRow dr = gdbSyms.GetDataRow(r);
                m_lSelectSymbols.Add((int)dr["ID"]);
            }
            gdbSyms.CurrentCell.MoveTo(rowPos, 2);
            gdbSyms.CurrentCell.MoveTo(rowPos, 1);
            m_bDisableToChangeCell = true;

            gdbSyms.FreezePaint = false;
            SetUpdateTree(true);
            UpdateToolbarButtons();
        }

        private void tbCmdMoveDown_Click(object sender, EventArgs e)
        {
            MoveDown();
        }

        /// <summary>
        /// Moves each selected symbol one place down within its group, using the same scheme as
        /// `MoveUp` but in mirror image.
        /// </summary>
        public void MoveDown()
        {
            CloseEditing();
            if (!CanMoveSelectedSymbol(false))
                return;
            m_Symbols.SetUndoStep(UndoStep.MoveDown);
            
            gdbSyms.FreezePaint = true;
            SetUpdateTree(false);

            int rowPos = gdbSyms.CurrentCell.RowIndex;

            SortedList<int, int> list = new SortedList<int, int>();

            GridRangeInfoList selected = gdbSyms.Selections.GetSelectedRows(false, true);

            foreach (GridRangeInfo selection in selected)
            {
                for (int i = selection.Top; i <= selection.Bottom; i++)
                {
                    if (!list.ContainsKey(i))
                    {
                        list.Add(i, i);
                    }
                }
            }
            int index;
            List<int> rows = new List<int>();
            List<int> skip = new List<int>();

            // Rows are handled from the bottom up, so the lowest selected row moves first. A row
            // whose lower neighbour could not move also stays. For example: rows 8 and 9 are
            // selected and 9 is last in its group. Both stay, and their order within the selection
            // is kept.
            for (int i = list.Count-1; i >= 0; i--)
            {
                index = list.Keys[i];
                if (skip.Contains(index+1))
                {
                    skip.Add(index);
                    rows.Add(index);
                }
                else if (!Swap(index + 1,index))
                {
                    skip.Add(index);
                    rows.Add(index);
                }
                else
                {
                    rows.Add(index + 1);
                    // The current cell follows its own symbol when that symbol moved down.
                    if (index == rowPos)
                    {
                        rowPos++;
                    }
                }
            }
            gdbSyms.FreezePaint = false;
            gdbSyms.Selections.Clear();

            m_lSelectSymbols.Clear();
            foreach (int r in rows)
            {
                gdbSyms.Selections.Add(GridRangeInfo.Row(r));

                DataRow dr = gdbSyms.GetDataRow(r);
                m_lSelectSymbols.Add((int)dr["ID"]);
            }
            gdbSyms.CurrentCell.MoveTo(rowPos, 2);
            gdbSyms.CurrentCell.MoveTo(rowPos, 1);
            m_bDisableToChangeCell = true;

            SetUpdateTree(true);
            UpdateToolbarButtons();
        }

        /// <summary>
        /// Exchanges `SortIndex` and `SortID` between the symbols shown at two grid rows, but only
        /// if both belong to the same `GroupID`. The values are read from the grid's bound records
        /// and written to the matching rows of `m_Symbols.SymbolTable`, found by ID. For example,
        /// `SortIndex` values 3 and 4 become 4 and 3. It returns false for different groups, when
        /// either symbol is not in the table, or when reading the values throws; in the last case
        /// the error is shown.
        /// </summary>
        private bool Swap(int row1, int row2)
        {
            GridBoundRecordState gRec1 = GetGrid().Binder.GetRecordStateAtRowIndex(row1);
            GridBoundRecordState gRec2 = GetGrid().Binder.GetRecordStateAtRowIndex(row2);

            if (gRec1 != null && gRec2 != null)
            {
                try
                {
                    int iIndexRow1 = (int)((DataRowView)gRec1.Table[gRec1.Position]).Row["SortIndex"];
                    int iIndexRow2 = (int)((DataRowView)gRec2.Table[gRec2.Position]).Row["SortIndex"];

                    int iSortIDRow1 = (int)((DataRowView)gRec1.Table[gRec1.Position]).Row["SortID"];
                    int iSortIDRow2 = (int)((DataRowView)gRec2.Table[gRec2.Position]).Row["SortID"];

                    int iGrIdRow1 = (int)((DataRowView)gRec1.Table[gRec1.Position]).Row["GroupID"];
                    int iGrIdRow2 = (int)((DataRowView)gRec2.Table[gRec2.Position]).Row["GroupID"];

                    if (iGrIdRow1 == iGrIdRow2)
                    {
                        int iIDRow1 = (int)((DataRowView)gRec1.Table[gRec1.Position]).Row["ID"];
                        int iIDRow2 = (int)((DataRowView)gRec2.Table[gRec2.Position]).Row["ID"];

                        DataRow tempRow1 = m_Symbols.SymbolTable.FindByID(iIDRow1);
                        DataRow tempRow2 = m_Symbols.SymbolTable.FindByID(iIDRow2);

                        if ((tempRow1 == null) || (tempRow2 == null))
                        {
                            return false;
                        }

                        tempRow1["SortIndex"] = iIndexRow2;
                        tempRow2["SortIndex"] = iIndexRow1;

                        tempRow1["SortID"] = iSortIDRow2;
                        tempRow2["SortID"] = iSortIDRow1;

                    }
                    else
                    {
                        return false;
                    }
                }
                catch (Exception x)
                {
                    System.Windows.Forms.MessageBox.Show(x.Message);
                    return false;
                }
            }
            return true;
        }

        private void tbSymbolView_Click(object sender, EventArgs e)
        {
            // Toggles between flat list view and grouped tree view.
            ListMode = !ListMode;
        }

        /// <summary>
        /// Rebuilds the grid for the current display mode with updates, painting and change events
        /// held back, and the wait cursor shown. It saves the layout, builds either the group
        /// tables or the flat list table, and reapplies the current sort at all levels. It then
        /// restores the layout and the caller's cursor.
        /// </summary>
        private void SwitchDisplayMode()
        {
            Cursor savedCursor = this.Cursor;
            this.Cursor = Cursors.WaitCursor;
            gdbSyms.BeginUpdate();
            gdbSyms.FreezePaint = true;

            gdbSyms.Model.SuspendChangeEvents();

            DataRow dr = gdbSyms.GetDataRow(1); //This is the topmost row

            // Keeps the top row's name in step with the current filter name before the tables are
            // rebuilt.
            if ((dr != null) && (dr["Name"].ToString() != Filter.Name))
            {
                dr["Name"] = Filter.Name;
            }

            SaveLayout();

            if (!gdbSyms.m_bListView)
            {
                CreateGroupTables();
                RestoreExpandedState(null);
            }
            else
            {
                // The group expand state is saved before the list table replaces the tree, so it
                // can be restored when switching back.
                SaveExpandedState(null);
                CreateListTable();
            }

            tbSymbolView.CheckState = gdbSyms.m_bListView ? CheckState.Checked : CheckState.Unchecked;

            SortAllLevels(gdbSyms.SortColumnName, gdbSyms.SortAsc);

            gdbSyms.Model.ResumeChangeEvents();
            gdbSyms.EndUpdate();
            RestoreLayout(true);
            gdbSyms.FreezePaint = false;
            gdbSyms.Invalidate();
            this.Cursor = savedCursor;
        }

        private void expandAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ExpandAllHandler();
        }

        private void ExpandAllHandler()
        {
            // Expanding groups only applies in tree view. The toggle button is then shown as
            // checked.
            if (!gdbSyms.m_bListView)
            {
                Stopwatch sw = new Stopwatch();
                sw.Start();

                Cursor.Current = Cursors.WaitCursor;

                ExpandAll();

                Cursor.Current = Cursors.Default;
                tsExpand.CheckState = System.Windows.Forms.CheckState.Checked;
            }
        }

        private void collapseAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CollapseAllHandler();
        }

        private void CollapseAllHandler()
        {
            if (!gdbSyms.m_bListView)
            {
                Cursor.Current = Cursors.WaitCursor;

                // `m_bUserCollapse` is false only while `CollapseAll` runs and is set back to true
                // right after.
                m_bUserCollapse = false;
                gdbSyms.CollapseAll();
                m_bUserCollapse = true;

                // After collapsing everything, the root is expanded again so its top level stays
                // visible.
                ExpandRoot();

                Cursor.Current = Cursors.Default;
                tsExpand.CheckState = System.Windows.Forms.CheckState.Unchecked;
            }
        }

        /// <summary>
        /// Returns the grid row of a group's new-entry row: the first row below the group with
        /// `New` set to 1 whose `GroupID` equals the group's `GrID`. Returns -1 if the row has no
        /// data, if its ID is below `Symbols.GROUP_OFFSET` (not a group), or if no such row is
        /// found before a row without data or the end of the scan.
        /// </summary>
        int GetNewRowIndex(int iGroupIndex)
        {
            DataRow dr = gdbSyms.GetDataRow(iGroupIndex);

            if (dr == null)
                return -1;

            if ((int)dr["ID"] < Symbols.GROUP_OFFSET)
                return -1;

            int iGroupId = (int)dr["GrID"];

            for (int i = iGroupIndex + 1; i < gdbSyms.Model.RowCount; i++)
            {
                dr = gdbSyms.GetDataRow(i);

                if (dr == null) return -1;

                if((int)dr["New"] == 1 && (int)dr["GroupID"] == iGroupId)
                {
                    return i;
                }
            }
            return -1;
        }

        private void newToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DataRow r = null;

            GridCurrentCell gCurCell = gdbSyms.CurrentCell;

            if (gCurCell != null)
            {
                r = gdbSyms.GetDataRow(gCurCell.RowIndex);
            }

            // A new symbol is inserted next to the current row only when that row is an ordinary
            // symbol: not a group, not the root and not a new-entry row.
            bool bAddToGroup =  (r != null) && 
                               (r["Type"].ToString() != "GROUP") &&
                               (r["Type"].ToString() != "ROOT") &&
                               ((int)r["New"] == 0);

            // Nothing happens when the grid, the symbol set or this control is read-only.
            if (!gdbSyms.Model.ReadOnly &&
                !m_Symbols.ReadOnly &&  //030313
                !ReadOnly) //030313
            {
                if (bAddToGroup)
                {
                    InsertRow();
                }
                else if ((r != null) && (r["Type"].ToString() == "GROUP"))
                {
                    gdbSyms.ExpandAtRowIndex(gCurCell.RowIndex);

                    int iNew = GetNewRowIndex(gCurCell.RowIndex);

                    if (iNew > -1)
                    {
                        //Start editing at col 2 as Col 1 is the symbol type image 
                        gdbSyms.CurrentCell.MoveTo(iNew, 2);
                    }
                }
            }
        }

        /// <summary>
        /// Adds a symbol to the table next to the current row, in the same group, or inside the
        /// group when the current row is a group. It offsets existing sort values to make room,
        /// then refreshes that group. Afterwards it posts `RestoreEditingPosition` to put the
        /// editor back on the stored cell.
        /// </summary>
        private void InsertRow()
        {
            int row = gdbSyms.CurrentCell.RowIndex;
            int col = gdbSyms.CurrentCell.ColIndex;

            DataRow inRow = gdbSyms.GetDataRow(row);

            if (inRow != null)
            {
                SetUpdateTree(false);

                int iNew = (int)inRow["New"]; 

                // New-entry rows are not used as anchors; in that case only the editing position
                // is restored.
                if (iNew != 1)
                {
                    int GrID       = (int)inRow["GroupID"];
                    int SortIndex  = (int)inRow["SortIndex"];
                    int SortIDhili = (int)inRow["SortID"];
                    DataTable symbolTable = inRow.Table;

                    // When the anchor is a group row, the new symbol becomes a member of that
                    // group, so its `GrID` is used and the `SortID` starts from 0.
                    if (inRow["Type"].ToString() == "GROUP")
                    {
                        GrID = (int)inRow["GrID"];
                        SortIDhili = 0;
                    }

                    // The undo step is recorded before any sort value or row changes.
                    m_Symbols.SetUndoStep(UndoStep.Insert);
                    DataRow r = m_Symbols.SymbolTable.NewRow();

                    // In sort-index order, the group's sort values are offset by one to open a
                    // gap. For example, with the anchor at `SortIndex` 5 and insert-after, the
                    // offset starts at 5 and the new row gets 6. For insert-before, the offset
                    // starts at 4 and the new row gets 5. `IgnoreMessage` is set only while the
                    // offsets run.
                    if (gdbSyms.SortColumnName == "SortIndex")
                    {
                        if (m_DB.Options.InsertAfter)
                        {
                            m_DB.IgnoreMessage = true;
                            m_Symbols.OffsetSortIndex(SortIndex, 1, GrID);
                            OffsetSortID(SortIDhili, 1, GrID);
                            m_DB.IgnoreMessage = false;

                            // With insert-after, the stored editing position moves one row down
                            // onto the new symbol.
                            row++;
                        }
                        else
                        {
                            m_DB.IgnoreMessage = true;
                            m_Symbols.OffsetSortIndex(SortIndex - 1, 1, GrID);
                            OffsetSortID(SortIDhili - 1, 1, GrID);
                            m_DB.IgnoreMessage = false;
                        }
                    }
                    else
                    {
                        // For any other sort column, the values are taken from the group's last
                        // entry instead of the anchor.
                        GetLastSortIndex(GrID, out SortIDhili, out SortIndex);
                    }

                    if (m_DB.Options.InsertAfter)
                    {
                        r["SortIndex"] = SortIndex + 1;
                        r["SortID"] = SortIDhili + 1;
                    }
                    else
                    {
                        r["SortIndex"] = SortIndex;
                        r["SortID"] = SortIDhili;
                    }
                    r["GroupID"] = GrID;
                    r["BlockID"] = Filter.Block;
                    // The scope follows the current block filter: -1 gives Local, 0 gives Public,
                    // and any other block gives 0.
                    if (Filter.Block == -1)
                    {
                        r["ScopeID"] = Symbols.Scopes.Local;
                    }
                    else if (Filter.Block == 0)
                    {
                        r["ScopeID"] = Symbols.Scopes.Public;
                    }
                    else
                    {
                        r["ScopeID"] = 0;
                    }
                    // With symbol creation enabled, the new row copies the anchor's type, comment
                    // and tags. It also gets a next name derived from the anchor's name, or from
                    // the default group name when that is empty, and a next address when the type
                    // and expression are set. An External scope is turned into Public; any other
                    // scope is copied.
                    if (m_DB.Options.InsertCreateSymbol)
                    {
                        r["Name"] = GetNextSymbolName((inRow["Name"].ToString().Length > 0) ? inRow["Name"].ToString() : m_DB.Options.DefaultGroupName, GrID);

                        r["Type"] = inRow["Type"];

                        if ((inRow["Type"] != System.DBNull.Value) && (inRow["Expression"] != System.DBNull.Value))
                        {
                            r["Expression"] = GetNextAddress((string)inRow["Expression"], (string)inRow["Type"]);
                        }

                        r["Comment"] = inRow["Comment"];
                        if ((inRow["ScopeID"] != System.DBNull.Value) && ((int)inRow["ScopeID"] == (int)Symbols.Scopes.External))
                        {
                            r["ScopeID"] = Symbols.Scopes.Public;
                        }
                        else
                        {
                            r["ScopeID"] = inRow["ScopeID"];
                        }
                        r["Tags"] = inRow["Tags"];
                    }
                    m_Symbols.SymbolTable.Rows.Add(r);

                    // Refreshes the affected group so the new row appears, and clears the stored
                    // symbol selection.
                    RefreshGroup(GrID);
                    m_lSelectSymbols.Clear();
                }
                SetUpdateTree(true);
            }

            // A single zero-size rectangle stores the editing cell as column and row for
            // `RestoreEditingPosition`.
            m_lSelection = new List<Rectangle>();
            m_lSelection.Add(new Rectangle(col, row, 0, 0));

            // `BeginInvoke` posts the call to the message queue, so it runs after the current
            // event has finished and the refreshed grid is in place.
            this.BeginInvoke(new VoidFunction(RestoreEditingPosition), null);
        }

        /// <summary>
        /// Handles the Click event of the copyToolStripMenuItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Copy();
        }

        private void pasteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Paste and cut menu items forward to the shared `Paste` and `Cut` methods, which the
            // keyboard paths can also use.
            Paste();
        }

        private void cutToolStripMenuItem_Click(object sender, EventArgs e)
        {            
            Cut();
        }
    }
}
