/*
 * Drives the profile tree editor of the main form, where a tree node's Text and its
 * semicolon-separated Tag string together hold one profile item. ShowProperties is the shared edit
 * path: the Properties menu item and the Return key call it, it picks a dialog by node depth
 * (profile, NV or configuration property, union register), fills the dialog from parsed Text and
 * Tag fields, and on OK writes rebuilt strings back and sets ProfileModified only when something
 * changed. Every failure in these paths shows a message box and sets bIsInError rather than
 * propagating. Context-menu handlers enable items from the current selection, and resource
 * assignment keeps a single slot selected within each union. getNV_size and getCP_size look up a
 * type's byte size in an XML type file named by a Tag, returning 0 when it is not found.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using ElveRo.PG5.LanguageManagement;
using LonIP_Configurator;

namespace ElveRo.PG5.LonIP_Configurator
{
    public partial class MainDialogue : System.Windows.Forms.Form
    {
        /****************************************************************************
        * showProperties
        *
        * Show node properties in a new form
        *
        ****************************************************************************/
        private void ShowProperties(TreeNode eNode, TreeView tv, bool bReadOnly)
        {
            // Any exception from parsing the node strings or from the dialogs is caught below,
            // shown in a message box and recorded in bIsInError, so an unexpected Text or Tag
            // layout never leaves this method as an exception.
            try
            {
                string[] sNodeText;
                string[] sNodeTags;
                string[] sTagItems;
                string[] sTextItems;
                string sData;
                string sN;

                int ii;
                int index;

                string sNewName;
                string sPollFlag;
                pfDefForm profileForm;
                rgDefForm registerForm;
                nvDefForm nvForm;
                int iProfNo;
                string sFunction;
                string sApplication;
                string sCPkey;
                ArrayList arrayList;
                int iSize;
                bool bFlag;
                cpDefForm cpForm;
                string sNodeNumSizes;
                ResClass rc;

                // Depth picks the dialog: 0 is the profile root, 1 is an NV or configuration
                // property member, and 2 is a union resource under a member.
                switch (eNode.Level)
                {
                    case 0: /* Profile node */
                        tv.SelectedNode = tv.Nodes[eNode.Index];
                        // SelectedImageIndex is set to the node's own ImageIndex so the icon does
                        // not change when the node becomes selected.
                        tv.SelectedNode.SelectedImageIndex = tv.Nodes[eNode.Index].ImageIndex;

                        profileForm = new pfDefForm();
                        sNodeText = tv.Nodes[eNode.Index].Text.Split(new char[] { ';' });
                        // A profile Tag has three fields, and the third is the key shown and
                        // edited in the dialog; for example, a new profile's Tag
                        // "none;UFPTdefaultName;20000" gives the key "20000".
                        sNodeTags = Convert.ToString(tv.Nodes[eNode.Index].Tag).Split(new char[] { ';' });
                        profileForm.Initialize(sNodeText[0], sNodeTags[2]);
                        if (profileForm.ShowDialog(this) == DialogResult.OK)
                        {
                            if (tv.Nodes[eNode.Index].Text != profileForm.profName_textBox.Text.Trim())
                            {
                                tv.Nodes[eNode.Index].Text = profileForm.profName_textBox.Text.Trim();
                                ProfileModified = true;
                            }
                            if (sNodeTags[2] != profileForm.profKey_textBox.Text.Trim())
                            {
                                sNodeTags[2] = profileForm.profKey_textBox.Text.Trim();
                                ProfileModified = true;
                            }
                            // The Tag is rebuilt from its first three fields with the edited key.
                            // Because the comparison ignores case, a change in letter case alone
                            // is not written back.
                            sData = sNodeTags[0] + ";" + sNodeTags[1] + ";" + sNodeTags[2];
                            if (string.Compare(tv.Nodes[eNode.Index].Tag.ToString(), sData,StringComparison.OrdinalIgnoreCase) != 0)
                            {
                                tv.Nodes[eNode.Index].Tag = sData;
                                ProfileModified = true;
                            }
                        }
                        break;
                    case 1: /* Sub nodes */
                        tv.SelectedNode = tv.Nodes[eNode.Parent.Index].Nodes[eNode.Index];
                        tv.SelectedNode.SelectedImageIndex = tv.Nodes[eNode.Parent.Index].Nodes[eNode.Index].ImageIndex;
                        // Member Text looks like "name   ; #3, typeName": the part before ';' is
                        // the name, and the part after it is split on ',' into "#number" and the
                        // type.
                        sNodeText = tv.Nodes[eNode.Parent.Index].Nodes[eNode.Index].Text.Split(new char[] { ';' });
                        sTextItems = sNodeText[1].Split(new char[] { ',' });
                        sNodeTags = Convert.ToString(tv.Nodes[eNode.Parent.Index].Nodes[eNode.Index].Tag).Split(new char[] { ';' });
                        // The name prefix chooses the dialog, so any member whose name starts with
                        // "nv" is treated as a network variable and every other member as a
                        // configuration property.
                        if (sNodeText[0].StartsWith("nv"))
                        {
                            /* This is a NV*/
                            nvForm = new nvDefForm();
                            nvForm.checkPollFlag.Checked = false;
                            for (ii = 0; ii < sNodeTags.Length; ii++)
                            {
                                // Fields are trimmed in place, so the rebuilt Tag below keeps its
                                // first two fields without leading blanks. The poll box is ticked
                                // when a "pl=" field ends in "yes", for example "pl=yes ".
                                sNodeTags[ii] = sNodeTags[ii].TrimStart();
                                if (sNodeTags[ii].StartsWith("pl="))
                                {
                                    sNodeTags[ii] = sNodeTags[ii].TrimEnd();
                                    if (sNodeTags[ii].EndsWith("yes"))
                                    {
                                        nvForm.checkPollFlag.Checked = true;
                                    }
                                }
                            }
                            sTextItems[0] = sTextItems[0].Trim();
                            // The trimmed number item is "#3", and removing its first character
                            // leaves "3" for the profile-number box.
                            nvForm.profNr_textBox.Text = sTextItems[0].Remove(0, 1);
                            nvForm.textBoxType.Text = sTextItems[1];
                            nvForm.textName.Text = sNodeText[0];
                            // The direction radio button follows the name prefix: "nvi" marks an
                            // input, and anything else is shown as an output.
                            if (nvForm.textName.Text.StartsWith("nvi"))
                            {
                                nvForm.nviRB.Checked = true;
                            }
                            else
                            {
                                nvForm.nvoRB.Checked = true;
                            }

                            nvForm.SetReadOnly(bReadOnly);

                            if (nvForm.ShowDialog(this) == DialogResult.OK)
                            {
                                // In read-only mode OK is treated like Cancel, so nothing is
                                // written back and the tree refresh at the end is skipped.
                                if (bReadOnly)
                                {
                                    return;
                                }
                                sNewName = nvForm.textName.Text.Trim();
                                // Convert.ToInt32 throws on a blank or non-numeric entry, and that
                                // exception goes to the catch below before anything is written
                                // back.
                                iProfNo = Convert.ToInt32(nvForm.profNr_textBox.Text.Trim());
                                // The node text is rewritten only when it differs, and a change
                                // marks the profile modified.
                                sN = sNewName + "   ; #" + iProfNo + ", " + nvForm.textBoxType.Text.Trim();
                                if (tv.Nodes[eNode.Parent.Index].Nodes[eNode.Index].Text != sN)
                                {
                                    tv.Nodes[eNode.Parent.Index].Nodes[eNode.Index].Text = sN;
                                    ProfileModified = true;
                                }

                                sPollFlag = "pl=no";
                                if (nvForm.checkPollFlag.Checked)
                                {
                                    sPollFlag = "pl=yes";
                                }
                                // The rebuilt NV Tag has exactly four fields: the first two kept
                                // fields, the profile number, and "pl=yes" or "pl=no". For example
                                // "file;id;3;pl=no".
                                sData = sNodeTags[0] + ";" + sNodeTags[1] + ";" + iProfNo + ";" + sPollFlag;

                                if (string.Compare(tv.Nodes[eNode.Parent.Index].Nodes[eNode.Index].Tag.ToString(), sData, StringComparison.OrdinalIgnoreCase) != 0)
                                {
                                    tv.Nodes[eNode.Parent.Index].Nodes[eNode.Index].Tag = sData;
                                    ProfileModified = true;
                                }

                                // The icon is set again from the possibly edited name, so renaming
                                // "nvoX" to "nviX" switches the node to the input-selected image.
                                if (sNewName.StartsWith("nvi"))
                                {
                                    tv.Nodes[eNode.Parent.Index].Nodes[eNode.Index].ImageIndex = Convert.ToInt32(eISel.eNviSel);
                                }
                                else
                                {
                                    tv.Nodes[eNode.Parent.Index].Nodes[eNode.Index].ImageIndex = Convert.ToInt32(eISel.eNvoSel);
                                }

                                // Each child's ImageIndex is passed through setSelection, the same
                                // step the configuration-property branch takes after a save.
                                for (ii = 0; ii < tv.Nodes[eNode.Parent.Index].Nodes[eNode.Index].Nodes.Count; ii++)
                                {
                                    tv.Nodes[eNode.Parent.Index].Nodes[eNode.Index].Nodes[ii].ImageIndex = setSelection(tv.Nodes[eNode.Parent.Index].Nodes[eNode.Index].Nodes[ii].ImageIndex);
                                }
                            }
                        }
                        else
                        {
                            cpForm = new cpDefForm();

                            arrayList = new ArrayList();
                            index = 0;
                            if (tv == treeViewWork)
                            {
                                cpForm.profNr_textBox.Text = sTextItems[0].Remove(0, 1);
                            }
                            cpForm.textBoxType.Text = sTextItems[1];
                            cpForm.profNr_textBox.Text = sTextItems[0];
                            cpForm.textBoxName.Text = sNodeText[0].Trim();

                            iSize = 0;
                            bFlag = false;
                            // The loop stops on the first "sz=" field, leaving ii on it for the
                            // lines below. When no such field exists, bFlag stays false and iSize
                            // stays 0.
                            for (ii = 0; ii < sNodeTags.Length; ii++)
                            {
                                if (sNodeTags[ii].StartsWith("sz="))
                                {
                                    bFlag = true;
                                    break;
                                }
                            }

                            if (bFlag == true)
                            {
                                // The size after "sz=" fills the default box with one "00 " per
                                // byte, so sz=3 gives "00 00 00 ".
                                iSize = Convert.ToInt32(sNodeTags[ii].Remove(0, 3));
                                cpForm.textBoxDefault.Text = null;
                                for (ii = 0; ii < iSize; ii++)
                                {
                                    cpForm.textBoxDefault.Text += "00 ";
                                }
                            }
                            bFlag = false;
                            // A stored "dV=" default replaces the zero-filled text. The scan skips
                            // null fields and takes the first match.
                            for (ii = 0; ii < sNodeTags.Length; ii++)
                            {
                                if (sNodeTags[ii] != null)
                                {
                                    if (sNodeTags[ii].StartsWith("dV="))
                                    {
                                        bFlag = true;
                                        break;
                                    }
                                }
                            }
                            if (bFlag == true)
                            {
                                cpForm.textBoxDefault.Text = null;
                                cpForm.textBoxDefault.Text = sNodeTags[ii].Remove(0, 3);
                            }

                            sApplication = null;
                            sFunction = null;
                            // These loops do not break, so if "ap=" or "fl=" appears more than
                            // once, the last occurrence wins.
                            for (ii = 0; ii < sNodeTags.Length; ii++)
                            {
                                if (sNodeTags[ii].StartsWith("ap="))
                                {
                                    sApplication = sNodeTags[ii].Remove(0, 3).Trim();
                                }
                                if (sNodeTags[ii].StartsWith("fl="))
                                {
                                    sFunction = sNodeTags[ii].Remove(0, 3);
                                }
                            }
                            // When editable, the list offers the parent node's text and then the
                            // name part of every "nv" member under the first root node. The member
                            // whose trimmed name equals the stored "ap=" value is preselected.
                            if (bReadOnly == false)
                            {
                                arrayList.Add(eNode.Parent.Text);
                                for (ii = 0; ii < tv.Nodes[0].Nodes.Count; ii++)
                                {
                                    if (tv.Nodes[0].Nodes[ii].Text.StartsWith("nv"))
                                    {
                                        sNodeText = tv.Nodes[0].Nodes[ii].Text.Split(new char[] { ';' });

                                        arrayList.Add(sNodeText[0]);
                                        if (sNodeText[0].Trim() == sApplication)
                                        {
                                            // The index is the position of the entry just added
                                            // to the list.
                                            index = arrayList.Count - 1;
                                        }
                                    }
                                }
                            }
                            else
                            {

                                // Read-only mode shows only the stored application, with a leading
                                // "UFPT" or "SFPT" removed. For example "UFPT Fan" becomes "Fan",
                                // and the selection stays at index 0.
                                if (sApplication.StartsWith("UFPT") || sApplication.StartsWith("SFPT"))
                                {
                                    sApplication = sApplication.Remove(0, 4).Trim();
                                }
                                arrayList.Add(sApplication);
                            }
                            // The "fl=" value must have been found here, because Contains on a
                            // null string throws and the outer catch would report it.
                            if (sFunction.Contains("constant"))
                            {
                                cpForm.chkBxCpRedOnly.Checked = true;
                            }
                            else
                            {
                                cpForm.chkBxCpRedOnly.Checked = false;
                            }

                            // Each byte takes two hex digits plus a separating blank, except the
                            // last: 4 bytes allow 11 characters, the length of "00 00 00 00".
                            cpForm.textBoxDefault.MaxLength = (iSize * 3) - 1;
                            cpForm.listBoxApplies.DataSource = arrayList;
                            cpForm.listBoxApplies.SelectedIndex = index;
                            cpForm.SetReadOnly(bReadOnly);

                            if (cpForm.ShowDialog(this) == DialogResult.OK)
                            {
                                // As in the NV branch, OK in read-only mode writes nothing and
                                // skips the refresh.
                                if (bReadOnly)
                                {
                                    return;
                                }

                                sNewName = cpForm.textBoxName.Text.Trim();
                                // The selected list entry becomes the "ap=" value of the rebuilt
                                // Tag.
                                sCPkey = cpForm.listBoxApplies.Text;

                                // Ticking the box puts "constant" in the function list. It becomes
                                // the whole value when the list was empty, or is placed first, so
                                // "x" becomes "constant,x".
                                if (cpForm.chkBxCpRedOnly.Checked)
                                {
                                    if (sFunction.Length == 0)
                                    {
                                      sFunction = "constant";
                                    }
                                    else if (!sFunction.Contains("constant"))
                                    {
                                        //Must add "constant" as first part of function   
                                        sFunction = "constant," + sFunction;
                                    }
                                }
                                else if (sFunction.Contains("constant"))    //If "Constant" is not selected then it needs to be removed from fl=
                                {                                                 //but any other arguments left in the string
                                    // Unticking rebuilds the list without items exactly equal to
                                    // "constant", joining the rest with ", ". So "constant,x,y"
                                    // becomes "x, y", and "constant" alone leaves sFunction null,
                                    // which concatenates as an empty "fl=".
                                    sTagItems = sFunction.Split(new char[] { ',' });
                                    sFunction = null;
                                    bFlag = false;
                                    for (ii = 0; ii < sTagItems.Length; ii++)
                                    {
                                        if (sTagItems[ii] != "constant")
                                        {
                                            if (bFlag == true)
                                            {
                                                sFunction += ", ";
                                            }
                                            bFlag = true;
                                            sFunction += sTagItems[ii];
                                        }
                                    }

                                }

                                // Convert.ToInt16 limits the number to the 16-bit range, and it
                                // throws on non-numeric text, which the outer catch reports.
                                iProfNo = Convert.ToInt16(cpForm.profNr_textBox.Text);
                                // Configuration-property Text carries no '#' before the number,
                                // unlike the NV format, for example "cpName   ; 5, typeName".
                                sN = sNewName + "   ; " + iProfNo + ", " + cpForm.textBoxType.Text;
                                if (tv.Nodes[eNode.Parent.Index].Nodes[eNode.Index].Text != sN)
                                {
                                    tv.Nodes[eNode.Parent.Index].Nodes[eNode.Index].Text = sN;
                                    ProfileModified = true;
                                }
                                // The rebuilt Tag always has the fields fl, ap, sz and dV in this
                                // order after the first two kept fields. sz is the size read when
                                // the dialog opened, not anything edited.
                                sData = sNodeTags[0] + ";" + sNodeTags[1] + ";fl=" + sFunction + ";ap=" + sCPkey.Trim() + ";sz=" + iSize + ";dV=" + cpForm.textBoxDefault.Text;
                                if (string.Compare(tv.Nodes[eNode.Parent.Index].Nodes[eNode.Index].Tag.ToString(), sData,StringComparison.OrdinalIgnoreCase) != 0)
                                {
                                    tv.Nodes[eNode.Parent.Index].Nodes[eNode.Index].Tag = sData;
                                    ProfileModified = true;
                                }

                                for (ii = 0; ii < tv.Nodes[eNode.Parent.Index].Nodes[eNode.Index].Nodes.Count; ii++)
                                {
                                    tv.Nodes[eNode.Parent.Index].Nodes[eNode.Index].Nodes[ii].ImageIndex = setSelection(tv.Nodes[eNode.Parent.Index].Nodes[eNode.Index].Nodes[ii].ImageIndex);
                                }
                            }
                        }

                        break;
                    case 2: /* Union nodes */
                        tv.SelectedNode = tv.Nodes[eNode.Parent.Parent.Index].Nodes[eNode.Parent.Index].Nodes[eNode.Index];
                        tv.SelectedNode.SelectedImageIndex = tv.Nodes[eNode.Parent.Parent.Index].Nodes[eNode.Parent.Index].Nodes[eNode.Index].ImageIndex;
                        // A union node's name part is split on ':', and its second item decides
                        // through Utils.GetResourceType whether this is a register that can be
                        // scaled.
                        sNodeText = tv.Nodes[eNode.Parent.Parent.Index].Nodes[eNode.Parent.Index].Nodes[eNode.Index].Text.Split(new char[] { ';' });
                        sNodeNumSizes = sNodeText[0];
                        sTagItems = sNodeNumSizes.Split(new char[] { ':' });
                        sNodeTags = Convert.ToString(tv.Nodes[eNode.Parent.Parent.Index].Nodes[eNode.Parent.Index].Nodes[eNode.Index].Tag).Split(new char[] { ';' });
                        if (Utils.GetResourceType(sTagItems[1]) == ResourceType.Register)
                        {
                            // ResClass parses the node's Text and Tag, and its GetText and GetTag
                            // later produce the strings written back when the scaling changes.
                            rc = new ResClass(tv.SelectedNode.Text, (string)tv.SelectedNode.Tag);//conversion of string to class data type holding the data from string
                            registerForm = new rgDefForm();
                           
                            // A Tag with only one field has nothing to scale, so that register
                            // gets the message below instead of the dialog.
                            if (sNodeTags.Length > 1)
                            {

                                registerForm.iB = rc.iLonDefault;
                                registerForm.iS = rc.iScaling;
                                registerForm.textDecPlaces.Text = Convert.ToString(registerForm.iS);
                                // The first matching test wins: a scaling of 1 selects the
                                // standard button even when the default iB is also 1, and only
                                // otherwise is equality with iB checked.
                                if (registerForm.iS == 1)
                                {
                                    registerForm.rButtStd.Checked = true;
                                }
                                else if (registerForm.iS == registerForm.iB)
                                {
                                    registerForm.rButtLM.Checked = true;
                                }
                                else
                                {
                                    registerForm.rButtSpec.Checked = true;
                                }
                                if (registerForm.ShowDialog(this) == DialogResult.OK)
                                {
                                    // Text and Tag are regenerated only when the scaling changed.
                                    // The register-selected icon below is applied on every OK.
                                    if (rc.iScaling != registerForm.iS)
                                    {
                                        rc.iScaling = registerForm.iS;
                                        tv.Nodes[eNode.Parent.Parent.Index].Nodes[eNode.Parent.Index].Nodes[eNode.Index].Text = rc.GetText();
                                        tv.Nodes[eNode.Parent.Parent.Index].Nodes[eNode.Parent.Index].Nodes[eNode.Index].Tag = rc.GetTag();
                                        ProfileModified = true;
                                    }
                                    tv.Nodes[eNode.Parent.Parent.Index].Nodes[eNode.Parent.Index].Nodes[eNode.Index].ImageIndex = Convert.ToInt32(eISel.eRegSel);
                                }
                            }
                            else
                            {
                                MessageBox.Show("Non scaleable register", "Set Scale", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            }

                        }
                        else
                        {
                            MessageBox.Show("Flags are non scaleable", "Set Scale", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                        break;
                }
                // The redraw runs after every case, but not when an early return for read-only
                // mode was taken.
                tv.Refresh();
            }
            catch (XmlException ex)
            {
                MessageBox.Show(ex.Message);
                bIsInError = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                bIsInError = true;
            }
        }



        /// <summary>
        /// Toggles whether the selected resource is assigned. When the node ends up selected and
        /// belongs to a union (union index not -1), only one slot of that union may stay assigned:
        /// siblings with the same union index and the same slot are set, and those with another
        /// slot are cleared. For example, choosing slot 1 of union 2 clears every slot-0 sibling of
        /// union 2. Deselecting leaves the siblings as they are.
        /// </summary>
        private void mnuiAssignResource_Click(object sender, EventArgs e)
        {
            TreeNode eNode = treeViewWork.SelectedNode;
            InvertSelectedState(eNode);
            // The new state is read from the image index after the toggle, so the union pass runs
            // only when the node has just become selected.
            if (bIsSelected(eNode.ImageIndex))
            {
                ResClass rc = new ResClass(eNode.Text, (string)eNode.Tag);
                int uindex = rc.GetUnionIndex();
                int ufslot = rc.GetUnionSubIndex();
                if (uindex != -1)
                {
                    TreeNode parent = eNode.Parent;
                    for (int ii = 0; ii < parent.Nodes.Count; ii++)
                    {
                        rc = new ResClass(parent.Nodes[ii].Text, (string)parent.Nodes[ii].Tag);
                        // Siblings with another union index match neither test and keep their
                        // state. The node itself matches the second test and is set again.
                        if ((rc.GetUnionIndex() == uindex) && (rc.GetUnionSubIndex() != ufslot))
                        {
                            ClearSelectedState(parent.Nodes[ii]);
                        }
                        else if ((rc.GetUnionIndex() == uindex) && (rc.GetUnionSubIndex() == ufslot))
                        {
                            SetSelectedState(parent.Nodes[ii]);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Opens the selected node in the work tree for editing, not read-only.
        /// </summary>
        private void mnuiProperties_Click(object sender, EventArgs e)
        {
            TreeNode eNode = treeViewWork.SelectedNode;
            ShowProperties(eNode, treeViewWork, false);
        }

        /// <summary>
        /// Return on the work tree opens the same editable properties dialog as the menu item.
        /// </summary>
        private void treeViewWork_KeyDown(object sender, KeyEventArgs e)
        {
            TreeNode eNode = treeViewWork.SelectedNode;
            if (e.KeyCode == Keys.Return)
            {
                ShowProperties(eNode, treeViewWork, false);
            }
        }

        /// <summary>
        /// Enables context-menu items just before the menu shows, so each item matches the current
        /// selection.
        /// </summary>
        private void cmProfile_Opening(object sender, CancelEventArgs e)
        {
            TreeNode eNode;
            eNode = treeViewWork.SelectedNode;
            mnuiProperties.Enabled = !(eNode == null);
            mnuiAssignResource.Enabled = !(eNode == null);
            // The assign item's check mark mirrors the selected-state image of the node, and it is
            // unchecked when nothing is selected.
            mnuiAssignResource.Checked = (eNode == null ? false : bIsSelected(eNode.ImageIndex));
            expandAllToolStripMenuItem.Enabled = treeViewWork.Nodes.Count > 0 ? true : false;
            collapseAllToolStripMenuItem.Enabled = treeViewWork.Nodes.Count > 0 ? true : false;
            // Move, copy, cut and delete apply only to member nodes at depth 1. Paste also needs
            // clipboard data in the "CF_LONIP_LANVEREX" format.
            if (eNode != null && eNode.Level == 1)
            {
                moveDownToolStripMenuItem.Enabled = true;
                moveUpToolStripMenuItem.Enabled = true;
                copyToolStripMenuItem.Enabled = true;
                pasteToolStripMenuItem.Enabled = Clipboard.ContainsData("CF_LONIP_LANVEREX");
                cutToolStripMenuItem.Enabled = true;
                deleteToolStripMenuItem.Enabled = true;
            }
            else
            {
                moveDownToolStripMenuItem.Enabled = false;
                moveUpToolStripMenuItem.Enabled = false;
                copyToolStripMenuItem.Enabled = false;
                pasteToolStripMenuItem.Enabled = false;
                cutToolStripMenuItem.Enabled = false;
                deleteToolStripMenuItem.Enabled = false;
            }
            // Whatever their enabled state, copy, paste and cut are hidden every time the menu
            // opens.
            copyToolStripMenuItem.Visible = false;
            pasteToolStripMenuItem.Visible = false;
            cutToolStripMenuItem.Visible = false;

        }

        /// <summary>
        /// Any mouse button selects the clicked node, so the context menu and the properties
        /// command act on the node under the pointer.
        /// </summary>
        private void treeViewWork_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs ev)
        {
            treeViewWork.SelectedNode = ev.Node;
            treeViewWork.Update();
        }

        /// <summary>
        /// Left and right clicks select nodes in the second tree in different ways. A left click
        /// re-selects the clicked node and keeps its icon unchanged when selected, and a right
        /// click only selects it.
        /// </summary>
        private void treeViewPCD_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            treeViewPCD.Update();
            // The left-click branch needs a node to be selected already, so a left click while
            // nothing is selected does nothing here.
            if (e.Button == MouseButtons.Left && treeViewPCD.SelectedNode != null)
            {
                switch (e.Node.Level)
                {
                    case 0:
                        treeViewPCD.SelectedNode = treeViewPCD.Nodes[e.Node.Index];
                        treeViewPCD.SelectedNode.SelectedImageIndex = treeViewPCD.Nodes[e.Node.Index].ImageIndex;
                        break;
                    case 1:
                        treeViewPCD.SelectedNode = treeViewPCD.Nodes[e.Node.Parent.Index].Nodes[e.Node.Index];
                        treeViewPCD.SelectedNode.SelectedImageIndex = treeViewPCD.Nodes[e.Node.Parent.Index].Nodes[e.Node.Index].ImageIndex;
                        break;
                    case 2:
                        treeViewPCD.SelectedNode = treeViewPCD.Nodes[e.Node.Parent.Parent.Index].Nodes[e.Node.Parent.Index].Nodes[e.Node.Index];
                        treeViewPCD.SelectedNode.SelectedImageIndex = treeViewPCD.Nodes[e.Node.Parent.Parent.Index].Nodes[e.Node.Parent.Index].Nodes[e.Node.Index].ImageIndex;
                        break;
                }
            }
            if (e.Button == MouseButtons.Right)
            {
                treeViewPCD.SelectedNode = e.Node;
            }
        }

        /// <summary>
        /// Replaces the work tree with one empty profile root. If the current profile has unsaved
        /// changes, the user is asked first, and answering No keeps it.
        /// </summary>
        private void CreateNewProfButton_Click(object sender, EventArgs e)
        {
            if (ProfileModified)
            {
                if (MessageBox.Show(languageManager.GetMessage("@CLEARPROFILE"), sAppTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {
                    return;
                }
            }
            ProfileModified = false;
            treeViewWork.Nodes.Clear();
            treeViewWork.Nodes.Add("UFPTdefaultName");
            treeViewWork.Nodes[0].ImageIndex = Convert.ToInt32(eISel.eProfSel);
            // The new root's Tag uses the same three-field layout that ShowProperties expects at
            // depth 0.
            treeViewWork.Nodes[0].Tag = "none;UFPTdefaultName;20000";
            // The member counters restart at zero for the empty profile.
            iProfNvMember = 0;
            iProfCpMember = 0;
            ProfileModified = false;
            treeViewWork.Show();
        }

        /// <summary>
        /// Looks up the size of an NV type. The Tag's first field is the path of an XML type file
        /// and its second is the type id. Returns 0 when the file cannot be opened or parsed, or
        /// when no matching "nvt" entry has a "size" child. A failure also shows a message and sets
        /// bIsInError.
        /// </summary>
        private int getNV_size(string sTagData)
        {
            int iSize = 0;
            int ii;
            string sFile = null;
            string[] sTagItems;

            sTagItems = sTagData.Split(new char[] { ';' });
            sFile = sTagItems[0];
            try
            {

                // The stream is kept in the form's strm field and closed right after loading. A
                // failure to open the file lands in the outer catch with its own message.
                this.strm = new System.IO.FileStream(sFile, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                using (System.IO.StreamReader readFile = new System.IO.StreamReader(this.strm))
                {
                    try
                    {
                        XmlDocument doc = new XmlDocument();
                        // With no resolver, XmlDocument does not fetch external DTDs or entities
                        // while loading.
                        doc.XmlResolver = null;
                        doc.Load(readFile);
                        readFile.Close();
                        this.strm.Close();

                        // GetElementsByTagName finds "nvt" elements anywhere in document order.
                        // The XPath below addresses them by position under ldrf/items, so this
                        // works only when all of them are direct children of that element.
                        XmlNodeList xNodes = doc.GetElementsByTagName("nvt");
                        if (xNodes.Count > 0)
                        {
                            for (ii = 0; ii < xNodes.Count; ii++)
                            {
                                XmlAttributeCollection att = xNodes[ii].Attributes;

                                // Only the first attribute is checked, so the id must be the first
                                // attribute of an "nvt" element to match.
                                if (att[0].Name == "id" && att[0].Value == sTagItems[1])
                                {
                                    // XPath positions start at 1, so the loop's zero-based ii
                                    // becomes ii + 1.
                                    string sxPath = string.Format(@"ldrf/items/nvt[{0}]/size", ii + 1);
                                    XmlNodeList temp = doc.SelectNodes(sxPath);

                                    if (temp.Count > 0)
                                    {
                                        // The loop keeps running after a match, so if several
                                        // entries share the id, the last one with a size wins.
                                        // Non-numeric size text throws into the inner catch.
                                        iSize = Convert.ToInt32(temp[0].InnerXml);
                                    }
                                }

                            }
                        }
                    }
                    catch (XmlException e)
                    {
                        MessageBox.Show(e.Message);
                        bIsInError = true;
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message);
                        bIsInError = true;
                    }
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Error opening NV Type file", "File Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                bIsInError = true;
            }
            return (iSize);
        }

        /// <summary>
        /// Looks up the size of a configuration property type in the same way from "cpt" entries.
        /// When an entry has no "size" child but has a "default" child, the size is taken from that
        /// default value. Returns 0 if nothing matches or an error is reported.
        /// </summary>
        private int getCP_size(string sTagData)
        {
            int cpSize = 0;
            int ii;
            string sFile = null;
            string[] sTagItems;
            string cpt_default;
            sTagItems = sTagData.Split(new char[] { ';' });
            sFile = sTagItems[0];
            try
            {

                this.strm = new System.IO.FileStream(sFile, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                using (System.IO.StreamReader readFile = new System.IO.StreamReader(this.strm))
                {
                    try
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.XmlResolver = null;
                        doc.Load(readFile);
                        readFile.Close();
                        this.strm.Close();

                        XmlNodeList xNodes = doc.GetElementsByTagName("cpt");
                        if (xNodes.Count > 0)
                        {
                            for (ii = 0; ii < xNodes.Count; ii++)//iterate through number of cp sizes
                            {
                                XmlAttributeCollection att = xNodes[ii].Attributes;

                                if (att[0].Name == "id" && att[0].Value == sTagItems[1])
                                {
                                    // As in getNV_size, position ii + 1 assumes every "cpt"
                                    // element sits directly under ldrf/items.
                                    string sxPath = string.Format(@"ldrf/items/cpt[{0}]/size", ii + 1);
                                    XmlNodeList temp = doc.SelectNodes(sxPath);

                                    if (temp.Count > 0)
                                    {
                                        cpSize = Convert.ToInt32(temp[0].InnerXml);
                                    }
                                    else
                                    {
                                        //check for a default element
                                        string sxPath2 = string.Format(@"ldrf/items/cpt[{0}]/default", ii + 1);
                                        XmlNodeList temp2 = doc.SelectNodes(sxPath2);
                                        //try and pull out the size from the default value
                                        if (temp2.Count > 0)
                                        {
                                            // The value is read from the cpt element's second
                                            // child, not from the default node just found, so the
                                            // default must be in that position.
                                            cpt_default = xNodes[ii].FirstChild.NextSibling.InnerText;//"dpt1*10"
                                            if (cpt_default != null)
                                            {
                                                string[] splitStrings2 = cpt_default.Split(new char[] { '*' });
                                                // The size is the part after '*', so "dpt1*10" gives
                                                // 10. A value without '*' makes the index fail, and
                                                // the inner catch reports it.
                                                cpSize = Convert.ToInt16(splitStrings2[1]);
                                            }

                                        }

                                    }
                                }

                            }
                        }
                    }
                    catch (XmlException e)
                    {
                        MessageBox.Show(e.Message);
                        bIsInError = true;
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message);
                        bIsInError = true;
                    }
                }
            }
            catch (Exception)
            {
                // Only failures outside the inner try reach this message, such as the file failing
                // to open, and the size stays 0.
                MessageBox.Show("Error opening CPT file", "File Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                bIsInError = true;
            }
            return (cpSize);
        }



    }
}
