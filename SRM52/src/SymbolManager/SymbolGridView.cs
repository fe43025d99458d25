using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;
using ElveRo.PG5.SymbolDB;
using ElveRo.PG5.SymUtils;

namespace ElveRo.PG5.SymbolManager
{
    /// <summary>
    /// The view of the symbol grid: the symbol database it shows, the view tables built from it
    /// (one table per group depth, linked by GrID and GroupID) bound to the grid, their rebuild when
    /// the symbols change, and the handlers of the grid events that ConnectToGridEvents wires.
    /// </summary>
    public partial class SymbolGrid : UserControl
    {
        private ElveRo.PG5.Build.Scanner m_scanner;
        private bool m_bViewRefreshPosted = false;

        /// <summary>
        /// Asks the view of the symbol's definition (ID, 0).
        /// </summary>
        public event SymbolSelectedDelegate GotoDef;

        /// <summary>
        /// Reports a DB item that could not be formatted (symbol ID, message).
        /// </summary>
        public event ShowErrorMsgDelegate DelegateDB;

        /// <summary>
        /// Takes the database whose symbols the grid shows; the views are built when the filter is set.
        /// </summary>
        public void SetDataSet(SymbolDataBase p_DB)
        {
            if (m_Symbols != null)
            {
                ConnectSymbolEvents(false);
            }
            m_DB = p_DB;
            m_Symbols = p_DB != null ? p_DB.GetDataSet() : null;
            if (m_Symbols != null)
            {
                languageManager = m_Symbols.m_languageManager;
                ConnectSymbolEvents(true);
                InitOptions();
                // the watcher of the options file ends with the grid
                components.Add(m_fileWatcher);
            }
            ReadOnly = m_Symbols == null || m_Symbols.ReadOnly;
        }

        private void ConnectSymbolEvents(bool p_bConnect)
        {
            if (p_bConnect)
            {
                m_Symbols.SymbolTable.RowChanged += new DataRowChangeEventHandler(SymbolData_RowChanged);
                m_Symbols.GroupTable.RowChanged += new DataRowChangeEventHandler(SymbolData_RowChanged);
                m_Symbols.UpdateRequiredEvent += new UpdateRequiredDelegate(Symbols_UpdateRequiredEvent);
            }
            else
            {
                m_Symbols.SymbolTable.RowChanged -= new DataRowChangeEventHandler(SymbolData_RowChanged);
                m_Symbols.GroupTable.RowChanged -= new DataRowChangeEventHandler(SymbolData_RowChanged);
                m_Symbols.UpdateRequiredEvent -= new UpdateRequiredDelegate(Symbols_UpdateRequiredEvent);
            }
        }

        private void SymbolData_RowChanged(object sender, DataRowChangeEventArgs e)
        {
            if (e.Action != DataRowAction.Commit && e.Action != DataRowAction.Nothing)
            {
                // A symbol changed by an edit of the grid gets the database's check; its errors
                // are shown on its row.
                if (m_Symbols.SyntaxCheck && sender == m_Symbols.SymbolTable && e.Action != DataRowAction.Delete)
                {
                    m_Symbols.CheckSymbol((int)e.Row["ID"], m_DB.AddressMode);
                }
                PostViewRefresh();
            }
        }

        private void Symbols_UpdateRequiredEvent(bool p_ItemsChanged)
        {
            PostViewRefresh();
        }

        /// <summary>
        /// A change of the symbols rebuilds the view once, after the change that caused it is done.
        /// </summary>
        private void PostViewRefresh()
        {
            if (!m_bViewRefreshPosted && m_Filter != null && IsHandleCreated && !m_bInitSection)
            {
                m_bViewRefreshPosted = true;
                BeginInvoke(new VoidFunction(RefreshView));
            }
        }

        private void RefreshView()
        {
            m_bViewRefreshPosted = false;
            if (m_Filter == null || m_Symbols == null || IsDisposed)
                return;
            int iTop = gdbSyms.TopRowIndex;
            int iRow = gdbSyms.CurrentCell.RowIndex;
            int iCol = gdbSyms.CurrentCell.ColIndex;
            SaveExpandedState(null);
            CreateViewTables();
            RestoreExpandedState(null);
            gdbSyms.TopRowIndex = iTop;
            gdbSyms.CurrentCell.MoveTo(Math.Min(iRow, gdbSyms.Model.RowCount), iCol, GridSetCurrentCellOptions.None);
        }

