using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using Syncfusion.Windows.Forms.Tools;
using Syncfusion.Windows.Forms;

namespace ElveRo.PG5.SRIO
{
    public partial class MediaMappingView2 : System.Windows.Forms.UserControl, ISRIOView
	{
		#region commmnd handlers

		bool findAndReplace(object a, bool bUndo)
		{
			Action action = (Action)a;
			if (action.Command != Action.Commands.FindAndReplace)
			{
				Program.Bug();	// programming error
				return false;
			}

            MediaMappingView2.TagData tag = (MediaMappingView2.TagData)action.Param1;
            int iType = (int)action.Param2;
			string sOldText = (string)action.Param3;
			string sNewText = (string)action.Param4;

			// On redo the undo cell is already recorded, so the selection is reset and moved back
			// to that cell before the replacement is applied again.
			bool bDeselect = ! bUndo && action.UndoNodeTagData != null;

			if (action.UndoNodeTagData == null)
				GetSelectedCellForUndo(action);

			if (bUndo || bDeselect)
            {
				// starting at a common point...
				treeListView1.ClearSelectedNodes();
            }

			// Types 0 to 5 refer to master columns and 6 and up to slave columns; only 1/7
			// (symbol), 3/9 (base address) and 4/10 (comment) are accepted.
			bool bMaster = iType < 6;
			bool bSymbol = iType == 1 || iType == 7;
			bool bBaseAddress = iType == 3 || iType == 9;
			bool bComment = iType == 4 || iType == 10;

			if (!bSymbol && !bBaseAddress && !bComment)
			{
				Program.Bug();
				return false;
			}

			string sSym = null, sBase = null, sComm = null;

			// Undo writes the old text back and redo writes the new text, so one handler serves
			// both directions.
			string s = bUndo ? sOldText : sNewText;

			if (bSymbol)
				sSym = s;
			else if (bBaseAddress)
				sBase = s;
			else if (bComment)
				sComm = s;

			if (bUndo || bDeselect)
				// ...then put the selection back before doing the original action
				SelectUndoCell(action);

			if (bBaseAddress)
			{
				// A base address edit must target a base row, which has a base index and symbol
				// offset -1.
				if (tag.BaseIndex == -1 || tag.SymbolOffset != -1)
				{
					Program.Bug();
					return false;
				}
				// update master or slave base address
				if (!Program.Network.UpdateBaseAddress(tag.StationID, tag.sModuleID, bMaster, tag.BaseIndex, sBase))
				{
					Program.Bug();
					return false;
				}
			}
			else
			if (!Program.Network.UpdateSymbol(tag.StationID, tag.sModuleID, bMaster, tag.BaseIndex,
					tag.SymbolOffset, sSym, sComm, null))
			{
				Program.Bug();
				return false;
			}
			ViewUpdateSymbol(tag);
			// Only undo recomputes the modified flag, since undoing may return the network to its
			// saved state.
			if (bUndo)
				UpdateIsModified();
			Program.MainForm.ValidateNetwork();
			treeListView1.Focus();
			return true;
		}

		bool ReplaceAll(bool bStart, string sText, string sNewText, FindForm2.FindOption findOptions)
		{
			replaceAllActions = new List<Action>();

			int num = 0;
			if (bStart)
            {
				// starting at beginning of file
				treeListView1.Nodes[0].Cells[1].Focused = true;
            }
			// ReplaceNext fills replaceAllActions, so the count should equal the list size; all
			// the replacements become one undo step.
			while (ReplaceNext(bStart, sText, sNewText, findOptions))
			{
				bStart = false;
				num++;
			}

			if (num > 0)
			{
				if (num != replaceAllActions.Count)
					Program.Bug();

				// create undo action
				Action action = new Action();
				action.Command = Action.Commands.FindAndReplaceAll;
				action.Param1 = replaceAllActions;
				Program.MainForm.UndoRedoManager.AddAction(action, "Find and Replace All",
					new UndoRedoManager.UndoHandler(UndoFindAndReplaceAll),
					new UndoRedoManager.RedoHandler(RedoFindAndReplaceAll));
			}
			else
				replaceAllActions.Clear();
			// Clearing the field ends collection, so later single replacements do not add to this
			// list.
			replaceAllActions = null;

			string sMsg = string.Format("Find and Replace: {0} item(s) replaced", num);
			Program.MainForm.StatusBarMessage(sMsg, false);
			return true;
		}

