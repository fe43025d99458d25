/*
 * Handles dragging symbols and groups onto the symbol grid, plus cell-button clicks. OnDragEnter
 * fills the drag data from the clipboard when a row move starts in the grid. OnDragOver follows
 * the row under the mouse, scrolls at the edges, shows a tooltip naming the target group and picks
 * the drop effect. OnRowsMoved turns the drop row into a group and sort position, then imports in
 * one of three ways, one of them queueing SymbolsDragDrop through BeginInvoke. SymbolsDragDrop and
 * MoveGroups re-parent symbols and groups, collecting the IDs to select in m_lSelectSymbols and
 * open groups in m_iOpenGroup.
 */
#region Using directives

using System;
using System.IO;
using System.Drawing;
using System.Data;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Tools;

using ElveRo.PG5.SymbolDB;
using ElveRo.PG5.Build;

#endregion

namespace ElveRo.PG5.SymbolManager
{
    public partial class SymbolGrid : UserControl
    {
        #region Drag and Drop

        /// <summary>
        /// Runs repeatedly while a drag hovers over the grid. The first part handles auto-scroll
        /// and the tooltip; the second part decides the effect. Any path that sets no effect leaves
        /// it as None, which refuses the drop.
        /// </summary>
        private void OnDragOver(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.None;
            // e.X and e.Y are screen coordinates, so they must be converted to client coordinates
            // before PointToRowCol can map them to a cell.
            Point ptM = gdbSyms.PointToClient(new Point(e.X, e.Y));
            int RowIndex, ColIndex;

            // bPoint is false when the point is not on a cell, but RowIndex is still used below
            // for the same-row test and for GetDataRow.
            bool bPoint = gdbSyms.PointToRowCol(ptM, out RowIndex, out ColIndex);
            // m_iTargetRow holds the row seen on the previous call. Staying on one row counts
            // calls in m_tOver instead of rebuilding the tooltip.
            if (m_iTargetRow == RowIndex) // mouse is over the same row as the last time
            {
                // Scrolls up only while the hovered row is the top visible row. RowIndex > 1 keeps
                // it from scrolling above the first data row.
                if (gdbSyms.TopRowIndex == RowIndex && RowIndex > 1)
                {
                    // The increment happens after the test. With m_tOver reset to 0, the calls
                    // that see 0, 1 and 2 do nothing and the fourth scrolls. Setting it back to 2
                    // makes every later call scroll (3 > 2), so there is a short delay and then
                    // steady scrolling.
                    if (m_tOver++ > 2)
                    {
                        m_tOver = 2;
                        // we are at the top, scroll (if we can)
                        gdbSyms.ScrollCellInView((RowIndex - 1), ColIndex);
                    }
                }
                else if (gdbSyms.ViewLayout.LastVisibleRow == RowIndex)
                {
                    // Uses the same delay-then-repeat counter as the top edge, but scrolls one row
                    // down.
                    if (m_tOver++ > 2)
                    {
                        m_tOver = 2;
                        // we are at bottom, scroll (if we can)
                        gdbSyms.ScrollCellInView((RowIndex + 1), ColIndex);
                    }
                }
            }
            else // mouse moves to a new row, so reset counter and update tooltip position
            {
                m_tOver = 0; // reset counter

                // When the row has no data row, the tooltip and m_iTargetRow stay unchanged, so
                // the next call takes this branch again.
                DataRow dr = gdbSyms.GetDataRow(RowIndex);
                StringBuilder sb = new StringBuilder();

                if (dr != null)
                {
                    // For a symbol row the tooltip shows its owning group. A ROOT row maps to -1
                    // and a GROUP row uses its own GrID, so the header names the group a drop
                    // would land in.
                    int iGroupID = (int)dr["GroupID"];

                    if (dr["Type"].ToString() == "ROOT") iGroupID = -1;
                    else if (dr["Type"].ToString() == "GROUP") iGroupID = (int)dr["GrID"];

                    // A group ID of -1, or one not found in GroupTable, is shown as "(ROOT)".
                    if (iGroupID > -1)
                    {
                        DataRow drGroup = m_Symbols.GroupTable.FindByID(iGroupID);
                        if (drGroup != null)
                            sb.Append(string.Format("{0}", drGroup["FullName"]));
                        else
                            sb.Append("(ROOT)");
                    }
                    else
                        sb.Append("(ROOT)");

                    ttInfo.Header.Text = sb.ToString();
                    ttInfo.Footer.Text = "Press ESC to cancel";

                    // Puts the tooltip 30 pixels below the cursor. It goes 30 above instead when
                    // the client Y is past the grid's Location.Y plus half its height.
                    int yAdjust = 30;
                    if (ptM.Y > (gdbSyms.Location.Y + gdbSyms.Size.Height / 2))
                        yAdjust = -30;

                    // MaxSymbolNumber is added to the screen X as a pixel offset, and the tooltip
                    // hides itself after 5000 ms.
                    spToolTip.Show(ttInfo, new Point(e.X + MaxSymbolNumber, e.Y + yAdjust), 5000);
                    m_iTargetRow = RowIndex;
                }
            }

            // The drop is refused when no symbol set is loaded. It is also refused when the set is
            // read-only and either the filter does not allow override edits or there are no
            // overrides, and when the current filter is not editable.
            if (m_Symbols == null || ((m_Symbols.ReadOnly && !Filter.EditOverrides) ||
                (m_Symbols.ReadOnly && m_Symbols.FOverride.Count == 0) || !m_Filter.Editable))
            {
                e.Effect = DragDropEffects.None;
            }
            else
            {
                // When both are present, internal symbol data (as placed by OnDragEnter) is
                // checked before plain text.
                if(e.Data.GetDataPresent("CF_PG5_INTERNAL") == true)
                {
                    // Move is offered only when the data came from this same owner file, compared
                    // without case. Data from another file gets Link.
                    bool bLocalFile = false;
                    if (e.Data.GetDataPresent("CF_PG5_FILE") == true)
                        bLocalFile = (string.Compare(m_Symbols.FOwner, e.Data.GetData("CF_PG5_FILE").ToString(),
                            StringComparison.OrdinalIgnoreCase) == 0);

                    if (bPoint && ColIndex >= 0 && RowIndex > 0)
                    {
                        // Bit value 8 in KeyState is the Ctrl key, and Ctrl forces Copy whatever
                        // the source file.
                        if ((e.KeyState & 8) == 8) e.Effect = DragDropEffects.Copy; // CTRL + Copy
                        else if (bLocalFile) e.Effect = DragDropEffects.Move;
                        else e.Effect = DragDropEffects.Link;
                    }
                    else
                        e.Effect = DragDropEffects.None;
                }
                else if (e.Data.GetDataPresent(DataFormats.Text) == true)
                {
                    // Text dropped on a column beyond the first two is accepted only if the cell
                    // is an editable field of an existing symbol row.
                    if (bPoint && ColIndex > 1 && RowIndex > 0)
                    {
                        DataRow dr = gdbSyms.GetDataRow(RowIndex);
                        string sMapping = "";
                        // Maps the grid column to its bound field to get the column's mapping
                        // name. An unmapped column leaves sMapping empty.
                        int iField = GetGrid().Binder.ColIndexToField(ColIndex);

                        if (iField > -1 && GetGrid().GridBoundColumns.Count > iField)
                            sMapping = GetGrid().GridBoundColumns[iField].MappingName;
                        // Type, ScopeID and Name columns refuse text, and so do rows whose ScopeID
                        // is DBNull. SymbolIsReadOnly decides for each symbol and column.
                        if (dr != null && sMapping != "Type" && sMapping != "ScopeID" && sMapping != "Name" && dr["ScopeID"] != DBNull.Value &&
                            !SymbolIsReadOnly((int)dr["ID"], dr["Type"].ToString(), sMapping))
                        {
                            e.Effect = DragDropEffects.Copy; // TEXT => ADD NEW SYMBOL
                        }
                        else
                            e.Effect = DragDropEffects.None;
                    }
                    else
                    {
                        // Outside those columns, text is accepted only over the row whose New
                        // field is 1, the template row for adding a symbol.
                        DataRow dr = gdbSyms.GetDataRow(RowIndex);
                        if (dr != null && (int)dr["New"] == 1)
                        {
                            e.Effect = DragDropEffects.Copy; // TEXT => ADD NEW SYMBOL
                        }
                        else
                            e.Effect = DragDropEffects.None;
                    }
                }
            }
        }

