/*
 * Sets up the symbol grid control. The constructor resolves a per-user local data folder, runs
 * InitializeComponent and then InitializeGrid, and styles two tooltips. InitializeGrid wires the
 * find box for text drops, builds the data-bound grid and styles it through SetGridStyle before
 * adding it to the panel, builds a copy/paste/cut/delete context menu, and calls LoadColumns. When
 * the menu opens, m_ccm_Popup enables items from the current cell's selected text and the
 * clipboard, and mi_Click sends each item to the current cell's renderer by its Name.
 */
namespace ElveRo.PG5.SymbolManager
{
    using ExcelLikeUI;
    using ElveRo.PG5;
    using ElveRo.PG5.Diagnostics;
    using ElveRo.PG5.HelpManagement;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Reflection;
    using System.Text;
    using System.Windows.Forms;
    using Syncfusion.Windows.Forms;
    using Syncfusion.Windows.Forms.Grid;
    using Syncfusion.Windows.Forms.Tools;

    public partial class SymbolGrid : UserControl
    {
        /// <summary>
        /// Stays empty when the folder lookup in the constructor throws.
        /// </summary>
        private string m_sUserLocalDir = "";
        private SExTraceWinListener m_Trace = new SExTraceWinListener();
        private ContextMenu m_ccm = new ContextMenu();
        private ArrayList m_Tables = new ArrayList();
        private ArrayList m_Levels = new ArrayList();
        /// <summary>
        /// Column names searched by the find box; InitializeGrid adds "Name" and "Comment".
        /// </summary>
        public List<string> m_FindInColumn = new List<string>();
        private bool m_Locked = true;
        private bool m_bUpdate = true;
        private ArrayList m_GroupList = new ArrayList();
        private int m_BlockID = -1;
        private bool m_ShowToolbar = true;

        HelpManager helpMan = new HelpManager();
        private Point m_cc = new Point(0, 0);
        private bool m_bUserCollapse = true;
        internal int offSet = 12;
        internal int leftSide = 46;
        internal int midPt = 5;
        internal int indentLen = 6;
        internal int centerLine = 9;
        private bool m_bInitGrid = true;
        private List<int> IDList = new List<int>();
        private List<int> GroupIDList = new List<int>();
        private List<string> m_htGroupStates = new List<string>();
        private string m_sSelectedSymbol = string.Empty;
        private bool m_bIgnoreClick = true;
        private StringBuilder m_sNewType = new StringBuilder();
        private int m_iFirstRow = -1;

        private List<int> m_lSelectSymbols = new List<int>();
        private List<Rectangle> m_lSelection = new List<Rectangle>();
        private List<SelSymbol> m_lIDSelection = new List<SelSymbol>();
        private bool m_bClearCells = true;

        private Hashtable m_Dialogs = new Hashtable();
        private List<int> m_saveState = new List<int>();
        private Hashtable m_Groups = new Hashtable();
        private int m_RootID = -1;
        private List<int> m_iOpenGroup = new List<int>();

        private string m_sLayout = "";
        /// <summary>
        /// The next three arrays are parallel and indexed alike: index 4 pairs "Address" with width
        /// 100 and hidden true, and index 0 pairs "Name" with width 200 and visible. Adding or
        /// reordering a column means changing all three at the same position.
        /// </summary>
        private string[] m_Layout = { "Name", "Type", "Expression", "Comment", "Address", "Source", "Tags", "ScopeID", "BlockID", "Override", "SortID", "SortIndex" };
        private int[] m_LayWidth = { 200, 100, 200, 300, 100, 100, 200, 80, 100, 200, 100, 100 };
        private bool[] m_LayHidden = { false, false, false, false, true, true, false, false, true, true, true, true };

        Hashtable htNewID = new Hashtable();
        private int m_iRpRowIndex = 2;
        private int m_iRpColIndex = 2;
        private IntPtr ipSPMReceiverHandle = IntPtr.Zero;
        private DateTime m_lastWriteTime = DateTime.Now;
        ProgressForm frmUpdateSymbols = new ProgressForm();