		protected bool RedoFindAndReplaceAll(object a)
		{
			Action allActions = a as Action;
			List<Action> actionList = allActions.Param1 as List<Action>;

			treeListView1.BeginUpdate();
			// All replacements are applied first and the cells are reselected afterwards, so the
			// selection shows every replaced cell and is not cleared again by a later
			// findAndReplace.
			foreach (Action action in actionList)
				findAndReplace(action, false);

			foreach (Action action in actionList)
				SelectUndoCell(action);
			treeListView1.EndUpdate();
			return true;
		}

		protected bool UndoFindAndReplaceAll(object a)
		{
			Action allActions = a as Action;
			List<Action> actionList = allActions.Param1 as List<Action>;

			treeListView1.BeginUpdate();
			foreach (Action action in actionList)
				findAndReplace(action, true);

			foreach (Action action in actionList)
				SelectUndoCell(action);
			treeListView1.EndUpdate();
			return true;
		}
		#endregion
		#region drag and drop
		void OnItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e)
		{
			// clear hover status
			hoverNode = null;

			// An Alt drag does not start a copy.
			if ((Control.ModifierKeys & Keys.Alt) != 0)
                // alt key pressed
				return;

			if (e.Button != MouseButtons.Left)
				return;

			// extract selected symbols from list view 1 into data object
			ColNum eCol = (ColNum) treeListView1.FocusedCell.Index;
			TreeListView.Node node = treeListView1.FocusedNode;

			DataObject dataObject = null;
			bool bDoIt = false;

			MediaMappingView2.TagData tag = treeListView1.FocusedNode.Tag as MediaMappingView2.TagData;
			if (tag == null)
				;
			else
            if ((eCol == ColNum.MasterAdds || eCol == ColNum.SlaveAdds) && tag.BaseIndex >= 0 && tag.SymbolOffset == -1)
				bDoIt = GetBaseAddress(treeListView1.FocusedCell, out dataObject, false);
			else
            if (tag.BaseIndex == -1 && tag.StationID != -1)
            {
				// node is a module; could be a DTA, local data or base address
				if (Network.IsDataTransferID(tag.sModuleID))
					bDoIt = GetMarkedDTAs(out dataObject, false) > 0;
				else
					bDoIt = GetMarkedModules(out dataObject, false) > 0;
            }
			else
            if (eCol <= ColNum.MasterType || eCol == ColNum.SlaveSymbol)
				bDoIt = GetMarkedSymbols(out dataObject, false) > 0;
			else
            if (eCol == ColNum.MasterComment || eCol == ColNum.SlaveComment)
				bDoIt = GetMarkedComments(out dataObject, false) > 0;

			if (!bDoIt || dataObject == null)
			{
				Program.MainForm.StatusBarMessage("Error: Invalid or incompatible selection, cannot drag", true);
				return;
			}

			DoDragDrop(dataObject, DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link);
		}

		protected bool GetBaseAddress(TreeListView.Node.Cell cell, out DataObject dataObject, bool bCut)
        {
			dataObject = null;
			if (string.IsNullOrEmpty(cell.Text))
				return false;

			dataObject = new DataObject();
			dataObject.SetData("System.String", cell.Text);
			dataObject.SetData(System.Windows.Forms.DataFormats.Text, cell.Text);

			MediaMappingView2.TagData tag = cell.OwnerNode.Tag as MediaMappingView2.TagData;
            MediaMappingView2.SRIOClipboardData.DataType dataType = GetRIOClipboardDataType((MediaMappingView2.ColNum)cell.Index);

			if (tag == null || dataType == MediaMappingView2.SRIOClipboardData.DataType.Unknown)
			{
				Program.Bug();
				return false;
			}
			if (dataType != MediaMappingView2.SRIOClipboardData.DataType.MasterAddress && dataType != MediaMappingView2.SRIOClipboardData.DataType.SlaveAddress)
            {
				Program.Bug();
				return false;
            }

			List<MediaMappingView2.TagData> tagList = new List<MediaMappingView2.TagData>(1);
			tagList.Add(new MediaMappingView2.TagData(tag));

			MediaMappingView2.SRIOClipboardData rioData = new MediaMappingView2.SRIOClipboardData(tag, cell.Index, dataType, 1, tagList, bCut);
			dataObject.SetData(sSRIOClipboardData, rioData);
			return true;
		}

