/*
 * Implements the grid's find/replace, the context-menu actions, the options-file handling and the
 * switch into and out of address-editing mode. The shared state is the `gdbSyms` grid, the
 * `m_Symbols` tables and the `m_DB` helper. Find/replace maps each grid column index j to bound
 * column j-2, then reads and writes through `SymbolTable` or `GroupTable` rows located by ID. Bulk
 * edits are bracketed by `SetUpdateTree(false)`/`SetUpdateTree(true)` and often by `FreezePaint`,
 * so the tree and painting refresh once at the end. A `FileSystemWatcher` reloads options when the
 * options file is written outside `SaveOptions`, and `SendGotoDefinition` posts a registered
 * window message carrying global atoms to another window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Diagnostics;

using Syncfusion.Windows.Forms.Grid;

using ElveRo.PG5.SymbolDB;

namespace ElveRo.PG5.SymbolManager
{
    public partial class SymbolGrid : UserControl
    {
        //******************
        //*** Find/Replace stuff

        private bool FindStrItem(string p_sWhat, List<string> p_Columns, bool p_bShowFirst, Boolean p_bReplace, String p_sReplace, Boolean p_bMatchWord, Boolean p_bMatchCase, Boolean p_bRestart)
        {
            // Optionally applies one replacement to the current cell, then scans forward from just
            // after the current cell, row by row and left to right, for the next cell of a
            // selected, visible column whose text matches. Group rows that have no loaded children
            // are expanded during the scan, so their children get searched too. Returns true and
            // moves the current cell when a match is found, otherwise false with the current cell
            // unchanged.
            bool found = false;

            // clear selection
            gdbSyms.Model.Selections.Clear();

            // Acts as a stack of the row indexes of groups this scan expanded; the last entry is
            // collapsed again once the scan passes that group's children.
            ArrayList expanded = new ArrayList();

            //set the top field to search
            int iRow = p_bRestart && gdbSyms.CurrentCell != null ? gdbSyms.Model.Rows.HeaderCount + 1 : gdbSyms.CurrentCell.RowIndex;
            // The scan begins one column to the right of the current cell in the same row. Columns
            // 0 and 1 have no bound column (index j-2 would be negative), so the start is clamped
            // to 2. For example, a current cell in column 0 gives 1, which is raised to 2.
            int iCol = gdbSyms.CurrentCell.ColIndex + 1;
            //try to search after current cell, or from the beginning
            if (iCol < 2)
                iCol = 2;
            // In replace mode the current cell is changed first; the scan that follows then starts
            // after it, so repeated calls step through the occurrences one by one.
            if (p_bReplace)
            {
                GridCurrentCell currentCell = gdbSyms.CurrentCell;
                if (currentCell != null)
                {
                    //make replace
                    String sSource = gdbSyms.Model[currentCell.RowIndex, currentCell.ColIndex].CellValue.ToString();
                    // Cells in columns 0 and 1 get an empty column name, so they are skipped
                    // unless `p_Columns` holds an empty string.
                    string columnName = currentCell.ColIndex > 1 ? GetGrid().Binder.InternalColumns[currentCell.ColIndex - 2].MappingName : "";
                    if (p_Columns.Contains(columnName))
                    {
                        if (columnName == "ScopeID")
                        {
                            // ScopeID is stored as 1, 2 or 3 and is matched and replaced as its
                            // display name; any other value becomes an empty string.
                            sSource = (sSource == "1") ? "Public" : 
								((sSource == "2") ? "External" : ((sSource == "3") ? "Local" : ""));
                        }
                        // The replacement is always case-insensitive and ignores `p_bMatchWord`
                        // and `p_bMatchCase`.
                        string sReplaced = ReplaceEx(sSource, p_sWhat, p_sReplace);
                        // When the text does not change, nothing is written and no status message
                        // is sent.
                        if (string.Compare(sReplaced, sSource) != 0)
                        {
                            // A replaced scope must still read Public, External or Local (in any
                            // case); otherwise the write is refused with a status message.
                            if (columnName == "ScopeID" &&
                                string.Compare(sReplaced, "Public", StringComparison.OrdinalIgnoreCase) != 0 &&
                                string.Compare(sReplaced, "External", StringComparison.OrdinalIgnoreCase) != 0 &&
                                string.Compare(sReplaced, "Local", StringComparison.OrdinalIgnoreCase) != 0)
                            {
                                m_DB.SendToStatusBar("SCOPEREPLACE", true);
                            }
                            else if (gdbSyms.Model[currentCell.RowIndex, currentCell.ColIndex].ReadOnly)
                            {
                                m_DB.SendToStatusBar("FIELDREADONLY", true);
                            }
                            else
                            {
                                // ROOT rows and cells without a data row are never edited.
                                DataRow row = gdbSyms.GetDataRow(currentCell.RowIndex);
                                if (row != null && row["Type"].ToString() != "ROOT")
                                {
                                    // `SyntaxCheck` is switched on only around the `SetRowField`
                                    // calls and switched off again right after them.
                                    m_Symbols.SyntaxCheck = true;
                                    if (row["Type"].ToString() == "GROUP")
                                    {
                                        // Group rows live in `GroupTable` and are found by `GrID`;
                                        // every other row is a symbol, found in `SymbolTable` by
                                        // `ID`.
                                        DataRow rowData = m_Symbols.GroupTable.FindByID((int)row["GrID"]);
                                        // In list mode, an edit of the Name column is written to
                                        // the FullName field instead.
                                        if (ListMode && columnName == "Name")
                                        {
                                            m_DB.SetRowField(m_Symbols, (DataTable)m_Symbols.GroupTable, ref rowData, sReplaced, "FullName");
                                        }
                                        else
                                        {
                                            m_DB.SetRowField(m_Symbols, (DataTable)m_Symbols.GroupTable, ref rowData, sReplaced, columnName);
                                        }
                                    }
                                    else
                                    {
                                        DataRow rowData = m_Symbols.SymbolTable.FindByID((int)row["ID"]);
                                        if (ListMode && columnName == "Name")
                                        {
                                            m_DB.SetRowField(m_Symbols, (DataTable)m_Symbols.SymbolTable, ref rowData, sReplaced, "FullName");
                                        }
                                        else
                                        {
                                            m_DB.SetRowField(m_Symbols, (DataTable)m_Symbols.SymbolTable, ref rowData, sReplaced, columnName);
                                        }
                                    }
                                    m_Symbols.SyntaxCheck = false;
                                }
                            }
                        }
                    }
                }
            }
            // `RowCount` is read again on every pass, so rows added by expanding a group during
            // the scan are included.
            for (int i = iRow; i <= gdbSyms.Model.RowCount; i++)
            {
                // Columns up to and including the last column (ColCount) are searched.
                for (int j = iCol; j <= gdbSyms.Model.ColCount; j++)
                {
                    if (gdbSyms.Model[i, j].CellValue != null)
                    {
                        //see if visible column
                        string columnName = GetGrid().Binder.InternalColumns[j - 2].MappingName;
                        // Only columns chosen by the caller and not hidden in the grid are tested.
                        if (p_Columns.IndexOf(columnName) != -1 && !gdbSyms.Model.Cols.Hidden[columnName])
                        {
                            // The cell text is read through `CellValue.ToString()`; ScopeID values
                            // are turned into names so the user can search for the text they see.
                            string sSource = gdbSyms.Model[i, j].CellValue.ToString();
                            if (columnName == "ScopeID")
                            {
                                sSource = (sSource == "1") ? "Public" :
                                    ((sSource == "2") ? "External" : ((sSource == "3") ? "Local" : ""));
                            }
                            // A match moves the current cell, which is also the position the next
                            // call will start from.
                            if (FindInStr(sSource, p_sWhat, p_bMatchWord, p_bMatchCase))
                            {
                                //field is found
                                gdbSyms.CurrentCell.MoveTo(i, j);
                                if (p_bShowFirst)
                                {
                                    // `p_bShowFirst` only controls whether the matched cell is
                                    // selected; the selection was cleared at the start of the
                                    // call.
                                    gdbSyms.Model.Selections.Add(GridRangeInfo.Cell(i, j));
                                }
                                found = true;
                                // Leaving the column loop here skips the expansion check below, so
                                // a matching group row is not expanded.
                                break;
                            }
                        }
                    }
                    //if we have a group row in tree view and no ocurrence found, expand it
                    if (j == gdbSyms.Model.ColCount)
                    {
                        // Expansion happens after the last column of a row has been tested without
                        // a match.
                        DataRow row = gdbSyms.GetDataRow(i);
                        if (row != null && row["Type"].ToString() == "GROUP")
                        {
                            GridBoundRecordState aState = gdbSyms.Binder.GetRecordStateAtRowIndex(i);
                            // Only groups whose child list is still empty (`ChildCount` 0) are
                            // expanded and pushed; groups that already show their children are
                            // searched as they are.
                            if (aState != null && aState.HasChildList && aState.ChildCount == 0)
                            {
                                gdbSyms.ExpandAtRowIndex(i);
                                expanded.Add(i);
                            }
                        }
                        else if (row != null && ((int)row["New"]) == 1 && expanded.Count > 0)
                        {
                            // Reaching a row whose New is 1 while groups are still pushed
                            // collapses the most recent one and sets i back to its row, so the
                            // loop's i++ continues with the row after that group. For example, a
                            // group expanded at row 5 with its New row at 9 is collapsed, and the
                            // scan resumes at row 6.
                            gdbSyms.CollapseAtRowIndex((int)expanded[expanded.Count - 1]);
                            i = (int)expanded[expanded.Count - 1];
                            expanded.RemoveAt(expanded.Count - 1);
                        }
                    }
                }
                if (found)
                    break;
                // Every row after the starting row is scanned from the first bound column.
                iCol = 2; // on the next level do search from the first field
            }
            // Repaints the grid so the cleared or new selection and any expand or collapse become
            // visible.
            gdbSyms.Invalidate();
            return found;
        }

        /// <summary>
        /// Tests only the first occurrence of `p_What`, using an ordinal comparison that ignores
        /// case unless `p_MatchCase` is set. With `p_MatchWord`, that occurrence must not touch a
        /// letter, digit or underscore on either side. For example, "On" in "Motor_On" is found at
        /// 6, but the preceding '_' makes the result false.
        /// </summary>
        private bool FindInStr(String p_Field, String p_What, Boolean p_MatchWord, Boolean p_MatchCase)
        {
            int idx = p_Field.IndexOf(p_What, p_MatchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
            if (idx >= 0)
            {
                if (p_MatchWord)
                {
                    // An occurrence at index 0 has no preceding character to check.
                    if (idx > 0)
                    {
                        //if before is letter or _ then word is not matched
                        if (System.Char.IsLetterOrDigit(p_Field[idx - 1]) || p_Field[idx - 1] == '_')
                        {
                            return false;
                        }
                    }
                    // An occurrence that ends the field has no following character to check.
                    if (idx + p_What.Length < p_Field.Length)
                    {
                        //if after is letter or _ then word is not matched
                        if (System.Char.IsLetterOrDigit(p_Field[idx + p_What.Length]) || p_Field[idx + p_What.Length] == '_')
                        {
                            return false;
                        }
                    }
                    return true;
                }
                else
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Converts the replace form's field check boxes into grid mapping names in a fixed order;
        /// Value maps to Expression and Scope to ScopeID. Returns an empty list when nothing is
        /// checked.
        /// </summary>
        public List<String> GetSelectedColumns()
        {
            List<String> columns = new List<string>();
            if (m_ReplaceForm.IsSelected(Fields.Name))
				columns.Add("Name");
            if (m_ReplaceForm.IsSelected(Fields.Type))
				columns.Add("Type");
            if (m_ReplaceForm.IsSelected(Fields.Value))
				columns.Add("Expression");
            if (m_ReplaceForm.IsSelected(Fields.Comment))
				columns.Add("Comment");
            if (m_ReplaceForm.IsSelected(Fields.Scope))
				columns.Add("ScopeID");
            if (m_ReplaceForm.IsSelected(Fields.Tags))
				columns.Add("Tags");
            return columns;
        }
        // Returns string with replaced patterns, ignores case Entire Expression: Ignore pos, and case
        private static string ReplaceEx(string original, string pattern, string replacement)
        {
            // A null or empty pattern returns the input unchanged, so the IndexOf loop below
            // cannot repeat forever on an empty match.
            if (string.IsNullOrEmpty(pattern))
                return original;
            int count, position0, position1;
            int inx = count = position0 = position1 = 0; // it gives more performance to init in this style
            // Matches are searched in upper-cased copies, but characters are copied from
            // `original`, so text outside the matches keeps its case.
            string upperString = original.ToUpper();
            string upperPattern = pattern.ToUpper();
            // Sizes the buffer for the most non-overlapping matches possible, each changing the
            // length by the replacement difference. For "ABAB", "b" and "xyz" this is 4*2=8 extra
            // characters for a 12-char buffer; the result "AxyzAxyz" uses 8 of them.
            int inc = (original.Length / pattern.Length) *
                      (replacement.Length - pattern.Length);
            char[] chars = new char[original.Length + Math.Max(0, inc)];
            // `count` is the index just after the previous match, so matches never overlap and the
            // text between matches is copied once.
            while ((inx = upperString.IndexOf(upperPattern, count)) != -1)
            {
                for (int i = count; i < inx; ++i)
                {
                    chars[position0++] = original[i];
                }
                for (int i = 0; i < replacement.Length; ++i)
                {
                    chars[position0++] = replacement[i];
                }
                count = inx + pattern.Length;
            }

            // `count` is still 0 only when no match was found, because every match moves it past a
            // non-empty pattern.
            if (count == 0)
                return original; // avoid additional char[] allocation
            // Copies the text after the last match.
            for (int i = count; i < original.Length; ++i)
            {
                chars[position0++] = original[i];
            }
            // Only the `position0` characters that were filled are used; the rest of the buffer is
            // ignored.
            return new string(chars, 0, position0);
        }

        //*** Symbol editor communication ***

        public void FindSPMWindow()
        {
            // Find the window created by the caller application
            ipSPMReceiverHandle = FindWindow(sSPMWINDOW, null);
        }

        /// <summary>
        /// Asks the receiving window to show a symbol's definition by posting a registered message.
        /// The message ID and the window handle are looked up once and cached in fields, and
        /// nothing is sent when no window is found.
        /// </summary>
        public void SendGotoDefinition(String sSymbolName, String sDevice, String sFile)
        {
            // A zero `uiGotoMessage` means the message has not been registered yet.
            if (uiGotoMessage == 0)
                uiGotoMessage = RegisterWindowMessage(sMESSAGE_GOTODEFINITION);
            // The handle is searched again only while it is still zero.
            if(this.ipSPMReceiverHandle == IntPtr.Zero)
                FindSPMWindow();
            if (ipSPMReceiverHandle != IntPtr.Zero)
            {
                System.IntPtr iptrSPMReceiverHandle = ipSPMReceiverHandle;
                uint uiSPMMessage = this.uiGotoMessage;
                // The symbol name goes to wParam as the atom returned by `GlobalAddAtom`.
                System.IntPtr iptrSymbolName = (IntPtr)GlobalAddAtom(Marshal.StringToHGlobalAnsi(sSymbolName));
                // Multiplying by 65536 puts the device atom in the high 16 bits of lParam.
                int iDevice = GlobalAddAtom(Marshal.StringToHGlobalAnsi(sDevice)) * 65536;
                int iFile;
                // The file atom fills the low 16 bits; 0 there means no file was given.
                if (!String.IsNullOrEmpty(sFile))
                    iFile = GlobalAddAtom(Marshal.StringToHGlobalAnsi(sFile));
                else
                    iFile = 0;
				// `PostMessage` queues the message and returns without waiting for the receiver.
				PostMessage(iptrSPMReceiverHandle, uiSPMMessage, iptrSymbolName, (IntPtr)(iDevice + iFile));
            }
        }
        #region context menu handling
        /// <summary>
        /// Decides whether the move-to-Global.sy5 command applies. It returns false for read-only,
        /// import or template databases and when the open file is Global.sy5 itself (file name
        /// compared ignoring case). Otherwise it returns true if at least one selected row is a
        /// saved symbol (New 0) with a scope other than 2 (External) and is neither GROUP nor ROOT.
        /// </summary>
        private bool CanMoveSelectedSymbols()
        {
            if (m_Symbols.ReadOnly || ReadOnly || m_DB.ImportDB || m_DB.TemplateDB ||
				0 == string.Compare(Path.GetFileName(m_Symbols.FOwner), "Global.sy5", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            List<DataRow> lRows = GetSelectedDataRows(false, true);
            List<int> lIDs = new List<int>();
            foreach (DataRow row in lRows)
            {
                // Null scopes are excluded before the cast, because casting `DBNull` to int would
                // throw.
                if (row != null && (int)row["New"] == 0 && row["ScopeID"] != DBNull.Value && 
					(int)row["ScopeID"] != 2 && 
					row["Type"].ToString() != "GROUP" && row["Type"].ToString() != "ROOT")
                    lIDs.Add((int)row["ID"]);
            }
            return lIDs.Count > 0;
        }

        /// <summary>
        /// Moves the qualifying selected symbols into the Global.sy5 file in the same folder as the
        /// current file, after the user confirms. It uses the same row filter as
        /// `CanMoveSelectedSymbols`.
        /// </summary>
        private void SymbolsToGlobalsy5mnu_Click(object sender, EventArgs e)
        {
            string sGlobalFile = Path.Combine(Path.GetDirectoryName(m_Symbols.FOwner), "Global.sy5");
            GlobalSymHandler globalHandler = new GlobalSymHandler(sGlobalFile);
            // Stops without a message when the handler's project check fails.
            if (!globalHandler.CheckGlobalsy5Added(m_Symbols.m_sProject))
            {
                return;
            }
            // Any result other than OK is reported through error 6301 with the handler's text.
            OpenResult result = globalHandler.OpenGlobalSymbolFile(m_DB);
            if (result == OpenResult.OK)
            {
                List<DataRow> lRows = GetSelectedDataRows(false, true);
                List<int> lIDs = new List<int>();
                foreach (DataRow row in lRows)
                {
                    if (row != null && (int)row["New"] == 0 && row["ScopeID"] != DBNull.Value && 
						(int)row["ScopeID"] != 2 && 
						row["Type"].ToString() != "GROUP" && row["Type"].ToString() != "ROOT")
                        lIDs.Add((int)row["ID"]);
                }
                if (lIDs.Count > 0)
                {
                    DialogResult res = MessageBox.Show(languageManager.GetMessage("@MOVESYMBOLS"), "Lanverex Symbol Editor",
                           MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (res == DialogResult.Yes)
                    {
                        //doesn't store undo callback, since application blanks contents complitely
                        m_Symbols.DisableUndo = true;

                        // The global file is closed and updated only when the move succeeds;
                        // `DisableUndo` is reset on both paths.
                        if (globalHandler.MoveSelectedSymbols(lIDs, true))
                        {
                            globalHandler.CloseAndUpdateSymbolFile();
                        }
                        m_Symbols.DisableUndo = false;
                    }
                }
                else
                {
                    // Reached when the selection held no qualifying symbols.
                    m_DB.SendErrorMessageString(6301, "No symbols selected", true);
                }
            }
            else
            {
                string msg = globalHandler.GetErrorMessage(result);
                m_DB.SendErrorMessageString(6301, msg, true);
            }
        }

        /// <summary>
        /// Toggles UseLocalDecl on every selected symbol found by ID. A Checked state writes 0 to
        /// all of them, while Unchecked or Indeterminate writes 1. The write does not check scope.
        /// </summary>
        private void useLocalDeclarationmnu_Click(object sender, EventArgs e)
        {
            CheckState cstate = GetUseLocalDeclCheckState();
            List<DataRow> lRows = GetSelectedDataRows(false, true);
            foreach (DataRow row in lRows)
            {
                DataRow dataRow = m_Symbols.SymbolTable.FindByID((int)row["ID"]);
                if (dataRow != null)
                {
                    dataRow["UseLocalDecl"] = (int)(cstate == CheckState.Checked ? 0 : 1);
                }
            }
        }

        /// <summary>
        /// Computes the menu check mark from the selected symbols. `bValue` is -1 until the first
        /// public symbol (ScopeID 1) is seen, then holds its UseLocalDecl. Mixed values give
        /// Indeterminate, and an empty selection gives Unchecked.
        /// </summary>
        private CheckState GetUseLocalDeclCheckState()
        {
            int bValue = -1;
            List<DataRow> lRows = GetSelectedDataRows(false, true);
            foreach (DataRow row in lRows)
            {
                DataRow dataRow = m_Symbols.SymbolTable.FindByID((int)row["ID"]);
                if (dataRow != null)
                {
                    if (dataRow["ScopeID"] == DBNull.Value || (int)dataRow["ScopeID"] != 1)
                    {
                        // A non-public symbol ends the check. It gives Unchecked if it is the only
                        // selected row or comes before any public symbol. If it follows one, the
                        // result is Indeterminate. For example, public (UseLocalDecl 1) then
                        // External gives Indeterminate.
                        return (lRows.Count == 1 || bValue == -1) ? CheckState.Unchecked : CheckState.Indeterminate;
                    }
                    if (bValue == -1)
                    {
                        bValue = (int)dataRow["UseLocalDecl"];
                    }
                    else if (bValue != (int)dataRow["UseLocalDecl"])
                    {
                        return CheckState.Indeterminate;
                    }
                }
            }
            // The result is Checked only when all the public symbols seen hold 1.
            return bValue == 1 ? CheckState.Checked : CheckState.Unchecked;
        }

        /// <summary>
        /// True only for an existing public symbol (ScopeID 1) whose UseLocalDecl is 1; a missing
        /// row or a null scope gives false.
        /// </summary>
        private bool IsLocalDeclared(int iID)
        {
            DataRow row = m_Symbols.SymbolTable.FindByID(iID);
            return (row != null && row["ScopeID"] != DBNull.Value && (int)row["ScopeID"] == 1 &&
                (int)row["UseLocalDecl"] == 1);
        }

        /// <summary>
        /// Adds one new symbol built from each selected symbol, placed right after it in its group.
        /// The new row IDs are collected in `m_lSelectSymbols` for `RestoreEditingPosition`.
        /// </summary>
        private void createReferenceToolStripMenuItem_Click(Object sender, EventArgs e)
        {
            List<DataRow> lRows = GetSelectedDataRows(true, true);
            m_lSelectSymbols.Clear();
            this.Cursor = Cursors.WaitCursor; //Cursor hour glass
            gdbSyms.FreezePaint = true;
            foreach (DataRow row in lRows)
            {
                DataRow dataRow = m_Symbols.SymbolTable.FindByID((int)row["ID"]);
                if (dataRow != null)
                {
                    m_DB.IgnoreMessage = true;
                    // Shifts the sort indexes in the group by 1 from this symbol's SortIndex to
                    // make room; `IgnoreMessage` is set only around this call.
                    m_Symbols.OffsetSortIndex((int)dataRow["SortIndex"], 1, (int)dataRow["GroupID"]);
                    m_DB.IgnoreMessage = false;
                    // The returned row ID is kept so the new symbols can be selected after
                    // sorting.
                    int row_id = AddSymbolFrom(dataRow, 1, 1, (int)dataRow["GroupID"], (int)dataRow["BlockID"], true, true, 
                        1, false);
                    m_lSelectSymbols.Add(row_id);
                }
            }
            gdbSyms.FreezePaint = false;
            gdbSyms.Invalidate();
            // Re-sorts by the grid's current sort column and direction, because new rows were
            // inserted while painting was frozen.
            SortAllLevels(gdbSyms.SortColumnName, gdbSyms.SortAsc);
            // `BeginInvoke` defers `RestoreEditingPosition` until the current event has finished
            // and the grid has been rebuilt.
            BeginInvoke(new VoidFunction(RestoreEditingPosition));
            this.Cursor = Cursors.Default; //windows restore to default
        }

        /// <summary>
        /// Tree updates are suspended for the whole deletion and resumed afterwards, even when
        /// nothing is deleted.
        /// </summary>
        private void deleteUnusedSymbolsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetUpdateTree(false);
            DeleteUnusedSymbols();
            SetUpdateTree(true);
        }

        /// <summary>
        /// Collects candidate symbol IDs, lets the user choose in `DeleteSymbolsDlg`, then marks
        /// the chosen symbols as deleted.
        /// </summary>
        private void DeleteUnusedSymbols()
        {
            m_DB.SendToStatusBar("COLLECTSYMBOLS", false);
            this.Cursor = Cursors.WaitCursor; //Cursor hour glass
            // The wait cursor is shown only while the candidates are collected.
            List<int> iSymbolInUse = m_DB.GetDeleteUnusedSymbols();
            this.Cursor = Cursors.Default; //windows restore to default
            m_DB.SendToStatusBar("READY", false);
            // A null result ends the command without a message; the status bar already shows
            // READY.
            if (iSymbolInUse == null)
                return;
            // An empty list is reported as NOTHINGTODELETE; the dialog is not shown.
            if (iSymbolInUse.Count > 0)
            {
                DeleteSymbolsDlg DelSymbolsDlg = new DeleteSymbolsDlg();
                DelSymbolsDlg.Init(m_Symbols, iSymbolInUse);
                if (DelSymbolsDlg.ShowDialog() == DialogResult.OK)
                {
                    this.Cursor = Cursors.WaitCursor; //Cursor hour glass
                    m_DB.SendToStatusBar("DELETESYMBOLS", false);
                    // `CollectEvents` stays on for the whole loop and the undo step is set once
                    // beforehand, so all deletions are made under that single step.
                    m_DB.CollectEvents = true;
                    m_Symbols.SetUndoStep(UndoStep.DeleteUnused);
                    foreach (int iRowID in DelSymbolsDlg.DeleteList)
                    {
                        DataRow dataRow = m_Symbols.SymbolTable.FindByID(iRowID);
                        if (dataRow != null)
                        {
                            // Deletion sets the Deleted flag to 1 and keeps the row; a GroupID of
                            // -1 skips the empty-group cleanup.
                            dataRow["Deleted"] = 1;

                            //delete the group if empty
                            if ((int)dataRow["GroupID"] != -1)
                                m_DB.DeleteEmptyGroup((int)dataRow["GroupID"]);
                        }

                    }
                    m_DB.CollectEvents = false;

                    this.Cursor = Cursors.Default; //windows restore to default
                    m_DB.SendToStatusBar("READY", false);
                }
            }
            else
            {
                m_DB.SendToStatusBar("NOTHINGTODELETE", true);
            }
        }

        /// <summary>
        /// Numbers the selected symbols consecutively from the first one's Expression. It needs at
        /// least two rows, and the first row must have a non-empty Type and an integer Expression.
        /// </summary>
        private void renumberToolStripMenuItem_Click(object sender, EventArgs e)
        {
            List<DataRow> lRows = GetSelectedDataRows(false, true);
            if (lRows.Count > 1)
            {
                string sAddrExpr = lRows[0]["Expression"].ToString();
                string sAddrType = lRows[0]["Type"].ToString();
                int lBase = 0;
                if (sAddrType.Length > 0 && int.TryParse(sAddrExpr, out lBase))
                {
                    // The first row only supplies the base and type. Later rows of another type
                    // (compared ignoring case) are skipped without using a number. For example,
                    // base 100 with rows F, R, F gives 101, unchanged, 102.
                    lRows.RemoveAt(0);
                    SetUpdateTree(false);
                    gdbSyms.FreezePaint = true;
                    foreach (DataRow row in lRows)
                    {
                        DataRow dataRow = m_Symbols.SymbolTable.FindByID((int)row["ID"]);
                        if (dataRow != null && string.Compare(dataRow["Type"].ToString(), sAddrType, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            lBase++;
                            dataRow["Expression"] = lBase.ToString();
                        }
                    }
                    gdbSyms.FreezePaint = false;

                    SetUpdateTree(true);
                    gdbSyms.Invalidate();
                }

            }
        }

        /// <summary>
        /// In import mode the grid is repainted when the context menu closes.
        /// </summary>
        private void mnuSymbols_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            if (m_DB != null && m_DB.ImportDB)
                gdbSyms.Invalidate();
        }
        #endregion
        /// <summary>
        /// Toggles freezing of grid column 2, the first bound column (internal column 0), so it
        /// stays in view while scrolling horizontally; `FreezeRange(0, 0)` undoes it.
        /// </summary>
        private void lockSymbolNameToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_bLockSymbolName = !m_bLockSymbolName;
            if (m_bLockSymbolName)
            {
                gdbSyms.Model.Cols.FreezeRange(2, 2);
            }
            else
            {
                gdbSyms.Model.Cols.FreezeRange(0, 0);
            }
        }

        /// <summary>
        /// The macro handlers are attached only while the modal dialog is open and are detached
        /// after it closes.
        /// </summary>
        private void macrosToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MacroForm frm = new MacroForm();
            frm.LoadDefMacros();
            frm.StartMacroEvent += frm_StartMacroEvent;
            frm.GetItemCountEvent += frm_GetItemCountEvent;
            frm.ShowDialog();
            frm.GetItemCountEvent -= frm_GetItemCountEvent;
            frm.StartMacroEvent -= frm_StartMacroEvent;
        }

        /// <summary>
        /// Counts the grid rows that are symbols (Type set, not ROOT or GROUP) and pass the macro
        /// filter. These are the same rows `frm_StartMacroEvent` would change.
        /// </summary>
        int frm_GetItemCountEvent(MacroClass mac)
        {
            int count = 0;
            for (int i = gdbSyms.Model.Rows.HeaderCount + 1; i <= gdbSyms.Model.RowCount; i++)
            {
                DataRow dataRow = gdbSyms.GetDataRow(i);
                if (dataRow != null && dataRow["Type"] != DBNull.Value && (string)dataRow["Type"] != "ROOT" &&
                    (string)dataRow["Type"] != "GROUP")
                {
                    Symbols.SymbolTableRow row = m_Symbols.SymbolTable.FindByID((int)dataRow["ID"]);
                    if (row != null && CheckSymbol(row, mac.Filter))
                        count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Checks the macro parameters, then applies one action to one field of every symbol row in
        /// the grid that passes the filter. `Parameters` is split on ';'.
        /// </summary>
        void frm_StartMacroEvent(MacroClass mac)
        {
            int startIdx = 0;
            string parameters = mac.Parameters;
            string[] parts = parameters.Split(new char[] { ';' });
            string key = string.Empty;

            if (mac.Action == MacroClass.Actions.Replace)
            {
                // Replace uses `parts[0]` as the pattern and `parts[1]` as the replacement;
                // further parts are ignored.
                if (parts.Length < 2)
                {
                    m_DB.SendErrorMessageString(6312, "'Replace' requires 2 parameters separated with ';'", true);
                    return;
                }
            }
            // Set writes only `parts[0]`, so any text after a ';' is dropped.
            if (mac.Action == MacroClass.Actions.Set && mac.Parameters.Length == 0)
            {
                m_DB.SendErrorMessageString(6312, "Parameter is missing for 'Set'", true);
                return;
            }
            else if (mac.Action == MacroClass.Actions.SetIncrement)
            {
                // On the Name column, SetIncrement needs the whole parameter to be an integer
                // start value.
                if (mac.Column == MacroClass.Columns.Name)
                {
                    if (!int.TryParse(mac.Parameters, out startIdx))
                    {
                        m_DB.SendErrorMessageString(6312, "'SetIncrement' requires a start address (valid number)", true);
                        return;
                    }
                }
                else
                {
                    // On other columns, `GetNumeric` gives the start value and may change `key`,
                    // which is then used as the text before each number.
                    key = mac.Parameters;
                    startIdx = ExcelLikeUI.ExcelMarkerMouseController.GetNumeric(ref key);
                }
            }

            SetUpdateTree(false);
            string field = "Expression";
            // Columns without their own case, such as Value, edit Expression.
            switch (mac.Column)
            {
                case MacroClass.Columns.Name: field = "Name"; break;
                case MacroClass.Columns.Comment: field = "Comment"; break;
                case MacroClass.Columns.Tag: field = "Tags"; break;
                default: field = "Expression"; break;
            }

            for (int i = gdbSyms.Model.Rows.HeaderCount + 1; i <= gdbSyms.Model.RowCount; i++)
            {
                DataRow dataRow = gdbSyms.GetDataRow(i);
                if (dataRow != null && dataRow["Type"] != DBNull.Value && (string)dataRow["Type"] != "ROOT" &&
                    (string)dataRow["Type"] != "GROUP")
                {
                    StringBuilder sb = new StringBuilder();
                    Symbols.SymbolTableRow row = m_Symbols.SymbolTable.FindByID((int)dataRow["ID"]);
                    if (row != null && CheckSymbol(row, mac.Filter))
                    {
                        switch (mac.Action)
                        {
                            case MacroClass.Actions.Clear:
                                {
                                    row[field] = "";
                                    break;
                                }
                            case MacroClass.Actions.Replace:
                                {
                                    string value = row[field].ToString();
                                    // Replaces every occurrence, ignoring case, in the field's
                                    // current text.
                                    row[field] = ReplaceEx(value, parts[0], parts[1]);
                                    break;
                                }
                            case MacroClass.Actions.Set:
                                {
                                    row[field] = parts[0];
                                    break;
                                }
                            case MacroClass.Actions.SetIncrement:
                                {
                                    if (mac.Column == MacroClass.Columns.Name)
                                    {
                                        sb.Length = 0;
                                        // The Name value is parsed with `GetAddressSizeValue`.
                                        // Only when it has no bits part is it rebuilt as start,
                                        // optional " [array]" and optional " := range". For
                                        // example, start 10 with array "4" gives "10 [4]", and the
                                        // next row gets 11.
                                        string sValue = (string)row[field];
                                        int iAddr;
                                        string sArray, sBits, sRange;
                                        Symbols.GetAddressSizeValue(sValue, out iAddr, out sArray, out sBits, out sRange);
                                        // Rows with a bits part keep their value and do not use a
                                        // number.
                                        if (sBits.Length == 0)
                                        {
                                            sb.Append(startIdx);
                                            if (sArray.Length > 0)
                                                sb.AppendFormat(" [{0}]", sArray);
                                            if (sRange.Length > 0)
                                                sb.AppendFormat(" := {0}", sRange);
                                            startIdx++;
                                            row[field] = sb.ToString();
                                        }
                                    }
                                    else
                                    {
                                        // Each row gets `key` followed by the counter, which then
                                        // increases by 1.
                                        row[field] = key + startIdx.ToString();
                                        startIdx++;
                                    }
                                    break;
                                }
                        }
                    }
                }
            }
            SetUpdateTree(true);
        }

        /// <summary>
        /// Toggles the display of internal symbols and rebuilds the view tables. The expanded state
        /// is saved as a string first and restored afterwards, so the user's tree layout survives
        /// the rebuild.
        /// </summary>
        private void showInternalsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (Filter != null)
            {
                this.Cursor = Cursors.WaitCursor; //Cursor hour glass
                Filter.m_sState = GetStateString();
                Filter.ShowInternals = !Filter.ShowInternals;
                CreateViewTables();
                //no sorting / expanding changes, just the expanded nodes, to avoid sorting rows
                RestoreStateFromString(Filter.m_sState);
                this.Cursor = Cursors.Default; //windows restore to default
            }
        }
        private void optionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DisplayOptions();
        }
        /// <summary>
        /// Shows the options dialog and saves only when the user confirms and the options report a
        /// change.
        /// </summary>
        public void DisplayOptions()
        {
            OptionForm frm = new OptionForm();
            frm.SetOptions(m_DB.Options);
            if (frm.ShowDialog() == DialogResult.OK && m_DB.Options.Modified)
            {
                // The watcher is turned off while saving, so this control's own write does not
                // trigger a reload through `m_fileWatcher_Changed`.
                m_fileWatcher.EnableRaisingEvents = false;
                m_DB.SaveOptions();
                m_fileWatcher.EnableRaisingEvents = true;
            }
        }
        /// <summary>
        /// Loads the options, then watches the options file for last-write changes so that outside
        /// edits are reloaded.
        /// </summary>
        private void InitOptions()
        {
            m_DB.LoadOptions();

            m_fileWatcher = new FileSystemWatcher();
            m_fileWatcher.Path = Path.GetDirectoryName(SEOptions.SEOptionFile);
            m_fileWatcher.Filter = Path.GetFileName(SEOptions.SEOptionFile);
            m_fileWatcher.NotifyFilter = NotifyFilters.LastWrite;
            m_fileWatcher.Changed += new FileSystemEventHandler(m_fileWatcher_Changed);
            m_fileWatcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// A single save can raise several Changed events. Events whose write time is within 100 ms
        /// of the last accepted one are ignored, and the others update `m_lastWriteTime`.
        /// </summary>
        private void m_fileWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            if (File.GetLastWriteTime(e.FullPath) - m_lastWriteTime > TimeSpan.FromMilliseconds(100))
                m_lastWriteTime = File.GetLastWriteTime(e.FullPath);
            else
                return;

            // Watcher events arrive off the UI thread, so the reload is marshalled to the
            // control's thread with `BeginInvoke`.
            this.BeginInvoke(new EventHandler(UpdateFile));
        }

        public void UpdateFile(object sender, EventArgs args)
        {
            // Blocks the UI thread for `MaxSymbolNumber` milliseconds before the options are
            // reloaded.
            System.Threading.Thread.Sleep(MaxSymbolNumber);
            m_DB.LoadOptions();
        }

        /// <summary>
        /// Turns address editing on or off and shows the four address menu items only while it is
        /// on. Turning it on stores the current `ListMode` and switches to a list sorted by UID.
        /// Turning it off makes the grid read-only, restores expressions and returns `ListMode` to
        /// the stored value.
        /// </summary>
        public void SetAddressMode(bool bEnabled)
        {
            if (bEnabled)
            {
                Cursor oldCursor = this.Cursor;
                this.Cursor = Cursors.WaitCursor;
                SetUpdateTree(false);
                // The tree/list mode must be captured before `ListMode` is forced to true below,
                // so that turning the mode off can restore it.
                m_bSavedTreeState = ListMode;
                gdbSyms.FreezePaint = true;
                Filter.Editable = true;
                gdbSyms.Model.ReadOnly = false;
                m_DB.AddressMode = bEnabled;

                // set the new overrides
                stOverride ovr = new stOverride();
                ovr.EditAddress = true;
                // Installs an override that allows address editing; internals are hidden because
                // only addresses can be edited in this mode.
                m_DB.SetOverride(ovr, true);
                Filter.EditOverrides = true;
                // reset internal setting, because only address editing is possible
                Filter.ShowInternals = false;

                // address mode - read ranges from file
                // Update table
                bool bOk = m_DB.InitAddressRangeDefinition();
                m_DB.UpdateAddressUsageFields();
                m_DB.CreateUIDValues();
                m_DB.DisplayRanges();
                m_DB.CheckSymbolRanges();

                // `SaveAddressDB` runs only when `InitAddressRangeDefinition` returned false,
                // after the usage, UID, range display and range checks have run.
                if (!bOk)
                    m_DB.SaveAddressDB();

                SortAllLevels("UID", true);
                // Setting `ListMode` updates the tree, so it follows the sort and comes before
                // painting is unfrozen.
                ListMode = true; // -> UpdateTree
                gdbSyms.FreezePaint = false;
                SetUpdateTree(true);
                gdbSyms.Invalidate();
                this.Cursor = oldCursor;
            }
            else
            {
                // The order mirrors turning the mode on: updates and painting are suspended, the
                // mode flags are cleared, and `RestoreExpression` runs before the stored
                // `ListMode` is applied.
                SetUpdateTree(false);
                gdbSyms.FreezePaint = true;
                m_DB.AddressMode = bEnabled;
                gdbSyms.Model.ReadOnly = true;
                Filter.Editable = false;
                Filter.EditOverrides = false;

                m_DB.RestoreExpression();
                ListMode = m_bSavedTreeState;
                gdbSyms.FreezePaint = false;
                SetUpdateTree(true);
                gdbSyms.Invalidate();
            }
            mnuAddressEdit.Visible = bEnabled;
            mnuAddressRange.Visible = bEnabled;
            mnuassignAddress.Visible = bEnabled;
            mnuclearAddress.Visible = bEnabled;
        }

        private void addressRangeDefinitionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowAddressRangeDialog();
        }

        /// <summary>
        /// For each selected symbol that has an entry in `FOverride`, clears its address through
        /// `RemoveAddressDefinition`. LastAddress is reset to the start of the dynamic range for
        /// the symbol's type.
        /// </summary>
        private void mnuclearAddresses_Click(object sender, EventArgs e)
        {
            SetUpdateTree(false);
            List<DataRow> lRows = GetSelectedDataRows(false, true);
            for (int i = 0; i < lRows.Count; i++)
            {
                DataRow dataRow = m_Symbols.SymbolTable.FindByID((int)lRows[i]["ID"]);
                if (m_Symbols.FOverride.ContainsKey(dataRow["ID"]))
                {
                    // we want to delete the addresses from manual ranges too => normal delete function would delete only system addresses
                    // For manual ranges we then get a hole - would not be delted!
                    dataRow["Expression"] = m_DB.RemoveAddressDefinition(dataRow);
                    dataRow["LastAddress"] = m_DB.GetDynamicRangeStart((string)dataRow["Type"]);
                }
            }
            SetUpdateTree(true);

            gdbSyms.Invalidate();
        }

        /// <summary>
        /// Starts a background assignment of addresses to the selected rows while the progress form
        /// is shown. The worker's `DoWork`, `ProgressChanged` and `RunWorkerCompleted` handlers
        /// carry out the work.
        /// </summary>
        private void mnuassignAddress_Click(object sender, EventArgs e)
        {
            this.UpdateProcess = true;

            this.SetUpdateTree(false);
            bwUpdater = new BackgroundWorker();
            // The main window's control box is hidden while the worker runs.
            Form owner = Control.FromHandle(Process.GetCurrentProcess().MainWindowHandle) as Form;
            if (owner != null)
            {
                owner.ControlBox = false;
            }

            frmUpdateSymbols.Show();
            m_DB.SendToStatusBar("WORKING", false);
            frmUpdateSymbols.CancelPressed += new VoidFunction(frmUpdateSymbols_CancelPressed);
            bwUpdater.DoWork += new DoWorkEventHandler(bw_DoWork);
            bwUpdater.ProgressChanged += new ProgressChangedEventHandler(bw_ProgressChanged);
            bwUpdater.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);

            // The selected rows are collected here on the UI thread and passed to the worker as
            // its argument.
            List<DataRow> lRows = GetSelectedDataRows(false, true);
            bwUpdater.WorkerReportsProgress = true;
            bwUpdater.WorkerSupportsCancellation = true;

            // `DisableModifyEvent` is set before the worker starts, so the worker's changes run
            // with it on.
            m_DB.DisableModifyEvent = true;
            bwUpdater.RunWorkerAsync(lRows);
        }
    }
}
