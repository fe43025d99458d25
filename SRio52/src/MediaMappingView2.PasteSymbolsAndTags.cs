using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;

namespace ElveRo.PG5.SRIO
{
	public partial class MediaMappingView2 : UserControl,ISRIOView
	{
		#region PasteSymbols
		/*++++++++++++++++++++++++++++++++++++++
		 |		                              |
		 |    P A S T E  S Y M B O L S         |
		 |                                    |
		 +++++++++++++++++++++++++++++++++++++++*/

		protected bool DoPasteSymbols(object a)// Action a
		{
			// Param4 and Param5 are unboxed directly, so the action must always carry an int
			// column and a bool move flag, or the cast throws before any check runs.
			Action action = (Action)a;
			TagData tagDataDst = action.Param1 as TagData;
			SRIOClipboardData clipboardData = action.Param2 as SRIOClipboardData;
			string sSymbols = action.Param3 as string;
			int nColumnDst = (int)action.Param4;
			bool bMoveSymbols = (bool)action.Param5;

			if (action.Command != Action.Commands.PasteSymbols || tagDataDst == null || string.IsNullOrEmpty(sSymbols)
				|| (bMoveSymbols && clipboardData == null))
			{
				Program.Bug();
				return false;
			}

			bool bSameModule = false;
			if (clipboardData != null)
			{
				TagData tagDataSrc = clipboardData.TagList[0];
				if (tagDataDst.StationID == tagDataSrc.StationID && tagDataDst.sModuleID == tagDataSrc.sModuleID && tagDataDst.BaseIndex == tagDataSrc.BaseIndex)
					bSameModule = true;
			}

			// Any destination column other than SlaveName is treated as the manager side,
			// including the tag columns.
			bool bMasterColumnDst = nColumnDst != (int)ColNum.SlaveSymbol;
			// This flag is passed as the master/slave selector when clearing moved source symbols,
			// so it follows the source column, not the destination.
			bool bSlaveSymbols = (clipboardData != null) && (clipboardData.Column != (int)ColNum.SlaveSymbol);

			TreeListView.Node node = ViewFindSymbol(tagDataDst);
			if (node == null || node.Item == null)
			{
				Program.Bug();
				return false;
			}

			Network.Module module = Program.Network.FindModule(tagDataDst.StationID, tagDataDst.sModuleID);
			if (module == null)
			{
				Program.Bug();
				return false;
			}

			// UndoData is set only on the first run. When it is already present this is a redo,
			// and the original snapshot must not be replaced by the current, already pasted
			// values.
			bool bUndoAction = (action.UndoData != null);
			List<Network.Symbol> lsSymbols = null;
			if (!bUndoAction)
			{
				lsSymbols = new List<Network.Symbol>();
				action.UndoData = lsSymbols;
				// The selected cell is captured here, before ClearSelectedNodes below discards the
				// selection.
				GetSelectedCellForUndo(action);
			}

			treeListView1.ClearSelectedNodes();

			// This is the absolute index into module.Symbols. For example, BaseIndex 8 and
			// SymbolOffset 2 start at 10, and every pasted row advances by one.
			int nSymbolIndex = tagDataDst.BaseIndex + tagDataDst.SymbolOffset;
			int nSymbolCountDelta = 0;
			// The first clipboard line is a header and is skipped. Text with no newline at all
			// cannot hold a symbol row and is rejected.
			int nIdx = sSymbols.IndexOf('\n');

			/*================================================================
			  If symbols were copied or cut from this view then tab characters
			  may be embedded in symbol names and comments.
			  If symbols were copied or cut from the compiler view then only one
			  tab character maximum may be embedded in the symbol name which
			  will mark the end of the symbol name, and one tab character
			  maximum in the comment again denoting the end of the comment.
			  If a tab, newline, or return character is detected then the
			  symbols were copied or cut from the compiler view.

			  Symbol clipboard data formats: 'Symbol, Master, Slave'
			  ------------------------------------------------------
			  Fieldbus: {Name}TAB{Locate}TAB

			  Fieldbus: {Name}TAB{Locate}TAB{Comment}TAB

			  DS100:    {C-Name}TAB{Locate}TAB{C-Comment}TAB
				        {TagNames}TAB{Type}TAB
				        {Address1}TAB{Address2}TAB{Address3}TAB{Address4}TAB

			  DS200,
			  500PW:    {C-Name}TAB{Locate}TAB{C-Comment}TAB
				        {TagNames}TAB{Type}TAB
				        {Address}TAB{Bits}TAB{Scan}TAB{Type}TAB{Attribs}TAB

			  RIOPC:    {Name}TAB{Locate}TAB{Comment}TAB
				        {TagNames}TAB{Type}TAB
				        {Address}TAB{TB}TAB

			  DiagFlags:{Address}TAB
				       
			  DS500:    {M-Name}TAB{M-Locate}TAB{M-Comment}TAB
				        {M-TagNames}TAB{Type}TAB
				        {M-Address}TAB{...}(TAB){Address}TAB{Attribs}TAB{S-Name}TAB{S-Locate}TAB{S-Comment}TAB{S-TagNames}TAB;

			 ================================================================*/

			if (nIdx < 0)
			{
				Program.Bug();
				return false;
			}
			else
				nIdx++;
			bool bOk = false;

			string sMName = null, sMComment = null, sTags = null;

			// A non-zero clipboard count means the paste must produce exactly that many rows
			// (checked after the loop). With no clipboard object, any number of rows is accepted.
			int oldSymbolCount = (clipboardData == null) ? 0 : clipboardData.Count;
			while (true)
			{
				if (nIdx >= sSymbols.Length)
				{
					// Success requires that the parser consumed the text exactly to its end. Any
					// break out of the field parsing below leaves bOk false.
					bOk = (nIdx == sSymbols.Length);
					break;
				}

				// The destination module must have a slot for every pasted row. A paste that would
				// run past the last symbol is refused rather than truncated.
				if (nSymbolIndex >= module.Symbols.Count)// Pasting will go outside of the module - can't do that
				{
					Program.Bug();
					return false;
				}

				/*------------------------------------------------
				  Parse the text to get the fields.
				  The symbol name and comment may have any embedded 
				  tabs, so work out their position first.
				 -------------------------------------------------*/
				int nSymbolTab = sSymbols.IndexOf('\t', nIdx);
				if (nSymbolTab < 0)
					break;
				nSymbolTab++;

				// Now read the fields in order

				// Field 1 - Symbol
				int nTab = sSymbols.IndexOf('\t', nSymbolTab);
				if (nTab < 0)
					break;
				nSymbolTab = nTab + 1;

				// Field 2 - Language locator
				nTab = sSymbols.IndexOf('\t', nSymbolTab);
				if (nTab < 0)
					break;
				nSymbolTab = nTab + 1;

				// Field 3 - ST comment
				nTab = sSymbols.IndexOf('\t', nSymbolTab);
				if (nTab < 0)
					break;
				nSymbolTab = nTab + 1;

				// Field 4 - Field bus type, {Address,...},{Length,...},{Offset,...},{Type,...},{Flags,...}
				// Field 4 - Speedbus slaves {C-Tags},Type,Address,Bits,{Scan},{Type},{Flags}
				// Field 4 - Diagnostic flag base address
				// Field 4 - DCU and Manager C-Adds,Bits,Type,Device,Module
				nTab = sSymbols.IndexOf('\t', nSymbolTab);
				if (nTab < 0)
					break;
				// The fourth tab-delimited field is stored as the comment argument of UpdateSymbol
				// and is written into the tags column below.
				sMComment = sSymbols.Substring(nSymbolTab, nTab - nSymbolTab);
				nSymbolTab = nTab + 1;

				// Field 5
				nTab = sSymbols.IndexOf('\t', nSymbolTab);
				if (nTab < 0)
					break;
				nSymbolTab = nTab + 1;

				// Field 6
				// Field 6 - Speedbus slaves {Adds 1 },Adds 2,Adds 3,Adds 4  OR  {C-Adds},Channel,Adds 2,Adds 3
				// Field 6 - Diagnostic flags base address
				// Field 6 - DCU and Manager C-Adds,Bits,Type,Device,Module
				nTab = sSymbols.IndexOf('\t', nSymbolTab);
				if (nTab < 0)
					break;
				// The sixth field is passed to UpdateSymbol as the tag names.
				sTags = sSymbols.Substring(nSymbolTab, nTab - nSymbolTab);
				// The position is left on the tab itself, because the skip loop below searches
				// from nSymbolTab + 1.
				nSymbolTab = nTab;
				
				/* Even though we don't want fields 7-10 here, that's fine, 
				 * we will just skip over them
				 * Field 7 - Master address
				 * Field 8 - Master address
				 * Field 9 - Master address
				 * Field 10 - Master address
				 * Field 11 - Slave symbol */
				for (nTab = 0; nTab < 4; nTab++)
				{
					// This skips four more tabs. The text after the last one, up to the newline,
					// becomes the name written to the destination column.
					nSymbolTab = sSymbols.IndexOf('\t', nSymbolTab + 1);
					if (nSymbolTab < 0)
						break;
				}
				if (nSymbolTab < 0)
					break;
				nSymbolTab++;

				nTab = sSymbols.IndexOf('\n', nSymbolTab);
				if (nTab < 0)
					break;
				sMName = sSymbols.Substring(nSymbolTab, nTab - nSymbolTab);
				nIdx = nTab + 1;


				// Save undo information	
				if (!bUndoAction)
				{
					// The symbol is copied before UpdateSymbol overwrites it. Undo restores these
					// copies in the same order, starting at the destination offset.
					Network.Symbol symbol = Program.Network.FindSymbol(tagDataDst.StationID, tagDataDst.sModuleID, tagDataDst.BaseIndex, tagDataDst.SymbolOffset + nSymbolCountDelta);
					if (symbol == null)
					{
						Program.Bug();
						return false;
					}
					lsSymbols.Add(new Network.Symbol(symbol));
				}

				// update the network
				Program.Network.UpdateSymbol(tagDataDst.StationID, tagDataDst.sModuleID, bMasterColumnDst, tagDataDst.BaseIndex, tagDataDst.SymbolOffset + nSymbolCountDelta, sMName, sMComment, sTags);


				// get the tree view node
				if (nSymbolCountDelta != 0)
				{
					// The first row uses the node found for tagDataDst. Later rows walk visible
					// siblings, so the destination symbols must be consecutive visible nodes.
					node = treeListView1.GetNextVisibleSiblingNode(node);
					if (node == null)
					{
						Program.Bug();
						return false;
					}
				}

				// update the symbol sub-nodes
				node.Cells[(int)nColumnDst].Text = sMName;
				if (sMComment != null)
					node.Cells[bMasterColumnDst ? (int)ColNum.MasterComment : (int)ColNum.SlaveComment].Text = sMComment;

				// select here so the update is seen as we step through each symbol
				node.Selected = true;

				// only if the user pasted symbols while the nodes were visible
				if (bUndoAction)
					treeListView1.EnsureNodeVisible(node);

				// force redraw of the symbol node
				treeListView1.Invalidate(node.Item.Bounds);

				if (bMoveSymbols)
				{
					// Pasted rows are paired with TagList entries by position. A text with more
					// rows than the list stops here.
					if (nSymbolCountDelta >= clipboardData.TagList.Count)
					{
						Program.Bug();
						break;
					}

					TagData t = clipboardData.TagList[nSymbolCountDelta];

					bool bSameAsDst = false;
					// Sources that were just overwritten by this paste are not blanked. For
					// example, in the same module with destination offset 4 and a count of 3,
					// source offsets 4 to 6 are kept.
					if (bSameModule && t.SymbolOffset >= tagDataDst.SymbolOffset && t.SymbolOffset <= (tagDataDst.SymbolOffset + oldSymbolCount - 1))
						bSameAsDst = true;

					if (!bSameAsDst)
					{
						Program.Network.UpdateSymbol(t.StationID, t.sModuleID, bSlaveSymbols, t.BaseIndex, t.SymbolOffset, "", "", "");
						ViewUpdateSymbol(t);
					}
				}

				nSymbolIndex++;
				nSymbolCountDelta++;
			}

			// When clipboard data exists, the number of parsed rows must equal its Count. Rows
			// already written before a failure are not rolled back here.
			if (!bOk || (oldSymbolCount != 0 && oldSymbolCount != nSymbolCountDelta)) // Paste failed
			{
				Program.MainForm.StatusBarMessage("Error: Invalid drop data format", true);
				treeListView1.Focus();
				return false;
			}

			Program.MainForm.ValidateNetwork();
			string sMsg;
			if (nSymbolCountDelta == 1)
				sMsg = (bMoveSymbols) ? ("Symbol moved") : ("Symbol copied");
			else
				sMsg = string.Format((bMoveSymbols) ? ("{0} symbols moved") : ("{0} symbols copied"), nSymbolCountDelta);

			Program.MainForm.StatusBarMessage(sMsg, false);
			treeListView1.Focus();
			return true;
		}