		protected int GetMarkedDTAs(out DataObject dataObject, bool bCut)
        {
            dataObject = null;
			List<MediaMappingView2.TagData> symTags = null;
			List<Network.Module> dtaList = null;

			foreach (ListViewItem item in treeListView1.SelectedItems)
			{
				// find the tree node (TreeListView.Node) corresponding to the selected item
				TreeListView.Node node = item.Tag as TreeListView.Node;
				if (node == null)
					return -1;

				// get the tag for this node
				MediaMappingView2.TagData tag = node.Tag as MediaMappingView2.TagData;
				if (tag == null)
					return -1;

				// if just BA tag, check data transfer
				if (Network.IsDataTransferID(tag.sModuleID) && tag.BaseIndex == -1)
				{
					Network.Module dta = Program.Network.FindModule(tag.StationID, tag.sModuleID);
					if (dta == null)
					{
						Program.Bug();
						return 0;
					}
					if (symTags == null)
					{
						symTags = new List<TagData>();
						dtaList = new List<Network.Module>();
					}
					symTags.Add(new MediaMappingView2.TagData(tag));
					dtaList.Add(dta);
				}
				else
					return symTags == null ? 0 : -1;
			}
			if (symTags == null)
				return 0;
			MediaMappingView2.SRIOClipboardData rioData = new MediaMappingView2.SRIOClipboardData(treeListView1.FocusedNode.Tag as MediaMappingView2.TagData,
				treeListView1.FocusedCell.Index, MediaMappingView2.SRIOClipboardData.DataType.DataTransferArrays, symTags.Count, symTags, bCut);
			rioData.ModuleList = dtaList;

			dataObject = new DataObject();
			dataObject.SetData(sSRIOClipboardData, rioData);
			return symTags.Count;
		}

        protected int GetMarkedModules(out DataObject dataObject, bool bCut)
        {
            dataObject = null;
            return 0;
		}

        protected MediaMappingView2.SRIOClipboardData.DataType GetRIOClipboardDataType(MediaMappingView2.ColNum colNum)
        {
            switch (colNum)
            {
            case MediaMappingView2.ColNum.MasterSymbol:
            case MediaMappingView2.ColNum.MasterType:
                return MediaMappingView2.SRIOClipboardData.DataType.MasterSymbols;

            case MediaMappingView2.ColNum.SlaveSymbol:
                return MediaMappingView2.SRIOClipboardData.DataType.SlaveSymbols;

            case MediaMappingView2.ColNum.MasterComment:
            case MediaMappingView2.ColNum.SlaveComment:
                return MediaMappingView2.SRIOClipboardData.DataType.Comments;

            case MediaMappingView2.ColNum.MasterAdds:
                return MediaMappingView2.SRIOClipboardData.DataType.MasterAddress;

            case MediaMappingView2.ColNum.SlaveAdds:
                return MediaMappingView2.SRIOClipboardData.DataType.SlaveAddress;

            default:
                return MediaMappingView2.SRIOClipboardData.DataType.Unknown;
            }
        }

