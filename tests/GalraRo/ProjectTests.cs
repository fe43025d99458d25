/*
 * Drives the GalraRo main form through its menu and event handlers, each test starting from a
 * fresh sample project made by Window.NewProject, then checks the device tree, the property list,
 * the collected messages and the files written. Any dialog a handler opens is filled by the
 * Editor's Edit callback, which the test sets before the menu call that opens it, and e.Reply
 * picks the result given to questions. Tree nodes are found by their displayed text, which joins a
 * name and a bracketed address such as "Valve [AO 1]". File dialogs are answered by typing a path
 * into their name box and clicking a button.
 */
using System;
using System.Data.Odbc;
using System.IO;
using System.Windows.Forms;
using Suite.Tests.DrataVan;
using Xunit;

namespace Suite.Tests.GalraRo
{
    /// <summary>Projects, devices, objects, presets, configuration, view, import and export, merge.</summary>
    public class ProjectTests
    {
        /// <summary>
        /// Resolves a test file under the bin folder's data/GalraRo, e.g. Data("controller.bnt")
        /// gives Bin/data/GalraRo/controller.bnt.
        /// </summary>
        static string Data(string sName) { return Path.Combine(Programs.Bin, "data", "GalraRo", sName); }

        /// <summary>
        /// Invokes the main form's handler by name with a null sender and empty event arguments, as
        /// a menu click would, so the menu item itself never has to be found.
        /// </summary>
        static void Menu(Window w, string sHandler) { Window.Call(w.Form, sHandler, null, EventArgs.Empty); }

        static TreeView Tree(Window w) { return Window.Get<TreeView>(w.Form, "tv_Device"); }

        /// <summary>
        /// Keeps node order, so sort and filter tests can compare whole arrays; an empty collection
        /// gives an empty array.
        /// </summary>
        static string[] Texts(TreeNodeCollection nodes)
        {
            string[] texts = new string[nodes.Count];
            for (int i = 0; i < texts.Length; i++)
                texts[i] = nodes[i].Text;
            return texts;
        }

        /// <summary>
        /// Searches only two levels, devices and their direct objects; when several nodes share the
        /// text the last one wins, and with no match the selection stays as it was.
        /// </summary>
        static void Select(Window w, string sText)
        {
            foreach (TreeNode dev in Tree(w).Nodes)
            {
                if (dev.Text == sText)
                    Tree(w).SelectedNode = dev;
                foreach (TreeNode obj in dev.Nodes)
                    if (obj.Text == sText)
                        Tree(w).SelectedNode = obj;
            }
        }

        /// <summary>Answers a file dialog with the path, by its button (Open or Save).</summary>
        static void FileDialog(Form f, string sPath, string sButton)
        {
            // The name box is the ComboBox of exactly that type whose text has no "*", so a box
            // showing a pattern such as "*.bnt" is passed over.
            Editor.Find<ComboBox>(f, c => c.GetType() == typeof(ComboBox) && !c.Text.Contains("*")).Text = sPath;
            Editor.Click(f, sButton);
        }