		/// <summary>
		/// Reverses a symbol paste. It writes the snapshots back to consecutive offsets from the
		/// destination and, for a move, rebuilds the source names from the same clipboard text.
		/// </summary>
		protected bool UndoPasteSymbols(object a)// Action a
		{
			Action action = (Action)a;
			TagData tagDataDst = action.Param1 as TagData;
			SRIOClipboardData clipboardData = action.Param2 as SRIOClipboardData;
			string sSymbols = action.Param3 as string;
			int nColumnDst = (int)action.Param4;
			bool bMoveSymbols = (bool)action.Param5;
			List<Network.Symbol> lsSymbols = action.UndoData as List<Network.Symbol>;

			if (lsSymbols == null)
			{
				Program.Bug();
				return true;
			}
			bool bMasterColumnDst = nColumnDst != (int)ColNum.SlaveSymbol;
			bool bSlaveSymbols = (clipboardData != null) && (clipboardData.Column != (int)ColNum.SlaveSymbol);

			TagData tagData = new TagData(tagDataDst);
			treeListView1.BeginUpdate();

			treeListView1.ClearSelectedNodes();
			// lsSymbols was filled in row order from the destination offset, so the offset is
			// incremented once per entry to match.
			foreach (Network.Symbol symbol in lsSymbols)
			{
				if (bMasterColumnDst)
					Program.Network.UpdateSymbol(tagData.StationID, tagData.sModuleID, true, tagData.BaseIndex, tagData.SymbolOffset,
						symbol.MasterName, symbol.MasterComment, symbol.MasterTagNames);
				else
					Program.Network.UpdateSymbol(tagData.StationID, tagData.sModuleID, false, tagData.BaseIndex, tagData.SymbolOffset,
						symbol.SlaveName, symbol.SlaveComment, symbol.SlaveTagNames);

				TreeListView.Node node = ViewFindNode(tagData);
				if (node == null)
				{
					Program.Bug();
					break;
				}
				treeListView1.EnsureNodeVisible(node);
				ViewUpdateSymbol(tagData);
				tagData.SymbolOffset++;
			}

			if (clipboardData != null)// Reposition source if it was a cut rather than a copy
			{
				List<TagData> tagList = clipboardData.TagList;

				if (bMoveSymbols)
				{
					// The parsing below mirrors DoPasteSymbols field by field. A change to the
					// field layout must be made in both places.
					int nIdx = sSymbols.IndexOf('\n');		// Clipboard data is two lines; pass first line and process remainder
					if (nIdx < 0)
					{
						Program.Bug();
						treeListView1.EndUpdate();
						return true;
					}
					nIdx++;

					string sM = null, sMComment = null, sMTags = null;
				
					foreach (TagData t in tagList)
					{
						if (nIdx >= sSymbols.Length)
							break;


						/*------------------------------------------------
						  Parse the text to get the fields.
						  The symbol name and comment may have any embedded 
						  tabs, so work out their position first.
						 -------------------------------------------------*/
						int nSymbolTab = sSymbols.IndexOf('\t', nIdx);
						if (nSymbolTab < 0)
							break;
						nSymbolTab++;

						// Now read the fields in order
						// Field 1 - Symbol
						int nTab = sSymbols.IndexOf('\t', nSymbolTab);
						if (nTab < 0)
							break;
						nSymbolTab = nTab + 1;

						// Field 2 - Language locator
						nTab = sSymbols.IndexOf('\t', nSymbolTab);
						if (nTab < 0)
							break;
						nSymbolTab = nTab + 1;

						// Field 3 - ST comment
						nTab = sSymbols.IndexOf('\t', nSymbolTab);
						if (nTab < 0)
							break;
						nSymbolTab = nTab + 1;

						// Field 4 - Field bus type, {Address,...},{Length,...},{Offset,...},{Type,...},{Flags,...}
						// Field 4 - Speedbus slaves {C-Tags},Type,Address,Bits,{Scan},{Type},{Flags}
						// Field 4 - Diagnostic flag base address
						nTab = sSymbols.IndexOf('\t', nSymbolTab);
						if (nTab < 0)
							break;
						sMComment = sSymbols.Substring(nSymbolTab, nTab - nSymbolTab);
						nSymbolTab = nTab + 1;

						// Field 5
						nTab = sSymbols.IndexOf('\t', nSymbolTab);
						if (nTab < 0)
							break;
						nSymbolTab = nTab + 1;

						/* Field 6 - Speedbus slaves {Adds 1 },Adds 2,Adds 3,Adds 4  OR  {C-Adds},Channel,Adds 2,Adds 3
						 * Field 6 - Diagnostic flag base address
						 * Field 6 - DCU and Manager C-Adds,Bits,Type,Device,Module */
						nTab = sSymbols.IndexOf('\t', nSymbolTab);
						if (nTab < 0)
							break;
						sMTags = sSymbols.Substring(nSymbolTab, nTab - nSymbolTab);
						nSymbolTab = nTab;

						/* Even though we don't want fields 7-10, it's fine, we will just skip over them
						 * Field 7 - Master address
						 * Field 8 - Master address
						 * Field 9 - Master address
						 * Field 10 - Master address
						 * Field 11 - Slave symbol */
						for (nTab = 0; nTab < 4; nTab++)
						{
							nSymbolTab = sSymbols.IndexOf('\t', nSymbolTab + 1);
							if (nSymbolTab < 0)
								break;
						}
						if (nSymbolTab < 0)
							break;
						nSymbolTab++;

						nTab = sSymbols.IndexOf('\n', nSymbolTab);
						if (nTab < 0)
							break;
						sM = sSymbols.Substring(nSymbolTab, nTab - nSymbolTab);
						nIdx = nTab + 1;

						// This restores each source symbol from its own text row, in TagList
						// order, undoing the blanking done by the move.
						Program.Network.UpdateSymbol(t.StationID, t.sModuleID, bSlaveSymbols, t.BaseIndex, t.SymbolOffset, sM, sMComment, sMTags);

						ViewUpdateSymbol(t);
					}
				}

				// Every source symbol is reselected, for a copy as well as for a cut.
				foreach (TagData t in tagList)
				{
					TreeListView.Node sourceNode = ViewFindSymbol(t);
					if (sourceNode == null)
					{
						Program.Bug();
						break;
					}
					treeListView1.EnsureNodeVisible(sourceNode);
					sourceNode.Selected = true;
				}
			}

			treeListView1.EndUpdate();
			Program.MainForm.ValidateNetwork();
			treeListView1.Focus();
			UpdateIsModified();
			return true;
		}
		#endregion