        protected int GetMarkedSymbols(out DataObject dataObject, bool bCut)
        {
			dataObject = null;

			string sSymbols;
			int n = GetMarkedSymbols(ClipFormat.Tabbed, out sSymbols);
			if (n <= 0)
				return n;

			dataObject = new DataObject();

			List<MediaMappingView2.TagData> tagList = null;
			int nMarked2 = GetMarkedSymbolTags(out tagList);
			// The tag list must match the tabbed text row for row, or the paste target would pair
			// symbols with the wrong tags.
			if (nMarked2 != n || tagList == null)
			{
				Program.Bug();
				return -1;
			}

            // info for paste via SRIO interface set before master/slave naming for compatibility with old version
            MediaMappingView2.SRIOClipboardData.DataType dataType = GetRIOClipboardDataType((MediaMappingView2.ColNum)treeListView1.FocusedCell.Index);
			if (dataType == MediaMappingView2.SRIOClipboardData.DataType.Unknown)		// Can't determine proper type
			{
				Program.Bug();
				return -1;
			}
			
            MediaMappingView2.SRIOClipboardData rioData = new MediaMappingView2.SRIOClipboardData(treeListView1.FocusedNode.Tag as MediaMappingView2.TagData,
				treeListView1.FocusedCell.Index, dataType, n, tagList, bCut);
			dataObject.SetData(sSRIOClipboardData, rioData);

			int n2 = GetMarkedSymbols(ClipFormat.Names, out sSymbols);
			dataObject.SetData("System.String", sSymbols);
			dataObject.SetData(System.Windows.Forms.DataFormats.Text, sSymbols);

			int n3 = GetMarkedSymbols(ClipFormat.PG5Internal, out sSymbols);
			dataObject.SetData("CF_PG5_INTERNAL", sSymbols);

			// All three text formats come from the same selection, so they must report the same
			// count.
			if (n != n2 || n2 != n3)
			{
				Program.Bug();
				return -1;
			}

			return n;
		}

		protected int GetMarkedSymbolTags(out List<MediaMappingView2.TagData> tagList)
        {
			tagList = null;
			foreach (ListViewItem item in treeListView1.SelectedItems)
			{
				// find the tree node (TreeListView.Node) corresponding to the selected item
				TreeListView.Node node = item.Tag as TreeListView.Node;
				if (node == null)
					return -1;

				// get the tag for this node
				MediaMappingView2.TagData tag = node.Tag as MediaMappingView2.TagData;
				if (tag == null)
					return -1;

				// check if module or data transfer line
				if (tag.BaseIndex == -1)
					return -1;

				// ok, add this symbol to the list
				if (tagList == null)
					tagList = new List<TagData>(treeListView1.SelectedItems.Count);
				tagList.Add(new MediaMappingView2.TagData(tag));
			}
			return (tagList == null ? 0 : tagList.Count);
		}

		protected int GetMarkedComments(out DataObject dataObject, bool bCut)
        {
			dataObject = null;
			ColNum colNum = (ColNum) treeListView1.FocusedCell.Index;
            switch (colNum)
            {
            case ColNum.MasterComment:
            case ColNum.SlaveComment:
                {
                    MediaMappingView2.SRIOClipboardData.DataType dataType = GetRIOClipboardDataType(colNum);
					if (dataType != MediaMappingView2.SRIOClipboardData.DataType.Comments)
					{
						Program.Bug();
						return -1;
					}

					List<MediaMappingView2.TagData> tagList = new List<TagData>();

					// Reuses the shared builder, so it is reset before use; comments are joined by
					// '\n' with no trailing newline.
					sb.Length = 0;
					int count = 0;

					foreach (ListViewItem item in treeListView1.SelectedItems)
					{
						// find the tree node (TreeListView.Node) corresponding to the selected item
						TreeListView.Node node = item.Tag as TreeListView.Node;
						if (node == null)
							return -1;

						// get the tag for this node
						MediaMappingView2.TagData tag = node.Tag as MediaMappingView2.TagData;
						if (tag == null)
							return -1;

						// check if module or data transfer line
						if (tag.BaseIndex == -1)
							return -1;

						// ok, add this symbol to the list
						string sComment = node.Cells[(int) colNum].Text;
						if (count > 0)
							sb.Append('\n');
						sb.Append(sComment);
						tagList.Add(tag);
						count++;
					}
					if (count == 0)
						return -1;

					string sData = sb.ToString();
					dataObject = new DataObject();
					dataObject.SetData("System.String", sData);
					dataObject.SetData(System.Windows.Forms.DataFormats.Text, sData);

					MediaMappingView2.SRIOClipboardData rioData = new MediaMappingView2.SRIOClipboardData(treeListView1.FocusedNode.Tag as MediaMappingView2.TagData,
						treeListView1.FocusedCell.Index, dataType, count, tagList, bCut);
					dataObject.SetData(sSRIOClipboardData, rioData);
					return count;
				}

			default:
				return -1;
			}
		}