        /// <summary>
        /// Rows are ordered by ScopeID ascending, then Type descending, then Name ascending.
        /// </summary>
        public string sOrder = "ScopeID ASC, Type DESC, Name ASC";
        private string[] SortColumns = { "Name", "Type", "Address/Value", "Comment", "Tag", "Scope" };


        public SymbolGrid()
        {
            try
            {
                // Any exception from the lookup is swallowed, and the folder falls back to an
                // empty string so the control can still be built.
                m_sUserLocalDir = LanverexLib.GetUserLocalAppDataDir();
            }
            catch
            {
                m_sUserLocalDir = "";
            }

            // InitializeGrid uses tsFind, panelGrid, importToolStripMenuItem and mnuSymbols, so
            // the components from InitializeComponent are set up first.
            InitializeComponent();
            InitializeGrid();
            helpMan.HelpFiles = Properties.Settings.Default.HelpFile;
            // ttInfo gets a bisque background, a bold centered header and 5-pixel margins on
            // header, body and footer. ttCellInfo below is the lighter yellow variant used for
            // cells.
            spToolTip = new SuperToolTip(this);
            ttInfo = new ToolTipInfo();
            ttInfo.BackColor = Color.Bisque;
            ttInfo.Header.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            ttInfo.Header.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            ttInfo.Header.TextMargin = new Padding(5);
            ttInfo.Body.TextMargin = new Padding(5);
            ttInfo.Footer.TextMargin = new Padding(5);
            // set the cell tooltip.
            ttCellInfo = new ToolTipInfo();
            ttCellInfo.Header.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            ttCellInfo.Header.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            ttCellInfo.BackColor = System.Drawing.Color.LightYellow;
        }