		#region PasteBaseAddress
		/*++++++++++++++++++++++++++++++++++++++++++
		 |		                                  |
		 |    P A S T E   B A S E   A D D R E S S   |
		 |                                        |
		 +++++++++++++++++++++++++++++++++++++++++++*/

		protected bool DoPasteBaseAddress(object a)// Action a
		{
			Action action = (Action)a;
			TagData tagDataDst = action.Param1 as TagData;
			SRIOClipboardData clipboardData = action.Param2 as SRIOClipboardData;
			// For the base address paste, Param2 holds either SRIOClipboardData or a raw
			// internal-format string.
			string adds=null;
			if (clipboardData == null)
				adds = action.Param2 as string; // adds will be null, masterAdds, or slaveAdds
			string clipText = action.Param3 as string;
			int nColumnDst = (int)action.Param4;
			bool bMoveAddress = (bool)action.Param5;
			// Only column 3 (manager) and column 9 (remote) are accepted destinations. Any other
			// value is rejected by the check below.
			bool bMasterColumnDst = (nColumnDst == 3);
			bool bUndoAction = (action.UndoData != null);

			// A station ID of -1 marks the diagnostic flags node, whose address lives in
			// Program.Network.sDiagFlagAdds rather than in a symbol.
			bool bDiagFlags = (tagDataDst.StationID == -1);
			int nStationIDSrc = (clipboardData == null) ? 0 : clipboardData.TagData.StationID;
			
			// Various error checks
			if (action.Command != Action.Commands.PasteBaseAddress || ((nColumnDst != 3 && nColumnDst != 9) || bMoveAddress && clipboardData == null))
			{
				Program.Bug();
				return false;
			}

			// Save undo information
			if (!bUndoAction)
			{
				if (bDiagFlags)
					action.UndoData = Program.Network.sDiagFlagAdds;
				else
				{
					TagData td = tagDataDst;
					Network.Symbol symbol = Program.Network.FindSymbol(td.StationID, td.sModuleID, td.BaseIndex, td.SymbolOffset);
					if (symbol == null)
					{
						Program.Bug();
						return false;
					}

					// The previous address string is stored for undo. Its non-null value also
					// tells a later redo that it is a redo.
					action.UndoData = (bMasterColumnDst) ? symbol.MasterAddress : symbol.SlaveAddress;
				}
			}

			// Parse the data on the clipboard to get the address of this module
			string sAdds = null;
			if (clipboardData != null)
				sAdds = clipText;
			else if (adds != null)
			{
				// The internal format must be exactly three lines, and the middle line must hold
				// exactly twelve tab-separated fields.
				string[] s1 = adds.Split(new char[] { '\n' });
				if (s1.Length != 3)
				{
					Program.Bug("Invalid CF_PG5_INTERNAL format [1]");
					return false;
				}
				string[] s2 = s1[1].Split(new char[] { '\t' });
				if (s2.Length != 12)
				{
					Program.Bug("Invalid CF_PG5_INTERNAL format [2]");
					return false;
				}

				string sMstrAdds = s2[3];
				string sSlvAdds = s2[11];

				// Field 3 is the manager address and field 11 the remote address. A non-empty
				// remote address takes precedence.
				sAdds = (sSlvAdds.Length > 0) ? sSlvAdds : sMstrAdds;
			}
			else
				sAdds = clipText;

			if (sAdds == null)
			{
				Program.Bug();
				return false;
			}

			TreeListView.Node node = null;
			if (bDiagFlags)
			{
				Program.Network.sDiagFlagAdds = sAdds;
				ViewUpdateDiagnosticFlags();
				// This is a fixed tree path: the first child at each of three levels.
				node = rootNode.ChildNodes[0].ChildNodes[0].ChildNodes[0]; // Managers->New->Flags node
			}
			else
			{
				Program.Network.UpdateBaseAddress(tagDataDst.StationID, tagDataDst.sModuleID, bMasterColumnDst, tagDataDst.BaseIndex, sAdds);
				ViewUpdateBaseAddress(tagDataDst, bMasterColumnDst);
				node = ViewFindSymbol(tagDataDst);
			}

			if (node != null)
			{
				treeListView1.ClearSelectedNodes();

				// Make the base address cell visible and focused
				int nColIndex = bMasterColumnDst ? (int)ColNum.MasterAdds : (int)ColNum.SlaveAdds;
				// The cell count is checked before indexing, since nodes may carry fewer cells
				// than the address column index.
				if (node.Cells.Count <= nColIndex)
				{
					Program.Bug();
					return false;
				}

				TreeListView.Node.Cell cell = node.Cells[nColIndex];
				treeListView1.EnsureCellVisible(cell);
				node.Selected = true;
				cell.Focused = true;
			}

			// Delete the base address if this is a move
			if (bMoveAddress)
			{
				TagData tagDataSrc = clipboardData.TagData;
				bool bMasterColumnSrc = clipboardData.Column < 6;

				Program.Network.UpdateBaseAddress(tagDataSrc.StationID, tagDataSrc.sModuleID, bMasterColumnSrc, tagDataSrc.BaseIndex, "");
				ViewUpdateBaseAddress(tagDataSrc, bMasterColumnSrc);
			}

			Program.MainForm.ValidateNetwork();
			treeListView1.Focus();
			return true;
		}