		protected int GetMarkedSymbols(ClipFormat clipFormat, out string sSymbols)
        {
			sSymbols = null;
			ColNum colNum = (ColNum) treeListView1.SelectedCellIndex;
			if (colNum > ColNum.MasterType && colNum != ColNum.SlaveSymbol)
				return 0;

			bool bName = (colNum <= ColNum.MasterType);
			bool bSlaveSymbol = colNum == ColNum.SlaveSymbol;

			StringBuilder sb = new StringBuilder();

			// The internal format starts with a project path line, so its line count is one more
			// than the symbol count.
			if (clipFormat == ClipFormat.PG5Internal)
			{
				// add project path
				sb.Append(Program.sMasterPath);
				sb.Append('\n');
			}

			int nCount = 0;
			foreach (ListViewItem item in treeListView1.SelectedItems)
			{
				Network.Symbol symbol = null;

				// find the tree node (TreeListView.Node) corresponding to the selected item
				TreeListView.Node node = item.Tag as TreeListView.Node;
				if (node == null)
					return -1;

				// get the tag for this node
				MediaMappingView2.TagData tag = node.Tag as MediaMappingView2.TagData;
				if (tag == null)
					return -1;

				// check if module or data transfer line
				if (tag.BaseIndex == -1)
					return -1;


				Network.Module module = Program.Network.FindModule(tag.StationID, tag.sModuleID);
				if (module == null)
                {
					Program.Bug();
					return -1;
                }
				int symbolNumber = tag.BaseIndex;

				// Symbols are indexed as base index plus offset plus one, so a base with offset -1
				// maps to the entry at the base index itself.
				symbolNumber += tag.SymbolOffset + 1;
				if (symbolNumber >= module.Symbols.Count)
				{
					Program.Bug();
					return -1;
				}

				symbol = module.Symbols[symbolNumber];

				// ok, got the symbol
				if (clipFormat == ClipFormat.Names)
				{
					if (sb.Length > 0)
						sb.Append('\n');
					sb.Append(bName ? symbol.MasterName : symbol.SlaveName);
				}
				else
				if (clipFormat == ClipFormat.Tabbed)
				{
					if (bName)
						sb.AppendFormat("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\n",
							symbol.MasterName, symbol.Type, symbol.MasterAddress, symbol.MasterComment, "External", symbol.MasterTagNames);
					else
						sb.AppendFormat("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\n",
							symbol.SlaveName, symbol.Type, symbol.SlaveAddress, symbol.SlaveComment, "External", symbol.SlaveTagNames);
				}
				else
				if (clipFormat == ClipFormat.PG5Internal)
				{
					string sMaster, sMadds, sMcomm, sMtags, sName;
					sMaster = sMadds = sMcomm = sMtags = null;		// suppress warning

					if (bName)
						{ sMaster = symbol.MasterName; sMadds = symbol.MasterAddress; sMcomm = symbol.MasterComment; sMtags = symbol.MasterTagNames; }
					else
						{ sMaster = symbol.SlaveName; sMadds = symbol.SlaveAddress; sMcomm = symbol.SlaveComment; sMtags = symbol.SlaveTagNames; }
				
					string sFull = sName = sMaster;
					// The short name is the part after the last '.', e.g. "Station.Io.Input1"
					// gives "Input1"; a dot at index 0 keeps the whole name.
					int ii = sMaster.LastIndexOf('.');
					if (ii > 0)
						sName = sMaster.Substring(ii + 1);

					// Record layout: index from 1, short name, type, address, comment, source type
					// "2", tag names, four empty fields, then the full name as the twelfth field.
					// ConvertPG5InternalToTabbed depends on these tab positions.
					sb.AppendFormat("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t\t\t\t\t{7}\n",
						nCount + 1, sName, symbol.Type, sMadds, sMcomm, "2", sMtags, sFull);
				}
				else
				{
					Program.Bug();
					return 0;
				}
				nCount++;
			}

			if (nCount > 0)
				sSymbols = sb.ToString();

			return nCount;
		}