        /// <summary>
        /// All the initialization of the grid to be done here
        /// </summary>
        public void InitializeGrid()
        {
             // The find box starts with gray FindTextString text and accepts dragged text through
             // the two handlers below.
             tsFind.ForeColor = Color.Gray;
             tsFind.Text = FindTextString;
             tsFind.AllowDrop = true;
             tsFind.DragOver += new System.Windows.Forms.DragEventHandler(this.tsFind_DragOver);
             tsFind.DragDrop += new System.Windows.Forms.DragEventHandler(this.tsFind_DragDrop);
            m_FindInColumn.Add("Name");
            m_FindInColumn.Add("Comment");

            // The grid is created in code and anchored to all four edges. Dock Fill below then
            // stretches it over panelGrid.
            gdbSyms = new DataBoundSortGrid();
            this.gdbSyms.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.gdbSyms.Location = new System.Drawing.Point(0, 0);
            this.gdbSyms.Name = "gdbSyms";
            this.gdbSyms.OptimizeInsertRemoveCells = true;
            this.gdbSyms.ShowCurrentCellBorderBehavior = GridShowCurrentCellBorder.Persistent;
            this.gdbSyms.AllowDragSelectedCols = true;
            this.gdbSyms.Model.Options.AllowDragSelectedRows = true;
            // Lets the grid accept rows and columns dropped from drag and drop inside the grid.
            this.gdbSyms.Model.Options.DragDropDropTargetFlags =
                       (int)GridDragDropDropTargetFlags.EnableCloneModelDispose;
            this.gdbSyms.Size = new System.Drawing.Size(563, 424);
            this.gdbSyms.SmartSizeBox = false;
            // A single click on a column header sorts by that column.
            this.gdbSyms.SortBehavior = Syncfusion.Windows.Forms.Grid.GridSortBehavior.SingleClick;

            this.gdbSyms.Text = "gridData";
            this.gdbSyms.ThemesEnabled = true;
            this.gdbSyms.UseListChangedEvent = true;
            this.gdbSyms.Dock = DockStyle.Fill;
            this.gdbSyms.HorizontalThumbTrack = true;
            this.gdbSyms.VerticalThumbTrack = true;

            // SetGridStyle wraps its model settings in Model.BeginInit/EndInit. The styled grid is
            // then added to the panel and its initialization is ended.
            SetGridStyle();
            this.panelGrid.Controls.Add(this.gdbSyms);
            ((ISupportInitialize)(gdbSyms)).EndInit();
            // Resumes layout without forcing an immediate layout pass.
            this.ResumeLayout(false);
            // copy menu.
            MenuItem mi = new MenuItem("Copy");
            mi.Name = "emnuCopy";
            mi.Shortcut = Shortcut.CtrlC;
            mi.Click += new EventHandler(mi_Click);
            m_ccm.MenuItems.Add(mi);
            
            // Copy1 and Paste1 carry the Ctrl+Insert and Shift+Insert shortcuts. They are set
            // invisible and do the same work as Copy and Paste.
            mi = new MenuItem("Copy1");
            mi.Name = "emnuCopy1";
            mi.Shortcut = Shortcut.CtrlIns;
            mi.Click += new EventHandler(mi_Click);
            m_ccm.MenuItems.Add(mi);
            mi.Visible = false;
            
            mi = new MenuItem("Paste");
            mi.Name = "emnuPaste";
            mi.Shortcut = Shortcut.CtrlV;
            m_ccm.MenuItems.Add(mi);
            mi.Click += new EventHandler(mi_Click);
            
            mi = new MenuItem("Paste1");
            mi.Name = "emnuPaste1";
            mi.Shortcut = Shortcut.ShiftIns;
            mi.Click += new EventHandler(mi_Click);
            m_ccm.MenuItems.Add(mi);
            mi.Visible = false;
            
            mi = new MenuItem("Cut");
            mi.Name = "emnuCut";
            mi.Shortcut = Shortcut.CtrlX;
            mi.Click += new EventHandler(mi_Click);
            m_ccm.MenuItems.Add(mi);

            // Delete is set invisible like Copy1 and Paste1.
            mi = new MenuItem("Delete");
            mi.Name = "emnuDelete";
            mi.Shortcut = Shortcut.Del;
            mi.Click += new EventHandler(mi_Click);
            m_ccm.MenuItems.Add(mi);
            mi.Visible = false;

            // Item states are recomputed every time the menu opens, not kept from a previous
            // opening.
            m_ccm.Popup += new EventHandler(m_ccm_Popup);
            

            importToolStripMenuItem.Visible = false;
            LoadColumns();
        }

       

        private void tsFind_DragDrop(object sender, System.Windows.Forms.DragEventArgs e) 
        {
             // Only text is taken. It replaces the find box contents, and CheckFindText then
             // reevaluates the search.
             if (e.Data.GetDataPresent(DataFormats.Text))
             {
                     string sValue = e.Data.GetData(DataFormats.Text).ToString();
                     tsFind.Text = sValue;
                     CheckFindText();
             }
          }

       private void tsFind_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
       {
             // Copy is signalled only for text, so non-text drags show a no-drop cursor.
             if (e.Data.GetDataPresent(DataFormats.Text))
                e.Effect = DragDropEffects.Copy;
             else
                e.Effect = DragDropEffects.None;
       }

        private void m_ccm_Popup(object sender, EventArgs e)
        {
            string txt;
            // The current cell's selected text gates Copy and Cut. An empty selection gives length
            // 0 and disables them.
            gdbSyms.CurrentCell.Renderer.GetSelectedText(out txt);

            foreach (MenuItem mi in m_ccm.MenuItems)
            {
                switch (mi.Name)
                {
                    case "emnuCopy1":
                        mi.Enabled = txt.Length > 0;
                        break;
                    case "emnuCopy":
                        mi.Enabled = txt.Length > 0;
                        break;
                    case "emnuPaste1":
                        mi.Enabled = Clipboard.ContainsText();
                        break;
                    case "emnuPaste":
                        mi.Enabled = Clipboard.ContainsText();
                        break;
                    case "emnuCut":
                        mi.Enabled = txt.Length > 0;
                        break;
                    case "emnuDelete":
                        // Delete stays enabled without a selection, because mi_Click then deletes
                        // at the caret instead.
                        mi.Enabled = true;
                        break;
                    default:
                        // Any item with another name is disabled.
                        mi.Enabled = false;
                        break;
                }
            }
        }

