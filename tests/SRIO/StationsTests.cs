/*
 * Tests the station commands: new, properties, delete, copy, paste, import, go to media mapping,
 * device configurator and IP renumbering. The sample project is named through the
 * LANVEREX_SPM_PROJECT variable. WithProjectManager sets that variable and opens the main window
 * through WithMainWindow. It passes the job the main form, its network view and the network list,
 * then clears the variable. It returns the project folder so files can be checked after the window
 * has closed. Item, Focus, Key and Listed find and select rows, deliver keys and read a dialog's
 * list. Each dialog handler is set with Answer before the command that opens the dialog.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ElveRo.PG5.SRIO;
using Xunit;
using static Suite.Tests.SRIO.SRIOTests;
using static Suite.Tests.SRIO.MediaMappingTests;
using static Suite.Tests.SRIO.ToolsTests;

namespace Suite.Tests.SRIO
{
    /// <summary>The station commands, with the project manager's stand-in serving the project.</summary>
    public class StationsTests
    {
        /// <summary>
        /// Instance and NonPublic reach Control's protected ProcessCmdKey, OnKeyDown and
        /// OnMouseDown.
        /// </summary>
        const System.Reflection.BindingFlags Members = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;

        /// <summary>Opens S-RIO on a copy of the sample project, open in the project manager; gives the project folder.</summary>
        static string WithProjectManager(Action<MainForm, NetworkView, ListView> job)
        {
            string sDir;
            string sMaster = CopyProject(out sDir);
            // The variable is set before the window opens so the program finds the copied project
            // file when it starts.
            Environment.SetEnvironmentVariable("LANVEREX_SPM_PROJECT", Path.Combine(sDir, "Proj", "Proj.lanverex5pj"));
            try
            {
                WithMainWindow(sMaster, (mainForm, program) =>
                {
                    MainForm main = (MainForm)mainForm;
                    job(main, main.NetworkView, FindControl<ListView>(mainForm.Controls, "listView1"));
                });
            }
            finally
            {
                // Clearing the variable in finally keeps it from reaching later tests, even after
                // a failure.
                Environment.SetEnvironmentVariable("LANVEREX_SPM_PROJECT", null);
            }
            // The folder is returned only after the window has closed, so callers see the files
            // written on closing.
            return Path.Combine(sDir, "Proj");
        }

        static ListViewItem Item(ListView network, string sName)
        {
            // Stations are matched on column 1, their name; a missing one throws with that name so
            // the failure shows which station.
            foreach (ListViewItem item in network.Items)
                if (item.SubItems[1].Text == sName)
                    return item;
            throw new Exception(sName + " not shown");
        }

        /// <summary>A key pressed in the control, as the message loop hands it on: to the shortcut keys, else to the control's KeyDown.</summary>
        static void Key(Control control, Keys keys)
        {
            // The key-down message (0x100) carries the key code alone in wParam, because
            // Keys.KeyCode masks out the modifiers; the full value with modifiers goes as keyData.
            // For Control | G, wParam is G's code.
            object[] args = { Message.Create(control.Handle, 0x100, (IntPtr)(int)(keys & Keys.KeyCode), IntPtr.Zero), keys };
            // ProcessCmdKey returns true when a shortcut handled the key; only otherwise is
            // KeyDown raised.
            if (!(bool)typeof(Control).GetMethod("ProcessCmdKey", Members).Invoke(control, args))
                typeof(Control).GetMethod("OnKeyDown", Members).Invoke(control, new object[] { new KeyEventArgs(keys) });
        }

        static string Listed(Form form)
        {
            string s = "";
            // Each row becomes its first two columns joined by ">" and ended by a newline, so a
            // name can be searched in the whole text.
            foreach (ListViewItem item in ((ListView)Field(form, "listSymbols")).Items)
                s += item.SubItems[0].Text + ">" + item.SubItems[1].Text + "\n";
            return s;
        }

        static void Focus(ListView network, string sName)
        {
            // The selection is cleared so only this station is selected, and it is also focused.
            network.SelectedItems.Clear();
            Item(network, sName).Selected = Item(network, sName).Focused = true;
        }

        [Fact]
        public void NewPropertiesAndDeleteChangeTheDevicesAndTheNetwork()
        {
            string sProj = WithProjectManager((main, view, network) =>
            {
                Answer<NewStationForm>(form =>
                {
                    TextBox name = (TextBox)Field(form, "textName");
                    // The dialog proposes RIO3; choosing the taken name RIO1 and pressing OK shows
                    // the duplicate message, after which the fields are set to valid values.
                    Assert.Equal("RIO3", name.Text);
                    name.Text = "RIO1";
                    Func<string> message = AnswerMessage();
                    FindButton(form.Controls, "OK").PerformClick();
                    Assert.Equal("A RIO named 'RIO1' already exists.", message());
                    name.Text = "RIO3";
                    ((TextBox)Field(form, "textDescription")).Text = "Pumps";
                    ((NumericUpDown)Field(form, "numberToCreate")).Value = 2;
                });
                // With .11 and .12 already used, the two new stations RIO3 and RIO4 take the next
                // addresses, so RIO4 gets 192.168.10.14.
                Menu(main, "barItem2");
                Assert.Equal("192.168.10.14", Item(network, "RIO4").SubItems[2].Text);
                Assert.Equal("PCD3.T666", Item(network, "RIO4").SubItems[3].Text);

                Focus(network, "RIO4");
                // The properties command opens the same NewStationForm; here it renames RIO4 to
                // Pump1 and changes its address.
                Answer<NewStationForm>(form =>
                {
                    ((TextBox)Field(form, "textName")).Text = "Pump1";
                    ((TextBox)Field(form, "textAddress")).Text = "192.168.10.40";
                });
                Click(view, "idRIOProperties");
                Assert.Equal("192.168.10.40", Item(network, "Pump1").SubItems[2].Text);

                Focus(network, "RIO3");
                Answer<DeleteRIOForm>(form => { });
                Click(view, "idDelete");
                // The network goes from four stations to three.
                Assert.Equal(3, network.Items.Count);
                // A deletion can't be undone: it clears what could be.
                Assert.False(main.UndoRedoManager.CanUndo());
                // Closing lists the manager's symbols that the rename changed.
                Answer<RenameGlobalSymbolsForm2>(form => Assert.Equal("RIO.Pump1.Lamp00", ((ListView)Field(form, "listSymbols")).Items[1].SubItems[1].Text));
            });
            // After closing, RIO3's folder is removed, and RIO4's is gone because it became Pump1.
            // Pump1's device, hardware and device-configuration files and the network file all
            // hold the new address and description.
            Assert.False(Directory.Exists(Path.Combine(sProj, "RIO3")));
            Assert.False(Directory.Exists(Path.Combine(sProj, "RIO4")));
            Assert.Equal("[Device]\nPcdType=42\nDescription=Pumps\n", File.ReadAllText(Path.Combine(sProj, "Pump1", "Pump1.lanverex5pc")));
            Assert.Contains("IPAddress=192.168.10.40\n", File.ReadAllText(Path.Combine(sProj, "Pump1", "Pump1.5hw")));
            Assert.Contains("<Item name=\"ipaddress\">192.168.10.40</Item>", File.ReadAllText(Path.Combine(sProj, "Pump1", "Pump1.saiadev")));
            string sNet = File.ReadAllText(Path.Combine(sProj, "Master", "RIO Network.saiario")).Replace("\r", "");
            Assert.Contains("Path=../Pump1/Pump1.lanverex5pc\nAdds=192.168.10.40\n", sNet);
            Assert.DoesNotContain("RIO3", sNet);
        }

        [Fact]
        public void RenamesListedAndAcceptedAtASaveAreNotListedAgain()
        {
            // The listings are kept in outer variables so they can be checked after the window has
            // closed.
            string sSaved = null, sClosed = null;
            WithProjectManager((main, view, network) =>
            {
                Focus(network, "RIO2");
                Answer<NewStationForm>(form => ((TextBox)Field(form, "textName")).Text = "Valve1");
                Click(view, "idRIOProperties");
                // Answering Cancel on the rename list makes the save fail; the next save, answered
                // normally, succeeds and records its listing.
                Answer<RenameGlobalSymbolsForm2>(form => { }, "Cancel");
                Assert.False(main.DoSave(true));
                Answer<RenameGlobalSymbolsForm2>(form => sSaved = Listed(form));
                Assert.True(main.DoSave(true));
                Focus(network, "RIO1");
                Answer<NewStationForm>(form => ((TextBox)Field(form, "textName")).Text = "Pump1");
                Click(view, "idRIOProperties");
                // The renames accepted at the save are not offered again, so the listing at close
                // names Pump1 but not Valve1.
                Answer<RenameGlobalSymbolsForm2>(form => sClosed = Listed(form));
            });
            Assert.Contains("Valve1", sSaved);
            Assert.Contains("Pump1", sClosed);
            Assert.DoesNotContain("Valve1", sClosed);
        }

        [Fact]
        public void CopyPasteImportAndGotoMediaMapping()
        {
            string sOther = Path.Combine(Programs.NewFolder(), "Ext1");
            Directory.CreateDirectory(sOther);
            // The external station Ext1 is made from RIO2's three files under the new name,
            // outside the project.
            foreach (string sExt in new[] { ".lanverex5pc", ".5hw", ".saiadev" })
                File.Copy(Path.Combine(Programs.Bin, "data", "SRIO", "Proj", "RIO2", "RIO2" + sExt), Path.Combine(sOther, "Ext1" + sExt));
            string sProj = WithProjectManager((main, view, network) =>
            {
                Focus(network, "RIO1");
                Click(view, "idCopy");
                Click(view, "idPaste");
                // The pasted copy of RIO1 becomes RIO3 with the next free address, .13.
                Assert.Equal("192.168.10.13", Item(network, "RIO3").SubItems[2].Text);

                // ImportRIO is private and takes the device file path; the imported station shows
                // RIO2's description in column 4.
                typeof(MainForm).GetMethod("ImportRIO", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(main, new object[] { Path.Combine(sOther, "Ext1.lanverex5pc") });
                Assert.Equal("Hall lamps", Item(network, "Ext1").SubItems[4].Text);

                // In a tree that scrolls, Ctrl+G on a collapsed station expands, selects and focuses it in view;
                // its [-] and [+], clicked as the list view takes a click, keep the view and select no other row.
                TreeListView tree = FindControl<TreeListView>(main.Controls, "treeListView1");
                Row(tree, "Slot 0").Expanded = true;
                Row(tree, "RIO3").Expanded = false;
                Focus(network, "RIO3");
                Key(network, Keys.Control | Keys.G);
                TreeListView.Node rio3 = Row(tree, "RIO3");
                Assert.True(rio3.Selected && rio3.Focused && rio3.Expanded);
                // The row after RIO3 has RIO3 as its parent, which shows it was expanded.
                Assert.Same(rio3, ((TreeListView.Node)tree.Items[rio3.Index + 1]).ParentNode);
                // The first row must be scrolled above the top while RIO3 sits wholly above the
                // horizontal scroll bar; Dump gives the failure text.
                Assert.True(tree.Items[0].Bounds.Y < 0 && rio3.Bounds.Y > 0 && rio3.Bounds.Bottom <= tree.ClientSize.Height - SystemInformation.HorizontalScrollBarHeight, Dump(tree));
                int y = rio3.Bounds.Y;
                Rectangle box = rio3.SubItems[1].Bounds;
                // The click point is the column-1 box moved right by Level * 16 + 5 and down by 5;
                // at level 0 that is box.X + 5.
                Point pt = new Point(box.X + rio3.Level * 16 + 5, box.Y + 5);
                Control rows = (Control)Field(tree, "item_control");
                // The first click must collapse RIO3 and the second expand it; each time the row
                // keeps its Y position and remains the only selection.
                foreach (bool bExpanded in new[] { false, true })
                {
                    Cursor.Position = tree.PointToScreen(pt);
                    // The event goes to the inner item_control, the control that takes the clicks;
                    // Cursor.Position was set to the same point beforehand.
                    typeof(Control).GetMethod("OnMouseDown", Members).Invoke(rows, new object[] { new MouseEventArgs(MouseButtons.Left, 1, pt.X, pt.Y, 0) });
                    Application.DoEvents();
                    Assert.Equal(bExpanded, rio3.Expanded);
                    Assert.Equal(y, rio3.Bounds.Y);
                    Assert.Equal(1, tree.SelectedItems.Count);
                    Assert.True(rio3.Selected);
                }

                // The device configurator is a host; a device without its file is not offered to it.
                Focus(network, "RIO2");
                // The path comes from the station in the row's Tag, with its extension changed to
                // .saiadev.
                File.Delete(Path.ChangeExtension(((Network.Station)Item(network, "RIO2").Tag).FilePath, ".saiadev"));
                Func<string> message = AnswerMessage();
                Click(view, "idDeviceConfigurator");
                Assert.StartsWith("File not found: ", message());
            });
            Assert.Contains("<Item name=\"ipaddress\">192.168.10.13</Item>", File.ReadAllText(Path.Combine(sProj, "RIO3", "RIO3.saiadev")));
            Assert.True(File.Exists(Path.Combine(sProj, "Ext1", "Ext1.5hw")));
            string sNet = File.ReadAllText(Path.Combine(sProj, "Master", "RIO Network.saiario")).Replace("\r", "");
            // After RIO3's name, any number of whole lines may come before ModuleID=PCD3E110, so
            // the pasted station keeps RIO1's module.
            Assert.Matches(@"Name=RIO3\n(.*\n)*ModuleID=PCD3E110\n", sNet);
        }

        [Fact]
        public void RenumbersIPAddressesFromTheFirstWithTheRouter()
        {
            string sProj = WithProjectManager((main, view, network) =>
            {
                // Both stations are selected so both are renumbered.
                Item(network, "RIO1").Selected = Item(network, "RIO2").Selected = true;
                Answer<RenumIPAddsForm2>(form =>
                {
                    TextBox[] texts = (TextBox[])Field(form, "texts");
                    texts[0].Text = "10.0.0.1";
                    ((CheckBox[])Field(form, "checks"))[2].Checked = true;
                    texts[2].Text = "10.0.0.254";
                });
                Menu(main, "idRenumberIPAddresses");
                Assert.Equal("10.0.0.2", Item(network, "RIO2").SubItems[2].Text);
            });
            // The hardware file must carry both the new address and the router, and the
            // device-configuration file the address.
            string sHW = File.ReadAllText(Path.Combine(sProj, "RIO2", "RIO2.5hw"));
            Assert.Contains("IPAddress=10.0.0.2\n", sHW);
            Assert.Contains("IPDefaultRouter=10.0.0.254\n", sHW);
            Assert.Contains("<Item name=\"ipaddress\">10.0.0.2</Item>", File.ReadAllText(Path.Combine(sProj, "RIO2", "RIO2.saiadev")));
        }
    }
}