        /// <summary>
        /// Resets m_bClearCells, which OnDragEnter set, and hides the target tooltip. The null
        /// check allows a leave before the tooltip exists.
        /// </summary>
        private void OnDragLeave(object sender, EventArgs e)
        {
            m_bClearCells = false;
            if(spToolTip != null) spToolTip.Hide();
        }

        private void OnDragEnter(object sender, DragEventArgs e)
        {
            // m_bDragStarted makes the data object filled only on the first entry of a drag. The
            // clipboard contents are copied into e.Data only when the drag began as a row move in
            // the grid and not as a direct drag.
            if (gdbSyms.m_bDragStarted == false)
            {
                gdbSyms.m_bDragStarted = true;
                m_bClearCells = true;
                if (gdbSyms.InRowMove && !m_bDirectDrag)
                {
                    string data = "", sData = "", data3, sFile, sBlockName;
                    // Only the non-empty forms returned by GetClipboardData are attached to the
                    // drag data, each under its own format name.
                    bool bOK = GetClipboardData(out data, out sData, out data3, out sFile, out sBlockName);
                    if (bOK)
                    {
                        if (data3.Length > 0)
                        {
                            // LANVEREX text
                            Stream st = WriteStringToMemory(data3);
                            if (st != null) e.Data.SetData("CF_PG5_SAIASE3", st);
                        }
                        if (sData.Length > 0)
                        {
                            // internal
                            e.Data.SetData("CF_PG5_INTERNAL", sData);
                            // When internal data is attached, the m_bClearCells flag set just
                            // above is cleared again.
                            m_bClearCells = false;
                        }
                        if (data.Length > 0)
                        {
                            // text
                            e.Data.SetData(DataFormats.Text, data);
                        }
                        // The owner file travels with the data, so OnDragOver can tell a same-file
                        // drop (Move) from a drop of another file's data (Link).
                        e.Data.SetData("CF_PG5_FILE", m_Symbols.FOwner);

                        // All effects are allowed here; OnDragOver narrows them for each target
                        // cell.
                        e.Effect = DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link | DragDropEffects.Scroll;
                    }
                    else
                    {
                        e.Effect = DragDropEffects.None;
                    }
                }
            }
        }