        private void mi_Click(object sender, EventArgs e)
        {
            // The item names are distinct, so at most one of these independent checks matches per
            // click.
            if ((sender as MenuItem).Name == "emnuCopy" || (sender as MenuItem).Name == "emnuCopy1")
            {
                this.GetGrid().CurrentCell.Renderer.Copy();
            }
            if ((sender as MenuItem).Name == "emnuPaste" || (sender as MenuItem).Name == "emnuPaste1")
            {
                this.GetGrid().CurrentCell.Renderer.Paste();
            }
            if ((sender as MenuItem).Name == "emnuCut")
            {
                this.GetGrid().CurrentCell.Renderer.Cut();
            }
            if ((sender as MenuItem).Name == "emnuDelete")
            {
                string txt;
                this.GetGrid().CurrentCell.Renderer.GetSelectedText(out txt);

                // Combo box cells are recognized by their model's type name and ignored, so Delete
                // does nothing there.
                if (gdbSyms.CurrentCell.Model.GetType().Name != "GridComboBoxCellModel")
                {
                    // With a selection, the selected text is replaced by an empty string.
                    if (txt.Length > 0)
                    {
                        this.GetGrid().CurrentCell.Renderer.ReplaceSel("");
                    }
                    else
                    {
                        // Without a selection, a Delete key-down is posted to the cell's edit box,
                        // which acts like pressing Delete at the caret.
                        SendMessage((this.GetGrid().CurrentCell.Renderer.Control as TextBoxBase).Handle, WM_KEYDOWN, (int)Keys.Delete, 0);
                    }
                }
            }
        }