        /// <summary>
        /// Makes a project through frmNewDevice, saves it under a new name and checks what the save
        /// leaves on disk: the project file, a .txt listing of the same name and an EDE CSV in a
        /// doc folder; then reopens the sample, edits a property and saves it in place.
        /// </summary>
        [Fact]
        public void NewOpenSaveAndSaveAsWriteTheProjectItsEdeAndTextExports()
        {
            string sPrj = Window.NewProject();
            // The Save As target sits beside the sample project, so both share the doc folder
            // checked below.
            string sNew = Path.Combine(Path.GetDirectoryName(sPrj), "hall.bnt");
            using (Window w = new Window(f => DialogResult.None, sPrj))
            using (Editor e = new Editor())
            {
                // One callback serves both dialogs of this part: frmNewDevice is filled in, and
                // any other form is taken to be the save dialog.
                e.Edit = f =>
                {
                    if (f is global::GalraRo.frmNewDevice)
                    {
                        ((global::GalraRo.frmNewDevice)f).tb_Name.Text = "Hall";
                        ((global::GalraRo.frmNewDevice)f).ud_ID.Value = 300;
                    }
                    else
                        FileDialog(f, sNew, "Save");
                };
                Menu(w, "mi_New_Click");
                Assert.Equal(new[] { "Hall [DEV 300]" }, Texts(Tree(w).Nodes));
                Menu(w, "mi_SaveAs_Click");
                // Carriage returns are stripped so the check holds whichever line ending the file
                // uses.
                Assert.Contains("[DEV 300]\nobject-name = Hall", File.ReadAllText(sNew).Replace("\r", ""));
                Assert.StartsWith("Device Hall (Device, DEV 300)", File.ReadAllText(Path.ChangeExtension(sNew, ".txt")));
                // This EDE file is named with _V1_EDE, while the sample project's, checked below,
                // is named with _V2_2_EDE.
                Assert.Contains("Hall;300;Hall;8;300", File.ReadAllText(Path.Combine(Path.GetDirectoryName(sNew), "doc", "hall_V1_EDE.csv")));

                e.Edit = f => FileDialog(f, sPrj, "Open");
                Menu(w, "mi_Open_Click");
                Assert.Equal("Plant [DEV 100]", Tree(w).Nodes[0].Text);
                // The double-click handler edits the selected list item, so only "location" is
                // selected; its edit dialog gets the new value in its first TextBox.
                e.Edit = f => Editor.Find<TextBox>(f, x => true).Text = "Main building";
                foreach (ListViewItem item in Window.Get<ListView>(w.Form, "lv_Properties").Items)
                    item.Selected = item.Text == "location";
                Window.Call(w.Form, "lv_Properties_DoubleClick", null, EventArgs.Empty);
                // Save writes back to the file last opened, sPrj, not to sNew.
                Menu(w, "mi_Save_Click");
                Assert.Contains("location = Main building", File.ReadAllText(sPrj));
                Assert.Contains("    location = Main building", File.ReadAllText(Path.ChangeExtension(sPrj, ".txt")));
                Assert.Contains("Plant.Temp_Room;100;Temp_Room;0;1;Room temperature;21.5", File.ReadAllText(Path.Combine(Path.GetDirectoryName(sPrj), "doc", "plant_V2_2_EDE.csv")));
            }
        }