        private void OnDragDrop(object sender, DragEventArgs e)
        {
            // A drop carrying internal data keeps the effect chosen during DragOver; every other
            // drop is set to None. This handler imports nothing itself.
            if (e.Data.GetDataPresent("CF_PG5_INTERNAL") == true)
                return;

            e.Effect = DragDropEffects.None;
        }

        /// <summary>
        /// Turns a grid row into an insertion target: group ID, block ID from the filter, and sort
        /// index and sort ID. Without a data row it returns false with group 0 and zero sort
        /// values. A GROUP row targets the start of that group, and a ROOT row targets group -1.
        /// </summary>
        private bool GetGroupID(int p_rowIndex, out int p_groupid, out int p_blockid, out int p_sortindex, out int p_sortid)
        {
            DataRow dr = gdbSyms.GetDataRow(p_rowIndex);
            p_groupid = 0;
            p_blockid = Filter.Block;
            p_sortindex = 0;
            p_sortid = 0;

            if (dr != null)
            {
                p_groupid = (int)dr["GroupID"];
                p_sortindex = (int)dr["SortIndex"];
                p_sortid = (int)dr["SortID"];

                DataTable dt = dr.Table;
                if (dr["Type"].ToString() == "GROUP")
                {
                    p_groupid = (int)dr["GrID"];
                    p_sortindex = 0;
                    p_sortid = 0;
                }
                else if (dr["Type"].ToString() == "ROOT")
                {
                    p_groupid = -1;
                    p_sortindex = 0;
                    p_sortid = 0;
                }
                else if ((int)dr["New"] == 1)
                {
                    // SymbolTemplates: take the sortindex of the previous row and add one
                    DataRow drPrv = gdbSyms.GetDataRow(p_rowIndex - 1);
                    // On the template row, the sort values become the previous row's plus one; for
                    // example, a previous SortIndex of 7 gives 8. If the previous row is a group
                    // or root header, the template row's own values are kept.
                    if (drPrv != null && drPrv["Type"].ToString() != "GROUP" && drPrv["Type"].ToString() != "ROOT")
                    {
                        p_sortindex = (int)drPrv["SortIndex"] + 1;
                        p_sortid = (int)drPrv["SortID"] + 1;
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Creates symbols from dropped plain text, one per line. The syntax check is switched on
        /// for the whole loop and off after it.
        /// </summary>
        private void OnRowsAdded(DragEventArgs e)
        {
            if(e.Data.GetDataPresent(DataFormats.Text) == true)
            {
                m_DB.EnableSyntaxCheck(true);
                string txt = e.Data.GetData(DataFormats.Text).ToString();

                // Lines are split on '\n' only; Trim removes a trailing '\r'. Each line is then
                // split on single spaces, and its first word is the default name, so an empty line
                // gives an empty name that is skipped below.
                string []p = txt.Split('\n');
                foreach (string line in p)
                {
                    string []d = line.Trim().Split(' ');
                    if (d.Length > 0)
                    {
                        // invalid symbol: not recognized by symbolreader

                        int flags = (int)Symbols.Scopes.Imported;
                        string sType = "R";
                        string sComment = "";
                        string sName = d[0];
                        string sExpression = "";

                        // A one-word line becomes an Imported symbol of type "R" with no
                        // expression or comment. Longer lines are parsed by SymReader.
                        if (d.Length > 1)
                        {
                            // valid symbol: recognized by symbolreader
                            SymReader sReader = new SymReader();
                            if (sReader.OpenString(line))
                            {
                                SymReader.ItemType type;
                                object data;
                                if (sReader.GetNextItem(out type, out data))
                                {
                                    // Only bit, byte and word symbol definitions change the
                                    // defaults. Any other item keeps the first word as name and
                                    // type "R".
                                    if (type == SymReader.ItemType.EXT_BIT_SYMBOL_DEF || 
                                        type == SymReader.ItemType.EXT_BYTE_SYMBOL_DEF || 
                                        type == SymReader.ItemType.EXT_WORD_SYMBOL_DEF)
                                    {
                                        SymReader.SymDecl sym = (SymReader.SymDecl)data;

                                        flags = (int)Symbols.Scopes.Imported;
                                        // The Public flag takes priority over Private; when
                                        // neither is set the scope stays Imported.
                                        if ((sym.Flags & F_SYM.F_PUBLIC) != 0)
                                            flags = (int)Symbols.Scopes.Public;
                                        else if ((sym.Flags & F_SYM.F_PRIVATE) != 0)
                                            flags = (int)Symbols.Scopes.Local;

                                        // A DEFINITION gets an empty type string. Then only the
                                        // first matching flag refines the type: a RAM "DB" becomes
                                        // "DB RAM", a volatile BIT "F VOL", a DEFINITION with
                                        // local precision "CONST", and a REAL kept as float "R
                                        // FLOAT".
                                        sType = (sym.Type == DataType.DEFINITION) ? "" : Utils.GetDataTypeString(sym.Type);
                                        if ((sym.Flags & F_SYM.F_RAM) != 0)
                                        {
                                            if (sType == "DB") sType = "DB RAM";
                                            else if (sType == "TEXT") sType = "TEXT RAM";
                                        }
                                        else if ((sym.Flags & F_SYM.F_VOLATILE) != 0 && sym.Type == DataType.BIT)
                                            sType = "F VOL";
                                        else if ((sym.Flags & F_SYM.F_USE_LOCAL_PRECISION) != 0 && sym.Type == DataType.DEFINITION)
                                            sType = "CONST";
                                        else if ((sym.Flags & F_SYM.F_REAL_AS_FLOAT) != 0 && sym.Type == DataType.REAL)
                                            sType = "R FLOAT";

                                        sComment = sym.sComment;
                                        sName = sym.sName;
                                        sExpression = sym.sExpression;
                                    }
                                }
                            }
                        }

                        if (sName.Length > 0)
                        {
                            // Single quotes are doubled for the filter expression. When a symbol
                            // with that FullName already exists, it is selected instead of being
                            // added again.
                            DataRow [] rows = m_Symbols.SymbolTable.Select(string.Format("FullName LIKE '{0}'", sName.Replace("'", "''")));
                            if (rows.Length == 0)
                                m_DB.AddSymbol(sName, sType, sExpression, "", sComment, flags, -1, false);
                            else
                                SelectSymbolFromID((int)rows[0]["ID"]);
                        }
                    }
                }
                m_DB.EnableSyntaxCheck(false);
            }
        }
        
        /// <summary>
        /// Handles a drop of rows onto the grid. A drop onto the source row does nothing. Otherwise
        /// it works out the target group and sort position, imports the data and then refreshes the
        /// grid.
        /// </summary>
        private void OnRowsMoved(DragEventArgs e)
        {
            m_Symbols.SyntaxCheck = true;

            Point ptM = gdbSyms.PointToClient(new Point(e.X, e.Y)); // CELL IN
            int iRow;

            int iColIndex;
            bool bPoint = gdbSyms.PointToRowCol(ptM, out iRow, out iColIndex);
            if (bPoint && iColIndex >= 0 && iRow > 0)
            {
                if (gdbSyms.DragSourceRow == iRow)
                    return;
                bool bInvalidRead = false;
                // Marks an undo step of kind Drop before any table is changed.
                m_Symbols.SetUndoStep(UndoStep.Drop);
                m_lSelectSymbols.Clear();

                DataRow dr = gdbSyms.GetDataRow(iRow);
                if (dr != null)
                {
                    gdbSyms.FreezePaint = true;
                    // Maps the drop row to a target the same way as GetGroupID, reading the row's
                    // own sort values for a symbol row.
                    int iGroupID = (int)dr["GroupID"], iSortIndex = (int)dr["SortIndex"], iSortID = (int)dr["SortID"];
                    if (dr["Type"].ToString() == "GROUP") { iGroupID = (int)dr["GrID"]; iSortIndex = 0; iSortID = 0; }
                    else if (dr["Type"].ToString() == "ROOT") { iGroupID = -1; iSortIndex = 0; iSortID = 0; }

                    bool bAppend = false;
                    // A drop on the template row appends after the group's last symbol. This sets
                    // bAppend, so existing sort positions are not shifted below.
                    if ((int)dr["New"] == 1)
                    {
                        bAppend = true;
                        // SymbolTemplates: take the sortindex of the last symbol and add one
                        GetLastSortIndex(iGroupID, out iSortID, out iSortIndex);
                    }

                    if (e.Data.GetDataPresent("CF_PG5_INTERNAL"))
                    {
                        string internaldata = (string)e.Data.GetData("CF_PG5_INTERNAL");
                        // The first line of internal data names its source. It is compared with
                        // the owner file, then with the project name, to choose one of three
                        // import paths.
                        string [] lines = internaldata.Split('\n');
                        string groups = string.Empty;

                        if (e.Data.GetDataPresent("CF_PG5_GRINTERNAL"))
                            groups = (string)e.Data.GetData("CF_PG5_GRINTERNAL");

                        if (lines[0] == m_Symbols.FOwner)
                        {
                            DataTable dt = dr.Table;
                            if (dr["Type"].ToString() == "GROUP")
                            {
                                iGroupID = (int)dr["GrID"];
                                GetNextLevel(dt, false);
                                iSortIndex = 0;
                            }
                            else if (dr["Type"].ToString() == "ROOT") { iGroupID = -1; iSortIndex = 0; }

                            // For an insert, the group's existing sort indices and sort IDs are
                            // shifted by lines.Length, the count of dropped lines including the
                            // header line. IgnoreMessage is set while this happens.
                            if(!bAppend)
                            {
                                m_DB.IgnoreMessage = true;
                                m_Symbols.OffsetSortIndex(iSortIndex - 1, lines.Length, iGroupID);
                                OffsetSortID(iSortID - 1, lines.Length, iGroupID);
                                m_DB.IgnoreMessage = false;
                            }
                            // The move or copy itself runs later on the control's thread through
                            // BeginInvoke. The arguments follow SymbolsDragDrop's order, so
                            // iSortIndex goes to sortid and iSortID to sortix.
                            DoDropSymbols del = new DoDropSymbols(this.SymbolsDragDrop);
                            this.BeginInvoke(del, new object[] { e.Effect, internaldata, groups, iGroupID, iSortIndex, iSortID });
                        }
                        else if (lines[0] == m_Symbols.m_sProject)
                        {
                            // from a different project
                            GetLastSortIndex(-1, out iSortIndex, out iSortID);
                            // Lines with exactly InternalFields tab-separated columns are
                            // imported: column 11 is the full name, 2 the type, 3 the expression
                            // and 4 the comment. New symbols are Public and placed in the filter's
                            // block.
                            foreach (string s in lines)
                            {
                                string [] parts1 = s.Split('\t');
                                if (parts1.Length == InternalFields)
                                {
                                    DataRow[] found = m_Symbols.SymbolTable.Select(string.Format("FullName LIKE '{0}'", parts1[11].Replace("'", "''")));
                                    if (found.Length == 0)
                                    {
                                        DataRow drNew = m_Symbols.SymbolTable.NewRow();
                                        drNew["SortID"] = iSortIndex++;
                                        drNew["SortIndex"] = iSortID++;
                                        drNew["BlockID"] = Filter.Block;
                                        drNew["ScopeID"] = (int)Symbols.Scopes.Public;
                                        drNew["Type"] = parts1[2];
                                        drNew["Expression"] = parts1[3];
                                        drNew["Comment"] = parts1[4];
                                        drNew["Deleted"] = 1;
                                        m_DB.SetRowField(m_Symbols, m_Symbols.SymbolTable, ref drNew, parts1[11], "FullName");
                                        m_Symbols.SymbolTable.Rows.Add(drNew);
                                        drNew["Deleted"] = 0;
                                        m_lSelectSymbols.Add((int)drNew["ID"]);
                                    }
                                    else if (found.Length == 1 && (int)found[0]["Deleted"] == 1 && (int)found[0]["ScopeID"] == (int)Symbols.Scopes.Public)
                                    {
                                        m_Symbols.ResetGroupDeleted((int)found[0]["GroupID"]);
                                        found[0]["Deleted"] = 0;
                                    }
                                    else
                                    {
                                        bInvalidRead = true;
                                        m_DB.SendErrorMessage((int)SymbolErrors.NameExists, parts1[11] , (int)found[0]["ID"]);
                                    }
                                }
                            }
                            // Sets iRow to -1, so RefreshNode below gets -1 instead of the drop
                            // row.
                            iRow = -1;
                        }
                        else
                        {
                            // other file formats e.g.(Homegrown, ...)
                            m_bDisableUpdate = true;
                            GetLastSortIndex(-1, out iSortIndex, out iSortID);
                            int newID;
                            foreach (string s in lines)
                            {
                                // Each line goes to SymbolFromClipboard with group -1 and sort
                                // positions one past the last. A non-zero result is the new
                                // symbol's ID, which is queued for selection. m_bDisableUpdate is
                                // held true for the whole loop.
                                newID = SymbolFromClipboard(s, -1, iSortIndex + 1, iSortID + 1, false, false, false, false, true);
                                if(newID != 0) m_lSelectSymbols.Add(newID);
                            }
                            m_Symbols.ClearGroupNameList();
                            m_bDisableUpdate = false;
                        }
                    }
                    else if (e.Data.GetDataPresent("CF_PG5_GRINTERNAL"))
                    {
                        // Groups
                        string groups = (string)e.Data.GetData("CF_PG5_GRINTERNAL");
                        // When only group data is dragged, the groups are moved under the target
                        // group.
                        MoveGroups(groups, iGroupID);
                    }

                    // update source row, due to group-change
                    RefreshNode(iRow);
                    RestoreExpandedState(null);
                    gdbSyms.FreezePaint = false;
                    gdbSyms.Invalidate();

                    // Collects the distinct non-root groups of the selected symbols and opens each
                    // one, so the placed symbols show in the tree.
                    List<int> groupids = new List<int>();
                    foreach (int symid in m_lSelectSymbols)
                    {
                        DataRow drSym = m_Symbols.SymbolTable.FindByID(symid);
                        if (drSym != null)
                        {
                            int groupid = (int)drSym["GroupID"];
                            if (groupid != -1 && !groupids.Contains((int)drSym["GroupID"]))
                                groupids.Add((int)drSym["GroupID"]);
                        }
                    }
                    foreach (int id in groupids)
                        OpenGroup(id);

                    //BeginInvoke method will queue the delegate to be invoked on the thread that the control’s underlying window handle was created on.
                    BeginInvoke(new VoidFunction(RestoreEditingPosition));
                    // The status bar warning is shown once, after all lines, however many name
                    // clashes occurred.
                    if (bInvalidRead) m_DB.SendToStatusBar("SYMBOLEXISTS", true);
                }
            }
            m_Symbols.SyntaxCheck = false;
        }

        //always call from main thread and you need to add parameter for each variable that you update.
        public void SymbolsDragDrop(DragDropEffects p_effect, string p_data, string p_sGroup, int id, int sortid, int sortix)
        {
            m_Symbols.SyntaxCheck = true;
            m_Symbols.SetUndoStep(UndoStep.Drop);
            m_DB.SendToStatusBar("WORKING", false);
            SetUpdateTree(false);
            m_DB.EnableUpdate(false);
            int cnt = 0;
            string txt = p_data;
            string[] lines = txt.Split('\n');
            string strGrp = "";
            DataRow drGrp = m_Symbols.GroupTable.FindByID(id);
            if (drGrp != null)
            {
                strGrp = drGrp["FullName"].ToString();
            }
            m_lSelectSymbols.Clear();
            m_DB.EnableCloseSymbolChanged = false;
            // Only data whose first line is this owner file is processed. cnt counts every line,
            // including the header and malformed lines, so line n gets sortid + n; the third line
            // (cnt 2) gets sortid + 2.
            if (lines[0] == m_Symbols.FOwner)
            {
                foreach (string s in lines)
                {
                    string[] parts = s.Split('\t');
                    if (parts.Length == InternalFields)
                    {
                        int symid = 0;
                        int.TryParse(parts[0], out symid);
                        DataRow drSym = m_Symbols.SymbolTable.FindByID(symid);
                        if (drSym != null)
                        {
                            if (p_effect == DragDropEffects.Move)
                            {
                                // Symbols that lie inside a dragged group are skipped here,
                                // because MoveGroups at the end moves them with their group.
                                if (!SymbolIsPartOfGroup(p_sGroup, parts[11]))
                                {
                                    // In list view the group is kept and only the sort positions
                                    // change.
                                    if (!gdbSyms.m_bListView)
                                    {
                                        int groupID = id;
                                        // The text before the last dot of parts[1] becomes a
                                        // subgroup under the target group. Target "Main" with
                                        // "Io.Start" gives "Main.Io"; with no target name it gives
                                        // "Io". AddGroupI returns the ID used as the new parent.
                                        int i = parts[1].LastIndexOf('.');
                                        if (i > 0)
                                        {
                                            string subgrp = string.Format("{0}.{1}", strGrp, parts[1].Substring(0, i));
                                            if (strGrp.Length == 0)
                                                subgrp = string.Format("{0}", parts[1].Substring(0, i));
                                            groupID = m_Symbols.AddGroupI(subgrp, "", -1, false, false, false, true);
                                        }
                                        if ((int)drSym["GroupID"] != groupID)
                                        {
                                            // Looks for a name clash in the destination among
                                            // symbols that are not deleted. An unnamed symbol
                                            // skips this query and may move only to root (-1);
                                            // elsewhere it raises EditorErrors.Action.
                                            DataRow[] rows = null;
                                            if (drSym["Name"].ToString().Length > 0)
                                                rows = m_Symbols.SymbolTable.Select(
                                                string.Format("Name LIKE '{0}' and GroupID={1} AND Deleted = 0", drSym["Name"].ToString().Replace("'", "''"), groupID));
                                            if (rows == null || rows.Length == 0)
                                            {
                                                RefreshGroup((int)drSym["GroupID"]);
                                                if (drSym["Name"].ToString().Length > 0 || groupID == -1)
                                                {
                                                    drSym["GroupID"] = groupID;
                                                }
                                                else if (drSym["Name"].ToString().Length == 0)
                                                {
                                                    m_DB.SendErrorMessage((int)EditorErrors.Action, "", 0);
                                                }
                                            }
                                            else
                                            {
                                                // On a clash, NameExists is reported with the full
                                                // target name. The symbol keeps its group but is
                                                // still selected and renumbered.
                                                DataRow drg = m_Symbols.GroupTable.FindByID(groupID);
                                                if (drg != null || groupID == -1)
                                                {
                                                    string sn = groupID == -1 ?
                                                        drSym["Name"].ToString() :
                                                        string.Format("{0}.{1}", drg["FullName"].ToString(), drSym["Name"].ToString());

                                                    m_DB.SendErrorMessage((int)SymbolErrors.NameExists, sn, 0);
                                                }
                                            }
                                        }
                                        m_lSelectSymbols.Add((int)drSym["ID"]);
                                    }
                                    drSym["SortIndex"] = (int)(sortid + cnt);
                                    drSym["SortID"] = (int)(sortix + cnt);
                                }
                            }
                            else if (p_effect == DragDropEffects.Copy)
                            {
                                int newID = SymbolFromClipboard(s, id, sortid + cnt, sortix + cnt, true, false, 
                                    SymbolIsPartOfGroup(p_sGroup, parts[11]), false, false);
                                m_lSelectSymbols.Add(newID);

                            }
                        }
                    }
                    cnt++;
                }
                m_Symbols.ClearGroupNameList();
            }

            // In Move mode outside list view, dragged groups are moved after the symbols.
            if (p_effect == DragDropEffects.Move && !gdbSyms.m_bListView)
                MoveGroups(p_sGroup, id);

            m_DB.EnableUpdate(true);
            SetUpdateTree(true);
            m_DB.EnableCloseSymbolChanged = true;
            m_Symbols.SyntaxCheck = false;
            BeginInvoke(new VoidFunction(RestoreEditingPosition));
            m_DB.SendToStatusBar("READY", false);
        }

        /// <summary>
        /// Each line has five tab-separated fields: field 1 is the group ID, field 2 is "1" for
        /// groups to move, and field 4 is a bool open state. Moving a group into itself or into one
        /// of its descendants only shows INVALIDTARGET.
        /// </summary>
        public void MoveGroups(string p_sGroup, int id)
        {
            //Move Groups first
            string[] glines = p_sGroup.Split('\n');
            foreach (string gl in glines)
            {
                string[] gparts = gl.Split('\t');
                if (gparts.Length == 5)
                {
                    int brid = 0;
                    int.TryParse(gparts[1], out brid);
                    if (gparts[2] == "1")
                    {
                        if (!IsChildOf(brid, id) && brid != id)
                        {
                            DataRow drbr = m_Symbols.GroupTable.FindByID(brid);
                            DataRow[] rws = new DataRow[0];
                            // Any exception from Select leaves rws empty, and that is treated as
                            // no clash.
                            try
                            {
                                rws = m_Symbols.GroupTable.Select(string.Format("Name LIKE '{0}' and GroupID={1}", drbr["Name"].ToString().Replace("'", "''"), id));
                            }
                            catch { }
                            // The group is re-parented only if no group of the same name exists
                            // under the target and it is not already there. A clash reports
                            // GroupNameExists with the target's full name.
                            if (rws.Length == 0)
                            {
                                if (drbr != null && (int)drbr["GroupID"] != id)
                                {
                                    RefreshGroup((int)drbr["GroupID"]);
                                    drbr["GroupID"] = id;
                                }
                            }
                            else
                            {
                                DataRow drg = m_Symbols.GroupTable.FindByID(id);
                                if (drg != null || id == -1)
                                {
                                    string sn = id == -1 ? drbr["Name"].ToString() : string.Format("{0}.{1}", drg["FullName"].ToString(), drbr["Name"].ToString());
                                    m_DB.SendErrorMessage((int)SymbolErrors.GroupNameExists, sn, 0);
                                }
                            }
                        }
                        else
                            m_DB.SendToStatusBar("INVALIDTARGET", true);
                    }
                    // The open state is recorded in m_iOpenGroup for every valid line, whether or
                    // not the group moved.
                    bool bOpen = false;
                    if(  bool.TryParse(gparts[4], out bOpen) && bOpen) m_iOpenGroup.Add(brid);

                }
            }
        }

        /// <summary>
        /// Walks the GroupID parent chain up from idChild. It returns true when idGroup is found,
        /// and false at the root (-1) or at a missing row. For the chain 7 → 4 → -1, IsChildOf(4,
        /// 7) is true and IsChildOf(9, 7) is false.
        /// </summary>
        private bool IsChildOf(int idGroup, int idChild)
        {
            DataRow dr = m_Symbols.GroupTable.FindByID(idChild);
            if (dr != null)
            {
                if ((int)dr["GroupID"] == idGroup)
                    return true;
                else if ((int)dr["GroupID"] == -1)
                    return false;
                else
                    return IsChildOf(idGroup, (int)dr["GroupID"]);
            }
            return false;
        }

        #endregion

        private void gdbSyms_SizeChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// m_lSelection is cleared for every click. Clicks in the Type and ScopeID columns stop
        /// there. Other columns clear the selection, move the current cell to the clicked one if it
        /// is in bounds, and activate its button with the dropdown allowed.
        /// </summary>
        private void GridCellButtonClicked(object sender, GridCellButtonClickedEventArgs e)
        {
            int iField = gdbSyms.Binder.ColIndexToField(e.ColIndex);
            string sMap = gdbSyms.GridBoundColumns[iField].MappingName;
            m_lSelection = null;
            if (sMap != "Type" && sMap != "ScopeID")
            {
                gdbSyms.Selections.Clear();
                gdbSyms.CurrentCell.MoveTo(e.RowIndex, e.ColIndex, GridSetCurrentCellOptions.OnlyIfInBounds);
                m_bHideDropDown = false;
                ActivateButton(e.RowIndex, e.ColIndex);
            }
        }
    }
}
