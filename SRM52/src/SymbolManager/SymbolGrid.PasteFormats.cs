/*
 * Handles committing edits in the symbol grid, putting the scroll position and selection back
 * after changes, and clipboard copy and paste in several formats. Copying selected rows takes the
 * internal symbol, group and stream texts from GetClipboardData. Copying a block of cells builds
 * plain text plus a "Mapping:Value" grid text. Everything goes into one data object together with
 * the source owner file. Each paste method reads one of these formats back and inserts or updates
 * rows in the symbol or group tables, with tree updating switched off by SetUpdateTree(false) and
 * back on afterwards. PasteInternal fills m_lSelectSymbols, and RestoreEditingPosition later reads
 * and clears it to select the pasted rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Reflection;

using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;

using ElveRo.PG5.SymbolDB;


namespace ElveRo.PG5.SymbolManager
{
    public partial class SymbolGrid : UserControl
    {
        /// <summary>
        /// Commits one edited grid row to the symbol database. A row with New == 1 becomes a new
        /// symbol under an Insert undo step. Any other row is an Update: either a group row, found
        /// by GrID in the group table, or a symbol row, found by ID in the symbol table.
        /// SyntaxCheck stays on for the whole commit and is switched off at the end.
        /// </summary>
        private void CellValueChanged(DataRow dr)
        {
            if (dr != null)
            {
                // Clears the pending new-type text and the edit row index before the change is
                // applied.
                m_sNewType.Length = 0;
                m_iEditRow = -1;
                m_Symbols.SyntaxCheck = true;
                int iNew = (int)dr["New"];
                if (iNew == 1)
                {
                    m_bNewLine = true;
                    // The undo step is set before NewSymbol changes any table, so the insert is
                    // recorded as one step.
                    m_Symbols.SetUndoStep(UndoStep.Insert);
                    int iGroup = (int)dr["GroupID"];
                    DataTable dt = dr.Table;
                    // Tree updating is switched off while NewSymbol changes the tables and
                    // switched on again right after.
                    SetUpdateTree(false);
                    NewSymbol(dr);
                    SetUpdateTree(true);
                }
                else
                {
                    m_Symbols.SetUndoStep(UndoStep.Update);
                    int iGroup = (int)dr["GroupID"];
                    SetUpdateTree(false);
                    // Group rows and symbol rows share this table, and a GrID below the column's
                    // AutoIncrementSeed is taken as a real group ID. For example, with a seed of
                    // 1000 a GrID of 12 takes the group branch, while higher values go to the
                    // symbol lookup by ID.
                    if ((int)dr["GrID"] < dr.Table.Columns["GrID"].AutoIncrementSeed)
                    {
                        // Group Update
                        DataRow drGroup = m_Symbols.GroupTable.FindByID((int)dr["GrID"]);
                        if (drGroup != null)
                        {
                            UpdateGroup(dr, drGroup);
                            // The true argument asks for the grid row of a group. A result of -1
                            // means the group has no visible row, so nothing is repainted.
                            int iRow = gdbSyms.GetRowIndex(true, (int)dr["GrID"]);
                            if (iRow > -1)
                            {
                                GridRangeInfo cell = GridRangeInfo.Row(iRow);
                                gdbSyms.RefreshRange(cell);
                            }
                            // Setting this flag makes the code after the branch queue
                            // ActivateNextCell.
                            m_bNewLine = true;
                        }
                    }
                    else
                    {
                        DataRow drSymbol = m_Symbols.SymbolTable.FindByID((int)dr["ID"]);
                        if (drSymbol != null)
                        {
                            // Closing-symbol change notifications are off for the whole symbol
                            // update and are switched on again after UpdateCommentSymbol.
                            m_DB.EnableCloseSymbolChanged = false;
                            // bRename is true when exactly one of the new and old names starts
                            // with ';'. When the new name carries the ';', it stays true only if
                            // the rest equals the old name, ignoring case. For example, old
                            // "Motor" and new ";motor" gives true, and new ";Pump" gives false.
                            // When the old name had the ';' and the new one does not, it stays
                            // true with no comparison. It is computed from drSymbol's name as it
                            // stands before UpdateSymbolFromTable runs.
                            bool bRename = dr["Name"].ToString().StartsWith(";") ^ drSymbol["Name"].ToString().StartsWith(";");
                            if (bRename)
                            {
                                if (((string)dr["Name"]).StartsWith(";"))
                                    bRename = String.Compare(((string)dr["Name"]).Remove(0, 1), 
                                        (string)drSymbol["Name"], StringComparison.OrdinalIgnoreCase) == 0;
                            }
                            // Only a changed expression (case ignored) is checked for a content
                            // part. For types with content, GetContentDef may shorten sExpr
                            // through its ref parameter and returns the content text or null. The
                            // shortened expression is written back to the row before the copy
                            // below, so the symbol gets it without the content, and the content
                            // goes to AddTextDBInitValue.
                            if (String.Compare(dr["Expression"].ToString(), drSymbol["Expression"].ToString(), StringComparison.OrdinalIgnoreCase) != 0)
                            {
                                // Syntax ändern
                                string sType = dr["Type"].ToString();
                                string sExpr = dr["Expression"].ToString();
                                if (TypeHasContent(sType))
                                {
                                    string sContent = GetContentDef(ref sExpr);
                                    dr["Expression"] = sExpr;
                                    if (sContent != null)
                                    {
                                        AddTextDBInitValue(sType, sContent, drSymbol);
                                    }
                                }
                            }
                            // Copies the edited row into the stored symbol. The comment-symbol
                            // update runs only afterwards, and only for the ';' toggle detected
                            // above.
                            UpdateSymbolFromTable(dr, drSymbol);
                            if (bRename)
                                m_Symbols.UpdateCommentSymbol(drSymbol);
                            m_DB.EnableCloseSymbolChanged = true;
                        }
                    }
                    SetUpdateTree(true);
                    // BeginInvoke posts ActivateNextCell to the message queue, so the current cell
                    // moves only after this handler has returned.
                    if (m_bNewLine)
                        BeginInvoke(new VoidFunction(ActivateNextCell));
                }
                m_Symbols.SyntaxCheck = false;
                gdbSyms.Invalidate();
            }
        }

        /// <summary>
        /// Remembers the top visible row. RestoreEditingPosition scrolls back to it and then sets
        /// it to -1.
        /// </summary>
        private void SaveEditingPosition()
        {
            m_iFirstRow = gdbSyms.TopRowIndex;
        }

        /// <summary>
        /// Painting is frozen while the view is put back. If m_lSelectSymbols holds IDs (as
        /// PasteInternal leaves them), their rows are selected and the list is cleared. Otherwise
        /// RestoreSelection is used.
        /// </summary>
        private void RestoreEditingPosition()
        {
            GetGrid().FreezePaint = true;
            // m_iFirstRow is reset only when scrolling was needed. If the grid already shows that
            // row at the top, the value stays set.
            if (m_iFirstRow > -1 && gdbSyms.TopRowIndex != m_iFirstRow)
            {
                gdbSyms.TopRowIndex = m_iFirstRow;
                m_iFirstRow = -1;
            }
            if (m_lSelectSymbols.Count > 0)
            {
                gdbSyms.Model.Selections.Clear();
                // The selection-change handler is suppressed while the selections are rebuilt. It
                // is enabled again before UpdateToolbarButtons runs.
                m_bDisableSelectionChangeHandling = true;
                gdbSyms.BeginUpdate();
                gdbSyms.Model.Selections.Clear();
                int iRow;
                bool bFirst = true;
                // A SortedList keyed by row gives unique rows in ascending order, which the
                // run-merging below depends on.
                SortedList<int, int> slUniqueRows = new SortedList<int, int>();
                foreach (int iSymbol in m_lSelectSymbols)
                {
                    // IDs at or above GROUP_OFFSET stand for groups, and subtracting the offset
                    // gives the group ID. For example, GROUP_OFFSET + 7 looks up group 7.
                    if (iSymbol >= ElveRo.PG5.SymbolDB.Symbols.GROUP_OFFSET)
                        iRow = gdbSyms.GetRowIndex(true, iSymbol - ElveRo.PG5.SymbolDB.Symbols.GROUP_OFFSET);
                    else
                        iRow = gdbSyms.GetRowIndex(false, iSymbol);

                    // While m_bOnlyActivateFirst is set, the first entry's row is left out of the
                    // selection. The flag is cleared after that first entry, so every later row is
                    // added. The first row can still become the current cell below.
                    if (!m_bOnlyActivateFirst && !slUniqueRows.ContainsKey(iRow))
                        slUniqueRows.Add(iRow, iRow);
                    m_bOnlyActivateFirst = false;
                    // Only the first entry whose row is above 0 becomes the current cell, in
                    // column 2, scrolled into view.
                    if (bFirst && iRow > 0)
                    {
                        gdbSyms.CurrentCell.MoveTo(iRow, 2, GridSetCurrentCellOptions.ScrollInView);
                        bFirst = false;
                    }
                }
                // Sorted rows are merged into runs of consecutive rows, and each run is added as
                // one range. For example, rows 3, 4, 5, 9 give ranges 3–5 and 9–9: the gap at 9
                // closes 3–5, and the last index adds 9–9.
                if (slUniqueRows.Count > 0)
                {
                    int iStart = slUniqueRows.Keys[0];
                    int iPrev = iStart;
                    for (int i = 0; i < slUniqueRows.Count; i++)
                    {
                        if (slUniqueRows.Keys[i] > iPrev + 1)
                        {
                            // Nicht zusammenhängend -> erst zusammenfügen sonst fällt SelectionChanged ein und es kommt zu einem Abbruch
                            gdbSyms.Selections.Add(GridRangeInfo.Rows(iStart, iPrev));
                            iStart = slUniqueRows.Keys[i];
                        }
                        if (i == slUniqueRows.Count - 1)
                            gdbSyms.Selections.Add(GridRangeInfo.Rows(iStart, slUniqueRows.Keys[i]));
                        iPrev = slUniqueRows.Keys[i];
                    }
                }
                m_bDisableSelectionChangeHandling = false;
                UpdateToolbarButtons();
                // The Excel-like selection frame is shown only when CanStretchRange allows it for
                // the new selection.
                gdbSyms.Model.Options.ExcelLikeSelectionFrame = CanStretchRange();
                gdbSyms.EndUpdate();
                // The pending IDs are used up here, and m_lSelection is dropped as well.
                m_lSelectSymbols.Clear();
                m_lSelection = null;
            }
            else
                RestoreSelection();
            GetGrid().FreezePaint = false;
            gdbSyms.Invalidate();
        }

        /// <summary>
        /// Encodes the text with the system default code page and appends one zero byte, so the
        /// stream holds a zero-terminated byte string of length + 1. Any exception yields null, and
        /// the caller then leaves that format out.
        /// </summary>
        private System.IO.MemoryStream WriteStringToMemory (string sData)
        {
            try
            {
                byte[] baData = System.Text.Encoding.Default.GetBytes(sData);
                System.IO.MemoryStream byteStream = new System.IO.MemoryStream(baData.Length + 1);
                byteStream.Write(baData, 0, baData.Length);
                byteStream.WriteByte(0);
                return byteStream;
            }
            catch (Exception)
            {
                // Ignorieren
                return null;
            }
        }

        /// <summary>
        /// Replaces the grid's own copy when the active range is not empty. Whole-row ranges take
        /// their texts from GetClipboardData. Cell blocks build two parallel texts: sbNames with
        /// cell values, and sbSegrid with "Mapping:Value" pairs, both separated by tabs within a
        /// row and newlines between rows. All non-empty texts go into one data object, and
        /// e.Handled stops the grid's default copy.
        /// </summary>
        private void OnModelClipboardCopy(object sender, GridCutPasteEventArgs e)
        {
            if (!gdbSyms.Selections.Ranges.ActiveRange.IsEmpty)
            {
                StringBuilder sbNames = new System.Text.StringBuilder();
                StringBuilder sbSegrid = new System.Text.StringBuilder();
                string zwischenablage = "", sInternal = "", sSE3 = "", sFiles = "", sGroupInternal = "", segrid = "";
                bool bSymbol = false;
                GridRangeInfoList selectedCells = gdbSyms.Selections.Ranges;
                foreach (GridRangeInfo range in selectedCells)
                {
                    if (!range.IsTable)
                    {
                        // Each row range calls GetClipboardData again, so its outputs replace
                        // those of an earlier row range in the same selection.
                        if (range.IsRows)
                            bSymbol = GetClipboardData(out zwischenablage, out sInternal, out sSE3, out sFiles, out sGroupInternal);
                        else
                        {
                            int iRow1, iCol;
                            int iColStart = 0;
                            bool bFirst = true;
                            DataRow dr;
                            // The first cell is written on its own because GetNextCell continues
                            // from it. It always uses the displayed text, whatever the column.
                            if (range.GetFirstCell(out iRow1, out iCol))
                            {
                                dr = gdbSyms.GetDataRow(iRow1);
                                int iField = gdbSyms.Binder.ColIndexToField(iCol);
                                // Nur sichtbare Header und Felder kopieren
                                // Bei Gruppen (New) auch nicht kopieren
                                if (iField > -1 && gdbSyms.GridBoundColumns.Count > iField
                                    && !gdbSyms.Model.Cols.Hidden[iCol] 
                                    && dr != null 
                                    && (int)dr["New"] != 1 
                                    && dr["Type"].ToString() != "GROUP" && dr["Type"].ToString() != "ROOT")
                                {
                                    string sMapping = gdbSyms.GridBoundColumns[iField].MappingName;
                                    sbNames.Append(gdbSyms[iRow1, iCol].Text);
                                    sbSegrid.Append(sMapping);
                                    sbSegrid.Append(":");
                                    sbSegrid.Append(gdbSyms[iRow1, iCol].Text);
                                    bFirst = false;
                                }
                                // iColStart holds the row currently being written and decides
                                // below between a tab and a newline.
                                iColStart = iRow1;
                            }

                            while (range.GetNextCell(ref iRow1, ref iCol))
                            {
                                dr = gdbSyms.GetDataRow(iRow1);
                                int iSortIndex = gdbSyms.Binder.ColIndexToField(iCol);
                                // A field index of -1, or one beyond the bound columns, means the
                                // column is not bound to the table, so the cell is skipped.
                                if (iSortIndex > -1 && gdbSyms.GridBoundColumns.Count > iSortIndex) // wenn alle Spalten in der Grid gar nicht Datenbank bezogen sind
                                {
                                    // Nur sichtbare Header und Felder kopieren
                                    // Bei Gruppen (New) auch nicht kopieren
                                    if (!gdbSyms.Model.Cols.Hidden[iCol] 
                                        && dr != null 
                                        && (int)dr["New"] != 1 
                                        && dr["Type"].ToString() != "GROUP" && dr["Type"].ToString() != "ROOT")
                                    {
                                        string sMapping = gdbSyms.GridBoundColumns[iSortIndex].MappingName;
                                        // A new row starts with "\n" unless nothing has been
                                        // written yet, and another cell of the same row adds "\t".
                                        // For example, values a and b on row 4 and c on row 5 give
                                        // "a\tb\nc" and "X:a\tY:b\nX:c".
                                        if (sMapping == "Name")
                                        {
                                            if (iColStart != iRow1)
                                            {
                                                if (!bFirst)
                                                {
                                                    sbNames.Append("\n");
                                                    sbSegrid.Append("\n");
                                                }
                                                iColStart = iRow1;
                                            }
                                            else if (!bFirst)
                                            {
                                                sbNames.Append("\t");
                                                sbSegrid.Append("\t");
                                            }
                                            // The Name column copies the row's FullName, not the
                                            // displayed text, and is always labelled "Name" in the
                                            // grid text.
                                            sbNames.Append(dr["FullName"].ToString());
                                            sbSegrid.Append("Name");
                                            sbSegrid.Append(":");
                                            sbSegrid.Append(dr["FullName"].ToString());
                                            bFirst = false;
                                        }
                                        else if (sMapping == "ScopeID")
                                        {
                                            if (iColStart != iRow1)
                                            {
                                                if (!bFirst)
                                                {
                                                    sbNames.Append("\n");
                                                    sbSegrid.Append("\n");
                                                }
                                                iColStart = iRow1;
                                            }
                                            else if (!bFirst)
                                            {
                                                sbNames.Append("\t");
                                                sbSegrid.Append("\t");
                                            }
                                            string sText = gdbSyms[iRow1, iCol].Text;
                                            // A displayed "1" becomes Public, "2" becomes External
                                            // and anything else becomes Local. The same word goes
                                            // into both texts.
                                            sbNames.Append(sText == "1" ? "Public" : sText == "2" ? "External" : "Local");
                                            sbSegrid.Append(sMapping);
                                            sbSegrid.Append(":");
                                            sbSegrid.Append(sText == "1" ? "Public" : sText == "2" ? "External" : "Local");
                                            bFirst = false;
                                        }
                                        else
                                        {
                                            if (iColStart != iRow1)
                                            {
                                                if (!bFirst)
                                                {
                                                    sbNames.Append("\n");
                                                    sbSegrid.Append("\n");
                                                }
                                                iColStart = iRow1;
                                            }
                                            else if (!bFirst)
                                            {
                                                sbNames.Append("\t");
                                                sbSegrid.Append("\t");
                                            }
                                            sbNames.Append(gdbSyms[iRow1, iCol].Text);
                                            bFirst = false;
                                            sbSegrid.Append(sMapping);
                                            sbSegrid.Append(":");
                                            sbSegrid.Append(gdbSyms[iRow1, iCol].Text);
                                        }
                                    }
                                }
                            }
                            // A cell block always counts as copyable data, even when no cell
                            // passed the filter. In that case only the source and owner-file
                            // entries end up in the data object.
                            bSymbol = true;
                        }
                    }
                }
                // Neu Text-Names wegen Import:
                if (sbNames.ToString().Length > 0)
                {
                    // Text from a cell copy replaces the plain text and file text that a row range
                    // produced. The grid text is set only here, so PasteGridFormat can only find
                    // it after a cell copy.
                    zwischenablage = sbNames.ToString();
                    sFiles = sbNames.ToString();
                    segrid = sbSegrid.ToString();
                }

                try
                {
                    // The clipboard is cleared first. When nothing is copyable it stays empty, and
                    // the event is still marked handled.
                    Clipboard.Clear();
                    if (bSymbol)
                    {
                        try
                        {
                            DataObjectEx data = new DataObjectEx();

                            // The stream text is stored as a zero-terminated byte stream under its
                            // own format name, and is left out when WriteStringToMemory returned
                            // null.
                            if (sSE3.Length > 0)
                            {
                                // Zweites Format stellen um auf die SaiaSE Version umzusteigen
                                System.IO.MemoryStream byteStream = WriteStringToMemory(sSE3);
                                if (byteStream != null)
                                    data.SetData("CF_PG5_SAIASE3", byteStream);
                            }
                            if (sInternal.Length > 0)
                                data.SetData("CF_PG5_INTERNAL", sInternal);
                            if (zwischenablage.Length > 0)
                                data.SetData(DataFormats.Text, zwischenablage);
                            if (sGroupInternal.Length > 0)
                                data.SetData("CF_PG5_GRINTERNAL", sGroupInternal);
                            if (segrid.Length > 0)
                                data.SetData("CF_PG5_SEGRID", segrid);
                            // The source marker and the owner file are always set.
                            // PasteGroupFormat compares this file with its own FOwner to recognise
                            // a paste within the same file.
                            data.SetData("CF_PG5_SOURCE", "SymbolGrid");
                            data.SetData("CF_PG5_FILE", m_Symbols.FOwner);
                            if (sFiles.Length > 0)
                                data.SetText(sFiles);
                            // When a target reports that it has pasted this object,
                            // data_ObjectPastedEvent deletes the items that were marked in the
                            // source.
                            data.ObjectPastedEvent += new ObjectPasted(data_ObjectPastedEvent);
                            Clipboard.SetDataObject(data);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
                
                // Set only for a non-empty range, so an empty selection falls back to the grid's
                // default copy.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Als im Zielobject das Paste abgeschlossen ist, dann kann im Falle von Move die Quellsymbole gelöscht werden.
        /// </summary>
        private void data_ObjectPastedEvent()
        {
            m_Symbols.DeleteMarkedItems();
        }

        /// <summary>
        /// Writes sValue into every cell of the selected cell blocks through OnFieldUpdateEvent.
        /// New-entry rows, GROUP rows and read-only cells are skipped.
        /// </summary>
        private void UpdateSelectedCells(string sColumn, string sValue)
        {
            GridRangeInfoList selectedCells = GetGrid().Selections.Ranges;
            for (int i = 0; i < selectedCells.Count; i++)
            {
                GridRangeInfo range = selectedCells[i];
                // Whole-row ranges are ignored, and only cell blocks receive the value.
                if (!range.IsRows)
                {
                    int iRow = 0, iCol = 0;
                    DataRow dr;
                    if (range.GetFirstCell(out iRow, out iCol))
                    {
                        dr = gdbSyms.GetDataRow(iRow);
                        if (dr != null && (int)dr["New"] != 1 && dr["Type"].ToString() != "GROUP" && !gdbSyms.Model[iRow, iCol].ReadOnly)
                            OnFieldUpdateEvent (iRow, iCol,  sValue, false);
                    }
                    while (range.GetNextCell(ref iRow, ref iCol))
                    {
                        dr = gdbSyms.GetDataRow(iRow);
                        if (dr != null && (int)dr["New"] != 1 
                                && dr["Type"].ToString() != "GROUP" 
                                && !gdbSyms.Model[iRow, iCol].ReadOnly)
                            OnFieldUpdateEvent (iRow, iCol,  sValue, false);
                    }
                }
            }
        }

        /// <summary>
        /// Einfügen von Zellen im Grid-Format
        /// </summary>
        private void PasteGridFormat()
        {
            // Pastes the "Mapping:Value" grid text. A single line with a single field is written
            // to all selected cells. Otherwise each line is applied to grid rows, starting at the
            // current row. Binding, grid updates and the tree stay suspended until after the try
            // block, so they are restored even when an exception message is shown.
            GridCurrentCell currentCell = gdbSyms.CurrentCell;
            int iRow = currentCell.RowIndex;
            DataRow drStart = gdbSyms.GetDataRow(iRow);
            SetUpdateTree(false);
            GetGrid().BeginUpdate();
            GetGrid().Binder.SuspendBinding();
            try
            {
                string cl = Clipboard.GetDataObject().GetData("CF_PG5_SEGRID").ToString();
                string[] aCl = cl.Split('\n');
                int iGroupID, iOffset, iSortIndex, iSortID;
                // GetGroupID supplies the target group and the sort positions of the current row.
                // When it fails, nothing is pasted.
                if (GetGroupID(currentCell.RowIndex, out iGroupID, out iOffset, out iSortIndex, out iSortID))
                {
                    DataRow drSymbol = null;
                    int iPasteLines = 0;
                    string sLines = string.Empty;
                    // Counts non-empty lines but stops at two, and sLines keeps the first one. For
                    // example, "a\n\nb" sets sLines to "a", skips the empty line and breaks at "b"
                    // with iPasteLines = 2.
                    foreach (string sLine in aCl)
                    {
                        if (sLine.Length > 0)
                        {
                            if (sLines.Length == 0)
                            {
                                sLines = sLine;
                            }
                            else
                            {
                                iPasteLines++;
                                break;
                            }
                            iPasteLines++;
                        }
                    }
                    string [] aData;
                    string sName;
                    int iIndex;
                    // In the single-field case, the text before the first ':' is the column and
                    // the rest is the value. For example, "X:abc" writes "abc" to the selected
                    // cells. A ':' at position 0, or none at all, pastes nothing.
                    if (iPasteLines == 1 && (aData = sLines.Split('\t')).Length == 1)
                    {
                        // Nur Name ändern
                        iIndex = sLines.IndexOf(':');
                        if (iIndex > 0)
                        {
                            string s = sLines.Substring (0, iIndex);
                            sLines = sLines.Remove(0, iIndex+1);
                            UpdateSelectedCells(s, sLines);
                        }
                    }
                    else
                    {
                        // Einfügen von untereinander liegenden Cells:
                        string sPrefix;
                        foreach (string sLine in aCl)
                        {
                            if (sLine.Length > 0)
                            {
                                if (drStart != null)
                                {
                                    sPrefix = "";
                                    // The prefix is the target group's FullName plus "." and makes
                                    // the full names of pasted symbols inside that group.
                                    if (iGroupID != -1)
                                    {
                                        DataRow drGroup = m_Symbols.GroupTable.FindByID(iGroupID);
                                        if (drGroup != null)
                                        {
                                            sPrefix = string.Format("{0}.", drGroup["FullName"]);
                                        }
                                    }
                                    aData = sLine.Split('\t');
                                    if (drStart != null)
                                    {
                                        // On a new-entry or group row, each line creates a new
                                        // symbol. drStart is not moved on in this branch, so every
                                        // later line also creates a new symbol.
                                        if ((int)drStart["New"] == 1 || drStart["Type"].ToString() == "GROUP")
                                        {
                                            drSymbol = m_Symbols.SymbolTable.NewRow();
                                            // The new row starts with the sort positions
                                            // GetGroupID returned for the current row.
                                            drSymbol["SortID"] = iSortID;
                                            drSymbol["SortIndex"] = iSortIndex;
                                            foreach (string sData in aData)
                                            {
                                                // Only the first ':' splits a pair, so values may
                                                // themselves contain ':'.
                                                iIndex = sData.IndexOf(':');
                                                if (iIndex > 0)
                                                {
                                                    sName = sData.Substring(0, iIndex);
                                                    sLines = sData.Substring(iIndex + 1);
                                                    if (sName == "Name")
                                                    {
                                                        // A name starting with ';' is stored as the raw Name
                                                        // with the target GroupID set directly. Any other
                                                        // name goes through SetRowField as FullName, built
                                                        // from the prefix and the trimmed name.
                                                        if (sLines.StartsWith(";"))
                                                        {
                                                            drSymbol["GroupID"] = iGroupID;
                                                            drSymbol["Name"] = sLines;
                                                        }
                                                        else
                                                            m_DB.SetRowField(m_Symbols, m_Symbols.SymbolTable, ref drSymbol,
                                                                    string.Format ("{0}{1}", sPrefix, sLines.Trim()), "FullName");
                                                    }
                                                    else
                                                        m_DB.SetRowField(m_Symbols, m_Symbols.SymbolTable, ref drSymbol, sLines.TrimEnd(), sName);
                                                }
                                            }
                                            // Am Ende den FullName und die SortID
                                            if (iGroupID != (int)drSymbol["GroupID"])
                                            {
                                                // When the row ends up in a group other than the
                                                // target, its sort positions are recomputed for that
                                                // group: one past the largest used there, or 0 when
                                                // that group has no rows.
                                                if (GetLastSortIndex((int)drSymbol["GroupID"], out iSortID, out iSortIndex))
                                                {
                                                    drSymbol["SortID"] = iSortID;
                                                    drSymbol["SortIndex"] = iSortIndex;
                                                }
                                                else
                                                {
                                                    drSymbol["SortID"] = 0;
                                                    drSymbol["SortIndex"] = 0;
                                                }
                                            }
                                            // The row is added, and continue skips the update
                                            // branch for this line.
                                            m_Symbols.SymbolTable.Rows.Add(drSymbol);
                                            continue; // Nächste Zeile
                                        }
                                    }
                                    // Neues Symbol, bestehendes Symbol
                                    if (drStart != null)
                                    {
                                        // On an existing symbol row, the symbol with the row's ID
                                        // is updated field by field. The Name field becomes
                                        // FullName with the target prefix, and other values are
                                        // trimmed only at the end.
                                        drSymbol = m_Symbols.SymbolTable.FindByID((int)drStart["ID"]);
                                        if (drSymbol != null)
                                        {
                                            foreach (string sData in aData)
                                            {
                                                iIndex = sData.IndexOf(':');
                                                if (iIndex > 0)
                                                {
                                                    sName = sData.Substring(0, iIndex);
                                                    sLines = sData.Substring(iIndex + 1);
                                                    if (sName == "Name")
                                                    {
                                                        m_DB.SetRowField(m_Symbols, m_Symbols.SymbolTable, ref drSymbol,
                                                                string.Format ("{0}{1}", sPrefix, sLines.Trim()), "FullName");
                                                    }
                                                    else
                                                        m_DB.SetRowField(m_Symbols, m_Symbols.SymbolTable, ref drSymbol, sLines.TrimEnd(), sName);
                                                }
                                            }
                                        }
                                        // Each line moves on to the next grid row. A null row past
                                        // the end stops every remaining line at the drStart check.
                                        iRow++;
                                        drStart = gdbSyms.GetDataRow(iRow);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            // These run after the try/catch, so binding, drawing and tree updates resume even
            // after an error.
            GetGrid().Binder.ResumeBinding();
            GetGrid().EndUpdate();
            GetGrid().Refresh();
            SetUpdateTree(true);
        }

        /// <summary>
        /// Searches every table in m_Tables except "Table0" for rows of the group, and returns from
        /// the first table that has any. The outputs are the largest SortID + 1 and the largest
        /// SortIndex + 1; for example, SortIDs 2 and 5 give 6. It returns false, with both set to
        /// 0, when no table has a row of that group.
        /// </summary>
        private bool GetLastSortIndex(int p_iGroupID, out int p_iSortID, out int p_iSortIndex)
        {
            p_iSortID = 0;
            p_iSortIndex = 0;
            DataRow[] drSort;
            string sFilter = string.Format("GroupID = {0}", p_iGroupID.ToString());
            foreach (DataTable dt in m_Tables)
            {
                if (dt.TableName != "Table0")
                {
                    drSort = dt.Select(sFilter);
                    if (drSort.Length > 0)
                    {
                        foreach (DataRow dr in drSort)
                        {
                            if (p_iSortID < (int)dr["SortID"] + 1)
                                p_iSortID = (int)dr["SortID"] + 1;
                            if (p_iSortIndex < (int)dr["SortIndex"] + 1)
                                p_iSortIndex = (int)dr["SortIndex"] + 1;
                        }
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Kopieren/Einfügen einer Gruppe
        /// Format siehe OnModelInfoCopy
        /// </summary>
        private void PasteGroupFormat()
        {
            // Pastes the group text under the group of the current row. Each line with 5 tab
            // fields and a numeric field 1 describes one group. After the loop the group name list
            // is cleared, the tree is refreshed, and the expansion state is saved, everything
            // collapsed and the state restored.
            int iParentID, iGroupID, iOffset, iSortIndex, iSortID;
            GridCurrentCell currentCell = gdbSyms.CurrentCell;
            if (GetGroupID(currentCell.RowIndex, out iParentID, out iSortIndex, out iOffset, out iSortID))
            {
                string cl = Clipboard.GetData("CF_PG5_GRINTERNAL").ToString();
                string[] arrStr = cl.Split('\n');
                GetGrid().FreezePaint = true;
                SetUpdateTree(false);
                // iRow holds the parent ID and is passed to RefreshGroup after the paste.
                int iRow = iParentID;
                ArrayList arrUpdate = new ArrayList();
                arrUpdate.Add(iParentID);
                // Prüfen, ob die Gruppen von derselben Datei stammen
                bool bSameFile = false;
                // A missing owner-file entry leaves bSameFile false, so every group is added as
                // new.
                if (Clipboard.ContainsData("CF_PG5_FILE"))
                {
                    bSameFile = String.Compare(Clipboard.GetData("CF_PG5_FILE").ToString(), m_Symbols.FOwner, StringComparison.OrdinalIgnoreCase) == 0;
                }
                foreach (string s in arrStr)
                {
                    string [] aData = s.Split('\t');
                    // Normale Struktur
                    if (aData.Length == 5 && int.TryParse(aData[1], out iGroupID))
                    {
                        // A marked group from the same file already exists. It is reparented only
                        // when field 2 is "1" and its parent differs, and it is then unmarked so
                        // that deleting the marked items does not remove it.
                        if (bSameFile && m_Symbols.IsGroupMarked(iGroupID))
                        {
                            // Von  der Gleichen Datei:
                            DataRow dr = m_Symbols.GroupTable.FindByID (iGroupID);
                            if (dr != null)
                            {
                                if (aData[2] == "1" && (int)dr["GroupID"] != iParentID)
                                {
                                    // Gruppe ist verschoben worden:
                                    dr["GroupID"] = iParentID;
                                }

                                m_Symbols.SetGroupMarked(iGroupID, false);
                            }
                        }
                        else
                            m_Symbols.AddGroupTo(aData[0], iParentID, true);
                    }
                }
                // The group name list is cleared once after the whole batch.
                m_Symbols.ClearGroupNameList();
                SetUpdateTree(true);
                RefreshGroup(iRow);
                // Hier die besondere EBene refreshen
                SaveExpandedState(null);
                gdbSyms.CollapseAll();
                RestoreExpandedState(null);
                GetGrid().FreezePaint = false;
                GetGrid().Invalidate();
            }
        }

        /// <summary>
        /// Kopieren/Einfügen von Symbolen
        /// Format siehe OnModelInfoCopy
        /// </summary>
        private void PasteInternal()
        {
            // Pastes the internal symbol text. Its first line names the source file, and each
            // later line with InternalFields tab fields describes one symbol. Each line gets an
            // action (Move, ReplaceShifted, or one chosen in ImportForm), and cancelling the
            // dialog drops the whole paste. Existing sort positions are then shifted to make room,
            // each line is inserted through SymbolFromClipboard, and the new IDs go to
            // m_lSelectSymbols for RestoreEditingPosition.
            int iGroupID, iOffset, iSortIndex, iSortID;
            GridCurrentCell currentCell = gdbSyms.CurrentCell;
            if (GetGroupID(currentCell.RowIndex, out iGroupID, out iOffset, out iSortIndex, out iSortID))
            {
                string cl = Clipboard.GetData("CF_PG5_INTERNAL").ToString();
                string sGroupInternal = string.Empty;
                if (Clipboard.ContainsData("CF_PG5_GRINTERNAL"))
                {
                    sGroupInternal = Clipboard.GetData("CF_PG5_GRINTERNAL").ToString();
                }
                string[] arrStr = cl.Split('\n');
                // Check ob die Symbole aus derselben Datei stammen:
                bool bSymbols = arrStr.Length > 1 && 
                        String.Compare(arrStr[0], m_Symbols.FOwner, StringComparison.OrdinalIgnoreCase) == 0;
                bool bSamePG = false;
                // bProjectFile checks the source path for a .pcd or .pcx extension. bSamePG
                // additionally requires it to equal m_sProject, and is handed to
                // SymbolFromClipboard.
                bool bProjectFile = String.Compare(Path.GetExtension(arrStr[0]), ".pcd", StringComparison.OrdinalIgnoreCase) == 0 
                        || String.Compare(Path.GetExtension(arrStr[0]), ".pcx", StringComparison.OrdinalIgnoreCase) == 0;
                if (bProjectFile && String.Compare(m_Symbols.m_sProject, arrStr[0], StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // Das gleiche PG: StartSymbol
                    bSamePG = true;
                }
                // A paste from another file uses group -1 with an empty prefix, so name checks and
                // inserts do not use the current group.
                if (!bSymbols)
                    iGroupID = -1;
                string sPrefix = "";
                if (iGroupID != -1)
                {
                    DataRow drGroup = m_Symbols.GroupTable.FindByID(iGroupID);
                    if (drGroup != null)
                    {
                        sPrefix = string.Format("{0}.", drGroup["FullName"]);
                    }
                }
                GetGrid().FreezePaint = true;
                GetGrid().BeginUpdate();
                SetUpdateTree(false);

                List<SMSymLine> lsPasteLines = new List<SMSymLine>();
                int iAdditionalShifted = 0;
                DataRow drGroupCheck = m_Symbols.GroupTable.FindByID(iGroupID);
                // Lines are processed only when the target group exists or is -1.
                if (drGroupCheck != null || iGroupID == -1)
                {
                    List<string> lsNames = new List<string>();
                    ImportForm frm = new ImportForm();
                    frm.ShowInTaskbar = false;
                    ImportAction iaSync = ImportAction.None;
                    foreach (string sLine in arrStr)
                    {
                        string[] arrData = sLine.Split('\t');
                        // Lines with another field count, including the leading file-name line,
                        // are skipped.
                        if (arrData.Length == InternalFields)
                        {
                            string sName = bSymbols ? arrData[1] : arrData[11];
                            // A marked symbol from the same file is moved, with no name check.
                            if (bSymbols && int.TryParse(arrData[0], out iOffset) && m_Symbols.IsMarked(iOffset))
                            {
                                // Existiert bereits (Move innerhalb der Applikation).
                                SMSymLine FromLine = new SMSymLine();
                                FromLine.sLine = sLine;
                                FromLine.sName = arrData[1];
                                FromLine.aAction = ImportAction.Move;
                                lsPasteLines.Add(FromLine);
                            }
                            else
                            {
                                // Prüfen, ob der neue Name nicht schon existiert:
                                if (!frm.DoItForAll)
                                {
                                    if (sName.Length > 0)
                                    {
                                        iaSync = ImportAction.None;
                                        // Single quotes are doubled for the DataTable filter, and
                                        // the pattern is the target full name, made of prefix and
                                        // name.
                                        string sFilter = string.Format("FullName LIKE '{0}{1}'", sPrefix.Replace("'", "''"), sName.Replace("'", "''"));
                                        DataRow[] arrDr = m_Symbols.SymbolTable.Select(sFilter);
                                        if (arrDr.Length > 0)
                                        {
                                            // A match whose row has Deleted == 1 counts as free
                                            // and gets ReplaceShifted.
                                            if ((int)arrDr[0]["Deleted"] == 1) // gelöschter Eintrag
                                                iaSync = ImportAction.ReplaceShifted;
                                            else if (bSymbols && int.TryParse(arrData[0], out iOffset))
                                            {
                                                DataRow drTest = m_Symbols.SymbolTable.FindByID(iOffset);
                                                if (drTest != null)
                                                {
                                                    // In a same-file paste with group text present, a
                                                    // source symbol inside one of the copied groups is
                                                    // moved and counted in iAdditionalShifted. Without
                                                    // group text, a symbol already in the target group
                                                    // is moved.
                                                    if (sGroupInternal.Length > 0)
                                                    {
                                                        if (SymbolIsPartOfGroup(sGroupInternal, (string)drTest["FullName"]))
                                                        {
                                                            iAdditionalShifted++;
                                                            iaSync = ImportAction.Move;
                                                        }
                                                    }
                                                    else if (drTest != null && (int)drTest["GroupID"] == iGroupID)
                                                    {
                                                        iaSync = ImportAction.Move;
                                                        // die Zeilen werden bereits vorher entfernt
                                                    }
                                                }
                                            }
                                            // Any remaining conflict shows the existing and the
                                            // incoming symbol. Yes takes the chosen action.
                                            // Anything else clears the list and leaves the loop,
                                            // so nothing is inserted.
                                            if (iaSync == ImportAction.None)
                                            {
                                                frm.SetSymbols(
                                                    string.Format ("{0} {1} {2}", arrDr[0]["FullName"], arrDr[0]["Type"], arrDr[0]["Expression"]),
                                                     string.Format("{0}{1} {2} {3}", sPrefix, sName, arrData[2], arrData[3]), true, true);
                                                if (frm.ShowDialog() == DialogResult.Yes)
                                                {
                                                    iaSync = frm.DoAction;
                                                }
                                                else
                                                {
                                                    // Cancel als ganzes Vorgang, also ausspringen
                                                    lsPasteLines.Clear();
                                                    iaSync = ImportAction.None;
                                                    break;
                                                }
                                            }
                                        }
                                        else
                                            iaSync = ImportAction.ReplaceShifted;
                                    }
                                    else
                                    {
                                        iaSync = ImportAction.ReplaceShifted;
                                    }
                                }
                                // Wenn der Name bekannt ist und der alte Name im aktuellen Verzeichnis nicht bekannt ist:
                                if (iaSync != ImportAction.None)
                                {
                                    SMSymLine FromLine = new SMSymLine();
                                    FromLine.sLine = sLine;
                                    FromLine.aAction = iaSync;
                                    FromLine.sName = sName;
                                    lsPasteLines.Add(FromLine);
                                }
                            }
                        }
                    }
                }
                // IgnoreMessage is true only while sort positions are shifted.
                m_DB.IgnoreMessage = true;
                // Die additional shifted betreffen nur die obere Ebene. Alle die, die mit Move schon verschoben werden 
                // werden nicht zusätzlich verschoben.
                iAdditionalShifted = lsPasteLines.Count - iAdditionalShifted;
                if (iAdditionalShifted > 0)
                {
                    m_Symbols.OffsetSortIndex(iSortIndex - 1, iAdditionalShifted, iGroupID);
                    OffsetSortID (iSortID - 1, iAdditionalShifted, iGroupID);
                }
                m_DB.IgnoreMessage = false;
                foreach (SMSymLine sl in lsPasteLines)
                {
                    string sLine = sl.sLine;
                    // The target group is passed only in a same-file paste. A returned ID other
                    // than 0 is kept for selecting the pasted rows.
                    int iSymbolIndex = SymbolFromClipboard(sLine, bSymbols ? iGroupID : -1, iSortIndex, iSortID, bSymbols, 
                            sl.aAction == ImportAction.ReplaceShifted,
                            SymbolIsPartOfGroup(sGroupInternal, sl.sName), bSamePG, false);
                    if (iSymbolIndex != 0)
                        m_lSelectSymbols.Add(iSymbolIndex);
                }
                m_Symbols.ClearGroupNameList();
                SetUpdateTree(true);
                GetGrid().FreezePaint = false;
                GetGrid().EndUpdate();
                GetGrid().Invalidate();
            }
        }

        /// <summary>
        /// Testet ob der im StackList richtige Symbolname von der Gruppe abgedeckt ist oder nicht (Fall von Break von Datenbanktabellen).
        /// </summary>
        private bool SymbolIsPartOfGroup (string p_sGroup, string p_sSymbolName)
        {
            // Collects field 3 of each 5-field group line, then tests every prefix of the symbol
            // name that ends just before a '.' not at index 0. For example, "A.B.C" tests "A" and
            // "A.B". Empty group text returns false.
            if (p_sGroup.Length == 0)
                return false;
            string[] arrGroups = p_sGroup.Split('\n');
            List<string> sel = new List<string>();
            foreach (string sLine in arrGroups)
            {
                string[] arrEntry = sLine.Split('\t');
                if (arrEntry.Length == 5 && arrEntry[3].Length > 0)
                {
                    sel.Add(arrEntry[3]);
                }
            }
            for (int i = 0; i < p_sSymbolName.Length; i ++)
            {
                if (p_sSymbolName[i] == '.' && i > 0)
                {
                    if (sel.Contains(p_sSymbolName.Substring(0, i)))
                        return true;
                }
            }
            return false;
        }
    }
}
