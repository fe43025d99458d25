/*
 * Copies selected entries from the input tree (treeViewInXML) into the working profile tree
 * (treeViewWork), loads a stored profile into that work tree, and starts saving it.
 * FormCpyButton_Click branches on geTreeType. In FPT mode it rebuilds the work tree from the
 * selected protocols and their f-nv/f-cp children. In NVT and CPT mode it appends one network
 * variable or configuration property per selected type after a naming dialog. Each copied entry
 * gets child resource nodes from clsLon2PG5, with image indices that mark registers and flags. The
 * handlers share bIsInError, ProfileModified and the member counters iProfNvMember and
 * iProfCpMember, and gxFptNodeList is read by the same index as the input tree's top-level nodes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

using ElveRo.PG5.LonIP_Configurator.nsLon2PG5;

using LonIP_Configurator;
using ElveRo.PG5.LanguageManagement;

namespace ElveRo.PG5.LonIP_Configurator
{
    /// <summary>
    /// Summary description for MainDialogue.
    /// </summary>
    public partial class MainDialogue : Form
    {
        #region Controls event handlers

        /// <summary>
        /// Fills the work tree according to geTreeType. The FPT branch replaces the work tree,
        /// while the NVT and CPT branches append to it and create a default root when it is empty.
        /// Any exception raised while building is shown in a message box and sets bIsInError, which
        /// the loops check to stop early.
        /// </summary>
        private void FormCpyButton_Click(object sender, System.EventArgs e)
        {
            int i;
            int j;
            int k;
            XmlNode nodeMem;
            XmlNode attrNode;
            XmlDocument doc_n;
            XmlNodeList fNV;
            XmlNodeList fCP;
            XmlAttributeCollection attr;
            // Last top-level work node touched. It is expanded after the switch; if nothing was
            // selected it stays null and nothing is expanded.
            TreeNode posNode = null;
            // Cleared first so that an error from an earlier click does not stop this run's loops
            // at once.
            bIsInError = false;
            try
            {
                switch (geTreeType)
                {
                    // FPT mode discards the current work tree and resets both member counters
                    // before copying the selected protocols again.
                    case geTreeType_t.TreeIsFPT:
                        iProfNvMember = 0;
                        iProfCpMember = 0;
                        treeViewWork.Nodes.Clear();
                        gxWorkDoc = new XmlDocument();
                        Cursor = Cursors.WaitCursor;
                        // Index i addresses both treeViewInXML.Nodes and gxFptNodeList, so the two
                        // must hold the same protocols in the same order and the node list must be
                        // at least as long as the tree.
                        for (i = 0; i < treeViewInXML.Nodes.Count; i++) //loop over all protocols
                        {
                            // The deep clone is loaded into its own XmlDocument, so the tag-name
                            // searches below find only the f-nv and f-cp elements of this one
                            // protocol.
                            nodeMem = gxFptNodeList[i].CloneNode(true);// create copy of corresponding nodes
                            doc_n = new XmlDocument();  // for storing attributes in 
                            doc_n.InnerXml = nodeMem.OuterXml;  //Xml-Document of treeviewnode
                            // Child j of the input protocol maps to fNV[j] while j < fNV.Count and
                            // to fCP[j - fNV.Count] after that. The input tree must therefore list
                            // all f-nv entries first and then all f-cp entries, in document order.
                            // Example: with 3 f-nv and 2 f-cp, child 4 maps to fCP[1].
                            fNV = doc_n.GetElementsByTagName("f-nv"); // collect all "f-nv" and
                            fCP = doc_n.GetElementsByTagName("f-cp"); // "f-cp"-nodes
                            // Protocols are parsed even when not selected, but only selected ones
                            // are added to the work tree.
                            if (bIsSelected(treeViewInXML.Nodes[i].ImageIndex)) // check for selected protocols
                            {
                                bIgnoreChangeProfileName = true;
                                ProfileModified = true;
                                bIgnoreChangeProfileName = false;
                                // The new top-level work node copies the text, tag and image of
                                // the input protocol, and later children are always added to the
                                // last top-level node.
                                treeViewWork.Nodes.Add(treeViewInXML.Nodes[i].Text);
                                posNode = treeViewWork.Nodes[treeViewWork.Nodes.Count - 1];
                                treeViewWork.Nodes[treeViewWork.Nodes.Count - 1].Tag = treeViewInXML.Nodes[i].Tag;
                                treeViewWork.Nodes[treeViewWork.Nodes.Count - 1].ImageIndex = treeViewInXML.Nodes[i].ImageIndex;
                                // Counts the children actually added to the current work node, so
                                // it addresses the child just added even when earlier input
                                // children were unselected, cancelled or rejected. Example: if
                                // only input children 0 and 2 are selected, child 2 becomes work
                                // child 1 and iIndex is 1 while its resources are added.
                                int iIndex = 0;
                                if (treeViewInXML.Nodes[i].Nodes.Count > 0)                         // protocol has subnodes - get FB info
                                    for (j = 0; j < treeViewInXML.Nodes[i].Nodes.Count; j ++)       // get all f_nv store in treeview in next loop
                                    {
                                        // Once an error has been flagged, the remaining children
                                        // of this protocol are skipped.
                                        if ( bIsInError )
                                            break;
                                        if (bIsSelected(treeViewInXML.Nodes[i].Nodes[j].ImageIndex))
                                        {
                                            if (j < fNV.Count)
                                            {
                                                TreeNode nodeNameAttr = new TreeNode();
                                                // The element must carry "id" as its first
                                                // attribute. Otherwise a message is shown and no
                                                // work node is added, so iIndex stays unchanged.
                                                attr = fNV[j].Attributes;   //read first attribute
                                                if (attr[0].Name == "id")
                                                {
                                                    TreeView dvTreeView;
                                                    nodeNameAttr.Text = attr[0].Value;
                                                    attrNode = fNV[j];
                                                    // A type text ending in "SNVT_xxx" means the
                                                    // concrete type is not fixed yet, so the user picks
                                                    // it in nvtDefForm, which starts in gInFilepath.
                                                    if (treeViewInXML.Nodes[i].Nodes[j].Text.EndsWith("SNVT_xxx"))  // Ask for index if type is SNVT_xxxx
                                                    {
                                                        nvtDefForm nvtDiag = new nvtDefForm();  // Show dialogue if SNVT_xxx selected
                                                        nvtDiag.sInitialDir = gInFilepath;
                                                        nvtDiag.lblNvName.Text = nodeNameAttr.Text;
                                                        nvtDiag.ShowDialog();   // Show SNVT_xxx selection dialogue
                                                        // A cancelled type dialog skips this child
                                                        // completely, with no work node added and iIndex
                                                        // unchanged, so the indices stay aligned.
                                                        if (nvtDiag.DialogResult != DialogResult.OK)
                                                            continue;
                                                        // Removing the last 8 characters strips the
                                                        // "SNVT_xxx" suffix, and the type chosen in the
                                                        // dialog is then appended in its place.
                                                        treeViewWork.Nodes[treeViewWork.Nodes.Count - 1].Nodes.Add(treeViewInXML.Nodes[i].Nodes[j].Text.Remove(
                                                            treeViewInXML.Nodes[i].Nodes[j].Text.Length - 8));  // remove SNVT_xxx reference
                                                        int inx = treeViewWork.Nodes[treeViewWork.Nodes.Count - 1].Nodes.Count - 1;
                                                        treeViewWork.Nodes[treeViewWork.Nodes.Count - 1].Nodes[inx].Text += nvtDiag.sSelNVType; // add selected datatype
                                                        // Builds the new tag from the input tag's
                                                        // ';'-separated fields. The first field loses its
                                                        // last 11 characters and gets a backslash and the
                                                        // chosen directory, then comes the chosen type, then
                                                        // the last original field, with a trailing ';'.
                                                        // Example: for "ABCDEFGHIJKLMNO;x;y" the result
                                                        // starts with "ABCD\" + directory + ";" + type +
                                                        // ";y;".
                                                        string hlp = Convert.ToString(treeViewInXML.Nodes[i].Nodes[j].Tag);     // get dvParams
                                                        string[] frms = hlp.Split(';');
                                                        // store dvParms plus indexparm belonging type
                                                        treeViewWork.Nodes[treeViewWork.Nodes.Count - 1].Nodes[inx].Tag = frms[0].Remove(frms[0].Length - 11) +
                                                            "\\" + nvtDiag.sSelDir + ";" + nvtDiag.sSelNVType + ";" + frms[frms.Length - 1] + ";";
                                                        treeViewWork.Nodes[treeViewWork.Nodes.Count - 1].Nodes[inx].ImageIndex = treeViewInXML.Nodes[i].Nodes[j].ImageIndex;
                                                        // For a user-chosen type, the resource tree comes
                                                        // from sGetPG5Param with the chosen directory under
                                                        // gInFilepath and the chosen type name.
                                                        dvTreeView = clsLon2PG5.sGetPG5Param(gInFilepath, treeViewWork.Nodes[treeViewWork.Nodes.Count - 1].Text, nodeNameAttr.Text, gInFilepath + "\\" + nvtDiag.sSelDir, nvtDiag.sSelNVType);
                                                    }
                                                    else
                                                    {
                                                        // store treenode
                                                        treeViewWork.Nodes[treeViewWork.Nodes.Count - 1].Nodes.Add(treeViewInXML.Nodes[i].Nodes[j].Text);
                                                        int inx = treeViewWork.Nodes[treeViewWork.Nodes.Count - 1].Nodes.Count - 1;
                                                        treeViewWork.Nodes[treeViewWork.Nodes.Count - 1].Nodes[inx].Tag = treeViewInXML.Nodes[i].Nodes[j].Tag;
                                                        treeViewWork.Nodes[treeViewWork.Nodes.Count - 1].Nodes[inx].ImageIndex = treeViewInXML.Nodes[i].Nodes[j].ImageIndex;
                                                        attrNode = fNV[j];
                                                        iProfNvMember++;
                                                        // For a fixed type, the resource tree is derived
                                                        // from the f-nv XML element itself.
                                                        dvTreeView = clsLon2PG5.sGetPG5(gInFilepath, treeViewWork.Nodes[treeViewWork.Nodes.Count - 1].Text, nodeNameAttr.Text, attrNode);
                                                    }
                                                    // Each resource node becomes a third-level child of
                                                    // the work entry. The work entry is new and starts
                                                    // empty, so the resource just added is found at
                                                    // index k.
                                                    for (k = 0; k < dvTreeView.Nodes.Count; k++)    //copy node with type information
                                                    {
                                                        ResClass tagClass = new ResClass(dvTreeView.Nodes[k].Text, (string)dvTreeView.Nodes[k].Tag);
                                                        int get1Int = tagClass.sName.Length;
                                                        // add locale variables to the dvNode
                                                        treeViewWork.Nodes[treeViewWork.Nodes.Count - 1].Nodes[iIndex].Nodes.Add(dvTreeView.Nodes[k].Text);
                                                        // The resource text must contain a ':'. The part
                                                        // after the first colon decides the resource type,
                                                        // and a text without a colon throws, which ends up
                                                        // in the outer catch.
                                                        string[] typeElem = dvTreeView.Nodes[k].Text.Split(':');
                                                        ResourceType eResTyp = Utils.GetResourceType(typeElem[1]);
                                                        // Only Register and Flag get a selection image; any
                                                        // other resource type keeps the default image index.
                                                        switch (eResTyp)
                                                        {
                                                            case ResourceType.Register:
                                                                treeViewWork.Nodes[treeViewWork.Nodes.Count - 1].Nodes[iIndex].Nodes[k].ImageIndex = Convert.ToInt32(eISel.eRegSel);
                                                                break;
                                                            case ResourceType.Flag:
                                                                treeViewWork.Nodes[treeViewWork.Nodes.Count - 1].Nodes[iIndex].Nodes[k].ImageIndex = Convert.ToInt32(eISel.eFlagSel);
                                                                break;
                                                        }
                                                        // store rqType and shared marker in tag
                                                        treeViewWork.Nodes[treeViewWork.Nodes.Count - 1].Nodes[iIndex].Nodes[treeViewWork.Nodes[treeViewWork.Nodes.Count - 1].Nodes[iIndex].Nodes.Count - 1].Tag = dvTreeView.Nodes[k].Tag;
                                                    }
                                                    iIndex++;
                                                }
                                                else
                                                {
                                                    // The entry is skipped and processing continues with
                                                    // the next child.
                                                    string name = "f-nv[" + j + "] id Attribute missing";
                                                    MessageBox.Show(name);
                                                }
                                            }
                                            else
                                            {
                                                TreeNode nodeNameAttr = new TreeNode();
                                                // Children beyond the f-nv count are configuration
                                                // properties, addressed from the start of the f-cp
                                                // list.
                                                attr = fCP[j - fNV.Count].Attributes;   //read first attribute
                                                if (attr[0].Name == "id")
                                                {
                                                    nodeNameAttr.Text = attr[0].Value;
                                                    attrNode = fCP[j - fNV.Count];

                                                    // store treenode
                                                    treeViewWork.Nodes[treeViewWork.Nodes.Count - 1].Nodes.Add(treeViewInXML.Nodes[i].Nodes[j].Text);
                                                    int inx = treeViewWork.Nodes[treeViewWork.Nodes.Count - 1].Nodes.Count - 1;
                                                    // A size of 0 only triggers a message. The copy goes
                                                    // on with a default value of "00", because the
                                                    // padding loop below does not run.
                                                    int iSize = getCP_size(Convert.ToString(treeViewInXML.Nodes[i].Nodes[j].Tag));
                                                    if ( iSize == 0 )
                                                    {
                                                        string hlp = "CP size for " + treeViewInXML.Nodes[i].Nodes[j].Text + " not defined";
                                                        MessageBox.Show(hlp);
                                                    }
                                                    // Builds the default value as one "00" per byte,
                                                    // separated by spaces. Example: iSize 3 gives "00 00
                                                    // 00", so the tag gets ";sz=3;dV=00 00 00" appended.
                                                    string defV = "00";
                                                    for (int l = 1; l < iSize; l ++)
                                                        defV += " 00";
                                                    treeViewWork.Nodes[treeViewWork.Nodes.Count - 1].Nodes[inx].Tag = treeViewInXML.Nodes[i].Nodes[j].Tag + ";sz=" + 
                                                        Convert.ToString(iSize) + ";dV=" + defV;
                                                    treeViewWork.Nodes[treeViewWork.Nodes.Count - 1].Nodes[inx].ImageIndex = treeViewInXML.Nodes[i].Nodes[j].ImageIndex;
                                                    // Each copied configuration property advances the CP
                                                    // member counter.
                                                    iProfCpMember++;
                                                    // Configuration properties have no "SNVT_xxx"
                                                    // handling, so their resources always come from the
                                                    // f-cp XML element.
                                                    TreeView dvTreeView = clsLon2PG5.sGetPG5(gInFilepath, treeViewWork.Nodes[treeViewWork.Nodes.Count - 1].Text, nodeNameAttr.Text, attrNode);
                                                    for (k = 0; k < dvTreeView.Nodes.Count; k++)    //copy node with type information
                                                    {
                                                        // add locale variables to the dvNode
                                                        treeViewWork.Nodes[treeViewWork.Nodes.Count - 1].Nodes[iIndex].Nodes.Add(dvTreeView.Nodes[k].Text);
                                                        string[] typeElem = dvTreeView.Nodes[k].Text.Split(':');
                                                        // Uses the same image rule as the f-nv branch:
                                                        // registers and flags are marked, and other types
                                                        // keep their image.
                                                        switch (Utils.GetResourceType(typeElem[1]))
                                                        {
                                                            case ResourceType.Register:
                                                                treeViewWork.Nodes[treeViewWork.Nodes.Count - 1].Nodes[iIndex].Nodes[k].ImageIndex = Convert.ToInt32(eISel.eRegSel);
                                                                break;
                                                            case ResourceType.Flag:
                                                                treeViewWork.Nodes[treeViewWork.Nodes.Count - 1].Nodes[iIndex].Nodes[k].ImageIndex = Convert.ToInt32(eISel.eFlagSel);
                                                                break;
                                                        }
                                                        // store rqType and shared marker in tag
                                                        treeViewWork.Nodes[treeViewWork.Nodes.Count - 1].Nodes[iIndex].Nodes[treeViewWork.Nodes[treeViewWork.Nodes.Count - 1].Nodes[iIndex].Nodes.Count - 1].Tag = dvTreeView.Nodes[k].Tag;
                                                    }
                                                    iIndex++;
                                                }
                                                else
                                                {
                                                    string name = "f-nv[" + j + "] id Attribute missing";
                                                    MessageBox.Show(name);
                                                }

                                            }
                                        }
                                    }
                            }
                        }
                        // The wait cursor is restored only after all protocols have been
                        // processed.
                        Cursor = Cursors.Default;
                        break;
                    // NVT mode appends one network variable per selected type to the last
                    // top-level work node, after the user names and numbers it in nvDefForm.
                    case geTreeType_t.eTreeIsNVT:
                        // first check if when union used
                        bool bIsUnionUsed = false;
                        for (i = 0; i < treeViewInXML.Nodes.Count; i++)   //loop over all treenodes
                        {
                            if (bIsInError)
                                break;
                            if (bIsSelected(treeViewInXML.Nodes[i].ImageIndex))
                            {
                                // An empty work tree first gets a default profile root with a
                                // fixed name, image and tag, and the member counters are reset.
                                if (treeViewWork.Nodes.Count == 0 ) // first time standart values added
                                {
                                    treeViewWork.Nodes.Clear();                              // new file
                                    treeViewWork.Nodes.Add("UFPTdefaultName");               // add default name
                                    treeViewWork.Nodes[0].ImageIndex = Convert.ToInt32(eISel.eProfSel);// add default image
                                    treeViewWork.Nodes[0].Tag = "none;UFPTdefaultName;20000";            // add default tag
                                    iProfNvMember = 0;
                                    iProfCpMember = 0;
                                    posNode = treeViewWork.Nodes[0];
                                    ProfileModified = true;
                                }
                                nodeMem = gxFptNodeList[i].CloneNode(true);// create copy of corresponding nodes

                                // Update treeviewOUT Nodes
                                string nvtDef = Convert.ToString(treeViewInXML.Nodes[i].Tag);
                                // The input tag is split on ';', and its first two fields identify
                                // the type for the tag and the resource lookup below.
                                string[] nvt = nvtDef.Split(';');

                                // Proposes the highest member index found among the last root's
                                // children plus one. Example: children numbered #3 and #7 make the
                                // dialog propose 8, which the user may still change.
                                iProfNvMember = GetLastNVMemberIndex();
                                iProfNvMember++;

                                //Open nvNaming dialog
                                string sNvtType = (treeViewInXML.Nodes[i].Text);

                                nvDefForm NameDialog = new nvDefForm();
                                NameDialog.checkPollFlag.Checked = false;
                                NameDialog.profNr_textBox.Text = Convert.ToString(iProfNvMember);
                                NameDialog.textBoxType.Text = sNvtType;

                                NameDialog.textName.Text = "nvi";
                                NameDialog.nviRB.Checked = true;

                                if (NameDialog.ShowDialog(this) == DialogResult.OK)
                                {
                                    ProfileModified = true;
                                    Cursor = Cursors.WaitCursor;
                                    posNode = treeViewWork.Nodes[treeViewWork.Nodes.Count - 1];
                                    string userNvName = NameDialog.textName.Text.Trim();
                                    // The user's number replaces the proposal. Non-numeric text
                                    // makes Convert.ToInt16 throw, which is caught below.
                                    iProfNvMember = Convert.ToInt16(NameDialog.profNr_textBox.Text.Trim());

                                    // Build Treeview with type information
                                    treeViewWork.Nodes[treeViewWork.Nodes.Count - 1].Nodes.Add(userNvName + "   ; #" + iProfNvMember + ", " + treeViewInXML.Nodes[i].Text);

                                    int inx = treeViewWork.Nodes[treeViewWork.Nodes.Count - 1].Nodes.Count - 1;

                                    //Polling flag
                                    string sPollFlag = "pl=no";
                                    if (NameDialog.checkPollFlag.Checked)
                                    {
                                        sPollFlag = "pl=yes";
                                    }
                                    // The tag stores the first two fields of the input tag, the
                                    // member number and "pl=yes" or "pl=no" from the poll
                                    // checkbox, all separated by ';'.
                                    treeViewWork.Nodes[treeViewWork.Nodes.Count - 1].Nodes[inx].Tag =
                                        nvt[0] + ";" + nvt[1] + ";" + iProfNvMember + ";" + sPollFlag;

                                    // Names starting with "nvi" get the input-variable image, and
                                    // every other name gets the output-variable image.
                                    if (userNvName.StartsWith("nvi"))
                                        treeViewWork.Nodes[treeViewWork.Nodes.Count - 1].Nodes[inx].ImageIndex = Convert.ToInt32(eISel.eNviSel);
                                    else
                                        treeViewWork.Nodes[treeViewWork.Nodes.Count - 1].Nodes[inx].ImageIndex = Convert.ToInt32(eISel.eNvoSel);

                                    for ( int dvNode = 0; dvNode < treeViewWork.Nodes[treeViewWork.Nodes.Count - 1].Nodes[inx].Nodes.Count; dvNode ++)
                                    {
                                        treeViewWork.Nodes[treeViewWork.Nodes.Count - 1].Nodes[inx].Nodes[dvNode].ImageIndex = setSelection(treeViewWork.Nodes[treeViewWork.Nodes.Count - 1].Nodes[inx].Nodes[dvNode].ImageIndex);
                                    }

                                    // add to tree view
                                    TreeView dvTreeView = clsLon2PG5.sGetPG5Param(gInFilepath, treeViewWork.Nodes[treeViewWork.Nodes.Count - 1].Text, userNvName, nvt[0], nvt[1]);
                                    List<Point> list = new List<Point>();
                                    for ( j = 0; j < dvTreeView.Nodes.Count; j++)    //copy node with type information
                                    {
                                        // The indices are recomputed on each pass. ndiNode is the
                                        // variable just added, which starts with no children, so
                                        // resource j lands at index j.
                                        int iPnode = treeViewWork.Nodes.Count - 1;
                                        int ndiNode = treeViewWork.Nodes[iPnode].Nodes.Count - 1;
                                        int addIndx = treeViewWork.Nodes[iPnode].Nodes[ndiNode].Nodes.Count - 1;
                                        if ( ndiNode < 0 ) ndiNode = 0;
                                        if ( addIndx < 0 ) addIndx = 0;
                                        // add locale variables to the dvNode
                                        treeViewWork.Nodes[iPnode].Nodes[ndiNode].Nodes.Add(dvTreeView.Nodes[j].Text);
                                        treeViewWork.Nodes[iPnode].Nodes[ndiNode].Nodes[j].Tag = dvTreeView.Nodes[j].Tag;
                                        string[] typeElem = dvTreeView.Nodes[j].Text.Split(':');
                                        // Unlike the FPT branch, the image here depends only on
                                        // whether the trimmed type text starts with "F": such
                                        // resources get the flag image and all others the register
                                        // image.
                                        typeElem[1] = typeElem[1].Trim();
                                        if (typeElem[1].StartsWith("F"))
                                        {
                                            treeViewWork.Nodes[iPnode].Nodes[ndiNode].Nodes[j].ImageIndex = Convert.ToInt32(eISel.eFlagSel);
                                        }
                                        else
                                        {
                                            treeViewWork.Nodes[iPnode].Nodes[ndiNode].Nodes[j].ImageIndex = Convert.ToInt32(eISel.eRegSel);
                                        }
                                        // Mark variables with Union
                                        ResClass tagClass = new ResClass(dvTreeView.Nodes[j].Text, (string)dvTreeView.Nodes[j].Tag);
                                        int iU = tagClass.GetUnionIndex();
                                        if ( iU != -1 )
                                        {
                                            bIsUnionUsed = true;
                                            int iUnion = tagClass.GetUnionSubIndex();
                                            Point pTest = new Point(iU, iUnion );
                                            // Example trace: (2,0) is recorded with its normal
                                            // image, and a repeated (2,0) keeps its normal image.
                                            // (2,1) finds union 2 already present and is marked,
                                            // while (3,1) is a new union and is recorded.
                                            if ( !list.Contains(pTest) )
                                            {
                                                bool bFound = false;
                                                foreach ( Point p in list )
                                                {
                                                    if ( p.X == iU )
                                                    {
                                                        if (typeElem[1].StartsWith("F"))
                                                        {
                                                            treeViewWork.Nodes[iPnode].Nodes[ndiNode].Nodes[j].ImageIndex = 6;
                                                        }
                                                        else
                                                        {
                                                            treeViewWork.Nodes[iPnode].Nodes[ndiNode].Nodes[j].ImageIndex = 7;
                                                        }
                                                        bFound = true;
                                                        break;
                                                    }
                                                }
                                                if ( !bFound )
                                                {
                                                    list.Add(pTest);
                                                }
                                            }
                                        }
                                        // End Mark variables with Union
                                    }
                                    Cursor = Cursors.Default;
                                }
                            }
                        }
                        // A single warning is shown after all selected types are added if any of
                        // them contained a union resource.
                        if ( bIsUnionUsed )
                        {
                            MessageBox.Show("Network variable contains union which can\r\ncause build errors or functional misbehaviour.",
                                "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        break;
                    // CPT mode appends one configuration property per selected type to the last
                    // top-level work node, after the user fills in cpDefForm.
                    case geTreeType_t.eTreeIsCPT:
                        for (i = 0; i < treeViewInXML.Nodes.Count; i++) //loop over all protocols
                        {
                            if (bIsInError)
                                break;
                            if (bIsSelected(treeViewInXML.Nodes[i].ImageIndex))
                            {
                                if (treeViewWork.Nodes.Count == 0)
                                {
                                    treeViewWork.Nodes.Clear();                              // new file
                                    treeViewWork.Nodes.Add("UFPTdefaultName");               // add default name
                                    treeViewWork.Nodes[0].ImageIndex = Convert.ToInt32(eISel.eProfSel);// add default image
                                    treeViewWork.Nodes[0].Tag = "none;UFPTdefaultName;20000";            // add default tag
                                    iProfNvMember = 0;
                                    iProfCpMember = 0;
                                    posNode = treeViewWork.Nodes[0];
                                    ProfileModified = true;
                                }
                                // Creates the default profile root if needed, exactly as in NVT
                                // mode.
                                nodeMem = gxFptNodeList[i].CloneNode(true);// create copy of corresponding nodes
                                // Update treeviewOUT Nodes
                                string cpDef = Convert.ToString(treeViewInXML.Nodes[i].Tag);
                                string[] cp = cpDef.Split(';');
                                // The counter is advanced and the input node gets the
                                // configuration image before the dialog opens, so a cancelled
                                // dialog leaves both changes in place.
                                iProfCpMember++;
                                treeViewInXML.Nodes[i].ImageIndex = Convert.ToInt32(eISel.eCfgSel);
                                //Open cpNaming dialog
                                string sCpType = (treeViewInXML.Nodes[i].Text);
                                cpDefForm cpDiag = new cpDefForm();
                                // The "applies to" list offers the name of the first root,
                                // followed by the name part (text before the first ';') of each
                                // child of that root whose text starts with "nv".
                                ArrayList arrType = new ArrayList();
                                arrType.Add(treeViewWork.Nodes[0].Text);
                                for (int xxx = 0; xxx < treeViewWork.Nodes[0].Nodes.Count; xxx++)
                                {
                                    if (treeViewWork.Nodes[0].Nodes[xxx].Text.StartsWith("nv"))
                                    {
                                        string[] ipData = treeViewWork.Nodes[0].Nodes[xxx].Text.Split(';');
                                        arrType.Add(ipData[0]);
                                    }
                                }
                                // A size of 0 only triggers a message, and the dialog still opens.
                                int iSize = getCP_size(Convert.ToString(treeViewInXML.Nodes[i].Tag));
                                if (iSize == 0)
                                {
                                    MessageBox.Show("CP size for " + treeViewInXML.Nodes[i].Tag + " not defined");
                                }
                                // Allows two characters per byte with a single space between
                                // bytes. Example: 4 bytes allow 11 characters, "00 00 00 00". The
                                // prefilled text adds "00 " per byte and so ends with a space;
                                // text set in code is not limited by MaxLength.
                                cpDiag.textBoxDefault.MaxLength = iSize * 3 - 1;
                                cpDiag.listBoxApplies.DataSource = arrType;
                                for (int l = 0; l < iSize; l++)
                                    cpDiag.textBoxDefault.Text += "00 ";
                                cpDiag.profNr_textBox.Text = Convert.ToString(iProfCpMember);
                                cpDiag.textBoxType.Text = sCpType;
                                cpDiag.textBoxName.Text = "nci";
                                if (cpDiag.ShowDialog(this) == DialogResult.OK)
                                {
                                    ProfileModified = true;
                                    Cursor = Cursors.WaitCursor;
                                    string userCpName = cpDiag.textBoxName.Text.Trim();
                                    string comList = cpDiag.listBoxApplies.Text;
                                    // With the read-only box unchecked, the flag stays null, which
                                    // concatenates as nothing and so yields ";fl=;" in the tag.
                                    string sFlag = null;
                                    if (cpDiag.chkBxCpRedOnly.Checked)
                                        sFlag = "constant";
                                    posNode = treeViewWork.Nodes[treeViewWork.Nodes.Count - 1];
                                    // The user's number replaces the proposed one. Non-numeric
                                    // text throws and is handled by the outer catch.
                                    iProfCpMember = Convert.ToInt16(cpDiag.profNr_textBox.Text);
                                    // Build Treeview with type information
                                    treeViewWork.Nodes[treeViewWork.Nodes.Count - 1].Nodes.Add(userCpName + "   ; " + iProfCpMember + ", " + treeViewInXML.Nodes[i].Text);
                                    int inx = treeViewWork.Nodes[treeViewWork.Nodes.Count - 1].Nodes.Count - 1;
                                    // store flags in TAG
                                    treeViewWork.Nodes[treeViewWork.Nodes.Count - 1].Nodes[inx].Tag =
                                        treeViewInXML.Nodes[i].Tag + ";fl=" + sFlag + ";ap=" + comList.Trim() + ";sz=" + iSize + ";dV=" +
                                        cpDiag.textBoxDefault.Text;
                                    treeViewWork.Nodes[treeViewWork.Nodes.Count - 1].Nodes[inx].ImageIndex = Convert.ToInt32(eISel.eCfgSel);

                                    // add to tree view
                                    TreeView dvTreeView = clsLon2PG5.sGetPG5Param(gInFilepath, treeViewWork.Nodes[treeViewWork.Nodes.Count - 1].Text, userCpName, cp[0], cp[1]);
                                    for (j = 0; j < dvTreeView.Nodes.Count; j++)    //copy node with type information
                                    {
                                        int iPnode = treeViewWork.Nodes.Count - 1;
                                        int ndiNode = treeViewWork.Nodes[iPnode].Nodes.Count - 1;
                                        int addIndx = treeViewWork.Nodes[iPnode].Nodes[ndiNode].Nodes.Count - 1;
                                        if (ndiNode < 0) ndiNode = 0;
                                        if (addIndx < 0) addIndx = 0;
                                        // add locale variables to the dvNode
                                        treeViewWork.Nodes[iPnode].Nodes[ndiNode].Nodes.Add(dvTreeView.Nodes[j].Text);
                                        treeViewWork.Nodes[iPnode].Nodes[ndiNode].Nodes[j].Tag = dvTreeView.Nodes[j].Tag;
                                        string[] parDef = dvTreeView.Nodes[j].Text.Split(':');
                                        parDef[1] = parDef[1].Trim();
                                        // Resources whose trimmed type text starts with "F" get
                                        // the flag image, and all others get the register image.
                                        if (parDef[1].StartsWith("F"))
                                        {
                                            treeViewWork.Nodes[iPnode].Nodes[ndiNode].Nodes[j].ImageIndex = Convert.ToInt32(eISel.eFlagSel);
                                        }
                                        else
                                        {
                                            treeViewWork.Nodes[iPnode].Nodes[ndiNode].Nodes[j].ImageIndex = Convert.ToInt32(eISel.eRegSel);
                                        }
                                    }
                                    Cursor = Cursors.Default;
                                }
                            }
                        }
                        break;
                }

                // expand the last processed node
                if (posNode != null)
                {
                    // Expands the last root that received entries, so the new children are
                    // visible.
                    if (!posNode.IsExpanded)
                    {
                        posNode.Expand();
                    }
                }

                treeViewWork.Show();
            }
            catch (XmlException xmlException)
            {
                MessageBox.Show(xmlException.Message);
                bIsInError = true;
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
                bIsInError = true;
            }
        }

        /// <summary>
        /// Returns the highest index that cTargetStoreClass.GetIndexFromName reports for any child
        /// of the last top-level work node. It returns 0 when there are no children or no index
        /// above 0. It needs at least one top-level node, and it scans every child, including
        /// configuration property entries.
        /// </summary>
        private int GetLastNVMemberIndex()
        {
            int result = 0;
            int indx;
            for (int i=0; i<treeViewWork.Nodes[treeViewWork.Nodes.Count-1].Nodes.Count; i++)
            {
                indx = cTargetStoreClass.GetIndexFromName(treeViewWork.Nodes[treeViewWork.Nodes.Count-1].Nodes[i].Text);
                if (indx > result)
                {
                    result = indx;
                }
            }
            return result;
        }

        /// <summary>
        /// If the current profile is modified, the user must confirm discarding it, and answering
        /// No leaves everything unchanged.
        /// </summary>
        private void GetProfileButton_Click(object sender, System.EventArgs e)
        {
            if (ProfileModified)
            {
                if (MessageBox.Show(languageManager.GetMessage("@CLEARPROFILE"), sAppTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) return;
            }
            
            // The modified flag is cleared before the file dialog opens, so cancelling that dialog
            // still leaves it cleared.
            ProfileModified = false;

            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Profile Files (*.xml)|*.xml";
            openFileDialog.Title = "Load Profile";
            // Names of files that do not exist are accepted here, and LoadProfile reports the
            // failure through its null check or its catch.
            openFileDialog.CheckFileExists = false;

            if (gPG5ProjFilepath != null)
            {
                // Starts in the project's LON\Profiles folder, but only when a project path is
                // known.
                openFileDialog.InitialDirectory = System.IO.Path.Combine(gPG5ProjFilepath, @"LON\Profiles");
            }
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                // The path is stored relative to the project before loading, so it is kept even if
                // the load fails.
                Settings.LastProfile = clsDirHlpr.EvaluateRelativePath(gPG5ProjFilepath, openFileDialog.FileName);
                LoadProfile(openFileDialog.FileName);
            }
        }

        /// <summary>
        /// Restores a profile through cProfStoreClass and copies three levels of the returned tree
        /// into the work tree: roots, members and resources. Tag, image and selected image are
        /// copied at each level, and deeper levels are not copied. sMessage names the current
        /// phase, so the catch reports where it failed.
        /// </summary>
        private void LoadProfile(string sFile)
        {
            string sMessage = "error reading profile";
            try
            {
                cProfStoreClass pCPT = new cProfStoreClass();
                TreeView dvTreeView = pCPT.ReStoreProfile(sFile);
                // The label is updated before the result is checked, so it shows the file name
                // even when the profile turns out invalid.
                lProfile.Text = Path.GetFileName(sFile);

                // A null tree means the file was not a valid profile. The work tree is left as it
                // was and an error message is shown.
                if (dvTreeView != null)
                {
                    sMessage = "profile tree generation error";
                    bIsInError = false;
                    treeViewWork.Nodes.Clear();
                    // Hidden while it is rebuilt, and made visible again after all nodes are
                    // copied.
                    treeViewWork.Visible = false;
                    for (int j = 0; j < dvTreeView.Nodes.Count; j ++)
                    {
                        if (bIsInError)
                            break;
                        treeViewWork.Nodes.Add(dvTreeView.Nodes[j].Text);
                        treeViewWork.Nodes[j].Tag = dvTreeView.Nodes[j].Tag;
                        // Each new node is selected so that its selected-state image can be set
                        // equal to its normal image. The last node copied remains selected.
                        treeViewWork.SelectedNode = treeViewWork.Nodes[j];
                        treeViewWork.Nodes[j].ImageIndex = dvTreeView.Nodes[j].ImageIndex;
                        treeViewWork.SelectedNode.SelectedImageIndex = dvTreeView.Nodes[j].ImageIndex;
                        for (int k = 0; k < dvTreeView.Nodes[j].Nodes.Count; k++)
                        {
                            treeViewWork.Nodes[j].Nodes.Add(dvTreeView.Nodes[j].Nodes[k].Text);
                            treeViewWork.Nodes[j].Nodes[k].Tag = dvTreeView.Nodes[j].Nodes[k].Tag;
                            treeViewWork.SelectedNode = treeViewWork.Nodes[j].Nodes[k];
                            treeViewWork.Nodes[j].Nodes[k].ImageIndex = dvTreeView.Nodes[j].Nodes[k].ImageIndex;
                            treeViewWork.SelectedNode.SelectedImageIndex = dvTreeView.Nodes[j].Nodes[k].ImageIndex;
                            for (int l = 0; l < dvTreeView.Nodes[j].Nodes[k].Nodes.Count; l++)
                            {
                                treeViewWork.Nodes[j].Nodes[k].Nodes.Add(dvTreeView.Nodes[j].Nodes[k].Nodes[l].Text);
                                treeViewWork.Nodes[j].Nodes[k].Nodes[l].Tag = dvTreeView.Nodes[j].Nodes[k].Nodes[l].Tag;
                                treeViewWork.SelectedNode = treeViewWork.Nodes[j].Nodes[k].Nodes[l];
                                treeViewWork.Nodes[j].Nodes[k].Nodes[l].ImageIndex = dvTreeView.Nodes[j].Nodes[k].Nodes[l].ImageIndex;
                                treeViewWork.SelectedNode.SelectedImageIndex = dvTreeView.Nodes[j].Nodes[k].Nodes[l].ImageIndex;
                            }
                        }
                    }
                    if (treeViewWork != null)
                    {
                        treeViewWork.Visible = true;
                        treeViewWork.Show();
                        // The loaded tree is shown collapsed except for the first root.
                        treeViewWork.CollapseAll();
                        if (treeViewWork.Nodes.Count > 0) { treeViewWork.Nodes[0].Expand(); }
                    }

                    // Only raises the modified flag when the store object reports a change. It
                    // never clears the flag here.
                    if (pCPT.Modified)
                    {
                        ProfileModified = true;
                    }
                }
                else
                {
                    MessageBox.Show(languageManager.GetMessage("@INVALIDPROFILE"), "Load Profile", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception)
            {
                // Any failure shows the message for the phase reached and sets bIsInError.
                MessageBox.Show(sMessage, "Profile-File XML Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                bIsInError = true;
            }
        }

        #endregion

        /// <summary>
        /// Clears the error flag before saving, so an earlier error does not affect SaveProfile.
        /// </summary>
        private void StoreProfileButton_Click(object sender, System.EventArgs e)
        {
            bIsInError = false;
            SaveProfile();
        }

    }
}
