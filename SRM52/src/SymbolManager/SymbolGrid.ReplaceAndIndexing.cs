/*
 * Handles the symbol grid's toolbar and menu actions: tree toggle, quick find, expand and
 * collapse, export through plugins, indexing, pregroup insertion, resource alignment and the
 * find/replace dialog. Most actions first turn the grid selection ranges into row indices or
 * DataRows, dropping rows whose New field is not 0. Group rows are expanded into their symbols by
 * filtering m_Tables on "GroupID = n". The changes are then written to m_Symbols' SymbolTable or
 * GroupTable, after an undo step is registered and with tree updates switched off. One ReplaceForm
 * is reused; m_bSearchRestart carries the end-of-search state from one Find or Replace click to
 * the next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.Data;
using System.IO;
using System.Text;
using System.Media;
using System.Reflection;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;
using ElveRo.PG5.SymbolDB;
using ElveRo.PG5.LanguageManagement;
using ElveRo.PG5.HelpManagement;
using ElveRo.PG5.DBInterface;
using ElveRo.PG5.SymUtils;
using ElveRo.PG5.SymbolManager.Properties;

namespace ElveRo.PG5.SymbolManager
{
	public partial class SymbolGrid : UserControl
	{
		/// <summary>
		/// Runs only when a tree handler is registered. CloseEditing is called before the handler,
		/// and the handler gets true while the button is unchecked.
		/// </summary>
		private void tbTree_Click(object sender, EventArgs e)
		{
			if (m_ShowTreeHandler != null)
			{
				CloseEditing();
				m_ShowTreeHandler(tbTree.CheckState == CheckState.Unchecked);
			}
		}

		/// <summary>
		/// Each find-in entry is enabled only while its grid column is visible, so a search can't
		/// be aimed at a hidden column.
		/// </summary>
		private void tbAdvanced_DropDownOpening(object sender, EventArgs e)
		{
			mnuFindInAddress.Enabled = !gdbSyms.Model.Cols.Hidden["Address"];
			mnuFindInComment.Enabled = !gdbSyms.Model.Cols.Hidden["Comment"];
			mnuFindInTag.Enabled = !gdbSyms.Model.Cols.Hidden["Tags"];
			mnuFindInExpression.Enabled = !gdbSyms.Model.Cols.Hidden["Expression"];
		}

		private void selectAllToolStripMenuItem_Click(object sender, EventArgs e)
		{
			SelectAll();
		}

		/// <summary>
		/// The test on Modifiers is exact, so only Shift+F3 searches backward; Ctrl+Shift+F3 falls
		/// into the forward branch. Return puts new text at the top of the dropdown history before
		/// it searches forward.
		/// </summary>
		private void tsFind_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.F3)
			{
				if (e.Modifiers == Keys.Shift)
				{
					FindPrev(tsFind.Text);
				}
				else
				{
					FindNext(tsFind.Text);
				}
			}
			else if (e.KeyCode == Keys.Return)
			{
				if (!tsFind.Items.Contains(tsFind.Text))
				{
					tsFind.Items.Insert(0, tsFind.Text);
				}
				FindNext(tsFind.Text);
			}
		}

		/// <summary>
		/// Marks the carriage return as handled so the character is not passed on to the box;
		/// KeyDown has already run the search for Return.
		/// </summary>
		private void tsFind_KeyPress(object sender, KeyPressEventArgs e)
		{
			char keyChar = e.KeyChar;
			if (keyChar == '\r')
			{
				e.Handled = true;
			}
		}

		private void tsExpand_Click(object sender, EventArgs e)
		{
			ExpandItems();
		}

		/// <summary>
		/// Does nothing in list view. The checked state works as a toggle: when checked it
		/// collapses everything and reopens only the root, otherwise it expands everything; the
		/// check mark is then flipped to match. The current cell, or row 1, column 2 when there is
		/// none, is then scrolled back into view.
		/// </summary>
		public void ExpandItems()
		{
			if (!gdbSyms.m_bListView)
			{
				Cursor.Current = Cursors.WaitCursor;
				if (tsExpand.CheckState == CheckState.Checked)
				{
					// m_bUserCollapse is false only while CollapseAll runs, so that collapse is
					// told apart from one the user makes; it is set back to true before
					// ExpandRoot.
					m_bUserCollapse = false;
					gdbSyms.CollapseAll();
					m_bUserCollapse = true;
					ExpandRoot();
					tsExpand.CheckState = CheckState.Unchecked;
				}
				else
				{
					ExpandAll();
					tsExpand.CheckState = CheckState.Checked;
				}
				GridCurrentCell currentCell = gdbSyms.CurrentCell;
				int rowIndex = 1;
				int colIndex = 2;
				if (currentCell != null)
				{
					rowIndex = currentCell.RowIndex;
					colIndex = currentCell.ColIndex;
				}
				if (colIndex > 0 && rowIndex > 0)
				{
					// Scrolling to ten rows below first and then to the row itself leaves the
					// target visible with up to ten following rows shown under it.
					gdbSyms.ScrollCellInView(rowIndex + 10, colIndex);
					gdbSyms.ScrollCellInView(rowIndex, colIndex);
				}
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// The plugin list is loaded once from the executing assembly's location and then cached in
		/// FPlugins. No dialog appears when no plugins are found. The chosen filter index is kept
		/// in m_iExportFilter for the next export, and the file name picks the handler.
		/// </summary>
		public void ExportSymbols()
		{
			if (FPlugins == null)
			{
				FPlugins = SymbolPluginHelpers.LoadPluginList(Path.GetFullPath(Assembly.GetExecutingAssembly().Location));
			}
			if (FPlugins.Count > 0)
			{
				SaveFileDialog saveFileDialog = new SaveFileDialog();
				saveFileDialog.Title = languageManager.GetMessage("@EXPORTSYMS");
				saveFileDialog.Filter = SymbolPluginHelpers.CreateExtensionList(FPlugins, true);
				saveFileDialog.InitialDirectory = Path.GetDirectoryName(m_DB.GetOwner());
				saveFileDialog.FilterIndex = m_iExportFilter;
				if (saveFileDialog.ShowDialog() == DialogResult.OK)
				{
					m_iExportFilter = saveFileDialog.FilterIndex;
					ISymbolDBHandler importerFromFile = SymbolPluginHelpers.GetImporterFromFile(FPlugins, saveFileDialog.FileName);
					if (importerFromFile != null)
					{
						try
						{
							// An existing target file is removed before any symbols are collected.
							if (File.Exists(saveFileDialog.FileName))
							{
								File.Delete(saveFileDialog.FileName);
							}
							// Gathers distinct grid row numbers from each range: a whole-table
							// range adds rows 1 to RowCount, a row range adds Top to Bottom, and a
							// cell range is walked cell by cell with only the row kept. For
							// example, cells B3:D4 add rows 3 and 4 once each.
							ArrayList arrayList = new ArrayList();
							GridRangeInfoList selections = GetGrid().Selections.Ranges;
							foreach (GridRangeInfo currentRange in selections)
							{
								if (currentRange.IsTable)
								{
									for (int i = 1; i <= gdbSyms.Model.RowCount; i++)
									{
										if (!arrayList.Contains(i))
										{
											arrayList.Add(i);
										}
									}
								}
								else if (currentRange.IsRows)
								{
									for (int j = currentRange.Top; j <= currentRange.Bottom; j++)
									{
										if (!arrayList.Contains(j))
										{
											arrayList.Add(j);
										}
									}
								}
								else
								{
									if (currentRange.GetFirstCell(out int rowIndex, out int colIndex) && !arrayList.Contains(rowIndex))
									{
										arrayList.Add(rowIndex);
									}
									while (currentRange.GetNextCell(ref rowIndex, ref colIndex))
									{
										if (!arrayList.Contains(rowIndex))
										{
											arrayList.Add(rowIndex);
										}
									}
								}
							}
							// Converts rows to symbol IDs. A GROUP row adds the symbols in that
							// group and its subgroups; ROOT rows, rows with New equal to 1 and
							// repeated IDs are skipped.
							List<int> list = new List<int>();
							foreach (int item in arrayList)
							{
								DataRow dataRow = gdbSyms.GetDataRow(item);
								if (dataRow != null)
								{
									if (dataRow["Type"].ToString() == "GROUP")
									{
										AddSymbolsInGroup((int)dataRow["GrID"], list);
									}
									else if (dataRow["Type"].ToString() != "ROOT" && (int)dataRow["New"] != 1 && !list.Contains((int)dataRow["ID"]))
									{
										list.Add((int)dataRow["ID"]);
									}
								}
							}
							foreach (int item2 in list)
							{
								// For .pcd and .pcx owners, each symbol's text data is loaded
								// first. The modify event is off and the modified flag is put back,
								// so the load does not mark the database as changed. A failed load
								// only beeps; the export still goes on.
								if (string.Compare(Path.GetExtension(m_Symbols.FOwner), ".pcd", StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(Path.GetExtension(m_Symbols.FOwner), ".pcx", StringComparison.OrdinalIgnoreCase) == 0)
								{
									bool bModified = m_Symbols.Modified;
									m_DB.DisableModifyEvent = true;
									if (!GetTextDBData(item2))
									{
										SystemSounds.Hand.Play();
									}
									m_DB.SetModified(bModified);
									m_DB.DisableModifyEvent = false;
								}
							}
							// An empty ID list is reported as error 6401. If the handler fails,
							// each of its errors is shown in a message box. On success, any
							// messages it still reports go into the database error list with the
							// module's file name. An exception is logged as 6403 against the
							// export file name.
							if (list.Count == 0)
							{
								m_DB.AddSymbolError(0, "", "No Symbols are selected", 6401);
							}
							else if (!importerFromFile.SaveFileFromID(saveFileDialog.FileName, m_DB, m_Symbols, list))
							{
								StErrorMessage message = default(StErrorMessage);
								for (int k = 0; k < importerFromFile.GetErrorCount(); k++)
								{
									importerFromFile.GetErrorMessage(k, ref message);
									MessageBox.Show(message.Description);
								}
							}
							else
							{
								StErrorMessage message2 = default(StErrorMessage);
								for (int l = 0; l < importerFromFile.GetErrorCount(); l++)
								{
									importerFromFile.GetErrorMessage(l, ref message2);
									m_DB.AddSymbolError(0, Path.GetFileName(message2.Module), message2.Description, message2.ErrorID);
								}
							}
						}
						catch (Exception ex)
						{
							m_DB.AddSymbolError(0, Path.GetFileName(saveFileDialog.FileName), ex.Message, 6403);
						}
					}
				}
			}
		}

		//Data from the tables can be selected in the GUI: all symbols.
		//Action "Export" exports all data although only symbols are selected.
		//This function adds items to the selection (recursive).
		private void AddSymbolsInGroup(int p_GrID, List<int> p_SymList)
		{
			//1. Get all symbols in EntryTable with GroupID = p_GrID
			//2. Get all symbols in the rest of the tables with GroupID = p_GrID
			//3. Get all groups with EntryTable GroupID = p_GrID and investigate them recursive.
			string fexp = string.Format("GroupID = {0}", p_GrID.ToString());

			// Child group IDs are gathered and walked after each table's rows have been scanned.
			// The Contains check keeps each symbol ID in p_SymList only once, even when a group is
			// reached more than once. For example, p_GrID 7 gives the filter "GroupID = 7".
			List<int> groups = new List<int>();
			foreach (DataTable tab in m_Tables)
			{
				if (tab.TableName != "Table0")
				{
					var rows = tab.Select(fexp);
					if (rows.Length > 0)
					{
						foreach (var row in rows)
						{
							// Only rows with New equal to 0 take part. A GROUP row adds its GrID
							// for recursion; any other row adds its ID.
							if ((int)row["New"] == 0)
							{
								if (row["Type"].ToString() == "GROUP")
								{
									groups.Add((int)row["GrID"]);
								}
								else
								{
									if (!p_SymList.Contains((int)row["ID"]))
									{
										p_SymList.Add((int)row["ID"]);
									}
								}
							}
						}

						//groups must be investigate here - because the iterator over the tables 
						//would be changed in else statement
						foreach (int grid in groups)
							AddSymbolsInGroup(grid, p_SymList);
					}
				}
			}
		}

		private void helpToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Sets the help file from the settings on every click, before the topic opens.
			helpMan.HelpFiles = Properties.Settings.Default.HelpFile;
			helpMan.ShowTopic(this, "Overview_TE");
		}

		private void editDataToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ShowEditDataForSelectedLine(gdbSyms.CurrentCell.RowIndex);
		}

		private void ShowEditDataForSelectedLine(int iRowIndex)
		{
			// Opens only for a row whose Address is non-empty and parses as an int; for example
			// "120" opens the address 120. An empty or DBNull address beeps, and a non-numeric one
			// does nothing.
			DataRow dataRow = gdbSyms.GetDataRow(iRowIndex);
			if (dataRow != null)
			{
				if (dataRow["Address"] != DBNull.Value && dataRow["Address"].ToString().Length > 0)
				{
					int num;
					if (int.TryParse(dataRow["Address"].ToString(), out num))
					{
						ShowEditData(dataRow["Type"].ToString(), num);
					}
				}
				else
				{
					SystemSounds.Hand.Play();
				}
			}
		}

		private void ShowEditData(string p_type, int p_address)
		{
			// The EditData dialog is created on first use and reused. Project, type, address and
			// connection are passed again on each call.
			if (m_EditDlg == null)
			{
				m_EditDlg = new EditData();
			}
			m_EditDlg.ShowEditData(m_Symbols.m_sProject, p_type, p_address, m_DB.cPCDCONN);
		}

		private void cmnuEdit_Opening(object sender, CancelEventArgs e)
		{
			// Copy, paste and cut follow what the current cell's renderer allows; delete is
			// enabled on every opening.
			cmnuCopy.Enabled = gdbSyms.CurrentCell.Renderer.CanCopy();
			cmnuPaste.Enabled = gdbSyms.CurrentCell.Renderer.CanPaste();
			cmnuCut.Enabled = gdbSyms.CurrentCell.Renderer.CanCut();
			cmnuDelete.Enabled = true;
		}

		private void filterToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// The dialog gets the current m_Filter before it opens modally; its result is not read
			// here.
			ViewPropForm viewPropForm = new ViewPropForm();
			viewPropForm.SetFilter(m_Filter);
			viewPropForm.ShowDialog();
		}

		private bool CanIndexSelectedSymbols()
		{
			// True when any selected row or the current row is a saved, non-ROOT entry with a
			// non-empty Name that has no '#'. These are the same tests the Name branch of
			// IndexField applies.
			List<DataRow> list = GetSelectedDataRows(false, true);
			List<int> list2 = new List<int>();
			foreach (DataRow item in list)
			{
				if (item != null && (int)item["New"] == 0 && item["Type"].ToString() != "ROOT" && !item["Name"].ToString().Contains("#") && item["Name"].ToString().Length > 0)
				{
					list2.Add((int)item["ID"]);
				}
			}
			return list2.Count > 0;
		}

		private void indexingToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Nothing happens for an empty active range. Updates are off while the fields are
			// marked, and UndoStep.Indexing is registered before the first change. A row range
			// marks the Name of each row. A cell range maps each cell's column through the binder
			// to its bound field; -1 means no bound field, and that cell is skipped.
			if (!gdbSyms.Selections.Ranges.ActiveRange.IsEmpty)
			{
				m_Symbols.SetUpdate(false);
				m_Symbols.SetUndoStep(UndoStep.Indexing);
				DataRow p_dr;
				GridRangeInfoList selections = gdbSyms.Selections.Ranges;
				for (int i = 0; i < selections.Count; i++)
				{
					GridRangeInfo gridRangeInfo = selections[i];
					if (gridRangeInfo.IsRows)
					{
						for (int j = gridRangeInfo.Top; j <= gridRangeInfo.Bottom; j++)
						{
							p_dr = gdbSyms.GetDataRow(j);
							IndexField(p_dr, "Name");
						}
						continue;
					}
					int num;
					if (gridRangeInfo.GetFirstCell(out int rowIndex, out int colIndex))
					{
						p_dr = gdbSyms.GetDataRow(rowIndex);
						num = gdbSyms.Binder.ColIndexToField(colIndex);
						if (num > -1)
						{
							string mappingName = gdbSyms.GridBoundColumns[num].MappingName;
							IndexField(p_dr, mappingName);
						}
					}
					while (gridRangeInfo.GetNextCell(ref rowIndex, ref colIndex))
					{
						p_dr = gdbSyms.GetDataRow(rowIndex);
						num = gdbSyms.Binder.ColIndexToField(colIndex);
						if (num > -1)
						{
							string mappingName2 = gdbSyms.GridBoundColumns[num].MappingName;
							IndexField(p_dr, mappingName2);
						}
					}
				}
				m_Symbols.SetUpdate(true);
			}
		}

		private void IndexField(DataRow p_dr, string p_sColumn)
		{
			// Marks a field with '#'. New and ROOT rows are left alone, and a field that already
			// contains '#' is not marked twice, so repeated indexing is stable. Group rows support
			// only Name, written to GroupTable by GrID; every other change goes to SymbolTable by
			// ID.
			if (p_dr != null && (int)p_dr["New"] == 0 && p_dr["Type"].ToString() != "ROOT")
			{
				if (p_sColumn == "Name" && !p_dr["Name"].ToString().Contains("#"))
				{
					if (p_dr["Type"].ToString() != "GROUP")
					{
						DataRow dataRow = m_Symbols.SymbolTable.FindByID((int)p_dr["ID"]);
						// An empty name stays empty instead of becoming a lone '#'.
						if (dataRow != null && dataRow["Name"].ToString().Length > 0 && !dataRow["Name"].ToString().Contains("#"))
						{
							dataRow["Name"] = $"{dataRow["Name"].ToString()}#";
						}
					}
					else
					{
						DataRow dataRow2 = m_Symbols.GroupTable.FindByID((int)p_dr["GrID"]);
						if (dataRow2 != null && dataRow2["Name"].ToString().Length > 0 && !dataRow2["Name"].ToString().Contains("#"))
						{
							dataRow2["Name"] = $"{dataRow2["Name"].ToString()}#";
						}
					}
				}
				else if (p_dr["Type"].ToString() != "GROUP")
				{
					if (p_sColumn == "Expression" && !p_dr["Expression"].ToString().Contains("#"))
					{
						DataRow dataRow3 = m_Symbols.SymbolTable.FindByID((int)p_dr["ID"]);
						if (dataRow3 != null)
						{
							if (p_dr["Expression"].ToString().Length > 0)
							{
								// The expression is parsed into a number and three text parts and
								// rebuilt as "number+#", then " [part1]", " part2" and " part3"
								// for each non-empty part. For example, 100 with all parts empty
								// gives "100+#". If the parse fails, the field is left unchanged.
								if (Symbols.GetAddressSizeValue(p_dr["Expression"].ToString(), out int address, out string str, out string str2, out string str3))
								{
									StringBuilder stringBuilder = new StringBuilder();
									stringBuilder.Append(address.ToString());
									stringBuilder.Append("+#");
									if (str.Length > 0)
									{
										stringBuilder.Append(" ");
										stringBuilder.Append($"[{str}]");
									}
									if (str2.Length > 0)
									{
										stringBuilder.Append(" ");
										stringBuilder.Append(str2);
									}
									if (str3.Length > 0)
									{
										stringBuilder.Append(" ");
										stringBuilder.Append(str3);
									}
									dataRow3["Expression"] = stringBuilder.ToString();
								}
							}
							else
							{
								// An empty expression becomes just "#".
								dataRow3["Expression"] = "#";
							}
						}
					}
					if (p_sColumn == "Comment" && !p_dr["Comment"].ToString().Contains("#"))
					{
						DataRow dataRow4 = m_Symbols.SymbolTable.FindByID((int)p_dr["ID"]);
						if (dataRow4 != null)
						{
							dataRow4["Comment"] = $"{dataRow4["Comment"].ToString()}#";
						}
					}
				}
			}
		}

		private bool GetSymbolsFromGroup(DataRow p_dr, List<int> p_symID, List<string> p_sTypes)
		{
			//This function gets all symbols which are in the group: p_dr.
			string fexp = string.Format("GroupID = {0}", p_dr["GrID"].ToString());
			ArrayList arrayList;
			foreach (DataTable table in m_Tables)
			{
				if (table.TableName != "Table0")
				{
					DataRow[] array = table.Select(fexp);
					if (array.Length > 0)
					{
						arrayList = new ArrayList();
						DataRow[] array2 = array;
						foreach (DataRow dataRow in array2)
						{
							if ((int)dataRow["New"] == 0)
							{
								if (dataRow["Type"].ToString() == "GROUP")
								{
									arrayList.Add(dataRow);
								}
								else if (!p_symID.Contains((int)dataRow["ID"]))
								{
									p_symID.Add((int)dataRow["ID"]);
									if (!p_sTypes.Contains(dataRow["Type"].ToString()))
									{
										p_sTypes.Add(dataRow["Type"].ToString());
									}
								}
							}
						}
						foreach (DataRow item in arrayList)
						{
							GetSymbolsFromGroup(item, p_symID, p_sTypes);
						}
						break;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// With p_bOnlyLines true, cell ranges are ignored and only whole-table and row ranges
		/// count. With p_bAddCurrent true, the current cell's row is appended. Null rows and rows
		/// whose New is not 0 are left out, and each DataRow appears once, in selection order.
		/// </summary>
		private List<DataRow> GetSelectedDataRows(bool p_bOnlyLines, bool p_bAddCurrent)
		{
			List<DataRow> list = new List<DataRow>();
			GridRangeInfoList selections = gdbSyms.Selections.Ranges;
			foreach (GridRangeInfo currentRange in selections)
			{
				if (currentRange.IsTable)
				{
					for (int i = 1; i <= gdbSyms.Model.RowCount; i++)
					{
						DataRow dataRow = gdbSyms.GetDataRow(i);
						if (dataRow != null && (int)dataRow["New"] == 0 && !list.Contains(dataRow))
						{
							list.Add(dataRow);
						}
					}
				}
				else if (currentRange.IsRows)
				{
					for (int j = currentRange.Top; j <= currentRange.Bottom; j++)
					{
						DataRow dataRow2 = gdbSyms.GetDataRow(j);
						if (dataRow2 != null && (int)dataRow2["New"] == 0 && !list.Contains(dataRow2))
						{
							list.Add(dataRow2);
						}
					}
				}
				else if (!p_bOnlyLines)
				{
					DataRow dataRow3;
					if (currentRange.GetFirstCell(out int rowIndex, out int colIndex))
					{
						dataRow3 = gdbSyms.GetDataRow(rowIndex);
						if (dataRow3 != null && (int)dataRow3["New"] == 0 && !list.Contains(dataRow3))
						{
							list.Add(dataRow3);
						}
					}
					while (currentRange.GetNextCell(ref rowIndex, ref colIndex))
					{
						dataRow3 = gdbSyms.GetDataRow(rowIndex);
						if (dataRow3 != null && (int)dataRow3["New"] == 0 && !list.Contains(dataRow3))
						{
							list.Add(dataRow3);
						}
					}
				}
			}
			GridCurrentCell currentCell = gdbSyms.CurrentCell;
			if (p_bAddCurrent && currentCell != null)
			{
				DataRow dataRow4 = gdbSyms.GetDataRow(currentCell.RowIndex);
				if (dataRow4 != null && (int)dataRow4["New"] == 0 && !list.Contains(dataRow4))
				{
					list.Add(dataRow4);
				}
			}
			return list;
		}

		private void insertPregroupToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Paint and tree updates are frozen while the symbols are moved, and are restored
			// before SwitchDisplayMode redraws the grid. UndoStep.PreGroup is registered first.
			Cursor = Cursors.WaitCursor;
			m_Symbols.SetUndoStep(UndoStep.PreGroup);
			gdbSyms.FreezePaint = true;
			SetUpdateTree(false);
			List<DataRow> selectedDataRows = GetSelectedDataRows(false, true);
			List<int> list = new List<int>();
			List<string> empty = new List<string>();
			// Named symbols are taken directly; groups add all their symbols through
			// GetSymbolsFromGroup. ROOT rows are skipped.
			foreach (DataRow item in selectedDataRows)
			{
				if (item["Type"].ToString() != "ROOT")
				{
					if (item["Type"].ToString() != "GROUP")
					{
						if (item["Name"].ToString().Length > 0 && !list.Contains((int)item["ID"]))
						{
							list.Add((int)item["ID"]);
						}
					}
					else
					{
						GetSymbolsFromGroup(item, list, empty);
					}
				}
			}
			if (list.Count > 0)
			{
				// AddGroupTo returns -1 when no group is made, and then no symbol changes.
				// Otherwise each symbol's FullName gets the new group's FullName and a dot in
				// front; for example, a group "Group0" and a symbol "Motor.Start" give
				// "Group0.Motor.Start".
				m_Symbols.ClearGroupNameList();
				int num = m_Symbols.AddGroupTo("Group0", -1, true);
				if (num != -1)
				{
					DataRow dataRow = m_Symbols.GroupTable.FindByID(num);
					foreach (int item2 in list)
					{
						DataRow dataRow2 = m_Symbols.SymbolTable.FindByID(item2);
						m_DB.SetRowField(m_Symbols, (DataTable)m_Symbols.SymbolTable, ref dataRow2, $"{dataRow["FullName"]}.{dataRow2["FullName"]}", "FullName");
					}
				}
			}
			SetUpdateTree(true);
			SwitchDisplayMode();
			Cursor = Cursors.Default;
			gdbSyms.FreezePaint = false;
		}

		private void alignResourceToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ResourceForm resourceForm = new ResourceForm();
			List<int> list = new List<int>();
			List<string> list2 = new List<string>();
			List<DataRow> selectedDataRows = GetSelectedDataRows(false, true);
			// Collects symbol IDs and their distinct types, including the contents of selected
			// groups. Unlike pregroup insertion, symbols with an empty name are included.
			foreach (DataRow item in selectedDataRows)
			{
				if (item["Type"].ToString() != "ROOT")
				{
					if (item["Type"].ToString() != "GROUP")
					{
						if (!list.Contains((int)item["ID"]))
						{
							list.Add((int)item["ID"]);
						}
						if (!list2.Contains(item["Type"].ToString()))
						{
							list2.Add(item["Type"].ToString());
						}
					}
					else
					{
						GetSymbolsFromGroup(item, list, list2);
					}
				}
			}
			// The dialog enables only the types found in the selection.
			resourceForm.EnableTypes(list2);
			resourceForm.Init();
			if (resourceForm.ShowDialog() == DialogResult.OK)
			{
				// On OK, each symbol's Expression is replaced by the dialog's value for its
				// FullName, Type and current Expression. The writes go through SetRowField under
				// UndoStep.Renumber.
				m_Symbols.SetUndoStep(UndoStep.Renumber);
				SetUpdateTree(false);
				foreach (int item2 in list)
				{
					DataRow dataRow = m_Symbols.SymbolTable.FindByID(item2);
					string p_sValue = resourceForm.GetTypeValue((string)dataRow["FullName"], dataRow["Type"].ToString(), dataRow["Expression"].ToString());
					m_DB.SetRowField(m_Symbols, (DataTable)m_Symbols.SymbolTable, ref dataRow, p_sValue, "Expression");
				}
				SetUpdateTree(true);
				gdbSyms.Invalidate();
			}
		}

		private void replacePrefixToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ShowReplaceDlg();
		}

		public void ShowReplaceDlg()
		{
			// The form is created and its events are wired only once. It stays on top and out of
			// the taskbar.
			if (m_ReplaceForm == null)
			{
				m_ReplaceForm = new ReplaceForm();
				m_ReplaceForm.FindEvent += m_ReplaceForm_FindEvent;
				m_ReplaceForm.ReplaceEvent += m_ReplaceForm_ReplaceEvent;
				m_ReplaceForm.ReplaceAllEvent += m_ReplaceForm_ReplaceAllEvent;
				m_ReplaceForm.FormClosing += m_ReplaceForm_FormClosing;
				m_ReplaceForm.Init();
				m_ReplaceForm.ShowInTaskbar = false;
				m_ReplaceForm.TopMost = true;
			}
			// Recomputed on every show: read-only when there are no symbols, when the symbols are
			// read-only outside an import database, or when the grid itself is read-only.
			m_ReplaceForm.ReadOnly = (m_Symbols == null || (m_Symbols.ReadOnly && !m_DB.ImportDB) || ReadOnly);
			m_ReplaceForm.Show();
		}

		public void HideReplaceForm()
		{
			// Does nothing if the dialog was never created.
			if (m_ReplaceForm != null)
			{
				m_ReplaceForm.Hide();
			}
		}

		private void m_ReplaceForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Closing is cancelled and the form is hidden, so the single instance with its wired
			// events is kept for the next ShowReplaceDlg.
			m_ReplaceForm.Hide();
			e.Cancel = true;
		}

		private void m_ReplaceForm_ReplaceAllEvent()
		{
			// The status shows WORKING for the whole run; ReplaceAllHandler sets it back to READY.
			m_DB.SendToStatusBar("WORKING", false);
			ReplaceAllHandler();
		}

		private void ReplaceAllHandler()
		{
			// The main window loses its title-bar buttons for the duration and gets them back at
			// the end.
			Form form = Control.FromHandle(Process.GetCurrentProcess().MainWindowHandle) as Form;
			if (form != null)
			{
				form.ControlBox = false;
			}
			// The current position is saved so the cursor can return there. If there is no current
			// cell, the previous saved values are kept.
			if (gdbSyms.CurrentCell != null)
			{
				m_iRpRowIndex = gdbSyms.CurrentCell.RowIndex;
				m_iRpColIndex = gdbSyms.CurrentCell.ColIndex;
			}
			// The search starts again from cell (2,2) for the replace-all run.
			gdbSyms.CurrentCell.MoveTo(2, 2);
			m_Symbols.SetUndoStep(UndoStep.Replace);
			SetUpdateTree(false);
			gdbSyms.BeginUpdate();
			gdbSyms.FreezePaint = true;
			m_bDisableUpdate = true;
			List<string> selectedColumns = GetSelectedColumns();
			string findText = m_ReplaceForm.FindText;
			string replaceText = m_ReplaceForm.ReplaceText;
			bool matchWholeWord = m_ReplaceForm.MatchWholeWord;
			bool matchCase = m_ReplaceForm.MatchCase;
			int num = 0;
			Cursor = Cursors.WaitCursor;
			// Each call finds and replaces the next match; the loop ends when FindStrItem reports
			// no further match. Painting, tree updates and m_bDisableUpdate stay suspended until
			// the loop has finished.
			while (FindStrItem(findText, selectedColumns, false, true, replaceText, matchWholeWord, matchCase, false))
			{
				num++;
				if (num == MaxSymbolNumber)
				{
					num = 0;
				}
			}
			Cursor = Cursors.Default;
			m_bDisableUpdate = false;
			SetUpdateTree(true);
			gdbSyms.FreezePaint = false;
			gdbSyms.EndUpdate();
			gdbSyms.Refresh();
			gdbSyms.CurrentCell.MoveTo(m_iRpRowIndex, m_iRpColIndex);
			m_DB.SendToStatusBar("READY", false);
			gdbSyms.Invalidate();
			form = (Control.FromHandle(Process.GetCurrentProcess().MainWindowHandle) as Form);
			if (form != null)
			{
				form.ControlBox = true;
			}
			// The beep signals that the run has finished.
			SystemSounds.Hand.Play();
		}

		private void m_ReplaceForm_ReplaceEvent()
		{
			Cursor = Cursors.WaitCursor;
			m_Symbols.SetUndoStep(UndoStep.Replace);
			// Replaces a single match. It differs from the replace-all call in its third argument
			// and in passing m_bSearchRestart. When nothing is found, the flag is set so the next
			// Find or Replace passes true, and the user gets a beep and the end-of-file status. A
			// hit clears the flag.
			if (!FindStrItem(m_ReplaceForm.FindText, GetSelectedColumns(), true, true, m_ReplaceForm.ReplaceText, m_ReplaceForm.MatchWholeWord, m_ReplaceForm.MatchCase, m_bSearchRestart))
			{
				m_bSearchRestart = true;
				SystemSounds.Hand.Play();
				m_DB.SendToStatusBar("ENDOFFILEREACHED", true);
			}
			else
			{
				m_DB.SendToStatusBar("READY", false);
				m_bSearchRestart = false;
			}
			Cursor = Cursors.Default;
		}

		private void m_ReplaceForm_FindEvent()
		{
			Cursor = Cursors.WaitCursor;
			// The same pattern as Replace, but with replacing off and an empty replacement text.
			// Both handlers share m_bSearchRestart, so a failed Find also makes the next Replace
			// pass true.
			if (!FindStrItem(m_ReplaceForm.FindText, GetSelectedColumns(), true, false, "", m_ReplaceForm.MatchWholeWord, m_ReplaceForm.MatchCase, m_bSearchRestart))
			{
				m_bSearchRestart = true;
				SystemSounds.Hand.Play();
				m_DB.SendToStatusBar("ENDOFFILEREACHED", true);
			}
			else
			{
				m_DB.SendToStatusBar("READY", false);
				m_bSearchRestart = false;
			}
			Cursor = Cursors.Default;
		}
	}
}