        /// <summary>
        /// Builds the view tables of the filter: the group tree, or the list of symbols in list mode.
        /// </summary>
        private void CreateViewTables()
        {
            if (m_Symbols == null || m_Filter == null)
                return;
            if (gdbSyms.m_bListView)
                CreateListTable();
            else
                CreateGroupTables();
            tbSymbolView.CheckState = gdbSyms.m_bListView ? CheckState.Checked : CheckState.Unchecked;
        }

        /// <summary>
        /// Binds the view tables to the grid: a DataSet of the tables with a relation from each
        /// table's GrID to the GroupID of the next, one hierarchy level per relation, and the
        /// columns of every level; the root row is shown expanded.
        /// </summary>
        private void ConnectToGrid()
        {
            gdbSyms.BeginUpdate();
            gdbSyms.Binder.DataSource = null;
            gdbSyms.Binder.ResetHierarchyLevels();
            DataSet ds = new DataSet("View");
            foreach (DataTable dt in m_Tables)
            {
                if (dt.DataSet != null)
                    dt.DataSet.Tables.Remove(dt);
                ds.Tables.Add(dt);
            }
            for (int i = 1; i < m_Tables.Count; i++)
            {
                ds.Relations.Add(new DataRelation(string.Format("Relation{0}", i), ((DataTable)m_Tables[i - 1]).Columns["GrID"], ((DataTable)m_Tables[i]).Columns["GroupID"], false));
            }
            gdbSyms.DataSource = ds;
            gdbSyms.Binder.DataMember = ds.Tables[0].TableName;
            m_Levels.Clear();
            m_Levels.Add(gdbSyms.Binder.RootHierarchyLevel);
            foreach (DataRelation relation in ds.Relations)
            {
                GridHierarchyLevel level = gdbSyms.Binder.AddRelation(relation.RelationName);
                level.ShowHeaders = false;
                m_Levels.Add(level);
            }
            for (int i = 0; i < m_Levels.Count; i++)
            {
                SetLevelColumns((GridHierarchyLevel)m_Levels[i], i);
            }
            SetDefaultColumnSettings();
            ConnectToGridEvents();
            gdbSyms.ExpandAtRowIndex(1);
            gdbSyms.EndUpdate();
        }

        /// <summary>
        /// Leaves the view: pending edits end and the grid lets go of the view tables.
        /// </summary>
        public void CloseView()
        {
            CloseEditing();
            HideReplaceForm();
            if (m_Symbols != null)
                ConnectSymbolEvents(false);
            gdbSyms.Binder.DataSource = null;
            m_Tables.Clear();
        }

        public bool SetFocus()
        {
            return gdbSyms.Focus();
        }

        /// <summary>
        /// The view table that holds the row of a group, or null when the group is not shown.
        /// </summary>
        private DataTable GetGroupTable(int p_groupID)
        {
            foreach (DataTable dt in m_Tables)
            {
                if (dt.Select(string.Format("Type = 'GROUP' AND GrID = {0}", p_groupID)).Length > 0)
                    return dt;
            }
            return null;
        }

        /// <summary>
        /// Copies a symbol into its view row; the list view shows the full name. A symbol that its
        /// group can't show (the group is not in the view) is captured by the root.
        /// </summary>
        private void SetSymbolFields(DataRow p_tr, DataRow p_dr, bool p_bListView, bool p_bNew, out bool p_bIsCaptured)
        {
            p_bIsCaptured = false;
            p_tr["ID"] = p_dr["ID"];
            p_tr["Name"] = p_bListView ? p_dr["FullName"] : p_dr["Name"];
            p_tr["FullName"] = p_dr["FullName"];
            p_tr["Type"] = p_dr["Type"];
            p_tr["Expression"] = p_dr["Expression"];
            p_tr["Comment"] = p_dr["Comment"];
            p_tr["Tags"] = p_dr["Tags"];
            p_tr["Source"] = p_dr["Source"];
            p_tr["Address"] = p_dr["LastAddress"];
            p_tr["ScopeID"] = p_dr["ScopeID"];
            p_tr["BlockID"] = p_dr["BlockID"];
            p_tr["Override"] = p_dr["Override"];
            p_tr["SortIndex"] = p_dr["SortIndex"];
            p_tr["SortID"] = p_dr["SortID"];
            p_tr["UID"] = p_dr["UID"];
            p_tr["Group"] = 0;
            if (p_bNew)
                p_tr["New"] = 0;
            if (p_bListView)
            {
                p_tr["GroupID"] = -1;
            }
            else
            {
                p_tr["GroupID"] = p_dr["GroupID"];
                p_bIsCaptured = (int)p_dr["GroupID"] != -1 && m_Symbols.GroupTable.FindByID((int)p_dr["GroupID"]) == null;
            }
        }

