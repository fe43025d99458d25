/*
 * Lets users open editor dialogs from the symbol grid's cells, keeps a grouped, multi-level symbol
 * grid sorted, and saves and restores which group rows are expanded. A click on an Expression or
 * Tags cell opens a dialog per symbol ID. The dialog is tracked in m_Dialogs and flagged through
 * m_Symbols.SetEdited until dlg_CloseEvent undoes both. Column sorting arrives in two calls: step
 * 0 saves the selection and expansion and collapses everything, and the next step re-sorts every
 * table, renumbers SortID and reopens the saved groups. Expansion state is a list of GrID values
 * in m_saveState, which can also be turned into a semicolon string and back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Collections;
using System.IO;

using ElveRo.PG5.SymbolDB;
using ElveRo.PG5.Importer;

using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Tools;

namespace ElveRo.PG5.SymbolManager
{
    public partial class SymbolGrid : UserControl
    {
        #region Methods
        #region private methods
        /// <summary>
        /// Opens or re-activates the editor for the clicked cell. Expression cells of DB or TEXT
        /// symbols get a data dialog, and Tags cells get a tag dialog.
        /// </summary>
        private void ActivateButton(int RowIndex, int ColIndex)
		{
			// Both edits are ended first so the row read below holds committed values.
			GetGrid().CurrentCell.EndEdit();
			GetGrid().Binder.EndEdit();

			int fieldName = GetGrid().Binder.ColIndexToField(ColIndex);

            DataRow row = GetGrid().GetDataRow(RowIndex);
            string type = row != null ? row["Type"].ToString() : string.Empty; 
            // While a row is being edited, m_sNewType replaces the stored Type, so the chosen
            // dialog follows the type being entered.
            if (RowIndex == m_iEditRow)
            {
                type = m_sNewType.ToString(); 
            }

            if(fieldName >=0)
			{
                if(gdbSyms.GridBoundColumns[fieldName].MappingName == "Expression"  )
                {
                    if (row != null)
                    {
                        if ( String.Compare( type, "DB", StringComparison.OrdinalIgnoreCase) == 0 ||
                            String.Compare( type, "DB RAM", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            int id = (int)row["ID"];
                            DBEditDlg edt;
                            bool bReadOnly;
                            
                            // A symbol already flagged as edited has a dialog in m_Dialogs keyed
                            // by its ID, so the else branch brings that one forward.
                            if ( m_Symbols.IsEdited(id) == false )
                            {
                                if(String.Compare(Path.GetExtension(m_Symbols.FOwner), ".pcd", StringComparison.OrdinalIgnoreCase) == 0 ||
                                    String.Compare(Path.GetExtension(m_Symbols.FOwner), ".pcx", StringComparison.OrdinalIgnoreCase) == 0)
                                {
                                    // Loading block data from a .pcd/.pcx file must not mark the
                                    // database modified; changes made before it stay marked. If
                                    // the load fails there is a beep, but the dialog still opens.
                                    bool bModified = m_Symbols.Modified;
                                    m_DB.DisableModifyEvent = true;
                                    if (GetTextDBData(id) == false)
                                        System.Media.SystemSounds.Hand.Play();
                                    m_DB.SetModified(bModified);			
                                    m_DB.DisableModifyEvent = false;
                                }

                                
                                Cursor = Cursors.WaitCursor;
                                edt = new DBEditDlg();
                                // The read-only check uses the row's stored Type, not the override
                                // above.
                                bReadOnly = ( SymbolIsReadOnly (id, row["Type"].ToString(), "Expression") || ReadOnly 
                                || m_Symbols.ReadOnly );
                                        
                                edt.Init(m_Symbols, id, bReadOnly);
                                // The dialog is registered and the symbol flagged before
                                // ShowDialog, and dlg_CloseEvent removes both when it closes.
                                m_Dialogs.Add(id,edt);
                                m_Symbols.SetEdited(id,Filter.Name,true);
                                edt.CloseEvent += new CloseDlgDelegate(dlg_CloseEvent);
                                edt.ShowInTaskbar = false;
                                edt.Text = String.Format("DB Edit : {0}", GetTitleText(row));
                                // m_bUpdate stays false while the dialog is open; dlg_CloseEvent
                                // sets it back to true.
                                m_bUpdate = false;
                                edt.ShowDialog();
                                Cursor = Cursors.Default;
                                GetGrid().Focus();
                            }
                            else
                            {
                                object o = m_Dialogs[(int)row["ID"]];
                                if(o is DBEditDlg)
                                {
                                    (o as DBEditDlg).Show();
                                    (o as DBEditDlg).Focus(); 
                                }
                            }

                        }
                    }

                    if (row != null)
                    {
                        if (String.Compare(type, "TEXT", StringComparison.OrdinalIgnoreCase) == 0 ||
                            String.Compare(type, "TEXT RAM", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            int id = (int)row["ID"];

                            // Same flow as the DB branch above, without the wait cursor.
                            if (m_Symbols.IsEdited(id) == false)
                            {
                                if (String.Compare(Path.GetExtension(m_Symbols.FOwner), ".pcd", StringComparison.OrdinalIgnoreCase) == 0 ||
                                    String.Compare(Path.GetExtension(m_Symbols.FOwner), ".pcx", StringComparison.OrdinalIgnoreCase) == 0)
                                {
                                    // As above, loading block data from a .pcd/.pcx file keeps the
                                    // database's earlier modified state.
                                    bool bModified = m_Symbols.Modified;
                                    m_DB.DisableModifyEvent = true;
                                    if (GetTextDBData(id) == false)
                                        System.Media.SystemSounds.Hand.Play();
                                    m_DB.SetModified(bModified);
                                    m_DB.DisableModifyEvent = false;
                                }

                                TextEditDlg edt = new TextEditDlg();
                                bool bReadOnly = (SymbolIsReadOnly(id, row["Type"].ToString(), "Expression") || ReadOnly
                                            || m_Symbols.ReadOnly);

                                edt.Init(m_Symbols, id, bReadOnly);
                                m_Dialogs.Add(id, edt);
                                m_Symbols.SetEdited(id, Filter.Name, true);
                                edt.CloseEvent += new CloseDlgDelegate(dlg_CloseEvent);
                                edt.ShowInTaskbar = false;
                                edt.Text = String.Format("Text Edit : {0}", GetTitleText(row));
                                m_bUpdate = false;
                                edt.ShowDialog();
                                GetGrid().Focus();
                            }
                            else
                            {
                                object o = m_Dialogs[(int)row["ID"]];
                                if (o is TextEditDlg)
                                {
                                    (o as TextEditDlg).Show();
                                    (o as TextEditDlg).Focus();
                                }
                            }
                        }
                    }


                }
				if(gdbSyms.GridBoundColumns[fieldName].MappingName == "Tags")
				{
					// The tag dialog only opens when the clicked cell is the grid's current cell.
					if( row != null  && 
						RowIndex == gdbSyms.CurrentCell.RowIndex &&
						ColIndex == gdbSyms.CurrentCell.ColIndex)
					{
						int id = (int)row["ID"];
						// Rows whose New value is not 0 never get a new tag dialog and fall
						// through to the lookup of an open one.
						if(m_Symbols.IsEdited(id) == false && (int)row["New"]==0)
						{
							TagEditDlg edt = new TagEditDlg();
							bool bReadOnly = SymbolIsReadOnly (id, row["Type"].ToString(), "Tags");
							edt.Init(m_Symbols, id,bReadOnly,this);
							m_Dialogs.Add(id,edt);
							m_Symbols.SetEdited(id,Filter.Name,true);
							edt.CloseEvent += new CloseDlgDelegate(dlg_CloseEvent);
							edt.ShowInTaskbar = false;
                            edt.Text = String.Format("Tag Edit : {0}", GetTitleText(row));
							// Tree updates stay off while the modal tag dialog runs and are turned
							// back on right after it closes.
							SetUpdateTree(false);
                            edt.ShowDialog();
                            SetUpdateTree(true);
							GetGrid().Focus();
						}
						else
						{
							object o = m_Dialogs[(int)row["ID"]];
							if( o is TagEditDlg)
							{
								(o as TagEditDlg).Show();
								(o as TagEditDlg).Focus();
							}
							
						}
					}
				}
			}
			// Row 0 is skipped; any other clicked row is repainted so a changed value shows.
			if(RowIndex>0)
				(gdbSyms).RefreshRange(GridRangeInfo.Rows(RowIndex,RowIndex));
		}

		/// <summary>
		/// Loads block data for one symbol from the owner file through a PcdImporter, which is made
		/// on first use and then reused. It returns the importer's result.
		/// </summary>
		private bool GetTextDBData( int id)
		{
			// m_bUpdate is false during the load and set back to true afterwards.
			m_bUpdate = false;
			this.Cursor = Cursors.WaitCursor;
			if(m_pcd==null)
				m_pcd = new PcdImporter();

			bool bOK = m_pcd.GetTextDBData( m_Symbols.FOwner, m_Symbols, id);

			this.Cursor = Cursors.Default;
			m_bUpdate = true;
			return bOK;
		}

		/// <summary>
		/// Runs when an editor dialog closes. It removes the dialog, clears the edited flag so a
		/// new dialog can open for that ID, and re-checks the symbol in the current address mode.
		/// </summary>
		private void dlg_CloseEvent(int p_id, System.Windows.Forms.Form p_ctrl)
		{
			m_Dialogs.Remove(p_id);
			m_Symbols.SetEdited(p_id, Filter.Name,false);
			m_Symbols.CheckSymbol( p_id, m_DB.AddressMode);
			m_bUpdate = true;
			gdbSyms.Focus();
			gdbSyms.Invalidate();
		}

		/// <summary>
		/// Builds a dialog caption. For example, FullName "Main.Count", Type "R" and Expression
		/// "100" give "Main.Count R 100". With an empty FullName it gives "R 100", and a null row
		/// gives "".
		/// </summary>
		private string GetTitleText(DataRow p_dr)
		{
			if(p_dr != null)
			{
                string fullname = p_dr["FullName"].ToString();
                if (fullname.Length > 0)
                {
                    return String.Format("{0} {1} {2}", 
                        fullname,
                        p_dr["Type"].ToString(),
                        p_dr["Expression"].ToString());
                }
                else
                {
				    return String.Format("{0} {1}", 
					    p_dr["Type"].ToString(),
					    p_dr["Expression"].ToString());
                }
			}
			return "";
		}
		/// <summary>
		/// Runs after a cell is drawn. It probes whether data rows in column 2 have children and
		/// tints the current cell when it lies in a selection.
		/// </summary>
		private void GridCellDrawn(object sender, Syncfusion.Windows.Forms.Grid.GridDrawCellEventArgs e)
		{
			// Nothing is done while the current cell is being edited.
			if(gdbSyms.CurrentCell != null)
			{
				if( gdbSyms.CurrentCell.IsEditing)
					return;
			}

			if (e.ColIndex == 2 && e.RowIndex > gdbSyms.Model.Rows.HeaderCount)
			{
				int i = 0;
				DataRow row = gdbSyms.GetDataRow(e.RowIndex);
				if (row != null)
				{
					GridBoundRecordState state = gdbSyms.Binder.GetRecordStateAtRowIndex(e.RowIndex);
					i = state.ChildCount;

					if (state.ListManager is CurrencyManager)
					{
						CurrencyManager manager = (CurrencyManager)state.ListManager;

						if (manager.List is DataView)
						{
							DataView view = (DataView)manager.List;
							// If the view has no sort, the method returns here, which also skips
							// the selection tint below.
							if (view.Sort.Length == 0)
							{
								return;
							}
						}
					}

					// A row whose Group is not 1, has a child list, reports zero children and is
					// collapsed gets expanded once so the grid counts its children. It is
					// collapsed again only if children turned up, so a row that still has none
					// stays expanded.
					if ((int)row["Group"] != 1 && state.HasChildList && i == 0 && !gdbSyms.IsExpandedAtRowIndex(e.RowIndex))
					{
						// refreshingTheChild makes OnRowExpanded ignore this probing expansion.
						refreshingTheChild = true;
						gdbSyms.BeginUpdate();
						gdbSyms.Model.SuspendChangeEvents();

						gdbSyms.ExpandAtRowIndex(e.RowIndex);
						i = state.ChildCount;

						if (i > 0)
						{
							gdbSyms.CollapseAtRowIndex(e.RowIndex);
						}

						gdbSyms.Model.ResumeChangeEvents();
						gdbSyms.EndUpdate();
                        // Only this cell's bounds are repainted after the probe.
                        gdbSyms.Invalidate(e.Bounds, true);
						refreshingTheChild = false;
					}
				}
			}

			GridCurrentCell cc = gdbSyms.CurrentCell;
			// The tint applies to the current cell only.
			if (cc != null && e.ColIndex == cc.ColIndex && e.RowIndex == cc.RowIndex)
			{
				bool doShow = false;

				GridRangeInfoList list = gdbSyms.Selections.Ranges;

				foreach (GridRangeInfo range in list)
				{
					if (range.IsRows)
					{
						// A row range counts only if it spans the current row; column ranges below
						// are checked the same way by column.
						if (range.Top > cc.RowIndex || range.Bottom < cc.RowIndex) continue;

						doShow = true;
						break;
					}

					if (range.IsCols)
					{
						if (range.Left > cc.ColIndex || range.Right < cc.ColIndex) continue;

						doShow = true;
						break;
					}

					if (range.IsTable)
					{
						doShow = true;
						break;
					}

					// A plain cell range counts only if it holds the current cell and is not the
					// single current cell on its own. For example, a 1x1 range on the current cell
					// counts only when other ranges exist as well.
					if (range.Top <= cc.RowIndex && range.Bottom >= cc.RowIndex && range.Left <= cc.ColIndex && range.Right >= cc.ColIndex)
					{
						if (list.Count > 1 || range.Top != range.Bottom || range.Left != range.Right)
						{
							doShow = true;
							break;
						}
					}
				}
				if (doShow)
				{
					using (SolidBrush br = new SolidBrush(gdbSyms.AlphaBlendSelectionColor))
					{
						e.Graphics.FillRectangle(br, e.Bounds);
					}
				}
			}
		}

		/// <summary>
		/// Expands a row if its GrID is -1 or listed in m_saveState, then walks and recurses into
		/// the rows below it that sit at a deeper level. It returns how many rows lie under it. For
		/// example, a group at row 5 with two leaf children returns 2 after visiting rows 6 and 7.
		/// </summary>
		private int ExpandRowAndItsChildrenAtRow( int row)
		{
			int offSet = 0;
			if( row < (GetGrid().Model.RowCount))
			{
				GridBoundRecordState state = GetGrid().Binder.GetRecordStateAtRowIndex(row);
				if( state.Table != null &&  state.Position < state.Table.Count )
				{
					if(state.Table[ state.Position] != null)
					{
						int id = (int)((state.Table[ state.Position] as DataRowView).Row["GrID"]);
                        if (id == -1 || (m_saveState.IndexOf(id) > -1))
						{
							gdbSyms.ExpandAtRowIndex(row);
							
							int nextRow = row + 1;
							GridBoundRecordState node = GetGrid().Binder.GetRecordStateAtRowIndex(nextRow);

							while( (nextRow < gdbSyms.Model.RowCount) && (node.LevelIndex >state.LevelIndex))
							{
								// The recursive result skips past the whole subtree of the child,
								// so the next check lands on its next sibling.
								offSet += 1 + ExpandRowAndItsChildrenAtRow(row+offSet+1);
								nextRow = row + offSet + 1;
								
                                // Past the last row, node keeps its old value, but the loop test
                                // on nextRow ends the walk first.
                                if (nextRow < gdbSyms.Model.RowCount)
								{
									node = GetGrid().Binder.GetRecordStateAtRowIndex(nextRow);
								}
							}
						}
					}
				}
			}
			return offSet;
		}

        /// <summary>
        /// On a user expansion, this repaints around the current cell and gives the child list a
        /// fixed sort order.
        /// </summary>
        private void OnRowExpanded(object sender, GridRowEventArgs e)
        {
            // Expansions made by the probe in GridCellDrawn are ignored.
            if (!this.refreshingTheChild)
            {
                GridBoundRecordState state1 = GetGrid().Binder.GetRecordStateAtRowIndex(e.RowIndex);
                GridCurrentCell cc = (this.gdbSyms).CurrentCell;
                GridRangeInfo range2;
                // When the expanded block is next to the current cell, the 3x3 cells around it are
                // invalidated and painted at once.
                if ((e.RowIndex == (cc.RowIndex + 1)) || (((e.RowIndex + state1.ChildCount)) == (cc.RowIndex - 1)))
                {
                    range2 = GridRangeInfo.Cells((cc.RowIndex - 1), (cc.ColIndex - 1), (cc.RowIndex + 1), (cc.ColIndex + 1));
                    this.gdbSyms.InvalidateRange(range2);
                    this.gdbSyms.Update();
                }
                range2 = GridRangeInfo.Cells((cc.RowIndex - 1), (cc.ColIndex - 1), (cc.RowIndex + 1), (cc.ColIndex + 1));
                this.gdbSyms.RefreshRange(range2);
                // Painting and change events are suspended here unless m_bExpandAll is set; the
                // matching resume below runs under the same condition.
                if (!this.m_bExpandAll)
                {
                    this.gdbSyms.BeginUpdate();
                    this.gdbSyms.FreezePaint = true;
                    this.gdbSyms.Model.SuspendChangeEvents();
                }
                if ((state1 != null) && (state1.HasChildList && (state1.ChildCount > 0)))
                {
                    state1 = GetGrid().Binder.GetRecordStateAtRowIndex((e.RowIndex + 1));
                    if (state1 != null)
                    {
                        DataView view1 = (state1.ListManager as CurrencyManager).List as DataView;
                        if (view1 != null)
                        {
                            // Within each child list, rows are ordered by New ascending, then
                            // Group descending, then SortID ascending. SortGroup renumbers SortID
                            // to give this order.
                            const string view2 = "New Asc, Group Desc, SortID Asc";
                            // The sort is assigned only when it differs, since assigning it
                            // re-sorts the view.
                            if (view1.Sort != view2)
                            {
                                view1.Sort = view2;
                            }
                        }
                    }
                }
                if (!this.m_bExpandAll)
                {
                    this.gdbSyms.Model.ResumeChangeEvents();
                    this.gdbSyms.FreezePaint = false;
                    this.gdbSyms.EndUpdate();
                    this.gdbSyms.Invalidate();
                    this.gdbSyms.Update();
                }
            }
        }

		private void RefreshNodes(int row, int count)
		{
		}

		/// <summary>
		/// The grid calls this twice per column sort. Step 0 saves state and collapses, and any
		/// other step sorts and restores. BeginUpdate, FreezePaint and suspended events from step 0
		/// are only released in the later step, so the two calls must come in pairs.
		/// </summary>
		private void gdbSyms_SortColumnHandlerEvent(int colIndex, GridDataBoundGrid grid, int sortStep)
		{
			if (sortStep == 0)
			{
				SaveSymbolSelection(); // Save selection
				gdbSyms.BeginUpdate();
				gdbSyms.FreezePaint = true;
				gdbSyms.Model.SuspendChangeEvents();

				// Expansion is saved only in tree mode; list mode expands everything again
				// afterwards.
				if (!gdbSyms.m_bListView)
					SaveExpandedState(null);
				// m_bUserCollapse is false during CollapseAll so this collapse is marked as not
				// made by the user.
				m_bUserCollapse = false;
				gdbSyms.CollapseAll();
				m_bUserCollapse = true;
			}
			else
			{
                Cursor oldCursor = this.Cursor;
				this.Cursor = Cursors.WaitCursor;
				// SortID is rewritten before change events resume and groups reopen, so the child
				// views re-sort by the new numbers.
				SortAllLevels( gdbSyms.SortColumnName, gdbSyms.SortAsc);
				gdbSyms.Model.ResumeChangeEvents();

				if (!gdbSyms.m_bListView)
					RestoreExpandedState(null);
				else
				{
					ExpandAll();
				}

				RestoreSymbolSelection(); // Re-select
				gdbSyms.FreezePaint = false;
				gdbSyms.EndUpdate();
				gdbSyms.Invalidate();
				UpdateToolbarButtons();	
				this.Cursor = oldCursor;
			
			}
		}

		/// <summary>
		/// Group ID -2 means no GroupID filter, so every row of every table is renumbered.
		/// </summary>
		private void SortAllLevels( string p_SortBy, bool p_bAsc)
		{
			SortGroup( p_SortBy, p_bAsc, -2);
		}

		/// <summary>
		/// Sorts the rows of each table in m_Tables, limited to one group unless p_iGroupID is -2,
		/// and rewrites SortID from 0 per table in that order.
		/// </summary>
		private void SortGroup( string p_SortBy, bool p_bAsc, int p_iGroupID)
		{
			string sortby;
			string filter = string.Empty;
			if(p_iGroupID != -2)
				filter = String.Format("GroupID = {0}", p_iGroupID);

			DataRow[] rows = null;
            foreach (DataTable table in m_Tables)
            {
                rows = null;
                if (p_SortBy == "Name" || p_SortBy == "Expression" || p_SortBy == "Type" || p_SortBy == "Address")
                {
                    rows = table.Select(filter);
                    try
                    {
                        // Rows are sorted in memory with CompareDataset; if it throws, the rows
                        // keep whatever order they had at that point.
                        Array.Sort(rows, 0, rows.Length, new CompareDataset(p_SortBy, p_bAsc));
                    }
                    catch
                    {}
                }
                else
                {
                    //	Since uid won't work well, ascending | descending, we always want to sort ascending.
                    // for UID first sort by type then uid, xoutput will always be first in the list.
                    if (p_SortBy == "UID" || (m_DB != null && m_DB.AddressMode && p_SortBy == "SortIndex"))
                    {
                        sortby = "Type ASC, UID ASC, FullName ASC";
                    }
                    else
                        if (p_bAsc)
                            sortby = String.Format("{0} ASC", p_SortBy);
                        else
                            sortby = String.Format("{0} DESC", p_SortBy);

                    // For other columns DataTable.Select sorts them. UID, and SortIndex in address
                    // mode, always sort ascending by Type, UID and FullName, ignoring p_bAsc.
                    rows = table.Select(filter, sortby);
                }

                if (rows != null)
                {
                    // Rows whose Name starts with ";" are tied to the row that followed them in
                    // the old SortID order. htBefore maps that row's ID to the ";" row, so the ";"
                    // row can be placed just before it.
                    Hashtable htBefore = new Hashtable();
                    for (int i = 0; i < rows.Length; i++)
                    {
                        if ((rows[i]["Name"] != System.DBNull.Value) && (((string)rows[i]["Name"]).StartsWith(";")))
                        {
                            // GetNextItemID reads the old SortIDs, because this whole pass
                            // finishes before any renumbering.
                            int id = GetNextItemID(rows, (int)rows[i]["GroupID"], (int)rows[i]["SortID"]);
                            if (id > 0 && htBefore.ContainsKey(id) == false) htBefore.Add(id, rows[i]);
                        }
                    }
                    // Example: sorted order A, ";c", B, where ";c" came before B. A gets 0, ";c"
                    // is skipped as a stored value, and at B ";c" gets 1 and B gets 2.
                    int newSortID = 0;
                    for (int i = 0; i < rows.Length; i++)
                    {
                        int id = (int)rows[i]["ID"];
                        if (htBefore.ContainsKey(id))
                        {
                            (htBefore[id] as DataRow)["SortID"] = newSortID++;
                            rows[i]["SortID"] = newSortID++;
                        }
                        else
                        {
                            if (htBefore.ContainsValue(rows[i]) == false)
                                rows[i]["SortID"] = newSortID++;
                        }
                    }
                }
            }
			return;
		}

		/// <summary>
		/// Returns the ID of the row in the same group with the smallest SortID above pSortID. It
		/// returns 0 if there is none, and the caller then skips that row.
		/// </summary>
		private int GetNextItemID(DataRow[] rows, int pGroupID, int pSortID)
		{
			int id = 0;
			int minSortID = -1;
			for(int i=0; i<rows.Length; i++)
			{
				if( ((int)rows[i]["GroupID"] == pGroupID) && (((int)rows[i]["SortID"] > pSortID)))
				{
					if(minSortID == -1 || ((int)rows[i]["SortID"] < minSortID) )
					{
						id = (int)rows[i]["ID"];
						minSortID = (int)rows[i]["SortID"];
					}
				}
			}
			return id;
		}

		/// <summary>
		/// Moves every row in iGroup with SortID above iStart by iValue, across all tables. For
		/// example, iStart 3 and iValue 2 turn SortIDs 4 and 5 into 6 and 7, while 3 stays. It
		/// returns true if any row changed.
		/// </summary>
		public bool OffsetSortID( int iStart, int iValue, int iGroup)
		{
			bool bOK = false;

			string filter = String.Format("SortID > {0} AND GroupID = {1}", iStart, iGroup);

			foreach(DataTable table in m_Tables)
			{
				DataRow[] rows = table.Select(filter);
				foreach(DataRow row in rows)
				{
					row["SortID"] = ((int)row["SortID"]) + iValue;
					bOK = true;
				}
			}
			return bOK;
		}

		/// <summary>
		/// Turns the expanded groups into a string of GrIDs, each followed by ";", such as
		/// "12;40;". It clears m_saveState afterwards.
		/// </summary>
		private string GetStateString()
		{
            StringBuilder sbState = new StringBuilder();

			SaveExpandedState(null);	

            for (int k = 0; k < m_saveState.Count; k++)
            {
                sbState.Append(m_saveState[k].ToString());     // GrID
                sbState.Append(";");
            }
            m_saveState.Clear();
			return sbState.ToString();
		}

		/// <summary>
		/// Parses a string from GetStateString and reopens those groups. Empty and non-numeric
		/// parts are skipped, so "12;x;40;" reopens 12 and 40. m_saveState is cleared afterwards.
		/// </summary>
		private void RestoreStateFromString( string p_sState)
		{
            if (p_sState.Length > 0)
            {
                string[] states = p_sState.Split(new char[] { ';' });
                int iID;
                foreach (string id in states)
                {
                    if (id.Length > 0 && int.TryParse(id, out iID))
                    {
                        m_saveState.Add(iID);
                    }
                }
            }
            // This runs even for an empty string, with whatever m_saveState already holds.
            RestoreExpandedState(null);	
            m_saveState.Clear();
		}

		/// <summary>
		/// Collects the GrID of each expanded row whose Type is "GROUP". With a null list,
		/// m_saveState is cleared and filled; otherwise p_list is appended to and not cleared.
		/// Nothing is saved when the grid has at most one row.
		/// </summary>
		private void SaveExpandedState(List<int> p_list)
		{
			if(gdbSyms.Model.RowCount > 1)
			{
				m_saveState.Clear();
				for( int k=gdbSyms.Model.Rows.HeaderCount +1; k<= gdbSyms.Model.RowCount; k++)
				{
					GridBoundRecordState state = GetGrid().Binder.GetRecordStateAtRowIndex(k);
					// A row whose values fail to read or cast is skipped, and the loop goes on.
					try
					{
						DataRow row = gdbSyms.GetDataRow(k);
						if(gdbSyms.IsExpandedAtRowIndex(k) && row!=null)
						{
							int nID = (int) row["GrID"];
							if(row["Type"].ToString() == "GROUP")
							{
								if(p_list!=null)
									p_list.Add(nID);
								else
									m_saveState.Add(nID);
							}
						}
					}
					catch
					{}

					// IDs in m_iOpenGroup are merged without duplicates and then cleared, so they
					// are added on the first row only.
					foreach(int iopen in m_iOpenGroup)
					{
						if(p_list!=null)
						{
							if(!p_list.Contains(iopen))
								p_list.Add(iopen);
						}
						else
						{
							if(!m_saveState.Contains(iopen))
								m_saveState.Add(iopen);
						}
					}
					m_iOpenGroup.Clear();
				}
			}
		}

		/// <summary>
		/// Reopens rows whose GrID is in p_list, or in m_saveState when p_list is null.
		/// Selection-change handling is off meanwhile.
		/// </summary>
		private void RestoreExpandedState(List<int> p_list)
		{
            bool bOK = false; 
			gdbSyms.m_bIgnoreSelChange = true;	
			
			gdbSyms.ExpandAtRowIndex(1); // crash fix

			int iRows = gdbSyms.Model.RowCount-1;
			if( iRows > -1)
			{
				if(iRows == 0)
					gdbSyms.ExpandAtRowIndex(1);

				iRows = gdbSyms.Model.RowCount;
				// RowCount is read again each pass, so child rows shown by an expansion are
				// visited too and nested saved groups reopen in one sweep.
				for( int row=0; row<= gdbSyms.Model.RowCount; row ++)
				{
					GridBoundRecordState state = GetGrid().Binder.GetRecordStateAtRowIndex(row);
					if( state != null)
						if(state.Table != null)
                            bOK = true;

					if( state != null && state.Table != null &&  state.Table.Count > state.Position )
					{
						int id = (int)((state.Table[ state.Position] as DataRowView).Row["GrID"]);
						if(p_list!=null)
						{
							if(p_list.IndexOf(id)> -1)
								gdbSyms.ExpandAtRowIndex(row);
						}
						else
						{
							if(m_saveState.IndexOf(id)> -1)
								gdbSyms.ExpandAtRowIndex(row);
						}
					}
				}
			}
			gdbSyms.m_bIgnoreSelChange = false;
		}

		#endregion
		#endregion
    }
}