        private void SetGridStyle()
        {

            mnuAddressEdit.Visible = false;

            // Registers the tree cell model under GridCellType and an ellipsis-button model under
            // "EllipsisText". Any column style naming these cell types gets these renderers.
            gdbSyms.Model.CellModels.Add(GridCellType, new TreeCellModel(gdbSyms.Model));
            gdbSyms.Model.CellModels.Add("EllipsisText", new CellButtons.EllipsisCellModel((this.gdbSyms.Model)));
            this.gdbSyms.Binder.RootHierarchyLevel.ShowHeaders = true;
            this.gdbSyms.SmartSizeBox = false;
            // The OR keeps the existing resize behaviors and adds auto-fit on a splitter
            // double-click.
            gdbSyms.Model.Options.ResizeColsBehavior |= GridResizeCellsBehavior.OnSplitterDoubleClick;
            gdbSyms.TableStyle.WrapText = false;

            // No blank add-new row is shown.
            this.gdbSyms.Binder.EnableAddNew = false;
            this.gdbSyms.Properties.BackgroundColor = SystemColors.Window;

            /* Applying some sample Mouse Operations for the imported data.
             * Group 1 : ExcelMarkerMouseController
             * Group 2 : FormulaRangeSelectionController
             * */

            ExcelMarkerMouseController excelMarkerMouseController = new ExcelMarkerMouseController(this.gdbSyms);
            // Both controllers are added to the dispatcher. The marker controller's field-update
            // and update events are forwarded to OnFieldUpdateEvent and OnUpdateEvent.
            this.gdbSyms.MouseControllerDispatcher.Add(excelMarkerMouseController);

            FormulaRangeSelectionController formulaRangeSelectionController = new FormulaRangeSelectionController(this.gdbSyms);
            this.gdbSyms.MouseControllerDispatcher.Add(formulaRangeSelectionController);
            excelMarkerMouseController.FieldUpdateEvent += new FieldUpdatedDelegate(OnFieldUpdateEvent);
            excelMarkerMouseController.UpdateEvent += new UpdateDelegate(OnUpdateEvent);

            /* End Mouse Operations */
            this.gdbSyms.Model.BeginInit();

            // Set through the type, so it applies to every formula cell renderer in the process,
            // not just this grid.
            GridFormulaCellRenderer.ForceEditWhenActivated = false;

            // Replaces the model's controller options outright. The next line adds column header
            // dragging on the grid itself, which gdbSyms_QueryAllowDragColumnHeader then limits.
            this.gdbSyms.Model.Options.ControllerOptions = GridControllerOptions.ClickCells | GridControllerOptions.DragSelectRowOrColumn | GridControllerOptions.OleDataSource | GridControllerOptions.OleDropTarget | GridControllerOptions.ResizeCells | GridControllerOptions.SelectCells | GridControllerOptions.ExcelLikeSelection;
            this.gdbSyms.ControllerOptions |= GridControllerOptions.DragColumnHeader;

            this.gdbSyms.Model.Options.ExcelLikeCurrentCell = true;
            this.gdbSyms.Model.Options.ExcelLikeSelectionFrame = false;
            // A click activates editing only on a cell that was not already current.
            this.gdbSyms.Model.Options.ActivateCurrentCellBehavior = GridCellActivateAction.ClickOnCellWhenNotCurrent;
             // Turns off the model's command stack, so edits are not recorded for undo or redo.
             this.gdbSyms.Model.CommandStack.Enabled = false;

            this.gdbSyms.Model.Options.AllowSelection = GridSelectionFlags.Any;
            this.gdbSyms.AllowResizeToFit = false;


            this.gdbSyms.Model.EndInit();
            this.gdbSyms.ThemesEnabled = true;
            this.gdbSyms.DefaultRowHeight = 17;
            this.gdbSyms.Model.Options.DefaultGridBorderStyle = GridBorderStyle.Solid;
            this.gdbSyms.ContextMenuStrip = mnuSymbols;
            // Only the left button selects cells, so a right-click brings up mnuSymbols without
            // changing the selection.
            this.gdbSyms.Model.Options.SelectCellsMouseButtonsMask = System.Windows.Forms.MouseButtons.Left;
            this.gdbSyms.Model.Options.EnterKeyBehavior = GridDirectionType.Down;

            #region COpies
            // Columns cannot be resized below 50 pixels, and the row minimum of 20 is set while
            // row resizing is switched off.
            this.gdbSyms.Model.Options.MinResizeColSize = 50;
            this.gdbSyms.Model.Options.MinResizeRowSize = 20;
            this.gdbSyms.Model.Options.ResizeRowsBehavior = GridResizeCellsBehavior.None;
            this.gdbSyms.Model.Options.WrapCellBehavior = GridWrapCellBehavior.Flexible;
            this.gdbSyms.AllowDrop = true;

            // Header text is left-aligned on one line and trimmed with an ellipsis when too
            // narrow.
            gdbSyms.BaseStylesMap["Column Header"].StyleInfo.HorizontalAlignment = GridHorizontalAlignment.Left;
            gdbSyms.BaseStylesMap["Column Header"].StyleInfo.WrapText = false;
            gdbSyms.BaseStylesMap["Column Header"].StyleInfo.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
            // Static setting, so it changes the selection-edge hit test for every grid in the
            // process.
            GridOleDataSourceMouseController.HitTestSelectionEdge = 0;

            #endregion COPIES
        }


        private void gdbSyms_QueryAllowDragColumnHeader(object sender, GridQueryDragColumnHeaderEventArgs e)
        {
            // Drops past the last column are refused. With ColCount 5, an InsertBeforeColumn of 6
            // is rejected, while 5 is still allowed.
            if (e.InsertBeforeColumn > this.gdbSyms.Model.ColCount)
            {
                e.AllowDrag = false;

                return;
            }

            // A permitted drag clears the column's hidden flag, so a hidden column becomes visible
            // when it is moved.
            this.gdbSyms.Model.Cols.Hidden[e.Column] = false;
        }
    }
}
