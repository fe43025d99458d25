/*
 * Builds and edits the tree-list rows that show each station's modules and their I/O symbols, and
 * keeps them in step with the network model. AddBaseSymbol and AddSymbol lay out one row per
 * symbol, attach a TagData locating that symbol, and hook Validate* delegates onto the editable
 * cells. Each delegate is called with a char for every keystroke and with the final string when
 * editing ends, and returns null to accept or a message to reject. A changed value becomes an
 * Action that the matching Do handler applies at once, after which the action is registered with
 * the undo/redo manager using that Do handler as its redo and the matching Undo handler as its
 * undo. The View* helpers find, refresh, insert and remove station, module and symbol nodes, and
 * OnUpdateEvent rebuilds stations when the network reports changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Syncfusion.Windows.Forms.Tools;

using ElveRo.PG5.Build;
using Module = ElveRo.PG5.SRIO.Network.Module;
using Symbol = ElveRo.PG5.SRIO.Network.Symbol;

namespace ElveRo.PG5.SRIO
{
	public partial class MediaMappingView2 : System.Windows.Forms.UserControl, ISRIOView
	{
		/// <summary>
		/// Returns the heading text for a module. A slot number of -1 marks a data transfer array,
		/// whose text is built from its first symbol; any other module shows as "Slot N,
		/// description". " [Transfer Disabled]" is appended in both cases when transfer is switched
		/// off.
		/// </summary>
		public static string GetModuleText(Network.Module module)
		{
			// sb3 is a shared builder, so it is emptied on every call; ToString copies its
			// contents into the returned string.
			sb3.Length = 0;
			if (module.SlotNumber == -1)
			{
				sb3.Append("Data Transfer Array");
				if (module.Symbols.Count>0)
				{
					Network.Symbol symbol = module.Symbols[0];
					// Only the part after the last dot is shown, and only when the dot is not the
					// first character. For example, "Net.Block" adds ": Block".
					int dot= symbol.MasterName.LastIndexOf('.');
					if (dot>0)
					{
						sb3.Append(": ");
						sb3.Append(symbol.MasterName, dot+1, symbol.MasterName.Length-dot-1);
					}
					// Input modes point from RIO to Manager ("<-"). Every other mode points the
					// other way. The same Type and NumberOfMedia are printed on both sides, e.g.
					// "Manager T 100[8] -> RIO T 200[8]".
					string arrow = symbol.Mode==Network.Symbol.Modes.AnalogueInput 
						|| symbol.Mode==Network.Symbol.Modes.DigitalInput
						? "<-" : "->";
					sb3.AppendFormat(", Manager {0} {1}[{2}] {3} RIO {4} {5}[{6}]", symbol.Type, symbol.MasterAddress, symbol.NumberOfMedia, arrow, symbol.Type, symbol.SlaveAddress, symbol.NumberOfMedia);
				}
			}
			else
			{
				// Modules without the -1 slot marker show only their slot and description, with no
				// symbol details.
				sb3.AppendFormat("Slot {0}, {1}", module.SlotNumber, module.ModuleDesc);
			}
			if (module.TransferDisabled)
			{
				sb3.Append(" [Transfer Disabled]");
			}
			return sb3.ToString();
		}

		
		//-------------------------- private helper functions --------------------------

		protected TreeListView.Node AddBaseSymbol(TreeListView.Node moduleNode, Network.Station stn, Module module, int baseIndex)
		{
			// Adds the row for the base symbol at baseIndex, the first entry of a symbol group.
			// Cells are added in this order: type with media count, master address, master
			// comment, transfer rate, direction, and then the four RIO columns. ViewUpdateSymbol
			// and ViewUpdateBaseAddress depend on this order.
			Symbol symbol = module.Symbols[baseIndex];
			TreeListView.Node baseNode = moduleNode.AddChildNode(symbol.MasterName);
			// A symbol offset of -1 marks a base row. ViewUpdateSymbol relies on that value to
			// refresh the transfer-rate cell, and baseIndex + (-1) + 1 maps the row back to
			// Symbols[baseIndex].
			baseNode.Tag = new TagData(stn.StationID, module.ModuleID, baseIndex, -1);
			baseNode.ForeBrush = Brushes.Blue;
			baseNode.BackBrush = baseAddsBackBrush;

			string text =  string.Format("{0} [{1}]", symbol.Type, symbol.NumberOfMedia);

			TreeListView.Node.Cell cell = baseNode.Cells.Add(text);
			cell.ForeBrush= Brushes.Black;

			cell= baseNode.Cells.Add(symbol.MasterAddress);
			cell.ForeBrush = Brushes.Black;
			// A cell is editable only when neither the station nor the whole network is read-only.
			// The same test guards every editor set in this method.
			if (!stn.IsReadOnly && !Program.Network.IsReadOnly)
			{
				cell.Editor = TreeListView.Editor.TextBox;
				cell.ValidateMethod = new TreeListView.Node.Cell.ValidateDelegate(ValidateMasterBaseAddress);
				cell.BackBrush = symbolBackBrush;
			}

			cell = baseNode.Cells.Add(symbol.MasterComment);
			cell.ForeBrush = Brushes.Green;

			text = string.Format("{0}ms", symbol.TransferRate);
			cell = baseNode.Cells.Add(text);
			cell.BackBrush = symbolBackBrush;
			cell.ForeBrush = Brushes.Black;

			// The drop-down entries end in "ms". ValidateTransferRate strips those last two
			// characters before parsing the number.
			cell.ComboBoxText = "50ms;100ms;200ms;400ms;800ms";
			if (!stn.IsReadOnly && !Program.Network.IsReadOnly)
			{
				cell.Editor = TreeListView.Editor.ComboBox;
				cell.ValidateMethod = new TreeListView.Node.Cell.ValidateDelegate(ValidateTransferRate);
			}

			// The direction cell holds 2 for analogue and digital outputs and 1 for every other
			// mode.
			int direction = 1;

			if (symbol.Mode==Network.Symbol.Modes.AnalogueOutput 
				|| symbol.Mode==Network.Symbol.Modes.DigitalOutput)
			{
				direction = 2;
			}
			cell = baseNode.Cells.Add(direction);
			cell.ForeBrush = Brushes.Black;
			
			// For a station without a program, a module in a real slot gets one empty cell in
			// place of the RIO columns. Data transfer modules (slot -1) always get the RIO
			// columns.
			if (!stn.HasProgram && module.SlotNumber!=-1)
			{
				baseNode.Cells.Add("");
				return baseNode;
			}


			cell = baseNode.Cells.Add(symbol.SlaveName);
			cell.ForeBrush = Brushes.Blue;

			cell = baseNode.Cells.Add(symbol.Type);
			cell.ForeBrush = Brushes.Black;


			cell = baseNode.Cells.Add(symbol.SlaveAddress);
			cell.ForeBrush = Brushes.Black;

			// The RIO base address can be edited only on data transfer modules, which are detected
			// here by module ID rather than by slot number.
			if (Network.IsDataTransferID(module.ModuleID))
			{
				cell.BackBrush = symbolBackBrush;
				if (!stn.IsReadOnly && !Program.Network.IsReadOnly)
				{
					cell.Editor = TreeListView.Editor.TextBox;
					cell.ValidateMethod = new TreeListView.Node.Cell.ValidateDelegate(ValidateSlaveBaseAddress);
				}
			}

			cell = baseNode.Cells.Add(symbol.SlaveComment);
			cell.ForeBrush = Brushes.Green;

			return baseNode;
		}

		/// <summary>
		/// Adds the row for the member at symbolOffset after the base symbol at baseIndex. For
		/// example, baseIndex 4 and offset 2 show Symbols[7]. It returns null after reporting a bug
		/// when that index is past the end of the list. Member rows cannot edit addresses or type.
		/// Only the master name and comment can be edited, plus the RIO name and comment on data
		/// transfer modules.
		/// </summary>
		protected TreeListView.Node AddSymbol(TreeListView.Node moduleNode, Network.Station stn, Module module, int baseIndex, int symbolOffset)
		{
			bool bReadOnly = stn.IsReadOnly || Program.Network.IsReadOnly;
			int symbolIndex = baseIndex + symbolOffset+1;
			if (symbolIndex>=module.Symbols.Count)
			{
				Program.Bug();
				return null;
			}
			bool isDataTransferNode = module.SlotNumber==-1;
			Symbol symbol = module.Symbols[symbolIndex];


			TreeListView.Node symbolNode = moduleNode.AddChildNode(symbol.MasterName);
			symbolNode.Tag = new TagData(stn.StationID, module.ModuleID, baseIndex, symbolOffset);
			symbolNode.ForeBrush = Brushes.Blue;
			// Symbols flagged as not used get the read-only background and no editor, so their
			// name cannot be changed.
			if (symbol.bNotUsed)
			{
				symbolNode.BackBrush = readOnlyBackBrush;
			}
			else
			{
				symbolNode.BackBrush = symbolBackBrush;
				if (!bReadOnly)
				{
					symbolNode.Editor = TreeListView.Editor.TextBox;
					symbolNode.ValidateMethod = new TreeListView.Node.Cell.ValidateDelegate(ValidateMasterSymbol);
				}
			}
			TreeListView.Node.Cell cell;

			cell = symbolNode.Cells.Add(symbol.Type);
			cell.ForeBrush = Brushes.Black;
			cell.BackBrush = readOnlyBackBrush;

			cell = symbolNode.Cells.Add(symbol.MasterAddress);
			cell.ForeBrush = Brushes.Black;
			cell.BackBrush = readOnlyBackBrush;

			cell = symbolNode.Cells.Add(symbol.MasterComment);
			cell.ForeBrush = Brushes.Green;
			if (symbol.bNotUsed)
			{
				symbolNode.BackBrush = readOnlyBackBrush;
			}
			else
			{
				cell.BackBrush = symbolBackBrush;
				if (!bReadOnly)
				{
					cell.Editor = TreeListView.Editor.TextBox;
					cell.ValidateMethod = new TreeListView.Node.Cell.ValidateDelegate(ValidateMasterComment);
				}

			}

			// This placeholder fills the transfer-rate column, because the rate is set only on the
			// base row.
			cell = symbolNode.Cells.Add(string.Empty);
			cell.BackBrush = readOnlyBackBrush;

			int direction = 1;
			if (symbol.Mode==Network.Symbol.Modes.AnalogueOutput 
				|| symbol.Mode==Network.Symbol.Modes.DigitalOutput)
			{
				direction = 2;
			}
			cell = symbolNode.Cells.Add(direction);
			cell.ForeBrush = Brushes.Black;
			cell.BackBrush = readOnlyBackBrush;
			
			// This mirrors the early return in AddBaseSymbol. Program-less stations in a real slot
			// get a single empty cell in place of the RIO columns.
			if (!stn.HasProgram && !isDataTransferNode)
			{
				cell = symbolNode.Cells.Add(string.Empty);
				cell.BackBrush = readOnlyBackBrush;
				return symbolNode;
			}

			cell = symbolNode.Cells.Add(symbol.SlaveName);
			// The RIO name and comment are editable only inside a data transfer array (slot -1).
			// Elsewhere they are shown with the read-only background.
			if (isDataTransferNode)
			{
				cell.ForeBrush = Brushes.Blue;
				cell.BackBrush = symbolBackBrush;
				if (!bReadOnly)
				{
					cell.Editor = TreeListView.Editor.TextBox;
					cell.ValidateMethod = new TreeListView.Node.Cell.ValidateDelegate(ValidateSlaveSymbol);
				}
			}
			else
			{
				cell.ForeBrush = Brushes.Blue;
				cell.BackBrush = readOnlyBackBrush;
			}


			cell = symbolNode.Cells.Add(symbol.Type);
			cell.ForeBrush = Brushes.Black;
			cell.BackBrush = readOnlyBackBrush;

			cell = symbolNode.Cells.Add(symbol.SlaveAddress);
			cell.ForeBrush = Brushes.Black;
			cell.BackBrush = readOnlyBackBrush;

			cell = symbolNode.Cells.Add(symbol.SlaveComment);
			cell.BackBrush = readOnlyBackBrush;
			if (isDataTransferNode)
			{
				cell.ForeBrush = Brushes.Green;
				cell.BackBrush = symbolBackBrush;
				if (!bReadOnly)
				{
					cell.Editor = TreeListView.Editor.TextBox;
					cell.ValidateMethod = new TreeListView.Node.Cell.ValidateDelegate(ValidateSlaveComment);
				}
			}
			else
			{
				cell.ForeBrush = Brushes.Green;
				cell.BackBrush = readOnlyBackBrush;
			}


			return symbolNode;
		}
	
		
		/// <summary>
		/// Validates the diagnostic flag address cell. Keystrokes are limited to letters, digits,
		/// space, underscore, dot, plus and minus. A finished string is trimmed, applied through an
		/// undoable EditDiagFlagAddress action when modified, and then checked as an expression.
		/// </summary>
		protected string ValidateDiagFlagAddress(ref object data, object tag, int index, bool bModified)
		{
			if (data.GetType()==typeof(char))
			{
				char c=(char)data;
				if (Char.IsLetterOrDigit(c))
				{
					return null;
				}
				else if (" _. +-".IndexOf(c)>=0)
				{
					return null;
				}
				return "Error: Invalid key pressed";
			}
			else if (data.GetType()==typeof(string))
			{
				// The old value is read from Program.Network.sDiagFlagAdds before
				// DoEditDiagFlagAddress overwrites it, so undo can restore it.
				string newValue= ((string)data).Trim();
				if (bModified)
				{
					Action action = new Action();
					action.Command = Action.Commands.EditDiagFlagAddress;
					action.Param1= newValue;
					action.Param2= Program.Network.sDiagFlagAdds;

					if (DoEditDiagFlagAddress(action))
					{
						string caption = "Edit Diag Flag Address";
						Program.MainForm.UndoRedoManager.AddAction(action, 
							caption,
							new UndoRedoManager.UndoHandler(this.UndoEditDiagFlagAddress),
							new UndoRedoManager.RedoHandler(this.DoEditDiagFlagAddress)
							);
					}
				}
				// This check runs even when bModified is false, so a non-empty invalid stored
				// value is reported every time editing ends. An empty string is always accepted.
				if (newValue.Length>0 && !Program.Network.CheckExpression(newValue))
				{
					return "Error: Invalid symbol or expression";
				}
			}
			return null;
		}

		
		/// <summary>
		/// Both wrappers pass their ref data straight through, and the flag selects the master
		/// (Manager) or slave (RIO) address.
		/// </summary>
		protected string ValidateMasterBaseAddress(ref object data, object tag, int index, bool bModified)
		{
			return validateBaseAddress(true, ref data, tag, index, bModified);
		}

		protected string ValidateSlaveBaseAddress(ref object data, object tag, int index, bool bModified)
		{
			return validateBaseAddress(false, ref data, tag, index, bModified);
		}

		/// <summary>
		/// Validates an address edit using the same keystroke filter as the diagnostic flag
		/// address. When the trimmed string was modified, the symbol is looked up through its
		/// TagData, the edit is applied and recorded for undo, and only then is the value checked
		/// as an expression.
		/// </summary>
		protected string validateBaseAddress(bool bMaster, ref object data, object tag, int index, bool bModified)
		{
			if (data.GetType()==typeof(char))
			{
				char c=(char)data;
				if (Char.IsLetterOrDigit(c))
				{
					return null;
				}
				else if (" _. +-".IndexOf(c)>=0)
				{
					return null;
				}
				return "Error: Invalid key pressed";
			}
			else if (data.GetType()==typeof(string))
			{
				string value= ((string)data).Trim();
				TagData tagData = (TagData)tag;
				if (bModified)
				{
					Network.Symbol symbol = Program.Network.FindSymbol(tagData.StationID, tagData.sModuleID, tagData.BaseIndex, tagData.SymbolOffset);
					if (symbol==null)
					{
						Program.Bug();
						return "Internal Error 823";
					}

					Action action = new Action();
					action.Command = Action.Commands.EditBaseAddress;
					action.Param1= tagData;
					action.Param2= value;
					// The current address is captured as Param3 before the edit is applied, so
					// UndoEditBaseAddress can restore it.
					action.Param3= bMaster ? symbol.MasterAddress : symbol.SlaveAddress;
					action.Param4= bMaster;

					// Because DoEditBaseAddress always returns true, every modified value is
					// stored and recorded for undo, even one the following check rejects.
					if (DoEditBaseAddress(action))
					{
						string caption = bMaster ? "Edit Manager Address" : "Edit RIO Address";
						Program.MainForm.UndoRedoManager.AddAction(action, 
							caption,
							new UndoRedoManager.UndoHandler(this.UndoEditBaseAddress),
							new UndoRedoManager.RedoHandler(this.DoEditBaseAddress)
							);
					}
					// Unlike the diagnostic flag validator, the expression check here runs only
					// for modified values.
					if (value.Length>0 && !Program.Network.CheckExpression(value))
					{
						return "Error: Invalid symbol or expression";
					}
				}
			}
			return null;
		}

		/// <summary>
		/// These wrappers pass data by value, so validateSymbol cannot change what the cell holds.
		/// </summary>
		protected string ValidateMasterSymbol(ref object data, object tag, int index, bool bModified)
		{
			return validateSymbol(true, data, tag, index, bModified);
		}
		protected string ValidateSlaveSymbol(ref object data, object tag, int index, bool bModified)
		{
			return validateSymbol(false, data, tag, index, bModified);
		}
		/// <summary>
		/// Validates a symbol name. Keystrokes may only be letters, digits, underscore or dot. A
		/// modified string is not trimmed; it is applied and recorded for undo, and a non-empty
		/// name must then pass IsValidUserSymbol.
		/// </summary>
		protected string validateSymbol(bool bMaster, object data, object tag, int index, bool bModified)
		{
			if (data.GetType()==typeof(char))
			{
				char c=(char)data;
				// An allowed key falls through to the final return null.
				if (!Char.IsLetterOrDigit(c) && c!='_' && c!='.')
				{
					return "Error: Invalid key pressed";
				}
			}
			else if (data.GetType()==typeof(string))
			{
				string input= (string)data;
				TagData tagData = (TagData)tag;
				if (bModified)
				{
					Network.Symbol symbol = Program.Network.FindSymbol(tagData.StationID, tagData.sModuleID, tagData.BaseIndex, tagData.SymbolOffset);
					if (symbol==null)
					{
						Program.Bug();
						return "Internal Error 712";
					}
					Action action = new Action();
					action.Command = Action.Commands.EditSymbol;
					action.Param1= tagData;
					action.Param2= input;
					action.Param3= bMaster ? symbol.MasterName : symbol.SlaveName;
					action.Param4= bMaster;

					if (DoEditSymbol(action))
					{
						string caption = bMaster ? "Edit Manager Symbol" : "Edit RIO Symbol";
						Program.MainForm.UndoRedoManager.AddAction(action, 
							caption,
							new UndoRedoManager.UndoHandler(this.UndoEditSymbol),
							new UndoRedoManager.RedoHandler(this.DoEditSymbol)
							);
					}
				}
				// This check runs on every final string, whether modified or not.
				if (input.Length>0 && !ElveRo.PG5.Build.Utils.IsValidUserSymbol(input))
				{
					return "Error: Invalid symbol name";
				}
			}
			return null;
		}

		protected string ValidateMasterComment(ref object data, object tag, int index, bool bModified)
		{
			return validateComment(true, data, tag, index, bModified);
		}

		protected string ValidateSlaveComment(ref object data, object tag, int index, bool bModified)
		{
			return validateComment(false, data, tag, index, bModified);
		}

		/// <summary>
		/// Comments accept any keystroke, because char data skips every branch. A modified string
		/// is stored as typed through an undoable EditComment action, with the previous master or
		/// slave comment kept in Param3.
		/// </summary>
		protected string validateComment(bool bMaster, object data, object tag, int index, bool bModified)
		{
			if (data.GetType()==typeof(string))
			{
				TagData tagData = (TagData)tag;
				if (bModified)
				{
					Network.Symbol symbol = Program.Network.FindSymbol(tagData.StationID, tagData.sModuleID, tagData.BaseIndex, tagData.SymbolOffset);
					if (symbol==null)
					{
						return "Internal Error 712";
					}
					Action action = new Action();
					action.Command = Action.Commands.EditComment;
					action.Param1= tagData;
					action.Param2= (string)data;
					action.Param3= bMaster ? symbol.MasterComment : symbol.SlaveComment;
					action.Param4= bMaster;

					if (DoEditComment(action))
					{
						string caption = bMaster ? "Edit Manager Comment" : "Edit RIO Comment";
						Program.MainForm.UndoRedoManager.AddAction(action, 
							caption,
							new UndoRedoManager.UndoHandler(this.UndoEditComment),
							new UndoRedoManager.RedoHandler(this.DoEditComment)
							);
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Handles the transfer-rate drop-down. Only the final string is looked at, and text that
		/// does not parse to a number is quietly ignored.
		/// </summary>
		protected string ValidateTransferRate(ref object data, object tag, int index, bool bModified)
		{
			if (data.GetType()!=typeof(string))
			{
				return null;
			}
			if (bModified)
			{
				TagData tagData = (TagData)tag;
				string text =(string)data;
				// This removes the trailing "ms" from the drop-down entry, so "200ms" becomes
				// "200" and then the integer 200.
				text= text.Substring(0, text.Length-2);
				int newRate;
				if (int.TryParse(text, out newRate))
				{
					Network.Symbol symbol = Program.Network.FindSymbol(tagData.StationID, tagData.sModuleID, tagData.BaseIndex, tagData.SymbolOffset);
					if (symbol==null)
					{
						Program.Bug();
						return "Internal Error 801";
					}

					Action action = new Action();
					action.Command = Action.Commands.ChangeTransferRate;
					action.Param1= tagData;
					action.Param2= newRate;
					action.Param3= symbol.TransferRate;

					if (DoChangeTransferRate(action))
					{
						Program.MainForm.UndoRedoManager.AddAction(action, "Change Transfer Rate",
							new UndoRedoManager.UndoHandler(this.UndoChangeTransferRate),
							new UndoRedoManager.RedoHandler(this.DoChangeTransferRate)
							);
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Finishes any edit that is in progress, committing it or discarding it according to
		/// bAcceptChanges. It does nothing when no cell is being edited.
		/// </summary>
		public void EndEditing(bool bAcceptChanges)
		{
			if (treeListView1.IsEditing())
			{
				treeListView1.EndEditing(bAcceptChanges);
			}
		}

		//----------------Undo--------
		protected void EndDo(Action action)
		{
			// Shared tail of every Do handler except the diagnostic-flag one. If the action
			// already carries UndoNodeTagData, the selection is cleared and moved to that cell;
			// otherwise the action is passed to GetSelectedCellForUndo. The network is then
			// revalidated and focus returns to the tree.
			bool bSelectBase = action.UndoNodeTagData!=null;
			if (bSelectBase)
			{
				treeListView1.ClearSelectedNodes();
				SelectUndoCell(action);
			}
			else
			{
				GetSelectedCellForUndo(action);
			}
			Program.MainForm.ValidateNetwork();
			treeListView1.Focus();
		}

		protected void EndUndo(Action action)
		{
			// Shared tail of every Undo handler except the diagnostic-flag one. It reselects the
			// action's cell, refreshes the symbol row, revalidates the network and updates the
			// modified state.
			treeListView1.ClearSelectedNodes();
			SelectUndoCell(action);

			// Param1 holds a TagData for symbol, address, comment and rate actions. For any other
			// action the row refresh is skipped.
			TagData tagData = action.Param1 as TagData;
			if (tagData!=null)
			{
				ViewUpdateSymbol(tagData);
			}

			Program.MainForm.ValidateNetwork();
			UpdateIsModified();
		}

		//----------------Do/Undo Functions -------
		protected bool DoEditSymbol(object a)
		{
			// Each Do/Undo pair below calls one worker with a flag that picks the new value (do
			// and redo) or the old value (undo) stored in the action.
			return editSymbol(a, false);
		}
		protected bool UndoEditSymbol(object a)
		{
			return editSymbol(a, true);
		}
		/// <summary>
		/// Action layout: Param1 is the TagData, Param2 the new name, Param3 the old name and
		/// Param4 whether it is the master side. A failed model update is reported as a bug, but
		/// the view is still refreshed and true is returned.
		/// </summary>
		protected bool editSymbol(object a, bool bUndo)
		{
			Action action = (Action)a;
			TagData tagData = action.Param1 as TagData;
			string newValue= action.Param2 as string;
			string oldValue=	action.Param3 as string;
			bool bMaster = (bool)action.Param4;

			string value = bUndo ? oldValue : newValue;

			// Null is passed for the comment and the last argument. The comment worker below
			// passes a comment with a null name, so each call changes only one field.
			if (!Program.Network.UpdateSymbol(tagData.StationID, tagData.sModuleID, 
				bMaster, 
				tagData.BaseIndex, tagData.SymbolOffset,
				value, null, null))
			{
				Program.Bug();
			}
			
			ViewUpdateSymbol(tagData);
			if (bUndo)
			{
				EndUndo(action);
			}
			else
			{
				EndDo(action);
			}
			return true;
		}

		protected bool DoEditDiagFlagAddress(object a)
		{
			return editDiagFlagAddress(a, false);
		}
		protected bool UndoEditDiagFlagAddress(object a)
		{
			return editDiagFlagAddress(a, true);
		}
		/// <summary>
		/// Unlike the other actions, this one keeps the new value in Param1 and the old value in
		/// Param2, with no TagData. It marks the network modified itself and rebuilds the
		/// diagnostic flag nodes in place of calling EndDo or EndUndo.
		/// </summary>
		protected bool editDiagFlagAddress(object a, bool bUndo)
		{
			Action action = (Action)a;
			string newValue= action.Param1 as string;
			string oldValue=	action.Param2 as string;

			Program.Network.sDiagFlagAdds = bUndo ? oldValue : newValue;
			Program.Network.IsModified = true;

			// On do and redo, the selected cell is handed to GetSelectedCellForUndo before
			// ViewUpdateDiagnosticFlags rebuilds the nodes. On undo, the selection is cleared
			// instead, and SelectUndoCell then picks the cell in both cases.
			if (!bUndo)
			{
				GetSelectedCellForUndo(action);
			}
			ViewUpdateDiagnosticFlags();
			if (bUndo)
			{
				treeListView1.ClearSelectedNodes();
			}
			SelectUndoCell(action);

			Program.MainForm.ValidateNetwork();
			treeListView1.Focus();

			return true;
		}
		protected bool DoEditBaseAddress(object a)
		{
			return editBaseAddress(a, false);
		}
		protected bool UndoEditBaseAddress(object a)
		{
			return editBaseAddress(a, true);
		}
		/// <summary>
		/// The parameter layout matches editSymbol, but the symbol offset is not passed to the
		/// model. A base address change goes through UpdateBaseAddress by base index, and the whole
		/// group's rows are then refreshed.
		/// </summary>
		protected bool editBaseAddress(object a, bool bUndo)
		{
			Action action = (Action)a;
			TagData tagData = action.Param1 as TagData;
			string newValue= action.Param2 as string;
			string oldValue=	action.Param3 as string;
			bool bMaster = (bool)action.Param4;

			string value = bUndo ? oldValue : newValue;

			if (!Program.Network.UpdateBaseAddress(tagData.StationID, tagData.sModuleID, 
				bMaster, 
				tagData.BaseIndex, value))
			{
				Program.Bug();
			}
			
			// Refreshing only this row would leave the other rows of the group showing stale
			// addresses, so ViewUpdateBaseAddress rewrites every row under the module.
			ViewUpdateBaseAddress(tagData, bMaster);
			if (bUndo)
			{
				EndUndo(action);
			}
			else
			{
				EndDo(action);
			}
			return true;
		}

		protected bool DoEditComment(object a)
		{
			return editComment(a, false);
		}
		protected bool UndoEditComment(object a)
		{
			return editComment(a, true);
		}
		/// <summary>
		/// Same layout as editSymbol, but the value goes into the comment argument of UpdateSymbol
		/// and the name argument is null.
		/// </summary>
		protected bool editComment(object a, bool bUndo)
		{
			Action action = (Action)a;
			TagData tagData = action.Param1 as TagData;
			string newComment= action.Param2 as string;
			string oldComment=	action.Param3 as string;
			bool bMaster = (bool)action.Param4;
			string value = bUndo ? oldComment : newComment;
			if (!Program.Network.UpdateSymbol(tagData.StationID, tagData.sModuleID, 
				bMaster, 
				tagData.BaseIndex, tagData.SymbolOffset,
				null, value, null))
			{
				Program.Bug();
			}
			
			ViewUpdateSymbol(tagData);
			if (bUndo)
			{
				EndUndo(action);
			}
			else
			{
				EndDo(action);
			}

			return true;
		}
	
		protected bool DoChangeTransferRate(object a)
		{
			return changeTransferRate(a, false);
		}
		protected bool UndoChangeTransferRate(object a)
		{
			return changeTransferRate(a, true);
		}
		/// <summary>
		/// Param2 and Param3 are unboxed as int, so they must hold integers as stored by
		/// ValidateTransferRate. The rate is updated by base index, because it belongs to the whole
		/// group.
		/// </summary>
		protected bool changeTransferRate(object a, bool bUndo)
		{
			Action action = (Action)a;
			TagData tagData = action.Param1 as TagData;
			int newRate= (int)action.Param2;
			int oldRate=	(int)action.Param3;

			int rate = bUndo ? oldRate : newRate;

			Program.Network.UpdateTransferRate(tagData.StationID, tagData.sModuleID, 
				tagData.BaseIndex, rate);
			
			ViewUpdateSymbol(tagData);
			// Data transfer IDs are reassigned after every rate change, whether the change is done
			// or undone.
			Program.Network.AssignDataTransferIDs(0);
			
			if (bUndo)
			{
				EndUndo(action);
			}
			else
			{
				EndDo(action);
			}

			return true;
		}

		//-------------------- event processing functions  ---------------

		protected void OnUpdateEvent(object sender, UpdateEventArgs e)
		{
			// Handles network change notifications inside a single BeginUpdate/EndUpdate pair.
			// Changed stations are rebuilt by removing the node and inserting it again, which
			// keeps the root list sorted by station name.
			treeListView1.BeginUpdate();
			treeListView1.ClearSelectedNodes();
			Expanded expanded = Expanded.None;
			switch (e.Type)
			{
				case UpdateEventArgs.EventType.ModifyStation:
				case UpdateEventArgs.EventType.RenameStation:
				{
					Network.Station stn = Program.Network.FindStationID(e.StationID);
					if (stn==null)
					{
						Program.Bug();
						break;
					}
					string name = stn.StationName;
					// The old node is looked up by ID and removed. The model station is then
					// inserted again, so a renamed station moves to its new sorted position.
					ViewRemoveStation(e.StationID, ref expanded);
					TreeListView.Node reinsertNode = ViewInsertStation(stn);
					reinsertNode.Expanded=true;
					treeListView1.ClearSelectedNodes();
					reinsertNode.Selected=true;
					reinsertNode.Item.EnsureVisible();
					// Only a rename rebuilds the diagnostic flags here. Adding and deleting a
					// station also rebuild them below.
					if (e.Type==UpdateEventArgs.EventType.RenameStation)
					{
						ViewUpdateDiagnosticFlags();
					}
					break;
				}
				case UpdateEventArgs.EventType.AddStation:
				{
					Network.Station stn = Program.Network.FindStationID(e.StationID);
					if (stn==null)
					{
						Program.Bug();
						break;
					}
					// The root is expanded first so that the new station and its modules can be
					// shown expanded and scrolled into view.
					if (!this.rootNode.Expanded)
					{
						this.rootNode.Expanded=true;
					}
					TreeListView.Node newNode = ViewInsertStation(stn);
					if (newNode!=null)
					{
						ExpandNode(newNode, Expanded.Module);
						treeListView1.ClearSelectedNodes();
						newNode.Selected=true;
						newNode.Item.EnsureVisible();
						ViewUpdateDiagnosticFlags();
					}
					break;
				}
				// No model lookup is needed, because the station no longer has to exist in the
				// network; its node is found by ID in the tree.
				case UpdateEventArgs.EventType.DeleteStation:
					ViewRemoveStation(e.StationID, ref expanded);
					ViewUpdateDiagnosticFlags();
					break;

				case UpdateEventArgs.EventType.DeviceConfigChanged:
				{
					Network.Station stn = Program.Network.FindStationID(e.StationID);
					if (stn==null)
					{
						Program.Bug();
						break;
					}
					// A device configuration change rebuilds the station's node the same way a
					// modify does, but does not scroll the new node into view.
					ViewRemoveStation(e.StationID, ref expanded);
					TreeListView.Node newNode = ViewInsertStation(stn);
					if (newNode!=null)
					{
						if (!this.rootNode.Expanded)
						{
							this.rootNode.Expanded=true;
						}
						newNode.Expanded=true;
						treeListView1.ClearSelectedNodes();
						newNode.Selected=true;
					}
					break;
				}

				// Selection events need no rebuild; they only reach the shared selection step
				// below.
				case UpdateEventArgs.EventType.SelectStation:
					break;

			}
			// Whatever item still has focus after the rebuild is marked selected again.
			if (treeListView1.FocusedItem!=null)
			{
				treeListView1.FocusedItem.Selected=true;
			}
			treeListView1.EndUpdate();
		}

		//-------------------- view functions  ---------------

		protected TreeListView.Node ViewFindNode(TagData tagData)
		{	
			// Maps a TagData to its tree node by how much of it is filled in. A null module ID
			// means a station node, a negative base index means a module node, and anything else
			// means a symbol row.
			if (tagData==null)
			{
				return null;
			}
			if (tagData.StationID==-1) // dumy project only
			{
				TreeListView.Node projectNode = rootNode.ChildNodes[0];
				if (projectNode.ChildNodes.Count>0)
				{
					TreeListView.Node stationNode = projectNode.ChildNodes[0];
					if (stationNode.ChildNodes.Count>0)
					{
						return stationNode.ChildNodes[0];
					}
				}
				return null;
			}
			// Station and module lookups search by ID only, so the base index and offset are
			// ignored at those levels.
			if (tagData.sModuleID==null)
			{
				return ViewFindStationNode(tagData.StationID);
			}
			if (tagData.BaseIndex<0)
			{
				return ViewFindModule(tagData.StationID, tagData.sModuleID);
			}
			return ViewFindSymbol(tagData);
		}

		/// <summary>
		/// Scans the module's child rows for the first one whose TagData has the same base index
		/// and symbol offset. It returns null when the module or the row is not in the tree, for
		/// example while the module is collapsed and has no children.
		/// </summary>
		protected TreeListView.Node ViewFindSymbol(TagData tagData)
		{
			TreeListView.Node moduleNode = ViewFindModule(tagData.StationID, tagData.sModuleID);
			if (moduleNode!=null && moduleNode.ChildNodes!=null)
			{
				for (int i=0; i<moduleNode.ChildNodes.Count; i++)
				{
					TreeListView.Node symbolNode = moduleNode.ChildNodes[i];
					TagData thisTagData =(TagData)symbolNode.Tag;
					if (thisTagData.BaseIndex==tagData.BaseIndex && thisTagData.SymbolOffset == tagData.SymbolOffset)
					{
						return symbolNode;
					}
				}
			}
			return null;
		}


		
		/// <summary>
		/// Copies the current model values into an existing symbol row. It returns false when the
		/// row is not shown, and reports a bug if the module or symbol index no longer matches.
		/// </summary>
		public bool ViewUpdateSymbol(TagData tagData)
		{
			TreeListView.Node node = ViewFindSymbol(tagData);
			if (node==null)
			{
				return false;
			}
			Network.Module module = Program.Network.FindModule(tagData.StationID, tagData.sModuleID);
			if (module==null)
			{
				Program.Bug();
				return false;
			}
			// This uses the same index formula as AddSymbol, so offset -1 refers to the base
			// symbol itself.
			int index = tagData.BaseIndex + tagData.SymbolOffset + 1;
			if (index>=module.Symbols.Count)
			{
				Program.Bug();
				return false;
			}
			Network.Symbol symbol = module.Symbols[index];
			if (symbol==null)
			{
				Program.Bug();
				return false;
			}

			// The cell indices follow the order of Cells.Add in AddSymbol and AddBaseSymbol: 1 is
			// the node name, 3 the master address, 4 the master comment and 5 the rate column.
			node.Cells[1].Text = symbol.MasterName;
			node.Cells[3].Text = symbol.MasterAddress;
			node.Cells[4].Text = symbol.MasterComment;
			
			// Base address
			if (tagData.SymbolOffset==-1)
			{
				string text = string.Format("{0}ms", symbol.TransferRate);
				node.Cells[5].Text = text;
			}

			// RIO columns
			if (node.Cells.Count>=10)
			{
				node.Cells[7].Text = symbol.SlaveName;
				node.Cells[9].Text = symbol.SlaveAddress;
				node.Cells[10].Text = symbol.SlaveComment;
			}
			return true;
		}

		/// <summary>
		/// Rewrites the master (cell 3) or RIO (cell 9) address on every row under the module that
		/// owns the edited row. The new values come from the model, so every row of the group shows
		/// the model's current addresses.
		/// </summary>
		public bool ViewUpdateBaseAddress(TagData tagData, bool bMaster)
		{
			TreeListView.Node node = ViewFindSymbol(tagData);
			if (node==null)
			{
				return false;
			}
			Network.Module module = Program.Network.FindModule(tagData.StationID, tagData.sModuleID);
			if (module==null || tagData.BaseIndex >= module.Symbols.Count)
			{
				Program.Bug();
				return false;
			}
			TreeListView.Node parentNode = node.ParentNode;
			// update all symbols

			treeListView1.BeginUpdate();
			// A collapsed module's rows are not refreshed here. A lookup failure stops the loop
			// after reporting a bug, but EndUpdate still runs.
			if (parentNode.Expanded)
			{
				for (int i=0; i<parentNode.ChildNodes.Count; i++)
				{
					node = parentNode.ChildNodes[i];
					TagData thisTagData =node.Tag as TagData;
					if (thisTagData==null)
					{
						Program.Bug();
						break;
					}
					Network.Symbol symbol = Program.Network.FindSymbol(thisTagData.StationID, thisTagData.sModuleID, thisTagData.BaseIndex, thisTagData.SymbolOffset);
					if (symbol==null)
					{
						Program.Bug();
						break;
					}
					if (bMaster)
					{
						node.Cells[3].Text = symbol.MasterAddress;
					}
					else
					{
						node.Cells[9].Text = symbol.SlaveAddress;
					}
				}
			}
			// A data transfer module's heading repeats the addresses (see GetModuleText), so it is
			// rebuilt too.
			if (Network.IsDataTransferID(module.ModuleID))
			{
				parentNode.Cells[1].Text = GetModuleText(module);
			}
			treeListView1.EndUpdate();
			return true;
		}


		/// <summary>
		/// Removes a station node and reports through expanded how deeply it was open. Station
		/// means the node and its parent were expanded, and Module means its first module was
		/// expanded as well. It returns false and reports a bug when the station is not in the
		/// tree.
		/// </summary>
		protected bool ViewRemoveStation(int stationID, ref Expanded expanded)
		{
			expanded = Expanded.None;
			TreeListView.Node node = ViewFindStationNode(stationID);
			if (node==null)
			{
				Program.Bug();
				return false;
			}

			// The first module alone stands for all modules when the depth is judged.
			if (node.Expanded && node.ParentNode.Expanded)
			{
				expanded = Expanded.Station;
				if (node.ChildNodes!=null && node.ChildNodes.Count>0 && node.ChildNodes[0].Expanded)
				{
					expanded = Expanded.Module;
				}
			}
			rootNode.ChildNodes.Remove(node);
			return true;
		}

		/// <summary>
		/// Inserts a station node at its place in name order under the root. Nodes with a null Tag
		/// are skipped. A station whose name matches an existing one is reported as a bug and not
		/// inserted.
		/// </summary>
		protected TreeListView.Node ViewInsertStation(Network.Station stn)
		{
			if (rootNode.ChildNodes==null)
			{
				return AddStationNode(rootNode, stn);
			}

			TreeListView.Node node=null;
			int index=0;
			for (index=0; index<rootNode.ChildNodes.Count; index++)
			{
				node = rootNode.ChildNodes[index];
				TagData tagData =(TagData)node.Tag; 
				if (tagData!=null)
				{
					Network.Station stn2 = Program.Network.FindStationID(tagData.StationID);
					if (stn2==null)
					{
						Program.Bug();
						return null;
					}	
					// For example, with stations "A" and "C" present, inserting "B" stops at "C"
					// and inserts at index 1. If no name is greater, index ends equal to Count and
					// the station is appended.
					int compare = Utils.OrdinalCompare(stn2.StationName, stn.StationName);
					if (compare>0)
					{
						break;
					}
					else if (compare==0)
					{
						Program.Bug();
						return null;
					}
				}
			}
			return InsertStationNode(index, stn);
		}

		/// <summary>
		/// Linear search of the root's children for the station ID. It returns null when the tree
		/// has no root, no children or no match.
		/// </summary>
		protected TreeListView.Node ViewFindStationNode(int stationID)
		{
			if (rootNode==null)
			{
				return null;
			}
			TreeListView.NodeCollection collection = rootNode.ChildNodes;
			if (collection==null)
			{
				return null;
			}
			for (int i=0; i<collection.Count; i++)
			{
				TreeListView.Node node = collection[i];
				TagData data =(TagData)node.Tag; 
				if (data!=null && stationID == data.StationID)
				{
					return node;
				}
			}
			return null;
		}

		/// <summary>
		/// Expanded.None leaves the node as it is. Station opens only the node, and Module also
		/// opens each direct child.
		/// </summary>
		protected void ExpandNode(TreeListView.Node node, Expanded expanded)
		{
			if (expanded!=Expanded.None)
			{
				node.Expanded=true;
				if (expanded==Expanded.Module && node.ChildNodes!=null)
				{
					for (int i=0; i<node.ChildNodes.Count; i++)
					{
						node.ChildNodes[i].Expanded=true;
					}
				}
			}
		}
		
		/// <summary>
		/// Removes the first module node whose ID matches under the given station. An emptied
		/// station is marked not expandable, so no expand glyph is left on it. It returns false
		/// when the station or module is not found.
		/// </summary>
		protected bool ViewRemoveModule(int stationID, string sModuleID)
		{
			TreeListView.Node node = ViewFindStationNode(stationID);
			if (node!=null)
			{
				if (node.ChildNodes!=null)
				{
					for (int i=0; i<node.ChildNodes.Count; i++)
					{
						TreeListView.Node node1 = node.ChildNodes[i];
						TagData data =(TagData)node1.Tag; 
						if (data.sModuleID == sModuleID)
						{
							node.ChildNodes.Remove(node1);
							if (node.ChildNodes.Count==0)
							{
								// Reselecting the focused item keeps the selection valid after a
								// node is removed.
								node.Expandable=false;
							}
							if (treeListView1.FocusedItem!=null)
							{
								treeListView1.FocusedItem.Selected=true;
							}
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// String == compares module IDs by value, so any equal ID string matches.
		/// </summary>
		public TreeListView.Node ViewFindModule(int stationID, string sModuleID)
		{
			TreeListView.Node node = ViewFindStationNode(stationID);
			if (node!=null)
			{
				if (node.ChildNodes!=null)
				{
					for (int i=0; i<node.ChildNodes.Count; i++)
					{
						TreeListView.Node node1 = node.ChildNodes[i];
						TagData data =(TagData)node1.Tag; 
						if (data.sModuleID == sModuleID)
						{
							return node1;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Rebuilds the diagnostic flag nodes from the network settings. The root's first child is
		/// treated as the project node. That node and its first child are collapsed, and all of its
		/// children are removed and recreated. The two expansion states saved at the start are then
		/// restored.
		/// </summary>
		public void ViewUpdateDiagnosticFlags()
		{
			TreeListView.Node projectNode = rootNode.ChildNodes[0];
			bool bDevConfExpanded = projectNode.Expanded;
			bool bNetExpanded = projectNode.ChildNodes[0].Expanded;

			treeListView1.BeginUpdate();
			// The first child is reopened only if the project node was open too. This relies on
			// AddMasterDiagnosticFlags creating at least one child again.
			projectNode.ChildNodes[0].Expanded=false;
			projectNode.Expanded= false;
			projectNode.ChildNodes.RemoveAll();
			AddMasterDiagnosticFlags(projectNode, Program.Network.sDiagFlagAdds, Program.Network.DiagFlagCount);
			if (bDevConfExpanded)
			{
				projectNode.Expanded= true;
				if (bNetExpanded)
				{
					projectNode.ChildNodes[0].Expanded= true;
				}
			}
			treeListView1.EndUpdate();
		}

	}

}