        /// <summary>
        /// Creates a batch of objects and a client device, checks that an object with no type, a
        /// clashing name and an empty device name are refused, then renames, deletes and describes,
        /// and checks the saved file.
        /// </summary>
        [Fact]
        public void DevicesAndObjectsAreMadeEditedAndDeletedAndClashesAreRefused()
        {
            string sPrj = Window.NewProject();
            using (Window w = new Window(f => DialogResult.None, sPrj))
            using (Editor e = new Editor())
            {
                Select(w, "Plant [DEV 100]");
                e.Edit = f =>
                {
                    var n = (global::GalraRo.frmNewObject)f;
                    n.cb_ObjType.SelectedIndex = 1;   // Analog Output
                    // No preset is chosen, so the objects take only the values set here.
                    n.cb_Mask.SelectedIndex = -1;
                    // With the placeholder replaced by the instance number, 3 objects starting at
                    // 10 with step 5 get instances 10, 15 and 20, which is the expected list
                    // below.
                    n.tb_Name.Text = "Damper_{0}";
                    n.ud_ObjCount.Value = 3;
                    n.ud_StartInstanz.Value = 10;
                    n.ud_Increment.Value = 5;
                };
                Menu(w, "mi_Object_New_Click");
                // FindAll keeps only the new nodes, since the sample's own objects are children of
                // the same device.
                Assert.Equal(new[] { "Damper_10 [AO 10]", "Damper_15 [AO 15]", "Damper_20 [AO 20]" },
                    Array.FindAll(Texts(Tree(w).Nodes[0].Nodes), s => s.StartsWith("Damper")));

                // no object type chosen: going on makes no object
                int nObjects = Tree(w).Nodes[0].Nodes.Count;
                e.Reply = DialogResult.Yes;
                e.Edit = f => ((global::GalraRo.frmNewObject)f).cb_ObjType.SelectedIndex = -1;
                Menu(w, "mi_Object_New_Click");
                // Exactly one message is expected, and the unchanged count shows no object was
                // added.
                Assert.Equal(new[] { "The object type was not found." }, e.Messages.ToArray());
                Assert.Equal(nObjects, Tree(w).Nodes[0].Nodes.Count);
                e.Messages.Clear();
                // Reply goes back to OK so the dialogs that follow are confirmed.
                e.Reply = DialogResult.OK;

                // A checked rb_Client makes a client device, shown with a "Client:" prefix and the
                // CDEV kind, and ID 300 is accepted next to the project's DEV 100.
                e.Edit = f => { var n = (global::GalraRo.frmNewDevice)f; n.rb_Client.Checked = true; n.tb_Name.Text = "Boiler"; n.ud_ID.Value = 300; };
                Menu(w, "mi_Device_New_Click");
                Assert.Contains("Client:Boiler [CDEV 300]", Texts(Tree(w).Nodes));

                // a duplicate name and an empty device name are refused
                Select(w, "Damper_10 [AO 10]");
                e.Edit = f => ((global::GalraRo.frmEditObject)f).tb_ObjName.Text = "Valve";
                Menu(w, "mi_DevObj_Prop_Click");
                // "Valve" is already the sample's AO 1, so the rename is refused; the message
                // names the edited object's own address together with the new name.
                Assert.Equal(new[] { "The address 'AO 10' or the object name 'Valve' is already in use." }, e.Messages.ToArray());
                Select(w, "Plant [DEV 100]");
                e.Messages.Clear();
                // On a device the property command opens frmNewDevice, and an empty name is
                // refused.
                e.Edit = f => ((global::GalraRo.frmNewDevice)f).tb_Name.Text = "";
                Menu(w, "mi_DevObj_Prop_Click");
                Assert.Equal(new[] { "Please enter a device name." }, e.Messages.ToArray());

                Select(w, "Damper_10 [AO 10]");
                e.Edit = f => ((global::GalraRo.frmEditObject)f).tb_ObjName.Text = "Supply_Damper";
                Menu(w, "mi_DevObj_Prop_Click");
                Select(w, "Damper_15 [AO 15]");
                // Yes answers the delete question for Damper_15.
                e.Reply = DialogResult.Yes;
                Tree(w).Focus();
                Menu(w, "mi_DevObj_Del_Click");

                Select(w, "Client:Boiler [CDEV 300]");
                // A client device lists "Description" capitalised, unlike the object property
                // "location" above.
                e.Edit = f => Editor.Find<TextBox>(f, x => true).Text = "Gas boiler in the cellar";
                ListView lv = Window.Get<ListView>(w.Form, "lv_Properties");
                foreach (ListViewItem item in lv.Items)
                    item.Selected = item.Text == "Description";
                Window.Call(w.Form, "lv_Properties_DoubleClick", null, EventArgs.Empty);

                Menu(w, "mi_Save_Click");
                string sBnt = File.ReadAllText(sPrj);
                Assert.Contains("[AO 10]\nobject-name = Supply_Damper", sBnt.Replace("\r", ""));
                Assert.DoesNotContain("[AO 15]", sBnt);
                Assert.Contains("[AO 20]", sBnt);
                // A client device is saved in a section headed with its ID and its address, and
                // its properties carry a "#@" prefix.
                Assert.Contains("[300.CDEV 300]\n#@clobject-name = Boiler\n#@cl-description = Gas boiler in the cellar", sBnt.Replace("\r", ""));
            }
        }

        /// <summary>
        /// Saves Valve as a preset of this project, then makes a new object from that preset and
        /// checks that it takes over the description.
        /// </summary>
        [Fact]
        public void ASavedPresetMakesNewObjects()
        {
            string sPrj = Window.NewProject();
            using (Window w = new Window(f => DialogResult.None, sPrj))
            using (Editor e = new Editor())
            {
                Select(w, "Valve [AO 1]");
                e.Edit = f => ((global::GalraRo.frmSaveTemplate)f).cb_Type.SelectedIndex = 1;   // this project
                Menu(w, "mi_Mask_New_Click");
                // The preset goes into a Preset folder beside the project folder, not inside it.
                string sPreset = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(sPrj)), "Preset", "Valve.bnv");
                // The preset's section names only the object type, with no instance.
                Assert.Contains("[AO]\n", File.ReadAllText(sPreset).Replace("\r", ""));
                Assert.Contains("description = Heating valve", File.ReadAllText(sPreset));

