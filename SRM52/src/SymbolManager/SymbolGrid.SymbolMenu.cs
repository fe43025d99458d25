/*
 * Runs the symbol grid's context menu: deleting rows or clearing cells, writing one cell value
 * back into the symbol table, opening cross-reference and go-to-definition views, and setting
 * which menu entries are shown or enabled. A delete starts at the menu click and goes through
 * DeleteSymbols, which posts DeleteHandler with BeginInvoke; DeleteHandler then empties cleared
 * cells through SetColumnValue. Rows whose "New" column is 1 are placeholders: SetColumnValue
 * turns one into a real symbol when Name or FullName is written. Only rows with New equal to 0 are
 * deleted as symbols or offered for references. The methods share m_Symbols, m_DB, Filter and the
 * htNewID map, which links placeholder rows to the symbol IDs created for them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Media;
using System.Windows.Forms;
using ElveRo.PG5.Build;
using ElveRo.PG5.SymbolDB;
using Syncfusion.Windows.Forms.Grid;
namespace ElveRo.PG5.SymbolManager
{
    public partial class SymbolGrid : UserControl
    {
        /// <summary>
        /// SetUpdateTree(true) is called as soon as DeleteSymbols returns. DeleteSymbols only
        /// queues DeleteHandler, so the actual deletion runs later, after both SetUpdateTree calls
        /// have finished.
        /// </summary>
        private void deleteClick(object sender, EventArgs e)
        {

            SetUpdateTree(false);
            DeleteSymbols();
            SetUpdateTree(true);

        }

        /// <summary>
        /// Moving the current cell to its own position scrolls it into view. The deletion itself is
        /// queued, so it runs on the UI thread after this method returns, not inside it.
        /// </summary>
        private void DeleteSymbols()
        {

            if (this.gdbSyms.CurrentCell != null)
            {
                this.gdbSyms.CurrentCell.MoveTo(this.gdbSyms.CurrentCell.RowIndex, this.gdbSyms.CurrentCell.ColIndex, GridSetCurrentCellOptions.ScrollInView);
            }

            // Begin Invoke, zum richtig auszulösenden der CurrentCell CHanged Messages
            this.BeginInvoke(new VoidFunction(DeleteHandler));
        }

        /// <summary>
        /// Does nothing unless CanDelete allows it. Each selection range adds either rows to delete
        /// or non-empty cells to clear. The rows are deleted through m_Symbols as one batch, the
        /// cells are emptied afterwards, and then the current cell is placed again. The wait cursor
        /// and FreezePaint are set and reset only inside the CanDelete branch.
        /// </summary>
        private void DeleteHandler()
        {
            if (CanDelete())
            {
                this.SaveEditingPosition();

                // Remembers the row for the code that restores the editing position.
                m_bCurrentRow = this.gdbSyms.CurrentCell.RowIndex;

                this.Cursor = Cursors.WaitCursor;
                gdbSyms.FreezePaint = true;


                // Undo to return deleted rows
                m_Symbols.SetUndoStep(UndoStep.Delete);
                // When the active range is empty, nothing is collected and only the cursor and
                // painting are reset.
                if (!this.gdbSyms.Selections.Ranges.ActiveRange.IsEmpty)
                {
                    // Deleting rows shifts the row indices, so the starting row is kept here and
                    // used later to put the cursor back.
                    int iCurrentRow = this.gdbSyms.CurrentCell.RowIndex;
                    SaveSelection();

                    // alToDelete holds DataRows to remove, alUnDeleted holds the rows m_Symbols
                    // refused to delete, and alClearCells holds (row, col) points of non-empty
                    // cells in partial ranges.
                    ArrayList alToDelete = new ArrayList();
                    ArrayList alUnDeleted = new ArrayList();
                    ArrayList alClearCells = new ArrayList();
                    foreach (GridRangeInfo oInfo in this.gdbSyms.Selections.Ranges)
                    {
                        // A whole-table selection collects every grid row from 1 to RowCount. Rows
                        // without a DataRow and placeholder rows (New equal to 1) are skipped.
                        if (oInfo.IsTable)
                        {
                            for (int i = 1; i <= gdbSyms.Model.RowCount; i++)
                            {
                                DataRow oRow = this.gdbSyms.GetDataRow(i);
                                if (oRow != null && (int)oRow["New"] != 1)
                                {
                                    alToDelete.Add(oRow);
                                }
                            }

                        }
                        else if (oInfo.IsRows)
                        {
                            // Entire Rows
                            for (int i = oInfo.Top; i <= oInfo.Bottom; i++)
                            {
                                // A whole-row range collects rows Top through Bottom, using the
                                // same filter as the whole-table case.
                                DataRow oRow = this.gdbSyms.GetDataRow(i);
                                if (oRow != null && (int)oRow["New"] != 1)
                                {
                                    alToDelete.Add(oRow);
                                }
                            }
                        }
                        else // Clear Cell ranges
                        {
                            int iRow, iCol;
                            DataRow oRow = gdbSyms.GetDataRow(oInfo.Top);
                            // A cell range that starts in column 2 on a row whose Name begins with
                            // ";" deletes that whole row instead of clearing cells, and continue
                            // skips the cell walk. Only the range's Top row is tested. Example:
                            // rows 5..7, columns 2..3, where row 5 is named ";x": only row 5 is
                            // added to alToDelete.
                            if (oRow != null && oRow["Name"].ToString().StartsWith(";") && oInfo.Left == 2 && oInfo.Right >= 2)
                            {
                                alToDelete.Add(oRow);
                                continue;
                            }
                            // GetFirstCell followed by GetNextCell walks every cell in the range.
                            // Only cells with text are recorded, so empty cells are not written
                            // again.
                            if (oInfo.GetFirstCell(out iRow, out iCol))
                            {
                                if (this.gdbSyms[iRow, iCol].Text.Length > 0)
                                {
                                    alClearCells.Add(new Point(iRow, iCol));
                                }
                            }
                            while (oInfo.GetNextCell(ref iRow, ref iCol))
                            {
                                if (this.gdbSyms[iRow, iCol].Text.Length > 0)
                                {
                                    alClearCells.Add(new Point(iRow, iCol));
                                }
                            }
                        }
                    }
                    this.gdbSyms.Selections.Clear();

                    // If any row is to be deleted, the cell clears from the same selection are
                    // dropped. A selection that mixes whole rows and partial cells therefore only
                    // deletes rows.
                    if (alToDelete.Count > 0)
                    {
                        alClearCells.Clear();
                    }
                    // Both flags stay on only for the deletion loop. RecheckSymbols runs once
                    // after the whole batch, not once per row.
                    m_Symbols.SyntaxCheck = true;
                    m_DB.CollectEvents = true;
                    foreach (object o in alToDelete)
                    {
                        DataRow oRow = o as DataRow;
                        // A DataRow in the Deleted state cannot have its current values read, so
                        // rows already removed or detached by earlier steps are skipped.
                        if (oRow.RowState != DataRowState.Detached && oRow.RowState != DataRowState.Deleted)
                        {
                            // Groups are deleted by GrID and plain symbols by ID, and a symbol is
                            // only deleted when New is 0. Any row whose delete call returns false
                            // goes to alUnDeleted so it can be selected again below.
                            if (oRow["Type"].ToString() == "GROUP")
                            {
                                if (!m_Symbols.DeleteGroup((int)oRow["GrID"]))
                                {
                                    alUnDeleted.Add(oRow);
                                }
                            }
                            else if ((int)oRow["New"] == 0)
                            {
                                if (!m_Symbols.DeleteSymbol((int)oRow["ID"]))
                                {
                                    alUnDeleted.Add(oRow);
                                }
                            }
                        }
                    }
                    m_Symbols.SyntaxCheck = false;
                    m_DB.CollectEvents = false;
                    m_Symbols.RecheckSymbols();
                    // Each cell is cleared by writing an empty string through SetColumnValue. A
                    // clear therefore goes through the same column mapping and read-only checks as
                    // a normal edit.
                    foreach (object o in alClearCells)
                    {
                        Point oPt = (Point)o;
                        // The Point is built as (row, col), so X holds the row and Y the column;
                        // this lookup passes X as the row, and SetColumnValue receives them in
                        // the order (row, col).
                        DataRow oRow = gdbSyms.GetDataRow(oPt.X);
                        // Rows that have vanished from the grid or are placeholders are not
                        // written.
                        if (oRow != null && (int)oRow["New"] != 1)
                        {
                            if (oRow["Type"].ToString() != "GROUP")
                            {
                                SetColumnValue(oPt.X, oPt.Y, "");
                            }
                            else
                            {
                                SetColumnValue(oPt.X, oPt.Y, "");
                            }
                        }
                    }
                    // If some rows could not be deleted, each one still in the grid is selected
                    // and the cursor ends on column 2 of the last one found. Otherwise the cursor
                    // returns to the old row index, limited to RowCount - 1. Example: cursor on
                    // row 40 and RowCount now 35 gives row 34; with RowCount 50 it stays on row
                    // 40.
                    if (alToDelete.Count > 0)
                    {
                        if (alUnDeleted.Count > 0)
                        {
                            // Select undeleted rows
                            foreach (object o in alUnDeleted)
                            {
                                DataRow oRow = o as DataRow;
                                int iRow = -1;
                                if (oRow["Type"].ToString() == "GROUP")
                                {
                                    // A group is looked up by GrID and a symbol by ID. An index of
                                    // -1 means the row is not in the grid, so it is not selected.
                                    iRow = gdbSyms.GetRowIndex(true, (int)oRow["GrID"]);
                                }
                                else
                                {
                                    iRow = gdbSyms.GetRowIndex(false, (int)oRow["ID"]);
                                }
                                if (iRow > -1)
                                {
                                    this.gdbSyms.Selections.Add(GridRangeInfo.Row(iRow));
                                    this.gdbSyms.CurrentCell.MoveTo(iRow, 2);
                                }
                            }
                        }
                        else //Ohne ed=ndgültiges Löschen könnte die Zelle nicht mehr exisiteren
                        {
                            if (iCurrentRow < gdbSyms.Model.RowCount)  // Flackern verhindern
                            {
                                m_bCurrentRow = iCurrentRow;
                                this.gdbSyms.CurrentCell.MoveTo(iCurrentRow, 2, GridSetCurrentCellOptions.ScrollInView);
                            }
                            else
                            {
                                m_bCurrentRow = gdbSyms.Model.RowCount - 1;
                                this.gdbSyms.CurrentCell.MoveTo(this.gdbSyms.Model.RowCount - 1, 2, GridSetCurrentCellOptions.ScrollInView);
                            }
                            m_bSelectNext = false;
                            m_bCurrentCol = -1;
                        }
                    }
                    else
                    {
                        // When only cells were cleared, the cursor moves to its own cell again so
                        // that cell scrolls into view.
                        this.gdbSyms.CurrentCell.MoveTo(this.gdbSyms.CurrentCell.RowIndex, this.gdbSyms.CurrentCell.ColIndex, GridSetCurrentCellOptions.ScrollInView);
                    }

                }
                this.Cursor = Cursors.Default;
                gdbSyms.FreezePaint = false;
            }
        }

        /// <summary>
        /// Writes p_sValue into the symbol-table column shown at grid cell (p_iRow, p_iCol). The
        /// grid column gives the binder field and then the column's MappingName; the grid DataRow
        /// gives the symbol ID. A placeholder row is first turned into a new symbol. The method
        /// returns without writing when no bound record or column matches, when the symbol is
        /// missing or read-only, or when SymbolTable has no such column.
        /// </summary>
        private void SetColumnValue(int p_iRow, int p_iCol, string p_sValue)
        {
            // The bounds test uses >=, so a row or column index equal to RowCount or ColCount also
            // passes.
            if (this.gdbSyms.Model.RowCount >= p_iRow && this.gdbSyms.Model.ColCount >= p_iCol)
            {
                m_Symbols.SyntaxCheck = true;

                GridBoundRecordState boundRecordState = GetGrid().Binder.GetRecordStateAtRowIndex(p_iRow);
                if (boundRecordState != null)
                {
                    CurrencyManager listManager = boundRecordState.ListManager;
                    object rowView = boundRecordState.Table[boundRecordState.Position];
                    // ColIndexToField maps the grid column to a binder field. A result of -1, or
                    // one past the end of InternalColumns, means no bound column, so nothing is
                    // written.
                    int iField = GetGrid().Binder.ColIndexToField(p_iCol);
                    if (GetGrid().Binder.InternalColumns.Count > iField && iField > -1)
                    {
                        string sCol = GetGrid().Binder.InternalColumns[iField].MappingName;

                        DataRow oRow = gdbSyms.GetDataRow(p_iRow);
                        if (oRow != null)
                        {
                            int iSym = (int)oRow["ID"];
                            // A placeholder row only becomes a symbol when Name or FullName is
                            // written. Edits to any other column of a placeholder are applied only
                            // if htNewID already maps the row to a created symbol.
                            if ((int)oRow["New"] == 1)
                            {
                                //macht nur Sinn für NAme und lay
                                if (String.Compare(sCol, "Name", StringComparison.OrdinalIgnoreCase) == 0 || String.Compare(sCol, "FullName", StringComparison.OrdinalIgnoreCase) == 0)
                                {
                                    // The new row's SortID is placed directly after the row above
                                    // when both rows are in the same group. Example: previous
                                    // SortID 7 gives 8. If the groups differ, SortID is left
                                    // unchanged.
                                    DataRow oPrev = this.gdbSyms.GetDataRow(p_iRow - 1);
                                    if (oPrev != null && (int)oRow["GroupID"] == (int)oPrev["GroupID"])
                                    {
                                        oRow["SortID"] = (int)oPrev["SortID"] + 1;
                                    }
                                    // ScopeID depends on Filter.Block. With -1 it is 1 or 3,
                                    // depending on m_DB.AddToGlobal. With 0 it is 1. Any other
                                    // block value gives 0.
                                    if (this.Filter.Block == -1)
                                    { //Normaler Blick
                                        if (m_DB.AddToGlobal)
                                        {
                                            oRow["ScopeID"] = 1;
                                        }
                                        else
                                        {
                                            oRow["ScopeID"] = 3;
                                        }
                                    }
                                    else if (Filter.Block == 0)
                                    {
                                        oRow["ScopeID"] = 1;
                                    }
                                    else
                                    {
                                        oRow["ScopeID"] = 0;
                                    }
                                    m_Symbols.SetUndoStep(UndoStep.Delete);
                                    // The group is read before NewSymbol so RefreshGroup can
                                    // update the group the row was in. NewSymbol returns the
                                    // created ID, which replaces iSym for the lookup below.
                                    int iGroup = (int)oRow["GroupID"];
                                    iSym = NewSymbol(oRow);
                                    RefreshGroup(iGroup);
                                    // merken der Neuen Zeile in ein DIctionary zu hackelschramm
                                    if (!htNewID.ContainsKey(oRow))
                                    {
                                        // The key is the grid DataRow itself, so later edits to
                                        // other columns of the same placeholder row reach the
                                        // symbol created here.
                                        htNewID.Add(oRow, iSym);
                                    }
                                }
                                //wenn nicht name oder fullname, bearbeitung abbrechen, wenn nicht in der DIctionary
                                else
                                {
                                    if (!htNewID.ContainsKey(oRow))
                                    {
                                        return;
                                    }
                                    iSym = (int)htNewID[oRow];
                                }
                            }

                            // The actual write goes to the SymbolTable row found by ID, not to the
                            // grid's DataRow.
                            DataRow oSym = m_Symbols.SymbolTable.FindByID(iSym);
                            if (oSym != null)
                            {
                                // The read-only check takes the symbol ID, the row's Type and the
                                // target column, so it can differ per column.
                                if (!SymbolIsReadOnly(iSym, oRow["Type"].ToString(), sCol))
                                {
                                    if (m_Symbols.SymbolTable.Columns.Contains(sCol))
                                    {
                                        // In ListMode, text entered in the Name column is stored
                                        // as FullName through m_DB.SetRowField. That call takes
                                        // oSym by ref, so the row used for LastAddress below may
                                        // be a different DataRow object.
                                        if (ListMode && String.Compare(sCol, "Name", StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            m_DB.SetRowField(m_Symbols, m_Symbols.SymbolTable, ref oSym, p_sValue, "FullName");
                                        }
                                        else
                                        {
                                            m_Symbols.SetValue(oSym, sCol, p_sValue);
                                        }
                                        // In address mode, an Expression edit also sets
                                        // LastAddress. It gets the parsed value when
                                        // GetAddressSizeValue succeeds, and otherwise the start of
                                        // the dynamic range for the symbol's Type.
                                        if (m_DB.AddressMode && sCol == "Expression")
                                        {
                                            int iValue;
                                            string sType;
                                            string sSizeField;
                                            string sSize;
                                            if (Symbols.GetAddressSizeValue(p_sValue, out iValue, out sType, out sSizeField, out sSize))
                                            {
                                                oSym["LastAddress"] = iValue;
                                            }
                                            else
                                            {
                                                oSym["LastAddress"] = m_DB.GetDynamicRangeStart(oSym["Type"].ToString());
                                            }
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
                m_Symbols.SyntaxCheck = false;

            }
        }



        private void findToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The Find menu entry only moves keyboard focus to the tsFind box.
            this.tsFind.Focus();

        }

        private void moveUpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MoveUp();
        }

        private void moveDownToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MoveDown();
        }

        /// <summary>
        /// Fills a PCDSYM2 for the current row and opens the cross-reference dialog through
        /// Sasm52.PcdCreateXrefDlg. A symbol with a FullName is identified by that name. A nameless
        /// one is identified by its type code, its flags and a numeric address taken from Address,
        /// or from Expression when Address is empty.
        /// </summary>
        private void showReferencesToolStripMenuItem_Click(object sender, EventArgs e)
        {

            DataRow oSym = this.gdbSyms.GetDataRow(this.gdbSyms.CurrentCell.RowIndex);
            // Rows that are placeholders or that have New other than 0 open nothing.
            if (oSym == null || (int)oSym["New"] != 0)
            {
                return;
            }
            Sasm52.PCDSYM2 oPCDSym = new Sasm52.PCDSYM2();

            oPCDSym.SymbolName = oSym["FullName"].ToString();
            string sAddress;
            if (oPCDSym.SymbolName.Length == 0)
            {
                byte pType;
                uint pExtraValue;
                // If the type string matches no case, pType and Flags both stay 0 and the dialog
                // still opens with those values.
                GetSasmTypeFromTypeString(oSym["Type"].ToString(), out pType, out pExtraValue);
                oPCDSym.Type = pType;
                oPCDSym.Flags = pExtraValue;
                sAddress = oSym["Address"].ToString();
                if (sAddress.Length == 0)
                {
                    sAddress = oSym["Expression"].ToString();
                }
                // The address must parse as a decimal UInt32. For example "100" passes, while
                // "0x10" fails and the method returns without opening the dialog.
                if (!UInt32.TryParse(sAddress, out oPCDSym.Value))
                {
                    return;
                }
            }

            string sExtension = Path.GetExtension(m_Symbols.FOwner);
            // The global case applies when the filter's data source is global or the owner file
            // ends in .pcx or .pcd. There, the owner file is the project and the row's Source is
            // the source. Otherwise the owner file is the source, and the project is m_sProject,
            // or m_sDevice when m_sProject is empty.
            bool bGlobal = (this.Filter.DataSource == UsedDataSource.@global || String.Compare(sExtension, ".pcx", StringComparison.OrdinalIgnoreCase) == 0 || String.Compare(sExtension, ".pcd", StringComparison.OrdinalIgnoreCase) == 0);
            string sProject;
            string sSource;
            if (bGlobal)
            {
                sProject = m_Symbols.FOwner;
                sSource = oSym["Source"].ToString();
            }
            else
            {
                sSource = m_Symbols.FOwner;
                sProject = m_Symbols.m_sProject;
                if (string.IsNullOrEmpty(sProject))
                {
                    sProject = m_Symbols.m_sDevice;
                }
            }

            // Without a project name no dialog is opened.
            if (string.IsNullOrEmpty(sProject))
            {
                return;
            }


            int iScope = (int)oSym["ScopeID"];
            // Bit 1 is ORed onto any flags set from the type. For example, "F VOL" gives 32, and
            // scope 1 raises it to 33.
            if (iScope == 1 || iScope == 2)
            {
                oPCDSym.Flags |= 1;//globales Symbol
            }

            Sasm52.PcdCreateXrefDlg(this.Handle, sProject, ref oPCDSym, sSource);

        }

        private void mnusymbolReferences_Click(object sender, EventArgs e)
        {
            DataRow oSym = this.gdbSyms.GetDataRow(this.gdbSyms.CurrentCell.RowIndex);
            // Type is tested against DBNull before the string casts, because casting DBNull.Value
            // to string throws InvalidCastException. Anything that is not a real symbol row plays
            // the Hand system sound instead.
            if (oSym != null && (int)oSym["New"] == 0 && oSym["Type"] != DBNull.Value && (string)oSym["Type"] != "ROOT" && (string)oSym["Type"] != "GROUP")
            {
                m_DB.ShowReference((int)oSym["ID"]);
            }
            else
            {
                SystemSounds.Hand.Play();
            }
        }


        /// <summary>
        /// Maps a Type column string to a type byte and flags for the PCDSYM2 structure. Matching
        /// is exact and case-sensitive. "F VOL", "TEXT RAM" and "DB RAM" share their base type's
        /// byte and add Flags 32, and "R FLOAT" adds Flags 4. Unknown strings return false with
        /// both outputs 0.
        /// </summary>
        internal bool GetSasmTypeFromTypeString(string sType, out byte pType, out uint Flags)
        {
            // Both outputs are set before the switch so the default branch also returns defined
            // values.
            Flags = 0;
            pType = 0;
            switch (sType)
            {
                case "F VOL":
                    pType = 3;
                    Flags = 32;
                    break;
                case "F":
                    pType = 3;
                    break;
                case "R":
                    pType = 5;
                    break;
                case "R FLOAT":
                    pType = 5;
                    Flags = 4;
                    break;
                case "K":
                    pType = 6;
                    break;
                case "FB":
                    pType = 7;
                    break;
                case "PB":
                    pType = 8;
                    break;
                case "COB":
                    pType = 9;
                    break;
                case "XOB":
                    pType = 10;
                    break;
                case "SB":
                    pType = 11;
                    break;
                case "ST":
                    pType = 12;
                    break;
                case "TR":
                    pType = 13;
                    break;
                case "TEXT RAM":
                    pType = 14;
                    Flags = 32;
                    break;
                case "TEXT":
                    pType = 14;
                    break;
                case "DB RAM":
                    pType = 17;
                    Flags = 32;
                    break;
                case "DB":
                    pType = 17;
                    break;
                case "T":
                    pType = 18;
                    break;
                case "C":
                    pType = 19;
                    break;
                case "I":
                    pType = 20;
                    break;
                case "O":
                    pType = 21;
                    break;
                case "DBX":
                    pType = 23;
                    break;
                case "MACRO":
                    pType = 26;
                    break;
                default:
                    return false;
            }
            return true;
        }





        private void goToDefinitionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            GotoDefinition();
        }

        public void GotoDefinition()
        {
            // Uses whichever grid row currently holds the cursor.
            GotoDefinitionRow(gdbSyms.CurrentCell.RowIndex);
        }

        /// <summary>
        /// Works only for real symbol rows, not groups, ROOT or placeholders, that still exist in
        /// SymbolTable. A local symbol in local view with a GotoDef handler attached raises that
        /// handler. Every other case sends the symbol name to SendGotoDefinition, together with a
        /// project and possibly a module.
        /// </summary>
        public void GotoDefinitionRow(int iRowIndex)
        {
            DataRow oSym = this.gdbSyms.GetDataRow(iRowIndex);
            if (oSym != null && (int)oSym["New"] == 0 && oSym["Type"].ToString() != "GROUP" && oSym["Type"].ToString() != "ROOT")
            {
                DataRow oSymDB = m_Symbols.SymbolTable.FindByID((int)oSym["ID"]);
                if (oSymDB != null)
                {
                    string sSymName = (string)oSymDB["FullName"];
                    // An empty FullName is replaced by a name built from Type and Expression. For
                    // example, Type "F" and Expression "100" give "__ABS_F_100".
                    if (sSymName.Length == 0)
                    {// Absolutadressen im PG5.3
                        sSymName = string.Format("__ABS_{0}_{1}", oSymDB["Type"], oSymDB["Expression"]);
                    }

                    // Ist ein local-Symbol in der PCX vorhanden soll der normale Editor geöffnet werden.
                    if ((int)oSym["ScopeID"] != 2 && this.Filter.DataSource == UsedDataSource.local && GotoDef != null)
                    {
                        // The handler receives the symbol ID and 0, and no SendGotoDefinition call
                        // follows.
                        GotoDef((int)oSym["ID"], 0);
                        return;
                    }


                    // The project is the owner file when it ends in .pcd or .pcx, and m_sProject
                    // otherwise.
                    if (Filter.DataSource == UsedDataSource.@global || String.Compare(Path.GetExtension(m_Symbols.FOwner), ".pcd", StringComparison.OrdinalIgnoreCase) == 0 || String.Compare(Path.GetExtension(m_Symbols.FOwner), ".pcx", StringComparison.OrdinalIgnoreCase) == 0)
                    { //globale Symbole
                        string sProject = string.Empty;
                        if (String.Compare(Path.GetExtension(m_Symbols.FOwner), ".pcd", StringComparison.OrdinalIgnoreCase) == 0 || String.Compare(Path.GetExtension(m_Symbols.FOwner), ".pcx", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            sProject = m_Symbols.FOwner;
                        }
                        else
                        {
                            sProject = m_Symbols.m_sProject;
                        }
                        string sModule = string.Empty;
                        // Rows with ScopeID 1 are sent with an empty module. All others get the
                        // module that GetModuleName derives from the row's Source.
                        if ((int)oSym["ScopeID"] != 1)
                        {// nicht global muss eine Moudlzugehörigkeit vorliegen
                            bool bGlobal;
                            sModule = m_DB.GetModuleName((string)oSym["Source"], out bGlobal);
                        }

                        SendGotoDefinition(sSymName, sProject, sModule);
                    }
                    else
                    {
                        // Falls back to the global dataset's owner file when there is no project
                        // name. If neither exists, nothing is sent.
                        if (m_Symbols.m_sProject.Length > 0)
                        {
                            SendGotoDefinition(sSymName, m_Symbols.m_sProject, "");
                        }
                        else if (m_DB.GetGlobalDataSet() != null && m_DB.GetGlobalDataSet().FOwner.Length > 0)
                        {
                            SendGotoDefinition(sSymName, m_DB.GetGlobalDataSet().FOwner, "");
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Always false in a filtered view. Otherwise a group can be created only if the filter is
        /// editable, the grid is in tree view and writable, the symbol set and control are not
        /// read-only, the database is not an import DB, and the current row's group is not marked.
        /// For a group row its own ID is checked; for a symbol row its GroupID. With no row, or a
        /// ROOT row, the group counts as unmarked.
        /// </summary>
        private bool CanCreateGroup()
        {
            DataRow oRow = null;
            GridCurrentCell CurCell = this.gdbSyms.CurrentCell;

            if (CurCell != null)
            {
                oRow = this.gdbSyms.GetDataRow(CurCell.RowIndex);
            }
            if (m_bFilteredView)
            {
                return false;
            }
            bool bMarked = false;
            if (oRow != null && oRow["Type"].ToString() != "ROOT")
            {
                if (oRow["Type"].ToString() == "GROUP")
                {
                    bMarked = m_Symbols.IsGroupMarked((int)oRow["ID"]);
                }
                else
                {
                    bMarked = m_Symbols.IsGroupMarked((int)oRow["GroupID"]);
                }
            }

            return Filter.Editable && !this.gdbSyms.m_bListView && !this.gdbSyms.Model.ReadOnly
                    && !m_Symbols.ReadOnly && !ReadOnly && !m_DB.ImportDB && !bMarked;

        }


        private void mnuSymbols_Opening(object sender, CancelEventArgs e)
        {

            // Without a database, every item is disabled but the menu still opens.
            if (m_DB == null)
            {
                foreach (ToolStripItem o in this.mnuSymbols.Items)
                {
                    o.Enabled = false;
                }
                return;
            }
            // This check comes before bOwn and bPCD below, which read m_Symbols.
            if (this.languageManager == null || m_Symbols == null)
            {
                e.Cancel = true;
                return;
            }
            // bOwn holds when there is no global dataset, the symbol set is read-only, overrides
            // are editable and no owner file is set. bPCD holds when the owner file ends in .pcd
            // or .pcx. Both feed many visibility rules below.
            bool bOwn = (m_DB.GetGlobalDataSet() == null && m_Symbols.ReadOnly && Filter.EditOverrides && m_Symbols.FOwner.Length == 0);
            bool bPCD = String.Compare(Path.GetExtension(m_Symbols.FOwner), ".pcd", StringComparison.OrdinalIgnoreCase) == 0 || String.Compare(Path.GetExtension(m_Symbols.FOwner), ".pcx", StringComparison.OrdinalIgnoreCase) == 0;
            foreach (ToolStripItem oItem in (sender as ContextMenuStrip).Items)
            {
                // Each item's text is looked up under "@" plus the item's Name, so a renamed item
                // loses its translation. Example: copyToolStripMenuItem reads the message
                // "@copyToolStripMenuItem".
                String sMessage = this.languageManager.GetMessage(String.Format("@{0}", oItem.Name));
                oItem.Text = sMessage;
            }
            foreach (ToolStripItem oItem in this.advancedToolStripMenuItem.DropDownItems)
            {
                String sMessage = this.languageManager.GetMessage(String.Format("@{0}", oItem.Name));
                oItem.Text = sMessage;
            }

            this.replacePrefixToolStripMenuItem.Enabled = m_Symbols != null;

            this.mnustatistic.Visible = false;
            this.copyToolStripMenuItem.Visible = true;
            this.mnusymbolReferences.Visible = !m_DB.ImportDB && !bOwn && m_DB.HasReferenceHandler() && m_Symbols != null && m_DB.GetDataSet() == m_Symbols;
            this.showReferencesToolStripMenuItem.Visible = !m_DB.ImportDB && !m_DB.TemplateDB && !bOwn;
            // One chained assignment gives all of these items the same visibility: hidden in an
            // import DB or in the bOwn case.
            this.goToDefinitionToolStripMenuItem.Visible = this.addToWatchWindowToolStripMenuItem.Visible = this.importToolStripMenuItem.Visible = (this.sourceToolStripMenuItem.Visible = this.editDataToolStripMenuItem.Visible = this.sepCollapse.Visible = this.sepCoolumns.Visible = this.sepOnline.Visible = this.addressToolStripMenuItem.Visible = this.sourceToolStripMenuItem.Visible = this.advancedToolStripMenuItem.Visible = this.tagsToolStripMenuItem.Visible = this.newGroupToolStripMenuItem.Visible = !m_DB.ImportDB && !bOwn);

            // These entries are shown only when editing an import DB.
            this.mnuListView.Visible = this.insertPregroupToolStripMenuItem.Visible = this.alignResourceToolStripMenuItem.Visible = m_DB.ImportDB;
            this.indexingToolStripMenuItem.Visible = m_DB.ImportDB || m_DB.TemplateDB;
            this.mnuListView.Checked = gdbSyms.m_bListView;
            this.indexingToolStripMenuItem.Enabled = CanIndexSelectedSymbols();


            // Undo and redo are offered only in an import DB or in the bOwn case.
            this.tUndoSeparator.Visible = this.undoToolStripMenuItem.Visible = this.redoToolStripMenuItem.Visible = m_DB.ImportDB || bOwn ? true : false;
            this.sepReplace.Visible = this.expandAllToolStripMenuItem.Visible = this.collapseAllToolStripMenuItem.Visible = !bOwn || m_DB.ImportDB;
            this.columnstsmi.Visible = !bOwn;
            this.filterToolStripMenuItem.Visible = this.sepFilter.Visible = false;

            if (this.Filter == null)
            {
                this.showInternalsToolStripMenuItem.Enabled = false;
            }
            else
            {
                this.showInternalsToolStripMenuItem.Checked = this.Filter.ShowInternals;
            }

            this.showInternalsToolStripMenuItem.Visible = bPCD;
            this.deleteUnusedSymbolsToolStripMenuItem.Enabled = m_DB.GetSymbolCount() > 0 && !ReadOnly && m_Symbols != null && !m_Symbols.ReadOnly;
            DataRow oRow = null;
            GridCurrentCell CurCell = this.gdbSyms.CurrentCell;
            if (CurCell != null)
            {
                oRow = this.gdbSyms.GetDataRow(CurCell.RowIndex);
            }
            bool bMarked = false;
            if (oRow != null && oRow["Type"].ToString() != "ROOT")
            {
                if (oRow["Type"].ToString() == "GROUP")
                {
                    bMarked = m_Symbols.IsGroupMarked((int)oRow["ID"]);
                }
                else
                {
                    bMarked = m_Symbols.IsGroupMarked((int)oRow["GroupID"]);
                }
            }

            this.undoToolStripMenuItem.Enabled = CanUndo();
            this.redoToolStripMenuItem.Enabled = CanRedo();
            this.insertPregroupToolStripMenuItem.Enabled = CurCell != null;

            this.mnusortSymbols.Visible = this.deleteUnusedSymbolsToolStripMenuItem.Visible = this.createReferenceToolStripMenuItem.Visible = this.newGroupToolStripMenuItem.Visible = this.useLocalDeclarationmnu.Visible = this.toolSepAdv.Visible = this.SymbolsToGlobalsy5mnu.Visible = this.importToolStripMenuItem.Visible = this.newToolStripMenuItem.Visible = this.sepNew.Visible = !m_DB.ImportDB && !bOwn && !bPCD;
            this.mnusortSymbols.Enabled = m_Symbols != null && m_Symbols.SymbolTable.Rows.Count > 0 && !ReadOnly && m_Symbols != null && !m_Symbols.ReadOnly;
            this.pasteToolStripMenuItem.Visible = this.deleteToolStripMenuItem1.Visible = this.cutToolStripMenuItem.Visible = !bPCD;

            // toolStripMenuItem5 is hidden only while mnuSymbols reports itself not visible;
            // otherwise it is left as it was.
            if (!this.mnuSymbols.Visible)
            {
                this.toolStripMenuItem5.Visible = false;
            }


            // bSel means a real, non-placeholder row that is not ROOT. bSym also excludes groups.
            // These two decide the entries that need a symbol or a selected row.
            bool bSel = oRow != null && (oRow["Type"].ToString() != "ROOT") && (int)oRow["New"] == 0;

            bool bSym = bSel && (oRow["Type"].ToString() != "GROUP");
            this.mnusymbolReferences.Enabled = bSym;
            CheckState eState = GetUseLocalDeclCheckState();
            // The local-declaration entry is enabled only when its check state is determinate and
            // the filter name ends in .sy5.
            this.useLocalDeclarationmnu.Enabled = (eState != CheckState.Indeterminate &&
                    String.Compare(Path.GetExtension(Filter.Name), ".sy5", StringComparison.OrdinalIgnoreCase) == 0);
            this.useLocalDeclarationmnu.CheckState = eState;
            this.SymbolsToGlobalsy5mnu.Enabled = CanMoveSelectedSymbols();
            this.cutToolStripMenuItem.Enabled = CanDelete() && CanCopy() && !m_DB.ImportDB && !ReadOnly && m_Symbols != null && !m_Symbols.ReadOnly;
            this.copyToolStripMenuItem.Enabled = CanCopy() && !m_DB.ImportDB;
            this.pasteToolStripMenuItem.Enabled = CanPaste() && !m_DB.ImportDB && !bMarked && !ReadOnly && m_Symbols != null && !m_Symbols.ReadOnly;
            this.deleteToolStripMenuItem1.Enabled = CanDelete() && !m_DB.ImportDB && !bMarked && !ReadOnly && m_Symbols != null && !m_Symbols.ReadOnly;
            this.expandAllToolStripMenuItem.Enabled = !gdbSyms.m_bListView;
            this.collapseAllToolStripMenuItem.Enabled = !gdbSyms.m_bListView;
            this.moveDownToolStripMenuItem.Enabled = !m_DB.ImportDB && !bMarked;
            this.moveUpToolStripMenuItem.Enabled = !m_DB.ImportDB && !bMarked;
            // Edit data is available only while online, and only on a symbol row.
            this.editDataToolStripMenuItem.Enabled = m_Symbols.Online ? bSym : false;
            this.createReferenceToolStripMenuItem.Enabled = bSym && !this.gdbSyms.Model.ReadOnly
                && !m_Symbols.ReadOnly && !ReadOnly && !m_DB.ImportDB && !bMarked;
            this.newToolStripMenuItem.Enabled = !this.gdbSyms.Model.ReadOnly
            && !m_Symbols.ReadOnly && !ReadOnly && !m_DB.ImportDB && !bMarked && !m_bFilteredView;
            this.newGroupToolStripMenuItem.Enabled = CanCreateGroup();
            this.showReferencesToolStripMenuItem.Enabled = bSym;
            this.goToDefinitionToolStripMenuItem.Enabled = CanGotoDef();
            this.addToWatchWindowToolStripMenuItem.Enabled = bSel && !m_DB.ImportDB && !m_DB.TemplateDB;
            this.mnumakePublic.Enabled = this.mnumakeExternal.Enabled = this.mnumakeExternal.Enabled = bSel && !m_DB.ImportDB;
            this.mnuchangeScope.Visible = !this.gdbSyms.Model.ReadOnly
            && !m_Symbols.ReadOnly && !ReadOnly && !m_DB.ImportDB && !IsColFiltered("Scope");
            this.importToolStripMenuItem.Enabled = !m_Symbols.ReadOnly && !m_DB.ImportDB && !m_bFilteredView;
            this.exportToolStripMenuItem1.Enabled = CanExport();
            // The source entry is enabled for a global data source, or when either the filter name
            // or the owner file ends in .pcd or .pcx.
            this.sourceToolStripMenuItem.Enabled = Filter.DataSource == UsedDataSource.@global || String.Compare(Path.GetExtension(Filter.Name), ".pcd", StringComparison.OrdinalIgnoreCase) == 0 || String.Compare(Path.GetExtension(Filter.Name), ".pcx", StringComparison.OrdinalIgnoreCase) == 0 || String.Compare(Path.GetExtension(m_Symbols.FOwner), ".pcd", StringComparison.OrdinalIgnoreCase) == 0 || String.Compare(Path.GetExtension(m_Symbols.FOwner), ".pcx", StringComparison.OrdinalIgnoreCase) == 0;
            this.findNextToolStripMenuItem.Enabled = this.tsFindNext.Enabled;
            this.findPreviousToolStripMenuItem.Enabled = this.tsFindPrev.Enabled;
        }

        /// <summary>
        /// Returns true only in a filtered view where the filter holds a pattern for psColumn other
        /// than "*", or where FreeFilter names psColumn as a whole word. For Name, NameFilter is
        /// used unless it is empty or "*", in which case GroupFilter is used. Column names not
        /// listed in the switch are checked against FreeFilter alone.
        /// </summary>
        private bool IsColFiltered(string psColumn)
        {
            if (!m_bFilteredView)
            {
                return false;
            }
            if (m_Filter == null)
            {
                return false;
            }
            string sCol = string.Empty;
            switch (psColumn)
            {
                case "Name":
                    if (m_Filter.NameFilter.Length > 0 && m_Filter.NameFilter.Trim() != "*")
                    {
                        sCol = m_Filter.NameFilter;
                    }
                    else
                    {
                        sCol = m_Filter.GroupFilter;
                    }
                    break;

                case "Type":
                    sCol = m_Filter.Type;
                    break;

                case "Expression":
                    sCol = m_Filter.Expression;
                    break;

                case "Comment":
                    sCol = m_Filter.CommentFilter;
                    break;

                case "Tags":
                    sCol = m_Filter.Tag;
                    break;

                case "ScopeID":
                    sCol = m_Filter.Scopes;
                    break;

                default:
                    break;

            }
            // The pattern is trimmed before comparing, so a filter of " * " counts as no filter.
            if (sCol.Length > 0 && sCol.Trim() != "*")
            {
                return true;
            }
            // Contains is a case-sensitive substring pre-check. The text is then split at spaces
            // and '=' and the parts are compared case-insensitively. Example: "Comment=abc" marks
            // Comment as filtered, while "Typex=1" passes Contains for Type but yields no matching
            // part, so Type is not filtered.
            if (m_Filter.FreeFilter != null && m_Filter.FreeFilter.Contains(psColumn))
            {
                string[] sParts = m_Filter.FreeFilter.Split(new char[] { ' ', '=' });
                foreach (string s in sParts)
                {
                    //namentlich
                    if (String.Compare(s, psColumn, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }




        /// <summary>
        /// Export is possible as soon as one selected row is neither ROOT nor a placeholder. An
        /// empty or null selection gives false.
        /// </summary>
        public bool CanExport()
        {
            List<DataRow> rarList = this.GetSelectedDataRows(false, true);
            if (rarList != null)
            {
                foreach (DataRow oRow in rarList)
                {
                    if (oRow != null && oRow["Type"].ToString() != "ROOT" && (int)oRow["New"] == 0)
                    {
                        return true;
                    }
                }
            }
            return false;

        }

        /// <summary>
        /// Import needs a symbol set that is not read-only and whose owner file does not end in
        /// .pcd or .pcx.
        /// </summary>
        public bool CanImport()
        {
            bool bPCD = m_Symbols != null && (String.Compare(Path.GetExtension(m_Symbols.FOwner), ".pcd", StringComparison.OrdinalIgnoreCase) == 0 || String.Compare(Path.GetExtension(m_Symbols.FOwner), ".pcx", StringComparison.OrdinalIgnoreCase) == 0);
            if (m_Symbols != null && !bPCD && !m_Symbols.ReadOnly)
            {
                return true;
            }
            return false;

        }
    }

}
