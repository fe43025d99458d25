/*
 * Drives the SRIO main window through its menus and dialogs by reflection to check renumbering,
 * renaming, tagging, transfer rates, IP address checks, the about box, help and the watch window
 * command. Each test runs inside WithMediaMapping or WithMainWindow from the statically imported
 * SRIOTests and MediaMappingTests, which supply the main form and the media mapping tree. A dialog
 * is answered by registering a handler with Answer<T> before the click that opens it. A message
 * box is answered by calling AnswerMessage before the action that shows it. The text
 * WithMediaMapping returns is checked once the window work is done.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using ElveRo.PG5.SRIO;
using Xunit;
using static Suite.Tests.SRIO.SRIOTests;
using static Suite.Tests.SRIO.MediaMappingTests;

namespace Suite.Tests.SRIO
{
    public class ToolsTests
    {
        /// <summary>Clicks an item of the main window's menus.</summary>
        internal static void Menu(Form mainForm, string sItem)
        {
            // The item is looked up by field name and its PerformClick is found by reflection, so
            // the item's type is never named here; if no such method exists GetMethod returns null
            // and the Invoke call throws.
            object item = Field(mainForm, sItem);
            item.GetType().GetMethod("PerformClick").Invoke(item, null);
        }

        static Network NetworkOf(Form mainForm)
        {
            // Reads the static Network field of the Program type in the main form's own assembly,
            // so the test sees the same instance the window edits, including changes made by undo
            // and redo.
            return (Network)mainForm.GetType().Assembly.GetType("ElveRo.PG5.SRIO.Program").GetField("Network").GetValue(null);
        }

        static string Cell(TreeListView tree, string sRow, MediaMappingView2.ColNum column)
        {
            // The enum value is cast straight to a cell index, so ColNum's order has to follow the
            // tree's column order.
            return Row(tree, sRow).Cells[(int)column].Text;
        }

        /// <summary>The text of the next message box, answered with OK once it shows (then disposed).</summary>
        internal static Func<string> AnswerMessage()
        {
            // The closure below captures box, and the timer sets it only once the box is found.
            Form box = null;
            // A WinForms Timer ticks through the UI thread's message loop, so it still fires while
            // a modal message box pumps messages and can press its OK button; it polls every 20
            // ms.
            Timer timer = new Timer { Interval = 20 };
            timer.Tick += (s, e) =>
            {
                // The box is matched by type name and visibility among all open forms.
                foreach (Form form in Application.OpenForms)
                    if (form.GetType().Name == "MessageBoxForm" && form.Visible)
                    {
                        // The timer is disposed before the click so it answers only this one box;
                        // each later box needs a new AnswerMessage call.
                        timer.Dispose();
                        box = form;
                        FindButton(form.Controls, "OK").PerformClick();
                        return;
                    }
            };
            timer.Start();
            // Call the returned function only after the action that showed the box has returned,
            // when the tick has stored the box; it disposes the box and reads its msgbox_text
            // field.
            return () =>
            {
                box.Dispose();
                return (string)Field(box, "msgbox_text");
            };
        }

        [Fact]
        public void RenumbersManagerAddressesIDsAndDataTransferAddresses()
        {
            // Renumbers manager addresses, station and transfer IDs, and a new data transfer
            // array's slave addresses, checking the tree, the station list and the network object
            // through an undo and redo of each.
            string sNet = WithMediaMapping((mainForm, tree) =>
            {
                MainForm main = (MainForm)mainForm;
                // The handler fills the register start with 2000 and the flag start with 3000.
                Answer<RenumAddsForm2>(form =>
                {
                    ((TextBox)Field(form, "textRegister")).Text = "2000";
                    ((TextBox)Field(form, "textFlag")).Text = "3000";
                });
                Menu(mainForm, "idRenumberMasterAddresses");
                // The diagnostic flags come first from 3000, then RIO1's 8 input flags, then RIO2's outputs.
                Assert.Equal("3000", Cell(tree, "S.RIO.DiagFlagBase", MediaMappingView2.ColNum.MasterAdds));
                // RIO1's slot 0 at 3016 leaves 16 flags for diagnostics (3000 to 3015); RIO2's
                // slot 0 follows at 3016 + 8 = 3024.
                Assert.Equal("3016", Cell(tree, "S.RIO.RIO1.Slot0", MediaMappingView2.ColNum.MasterAdds));
                // Slot 1 is numbered from the register start 2000, apart from the flag sequence.
                Assert.Equal("2000", Cell(tree, "S.RIO.RIO1.Slot1", MediaMappingView2.ColNum.MasterAdds));
                Assert.Equal("3024", Cell(tree, "S.RIO.RIO2.Slot0", MediaMappingView2.ColNum.MasterAdds));
                // After Undo the diagnostic base and RIO1's slot 0 read 2000 and 2016, the same
                // 16-flag gap as before; Redo brings the renumbering back for the later checks and
                // the saved text.
                Assert.True(main.UndoRedoManager.Undo());
                Assert.Equal("2000", Cell(tree, "S.RIO.DiagFlagBase", MediaMappingView2.ColNum.MasterAdds));
                Assert.Equal("2016", Cell(tree, "S.RIO.RIO1.Slot0", MediaMappingView2.ColNum.MasterAdds));
                Assert.True(main.UndoRedoManager.Redo());

                Answer<RenumIDsForm>(form =>
                {
                    // The label counts the IDs before renumbering.
                    Assert.StartsWith("3 station IDs (1-3), 3 transfer IDs", ((Label)Field(form, "labelIDs")).Text);
                    ((TextBox)Field(form, "textStation")).Text = "10";
                    ((TextBox)Field(form, "textData")).Text = "100";
                });
                Menu(mainForm, "idRenumberIDs");
                // listView1 holds one row per station, with the station ID in subitem 9.
                ListView network = FindControl<ListView>(mainForm.Controls, "listView1");
                // The manager takes the first ID.
                Assert.Equal("11", network.Items[0].SubItems[9].Text);
                Assert.Equal("12", network.Items[1].SubItems[9].Text);
                Assert.True(main.UndoRedoManager.Undo());
                // Undo brings back station ID 2 and, on the Network object, manager ID 1.
                Assert.Equal("2", network.Items[0].SubItems[9].Text);
                Assert.Equal(1, NetworkOf(mainForm).MasterID);
                Assert.True(main.UndoRedoManager.Redo());

                // The media mapping view's command, reached through the tree's parent, adds an
                // array with 3 media to the selected RIO1.
                Select(tree, Row(tree, "RIO1"));
                Answer<DataTransferForm>(form => ((NumericUpDown)Field(form, "numberOfMedia")).Value = 3);
                Click(tree.Parent, "idNewDataTransferArray");
                Select(tree, Row(tree, "RIO1"));
                // After renumbering RIO1 has station ID 11; its base register address is kept to
                // compare after Undo.
                Network.Station rio1 = NetworkOf(mainForm).FindStationID(11);
                int oldBase = rio1.BaseRegisterAdds;
                Answer<RenumAddsForm2>(form => ((TextBox)Field(form, "textRegister")).Text = "500");
                Menu(mainForm, "idRenumberSlaveAddresses");
                // The fourth child of the array row shows slave address 502 once the register
                // start is 500.
                Assert.Equal("502", Row(tree, "Data Transfer Array").ChildNodes[3].Cells[(int)MediaMappingView2.ColNum.SlaveAdds].Text);
                // Undo puts the station's base address back too.
                Assert.True(main.UndoRedoManager.Undo());
                Assert.Equal(oldBase, rio1.BaseRegisterAdds);
                Assert.True(main.UndoRedoManager.Redo());
            });
            // The saved text uses \n line ends, and each Contains spans consecutive keys, so these
            // checks also fix the order of keys within a section.
            Assert.Contains("DiagFlagAdds=3000\n", sNet);
            Assert.Contains("BaseFlagAdds=3000\nBaseRegisterAdds=2000\n", sNet);
            Assert.Contains("MasterID=10\n", sNet);
            Assert.Contains("[Stn0]\nName=RIO1\nStationID=11\n", sNet);
            Assert.Contains("BaseAdds=500\nNumberOfMedia=3\n", sNet);
        }

        [Fact]
        public void RenamesSymbolsTagNamesAndTransferRates()
        {
            // Renames three inputs with a template, tags two of them, and sets a transfer rate
            // through the overview dialog, then checks the saved names, tags and rate.
            string sNet = WithMediaMapping((mainForm, tree) =>
            {
                MainForm main = (MainForm)mainForm;
                Select(tree, Row(tree, "RIO.RIO1.Input00"), Row(tree, "RIO.RIO1.Input01"), Row(tree, "RIO.RIO1.Input02"));
                // The selected cell index points the rename command at the manager symbol column.
                tree.SelectedCellIndex = (int)MediaMappingView2.ColNum.MasterSymbol;
                Answer<RenameSymbolsForm>(form =>
                {
                    // The dialog proposes the shared name with ## in place of the differing digits
                    // of Input00 to Input02.
                    Assert.Equal("RIO.RIO1.Input##", ((TextBox)Field(form, "textTemplate")).Text);
                    ((TextBox)Field(form, "textTemplate")).Text = "Hall.In##";
                    ((TextBox)Field(form, "textStart")).Text = "1";
                });
                Menu(mainForm, "idRenameMasterSymbols");
                // With start 1 the three inputs become Hall.In01 to Hall.In03, so Input02 ends as
                // Hall.In03.
                Assert.Equal("Hall.In03", Cell(tree, "Hall.In03", MediaMappingView2.ColNum.MasterSymbol));
                Assert.True(main.UndoRedoManager.Undo());
                // After Undo the old name has a row again; Row serves as the check.
                Row(tree, "RIO.RIO1.Input02");
                Assert.True(main.UndoRedoManager.Redo());

                Select(tree, Row(tree, "Hall.In01"), Row(tree, "Hall.In02"));
                // Each line of the tag box is one tag, so both selected symbols get S_RIO and
                // Hall; Hall.In03 was not selected and keeps only S_RIO in the saved text.
                Answer<TagNamesForm>(form => ((TextBox)Field(form, "textTags")).Lines = new[] { "S_RIO", "Hall" });
                Click(tree.Parent, "idSymbolTagNames");

                Answer<TransferRatesOverviewForm>(form =>
                {
                    ListView list = (ListView)Field(form, "listTransfers");
                    Assert.Equal("S.RIO.RIO1.Slot0.DigitalInput", list.Items[0].SubItems[2].Text);
                    list.FocusedItem = list.Items[0];
                    Answer<TransferRateForm>(rate => ((ComboBox)Field(rate, "comboRate")).Text = "400");
                    // OnEditRate is non-public and is invoked by reflection with the list as
                    // sender; the TransferRateForm handler is registered just before it because
                    // this call opens that dialog.
                    typeof(TransferRatesOverviewForm).GetMethod("OnEditRate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { list, EventArgs.Empty });
                });
                Menu(mainForm, "idTransferRateOverview");
                // The rate 400 shows as 400ms in the tree and is saved as TransferRate=400.
                Assert.Equal("400ms", Cell(tree, "S.RIO.RIO1.Slot0", MediaMappingView2.ColNum.TransferRate));
            });
            Assert.Contains("Name0=Hall.In01\nDesc0=Input 0\nTags0=S_RIO,Hall\n", sNet);
            Assert.Contains("Name2=Hall.In03\nDesc2=Input 2\nTags2=S_RIO\n", sNet);
            Assert.Matches(@"\[Stn0:Module0:Range0\]\nTransferID=\d+\nTransferRate=400\n", sNet);
        }

        [Fact]
        public void TheIPDialogRefusesAnAddressAndTheDefaultConfigurationNeedsItsHost()
        {
            string sDir;
            string sMaster = CopyProject(out sDir);
            // With the default configuration file deleted, the final check shows the file has been
            // written again by the time the window closes.
            File.Delete(Path.Combine(sDir, "Proj", "Default RIO Configuration.5hw"));
            WithMainWindow(sMaster, (mainForm, program) =>
            {
                // The dialog refuses an address that is not one and keeps open.
                Func<string> message;
                // The dialog is built directly with a starting address and opened by ShowDialog
                // below, after its handler is set up.
                RenumIPAddsForm2 dialog = new RenumIPAddsForm2 { m_sIPAddress = "192.168.10.11" };
                Answer<RenumIPAddsForm2>(form =>
                {
                    TextBox address = ((TextBox[])Field(form, "texts"))[0];
                    address.Text = "192.168.10.300";
                    // The message handler is set before the OK click that shows the error box.
                    message = AnswerMessage();
                    FindButton(form.Controls, "OK").PerformClick();
                    Assert.Equal("'192.168.10.300' is not a valid IP address.", message());
                    // The refused address keeps the dialog open, so the handler can type a valid
                    // one.
                    Assert.True(form.Visible);
                    address.Text = "192.168.020.1";
                });
                Assert.Equal(DialogResult.OK, dialog.ShowDialog(mainForm));
                // The leading zero of an octet is dropped: 020 is stored as 20.
                Assert.Equal("192.168.20.1", dialog.m_sIPAddress);

                message = AnswerMessage();
                Menu(mainForm, "idDefaultConfiguration");
                // The command reports in a message box that the configurator could not be started.
                Assert.Equal("Failed to start Device Configurator", message());
            });
            // The recreated file holds an IPAddress entry.
            Assert.Contains("IPAddress=192.168.10.100", File.ReadAllText(Path.Combine(sDir, "Proj", "Default RIO Configuration.5hw")));
        }

        [Fact]
        public void AboutHelpAndAddToWatchWindow()
        {
            // Checks the about box link, the help command's message, and the watch window command
            // with no manager symbol marked and with two marked.
            WithMediaMapping((mainForm, tree) =>
            {
                string sLink = null;
                Answer<AboutForm>(form => sLink = ((LinkLabel)FindControl<LinkLabel>(form.Controls, "")).Text);
                Menu(mainForm, "barItem25");
                Assert.Equal("http://www.rio-vendor.example", sLink);

                Func<string> message = AnswerMessage();
                Menu(mainForm, "barItem24");
                // The message starts with the fixed text followed by a line break.
                Assert.StartsWith("Can't open help file: \n", message());

                // A slot row alone marks no manager symbols, so the command stops with that
                // message.
                Select(tree, Row(tree, "Slot 0, 8 digital inputs"));
                message = AnswerMessage();
                Click(tree.Parent, "idAddToWatchWindow");
                Assert.Equal("No manager symbols are marked", message());
                // Two input rows in the manager symbol column are marked, and the command then
                // reports that adding them failed.
                Select(tree, Row(tree, "RIO.RIO1.Input00"), Row(tree, "RIO.RIO1.Input01"));
                tree.SelectedCellIndex = (int)MediaMappingView2.ColNum.MasterSymbol;
                message = AnswerMessage();
                Click(tree.Parent, "idAddToWatchWindow");
                Assert.Equal("Failed to add symbols to the Watch Window", message());
            });
        }
    }
}
