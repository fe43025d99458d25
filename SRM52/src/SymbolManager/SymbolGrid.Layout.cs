/*
 * Manages the layout and refreshing of the hierarchical symbol grid and adds new symbol and group
 * rows to the backing symbol and group tables. Column order, widths and hidden flags are
 * serialized as a "name:width:hidden" list separated by commas. That list is written to a per-user
 * file and to the database, and read back through LoadColumns and InitFromConfigString into
 * RestoreLayout. While RestoreLayout applies a layout it sets m_bDisableResizeEvent, so the width
 * and hide events that feed SaveColumns do not write the layout straight back. Group refreshes are
 * either queued in m_GroupList or posted to RefreshGroupAsync with BeginInvoke. In
 * RefreshGroupAsync, the IDs -2 and -3 bracket a batch, so several nodes reload inside one
 * BeginUpdate/EndUpdate pair.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms;
using ElveRo.PG5.SymbolDB;
using Syncfusion.Windows.Forms.Tools;

namespace ElveRo.PG5.SymbolManager
{
    public partial class SymbolGrid : UserControl
    {
        /// <summary>
        /// Builds a symbol row from p_dr through UpdateSymbolFromTable and returns the ID the row
        /// holds after it has been added. It returns 0 and adds nothing when UpdateSymbolFromTable
        /// reports false. SortIndex is taken from ID only after Rows.Add, so it gets the value the
        /// table holds once the row is inserted.
        /// </summary>
        private int NewSymbol(DataRow p_dr)
        {
            DataRow dr = m_Symbols.SymbolTable.NewRow();
            if (UpdateSymbolFromTable(p_dr, dr))
            {
                // The insertion flag is set before Rows.Add, so it is already in place when the
                // row enters the table.
                m_Symbols.SetIsInsertion(true);
                m_Symbols.SymbolTable.Rows.Add(dr);
                // OriginalName is copied only when FullName is not DBNull; otherwise it keeps
                // whatever value NewRow gave it.
                if (dr["FullName"] != System.DBNull.Value)
                    dr["OriginalName"] = dr["FullName"];
                // When FUserSymbol is on, it is switched off only around the SortIndex assignment
                // and then set back to true. Both branches store the same value.
                if (m_Symbols.FUserSymbol)
                {
                    m_Symbols.FUserSymbol = false;
                    dr["SortIndex"] = dr["ID"];
                    m_Symbols.FUserSymbol = true;
                }
                else
                    dr["SortIndex"] = dr["ID"];

                // The cast assumes ID is a non-null int once the row has been added.
                return (int)dr["ID"];
            }
            return 0;
        }

        /// <summary>
        /// Adds a group row, then writes the new group's ID back into the source row p_dr as both
        /// ID and GrID. m_bUpdate is false for the duration of the insert.
        /// </summary>
        private void NewGroup(DataRow p_dr)
        {
            m_bUpdate = false;
            DataRow dr = m_Symbols.GroupTable.NewRow();
            // UpdateGroup runs before Rows.Add, so the FullName it reads belongs to the new row
            // while it is still detached.
            UpdateGroup(p_dr, dr);
            m_Symbols.GroupTable.Rows.Add(dr);
            p_dr["ID"] = dr["ID"];
            p_dr["GrID"] = dr["ID"];
            m_bUpdate = true;
        }

        private void UpdateGroup(DataRow p_dr, DataRow p_tr)
        {
            p_tr["Name"] = p_dr["Name"];
            // The trailing dot marks the selection as a group. ActivateNextCell strips the dot and
            // searches GroupTable instead of SymbolTable. For example, FullName "Motor" gives
            // "Motor.".
            m_sSelectedSymbol = string.Format("{0}.", p_tr["FullName"]);
        }

        /// <summary>
        /// Creates a row in p_dt that carries only the ID of p_dr. If Rows.Add throws, the message
        /// is shown and the row is still returned, even though it was not added.
        /// </summary>
        private DataRow AddRowToTable(DataRow p_dr, DataTable p_dt)
        {
            DataRow dr = p_dt.NewRow();
            dr["ID"] = p_dr["ID"];
            try
            {
                p_dt.Rows.Add(dr);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return dr;
        }

        /// <summary>
        /// Maps the hierarchy level of the record at p_iRowIndex to the table with the same index
        /// in the DataSet behind the grid. The record at level 0 maps to Tables[0], level 1 to
        /// Tables[1], and so on. Returns null when no record state exists at that row. The cast
        /// requires the bound list to be a DataViewManager.
        /// </summary>
        private DataTable GetDataTable(int p_iRowIndex)
        {
            GridBoundRecordState grs = GetGrid().Binder.GetRecordStateAtRowIndex(p_iRowIndex);
            if (grs == null) return null;
            CurrencyManager manager = (CurrencyManager)this.BindingContext[gdbSyms.DataSource];
            DataViewManager dvManager = (DataViewManager)manager.List;
            DataSet dataSet = dvManager.DataSet;
            return dataSet.Tables[grs.LevelIndex];
        }

        // Event handlern
        private void Model_ColsMoving(object sender, Syncfusion.Windows.Forms.Grid.GridRangeMovingEventArgs e)
        {
            // Any move whose source or target is below column 5 is cancelled, so the first five
            // column positions can neither be moved nor receive another column.
            if (e.From < 5 || e.Target < 5)
                e.Cancel = true;
        }

        private void gdbSyms_ResizingColumns(object sender, Syncfusion.Windows.Forms.Grid.GridResizingColumnsEventArgs e)
        {
            // Column 0 cannot be resized by the user. The method still continues, so the
            // editor-closing and double-click steps below run anyway.
            if (e.Columns.Left == 0)
                e.Cancel = true;
            if (e.Reason == GridResizeCellsReason.Cancel) return;

            // An open cell editor is closed before any sizing happens.
            if (gdbSyms.CurrentCell != null && gdbSyms.CurrentCell.IsEditing) CloseEditing();

            // On a double-click the column is fitted to its content, and column 2 gets 50 pixels
            // more than the fitted width. The event is then cancelled so the grid does not apply
            // its own double-click sizing on top.
            if (e.Reason == GridResizeCellsReason.DoubleClick)
            {
                gdbSyms.Model.ColWidths.ResizeToFit(GridRangeInfo.Col(e.Columns.Left));
                if (e.Columns.Left == 2)
                    gdbSyms.Model.ColWidths[e.Columns.Left] = gdbSyms.Model.ColWidths[e.Columns.Left] + 50;

                gdbSyms.Refresh();
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Saving needs m_Settings, because SaveColumns compares against m_Settings.Cols. Saving is
        /// suppressed while RestoreLayout is applying widths.
        /// </summary>
        private void Model_ColWidthsChanged(object sender, Syncfusion.Windows.Forms.Grid.GridRowColSizeChangedEventArgs e)
        {
            if (m_Settings != null && !m_bDisableResizeEvent)
                SaveColumns();
        }

        private void Model_ColsHidden(object sender, Syncfusion.Windows.Forms.Grid.GridRowColHiddenEventArgs e)
        {
            if (m_Settings != null && !m_bDisableResizeEvent)
                SaveColumns();
            // Each toolbar toggle is checked exactly when its column is visible. This keeps the
            // four toggles consistent after any column is hidden or shown.
            tsShowComment.CheckState = gdbSyms.Model.Cols.Hidden["Comment"] ? CheckState.Unchecked : CheckState.Checked;
            tsShowScope.CheckState = gdbSyms.Model.Cols.Hidden["ScopeID"] ? CheckState.Unchecked : CheckState.Checked;
            tsShowTags.CheckState = gdbSyms.Model.Cols.Hidden["Tags"] ? CheckState.Unchecked : CheckState.Checked;
            tsShowAddress.CheckState = gdbSyms.Model.Cols.Hidden["Address"] ? CheckState.Unchecked : CheckState.Checked;
        }

        private void Model_ColsHiding(object sender, Syncfusion.Windows.Forms.Grid.GridRowColHidingEventArgs e)
        {
            // Every column in the From..To range is checked. Indices outside GridBoundColumns are
            // ignored, and the hide is cancelled if the range contains the Expression column, so
            // that column cannot be hidden.
            for (int i = e.From; i <= e.To; i++)
            {
                if (gdbSyms.GridBoundColumns.Count > i && i > -1 && gdbSyms.GridBoundColumns[i].MappingName == "Expression")
                    e.Cancel = true;
            }
        }
        #region grid configuration methods
        /// <summary>
        /// Produces one "MappingName:width:hidden" entry per bound column, in column order, for
        /// example "Name:120:False,Comment:200:True". The hidden flag is written as True or False,
        /// which bool.TryParse reads back. The trailing comma is removed, and an empty string is
        /// returned when there are no columns.
        /// </summary>
        public string GetConfigString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (GridBoundColumn gbc in GetGrid().Binder.InternalColumns)
            {
                sb.Append(string.Format("{0}:{1}:{2},", gbc.MappingName, gdbSyms.Model.ColWidths[gbc.MappingName], gdbSyms.Model.Cols.Hidden[gbc.MappingName]));
            }
            if (sb.Length > 0)
                return sb.ToString().Remove(sb.ToString().Length - 1);
            return "";
        }

        /// <summary>
        /// A null string is accepted and changes nothing, returning true. If any entry does not
        /// split into exactly three parts, the whole string is rejected and nothing is applied. An
        /// empty string becomes one entry with one part, so it returns false.
        /// </summary>
        public bool InitFromConfigString(string p_sInit)
        {
            bool bOk = true;
            if (p_sInit != null)
            {
                string[] sCols = p_sInit.Split(',');
                string[] Layout = new string[sCols.Length];
                int[] LayWidth = new int[sCols.Length];
                bool[] LayHidden = new bool[sCols.Length];
                int index = 0;
                try
                {
                    foreach (string s in sCols)
                    {
                        string[] sLa = s.Split(':');
                        if (sLa.Length == 3)
                        {
                            Layout[index] = sLa[0];
                            int nWid = MaxSymbolNumber;
                            int.TryParse(sLa[1], out nWid);
                            LayWidth[index] = nWid;
                            bool bHid = true;
                            bool.TryParse(sLa[2], out bHid);
                            LayHidden[index] = bHid;
                            index++;
                        }
                        else
                        {
                            bOk = false;
                            break;
                        }
                    }
                }
                catch { bOk = false; }
                if (bOk)
                {
                    // A full column rebuild is requested only when the column names or their order
                    // differ from the current m_Layout, or when there is no m_Layout yet. When
                    // only widths or hidden flags differ, RestoreLayout just applies those.
                    bool bAll = !CompareStringArrays(Layout, m_Layout);
                    m_Layout = Layout;
                    m_LayHidden = LayHidden;
                    m_LayWidth = LayWidth;
                    RestoreLayout(bAll);
                    // m_sLayout is set from what the grid actually shows after restoring.
                    // SaveColumns then writes only when a later grid state differs from it.
                    m_sLayout = GetConfigString();
                }
            }
            return bOk;
        }

        /// <summary>
        /// Returns true only when both arrays are non-null, have the same length and hold equal
        /// strings at every index. The comparison is case-sensitive, so "Name" and "name" count as
        /// different.
        /// </summary>
        private bool CompareStringArrays(string[] p_LayA, string[] p_LayB)
        {
            if (p_LayA != null && p_LayB != null && p_LayA.Length == p_LayB.Length)
            {
                for (int i = 0; i < p_LayA.Length; i++)
                {
                    if (p_LayA[i] != p_LayB[i]) return false;
                }
                return true;
            }
            return false;
        }

        private void SaveColumns()
        {
            // The file name depends on whether the database is an import database, so the import
            // view and the normal view keep separate layouts.
            string sPath = string.Format("{0}\\SRM52layout.saialay", m_sUserLocalDir);
            if (m_DB != null && m_DB.ImportDB)
                sPath = string.Format("{0}\\SImp52layout.saialay", m_sUserLocalDir);
            string sLayout = GetConfigString();
            // Nothing is written when the new string equals the cached one, ignoring case. If the
            // same width change raises the event twice, only the first event writes.
            if (string.Compare(sLayout, m_sLayout, StringComparison.OrdinalIgnoreCase) != 0)
            {
                m_sLayout = sLayout;
                // An empty layout, or one identical to m_Settings.Cols, updates the cache but is
                // not written to the file or the database.
                if (sLayout.Length > 0 && sLayout != m_Settings.Cols)
                {
                    // A missing directory is created first. A failure is only shown to the user,
                    // and the Exists check below then skips the file write.
                    if (!Directory.Exists(m_sUserLocalDir))
                    {
                        try
                        {
                            Directory.CreateDirectory(m_sUserLocalDir);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                        }
                    }
                    if (Directory.Exists(m_sUserLocalDir))
                    {
                        try
                        {
                            TextWriter tw = new StreamWriter(sPath);
                            tw.WriteLine(sLayout);
                            tw.Flush();
                            tw.Close();
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                        }
                    }
                    // The database copy is updated even if the file write failed.
                    if (m_DB != null)
                        m_DB.SetGridLayout(sLayout);
                }
            }
        }

        /// <summary>
        /// The per-user file is preferred, and the copy in the application start-up directory is
        /// used when it is absent. Only the first line is read. If reading fails, sText stays empty
        /// and InitFromConfigString rejects it, leaving the layout unchanged.
        /// </summary>
        private void LoadColumns()
        {
            string sLay = "SRM52layout.saialay";
            if (m_DB != null && m_DB.ImportDB)
                sLay = "SImp52layout.saialay";
            string sPath = string.Format("{0}\\{1}", m_sUserLocalDir, sLay);
            if (!File.Exists(sPath))
                sPath = string.Format("{0}\\{1}", Application.StartupPath, sLay);
            if (File.Exists(sPath))
            {
                string sText = "";
                try
                {
                    TextReader tr = new StreamReader(sPath);
                    sText = tr.ReadLine();
                    tr.Close();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
                InitFromConfigString(sText);
            }
        }
        #endregion
        private void SymbolGrid_Resize(object sender, EventArgs e)
        {
            // Only the control's width is stored in the settings.
            if (m_Settings != null)
                m_Settings.Size = Width;
        }

        /// <summary>
        /// Captures the current column names, widths and hidden flags into the parallel m_Layout,
        /// m_LayWidth and m_LayHidden arrays, matched by index, for RestoreLayout to apply later.
        /// Nothing is captured without a database or when it is an import database.
        /// </summary>
        private void SaveLayout()
        {
            if (m_DB == null || m_DB.ImportDB) return;
            // erst einmal alle Grid-Einstellungen sichern
            ArrayList alLayout = new ArrayList();
            foreach (GridBoundColumn gbc in GetGrid().Binder.InternalColumns)
            {
                alLayout.Add(gbc.MappingName);
            }
            m_Layout = new string[alLayout.Count];
            m_LayWidth = new int[alLayout.Count];
            m_LayHidden = new bool[alLayout.Count];
            for (int i = 0; i < alLayout.Count; i++)
            {
                string sCol = alLayout[i].ToString();
                m_Layout[i] = sCol;
                m_LayWidth[i] = gdbSyms.Model.ColWidths[sCol];
                m_LayHidden[i] = gdbSyms.Model.Cols.Hidden[sCol];
            }
        }

        private void RestoreLayout(bool p_bAll)
        {
            // wichtig, damit kein Fehler nach drag'n'drop kommt, denn es wird ein event gefeuert
            if (gdbSyms.Model.ColCount == 0) return;
            // Suppresses SaveColumns while the widths and hidden flags below are changed. The flag
            // is cleared at the end of the method.
            m_bDisableResizeEvent = true;
            gdbSyms.SuspendLayout();
            gdbSyms.FreezePaint = true;
            if (m_Layout != null)
            {
                // For a full rebuild, the expanded state is saved and the bound columns are
                // cleared and re-initialised. The root and then each child level, from index 1,
                // are laid out in m_Layout order. Everything is then collapsed and re-expanded
                // from the saved state. m_bReorder blocks Model_ColsMoved from reacting to these
                // programmatic moves.
                if (p_bAll)
                {
                    m_bReorder = true;
                    SaveExpandedState(null);
                    gdbSyms.Model.SuspendChangeEvents();
                    if (gdbSyms.GridBoundColumns.Count > 0)
                    {
                        gdbSyms.GridBoundColumns.Clear();
                        gdbSyms.Binder.InitializeColumns();
                    }
                    gdbSyms.Binder.LayoutColumns(m_Layout);
                    gdbSyms.BeginUpdate();
                    int nLevels = GetGrid().Binder.HierarchyLevelCount;
                    for (int i = 1; i < nLevels; i++)
                    {
                        GridHierarchyLevel ghl = GetGrid().Binder.GetHierarchyLevel(i);
                        ghl.LayoutColumns(m_Layout);
                    }
                    gdbSyms.EndUpdate(true);
                    SetColumnHeaderText();
                    gdbSyms.Model.ResumeChangeEvents();
                    m_bReorder = false;
                    // m_bUserCollapse is false while collapsing, so this CollapseAll is not
                    // handled as a user action.
                    m_bUserCollapse = false;
                    gdbSyms.CollapseAll();
                    m_bUserCollapse = true;
                    RestoreExpandedState(null);
                }
            }
            // Widths and hidden flags are applied only when all three arrays exist and have the
            // same length, so a mismatched snapshot is skipped rather than partly applied.
            if (m_Layout != null && m_LayWidth != null && m_LayHidden != null && m_Layout.Length == m_LayWidth.Length && m_Layout.Length == m_LayHidden.Length)
            {
                for (int i = 0; i < m_Layout.Length; i++)
                {
                    gdbSyms.Model.Cols.Hidden[m_Layout[i]] = m_LayHidden[i];
                    gdbSyms.Model.ColWidths[m_Layout[i]] = m_LayWidth[i];

                }
            }
            // Default column settings run after the restored values, so they take precedence where
            // both set the same property.
            SetDefaultColumnSettings();
            gdbSyms.ResumeLayout();
            gdbSyms.FreezePaint = false;
            gdbSyms.Invalidate();
            m_bDisableResizeEvent = false;
        }

        private void Model_ColsMoved(object sender, Syncfusion.Windows.Forms.Grid.GridRangeMovedEventArgs e)
        {
            // Runs only for moves made by the user. Programmatic moves inside RestoreLayout or
            // this handler set m_bReorder and are skipped. The root's new column order is copied
            // to every child level so that all levels show the same columns.
            if (!m_bReorder)
            {
                Hashtable htCollection = new Hashtable();
                m_bReorder = true;
                gdbSyms.FreezePaint = true;
                // The tree is expanded before the child levels are laid out. Afterwards everything
                // is collapsed and the saved expanded state is restored.
                SaveExpandedState(null);
                ExpandAll();
                gdbSyms.Model.SuspendChangeEvents();
                ArrayList alLayout = new ArrayList();
                foreach (GridBoundColumn gbc in GetGrid().Binder.InternalColumns)
                {
                    alLayout.Add(gbc.MappingName);
                    // Widths are recorded by column name before the relayout and written back
                    // afterwards, so each column keeps its width whatever the relayout does to it.
                    htCollection.Add(gbc.MappingName, gdbSyms.Model.ColWidths[gbc.MappingName]);
                }
                string[] Layout = new string[alLayout.Count];
                for (int i = 0; i < alLayout.Count; i++)
                {
                    Layout[i] = alLayout[i].ToString();
                }
                gdbSyms.BeginUpdate();
                int nLevels = GetGrid().Binder.HierarchyLevelCount;
                for (int i = 1; i < nLevels; i++)
                {
                    GridHierarchyLevel ghl = GetGrid().Binder.GetHierarchyLevel(i);
                    ghl.LayoutColumns(Layout);
                }
                gdbSyms.Model.ResumeChangeEvents();
                foreach (object o in htCollection.Keys)
                {
                    gdbSyms.Model.ColWidths[o.ToString()] = (int)htCollection[o];
                }
                m_bReorder = false;
                m_bUserCollapse = false;
                gdbSyms.CollapseAll();
                m_bUserCollapse = true;
                RestoreExpandedState(null);
                gdbSyms.EndUpdate(true);
                gdbSyms.FreezePaint = false;
                gdbSyms.Invalidate();
                // The new order is persisted right after the user's move.
                SaveColumns();
            }
            // The Name column is made visible after every move, whether or not the move was
            // handled above.
            gdbSyms.Model.Cols.Hidden["Name"] = false;
        }

        /// <summary>
        /// For every level in m_Levels except the root, replaces that level's bound columns with
        /// the root's own GridBoundColumn objects in the root's order, then lays the level out in
        /// that order.
        /// </summary>
        private void ReArrangeColumns()
        {
            GridHierarchyLevel ghlR = GetGrid().Binder.RootHierarchyLevel;
            foreach (object o in m_Levels)
            {
                GridHierarchyLevel ghl = ((GridHierarchyLevel)o);
                if (ghl != ghlR)
                {
                    ghl.GridBoundColumns.Clear();
                    int i = 0;
                    string[] Layout = new string[ghlR.GridBoundColumns.Count];
                    foreach (GridBoundColumn gbc in ghlR.GridBoundColumns)
                    {
                        ghl.GridBoundColumns.Add(gbc);
                        Layout[i++] = gbc.MappingName;
                    }
                    ghl.LayoutColumns(Layout);
                }
            }
        }

        /// <summary>
        /// Reloads the parent of the record at the current cell. At the root level it moves to the
        /// row for the given position, clamped to at least 0, in column 1, and repaints the whole
        /// table. Otherwise it scans upwards for the nearest row one level shallower and collapses
        /// and re-expands that row.
        /// </summary>
        private void RefreshCurrentParentNode(int position)
        {
            GridCurrentCell gridCurrentCell = gdbSyms.CurrentCell;
            GridBoundRecordState grs = GetGrid().Binder.GetRecordStateAtRowIndex(gridCurrentCell.RowIndex);
            if (grs != null)
            {
                int parentIndex;
                if (grs.LevelIndex == 0)
                {
                    parentIndex = Math.Max(0, GetGrid().Binder.PositionToRowIndex(position));
                    gdbSyms.CurrentCell.MoveTo(parentIndex, 1);
                    gdbSyms.RefreshRange(GridRangeInfo.Table());
                    return;
                }

                int levelIndex = grs.LevelIndex - 1;
                // The scan starts one row above the current row. For example, from row 10 at level
                // 2 it tests rows 9, 8 and so on until it finds a level-1 record. If it reaches
                // the header rows without a match, nothing is refreshed.
                int irow = gridCurrentCell.RowIndex - 1;
                for (; irow > gdbSyms.Model.Rows.HeaderCount; irow--)
                {
                    grs = GetGrid().Binder.GetRecordStateAtRowIndex(irow);
                    if (grs.LevelIndex == levelIndex)
                    {
                        break;
                    }
                }

                if (irow > gdbSyms.Model.Rows.HeaderCount)
                {
                    // Selection-change handling in the grid is suppressed while the parent row is
                    // collapsed and re-expanded, so the row flicking closed and open does not
                    // count as a user selection.
                    gdbSyms.m_bIgnoreSelChange = true;
                    gdbSyms.CollapseAtRowIndex(irow);
                    gdbSyms.ExpandAtRowIndex(irow);
                    gdbSyms.m_bIgnoreSelChange = false;
                }
            }
        }

        /// <summary>
        /// Does the same as RefreshCurrentParentNode, but for the record at the given row index. At
        /// the root level it uses that record's own position.
        /// </summary>
        private void RefreshNode(int index)
        {
            GridBoundRecordState grs = GetGrid().Binder.GetRecordStateAtRowIndex(index);
            if (grs != null)
            {
                int parentIndex;
                if (grs.LevelIndex == 0)
                {
                    parentIndex = Math.Max(0, GetGrid().Binder.PositionToRowIndex(grs.Position));
                    gdbSyms.CurrentCell.MoveTo(parentIndex, 1);
                    gdbSyms.RefreshRange(GridRangeInfo.Table());
                    return;
                }

                int levelIndex = grs.LevelIndex - 1;
                int irow = index - 1;
                for (; irow > gdbSyms.Model.Rows.HeaderCount; irow--)
                {
                    grs = GetGrid().Binder.GetRecordStateAtRowIndex(irow);
                    if (grs.LevelIndex == levelIndex)
                    {
                        break;
                    }
                }

                if (irow > gdbSyms.Model.Rows.HeaderCount)
                {
                    gdbSyms.m_bIgnoreSelChange = true;
                    gdbSyms.CollapseAtRowIndex(irow);
                    gdbSyms.ExpandAtRowIndex(irow);
                    gdbSyms.m_bIgnoreSelChange = false;
                }
            }
        }

        /// <summary>
        /// Wraps RefreshNode in BeginUpdate and FreezePaint, so the collapse and expand are drawn
        /// once at the end.
        /// </summary>
        private void RefreshItems(int iRow)
        {
            gdbSyms.BeginUpdate();
            gdbSyms.FreezePaint = true;
            RefreshNode(iRow);
            gdbSyms.FreezePaint = false;
            gdbSyms.EndUpdate();
            gdbSyms.Invalidate();
        }

        /// <summary>
        /// Group IDs are collected in m_GroupList without duplicates while GroupRefresh is set,
        /// except for the cycle markers -2 and -3. They are also collected, markers included, while
        /// the symbols are not yet initialised. In every other case the refresh is posted with
        /// BeginInvoke and runs on the UI thread after the current message has been handled.
        /// </summary>
        private void RefreshGroup(int p_grID)
        {
            if (GroupRefresh && p_grID > -2)
            {
                if (!m_GroupList.Contains(p_grID))
                    m_GroupList.Add(p_grID);
                return;
            }
            else if (m_Symbols != null && !m_Symbols.Inited)
            {
                if (!m_GroupList.Contains(p_grID))
                    m_GroupList.Add(p_grID);
                return;
            }

            RefreshGroupDelegate RefGrp = new RefreshGroupDelegate(RefreshGroupAsync);
            this.BeginInvoke(RefGrp, new object[] { p_grID });
        }

        /// <summary>
        /// Batches refreshes. -2 opens a cycle: it saves the current cell and the expanded state
        /// and starts BeginUpdate. IDs sent during the cycle only reload nodes, and -3 closes it
        /// with restore and EndUpdate. For example, the sequence -2, 5, 7, -3 runs one update pair.
        /// Outside a cycle, a single ID performs the opening, the refresh and the closing steps by
        /// itself.
        /// </summary>
        private void RefreshGroupAsync(int p_grID)
        {
            if (p_grID == -2)
                m_bRefreshCycle = true;
            if (!m_bRefreshCycle || p_grID == -2)
            {
                // When editing has just been closed, the remembered position in m_tcc is used
                // instead of the current cell, and the flag and m_cc are reset.
                if (gdbSyms.m_bEditingClosed)
                {
                    m_currentRow = gdbSyms.m_tcc.Y;
                    m_currentCol = gdbSyms.m_tcc.X;
                    m_cc.X = 0; m_cc.Y = 0;
                    gdbSyms.m_bEditingClosed = false;
                }
                else
                {
                    m_currentRow = gdbSyms.CurrentCell.RowIndex;
                    m_currentCol = gdbSyms.CurrentCell.ColIndex;
                }

                gdbSyms.BeginUpdate();
                gdbSyms.FreezePaint = true;
                SaveExpandedState(null);
                m_bUserCollapse = false;
            }
            if (p_grID >= -1)
            {
                // -1 refreshes the node in row 1. Any other non-negative ID is looked up as a
                // group row and refreshed only when its row lies between the header rows and
                // RowCount.
                if (p_grID == -1)
                {
                    gdbSyms.CollapseAtRowIndex(1);
                    gdbSyms.ExpandAtRowIndex(1);
                }
                else
                {
                    int rIdx = gdbSyms.GetRowIndex(true, p_grID);
                    if (rIdx > gdbSyms.Model.Rows.HeaderCount && rIdx < gdbSyms.Model.RowCount)
                    {
                        RefreshNode(rIdx);
                    }
                }
            }
            // Focus setzen
            if (!m_bRefreshCycle || p_grID == -3)
            {
                m_bUserCollapse = true;
                RestoreExpandedState(null);
                // m_bDisableToChangeCell skips cell activation for one refresh and is then
                // cleared. Otherwise a pending new line moves the cell through ActivateNextCell.
                if (m_bDisableToChangeCell)
                {
                    m_bDisableToChangeCell = false;
                }
                else if (m_bNewLine)
                {
                    ActivateNextCell();
                    m_bNewLine = false;
                }
                gdbSyms.FreezePaint = false;
                gdbSyms.EndUpdate();
                gdbSyms.Invalidate();
            }
            if (p_grID == -3)
                m_bRefreshCycle = false;
        }

        /// <summary>
        /// Chooses where the current cell goes after a refresh. If m_bSelectNext is set and the
        /// cell has not moved from the saved position, the row advances by one. A pending
        /// m_sSelectedSymbol is then looked up in the group table when it ends with a dot, or in
        /// the symbol table when it does not.
        /// </summary>
        private void ActivateNextCell()
        {
            if (m_bSelectNext && m_bCurrentCol == m_currentCol && m_bCurrentRow == m_currentRow)
            {
                m_currentRow++;
            }
            m_bSelectNext = false;

            if (m_sSelectedSymbol.Length > 0)
            {
                int ri = -1;
                if (m_sSelectedSymbol.EndsWith("."))
                {
                    try
                    {
                        // The name is escaped and matched with LIKE without wildcards, so only an
                        // exact FullName matches. Lookup errors are swallowed and leave ri at -1.
                        DataRow[] drx = m_Symbols.GroupTable.Select(string.Format("FullName LIKE '{0}'", EscapeLikeValue(m_sSelectedSymbol.Remove(m_sSelectedSymbol.Length - 1))));
                        if (drx.Length > 0)
                            ri = gdbSyms.GetRowIndex(true, (int)drx[0]["ID"]);
                    }
                    catch
                    { }
                }
                else
                {
                    DataRow[] dr = m_Symbols.SymbolTable.Select(string.Format("FullName LIKE '{0}'", EscapeLikeValue(m_sSelectedSymbol)));
                    if (dr.Length > 0)
                    {
                        ri = gdbSyms.GetRowIndex(false, (int)dr[0]["ID"]);
                    }
                }
                // The found row plus m_iGotoNextLine is used unless the cell was clicked and no
                // line offset is pending. If the name was not found, or that exception applies,
                // the saved row with the next column is used instead.
                if (ri != -1 && (!gdbSyms.m_bCellClicked || (m_iGotoNextLine > 0)))
                {
                    m_currentRow = ri + m_iGotoNextLine;
                    m_currentCol = m_bCurrentCol;
                }
                else
                {
                    m_currentRow = m_bCurrentRow;
                    m_currentCol = m_bCurrentCol + 1;
                }
                // The click flag, the pending name and the line offset are cleared here, so each
                // is used for only one activation.
                gdbSyms.m_bCellClicked = false;
                m_sSelectedSymbol = string.Empty;
                m_iGotoNextLine = 0;
            }
            else
            {
                m_currentRow = m_bCurrentRow;
                m_currentCol = m_bCurrentCol;
            }
            // The cell is moved only if it is not already on the target. m_bIgnoreSelChange keeps
            // this move from being treated as a user selection.
            if (gdbSyms.CurrentCell == null || gdbSyms.CurrentCell.RowIndex != m_currentRow || gdbSyms.CurrentCell.ColIndex != m_currentCol)
            {
                gdbSyms.m_bIgnoreSelChange = true;
                if (m_currentCol == -1)
                {
                    // does not work if grid is empty!
                    m_currentCol = 2;
                    gdbSyms.CurrentCell.MoveTo(m_currentRow, m_currentCol);
                }
                else
                {
                    gdbSyms.CurrentCell.MoveTo(m_currentRow, m_currentCol);
                }
                gdbSyms.m_bIgnoreSelChange = false;
                // Scrolls only when the target row lies above the top row or below the last
                // visible row, and remembers the resulting top row in m_iFirstRow.
                if (gdbSyms.TopRowIndex > m_currentRow || gdbSyms.ViewLayout.LastVisibleRow < m_currentRow)
                {
                    gdbSyms.ScrollCellInView(m_currentRow, m_currentCol);
                    m_iFirstRow = gdbSyms.TopRowIndex;
                }
            }
        }

        /// <summary>
        /// Remembers the record under the current cell before expanding everything. Group rows are
        /// stored as GrID plus GROUP_OFFSET so they stay distinct from symbol IDs. The ID is put at
        /// the front of m_lSelectSymbols, and RestoreEditingPosition is posted to run after the
        /// expansion has been handled.
        /// </summary>
        private void ExpandAll()
        {
            // m_bExpandAll marks the span of the grid's ExpandAll call. Change events are
            // suspended for the same span.
            m_bExpandAll = true;
            m_SelID = 0;
            if (gdbSyms.CurrentCell != null)
            {
                DataRow dr = gdbSyms.GetDataRow(gdbSyms.CurrentCell.RowIndex);
                if (dr != null)
                {
                    if ((int)dr["Group"] == 1)
                        m_SelID = (int)dr["GrID"] + Symbols.GROUP_OFFSET;
                    else
                        m_SelID = (int)dr["ID"];
                }
            }
            gdbSyms.FreezePaint = true;
            gdbSyms.Model.SuspendChangeEvents();
            gdbSyms.ExpandAll();
            gdbSyms.Model.ResumeChangeEvents();
            gdbSyms.EndUpdate();
            gdbSyms.FreezePaint = false;
            m_bExpandAll = false;
            BeginInvoke(new MethodInvoker(UpdateScrollBar));
            m_bOnlyActivateFirst = true;
            if (m_SelID > 0)
                m_lSelectSymbols.Insert(0, m_SelID);
            BeginInvoke(new VoidFunction(RestoreEditingPosition));
            m_SelID = 0;
        }

        /// <summary>
        /// Moves the current cell to the row found for m_SelID, or to row 0 when m_SelID is not
        /// positive. The first move scrolls with a two-row margin and the second sets focus on the
        /// target row.
        /// </summary>
        private void UpdateScrollBar()
        {
            int idx = 0;
            if (m_SelID > 0)
            {
                idx = GetIndexFromID(m_SelID);
            }
            // das ist eigentlich Fummelei...
            gdbSyms.CurrentCell.MoveTo(idx + 2, 2, GridSetCurrentCellOptions.ScrollInView);
            gdbSyms.CurrentCell.MoveTo(idx, 2, GridSetCurrentCellOptions.SetFocus);
            gdbSyms.Focus();
        }

        /// <summary>
        /// Expands only the root record in row 1, and only when it is collapsed. After expanding,
        /// it moves the current cell to row 2, column 2, the first row below the root.
        /// </summary>
        private void ExpandRoot()
        {
            if (gdbSyms.Binder != null)
            {
                gdbSyms.FreezePaint = true;
                GridBoundRecordState grs = GetGrid().Binder.GetRecordStateAtRowIndex(1);
                if (grs != null && !grs.Expanded)
                {
                    GetGrid().ExpandAtRowIndex(1);
                    GetGrid().CurrentCell.MoveTo(2, 2);
                }
                gdbSyms.FreezePaint = false;
                gdbSyms.Invalidate();
            }
        }

        /// <summary>
        /// Builds a DataTable filter that ORs one condition for each column name found in
        /// m_FindInColumn, which is tested with IndexOf. Address is matched only when sFind parses
        /// as a whole number, and it uses the parsed value without quotes. The leading "OR " is cut
        /// off, so for Expression and Address with sFind "12" the result is "Expression LIKE '*12*'
        /// OR Address = 12". The result is empty when no column is selected.
        /// </summary>
        private string GetFilterString(string sFind)
        {
            string s = "";
            string sLike = EscapeLikeValue(sFind);
            if (m_FindInColumn.IndexOf("Expression") > -1)
                s += string.Format("OR Expression LIKE '*{0}*' ", sLike);
            if (m_FindInColumn.IndexOf("Comment") > -1)
                s += string.Format("OR Comment LIKE '*{0}*'", sLike);
            if (m_FindInColumn.IndexOf("Name") > -1)
                s += string.Format("OR FullName LIKE '*{0}*'", sLike);
            long nAddress;
            if (m_FindInColumn.IndexOf("Address") > -1 && long.TryParse(sFind, out nAddress))
                s += string.Format("OR Address = {0}", nAddress);
            if (m_FindInColumn.IndexOf("Tags") > -1)
                s += string.Format("OR Tags LIKE '*{0}*'", sLike);
            if (s.Length > 0)
                s = s.Remove(0, 3);
            return s;
        }

        /// <summary>
        /// Prepares a value for a LIKE filter. The characters *, %, [ and ] are wrapped in brackets
        /// so they match literally, and single quotes are doubled. For example, "a*b'c" becomes
        /// "a[*]b''c". Null and empty input are returned unchanged.
        /// </summary>
        private static string EscapeLikeValue(string p_sValue)
        {
            if (string.IsNullOrEmpty(p_sValue))
                return p_sValue;
            StringBuilder sb = new StringBuilder(p_sValue.Length);
            foreach (char c in p_sValue)
            {
                if (c == '*' || c == '%' || c == '[' || c == ']')
                    sb.Append('[').Append(c).Append(']');
                else if (c == '\'')
                    sb.Append("''");
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }
    }

}
