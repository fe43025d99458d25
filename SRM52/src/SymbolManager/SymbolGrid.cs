using System;
using System.IO;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security.AccessControl;
using System.Reflection.Emit;


using System.Data;
using System.Drawing.Drawing2D;
using System.Media;

using ElveRo.PG5.SymbolDB;
using ElveRo.PG5.SymbolManager.ClipboardView;
using ElveRo.PG5.Importer;
using ElveRo.PG5.LanguageManagement;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Tools;

namespace ElveRo.PG5.SymbolManager
{
    public partial class SymbolGrid : System.Windows.Forms.UserControl
    {
        #region Activate Symboltable
        public const string sSPMWINDOW = "Lanverex52:SpmWClass";
        private const string sMESSAGE_GOTODEFINITION = "Lanverex52.GotoSymbolDef";
        
        public const string sSWWWINDOW = "Lanverex52:SwwWClass";

        private uint uiGotoMessage = 0;

        private const uint EVENT_ALL_ACCESS  = 0x1F0003;
        private const uint WAIT_FAILED       = 0xFFFFFFFF;
        private const uint WAIT_TIMEOUT      = 0x00000102;
        private const uint WAIT_OBJECT_0     = 0x00000000;
        private const uint WM_KEYDOWN        = 0x100;
        private const int WM_USER = 0x400;
        private const uint WM_ADDSYMBOL = 0x1405;

        /// <summary>
        /// SendMessage calls the Windows API function with the same name.
        /// </summary>
        /// <param name="hWnd">Handle of the window to receive a message</param>
        /// <param name="iMsg">Message to send</param>
        /// <param name="wParam">Message dependend WPARAM value</param>
        /// <param name="lParam">Message dependend LPARAM value</param>
        /// 
        [DllImport("user32.dll")]
        [CLSCompliant(false)]
        public static extern int SendMessage(IntPtr hWnd, uint iMsg, int wParam, int lParam);

        /// <summary>
        /// GlobalAddAtom calls the Windows API function with the same name.
        /// </summary>
        /// <param name="Name">String to add as global atom</param>
        /// <returns>Returns an atom that identifies the string. The return value is zero if the function fails.</returns>
        [DllImport("kernel32.dll")]
        [CLSCompliant(false)]
        public static extern ushort GlobalAddAtom(IntPtr Name);

        /// <summary>
        /// GlobalDeleteAtom calls the Windows API function with the same name.
        /// </summary>
        /// <param name="atom">The global atom to be deleted.</param>
        /// <returns>If the function succeeds, the return value is zero.</returns>
        [DllImport("kernel32.dll")]
        [CLSCompliant(false)]
        public static extern ushort GlobalDeleteAtom(ushort atom);

