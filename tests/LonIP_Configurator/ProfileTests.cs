/*
 * Drives the LonIP configurator's main dialog through Window. Each action is its event handler
 * called by name with Window.Call, and w.Answer is set before any action that opens a dialog, to
 * fill that dialog or pick its result. Each test builds a project with Window.NewProject and runs
 * inside Window.Run. The helpers build on each other: Load fills the source tree from a resource
 * file, and CopySampleProfile copies the sample profile from it into the work tree.
 * GenerateSampleNode saves that profile, adds it twice to the node and generates the target files,
 * which the last test compiles with LonIPCompiler.exe.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ElveRo.PG5.LonIP_Configurator;
using Xunit;

namespace Suite.Tests.LonIP_Configurator
{
    /// <summary>Resources, profiles, nodes, and generating the .lip.</summary>
    public class ProfileTests
    {
        /// <summary>
        /// The .lip, .pcd and .5pc paths for Node1 in the project folder, the three arguments each
        /// window is created with.
        /// </summary>
        internal static string[] Args(string sDir)
        {
            return new[] { Path.Combine(sDir, "Node1.lip"), Path.Combine(sDir, "Node1.pcd"), Path.Combine(sDir, "Node1.5pc") };
        }

        internal static string Resource(string sDir, string sFile)
        {
            return Path.Combine(sDir, "Resource", "0000000000000000-0", sFile);
        }

        static void Click(Window w, string sHandler)
        {
            // Handlers get a null sender and EventArgs.Empty, so Call finds them by their
            // two-parameter signature.
            Window.Call(w.Form, sHandler, null, EventArgs.Empty);
        }

        /// <summary>Loads a resource file as the Load Resource button does once its file is chosen.</summary>
        internal static void Load(Window w, string sFile)
        {
            // LoadLonMarkXML is called directly with the path, so no file dialog is involved.
            Window.Call(w.Form, "LoadLonMarkXML", sFile);
        }

        static TreeView Tree(Window w, string sName)
        {
            return Window.Get<TreeView>(w.Form, sName);
        }

        /// <summary>Loads the sample functional profile and copies it into the profile; the SNVT_xxx member takes SNVT_temp_p.</summary>
        internal static void CopySampleProfile(Window w, string sDir)
        {
            Load(w, Resource(sDir, "fpt.xml"));
            TreeView source = Tree(w, "treeViewInXML");
            // A left single click at 40,5 on the first source node, given before the copy button
            // as a user would give it.
            Window.Call(w.Form, "treeViewInXML_NodeMouseClick", source, new TreeNodeMouseClickEventArgs(source.Nodes[0], MouseButtons.Left, 1, 40, 5));
            // Set before the copy click, since the copy opens the dialog. The answer returns
            // whatever result buttonSelType_Click left on the form.
            w.Answer = f =>
            {
                Window.Get<ListBox>(f, "nvt_listBox").SelectedItem = "SNVT_temp_p";
                Window.Call(f, "buttonSelType_Click", null, EventArgs.Empty);
                return f.DialogResult;
            };
            Click(w, "FormCpyButton_Click");
        }

        /// <summary>The sample profile stored (as the project manager's save request stores it), added twice to the node and generated.</summary>
        internal static void GenerateSampleNode(Window w, string sDir)
        {
            CopySampleProfile(w, sDir);
            // Every dialog that the save, add or generate steps open is answered OK.
            w.Answer = f => DialogResult.OK;
            w.Form.PG5Messaging_SaveModifiedFiles();
            // 2 is the number of copies SetTargetProfile adds, later shown as tempSensor [2].
            Window.Get<TextBox>(w.Form, "NumProfileTxt").Text = "2";
            Click(w, "SetTargetProfile_Click");
            // Generating writes the LON tmp and Target files and LonIP_defs.sy5 that
            // GeneratedLipCompilesIntoA5lp checks.
            Click(w, "CreateTargetButton_Click");
        }

        [Fact]
        public void ResourceLoadsIntoTheSourceTreeIsSearchedAndShown()
        {
            Window.Run(() =>
            {
                string sDir = Window.NewProject();
                using (Window w = new Window(Args(sDir)))
                {
                    Load(w, Resource(sDir, "fpt.xml"));
                    TreeView source = Tree(w, "treeViewInXML");
                    Assert.Equal("SFPTtempSensor", source.Nodes[0].Text);
                    // Member texts are the name, padding, the index and the type. The network
                    // variables carry #1 and #2 and the property a plain 1, and the SNVT_xxx
                    // member is still untyped in the source.
                    Assert.Equal(new[] { "nvoTemp     ;#1, SNVT_temp_p", "nviSetpoint     ;#2, SNVT_xxx", "nciMaxSendTime     ;1, SCPTmaxSendTime" },
                        source.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));

                    // Setting the filter text alone selects the first matching member. btNext then
                    // moves to the next match, nviSetpoint, since nciMaxSendTime holds no nv.
                    Window.Get<TextBox>(w.Form, "txFilter").Text = "nv";
                    Assert.Same(source.Nodes[0].Nodes[0], source.SelectedNode);
                    Click(w, "btNext_Click");
                    Assert.Same(source.Nodes[0].Nodes[1], source.SelectedNode);
                    Click(w, "collapseAllSource_Click");
                    Assert.False(source.Nodes[0].IsExpanded);

                    // A type file replaces the source tree, whose roots are then the two types
                    // instead of a profile.
                    Load(w, Resource(sDir, "nvs.xml"));
                    Assert.Equal(new[] { "SNVT_temp_p", "SNVT_count" }, source.Nodes.Cast<TreeNode>().Select(n => n.Text));
                    source.SelectedNode = source.Nodes[0];
                    // The source view leaves an XmlView open after the handler returns, titled
                    // with the selected node and holding its XML.
                    Click(w, "sourceToolStripMenuItem_Click");
                    Form view = Application.OpenForms.Cast<Form>().Single(f => f.GetType().Name == "XmlView");
                    Assert.Equal("SNVT_temp_p", view.Text);
                    Assert.Contains("<p-name>SNVT_temp_p</p-name>", Window.Get<TextBox>(view, "textView").Text);
                }
            });
        }

        [Fact]
        public void CopiedMembersAreMappedToRegistersAndAskForTypeAndCP()
        {
            Window.Run(() =>
            {
                string sDir = Window.NewProject();
                using (Window w = new Window(Args(sDir)))
                {
                    CopySampleProfile(w, sDir);
                    // The work tree is reached directly on w.Form, and its first root is the
                    // copied profile.
                    TreeNode profile = w.Form.treeViewWork.Nodes[0];
                    Assert.Equal("SFPTtempSensor", profile.Text);
                    // After the copy, the SNVT_xxx member carries the type chosen in the dialog.
                    Assert.Equal("nviSetpoint     ;#2, SNVT_temp_p", profile.Nodes[1].Text);
                    Assert.Equal("temp_p:R;signed long 1 bit=0.01", profile.Nodes[0].Nodes[0].Text);
                    Assert.Equal("B=2;S=1", profile.Nodes[0].Nodes[0].Tag);
                    Assert.Equal("B=1;S=1", profile.Nodes[2].Nodes[0].Tag);

                    Load(w, Resource(sDir, "cps.xml"));
                    TreeView source = Tree(w, "treeViewInXML");
                    // The same click-then-copy on a property from cps.xml opens cpDefForm instead
                    // of the type dialog.
                    Window.Call(w.Form, "treeViewInXML_NodeMouseClick", source, new TreeNodeMouseClickEventArgs(source.Nodes[0], MouseButtons.Left, 1, 40, 5));
                    w.Answer = f =>
                    {
                        cpDefForm cp = (cpDefForm)f;
                        cp.textBoxName.Text = "nciMinSendTime";
                        // The applies list items keep the padding of the member texts, so the item
                        // is selected with its trailing spaces.
                        cp.listBoxApplies.SelectedItem = "nviSetpoint     ";
                        // OK_button_Click runs inside the Answer callback, and the DialogResult it
                        // leaves is returned.
                        Window.Call(f, "OK_button_Click", null, EventArgs.Empty);
                        return f.DialogResult;
                    };
                    Click(w, "FormCpyButton_Click");
                    // The collected messages are the failure text, so a refused copy shows why.
                    Assert.True(profile.Nodes.Count == 4, string.Join("\n", w.Messages));
                    Assert.Equal("nciMinSendTime   ; 2, SCPTmaxSendTime", profile.Nodes[3].Text);
                    // The Tag records ap=nviSetpoint and sz=2 for the new property.
                    Assert.Contains(";ap=nviSetpoint;sz=2;", (string)profile.Nodes[3].Tag);
                }
            });
        }

        [Fact]
        public void ProfilesAreStoredRenewedLoadedAndSwapped()
        {
            Window.Run(() =>
            {
                string sDir = Window.NewProject();
                // _Backup.xml under LON/Profiles is the file the save writes the work profile to.
                string sProfile = Path.Combine(sDir, "LON", "Profiles", "_Backup.xml");
                using (Window w = new Window(Args(sDir)))
                {
                    CopySampleProfile(w, sDir);
                    w.Answer = f => DialogResult.OK;
                    w.Form.PG5Messaging_SaveModifiedFiles();
                    Assert.Contains("<fpt id=\"SFPTtempSensor\"", File.ReadAllText(sProfile));
                    // Saving clears ProfileModified.
                    Assert.False(w.Form.ProfileModified);

                    // A new profile replaces the work tree with an empty UFPTdefaultName.
                    Click(w, "CreateNewProfButton_Click");
                    Assert.Equal("UFPTdefaultName", w.Form.treeViewWork.Nodes[0].Text);
                    Assert.Empty(w.Form.treeViewWork.Nodes[0].Nodes);

                    // LoadProfile reads the saved file back, and the three members return in their
                    // saved order.
                    Window.Call(w.Form, "LoadProfile", sProfile);
                    TreeNode profile = w.Form.treeViewWork.Nodes[0];
                    Assert.Equal("SFPTtempSensor", profile.Text);
                    Assert.Equal(3, profile.Nodes.Count);
                    Assert.StartsWith("nvoTemp", profile.Nodes[0].Text);

                    w.Answer = f => DialogResult.OK;
                    // Swapping exchanges nvo and nvi in both member names and marks the profile
                    // modified; the next save writes the new names.
                    Click(w, "SwapNvDirButton_Click");
                    Assert.StartsWith("nviTemp", profile.Nodes[0].Text);
                    Assert.StartsWith("nvoSetpoint", profile.Nodes[1].Text);
                    Assert.True(w.Form.ProfileModified);
                    w.Form.PG5Messaging_SaveModifiedFiles();
                    Assert.False(w.Form.ProfileModified);
                    Assert.Contains("<f-nv id=\"nviTemp\"", File.ReadAllText(sProfile));
                }
            });
        }

        [Fact]
        public void ProfileTreeEditsAreCheckedAndABadSymbolNameIsRefused()
        {
            Window.Run(() =>
            {
                string sDir = Window.NewProject();
                using (Window w = new Window(Args(sDir)))
                {
                    CopySampleProfile(w, sDir);
                    TreeView work = w.Form.treeViewWork;
                    TreeNode profile = work.Nodes[0];

                    bool bTried = false;
                    // bTried lets only the first pfDefForm be filled with the bad name; every
                    // later call gets Cancel, so after the refusal the dialog is closed. Other
                    // dialogs get OK.
                    w.Answer = f =>
                    {
                        if (!(f is pfDefForm))
                            return DialogResult.OK;
                        if (bTried)
                            return DialogResult.Cancel;
                        bTried = true;
                        Window.Get<TextBox>(f, "profName_textBox").Text = "SFPT1Sensor";
                        // BeginInvoke queues the OK click to run after Answer returns, inside the
                        // dialog's own message loop, and returning None keeps the dialog open for
                        // it.
                        f.BeginInvoke((Action)(() => Window.Call(f, "OK_button_Click", null, EventArgs.Empty)));
                        return DialogResult.None;
                    };
                    // ShowProperties on the profile node opens pfDefForm; the refusal arrives as a
                    // message, and the profile keeps its name.
                    Window.Call(w.Form, "ShowProperties", profile, work, false);
                    Assert.Contains("The profile name must start with a letter or _.", w.Messages);
                    Assert.Equal("SFPTtempSensor", profile.Text);

                    work.SelectedNode = profile.Nodes[1];
                    Click(w, "moveUpToolStripMenuItem_Click");
                    // Moving renumbers the indexes to the new order, and the texts come back
                    // without the padding spaces.
                    Assert.StartsWith("nviSetpoint;#1", profile.Nodes[0].Text);
                    Assert.StartsWith("nvoTemp;#2", profile.Nodes[1].Text);
                    Click(w, "moveDownToolStripMenuItem_Click");
                    Assert.StartsWith("nviSetpoint;#2", profile.Nodes[1].Text);
                    // An index set by hand to 5 is put back to 1 by aligning, once its question is
                    // answered Yes.
                    profile.Nodes[0].Text = "nvoTemp;#5,SNVT_temp_p";
                    w.Answer = f => DialogResult.Yes;
                    Click(w, "alignIndexesToolStripMenuItem_Click");
                    Assert.StartsWith("nvoTemp;#1", profile.Nodes[0].Text);

                    work.SelectedNode = profile.Nodes[2];
                    Click(w, "mnuiAssignResource_Click");
                    // Assigning a resource to the property switches its icon to eCfg.
                    Assert.Equal((int)MainDialogue.eISel.eCfg, profile.Nodes[2].ImageIndex);

                    string sList = null;
                    // Records the type of the dialog the delete opens.
                    w.Answer = f => { sList = f.GetType().Name; return DialogResult.Yes; };
                    work.SelectedNode = profile.Nodes[0];
                    Click(w, "deleteToolStripMenuItem_Click");
                    // nvoTemp is the member the property applies to, so its delete lists that
                    // property in CPList. With Yes, the property goes too, and only nviSetpoint
                    // remains.
                    Assert.Equal("CPList", sList);
                    Assert.Equal(new[] { "nviSetpoint;#1,SNVT_temp_p" }, profile.Nodes.Cast<TreeNode>().Select(n => n.Text));

                    Click(w, "lipSourceToolStripMenuItem_Click");
                    Form view = Application.OpenForms.Cast<Form>().Single(f => f.GetType().Name == "XmlView");
                    // The .lip view is titled with the form's sLipFile.
                    Assert.Equal(w.Form.sLipFile, view.Text);
                }
            });
        }

        [Fact]
        public void NodeTakesTheProfileTimesAndIsBackedUpLoadedAndEdited()
        {
            Window.Run(() =>
            {
                string sDir = Window.NewProject();
                using (Window w = new Window(Args(sDir)))
                {
                    GenerateSampleNode(w, sDir);
                    TreeView node = Tree(w, "treeViewPCD");
                    // The two copies show as one node, tempSensor [2], after NodeObject.
                    Assert.Equal(new[] { "NodeObject", "tempSensor [2]" }, node.Nodes.Cast<TreeNode>().Select(n => n.Text));
                    Assert.Equal("9f", Window.Get<TextBox>(w.Form, "textBox1").Text);
                    // With textBox3 emptied, CreateProgID(true) falls back to a default id and
                    // reports it in a message.
                    Window.Get<TextBox>(w.Form, "textBox3").Text = "";
                    Assert.Equal("9f:ff:ff:06:00:0a:9a:00", Window.Call(w.Form, "CreateProgID", true));
                    Assert.Contains("Set Prog ID, ID defaults to 9f:ff:ff:06:00:0a:9a:00", w.Messages);

                    node.SelectedNode = node.Nodes[1];
                    Window.Get<TextBox>(w.Form, "NumProfileTxt").Text = "1";
                    // Removing with 1 in NumProfileTxt leaves one copy, shown without a count.
                    Click(w, "btRemove_Click");
                    Assert.Equal("tempSensor", node.Nodes[1].Text);

                    w.Answer = f => DialogResult.OK;
                    System.Threading.Thread.Sleep(1100); // the backups are named by the second
                    // Backing up reports itself in a message, which is answered OK.
                    Click(w, "StoreNodeButton_Click");
                    Assert.Contains("The node has been backed up.", w.Messages);

                    w.Answer = f => DialogResult.Yes;
                    // A new node, once confirmed with Yes, holds only NodeObject.
                    Click(w, "CreateNewNodeButton_Click");
                    Assert.Equal(new[] { "NodeObject" }, node.Nodes.Cast<TreeNode>().Select(n => n.Text));

                    // GetLastNode loads a stored node back, which shows tempSensor [2] again.
                    Window.Call(w.Form, "GetLastNode");
                    // The tree field is read again after the reload, before any assertion on it.
                    node = Tree(w, "treeViewPCD");
                    Assert.Equal(new[] { "NodeObject", "tempSensor [2]" }, node.Nodes.Cast<TreeNode>().Select(n => n.Text));
                    Assert.Equal("00", Window.Get<TextBox>(w.Form, "textBox8").Text);

                    string sDialog = null;
                    // Cancel closes the member dialog unchanged; only its type name is recorded.
                    w.Answer = f => { sDialog = f.GetType().Name; return DialogResult.Cancel; };
                    node.SelectedNode = node.Nodes[1].Nodes[0];
                    Click(w, "propertiesToolStripMenuItem_Click");
                    Assert.Equal("nvDefForm", sDialog);

                    w.Answer = f => DialogResult.Yes;
                    node.SelectedNode = node.Nodes[1];
                    // Deleting the profile node, confirmed with Yes, leaves only NodeObject.
                    Click(w, "cmnuDelete_Click");
                    Assert.Equal(new[] { "NodeObject" }, node.Nodes.Cast<TreeNode>().Select(n => n.Text));
                }
            });
        }

        [Fact]
        public void ACpWithoutAppliesLoads()
        {
            Window.Run(() =>
            {
                string sDir = Window.NewProject();
                string sFpt = Resource(sDir, "fpt.xml");
                // Removing the applies element leaves the property bound to no member.
                File.WriteAllText(sFpt, File.ReadAllText(sFpt).Replace("<applies>nvoTemp</applies>", ""));
                using (Window w = new Window(Args(sDir)))
                {
                    Load(w, sFpt);
                    // bIsInError is static on MainDialogue, so it is read from the class rather
                    // than the window.
                    Assert.False(MainDialogue.bIsInError);
                    Assert.StartsWith("nciMaxSendTime", Tree(w, "treeViewInXML").Nodes[0].Nodes[2].Text);
                }
            });
        }

        [Fact]
        public void ReloadedNodeKeepsItsCpMemberAndAnEmptyProfileListLeavesIt()
        {
            Window.Run(() =>
            {
                string sDir = Window.NewProject();
                using (Window w = new Window(Args(sDir)))
                {
                    GenerateSampleNode(w, sDir);
                    Window.Call(w.Form, "GetLastNode");
                    TreeView node = Tree(w, "treeViewPCD");
                    // The reloaded node keeps the property as the third member under the profile.
                    Assert.Equal("nciMaxSendTime;1,SCPTmaxSendTime", node.Nodes[1].Nodes[2].Text);

                    // With the work tree emptied, SetTargetProfile finds no profile to add and
                    // leaves the node as it was.
                    w.Form.treeViewWork.Nodes.Clear();
                    Click(w, "SetTargetProfile_Click");
                    Assert.Equal(new[] { "NodeObject", "tempSensor [2]" }, node.Nodes.Cast<TreeNode>().Select(n => n.Text));
                }
            });
        }

        [Fact]
        public void GeneratedLipCompilesIntoA5lp()
        {
            Window.Run(() =>
            {
                string sDir = Window.NewProject();
                // The window is disposed before the files are checked, so these are the files left
                // after it closes.
                using (Window w = new Window(Args(sDir)))
                    GenerateSampleNode(w, sDir);
                Assert.True(File.Exists(Path.Combine(sDir, "LON", "tmp", "NVD.xml")));
                Assert.True(File.Exists(Path.Combine(sDir, "LON", "Target", "__LonIP_config.lip")));
                string sSy5 = File.ReadAllText(Path.Combine(sDir, "LonIP_defs.sy5"));
                // Each generated symbol is an EXTN line in LonIP_defs.sy5.
                Assert.Contains("EXTN  LONIP.tempSensor_1.nvoTemp.temp_p", sSy5);

                // the symbols of the program built with LonIP_defs.sy5, as the assembler gives them
                int iAddress = 100;
                // Builds a .pcd from those lines: EXTN  LONIP.tempSensor_1.nvoTemp.temp_p becomes
                // LONIP.tempSensor_1.nvoTemp.temp_p R n PUBLIC. Names ending in ServicePin,
                // ServiceLed or WinkActive get F. ToArray runs the deferred query once, so
                // iAddress counts up from 100 in line order without gaps.
                File.WriteAllLines(Path.Combine(sDir, "Node1.pcd"), sSy5.Split('\n').Where(l => l.Trim().StartsWith("EXTN"))
                    .Select(l => l.Trim().Substring(4).Trim()).Distinct()
                    .Select(n => n + (n.EndsWith("ServicePin") || n.EndsWith("ServiceLed") || n.EndsWith("WinkActive") ? " F " : " R ") + iAddress++ + " PUBLIC").ToArray());
                string sOut;
                // Node1.lip is compiled against the schema, so the generated file must pass it,
                // and a non-empty .5lp is expected.
                Assert.Equal(0, Programs.Run("LonIPCompiler.exe", sDir, out sOut, "Node1.lip", "Node1.pcd", Path.Combine(Programs.Bin, "LonIP_config.xsd")));
                Assert.True(new FileInfo(Path.Combine(sDir, "Node1.5lp")).Length > 0);
            });
        }
    }
}
