/*
 * Edits the element list of one DB symbol held in a Symbols dataset. Init copies the symbol's size
 * and its DBElementTable rows into a private DBSet table that the grid is bound to, and all grid
 * editing, pasting, creating and clearing work on that copy. Only btOK_Click writes back, after
 * CheckDBItems validates the size and the indexes; it replaces the symbol's element rows when
 * anything differs and sets Modified. Validation errors are kept in a table keyed by index text,
 * which Model_QueryCellInfo reads to mark cells. Each closing path driven by the dialog sets
 * m_bClose before Close and calls the CloseEvent subscribers with the symbol ID and the dialog, so
 * OnFormClosing notifies only when the form is closed some other way.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using ElveRo.PG5.SymbolDB;
using Syncfusion.Windows.Forms.Grid;
using ElveRo.PG5.LanguageManagement;
using Syncfusion.Windows.Forms.Tools;
using ElveRo.PG5.HelpManagement;
using ElveRo.PG5.SymbolManager.Properties;
using System.Text;

namespace ElveRo.PG5.SymbolManager
{
    public partial class DBEditDlg : Form
    {
        // the close event delegate
        public event CloseDlgDelegate CloseEvent
        {
            // Subscribers are stored in the private delegate ar, which Cancel, btOK_Click and
            // OnFormClosing invoke with the symbol ID and this dialog.
            add
            {
                ar += value;
            }
            remove
            {
                ar -= value;
            }
        }

        // col 0 - ID

        private DBSet m_dbs = new DBSet();
        /// <summary>
        /// Shows size errors next to txSize; btOK_Click and CheckDBItems clear it before validating
        /// again.
        /// </summary>
        private ErrorProvider m_ep = new ErrorProvider();
        /// <summary>
        /// Backing field for CloseEvent; it is null when there is no subscriber, so every call site
        /// checks it first.
        /// </summary>
        private CloseDlgDelegate ar;
        private Hashtable m_htErrors = new Hashtable();
        private int m_SymbolID;
        /// <summary>
        /// The grid cell last examined by ShowTooltipInfo; -1 means no cell yet, so the first hover
        /// always measures.
        /// </summary>
        private int m_iHoverRow = -1;
        private int m_iHoverCol = -1;
        /// <summary>
        /// Set before Close on each dialog-driven close, so OnFormClosing does not save the columns
        /// and notify a second time.
        /// </summary>
        public bool m_bClose;
        private Symbols m_SymDataSet;
        /// <summary>
        /// True when Init was asked for read-only or the dataset itself is read-only; OK then
        /// behaves like Cancel and the grid is locked.
        /// </summary>
        private bool m_bReadOnly;
        /// <summary>
        /// Set when Return is pressed on one of the last two rows; gridDB_CurrentCellActivating
        /// consumes it when the current cell moves to another row.
        /// </summary>
        private bool m_bEnter;
        private HelpManager helpMan = new HelpManager();
        /// <summary>
        /// Created in SetLanguage; the message lookups in the handlers need it, so Init, which
        /// calls SetLanguage, must run before the dialog is used.
        /// </summary>
        public LanguageManager languageManager;
        /// <summary>
        /// Whether a tooltip for the hover cell is shown now; cleared when the mouse leaves the
        /// grid.
        /// </summary>
        private bool m_bTooltipVisible;
        /// <summary>
        /// Created on the first hover in ShowTooltipInfo, together with ttInfo.
        /// </summary>
        private SuperToolTip spToolTip;
        private ToolTipInfo ttInfo;

        /// <summary>
        /// Init also sets the backing field, from its p_ds argument.
        /// </summary>
        public Symbols SymDataSet
        {
            get
            {
                return m_SymDataSet;
            }
            set
            {
                m_SymDataSet = value;
            }
        }

        /// <summary>
        /// Creates the LanguageManager on the first call, translates the form's controls, then the
        /// grid headers; the header step needs the manager, so this order is required.
        /// </summary>
        public void SetLanguage()
        {
            if (languageManager == null)
            {
                languageManager = new LanguageManager(this);
            }
            // Set the language
            languageManager.SetControlLanguage(this);
            SetColumnHeaderText();
        }
        public void SetColumnHeaderText()
        {
            // Set different column texts
            string s;
            GridBoundColumnsCollection cols = gridDB.Binder.InternalColumns;
            foreach (GridBoundColumn c in cols)
            {
                // The key is built from the bound column's mapping name, e.g. the Index column
                // gets the text for @colDBIndex.
                s = languageManager.GetMessage("@colDB" + c.MappingName);
                c.HeaderText = s;
            }
        }
        /// <summary>
        /// Add an error if not already there
        /// </summary>
        /// <param name="row">row index</param>
        /// <param name="error">resource error number</param>
        private void AddError(string p_iRowIndex, string p_sError)
        {
            // A row with several problems shows only the first one recorded, because later keys
            // for the same index are ignored.
            if (!m_htErrors.ContainsKey(p_iRowIndex))
            {
                m_htErrors.Add(p_iRowIndex, p_sError);
            }
        }
        private void ClearErrors()
        {
            m_htErrors.Clear();
        }
        /// <summary>
        /// Binds the grid, wires the handlers and sets the grid options, then loads the saved
        /// column layout; Init must follow to load a symbol.
        /// </summary>
        public DBEditDlg()
        {
            InitializeComponent();
            // The grid edits only the private working table, so nothing reaches the Symbols
            // dataset until OK copies it back.
            gridDB.DataSource = m_dbs.DBTable;
            gridDB.Model.QueryCellInfo += new GridQueryCellInfoEventHandler(Model_QueryCellInfo);
            gridDB.Model.CellsChanged += new GridCellsChangedEventHandler(Model_CellsChanged);
            gridDB.Model.CellsChanging += new GridCellsChangingEventHandler(Model_CellsChanging);
            // Cancels every row deletion the grid would perform itself; rows are removed only by
            // cmnuDeleteItem_Click, which deletes the bound DataRows directly.
            gridDB.RowsDeleting += new GridRowRangeEventHandler(gridDB_RowsDeleting);
            gridDB.Resize += new EventHandler(gridDB_Resize);
            this.Load += new EventHandler(DBEditDlg_Load);
            this.FormClosing += new FormClosingEventHandler(OnFormClosing);
            gridDB.AllowDrop = true;
            gridDB.SmartSizeBox = true;
            GridHierarchyLevel l = gridDB.Binder.RootHierarchyLevel;
            // Fixes the grid column order: 1 is Index, 2 is Value, 3 is Comment; the numeric
            // column checks in the key, paste, delete and QueryCellInfo handlers depend on this
            // order.
            l.LayoutColumns(new string[] { "Index", "Value", "Comment" });
            // Do not let the user resize rows
            gridDB.Model.Options.ResizeRowsBehavior = GridResizeCellsBehavior.None;
            // Resize all selected columns together
            gridDB.Model.Options.ResizeColsBehavior = GridResizeCellsBehavior.ResizeAll;
            // Header items left aligned
            gridDB.BaseStylesMap["Column Header"].StyleInfo.HorizontalAlignment = GridHorizontalAlignment.Left;
            // Borders visible at column header corners
            gridDB.Model.Options.DefaultGridBorderStyle = GridBorderStyle.ExcelFilter;
            // Move one cell down with enter
            gridDB.Model.Options.EnterKeyBehavior = GridDirectionType.Down;
            // Wrap to the next row at the end of a row
            gridDB.Model.Options.WrapCellBehavior = GridWrapCellBehavior.WrapRow;
            // Enable XP theme
            gridDB.ThemesEnabled = true;

            gridDB.KeyDown += new KeyEventHandler(gridDB_KeyDown);
            gridDB.CurrentCellActivating += new GridCurrentCellActivatingEventHandler(gridDB_CurrentCellActivating);
            gridDB.CurrentCellKeyDown += new KeyEventHandler(OnCurrentCellKeyDown);
            // Excell like editing
            ExcelLikeUI.ExcelMarkerMouseController ekc = new ExcelLikeUI.ExcelMarkerMouseController(gridDB);
            // The marker controller adds Excel-style fill dragging; the cells it fills are written
            // through OnFieldUpdateEvent.
            ekc.IncrementValues = false;
            gridDB.MouseControllerDispatcher.Add(ekc);
            ekc.FieldUpdateEvent += new ExcelLikeUI.FieldUpdatedDelegate(OnFieldUpdateEvent);
            ekc.UpdateEvent += new ExcelLikeUI.UpdateDelegate(OnUpdateEvent);

            gridDB.Model.Options.ControllerOptions = GridControllerOptions.All;

            gridDB.Model.Options.ExcelLikeCurrentCell = true;
            gridDB.Model.Options.ExcelLikeSelectionFrame = true;

            gridDB.AutoScrolling = ScrollBars.None;
            // Sorting is switched off here, overriding the double-click sort set in the designer.
            gridDB.SortBehavior = GridSortBehavior.None;

            // Undo recording is off for the grid model; gridDB_Resize sets it off again around
            // SetSize.
            gridDB.Model.CommandStack.Enabled = false;

            gridDB.AllowResizeToFit = false;

            // Activating a cell selects all of its text, so typing replaces the old content.
            gridDB.Model.Options.ActivateCurrentCellBehavior = GridCellActivateAction.SelectAll;

            gridDB.Model.Options.AllowDragSelectedCols = false;

            gridDB.ShowCurrentCellBorderBehavior = GridShowCurrentCellBorder.BorderAndByMouse;

            // Hides grid column 0; the visible data columns are 1 to 3.
            gridDB.Model.Cols.Hidden[0] = true;
            gridDB.Model.Options.AllowSelection = GridSelectionFlags.Row | GridSelectionFlags.Column |
                GridSelectionFlags.Table | GridSelectionFlags.Cell |
                GridSelectionFlags.Multiple | GridSelectionFlags.Shift |
                GridSelectionFlags.Keyboard | GridSelectionFlags.AlphaBlend |
                GridSelectionFlags.MixRangeType;

            gridDB.CurrentCellControlGotFocus += new ControlEventHandler(gridDB_CurrentCellControlGotFocus);

            // Handle clipboard paste and copy
            gridDB.Model.ClipboardPaste += new GridCutPasteEventHandler(Model_ClipboardPaste);
            gridDB.Model.ClipboardCopy += new GridCutPasteEventHandler(Model_ClipboardCopy);

            // Handle cell hover
            gridDB.CellMouseHover += new GridCellMouseEventHandler(gridDB_CellMouseHover);
            // Leaving the grid hides any open tooltip and clears the visible flag, so the next
            // hover measures again.
            gridDB.MouseLeave += new EventHandler(gridDB_MouseLeave);

            // Header items left aligned
            gridDB.BaseStylesMap["Column Header"].StyleInfo.HorizontalAlignment = GridHorizontalAlignment.Left;
            gridDB.BaseStylesMap["Column Header"].StyleInfo.WrapText = false;
            gridDB.BaseStylesMap["Column Header"].StyleInfo.Trimming = StringTrimming.EllipsisCharacter;

            // Load previous settings for grid
            ColumnHandling.LoadColumns(gridDB, "SRMDBCol.saialay");

            // Applied after the saved layout is loaded, so a stored width below 60 pixels is
            // raised; e.g. a saved Value width of 40 becomes 60. Only columns 1 to 3 are checked.
            gridDB.Model.Options.MinResizeColSize = 60;
            for (int i = 1; i < 4; i ++)
            {
                if (gridDB.Model.ColWidths[i] < 60)
                {
                    gridDB.Model.ColWidths[i] = 60;
                }
            }
        }

        private void gridDB_MouseLeave(object sender, EventArgs e)
        {
            if (spToolTip != null)
            {
                spToolTip.Hide();
            }
            m_bTooltipVisible = false;

        }

        private void gridDB_CellMouseHover(object sender, GridCellMouseEventArgs e)
        {
            ShowTooltipInfo(e.RowIndex, e.ColIndex);
        }
        /// <summary>
        /// Shows the full cell text in a tooltip only when it is wider than the room in the column;
        /// nothing is recomputed while the mouse stays on the same cell with the tip shown.
        /// </summary>
        private void ShowTooltipInfo(int eRowIndex, int eColIndex)
        {
            if (spToolTip == null)
            {
                // Created once with a 500 ms delay and a light yellow body that is reused for
                // every tip.
                spToolTip = new SuperToolTip(this);
                spToolTip.InitialDelay = 500;
                ttInfo = new ToolTipInfo();
                ttInfo.BackColor = Color.LightYellow;
            }
            if (!m_bTooltipVisible || m_iHoverRow != eRowIndex || m_iHoverCol != eColIndex)
            {
                // Assumed hidden until the measurement below shows the text is cut off.
                m_bTooltipVisible = false;
                // need to find out if the text fits in the cell
                // get row index
                m_iHoverRow = eRowIndex;
                m_iHoverCol = eColIndex;
                // Rows with no bound record give null, and then no tip is shown.
                DataRow dr = this.GetDataRow(m_iHoverRow);
                if (dr != null)
                {
                    StringBuilder sb = new StringBuilder();
                    Graphics g = this.CreateGraphics();
                    GridStyleInfo s = gridDB[m_iHoverRow, m_iHoverCol];
                    // Room is the column width minus the left and right text margins; e.g. width
                    // 100 with margins 3 and 3 leaves 94, so text measuring 120 pixels gets the
                    // tip.
                    if (gridDB.Model.ColWidths[m_iHoverCol] -
                        s.TextMargins.Left - s.TextMargins.Right < g.MeasureString(s.Text, s.GdipFont).Width)
                    {
                        ttInfo.Body.Text = s.Text;
                        spToolTip.Show(ttInfo, Cursor.Position);
                        m_bTooltipVisible = true;
                    }
                    g.Dispose();
                }
                // Also hides a tip left from the previous cell when the new cell's text fits or
                // has no record.
                if (!m_bTooltipVisible && spToolTip != null)
                {
                    spToolTip.Hide();
                }
            }
        }

        private void gridDB_RowsDeleting(object sender, GridRowRangeEventArgs e)
        {
            e.Cancel = true;
        }


        private void gridDB_CurrentCellControlGotFocus(object sender, ControlEventArgs e)
        {
        }

        /// <summary>
        /// Copy the text to the clipboard
        /// </summary>
        private void Model_ClipboardCopy(object sender, GridCutPasteEventArgs e)
        {
            // Nothing is copied when the active range is empty, and the clipboard keeps its old
            // content.
            if (!gridDB.Selections.Ranges.ActiveRange.IsEmpty)
            {
                // Cleared first so the data object set below is the only clipboard content.
                Clipboard.Clear();
                DataObjectEx data = new DataObjectEx();
                StringBuilder sb = new StringBuilder();

                GridRangeInfoList selectedRanges = gridDB.Selections.Ranges;
                int x, y, xx;
                bool bFirst;
                foreach (GridRangeInfo info in selectedRanges)
                {
                    // Whole-row ranges are skipped; only cell, column or table ranges add text.
                    if (!info.IsRows)
                    {
                        xx = 0;
                        bFirst = true;
                        // x is the row and y the column, matching the grid indexer gridDB[row,
                        // col].
                        if (info.GetFirstCell(out x, out y))
                        {
                            sb.Append(gridDB[x, y].Text);
                            bFirst = false;
                            xx = x;
                        }
                        while (info.GetNextCell(ref x, ref y))
                        {
                            // A change of row starts a new line, otherwise a tab separates cells;
                            // e.g. a two by two block copies as a, tab, b, newline, c, tab, d.
                            if (xx != x)
                            {
                                if (!bFirst)
                                {
                                    sb.Append("\n");
                                }
                                xx = x;
                            }
                            else
                            {
                                if (!bFirst)
                                {
                                    sb.Append("\t");
                                }
                            }
                            sb.Append(gridDB[x, y].Text);
                            bFirst = false;
                        }
                    }
                }
                // The CF_PG5_SOURCE format marks the text as coming from this grid;
                // Model_ClipboardPaste checks it.
                data.SetData("CF_PG5_SOURCE", "DBGrid");
                data.SetData(DataFormats.Text, sb.ToString());
                Clipboard.SetDataObject(data);
            }
        }

        /// <summary>
        /// Make a new var name together with a comment
        /// </summary>
        private void Model_ClipboardPaste(object sender, GridCutPasteEventArgs e)
        {
            // Get the current cell
            GridCurrentCell d = gridDB.CurrentCell;
            if (d == null)
            {
                return;
            }
            // Without text on the clipboard nothing is pasted, but the event is still marked
            // handled.
            if (Clipboard.ContainsData(DataFormats.Text))
            {
                // Get text from clipboard
                string stext = Clipboard.GetData(DataFormats.Text).ToString();
                string dbSource;
                // Text tagged with another CF_PG5_SOURCE value is refused and the event left
                // unhandled; untagged text from other programs is accepted.
                if (Clipboard.ContainsData("CF_PG5_SOURCE"))
                {
                    dbSource = Clipboard.GetData("CF_PG5_SOURCE").ToString();
                    if (dbSource != "DBGrid")
                    {
                        return;
                    }
                }
                int col = d.ColIndex;
                int row = d.RowIndex;
                string[] rows = stext.Split('\n');
                int rowsTotal = rows.Length;
                // A trailing newline leaves an empty last piece, which is not counted as a row to
                // fill.
                if (rows[rowsTotal -  1].Length == 0)
                {
                    rowsTotal--;
                }
                // Rows needed beyond those available from the current row; e.g. 5 data rows and
                // current grid row 4 leave 5 - 3 = 2 rows, so pasting 4 lines adds 2 empty rows.
                // Zero or a negative result adds none.
                int addedRows = (rowsTotal - (m_dbs.DBTable.Rows.Count - (row - 1)));
                DataRow newdr;
                for (int j = 0; j < addedRows; j++)
                {
                    newdr = m_dbs.DBTable.NewRow();
                    m_dbs.DBTable.Rows.Add(newdr);
                }
                foreach (string stextRow in rows)
                {
                    // Empty lines are skipped and do not advance the target row.
                    if (stextRow.Length > 0)
                    {
                        int iColCount = 0;
                        string[] cols = stextRow.Split('\t');
                        // When a line has more fields than fit from col to column 3, the start
                        // moves left; e.g. at column 3 a two-field line gives col = max(1, 2) = 2.
                        // col is not reset per line, so the shift carries over to later lines.
                        if (cols.Length > (4 - col))
                        {
                            col = Math.Max(1, 4 - cols.Length);
                        }
                        foreach (string scol in cols)
                        {
                            // Make sure there is a valid data row for the row
                            DataRow dr = GetDataRow(row);
                            // The DataRow column written is the one bound to the grid column. Trim
                            // also drops a '\r' left by CRLF line ends, since only '\n' is split on.
                            if (dr != null && col + iColCount <= 3)
                            {
                                // set the value
                                dr[gridDB.Binder.InternalColumns[gridDB.Binder.ColIndexToField(col + iColCount)].MappingName] = scol.Trim();
                                iColCount++;
                            }
                        }
                        row++;
                    }
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Retrieve the data row at row index
        /// </summary>
        /// <param name="p_iRowIndex">row index</param>
        /// <returns>null if no valid data row</returns>
        public DataRow GetDataRow(int p_iRowIndex)
        {
            // Maps a grid row to its DataRow through the binder's record state: its Position
            // indexes the DataView behind the CurrencyManager. Any missing link, or a position
            // past the end of the view, gives null.
            if (gridDB.Binder != null)
            {
                GridBoundRecordState recordState = gridDB.Binder.GetRecordStateAtRowIndex(p_iRowIndex);
                if (recordState != null)
                {
                    int iIndex = recordState.Position;
                    // get the actual record
                    CurrencyManager man = recordState.ListManager as CurrencyManager;
                    if (man != null)
                    {
                        // retrieve the dataview
                        DataView dv = man.List as DataView;
                        if (dv != null && dv.Count > iIndex)
                        {
                            DataRow drDataRow = dv[iIndex].Row;
                            return drDataRow;
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// _Update any fields
        /// </summary>
        private void OnFieldUpdateEvent(
            int p_iRow,
            int p_iCol,
            string p_sValue,
            bool p_bNewSession)
        {
            // Called by the marker controller for a filled cell; the text becomes that cell's
            // value, and p_bNewSession is not used.
            gridDB[p_iRow, p_iCol].CellValue = p_sValue;
        }
        private void OnUpdateEvent(bool p_bEnable)
        {
        }

        private void gridDB_CurrentCellActivating(object sender, GridCurrentCellActivatingEventArgs e)
        {
            // m_bEnter is set only by Return on the last rows in gridDB_KeyDown; a move to another
            // row sends the current cell to column 1 and clears the flag, while a move within the
            // row keeps it set.
            if (m_bEnter)
            {
                // current row changed, so adding new row, need to move to value column
                if (e.RowIndex != gridDB.CurrentCell.RowIndex)
                {
                    m_bEnter = false;
                    e.ColIndex = 1;
                }
            }
        }
        private void gridDB_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Tab)
            {
                // Tab from column 3 of the last row leaves the grid for the Help button.
                if (gridDB.CurrentCell != null &&
                    gridDB.CurrentCell.RowIndex == gridDB.Model.RowCount &&
                    gridDB.CurrentCell.ColIndex == 3)
                {
                    e.Handled = true;
                    btHelp.Focus();
                }
            }
            else if (e.KeyCode == Keys.A && e.Modifiers == Keys.Control)
            {
                // Emulate Ctrl+A
                gridDB.Selections.Clear();
                // Selects rows 1 to RowCount as one row range; Model_ClipboardCopy skips row
                // ranges, so Ctrl+C after Ctrl+A copies nothing from it.
                gridDB.Selections.Add(GridRangeInfo.Rows(1,
                    gridDB.Model.RowCount));
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Return)
            {
                // need to make sure that the current cell is set to the value cell
                if (gridDB.CurrentCell != null &&
                    gridDB.CurrentCell.RowIndex >= gridDB.Model.RowCount - 1)
                {
                    m_bEnter = true;
                }
            }
            else if (e.KeyCode == Keys.Delete)
            {
                // Delete is marked handled here so the grid does not act on the key itself.
                e.Handled = true;
            }
        }
        private void OnCurrentCellKeyDown(object sender, KeyEventArgs e)
        {
            GridCurrentCell cc = gridDB.CurrentCell;
            if (cc == null)
            {
                return;
            }
            // Home and End without Ctrl jump to column 1 or 3 of the same row when the cell is not
            // being edited; while editing, the key is left to the grid.
            if (e.KeyCode == Keys.Home && !e.Control)
            {
                if (!cc.IsEditing)
                {
                    gridDB.CurrentCell.MoveTo(gridDB.CurrentCell.RowIndex, 1,
                        GridSetCurrentCellOptions.ScrollInView);
                    e.Handled = true;
                }
            }
            else if (e.KeyCode == Keys.End && !e.Control)
            {
                if (!cc.IsEditing)
                {
                    gridDB.CurrentCell.MoveTo(gridDB.CurrentCell.RowIndex, 3,
                        GridSetCurrentCellOptions.ScrollInView);
                    e.Handled = true;
                }
            }
        }
        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            // Runs its body only when no dialog button set m_bClose, such as a close from the
            // title bar; it then saves the column layout and notifies the subscribers once.
            if (!m_bClose)
            {
                ColumnHandling.SaveColumns(gridDB, "SRMDBCol.saialay");
                m_bClose = true;
                if (ar != null)
                {
                    ar(m_SymbolID, this);
                }
            }
        }
        private void DBEditDlg_Load(object sender, EventArgs e)
        {
            // Restores the size and position saved by Cancel and btOK_Click, then recomputes the
            // Comment width for that size.
            LanverexLib.RestoreWindowPlacement(this, "SymbolEditor", "DBEdit", true);
            SetSize();
        }
        public void Init(Symbols p_ds, int p_id, bool p_bReadOnly)
        {
            // A read-only dataset forces read-only whatever the caller asks.
            m_bReadOnly = p_bReadOnly || p_ds.ReadOnly;
            DataRow dr = p_ds.SymbolTable.FindByID(p_id);
            m_SymDataSet = p_ds;
            // A stored Size of -1 means the symbol has no DB definition: the box is unchecked and
            // txSize is left as it is.
            if (dr["Size"].ToString() == "-1")
            {
                cbDefinition.CheckState = CheckState.Unchecked;
            }
            else
            {
                cbDefinition.CheckState = CheckState.Checked;
                txSize.Text = dr["Size"].ToString();
            }
            m_SymbolID = p_id;
            // get the db table for this symbol
            string filter = string.Format("SymbolID = {0}", p_id.ToString());
            // Only elements whose SymbolID matches are copied, so the working table holds this
            // symbol's items only.
            DataRow[] drsDBItems = p_ds.DBElementTable.Select(filter);
            DataRow newdr;
            foreach (DataRow drItem in drsDBItems)
            {
                newdr = m_dbs.DBTable.NewRow();
                newdr["Name"] = drItem["Name"];
                // make sure it is shown as text
                newdr["Index"] = drItem["Index"].ToString();
                newdr["ID"] = drItem["ID"];
                newdr["Comment"] = drItem["Comment"];
                // The dataset's InitValue column appears in the grid as Value; btOK_Click maps it
                // back.
                newdr["Value"] = drItem["InitValue"];
                m_dbs.DBTable.Rows.Add(newdr);
            }
            // Checks only the dataset flag; a read-only request from the caller locks the dialog
            // through m_bReadOnly in EnableControls and Model_QueryCellInfo.
            if (m_SymDataSet.ReadOnly)
            {
                txSize.ReadOnly = true;
                gridDB.Model.ReadOnly = true;
                gridDB.BackColor = Color.LightGray;
                gridDB.Binder.EnableAddNew = false;
                btClearAll.Enabled = false;
                btCreate.Enabled = false;
            }
            // Set the language
            LanguageManager.Language = LanverexLib.GetAppLanguage();
            SetLanguage();
            // Runs after the checkbox state is set above, so the locking of the grid matches the
            // loaded definition.
            EnableControls();
            gridDB.Focus();
        }
        private void gridDB_Resize(object sender, EventArgs e)
        {
            gridDB.Model.CommandStack.Enabled = false;
            SetSize();
            gridDB.Model.CommandStack.Enabled = false;
        }
        /// <summary>
        /// Gives Comment the width left over: grid width less 30 and the widths of column 0, Index
        /// and Value; e.g. 370 - 30 - 20 - 60 - 80 = 180.
        /// </summary>
        private void SetSize()
        {
            // Size comment
            gridDB.Model.ColWidths["Comment"] =
                gridDB.Width - 30 -
                    gridDB.Model.ColWidths["Index"] -
                    gridDB.Model.ColWidths[0] -
                    gridDB.Model.ColWidths["Value"];
        }
        private void Model_CellsChanged(object sender, GridCellsChangedEventArgs e)
        {
        }
        private void Model_CellsChanging(object sender, GridCellsChangingEventArgs e)
        {
            int index = e.Range.Left;
        }
        private void Model_QueryCellInfo(object sender, GridQueryCellInfoEventArgs e)
        {
            // Runs for each cell being drawn, so each style starts with no image and ellipsis
            // trimming.
            e.Style.Trimming = StringTrimming.EllipsisCharacter;
            e.Style.Tag = iconList;
            e.Style.ImageList = iconList;
            e.Style.ImageIndex = -1;
            // Column 1 (Index) shows any error other than @invalidvalue, that is a bad or repeated
            // index; column 2 (Value) shows only @invalidvalue. Both use image 10 of iconList, red
            // text and the translated message as cell tip.
            if (e.ColIndex == 1)
            {
                // Get row index for this item
                DataRow dr = GetDataRow(e.RowIndex);
                if (dr != null && m_htErrors.ContainsKey(dr["Index"].ToString()))
                {
                    if (String.Compare((string)m_htErrors[dr["Index"].ToString()], "@invalidvalue") != 0)
                    {
                        e.Style.ImageIndex = 10;
                        e.Style.TextColor = Color.Red;
                        e.Style.CellTipText = languageManager.GetMessage((string)m_htErrors[dr["Index"].ToString()]);
                    }
                }
            }
            else if (e.ColIndex == 2)
            {
                // Get row index for this item
                DataRow dr = GetDataRow(e.RowIndex);
                if (dr != null && m_htErrors.ContainsKey(dr["Index"].ToString()))
                {
                    if (String.Compare((string)m_htErrors[dr["Index"].ToString()], "@invalidvalue") == 0)
                    {
                        e.Style.ImageIndex = 10;
                        e.Style.TextColor = Color.Red;
                        e.Style.CellTipText = languageManager.GetMessage((string)m_htErrors[dr["Index"].ToString()]);
                    }
                }
            }
            if (e.ColIndex == 3)
            {
                // make comments green
                e.Style.TextColor = Color.Green;
            }
            // Cells are greyed and locked when the dataset is read-only (except row 0), when the
            // definition box is unchecked, or when the dialog is read-only.
            if ((m_SymDataSet != null && m_SymDataSet.ReadOnly && e.RowIndex > 0) || cbDefinition.CheckState != CheckState.Checked || m_bReadOnly)
            {
                e.Style.BackColor = Color.LightGray;
                e.Style.ReadOnly = true;
                e.Style.Enabled = false;
            }
        }
        /// <summary>
        /// Create the db of indicated size
        /// </summary>
        private void btCreate_Click(object sender, EventArgs e)
        {
            // Do we have a value in the db?
            DialogResult dlgRes = DialogResult.No;
            // Asks only when some row has a non-empty value other than 0, or a comment; otherwise
            // No is assumed and no old values are kept.
            if (IsValueDefined())
            {
                dlgRes = MessageBox.Show(this, languageManager.GetMessage("@REMOVEVALUES"), "Resource Editor", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            }
            if (dlgRes != DialogResult.Cancel)
            {
                this.Cursor = Cursors.WaitCursor;
                int r = -1;
                // A non-number leaves r at 0 and falls to the @sizenotnumber branch, as does 0 or
                // a negative size.
                int.TryParse(txSize.Text, out r);
                if (r > 0)
                {
                    // 16383 is the largest size accepted here and in CheckDBItems.
                    if (r > 16383)
                    {
                        string s = languageManager.GetMessage("@sizetoobig");
                        m_ep.SetError(txSize, s);
                    }
                    else
                    {
                        Hashtable htValuePreserve = new Hashtable();
                        // With Yes, rows with a value or comment are kept by integer index; e.g.
                        // kept indexes 2 and 7 with a new size of 4 restore index 2 and drop 7.
                        // With No, all rows are rebuilt empty.
                        if (dlgRes == DialogResult.Yes)
                        {
                            foreach (DataRow dr in m_dbs.DBTable.Rows)
                            {
                                if ((dr["Value"] != DBNull.Value && dr["Value"].ToString().Length > 0 && dr["Value"].ToString() != "0") ||
                                    (dr["Comment"] != DBNull.Value && dr["Comment"].ToString().Length > 0))
                                {
                                    dbitem item = new dbitem();
                                    item.sValue = dr["Value"] == DBNull.Value ? "" : (string)dr["Value"];
                                    item.sComment = dr["Comment"] == DBNull.Value ? "" : (string)dr["Comment"];
                                    int i = 0;
                                    if (dr["Index"] != DBNull.Value && int.TryParse(dr["Index"].ToString(), out i))
                                    {
                                        htValuePreserve[i] = item;
                                    }
                                }
                            }
                        }
                        // Table init and suspended binding bracket the rebuild so the grid is not
                        // refreshed for each added row.
                        m_dbs.DBTable.BeginInit();
                        gridDB.Binder.SuspendBinding();
                        m_dbs.DBTable.Rows.Clear();
                        DataRow newdr;
                        for (int i = 0; i < r; i++)
                        {
                            newdr = m_dbs.DBTable.NewRow();
                            // Index is stored as text, like the rows Init loads.
                            newdr["Index"] = i.ToString();
                            if (htValuePreserve.ContainsKey(i))
                            {
                                // Use old value and comment
                                dbitem item = (dbitem)htValuePreserve[i];
                                newdr["Value"] = item.sValue;
                                newdr["Comment"] = item.sComment;
                            }
                            m_dbs.DBTable.Rows.Add(newdr);
                        }
                        htValuePreserve.Clear();
                        m_dbs.DBTable.EndInit();
                        gridDB.Binder.ResumeBinding();
                    }
                }
                else
                {
                    string s = languageManager.GetMessage("@sizenotnumber");
                    m_ep.SetError(txSize, s);
                }
                this.Cursor = Cursors.Default;
            }
        }
        /// <summary>
        /// A value of 0 counts as not defined, so a table of zeros with no comments is rebuilt or
        /// cleared without asking.
        /// </summary>
        private bool IsValueDefined()
        {
            foreach (DataRow dr in m_dbs.DBTable.Rows)
            {
                if ((dr["Value"] != DBNull.Value && dr["Value"].ToString().Length > 0 && dr["Value"].ToString() != "0") ||
                    (dr["Comment"] != DBNull.Value && dr["Comment"].ToString().Length > 0))
                {
                    return true;
                }
            }
            return false;
        }

        private void btClearAll_Click(object sender, EventArgs e)
        {
            // Check if there is any value defined
            bool bOk = false;
            if (!IsValueDefined())
            {
                bOk = true;
            }
            if (!bOk)
            {
                string s = languageManager.GetMessage("@REMOVEVALUES");
                if (MessageBox.Show(this, s, "Resource Editor", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    bOk = true;
                }
            }
            if (bOk)
            {
                // Empties only the working table; the dataset is changed at OK.
                m_dbs.DBTable.Rows.Clear();
            }
        }
        private void btCancel_Click(object sender, EventArgs e)
        {
            Cancel();
        }
        /// <summary>
        /// Saves the window placement and notifies the subscribers but writes no edits; m_bClose is
        /// set first so OnFormClosing does nothing on this path.
        /// </summary>
        private void Cancel()
        {
            LanverexLib.SaveWindowPlacement(this, "SymbolEditor", "DBEdit");
            m_bClose = true;
            if (ar != null)
            {
                ar(m_SymbolID, this);
            }
            Close();
        }
        private void btOK_Click(object sender, EventArgs e)
        {
            // The column layout is saved on every OK, including the read-only path.
            ColumnHandling.SaveColumns(gridDB, "SRMDBCol.saialay");
            string sError = string.Empty;
            // A read-only dialog writes nothing and closes as Cancel does.
            if (m_bReadOnly)
            {
                Cancel();
                return;
            }
            LanverexLib.SaveWindowPlacement(this, "SymbolEditor", "DBEdit");
            // Clear the hash table
            ClearErrors();
            m_ep.Clear();

            // get the data row for this symbol
            DataRow dr = m_SymDataSet.SymbolTable.FindByID(m_SymbolID);
            // check if any db elements
            if (cbDefinition.CheckState == CheckState.Unchecked)
            {
                // Unchecking only sets Size to -1; the symbol's rows in DBElementTable are left
                // unchanged and no validation runs.
                if (dr["Size"].ToString() != "-1")
                {
                    dr["Size"] = "-1";
                    m_SymDataSet.Modified = true;
                }
                m_bClose = true;
                if (ar != null)
                {
                    ar(m_SymbolID, this);
                }
                Close();
                return;
            }
            // On failure the dialog stays open; the message box shows the last error found and the
            // repaint shows the marks kept in m_htErrors.
            bool bOk = CheckDBItems(out sError);
            if (bOk)
            {
                bool bModified = false;
                // The finally block notifies and closes even if the copy below throws; the
                // exception still propagates after Close.
                try
                {
                    // Set size
                    if (dr["Size"].ToString() != txSize.Text)
                    {
                        // Size is compared and stored as the text typed in txSize.
                        dr["Size"] = txSize.Text;
                        bModified = true;
                    }

                    // Set the db items
                    // get the db items for this symbol
                    string filter = string.Format("SymbolID = {0}", m_SymbolID.ToString());
                    DataRow[] rows = m_SymDataSet.DBElementTable.Select(filter);
                    // First check if any changes has been done
                    if (rows.Length != m_dbs.DBTable.Rows.Count)
                    {
                        bModified = true;
                    }
                    // With equal counts, each working row is matched by integer index against the
                    // old rows, whose Index holds an int, and Value and Comment are compared
                    // case-sensitively with InitValue and Comment. The first difference or
                    // unmatched index stops the search.
                    if (!bModified)
                    {
                        bModified = false;
                        // Check to see if anything has changed
                        foreach (DataRow drNewDB in m_dbs.DBTable.Rows)
                        {
                            bool bFound = false;
                            int iIndex = 0;
                            int.TryParse(((string)(drNewDB["index"])), out iIndex);
                            foreach (DataRow drOldDB in rows)
                            {
                                if ((int)(drOldDB["index"]) == iIndex)
                                {
                                    bFound = true;
                                    // Has it changed?
                                    if (string.Compare(drOldDB["InitValue"].ToString(), drNewDB["Value"].ToString(), false) != 0 ||
                                        string.Compare(drOldDB["Comment"].ToString(), drNewDB["Comment"].ToString(), false) != 0)
                                    {
                                        bModified = true;
                                    }
                                    break;
                                }
                            }
                            if (!bFound)
                            {
                                bModified = true;
                            }
                            if (bModified)
                            {
                                break;
                            }
                        }
                    }
                    // Replace DB
                    if (bModified)
                    {
                        // Remove old Db
                        foreach (DataRow drOldDB in rows)
                        {
                            // Any change replaces the symbol's whole element set: all old rows are
                            // removed, then one row per working row is added with this symbol's
                            // ID.
                            m_SymDataSet.DBElementTable.Rows.Remove(drOldDB);
                        }
                        // Add new
                        foreach (DataRow drNewDB in m_dbs.DBTable.Rows)
                        {
                            DataRow drDB = m_SymDataSet.DBElementTable.NewRow();
                            drDB["Name"] = drNewDB["Name"];
                            int i = 0;
                            // The index text is parsed back to an int for the dataset;
                            // CheckDBItems has already rejected text that does not parse.
                            int.TryParse((string)drNewDB["Index"], out i);
                            drDB["Index"] = i;
                            drDB["Comment"] = drNewDB["Comment"];
                            drDB["InitValue"] = drNewDB["Value"];
                            drDB["SymbolID"] = m_SymbolID;
                            m_SymDataSet.DBElementTable.Rows.Add(drDB);
                        }
                    }
                }
                finally
                {
                    if (bModified)
                    {
                        m_SymDataSet.Modified = true;
                    }
                    m_bClose = true;
                    if (ar != null)
                    {
                        ar(m_SymbolID, this);
                    }
                    Close();
                }
            }
            else
            {
                MessageBox.Show(sError, "DB Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                gridDB.Invalidate();
            }
        }
        /// <summary>
        /// Returns false with errmsg holding the last message found; size errors go to the error
        /// provider, errors of single items to m_htErrors by index text.
        /// </summary>
        private bool CheckDBItems(out string errmsg)
        {
            // Check each line 
            bool bOk = true;
            errmsg = string.Empty;
            // Remove all errors
            ClearErrors();
            m_ep.Clear();
            // try to parse value
            int i = 0;
            // Size must be 1 to 16383; text that is not an int is passed to the dataset's check
            // for type K, and if that accepts it, i stays 0 and the index limit below is skipped.
            if (txSize.Text.Length > 0)
            {
                if (int.TryParse(txSize.Text, out i))
                {
                    if (i > 16383)
                    {
                        errmsg = languageManager.GetMessage("@sizetoobig");
                        m_ep.SetError(txSize, errmsg);
                        bOk = false;
                    }
                    else if (i < 1)
                    {
                        errmsg = languageManager.GetMessage("@sizesmall");
                        m_ep.SetError(txSize, errmsg);
                        bOk = false;
                    }
                }
                else if (!m_SymDataSet.CheckTypeValue("K", txSize.Text, out errmsg))
                {
                    m_ep.SetError(txSize, errmsg);
                    bOk = false;
                }
            }
            else
            {
                errmsg = languageManager.GetMessage("@sizenotdefined");
                m_ep.SetError(txSize, errmsg);
                bOk = false;
            }
            // Items are checked only once the size is accepted.
            if (bOk)
            {
                // Sort rows
                DataRow[] dmNewSort = m_dbs.DBTable.Select("", "Index ASC");
                int iLastIndex = -1;
                int iRow = 1;
                foreach (DataRow dr in dmNewSort)
                {
                    // Each value must pass Symbols.EvaluateDBItem; a failure marks that index for
                    // the Value column.
                    if (!Symbols.EvaluateDBItem(dr["Value"].ToString()))
                    {
                        errmsg = languageManager.GetMessage("@invalidvalue");
                        AddError(dr["Index"].ToString(), "@invalidvalue");
                        bOk = false;
                    }
                    int iIndex = 0;
                    if (dr["Index"] == DBNull.Value || !int.TryParse((string)dr["Index"], out iIndex))
                    {
                        errmsg = languageManager.GetMessage("@invalidindex");
                        AddError(dr["Index"].ToString(), "@invalidindex");
                        bOk = false;
                    }
                    else
                    {
                        // Check calculated limits
                        if (i > 0)
                        {
                            // An index at or above the size stops the loop at once; e.g. size 4
                            // with indexes 0, 1, 1, 5 flags 1 as repeated, then 5 ends the check
                            // with @smallsize.
                            if (iIndex >= i)
                            {
                                errmsg = languageManager.GetMessage("@smallsize");
                                m_ep.SetError(txSize, errmsg);
                                bOk = false;
                                break;
                            }
                        }

                        if (iIndex == iLastIndex)
                        {
                            // Error same index defined twice
                            errmsg = languageManager.GetMessage("@sameindex");
                            AddError((string)dr["Index"], "@sameindex");
                            bOk = false;
                        }
                        else
                        {
                            iLastIndex = iIndex;
                        }
                    }
                    iRow++;
                }
            }
            return bOk;
        }
        /// <summary>
        /// Enable the db grid
        /// </summary>
        private void cbDefinition_CheckStateChanged(object sender, EventArgs e)
        {
            EnableControls();
        }
        /// <summary>
        /// The definition box decides whether the size, the grid, Create and Clear can be edited;
        /// read-only mode locks all of them, the box included.
        /// </summary>
        private void EnableControls()
        {
            txSize.Enabled = cbDefinition.CheckState == CheckState.Checked && !m_bReadOnly;
            gridDB.BeginUpdate();
            // Refresh after EndUpdate repaints the grid, so Model_QueryCellInfo applies the grey,
            // locked style to each cell.
            gridDB.Model.ReadOnly = cbDefinition.CheckState != CheckState.Checked || m_bReadOnly;
            if (gridDB.Model.ReadOnly)
            {
                gridDB.BackColor = Color.LightGray;
            }
            else
            {
                gridDB.BackColor = Color.White;
            }
            gridDB.EndUpdate();
            gridDB.Refresh();
            cbDefinition.Enabled = !m_bReadOnly;
            btClearAll.Enabled = !m_bReadOnly && cbDefinition.CheckState == CheckState.Checked;
            btCreate.Enabled = !m_bReadOnly && cbDefinition.CheckState == CheckState.Checked;
        }

        private void btHelp_Click(object sender, EventArgs e)
        {
            // Reads the help file from the application settings on each click, then opens the
            // DBEdit topic.
            helpMan.HelpFiles = Settings.Default.HelpFile;
            helpMan.ShowTopic(this, "DBEdit");
        }

        private void cmnuDeleteItem_Click(object sender, EventArgs e)
        {
            // While a cell is being edited the item acts like the Delete key: it removes the
            // selected text, or else the character after the caret.
            if (gridDB.CurrentCell != null && gridDB.CurrentCell.IsEditing)
            {
                string s;
                gridDB.CurrentCell.Renderer.GetSelectedText(out s);
                if (s.Length > 0)
                {
                    gridDB.CurrentCell.Renderer.ReplaceSel("");
                }
                else
                {
                    int sel = (gridDB.CurrentCell.Renderer.Control as TextBoxBase).SelectionStart;
                    // With the caret at the end of the text nothing is removed.
                    if (sel < (gridDB.CurrentCell.Renderer.Control as TextBoxBase).Text.Length)
                    {
                        (gridDB.CurrentCell.Renderer.Control as TextBoxBase).SelectionLength = 1;
                        gridDB.CurrentCell.Renderer.ReplaceSel("");
                    }
                }
            }
            else
            {
                List<int> delItems = new List<int>();
                List<Point> delCells = new List<Point>();
                GridRangeInfoList selectedRanges = gridDB.Selections.Ranges;
                foreach (GridRangeInfo info in selectedRanges)
                {
                    // A range starting at column 0 or 1 deletes whole items for all its rows;
                    // ranges further right only clear cells. A row is not added as a cell when an
                    // earlier range already listed it as an item.
                    if (info.Left < 2)
                    {
                        for (int i = info.Top; i <= info.Bottom; i++)
                        {
                            delItems.Add(i);
                        }
                    }
                    else
                    {
                        for (int i = info.Top; i <= info.Bottom; i++)
                        {
                            for (int j = info.Left; j <= info.Right; j++)
                            {
                                if (!delItems.Contains(i))
                                {
                                    delCells.Add(new Point(j, i));
                                }
                            }
                        }
                    }
                }
                // Mixing item deletions and cell clearing is refused with a warning, and nothing
                // is deleted.
                if (delCells.Count > 0 && delItems.Count > 0)
                {
                    MessageBox.Show(languageManager.GetMessage("@DELETEDBINVALID"),
                        "Symbol Editor", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else if (delCells.Count > 0)
                {
                    if (MessageBox.Show(languageManager.GetMessage("@DELETEDBCELL"),
                        "Symbol Editor", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        foreach (Point p in delCells)
                        {
                            // Point holds the column in X and the row in Y, so the model is
                            // indexed [row, column].
                            gridDB.Model[p.Y, p.X].Text = "";
                        }
                    }
                }
                else if (delItems.Count > 0)
                {
                    if (MessageBox.Show(languageManager.GetMessage("@DELETEDBITEM"),
                        "Symbol Editor", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        gridDB.BeginUpdate();
                        List<DataRow> delDataRows = new List<DataRow>();
                        foreach (int i in delItems)
                        {
                            // All DataRows are looked up before any removal, so grid row numbers
                            // still map to the right records; rows without a record are skipped.
                            DataRow dr = GetDataRow(i);
                            if (dr != null)
                            {
                                delDataRows.Insert(0, dr);
                            }
                        }
                        foreach(DataRow dr in delDataRows)
                        {
                            m_dbs.DBTable.Rows.Remove(dr);
                        }
                        gridDB.EndUpdate();
                    }
                }
            }
        }

        private void cmnuGrid_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The delete item is enabled only with a current cell, a writable grid and a dialog
            // that is not read-only.
            cmnuDeleteItem.Enabled = gridDB.CurrentCell != null &&
                !m_bReadOnly && !gridDB.Model.ReadOnly;
        }
    }
}