        /// <summary>
        /// Whether a symbol passes a filter written as for the converter ("Type=R OR Tag=tag1"); a
        /// filter that is not a whole expression yet (typed so far) passes none.
        /// </summary>
        private bool CheckSymbol(Symbols.SymbolTableRow p_row, string p_sFilter)
        {
            if (p_sFilter == null || p_sFilter.Trim().Length == 0)
                return true;
            string sFilter = new SymbolHelpers(m_DB).ResolveFilter(p_sFilter);
            if (sFilter == null || sFilter.Length == 0)
                return true;
            try
            {
                return m_Symbols.SymbolTable.Select(string.Format("ID = {0} AND ({1})", p_row.ID, sFilter)).Length > 0;
            }
            catch (InvalidExpressionException)
            {
                return false;
            }
        }

        /// <summary>
        /// Shows the rows of a group: its row and those of its parents are expanded.
        /// </summary>
        private void OpenGroup(int p_groupID)
        {
            if (p_groupID == -1)
            {
                gdbSyms.ExpandAtRowIndex(1);
                return;
            }
            DataRow drGroup = m_Symbols.GroupTable.FindByID(p_groupID);
            if (drGroup == null)
                return;
            OpenGroup((int)drGroup["GroupID"]);
            int iRow = gdbSyms.GetRowIndex(true, p_groupID);
            if (iRow > 0)
                gdbSyms.ExpandAtRowIndex(iRow);
        }

        #region grid event handlers
        private void gdbSyms_DoubleClick(object sender, EventArgs e)
        {
            // A double click on a cell is handled by gdbSyms_CellDoubleClick.
        }

        /// <summary>
        /// Typing in the Type column offers the types that begin with the text typed so far.
        /// </summary>
        private void gdbSyms_CurrentCellKeyPress(object sender, KeyPressEventArgs e)
        {
            int iField = gdbSyms.Binder.ColIndexToField(gdbSyms.CurrentCell.ColIndex);
            if (iField < 0 || gdbSyms.GridBoundColumns[iField].MappingName != "Type" || char.IsControl(e.KeyChar))
                return;
            TextBoxBase txt = gdbSyms.CurrentCell.Renderer.Control as TextBoxBase;
            sAutoCompleteText = (txt != null && gdbSyms.CurrentCell.IsEditing ? txt.Text.Substring(0, txt.SelectionStart) : "") + e.KeyChar;
            if (lb == null)
            {
                lb = new ListBox();
                lb.Visible = false;
                lb.DoubleClick += delegate { AcceptAutoComplete(); };
                gdbSyms.Controls.Add(lb);
            }
            lb.Items.Clear();
            foreach (DataRowView dr in m_Symbols.GetTypeTable(Filter.Block > 0))
            {
                if (dr["Name"].ToString().StartsWith(sAutoCompleteText, StringComparison.OrdinalIgnoreCase))
                    lb.Items.Add(dr["Name"].ToString());
            }
            if (lb.Items.Count == 0)
            {
                CloseAutoCompleteBox();
                return;
            }
            System.Drawing.Rectangle rc = gdbSyms.CellRectangle(gdbSyms.CurrentCell.RowIndex, gdbSyms.CurrentCell.ColIndex);
            lb.SetBounds(rc.X, rc.Bottom, Math.Max(rc.Width, 100), Math.Min(8, lb.Items.Count) * lb.ItemHeight + 4);
            lb.SelectedIndex = 0;
            lb.Visible = true;
            lb.BringToFront();
        }

        private void AcceptAutoComplete()
        {
            if (lb != null && lb.Visible && lb.SelectedItem != null && gdbSyms.CurrentCell.IsEditing)
            {
                gdbSyms.CurrentCell.Renderer.ControlText = lb.SelectedItem.ToString();
            }
            CloseAutoCompleteBox();
        }