		protected string ConvertPG5InternalToTabbed(string sData)
        {
			// This version is given PG5 internal format for each symbol and converts to tabbed text,
			// ready to paste into a cell which unlike the symbol list cannot accept the longer format.

			StringBuilder sb = new StringBuilder();

			int n = 0;
			do
			{
				// find the start and end of all the tab-seperated fields
				int i1, i4, i5, i6, i10, i11;

				i1 = i4 = i5 = i6 = i10 = -1;
				// Each symbol record must hold at least 11 tabs; the search starts at n + 1, so a
				// record's first character is never read as a tab, and on later records that
				// position is the newline that ended the previous one.
				for (int i = 0; i < 11; i++)
				{
					n = sData.IndexOf('\t', n + 1);
					if (n < 0)
					{
						// conversion failed: invalid PG5 Internal format
						return null;
					}
					if (i == 1)
						i1 = n;
					if (i == 4)
						i4 = n;
					if (i == 5)
						i5 = n;
					if (i == 6)
						i6 = n;
					if (i == 10)
						i10 = n;
				}
				if (i10 < 0)
				{
					// conversion failed: invalid PG5 Internal format
					return null;
				}
				i11 = sData.IndexOf('\n', i10);
				if (i11 < 0)
				{
					// conversion failed: invalid PG5 Internal format
					return null;
				}
				n = i11;

				// Set source type
				string sType;
				// The character after the fifth tab is the source type digit; the PG5 internal
				// writer below always puts "2" there, which maps to "External".
				switch (sData[i4+1])
				{
				case '0':	sType = "Local";	break;	// Configurator says Local
				case '1':	sType = "Public";	break;	// but PG5 FB says Public
				case '2':	sType = "External";	break;
				case '3':	sType = "Local";	break;
				case '4':	sType = "Temporary";break;
				default:
					return null;
				}

				// strip all but symbol (skip leading '\t')
				int iSymbol = i10 + 1;
				// The converted line starts with the full symbol text after the eleventh tab, up
				// to but not including the newline.
				sb.Append(sData, iSymbol, i11 - iSymbol);

				// strip middle, insert converted type
				sb.Append(sData, i1, i4 - i1);
				sb.Append('\t');
				sb.Append(sType);
				// Copies from the sixth tab up to the seventh, which brings over the tag names
				// field with its leading tab.
				sb.Append(sData, i5, i6 - i5);
				sb.Append('\n');
				// loop until all converted
			} while (n != sData.Length - 1);
			return sb.ToString();
		}

		void OnDragEnter(object sender, DragEventArgs e)
		{
			//10-Jul-2013 - SMOD2013-0a See FCdm29974
            //The timer is set so that if you are dragging from another application, and very quickly put
			//the pointer into this control, even though we have started a drag and drop operation,
			//nothing has been dropped and we are still going to check for an old clipboard format.
			//This ensures that some operations will complete successfull. Otherwise the dragged item slides over
			//the surface of the control without dropping.
			DragOverTimer = System.DateTime.Now.Ticks + 10000000L;		// one second from now
        }

		void OnDragLeave(object sender, EventArgs e)
        {
			//10-Jul-2013 - SMOD2013-0a See FCdm29974
            DragOverTimer = 0;
			treeListView1.DropHighlightCell = null;
			Program.MainForm.StatusBarMessage(null, false);
        }