		/// <summary>
		/// Reverses a base address paste. The old address comes from UndoData, and for a move the
		/// clipboard text is written back to the source.
		/// </summary>
		protected bool UndoPasteBaseAddress(object a)// Action a
		{
			Action action = (Action)a;
			TagData tagDataDst = action.Param1 as TagData;
			SRIOClipboardData clipboardData = action.Param2 as SRIOClipboardData;
			string sAdds = action.Param3 as string;
			string sBaseAdds = action.UndoData as string;
			int nColumnDst = (int)action.Param4;
			bool bMove = (bool)action.Param5;
			bool bMasterColumnDst = nColumnDst == 3;
			bool bDiagFlags = tagDataDst.StationID == -1;

			if (tagDataDst == null || sAdds == null || (bMove && clipboardData == null))
			{
				Program.Bug();
				return false;
			}
						
			if (bDiagFlags)
			{
				Program.Network.sDiagFlagAdds = sBaseAdds;
				treeListView1.EnsureNodeVisible(rootNode.ChildNodes[0].ChildNodes[0]);
				ViewUpdateDiagnosticFlags();
			}
			else
			{
				Program.Network.UpdateBaseAddress(tagDataDst.StationID, tagDataDst.sModuleID, bMasterColumnDst, tagDataDst.BaseIndex, sBaseAdds);
				ViewUpdateBaseAddress(tagDataDst, bMasterColumnDst);
			}

			// Return the base adddress to the clipboard if it was a move
			if (bMove && clipboardData != null)
			{
				if (sAdds == null)
				{
					Program.Bug();
					return false;
				}

				// Return source to original state.
				TagData t = clipboardData.TagData;
				// Source columns below 6 are treated as manager columns.
				bool bMasterColumn = clipboardData.Column < 6;
				Program.Network.UpdateBaseAddress(t.StationID, t.sModuleID, bMasterColumn, t.BaseIndex, sAdds);

				ViewUpdateBaseAddress(t, bMasterColumn);
			}

			// Goto the correct cell
			TreeListView.Node node = null;
			TreeListView.Node.Cell cell = null;

			treeListView1.ClearSelectedNodes();

			// With no clipboard data, focus falls to the flags node's column 3 cell.
			if (bDiagFlags || clipboardData == null)
			{
				node = rootNode.ChildNodes[0].ChildNodes[0].ChildNodes[0]; // Managers->New->Flags node
				cell = node.Cells[3];
				treeListView1.EnsureCellVisible(cell);
			}

			if (clipboardData != null)
			{
				node = ViewFindSymbol(clipboardData.TagData);
				if (node == null)
				{
					Program.Bug();
					return false;
				}

				bool bMasterColumnSrc = (clipboardData.Column < 6);
				int nColIndexSrc = bMasterColumnSrc ? (int)ColNum.MasterAdds : (int)ColNum.SlaveAdds;
				if (node.Cells.Count <= nColIndexSrc)
				{
					Program.Bug();
					return false;
				}

				cell = node.Cells[nColIndexSrc];
			}
			else if (bDiagFlags)
			{
				node = rootNode.ChildNodes[0].ChildNodes[0].ChildNodes[0]; // Managers->New->Flags node
				cell = node.Cells[3];
			}
			treeListView1.EnsureCellVisible(cell);

			node.Selected = true;
			cell.Focused = true;

			Program.MainForm.ValidateNetwork();
			treeListView1.Focus();
			return true;
		}
		#endregion

