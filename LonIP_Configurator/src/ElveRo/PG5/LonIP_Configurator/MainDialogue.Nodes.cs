/*
 * Checks and saves the profile tree (treeViewWork) and copies its profiles into the node tree
 * (treeViewPCD). It also builds and restores the node's generated output, answers host messaging
 * queries and loads and saves editor settings. A node-tree profile's instance count travels in its
 * Tag as a trailing ";=[n" field, which ChangeArraySize rewrites and clsLIPGen.GetArraySize reads,
 * while its display text becomes "Name [n]". The order of use matters: SaveProfile must clear
 * ProfileModified before SetTargetProfile_Click will copy anything, and SaveLipFile generates
 * output from whatever treeViewPCD holds at that moment. The shared flags NodeModified,
 * NodeConfigModified and bIsInError are reset or set by most handlers here, and the host reads
 * NodeModified through PG5Messaging_AnyChangedFiles.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Forms;

using ElveRo.PG5.LanguageManagement;
using ElveRo.PG5.LonIP_Configurator;
using ElveRo.PG5.LonIP_Configurator.nsLIPGen;
using ElveRo.PG5.AddOnTool;
using ElveRo.PG5.CommunicationWithSPM;
using ElveRo.PG5.HelpManagement;

using LonIP_Configurator;

namespace ElveRo.PG5.LonIP_Configurator
{
    /// <summary>
    /// Summary description for MainDialogue.
    /// </summary>
    public partial class MainDialogue : System.Windows.Forms.Form
	{
        //------------------------------------------------------------------------------
        private bool CheckProfile()
        {
            // Only the first work-tree node is validated, and indexing Nodes[0] throws on an empty
            // tree, so SaveProfile checks the node count before calling. The tag must split on ';'
            // into at least three fields, and the third one is the profile key.
            string sTag = (string)treeViewWork.Nodes[0].Tag;
            string sProfileName;
            int iCode;
            string[] tags = sTag.Split(';');
            if (tags.Length > 2)
            {
                sProfileName = treeViewWork.Nodes[0].Text;
                // The key only has to parse as an integer here; for example, a tag "x;y;17"
                // passes, and iCode is not used afterwards.
                if (!int.TryParse(tags[2].Trim(), out iCode))
                {
                    MessageBox.Show("Invalid Profile Key", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    // The untrimmed third tag field is passed as the key, together with the node's
                    // display text as the profile name.
                    pfDefForm.ProfileErrors profErr = pfDefForm.CheckProfileSettings(sProfileName, tags[2]);
                    if (profErr == pfDefForm.ProfileErrors.InvalidName)
                    {
                        MessageBox.Show(languageManager.GetMessage("@INVALIDRESERVED"), "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        // After each rejected check the first node is handed to ShowProperties, so
                        // the user lands on the profile's settings to correct the value the
                        // message names.
                        if (treeViewWork.Nodes.Count > 0) this.ShowProperties(treeViewWork.Nodes[0], treeViewWork, false);
                        return false;
                    }
                    else if (profErr == pfDefForm.ProfileErrors.InvalidFirstChar)
                    {
                        MessageBox.Show(languageManager.GetMessage("@INVALIDFIRSTCHAR"), "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        if (treeViewWork.Nodes.Count > 0) this.ShowProperties(treeViewWork.Nodes[0], treeViewWork, false);
                        return false;
                    }
                    else if (profErr == pfDefForm.ProfileErrors.ShortName)
                    {
                        MessageBox.Show(languageManager.GetMessage("@INVALIDNAMELEN"), "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        if (treeViewWork.Nodes.Count > 0) this.ShowProperties(treeViewWork.Nodes[0], treeViewWork, false);
                        return false;
                    }
                    else if (profErr == pfDefForm.ProfileErrors.InvalidChar)
                    {
                        MessageBox.Show(languageManager.GetMessage("@INVALIDCHAR"), "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        if (treeViewWork.Nodes.Count > 0) this.ShowProperties(treeViewWork.Nodes[0], treeViewWork, false);
                        return false;
                    }
                    else if (profErr == pfDefForm.ProfileErrors.InvalidPrefix)
                    {
                        MessageBox.Show(languageManager.GetMessage("@INVALIDPREFIX"), "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        if (treeViewWork.Nodes.Count > 0) this.ShowProperties(treeViewWork.Nodes[0], treeViewWork, false);
                        return false;
                    }
                    else if (profErr == pfDefForm.ProfileErrors.InvalidKey ||
                        profErr == pfDefForm.ProfileErrors.InvalidUserValue)
                    {
                        // A bad key and a bad user value share a single message.
                        MessageBox.Show(languageManager.GetMessage("@INVALIDVALUE"), "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        if (treeViewWork.Nodes.Count > 0) this.ShowProperties(treeViewWork.Nodes[0], treeViewWork, false);
                        return false;
                    }
                    else if (profErr == pfDefForm.ProfileErrors.Accepted) return true;
                }
            }
            else
            {
                // A tag with fewer than three ';'-separated fields is rejected outright, before
                // any name check runs.
                MessageBox.Show("Invalid Description", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            return true;
        }

        //------------------------------------------------------------------------------
        private string GetProfileName(string sProfName)
        {
            // Strips an "SFPT" prefix and then a "UFPT" prefix, each with or without the
            // underscore, so "SFPT_UFPT_Lamp" becomes "Lamp". This reduced name is how work and
            // node profiles are matched and how ChangeArraySize rebuilds display text.
            if (sProfName.StartsWith("SFPT_")) sProfName = sProfName.Remove(0, 5);
            else if (sProfName.StartsWith("SFPT")) sProfName = sProfName.Remove(0, 4);

            if (sProfName.StartsWith("UFPT_")) sProfName = sProfName.Remove(0, 5);
            else if (sProfName.StartsWith("UFPT")) sProfName = sProfName.Remove(0, 4);

            // A trailing "_<integer>" suffix is dropped: "SFPT_Lamp_3" gives "Lamp". The test ind
            // > 0 keeps an underscore at position 0. With "Lamp_3 [4]" the text after the
            // underscore is "3 [4]", which does not parse, so this step leaves it alone.
            int ind = sProfName.LastIndexOf('_');
            if (ind > 0)
            {
                int iValue;
                string sIndex = sProfName.Substring(ind + 1).Trim();
                if (int.TryParse(sIndex, out iValue)) sProfName = sProfName.Remove(ind);
            }

            // A trailing " [n]" count is dropped: "Lamp_3 [4]" becomes "Lamp_3" and "Heater [5]"
            // becomes "Heater".
            ind = sProfName.LastIndexOf(' ');
            if (ind > 0)
            {
                string sIndex = sProfName.Substring(ind + 1).Trim();
                if (sIndex.StartsWith("[") && sIndex.EndsWith("]")) sProfName = sProfName.Remove(ind);
            }

            // Results are capped at 14 characters.
            if (sProfName.Length > 14) sProfName = sProfName.Remove(14);

            return sProfName;
        }
        //------------------------------------------------------------------------------
        private string BackupFile(string sFileName, bool bBuild)
        {
            // Returns the backup path, or null if the Backup folder step fails before a name is
            // chosen. When the copy itself throws, the chosen path is still returned, so callers
            // check File.Exists before relying on it.
            string sBackup = null;
            int ind = 0;
            string sDir;

            try
            {
                // Backups go into a "Backup" subfolder beside the file, and the folder is created
                // on first use.
                sDir = string.Format("{0}\\Backup", Path.GetDirectoryName(sFileName));
                if (!Directory.Exists(sDir)) Directory.CreateDirectory(sDir);

                if (bBuild)
                {
                    sBackup = Path.Combine(sDir, string.Format("BuildBackup_of_{0}", Path.GetFileName(sFileName)));
                    if (File.Exists(sBackup)) File.Delete(sBackup);
                }
                else
                {
                    // Ordinary backups take the first unused number: with Backup0_of_x.xml and
                    // Backup1_of_x.xml present, the new copy is Backup2_of_x.xml, so earlier
                    // backups are kept.
                    do
                    {
                        sBackup = Path.Combine(sDir, string.Format("Backup{0}_of_{1}", ind++,
                            Path.GetFileName(sFileName)));
                    }
                    while (File.Exists(sBackup));
                }

                if (sBackup != null) File.Copy(sFileName, sBackup);
            }
            catch (Exception ex)
            {
                // Any IO failure is reported in a message box and not rethrown.
                MessageBox.Show(ex.Message, "Create Backup File", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return sBackup;
        }
        //------------------------------------------------------------------------------
        private void SaveProfile()
        {
            // An empty tree is rejected here because CheckProfile indexes the first node.
            if (treeViewWork.Nodes.Count == 0)
            {
                MessageBox.Show("Nothing to save", "Store Profile");
                return;
            }

            if (!CheckProfile()) return;

            System.Windows.Forms.SaveFileDialog saveFileDlog = new System.Windows.Forms.SaveFileDialog();
            saveFileDlog.Filter = "Profile Files (*.xml)|*.xml";
            saveFileDlog.Title = "Save Profile";
            saveFileDlog.CheckFileExists = false;
            // The suggested file name is the root profile's display text plus ".xml".
            saveFileDlog.FileName = treeViewWork.Nodes[0].Text + ".xml";

            string sXmlFile = null;
            string sRelProfDir = null;
            string sRelDevDir = null;

            // With a project path known, CheckAndCreateDirectories supplies the output paths
            // passed on to StoreProfile and the profile folder the dialog opens in. Failing to
            // create those folders aborts the save.
            if (gPG5ProjFilepath != null)
            {
                string sCurrDir;
                if (!clsDirHlpr.CheckAndCreateDirectories(gPG5ProjFilepath, out sXmlFile, out sRelProfDir,
                    out sRelDevDir, out sCurrDir))
                {
                    MessageBox.Show(languageManager.GetMessage("@CANNOTCREATEDIR"), "Save Profile", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                saveFileDlog.InitialDirectory = sRelProfDir;
            }

            if (saveFileDlog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                cProfStoreClass store = new cProfStoreClass();
                // LastProfile is recorded relative to the project path as soon as the dialog is
                // confirmed, before the store is attempted.
                Settings.LastProfile = clsDirHlpr.EvaluateRelativePath(gPG5ProjFilepath, saveFileDlog.FileName);

                // sOldFile is the chosen file itself for a new file, or the numbered backup copy
                // when the file exists. StoreProfile receives whichever applies.
                string sOldFile = saveFileDlog.FileName;
                if (File.Exists(saveFileDlog.FileName))
                {
                    sOldFile = BackupFile(saveFileDlog.FileName, false);
                }

                if (store.StoreProfile(treeViewWork, saveFileDlog.FileName, sXmlFile, sRelProfDir, gPG5ProjFilepath,
                    sOldFile))
                {
                    // ProfileModified is cleared only when StoreProfile reports success, and that
                    // flag gates SetTargetProfile_Click.
                    ProfileModified = false;
                }
            }
        }
        //------------------------------------------------------------------------------
        private bool IsMatchingNodeName(string sCheckString, string sNodeName, out int iNodeIndex)
        {
            // Matches names of the form "<check>_<integer>" with a case-insensitive prefix; for
            // example, "Lamp" against "lamp_12" returns true with iNodeIndex 12.
            iNodeIndex = -1;

            // The length guard keeps Substring from throwing when the node name is shorter than
            // the check string.
            if (sCheckString.Length > sNodeName.Length) return false;

            // The name must be longer than the prefix plus underscore, so "Lamp_" fails. When the
            // prefix matches but the tail does not parse, as in "Lamp_x", TryParse sets iNodeIndex
            // to 0 and false is returned.
            if (string.Compare(sCheckString, sNodeName.Substring(0, sCheckString.Length),
                StringComparison.OrdinalIgnoreCase) == 0 && sNodeName.Length > sCheckString.Length + 1 &&
                sNodeName[sCheckString.Length] == '_' && int.TryParse(
                sNodeName.Substring(sCheckString.Length + 1), out iNodeIndex))
            {
                return true;
            }
            return false;
        }
        //------------------------------------------------------------------------------
        private void SetTargetProfile_Click(object sender, System.EventArgs e)
        {
            string sProfileName = null, sMessage;
            int i, j, k;
            int number = 0;
            int off_set = 0;
            bIsInError = false;

            // An empty node tree is first seeded with the fixed NodeObject entry so copied
            // profiles sit beside it.
            if (treeViewPCD.Nodes.Count == 0)
            {
                this.setNewNode();
            }
            // Profiles must be saved first. The tag's first field and the file StoreTargetProfile
            // writes both come from the stored profile.
            if (this.ProfileModified)
            {
                MessageBox.Show("Please store profile before target creation", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            cTargetStoreClass storeTarget = new cTargetStoreClass();
            string sNewProfileFile = null;
            if (this.treeViewWork.Nodes.Count > 0)
            {
                // sNewProfileFile is the freshly written target profile file, which is compared
                // below with the file an existing node refers to.
                if (!storeTarget.StoreTargetProfile(treeViewWork, gPG5ProjFilepath, out sNewProfileFile))
                {
                    MessageBox.Show("Error during create target file", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            else
            {
                MessageBox.Show("Profile list is empty", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            // Empty text means one instance; otherwise the typed number is how many instances to
            // add.
            if (NumProfileTxt.Text.Length > 0)
            {
                if (!int.TryParse(NumProfileTxt.Text, out number))
                    MessageBox.Show("Invalid number.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else number = 1;

            try
            {
                bool bReplace = true;
                TreeNode tnProfile = null;
                int iNewNodeIndex = -1;

                for (i = 0; i < treeViewWork.Nodes.Count; i++)
                {
                    if (bIsInError) break;
                    tnProfile = null;

                    // A first tag field of "none" marks a work profile that was never stored, and
                    // the whole copy is abandoned.
                    string sTag = Convert.ToString(treeViewWork.Nodes[i].Tag);
                    string[] tags = sTag.Split(';');

                    if (tags[0] == "none")
                    {
                        MessageBox.Show("please store profile before target creation");
                        return;
                    }

                    sProfileName = GetProfileName(treeViewWork.Nodes[i].Text);

                    // Only the first work profile is looked up among existing node profiles; after
                    // that, bReplace is false and later profiles are always appended.
                    if (bReplace)
                    {
                        for (int j1 = 0; j1 < treeViewPCD.Nodes.Count; j1++)
                        {
                            // Names are compared after GetProfileName, so "Lamp" in the work tree
                            // matches "Lamp [3]" in the node tree.
                            if (sProfileName == GetProfileName(treeViewPCD.Nodes[j1].Text))
                            {
                                string sTargetFile = cTargetStoreClass.GetFileNameFromTag(treeViewPCD.Nodes[j1].Tag);

                                // If the stored profile content changed, the user can overwrite
                                // the node's file with the new one, keeping the old content as a
                                // .bck, and the node is then rebuilt below. Cancelling deletes the
                                // new file and leaves the node untouched.
                                if (sNewProfileFile != null && !clsDirHlpr.CompareFiles(sNewProfileFile, sTargetFile))
                                {
                                    if (MessageBox.Show(languageManager.GetMessage("@PROFILECHANGED"), sAppTitle, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
                                    {
                                        File.Replace(sNewProfileFile, sTargetFile, Path.ChangeExtension(sNewProfileFile, ".bck"));
                                        tnProfile = treeViewPCD.Nodes[j1];
                                        break;
                                    }
                                    else
                                    {
                                        File.Delete(sNewProfileFile);
                                        return;
                                    }
                                }

                                // Unchanged content, or no new file, simply adds number instances
                                // to the existing node, and the handler ends.
                                this.ChangeArraySize(treeViewPCD.Nodes[j1], number);
                                return;
                            }
                        }
                        bReplace = false;
                    }

                    this.NodeModified = true;

                    if (tnProfile != null)
                    {
                        // The old count is read before the tag is replaced so it can be carried
                        // over. For example, old size 2 and number 1 gives a tag ending ";=[2",
                        // which ChangeArraySize turns into ";=[3" and text "Lamp [3]".
                        int iOldSize = clsLIPGen.GetArraySize((string)tnProfile.Tag);
                        tnProfile.Tag = string.Concat(treeViewWork.Nodes[i].Tag, ";=[", iOldSize);
                        this.ChangeArraySize(tnProfile, number);
                        tnProfile.ImageIndex = treeViewWork.Nodes[i].ImageIndex;
                        // Old children are cleared so the copy below rebuilds them from the work
                        // tree, and so child j again sits at index j.
                        tnProfile.Nodes.Clear();
                    }
                    else if (number > 1 || iNewNodeIndex > -1)
                    {
                        // Once one array node has been added, iNewNodeIndex stays at 0, so every
                        // later profile in this click also becomes an array node even when number
                        // is 1.
                        if (iNewNodeIndex == -1) iNewNodeIndex = 0;
                        // Array names are limited to 14 characters to leave room for the " [n]"
                        // suffix.
                        if (sProfileName.Length > 14)
                        {
                            off_set = sProfileName.Length - 14;
                            sProfileName = sProfileName.Remove(14, off_set);
                        }
                        string sNodeName;
                        sNodeName = string.Format("{0} [{1}]", sProfileName, number);

                        this.treeViewPCD.Nodes.Add(sNodeName);
                        tnProfile = treeViewPCD.Nodes[treeViewPCD.Nodes.Count - 1];
                        // The count is appended as a ";=[n" field, the form ChangeArraySize and
                        // GetArraySize rely on.
                        tnProfile.Tag = string.Concat(treeViewWork.Nodes[i].Tag, ";=[", number);
                        tnProfile.ImageIndex = treeViewWork.Nodes[i].ImageIndex;
                    }
                    else
                    {
                        // Single-instance nodes keep the work tag unchanged and allow up to 16
                        // characters.
                        if (sProfileName.Length > 16)
                        {
                            off_set = sProfileName.Length - 16;
                            sProfileName = sProfileName.Remove(16, off_set);
                        }

                        treeViewPCD.Nodes.Add(sProfileName);
                        tnProfile = treeViewPCD.Nodes[treeViewPCD.Nodes.Count - 1];
                        tnProfile.Tag = treeViewWork.Nodes[i].Tag;
                        tnProfile.ImageIndex = treeViewWork.Nodes[i].ImageIndex;
                    }

                    for (j = 0; j < treeViewWork.Nodes[i].Nodes.Count; j++)
                    {
                        // Each level-1 text must contain at least one ';'. Only its first two
                        // fields are kept, joined as "a ; b", and a text without ';' throws and is
                        // caught below.
                        string[] tmpStr = treeViewWork.Nodes[i].Nodes[j].Text.Split(';');
                        sMessage = tmpStr[0] + " ; " + tmpStr[1];
                        tnProfile.Nodes.Add(sMessage);
                        tnProfile.Nodes[tnProfile.Nodes.Count - 1].Tag = treeViewWork.Nodes[i].Nodes[j].Tag;
                        tnProfile.Nodes[tnProfile.Nodes.Count - 1].ImageIndex = treeViewWork.Nodes[i].Nodes[j].ImageIndex;

                        for (k = 0; k < treeViewWork.Nodes[i].Nodes[j].Nodes.Count; k++)
                        {
                            sMessage = treeViewWork.Nodes[i].Nodes[j].Nodes[k].Text;
                            // tnProfile.Nodes[j] is the child just added, because the node was
                            // either new or cleared above.
                            tnProfile.Nodes[j].Nodes.Add(sMessage);
                            tnProfile.Nodes[j].Nodes[tnProfile.Nodes[j].Nodes.Count - 1].Tag = treeViewWork.Nodes[i].Nodes[j].Nodes[k].Tag;
                            tnProfile.Nodes[j].Nodes[tnProfile.Nodes[j].Nodes.Count - 1].ImageIndex = treeViewWork.Nodes[i].Nodes[j].Nodes[k].ImageIndex;
                        }
                    }
                }
                this.treeViewPCD.Show();
            }
            catch (XmlException xmlEx)
            {
                // Both handlers report the message and set bIsInError; no node added before the
                // failure is removed.
                MessageBox.Show(xmlEx.Message);
                bIsInError = true;
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
                bIsInError = true;
            }
        }

        private void btRemove_Click(object sender, System.EventArgs e)
        {
            // Removes number instances, 1 when the box is empty, from the selected root node.
            // Child nodes and untagged roots such as NodeObject are ignored.
            int number = 1;
            if (NumProfileTxt.Text.Length > 0) int.TryParse(NumProfileTxt.Text, out number);
            if (treeViewPCD.SelectedNode != null && treeViewPCD.SelectedNode.Tag != null && 
                treeViewPCD.SelectedNode.Parent == null)
            {
                int iOldSize = clsLIPGen.GetArraySize(treeViewPCD.SelectedNode.Tag.ToString());
                if (iOldSize > 1)
                {
                    // The count never drops below one: size 5 with number 7 changes by -4 to 1,
                    // while size 5 with number 2 gives 3. Nodes already at size 1 are left as they
                    // are.
                    if (iOldSize - number < 1) this.ChangeArraySize(treeViewPCD.SelectedNode, -1 * (iOldSize - 1));
                    else ChangeArraySize(treeViewPCD.SelectedNode, (number * -1));
                }
            }
        }

        /// <summary>
        /// multi is a signed change to the instance count that clsLIPGen.GetArraySize reads from
        /// the tag. A result of zero or less leaves both text and tag unchanged.
        /// </summary>
        private void ChangeArraySize(TreeNode treeNode, int multi)
        {
            if (treeNode != null)
            {
                String Profileitem;

                string sTag = treeNode.Tag.ToString();
                Profileitem = sTag; // combined profile;size
                string[] s = Profileitem.Split(';');
                string sOldNodeName = treeNode.Text;
                int oSize = clsLIPGen.GetArraySize(sTag);
                if (oSize + multi > 0)
                {
                    // Counts above one show as "Name [n]"; a count of one shows the bare name.
                    // GetProfileName first strips any old " [n]" suffix.
                    if (oSize + multi > 1) treeNode.Text = string.Format("{0} [{1}]",
                        this.GetProfileName(sOldNodeName), oSize + multi);
                    else treeNode.Text = this.GetProfileName(sOldNodeName);

                    bool bSearchSize = false;
                    StringBuilder sb = new StringBuilder();
                    sb.Append(s[0]);

                    // The first field is kept, each "=[" field is replaced with the new count, and
                    // the rest are copied in order. For example, "p;x;=[2" with multi 3 becomes
                    // "p;x;=[5".
                    for (int i = 1; i < s.Length; i++)
                    {
                        if (s[i].StartsWith("=["))
                        {
                            bSearchSize = true;
                            sb.AppendFormat(";=[{0}", oSize + multi);
                        }
                        else
                        {
                            sb.AppendFormat(";{0}", s[i]);
                        }
                    }
                    // A tag with no count field gets one appended, so later reads find it.
                    if (!bSearchSize)
                    {
                        sb.AppendFormat(";=[{0}", oSize + multi);
                    }
                    treeNode.Tag = sb.ToString();
                }
            }
        }

        private string CreateProgID(bool bModal)
        {
            string id;

            // Each of the eight boxes must hold exactly two characters; the content itself is not
            // checked. The ID is the eight parts joined by colons.
            if (textBox1.Text.Length == 2 && textBox2.Text.Length == 2 && textBox3.Text.Length == 2 && textBox4.Text.Length == 2 &&
                textBox5.Text.Length == 2 && textBox6.Text.Length == 2 && textBox7.Text.Length == 2 && textBox8.Text.Length == 2)
            {
                id = textBox1.Text + ":" + textBox2.Text + ":" + textBox3.Text + ":" + textBox4.Text + ":" +
                    textBox5.Text + ":" + textBox6.Text + ":" + textBox7.Text + ":" + textBox8.Text;
            }
            else
            {
                // Any box of another length resets all eight boxes to the default ID, and the
                // message appears only in modal use.
                if (bModal) MessageBox.Show("Set Prog ID, ID defaults to 9f:ff:ff:06:00:0a:9a:00", this.sAppTitle);
                textBox1.Text = "9f";
                textBox2.Text = "ff";
                textBox3.Text = "ff";
                textBox4.Text = "06";
                textBox5.Text = "00";
                textBox6.Text = "0a";
                textBox7.Text = "9a";
                textBox8.Text = "00";
                id = "9f:ff:ff:06:00:0a:9a:00";
            }
            return id;
        }

        private void CreateTargetButton_Click(object sender, System.EventArgs e)
        {
            if (sLipFile != null)
            {
                // Needs a loaded file path; otherwise a warning is shown and nothing is generated.
                SaveLipFile(sLipFile, true);
            }
            else MessageBox.Show(languageManager.GetMessage("@NOFILE"), this.sAppTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        private bool SaveLipFile(string sLip, bool bModal)
        {
            string id = CreateProgID(bModal);
            string ver = Name_tBox.Text;
            // The ID and node name are fixed first, and both go into generation and
            // StoreTargetNode.
            if (ver == null) ver = "PCD_node";
            cTargetStoreClass storeTarget = new cTargetStoreClass();

            // NodeModified is cleared here only if the node tree backup succeeds.
            if (storeTarget.BackupTarget(gPG5ProjFilepath)) NodeModified = false;
            bIsInError = false;

            // A build backup of the current file is taken before generation and deleted only when
            // makeLonIP_defs succeeds, so a failed build leaves it in the Backup folder.
            string sBackup = BackupFile(sLipFile, true);

            if (clsLIPGen.makeLonIP_defs(gPG5ProjFilepath, s5pcFile, treeViewPCD, id, ver, sConfiguratorVersion,
                true, bModal))
            {
                if (File.Exists(sBackup)) File.Delete(sBackup);
            }

            // Generation problems are read from an error file in the project folder, if present,
            // and shown in a non-modal viewer without stopping the steps below.
            string sError = Path.Combine(gPG5ProjFilepath, "LonIP_defs.err");
            if (File.Exists(sError))
            {
                using (TextReader tr = new StreamReader(sError))
                {
                    string sText = tr.ReadToEnd();
                    XmlView xmlDlg = new XmlView();
                    xmlDlg.SetText("File generation errors", sText, false);
                    xmlDlg.Show();
                }
            }

            storeTarget.StoreTargetNode(gPG5ProjFilepath, id, ver);

            // The generated files in the project folder are copied into LON\Target, replacing
            // earlier copies. File.Copy throws if a source is missing, and nothing here catches
            // that.
            File.Delete(gPG5ProjFilepath + "\\LON\\Target\\LonIP_defs.sy5");
            File.Copy(gPG5ProjFilepath + "\\LonIP_defs.sy5", gPG5ProjFilepath + "\\LON\\Target\\LonIP_defs.sy5");

            File.Delete(gPG5ProjFilepath + "\\LON\\Target\\__LonIP_config.lip");
            File.Copy(gPG5ProjFilepath + "\\__LonIP_config.lip", gPG5ProjFilepath + "\\LON\\Target\\__LonIP_config.lip");
            // The generated configuration also overwrites the caller's file.
            if (sLip != null)
            {
                File.Delete(sLip);
                File.Copy(gPG5ProjFilepath + "\\__LonIP_config.lip", sLip);
            }
            if (this.NodeModified) this.NodeModified = false;
            if (this.NodeConfigModified) this.NodeConfigModified = false;
            // Returns true whenever it runs to the end, whatever makeLonIP_defs reported.
            return true;
        }

        private void setNewNode()
        {
            if (treeViewPCD != null)
            {
                // Resets the node tree to one "NodeObject" root with seven fixed children, where
                // input and output icons follow the nvi/nvo prefixes. These nodes carry no Tag, so
                // btRemove_Click skips them, and cmnuDelete_Click refuses to delete the root.
                treeViewPCD.Nodes.Clear();
                treeViewPCD.Nodes.Add("NodeObject");
                treeViewPCD.Nodes[0].ImageIndex = Convert.ToInt32(eISel.eProfSel);
                treeViewPCD.Nodes[0].Nodes.Add("nviRequest");
                treeViewPCD.Nodes[0].Nodes[0].ImageIndex = Convert.ToInt32(eISel.eNviSel);
                treeViewPCD.Nodes[0].Nodes.Add("nvoStatus");
                treeViewPCD.Nodes[0].Nodes[1].ImageIndex = Convert.ToInt32(eISel.eNvoSel);
                treeViewPCD.Nodes[0].Nodes.Add("nviTimeSet");
                treeViewPCD.Nodes[0].Nodes[2].ImageIndex = Convert.ToInt32(eISel.eNviSel);
                treeViewPCD.Nodes[0].Nodes.Add("nvoAlarm2");
                treeViewPCD.Nodes[0].Nodes[3].ImageIndex = Convert.ToInt32(eISel.eNvoSel);
                treeViewPCD.Nodes[0].Nodes.Add("nviFileReq");
                treeViewPCD.Nodes[0].Nodes[4].ImageIndex = Convert.ToInt32(eISel.eNviSel);
                treeViewPCD.Nodes[0].Nodes.Add("nviFileStat");
                treeViewPCD.Nodes[0].Nodes[5].ImageIndex = Convert.ToInt32(eISel.eNviSel);
                treeViewPCD.Nodes[0].Nodes.Add("nviFilePos");
                treeViewPCD.Nodes[0].Nodes[6].ImageIndex = Convert.ToInt32(eISel.eNviSel);
            }
        }

        private void CreateNewNodeButton_Click(object sender, System.EventArgs e)
        {
            bIsInError = false;
            // Unsaved node changes are discarded only after the user confirms.
            if (NodeModified)
                if (MessageBox.Show(languageManager.GetMessage("@CLEARNODES"), this.sAppTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) return;
            NodeModified = false;
            setNewNode();
            this.treeViewPCD.Show();
            btRemove.Enabled = false;
        }

        private void GetNodeButton_Click(object sender, System.EventArgs e)
        {
            bIsInError = false;
            if (this.NodeModified)
            {
                if (MessageBox.Show(languageManager.GetMessage("@CLEARNODES"), this.sAppTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    return;
            }
            this.NodeModified = false;
            OpenFileDialog openFileDlog = new OpenFileDialog();
            openFileDlog.Filter = "Lon Node Description File (*.xml)|*.xml";
            openFileDlog.Title = "Load Node";
            openFileDlog.CheckFileExists = true;
            string sInitialDir = null;

            // The load dialog opens in the project's LON\Target folder, or in the temp folder when
            // no project path is set.
            if (gPG5ProjFilepath != null) sInitialDir = Path.Combine(gPG5ProjFilepath, "LON\\Target");
            else sInitialDir = Path.GetTempPath();

            openFileDlog.InitialDirectory = sInitialDir;
            if (openFileDlog.ShowDialog() == DialogResult.Cancel) return;

            this.setNewNode();
            cTargetStoreClass storeTarget = new cTargetStoreClass();
            // The tree is seeded first and then replaced by the restored one. The last root node
            // returned holds "id;name" metadata instead of a profile, and is removed and parsed.
            treeViewPCD = storeTarget.ReStoreTarget(treeViewPCD, gPG5ProjFilepath, openFileDlog.FileName,
                false);
            if (treeViewPCD != null)
            {
                string sNodeName = treeViewPCD.Nodes[treeViewPCD.Nodes.Count - 1].Text;
                treeViewPCD.Nodes.Remove(treeViewPCD.Nodes[treeViewPCD.Nodes.Count - 1]);
                string[] result = sNodeName.Split(';');
                string[] tmp_res = result[0].Split(':');
                // The ID needs at least eight colon-separated parts; for example,
                // "01:02:03:04:05:06:07:08;MyNode" fills the eight boxes and sets the name to
                // "MyNode".
                if (tmp_res.Length > 7)
                {
                    textBox1.Text = tmp_res[0];
                    textBox2.Text = tmp_res[1];
                    textBox3.Text = tmp_res[2];
                    textBox4.Text = tmp_res[3];
                    textBox5.Text = tmp_res[4];
                    textBox6.Text = tmp_res[5];
                    textBox7.Text = tmp_res[6];
                    textBox8.Text = tmp_res[7];
                }
                else
                {
                    MessageBox.Show(languageManager.GetMessage("@IDERROR"), this.sAppTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                // result[1] assumes the metadata text contained a ';'.
                Name_tBox.Text = result[1];
                treeViewPCD.Show();
            }
        }//getNodeButton

        private void GetLastNode()
        {
            if (gPG5ProjFilepath != null)
            {
                this.setNewNode();

                cTargetStoreClass storeTarget = new cTargetStoreClass();
                // A null file name with true restores the last stored node for the project.
                // Nothing happens without a project path.
                treeViewPCD = storeTarget.ReStoreTarget(treeViewPCD, gPG5ProjFilepath, null, true);
                if (treeViewPCD != null)
                {
                    string sNodeName = treeViewPCD.Nodes[treeViewPCD.Nodes.Count - 1].Text;
                    // When the last root is still the seeded NodeObject, no metadata node was
                    // returned, so nothing is removed.
                    if (string.Compare(sNodeName, "NodeObject", StringComparison.OrdinalIgnoreCase) != 0)
                    { 
                        treeViewPCD.Nodes.Remove(treeViewPCD.Nodes[treeViewPCD.Nodes.Count - 1]);
                    }
                    // Metadata text beginning with "Error" is not parsed, and the ID and name
                    // boxes keep their values.
                    if (!sNodeName.StartsWith("Error"))
                    {
                        string[] result = sNodeName.Split(';');
                        string[] tmp_res = result[0].Split(':');
                        if (tmp_res.Length > 7)
                        {
                            textBox1.Text = tmp_res[0];
                            textBox2.Text = tmp_res[1];
                            textBox3.Text = tmp_res[2];
                            textBox4.Text = tmp_res[3];
                            textBox5.Text = tmp_res[4];
                            textBox6.Text = tmp_res[5];
                            textBox7.Text = tmp_res[6];
                            textBox8.Text = tmp_res[7];
                        }
                        if (result.Length > 1)
                        {
                            Name_tBox.Text = result[1];
                        }
                    }
                    treeViewPCD.Show();
                }
                // Both modified flags are cleared after restoring, even when nothing was parsed.
                NodeModified = false;
                NodeConfigModified = false;
            }
        }

        private void StoreNodeButton_Click(object sender, System.EventArgs e)
        {
            bIsInError = false;
            cTargetStoreClass storeTarget = new cTargetStoreClass();

            // Only a successful backup is confirmed to the user; a failure shows nothing.
            if (storeTarget.BackupTarget(gPG5ProjFilepath)) MessageBox.Show(languageManager.GetMessage("@BACKUP"), this.sAppTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        //------------------------------------------------------------------------------
        public int PG5Messaging_IsDeviceWnd(string sPath)
        {
            // Always answers 0 to the host.
            return 0;
        }
        //------------------------------------------------------------------------------
        public int PG5Messaging_IsFileOpen(string sFilePath)
        {
            // Returns 1 only when the queried path equals the loaded file path, ignoring case.
            if (string.Compare(sFilePath, sLipFile, StringComparison.OrdinalIgnoreCase) == 0) return 1;
            return 0;
        }
        //------------------------------------------------------------------------------
        public int PG5Messaging_AnyChangedFiles()
        {
            // Only NodeModified is reported; ProfileModified does not count as a changed file
            // here.
            if (!NodeModified) return 0;
            return 1;
        }
        //------------------------------------------------------------------------------
        public int PG5Messaging_SaveModifiedFiles()
        {
            // Returns SaveFiles' result unchanged to the host.
            return SaveFiles();
        }
        //------------------------------------------------------------------------------
        private WindowMessageResult CloseRequestEventHandler(Object sender, MessageFromSPMEventArg args)
        {
            // bClosing keeps a close request that arrives during closing from calling Close again;
            // the host always gets OK.
            if (!bClosing)
                this.Close();
            return WindowMessageResult.OK;
        }

        public void LoadSettings()
        {
            // A missing option file keeps the current Settings; read or deserialization errors are
            // not caught here.
            if (OptionFile != null && File.Exists(OptionFile))
            {
                XmlSerializer SerializerObj = new XmlSerializer(typeof(EditorSettings));

                using (TextReader tr = new StreamReader(OptionFile))
                {
                    Settings = (EditorSettings)SerializerObj.Deserialize(tr);
                }
            }
            // Settings is never left null after this call.
            if (Settings == null)
            {
                Settings = new EditorSettings();
            }
        }

        public void SaveSettings()
        {
            if (OptionFile != null)
            {
                // Any error while writing is ignored, and the settings are simply not persisted.
                try
                {
                    XmlSerializer SerializerObj = new XmlSerializer(typeof(EditorSettings));

                    using (TextWriter tw = new StreamWriter(OptionFile))
                    {
                        SerializerObj.Serialize(tw, Settings);
                    }
                }
                catch
                {
                }
            }
        }

        private void cmnuDelete_Click(object sender, EventArgs e)
        {
            TreeNode node = treeViewPCD.SelectedNode;

            // A selected child or grandchild is mapped to its root profile, so the whole profile
            // is deleted. The context menu disables this item when nothing is selected, since
            // node.Level needs a selection.
            switch (node.Level)
            {
                case 1: node = treeViewPCD.Nodes[node.Parent.Index]; break;
                case 2: node = treeViewPCD.Nodes[node.Parent.Parent.Index]; break;
            }

            // The fixed NodeObject root cannot be deleted, and neither can its children, because
            // they map to it.
            if (node != null && string.Compare(node.Text, "NodeObject", StringComparison.OrdinalIgnoreCase) == 0)
            {
                MessageBox.Show(languageManager.GetMessage("@NODEOBJECTDELETE"), "Delete Node", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            
            if (node !=  null && MessageBox.Show("Do you want to remove the Node '" + node.Text + "' ?", 
                "Delete Node", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                node.Remove();
                // Deletion marks the node tree modified, which PG5Messaging_AnyChangedFiles
                // reports.
                NodeModified = true;
            }
        }

        private void cmNode_Opening(object sender, CancelEventArgs e)
        {
            cmnuDelete.Enabled = treeViewPCD.SelectedNode != null;
            // Properties is offered only for level-1 entries of profiles other than NodeObject.
            propertiesToolStripMenuItem.Enabled = treeViewPCD.SelectedNode != null && 
                treeViewPCD.SelectedNode.Level == 1 && 
                string.Compare(treeViewPCD.SelectedNode.Parent.Text, "NodeObject", StringComparison.OrdinalIgnoreCase) != 0;

        }

        private void MainDialogue_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // Help file and language are set on every request before the "MainForm" topic is
            // shown.
            helpMan.HelpFiles = ElveRo.PG5.LonIP_Configurator.Properties.Settings.Default.HelpFile;
            helpMan.Language = this.languageManager.CurrentLanguage;
            helpMan.ShowTopic(this, "MainForm");
        }

        private void expandAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Expand and collapse act on the work tree, not the node tree.
            this.treeViewWork.ExpandAll();
        }

        private void collapseAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.treeViewWork.CollapseAll();
        }

        private void btHideInput_Click(object sender, EventArgs e)
        {

        }
	}
}