        private void CloseAutoCompleteBox()
        {
            if (lb != null)
                lb.Visible = false;
            sAutoCompleteText = null;
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
                CloseAutoCompleteBox();
        }

        private void OnKeyPress(object sender, KeyPressEventArgs e)
        {
        }

        /// <summary>
        /// While the type list is open, Up and Down choose in it and Enter or Tab takes the choice.
        /// </summary>
        private void OnCurrentCellKeyDown(object sender, KeyEventArgs e)
        {
            if (lb == null || !lb.Visible)
                return;
            if (e.KeyCode == Keys.Down && lb.SelectedIndex < lb.Items.Count - 1)
                lb.SelectedIndex++;
            else if (e.KeyCode == Keys.Up && lb.SelectedIndex > 0)
                lb.SelectedIndex--;
            else if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Tab)
            {
                AcceptAutoComplete();
                return;
            }
            else
                return;
            e.Handled = true;
        }

        private void UndoSymTable_TableNewRow(object sender, DataTableNewRowEventArgs e)
        {
            UpdateUndoState();
        }

        private void RedoSymTable_TableNewRow(object sender, DataTableNewRowEventArgs e)
        {
            UpdateUndoState();
        }

        private void UndoSymTable_RowDeleted(object sender, DataRowChangeEventArgs e)
        {
            UpdateUndoState();
        }

        private void RedoSymTable_RowDeleted(object sender, DataRowChangeEventArgs e)
        {
            UpdateUndoState();
        }

        private void UndoSymTable_TableCleared(object sender, DataTableClearEventArgs e)
        {
            UpdateUndoState();
        }

        private void RedoSymTable_TableCleared(object sender, DataTableClearEventArgs e)
        {
            UpdateUndoState();
        }

        private void UpdateUndoState()
        {
            m_bUndoEnabled = m_Symbols.UndoSymTable.Rows.Count > 0;
            m_bRedoEnabled = m_Symbols.RedoSymTable.Rows.Count > 0;
            tbUndo.Enabled = m_bUndoEnabled;
            tbRedo.Enabled = m_bRedoEnabled;
        }

        private void gdbSyms_CurrentCellControlGotFocus(object sender, ControlEventArgs e)
        {
            m_bCellEditing = gdbSyms.CurrentCell.IsEditing;
        }

        /// <summary>
        /// A read-only cell is not edited; the row's New flag stays so the edit lands in CellValueChanged.
        /// </summary>
        private void gdbSyms_CurrentCellStartEditing(object sender, CancelEventArgs e)
        {
            if (m_bDisableEdit || m_Symbols == null)
            {
                e.Cancel = true;
                return;
            }
            m_bCellEditing = true;
        }

        private void gdbSyms_CurrentCellEditingComplete(object sender, EventArgs e)
        {
            m_bCellEditing = false;
            CloseAutoCompleteBox();
        }

        /// <summary>
        /// The row header and the expand column hold no data, so the cell next to them is activated.
        /// </summary>
        private void gdbSyms_CurrentCellActivating(object sender, GridCurrentCellActivatingEventArgs e)
        {
            if (e.ColIndex < gdbSyms.Binder.FirstFieldColIndex)
                e.ColIndex = gdbSyms.Binder.FirstFieldColIndex;
        }
        #endregion

        /// <summary>
        /// The shortcut keys of the grid's menu (Ctrl+D, Ctrl+R, Ctrl+W, ...) while the grid has the
        /// focus: Mono gives the keys of a context menu's first level to no control. As in Windows Forms,
        /// a hidden item's shortcut runs too (the menu hides Undo, Redo and Align Addresses in a normal file).
        /// Undo and Redo are enabled by the undo steps of now, not of the menu's last opening.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            undoToolStripMenuItem.Enabled = CanUndo();
            redoToolStripMenuItem.Enabled = CanRedo();
            foreach (ToolStripItem oItem in mnuSymbols.Items)
            {
                ToolStripMenuItem oMenuItem = oItem as ToolStripMenuItem;
                if (oMenuItem != null && oMenuItem.ShortcutKeys == keyData && oMenuItem.Enabled)
                {
                    oMenuItem.PerformClick();
                    return true;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