                Select(w, "Plant [DEV 100]");
                e.Edit = f =>
                {
                    var n = (global::GalraRo.frmNewObject)f;
                    n.cb_ObjType.SelectedIndex = 1;
                    // Presets of the project are listed with a "[P] " prefix before the file name.
                    n.cb_Mask.SelectedItem = "[P] Valve.bnv";
                    n.tb_Name.Text = "Valve_2";
                    n.ud_StartInstanz.Value = 2;
                };
                Menu(w, "mi_Object_New_Click");
                Select(w, "Valve_2 [AO 2]");
                Assert.Contains(Window.Get<ListView>(w.Form, "lv_Properties").Items.Cast(), i => i.Text == "description" && i.SubItems[1].Text == "Heating valve");
            }
        }

        /// <summary>
        /// Checks that simple mode is written to GalraRo.ini and turns off the datalink menu, then
        /// sets foreign-device, PTP, baud rate and password options and checks them in the saved
        /// file and after a reopen.
        /// </summary>
        [Fact]
        public void GeneralAndDatalinkSettingsAreKept()
        {
            string sPrj = Window.NewProject();
            using (Window w = new Window(f => DialogResult.None, sPrj))
            using (Editor e = new Editor())
            {
                e.Edit = f => Editor.Find<CheckBox>(f, c => c.Text == "Simple mode").Checked = true;
                Menu(w, "mi_General_Click");
                // The general settings go to GalraRo.ini in the local directory returned by
                // LanverexLib, not to the project.
                Assert.Contains("Mode = simple", File.ReadAllText(Path.Combine(ElveRo.PG5.LanverexLib.GetLanverexPG5LocalDirectory(), "GalraRo.ini")));
                Assert.False(Window.Get<MenuItem>(w.Form, "mi_Datalink").Enabled);
                e.Edit = f => Editor.Find<CheckBox>(f, c => c.Text == "Simple mode").Checked = false;   // back to expert mode for the tests that follow
                Menu(w, "mi_General_Click");

                // The Password button opens frmPwdIn while the datalink dialog is still open, so
                // the same callback fills in both forms.
                e.Edit = f =>
                {
                    if (f is global::GalraRo.frmBACNetDataLink)
                    {
                        // The mode box is found by having a "foreign device" item, and the baud
                        // box below is found by its maximum of 115200.
                        Editor.Find<ComboBox>(f, c => c.Items.Contains("foreign device")).SelectedIndex = 1;
                        Editor.Find<global::GalraRo.Components.IpBox>(f, c => true).Text = "127.0.0.1";
                        Editor.Find<CheckBox>(f, c => c.Text == "BACnet PTP").Checked = true;
                        Editor.Find<NumericUpDown>(f, c => c.Maximum == 115200).Value = 9600;
                        Editor.Click(f, "Password...");
                    }
                    else if (f is global::GalraRo.frmPwdIn)
                    {
                        ((global::GalraRo.frmPwdIn)f).tb_Pwd.Text = "secret";
                        ((global::GalraRo.frmPwdIn)f).tb_Ident.Text = "service";
                    }
                };
                Menu(w, "mi_Datalink_Click");
                // Contains, not Equal, so other messages raised by the dialog are allowed; the
                // settings checked below are still saved.
                Assert.Contains("The maximum APDU length is out of range.", e.Messages);
                Menu(w, "mi_Save_Click");
                string sBnt = File.ReadAllText(sPrj).Replace("\r", "");
                Assert.Contains("[fd]\naddr = 127.0.0.1:0xBAC0", sBnt);
                Assert.Contains("type = ptp", sBnt);
                // The password and the identification are saved on one line, joined by a comma.
                Assert.Contains("in_passwd1 = secret,service", sBnt);
                e.Edit = f => FileDialog(f, sPrj, "Open");   // read back and saved again, the identification stays
                Menu(w, "mi_Open_Click");
                Menu(w, "mi_Save_Click");
                Assert.Contains("in_passwd1 = secret,service", File.ReadAllText(sPrj));
                Assert.Contains("baudrate = 9600", File.ReadAllText(sPrj));   // the serial settings are read back too
            }
        }

        /// <summary>
        /// Opens with a CPU file and /LOG, then sorts, filters, collapses and expands the tree,
        /// follows an error from the status bar to its object, queues errors during a command line
        /// and shows the log.
        /// </summary>
        [Fact]
        public void TheTreeSortsFiltersExpandsShowsTheLogAndJumpsToAnError()
        {
            using (Window w = new Window(f => DialogResult.None, Window.NewProject(), "cpu.xml", "/LOG"))
            using (Editor e = new Editor())
            {
                Menu(w, "mi_SortByType_Click");
                // Sorting by type puts the address before the name and orders by type, then by
                // instance.
                Assert.Equal(new[] { "[AI 1] Temp_Room", "[AI 2] Temp_Outside", "[AO 1] Valve", "[SC 1] Heating_Times" }, Texts(Tree(w).Nodes[0].Nodes));
                // Sorting by name brings back the "name [address]" form that the filter check
                // below expects.
                Menu(w, "mi_SortByName_Click");
                e.Edit = f =>
                {
                    CheckedListBox types = Editor.Find<CheckedListBox>(f, c => true);
                    // Unchecking AI hides both AI objects of the sample.
                    types.SetItemChecked(types.Items.IndexOf("AI"), false);
                };
                Menu(w, "mi_Filter_Click");
                Assert.Equal(new[] { "Heating_Times [SC 1]", "Valve [AO 1]" }, Texts(Tree(w).Nodes[0].Nodes));
                Assert.Equal(10, Window.Get<ToolBarButton>(w.Form, "tb_Filter").ImageIndex);
                Menu(w, "mi_Collapse_All_Click");
                Assert.False(Tree(w).Nodes[0].IsExpanded);
                Menu(w, "mi_Expand_All_Click");
                Assert.True(Tree(w).Nodes[0].IsExpanded);
                // The error text has the form "Error:file:line:[address]:property - text"; it is
                // set both as the compiler text and as the status message before the click.
                Window.Set(w.Form, "sCompiler", "Error:plant.bnt:4:[AO 1]:present-value - too big");
                Window.Call(w.Form, "SetMessage", "Error:plant.bnt:4:[AO 1]:present-value - too big", false);
                // A left double click on the sb_Info panel, then the status bar's double-click
                // handler, select the object named in the error's brackets.
                Window.Call(w.Form, "stBar_PanelClick", null, new StatusBarPanelClickEventArgs(Window.Get<StatusBarPanel>(w.Form, "sb_Info"), MouseButtons.Left, 2, 0, 0));
                Menu(w, "stBar_DoubleClick");
                Assert.Equal("Valve [AO 1]", Tree(w).SelectedNode.Text);
                Window.Call(w.Form, "SetMessage", "Error:plant.bnt:4:[9 AI 1]:present-value - too big", false);   // a client device that is not in the project
                Assert.StartsWith("Error: Unknown reference [9 AI 1]", Window.Get<StatusBarPanel>(w.Form, "sb_Info").Text);
                Window.Set(w.Form, "_isCommandLineActive", true);   // errors that come while a command line is handled wait for it, one at a time
                Window.Call(w.Form, "mess_ErrorMsg", "plant.bnt", "Error:plant.bnt:4:[AO 1]:present-value - too big");
                Window.Call(w.Form, "mess_ErrorMsg", "plant.bnt", "Error:plant.bnt:4:[AO 1]:present-value - too big");
                Window.Set(w.Form, "_isCommandLineActive", false);
                // Waits for the _errMsgWork background worker to finish the errors that were held
                // back.
                w.Until(() => !Window.Get<System.ComponentModel.BackgroundWorker>(w.Form, "_errMsgWork").IsBusy);
                Menu(w, "mi_LogFile_Click");
                // OutputLog is static on frmPCD3Main, so its state is shared by every form in the
                // process.
                Assert.True(global::GalraRo.frmPCD3Main.OutputLog.Visible);

            }
        }

        /// <summary>
        /// Imports an EDE file as a client device, exports CSV, imports prepared CSV files in place
        /// of two exported ones, and reads the exported spreadsheet back through ODBC.
        /// </summary>
        [Fact]
        public void EdeAndCsvFilesImportAndTheExportsHoldTheProject()
        {
            string sPrj = Window.NewProject();
            using (Window w = new Window(f => DialogResult.None, sPrj))
            using (Editor e = new Editor())
            {
                e.Edit = f => FileDialog(f, Data("Boiler_EDE.csv"), "Open");
                Menu(w, "mi_ImportEde_Click");
                // The device imported from Boiler_EDE.csv is named "Client 300" after its ID.
                Assert.Contains("Client:Client 300 [CDEV 300]", Texts(Tree(w).Nodes));

                Menu(w, "mi_ExportCsv_Click");
                // The CSV export writes a csv folder beside the project with files named by
                // project, side and type, such as plant_srv_AI.csv.
                string sCsv = Path.Combine(Path.GetDirectoryName(sPrj), "csv");
                Assert.Contains("[AI 1];Temp_Room;21.5 || W;Room temperature", File.ReadAllText(Path.Combine(sCsv, "plant_srv_AI.csv")));
                // Two exported files are overwritten with prepared ones, so the import that
                // follows reads those; it adds Temp_Supply [AI 7] while Valve [AO 1] stays.
                foreach (string sName in new[] { "plant_srv_AI.csv", "plant_srv_DEV.csv" })
                    File.Copy(Data(Path.Combine("csv", sName)), Path.Combine(sCsv, sName), true);
                Menu(w, "mi_Import_Csv_Click");
                Select(w, "Plant [DEV 100]");
                Assert.Contains("Temp_Supply [AI 7]", Texts(Tree(w).SelectedNode.Nodes));
                Assert.Contains("Valve [AO 1]", Texts(Tree(w).SelectedNode.Nodes));

                Menu(w, "mi_ExportExcel_Click");
                // The spreadsheet has the project's name with an .xls extension; the query reads
                // column F1 of its Test sheet.
                using (OdbcConnection db = new OdbcConnection("Driver={Microsoft Excel Driver (*.xls)};Dbq=" + Path.ChangeExtension(sPrj, ".xls")))
                {
                    db.Open();
                    Assert.Equal("(1,0,1)", new OdbcCommand("SELECT F1 FROM Test", db).ExecuteScalar());
                }
            }
        }

        [Fact]
        public void UploadAndMergeKeepTheProjectObjectsThatAreChosen()
        {
            string sPrj = Window.NewProject();
            // The variable is set for the whole process before the window opens, and is not
            // cleared afterwards.
            Environment.SetEnvironmentVariable("GALRARO_CONTROLLER", Data("controller.bnt"));
            using (Window w = new Window(f => DialogResult.None, sPrj))
            using (Editor e = new Editor())
            {
                // the host tools beside the exe (the runner is this process's exe)
                Window.Set(w.Config, "sUpload", "\"" + Path.Combine(Programs.Bin, "upload.sh") + "\" {0}");
                // The {0} and {1} placeholders are left in the command strings for the program to
                // fill.
                Window.Set(w.Config, "sDisassembler", "\"" + Path.Combine(Programs.Bin, "disasm.sh") + "\" {0} {1}");
                e.Edit = f =>
                {
                    // The merge question is found by the form's type name, and its third control's
                    // text names the object; only objects whose text mentions Valve get Yes.
                    if (f.GetType().Name == "UploadMergeDecideProgress")
                        Editor.Click(f, f.Controls[2].Text.Contains("Valve") ? "Yes" : "No");
                };
                Menu(w, "mi_UplMerge_Click");
                Assert.Empty(e.Messages);
                Assert.Equal(new[] { "Temp_Outside [AI 2]", "Temp_Return [AI 5]", "Temp_Room [AI 1]", "Valve [AO 1]" }, Texts(Tree(w).Nodes[0].Nodes));
                Select(w, "Temp_Room [AI 1]");
                // After the merge Temp_Room's present-value reads 19.
                Assert.Contains(Window.Get<ListView>(w.Form, "lv_Properties").Items.Cast(), i => i.Text == "present-value" && i.SubItems[1].Text == "19");
                // No temp folder is left beside the project after the merge.
                Assert.False(Directory.Exists(Path.Combine(Path.GetDirectoryName(sPrj), "temp")));
            }
        }

        [Fact]
        public void AboutShowsTheProgramAndTheSetupFile()
        {
            using (Window w = new Window(f => DialogResult.None, Window.NewProject()))
            using (Editor e = new Editor())
            {
                string sText = "";
                e.Edit = f =>
                {
                    // Collects the text of every control of frmInfo in control order, each
                    // followed by "|".
                    if (f is global::GalraRo.frmInfo)
                        foreach (Control c in f.Controls)
                            sText += c.Text + "|";
                };
                Menu(w, "mi_Info_Click");
                // The program line and the setup-file line must be adjacent controls in that
                // order.
                Assert.Contains("GalraRo 2.0|Setup file format 2.0 1 1|", sText);
            }
        }
    }

    static class ListViewItems
    {
        /// <summary>
        /// Yields the items of the non-generic collection lazily, so Assert.Contains can take a
        /// predicate over them.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<ListViewItem> Cast(this ListView.ListViewItemCollection items)
        {
            foreach (ListViewItem item in items)
                yield return item;
        }
    }
}
