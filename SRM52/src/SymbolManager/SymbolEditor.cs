/*
 * A Windows Forms user control that shows a symbol tree beside a grid control in a split
 * container. Tree and grid events open or select grids for the current SymbolDataBase, and edit
 * commands go to whichever grid has focus. The constructor also opens a remoting client under a
 * fresh GUID name. Registered IMessageHandler objects receive that client's remote object, and
 * incoming messages are forwarded to them. SetDataSet must be called before the tree hooks its
 * events and before symbol lookups by name or ID can succeed.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Diagnostics;
using System.Windows.Forms;

using Syncfusion.Windows.Forms.Tools;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms;

using ElveRo.PG5.SymbolDB;
using ElveRo.PG5.Remotable;


namespace ElveRo.PG5.SymbolManager
{
	public class SymbolEditor : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components;

        /// <summary>
        /// Only the components container is released here, and only when disposing is true; the
        /// base call tears down the child controls.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private Syncfusion.Windows.Forms.Tools.SplitContainerAdv splitContainer;
        private SymbolTree symTree;

		private void InitializeComponent()
		{
            this.splitContainer = new Syncfusion.Windows.Forms.Tools.SplitContainerAdv();
            this.symTree = new SymbolTree();
            this.gridCtrl = new GridControl();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.Location = new System.Drawing.Point(0, 0);
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.symTree);
            this.splitContainer.Panel1.ThemesEnabled = true;
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.gridCtrl);
            this.splitContainer.Panel2.ThemesEnabled = true;
            this.splitContainer.Size = new System.Drawing.Size(820, 419);
            this.splitContainer.SplitterDistance = 213;
            this.splitContainer.TabIndex = 0;
            this.splitContainer.Text = "splitContainer";
            this.splitContainer.ThemesEnabled = true;
            // 
            // symTree
            // 
            this.symTree.BlockID = 0;
            this.symTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.symTree.GlobalDB = null;
            this.symTree.LocalDB = null;
            this.symTree.Location = new System.Drawing.Point(0, 0);
            this.symTree.ModuleDB = null;
            this.symTree.Name = "symTree";
            this.symTree.Size = new System.Drawing.Size(213, 419);
            this.symTree.SymDataBase = null;
            this.symTree.TabIndex = 0;
            // 
            // gridCtrl
            // 
            this.gridCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridCtrl.Location = new System.Drawing.Point(0, 0);
            this.gridCtrl.Name = "gridCtrl";
            this.gridCtrl.Size = new System.Drawing.Size(600, 419);
            this.gridCtrl.TabIndex = 0;
            // 
            // SymbolEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer);
            this.Name = "SymbolEditor";
            this.Size = new System.Drawing.Size(820, 419);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

        #region Public Methods

        public int BlockID
        {
            get { return m_BlockID; }
            // An already open block grid takes precedence; the tree is asked to open the block
            // view only when SelectBlockGrid returns false.
            set 
            { 
                m_BlockID = value; 
                //Try to find Block Grid, if not open tree
                if(!gridCtrl.SelectBlockGrid(m_BlockID))
                {
                    //Open Block View 
                    symTree.OpenBlockView(m_BlockID); 
                }
            }
        }

        public bool ShowGlobals
        {
            get { return m_bShowGlobals; }
            set 
            { 
                // Nothing is pushed when the value is unchanged. The tree gets the inverse, so
                // ShowGlobals true means OnlyLocalFilters false.
                if(m_bShowGlobals != value)
                {
                    symTree.OnlyLocalFilters = !value;
                    m_bShowGlobals = value;
                }
            }
        }

        /// <summary>
        /// Becomes true once ConnectEvents(true) hooks the tree events, which first happens in
        /// SetDataSet.
        /// </summary>
        public bool Inited
        {
            get { return m_bInited; }
        }

        #endregion
        #region Declarations

        /// <summary>
        /// Null until SetDataSet runs, and again after ClearDataSet.
        /// </summary>
        private SymbolDataBase m_DB = null;
		private GridControl gridCtrl;
		/// <summary>
		/// Holds each distinct database passed to SetDataSet. ClearDataSet uses its count to decide
		/// whether to close every grid or only those of the current database.
		/// </summary>
		private ArrayList m_DBs = new ArrayList();
        private int m_BlockID = 0;
        private bool m_bInited = false;
		/// <summary>
		/// With m_bHideTree, this flag gates a one-time collapse of the tree the first time the
		/// grid panel is shown.
		/// </summary>
		private bool m_bStartup = true;
		private bool m_bHideTree = true;
		private bool m_bShowGlobals = true;

        /// <summary>
        /// Created once by InitCommunication. m_sName is the random GUID used as the client name
        /// and returned in replies to "ID=".
        /// </summary>
        private RMConnection m_Connection = null;
        private string m_sName = "";

		/// <summary>
		/// Registered IMessageHandler objects, without duplicates; each one is notified of every
		/// incoming message.
		/// </summary>
		private ArrayList m_objects = new ArrayList();

		#endregion

		#region Constructor

		public SymbolEditor()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// These subscriptions let the grid control collapse or expand the tree and grid
			// panels, and launch external files.
			gridCtrl.SetTreeStateEvent += new SetTreeState(gridCtrl_SetTreeStateEvent);
			gridCtrl.SetGridStateEvent += new SetGridState(gridCtrl_SetGridStateEvent);
            gridCtrl.OpenFileEvent += new UpdateGrids(gridCtrl_OpenFileEvent);
			
			
			splitContainer.Panel1MinSize = 200;
			splitContainer.Panel2MinSize = 200;

            // The grid panel starts hidden and appears only when the grid control raises
            // SetGridStateEvent with true.
            splitContainer.Panel2Collapsed = true;

            InitCommunication();
		}

        /// <summary>
        /// Launches SRM52.EXE from this assembly's folder, but only if the tree recognises the
        /// grid's owner file as a symbol file. For example, block "p\Main.src" and file "a.sy5"
        /// give the argument "p\a.sy5" /device="p\Main.saia5pc".
        /// </summary>
        private void gridCtrl_OpenFileEvent(SymbolGrid p_Grid)
        {
            string sBlockName = string.Empty;
            string sFile = string.Empty;
            if (p_Grid.GetOwner(ref sBlockName, ref sFile))
            {
                string sPath = symTree.IsSymbolFile(sFile);
                if (sPath.Length > 0)
                {
                    string sLocation = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                    string sParam = string.Format("\"{0}\" /device=\"{1}\"", Path.Combine(Path.GetDirectoryName(sBlockName), sFile), Path.ChangeExtension(sBlockName, ".saia5pc"));

                    Process.Start(Path.Combine(sLocation, "SRM52.EXE"), sParam);
                }
            }
        }

		#endregion

		/// <summary>
		/// Only a non-null IMessageHandler not already registered is added. It receives the
		/// connection's remote object so it can send messages; in every other case the method
		/// returns false.
		/// </summary>
		public bool AddHandler(object p_obj)
		{
			bool bResult = false;
            if(p_obj != null && p_obj is IMessageHandler && !m_objects.Contains(p_obj))
			{
				m_objects.Add(p_obj);
				(p_obj as IMessageHandler).SetCommObject(m_Connection.remoteClass);
				bResult = true;
			}
			return bResult;
		}

		/// <summary>
		/// A removed handler gets a null comm object, so it no longer holds the connection.
		/// </summary>
		public bool RemoveHandler(object p_obj)
		{
			bool bResult = false;
			if(m_objects.Contains(p_obj))
			{
				m_objects.Remove(p_obj);
				(p_obj as IMessageHandler).SetCommObject(null);
				bResult = true;
			}
			return bResult;
		}


		/// <summary>
		/// Does nothing and returns false if a connection already exists. It returns true only
		/// after the client is created and all three remote events are hooked. Exceptions are
		/// written to debug output and yield false.
		/// </summary>
		public bool InitCommunication()
		{
            bool bResult = false;

            if (m_Connection == null)
            {
                try
                {
                    m_Connection = new RMConnection();
                    m_sName = System.Guid.NewGuid().ToString();
                    m_Connection.CreateClient(m_sName);

                    //Connect EventHandler
                    m_Connection.remoteClass.MessageReceived += new MessageHandlerObject(remoteClass_MessageReceived);
                    m_Connection.remoteClass.UpdateMessageReceived += new UpdateMessageHandler(remoteClass_UpdateMessageReceived);
                    m_Connection.remoteClass.SendMessageVoidEvent += new MessageHandlerVoid(remoteClass_SendMessageVoidEvent); 
                    bResult = true;
                }
                catch(System.Exception ex)
                {
                    System.Diagnostics.Debug.Print(ex.Message); 
                }

            }
            return bResult;
		}

        /// <summary>
        /// BeginInvoke queues MessageReceived onto the control's UI thread and returns at once, so
        /// the remote caller does not wait for the handlers.
        /// </summary>
        public void remoteClass_SendMessageVoidEvent(string message)
        {
            MessageHandlerVoid dlg = new MessageHandlerVoid(MessageReceived);
            object[] list = new object[1];
            list[0] = message;
            BeginInvoke(dlg, list);
        }

		/// <summary>
		/// An exception from one handler is logged and does not stop delivery to the rest. Return
		/// values are discarded.
		/// </summary>
		private void MessageReceived(string message)
		{
			foreach(object obj in m_objects)
			{
                try
                {
                    (obj as IMessageHandler).SendMessageHandler(message);
                }
                catch (System.Exception ee)
                {
                    System.Diagnostics.Debug.Print(ee.Message);  
                }
			}
		}

		/// <summary>
		/// Any exception, including one from a null connection, is logged to debug output rather
		/// than thrown.
		/// </summary>
		public void CloseCommunication()
		{
            try
            {
                // disconnect EventHandler
                m_Connection.remoteClass.MessageReceived -= new MessageHandlerObject(remoteClass_MessageReceived);
                m_Connection.remoteClass.UpdateMessageReceived -= new UpdateMessageHandler(remoteClass_UpdateMessageReceived);

                m_Connection.CloseClient();
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Debug.Print(ex.Message);  
            }
		}

        /// <summary>
        /// Unlike void messages, update messages are delivered on the calling thread without
        /// BeginInvoke; one failing handler does not stop the others.
        /// </summary>
        public void remoteClass_UpdateMessageReceived(string sFile, object obj)
        {
            foreach (object objHandler in m_objects)
            {
                try
                {
                    (objHandler as IMessageHandler).UpdateMessageHandler(sFile, obj);
                }
                catch (System.Exception ex)
                {
                    System.Diagnostics.Debug.Print(ex.Message);  
                }
            }
        }

        /// <summary>
        /// Collects every non-null handler result. For the exact message "ID=" it also appends this
        /// editor's GUID name. Example: with two handlers where one returns null, "ID=" yields
        /// [otherResult, m_sName]. The method returns null rather than an empty list when nothing
        /// was collected.
        /// </summary>
        public object remoteClass_MessageReceived(string message)
		{
			ArrayList results = new ArrayList();

            bool bGetID = (message == "ID=");
			
			foreach(object obj in m_objects)
			{
				object objResult = null;
                try
                {
                    objResult = (obj as IMessageHandler).SendMessageHandler(message);
                }
                catch(System.Exception ex)
                {
                    System.Diagnostics.Debug.Print(ex.Message);  
                }
                if (objResult != null)
				{
					results.Add(objResult);
				}
			}

            if (bGetID)
            {
                results.Add(m_sName);
            }

			if(results.Count > 0)
				return results;

			return null;
		}

		/// <summary>
		/// The first time grids appear after startup, the tree is hidden. When grids go away while
		/// the tree is hidden, the tree is shown again so the control is not left empty. The grid
		/// panel is collapsed exactly when p_bState is false.
		/// </summary>
		private void gridCtrl_SetGridStateEvent(bool p_bState)
		{
            if (p_bState && m_bStartup && m_bHideTree)
			{
				m_bStartup = false;
				
				splitContainer.Panel1Collapsed = true;
				gridCtrl.TreeState = false;
			}
			if(!p_bState && !gridCtrl.TreeState)
			{
				splitContainer.Panel1Collapsed = false;
				gridCtrl.TreeState = true;
			}
			splitContainer.Panel2Collapsed = !p_bState;
		}

        /// <summary>
        /// Keeps gridCtrl.TreeState in step with the tree panel's visibility.
        /// </summary>
        private void gridCtrl_SetTreeStateEvent(bool p_bState)
        {
            if (p_bState)
            {
                splitContainer.Panel1Collapsed = false;
                gridCtrl.TreeState = true;
            }
            else
            {
                splitContainer.Panel1Collapsed = true;
                gridCtrl.TreeState = false;
            }
        }


		/// <summary>
		/// The m_bInited guard stops repeated calls from subscribing the tree handlers twice, and
		/// stops unsubscribing when nothing was hooked.
		/// </summary>
		private void ConnectEvents(bool bEnable)
		{
			if(bEnable)
			{
				if(!m_bInited)
				{
					symTree.OpenModuleEvent += new OpenModule(symTree_OpenModuleEvent);
					symTree.SelectModuleEvent += new SelectModule(symTree_SelectModuleEvent);

					m_bInited = true;
				}
			}
			else
			{
				if(m_bInited)
				{
					symTree.OpenModuleEvent -= new OpenModule(symTree_OpenModuleEvent);
					symTree.SelectModuleEvent -= new SelectModule(symTree_SelectModuleEvent);
					
					m_bInited = false;
				}
			}
		}

		
		/// <summary>
		/// Passes false to SelectGrid where OpenModule passes true, and creates a missing grid with
		/// mode 1. Each new grid's SelectSymbolEvent is hooked once, when it is created.
		/// </summary>
		private void symTree_SelectModuleEvent(ViewFilter pView, int i)
		{
			if(!gridCtrl.SelectGrid(pView, false))
			{
				SymbolGrid grid = gridCtrl.AddGrid(m_DB, pView, null, 1);
                grid.SelectSymbolEvent +=new SymbolSelectedDelegate(grid_SelectSymbolEvent);
			}
		}

		/// <summary>
		/// Opens and selects the "ndModule" view first, so that SelectSymbolFromID works on the
		/// module grid.
		/// </summary>
		private void grid_SelectSymbolEvent(int id, int itype)
		{
			//Do opening of tree node then grid
			ViewFilter pView = symTree.GetViewFilter("ndModule");
			symTree_OpenModuleEvent(pView, 1);
			symTree.SelectTreeItem(pView);	
			SelectSymbolFromID(id);
		}

		private void symTree_OpenModuleEvent(ViewFilter pView, int i)
		{
			if(!gridCtrl.SelectGrid(pView, true))
			{
				SymbolGrid grid = gridCtrl.AddGrid(m_DB, pView, null, i);
                grid.SelectSymbolEvent +=new SymbolSelectedDelegate(grid_SelectSymbolEvent);
			}
		}


		/// <summary>
		/// Order matters. The previous database's grids are saved and its event unhooked before
		/// m_DB changes. Default views open only when the grid control has no grids for the new
		/// database. A null database gets no event subscription.
		/// </summary>
		public void SetDataSet(SymbolDataBase p_db)
		{		
			//Set data of tree
			symTree.SetDataSet(p_db);

			ConnectEvents(true);

			//Set current DB
			if(m_DB != null)
			{
                gridCtrl.SaveDataSetGrids(m_DB);
                m_DB.SelectSymbolEvent -= new SelectSymbolDelegate(m_DB_SelectSymbolEvent);
			}

			m_DB = p_db;
			if(!m_DBs.Contains(m_DB))
			{
				m_DBs.Add(m_DB);
			}

			if(!gridCtrl.SelectDataSet(m_DB))
			{
				symTree.OpenDefaultViews();
			}
            if (m_DB != null)
            {
                m_DB.SelectSymbolEvent += new SelectSymbolDelegate(m_DB_SelectSymbolEvent);
            }
		}

        /// <summary>
        /// Any symbol selection reported by the database brings up the module view in the tree.
        /// </summary>
        private void m_DB_SelectSymbolEvent(int id, int itype)
        {
            symTree.OpenModuleView();
        }

		/// <summary>
		/// Closes every grid (null argument) when no databases remain, otherwise only the current
		/// database's grids, then clears the tree and m_DB.
		/// </summary>
		public void ClearDataSet()
		{
			m_DBs.Remove(m_DB);
			if(m_DBs.Count == 0)
			{
				gridCtrl.CloseAllGrids(null);
			}
			else
			{
				gridCtrl.CloseAllGrids(m_DB);
			}
			symTree.ClearDataSet();
			m_DB = null;
		}

		/// <summary>
		/// Focus, CloseEditing, Find and symbol queries use the active grid. Clipboard, undo and
		/// delete commands use the focused grid.
		/// </summary>
		public bool SetFocus()
		{
			SymbolGrid pGrid = gridCtrl.GetActiveGrid();
			if(pGrid != null)			
				return pGrid.SetFocus();
			return false;
		}

		
		public void CloseEditing()
		{
			SymbolGrid pGrid = gridCtrl.GetActiveGrid();
			if(pGrid != null)			
				pGrid.CloseEditing();
		}

		public void Copy()
		{
			SymbolGrid pGrid = gridCtrl.GetFocusedGrid();
			if(pGrid != null)
				pGrid.Copy();
		}
        public void GotoDefinition()
        {
            SymbolGrid pGrid = gridCtrl.GetFocusedGrid();
            if (pGrid != null)
                pGrid.GotoDefinition();
        }

        public void Cut()
		{
			SymbolGrid pGrid = gridCtrl.GetFocusedGrid();
			if(pGrid != null)
				pGrid.Cut();
		}
		public void Paste()
		{
			SymbolGrid pGrid = gridCtrl.GetFocusedGrid();
			if(pGrid != null)
				pGrid.Paste();
		}
		/// <summary>
		/// Falls back to the tree when no grid has focus, so Delete also removes tree items.
		/// </summary>
		public void Delete()
		{
			SymbolGrid pGrid = gridCtrl.GetFocusedGrid();
            if (pGrid != null)
            {
                pGrid.Delete();
            }
			else if(symTree.IsFocused())
			{
				symTree.Delete();
			}
		}
		public void SelectAll()
		{
			SymbolGrid pGrid = gridCtrl.GetFocusedGrid();
			if(pGrid != null)
				pGrid.SelectAll();
		}
		public void Undo()
		{
			SymbolGrid pGrid = gridCtrl.GetFocusedGrid();
			if(pGrid != null)
				pGrid.Undo();
		}
		public void Redo()
		{
			SymbolGrid pGrid = gridCtrl.GetFocusedGrid();
			if(pGrid != null)
				pGrid.Redo();
		}

        public void Find()
        {
            SymbolGrid pGrid = gridCtrl.GetActiveGrid();
            if (pGrid != null)
            {
                pGrid.Find();
            }
        }

		public bool CanCopy()
		{
			SymbolGrid pGrid = gridCtrl.GetFocusedGrid();
			if(pGrid != null)			
				return pGrid.CanCopy();
			return false;
		}

		public bool CanExport()
		{
			SymbolGrid pGrid = gridCtrl.GetFocusedGrid();
			if(pGrid != null)
				return pGrid.CanExport();
			return false;
		}
        public bool CanGotoDef()
        {
            SymbolGrid pGrid = gridCtrl.GetFocusedGrid();
            if (pGrid != null)
                return pGrid.CanGotoDef();
            return false;
        }

        public bool CanPaste()
		{
			SymbolGrid pGrid = gridCtrl.GetFocusedGrid();
            if (pGrid != null)
                return pGrid.CanPaste();
            return false;
		}

		/// <summary>
		/// Mirrors Delete: the focused grid decides first, then the tree if it has focus.
		/// </summary>
		public bool CanDelete()
		{
			SymbolGrid pGrid = gridCtrl.GetFocusedGrid();
			if(pGrid != null)
				return pGrid.CanDelete();
			if(symTree.IsFocused())
				return symTree.CanDelete();
			return false;
		}

		public bool CanSelectAll()
		{
			SymbolGrid pGrid = gridCtrl.GetFocusedGrid();
			if(pGrid != null)
				return pGrid.CanSelectAll();
			return false;
		}

		public bool CanUndo()
		{
			SymbolGrid pGrid = gridCtrl.GetFocusedGrid();
			if(pGrid != null)			
				return pGrid.CanUndo();
			return false;
		}

		public bool CanRedo()
		{
			SymbolGrid pGrid = gridCtrl.GetFocusedGrid();
			if(pGrid != null)
				return pGrid.CanRedo();
			return false;
		}

		/// <summary>
		/// Returns an empty string when no grid is active.
		/// </summary>
		public string GetSelectedSymbols()
		{
			SymbolGrid pGrid = gridCtrl.GetActiveGrid();
			if(pGrid != null)
				return pGrid.GetSelectedSymbol();
			return "";
		}

		public string GetFocusedSymbol()
		{
			SymbolGrid pGrid = gridCtrl.GetActiveGrid();
			if(pGrid != null)
				return pGrid.GetFocusedSymbol();
			return string.Empty;
		}

		/// <summary>
		/// Single quotes are doubled for the DataTable filter expression; for example O'Neil
		/// becomes 'O''Neil'. Because LIKE is used, wildcard characters in the name act as
		/// patterns, and only the first matching row counts. The main set is searched first, then
		/// the module set, then the global set. The global set is also tried when a module match
		/// could not be selected.
		/// </summary>
		public bool SelectSymbolFromName(string p_sName)
		{
			if(m_DB != null && m_DB.GetDataSet() != null)
			{
				//Find correct Grid to do selection
                string sFilter = string.Format("FullName LIKE '{0}'", p_sName.Replace("'", "''"));
                DataRow[] rows = (m_DB.GetDataSet() as Symbols).SymbolTable.Select(sFilter);
				if(rows.Length > 0)
				{
					return SelectSymbolFromID((int)rows[0]["ID"]);
				}
				else if(m_DB.GetModuleDataSet() != null)
				{
                    rows = (m_DB.GetModuleDataSet() as Symbols).SymbolTable.Select(sFilter);
					if(rows.Length > 0)
					{
                        if (symTree.OpenModuleView())
						{
							SymbolGrid grid = gridCtrl.GetActiveGrid();
							if(grid != null)
							{
								return grid.SelectSymbolFromID((int)rows[0]["ID"]);
							}
						}
					}
				}
				if(m_DB.GetGlobalDataSet() != null)
				{
                    rows = (m_DB.GetGlobalDataSet() as Symbols).SymbolTable.Select(sFilter);
					if(rows.Length > 0)
					{
						if(symTree.OpenGlobalView())
						{
							SymbolGrid grid = gridCtrl.GetActiveGrid();
							if(grid != null)
							{
								return grid.SelectSymbolFromID((int)rows[0]["ID"]);
							}
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Opening the module view makes its grid active, and the import goes into that grid.
		/// </summary>
		public bool ImportSymbolFile(string sFile)
		{
			if(symTree.OpenModuleView())
			{
				SymbolGrid pGrid = gridCtrl.GetActiveGrid();
				if(pGrid != null)
				{
					return pGrid.ImportSymbolFile(sFile);
				}
			}
			return false;
		}

		/// <summary>
		/// The group is selected in whichever grid SelectSymbolFromID left active.
		/// </summary>
		public bool SelectGroupFromSymbolID(int p_ID)
		{
			if(SelectSymbolFromID(p_ID))
			{
				SymbolGrid pGrid = gridCtrl.GetActiveGrid();
				if(pGrid != null)
				{
					return pGrid.SelectGroupFromSymbolID(p_ID);
				}
			}
			return false;
		}


		/// <summary>
		/// GetModuleSymbol and GetGlobalSymbol return 0 for "no mapping". A module mapping opens
		/// the module view and selects the mapped ID. A global mapping is selected only if the grid
		/// active on entry shows "ndGlobals". If that fails and no module data set exists, the
		/// module view is opened and the original id is selected instead.
		/// </summary>
		public bool SelectSymbolFromID(int id)
		{
			if(m_DB == null)
			{
				return false;
			}
			bool bResult = false;

			// Captured before any view is opened, so it reflects the grid the user was in.
			SymbolGrid grid = gridCtrl.GetActiveGrid();

			int nID = m_DB.GetModuleSymbol(id);
			if(nID != 0)
			{
                if (symTree.OpenModuleView())
				{
					SymbolGrid pGrid = gridCtrl.GetActiveGrid();
					if(pGrid != null)
					{
						return pGrid.SelectSymbolFromID(nID);
					}
				}
			}
			else
			{
				nID = m_DB.GetGlobalSymbol(id);
				if(nID != 0)
				{
					if(grid != null && grid.Filter != null && 
						grid.Filter.TreeNodeName == "ndGlobals")
                    {
						bResult = grid.SelectSymbolFromID(nID);
                    }
				}
				if(!bResult && m_DB.GetModuleDataSet() == null)
				{
                    if (symTree.OpenModuleView())
                    {
                        SymbolGrid pGrid = gridCtrl.GetActiveGrid();
                        if (pGrid != null)
                        {
                            return pGrid.SelectSymbolFromID(id);
                        }
                    }
				}
                else
                {
                    return bResult;
                }
			}
			return false;
		}

		/// <summary>
		/// True if either the active grid or the tree holds focus.
		/// </summary>
		public bool IsFocused()
		{
			SymbolGrid pGrid = gridCtrl.GetActiveGrid();
			if((pGrid != null) && pGrid.IsFocused())
			{
				return true;
			}
			else if(symTree.IsFocused())
			{
				return true;
			}
			return false;
		}
    }
}