        /// <summary>
        /// FindWindow calls the Windows API function with the same name.
        /// </summary>
        /// <param name="lpClassName">Pointer to a null-terminated string that specifies the class name or a class atom created by a previous call to the RegisterClass or RegisterClassEx function. Passing the atom to 	lpClassName is a little tricky. The atom must be in the low-order word of lpClassName; the high-order word must be zero.</param>
        /// <param name="lpWindowName">Pointer to a null-terminated string that specifies the window name (the window's title). If this parameter is NULL, all window names match.</param>
        /// <returns>If the function succeeds, the return value is the handle to the window that has the specified class name and window name. If the function fails, the return value is NULL</returns>
        [DllImport("user32.dll")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// WaitForInputIdle calls the Windows API function with the same name.
        /// </summary>
        /// <param name="hProcess">Specifies a handle to the process to wait for.
        ///The handle must have the SYNCHRONIZE access right. For more information, see Process Security and Access Rights.</param>
        /// <param name="dwMilliseconds">Specifies the time-out interval, in milliseconds. The function returns if the interval elapses, even if the process's input queue is not empty.</param>
        /// <returns>If the wait is terminated because the specified process is
        ///waiting for user input with no input pending, the return value is zero. 
        ///If the wait is terminated because the time-out interval elapsed, the
        ///return value is one. 
        ///If an error occurs, the return value is WAIT_FAILED (0xFFFFFFFF). To get
        ///extended error information, call GetLastError.
        ///
        ///</returns>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        [CLSCompliant(false)]
        public static extern uint WaitForInputIdle(IntPtr hProcess, uint dwMilliseconds);

        [DllImport("user32.dll")]
        public static extern IntPtr PostMessage(IntPtr hWnd, uint uiMsg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern uint RegisterWindowMessage(string sMessage);

        [DllImport("kernel32.dll")]
        public static extern ushort GlobalAddAtom(string lpString);
        #endregion Activate Symboltable
        #region Member variables

        private const string GridCellType = "GridTreeCell";
        private const int InternalFields = 12;
        private const int MaxSymbolNumber = 100;
        /// <summary>
        /// Marker values passed to RefreshGroup before and after the individual group refreshes.
        /// They must not collide with a real group ID.
        /// </summary>
        private const int REFRESHSTART = -2;
        private const int REFRESHEND = -3;

        public LanguageManagement.LanguageManager languageManager;
        private ClipboardChangeNotifier clipChange;

        private System.Collections.ArrayList FPlugins;
        private SymbolDataBase m_DB;
        private Symbols m_Symbols;
        public bool m_bSelectRows;
        public bool m_bFilteredView    = false;
        public bool m_bMatchCase  = false;
        public bool m_bWholeWord  = false;
        /// <summary>
        /// This counts nested GroupRefresh requests; it is not a flag despite its prefix.
        /// </summary>
        private int m_bGroupRefresh = 0;
        private bool m_bTreeState = false;
        public bool m_bEnableFind     = false;
        private ShowFindResultsDelegate m_ShowFindResultsHandler;
        private SymbolSelectedDelegate m_SymbolSelectedHandler;
        private SymbolSelectedDelegate m_SelectSymbolHandler;
        private ShowErrorMsgDelegate m_ShowErrorMsgHandler;
        private ShowTree m_ShowTreeHandler;
        private DataBoundSortGrid gdbSyms;

        private ViewFilter m_Filter;
        private ViewProperties m_Settings;
        private bool m_ReadOnly;
        private bool m_bInited;
        private bool m_ShowTreeIcon;
        private bool m_bHideDropDown  = false;
        private int m_iHoverRow      = -1;
        private int m_iHoverCol      = -1;
        private bool m_bTooltipVisible  = false;
        private bool m_bFakeClick       = false;
        private bool m_bCellEditing     = false;
        private bool m_bDisableEdit     = false;
        private bool m_bUndoEnabled    = false;
        private bool m_bRedoEnabled    = false;
        internal bool m_bDisableUpdate  = false;
        private Point m_mouseDownPt;
        private bool m_bDirectDrag      = false;
        private bool m_bEnter           = false;
        private bool m_bSaveLastChanged = false;
        private bool m_bUndoStep        = false;
        private bool bIgnoreSpace       = false;
        private bool UpdateProcess      = false;
        private bool m_EndEdit          = false;
        private int m_iEditRow          = -1;
        private bool m_bOnlyActivateFirst = false;
        private bool m_bDisableSelectionChangeHandling = false;

        private ListBox lb;
        private string sAutoCompleteText  = null;

        private int m_iTargetRow        = -1;
        private int m_tOver             = 0;

        private Importer.PcdImporter m_pcd;
        private bool refreshingTheChild    = false;
        private bool m_bInitSection        = false;
        
        private ToolTipInfo ttInfo;
        private ToolTipInfo ttCellInfo;
        private SuperToolTip spToolTip;
        private int GUIEnabled             = 0;
        private bool m_bNewLevel           = false;
        private bool m_bDisableResizeEvent = false;
        private bool m_bReorder            = false;
        private int m_currentRow;
        private int m_currentCol;
        private bool m_bDisableToChangeCell= false;
        private bool m_bRefreshCycle       = false;
        private int m_iGotoNextLine        = -1;
        private bool m_bNewLine            = false;
        private bool m_bSelectNext         = false;
        private int m_bCurrentRow          = 0;
        private int m_bCurrentCol          = 0;
        private int m_SelID                = -1;
        private bool m_bExpandAll          = false;
        private bool m_bRestart            = false;
        private int m_iFilterIndex         = 0;
        private int m_iExportFilter        = 0;
        private bool m_bLockSymbolName     = true;
        private EditData m_EditDlg         = null;
        private ReplaceForm m_ReplaceForm  = null;
        private bool m_bSearchRestart      = false;
        private FileSystemWatcher m_fileWatcher;
        private bool m_bSavedTreeState     = false;
        private System.ComponentModel.BackgroundWorker bwUpdater;

        #endregion Member variables

        #region Windows Controls
        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.ImageList iconList;
        #endregion Windows Controls

        #region Delegate defs
        public event ShowFindResultsDelegate ShowFindResultsEvent
        {
            // The add and remove accessors lock the instance, so concurrent subscriptions cannot
            // overwrite each other's delegate combination.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_ShowFindResultsHandler += value;
                return;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_ShowFindResultsHandler -= value;
                return;
            }
        }

        public event SymbolSelectedDelegate SymbolSelectedEvent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_SymbolSelectedHandler += value;
                return;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_SymbolSelectedHandler -= value;
                return;
            }
        }

