/*
 * Hosts SymbolGrid views as pages of a Syncfusion tab control and keeps live grids in m_Grids,
 * keyed by their ViewFilter. AddGrid creates a grid and its page. Page-close, filter-rename and
 * tree-toggle events come back through private handlers, which update the table and raise this
 * control's own events. Project and current-database grids can be hidden and parked per
 * SymbolDataBase by SaveDataSetGrids, then brought back by SelectDataSet, which also restores the
 * tab that was selected. CloseAllGrids disposes them. FreezePaint nests WM_SETREDRAW so that
 * redraw stays off during tab changes that take several steps.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.ComponentModel;
using ElveRo.PG5.SymbolDB;
using Syncfusion.Windows.Forms.Tools;

namespace ElveRo.PG5.SymbolManager
{
	public delegate void SetTreeState(bool p_bState );
	public delegate void SetGridState(bool p_bShown );
	public delegate void UpdateGrids(SymbolGrid p_Grid );

	/// <remarks>This class hosts the SymbolGrid's in a Tabcontrol.</remarks>
	public class GridControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Win32 message used only by FreezePaint: wParam 0 turns redraw off for the window and 1
		/// turns it back on.
		/// </summary>
		const int WM_SETREDRAW = 0x0B;

		[
		// DllImport'd methods may be used from managed code
		DllImport("user32.dll", EntryPoint = "SendMessage")
		,CLSCompliant(false)
		]

		public static extern int SendMessage
			(
			IntPtr hWnd,	// handle to destination window
			uint iMsg,		// message
			int wParam,		// first message parameter
			int lParam		// second message parameter
			);

		/// <summary>
		/// Parked grids: the key is the hidden SymbolGrid and the value is the database it was
		/// saved for, the reverse direction of m_Grids.
		/// </summary>
		Hashtable m_SavedGrids = new 	Hashtable();
		/// <summary>
		/// Maps a database to the grid whose tab was selected when it was saved; SelectDataSet
		/// removes the entry after using it.
		/// </summary>
		Hashtable m_ActiveGrid = new 	Hashtable();
		
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private Syncfusion.Windows.Forms.Tools.TabControlAdv tabMan;
		/// <summary>
		/// While false, tab_Closed leaves grids alone; SaveDataSetGrids and SelectDataSet clear it
		/// while they hide or show pages.
		/// </summary>
		bool m_bCloseViews = true;
		bool m_bTreeState;
		/// <summary>
		/// Live grids keyed by ViewFilter; because Hashtable.Add throws on a duplicate key, a
		/// filter can have only one live grid.
		/// </summary>
		Hashtable m_Grids = new Hashtable();

		public bool TreeState
		{
			get { return m_bTreeState;}
			// Pushes the value to every grid in m_Grids; parked grids in m_SavedGrids are not
			// updated, and AddGrid copies the current value into each new grid.
			set
			{
				m_bTreeState = value;
				foreach(object key in m_Grids.Keys)
				{
					(m_Grids[key] as SymbolGrid).TreeState = m_bTreeState;
				}
			}
		}

		public event SetTreeState SetTreeStateEvent;
		public event SetGridState SetGridStateEvent;
		public event UpdateGrids OpenFileEvent;

		public GridControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			tabMan.HotTrack = true; 
			tabMan.UserMoveTabs = true;
			tabMan.AllowDrop = true;
			tabMan.SelectedIndexChanging += new Syncfusion.Windows.Forms.Tools.SelectedIndexChangingEventHandler(tabMan_SelectedIndexChanging);
			tabMan.DragOver += new System.Windows.Forms.DragEventHandler(tabMan_DragOver);
			this.tabMan.DoubleClick+=new System.EventHandler(tabMan_DoubleClick);
		}

		/// <summary>
		/// Raises OpenFileEvent with the selected page's grid, which is null if that page's first
		/// control is not a SymbolGrid.
		/// </summary>
		private void tabMan_DoubleClick(object sender, System.EventArgs e)
		{
			if (tabMan.SelectedTab!=null)
			{
				SymbolGrid grid=tabMan.SelectedTab.Controls[0] as SymbolGrid;
				if (OpenFileEvent!=null)
				{
					OpenFileEvent(grid);
				}
			}
		}

		
		/// <summary>
		/// Hides the replace form of the grid being left before the selection moves; tab_Closing
		/// and CloseAllGrids detach this handler and later re-attach it.
		/// </summary>
		private void tabMan_SelectedIndexChanging(object sender, Syncfusion.Windows.Forms.Tools.SelectedIndexChangingEventArgs args)
		{
			if (tabMan.SelectedTab!=null)
			{
				SymbolGrid grid=tabMan.SelectedTab.Controls[0] as SymbolGrid;
				if (grid!=null)
				{
					grid.HideReplaceForm();
				}
			}
		}

		/// <summary>
		/// Selects the tab under the drag point so a drop lands on it; HitTestTabs gives a negative
		/// index when the point is over no tab.
		/// </summary>
		private void tabMan_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{			
			int hitTestTab = tabMan.HitTestTabs(tabMan.PointToClient(new Point(e.X, e.Y)));
			if (hitTestTab >= 0)
			{
				tabMan.SelectedIndex = hitTestTab;
			}
		}

		/// <summary>
		/// Returns null and adds nothing when p_filter is null. A p_Opt of 0 makes the grid locked;
		/// any other value leaves it as the reusable unlocked grid that SelectGrid retargets.
		/// </summary>
		public SymbolGrid AddGrid(SymbolDB.SymbolDataBase p_DB,  ViewFilter p_filter, ViewProperties p_prop, int p_Opt)
		{
			SymbolGrid grid = null;
			if(p_filter!=null)
			{
				grid = new SymbolGrid();

				grid.SetDataSet(p_DB);
				grid.Settings = p_prop;
				grid.Filter = p_filter;
				grid.ShowTreeIcon = true;

				string sName = "Grid";
				if (grid.Filter!=null)
				{
					sName=grid.Filter.Name;
					// Renaming the filter later relabels this tab through
					// Filter_FilterChangedEvent.
					grid.Filter.FilterChangedEvent +=new FilterChangedDelegate(Filter_FilterChangedEvent);
				}

				Syncfusion.Windows.Forms.Tools.TabPageAdv tab = new Syncfusion.Windows.Forms.Tools.TabPageAdv(sName);
				tab.Controls.Add(grid);
				tab.Closing +=new TabPageAdvClosingEventHandler(tab_Closing);
				tab.Closed +=new EventHandler(tab_Closed);

				grid.Dock = System.Windows.Forms.DockStyle.Fill;

				tabMan.TabPages.Add(tab);
				tabMan.SelectedTab = tab;
				grid.ShowTreeEvent += new ShowTree(grid_ShowTreeEvent);
				grid.TreeState = m_bTreeState;
				if(SetGridStateEvent!=null)
				{
					// Tells listeners that at least one grid now exists; tab_Closed and
					// CloseAllGrids raise false when none are left.
					SetGridStateEvent(true);
				}
				grid.Locked = p_Opt == 0;
				if (!grid.Locked)
				{
					sName=string.Format("> {0}", sName);
				}
				// Throws if p_filter already has a live grid.
				m_Grids.Add(p_filter,grid);
				// The close button is shown only while at least two tabs are visible.
				tabMan.ShowTabCloseButton = CanClosePage();
			}

			return grid;
		}

		private void tab_Closed(object sender, System.EventArgs e)
		{
			// Cleanup runs only when views may be closed and the grid is no longer visible. It
			// detaches the rename handler, drops the grid from m_Grids, signals when the last one
			// is gone, and closes and disposes it.
			if (m_bCloseViews)
			{
				SymbolGrid grid =(SymbolGrid)(((Syncfusion.Windows.Forms.Tools.TabPageAdv)sender).Controls[0]);
				if (!grid.Visible)
				{
					grid.HideReplaceForm();
					grid.Filter.FilterChangedEvent-=new FilterChangedDelegate(Filter_FilterChangedEvent);
					m_Grids.Remove(grid.Filter);
					if (SetGridStateEvent!=null && m_Grids.Count==0)
					{
						SetGridStateEvent(false);
					}
					grid.CloseView();
					grid.Dispose();
				}
			}
			// The close button and the selection handler are restored on every close, even when
			// cleanup was skipped.
			tabMan.ShowTabCloseButton = CanClosePage();
			// Pairs with the detach in tab_Closing, so the selection handler is not run while the
			// page is being removed.
			tabMan.SelectedIndexChanging +=new Syncfusion.Windows.Forms.Tools.SelectedIndexChangingEventHandler(tabMan_SelectedIndexChanging);
		}

		/// <summary>
		/// Counts only visible tabs. For example, three pages with one hidden give 2, so the result
		/// is true; two pages with one hidden give 1, so it is false.
		/// </summary>
		private bool CanClosePage()
		{
			if (tabMan.TabPages.Count<2) return false;
			int iCount=0;
			foreach(Syncfusion.Windows.Forms.Tools.TabPageAdv page in tabMan.TabPages)
			{
				if (page.TabVisible)
				{
					iCount++;
				}
			}
			if (iCount<2) return false;
			return true;
		}

		private void tab_Closing(object sender, Syncfusion.Windows.Forms.Tools.TabPageAdvClosingEventArgs args)
		{
			tabMan.SelectedIndexChanging -=new Syncfusion.Windows.Forms.Tools.SelectedIndexChangingEventHandler(tabMan_SelectedIndexChanging);
		}

		/// <summary>
		/// Disables the control during the switch. A null or unmatched control selects nothing but
		/// still re-enables it. Each page is expected to have a first child control.
		/// </summary>
		public void ActivateTab(Control p_grid)
		{
			this.Enabled = false; 
			foreach(Syncfusion.Windows.Forms.Tools.TabPageAdv page in tabMan.TabPages)
			{
				if (page.Controls[0]==p_grid)
				{
					tabMan.SelectedTab = page;
					break;
				}
			}
			this.Enabled = true;
		}

		private Syncfusion.Windows.Forms.Tools.TabPageAdv GetTab(Control p_grid)
		{
			foreach(Syncfusion.Windows.Forms.Tools.TabPageAdv page in tabMan.TabPages)
			{
				if (page.Controls[0]==p_grid)
				{
					return page;
				}
			}
			return null;
		}

		private bool SetLabel(Control p_grid, string sLabel)
		{
			foreach(Syncfusion.Windows.Forms.Tools.TabPageAdv page in tabMan.TabPages)
			{
				if (page.Controls[0]==p_grid)
				{
					page.Text = sLabel;
					return true;

				}
			}
			return false;
		}

		private bool SetVisible(Control p_grid, bool p_bVisible)
		{
			foreach(Syncfusion.Windows.Forms.Tools.TabPageAdv page in tabMan.TabPages)
			{
				if (page.Controls[0]==p_grid)
				{
					// Assigns TabVisible only when it actually changes.
					if (page.TabVisible != p_bVisible) page.TabVisible = p_bVisible;
					return true;
				}
			}
			return false;
		}

		private void Filter_FilterChangedEvent(ViewFilter p_filter)
		{
			if (m_Grids.ContainsKey(p_filter))
			{
				// Sets the plain filter name, without the "> " prefix that SelectGrid gives the
				// unlocked grid.
				SetLabel(m_Grids[p_filter] as Control, p_filter.Name);
			}
		}

		private void grid_ShowTreeEvent(bool p_bState)
		{
			if (SetTreeStateEvent!=null)
			{
				SetTreeStateEvent(p_bState);
			}
		}

		/// <summary>
		/// If p_filter already has a grid, the method can lock and relabel it, then shows and
		/// activates it. Otherwise, when not locking, it retargets the first unlocked grid. For
		/// example, if that grid shows filter A, SelectGrid(B, false) gives it filter B and the
		/// label "&gt; B", and re-keys m_Grids from A to B. It returns false when nothing matched.
		/// </summary>
		public bool SelectGrid(ViewFilter p_filter, bool p_bLockTab)
		{
			FreezePaint=true;
			bool bRetVal = false;
			if(p_filter!=null && m_Grids.ContainsKey(p_filter))
			{
				if (p_bLockTab) 
				{
					(m_Grids[p_filter] as SymbolGrid).Locked = true;
					SetLabel(m_Grids[p_filter] as SymbolGrid, p_filter.Name);
				}
				SetVisible(m_Grids[p_filter] as Control , true);
				ActivateTab(m_Grids[p_filter] as Control);

				bRetVal = true;
			}
			else if(!p_bLockTab)
			{
				SymbolGrid grid = GetCurrentGrid();
				if(grid != null)
				{
					if (p_filter!= null)
					{
						grid.Filter = p_filter;
  						SetVisible(grid, true);
						ActivateTab(grid);
						SetLabel(grid,string.Format("> {0}", p_filter.Name));
						// The loop breaks right after Remove, because continuing to enumerate a
						// modified Hashtable would throw.
						foreach(object key in m_Grids.Keys)
						{
							if((m_Grids[key] as SymbolGrid)== grid)
							{
								m_Grids.Remove(key);
								break;
							}
						}
						m_Grids.Add(p_filter,grid);
						bRetVal = true;
						grid.Invalidate();
						grid.Update();
					}
				}
			}
			FreezePaint=false;
			this.Invalidate(true);
			this.Update();
			return bRetVal;
		}

		/// <summary>
		/// Hashtable order is unspecified, so if several filters share the block, which grid is
		/// chosen is arbitrary.
		/// </summary>
		internal bool SelectBlockGrid(int p_BlockID)
		{
			bool bRetVal = false;
			foreach(object key in m_Grids.Keys)
			{
				if ((key as ViewFilter).Block == p_BlockID)
				{
					SymbolGrid grid = m_Grids[key] as SymbolGrid;
					SetVisible(grid , true);
					ActivateTab(grid);
					bRetVal = true;
					break;
				}
			}
			return bRetVal;
		}

		public SymbolGrid GetFocusedGrid()
		{
			foreach(object key in m_Grids.Keys)
			{
				// A grid counts as focused if the control itself has focus, if IsFocused reports
				// focus, or if it is editing.
				if ((m_Grids[key] as SymbolGrid).Focused || (m_Grids[key] as SymbolGrid).IsFocused()|| (m_Grids[key] as SymbolGrid).IsEditing())
				{
					return m_Grids[key] as SymbolGrid;
				}
			}
			return null;
		}

		public SymbolGrid GetActiveGrid()
		{
			if(tabMan.SelectedTab!=null)
			{
				return tabMan.SelectedTab.Controls[0] as SymbolGrid;
			}
			return null;
		}

		/// <summary>
		/// Returns the first unlocked grid in unspecified Hashtable order, or null if every grid is
		/// locked.
		/// </summary>
		public SymbolGrid GetCurrentGrid()
		{
			foreach(object key in m_Grids.Keys)
			{
				if (!(m_Grids[key] as SymbolGrid).Locked)
				{
					return m_Grids[key] as SymbolGrid;
				}
			}
			return null;
		}

		#region Show/hide grids

		internal bool SelectDataSet(SymbolDataBase p_db)
		{
			bool bResult = false;
			ArrayList list = new ArrayList();
			
			// The control is hidden during the restore, and FreezePaint ignores requests while it
			// is invisible.
			this.Visible=false;
			m_bCloseViews = false;

			foreach(object key in m_SavedGrids.Keys)
			{
				if (m_SavedGrids[key]==p_db)
				{
					SetVisible(key as Control , true);
					list.Add(key);
					m_Grids.Add((key as SymbolGrid).Filter, key);
					bResult =true;
				}
			}
			// Keys are removed after the loop because m_SavedGrids cannot change while it is being
			// enumerated.
			foreach(object key in list)
			{
				m_SavedGrids.Remove(key);
			}
			if (p_db!=null && m_ActiveGrid.ContainsKey(p_db))
			{
				ActivateTab(m_ActiveGrid[p_db] as Control);
				m_ActiveGrid.Remove(p_db);
			}
			this.Visible=true;
			m_bCloseViews = true;
			return bResult;
		}

		internal void SaveDataSetGrids(SymbolDataBase p_db)
		{
			ArrayList removeKeys = new ArrayList();
			m_bCloseViews = false;
			this.Visible = false;

			// Only the first save for a database records its selected grid, because an existing
			// entry is kept.
			if (p_db!=null && tabMan.SelectedTab != null && !this.m_ActiveGrid.ContainsKey(p_db))
			{
				m_ActiveGrid.Add(p_db,tabMan.SelectedTab.Controls[0]);
			}

			foreach(object key in m_Grids.Keys)
			{
				SymbolGrid grid = m_Grids[key] as SymbolGrid;
				if ( grid.Filter.DataSource == UsedDataSource.ProjectDb || grid.Filter.DataSource == UsedDataSource.CurrentDb )
				{
					SetVisible(m_Grids[key] as Control, false);
					// With a null database, matching grids are hidden but stay in m_Grids, so they
					// are not parked.
					if (p_db!=null )
					{
						m_SavedGrids.Add(m_Grids[key],p_db);
						removeKeys.Add(key);
					}
				}
			}
			foreach(object key in removeKeys)
			{
				m_Grids.Remove(key);
			}
			this.Visible = true;
			m_bCloseViews = true;
		}

		/// <summary>
		/// A null db closes every parked and live grid and re-enables the control through
		/// ActivateTab(null). Any other db closes only live project and current-database grids and
		/// leaves parked ones untouched.
		/// </summary>
		internal void CloseAllGrids(SymbolDataBase db)
		{
			tabMan.SelectedIndexChanging -=new Syncfusion.Windows.Forms.Tools.SelectedIndexChangingEventHandler(tabMan_SelectedIndexChanging);
			if(db==null)
			{
				foreach(object key in m_SavedGrids.Keys)
				{
					SymbolGrid grid = key as SymbolGrid;
					grid.Filter.FilterChangedEvent-=new FilterChangedDelegate(Filter_FilterChangedEvent);
					Syncfusion.Windows.Forms.Tools.TabPageAdv page = GetTab(grid);
					tabMan.TabPages.Remove(page);
					grid.CloseView();
					grid.Dispose();
				}
				m_SavedGrids.Clear();

				foreach(object key in m_Grids.Keys)
				{
					SymbolGrid grid = m_Grids[key] as SymbolGrid;
					grid.Filter.FilterChangedEvent-=new FilterChangedDelegate(Filter_FilterChangedEvent);
					Syncfusion.Windows.Forms.Tools.TabPageAdv page = GetTab(grid);
					tabMan.TabPages.Remove(page);
					grid.CloseView();
					grid.Dispose();
				}
				m_Grids.Clear();
				if (SetGridStateEvent!=null)
				{
					SetGridStateEvent(false);
				}
				ActivateTab(null);
			}
			else
			{
				ArrayList removeKeys = new ArrayList();
				bool bActivateOther = false;
				foreach(object key in m_Grids.Keys)
				{
					SymbolGrid grid = m_Grids[key] as SymbolGrid;
					if ( grid.Filter.DataSource == UsedDataSource.ProjectDb || grid.Filter.DataSource == UsedDataSource.CurrentDb)
					{
						if (GetActiveGrid() == grid)
						{
							bActivateOther = true;
						}
						grid.Filter.FilterChangedEvent-=new FilterChangedDelegate(Filter_FilterChangedEvent);
						Syncfusion.Windows.Forms.Tools.TabPageAdv page = GetTab(grid);
						tabMan.TabPages.Remove(page);
						grid.CloseView();
						grid.Dispose();
						removeKeys.Add(key);
					}
				}
				foreach(object key in removeKeys)
				{
					m_Grids.Remove(key);
				}
				// If the selected grid was closed, the first remaining grid in Hashtable order is
				// activated.
				if (bActivateOther)
				{
					if (m_Grids.Count>0)
					{
						foreach (object key in m_Grids.Keys)
						{
							SymbolGrid grid = m_Grids[key] as SymbolGrid;
							ActivateTab(grid);
							break;
						}
					}
				}
			}
			tabMan.SelectedIndexChanging +=new Syncfusion.Windows.Forms.Tools.SelectedIndexChangingEventHandler(tabMan_SelectedIndexChanging);
		}
		
		internal void SelectGrid(SymbolGrid gra)
		{
			FreezePaint=true;
			ActivateTab(gra);
			FreezePaint=false;
		}
		#endregion

		#region Paint Helper 
		/// <summary>
		/// Nesting counter. Two true sets give 2 and send only the first off message; the second
		/// false brings it to 0, re-enables redraw and invalidates. A true set is ignored before
		/// the handle exists or while hidden.
		/// </summary>
		int m_paintFrozen = 0;
		public bool FreezePaint
		{
			get { return  m_paintFrozen > 0; }
			set
			{
				if ( value == true && this.IsHandleCreated && Visible)
				{
					if ( m_paintFrozen == 0 )
					{
						SendMessage(this.Handle,WM_SETREDRAW,0,0);
					}
					m_paintFrozen++;
				}
				else
				{
					if ( !value && m_paintFrozen > 0 )
					{
						m_paintFrozen--;
						if ( m_paintFrozen == 0 )
						{
							SendMessage(this.Handle,WM_SETREDRAW,1,0);
							Invalidate();
						}
					}
				}
			}
		}
		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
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

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.tabMan = new Syncfusion.Windows.Forms.Tools.TabControlAdv();
			((System.ComponentModel.ISupportInitialize)(this.tabMan)).BeginInit();
			this.SuspendLayout();
			// 
			// tabMan
			// 
			this.tabMan.ActiveTabFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.tabMan.Alignment = System.Windows.Forms.TabAlignment.Bottom;
			this.tabMan.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabMan.ItemSize = new System.Drawing.Size(94, 24);
			this.tabMan.Location = new System.Drawing.Point(0, 0);
			this.tabMan.Name = "tabMan";
			this.tabMan.ShowCloseButtonForActiveTabOnly = true;
			this.tabMan.ShowTabCloseButton = true;
			this.tabMan.Size = new System.Drawing.Size(755, 477);
			this.tabMan.TabIndex = 0;
			this.tabMan.TabPanelBackColor = System.Drawing.SystemColors.ControlLight;
			this.tabMan.TabStyle = typeof(Syncfusion.Windows.Forms.Tools.TabRendererDockingWhidbey);
			this.tabMan.ThemesEnabled = true;
			// 
			// GridControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tabMan);
			this.Name = "GridControl";
			this.Size = new System.Drawing.Size(755, 477);
			((System.ComponentModel.ISupportInitialize)(this.tabMan)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