		void OnDragOver(object sender, DragEventArgs e)
		{
			//10-Jul-2013 - SMOD2013-0a See FCdm29974
            if (DragOverTimer != 0 && DragOverTimer < System.DateTime.Now.Ticks)
            {
                DragOverTimer = 0;
                Program.MainForm.Activate();
                Program.MainForm.BringToFront();

                //This is a horrible hacky way of doing it, but Windows will only show the system drag and drop cursor
                //when the target area(s) is in the current window.
            }

			Program.MainForm.StatusBarMessage(null, false);
			e.Effect = DragDropEffects.None;

			Point pt = this.PointToClient(new Point(e.X, e.Y));
			ListViewItem dropItem = null;
			TreeListView.Node node = null;

			// find cell under pointer
			ListViewHitTestInfo info = treeListView1.HitTest(pt);
			if (info != null)
			{
				dropItem = info.Item;
				if (dropItem != null)
					node = dropItem.Tag as TreeListView.Node;
			}
			if (node == null)
			{
				treeListView1.DropHighlightCell = null;
				return;
			}

			// Column 0 is the tree column and is never a drop target, so the hover moves to column
			// 1; indices past the last cell are clamped to it.
			int colIndex = dropItem.SubItems.IndexOf(info.SubItem);
			if (colIndex < 0 || colIndex >= node.Cells.Count)
				colIndex = node.Cells.Count - 1;
			if (colIndex == 0)
				colIndex = 1;
			TreeListView.Node.Cell dropCell = node.Cells[colIndex] as TreeListView.Node.Cell;

			// get information about item to be dragged
			if (dropItem == treeListView1.TopItem)
			{
				// if mouse is over the top visible list item, move it higher
				treeListView1.EnsureVisible(dropItem.Index);
			}
			else
			{
				ListViewItem oldTop = treeListView1.TopItem;
				treeListView1.EnsureVisible(dropItem.Index);
				if (oldTop == treeListView1.TopItem && dropItem.Index != treeListView1.Items.Count - 1)
				{
					// if mouse is over the bottom visible list item, move it lower
					treeListView1.EnsureVisible(dropItem.Index + 1);
				}
			}

			// highlight new drop point while old still visible
			treeListView1.DropHighlightCell = dropCell;

			// if the drop node is a folder or module and it is unexpanded when the mouse stays there
			// for more than a short time, then expand the node
			if (!node.Expanded)
			{
				// A collapsed node expands after the pointer stays on it for one second, that is
				// 10,000,000 ticks.
				long now = System.DateTime.Now.Ticks;
				if (node != hoverNode)
				{
					hoverNode = node;
					hoverTime = now + 10L * 1000L * 1000L;	// mouse needs to hover here for 1 second to expand node
				}
				else
				if (now > hoverTime)
					node.Expanded = true;
			}

			// ok let's see if we can allow a drop at this node
			MediaMappingView2.TagData tag = node.Tag as MediaMappingView2.TagData;
			if (tag == null)
				Program.MainForm.StatusBarMessage("Drag & Drop: Invalid drop target", true);
			else
			{
				MediaMappingView2.SRIOClipboardData rioData = null;
				string sSE6ClipData = null;

				if (e.Data.GetDataPresent(sSRIOClipboardData))
				{
					rioData = e.Data.GetData(sSRIOClipboardData) as MediaMappingView2.SRIOClipboardData;
					if (rioData == null)
					{
						Program.MainForm.StatusBarMessage("Drag & Drop: Internal error 5638", true);
						return;
					}
				}
				if (e.Data.GetDataPresent(sSEClipboardFormat))
				{
					sSE6ClipData = e.Data.GetData(sSEClipboardFormat) as string;
					if (sSE6ClipData == null)
					{
						Program.MainForm.StatusBarMessage("Drag & Drop: Internal error 5650", true);
						return;
					}
				}
				// Structured data is checked with CanPasteData; plain text can always be dropped
				// as a copy.
				if (rioData != null || sSE6ClipData != null)
				{
					string sReason = "";
					if (!CanPasteData(rioData, sSE6ClipData, dropCell, ref sReason))
					{
						// cannot drag to destination
						if (! string.IsNullOrEmpty(sReason))
							Program.MainForm.StatusBarMessage("Drag & Drop: " + sReason, true);
						return;
					}
				}
				else
				if (! e.Data.GetDataPresent("System.String"))
				{
					Program.MainForm.StatusBarMessage("Drag & Drop: Invalid clipboard data", true);
					return;
				}
				e.Effect = GetDropEffect(rioData, tag, colIndex);
			}
		}

		protected DragDropEffects GetDropEffect(MediaMappingView2.SRIOClipboardData rioData, TagData tagData, int column)
        {
			// A move needs both this view's own data and the Control key; anything else is a copy.
			if (rioData == null || (System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Control) == 0)
				return DragDropEffects.Copy;

			bool bCut = true;

			// base address data symbol can't be moved
			if (rioData.Column >= 7)
			{
				// source is a data transfer array: ok if slave symbol copy
				if (rioData.TagData == null || ! Network.IsDataTransferID(rioData.TagData.sModuleID))
					bCut = false;
			}
			if (rioData.Type == MediaMappingView2.SRIOClipboardData.DataType.DataTransferArrays)
			{
				// Data transfer arrays are copied, not moved, inside the station of the first
				// dragged array.
				if (tagData.StationID == rioData.TagList[0].StationID)
					bCut = false;
			}
		
			return bCut ? DragDropEffects.Move : DragDropEffects.Copy;
		}
		#endregion
	}
}
