/*
 * Maintains the symbol tree of a media mapping view: renaming and deleting symbols, toggling data
 * transfer on modules, creating data transfer arrays, searching and selecting nodes, and keeping
 * columns sized. Each edit follows the same pattern: an event handler copies the current selection
 * into an Action, a Do method applies it to Program.Network and refreshes the matching tree nodes,
 * and on success the Action is pushed onto the main form's undo/redo manager with its Undo and Do
 * methods as handlers. The tree's selection and focus are shared state: Do methods read them when
 * an action first runs, and Undo methods rebuild them from the Action's stored TagData and cell
 * index. Each node's TagData marks its level: StationID -1 is the root, a null module ID is a
 * station, BaseIndex -1 is a module, SymbolOffset -1 is a base address, and anything else is a
 * symbol.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using System.Security.Cryptography;

using ElveRo.PG5.Build;

namespace ElveRo.PG5.SRIO
{
    public partial class MediaMappingView2 : UserControl, ISRIOView
    {
        // After Block Copy Symbols
        protected bool DoRenameSymbols(object a)
        {
            // Applies a rename stored in an Action: Param1 is the list of TagData to rename,
            // Param2 the name pattern and Param3 the first number to substitute. It returns false,
            // after reporting a bug, if the command is neither of the two rename commands.
            Action action = (Action)a;

            if (action.Command != Action.Commands.RenameMasterSymbols &&
                action.Command != Action.Commands.RenameSlaveSymbols)
            {
                Program.Bug();
                return false;
            }

            bool bMaster = (action.Command == Action.Commands.RenameMasterSymbols);

            // When the action already carries undo data, each renamed node is also scrolled into
            // view and selected, so the view shows the affected rows.
            bool bSelectCell = (action.UndoData != null);
            string sNewSymbol = (string)action.Param2;

            int nIndex = (int)action.Param3;
            string sNum = null;

            // A run of '#' in the pattern becomes a zero-padded number with one digit per '#'. For
            // example, "Pump##A" gives pound 4 and lastpound 5, so n is 2 and "##" is replaced by
            // "{0:00}", giving "Pump{0:00}A". Everything from the first '#' to the last is
            // replaced, so "A#B#" becomes "A{0:000}".
            int pound = sNewSymbol.IndexOf('#');
            if (pound >= 0)
            {
                int lastpound = sNewSymbol.LastIndexOf('#');
                int n = (lastpound - pound) + 1;

                string s = sNewSymbol.Substring(pound, n);

                sNum = "{0:";
                while (n-- > 0)
                {
                    sNum += '0';
                }

                sNum += '}';
                sNum = sNewSymbol.Replace(s, sNum);
            }
            else
            {
                // With no '#', two digits are appended: "Valve" becomes "Valve{0:00}", and index 3
                // formats as "Valve03".
                sNum = sNewSymbol + "{0:00}";
            }

            // BeginUpdate/EndUpdate bracket the loop so the tree repaints once, not once per
            // renamed symbol.
            treeListView1.BeginUpdate();

            ArrayList aList = (ArrayList)action.Param1;
            foreach (TagData tagData in aList)
            {
                // nIndex increases once per TagData, so the symbols are numbered in list order
                // starting from Param3.
                string s = String.Format(sNum, nIndex++);

                // The master or slave name is replaced, depending on the command. The two trailing
                // nulls are passed for the other symbol fields.
                Program.Network.UpdateSymbol(tagData.StationID, tagData.sModuleID,
                                             bMaster,
                                             tagData.BaseIndex, tagData.SymbolOffset,
                                             s, null, null);
                ViewUpdateSymbol(tagData);

                if (bSelectCell)
                {
                    TreeListView.Node node = ViewFindSymbol(tagData);
                    if (node == null)
                    {
                        Program.Bug();
                        break;
                    }
                    treeListView1.EnsureNodeVisible(node);
                    node.Selected = true;
                }
            }

            treeListView1.EndUpdate();

            // Revalidation runs after every model change, so problems caused by the new names are
            // reported.
            Program.MainForm.ValidateNetwork();
            treeListView1.Focus();

            return true;
        }

        protected bool UndoRenameSymbols(object a)
        {
            // Restores the names saved in UndoData, which must be a List<string> paired with
            // Param1 by position. For example, the second TagData gets sList[1].
            Action action = (Action)a;

            bool bMaster = (action.Command == Action.Commands.RenameMasterSymbols);

            ArrayList aList = action.Param1 as ArrayList;
            List<string> sList = action.UndoData as List<string>;

            // Rejects the undo, after reporting a bug, if the command is wrong, either list is
            // missing, or the list lengths differ, since names could not be paired with symbols.
            if ((action.Command != Action.Commands.RenameMasterSymbols &&
                 action.Command != Action.Commands.RenameSlaveSymbols) ||
                (aList == null ||
                 sList == null ||
                 aList.Count != sList.Count))
            {
                Program.Bug();
                return false;
            }

            treeListView1.BeginUpdate();

            // The old selection is cleared so that only the restored symbols end up selected.
            treeListView1.ClearSelectedNodes();

            int nIndex = 0;
            foreach (TagData tagData in aList)
            {
                string s = sList[nIndex++];

                Program.Network.UpdateSymbol(tagData.StationID, tagData.sModuleID,
                                             bMaster,
                                             tagData.BaseIndex, tagData.SymbolOffset,
                                             s, null, null);
                ViewUpdateSymbol(tagData);

                TreeListView.Node node = ViewFindSymbol(tagData);
                if (node == null)
                {
                    Program.Bug();
                    break;
                }
                treeListView1.EnsureNodeVisible(node);
                node.Selected = true;
            }

            // Moves focus back to the node and cell recorded when the action first ran.
            SelectUndoCell(action);

            treeListView1.EndUpdate();

            Program.MainForm.ValidateNetwork();

            // Undo can bring the network back to its saved state, so the modified flag is
            // re-checked here.
            UpdateIsModified();
            return true;
        }

        protected void OnRenameSlaveSymbols(object sender, System.EventArgs e)
        {
            OnRenameSymbols(false);
        }

        protected bool UndoRenameSlaveSymbols(object a)
        {
            return UndoRenameSymbols(a);
        }

        private void OnDelete(object sender, System.EventArgs e)
        {
            DoDelete(false);
        }
        /// <summary>
        /// Deletes, or cuts when bCut is true, whatever the focused row stands for. It returns
        /// false if an in-place edit is active, nothing is focused, or the focused row has no
        /// TagData.
        /// </summary>
        private bool DoDelete(bool bCut)
        {
            if (treeListView1.IsEditing())
            {
                Program.Bug();
                return false;
            }

            if (treeListView1.FocusedItem == null)
            {
                return false;
            }

            TreeListView.Node node = treeListView1.FocusedItem.Tag as TreeListView.Node;
            if (node == null)
            {
                return false;
            }

            TagData tagData = node.Tag as TagData;
            if (tagData == null)
            {
                return false;
            }

            // The checks run in a fixed order. A focused data-transfer module row (BaseIndex -1)
            // deletes its arrays. Otherwise selected symbols are deleted, and only after that a
            // selected base address. A focused row that fits none of these shows a status-bar
            // error.
            if (tagData.sModuleID != null && Network.IsDataTransferID(tagData.sModuleID) &&
                tagData.BaseIndex == -1)
            {
                DeleteDataTransferArrays(bCut);
                return true;
            }
            else if (HasSelectedSymbols())
            {
                if (!treeListView1.IsCellVisible(treeListView1.FocusedCell))
                {
                    // Needed when delete key used after a block copy 
                    // as focused node isn't visible
                    treeListView1.EnsureCellVisible(treeListView1.FocusedCell);
                }
                DeleteSelectedSymbols(bCut);
                return true;
            }
            else if (IsBaseAddressSelected())
            {
                DeleteBaseAddress();
                return true;
            }
            else
            {
                Program.MainForm.StatusBarMessage("Error: Nothing selected to delete", true);
                return false;
            }
        }

        /// <summary>
        /// Builds the DeleteSymbols action from the current selection and records it for undo only
        /// if the delete succeeds. Param1 holds the selected TagData and Param2 the cut flag.
        /// </summary>
        protected void DeleteSelectedSymbols(bool bCut)
        {
            Action action = new Action();
            action.Command = Action.Commands.DeleteSymbols;
            //action.Param1 - copy of selection that we use to delete
            //action.Param2 - cut
            ArrayList aList = new ArrayList();
            action.Param1 = aList;
            action.Param2 = bCut;

            foreach (ListViewItem item in treeListView1.SelectedItems)
            {
                TreeListView.Node node = (TreeListView.Node)item.Tag;
                TagData tagData = (TagData)node.Tag;
                // Rows with SymbolOffset -1 (root, station, module and base-address rows) are left
                // out, so only symbol rows are deleted.
                if (tagData.SymbolOffset != -1)
                {
                    aList.Add(tagData);
                }
            }

            if (DoDeleteSymbols(action))
            {
                String s;

                // The undo description depends on the mode and the count: one cut symbol gives
                // "Cut Symbol", three deleted symbols give "Delete 3 Symbols".
                if (bCut)
                {
                    if (aList.Count == 1)
                    {
                        s = "Cut Symbol";
                    }
                    else
                    {
                        s = String.Format("Cut {0} Symbols", aList.Count);
                    }
                }
                else
                {
                    if (aList.Count == 1)
                    {
                        s = "Delete Symbol";
                    }
                    else
                    {
                        s = String.Format("Delete {0} Symbols", aList.Count);
                    }
                }

                Program.MainForm.UndoRedoManager.AddAction(action, s,
                    new UndoRedoManager.UndoHandler(UndoDeleteSymbols),
                    new UndoRedoManager.RedoHandler(DoDeleteSymbols));
            }
        }

        /// <summary>
        /// Looks up the model symbol addressed by a row's station, module, base index and symbol
        /// offset.
        /// </summary>
        protected Network.Symbol FindSymbol(TagData tagData)
        {
            return Program.Network.FindSymbol(tagData.StationID, tagData.sModuleID,
                                              tagData.BaseIndex, tagData.SymbolOffset);
        }

        /// <summary>
        /// Clears the name, comment and tag names of each symbol in Param1. It returns true on
        /// every path, including when the loop stops early.
        /// </summary>
        protected bool DoDeleteSymbols(object a)
        {
            Action action = (Action)a;
            //action.Param1 - copy of selection that we use to delete
            ArrayList aList = action.Param1 as ArrayList;
            //action.Param2 - cut
            bool bCut = (bool)action.Param2;

            treeListView1.BeginUpdate();

            // On the first run UndoData is null: a new list is stored there, the focused cell is
            // recorded, and the prior state of each symbol is saved before clearing. On later runs
            // (redo) UndoData is already set, so the saved state is kept and the cleared rows are
            // selected instead.
            bool bSelectCell = (action.UndoData != null);
            List<Network.Symbol> symbols = null;
            if (bSelectCell)
            {
                treeListView1.ClearSelectedNodes();
            }
            else
            {
                symbols = new List<Network.Symbol>();
                action.UndoData = symbols;

                GetSelectedCellForUndo(action);
            }

            foreach (TagData tagData in aList)
            {
                // A TagData with no matching symbol stops the loop after reporting a bug. Symbols
                // already cleared stay cleared.
                Network.Symbol sym = FindSymbol(tagData);
                if (sym == null)
                {
                    Program.Bug();
                    break;
                }

                if (!bSelectCell)
                {
                    // The snapshot is taken before UpdateSymbol blanks the fields, and it is added
                    // in the same order as Param1 so UndoDeleteSymbols can pair them by index.
                    symbols.Add(new Network.Symbol(sym));
                }

                // The master side is always cleared. The slave side is also cleared only for
                // data-transfer modules, which carry names on both sides.
                Program.Network.UpdateSymbol(tagData.StationID, tagData.sModuleID,
                                             true,
                                             tagData.BaseIndex, tagData.SymbolOffset,
                                             "", "", "");

                if (Network.IsDataTransferID(tagData.sModuleID))
                {
                    Program.Network.UpdateSymbol(tagData.StationID, tagData.sModuleID,
                                                 false,
                                                 tagData.BaseIndex, tagData.SymbolOffset,
                                                 "", "", "");
                }

                ViewUpdateSymbol(tagData);

                if (bSelectCell)
                {
                    TreeListView.Node node = ViewFindSymbol(tagData);
                    if (node == null)
                    {
                        Program.Bug();
                        break;
                    }
                    treeListView1.EnsureNodeVisible(node);
                    node.Selected = true;
                }
            }

            treeListView1.EndUpdate();

            Program.MainForm.ValidateNetwork();
            treeListView1.Focus();

            return true;
        }

        /// <summary>
        /// Writes back the master fields, and the slave fields for data-transfer modules, from the
        /// snapshots in UndoData. The i-th snapshot goes to the i-th TagData in Param1.
        /// </summary>
        protected bool UndoDeleteSymbols(object a)
        {
            Action action = (Action)a;
            //action.Param1 - copy of selection that we use to delete
            ArrayList aList = action.Param1 as ArrayList;
            //action.Param2 - cut
            bool bCut = (bool)action.Param2;
            List<Network.Symbol> symbols = action.UndoData as List<Network.Symbol>;

            treeListView1.BeginUpdate();

            treeListView1.ClearSelectedNodes();

            int nIndex = 0;
            foreach (TagData tagData in aList)
            {
                Network.Symbol sym = symbols[nIndex++];

                Program.Network.UpdateSymbol(tagData.StationID, tagData.sModuleID,
                                            true,
                                            tagData.BaseIndex, tagData.SymbolOffset,
                                             sym.MasterName,
                                             sym.MasterComment,
                                             sym.MasterTagNames);
                if (Network.IsDataTransferID(tagData.sModuleID))
                {
                    Program.Network.UpdateSymbol(tagData.StationID, tagData.sModuleID,
                                                false,
                                                tagData.BaseIndex, tagData.SymbolOffset,
                                                 sym.SlaveName,
                                                 sym.SlaveComment,
                                                 sym.SlaveTagNames);
                }

                ViewUpdateSymbol(tagData);

                TreeListView.Node node = ViewFindSymbol(tagData);
                if (node == null)
                {
                    Program.Bug();
                    break;
                }
                treeListView1.EnsureNodeVisible(node);
                node.Selected = true;
            }

            SelectUndoCell(action);

            treeListView1.EndUpdate();

            // As after any model change, the network is revalidated and the modified flag is
            // re-checked, because the undo may return to the saved state.
            Program.MainForm.ValidateNetwork();
            treeListView1.Focus();

            UpdateIsModified();
            return true;
        }

        /// <summary>
        /// Records the focused node's TagData and the selected cell's column so SelectUndoCell can
        /// restore them. It reads FocusedNode.Tag, so a node must have focus when this is called.
        /// </summary>
        protected void GetSelectedCellForUndo(Action action)
        {
            action.UndoNodeTagData = treeListView1.FocusedNode.Tag as TagData;

            action.UndoCellIndex = treeListView1.SelectedCellIndex;
        }
        /// <summary>
        /// Restores the recorded focus. If the node is no longer in the tree nothing happens, and
        /// the cell is focused only if the node still has that many cells.
        /// </summary>
        protected void SelectUndoCell(Action action)
        {
            TreeListView.Node node = ViewFindNode(action.UndoNodeTagData);
            if (node != null)
            {
                treeListView1.EnsureNodeVisible(node);
                node.Selected = true;

                if (node.Cells.Count > action.UndoCellIndex)
                {
                    TreeListView.Node.Cell cell = node.Cells[action.UndoCellIndex];
                    cell.Focused = true;
                }
            }
        }

        protected void UpdateIsModified()
        {
            // Only when exactly one entry remains on the undo stack is the network marked
            // unmodified and the UI refreshed. Otherwise the flag is left as it is.
            if (Program.MainForm.UndoRedoManager.UndoStackCount == 1)
            {
                Program.Network.IsModified = false;
                Program.MainForm.OnUpdateUI(this, EventArgs.Empty);
            }
        }

        private void OnRestoreDefaultSymbols(object sender, System.EventArgs e)
        {
            Program.MainForm.Error("Restore Default Symbols is not implemented - do we need it?");
        }

        protected bool DoRestoreDefaultSymbols(object a)
        {

            Program.MainForm.ValidateNetwork();
            treeListView1.Focus();

            return true;
        }

        protected bool UndoRestoreDefaultSymbols(object a)
        {
            return false;
        }


        /// <summary>
        /// Opens the station properties for the focused row's station. It casts Tag directly, so
        /// every focused item is expected to hold a Node with TagData.
        /// </summary>
        private void OnStationProperties(object sender, System.EventArgs e)
        {
            if (treeListView1.FocusedItem == null)
            {
                return;
            }
            TreeListView.Node node = (TreeListView.Node)treeListView1.FocusedItem.Tag;

            TagData tagData = (TagData)node.Tag;

            Network.Station stn = Program.Network.FindStationID(tagData.StationID);
            if (stn != null)
            {
                Program.MainForm.StationProperties(stn);
            }
        }

        private void OnDeviceConfigurator(object sender, System.EventArgs e)
        {
            Network.Station stn = GetFocusedStation();
            if (stn == null)
            {
                Program.Bug();
                return;
            }
            Program.MainForm.DeviceConfigurator(stn);
        }

        /// <summary>
        /// Follows focused item, then Node, then TagData, then station, returning null if any link
        /// is missing.
        /// </summary>
        protected Network.Station GetFocusedStation()
        {
            if (treeListView1.FocusedItem == null)
            {
                return null;
            }
            TreeListView.Node node = treeListView1.FocusedItem.Tag as TreeListView.Node;
            if (node == null)
            {
                return null;
            }

            TagData tagData = node.Tag as TagData;
            if (tagData == null)
            {
                return null;
            }

            return Program.Network.FindStationID(tagData.StationID);
        }

        /// <summary>
        /// True only when the selected cell is in the Button, MasterSymbol or SlaveSymbol column
        /// and every selected row is a symbol row (SymbolOffset &gt;= 0). A single station, module
        /// or base-address row in the selection makes it false.
        /// </summary>
        protected bool HasSelectedSymbols()
        {
            if (treeListView1.SelectedItems.Count < 1)
            {
                return false;
            }

            switch ((ColNum)treeListView1.SelectedCellIndex)
            {
                case ColNum.Button:
                case ColNum.MasterSymbol:
                case ColNum.SlaveSymbol:
                    foreach (ListViewItem item in treeListView1.SelectedItems)
                    {
                        TreeListView.Node node = item.Tag as TreeListView.Node;
                        if (node == null)
                        {
                            return false;
                        }

                        TagData tagData = node.Tag as TagData;
                        if (tagData == null)
                            return false;

                        if (tagData.SymbolOffset < 0)
                            return false;
                    }

                    return true;
                default:
                    break;
            }

            return false;
        }
        /// <summary>
        /// The root row is recognised by StationID -1.
        /// </summary>
        protected bool IsRootNode(TreeListView.Node node)
        {
            if (node != null)
            {
                TagData tagData = node.Tag as TagData;
                if (tagData != null)
                    return tagData.StationID == -1;
            }

            return false;
        }
        /// <summary>
        /// A module row has a station and module but no base index (BaseIndex -1).
        /// </summary>
        protected bool IsModuleNode(TreeListView.Node node)
        {
            if (node != null)
            {
                TagData tagData = node.Tag as TagData;
                if (tagData != null)
                {
                    if (tagData.StationID != -1 &&
                        tagData.sModuleID != null &&
                        tagData.BaseIndex == -1)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// A base-address row has a base index but no symbol offset (SymbolOffset -1).
        /// </summary>
        protected bool IsBaseAddressNode(TreeListView.Node node)
        {
            if (node != null)
            {
                TagData tagData = node.Tag as TagData;
                if (tagData != null)
                {
                    if (tagData.StationID != -1 &&
                        tagData.sModuleID != null &&
                        tagData.BaseIndex != -1 &&
                        tagData.SymbolOffset == -1)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// A station row has a StationID but no module ID. Its BaseIndex and SymbolOffset are not
        /// checked.
        /// </summary>
        protected bool IsStationNode(TreeListView.Node node)
        {
            if (node != null)
            {
                TagData tagData = node.Tag as TagData;
                if (tagData != null)
                {
                    if (tagData.StationID != -1 &&
                        tagData.sModuleID == null)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Sets the dock label from the most recently added selected item: "Media Mapping -
        /// &lt;station name&gt;" when that row belongs to a known station, otherwise plain "Media
        /// Mapping".
        /// </summary>
        private void OnSelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (treeListView1.SelectedItems.Count == 0)
            {
                return;
            }
            string sTitle = "Media Mapping";
            ListViewItem item = treeListView1.SelectedItems[treeListView1.SelectedItems.Count - 1];

            TreeListView.Node node = item.Tag as TreeListView.Node;
            if (node != null)
            {
                TagData tagData = node.Tag as TagData;
                if (tagData != null)
                {
                    if (tagData.StationID >= 0)
                    {
                        Network.Station stn = Program.Network.FindStationID(tagData.StationID);
                        if (stn != null)
                        {
                            sTitle = String.Format("Media Mapping - {0}", stn.StationName);
                        }
                    }
                }
            }
            Program.MainForm.SetDockLabel(sTitle);
        }

        /// <summary>
        /// Expands the selection into base-address ranges, one TagData per base symbol with
        /// SymbolOffset -1, with no duplicate station/module/base index. A station row adds every
        /// base symbol of all its modules, a module row adds the base symbols of that module, and a
        /// base-address row adds a copy of itself. It returns null, after reporting a bug, if a
        /// station or module cannot be found.
        /// </summary>
        public List<TagData> GetSelectedTransferRanges(out int nTotalStations,
                                                       out int nTotalModules)
        {
            nTotalStations = 0;
            nTotalModules = 0;
            int nStationCount = 0;
            int nTotalTransfers = 0;
            List<TagData> results = new List<TagData>();

            foreach (ListViewItem item in treeListView1.SelectedItems)
            {
                TreeListView.Node node = item.Tag as TreeListView.Node;
                if (node != null)
                {
                    TagData tagData = node.Tag as TagData;
                    if (tagData != null)
                    {
                        if (tagData.StationID >= 0)
                        {
                            if (tagData.sModuleID == null)
                            {
                                nStationCount++;

                                Network.Station stn = Program.Network.FindStationID(tagData.StationID);
                                if (stn == null)
                                {
                                    Program.Bug();
                                    return null;
                                }
                                int nModules = stn.GetModuleCount();
                                // Each selected station counts all of its modules at once, even if
                                // some of their ranges were already added by a selected module
                                // row.
                                nTotalTransfers += nModules;
                                for (int i = 0; i < nModules; i++)
                                {
                                    Network.Module module = stn.GetModule(i);
                                    if (module == null)
                                    {
                                        Program.Bug();
                                        return null;
                                    }

                                    for (int j = 0; j < module.Symbols.Count; j++)
                                    {
                                        Network.Symbol symbol = module.Symbols[j];
                                        if (symbol.IsBaseSymbol)
                                        {
                                            bool bAlreadyAdded = false;
                                            foreach (TagData td in results)
                                            {
                                                if (td.StationID == stn.StationID &&
                                                    td.sModuleID == module.ModuleID &&
                                                    td.BaseIndex == j)
                                                {
                                                    bAlreadyAdded = true;
                                                    break;
                                                }
                                            }
                                            if (!bAlreadyAdded)
                                            {
                                                tagData = new TagData(stn.StationID,
                                                                      module.ModuleID,
                                                                      j, -1);
                                                results.Add(tagData);
                                            }
                                        }
                                    }
                                }
                            }
                            else if (tagData.BaseIndex == -1)
                            {
                                int nStationID = tagData.StationID;
                                Network.Module module = Program.Network.FindModule(tagData.StationID, tagData.sModuleID);
                                if (module == null)
                                {
                                    Program.Bug();
                                    return null;
                                }
                                // A selected module row counts one transfer only if it adds at
                                // least one new range. For example, selecting a station with 3
                                // modules plus one of those modules gives 3, because the module's
                                // ranges are already in results.
                                bool bFirst = false;
                                for (int j = 0; j < module.Symbols.Count; j++)
                                {
                                    Network.Symbol symbol = module.Symbols[j];
                                    if (symbol.IsBaseSymbol)
                                    {
                                        bool bAlreadyAdded = false;
                                        foreach (TagData td in results)
                                        {
                                            if (td.StationID == nStationID &&
                                                td.sModuleID == module.ModuleID &&
                                                td.BaseIndex == j)
                                            {
                                                bAlreadyAdded = true;
                                                break;
                                            }
                                        }
                                        if (!bAlreadyAdded)
                                        {
                                            tagData = new TagData(nStationID,
                                                                  module.ModuleID,
                                                                  j, -1);
                                            results.Add(tagData);
                                            if (!bFirst)
                                            {
                                                nTotalTransfers++;
                                                bFirst = true;
                                            }
                                        }
                                    }
                                }
                            }
                            else if (tagData.SymbolOffset == -1)
                            {
                                // Selected base-address rows add a range but never change the
                                // transfer count.
                                bool bAlreadyAdded = false;
                                foreach (TagData td in results)
                                {
                                    if (td.StationID == tagData.StationID &&
                                        td.sModuleID == tagData.sModuleID &&
                                        td.BaseIndex == tagData.BaseIndex)
                                    {
                                        bAlreadyAdded = true;
                                        break;
                                    }
                                }
                                if (!bAlreadyAdded)
                                {
                                    results.Add(new TagData(tagData));
                                }
                            }
                        }
                    }
                }
            }
            nTotalModules = nTotalTransfers;
            nTotalStations = nStationCount;
            return results;
        }

        /// <summary>
        /// Returns the TagData of every selected row, in selection order, skipping rows without a
        /// Node or TagData.
        /// </summary>
        public List<TagData> GetSelectedTagData()
        {
            List<TagData> results = new List<TagData>();

            foreach (ListViewItem item in treeListView1.SelectedItems)
            {
                TreeListView.Node node = item.Tag as TreeListView.Node;
                if (node != null)
                {
                    TagData tagData = node.Tag as TagData;
                    if (tagData != null)
                    {
                        results.Add(tagData);
                    }
                }
            }
            return results;
        }

        public bool IsEditing()
        {
            return treeListView1.IsEditing();
        }

        public bool EndEditing()
        {
            return treeListView1.EndEditing(true);
        }

        /// <summary>
        /// True only when more than one item is selected. A single selected row gives false.
        /// </summary>
        public bool HasSelection()
        {
            return treeListView1.SelectedItems != null && treeListView1.SelectedItems.Count > 1;
        }

        /// <summary>
        /// Shows the given station: first scrolls to the last station and its last child, then
        /// expands, selects and focuses the station's node. Nothing is selected if the station has
        /// no node.
        /// </summary>
        public void OnGotoMediaMapping(Network.Station stn)
        {
            treeListView1.ClearSelectedNodes();
            treeListView1.BeginUpdate();

            // Scroll past the last expanded sub-node so that
            // expanding it will be fully in view
            if (rootNode.ChildNodes.Count > 0)
            {
                TreeListView.Node node = rootNode.ChildNodes[rootNode.ChildNodes.Count - 1];

                if (node.Item != null)
                {
                    treeListView1.EnsureVisible(node.Item.Index);
                    if (node.ChildNodes != null && node.ChildNodes.Count > 0)
                    {
                        ListViewItem item = node.ChildNodes[node.ChildNodes.Count - 1].Item;
                        if (item != null)
                        {
                            treeListView1.EnsureVisible(item.Index);
                        }
                    }
                }
            }

            TreeListView.Node stnNode = ViewFindStationNode(stn.StationID);
            if (stnNode != null)
            {
                stnNode.Expanded = true;
                stnNode.Selected = true;
                stnNode.Item.Focused = true;
                stnNode.Item.EnsureVisible();

                treeListView1.Focus();
            }

            treeListView1.EndUpdate();
        }

        private void OnHelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
            Program.MainForm.ShowHelp("MediaMappingView"); //SRIO - Media Mapping - General
        }

        /// <summary>
        /// Selects the module's node, or the symbol's child node when symbol is given. The symbol
        /// is matched by reference in module.Symbols, and its index is used as the child-node
        /// index, so child nodes must follow the module's symbol order. If there is no match, or
        /// too few children, the module node stays selected.
        /// </summary>
        public TreeListView.Node SelectSymbol(Network.Station station,
                                              Network.Module module,
                                              Network.Symbol symbol)
        {
            TreeListView.Node node = ViewFindModule(station.StationID, module.ModuleID);
            if (node == null)
            {
                return null;
            }

            if (symbol != null)
            {
                for (int i = 0; i < module.Symbols.Count; i++)
                {
                    Network.Symbol sym = module.Symbols[i];
                    if (Object.ReferenceEquals(sym, symbol))
                    {
                        if (node.ChildNodes != null && i < node.ChildNodes.Count)
                        {
                            node = node.ChildNodes[i];
                            break;
                        }
                    }
                }
            }
            treeListView1.EnsureNodeVisible(node);
            treeListView1.ClearSelectedNodes();
            node.Selected = true;
            return node;
        }
        /// <summary>
        /// Opens the view if it is hidden, then searches stations, modules and symbol rows in tree
        /// order. It compares cell 1 (master symbol) and then cell 7 (slave symbol) with sSymbol,
        /// case-sensitively. The first match wins and becomes the selected, focused cell. It
        /// returns null when nothing matches.
        /// </summary>
        public TreeListView.Node SelectSymbol(string sSymbol)
        {
            if (!Visible)
            {
                Program.MainForm.OnViewMediaMapping(this, System.EventArgs.Empty);
            }

            if (rootNode == null)
            {
                return null;
            }

            TreeListView.NodeCollection stations = rootNode.ChildNodes;
            if (stations == null)
            {
                return null;
            }

            TreeListView.Node found = null;
            TreeListView.Node.Cell foundCell = null;

            for (int i = 0; i < stations.Count; i++)
            {
                TreeListView.Node stationNode = stations[i];
                TreeListView.NodeCollection modules = stationNode.ChildNodes;
                if (modules == null)
                {
                    Program.Bug();
                    return null;
                }
                for (int j = 0; j < modules.Count; j++)
                {
                    TreeListView.Node moduleNode = modules[j];

                    TreeListView.NodeCollection symbols = moduleNode.ChildNodes;
                    if (symbols == null)
                    {
                        Program.Bug();
                        return null;
                    }
                    for (int k = 0; k < symbols.Count; k++)
                    {
                        TreeListView.Node symbolNode = symbols[k];

                        if (symbolNode.Cells.Count >= 1)
                        {
                            foundCell = symbolNode.Cells[1];
                            if (String.Compare(foundCell.Text, sSymbol) == 0)
                            {
                                found = symbolNode; // match master symbol
                                break;
                            }
                            if (symbolNode.Cells.Count >= 7)
                            {
                                foundCell = symbolNode.Cells[7];
                                if (String.Compare(foundCell.Text, sSymbol) == 0)
                                {
                                    found = symbolNode; // match slave symbol
                                    break;
                                }
                            }
                        }
                    }
                    if (found != null)
                    {
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            if (found != null)
            {
                treeListView1.ClearSelectedNodes();
                treeListView1.EnsureCellVisible(foundCell);
                found.Selected = true;
                foundCell.Focused = true;
                treeListView1.Focus();
            }

            return found;
        }

        /// <summary>
        /// Lets the user edit the column set in a dialog. The grid is redrawn only when the dialog
        /// is confirmed with OK.
        /// </summary>
        private void OnColumns(object sender, System.EventArgs e)
        {
            ColumnsForm form = new ColumnsForm();
            form.Columns = treeListView1.Columns;
            if (form.ShowDialog(this) == DialogResult.OK)
            {
                treeListView1.Invalidate();
            }
        }

        private void OnSizeChanged(object sender, System.EventArgs e)
        {
            // With eight columns, the last one (index 7) is re-set to width -2, which for a
            // WinForms ListView's last column fills the remaining space. A width of 0 means hidden
            // and is kept.
            if (treeListView1.Columns.Count == 8)
            {
                ColumnHeader col = treeListView1.Columns[7];

                if (col.Width != 0)
                {
                    col.Width = -2; // Do Not change width unless hidden
                }
            }
        }

        private void OnColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e)
        {
            // Setting Width raises ColumnWidthChanged again, so ignoreColumnWidthChanged guards
            // against reacting to this handler's own change.
            if (!ignoreColumnWidthChanged && treeListView1.Columns.Count == 8)
            {
                ignoreColumnWidthChanged = true;
                ColumnHeader col = treeListView1.Columns[7];

                if (col.Width != 0)
                {
                    col.Width = -2; // Do Not change width unless hidden
                }
                ignoreColumnWidthChanged = false;
            }
        }

        public float[] GetColumnWidths()
        {
            // Widths start from column 1, so with 8 columns the array has 7 entries and widths[0]
            // is column 1's width.
            int n = treeListView1.Columns.Count - 1; // Not first column

            float[] widths = new float[n];

            for (int i = 0; i < n; i++)
            {
                ColumnHeader col = treeListView1.Columns[i + 1]; // Not first column
                widths[i] = col.Width;
            }
            return widths;
        }

        /// <summary>
        /// Toggles data transfer for every selected module row. The new value is the opposite of
        /// the focused module's current state, so a mixed selection ends up all enabled or all
        /// disabled. It stops with a bug report unless the focused row is a module.
        /// </summary>
        protected void OnTransferDisabled(object sender, System.EventArgs e)
        {
            TreeListView.Node node = treeListView1.FocusedNode;
            if (!IsModuleNode(node))
            {
                Program.Bug();
                return;
            }

            TagData tagData = (TagData)node.Tag;
            if (tagData == null)
            {
                Program.Bug();
                return;
            }

            Network.Module module = Program.Network.FindModule(tagData.StationID, tagData.sModuleID);
            if (module == null)
            {
                Program.Bug();
                return;
            }

            bool bDisabled = !module.TransferDisabled;

            Action action = new Action();
            action.Command = Action.Commands.TransferDisable;
            ArrayList modules = new ArrayList();
            //action.Param1 - copy of selection that we use to add
            action.Param1 = modules;
            //action.Param2 - disable
            action.Param2 = bDisabled;
            //action.Param3 - focused module
            action.Param3 = tagData;

            foreach (ListViewItem item in treeListView1.SelectedItems)
            {
                node = (TreeListView.Node)item.Tag;
                if (IsModuleNode(node))
                {
                    tagData = (TagData)node.Tag;
                    modules.Add(new TagData(tagData));
                }
            }
            if (modules.Count == 0)
            {
                Program.Bug();
                return;
            }

            if (DoTransferDisable(action))
            {
                Program.MainForm.UndoRedoManager.AddAction(action, bDisabled ? "Disable Data Transfer" : "Enable Data Transfer",
                    new UndoRedoManager.UndoHandler(UndoTransferDisable),
                    new UndoRedoManager.RedoHandler(DoTransferDisable));
            }
        }

        /// <summary>
        /// Applies Param2 to each module in Param1, refreshes and selects its node, and focuses the
        /// one matching Param3. A missing station, module or node, or a failed update, ends the
        /// loop. The IDs are still reassigned and the network revalidated afterward.
        /// </summary>
        protected bool DoTransferDisable(object a)
        {
            Action action = (Action)a;
            //action.Param1 - copy of selection that we use to add
            ArrayList modules = (ArrayList)action.Param1;
            //action.Param2 - disable
            bool bDisabled = (bool)action.Param2;
            //action.Param3 - focused module
            TagData focusedModule = (TagData)action.Param3;

            treeListView1.BeginUpdate();

            foreach (TagData tagData in modules)
            {
                bool bIsFocusedModule = (tagData.StationID == focusedModule.StationID &&
                                         tagData.sModuleID == focusedModule.sModuleID);
                Network.Station stn = Program.Network.FindStationID(tagData.StationID);
                if (stn == null)
                {
                    Program.Bug();
                    break;
                }

                Network.Module module = Program.Network.FindModule(tagData.StationID, tagData.sModuleID);
                if (module == null)
                {
                    Program.Bug();
                    break;
                }

                if (!Program.Network.UpdateMasterModule(tagData.StationID, tagData.sModuleID, bDisabled))
                {
                    break;
                }

                TreeListView.Node node = ViewUpdateModule(stn.StationID, module.ModuleID);
                if (node == null)
                {
                    break;
                }

                treeListView1.EnsureNodeVisible(node);
                node.Item.Selected = true;
                if (bIsFocusedModule)
                {
                    node.Item.Focused = true;
                }
            }

            treeListView1.EndUpdate();

            // Data-transfer IDs are reassigned after the modules change, because enabling or
            // disabling transfers changes which modules take part.
            Program.Network.AssignDataTransferIDs(0);

            Program.MainForm.ValidateNetwork();
            treeListView1.Focus();

            return true;
        }

        /// <summary>
        /// Reuses DoTransferDisable with Param2 inverted, then puts the original value back. The
        /// redo handler receives the same Action object, so without that restore a redo would
        /// repeat the undo.
        /// </summary>
        protected bool UndoTransferDisable(object a)
        {
            Action action = (Action)a;

            //action.Param2 - disable
            bool bDisabled = (bool)action.Param2;

            treeListView1.ClearSelectedNodes();

            action.Param2 = !bDisabled;

            DoTransferDisable(action);

            action.Param2 = bDisabled;

            return true;
        }

        /// <summary>
        /// Creates a data transfer array for the focused row's station. Stations without a program
        /// are refused with a message. The dialog is given the station's flag and register counts,
        /// and Cancel or a failed count lookup ends the handler without an action.
        /// </summary>
        private void OnNewDataTransferArray(object sender, System.EventArgs e)
        {
            TreeListView.Node node = treeListView1.FocusedNode;
            if (node == null || node.Tag == null)
            {
                Program.Bug();
                return;
            }

            TagData tagData = (TagData)node.Tag;
            Network.Station stn = Program.Network.FindStationID(tagData.StationID);
            if (stn == null)
            {
                Program.Bug();
                return;
            }

            if (!stn.HasProgram)
            {
                MessageBox.Show(this,
                                "Data Transfer Arrays can only be configured for RIOs which have a program.",
                                "New Data Transfer Array", MessageBoxButtons.OK,
                                MessageBoxIcon.Asterisk);

                return;
            }

            int nFlags, nRegisters;
            if (!Program.Network.GetDataTransferCounts(stn.StationID,
                                                             out nFlags,
                                                             out nRegisters))
            {
                return;
            }

            DataTransferForm form = new DataTransferForm();
            form.EditDialog = false;
            form.sStationName = stn.StationName;
            form.NumberOfFlags = nFlags;
            form.NumberOfRegisters = nRegisters;
            form.sModuleID = null;

            {
                if (form.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
            }
            // The station is looked up again by the name the dialog returns, and its ID goes into
            // the action.
            stn = Program.Network.FindStationName(form.sStationName);
            if (stn == null)
            {
                Program.Bug();
                return;
            }

            Action action = new Action();
            action.Command = Action.Commands.NewDataTransferArray;
            stn = Program.Network.FindStationName(form.sStationName);
            if (stn == null)
            {
                Program.Bug();
                return;
            }
            // The action holds the station ID, type, number of media, direction and array name in
            // Param1 to Param5. It is recorded for undo only if DoNewDataTransferArray succeeds.
            action.Param1 = stn.StationID;
            action.Param2 = form.sType;
            action.Param3 = form.NumberOfMedia;
            action.Param4 = form.Direction;
            action.Param5 = form.sArrayName;

            if (DoNewDataTransferArray(action))
            {
                Program.MainForm.UndoRedoManager.AddAction(action, "New Data Transfer Array",
                    new UndoRedoManager.UndoHandler(UndoNewDataTransferArray),
                    new UndoRedoManager.RedoHandler(DoNewDataTransferArray));
            }
        }
    }
}
