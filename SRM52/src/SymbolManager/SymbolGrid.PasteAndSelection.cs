/*
 * Handles pasting into the symbol grid, and saves and restores its selection.
 * OnModelClipboardPaste is the entry point: it records the selection, runs the one paste routine
 * that matches the first clipboard format it finds, then deletes items marked during the paste and
 * queues RestoreEditingPosition, with the pasted symbol IDs left in m_lSelectSymbols. PasteText
 * either writes tab-separated text into existing symbol rows or builds new rows, settling name
 * clashes through ImportForm before it shifts sort positions and inserts them. Selections are
 * saved either as grid rectangles or as symbol IDs, and each restore empties its saved list. The
 * remaining handlers decide whether selected symbols may move, stretch or be dragged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Text;

using ElveRo.PG5.SymbolDB;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Tools;

namespace ElveRo.PG5.SymbolManager
{
	public partial class SymbolGrid : UserControl
	{
        /// <summary>
        /// Reads the CF_PG5_SAIASE3 clipboard bytes as lines of tab-separated fields. Each line
        /// naming this project and owner either revives a deleted symbol into the group under the
        /// current row or adds a copy of a live one through AddSymbolFrom.
        /// </summary>
        private void PasteLanverexFormat()
		{
			int nID;
			int nGrID, nIndex, nGroupID;
    		GridCurrentCell curCell = gdbSyms.CurrentCell;

			// nID receives the group that the pasted symbols join. It is written into a revived
			// symbol's GroupID and passed to AddSymbolFrom together with nIndex.
			if(!GetGroupID(curCell.RowIndex, out nID, out nIndex, out nGrID, out nGroupID)){
				return;
			}

			byte[] data = (byte[])Clipboard.GetData("CF_PG5_SAIASE3");
			string sAll = Encoding.Default.GetString(data);
			// Lines are split on '\n' only, so a trailing '\r' stays on the fourth field, which is
			// never read.
			string[] sAllLines = sAll.Split('\n');
			DataRow dr;
			string[] sLines;
			int n;

			// Tree updates and grid painting stay off until every line is processed and are
			// switched back on in reverse order at the end.
			SetUpdateTree(false);
			GetGrid().FreezePaint = true;
			GetGrid().BeginUpdate();

			foreach (string sLine in sAllLines) {
				sLines = sLine.Split('\t');
				if (sLines.Length == 4) {
					// Format is [Project, Workspace, ID and own file name]
					if ((sLines[1]==m_Symbols.FOwner) && (sLines[0] == m_Symbols.m_sProject)) {
						n = 0;
						// An unparsable ID leaves n at 0 and is looked up as ID 0.
						Int32.TryParse(sLines[2], out n);
						dr = m_Symbols.SymbolTable.FindByID(n);
						if (dr!=null) {
							if ((int)dr["Deleted"] == 1) {
								if (nID != (int)dr["GroupID"]) {
									dr["GroupID"] = nID;
								}

								dr["Deleted"] = 0;
								// Runs after GroupID may have changed, so the group that now holds
								// the symbol is the one cleared of its deleted state.
								m_Symbols.ResetGroupDeleted((int)dr["GroupID"]);
							} else {
								AddSymbolFrom(dr,0,0,nID,nIndex,false, true,1,false);
							}
						}
					}
				}
			}

			GetGrid().FreezePaint = false;
			GetGrid().EndUpdate();
			GetGrid().Invalidate();
			SetUpdateTree(true);
		}

		/// <summary>
		/// Pastes clipboard text at the current cell. Plain text goes into the selected cells. Grid
		/// text carrying a cell range in its "Link" data overwrites columns of existing rows when
		/// the range starts right of column 1. Otherwise each line becomes a new symbol row.
		/// </summary>
		private void PasteText()
		{
			bool bGridFmt = Clipboard.GetDataObject().GetDataPresent(DataFormats.CommaSeparatedValue);
			Rectangle rectPasteSelection = new Rectangle(0, 0, 0,0);

			if (bGridFmt) {
				// The third NUL-separated part of the "Link" data holds the source range. Any
				// failure while reading it is swallowed and leaves rectPasteSelection empty, so
				// the paste takes the new-lines path.
				object obj = Clipboard.GetDataObject().GetData("Link");
				try {
					if((obj is MemoryStream)) {
						MemoryStream ms = (obj as MemoryStream);
						StreamReader sr = new StreamReader(ms);
						string strReadFromClipBoard = sr.ReadToEnd();
						string[] dataToGetRowsAndColumns = strReadFromClipBoard.Split(new String[] { "\0" }, StringSplitOptions.None); 
						if (dataToGetRowsAndColumns.Length > 2) {
							// PG5 Z:R0:C4:R7:C5 
							string sClip = string.Format("{0}:", dataToGetRowsAndColumns[2]);
							bool bRow = true;
							int nCount = 0, nVal;
							StringBuilder sb = new StringBuilder();

							foreach (char ch in sClip) {
								if (!Char.IsNumber(ch)) {
									// COMMIT sb
									if (sb.Length>0) {
										if (Int32.TryParse(sb.ToString(), out nVal)) {
											if (bRow) {
												if (nCount == 0) {
													rectPasteSelection.Y = nVal;
												} else { 
													rectPasteSelection.Height = nVal - rectPasteSelection.Y + 1;
												}
											} else {					// COL
												if (nCount == 0) {
													rectPasteSelection.X = nVal;
												} else {				// COL
													rectPasteSelection.Width = nVal - rectPasteSelection.X + 1;
												}
											}
											sb.Length = 0;
										}
									}
									if (ch=='R') {
										bRow = true;
									} else if (ch == 'C') {
										bRow = false;
									} else if (ch == ':'){
										nCount++;
									}
								} else {
									sb.Append(ch);
								}
							}
						}
					}
				} catch {
				}
			}

			GridCurrentCell curCell = gdbSyms.CurrentCell;
			int nID, nGrID, nIndex, nGroupID;

			// Here the out parameters are filled in the order nGrID, nID, nIndex, nGroupID. nGrID
			// picks the group name prefix and the sort range, while nIndex and nGroupID are the
			// first SortIndex and SortID for inserted rows.
			if(!GetGroupID(curCell.RowIndex, out nGrID, out nID, out nIndex, out nGroupID)){
				return;
			}

			int nCol = curCell.ColIndex;
			int nRow = curCell.RowIndex;
			DataRow dr = gdbSyms.GetDataRow(nRow);

			SetUpdateTree(false);
			GetGrid().BeginUpdate();
			GetGrid().Binder.SuspendBinding();
			try {
				string sPaste = Clipboard.GetText();
				string[] sCells = sPaste.Split('\n');
				DataRow newRow = null;
				// This flag is set back to false only on the path that inserts new symbols.
				m_bDisableUpdate = true;

				string sGroupName = "";
				if (nGrID != -1) {
					DataRow grDR = m_Symbols.GroupTable.FindByID(nGrID);
					if (grDR != null) {
						// The trailing dot makes sGroupName a ready prefix, so "Name" in group
						// "A.B" gets the FullName "A.B.Name". The root, or an unknown group, gives
						// an empty prefix.
						sGroupName = string.Format("{0}.", grDR["FullName"]);
					}
				}

				List<DataRow> lNewSymbols = new List<DataRow>();

				if (bGridFmt) {
					if (rectPasteSelection.X>1){
						// Do paste in place
						foreach (string sRow in sCells) {
							// Each clipboard line restarts at the range's first column and moves
							// one grid row down. Values beyond column 6 map to no field and are
							// skipped.
							int nDestCol = rectPasteSelection.X;
							dr = gdbSyms.GetDataRow(nRow);
							DataRow drSym;
							string sCol;
							// Only saved symbols can be overwritten. Group, root and newly added
							// rows have no symbol entry, so reaching one stops the paste with a
							// status bar message.
							if ((dr!=null) && ((int)dr["New"] != 1) && (dr["Type"].ToString() != "GROUP") && 
								(dr["Type"].ToString() != "ROOT")) {
								drSym = m_Symbols.SymbolTable.FindByID((int)dr["ID"]);
							} else {
								drSym = null;
							}
							if (sRow.Length>0) {
								if (drSym != null) {
									string[] sVals = sRow.Split('\t');
									foreach (string sVal in sVals) {
										switch (nDestCol) {
											case 2:
												sCol = "Type";
												break;
											case 3:
												sCol = "Expression";
												break;
											case 4:
												sCol = "Comment";
												break;
											case 5:
												sCol = "ScopeID";
												break;
											case 6:
												sCol = "Tags";
												break;
											default:
												sCol = "";
												break;
										}
										if (sCol == "ScopeID") {		// Scope ID
											// Scope text such as "Local" is turned into its
											// numeric ID before it is stored.
											m_DB.SetRowField(m_Symbols, m_Symbols.SymbolTable, ref drSym, GetSymbolScope(sVal.Trim()).ToString(), sCol);
										} else if (sCol.Length>0) {
											m_DB.SetRowField(m_Symbols, m_Symbols.SymbolTable, ref drSym, sVal.Trim(), sCol);
										}
										nDestCol++;
									}
								} else {
									// Wrong line!!
									m_DB.SendToStatusBar("WRONGLINE", true);
									break;
								}
							}
							nRow++;
						}
					} else {
						// Paste in new Lines!
						foreach (string sRow in sCells) {
							if (sRow.Length>0) {
								string[] sVals = sRow.Split('\t');

								// Rows are only built here and not yet added to the table. BlockID
								// is reused as a working marker: -1 here, then 1 or 0 from the
								// import decision, and reset to -1 before insertion.
								newRow = m_Symbols.SymbolTable.NewRow();
								newRow["Name"] = sVals[0].Trim();
								if (Filter.Block == 0) {
									newRow["ScopeID"] = ((int)1).ToString();		// if in block view, case new items that contain "PUBLIC" symbols 
																							// in sc1 and sc2 files, the symbol info gets wrong
								}
								if (sVals.Length>1) {		// TYPE
									newRow["Type"] = sVals[1].Trim();
								}
								if (sVals.Length>2) {		// EXPRESSION
									newRow["Expression"] = sVals[2].Trim();
								}
								if (sVals.Length>3) {		// COMMENT
									newRow["Comment"]= sVals[3].Trim();
								}
								if (sVals.Length>4) {		// SCOPE
									newRow["ScopeID"] = GetSymbolScope(sVals[4].Trim());
								}
								if (sVals.Length>5) {		// TAGS
									newRow["Tags"] = sVals[5].Trim();
								}

								newRow["BlockID"] = -1;

								lNewSymbols.Add(newRow);
							}
						}
					}
				} else {
					if (sCells.Length == 1) {
						UpdateSelectedCells(null, sPaste.Trim());
					} else {
						// Multi-line text is flattened into a single value with literal "\n"
						// separators, so it fills the selected cells as one entry rather than
						// spreading over rows.
						sPaste = sPaste.Trim().Replace("\r", "").Replace("\n","\\n");
						UpdateSelectedCells(null, sPaste.Trim());
					}
					// This path returns early, so it repeats the same restore steps as the end of
					// the method.
					GetGrid().Binder.ResumeBinding();
					GetGrid().EndUpdate();
					GetGrid().Refresh();
					SetUpdateTree(true);
					return;
				}

				// Check newly added symbols only
				ImportForm formDlg = new ImportForm();
				formDlg.ShowInTaskbar = false;

                List<DataRow> lNewFixedSymbols = new List<DataRow>();
                ImportAction iaAction = ImportAction.IA_CANCEL;

				// Once DoItForAll is set the dialog is no longer shown, and the action chosen last
				// is applied to every remaining row. A symbol with no clash, an empty name or a
				// deleted namesake is marked for merge-or-insert without a prompt.
				foreach (DataRow symRow in lNewSymbols) {
					if (!formDlg.DoItForAll) {
						if (symRow["Name"].ToString().Length > 0) {
							// Both parts are escaped, so quotes and wildcard characters in names
							// match literally in the LIKE filter.
							string sFilter = string.Format("FullName LIKE '{0}{1}'", EscapeFilterValue(sGroupName), EscapeFilterValue(symRow["Name"].ToString()));
							DataRow[] rows = m_Symbols.SymbolTable.Select(sFilter);
							if (rows.Length > 0) {
								if ((int)rows[0]["Deleted"] == 1) {
									iaAction = ImportAction.IA_REMOVE;
								} else {
									formDlg.SetSymbols(
										string.Format("{0} {1} {2}", rows[0]["FullName"], rows[0]["Type"], rows[0]["Expression"]),
										string.Format("{0}{1} {2} {3}", sGroupName, symRow["Name"], symRow["Type"], symRow["Expression"]),
										true, true);

									// Any answer other than Yes drops every pending symbol,
									// including ones already accepted, and ends the loop.
									if (formDlg.ShowDialog() != DialogResult.Yes) {
										lNewFixedSymbols.Clear();
										iaAction = ImportAction.IA_CANCEL;
										break;
									}
									iaAction = formDlg.DoAction;
								}
							} else {
								iaAction = ImportAction.IA_REMOVE;
							}
						} else {
							iaAction = ImportAction.IA_REMOVE;
						}
					}
					// Actions other than add-as and remove leave the symbol out of the paste.
					if (iaAction == ImportAction.IA_ADDAS) {
						symRow["BlockID"] = (int)1;
                        lNewFixedSymbols.Add(symRow);
					} else if (iaAction == ImportAction.IA_REMOVE) {
						symRow["BlockID"] = (int)0;
                        lNewFixedSymbols.Add(symRow);
					}
				}

				if (lNewFixedSymbols.Count>0) {
					m_DB.IgnoreMessage = true;
                    // Existing rows from nIndex-1 and nGroupID-1 on are shifted by the number of
                    // accepted symbols, which opens a gap. With nIndex 5 and three symbols, the
                    // new rows get SortIndex 5, 6 and 7.
                    m_Symbols.OffsetSortIndex(nIndex - 1, lNewFixedSymbols.Count, nGrID);
					m_bDisableUpdate = false;
                    OffsetSortID(nGroupID - 1, lNewFixedSymbols.Count, nGrID);
					m_DB.IgnoreMessage = false;
					foreach (var v in lNewFixedSymbols) {
						newRow = v;
						newRow["SortID"] = nGroupID++;
						newRow["SortIndex"] = nIndex++;

						int nSymID = 0;
						// A merge-or-insert symbol first looks for an existing one, by full name
						// or, if it has no name, by Type and Expression. A match gets the pasted
						// fields, is undeleted if needed, and the new row is dropped.
						if ((int)newRow["BlockID"]==0) {
							// Check if same to an existing item 
							newRow["BlockID"] = -1;
							string sFilter = string.Format("FullName LIKE '{0}{1}'", EscapeFilterValue(sGroupName), EscapeFilterValue(newRow["Name"].ToString()));
							if (newRow["Name"].ToString().Length==0) {
								sFilter = string.Format("Type LIKE '{0}' AND Expression LIKE '{1}'", EscapeFilterValue(newRow["Type"].ToString()), EscapeFilterValue(newRow["Expression"].ToString()));
							}
							DataRow[] rows = m_Symbols.SymbolTable.Select(sFilter);
							if (rows.Length>0) {
								// Adjust Type/Exp, mark as deleted to allow update
								DataRow sd = rows[0];
								m_DB.SetRowField(m_Symbols, m_Symbols.SymbolTable, ref sd, newRow["Type"].ToString(), "Type");
								m_DB.SetRowField(m_Symbols, m_Symbols.SymbolTable, ref sd, newRow["Expression"].ToString(), "Expression");
								m_DB.SetRowField(m_Symbols, m_Symbols.SymbolTable, ref sd, newRow["ScopeID"].ToString(), "ScopeID");
								m_DB.SetRowField(m_Symbols, m_Symbols.SymbolTable, ref sd, newRow["Tags"].ToString(), "Tags");
								if ((int)sd["Deleted"] == 1) {
									sd["Deleted"] = 0;
									m_Symbols.ResetGroupDeleted((int)sd["GroupID"]);
								}
								nSymID = (int)rows[0]["ID"];
							}
						}
						if (nSymID==0) {							// No Duplicate, off to insert
							// Add-as symbols get a fresh name from GetNextSymbolName within the
							// target group, so they never overwrite the existing one.
							if ((int)newRow["BlockID"]==1) {		// Fix the duplicate naming
								newRow["Name"] = GetNextSymbolName(newRow["Name"].ToString(), nGrID);
							}
							newRow["BlockID"] = -1;

							if (newRow["Name"].ToString().Length > 0) {
								m_DB.SetRowField(m_Symbols, m_Symbols.SymbolTable, ref newRow, 
									sGroupName + newRow["Name"], "FullName");
							}
							m_Symbols.SymbolTable.Rows.Add(v);
							nSymID = (int)newRow["ID"];
						}
						if (nSymID != 0) {
							// The ID of every inserted or merged symbol is collected so it can be
							// selected once the paste completes.
							m_lSelectSymbols.Add(nSymID);
						}
					}
				}
			} catch (Exception ex) {
				MessageBox.Show(ex.Message);
			}
			GetGrid().Binder.ResumeBinding();
			GetGrid().EndUpdate();
			GetGrid().Refresh();
			SetUpdateTree(true);
		}

		/// <summary>
		/// Prepares text for a DataTable LIKE filter. Single quotes are doubled and the wildcard
		/// and bracket characters are wrapped in brackets, so "a*b'c" becomes "a[*]b''c".
		/// </summary>
		private static string EscapeFilterValue(string sValue)
		{
			StringBuilder sb = new StringBuilder(sValue.Length);
			foreach (char ch in sValue) {
				if (ch == '\'') {
					sb.Append("''");
				} else if (ch == '*' || ch == '%' || ch == '[' || ch == ']') {
					sb.Append('[').Append(ch).Append(']');
				} else {
					sb.Append(ch);
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Records the selection by symbol ID, so it can be rebuilt after rows move or the tree is
		/// rebuilt. A table selection is stored as ID -1, a whole-row selection as FirstCol -1, and
		/// a cell range keeps its columns. Rows without data are skipped.
		/// </summary>
		private void SaveSymbolSelection()
		{
			m_lIDSelection.Clear();
            GridRangeInfoList ranges = gdbSyms.Selections.Ranges;
            DataRow dr;
			foreach (GridRangeInfo selRange in ranges) {
				if (selRange.IsTable) {
					var si = new SelSymbol { ID = -1 };
					m_lIDSelection.Add(si);
				} else if (selRange.IsRows) {
                    for (int i = selRange.Top; i <= selRange.Bottom; i++) {
						dr = gdbSyms.GetDataRow(i);
						if (dr != null) {
							var si = new SelSymbol { ID = (int)dr["ID"], FirstCol = -1 };
							m_lIDSelection.Add(si);
						}
					}
				} else {
					for (int i = selRange.Top;i <= selRange.Bottom; i++) {
						dr = gdbSyms.GetDataRow(i);
						if (dr!=null) {
							var si = new SelSymbol {ID = (int)dr["ID"], FirstCol = selRange.Left, LastCol = selRange.Right };
							m_lIDSelection.Add(si);
						}
					}
				}
			}
		}

		/// <summary>
		/// Records the selection as rectangles in grid coordinates, with -1 in X or Y marking whole
		/// rows or columns. Width and height are stored as Right-Left and Bottom-Top, so
		/// Rectangle.Right and Bottom give back the original edges: rows 3 to 7 become Y=3,
		/// Height=4, Bottom=7.
		/// </summary>
		private void SaveSelection()
		{
			m_lSelection = new List<Rectangle>();
            GridRangeInfoList ranges = gdbSyms.Selections.Ranges;
            
			foreach (GridRangeInfo selRange in ranges) {
				if (selRange.IsTable) {
					m_lSelection.Add(new Rectangle(-1, -1, 0, 0));
                } else if(selRange.IsRows) {
                    m_lSelection.Add(new Rectangle(-1, selRange.Top, 0, selRange.Bottom - selRange.Top));
                } else if(selRange.IsCols) {
                    m_lSelection.Add(new Rectangle(selRange.Left, -1, selRange.Right - selRange.Left, 0));
				} else {
                    m_lSelection.Add(new Rectangle(selRange.Left, selRange.Top, selRange.Right - selRange.Left, selRange.Bottom - selRange.Top));
				}
			}
		}

		/// <summary>
		/// Rebuilds the selection stored by SaveSelection and then discards it, so each save is
		/// restored once at most.
		/// </summary>
		private void RestoreSelection()
		{
			if (m_lSelection != null) {
				gdbSyms.Selections.Clear();
				foreach (Rectangle r in m_lSelection) {
					if ((r.Top == -1) && (r.Left == -1)) {
						gdbSyms.Selections.Add(GridRangeInfo.Table());
                    } else if (r.Left == -1) {           // Row Range selection
                        // If the saved row range now runs past the grid's row count, only the row
                        // at RowCount-1 is selected instead.
                        if (r.Bottom > gdbSyms.Model.RowCount) {
                            gdbSyms.Selections.Add(GridRangeInfo.Rows(gdbSyms.Model.RowCount - 1, gdbSyms.Model.RowCount - 1));
                        } else {
                            gdbSyms.Selections.Add(GridRangeInfo.Rows(r.Top, r.Bottom));
                        }
                    } else if (r.Top == -1) {            // Col Range selection
                        gdbSyms.Selections.Add(GridRangeInfo.Cols(r.Left, r.Right));
                    } else {
						gdbSyms.Selections.Add(GridRangeInfo.Cells(r.Top, r.Left, r.Bottom, r.Right));
						// If it was only 1 cell selected, then also set the current position 
						if ((m_lSelection.Count == 1) && (r.Left == r.Right) && (r.Top == r.Bottom)) {
							gdbSyms.CurrentCell.MoveTo(r.Top, r.Left);
						}
					}
				}
				m_lSelection = null;
			}
		}

		/// <summary>
		/// Rebuilds the selection saved by SaveSymbolSelection. Symbols whose row index is not
		/// positive are skipped. The first whole-row entry also moves the current cell to column 2
		/// of its row.
		/// </summary>
		private void RestoreSymbolSelection()
		{
			bool bFirst = true;
			gdbSyms.Selections.Clear();

			if (m_lIDSelection != null) {
				int nIndex;
				foreach (SelSymbol n in m_lIDSelection) {
					if (n.ID == -1) {
						gdbSyms.Selections.Add(GridRangeInfo.Table());
					} else {
						nIndex = GetIndexFromID(n.ID);
						if (nIndex>0)  {
							if (n.FirstCol == -1) {
								if (bFirst) {
									gdbSyms.CurrentCell.MoveTo(nIndex, 2);
									bFirst = false;
								}
								gdbSyms.Selections.Add(GridRangeInfo.Row(nIndex));
							} else {
								gdbSyms.Selections.Add(GridRangeInfo.Cells(nIndex, n.FirstCol, nIndex, n.LastCol));
							}
						}
					}
				}
				m_lIDSelection.Clear();
			}
		}

        /// <summary>
        /// The order matters: the selection is saved and the target group is worked out before any
        /// paste routine changes the rows. The routine then runs while syntax checking is on and
        /// clearing of marked items is held off. Only after that are the marked items deleted and
        /// the editing position restored.
        /// </summary>
        private void OnModelClipboardPaste(object sender, GridCutPasteEventArgs e)
		{
            GridCurrentCell currCell = gdbSyms.CurrentCell;
            if (currCell == null)
			{
				return;
			}
			SaveSelection();
			m_lSelectSymbols.Clear();

			int nNewGrpID = 0;
            try {
				gdbSyms.ExpandAtRowIndex(currCell.RowIndex);
                DataRow dr = gdbSyms.GetDataRow(currCell.RowIndex);
				if (dr != null) {
					if ((int)dr["Group"] == 1) {
						// On a group row, the activation ID is its GrID plus Symbols.GROUP_OFFSET.
						// On any other row it is the row's own ID.
						nNewGrpID = (int)dr["GrID"] + Symbols.GROUP_OFFSET;
                    } else {
						nNewGrpID = (int)dr["ID"];
                    }
                }
            } catch { 
            }

            if (Clipboard.ContainsData("CF_PG5_SOURCE")) {
                string sSource = Clipboard.GetData("CF_PG5_SOURCE").ToString();
                // Data tagged with a different source is not pasted, and the event arguments are
                // left unchanged.
                if (sSource != "SymbolGrid") {
                    return;
                }
            }
            m_Symbols.SyntaxCheck = true;
            m_Symbols.SetUndoStep(UndoStep.Paste);
            m_Symbols.EnClearMarked = false;
            // Only the first matching format is pasted, checked in this order, with plain text
            // last.
            if (Clipboard.GetData("CF_PG5_SEGRID") != null) {
                PasteGridFormat();           // Typically from PG5
            } else if (Clipboard.ContainsData("CF_PG5_INTERNAL")) {
                PasteInternal();
            } else if (Clipboard.ContainsData("CF_PG5_GRINTERNAL")) {
                PasteGroupFormat();
            } else if (Clipboard.ContainsData("CF_PG5_SAIASE3")) {
				PasteLanverexFormat();
            } else if (Clipboard.ContainsText()) {
                PasteText();
            }

			m_Symbols.SyntaxCheck = false;
			m_Symbols.EnClearMarked = true;
			m_Symbols.DeleteMarkedItems();

            e.Handled = true;
            e.Result = true;
			m_bOnlyActivateFirst = true;
			if (nNewGrpID > 0) {
				// Put Group as first for the activation
				m_lSelectSymbols.Insert(0, nNewGrpID);
			}

			// BeginInvoke defers restoring the editing position until this event handler has
			// returned.
			this.BeginInvoke((VoidFunction)RestoreEditingPosition);
        }

		/// <summary>
		/// Converts a string like "SCOP3" or "Local" to an integer scope ID
		/// </summary>
		/// <param name="sScope">Scope string to convert</param>
		/// <returns></returns>
		public int GetSymbolScope(string sScope)
		{
			// Int32.TryParse sets nRes to 0 when parsing fails, so an unrecognised name returns 0.
			// Recognised names return 1, 3 or 2. Parsed numbers of 5 or more become 1, while
			// negative numbers are returned as they are. For example, "Extn" gives 2, "7" gives 1
			// and "abc" gives 0.
			int nRes = 1;
			if (!Int32.TryParse(sScope, out nRes)) {
				if (String.Compare(sScope, "Public", StringComparison.OrdinalIgnoreCase) == 0 ||
					String.Compare(sScope, "Global", StringComparison.OrdinalIgnoreCase) == 0) {
					nRes = 1;
				} else if (String.Compare(sScope, "File", StringComparison.OrdinalIgnoreCase) == 0 ||
					String.Compare(sScope, "Local", StringComparison.OrdinalIgnoreCase) == 0) {
					nRes = 3;
				} else if (String.Compare(sScope, "External", StringComparison.OrdinalIgnoreCase) == 0 ||
					String.Compare(sScope, "Extn", StringComparison.OrdinalIgnoreCase) == 0) {
					nRes = 2;
				}
			}
			if (nRes >= 5) {
				nRes = 1;
			}
			return nRes;
		}

		/// <summary>
		/// Moving is refused when the symbols or grid are read-only or the grid is not sorted by
		/// SortIndex. A SortedList gathers the distinct selected row numbers in order, and the rows
		/// just above the first and just below the last are checked as neighbours.
		/// </summary>
		public bool CanMoveSelectedSymbol(bool p_bUp)
		{
			if ((m_Symbols==null) || m_Symbols.ReadOnly) {
				return false;
			}
			if (gdbSyms.Model.ReadOnly)
				return false;

			if (gdbSyms.SortColumnName != "SortIndex")
				return false;

			// Get seected indexes!
			SortedList<int, int> sl = new SortedList<int, int>();
			GridRangeInfoList ranges = gdbSyms.Selections.GetSelectedRows(false, true);
			foreach (GridRangeInfo selRange in ranges) {
				for (int i = selRange.Top; i<=selRange.Bottom; i++) {
					if (!sl.ContainsKey(i))
						sl.Add(i, i);
				}
			}
			
			// Get above and below index
			if (sl.Count == 0)
				return false;
			
			DataRow drCur = gdbSyms.GetDataRow(gdbSyms.CurrentCell.RowIndex);
			DataRow drFirst = gdbSyms.GetDataRow(sl.Keys[0] - 1);
			DataRow drLast = gdbSyms.GetDataRow(sl.Keys[sl.Count - 1] + 1);
	
			// Check if they are continous
			bool bContSel = true;
			for (int i = 1; i < sl.Count; i++) {
				if (sl.Keys[i] - sl.Keys[i - 1] > 1) {
					bContSel = false;
					break;
				}
			}
			// Moving up needs a saved, non-group, non-root row above the selection. Moving down
			// needs a saved, non-group row below it.
			bool bCanMove = p_bUp ? (drFirst != null) && (drFirst["Type"].ToString() != "GROUP") && 
			   (drFirst["Type"].ToString() != "ROOT") && ((int)drFirst["New"] != 1) : 
				(drLast != null) && ((int)drLast["New"] != 1) && (drLast["Type"].ToString() != "GROUP");

			if (drCur == null ||(drCur["Type"].ToString() == "GROUP") || m_Symbols.SymbolIsReadOnly((int)drCur["ID"],false,false)){
				return false;	// Only sym can be moved
			}
			
			// The neighbour check counts only for a contiguous block. Rows 4, 5 and 7 have a gap,
			// so the method returns true without looking at the neighbours.
			return bContSel ? bCanMove : true;  
		}

		private void OnModelSelectionChanged(object sender, GridSelectionChangedEventArgs e)
		{
			if (m_bDisableSelectionChangeHandling)
				return;

			UpdateToolbarButtons();
			// Enable stretching only for cell selections
            gdbSyms.Model.Options.ExcelLikeSelectionFrame = CanStretchRange();
			gdbSyms.Invalidate();
		}

        private bool CanStretchRange()
		{
			GridRangeInfoList ranges = gdbSyms.Selections.Ranges;
			foreach (GridRangeInfo selRange in ranges) {
				// A cell range fails on any row with no data or a group, root or new entry. Column
				// and table ranges are accepted, and an empty selection returns true.
				if (selRange.IsCells) {
	                // must not be an item other than symbol or newly added
		            for (int i = selRange.Top; i <= selRange.Bottom; i++) {
			            DataRow dr = gdbSyms.GetDataRow(i);
				        if (dr == null) {
					        return false;
						}
						if (dr["Type"] != System.DBNull.Value) {
							if (((string)dr["Type"] == "ROOT") || ((string)dr["Type"] == "GROUP")) {
								return false;
							}
						}
						if ((int)dr["New"] == 1) {
							return false;
						}
					}
				} else if (selRange.IsRows) {
					return false;
				}
			}
			return true;
        }

		private void UpdateToolbarButtons()
		{
			gdbSyms.GetDataRow(gdbSyms.CurrentCell.RowIndex);
			tbCmdMoveDown.Enabled = CanMoveSelectedSymbol(false);
			tbCmdMoveUp.Enabled = CanMoveSelectedSymbol(true);
		}

		/// <summary>
		/// Cancels clearing of the source cells after a drag-move unless m_bClearCells allows it.
		/// </summary>
		private void Model_QueryDragDropMoveClearCells(object sender, CancelEventArgs e)
		{
			if (!m_bClearCells)
                e.Cancel = true;
		}

		/// <summary>
		/// A drag is allowed only when every selected range is whole rows, none starts at row 1,
		/// the ranges cover more than one row in total, and the pointer is over column 0. Any other
		/// case sets e.Cancel.
		/// </summary>
		private void gdbSyms_QueryCanOleDragRange(object sender, GridQueryCanOleDragRangeEventArgs e)
		{
			// Make sure we don't drag from the first line;
			int nSize = 0;
			GridRangeInfoList ranges = gdbSyms.Selections.Ranges;
			foreach (GridRangeInfo selRange in ranges) {
				if (selRange.IsRows) {
					nSize += selRange.Bottom - selRange.Top + 1;
					if (selRange.Top == 1) {
						e.Cancel = true;
						break;
					}
				} else {
					e.Cancel = true;
					break;
				}
			}
			if ((ranges.Count == 0) || (nSize == 1)) {
				e.Cancel = true;
			}

            // Check Mouse is over a name cell!!!
            int nRow = 0, nCol = 0;
            Point p = gdbSyms.PointToClient(Control.MousePosition);
            gdbSyms.PointToRowCol(p , out nRow, out nCol);
            if (nCol > 0) {
                e.Cancel = true;
            }
		}
	}
}
