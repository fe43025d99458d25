/*
 * Implements the command side of a tree-list view that shows stations, their modules and each
 * module's symbols, all read from Program.Network. OnUpdateUI works out the enabled, checked and
 * label state for each command ID. DoCommand and the context menu both rely on it: DoCommand sends
 * IDs to handlers, and OnContextMenuOpened reuses OnUpdateUI for each menu item. Other methods
 * rebuild one module node or refresh the master and slave address cells from the network model.
 * The renumber and rename handlers validate the selection and show a dialog. They then pack the
 * change into an Action, run it once, and register it with the main form's UndoRedoManager. The
 * undo handlers depend on the exact UndoData layout that the forward path stores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;

namespace ElveRo.PG5.SRIO
{
	public partial class MediaMappingView2 : System.Windows.Forms.UserControl, ISRIOView
	{
        #region Callbacks from DevView

        /// <summary>
        /// Rebuilds one module row from current network data and returns it, or null after
        /// Program.Bug when the station or module row is missing. The old node is removed and
        /// AddModule inserts the new one at the same child index, so row order does not change.
        /// BeginUpdate comes after the station check, so that early return needs no EndUpdate. The
        /// module-not-found path must call EndUpdate itself before returning.
        /// </summary>
        protected TreeListView.Node ViewUpdateModule(int stationID, string sModuleID)
        {
            // Find complete station node
            TreeListView.Node stationNode = ViewFindStationNode(stationID);
            if (stationNode == null)
            {
                Program.Bug();
                return null;
            }

            // Begin update
            treeListView1.BeginUpdate();
            // Clears the selection across the whole tree, not only in the rebuilt module; a caller
            // that needs the selection back must restore it.
            treeListView1.ClearSelectedNodes();

            // Locate module node
            bool expanded = false;
            bool isModuleNode = false;
            // Declared outside the loop so that after the break it still holds the removed node's
            // position. For example, a module at index 2 of 5 children is re-added at index 2.
            int nodeIndex;
            TreeListView.Node moduleNode;
            TagData tag;


            // Find module node in tree list
            for (nodeIndex = 0; nodeIndex < stationNode.ChildNodes.Count; nodeIndex++)
            {
                moduleNode = stationNode.ChildNodes[nodeIndex];
                tag = (TagData)moduleNode.Tag;
                if (tag.sModuleID == sModuleID)
                {
                    // Taken before removal because the replacement node starts collapsed; it is
                    // applied again after AddModule.
                    expanded = moduleNode.Expanded;
                    stationNode.ChildNodes.Remove(moduleNode);
                    isModuleNode = true;
                    break;
                }
            }
            if (!isModuleNode)
            {
                treeListView1.EndUpdate();
                Program.Bug();
                return null;
            }

            // Station and module are looked up fresh from Program.Network, because the tree only
            // mirrors the model and the rebuilt row must show its current state.
            Network.Station station = Program.Network.FindStationID(stationID);
            Network.Module module = Program.Network.FindModule(stationID, sModuleID);

            moduleNode = AddModule(stationNode, station, module, nodeIndex);
            if (expanded)
            {
                moduleNode.Expanded = true;
            }

            treeListView1.EndUpdate();

            return moduleNode;
        }   


        #endregion

        #region ISRIOView Members

        /// <summary>
        /// Returns true when sID belongs to this view and false otherwise, so the caller can ask
        /// another handler. bEnabled and bChecked are always reset. sText is written only for cut,
        /// copy, delete and paste; for other IDs the caller's value is kept, which
        /// OnContextMenuOpened depends on.
        /// </summary>
        public bool OnUpdateUI(string sID, ref string sText, ref bool bEnabled, ref bool bChecked)
        {
            bEnabled = false;
            bChecked = false;

            // While a cell is in edit mode, every command counts as handled but stays disabled and
            // unchecked, so no menu action can run during the edit.
            if (treeListView1.IsEditing())
            {
                return true;
            }

            // Editing commands need reqProg. It becomes false when the whole network is read-only
            // or when the focused row's station is read-only. View-only commands such as copy,
            // find and expand do not check it.
            bool reqProg = !Program.Network.IsReadOnly;
            TreeListView.Node focusedNode;

            TagData tagData = null;
            Network.Station station = null;
            focusedNode = treeListView1.FocusedNode;
            if (focusedNode != null)
            {
                tagData = focusedNode.Tag as TagData;
                // A StationID of -1 skips the station lookup and leaves station null. That
                // disables station-based commands such as idDeviceConfigurator and
                // idNewDataTransferArray.
                if (tagData != null && tagData.StationID != -1)
                {
                    station = Program.Network.FindStationID(tagData.StationID);
                    if (station.IsReadOnly)
                    {
                        reqProg = false;
                    }
                }
            }

            ColNum iCol;
            // Only idAddToWatchWindow uses this value as it is. The symbol-tag and cross-reference
            // cases read the column again from FocusedCell.
            iCol = (ColNum)treeListView1.SelectedCellIndex;

            switch (sID)
            {
                case "idNewDataTransferArray":
                    if (station != null && station.HasProgram && reqProg)
                    {
                        bEnabled = true;
                    }
                    break;

                case "idEditDataTransferArray":
                    if (tagData != null && tagData.sModuleID != null && reqProg)
                    {
                        if (Network.IsDataTransferID(tagData.sModuleID))
                        {
                            bEnabled = true;
                        }
                    }
                    break;

                case "idRestoreDefaultSymbols":
                    // Needs more than one row in the list, together with editing rights.
                    bEnabled = treeListView1.Items.Count > 1 && reqProg;
                    break;

                case "idRenameSlaveSymbols":
                    if (tagData != null && Network.IsDataTransferID(tagData.sModuleID) && reqProg)
                    {
                        bEnabled = true;
                    }
                    break;

                // Cut, copy and delete use the same order of checks. A data transfer module row
                // (data transfer ID with BaseIndex -1) comes first, then selected symbols, then a
                // selected base address. The first match sets the label.
                case "idCut":
                    sText = "Cut";
                    if (tagData != null && reqProg)
                    {
                        if (Network.IsDataTransferID(tagData.sModuleID) && tagData.BaseIndex == -1)
                        {
                            sText = "Cu&t Data Transfer Array";
                            bEnabled = true;
                        }
                        else if (this.HasSelectedSymbols())
                        {
                            sText = "Cu&t Symbols";
                            bEnabled = true;
                        }
                        else if (this.IsBaseAddressSelected())
                        {
                            sText = "Cu&t Base Address";
                            bEnabled = true;
                        }
                    }
                    break;

                case "idCopy":
                    sText = "Copy";
                    // Unlike cut, delete and paste, copy does not check reqProg, because it leaves
                    // the network unchanged.
                    if (tagData != null)
                    {
                        if (Network.IsDataTransferID(tagData.sModuleID) && tagData.BaseIndex == -1)
                        {
                            sText = "&Copy Data Transfer Array";
                            bEnabled = true;
                        }
                        else if (this.HasSelectedSymbols())
                        {
                            sText = "&Copy Symbols";
                            bEnabled = true;
                        }
                        else if (this.IsBaseAddressSelected())
                        {
                            sText = "&Copy Base Address";
                            bEnabled = true;
                        }
                    }
                    break;

                case "idDelete":
                    sText = "Delete";
                    if (tagData != null && reqProg)
                    {
                        if (Network.IsDataTransferID(tagData.sModuleID) && tagData.BaseIndex == -1)
                        {
                            sText = "D&elete Data Transfer Array";
                            bEnabled = true;
                        }
                        else if (this.HasSelectedSymbols())
                        {
                            sText = "D&elete Symbols";
                            bEnabled = true;
                        }
                        else if (this.IsBaseAddressSelected())
                        {
                            sText = "D&elete Base Address";
                            bEnabled = true;
                        }
                    }
                    break;

                // Three clipboard formats are tried in order: sSEClipboardFormat, then
                // sSRIOClipboardData, then plain text. Only the first one present decides the
                // label.
                case "idPaste":
                    sText = "Paste";
                    if (reqProg)
                    {
                        if (Clipboard.ContainsData(sSEClipboardFormat))
                        {
                            sText = this.IsBaseAddressSelected() ? "&Paste Base Address" : "&Paste Symbols";
                            bEnabled = true;
                        }
                        else if (Clipboard.ContainsData(sSRIOClipboardData))
                        {
                            if (this.IsBaseAddressSelected())
                            {
                                sText = "&Paste Base Address";
                                bEnabled = true;
                            }
                            else if (tagData != null && tagData.BaseIndex == -1)
                            {
                                sText = "&Paste Data Transfer Array";
                                bEnabled = true;
                            }
                        }
                        else
                        {
                            if (Clipboard.ContainsData(DataFormats.StringFormat))
                            {
                                // The two ifs are independent, so both can run. The focused-cell
                                // switch below can overwrite the base address label; for example,
                                // with a base address selected and the focus on MasterComment, the
                                // text becomes "&Paste Comment".
                                if (this.IsBaseAddressSelected())
                                {
                                    sText = "&Paste Base Address";
                                    bEnabled = true;
                                }
                                if (tagData != null && tagData.BaseIndex != -1)
                                {
                                    // Need to know which cell was selected, not first selected cell
                                    int i = treeListView1.FocusedCell.Index;
                                    ColNum iCell = (ColNum)i;
                                    switch (iCell)
                                    {
                                        case ColNum.MasterSymbol:
                                        case ColNum.SlaveSymbol:
                                            sText = "&Paste Symbol";
                                            bEnabled = true;
                                            break;

                                        case ColNum.MasterAdds:
                                        case ColNum.SlaveAdds:
                                            // Text can go into an address cell only on a base
                                            // address row, which has BaseIndex at least 0 and
                                            // SymbolOffset -1.
                                            if (tagData.BaseIndex >= 0 && tagData.SymbolOffset == -1)
                                            {
                                                sText = "&Paste Base Address";
                                                bEnabled = true;
                                            }
                                            break;

                                        case ColNum.MasterComment:
                                        case ColNum.SlaveComment:
                                            sText = "&Paste Comment";
                                            bEnabled = true;
                                            break;

                                        case ColNum.MasterType:
                                        case ColNum.TransferRate:
                                        case ColNum.Direction:
                                        case ColNum.SlaveType:
                                            // Can't paste into these columns
                                            break;
                                    }
                                }
                            }
                        }
                    }
                    break;

                case "idSymbolTagNames":
                    if (tagData != null && this.HasSelectedSymbols())
                    {
                        if (Network.IsDataTransferID(tagData.sModuleID))
                        {
                            // Always show SYMBOLTAGS for data transfer arrays
                            bEnabled = true;
                        }
                        else
                        {
                            // Depends on ColNum order: every column up to and including
                            // MasterComment is on the master side and is always allowed. Later
                            // columns also need a compiled program on the station.
                            iCol = (ColNum)treeListView1.FocusedCell.Index;
                            if (iCol <= ColNum.MasterComment)
                            {
                                // Always show SYMBOLTAGS for Master info cells (including base address, attributes and comment)
                                bEnabled = true;
                            }
                            else
                            {
                                if (station != null && station.HasProgram)
                                {
                                    bEnabled = true;
                                }
                            }
                        }
                    }
                    break;

                case "idCrossReferenceList":
                case "idGotoDefinition":
                    // The cross-reference list is also offered on rows with StationID -1 when the
                    // row has more cells than the MasterAdds index and a non-empty master symbol.
                    if (sID == "idCrossReferenceList" && tagData != null &&
                        tagData.StationID == -1 && focusedNode.Cells.Count > (int)ColNum.MasterAdds && !String.IsNullOrEmpty(focusedNode.Cells[(int)ColNum.MasterSymbol].Text))
                    {
                        bEnabled = true;
                    }
                    else if (tagData != null && tagData.sModuleID != null && tagData.BaseIndex >= 0 &&
                        (sID != "idGotoDefinition" || tagData.SymbolOffset != -1)
                        )
                    {
                        iCol = (ColNum)treeListView1.FocusedCell.Index;
                        if (iCol <= ColNum.MasterComment)
                        {
                            // Always show SYMBOLTAGS for Master info cells (including base address, attributes and comment)
                            bEnabled = true;
                        }
                        else
                        {
                            if (station != null && station.HasProgram)
                            {
                                // Only show SYMBOLTAGS for Slave info cells if IEC program is compliled
                                bEnabled = true;
                            }
                        }
                    }
                    break;

                case "idDeviceConfigurator":
                    if (station != null)
                    {
                        bEnabled = true;
                    }
                    break;

                case "idFindAndReplace":
                    if (treeListView1.Nodes != null && reqProg)
                    {
                        bEnabled = treeListView1.Nodes.Count > 0;
                    }
                    break;

                case "idExpandAll":
                case "idCollapseAll":
                case "idShowModules":
                case "idFind":
                case "idShowRIOs":
                    if (treeListView1.Nodes != null && treeListView1.Nodes.Count > 0)
                    {
                        bEnabled = true;
                    }
                    break;

                case "idColumns":
                    bEnabled = true;
                    break;

                case "idTransferDisabled":
                    // The check mark always shows the module's TransferDisabled flag, but the item
                    // is enabled only when editing is allowed.
                    if (focusedNode != null && IsModuleNode(focusedNode))
                    {
                        Network.Module module = Program.Network.FindModule(tagData.StationID, tagData.sModuleID);
                        if (module != null)
                        {
                            bEnabled = reqProg;
                            bChecked = module.TransferDisabled;
                        }
                    }
                    break;

                case "idTransferRate":
                    // Allowed on module rows and base address rows, provided the module still
                    // exists in the network.
                    if (focusedNode != null && (IsModuleNode(focusedNode) || IsBaseAddressNode(focusedNode)) && reqProg)
                    {
                        Network.Module module = Program.Network.FindModule(tagData.StationID, tagData.sModuleID);
                        if (module != null)
                        {
                            bEnabled = true;
                        }
                    }
                    break;

                case "idRIOProperties":
                    if (tagData != null && tagData.StationID != -1)
                    {
                        bEnabled = true;
                    }
                    break;

                case "idAddToWatchWindow":
                    // Only columns before Direction qualify, and symbols must be selected.
                    if (iCol < ColNum.Direction && this.HasSelectedSymbols())
                    {
                        bEnabled = true;
                    }
                    break;

                default:
                    // Separator items count as handled and are enabled. Any other unknown ID
                    // returns false, meaning this view does not own it.
                    if (sID.StartsWith("toolStripSeparator"))
                    {
                        bEnabled = true;
                    }
                    else
                    {
                        return false;
                    }
                    break;
            }

            return true;
        }

        /// <summary>
        /// Clears any status bar message first, so feedback from an earlier command does not stay
        /// on screen. Returns false for IDs with no case here, so the caller can pass them
        /// elsewhere.
        /// </summary>
        public bool DoCommand(string sID)
        {
            Program.MainForm.StatusBarMessage(null, false);
            switch (sID)
            {
                case "idDeviceConfigurator":
                    this.OnDeviceConfigurator(this, EventArgs.Empty);
                    break;
                case "idDelete":
                    this.OnDelete(this, EventArgs.Empty);
                    break;
                case "idRestoreDefaultSymbols":
                    this.OnRestoreDefaultSymbols(this, EventArgs.Empty);
                    break;
                case "idRenameMasterSymbols":
                    this.OnRenameMasterSymbols(this, EventArgs.Empty);
                    break;
                case "idRenameSlaveSymbols":
                    this.OnRenameSlaveSymbols(this, EventArgs.Empty);
                    break;
                case "idStationProperties":
                    this.OnStationProperties(this, EventArgs.Empty);
                    break;
                case "idCut":
                    this.OnCut(this, EventArgs.Empty);
                    break;
                case "idCopy":
                    this.OnCopy(this, EventArgs.Empty);
                    break;
                case "idPaste":
                    this.OnPaste(this, EventArgs.Empty);
                    break;
                case "idRenumberSlaveAddresses":
                    this.OnRenumberSlaveAddresses(this, EventArgs.Empty);
                    break;
                case "idFind":
                    this.OnFind(this, EventArgs.Empty);
                    break;
                case "idFindAndReplace":
                    this.OnFindAndReplace(this, EventArgs.Empty);
                    break;
                case "idSymbolTagNames":
                    this.OnSymbolTagNames(this, EventArgs.Empty);
                    break;
                default:
                    return false;
            }
            return true;
        }

        #endregion

        #region ContextMnu functions

        /// <summary>
        /// A wait cursor is shown on the main form while every node is expanded, since a large tree
        /// can take some time.
        /// </summary>
        private void OnExpandAll(object sender, EventArgs e)
        {
            Program.MainForm.Cursor = Cursors.WaitCursor;
            treeListView1.ExpandAll();
            Program.MainForm.Cursor = Cursors.Default;
        }

        private void OnCollapseAll(object sender, EventArgs e)
        {
            Program.MainForm.Cursor = Cursors.WaitCursor;
            treeListView1.CollapseAll();
            Program.MainForm.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Collapses everything, then expands only the root's direct children (the stations).
        /// Module rows become visible but symbol rows stay hidden. Returns at once when there are
        /// no stations.
        /// </summary>
        private void OnShowModules(object sender, EventArgs e)
        {

            if (rootNode == null || rootNode.ChildNodes == null || rootNode.ChildNodes.Count == 0)
            {
                return;
            }
            Program.MainForm.Cursor = Cursors.WaitCursor;
            treeListView1.BeginUpdate();
            treeListView1.CollapseAll();

            for (int i = 0; i < rootNode.ChildNodes.Count; i++)	// Show stations
            {
                TreeListView.Node node = rootNode.ChildNodes[i];
                node.Expanded = true;
            }
            // After the collapse, the focused item is scrolled into view and selected again so the
            // user keeps their place.
            if (treeListView1.FocusedItem != null)
            {
                treeListView1.EnsureVisible(treeListView1.FocusedItem.Index);
                treeListView1.FocusedItem.Selected = true;
            }
            treeListView1.EndUpdate();
            Program.MainForm.Cursor = Cursors.Default;
        }

        #endregion // ContextMnu functions

        #region Base Address


        /// <summary>
        /// Runs OnUpdateUI once per menu item, using the item's Name as the command ID. text starts
        /// as null, so the label changes only when OnUpdateUI supplies one. Items it does not
        /// handle, and entries that are not ToolStripMenuItem such as separators, are left alone.
        /// </summary>
        private void OnContextMenuOpened(object sender, EventArgs e)
        {
            foreach (ToolStripItem item in this.contextMenuStrip1.Items)
            {
                ToolStripMenuItem menu = item as ToolStripMenuItem;
                if (menu != null)
                {
                    string text = null;
                    bool enabled = false;
                    bool bChecked = false;
                    if (this.OnUpdateUI(menu.Name, ref text, ref enabled, ref bChecked))
                    {
                        if (text != null)
                        {
                            menu.Text = text;
                        }
                        menu.Enabled = enabled;
                        menu.Checked = bChecked;
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes the MasterAdds cell of every symbol row under enabled stations, skipping
        /// modules whose transfer is disabled. Slotless modules (SlotNumber -1) also get their
        /// header text rebuilt. The first inconsistency between tree and model calls Program.Bug
        /// and ends the whole refresh, so later rows keep their old text.
        /// </summary>
        public void ViewUpdateMasterAddresses()
        {
            for (int i = 0; i < rootNode.ChildNodes.Count; i++)	// Update addresses in each of the child nodes
            {
                TreeListView.Node stationNode = rootNode.ChildNodes[i];
                TagData tag = stationNode.Tag as TagData;
                // The tag is checked because the root can hold rows that are not stations (null
                // tag or negative StationID).
                if (tag == null || tag.StationID < 0)
                {
                    continue;
                }
                if (stationNode.ChildNodes != null)
                {
                    Network.Station station = Program.Network.FindStationID(tag.StationID);
                    if (station == null || !station.IsEnabled)
                    {
                        continue;
                    }
                    else
                    {
                        for (int j = 0; j < stationNode.ChildNodes.Count; j++)
                        {
                            TreeListView.Node moduleNode = stationNode.ChildNodes[j];
                            tag = moduleNode.Tag as TagData;
                            if (tag == null || tag.sModuleID == null)
                            {
                                Program.Bug();
                                return;
                            }
                            Network.Module module = Program.Network.FindModule(station.StationID, tag.sModuleID);
                            if (module == null)
                            {
                                Program.Bug();
                                return;
                            }
                            if (!module.TransferDisabled)
                            {
                                if (module.SlotNumber == -1)
                                {
                                    moduleNode.Cells[(int)ColNum.MasterSymbol].Text = GetModuleText(module);
                                }
                                if (moduleNode.ChildNodes == null)
                                {
                                    Program.Bug();
                                    return;
                                }
                                else
                                {
                                    for (int k = 0; k < moduleNode.ChildNodes.Count; k++)
                                    {
                                        TreeListView.Node symbolNode = moduleNode.ChildNodes[k];
                                        tag = symbolNode.Tag as TagData;
                                        if (tag == null)
                                        {
                                            Program.Bug();
                                            return;
                                        }
                                        // The tree row maps to the symbol list at index BaseIndex
                                        // + SymbolOffset + 1. For example, BaseIndex 4 with
                                        // SymbolOffset 2 gives index 7, and a base address row
                                        // (SymbolOffset -1) maps to index 4, the base entry
                                        // itself.
                                        int index = tag.BaseIndex;
                                        index += tag.SymbolOffset + 1;
                                        // Only the upper bound is checked before indexing the
                                        // symbol list.
                                        if (index >= module.Symbols.Count)
                                        {
                                            Program.Bug();
                                            return;
                                        }
                                        Network.Symbol symbol = module.Symbols[index];
                                        symbolNode.Cells[(int)ColNum.MasterAdds].Text = symbol.MasterAddress;
                                        // A node with no list item is not currently displayed. Its
                                        // cell text is updated but there is nothing to repaint.
                                        if (symbolNode.Item != null)
                                        {
                                            treeListView1.Invalidate(symbolNode.Item.Bounds);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion Base Address

        #region Renumber Addresses

        /// <summary>
        /// Renumbers the slave addresses of one station's data transfer arrays. The station
        /// settings are written first, then the undoable action runs, and if it succeeds it is
        /// registered for undo and redo.
        /// </summary>
        public void OnRenumberSlaveAddresses(object sender, System.EventArgs e)
        {
            Network.Station station = null;
            bool showErrMessage = false;

            // When the view is hidden, it is switched to but the error message still shows, so the
            // user must select a station and run the command again.
            if (!this.Visible)
            {
                // If this window is not active, switch to it.
                Program.MainForm.OnViewMediaMapping(sender, e);
                showErrMessage = true;
            }

            // Focus on exactly one row is required; having no focused item or more than one
            // selected item counts as an invalid selection.
            if (treeListView1.FocusedItem == null || treeListView1.SelectedItems.Count > 1)
            {
                showErrMessage = true;
            }
            else
            {
                // Each list item's Tag holds its tree node, and the node's Tag holds the TagData
                // that links the row to the model.
                TreeListView.Node node = (TreeListView.Node)treeListView1.FocusedItem.Tag;
                TagData tag = (TagData)node.Tag;

                if (tag == null)
                {
                    showErrMessage = true;
                }
                else
                {
                    station = Program.Network.FindStationID(tag.StationID);
                    // Only stations that have a program and at least one data transfer module can
                    // be renumbered.
                    if (station == null || !station.HasProgram || station.DataTransfers == null || station.DataTransfers.Count == 0)
                    {
                        showErrMessage = true;
                    }
                }
            }

            if (showErrMessage)
            {
                MessageBox.Show(Program.MainForm, "Please select a single RIO with Data Transfer Arrays in the Media Mapping view.",
                    "Renumber RIO Data Transfer Addresses", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                this.Focus();
                return;
            }

            int oldByteReg;
            int newByteReg;
            int regCt;
            // The register count and flag count from these calls fill the dialog's
            // NumberOfRegisters and NumberOfFlags fields.
            Program.Network.GetSlaveAddressInfo(station.StationID, "R", out oldByteReg, out newByteReg, out regCt);

            int oldWordFlag;
            int newWordFlag;
            int flagCt;
            Program.Network.GetSlaveAddressInfo(station.StationID, "F", out oldWordFlag, out newWordFlag, out flagCt);

            RenumAddsForm2 raForm = new RenumAddsForm2();
            raForm.bSlaveAddresses = true;
            raForm.StationName = station.StationName;
            raForm.bAbsoluteAddressing = station.bSlaveUsesAbsAddressing;
            raForm.FirstRegisterAddress = station.BaseRegisterAdds;
            raForm.FirstFlagAddress = station.BaseFlagAdds;
            raForm.NumberOfRegisters = regCt;
            raForm.NumberOfFlags = flagCt;

            DialogResult result = raForm.ShowDialog(this);
            if (result != DialogResult.OK)
            {
                return;
            }

            // The network is marked modified only when the dialog changed at least one of the
            // three station-level settings.
            if (raForm.bAbsoluteAddressing != station.bSlaveUsesAbsAddressing
                || raForm.FirstRegisterAddress != station.BaseRegisterAdds
                || raForm.FirstFlagAddress != station.BaseFlagAdds)
            {
                Program.Network.IsModified = true;
            }
            // Station settings are written before the action runs. Undo restores the symbol
            // addresses and these station fields.
            bool oldAbsAddressing = station.bSlaveUsesAbsAddressing;
            int oldFirstFlagAdd = station.BaseFlagAdds;
            int oldFirstRegAdd = station.BaseRegisterAdds;
            station.bSlaveUsesAbsAddressing = raForm.bAbsoluteAddressing;
            station.BaseFlagAdds = raForm.FirstFlagAddress;
            station.BaseRegisterAdds = raForm.FirstRegisterAddress;

            // Perform undoable renumber
            Action a = new Action();
            a.Command = Action.Commands.RenumberSlaveAddresses;
            a.Param1 = raForm.FirstRegisterAddress;
            a.Param2 = raForm.FirstFlagAddress;
            a.Param3 = station.StationID;
            a.Param4 = raForm.bAbsoluteAddressing;

            // On this first call UndoData is null, so DoRenumberSlaveAddresses fills it with the
            // list of old addresses. It is then wrapped as {addresses, oldAbs, oldReg, oldFlag},
            // which is the layout UndoRenumberSlaveAddresses reads. On redo UndoData is already
            // set, so the address capture is skipped and this layout stays intact.
            if (DoRenumberSlaveAddresses(a))
            {
                a.UndoData = new object[] { a.UndoData, oldAbsAddressing, oldFirstRegAdd, oldFirstFlagAdd };
                Program.MainForm.UndoRedoManager.AddAction(a, "Renumber RIO Data Transfer Addresses",
                    new UndoRedoManager.UndoHandler(UndoRenumberSlaveAddresses),
                    new UndoRedoManager.RedoHandler(DoRenumberSlaveAddresses));
            }
        }

        /// <summary>
        /// Used for both the first run and redo. It applies the station settings from
        /// Param1–Param4, asks the network to renumber, refreshes the SlaveAdds cells, validates
        /// the network again and focuses the tree. It returns false only for the wrong command, or
        /// when the station or its transfers are missing on a first run.
        /// </summary>
        protected bool DoRenumberSlaveAddresses(object oAction)
        {
            Action a = (Action)oAction;
            if (a.Command != Action.Commands.RenumberSlaveAddresses)
            {
                Program.Bug();
                return false;
            }
            int firstRegAdd = (int)a.Param1;
            int firstFlagAdd = (int)a.Param2;
            int stationID = (int)a.Param3;
            bool bAbsAddressing = (bool)a.Param4;

            // A non-null UndoData shows this call is a redo, so the old addresses were already
            // saved on the first run.
            bool bRedo = (a.UndoData != null);
            Network.Station station = Program.Network.FindStationID(stationID);
            if (!bRedo)
            {
                if (station == null || station.DataTransfers == null || station.DataTransfers.Count == 0)
                {
                    Program.Bug();
                    return false;
                }
                // Addresses are saved flat, module by module in DataTransfers order and then in
                // symbol order. Undo walks the same nested order and uses the saved count to
                // detect a mismatch.
                List<string> oldAddresses = new List<string>();
                foreach (Network.Module module in station.DataTransfers)
                {
                    foreach (Network.Symbol symbol in module.Symbols)
                    {
                        oldAddresses.Add(symbol.SlaveAddress);
                    }
                }
                a.UndoData = oldAddresses;
            }

            if (station != null)
            {
                station.bSlaveUsesAbsAddressing = bAbsAddressing;
                station.BaseFlagAdds = firstFlagAdd;
                station.BaseRegisterAdds = firstRegAdd;
            }
            Program.Network.RenumberSlaveAddresses(stationID, bAbsAddressing, firstRegAdd, firstFlagAdd);
            this.UpdateSlaveAddresses(stationID);
            Program.MainForm.ValidateNetwork();
            treeListView1.Focus();
            return true;
        }

        /// <summary>
        /// Puts back each data transfer symbol's SlaveAddress from the saved list using one running
        /// index, then restores the three station fields and refreshes the view. A count mismatch,
        /// or an exception such as running past the end of the list, is reported through
        /// Program.Bug, and the station fields are still restored afterwards.
        /// </summary>
        protected bool UndoRenumberSlaveAddresses(object oAction)
        {
            Action a = (Action)oAction;
            int stationID = (int)a.Param3;
            object[] undoData = a.UndoData as object[];
            // undoData[0] is the address list that DoRenumberSlaveAddresses stored on the first
            // run; the remaining slots hold the station settings.
            List<string> oldAddresses = (undoData != null) ? undoData[0] as List<string> : null;
            Network.Station station = Program.Network.FindStationID(stationID);

            if (a.Command != Action.Commands.RenumberSlaveAddresses || oldAddresses == null || station == null || station.DataTransfers == null)
            {
                Program.Bug();
                return true;
            }
            try
            {
                int i = 0;
                foreach (Network.Module module in station.DataTransfers)
                {
                    foreach (Network.Symbol symbol in module.Symbols)
                    {
                        symbol.SlaveAddress = oldAddresses[i++];
                    }
                }
                if (i != oldAddresses.Count)
                {
                    Program.Bug();
                }
            }
            catch (Exception e)
            {
                Program.Bug(e.Message);
            }
            // Slots 1 to 3 hold the absolute-addressing flag, the register base and the flag base,
            // in the order written in OnRenumberSlaveAddresses.
            station.bSlaveUsesAbsAddressing = (bool)undoData[1];
            station.BaseRegisterAdds = (int)undoData[2];
            station.BaseFlagAdds = (int)undoData[3];
            UpdateSlaveAddresses(stationID);
            // UpdateIsModified is called here, in place of a plain set to true, so that undo can
            // also bring the modified state back.
            UpdateIsModified();
            Program.MainForm.ValidateNetwork();
            treeListView1.Focus();
            return true;
        }

        /// <summary>
        /// Refreshes the SlaveAdds cells and the header text of one station's enabled data transfer
        /// modules, using the same BaseIndex + SymbolOffset + 1 mapping as the master refresh.
        /// Other stations and slot modules are skipped, and the first inconsistency stops the
        /// refresh.
        /// </summary>
        protected void UpdateSlaveAddresses(int stationID)
        {
            for (int i = 0; i < rootNode.ChildNodes.Count; i++)	// Update addresses in each of the child nodes
            {
                TreeListView.Node stationNode = rootNode.ChildNodes[i];
                TagData tag = stationNode.Tag as TagData;
                if (tag == null || tag.StationID != stationID)
                {
                    continue;
                }
                for (int j = 0; j < stationNode.ChildNodes.Count; j++)
                {
                    TreeListView.Node moduleNode = stationNode.ChildNodes[j];
                    tag = moduleNode.Tag as TagData;
                    if (tag == null || tag.sModuleID == null)
                    {
                        Program.Bug();
                        return;
                    }
                    if (Network.IsDataTransferID(tag.sModuleID))
                    {
                        Network.Module module = Program.Network.FindModule(stationID, tag.sModuleID);
                        if (module == null)
                        {
                            Program.Bug();
                            return;
                        }
                        if (!module.TransferDisabled)
                        {
                            // Data transfer modules are expected to have no slot (SlotNumber -1);
                            // a slot number here is reported as a bug.
                            if (module.SlotNumber != -1)
                            {
                                Program.Bug();
                                return;
                            }
                            if (moduleNode.ChildNodes == null)
                            {
                                Program.Bug();
                                return;
                            }
                            else
                            {
                                moduleNode.Cells[(int)ColNum.MasterSymbol].Text = GetModuleText(module);
                                for (int k = 0; k < moduleNode.ChildNodes.Count; k++)
                                {
                                    TreeListView.Node symbolNode = moduleNode.ChildNodes[k];
                                    tag = symbolNode.Tag as TagData;
                                    if (tag == null)
                                    {
                                        Program.Bug();
                                        return;
                                    }
                                    int index = tag.BaseIndex;
                                    index += tag.SymbolOffset + 1;
                                    if (index >= module.Symbols.Count)
                                    {
                                        Program.Bug();
                                        return;
                                    }
                                    Network.Symbol symbol = module.Symbols[index];
                                    symbolNode.Cells[(int)ColNum.SlaveAdds].Text = symbol.SlaveAddress;
                                    if (symbolNode.Item != null)
                                    {
                                        treeListView1.Invalidate(symbolNode.Item.Bounds);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }


        #endregion Renumber Addresses

        #region RenameSymbols

        /// <summary>
        /// Runs the shared rename routine in master mode, so the template is read from the
        /// MasterSymbol column.
        /// </summary>
        public void OnRenameMasterSymbols(object sender, System.EventArgs e)
        {
            OnRenameSymbols(true);
        }

        /// <summary>
        /// Needs at least two selected rows, and the first must be a symbol row (SymbolOffset at
        /// least 0) whose symbol exists. That first symbol's name gives the template and start
        /// number for the RenameSymbolsForm. On OK, every selected, used symbol row is collected
        /// with its old name, and the rename runs as an undoable action.
        /// </summary>
        protected void OnRenameSymbols(bool bMaster)
        {
            TreeListView.Node node = null;
            TagData tag = null;
            Network.Symbol symbol = null;
            bool bShowMessage = false;

            if (!this.Visible)
            {
                // If this window is not active, switch to it.
                Program.MainForm.OnViewMediaMapping(this, EventArgs.Empty);
                bShowMessage = true;
            }

            // Fewer than two selected rows is treated as an invalid selection, so a single symbol
            // cannot be renamed this way.
            if (treeListView1.SelectedItems.Count < 2)
            {
                bShowMessage = true;
            }
            if (!bShowMessage)
            {
                node = treeListView1.SelectedItems[0].Tag as TreeListView.Node;
                if (node == null)
                {
                    bShowMessage = true;
                }
                else
                {
                    tag = node.Tag as TagData;
                    if (tag == null || tag.SymbolOffset < 0)
                    {
                        bShowMessage = true;
                    }
                    else
                    {
                        symbol = Program.Network.FindSymbol(tag.StationID, tag.sModuleID, tag.BaseIndex, tag.SymbolOffset);
                        if (symbol == null)
                        {
                            bShowMessage = true;
                        }
                    }
                }
            }

            if (bShowMessage)
            {
                MessageBox.Show(Program.MainForm, "Please select only the symbols to be renamed in the Media Mapping window, do not select "
                    + "RIOs, slots or base address symbols.\n\nTip: Use Shift+arrow or Shift+click to select a range, Ctrl+click to select "
                    + "individual symbols, or Ctrl+A to select all symbols in a slot.", "Rename Manager Symbols",
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                this.Focus();
                return;
            }

            int iStart = 0;
            ColNum iCell = (bMaster ? ColNum.MasterSymbol : ColNum.SlaveSymbol);
            string template = node.Cells[(int)iCell].Text;

            if (String.IsNullOrEmpty(template))
            {
                // An empty name falls back to a generic template, and the start index stays 0.
                template = "Symbol##";
            }
            else
            {
                int start = -1;
                int pos = -1;
                // Scans from the end: pos is the last digit in the string, and start is just after
                // the nearest non-digit before that run of digits. For example, "Valve12" gives
                // pos 6 and start 5, so the number is "12". "Pump3A" gives the run "3" at index 4.
                for (int i = template.Length - 1; i >= 0; i--)
                {
                    char ch = template[i];
                    if (Char.IsDigit(ch))
                    {
                        if (pos < 0)
                        {
                            pos = i;
                        }
                        continue;
                    }
                    if (pos != -1)
                    {
                        start = i + 1;
                        break;
                    }
                }
                // A name with no digits keeps its text and gets "##" appended; for example,
                // "Motor" becomes "Motor##" with start index 0.
                if (pos == -1)
                {
                    template += "##";
                }
                else
                {
                    // A name made only of digits leaves start at -1, so the run begins at 0; "42"
                    // becomes template "##" with start index 42.
                    if (start < 0)
                    {
                        start = 0;
                    }
                    int rem = pos - start + 1;
                    if (rem <= 0)
                    {
                        Program.Bug();
                        return;
                    }

                    string number = template.Substring(start, rem);
                    // When the digit run does not parse, for example because it is too long for an
                    // int, TryParse sets iStart to 0.
                    int.TryParse(number, out iStart);

                    char[] charArray = template.ToCharArray();
                    // Each digit in the run is replaced by '#', so the number of placeholders
                    // matches the original width: "Valve12" becomes "Valve##" and "Pump3A" becomes
                    // "Pump#A".
                    while (rem-- > 0)
                    {
                        charArray[start++] = '#';
                    }
                    template = new string(charArray);
                }
            }

            RenameSymbolsForm form = new RenameSymbolsForm();
            form.bRenameSlaveSymbols = !bMaster;
            form.SymbolTemplate = template;
            form.StartIndex = iStart;

            // A null default means the station, module or symbol lookup failed, and the rename is
            // abandoned.
            form.DefaultTemplate = GetDefaultSymbolTemplate(bMaster, tag);
            if (String.IsNullOrEmpty(form.DefaultTemplate))
            {
                Program.Bug();
                return;
            }

            // Now we need to tweak the default index to allow for transfers that start at index greater than 0 (slave index relative to 0).
            if (Network.IsDataTransferID(tag.sModuleID))
            {
                // Need to know the start index for this module, kludge - look at master address of first symbol.
                Network.Module module = Program.Network.FindModule(tag.StationID, tag.sModuleID);
                // The module's base number is read from the last two characters of its first
                // symbol's MasterName, parsed as a decimal int. Names of two characters or fewer,
                // or a non-numeric ending, leave add at 0. For example, an ending of "03" with
                // SymbolOffset 5 gives DefaultIndex 305.
                string firstAddress = module.Symbols[0].MasterName;
                int add = 0;
                if (firstAddress.Length > 2)
                {
                    string hexAdd = firstAddress.Substring(firstAddress.Length - 2, 2);
                    int.TryParse(hexAdd, out add);
                }
                form.DefaultIndex = add * 100 + tag.SymbolOffset;   // Relative index, note, already accounts for skipped symbols
            }
            else
            {
                form.DefaultIndex = tag.SymbolOffset;
            }

            if (form.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            Action newAction = new Action();
            newAction.Command = (bMaster ? Action.Commands.RenameMasterSymbols : Action.Commands.RenameSlaveSymbols);

            // Param1 gets the list now and the list is filled afterwards; the action holds the
            // same list object, so the rows added below are the ones DoRenameSymbols receives.
            ArrayList symbolNames = new ArrayList();
            newAction.Param1 = symbolNames;
            newAction.Param2 = form.SymbolTemplate;
            newAction.Param3 = form.StartIndex;
            List<string> oldNames = null;
            // newAction was just created, so UndoData is null here and the else branch runs: an
            // empty old-name list is attached and the selected cell is saved for undo.
            bool bRedo = (newAction.UndoData != null);

            if (bRedo)
            {
                treeListView1.ClearSelectedNodes();
            }
            else
            {
                // Keep hold of old names for undo
                oldNames = new List<string>();
                newAction.UndoData = oldNames;
                // Save currently selected cell for undo selection
                this.GetSelectedCellForUndo(newAction);
            }

            foreach (ListViewItem item in treeListView1.SelectedItems)
            {
                node = (TreeListView.Node)item.Tag;
                tag = (TagData)node.Tag;
                // Non-symbol rows and symbols marked bNotUsed are skipped. A new TagData is added
                // to symbolNames and the old name to oldNames in the same pass, so both lists stay
                // in step.
                if (tag == null || tag.SymbolOffset == -1)
                {
                    continue;
                }
                symbol = Program.Network.FindSymbol(tag.StationID, tag.sModuleID, tag.BaseIndex, tag.SymbolOffset);
                if (symbol == null || symbol.bNotUsed)
                {
                    continue;
                }

                symbolNames.Add(new TagData(tag));
                if (!bRedo)
                {
                    oldNames.Add(bMaster ? symbol.MasterName : symbol.SlaveName);
                }
            }

            if (DoRenameSymbols(newAction))
            {
                string undoName = bMaster ? "Rename Manager Symbols" : "Rename RIO Symbols";
                Program.MainForm.UndoRedoManager.AddAction(newAction, undoName, new UndoRedoManager.UndoHandler(UndoRenameSymbols), new UndoRedoManager.RedoHandler(DoRenameSymbols));
            }
        }

        /// <summary>
        /// Builds the dialog's default name pattern, with '#' marking the number. Slotless modules
        /// get four placeholders and slot modules get two, prefixed by "RIO." and, in master mode,
        /// the station name converted by Utils.GetSymbolFromName. For example, master mode for slot
        /// 3 gives "RIO.&lt;station&gt;.Slot3.&lt;mode&gt;##". Returns null if any model lookup
        /// fails.
        /// </summary>
        protected string GetDefaultSymbolTemplate(bool bMaster, TagData tagData)
        {
            Network.Station station = Program.Network.FindStationID(tagData.StationID);
            Network.Module module = Program.Network.FindModule(tagData.StationID, tagData.sModuleID);
            Network.Symbol symbol = Program.Network.FindSymbol(tagData.StationID, tagData.sModuleID, tagData.BaseIndex, tagData.SymbolOffset);
            if (station == null || module == null || symbol == null)
            {
                return null;
            }
            string template = null;
            if (bMaster)
            {
                string rioName = Utils.GetSymbolFromName(station.StationName);
                if (module.SlotNumber == -1)
                {
                    template = String.Format("RIO.{0}.DataTransfer####", rioName);
                }
                else
                {
                    template = String.Format("RIO.{0}.Slot{1}.{2}##", rioName, module.SlotNumber, Network.GetSymbolMode(symbol.Mode));
                }
            }
            else
            {
                if (module.SlotNumber == -1)
                {
                    template = "RIO.DataTransfer####";
                }
                else
                {
                    template = String.Format("RIO.Slot{0}.{1}##", module.SlotNumber, Network.GetSymbolMode(symbol.Mode));
                }
            }
            return template;
        }

        #endregion RenameSymbols
    }
}