        public event SymbolSelectedDelegate SelectSymbolEvent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_SelectSymbolHandler += value;
                return;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_SelectSymbolHandler -= value;
                return;
            }
        }

        public event ShowErrorMsgDelegate ShowErrorMsgEvent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_ShowErrorMsgHandler += value;
                return;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_ShowErrorMsgHandler -= value;
                return;
            }
        }

        public event ShowTree ShowTreeEvent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_ShowTreeHandler += value;
                return;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_ShowTreeHandler -= value;
                return;
            }
        }
        #endregion Delegate defs


        private void InitClipboardChecking()
        {
            if (clipChange == null)
            {
                clipChange = new ClipboardView.ClipboardChangeNotifier();
                // Reading Handle creates the window handle if it does not exist yet. The notifier
                // is bound to this control's window, so the control must be able to create its
                // handle at this point.
                clipChange.AssignHandle(this.Handle);
                clipChange.Install();
            }
            // This subscribes on every call, even when the notifier already exists, and the
            // handler removes one subscription each time it fires. Each call therefore arms one
            // notification for the next clipboard change. Two calls before a change mean two
            // handler runs for that change.
            clipChange.ClipboardChanged += new EventHandler(this.clipChange_ClipboardChanged);
        }

        private void clipChange_ClipboardChanged(object sender, EventArgs e)
        {
            // Pending window messages are processed before the marks are cleared, so other event
            // handlers can run inside this handler.
            Application.DoEvents();
            // Marked items are cleared and the grid repainted so that no row keeps its clipboard
            // highlight once the clipboard holds something else.
            m_Symbols.ClearMarkedItems();
            gdbSyms.Invalidate();
            // The handler detaches itself, so later clipboard changes are ignored until
            // InitClipboardChecking is called again.
            if(clipChange != null)
        	    clipChange.ClipboardChanged -= new EventHandler(this.clipChange_ClipboardChanged);
        }

        /// <summary>
        ///  sets the language depended strings
        /// </summary>
        public void SetLanguage()
        {
            if (languageManager == null)
            {
                // The manager is created on first use and reused on later language changes.
                languageManager = new ElveRo.PG5.LanguageManagement.LanguageManager(this);
            }
            languageManager.SetControlLanguage(this);
            SetColumnHeaderText();
        }

        /// <summary>
        ///  sets the column header text according to the language
        /// </summary>
        public void SetColumnHeaderText()
        {
            // Each bound column's header is looked up by "@col" followed by its mapping name. For
            // example, mapping name "Comment" uses the key "@colComment". languageManager must
            // already exist; SetLanguage creates it first.
            GridBoundColumnsCollection gbcColumns = this.GetGrid().Binder.InternalColumns;
            string sNewHeaderText;
            foreach( GridBoundColumn gbCol in gbcColumns)
            {   
                sNewHeaderText = languageManager.GetMessage("@col"+gbCol.MappingName);
                gbCol.HeaderText = sNewHeaderText;
            }
        }

        public bool Locked
        {
          get
          {
            return m_Locked;
          }
          set
          {
            m_Locked = value;
          }
        }

        /// <summary>
        /// method to get the project name and file name from
        /// the active symbol table
        /// </summary>
        public bool GetOwner(ref string p_sProject, ref string p_sFile)
        {
            bool rv = false;
            if (m_Symbols != null)
            {
                p_sFile = Filter.Name;
                p_sProject = m_Symbols.FOwner;
                rv = true;
            }
            return rv;
        }

        /// <summary>
        /// This works as a nesting counter, not a flag. Every true increments it and every false
        /// decrements it, and only the false that brings it back to zero runs RefreshGroups.
        /// Example: true, true, false leaves the count at 1 with no refresh, and the next false
        /// refreshes. A false while the count is already zero is ignored.
        /// </summary>
        public bool GroupRefresh
        {
          get
          {
              return m_bGroupRefresh > 0;
          }
          set
          {
              if (value)
              {
                  m_bGroupRefresh++;
              }
              else
              {
                  if (m_bGroupRefresh > 0)
                  {
                      m_bGroupRefresh--;
                      if (m_bGroupRefresh == 0)
                      {
                          this.RefreshGroups();
                      }
                  }
              }
              return;
          }
        }

        /// <summary>
        /// Refreshes every group collected in m_GroupList, then empties the list so each group is
        /// refreshed once per cycle. The editing position is always restored after the refresh,
        /// through the message queue, even when no group is pending.
        /// </summary>
        private void RefreshGroups()
        {
            Cursor oldCursor = this.Cursor;
            this.Cursor = Cursors.WaitCursor;
            if (m_GroupList.Count > 0)
            {
                // The marker -2 (REFRESHSTART) and -3 (REFRESHEND) bracket the per-group
                // refreshes, so both calls must stay around the loop.
                this.RefreshGroup(-2);
                foreach (int iGroupID in m_GroupList)
                {
                    RefreshGroup(iGroupID);
                    // Each group is re-sorted with the grid's current sort column and direction,
                    // so refreshed rows follow the order the user sees.
                    SortGroup(gdbSyms.SortColumnName, gdbSyms.SortAsc, iGroupID);
                }
                this.RefreshGroup(-3);
                gdbSyms.Model.Selections.Clear();
                // BeginInvoke runs the restore after the current message has been handled, once
                // the cleared selection and rebuilt rows are in place.
                this.BeginInvoke(new VoidFunction(RestoreEditingPosition));
                m_GroupList.Clear();
            }
            else
            {
                this.BeginInvoke(new VoidFunction(RestoreEditingPosition));
            }
            this.Cursor = oldCursor;
        }

        /// <summary>
        /// return if tree is user activated
        /// or restored from file on start
        /// </summary>
        public bool TreeState
        {
          get
          {
              return m_bTreeState;
          }
          // This only stores the state and syncs the toolbar button; it does not switch the
          // display mode.
          set
          {
              m_bTreeState = value;
              tbTree.CheckState = m_bTreeState ? CheckState.Checked : CheckState.Unchecked;
          }
        }

        private DataBoundSortGrid GetGrid()
        {
            return gdbSyms;
        }

        public ViewFilter Filter
        {
            get
            {
                return m_Filter;
            }
            // Assigning the same filter does nothing. A different filter requires m_DB to be set,
            // because AddressMode is read first. In address mode the change is refused with a
            // status message, and the current filter stays active.
            set
            {
                if (m_Filter != value)
                {
                    if (m_DB.AddressMode)
                    {
                        m_DB.SendToStatusBar("NOFILTERALLOWED", true);
                        return ;
                    }
                    if (m_Filter != null)
                    {
                        // The outgoing filter keeps its view state string, so switching back to it
                        // later restores that state below.
                        m_Filter.m_sState = GetStateString();
                    }
                    m_Filter = value;
                    if (m_Filter != null)
                    {
                        // A view counts as filtered only when its tree node name is non-empty and
                        // is not "ndModule".
                        m_bFilteredView = m_Filter.TreeNodeName.Length > 0 && m_Filter.TreeNodeName != "ndModule";
                        // Painting stays frozen while the view tables are rebuilt and the state is
                        // restored. This avoids drawing half-built intermediate states.
                        gdbSyms.FreezePaint = true;
                        m_Filter.AttachView();
                        if (m_Settings == null)
                        {
                            m_Settings = new ViewProperties();
                        }
                        m_Settings.FilterName = m_Filter.TreeNodeName;
                        CreateViewTables();
                        // The change handler is attached on each assignment. OnFilterChangedEvent
                        // checks which filter fired, so events from filters no longer active are
                        // ignored there.
                        m_Filter.FilterChangedEvent += new FilterChangedDelegate(this.OnFilterChangedEvent);
                        if (m_Filter.m_sState != null && m_Filter.m_sState.Length > 0)
                        {
                            RestoreStateFromString(m_Filter.m_sState);
                        }
                        GridCurrentCell gcc = ((Syncfusion.Windows.Forms.Grid.GridControlBase)gdbSyms).CurrentCell;
                        // Row 1 and column 2 are the fallback scroll target when there is no
                        // current cell.
                        int iCurrentRow = 1;
                        int iCurrentCol = 2;
                        if (gcc != null)
                        {
                            iCurrentRow = gcc.RowIndex;
                            iCurrentCol = gcc.ColIndex;
                        }
                        // The first scroll brings up to ten rows below the current one into view,
                        // and the second brings the current row back. The current row therefore
                        // ends up near the top with the following rows visible. Example: current
                        // row 40 scrolls to row 50 first, then to row 40.
                        if (iCurrentCol > 0 && iCurrentRow > 0)
                        {
                            ((Syncfusion.Windows.Forms.Grid.GridControlBase)gdbSyms).ScrollCellInView(iCurrentRow + 10, iCurrentCol);
                            ((Syncfusion.Windows.Forms.Grid.GridControlBase)gdbSyms).ScrollCellInView(iCurrentRow, iCurrentCol);
                        }
                        gdbSyms.FreezePaint = false;
                    }
                }
            }
        }

        /// <summary>
        /// refreshes the display when the active filter of the current database has changed
        /// </summary>
        /// <param name="p_filter">the changed filter</param>
        private void OnFilterChangedEvent(ViewFilter p_filter)
        {
            // Events from any filter other than the active one, or from a filter of another
            // database, are ignored.
            if (m_Filter == p_filter && p_filter.DB == m_DB)
            {
                // The expanded state is saved now, before the deferred rebuild discards the
                // current rows.
                this.SaveExpandedState(null);
                VoidFunction _update = new VoidFunction(SwitchDisplayMode);
                // The rebuild is queued instead of run inline, so it happens after the filter has
                // finished raising its change event.
                this.BeginInvoke(_update);
            }
        }

        /// <summary>
        /// returns an empty filter object modulefilter so all types of data will be seen
        /// except the very special once like comment only symbols...
        /// </summary>
        public ViewFilter GetModuleFilter()
        {
            ViewFilter rv = new ViewFilter();
            rv.Name = "File";
            rv.Block = -1;
            rv.DataSource = UsedDataSource.local;
            rv.UserView = false;
            rv.Editable = true;
            rv.BlockView = ViewType.symbol;
            return rv;
        }

        /// <summary>
        /// returns an empty filter object blockfilter so all blocks will be seen
        /// </summary>
        public ViewFilter GetBlockFilter()
        {
            ViewFilter rv = new ViewFilter();
            rv.Name = "Blocks";
            rv.Block = -1;
            rv.DataSource = UsedDataSource.local;
            rv.BlockView = ViewType.block;
            rv.Editable = true;
            rv.EditOverrides = true;
            return rv;
        }

        public ViewProperties Settings
        {
            get
            {
                return m_Settings;
            }
            set
            {
                m_Settings = value;
                if (m_Settings != null && m_Settings.Cols != null)
                {
                    // ExpandAll runs only when the column configuration was applied successfully.
                    // A settings object without Cols leaves the current layout unchanged.
                    if (InitFromConfigString(m_Settings.Cols))
                    {
                        ExpandAll();
                    }
                }
            }
        }

        public bool ReadOnly
        {
            get
            {
                return m_ReadOnly;
            }
            set
            {
                // In address mode, a request to make the grid read-only leaves the grid model
                // untouched. A request to make it editable is always passed to the grid.
                // m_ReadOnly stores the requested value in both cases.
                if (m_DB != null && m_DB.AddressMode && value) // allways readonly if in address mode!!!
                {
                    // nothing to do
                }
                else
                {
                    GetGrid().Model.ReadOnly = value;
                }
                m_ReadOnly = value;
                gdbSyms.Invalidate();
            }
        }

        public int BlockID
        {
            get
            {
                return m_BlockID;
            }
            set
            {
                m_BlockID=value;
            }
        }

        public bool ShowTreeIcon
        {
            get
            {
                return m_ShowTreeIcon;
            }
            set
            {
                m_ShowTreeIcon = value;
                tbTree.Visible = m_ShowTreeIcon;
            }
        }

        public bool ShowToolBar
        {
            get
            {
                return m_ShowToolbar;
            }
            set
            {
                m_ShowToolbar = value;
                this.symBar.Visible = m_ShowToolbar;
            }
        }

        public bool ListMode
        {
            get
            {
                return gdbSyms.m_bListView;
            }
            set
            {
                // Disables the expand button in list mode, since that mode shows no tree to
                // expand.
                gdbSyms.m_bListView = value;
                this.tsExpand.Enabled = !gdbSyms.m_bListView;
                // Selected rows are recorded by ID before the rebuild, so the selection can be
                // reapplied in the new layout. Rows whose New column is not 0 are skipped, and IDs
                // already in the list are not added twice.
                List<DataRow> sel = GetSelectedDataRows(false, true);
                foreach (DataRow dr in sel)
                {
                    if ((int)dr["New"] == 0 && !m_lSelectSymbols.Contains((int)dr["ID"]))
                    {
                        m_lSelectSymbols.Add((int)dr["ID"]);
                    }
                }
                // Pending edits are committed before SwitchDisplayMode rebuilds the grid, so an
                // edit in progress is not lost.
                CloseEditing();
                SwitchDisplayMode();
                if (sel.Count > 0)
                {
                    // Reading Handle makes sure a window handle exists, because BeginInvoke
                    // requires one.
                    IntPtr hnd = this.Handle;
                    this.BeginInvoke(new VoidFunction(RestoreEditingPosition));
                }
            }
        }
    
        /// <summary>
        /// private method to handle the focus leave event
        /// </summary>
        private void gdbSyms_Deactivated(object sender,EventArgs e)
        {
            CloseEditing();
        }

        public void CloseEditing()
        {
            int iRow = GetGrid().CurrentCell.RowIndex;
            int iCol = GetGrid().CurrentCell.ColIndex;
            // The cell edit is ended first and then the binder edit, so the cell value reaches the
            // bound row before the row edit is closed.
            GetGrid().CurrentCell.EndEdit();
            GetGrid().Binder.EndEdit();
            // Moving to 0,0 and back deactivates the current cell and reactivates it at the same
            // row and column.
            GetGrid().CurrentCell.MoveTo(0,0);
            GetGrid().CurrentCell.MoveTo(iRow,iCol);
        }

        /// <summary>
        /// Returns false when no filter or no symbol table is set.
        /// </summary>
        public bool IsLocked()
        {
            return Filter != null && m_Symbols != null && m_Symbols.IsViewLocked(Filter.Name);
        }

        /// <summary>
        /// Also returns true while a cell editor or the replace dialog holds focus, not only when
        /// the grid itself does.
        /// </summary>
        public bool IsFocused()
        {
            return gdbSyms.Focused || symBar.Focused || tsFind.Focused || this.Focused ||
                (this.m_ReplaceForm != null && this.m_ReplaceForm.IsFocused()) ||
                (gdbSyms.CurrentCell != null && gdbSyms.CurrentCell.IsEditing);
        }

    }
}