		#region SymbolTagNames
		/*++++++++++++++++++++++++++++++++++++++++++
		 |		                                  |
		 |    E D I T   T A G   N A M E S         |
		 |                                        |
		 +++++++++++++++++++++++++++++++++++++++++++*/
		private void OnSymbolTagNames(object sender, EventArgs e)
		{

			if (treeListView1.SelectedItems.Count == 0)
			{
				Program.Bug();
				return;
			}

			ColNum focusedColumn = (ColNum)(treeListView1.SelectedCellIndex);
			// Columns up to and including 6 edit manager tags; higher columns edit remote tags.
			bool bMasterTags = ((int)focusedColumn <= 6);

			/*************************************************
			 * Find out if there are any data transfer symbols
			 * we have selected.  If so, then we will need to 
			 * DC the network before the names are applied
			 * to the symbols
			 *************************************************/
			bool	bEditWithDC			= false;
			bool	bNetworkIsReadOnly	= Program.Network.IsReadOnly;
			List<TagData>	lsTags		= new List<TagData>();
			List<string>	lsTagNames	= new List<string>();

			foreach (ListViewItem item in treeListView1.SelectedItems)
			{
				TreeListView.Node node = (TreeListView.Node)item.Tag;
				TagData tag = (TagData)node.Tag;
				// A SymbolOffset of -1 marks a base address node, which has no tag names and is
				// skipped.
				if (tag.SymbolOffset == -1)
					continue;

				lsTags.Add(tag);

				Network.Station station = Program.Network.FindStationID(tag.StationID);
				if (station == null)
				{
					Program.Bug();
					return;
				}
				if (station.IsReadOnly)
					bNetworkIsReadOnly = true;

				// Editing remote tags on a module that is not data transfer requires the DC mode
				// passed to the dialog.
				if (!bMasterTags && !Network.IsDataTransferID(tag.sModuleID))
					bEditWithDC = true;

				Network.Symbol symbol = Program.Network.FindSymbol(tag.StationID, tag.sModuleID, tag.BaseIndex, tag.SymbolOffset);
				if (symbol == null)
				{
					Program.Bug();
					return;
				}

				string sTmp = (bMasterTags) ? (symbol.MasterTagNames) : (symbol.SlaveTagNames);
				// Existing tags of all selected symbols are merged case-insensitively, keeping the
				// first spelling. For example, "A,b" and "a,C" give "A,b,C".
				string[]	tagNames = sTmp.Split(new char[] { ',' });
				foreach (string sTagName in tagNames)
				{
					if (sTagName.Length == 0)
						continue;

					bool bAdd = true;
					foreach (string ss in lsTagNames)
					{
						if (string.Compare(sTagName, ss, true) == 0)
						{
							bAdd = false;
							break;
						}
					}
					if (bAdd)
						lsTagNames.Add(sTagName);

				}
			}

			if (lsTags.Count == 0)
			{
				Program.Bug();
				return;
			}

			TagNamesForm form = new TagNamesForm();
			form.TagNames = lsTagNames;
			form.bReadOnly = bNetworkIsReadOnly;
			form.bMasterSymbols = bMasterTags;
			form.bEditWithDC = bEditWithDC;

			DialogResult result = form.ShowDialog(this);
			if (result != DialogResult.OK)
				return;
			if (form.bReadOnly)
			{
				Program.Bug();
				return;
			}


			// sb is a shared builder, so it must be emptied before use.
			sb.Length = 0;
			foreach (string s in lsTagNames)
			{
				if (sb.Length > 0)
					sb.Append(',');
				sb.Append(s);
			}
			// The dialog edits lsTagNames in place, and the result is applied identically to every
			// selected symbol.
			string sTagNames = sb.ToString();
						
			Action action = new Action();
			action.Command = Action.Commands.EditTagNames;
			action.Param1 = lsTags;
			action.Param2 = sTagNames;
			action.Param3 = bMasterTags;

			if (DoEditTagNames(action))
				Program.MainForm.UndoRedoManager.AddAction(action, "Edit Tag Names",
					new UndoRedoManager.UndoHandler(UndoEditTagNames),
					new UndoRedoManager.RedoHandler(DoEditTagNames));
		}

