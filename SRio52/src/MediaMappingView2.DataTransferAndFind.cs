/*
 * Handles data transfer arrays in the media mapping tree: creating, editing, deleting and cutting
 * them, changing transfer rates, opening a cross-reference list, and find and replace over the
 * tree's cells. Each user command fills an Action with its parameters and runs the matching Do
 * handler. When that succeeds, the Do/Undo pair is registered with the main form's
 * UndoRedoManager, so redo calls the same Do method again. Do handlers tell a first run from a
 * redo by whether UndoData is already set. Changes go to Program.Network first and then to
 * treeListView1, followed by AssignDataTransferIDs(0) and, for structural changes,
 * ValidateNetwork. The search code shares the fields findWrapped and bSelectionChanged and uses
 * the focused cell as its cursor.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Syncfusion.Windows.Forms.Tools;
using static ElveRo.PG5.SRIO.Network;

namespace ElveRo.PG5.SRIO
{
	public partial class MediaMappingView2 : System.Windows.Forms.UserControl , ISRIOView
	{
		/// <summary>
		/// Do and redo handler for adding an array: Param1..Param5 carry the station ID, type,
		/// number of media, direction and name. The module is created in the network and then
		/// appended as the last child of the station node. On the first run UndoNodeTagData is
		/// null, so the new node's TagData is saved for undo. On redo that saved module ID is put
		/// back on the recreated module, so the undo handler and later actions still find it under
		/// the same ID. Returns false if the station, its node or the new module is missing.
		/// </summary>
		protected bool DoNewDataTransferArray(object aa)
		{
			Action a = (Action)aa;
			int iStationID = (int)a.Param1;
			string sType = a.Param2 as string;
			int numberOfMedia = (int)a.Param3;
			int direction = (int)a.Param4;
			string sName = a.Param5 as string;
			TagData nodeData = a.UndoNodeTagData;
			Network network = Program.Network;
			Station station = network.FindStationID(iStationID);
			if (station == null)
			{
				Program.Bug(); return false;
			}
			
			// The station must already have a node in the tree; a mismatched command is treated as
			// a bug.
			TreeListView.Node stationNode = ViewFindStationNode(station.StationID);
			if (a.Command != Action.Commands.NewDataTransferArray || stationNode == null)
			{
				Program.Bug(); return false;
			}

			//get the data transfer module template to make a new module
			treeListView1.ClearSelectedNodes();
			// Expanding the station first lets the new child node be focused, selected and
			// scrolled into view below.
			stationNode.Expanded = true;
			Module module = network.CreateDataTransferModule(station.StationID, sType, numberOfMedia, direction, sName);
			if (module == null) return false;
			if (nodeData != null)
				module.ModuleID = nodeData.sModuleID;

			// The insert index is the current child count, so the module goes last; a station with
			// 3 child nodes gets index 3, and one with no child list gets 0.
			int ix = 0;
			if (stationNode.ChildNodes != null)
				ix = stationNode.ChildNodes.Count;
			TreeListView.Node moduleNode = AddModule(stationNode, station, module, ix);
			if (moduleNode != null && moduleNode.Item != null)
			{
				moduleNode.Item.Focused = true;
				moduleNode.Item.Selected = true;
				moduleNode.Expanded = true;
				moduleNode.Item.EnsureVisible();
			}
			if (nodeData == null)
				a.UndoNodeTagData = moduleNode.Tag as TagData;
			Program.Network.AssignDataTransferIDs(0);
			Program.MainForm.ValidateNetwork();
			treeListView1.Focus();
			return true;
		}

		/// <summary>
		/// Undo for a new array: finds the node from the TagData saved by the Do handler, then
		/// removes the module from the network and the tree. In this handler the Bug paths for a
		/// missing station or node return true.
		/// </summary>
		protected bool UndoNewDataTransferArray(object aa)
		{
			Action a = (Action)aa;
			int iStationID = (int)a.Param1;
			TagData nodeData = a.UndoNodeTagData;

			Network network = Program.Network;
			Station station = network.FindStationID(iStationID);
			if (station == null)
			{
				Program.Bug(); return true;
			}
			
			TreeListView.Node stationNode = ViewFindStationNode(station.StationID);
			if (a.Command != Action.Commands.NewDataTransferArray || stationNode == null)
			{
				Program.Bug(); return true;
			}

			// Repainting stays suspended while the node is found, scrolled to and removed, and
			// EndUpdate follows on the single path below.
			treeListView1.BeginUpdate();
			treeListView1.ClearSelectedNodes();
			TreeListView.Node node = ViewFindNode(nodeData);
			if (node == null) Program.Bug();
			else treeListView1.EnsureNodeVisible(node);

			network.DeleteDataTransferModule(iStationID, nodeData.sModuleID);
			ViewRemoveModule(iStationID, nodeData.sModuleID);
			// After the removal, whichever node still has focus is selected again so the view
			// keeps a visible selection.
			if (treeListView1.FocusedNode != null)
				treeListView1.FocusedNode.Selected = true;
			treeListView1.EndUpdate();

			Program.Network.AssignDataTransferIDs(0);
			Program.MainForm.ValidateNetwork();
			treeListView1.Focus();
			return true;
		}
		
		/// <summary>
		/// Prefills DataTransferForm from the module's first symbol, which must be a base symbol.
		/// That symbol gives the type, number of media, direction and the array name, which is the
		/// text after the last '.' of MasterName. After OK, the TagData and the new values go into
		/// an EditDataTransferArray action.
		/// </summary>
		private void OnEditDataTransferArray(object sender, System.EventArgs e)
		{
			TreeListView.Node node = treeListView1.FocusedNode;
			if (node == null || node.Tag == null)
			{
				Program.Bug();
				return;
			}
			TagData nodeData = (TagData)node.Tag;
			Network network = Program.Network;
			Station station = network.FindStationID(nodeData.StationID);
			if (station == null)
			{
				Program.Bug();
				return;
			}
			Module module = network.FindModule(nodeData.StationID, nodeData.sModuleID);
			if (module == null)
			{
				Program.Bug();
				return;
			}

			DataTransferForm dlg = new DataTransferForm();
			dlg.EditDialog = true;
			dlg.sStationName = station.StationName;
			// A module with no symbols leaves the dialog's type, count, direction and name at
			// their defaults.
			if (module.Symbols.Count > 0)
			{
				Symbol symbol = module.Symbols[0];
				if (!symbol.IsBaseSymbol)
				{
					Program.Bug();
					return;
				}
				// Direction is 1 for analogue or digital input symbols and 0 for every other mode;
				// UndoDeleteDataTransferArray uses the same mapping.
				dlg.Direction = (symbol.Mode == Network.Symbol.Modes.AnalogueInput || symbol.Mode == Network.Symbol.Modes.DigitalInput) ? 1 : 0;
				dlg.sType = symbol.Type;
				dlg.NumberOfMedia = symbol.NumberOfMedia;
				// A MasterName without a '.' is treated as a bug and the dialog is never shown;
				// "a.b.Arr" gives the array name "Arr".
				int ix = symbol.MasterName.LastIndexOf('.');
				if (ix < 0)
				{
					Program.Bug();
					return;
				}
				dlg.sArrayName = symbol.MasterName.Substring(ix + 1);
			}
			dlg.sModuleID = nodeData.sModuleID;

			// Cancel leaves the network unchanged and records no undo step.
			if (dlg.ShowDialog(this) != DialogResult.OK)
				return;
			Action action = new Action();
			action.Command = Action.Commands.EditDataTransferArray;
			action.Param1 = nodeData;
			action.Param2 = dlg.sType;
			action.Param3 = dlg.NumberOfMedia;
			action.Param4 = dlg.Direction;
			action.Param5 = dlg.sArrayName;

			if (DoEditDataTransferArray(action))
			{
				Program.MainForm.UndoRedoManager.AddAction(action, "Edit Data Transfer Array",
					new UndoRedoManager.UndoHandler(this.UndoEditDataTransferArray), new UndoRedoManager.RedoHandler(this.DoEditDataTransferArray));
			}
		}

		/// <summary>
		/// Do and redo handler for an edit. On the first run UndoData is null, so the module is
		/// snapshotted before UpdateDataTransferModule changes it. On redo the first-run snapshot
		/// is kept because it still holds the pre-edit state, and bSelect is true so the node is
		/// also expanded.
		/// </summary>
		protected bool DoEditDataTransferArray(object aa)
		{
			Action a = (Action)aa;
			if (a.Command != Action.Commands.EditDataTransferArray)
			{
				Program.Bug(); return false;
			}
			TagData nodeData = (TagData)a.Param1;
			Network network = Program.Network;
			Station station = network.FindStationID(nodeData.StationID);
			if (station == null)
			{
				Program.Bug(); return false;
			}
			Module module = network.FindModule(nodeData.StationID, nodeData.sModuleID);
			if (module == null)
			{
				Program.Bug(); return false;
			}

			bool bSelect = a.UndoData != null;
			if (!bSelect)
			{
				// The snapshot's symbol list is filled with new Symbol objects built from the
				// current ones, so it does not share entries with the live module.
				Module clone = new Module(module);
				foreach (Symbol symbol in module.Symbols)
				{
					Symbol newSymbol = new Symbol(symbol);
					clone.Symbols.Add(newSymbol);
				}
				a.UndoData = clone;
			}
			string sType = (string)a.Param2;
			int numberOfMedia = (int)a.Param3;
			int direction = (int)a.Param4;
			string sName = (string)a.Param5;
			network.UpdateDataTransferModule(station.StationID, module.ModuleID, sType, numberOfMedia, direction, sName);

			TreeListView.Node moduleNode = ViewUpdateModule(station.StationID, module.ModuleID);
			if (moduleNode != null && moduleNode.Item != null)
			{
				moduleNode.Item.Focused = true;
				moduleNode.Item.Selected = true;
				if (bSelect)
					moduleNode.Expanded = true;
			}

			Program.Network.AssignDataTransferIDs(0);
			Program.MainForm.ValidateNetwork();
			treeListView1.Focus();
			return true;
		}

		/// <summary>
		/// Undo for an edit: checks that the module found by TagData has the snapshot's ModuleID,
		/// then replaces the live module's symbol list with copies of the snapshot's symbols. Only
		/// the symbols are restored; the live module object stays in place.
		/// </summary>
		protected bool UndoEditDataTransferArray(object aa)
		{
			Action a = (Action)aa;
			TagData nodeData = a.Param1 as TagData;
			Module clone = a.UndoData as Module;
			if (a.Command != Action.Commands.EditDataTransferArray || nodeData == null || clone == null)
			{
				Program.Bug(); return false;
			}

			Network network = Program.Network;
			Station station = network.FindStationID(nodeData.StationID);
			if (station == null)
			{
				Program.Bug(); return false;
			}

			Module module = network.FindModule(nodeData.StationID, nodeData.sModuleID);
			if (module == null || module.ModuleID != clone.ModuleID)
			{
				Program.Bug(); return false;
			}

			// New copies are made on every undo, so the snapshot stays unchanged for a later undo
			// after a redo.
			module.Symbols.Clear();
			foreach (Symbol symbol in clone.Symbols)
			{
				Symbol newSymbol = new Symbol(symbol);
				module.Symbols.Add(newSymbol);
			}

			TreeListView.Node moduleNode = ViewUpdateModule(station.StationID, clone.ModuleID);
			if (moduleNode != null && moduleNode.Item != null)
			{
				moduleNode.Item.Focused = true;
				moduleNode.Item.Selected = true;
				moduleNode.Expanded = true;
			}

			Program.Network.AssignDataTransferIDs(0);
			Program.MainForm.ValidateNetwork();
			treeListView1.Focus();
			return true;
		}


		/// <summary>
		/// Delete or cut of the selected arrays. Every selected row must carry TagData whose module
		/// ID passes Network.IsDataTransferID; any other row stops the whole command with a
		/// message. Copies of the TagData go into the action, so later changes to the tree nodes do
		/// not alter it. bCut only changes the wording and is stored in Param2. With 3 rows the
		/// prompt reads "Delete the 3 selected Data Transfer Arrays?".
		/// </summary>
		private void DeleteDataTransferArrays(bool bCut)
		{
			//first check if the selection is valid for deletion
			List<TagData> nodeData = new List<TagData>();
			bool bInvalid = false;
			foreach (ListViewItem item in treeListView1.SelectedItems)
			{
				TreeListView.Node node = item.Tag as TreeListView.Node;
				if (node == null) { bInvalid = true; break; }
				if (!(node.Tag is TagData)) { bInvalid = true; break; }
				TagData d = (TagData)node.Tag;
				if (!Network.IsDataTransferID(d.sModuleID)) { bInvalid = true; break; }
				nodeData.Add(new TagData(d)); //clone
			}
			if (bInvalid)
			{
				string cap = bCut ? "Cannot cut these items. Please select only Data Transfer Arrays." :
					"Cannot delete these items. Please select only Data Transfer Arrays.";
				MessageBox.Show(Program.MainForm, cap, bCut ? "Cut" : "Delete", MessageBoxButtons.OK, MessageBoxIcon.Stop);
				Focus();
				return;
			}
			string sCaption = "", sWarning;
			if (bCut)
			{
				sCaption = "Cut Data Transfer Array";
				if (nodeData.Count == 1)
					sWarning = "Cut the selected Data Transfer Array?";
				else
					sWarning = String.Format("Cut the {0} selected Data Transfer Arrays?", nodeData.Count);
			}
			else
			{
				sCaption = "Delete Data Transfer Array";
				if (nodeData.Count == 1)
					sWarning = "Delete the selected Data Transfer Array?";
				else
					sWarning = String.Format("Delete the {0} selected Data Transfer Arrays?", nodeData.Count);
			}
			DialogResult result = MessageBox.Show(this, sWarning, sCaption, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
			if (result != DialogResult.OK) return;

			//execute the command
			Action action = new Action();
			action.Command = Action.Commands.DeleteDataTransferArray;
			action.Param1 = nodeData; //save redo data where the module is stored in network
			action.Param2 = bCut;

			if (DoDeleteDataTransferArray(action))
			{
				if (bCut)
				{
					if (nodeData.Count == 1)
						sCaption = "Cut Data Transfer Array";
					else
						sCaption = String.Format("Cut {0} Data Transfer Arrays", nodeData.Count);
				}
				else
				{
					if (nodeData.Count == 1)
						sCaption = "Delete Data Transfer Array";
					else
						sCaption = String.Format("Delete {0} Data Transfer Arrays", nodeData.Count);
				}
				Program.MainForm.UndoRedoManager.AddAction(action, sCaption,
				new UndoRedoManager.UndoHandler(this.UndoDeleteDataTransferArray), new UndoRedoManager.RedoHandler(this.DoDeleteDataTransferArray));
			}
		}

		/// <summary>
		/// Do and redo handler for delete: for each TagData it finds the module, keeps a reference
		/// to that module object in a new UndoData list, deletes it from the network and removes
		/// its node. A redo therefore replaces UndoData with the modules present at that time. Each
		/// early return calls EndUpdate, so BeginUpdate is always balanced.
		/// </summary>
		protected bool DoDeleteDataTransferArray(object aa)
		{
			Action a = (Action)aa;
			List<TagData> nodeData = a.Param1 as List<TagData>;
			if (a.Command != Action.Commands.DeleteDataTransferArray || nodeData == null)
			{
				Program.Bug(); return false;
			}

			List<Module> undoClone = new List<Module>();
			a.UndoData = undoClone;

			treeListView1.BeginUpdate();
			foreach (TagData d in nodeData)
			{
				Module module = Program.Network.FindModule(d.StationID, d.sModuleID);
				if (module == null)
				{
					treeListView1.EndUpdate();
					Program.Bug(); return false;
				}
				undoClone.Add(module);
				if (!Program.Network.DeleteDataTransferModule(d.StationID, d.sModuleID))
				{
					treeListView1.EndUpdate();
					return false;
				}
				ViewRemoveModule(d.StationID, d.sModuleID);

			}
			treeListView1.EndUpdate();

			Program.Network.AssignDataTransferIDs(0);
			Program.MainForm.ValidateNetwork();
			treeListView1.Focus();
			return true;
		}

		/// <summary>
		/// Undo for delete: pairs nodeData[i] with UndoData[i] by position, so both lists must have
		/// the same length. Each module is recreated with CreateDataTransferModule from its first
		/// stored symbol and then gets its original module ID and symbol list back. The loop stops
		/// at the first station, node, name or creation failure, ends the update and reports a bug.
		/// </summary>
		protected bool UndoDeleteDataTransferArray(object aa)
		{
			Action a = (Action)aa;
			List<TagData> nodeData = a.Param1 as List<TagData>;
			bool bCut = (bool)a.Param2;
			List<Module> undoClone = a.UndoData as List<Module>;

			Network network = Program.Network;

			if (nodeData == null || undoClone == null || nodeData.Count != undoClone.Count)
			{
				Program.Bug(); return false;
			}

			treeListView1.BeginUpdate();
			treeListView1.ClearSelectedNodes();
			bool success = true; int ii = 0;

			foreach (TagData d in nodeData)
			{
				Station station = network.FindStationID(d.StationID);
				if (station == null)
				{
					success = false; break;
				}
				TreeListView.Node stationNode = ViewFindStationNode(station.StationID);
				if (stationNode == null)
				{
					success = false; break;
				}
				Module clone = undoClone[ii];
				ii++;

				//get the data transfer module template to make a new module
				Symbol symbol = clone.Symbols[0];
				int direction = (symbol.Mode == Network.Symbol.Modes.AnalogueInput || symbol.Mode == Network.Symbol.Modes.DigitalInput) ? 1 : 0;
				string sMasterName = symbol.MasterName;
				int ix = sMasterName.LastIndexOf('.');
				// MasterName needs at least one character before its last '.'. With "S.Arr", ix is
				// 1, becomes 2 after the increment, and Substring(2, 3) gives "Arr".
				if (ix <= 0)
				{
					success = false; break;
				}
				ix++;
				string sName = sMasterName.Substring(ix, sMasterName.Length - ix);
				Module module = network.CreateDataTransferModule(station.StationID, symbol.Type, symbol.NumberOfMedia, direction, sName);
				if (module == null)
				{
					success = false; break;
				}
				// Restoring the original ID keeps the saved TagData, which a redo uses, pointing
				// at this module.
				module.ModuleID = d.sModuleID;
				module.Symbols = clone.Symbols;

				ix = 0;
				if (stationNode.ChildNodes != null)
					ix = stationNode.ChildNodes.Count;
				TreeListView.Node moduleNode = AddModule(stationNode, station, clone, ix);
				if (moduleNode == null)
				{
					success = false; break;
				}
				if (moduleNode.Item != null)
				{
					moduleNode.Item.Focused = true;
					moduleNode.Item.Selected = true;
					moduleNode.Item.EnsureVisible();
				}
			}

			treeListView1.EndUpdate();
			if (!success)
			{
				Program.Bug(); return false;
			}
			Program.Network.AssignDataTransferIDs(0);
			Program.MainForm.ValidateNetwork();
			return true;
		}

		/// <summary>
		/// Opens the cross-reference dialog for the symbol under the focused cell. Columns up to
		/// MasterComment count as the master side, later ones as the slave side. For rows whose
		/// TagData has StationID -1, the symbol is built from the row's cell texts and only the
		/// master side is allowed. Other rows read the symbol from the module, with the master path
		/// or the station's file path.
		/// </summary>
		private void OnCrossReferenceList(object sender, System.EventArgs e)
		{
			if (treeListView1.FocusedItem == null)
			{
				Program.Bug(); return;
			}
			TreeListView.Node node = (TreeListView.Node)treeListView1.FocusedItem.Tag;
			if (node == null || !(node.Tag is TagData))
			{
				Program.Bug(); return;
			}

			TagData nodeData = (TagData)node.Tag;
			bool bMaster = treeListView1.FocusedCell.Index <= (int)MediaMappingView2.ColNum.MasterComment;

			Network.Symbol symbol = null;
			string sPath = null;
			if (nodeData.StationID == -1)
			{
				if (!bMaster)
				{
					Program.Bug(); return;
				}
				symbol = new Network.Symbol();
				symbol.MasterName = node.Cells[(int)ColNum.MasterSymbol].Text;
				if (String.IsNullOrEmpty(symbol.MasterName))
					return;
				symbol.Type = node.Cells[(int)ColNum.MasterType].Text;
				symbol.MasterAddress = node.Cells[(int)ColNum.MasterAdds].Text;
				symbol.MasterComment = node.Cells[(int)ColNum.MasterComment].Text;
				sPath = Program.sMasterPath;
			}
			else
			{
				Station station = Program.Network.FindStationID(nodeData.StationID);
				Module module = Program.Network.FindModule(nodeData.StationID, nodeData.sModuleID);
				if (station == null || module == null || nodeData.BaseIndex < 0)
				{
					Program.Bug(); return;
				}
				// The symbol index is BaseIndex + SymbolOffset + 1; BaseIndex 4 and SymbolOffset 2
				// give module.Symbols[7].
				int ix = nodeData.BaseIndex + nodeData.SymbolOffset + 1;
				symbol = module.Symbols[ix];
				sPath = bMaster ? Program.sMasterPath : station.FilePath;
			}
			if (symbol == null || sPath == null)
			{
				Program.Bug(); return;
			}

			// The lookup file is the chosen path with its extension replaced by ".pcd", so "x.abc"
			// becomes "x.pcd".
			string sPcdFilePath = System.IO.Path.ChangeExtension(sPath, ".pcd");
			ElveRo.PG5.Build.Sasm52.PCDSYM2 sym = new ElveRo.PG5.Build.Sasm52.PCDSYM2();
			sym.Type = (byte)(symbol.Type == "R" ? 5 : 3);
			sym.sExpression = bMaster ? symbol.MasterAddress : symbol.SlaveAddress;
			sym.SymbolName = bMaster ? symbol.MasterName : symbol.SlaveName;
			sym.Comment = bMaster ? symbol.MasterComment : symbol.SlaveComment;
			sym.Flags = 1u;
			ElveRo.PG5.Build.Sasm52.PcdCreateXrefDlg(this.Handle, sPcdFilePath, ref sym, "_RIO Symbols.sy5");
		}

		/// <summary>
		/// GetSelectedTransferRanges returns the affected items plus station and module counts for
		/// the dialog. A null result ends the command silently, and an empty list shows a hint. The
		/// dialog starts at the rate of the first item's base symbol, module.Symbols[BaseIndex].
		/// </summary>
		private void OnTransferRate(object sender, System.EventArgs e)
		{
			if (treeListView1.SelectedItems.Count == 0)
				return;

			int numStations, numModules;
			List<TagData> nodeData = GetSelectedTransferRanges(out numStations, out numModules);
			if (nodeData == null)
				return;
			if (nodeData.Count == 0)
			{
				MessageBox.Show(this, "Please select the RIOs, modules or data transfer arrays whose transfer rate you want to change.",
								"Transfer Rate", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			TagData firstItem = nodeData[0];
			Module module = Program.Network.FindModule(firstItem.StationID, firstItem.sModuleID);
			if (module == null)
			{
				Program.Bug(); return;
			}
			Symbol symbol = module.Symbols[firstItem.BaseIndex];

			TransferRateForm dlg = new TransferRateForm();
			dlg.NumStations = numStations;
			dlg.NumModules = numModules;
			dlg.NumTransferItems = nodeData.Count;
			dlg.TransferRate = symbol.TransferRate;
			if (dlg.ShowDialog(this) != DialogResult.OK)
				return;

			Action action = new Action();
			action.Command = Action.Commands.ModifyTransferRates;
			action.Param1 = nodeData;
			action.Param2 = dlg.TransferRate;

			if (DoModifyTransferRates(action))
			{
				Program.MainForm.UndoRedoManager.AddAction(action, "Modify Transfer Rates",
					new UndoRedoManager.UndoHandler(this.UndoModifyTransferRates), new UndoRedoManager.RedoHandler(this.DoModifyTransferRates));
			}
		}

		/// <summary>
		/// Do and redo handler for a rate change. On the first run it records each item's old rate
		/// in nodeData order, stores the selected rows in Param3 and saves the focused cell through
		/// GetSelectedCellForUndo. On redo it clears the selection, applies the rate again and
		/// restores the saved rows and cell. The loop stops at the first symbol that cannot be
		/// found or updated.
		/// </summary>
		protected bool DoModifyTransferRates(object aa)
		{
			Action a = (Action)aa;
			List<TagData> nodeData = a.Param1 as List<TagData>;
			int rate = (int)a.Param2;
			// On the first run Param3 is still null; it is filled from the current selection
			// below.
			List<TagData> selectedItems = a.Param3 as List<TagData>;
			if (a.Command != Action.Commands.ModifyTransferRates || nodeData == null)
			{
				Program.Bug(); return false;
			}

			List<int> oldRates = null; //for undo
			bool bRedo = a.UndoData != null;
			if (!bRedo)
			{
				oldRates = new List<int>();
				a.UndoData = oldRates;
				a.Param3 = GetSelectedTagData(); //save selected rows for Undo
				GetSelectedCellForUndo(a);
			}
			else
			{
				treeListView1.ClearSelectedNodes();
				if (selectedItems == null)
					Program.Bug();
			}

			foreach (TagData d in nodeData)
			{
				if (!bRedo)
				{
					var s = Program.Network.FindSymbol(d.StationID, d.sModuleID, d.BaseIndex, d.SymbolOffset);
					if (s == null)
					{
						Program.Bug();
						break;
					}
					// oldRates[i] belongs to nodeData[i]; UndoModifyTransferRates depends on that
					// order.
					oldRates.Add(s.TransferRate);
				}
				if (!Program.Network.UpdateTransferRate(d.StationID, d.sModuleID, d.BaseIndex, rate))
					break;
				ViewUpdateSymbol(d);
			}

			if (bRedo)
			{
				foreach (TagData d in selectedItems)
				{
					TreeListView.Node n = ViewFindNode(d);
					if (n != null)
					{
						treeListView1.EnsureNodeVisible(n);
						n.Selected = true;
					}
				}
				SelectUndoCell(a);
			}
			Program.Network.AssignDataTransferIDs(0);
			return true;
		}

		/// <summary>
		/// Undo for a rate change: walks nodeData in the same order and writes oldRates back; with
		/// nodeData [A, B] and oldRates [100, 200], A gets 100 and B gets 200. It then selects the
		/// rows saved in Param3 again and refocuses the saved cell.
		/// </summary>
		protected bool UndoModifyTransferRates(object aa)
		{
			Action a = (Action)aa;
			List<TagData> nodeData = a.Param1 as List<TagData>;
			List<int> oldRates = a.UndoData as List<int>;
			List<TagData> selectedItems = a.Param3 as List<TagData>;
			if (a.Command != Action.Commands.ModifyTransferRates || nodeData == null || oldRates == null || selectedItems == null)
			{
				Program.Bug(); return false;
			}

			treeListView1.BeginUpdate();
			treeListView1.ClearSelectedNodes();
			int ix = 0;
			foreach (TagData d in nodeData)
			{
				int rate = oldRates[ix++];
				if (!Program.Network.UpdateTransferRate(d.StationID, d.sModuleID, d.BaseIndex, rate))
					break;
				ViewUpdateSymbol(d);
			}
			foreach (TagData d in selectedItems)
			{
				TreeListView.Node n = ViewFindNode(d);
				if (n != null)
				{
					treeListView1.EnsureNodeVisible(n);
					n.Selected = true;
				}
			}
			SelectUndoCell(a);
			treeListView1.EndUpdate();
			Program.Network.AssignDataTransferIDs(0);
			return true;
		}

		/// <summary>
		/// A single FindForm2 is created on first use and reused after that, with FindNext as its
		/// find callback. The form is shown modeless with this view as owner. Clearing
		/// bSelectionChanged keeps the current selection as the search range.
		/// </summary>
		private void OnFind(object sender, System.EventArgs e)
		{
			bSelectionChanged = false;
			if (findForm == null)
			{
				findForm = new FindForm2();
				findForm.DoFindNextHandler = new FindForm2.DoFindNextDelegate(this.FindNext);
			}
			if (findForm.IsDisposed)
			{
				Program.Bug(); return;
			}
			if (findForm.Visible)
				findForm.Focus();
			else
				findForm.Show(this);
		}

		/// <summary>
		/// Creates one FindReplaceForm on first use and wires its find, replace, replace-all and
		/// selection-check callbacks to this view. bSelection is set from HasSelection each time
		/// the form is shown again.
		/// </summary>
		private void OnFindAndReplace(object sender, System.EventArgs e)
		{
			bSelectionChanged = false;
			if (findReplaceForm == null)
			{
				findReplaceForm = new FindReplaceForm();
				findReplaceForm.DoFindNextHandler = new FindReplaceForm.DoFindNextDelegate(this.FindNext);
				findReplaceForm.DoReplaceNextHandler = new FindReplaceForm.DoReplaceNextDelegate(this.ReplaceNext);
				findReplaceForm.DoReplaceAllHandler = new FindReplaceForm.DoReplaceAllDelegate(this.ReplaceAll);
				findReplaceForm.IsValidSelection = new FindReplaceForm.IsValidSelectionDelegate(this.EditableRowsSelected);
			}
			if (findReplaceForm.IsDisposed)
			{
				Program.Bug(); return;
			}
			if (findReplaceForm.Visible)
				findReplaceForm.Focus();
			else
			{
				findReplaceForm.bSelection = HasSelection();
				findReplaceForm.Show(this);
			}
		}

		private void OnItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
		{
			//we need this to reset the Find selction
			bSelectionChanged = true;
		}
		
		/// <summary>
		/// Searches cell by cell from the focused cell with GetNextCell, so the cell already
		/// focused is never tested; with no focused cell the search begins after the root row's
		/// first cell. bStart resets the wrap state, and in selection mode it moves the cursor to
		/// the first cell of the first selected row. After a pass that reaches the end, findWrapped
		/// is set, so the next call starts again from the root. A match outside selection mode
		/// selects only its row, then the cell is focused and scrolled into view.
		/// </summary>
		public bool FindNext(bool bStart, string sText, FindForm2.FindOption findOptions)
		{
			Program.MainForm.StatusBarMessage(null, false);
			if (!this.Visible)
				Program.MainForm.OnViewMediaMapping(this, System.EventArgs.Empty);
			bool bSelection = ((findOptions & FindForm2.FindOption.Selection) != 0);
			bool bFindAndReplace = ((findOptions & FindForm2.FindOption.FindAndReplace) != 0);
			// A selection change since the last call restarts a selection-limited search.
			if (bSelection && bSelectionChanged)
			{
				bSelectionChanged = false;
				bStart = true;
			}

			TreeListView.Node.Cell findCell = treeListView1.FocusedCell;
			if (findCell == null)
				findCell = rootNode.Cells[0]; //start from the beginning

			if (bStart)
			{
				findWrapped = false;
				if (!bSelection)
					treeListView1.ClearSelectedNodes();
				if (bStart)
				{
					TreeListView.Node findNode;
					if (bSelection)
					{
						if (treeListView1.SelectedItems.Count == 0)
							findCell = treeListView1.FocusedCell;
						else
						{
							findNode = treeListView1.SelectedItems[0].Tag as TreeListView.Node;
							if (findNode == null || findNode.Cells.Count < 1)
							{
								Program.Bug(); return false;
							}
							findCell = findNode.Cells[0];
						}
					}
				}
			}

			if (findWrapped) //not a normal start So if the list wrapped, start the search from the beginning
			{
				findCell = rootNode.Cells[0];
				findWrapped = false;
			}

			int ixText;
			// Advances one cell at a time, skipping cells of unselected rows in selection mode;
			// the loop ends at a match or at null past the last cell.
			for (; ; )
			{
				if (findCell == null)
					return false;
				findCell = treeListView1.GetNextCell(findCell);
				if (findCell == null) break;
				if (bSelection)
				{
					if (!findCell.OwnerNode.Selected)
						continue;
				}
				if (compareCell(findCell, sText, findOptions, out ixText))
					break;
			}
			if (findCell != null)
			{
				if (!bSelection)
				{
					treeListView1.ClearSelectedNodes();
					findCell.OwnerNode.Selected = true;
				}
				treeListView1.EnsureCellVisible(findCell);
				findCell.Focused = true;
				treeListView1.Focus();
				return true;
			}
			//we failed to find it. Check the list again from the beginning
			findWrapped = true;
			string msg;
			if (bFindAndReplace)
				msg = bSelection ? "Find and Replace: End of selection" : "Find and Replace: Searched to end of list";
			else
				msg = "Find: Searched to end of list";
			Program.MainForm.StatusBarMessage(msg, true);
			return false;
		}

		//returns true if match
		private bool compareCell(TreeListView.Node.Cell cell, string findText, FindForm2.FindOption findOptions, out int ixText)
		{
			// Empty cells never match. In replace mode only TextBox-editor cells can match. Unless
			// the All flag is set, the cell's column must be one of the six master or slave
			// symbol, address and comment columns whose flag is in the options. The match is a
			// substring search that is case sensitive only with MatchCase, and ixText returns its
			// position for replaceText.
			ixText = -1;
			string cellText = cell.Text;
			if (String.IsNullOrEmpty(cellText))
				return false; //no comparison
			//bFindAndReplace means we only need the cells where there is an editor. 
			if ((findOptions & FindForm2.FindOption.FindAndReplace) != 0 &&
				cell.Editor != TreeListView.Editor.TextBox)
				return false;

			FindForm2.FindOption testOption;
			if ((findOptions & FindForm2.FindOption.All) == 0)
			{
				testOption = 0;
				switch ((MediaMappingView2.ColNum)cell.Index)
				{
					case ColNum.MasterSymbol: testOption = FindForm2.FindOption.MasterSymbol; break;
					case ColNum.MasterAdds: testOption = FindForm2.FindOption.MasterAddress; break;
					case ColNum.MasterComment: testOption = FindForm2.FindOption.MasterComment; break;
					case ColNum.SlaveSymbol: testOption = FindForm2.FindOption.SlaveSymbol; break;
					case ColNum.SlaveAdds: testOption = FindForm2.FindOption.SlaveAddress; break;
					case ColNum.SlaveComment: testOption = FindForm2.FindOption.SlaveComment; break;
					default: return false;
				}
				if ((findOptions & testOption) == 0)
					return false;
			}

			ixText = cellText.IndexOf(findText, (findOptions & FindForm2.FindOption.MatchCase) != 0 ?
				StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase);
			if (ixText < 0) return false;

			if ((findOptions & FindForm2.FindOption.MatchWord) != 0)
			{
				//this option means find any 'word', meaning that the candidate word must be preceded
				//and followed by some 'non-word' chqracter. Such as space, tab or punctuation.
				StringComparison comparison = (findOptions & FindForm2.FindOption.MatchCase) != 0 ?
					StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase;
				char ch;
				// Tries each occurrence in turn. For "ab" in "cab ab", the hit at 1 follows 'c'
				// and is skipped; the hit at 4 follows a space and ends the string, so it matches
				// with ixText 4.
				for (; ixText >= 0; ixText = cellText.IndexOf(findText, ixText + 1, comparison))
				{
					if (ixText > 0)
					{
						ch = cellText[ixText - 1];
						if (Char.IsLetterOrDigit(ch) || ch == '_')
							continue;
					}
					int ix = ixText + findText.Length; //index of character just past the found string
					if (ix >= cellText.Length)
						return true;//found at the end of the string
					ch = cellText[ix];
					if (!Char.IsLetterOrDigit(ch) && ch != '_')
						return true; //is a word
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// At the start of a selection-limited replace it checks that the rows are editable,
		/// focuses the first cell of the first selected row and only searches. Later calls first
		/// replace the first match in the focused cell, if that cell has an editor and still
		/// matches, and then move to the next match through FindNext.
		/// </summary>
		public bool ReplaceNext(bool bStart, string sText, string sNewText, FindForm2.FindOption findOptions)
		{
			Program.MainForm.StatusBarMessage(null, false);
			if (!this.Visible)
				Program.MainForm.OnViewMediaMapping(this, System.EventArgs.Empty);
			bool bSelection = ((findOptions & FindForm2.FindOption.Selection) != 0);
			if (bSelection && bSelectionChanged)
			{
				bSelectionChanged = false;
				bStart = true;
			}

			if (bStart && bSelection)
			{
				//first start from the beginning of the selection
				if (!EditableRowsSelected())
				{
					Program.MainForm.StatusBarMessage("Error: Invalid selection for Find And Replace", true);
					return false;
				}
				TreeListView.Node node = treeListView1.SelectedItems[0].Tag as TreeListView.Node;
				if (node == null || node.Cells.Count < 1)
				{
					Program.Bug(); return false;
				}
				node.Cells[0].Focused = true;
				return FindNext(bStart, sText, findOptions);
			}
			//if not start then  do the replace on the Focused cell.
			TreeListView.Node.Cell cell = treeListView1.FocusedCell;
			if (cell != null && cell.Editor != TreeListView.Editor.None)
			{
				int ixText;
				if (compareCell(cell, sText, findOptions, out ixText))
					replaceText(cell, sText, sNewText, ixText);
			}
			return FindNext(bStart, sText, findOptions);
		}

		/// <summary>
		/// True only for a non-empty selection in which every row's TagData exists and has
		/// SymbolOffset &gt;= 0; a row without a node is treated as a bug.
		/// </summary>
		public bool EditableRowsSelected()
		{
			if (treeListView1.SelectedItems.Count == 0) return false;
			foreach (ListViewItem item in treeListView1.SelectedItems)
			{
				TreeListView.Node node = item.Tag as TreeListView.Node;
				if (node == null) { Program.Bug(); return false; }
				TagData tagData = node.Tag as TagData;
				if (tagData == null || tagData.SymbolOffset < 0) return false;
			}
			return true;
		}

		/// <summary>
		/// Builds the new text in the shared builder sb2, replacing only the occurrence at ixText;
		/// "abcab" with "ab" at 0 and "X" becomes "Xcab". The action stores the TagData, column
		/// index, old text and new text. While replaceAllActions exists, the action is collected
		/// there instead of being added to the undo stack.
		/// </summary>
		private bool replaceText(TreeListView.Node.Cell findCell, string sText, string sNewText, int ixText)
		{
			//create a new string with the text replaced
			sb2.Length = 0;
			sb2.Append(findCell.Text);
			sb2.Remove(ixText, sText.Length);
			sb2.Insert(ixText, sNewText);
			string sReplace = sb2.ToString();
			TagData nodeData = findCell.OwnerNode.Tag as TagData;
			if (nodeData == null)
			{
				Program.Bug(); return false;
			}

			Action action = new Action();
			action.Command = Action.Commands.FindAndReplace;
			action.Param1 = nodeData;
			action.Param2 = findCell.Index;
			action.Param3 = findCell.Text;
			action.Param4 = sReplace;
			if (DoFindAndReplace(action))
			{
				if (replaceAllActions != null)
					replaceAllActions.Add(action);
				else
					Program.MainForm.UndoRedoManager.AddAction(action, "Find and Replace",
					new UndoRedoManager.UndoHandler(this.UndoFindAndReplace), new UndoRedoManager.RedoHandler(this.DoFindAndReplace));
				return true;//success	
			}
			return false;
		}

		/// <summary>
		/// Do and undo share findAndReplace; the flag selects the direction, false to apply and
		/// true to revert.
		/// </summary>
		private bool DoFindAndReplace(object a)
		{
			return findAndReplace(a, false);
		}

		private bool UndoFindAndReplace(object a)
		{
			return findAndReplace(a, true);
		}

	}
}
