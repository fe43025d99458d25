/*
 * Wires a Syncfusion data-bound grid (gdbSyms), the undo and redo tables in m_Symbols, and a few
 * other controls to their handler methods, and implements part of those handlers.
 * ConnectToGridEvents subscribes everything once, guarded by m_bInited. The handlers share state
 * held on this control and on the grid: m_cc remembers the last current cell as column X and row
 * Y, m_bHideDropDown is armed by a click and consumed by the next drop-down request, and the hover
 * row, hover column and m_bTooltipVisible stop the tooltip being rebuilt for the same cell. Clicks
 * on column 2 are cancelled and replayed later through BeginInvoke into DelayedClick, which sends
 * a synthetic mouse click to the cell's text box. Selection changes are cancelled while a
 * non-combo cell is editing or a drag is under way, and a row-header click moves the current cell
 * to column 2 of that row.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Tools;

using ElveRo.PG5.SymbolDB;



namespace ElveRo.PG5.SymbolManager {
	/// <summary>
	/// Custom control to display and allow the editing of a PgmSymbols.Symbols DataTable
	/// It is a UserControl made up of a DataBoundSortGrid
	/// </summary>
	public partial class SymbolGrid : UserControl {

		#region Miscellaneous Methods and Priave Methods

		/// <summary>
		/// Connect all the event subscriptions to the grid for this class.
		/// </summary>
		private void ConnectToGridEvents()
		{
			// The m_bInited guard makes subscription happen only once; a second pass would attach
			// every handler again, so each event would then run its handler twice.
			if (!m_bInited) {
				m_bInited = true;
				
				gdbSyms.DrawCellDisplayText += new GridDrawCellDisplayTextEventHandler(DrawCellDisplayText);
				gdbSyms.CellDrawn += new GridDrawCellEventHandler(GridCellDrawn);
				gdbSyms.Deactivated +=new EventHandler(gdbSyms_Deactivated);
				gdbSyms.QueryAllowDragColumnHeader += new GridQueryDragColumnHeaderEventHandler(this.gdbSyms_QueryAllowDragColumnHeader);
				gdbSyms.QueryCanOleDragRange += new GridQueryCanOleDragRangeEventHandler(this.gdbSyms_QueryCanOleDragRange);
				gdbSyms.Model.QueryCellInfo += new GridQueryCellInfoEventHandler(this.ModelQueryCellInfo);
                gdbSyms.CellButtonClicked += new GridCellButtonClickedEventHandler(this.GridCellButtonClicked);
                gdbSyms.CellMouseHover += new GridCellMouseEventHandler(this.gdbSyms_CellMouseHover);
                gdbSyms.PrepareViewStyleInfo += new GridPrepareViewStyleInfoEventHandler(gdbSyms_PrepareViewStyleInfo);

                gdbSyms.Model.CellsChanged += new GridCellsChangedEventHandler(OnModelCellsChanged);
                gdbSyms.Model.CellsChanging += new GridCellsChangingEventHandler(Model_CellsChanging); 
				
				gdbSyms.SortColumnHandlerEvent += new SortColumnHandler(this.gdbSyms_SortColumnHandlerEvent);
				gdbSyms.Model.QueryCoveredRange += new GridQueryCoveredRangeEventHandler(this.ModelQueryCoveredRange);
                gdbSyms.RowExpanded += new GridRowEventHandler(OnRowExpanded);
                // drag and drop specific handlers
				gdbSyms.DragOver += new DragEventHandler(this.OnDragOver);
				gdbSyms.DragDrop += new DragEventHandler(this.OnDragDrop);
                gdbSyms.DragEnter += new DragEventHandler(this.OnDragEnter);
                gdbSyms.DragLeave += new EventHandler(this.OnDragLeave);
				gdbSyms.Model.QueryDragDropMoveClearCells += new CancelEventHandler(Model_QueryDragDropMoveClearCells);
				gdbSyms.Model.ClipboardCopy += new GridCutPasteEventHandler(OnModelClipboardCopy);
				gdbSyms.Model.ClipboardPaste += new GridCutPasteEventHandler(OnModelClipboardPaste);
				
				// "Special" behaviour handlers
				gdbSyms.DoubleClick += new EventHandler(gdbSyms_DoubleClick);
				gdbSyms.CurrentCellKeyPress += new KeyPressEventHandler(gdbSyms_CurrentCellKeyPress);
				gdbSyms.CurrentCellControlKeyMessage += new GridCurrentCellControlKeyMessageEventHandler(this.gdbSyms_CurrentCellControlKeyMessage);
				gdbSyms.MouseMove += new MouseEventHandler(gdbSyms_MouseMove);
                gdbSyms.MouseUp += new MouseEventHandler(gdbSyms_MouseUp);
				gdbSyms.MouseLeave += new EventHandler(gdbSyms_MouseLeave);

                gdbSyms.Model.SelectionChanged += new GridSelectionChangedEventHandler(OnModelSelectionChanged);
				gdbSyms.Model.SelectionChanging += new GridSelectionChangingEventHandler(this.OnModelSelectionChanging);

				gdbSyms.RowsDeleting += new GridRowRangeEventHandler(this.gdbSyms_RowsDeleting);
				gdbSyms.RowsMoved += new RowsMovedHandler(OnRowsMoved);
                gdbSyms.RowsAdded += new RowsMovedHandler(OnRowsAdded);
				
				gdbSyms.SizeChanged +=new EventHandler(gdbSyms_SizeChanged);	        
				gdbSyms.Move += new EventHandler(gdbSyms_Move);	        
				// column specific handlers
                // The following two handlers are needed to drop the selecion when a column is moved or dragged
                // Not sure why this is needed but it stops a crash
                gdbSyms.Model.ColsMoving += new GridRangeMovingEventHandler(Model_ColsMoving);
                gdbSyms.Model.ColsMoved += new GridRangeMovedEventHandler(Model_ColsMoved);
                gdbSyms.KeyDown +=new KeyEventHandler(this.OnKeyDown);
                gdbSyms.KeyPress +=new KeyPressEventHandler(this.OnKeyPress);
                gdbSyms.CurrentCellKeyDown +=new KeyEventHandler(this.OnCurrentCellKeyDown);
                gdbSyms.MouseDown +=new MouseEventHandler(this.OnMouseDown);

                // Read only datatables, Undo, Redo, changes / prefill symbols
                m_Symbols.UndoSymTable.TableNewRow +=new DataTableNewRowEventHandler(UndoSymTable_TableNewRow);
                m_Symbols.RedoSymTable.TableNewRow +=new DataTableNewRowEventHandler(RedoSymTable_TableNewRow);

                m_Symbols.UndoSymTable.RowDeleted +=new DataRowChangeEventHandler(UndoSymTable_RowDeleted);
                m_Symbols.RedoSymTable.RowDeleted +=new DataRowChangeEventHandler(RedoSymTable_RowDeleted);

                m_Symbols.UndoSymTable.TableCleared +=new DataTableClearEventHandler(UndoSymTable_TableCleared);
                m_Symbols.RedoSymTable.TableCleared +=new DataTableClearEventHandler(RedoSymTable_TableCleared);

                gdbSyms.ResizingColumns +=new GridResizingColumnsEventHandler(gdbSyms_ResizingColumns);
                gdbSyms.Model.ColWidthsChanged +=new GridRowColSizeChangedEventHandler(Model_ColWidthsChanged);
                gdbSyms.Model.ColsHidden += new GridRowColHiddenEventHandler(Model_ColsHidden);
                gdbSyms.Model.ColsHiding += new GridRowColHidingEventHandler(Model_ColsHiding);
                // Resize belongs to this UserControl itself, not to the grid.
                Resize += new EventHandler(this.SymbolGrid_Resize); 
                gdbSyms.CurrentCellControlGotFocus += new System.Windows.Forms.ControlEventHandler(this.gdbSyms_CurrentCellControlGotFocus);
                gdbSyms.CurrentCellStartEditing += new System.ComponentModel.CancelEventHandler(this.gdbSyms_CurrentCellStartEditing);
                gdbSyms.CurrentCellEditingComplete += new System.EventHandler(this.gdbSyms_CurrentCellEditingComplete);
                gdbSyms.CurrentCellControlLostFocus += new System.Windows.Forms.ControlEventHandler(this.gdbSyms_CurrentCellControlLostFocus);
                tbAdvanced.DropDownOpened +=new EventHandler(tbAdvanced_DropDownOpened);
                gdbSyms.CurrentCellActivating += new Syncfusion.Windows.Forms.Grid.GridCurrentCellActivatingEventHandler(gdbSyms_CurrentCellActivating);
                gdbSyms.RowCollapsing += new Syncfusion.Windows.Forms.Grid.GridRowEventHandler(gdbSyms_RowCollapsing);
                gdbSyms.CellClick += new GridCellClickEventHandler(gdbSyms_CellClick);
                gdbSyms.CellDoubleClick += new GridCellClickEventHandler(gdbSyms_CellDoubleClick);
                gdbSyms.ScrollbarsVisibleChanged += new EventHandler(gdbSyms_ScrollbarsVisibleChanged);
                gdbSyms.CurrentCellShowingDropDown += new GridCurrentCellShowingDropDownEventHandler(gdbSyms_CurrentCellShowingDropDown);
                gdbSyms.CurrentCellMoved += new Syncfusion.Windows.Forms.Grid.GridCurrentCellMovedEventHandler(gdbSyms_CurrentCellMoved);
                gdbSyms.CurrentCellMoveFailed += new Syncfusion.Windows.Forms.Grid.GridCurrentCellMoveFailedEventHandler(gdbSyms_CurrentCellMoveFailed);
                gdbSyms.CurrentCellMoving += new Syncfusion.Windows.Forms.Grid.GridCurrentCellMovingEventHandler(gdbSyms_CurrentCellMoving);
                gdbSyms.CurrentCellCloseDropDown += new Syncfusion.Windows.Forms.PopupClosedEventHandler(gdbSyms_CurrentCellCloseDropDown);
			}
		}

        /// <summary>
        /// make sure the cell controls content is committed on focus loss keeps undo in sync
        /// </summary>
        private void gdbSyms_CurrentCellControlLostFocus(object sender, ControlEventArgs e) {
            // Commits only when the grid reports an active edit and this class's own
            // m_bCellEditing flag is also set; CurrentCell.EndEdit pushes the control text into
            // the cell, then Binder.EndEdit commits it to the bound data row, with repainting held
            // back between BeginUpdate and EndUpdate.
            if (GetGrid().CurrentCell != null && GetGrid().CurrentCell.IsEditing && m_bCellEditing) {
                GetGrid().BeginUpdate();
                 GetGrid().CurrentCell.EndEdit();
                 GetGrid().Binder.EndEdit();
                GetGrid().EndUpdate();
                GetGrid().Invalidate();
            }
		}

        

        private void gdbSyms_CurrentCellMoving(object sender, Syncfusion.Windows.Forms.Grid.GridCurrentCellMovingEventArgs e) {

        }

        private void gdbSyms_CurrentCellMoveFailed(object sender, Syncfusion.Windows.Forms.Grid.GridCurrentCellMoveFailedEventArgs e) {

        }

        private void gdbSyms_Move(object sender, EventArgs e) {
        }

        private void gdbSyms_CurrentCellMoved(object sender, Syncfusion.Windows.Forms.Grid.GridCurrentCellMovedEventArgs e) {
            // While the grid's m_bIgnoreSelChange is set, moves are not tracked at all; when
            // m_bCellClickMoved is set, m_cc is left as it is for that one move, and the flag is
            // cleared so the following move updates m_cc again.
            if (!gdbSyms.m_bIgnoreSelChange) {
                if (!gdbSyms.m_bCellClickMoved) {
                    m_cc.X = gdbSyms.CurrentCell.ColIndex;
                    m_cc.Y = gdbSyms.CurrentCell.RowIndex;                
                }
                gdbSyms.m_bCellClickMoved = false;
            } 
        }

        /// <summary>
        /// set a flag to prevent the drop down box showing
        /// </summary>
        private void gdbSyms_CurrentCellShowingDropDown(object sender, GridCurrentCellShowingDropDownEventArgs e) {
            // One-shot cancel: every cell click sets m_bHideDropDown, so the first drop-down
            // request after a click is suppressed and the flag is cleared so the next request
            // opens normally.
            e.Cancel = m_bHideDropDown;
            m_bHideDropDown = false;
        }

        private void gdbSyms_CurrentCellCloseDropDown(object sender, PopupClosedEventArgs e) {
            // Commits the chosen value as soon as the popup closes instead of waiting for the cell
            // to lose focus.
            gdbSyms.CurrentCell.ConfirmChanges();
        }

        #region Auto scroll horizontal scroll bar
        private void gdbSyms_ScrollbarsVisibleChanged(object sender, EventArgs e) {
        }
        #endregion 

        private void gdbSyms_CellMouseHover(object sender, GridCellMouseEventArgs e) {
        }

        /// <summary>
		/// Produce the tooltip shown for a cell in the symbol grid, including the data base elements
		/// and text init values.
		/// </summary>
        private void ShowTooltipInfo(int eRowIndex, int eColIndex) {
            // Rebuilds only when the tooltip is hidden or the mouse is over a different cell, so
            // repeated calls for the same cell leave the shown tooltip untouched.
            if (!m_bTooltipVisible || m_iHoverRow != eRowIndex || m_iHoverCol != eColIndex) {
                m_iHoverRow = eRowIndex;
                m_iHoverCol = eColIndex;
                DataRow dr = gdbSyms.GetDataRow(m_iHoverRow);
                if (dr != null) {
                    StringBuilder sb = new StringBuilder();
                    Graphics g = CreateGraphics();
                    GridStyleInfo sty = gdbSyms[m_iHoverRow, m_iHoverCol];
                    // The cell's own text goes into the body only when it is clipped: the usable
                    // width is the column width minus left and right text margins, so a 100 px
                    // column with 2 px margins gives 96 px, and text measuring 120 px is added
                    // while 80 px text is not.
                    if (gdbSyms.Model.ColWidths[m_iHoverCol] - sty.TextMargins.Left - sty.TextMargins.Right < g.MeasureString(sty.Text, sty.GdipFont).Width) {
                        sb.Append(sty.Text);
                    }
                    g.Dispose();

                    string sHeader = string.Empty;
                    string sBoundColumn = string.Empty;
                    // ColIndexToField maps the grid column to a bound-field index; -1 or an index
                    // past the bound columns leaves sBoundColumn empty, which blocks the header
                    // and details below.
                    int iSelColIndex = gdbSyms.Binder.ColIndexToField(m_iHoverCol);
                    if (iSelColIndex > -1 && gdbSyms.GridBoundColumns.Count > iSelColIndex) {
                        sBoundColumn = gdbSyms.GridBoundColumns[iSelColIndex].MappingName;

                    }
               
                    // Details are added only for rows whose Type is not GROUP, and below only for
                    // the Expression column with ScopeID other than 2 and a symbol found by ID in
                    // SymbolTable.
                    if (dr["Type"].ToString() != "GROUP") {
                        DataRow drSym = m_Symbols.SymbolTable.FindByID((int)dr["ID"]);
                        if (drSym != null && sBoundColumn == "Expression" && (int)dr["ScopeID"] != 2) {
                            sHeader = string.Format("{0} {1}", dr["Type"].ToString(), drSym["FullName"].ToString());

                            if (dr["Type"].ToString() == "DB" || dr["Type"].ToString() == "DB RAM") {
								// A Size of "-1" skips the element listing entirely.
								if (drSym["Size"].ToString() != "-1") {
									// add data base element info to tooltip						
									string sFilter = string.Format("SymbolID = {0}", drSym["ID"].ToString());
									// The filter "SymbolID = n" selects every DB element row of
									// this symbol; each becomes one line of index, init value and
									// comment separated by tabs.
									DataRow[] drs = m_Symbols.DBElementTable.Select(sFilter);
									if (drs.Length > 0) {
										// A blank line separates the element lines from the
										// clipped cell text only when such text was already added.
										if (sb.Length > 0) {
											sb.AppendLine();
										}
										foreach ( DataRow drElem in drs) {
											sb.AppendFormat("{0}\t{1}\t{2}\n", drElem["Index"].ToString(),
												drElem["InitValue"].ToString(), drElem["Comment"].ToString());
										}
									}
								}
							}
                            else if (dr["Type"].ToString() == "TEXT" || dr["Type"].ToString() == "TEXT RAM") {
                                // For TEXT types the init value is shown only when Size is not
                                // "-1" and the init value is non-empty.
                                if (drSym["Size"].ToString() != "-1" && drSym["InitValue"].ToString().Length > 0) {
                                    if (sb.Length > 0) {
                                        sb.AppendLine();
                                    }
                                    sb.AppendFormat("{0}\n", drSym["InitValue"].ToString());
                                }
                            }
						}
                    }
                    // Caps the body at 200 characters plus "...", so a 350-character body is shown
                    // as 203 characters.
                    if ( sb.Length > 200) {
                        sb.Length = 200;
                        sb.Append("...");
                    }
                    ttCellInfo.Header.Text = sHeader;
					ttCellInfo.Body.Text = sb.ToString();

					// An empty body hides the tooltip even when sHeader was set, so a header alone
					// is never shown.
					if (ttCellInfo.Body.Text.Length > 0 ) {
                        spToolTip.InitialDelay = 500;
                        spToolTip.Show(ttCellInfo, Cursor.Position);
						m_bTooltipVisible = true;
					} else {
                        if (spToolTip != null) {
                            spToolTip.InitialDelay = 0;// otherwise tooltip flashes up once when it closes 
                            spToolTip.Hide();
                        }
						m_bTooltipVisible = false;
					}
				}
			}
		}

        /// <summary>
        /// Resetting m_bTooltipVisible lets the next hover over the same cell pass the check in
        /// ShowTooltipInfo and show the tooltip again.
        /// </summary>
        private void gdbSyms_MouseLeave(object sender, EventArgs e) {
            if (spToolTip != null) {
                spToolTip.Hide();
            }
			m_bTooltipVisible = false;
		}
		
		/// <summary>
        /// Use clipboard text as the data source - avoids some unwanted clearing and copying to other cells if 
        /// using the inbuilt Syncfusion Grid functionality   
		/// </summary>
		private void Model_QueryOleDataSourceData(object sender, GridQueryOleDataSourceDataEventArgs e) {
			e.ColCount = -1;
			e.RowCount = -1;
			int colCount;
			int rowCount;
			string stream;
			// The selected ranges are written as text into stream, the returned row and column
			// counts are ignored, and that text becomes the drag data object's content; Handled
			// and Result then report to the grid that the data was supplied here.
			gdbSyms.Model.TextDataExchange.CopyTextToBuffer(out stream,e.RangeList,out colCount ,out rowCount);
			e.DataObject.SetData(stream);
			e.Handled = true;
			e.Result = true;
		}

        /// <summary>
        /// Allow a delete key on a combo box cell to close the drop down
        /// </summary>
        private void gdbSyms_CurrentCellControlKeyMessage(object sender, GridCurrentCellControlKeyMessageEventArgs e) {
            // The low 16 bits of WParam hold the virtual key code, so masking with 0xFFFF extracts
            // it for comparison with Keys values.
            Keys key = (Keys)((int)e.Msg.WParam & 0xFFFF);
            // Left and Right are marked handled with a false result; Escape is marked handled only
            // when lb is non-null and visible, after CloseAutoCompleteBox runs.
            if (key == Keys.Left || key == Keys.Right) { 
                e.Handled = true;
                e.Result = false;
            } else if (key == Keys.Escape) {
                if ( lb != null && lb.Visible ) {
                    CloseAutoCompleteBox();
                    e.Handled = true;
                }
            }
        }

		#endregion
		
		#region gdbSyms_ Methods

		// Range copy and paste need to treat the col header as not a part of the range in order to get sorting column header correct
		// Range drag and drop need to use the col index from the mouse rather than from the GDB selected range
		// Drag and drop range always the same as copy range in this version: just drag source col and row header, number column range


		private void Model_CellsChanging(object sender, Syncfusion.Windows.Forms.Grid.GridCellsChangingEventArgs e) {

		}

        private void gdbSyms_CellClick(object sender, GridCellClickEventArgs e) {
            // Every click arms the one-shot drop-down suppression read in
            // gdbSyms_CurrentCellShowingDropDown.
            m_bHideDropDown = true;
            // A second click on the cell stored in m_cc activates it with SetCurrent and
            // SelectAll, while a click on any other cell uses ClickOnCell; clicking column 2, row
            // 5 twice gives ClickOnCell first and SetCurrent with SelectAll second.
            if (e.ColIndex == m_cc.X && e.RowIndex == m_cc.Y) {
                gdbSyms.Model.Options.ActivateCurrentCellBehavior = GridCellActivateAction.SetCurrent | GridCellActivateAction.SelectAll;
            } else {
                gdbSyms.Model.Options.ActivateCurrentCellBehavior = GridCellActivateAction.ClickOnCell;
            }
            // m_cc is refreshed after the comparison so the next click is judged against this one.
            m_cc.X = gdbSyms.CurrentCell.ColIndex;
            m_cc.Y = gdbSyms.CurrentCell.RowIndex;

            // For column 2 with a SetCurrent-based activation on a row that maps to a bound
            // record, the click is cancelled and replayed through BeginInvoke, so DelayedClick
            // runs only after the current message has been processed.
            if (e.ColIndex == 2) {
                if (gdbSyms.Model.Options.ActivateCurrentCellBehavior == (GridCellActivateAction.SetCurrent | GridCellActivateAction.SelectAll) || gdbSyms.Model.Options.ActivateCurrentCellBehavior == GridCellActivateAction.SetCurrent) {
                    GridBoundRecordState rec = gdbSyms.Binder.GetRecordStateAtRowIndex(e.RowIndex);
                    if (rec != null) {
                        gdbSyms.BeginInvoke(new DelayClickInvoker(this.DelayedClick), new object[] { e });
                        e.Cancel = true;
                    }
                }
            }
            // Each click sends "READY" to the status bar through m_DB.
            m_DB.SendToStatusBar("READY", false);

        }

        private void DelayedClick(GridCellClickEventArgs clickEventArgs) {

            // DoEvents lets the grid finish activating the moved current cell before the mouse
            // position is converted from grid coordinates to screen coordinates and then to the
            // text box's client coordinates, shifted 15 px left.
            gdbSyms.CurrentCell.MoveTo(clickEventArgs.RowIndex, clickEventArgs.ColIndex);
            Application.DoEvents();
            Point p = gdbSyms.PointToScreen(clickEventArgs.MouseEventArgs.Location);
            GridTextBoxControl txt = gdbSyms.CellRenderers[GridCellType].Control as GridTextBoxControl;
            p = txt.PointToClient(p);  
            p.X -= 15;
            // fake this click on the temp text box to create a height right drop down in text mode
            ActiveXSnapshot.FakeLeftMouseClick(txt,p);
        }

        private void gdbSyms_CellDoubleClick(object sender, GridCellClickEventArgs e) {
            // map the col index to the bound fieldname
            int iSelColIndex = gdbSyms.Binder.ColIndexToField(e.ColIndex);
            string sBoundColumn = "";
            if ( iSelColIndex > 0) {
                sBoundColumn = gdbSyms.GridBoundColumns[iSelColIndex].MappingName;
            }
            // data cols with combo boxes
            if (sBoundColumn != "Type" && sBoundColumn != "ScopeID") { 
                GridCurrentCell cc = gdbSyms.CurrentCell;
                // Requires a renderer and both the current row and the clicked column to be
                // greater than 1.
                if (cc != null && cc.Renderer != null && cc.RowIndex > 1 && e.ColIndex > 1 ) {
                    // The synthetic click position is the mouse position relative to the cell's
                    // text origin: for a cell at (200, 40) with left margin 3 and top margin 2, a
                    // mouse at (230, 50) gives (27, 8).
                    Point xy = gdbSyms.ViewLayout.RowColToPoint(cc.RowIndex, cc.ColIndex);
                    GridStyleInfo sty = gdbSyms[cc.RowIndex, cc.ColIndex];
                    xy.X += sty.TextMargins.Left;
                    xy.Y += sty.TextMargins.Top;
                    Point xyRel = new Point(e.MouseEventArgs.X - xy.X,e.MouseEventArgs.Y - xy.Y);

                    ActiveXSnapshot.FakeLeftMouseClick(cc.Renderer.Control, xyRel);
                    // Column 2 additionally queues DelayedClick and sets m_bFakeClick.
                    if ( e.ColIndex == 2 ) {
                        gdbSyms.BeginInvoke(new DelayClickInvoker(this.DelayedClick), new object[] { e });
                        m_bFakeClick = true;
                    }
                }
            }            
        }


		private void gdbSyms_RowsDeleting(object sender, GridRowRangeEventArgs e) {
			// Every row-delete request raised by the grid is cancelled here.
			e.Cancel = true;
		}

		private void gdbSyms_PrepareViewStyleInfo(object sender, GridPrepareViewStyleInfoEventArgs e) {
			// The header cell of the sorted column (row 0, SortColumnIndex not 0) is drawn as a
			// ColumnHeaderCell whose Tag carries the sort direction.
			if (e.RowIndex == 0 && e.ColIndex == gdbSyms.SortColumnIndex && gdbSyms.SortColumnIndex != 0) {
				e.Style.CellType = "ColumnHeaderCell";
				if (gdbSyms.SortAsc) {
					e.Style.Tag = ListSortDirection.Ascending;
				} else {
					e.Style.Tag = ListSortDirection.Descending;
				}
			}
		}

		private void OnModelSelectionChanging(object sender, GridSelectionChangingEventArgs e) {
            // The editor is identified by its type name string, so combo box cells are exempt and
            // the selection may still change while a combo is editing.
            if (gdbSyms.CurrentCell != null && gdbSyms.CurrentCell.IsEditing && gdbSyms.CurrentCell.Model.GetType().Name != "GridComboBoxCellModel") {
                e.Cancel = true; //needed to prevent Syncfusion scroll bug  
            } else if (m_bDirectDrag || gdbSyms.m_bIgnoreSelChange) {
                e.Cancel = true;
			} else {
				if (e.ClickRange.IsRows) {
					
					// For a row-header click the pending cell edit and binder edit are committed
					// first, so the value is saved before the current cell moves.
					GetGrid().CurrentCell.EndEdit();
					GetGrid().Binder.EndEdit();
					
                    GridRangeInfoList list = GetGrid().Selections.Ranges;
					bool bRngsNotHeadersOnly = true;
                    // bRngsNotHeadersOnly stays true only when no existing selection range covers
                    // whole rows or the whole table.
                    foreach (GridRangeInfo rag in list) {
                        if (rag.IsRows || rag.IsTable) {
                            bRngsNotHeadersOnly = false;
                            break;
                        }
                    }
					
					GridCurrentCell cc = GetGrid().CurrentCell;
                    if (cc != null) {
                        // In that case, if the clicked top row differs from the current row, the
                        // current cell moves to column 2 of that row, scrolled into view, and the
                        // selection is replaced by that single row.
                        if (bRngsNotHeadersOnly && e.Range.Top != cc.RowIndex) {
                            GetGrid().CurrentCell.MoveTo(e.Range.Top, 2, GridSetCurrentCellOptions.ScrollInView);
                            GetGrid().Selections.Clear();
                            GetGrid().Selections.Add(GridRangeInfo.Row(e.Range.Top));
                        }
                    }
				}
			}
			// The three one-shot grid flags are cleared on every SelectionChanging call, whichever
			// branch ran, including cancelled ones.
			if ( gdbSyms.m_bSelLine ) {
				gdbSyms.m_bSelLine = false;
			}
			if (  gdbSyms.m_bInvertLine ) {
				gdbSyms.m_bInvertLine = false;
			}
			if ( gdbSyms.m_bSelRange ) {
				gdbSyms.m_bSelRange = false;
			}
		}

		#endregion 

        #region Rows hide and show

        // Handle the row collapsing event
        private void gdbSyms_RowCollapsing(object sender, GridRowEventArgs e) {
            // Collapse of row 1 is refused only while m_bUserCollapse is set; other rows collapse
            // normally.
            if (e.RowIndex == 1 && m_bUserCollapse) { // group header is row 1
                e.Cancel = true;
            }
        }

        #endregion 

		#region Grid Display methods
	    private void DrawCellDisplayText(object sender, GridDrawCellDisplayTextEventArgs e) {
            // Cells of GridCellType draw their own text at an indent based on the record's
            // hierarchy level: iOff = (LevelIndex + 1) * offSet + midPt + leftSide + 2, less
            // indentLen when IndentHierarchies is on; for LevelIndex 1, offSet 10, midPt 5 and
            // leftSide 3 it gives 2*10 + 5 + 3 + 2 = 30.
            if ( e.Style.CellType == GridCellType) {
                GridDataBoundGrid grid = sender as GridDataBoundGrid;
                GridBoundRecordState rec = grid.Binder.GetRecordStateAtRowIndex(e.RowIndex);

                int iOff = (rec.LevelIndex + 1) * offSet + midPt + leftSide + 2;
                if (grid.IndentHierarchies) {
                    iOff -= indentLen;
                }
                Rectangle rect = e.TextRectangle;
                // The right edge is the rectangle's right side less 10 px; rect.X is set to the
                // absolute indent with the width kept, then nudged 2 px right and 1 px up, and
                // text is drawn only if the indent lies left of that edge.
                int iRightEdge = rect.X + rect.Width + 10 - 20;
                rect.X = iOff;
                rect.Offset(2, -1);
                if (iOff < iRightEdge) {
                    GridStaticCellRenderer.DrawText(e.Graphics, e.DisplayText, e.Style.GdipFont, rect, e.Style, e.Style.TextColor);
                }
                // Cancelling suppresses the grid's default text drawing, so the cell shows no text
                // at all when the indent reaches the right edge.
                e.Cancel = true;
            } else {
                gdbSyms.ViewLayout.RangeInfoToRectangle(GridRangeInfo.Cell(e.Style.CellIdentity.RowIndex, e.Style.CellIdentity.ColIndex));
            }

		}
		#endregion         
	}
}