		protected bool DoEditTagNames(object a)// Action a
		{
			Action action = (Action)a;
			List<TagData> lsTags = action.Param1 as List<TagData>;
			string sTagNames = action.Param2 as string;
			bool bMasterTags = (bool)action.Param3;

			if (lsTags == null || sTagNames == null)
			{
				Program.Bug();
				return false;
			}

			// The previous tags are captured only on the first run, so a redo keeps the original
			// values for undo.
			bool bUndoAction = (action.UndoData != null);
			if (!bUndoAction)
			{
				List<string> undoTagsNames = new List<string>(lsTags.Count);
				foreach (TagData tag in lsTags)
				{
					Network.Symbol symbol = FindSymbol(tag);
					if (symbol == null)
					{
						Program.Bug();
						return false;
					}
					undoTagsNames.Add((bMasterTags) ? symbol.MasterTagNames : symbol.SlaveTagNames);
				}
				action.UndoData = undoTagsNames;
				GetSelectedCellForUndo(action);

			}
			treeListView1.BeginUpdate();

			foreach (TagData tagData in lsTags)
				Program.Network.UpdateSymbol(tagData.StationID, tagData.sModuleID, bMasterTags, tagData.BaseIndex, tagData.SymbolOffset, null, null, sTagNames);

			if (bUndoAction)
				ReselectEditTagNameSymbols(action);

			treeListView1.EndUpdate();
			return true;
		}

