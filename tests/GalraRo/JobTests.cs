/*
 * Drives GalraRo's main window on a fresh copy of a sample project. Each test copies the sample,
 * opens a Window on it, calls menu handlers by name and compares sections of the saved .bnt text.
 * Where a handler opens modal dialogs, an Editor answers them: Edit fills each dialog and OK is
 * pressed, while message boxes get Reply and their texts go to Messages. Edit and Reply must be
 * set before the menu call that opens the dialog.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GalraRo;
using Suite.Tests.DrataVan;
using Xunit;

namespace Suite.Tests.GalraRo
{
    /// <summary>
    /// The paths that tests/GalraRo/ProjectTests leaves out: a client property and how it
    /// is read, a property reset to "---", a device made from a preset, a kept object renamed in the merge, the ports in hex or decimal.
    /// </summary>
    public class JobTests
    {
        /// <summary>A new project folder (Plant) with the sample of tests/data/GalraRoClient (a client device reads a temperature); gives the .bnt.</summary>
        static string NewProject()
        {
            // The project sits one folder below the new folder, so the Preset folder read by the
            // preset test lies in that new folder, beside Plant.
            string sDir = Path.Combine(Programs.NewFolder(), "Plant");
            Directory.CreateDirectory(sDir);
            File.Copy(Path.Combine(Programs.Bin, "data", "GalraRoClient", "Plant", "plant.bnt"), Path.Combine(sDir, "plant.bnt"));
            return Path.Combine(sDir, "plant.bnt");
        }

        static void Menu(Window w, string sHandler)
        {
            // Calls the form's handler by name with a null sender and empty event arguments, in
            // place of a click on the menu item.
            Window.Call(w.Form, sHandler, null, EventArgs.Empty);
        }

        /// <summary>Selects the node (a device or an object) and, with a name, its property row.</summary>
        static void Select(Window w, string sNode, string sProperty = null)
        {
            TreeView tv = Window.Get<TreeView>(w.Form, "tv_Device");
            // Only device nodes and their direct children are searched; the loop does not stop, so
            // the last node with that text stays selected.
            foreach (TreeNode dev in tv.Nodes)
                foreach (TreeNode n in new[] { dev }.Concat(dev.Nodes.Cast<TreeNode>()))
                    if (n.Text == sNode)
                        tv.SelectedNode = n;
            ListView lv = Window.Get<ListView>(w.Form, "lv_Properties");
            // Every other row is deselected. With no property named, no row stays selected and the
            // tree takes the focus instead of the list.
            foreach (ListViewItem item in lv.Items)
                item.Selected = item.Text == sProperty;
            (sProperty != null ? (Control)lv : tv).Focus();
        }

        /// <summary>The lines of the section [sHeader] of a saved file that hold a value.</summary>
        static string Section(string sFile, string sHeader)
        {
            // Takes the lines after "[header]" up to the next line starting with "[", drops blank
            // lines and those starting with "# ", and trims line ends. "#@clobject-name = ..."
            // stays, but "# high-limit = --- " is dropped.
            return string.Join("\n", File.ReadAllLines(sFile).SkipWhile(l => l != "[" + sHeader + "]").Skip(1)
                .TakeWhile(l => !l.StartsWith("[")).Where(l => l.Trim() != "" && !l.StartsWith("# ")).Select(l => l.TrimEnd()));
        }

        [Fact]
        public void AClientPropertyKeepsHowItIsReadAndADeletedPropertyIsSavedAsUnset()
        {
            string sPrj = NewProject();
            using (Window w = new Window(f => DialogResult.None, sPrj))
            using (Editor e = new Editor())
            {
                e.Edit = f =>
                {
                    Editor.Find<CheckBox>(f, c => c.Text == "Poll").Checked = true;
                    // The value box is the first text box right of x = 100 and below the Poll
                    // check box.
                    Editor.Find<TextBox>(f, c => c.Left > 100 && c.Top > Editor.Find<CheckBox>(f, x => x.Text == "Poll").Top).Text = "10";
                };
                Select(w, "Boiler_Temp [AI 3]", "present-value");
                // Opens the editor of the selected row; Edit checks Poll, enters 10, and the
                // Editor presses OK.
                Window.Call(w.Form, "lv_Properties_DoubleClick", null, EventArgs.Empty);
                Select(w, "Temp_Room [AI 1]", "high-limit");
                // With a property row selected and focused, the delete removes that property of
                // Temp_Room.
                Menu(w, "mi_DevObj_Del_Click");
                Menu(w, "mi_Save_Click");
                // The client device's object is saved under "200.AI 3", with the client name lines
                // kept as "#@" lines.
                Assert.Equal("#@clobject-name = Boiler_Temp\n#@clobject-description = Boiler temperature\npresent-value = $R 100 || RI(10)S(1)", Section(sPrj, "200.AI 3"));
                Assert.Equal("object-name = Temp_Room\npresent-value = 21.5 || W\ndescription = Room temperature\nunits = degrees-Celsius", Section(sPrj, "AI 1"));
                // The unset property is written as a "# " line, which Section skips, so the whole
                // file is searched.
                Assert.Contains("# high-limit = --- ", File.ReadAllText(sPrj));
            }
        }

        [Fact]
        public void ADeviceSavedAsAPresetMakesTheNewDevice()
        {
            string sPrj = NewProject();
            using (Window w = new Window(f => DialogResult.None, sPrj))
            using (Editor e = new Editor())
            {
                Select(w, "Plant [DEV 100]");
                Menu(w, "mi_Mask_New_Click");   // Plant.bnv, this project's preset
                // The preset is the device section of Plant.bnv in the Preset folder beside the
                // project folder.
                Assert.Equal("description = Test plant\nlocation = Basement\nmax-apdu-length-accepted = 1476",
                    Section(Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(sPrj)), "Preset", "Plant.bnv"), "DEV"));

                // the last server device deleted, a new one is asked for: made from the preset
                e.Reply = DialogResult.Yes;
                // Every modal dialog other than a message box reaches Edit, so the cast expects
                // frmNewDevice to be the only such dialog.
                e.Edit = f =>
                {
                    frmNewDevice n = (frmNewDevice)f;
                    n.cb_Mask.SelectedItem = "[P] Plant.bnv";
                    n.tb_Name.Text = "Hall";
                    n.ud_ID.Value = 300;
                };
                Select(w, "Plant [DEV 100]");
                // The question that follows the delete is answered Yes by Reply, and then the
                // new-device dialog is filled.
                Menu(w, "mi_DevObj_Del_Click");
                Menu(w, "mi_Save_Click");
                Assert.Equal("object-name = Hall\ndescription = Test plant\nlocation = Basement\nmax-apdu-length-accepted = 1476", Section(sPrj, "DEV 300"));
                Assert.DoesNotContain("[DEV 100]", File.ReadAllText(sPrj));

                // a preset that is gone when the dialog closes makes no device
                e.Edit = f =>
                {
                    frmNewDevice n = (frmNewDevice)f;
                    n.cb_Mask.SelectedItem = "[P] Plant.bnv";
                    n.tb_Name.Text = "Hall";
                    n.ud_ID.Value = 300;
                    // The preset is deleted inside Edit, before the Editor presses OK.
                    File.Delete(Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(sPrj)), "Preset", "Plant.bnv"));
                };
                Select(w, "Hall [DEV 300]");
                Menu(w, "mi_DevObj_Del_Click");
                // "[CDEV 200]" does not contain "[DEV ", so the client device node does not fail
                // this check.
                Assert.DoesNotContain(Window.Get<TreeView>(w.Form, "tv_Device").Nodes.Cast<TreeNode>(), n => n.Text.Contains("[DEV "));
            }
        }

        [Fact]
        public void AKeptObjectWhoseNameClashesInTheMergeIsRenamedAndADuplicateNameRefused()
        {
            string sPrj = NewProject();
            // Set before the window opens and left set for the rest of the process.
            Environment.SetEnvironmentVariable("GALRARO_CONTROLLER", Path.Combine(Programs.Bin, "data", "GalraRoClient", "controller.bnt"));
            using (Window w = new Window(f => DialogResult.None, sPrj))
            using (Editor e = new Editor())
            {
                // Each command is a quoted script path followed by placeholders: {0} here, and {0}
                // {1} for the disassembler.
                Window.Set(w.Config, "sUpload", "\"" + Path.Combine(Programs.Bin, "upload.sh") + "\" {0}");
                Window.Set(w.Config, "sDisassembler", "\"" + Path.Combine(Programs.Bin, "disasm.sh") + "\" {0} {1}");
                e.Edit = f =>
                {
                    if (f.GetType().Name == "UploadMergeDecideProgress")
                        Editor.Click(f, "Yes");
                    else if (f is UploadMergeInstName)
                    {
                        // The first name clashes. The OK click raises a message box, which the
                        // Editor's nested timer answers and records. The dialog stays open,
                        // Valve_Old is typed, and the Editor presses OK after Edit returns.
                        Editor.Find<TextBox>(f, c => true).Text = "Temp_Room";
                        Editor.Click(f, "OK");
                        Editor.Find<TextBox>(f, c => true).Text = "Valve_Old";
                    }
                };
                Menu(w, "mi_UplMerge_Click");
                // Exactly one refusal, so only the clashing name was refused.
                Assert.Equal(new[] { "The name 'Temp_Room' is already used." }, e.Messages);
                Menu(w, "mi_Save_Click");
                // The kept object keeps its number under the new name, and the merged object takes
                // the next number, AO 2.
                Assert.Equal("object-name = Valve_Old\npresent-value = 0 || W\ndescription = Heating valve", Section(sPrj, "AO 1"));
                Assert.Equal("object-name = Valve\ndescription = New valve", Section(sPrj, "AO 2"));
            }
        }

        [Fact]
        public void SortByTypePutsTheServerFirstAndTheObjectsOfATypeByTheirNumbers()
        {
            string sPrj = NewProject();
            // With AI 15, a sort by number puts AI 2 first, whereas a text sort would put "AI 15"
            // before "AI 2".
            File.WriteAllText(sPrj, File.ReadAllText(sPrj).Replace("[AI 1]", "[AI 15]"));
            using (Window w = new Window(f => DialogResult.None, sPrj))
            {
                Menu(w, "mi_SortByType_Click");
                TreeView tv = Window.Get<TreeView>(w.Form, "tv_Device");
                // The server device comes before the client device.
                Assert.Equal(new[] { "[DEV 100] Plant", "[CDEV 200] Client:Boiler" }, tv.Nodes.Cast<TreeNode>().Select(n => n.Text));
                Assert.Equal(new[] { "[AI 2] Temp_Outside", "[AI 15] Temp_Room", "[AO 1] Valve", "[SC 1] Heating_Times" }, tv.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
            }
        }

        [Fact]
        public void ThePortsAreShownInHexOrInDecimalAsTheGeneralSettingsSay()
        {
            using (Window w = new Window(f => DialogResult.None, NewProject()))
            using (Editor e = new Editor())
            {
                string sPort = null;
                // Both settings run in one window, decimal first.
                foreach (bool bHex in new[] { false, true })
                {
                    e.Edit = f => Editor.Find<CheckBox>(f, c => c.Text == "Ports in hexadecimal").Checked = bHex;
                    Menu(w, "mi_General_Click");
                    Assert.Contains(bHex ? "Ports = hex" : "Ports = dec", File.ReadAllText(Path.Combine(ElveRo.PG5.LanverexLib.GetLanverexPG5LocalDirectory(), "GalraRo.ini")));
                    // Reads the private port box and cancels. Because DialogResult is no longer
                    // None, the Editor presses no OK.
                    e.Edit = f => { if (f is frmBACNetDataLink) { sPort = Editor.Field<TextBox>(f, "tb_UdpPort").Text; f.DialogResult = DialogResult.Cancel; } };
                    Menu(w, "mi_Datalink_Click");
                    // 0xBAC0 is 11·4096 + 10·256 + 12·16 = 47808, so both strings show the same
                    // port.
                    Assert.Equal(bHex ? "0xBAC0" : "47808", sPort);
                }
            }
        }
    }
}
