/*
 * Moves data transfer arrays, comments, base addresses and symbols in and out of the tree list
 * view through the clipboard and through drag and drop. Keyboard paste and drops both check the
 * payload against the target cell with CanPasteData, then hand it to DoPaste. DoPaste picks an
 * action type, runs its Do method once and, only if that succeeds, registers the Action with the
 * undo/redo manager along with a matching Undo method. Each Action carries its inputs in Param1 to
 * Param5 and its rollback record in UndoData; the Do method fills UndoData on the first run and
 * reuses it when it runs again as redo. DoCopy decides what goes on the clipboard, and OnCut
 * deletes the selection only after a successful copy.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;

namespace ElveRo.PG5.SRIO {
	public partial class MediaMappingView2: UserControl,ISRIOView {
		#region Module
		/// <summary>
		/// Decides whether rioData (the custom format) or seData (tab-separated text) may land on
		/// destCell. A reason is written to sReason only when the caller passes a non-null string,
		/// and both callers pass "". Data transfer arrays need only a station that has a program.
		/// Base address targets need exactly one item. Other targets need enough free, non-base
		/// symbols after the drop point, and for symbol pastes every text line's type letter must
		/// match its target symbol.
		/// </summary>
		protected bool CanPasteData(SRIOClipboardData rioData,string seData,TreeListView.Node.Cell destCell,ref string sReason) {
			TreeListView.Node toNode = destCell.OwnerNode;
			TagData tag = toNode.Tag as TagData;
			if (tag == null || (rioData == null && seData == null)) {
				if (sReason != null) {
					sReason = "Internal Error 6316";
				}
				return false;
			}

			// A data transfer array payload skips every column, count and type check below; only
			// the destination station matters.
			if (rioData != null && rioData.Type == SRIOClipboardData.DataType.DataTransferArrays) {
				Network.Station station = Program.Network.FindStationID(tag.StationID);
				if (station == null) {
					if (sReason != null) {
						sReason = "Invalid drop target";
					}
					return false;
				}
				if (!station.HasProgram) {
					if (sReason != null) {
						sReason = "Cannot paste Data Transfer Array, RIO has no program";
					}
					return false;
				}
				return true;
			}

			// If this is a move, make sure the drop target is different
			if (rioData != null && tag.Equals(rioData.TagData) && !rioData.bCut && destCell.Index == rioData.Column && !Network.IsDataTransferID(tag.sModuleID)) {
				if (sReason != null) {
					sReason = "Cannot paste onto self";
				}
				return false;
			}

			// Obvious cases: destination cell not editable
			if (destCell.Editor == TreeListView.Editor.None) {
				if (sReason != null) {
					sReason = "Field is not editable";
				}
				return false;
			}
			// The clipboard type the destination accepts is derived from its column index alone.
			SRIOClipboardData.DataType destType = GetRIOClipboardDataType((ColNum) destCell.Index);

			#region Determine the count
			int count = 0;
			if (rioData != null) {
				if (rioData.Type == SRIOClipboardData.DataType.MasterAddress  ||  rioData.Type == SRIOClipboardData.DataType.SlaveAddress) {
					if (destType != SRIOClipboardData.DataType.MasterAddress  &&  destType != SRIOClipboardData.DataType.SlaveAddress) {
						if (sReason != null) {
							sReason = "Destination is not a base address field";
						}
						return false;
					}
				}

				// cannot paste into modifiable areas of Data Transfer Arrays
				if (destCell.Index > 6 && !Network.IsDataTransferID(tag.sModuleID)) {
					if (sReason != null) {
						sReason = "Field is not editable";
					}
					return false;
				}

				if (rioData.Type == SRIOClipboardData.DataType.Comments && destType != SRIOClipboardData.DataType.Comments) {
					if (sReason != null) {
						sReason = "Destination is not a comment field";
					}
					return false;
				}
				if (rioData.Type == SRIOClipboardData.DataType.MasterSymbols || rioData.Type == SRIOClipboardData.DataType.SlaveSymbols) {
					if (destType != SRIOClipboardData.DataType.MasterSymbols && destType != SRIOClipboardData.DataType.SlaveSymbols && destType != SRIOClipboardData.DataType.MasterAddress && destType != SRIOClipboardData.DataType.SlaveAddress) {
						if (sReason != null) {
							sReason = "Destination is not a symbol field";
						}
						return false;
					}
				}
				// rioData.Count is taken as the number of items with no further parsing.
				count = rioData.Count;
			} else if (seData != null) {
				if (destType != SRIOClipboardData.DataType.MasterSymbols && destType != SRIOClipboardData.DataType.SlaveSymbols && destType != SRIOClipboardData.DataType.MasterAddress && destType != SRIOClipboardData.DataType.SlaveAddress) {
					if (sReason != null) {
						sReason = "Destination is not a symbol or address";
					}
					return false;
				}
				count = -1;	// Force compare
				// The first text line is the base address line, so starting at -1 counts only the
				// lines after it: for example "base\nS1\nS2\n" has three newlines and gives count
				// 2.
				foreach (char ch in seData) {
					if (ch == '\n') {
						count++;
					}
				}
			}
			// A zero count covers text that holds only the base address line, and a custom payload
			// whose Count is zero.
			if (count <= 0) {
				if (sReason != null) {
					sReason = "Incompatible clipboard data";
				}
				return false;
			}
			#endregion

			// Base address targets return here, before the room and type checks that symbol and
			// comment pastes need.
			if (destType == SRIOClipboardData.DataType.MasterAddress  ||  destType == SRIOClipboardData.DataType.SlaveAddress) {
				if (count == 0) {
					if (sReason != null) {
						sReason = "Internal Error 6436";
					}
					return false;
				}
				if (count > 1) {
					if (sReason != null) {
						sReason = "Cannot assign base address, clipboard contains more than one symbol";
					}
					return false;
				}
				return true;
			}

			// The universe of the destination is all unused symbols, or all used symbols for comment pastes.

			// Make sure there are 'count' symbols after the drop location.
			Network.Module dstModule = Program.Network.FindModule(tag.StationID,tag.sModuleID);
			if (dstModule == null) {
				if (sReason != null) {
					sReason = "Internal error 4910";
				}
				return false;
			}
			// The room check starts one past the drop symbol. For example, with BaseIndex 10,
			// SymbolOffset 2 and count 3, symbols 13, 14 and 15 must exist, be in use and not be
			// base symbols.
			bool bOk = true;
			for (int i = 0;  i < count;  i++) {
				int nIndex = tag.BaseIndex + tag.SymbolOffset + 1 + i;
				if (nIndex >= dstModule.Symbols.Count) {
					bOk = false;
					break;
				}
				Network.Symbol sym = dstModule.Symbols[nIndex];
				if (sym.bNotUsed || sym.IsBaseSymbol) {
					bOk = false;
					break;
				}
			}
			if (!bOk) {
				if (sReason != null) {
					sReason = string.Format("{0} items will not fit at this location",count);
				}
				return false;
			}

			// Comments need only room; their text is not checked against symbol types.
			if (destType == SRIOClipboardData.DataType.Comments) {
				return true;
			}

			// Step 3 is to validate clipboard data against symbol signatures
			bool bValidated = false;

			// The type walk starts at the drop symbol itself, one index before the first symbol
			// the room check examined.
			int nSymIndex = tag.BaseIndex + tag.SymbolOffset;

			// Trusting that this is not a Data Transfer or Local Data Array here
			if (tag.SymbolOffset == -1) {
				Program.Bug();
				return false;
			}
			int ofs = seData.IndexOf('\n');  // Skip past base address SM156=9999  DT9
			if (ofs < 0) {
				if (sReason != null) {
					sReason = "Internal error 4967";
				}
				return false;
			}
			ofs++;
			// Each pass checks one text line after the base address line against the next
			// destination symbol. The type letter is the first character of the line's third
			// tab-separated field. The walk succeeds only when it ends on the final newline of
			// seData.
			while (true) {
				if (nSymIndex >= dstModule.Symbols.Count) {
					if (sReason != null) {
						sReason = "Internal error 4972";
					}
					return false;
				}
				Network.Symbol dstSym = dstModule.Symbols[nSymIndex];
				nSymIndex++;
				int ofs1;
				// Skips two tabs to land on the first character of the current line's third field.
				ofs1 = seData.IndexOf('\t',ofs);
				if (ofs1 < 0) {
					// If it is the last symbol in a BaseAddressGrp
					break;
				}
				ofs1++;
				ofs1 = seData.IndexOf('\t',ofs1);
				if (ofs1 < 0) {
					if (sReason != null) {
						sReason = "Invalid CF_PG5_INTERNAL clipboard data (1)";
					}
					return false;
				}
				ofs1++;
				// An empty third field puts a tab here, and no type check is made. 'R' or 'F' must
				// equal the first character of the destination symbol's type, and any other letter
				// is rejected.
				char cType = seData[ofs1];
				if (cType != '\t') {
					if (cType == 'R'  ||  cType == 'F') {
						if (dstSym.Type[0] != cType) {
							if (sReason != null) {
								sReason = string.Format("Incompatible types {0} -> {1}",cType,dstSym.Type);
							}
							return false;
						}
					} else {
						if (sReason != null) {
							sReason = "Incompatible media types";
						}
						return false;
					}
				}
				// ofs is left on this newline, so the next IndexOf('\t') search starts inside the
				// following line.
				ofs1 = seData.IndexOf('\n',ofs1);
				if (ofs1 < 0) {
					if (sReason != null) {
						sReason = "Invalid CF_PG5_INTERNAL clipboard data (2)";
					}
					return false;
				}
				// Success needs this newline to be the last character of seData; text without a
				// trailing newline ends with the error above instead.
				if (ofs1 == seData.Length - 1) {
					bValidated = true;
					break;
				}
				ofs = ofs1;

			}
			// This is reached only through the break taken when a line has no tab.
			if (!bValidated) {
				if (sReason != null) {
					sReason = "Unknown or invalid clipboard data";
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Drop handler. It finds the node and cell under the mouse, reads the custom formats and
		/// plain text from the drag data, and validates with CanPasteData. It then calls DoPaste
		/// with bDrop set, so undo labels read Move or Copy instead of Paste.
		/// </summary>
		private void OnDragDrop(object sender,System.Windows.Forms.DragEventArgs e) {
			treeListView1.DropHighlightCell = null;
			// DragEventArgs gives screen coordinates; they are turned into this control's client
			// coordinates before the hit test.
			Point dropPos = this.PointToClient(new Point(e.X,e.Y));

			ListViewItem item = null;
			TreeListView.Node destNode = null;
			ListViewHitTestInfo hitTestInfo = treeListView1.HitTest(dropPos);
			if (hitTestInfo != null) {
				item = hitTestInfo.Item;
				if (item != null) {
					destNode = item.Tag as TreeListView.Node;
				}
			}
			if (destNode == null) {
				Program.Bug();
				return;
			}
			TagData destTagData = destNode.Tag as TagData;
			if (destTagData == null) {
				Program.Bug();
				return;
			}

			// The cell index is clamped to the node's last cell, and column 0 is redirected to
			// column 1, so a drop anywhere on the row targets a data column.
			int column = item.SubItems.IndexOf(hitTestInfo.SubItem);
			if (column >= destNode.Cells.Count) {
				column = destNode.Cells.Count - 1;
			}
			if (column == 0) {
				// Cannot put data in column zero ... for now
				column = 1;
			}
			TreeListView.Node.Cell destCell = (TreeListView.Node.Cell) destNode.Cells[column];

			// Get data from clipboard in a special format
			SRIOClipboardData rioData = null;
			// Data that claims a custom format but does not cast to the expected type is treated
			// as a bug, and the drop is abandoned.
			if (e.Data.GetDataPresent(sSRIOClipboardData)) {
				rioData = e.Data.GetData(sSRIOClipboardData) as SRIOClipboardData;
				if (rioData == null) {
					Program.Bug();
					return;
				}
			}

			string seData = null;
			if (e.Data.GetDataPresent(sSEClipboardFormat)) {
				seData = e.Data.GetData(sSEClipboardFormat) as string;
				if (seData == null) {
					Program.Bug();
					return;
				}
			}
			// Without either custom format, a drop is accepted only if plain text is present, and
			// CanPasteData is not consulted in that case.
			if (rioData != null || seData != null) {
				string sReason = "";
				if (!CanPasteData(rioData,seData,destCell,ref sReason)) {
					if (string.IsNullOrEmpty(sReason)) {
						sReason = "<unknown>";
					}
					Program.MainForm.StatusBarMessage("Error: Drop failed: " + sReason,true);
					return;
				}
			} else {
				if (!e.Data.GetDataPresent(DataFormats.StringFormat)) {
					Program.MainForm.StatusBarMessage("Error: Cannot drop, incompatible clipboard data",true);
					return;
				}
			}

			string textData = null;
			if (e.Data.GetDataPresent(DataFormats.StringFormat)) {
				textData = e.Data.GetData(DataFormats.StringFormat) as string;
				if (textData == null) {
					Program.Bug();
					return;
				}
			}

			// GetDropEffect decides move versus copy from the payload, the target and the column;
			// the same decision drives both the paste and its undo label.
			bool bMove = (GetDropEffect(rioData,destTagData,column) == DragDropEffects.Move);
			DoPaste(column,destTagData,rioData,seData,textData,bMove,true);
		}

		/// <summary>
		/// Sends a paste to one handler, in this order: data transfer arrays, comments, base
		/// address columns, tab-separated symbol text, and otherwise an error message. Each handler
		/// builds an Action and runs its Do method. Only a successful run is recorded, with the Do
		/// method passed again as the redo callback.
		/// </summary>
		protected void DoPaste(int destColumn,TagData destTagData,SRIOClipboardData rioData,string seData,string strData,bool bMove,bool bDrop) {
			if (rioData != null) {
				if (rioData.Type == SRIOClipboardData.DataType.DataTransferArrays) {
					// Param1 to Param4 hold the target tag, the clipboard payload, the move flag
					// and false; the Do and Undo methods read them back by the same positions.
					Action action = new Action();
					action.Command = Action.Commands.PasteDataTransferArray;
					action.Param1 = destTagData;
					action.Param2 = rioData;
					action.Param3 = bMove;
					action.Param4 = false;
					if (DoPasteDataTransferArray(action)) {
						int nCount = rioData.Count;
						string txt;
						// The label depends on how the paste started. For example, a move drop of
						// 3 arrays gives "Move 3 Data Transfer Arrays", while a keyboard paste of
						// one gives "Paste Data Transfer Array".
						if (bDrop) {
							if (bMove) {
								if (nCount == 1) {
									txt = "Move Data Transfer Array";
								} else {
									txt = string.Format("Move {0} Data Transfer Arrays",nCount);
								}
							} else {
								if (nCount == 1) {
									txt = "Copy Data Transfer Array";
								} else {
									txt = string.Format("Copy {0} Data Transfer Arrays",nCount);
								}
							}
						} else {
							if (nCount == 1) {
								txt = "Paste Data Transfer Array";
							} else {
								txt = string.Format("Paste {0} Data Transfer Arrays",nCount);
							}
						}
						Program.MainForm.UndoRedoManager.AddAction(action,txt,UndoPasteDataTransferArray,DoPasteDataTransferArray);
					}
					return;
				} else if (rioData.Type == SRIOClipboardData.DataType.Comments) {
					// Comment pastes take their text from strData, one line per comment, so
					// missing text is treated as a bug.
					if (string.IsNullOrEmpty(strData)) {
						Program.Bug();
						return;
					}
					Action action = new Action();
					action.Command = Action.Commands.PasteComments;
					action.Param1 = destTagData;
					action.Param2 = rioData;
					action.Param3 = strData;
					action.Param4 = destColumn;
					action.Param5 = bMove;
					if (DoPasteComments(action)) {
						int nCount = rioData.Count;
						string txt;
						if (bDrop) {
							if (nCount == 1) {
								txt = (bMove ? "Move Comment" : "Copy Comment");
							} else {
								txt = string.Format((bMove ? "Move {0} Comments" : "Copy {0} Comments"),nCount);
							}
						} else {
							if (nCount == 1) {
								txt = "Paste Comment";
							} else {
								txt = string.Format("Paste {0} Comments",nCount);
							}
						}
						Program.MainForm.UndoRedoManager.AddAction(action,txt,UndoPasteComments,DoPasteComments);
					}
					return;
				}
			}

			// This column test comes before the symbol branch, so text dropped on an address
			// column becomes a base address paste. Param2 then carries whichever payload is
			// non-null.
			if (destColumn == (int) ColNum.MasterAdds || destColumn == (int) ColNum.SlaveAdds) {
				Action action = new Action();
				action.Command = Action.Commands.PasteBaseAddress;
				action.Param1 = destTagData;
				action.Param2 = (rioData == null ? (object) seData : rioData);
				action.Param3 = strData;
				action.Param4 = destColumn;
				action.Param5 = bMove;
				if (DoPasteBaseAddress(action)) {
					string txt;
					if (bDrop) {
						txt = (bMove ? "Move Base Address" : "Copy Base Address");
					} else {
						txt = "Paste Base Address";
					}
					Program.MainForm.UndoRedoManager.AddAction(action,txt,UndoPasteBaseAddress,DoPasteBaseAddress);
				}
				return;
			}

			// Symbol pastes need the tab-separated text. When only that text is present and
			// rioData is null, the undo label stays generic.
			if (seData != null) {
				Action action = new Action();
				action.Command = Action.Commands.PasteSymbols;
				action.Param1 = destTagData;
				action.Param2 = rioData;
				action.Param3 = seData;
				action.Param4 = destColumn;
				action.Param5 = bMove;
				if (DoPasteSymbols(action)) {
					string txt;
					if (rioData == null) {
						txt = "Move Symbol(s)";
					} else {
						if (bDrop) {
							if (rioData.Count == 1) {
								txt = (bMove ? "Move Symbol" : "Copy Symbol");
							} else {
								txt = string.Format((bMove ? "Move {0} Symbols" : "Copy {0} Symbols"),rioData.Count);
							}
						} else {
							if (rioData.Count == 1) {
								txt = "Paste Symbol";
							} else {
								txt = string.Format("Paste {0} Symbols",rioData.Count);
							}
						}
					}
					Program.MainForm.UndoRedoManager.AddAction(action,txt,UndoPasteSymbols,DoPasteSymbols);
				}
				return;
			}

			// Reached when no branch matched, for example plain text dropped on a column that is
			// not an address column.
			Program.MainForm.StatusBarMessage("Error: Drag and drop is not implemented for this format",true);
		}

		protected void OnCut(object sender,EventArgs e) {
			// While a cell is being edited, Cut works only on the editor's text box and never
			// touches the tree data.
			if (IsEditing()) {
				Control ctl = treeListView1.GetEditControl();
				if (ctl != null) {
					TextBoxBase txt = ctl as TextBoxBase;
					if (txt != null) {
						txt.Cut();
						return;
					}
				}
				Program.MainForm.StatusBarMessage("Error: Nothing selected to Cut",true);
				return;
			}

			if (treeListView1.SelectedItems.Count == 0 && !IsBaseAddressSelected()) {
				Program.MainForm.StatusBarMessage("Error: Nothing selected to Cut",true);
				return;
			}

			// DoCopy also returns false after it has reported its own error, so nothing is deleted
			// unless the clipboard was filled.
			if (!DoCopy(true)) {
				// no selected nodes
				return;
			}

			// The first selected node is captured before DoDelete, because deletion changes the
			// selection.
			ListViewItem selItem = (treeListView1.SelectedItems.Count > 0 ? treeListView1.SelectedItems[0] : null);
			TreeListView.Node selNode = (selItem == null ? null : selItem.Tag as TreeListView.Node);
			DoDelete(true);
			if (selNode == null) {
				return;
			}

			// Restore the selection (data transfer arrays are deleted)
			TagData tagData = selNode.Tag as TagData;
			if (tagData == null) {
				Program.Bug();
				return;
			}
			if (Network.IsDataTransferID(tagData.sModuleID)) {
				return;
			}
			// Only that first node is reselected, even if several were selected before the cut.
			treeListView1.ClearSelectedNodes();
			if (selNode != null) {
				selNode.Selected = true;
			}
		}

		protected void OnCopy(object sender,EventArgs e) {
			DoCopy(false);
		}
		
		/// <summary>
		/// Fills the clipboard from the current state, trying the edit text, a selected base
		/// address, marked data transfer arrays, marked symbols and marked comments, in that order.
		/// Each getter returns a count: a negative count is an error, and a null data object means
		/// nothing of that kind, so the next kind is tried. bCut is passed through so the payload
		/// records that it came from a cut.
		/// </summary>
		protected bool DoCopy(bool bCut) {
			// The clipboard is cleared first, so a failed or empty copy leaves it empty rather
			// than holding stale data.
			Clipboard.Clear();

			if (IsEditing()) {
				string text = treeListView1.GetEditText();
				if (string.IsNullOrEmpty(text)) {
					Program.MainForm.StatusBarMessage("Error: Nothing selected for copy to clipboard",true);
					return false;
				}
				Clipboard.SetText(text);
				return true;
			} else if (IsBaseAddressSelected()) {
				DataObject dataObject;
				if (GetBaseAddress(treeListView1.FocusedCell,out dataObject,bCut)) {
					Clipboard.SetDataObject(dataObject);
					Program.MainForm.StatusBarMessage(" Base address copied to clipboard",true);
					return true;
				} else {
					Program.MainForm.StatusBarMessage(" Empty base address, not copied to clipboard",true);
					return false;
				}
			}

			DataObject dtaDataObject;
			int nCount = GetMarkedDTAs(out dtaDataObject,bCut);
			if (nCount < 0) {
				Program.MainForm.StatusBarMessage("Error: Selected items cannot be copied to clipboard",true);
				return false;
			} else if (dtaDataObject != null) {
				Clipboard.SetDataObject(dtaDataObject);
				string txt;
				if (nCount == 1) {
					txt = " Data Transfer Array copied to clipboard";
				} else {
					txt = string.Format(" {0} Data Transfer Arrays copied to clipboard",nCount);
				}
				Program.MainForm.StatusBarMessage(txt,false);
				return true;
			} else {
				DataObject symDataObject;
				nCount = GetMarkedSymbols(out symDataObject,bCut);
				if (nCount < 0) {
					Program.MainForm.StatusBarMessage("Error: Selected items cannot be copied to clipboard",true);
					return false;
				} else if (symDataObject != null) {
					Clipboard.SetDataObject(symDataObject);
					string txt;
					if (nCount == 1) {
						txt = "Symbol copied to clipboard";
					} else {
						txt = string.Format(" {0} symbols copied to clipboard",nCount);
					}
					Program.MainForm.StatusBarMessage(txt,false);
					return true;
				} else {
					DataObject commentDataObject;
					nCount = GetMarkedComments(out commentDataObject,bCut);
					if (nCount < 0) {
						Program.MainForm.StatusBarMessage("Error: Selected items cannot be copied to clipboard",true);
						return false;
					} else if (commentDataObject != null) {
						Clipboard.SetDataObject(commentDataObject);
						string txt;
						if (nCount == 1) {
							txt = "Comment copied to clipboard";
						} else {
							txt = string.Format("{0} comments copied to clipboard",nCount);
						}
						Program.MainForm.StatusBarMessage(txt,false);
						return true;
					}
				}
			}
			
			// Reached when no data transfer arrays, symbols or comments are marked.
			return false;
		}

		protected void OnPaste(object sender,EventArgs e) {
			if (IsEditing()) {
				string sText = Clipboard.GetText();
				if (string.IsNullOrEmpty(sText)) {
					Program.MainForm.StatusBarMessage("Error: Cannot paste, clipboard is empty",true);
					return;
				}
				// Text holding tabs or newlines is multi-cell data and cannot go into a single
				// cell editor.
				if (sText.Contains("\t") || sText.Contains("\n")) {
					Program.MainForm.StatusBarMessage("Error: Cannot paste, incompatible clipboard data",true);
					return;
				}
				if (!treeListView1.SetEditText(sText)) {
					Program.MainForm.StatusBarMessage("Error: Cannot paste, incompatible clipboard data",true);
				}
				return;
			}

			TreeListView.Node.Cell destCell = treeListView1.FocusedCell;
			if (destCell == null || destCell.OwnerNode == null) {
				Program.Bug();
				return;
			}
			TreeListView.Node destNode = destCell.OwnerNode;
			TagData destTagData = destNode.Tag as TagData;
			if (destTagData == null) {
				Program.Bug();
				return;
			}

			// Get data from clipboard in a special format
			SRIOClipboardData rioData = null;
			// GetData with "as" yields null both when the format is missing and when it holds
			// another type.
			rioData = Clipboard.GetData(sSRIOClipboardData) as SRIOClipboardData;

			string seData = null;
			seData = Clipboard.GetData(sSEClipboardFormat) as string;
			// CanPasteData runs only when a custom format is present; plain text goes straight to
			// DoPaste.
			if (rioData != null || seData != null) {
				string sReason = "";
				if (!CanPasteData(rioData,seData,destCell,ref sReason)) {
					Program.MainForm.StatusBarMessage("Error: Cannot paste symbols: " + sReason,true);
					return;
				}
			}

			string textData;
			textData = Clipboard.GetData(DataFormats.StringFormat) as string;

			// A keyboard paste always passes bMove and bDrop as false, so DoPaste treats it as a
			// plain copy with Paste labels.
			DoPaste(destCell.Index,destTagData,rioData,seData,textData,false,false);
		}

		/// <summary>
		/// Creates copies of the clipboard's data transfer arrays at the end of the target station
		/// and selects them. On a move, it then deletes the source arrays. Its first run records
		/// the created modules in UndoData; a later run as redo rebuilds from that list instead of
		/// from the clipboard payload.
		/// </summary>
		protected bool DoPasteDataTransferArray(object a) {
			Action action = (Action) a;

			TagData destTagData = action.Param1 as TagData;
			SRIOClipboardData srcRioData = action.Param2 as SRIOClipboardData;
			bool bMove = (bool) action.Param3;

			if (destTagData == null || srcRioData == null || action.Command != Action.Commands.PasteDataTransferArray) {
				Program.Bug();
				return true;
			}
			Network.Station station = Program.Network.FindStationID(destTagData.StationID);
			TreeListView.Node stationNode = ViewFindStationNode(destTagData.StationID);
			if (station == null || stationNode == null) {
				Program.Bug();
				return true;
			}

			// On paste, action.UndoData must be null, to hold the list
			// of count nodes created.
			// On subsequent call to Redo, paste using saved modules
			List<Network.Module> moduleList = action.UndoData as List<Network.Module>;
			bool bRedo = (moduleList != null);
			if (!bRedo) {
				moduleList = new List<Network.Module>();
				action.UndoData = moduleList;
			}

			Program.MainForm.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			treeListView1.BeginUpdate();
			treeListView1.ClearSelectedNodes();
			stationNode.Expanded = true;

			// The first run enumerates the clipboard modules while filling moduleList. Redo
			// enumerates moduleList but adds nothing to it, so no list is changed while it is
			// being enumerated.
			List<Network.Module> srcList = bRedo ? moduleList : srcRioData.ModuleList;
			foreach (Network.Module srcModule in srcList) {
				// Create new carbon copy
				Network.Module newModule = CreateDtaModule(station,srcModule);
				if (newModule == null) {
					break;
				}

				// need the rate to load up correctly
				newModule.Symbols[0].TransferRate = srcModule.Symbols[0].TransferRate;

				if (bRedo) {
					// Redo reuses the ID from the first run, so the deletes in
					// UndoPasteDataTransferArray, which go by ModuleID, still find these modules.
					newModule.ModuleID = srcModule.ModuleID;
				} else {
					moduleList.Add(newModule);
				}

				int i = 0;
				if (stationNode.ChildNodes != null) {
					// The new node is appended after the station's existing children.
					i = stationNode.ChildNodes.Count;
				}
				TreeListView.Node newNode = AddModule(stationNode,station,newModule,i);
				if (newNode == null || newNode.Item == null) {
					Program.Bug();
					break;
				}
				newNode.Item.Focused = true;
				newNode.Item.Selected = true;
				newNode.Item.EnsureVisible();
			}

			// Must clean up the if bMove source after creating the new copies so the
			// module names are still preserved when doing the copy
			if (bMove) {
				foreach (TagData td in srcRioData.TagList) {
					ViewRemoveModule(td.StationID,td.sModuleID);
					Program.Network.DeleteDataTransferModule(td.StationID,td.sModuleID);
				}
			}

			// IDs are reassigned after every add and remove, before the view update is closed and
			// the network revalidated.
			Program.Network.AssignDataTransferIDs(0);
			treeListView1.EndUpdate();
			treeListView1.Update();

			Program.MainForm.ValidateNetwork();
			Program.MainForm.Cursor = System.Windows.Forms.Cursors.Default;
			treeListView1.Focus();
			return true;
		}

		// Create a new module from an old module, but it will steal the master/slave names.
		protected Network.Module CreateDtaModule(Network.Station station,Network.Module oldModule) {
			// Names come from the part of the first symbol's MasterName after its last dot; for
			// example "Station.Array" gives "Array".
			Network.Symbol srcSym = oldModule.Symbols[0];
			int nRecPlayback = 0;
			// Input modes set the fourth creation argument to 1, and every other mode sets it to
			// 0.
			if (srcSym.Mode == Network.Symbol.Modes.AnalogueInput || srcSym.Mode == Network.Symbol.Modes.DigitalInput) {
				nRecPlayback = 1;
			}
			int nPos = srcSym.MasterName.LastIndexOf('.');
			// Zero or less covers both a name with no dot and a name that starts with a dot.
			if (nPos <= 0) {
				Program.Bug();
				return null;
			}
			string sModuleName = srcSym.MasterName.Substring(nPos + 1);

			// Look for and form a unique name
			while (Program.Network.DataTransferArrayNameUsed(station.StationID,null,sModuleName)) {
				sModuleName = Utils.GetNextSymbolName(sModuleName);
			}

			Network.Module newModule = Program.Network.CreateDataTransferModule(station.StationID,srcSym.Type,srcSym.NumberOfMedia,nRecPlayback,sModuleName);

			// Copy all symbols (don't need to copy metatags, but it doesn't hurt)
			for (int i = 1;  i < oldModule.Symbols.Count;  i++) {
				Network.Symbol source = oldModule.Symbols[i];
				Network.Symbol dest = newModule.Symbols[i];
				dest.MasterName = source.MasterName;
				dest.MasterComment = source.MasterComment;
				dest.MasterTagNames = source.MasterTagNames;
				dest.SlaveName = source.SlaveName;
				dest.SlaveComment = source.SlaveComment;
				dest.SlaveTagNames = source.SlaveTagNames;
			}

			return newModule;
		}

		/// <summary>
		/// Reverses DoPasteDataTransferArray. It deletes every module recorded in UndoData, and for
		/// a move it recreates the source arrays at their own stations with their original IDs.
		/// </summary>
		protected bool UndoPasteDataTransferArray(object a) {
			Action action = (Action) a;

			TagData destTagData = action.Param1 as TagData;
			SRIOClipboardData srcRioData = action.Param2 as SRIOClipboardData;
			bool bMove = (bool) action.Param3;
			List<Network.Module> moduleList = action.UndoData as List<Network.Module>;
			if (destTagData == null || srcRioData == null || moduleList == null || action.Command != Action.Commands.PasteDataTransferArray) {
				Program.Bug();
				return true;
			}
			Network.Station station = Program.Network.FindStationID(destTagData.StationID);
			TreeListView.Node stationNode = ViewFindStationNode(destTagData.StationID);
			if (station == null || stationNode == null) {
				Program.Bug();
				return true;
			}

			stationNode.Expanded = true;
			treeListView1.BeginUpdate();
			treeListView1.ClearSelectedNodes();

			// A failed delete ends the update and returns false; modules deleted before it stay
			// deleted.
			foreach (Network.Module newModule in moduleList) {
				if (!Program.Network.DeleteDataTransferModule(station.StationID,newModule.ModuleID)) {
					treeListView1.EndUpdate();
					return false;
				}
				ViewRemoveModule(station.StationID,newModule.ModuleID);
			}

			if (bMove) {
				// Source arrays are rebuilt in TagList order, paired by position with ModuleList,
				// and a pair whose IDs differ is treated as a bug.
				int nNewModuleIndex = 0;
				foreach (TagData td in srcRioData.TagList) {
					Network.Station oldStation = Program.Network.FindStationID(td.StationID);
					if (oldStation == null) {
						Program.Bug();
						break;
					}
					TreeListView.Node oldStationNode = ViewFindStationNode(td.StationID);
					if (oldStationNode == null) {
						Program.Bug();
						break;
					}
					oldStationNode.Expanded = true;

					// Create a carbon copy with no changes.
					Network.Module dstModule = srcRioData.ModuleList[nNewModuleIndex];
					nNewModuleIndex++;
					if (td.sModuleID != dstModule.ModuleID) {
						Program.Bug();
						break;
					}

					Network.Module newModule = CreateDtaModule(oldStation,dstModule);
					if (newModule == null) {
						break;
					}

					// The original ID is restored so that TagList references, and a later redo of
					// the move, resolve to this module.
					newModule.ModuleID = dstModule.ModuleID;

					int i = 0;
					if (oldStationNode.ChildNodes != null) {
						i = oldStationNode.ChildNodes.Count;
					}
					TreeListView.Node newNode = AddModule(oldStationNode,oldStation,newModule,i);
					if (newNode == null || newNode.Item == null) {
						Program.Bug();
						break;
					}
					newNode.Item.Focused = true;
					newNode.Item.Selected = true;
					newNode.Item.EnsureVisible();
				}
			}

			treeListView1.EndUpdate();
			Program.Network.AssignDataTransferIDs(0);
			Program.MainForm.ValidateNetwork();
			treeListView1.Focus();

			return true;
		}

		/// <summary>
		/// Writes one comment line per destination symbol, starting at the drop symbol and going
		/// down, and updates each row in place. On a move, it clears the source comments unless
		/// they fall inside the range just written. The first run saves the overwritten comments in
		/// UndoData for UndoPasteComments.
		/// </summary>
		protected bool DoPasteComments(object a) {
			Action action = (Action) a;

			TagData destTagData = action.Param1 as TagData;
			SRIOClipboardData srcRioData = action.Param2 as SRIOClipboardData;
			string strData = action.Param3 as string;
			int column = (int) action.Param4;
			bool bMove = (bool) action.Param5;

			if (destTagData == null || srcRioData == null || action.Command != Action.Commands.PasteComments) {
				Program.Bug();
				return false;
			}

			bool bCanUpdateSource = false;
			// The first TagList entry stands for the source group when testing for overlap.
			TagData srcTagData = srcRioData.TagList[0];
			// Source and destination share a group only when station, module, base index and
			// column all match. Only then can a move overlap its own target.
			if (destTagData.StationID == srcTagData.StationID && destTagData.sModuleID == srcTagData.sModuleID && destTagData.BaseIndex == srcTagData.BaseIndex && column == srcRioData.Column) {
				bCanUpdateSource = true;
			}

			// Any column other than the slave comment column is treated as the master comment.
			bool bIsMaster = (column != (int) ColNum.SlaveComment);
			bool bWasMaster = (srcRioData.Column != (int) ColNum.SlaveComment);

			TreeListView.Node destNode = ViewFindSymbol(destTagData);
			if (destNode == null || destNode.Item == null) {
				Program.Bug();
				return false;
			}
			treeListView1.EnsureNodeVisible(destNode);

			Network.Module dstModule = Program.Network.FindModule(destTagData.StationID,destTagData.sModuleID);
			if (dstModule == null) {
				Program.Bug();
				return false;
			}
			// Room check, for example: BaseIndex 0, SymbolOffset 5 and Count 3 need at least 8
			// symbols in the module.
			if (destTagData.BaseIndex + destTagData.SymbolOffset + srcRioData.Count > dstModule.Symbols.Count) {
				Program.Bug();
				return false;
			}

			// A non-null UndoData means this is a redo, and the original comments were already
			// saved on the first run.
			bool bUndo = (action.UndoData != null);
			List<string> oldCommentList = null;
			if (!bUndo) {
				oldCommentList = new List<string>(srcRioData.Count);
				action.UndoData = oldCommentList;

				// Must be an initial forward paste operation.
				GetSelectedCellForUndo(action);
			}

			treeListView1.ClearSelectedNodes();

			int srcCount = srcRioData.Count;

			// Walk along lines in strData and paste them into the target
			int nIteration = 0;
			string thisData = strData;
			string[] separators = {"\n"};
			// The text must split into exactly Count parts: "A\nB" gives 2, while a trailing
			// newline adds an empty part and is treated as a bug.
			string[] strParts = thisData.Split(separators,StringSplitOptions.None);
			if (strParts.Length != srcCount) {
				Program.Bug();
				return false;
			}
			int nCurOfs = destTagData.SymbolOffset;
			foreach (string cmt in strParts) {
				if (!bUndo) {
					Network.Symbol symbol = Program.Network.FindSymbol(destTagData.StationID,destTagData.sModuleID,destTagData.BaseIndex,nCurOfs);
					if (symbol == null) {
						Program.Bug();
						break;
					}
					oldCommentList.Add(bIsMaster ? symbol.MasterComment : symbol.SlaveComment);
				}
				Program.Network.UpdateSymbol(destTagData.StationID,destTagData.sModuleID,bIsMaster,destTagData.BaseIndex,nCurOfs,null,cmt,null);

				// Now update the Tag View (speeds things up)
				if (nIteration > 0) {
					destNode = treeListView1.GetNextVisibleSiblingNode(destNode);		// use fast function when on same branch
					if (destNode == null) {
						Program.Bug();
						return false;
					}
				}
				destNode.Cells[column].Text = cmt;
				destNode.Selected = true;
				treeListView1.Invalidate(destNode.Item.Bounds);

				if (bMove) {
					if (nIteration >= srcRioData.TagList.Count) {
						Program.Bug();
						break;
					}
					TagData updateTagData = srcRioData.TagList[nIteration];

					// We are erasing old comments... but if we pasted all or part of them
					// onto themselves (because they are contiguous) then do not erase
					// the modified parts.
					bool bHasBeenRefreshed = false;
					// Example: if the target offset is 3 and Count is 2, source offsets 3 and 4
					// already hold new text and are not cleared.
					if (bCanUpdateSource && updateTagData.SymbolOffset >= destTagData.SymbolOffset && updateTagData.SymbolOffset <= destTagData.SymbolOffset + srcRioData.Count - 1) {
						bHasBeenRefreshed = true;
					}
					if (!bHasBeenRefreshed) {
						// The source comment is cleared in the column it came from, which may
						// differ from the target column.
						Program.Network.UpdateSymbol(updateTagData.StationID,updateTagData.sModuleID,bWasMaster,updateTagData.BaseIndex,updateTagData.SymbolOffset,null,"",null);
						ViewUpdateSymbol(updateTagData);
					}
				}
				nCurOfs++;
				nIteration++;
			}

			return true;
		}

		/// <summary>
		/// Writes the saved comments back over the destination symbols, one per saved entry at
		/// consecutive offsets. It then reselects the source rows and restores the cell focus
		/// recorded on the first paste.
		/// </summary>
		protected bool UndoPasteComments(object a) {
			Action action = (Action) a;

			TagData destTagData = action.Param1 as TagData;
			SRIOClipboardData srcRioData = action.Param2 as SRIOClipboardData;
			string strData = action.Param3 as string;
			int column = (int) action.Param4;
			bool bMove = (bool) action.Param5;

			bool bIsMaster = (column != (int) ColNum.SlaveComment);
			bool bWasMaster = (srcRioData.Column != (int) ColNum.SlaveComment);

			treeListView1.ClearSelectedNodes();

			// One saved comment per pasted line, in destination order; a count mismatch is treated
			// as a bug.
			List<string> oldCommentList = action.UndoData as List<string>;
			if (oldCommentList == null || oldCommentList.Count != srcRioData.Count) {
				Program.Bug();
				return true;
			}
			int nCurOfs = destTagData.SymbolOffset;
			// A copy is used so SymbolOffset can advance without changing the action's Param1,
			// which redo reads again.
			TagData tagData = new TagData(destTagData);
			foreach (string comment in oldCommentList) {
				Program.Network.UpdateSymbol(destTagData.StationID,destTagData.sModuleID,bIsMaster,destTagData.BaseIndex,nCurOfs,null,comment,null);

				// Now update the Tag View (speeds things up)
				tagData.SymbolOffset = nCurOfs;
				TreeListView.Node destNode = ViewFindNode(tagData);
				if (destNode == null) {
					Program.Bug();
					break;
				}
				treeListView1.EnsureNodeVisible(destNode);
				ViewUpdateSymbol(tagData);
				nCurOfs++;
			}

			// Source rows are selected again so the selection matches the one the paste started
			// from.
			foreach (TagData srcTagData in srcRioData.TagList) {
				TreeListView.Node srcNode = ViewFindSymbol(srcTagData);
				if (srcNode == null) {
					Program.Bug();
					break;
				}
				treeListView1.EnsureNodeVisible(srcNode);
				srcNode.Selected = true;
			}

			// The cell recorded by GetSelectedCellForUndo on the first paste is focused again, and
			// the view's modified state is refreshed.
			SelectUndoCell(action);
			UpdateIsModified();

			return true;
		}
		#endregion
    }
}