		protected bool UndoEditTagNames(object a)// Action a
		{
			Action action = (Action)a;
			List<TagData> tags = action.Param1 as List<TagData>;
			string sTagNames = action.Param2 as string;
			bool bMasterColumn = (bool)action.Param3;
			List<string> undoTagNames = action.UndoData as List<string>;

			if (tags == null || sTagNames == null || undoTagNames == null)
			{
				Program.Bug();
				return false;
			}

			treeListView1.BeginUpdate();

			int nItem = 0;
			foreach (TagData tagData in tags)
			{
				// undoTagNames is parallel to the tag list by index, as built in DoEditTagNames.
				string s = undoTagNames[nItem++];
				Program.Network.UpdateSymbol(tagData.StationID, tagData.sModuleID, bMasterColumn,
					tagData.BaseIndex, tagData.SymbolOffset, null, null, s);
			}

			ReselectEditTagNameSymbols(action);
			treeListView1.EndUpdate();
			UpdateIsModified();
			return true;
		}

		protected void ReselectEditTagNameSymbols(Action action)
		{
			treeListView1.ClearSelectedNodes();
			List<TagData> tags = action.Param1 as List<TagData>;
			if (tags == null)
			{
				Program.Bug();
				return;
			}

			foreach (MediaMappingView2.TagData td in tags)
			{
				TreeListView.Node node = ViewFindSymbol(td);
				if (node == null)
				{
					Program.Bug();
					return;
				}
				treeListView1.EnsureNodeVisible(node);
				node.Selected = true;
			}
			SelectUndoCell(action);
		}
		#endregion

		#region DeleteBaseAddress

		/*******************************
		 * Delete Base Address Methods *
		 *******************************/
		protected bool IsBaseAddressSelected()
		{
			// A Manager New Symbols or Manager/RIO Symbols node contains the base address.
			// It may be the Manager New diagnostic flags node, which contains the base address as well.
			TreeListView.Node node = treeListView1.FocusedNode;
			if (node != null)
			{
				TagData tagData = node.Tag as TagData;
				// A base address node has a valid BaseIndex and a SymbolOffset of -1.
				if (tagData != null && tagData.BaseIndex != -1 && tagData.SymbolOffset == -1)
				{
					ColNum focusedColumn = (ColNum)treeListView1.FocusedCell.Index;
					if (focusedColumn == MediaMappingView2.ColNum.MasterAdds)
						return true;
					else if (Network.IsDataTransferID(tagData.sModuleID) || focusedColumn == MediaMappingView2.ColNum.SlaveAdds)
						return true;
				}
			}
			return false;
		}

		protected void DeleteBaseAddress()
		{
			TreeListView.Node node = treeListView1.FocusedNode;
			if (node == null)
			{
				Program.Bug();
				return;
			}

			TagData tagData = node.Tag as TagData;
			if (tagData != null && tagData.BaseIndex != -1 && tagData.SymbolOffset == -1)
			{
				ColNum focusedColumn = (ColNum)treeListView1.FocusedCell.Index;

				Network.Symbol symbol = FindSymbol(tagData);
				if (symbol == null || !symbol.IsBaseSymbol)
				{
					Program.Bug();
					return;
				}

				bool isMaster = true;
				if (focusedColumn == MediaMappingView2.ColNum.MasterAdds)
				{
					isMaster = true;
					// An address that is already empty is not deleted, and no undo step is
					// recorded.
					if (symbol.MasterAddress.Length == 0)
						return;
				}
				else if (Network.IsDataTransferID(tagData.sModuleID) || focusedColumn == MediaMappingView2.ColNum.SlaveAdds)
				{
					isMaster = false;
					if (symbol.SlaveAddress.Length == 0)
						return;
				}
				else
				{
					Program.Bug();
					return;
				}

				Action action = new Action();
				action.Command = Action.Commands.DeleteBaseAddress;
				action.Param1 = tagData;
				action.Param2 = focusedColumn;
				action.Param3 = isMaster;

				if (DoDeleteBaseAddress(action))
				{
					string sUndo = (isMaster) ? ("Delete Manager Base Address") : ("Delete RIO Base Address");
					Program.MainForm.UndoRedoManager.AddAction(action, sUndo,
						new UndoRedoManager.UndoHandler(UndoDeleteBaseAddress),
						new UndoRedoManager.RedoHandler(DoDeleteBaseAddress));
				}
			}
			else
				Program.Bug();
		}

		protected bool DoDeleteBaseAddress(object a)// Action a
		{
			return deleteBaseAddress(a, false);
		}

		protected bool UndoDeleteBaseAddress(object a)// Action a
		{
			return deleteBaseAddress(a, true);
		}

		/// <summary>
		/// Shared by do and undo. Do stores the current address and writes an empty one; undo
		/// writes the stored address back and clears UndoData.
		/// </summary>
		protected bool deleteBaseAddress(object a, bool bUndo)//Action a
		{
			Action action = (Action)a;
			TagData tagData = action.Param1 as TagData;
			ColNum focusedColumn = (ColNum)action.Param2;
			bool isMaster = (bool)action.Param3;

			Network.Symbol symbol = FindSymbol(tagData);
			if (symbol == null || !symbol.IsBaseSymbol)
			{
				Program.Bug();
				return false;
			}

			string newAddress = null;
			if (bUndo)
			{
				newAddress = action.UndoData as string;
				if (newAddress == null)
				{
					Program.Bug();
					return false;
				}
				// UndoData is cleared so that a following redo captures the address afresh.
				action.UndoData = null;
			}
			else
			{
				newAddress = string.Empty;
				action.UndoData = (isMaster) ? (symbol.MasterAddress) : (symbol.SlaveAddress);
			}

			Program.Network.UpdateBaseAddress(tagData.StationID, tagData.sModuleID, isMaster, tagData.BaseIndex, newAddress);
			ViewUpdateBaseAddress(tagData, isMaster);

			if (bUndo)
				EndUndo(action);
			else
				EndDo(action);
			return true;
		}
		#endregion

		/*************************
		 * Watch Window Functions *
		 **************************/
		private void OnAddToWatchWindow(object sender, EventArgs e)
		{
			List<string> symbols = new List<string>(treeListView1.SelectedItems.Count);
			ColNum focusedColumn = (ColNum)treeListView1.SelectedCellIndex;
			foreach (ListViewItem item in treeListView1.SelectedItems)
			{
				TreeListView.Node node = (TreeListView.Node)item.Tag;
				TagData tag = (TagData)node.Tag;
				if (tag.SymbolOffset >= 0)
				{
					Network.Symbol symbol = Program.Network.FindSymbol(tag.StationID, tag.sModuleID, tag.BaseIndex, tag.SymbolOffset);
					// Only manager names are collected, and only when the focused column is below
					// 6.
					if (symbol != null && (int)focusedColumn < 6)
						symbols.Add(symbol.MasterName);
				}
			}
			if (symbols.Count == 0)
			{
				Program.MainForm.Error("No manager symbols are marked");
				return;
			}

			if (!Utils.AddSymbolsToWatchWindow(Program.sMasterPath, symbols))
				Program.MainForm.Error("Failed to add symbols to the Watch Window");
			return;
		}
		/**********************
		 * Key Down Functions *
		 ************************/
		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			//+++++++++++++++++++++++++++++++++++++++++++++++++++++
			//	S E L E C T   A L L 
			//++++++++++++++++++++++++++++++++++++++++++++++++++++++
			//	Select All the symbols for the base address node
			if ((e.Control == true)
				&& (e.Shift == false)
				&& (e.Alt == false)
				&& (e.KeyCode == Keys.A))
			{
				TreeListView.Node node = treeListView1.FocusedNode;
				if (node != null)
				{
					TagData tagData = node.Tag as TagData;
					if (tagData != null)
					{
						// A module node has a module ID but BaseIndex -1. Its children are
						// selected from index 1 onward, so child 0 is never selected.
						if (!string.IsNullOrEmpty(tagData.sModuleID) && tagData.BaseIndex == -1)// a slave bus node
						{
							treeListView1.BeginUpdate();
							DeselectNonSymbolNodes();
							node.Expanded = true;
							TreeListView.Node symbolNode = node;
							for (int n = 1; n < symbolNode.ChildNodes.Count; n++)
							{
								node = symbolNode.ChildNodes[n];
								node.Selected = true;
							}
							treeListView1.EndUpdate();
							e.Handled = true;
							return;
						}
						else if (tagData.BaseIndex != -1) // a base address node
						{
							TagData baseTagData = new TagData(tagData);
							baseTagData.SymbolOffset = -1;
							node = ViewFindNode(tagData);
							if (node == null)
							{
								Program.Bug();
								e.Handled = true;
								return;
							}
							treeListView1.BeginUpdate();
							DeselectNonSymbolNodes();

							// For a base or symbol node, the siblings under its parent are
							// selected, again skipping child 0.
							TreeListView.Node symbolNode = node.ParentNode;
							for (int n = 1; n < symbolNode.ChildNodes.Count; n++)
							{
								node = symbolNode.ChildNodes[n];
								node.Selected = true;
							}
							treeListView1.EndUpdate();
							e.Handled = true;
							return;
						}
					}
				}
				Program.MainForm.StatusBarMessage("Error: Ctrl+A ignored, not on a symbol", true);
				e.Handled = true;
			}
		}

		/// <summary>
		/// Removes from the selection every node without TagData or with SymbolOffset -1, leaving
		/// only symbol nodes selected.
		/// </summary>
		protected void DeselectNonSymbolNodes()
		{
			ListView.SelectedListViewItemCollection items = treeListView1.SelectedItems;
			foreach (ListViewItem item in items)
			{
				TreeListView.Node node = item.Tag as TreeListView.Node;
				if (node == null)
				{
					Program.Bug();
					return;
				}
				TagData tagData = node.Tag as TagData;
				if (tagData == null || tagData.SymbolOffset == -1)
					node.Selected = false;
			}
		}

		/// <summary>
		/// Marked serializable so it can travel inside SRIOClipboardData.
		/// </summary>
		[System.Serializable]
		public class TagData
		{
			public int StationID, BaseIndex, SymbolOffset;
			public string sModuleID;
		

			public TagData(int stationID, string sModuleID, int baseIndex, int symbolOffset)
			{
				this.StationID = stationID;
				this.sModuleID = sModuleID;
				this.BaseIndex = baseIndex;
				this.SymbolOffset = symbolOffset;
				
			}

			public TagData(TagData tagData)
			{
				StationID = tagData.StationID;
				sModuleID = tagData.sModuleID;
				BaseIndex = tagData.BaseIndex;
				SymbolOffset = tagData.SymbolOffset;
			}

			/// <summary>
			/// Two tags are equal only when all four fields match. The module ID is compared by
			/// string value.
			/// </summary>
			public bool Equals(TagData tagData)
			{
				if (tagData == null)
					return false;
				return (StationID == tagData.StationID && sModuleID == tagData.sModuleID && BaseIndex == tagData.BaseIndex && SymbolOffset == tagData.SymbolOffset);
			}
		}

		[System.Serializable]
		protected partial class SRIOClipboardData
		{
			public TagData	TagData;							// For base address cuts and copies
			public int		Column;								// Source column of copied or cut units

			public bool		bCut;

			public DataType Type;
			public int Count;
			public List<TagData> TagList;						// For symbol list cuts and copies
			public List<Network.Module> ModuleList;
			
			public SRIOClipboardData(TagData tagData, int column, DataType type, int count, List<TagData> tagList, bool bCut)
			{
				this.TagData = tagData;
				Column = column;
				Type = type;
				Count = count;
				TagList = tagList;
				this.bCut = bCut;
			}
		}
		protected static StringBuilder sb3 = new StringBuilder();
	}
}
