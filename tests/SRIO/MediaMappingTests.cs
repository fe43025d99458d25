/*
 * Tests the S-RIO media mapping view, a TreeListView inside a MediaMappingView2, entirely through
 * its own controls and non-public members. WithMediaMapping copies the sample project, opens the
 * main window, expands the tree, and runs the test's job. It then saves and returns the network
 * file. Helpers find rows by text, select them, edit cells in place, and click tool strip items.
 * Dialogs are answered by a timer armed before the click that opens them. Each test checks the
 * tree or status bar during the job and the saved file afterwards.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using ElveRo.PG5.SRIO;
using Xunit;
using static Suite.Tests.SRIO.SRIOTests;

namespace Suite.Tests.SRIO
{
    public class MediaMappingTests
    {
        /// <summary>
        /// Both static and instance, public and non-public, since the helpers reach private fields
        /// and the non-public BeginEditing, GetMarkedComments and OnDragDrop.
        /// </summary>
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        internal static object Field(object o, string sName)
        {
            // GetField does not return private fields declared on a base class, so each type up
            // the chain is asked in turn. If no type declares the name, MissingFieldException is
            // thrown.
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo field = t.GetField(sName, Members);
                if (field != null)
                    return field.GetValue(o);
            }
            throw new MissingFieldException(sName);
        }

        internal static void Click(Control owner, string sItem)
        {
            ((ToolStripItem)Field(owner, sItem)).PerformClick();
        }

        /// <summary>
        /// One line per row: its level, a colon, then each cell's text followed by "|". In
        /// "1:|Master: Master|" the first cell is empty and the second holds the caption.
        /// </summary>
        internal static string Dump(TreeListView tree)
        {
            string s = "";
            foreach (TreeListView.Node node in tree.Items)
            {
                s += node.Level + ":";
                foreach (TreeListView.Node.Cell cell in node.Cells)
                    s += cell.Text + "|";
                s += "\n";
            }
            return s;
        }

        /// <summary>The first row whose first cell (the manager symbol or caption) starts with the text.</summary>
        internal static TreeListView.Node Row(TreeListView tree, string sText)
        {
            // Matches on a prefix of Cells[1], so Row(tree, "RIO1") finds the first row whose
            // caption begins with "RIO1", here "RIO1, PCD3.T665, Hall inputs". When nothing
            // matches, the exception carries the whole dump.
            foreach (TreeListView.Node node in tree.Items)
                if (node.Cells[1].Text.StartsWith(sText))
                    return node;
            throw new Exception(sText + " not shown:\n" + Dump(tree));
        }

        /// <summary>
        /// The first node given becomes the focused one; at least one node must be passed.
        /// </summary>
        internal static void Select(TreeListView tree, params TreeListView.Node[] nodes)
        {
            tree.ClearSelectedNodes();
            foreach (TreeListView.Node node in nodes)
                node.Selected = true;
            nodes[0].Focused = true;
        }

        /// <summary>Edits a cell as F2, typing and Enter do; gives what the status bar then says.</summary>
        static string Edit(Form mainForm, TreeListView tree, TreeListView.Node node, MediaMappingView2.ColNum column, string sText)
        {
            // Picks the cell through SelectedCellIndex, starts the editor with the same non-public
            // call F2 uses, and asserts it opened. EndEditing(true) commits the text. The returned
            // status message carries the error when the edit is refused.
            Select(tree, node);
            tree.SelectedCellIndex = (int)column;
            Assert.True((bool)typeof(TreeListView).GetMethod("BeginEditing", Members).Invoke(tree, new object[] { null }));
            tree.GetEditControl().Text = sText;
            tree.EndEditing(true);
            return (string)Field(mainForm, "sLastStatusBarMessage");
        }

        /// <summary>Answers the next dialog of type T (fill, then the button) once it shows.</summary>
        internal static void Answer<T>(Action<T> fill, string sButton = "OK") where T : Form
        {
            // A 20 ms timer looks for a visible form of type T other than the main form. It must
            // be armed before the click that opens the dialog: that click blocks in the dialog's
            // modal loop, which keeps the timer ticking. Disposing the timer first makes it answer
            // only one dialog.
            Timer timer = new Timer { Interval = 20 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms)
                    if (form is T && !(form is MainForm) && form.Visible)
                    {
                        timer.Dispose();
                        fill((T)form);
                        FindButton(form.Controls, sButton).PerformClick();
                        return;
                    }
            };
            timer.Start();
        }

        internal static Button FindButton(Control.ControlCollection controls, string sText)
        {
            foreach (Control control in controls)
            {
                // Searches depth first into every control that is not itself a button; null is
                // returned when no button has that exact text.
                Button button = control as Button ?? FindButton(control.Controls, sText);
                if (button != null && button.Text == sText)
                    return button;
            }
            return null;
        }

        /// <summary>Opens S-RIO on the sample network with the media mapping expanded, runs the job, saves; gives the saved network file.</summary>
        internal static string WithMediaMapping(Action<Form, TreeListView> job)
        {
            string sDir;
            string sMaster = CopyProject(out sDir);
            WithMainWindow(sMaster, (mainForm, program) =>
            {
                TreeListView tree = FindControl<TreeListView>(mainForm.Controls, "treeListView1");
                Click(tree.Parent, "idExpandAll");
                // IsModified is cleared in finally, whether the job or the save fails or not.
                try
                {
                    job(mainForm, tree);
                    Assert.True(((MainForm)mainForm).DoSave(true));
                }
                finally
                {
                    Network network = (Network)program.GetField("Network").GetValue(null);
                    network.IsModified = false;
                }
            });
            // Carriage returns are stripped so the expected key lists can be written with \n
            // alone.
            return File.ReadAllText(NetworkFile(sDir)).Replace("\r", "");
        }

        [Fact]
        public void EditsManagerAddressesSymbolsAndComments()
        {
            string sNet = WithMediaMapping((mainForm, tree) =>
            {
                Edit(mainForm, tree, Row(tree, "S.RIO.RIO1.Slot1.AnalogueOutput"), MediaMappingView2.ColNum.MasterAdds, "3000");
                Edit(mainForm, tree, Row(tree, "S.RIO.DiagFlagBase"), MediaMappingView2.ColNum.MasterAdds, "4000");
                // Moving the diagnostic flag base to 4000 must show 4009 on RIO1's diagnostic row.
                Assert.Equal("4009", Row(tree, "S.RIO.RIO1.Diagnostic").Cells[(int)MediaMappingView2.ColNum.MasterAdds].Text);
                Edit(mainForm, tree, Row(tree, "RIO.RIO1.Out01"), MediaMappingView2.ColNum.MasterSymbol, "Hall.Fan");
                Edit(mainForm, tree, Row(tree, "Hall.Fan"), MediaMappingView2.ColNum.MasterComment, "Fan speed");
                Assert.Equal(4, ((MainForm)mainForm).UndoRedoManager.UndoStackCount);
                // The name 3Fan is refused with a status bar error, and EndEditing(false) then
                // drops the editor that is still open.
                Assert.Equal("Error: Invalid symbol name", Edit(mainForm, tree, Row(tree, "RIO.RIO1.Out03"), MediaMappingView2.ColNum.MasterSymbol, "3Fan"));
                tree.EndEditing(false);
                Assert.True(((MainForm)mainForm).UndoRedoManager.Undo());
                Row(tree, "RIO.RIO1.Out03");
                // The row at index 1 (Name1 in the file) shows 3001 once the slot base is 3000.
                Assert.Equal("3001", Row(tree, "Hall.Fan").Cells[(int)MediaMappingView2.ColNum.MasterAdds].Text);
            });
            Assert.Contains("BaseAdds=3000\n", sNet);
            Assert.Contains("DiagFlagAdds=4000\n", sNet);
            Assert.Contains("Name1=Hall.Fan\nDesc1=Fan speed\nTags1=S_RIO\nAdds1=3001\n", sNet);
            Assert.Contains("Name3=RIO.RIO1.Out03\n", sNet);
        }

        [Fact]
        public void NewAndEditedDataTransferArrays()
        {
            string sNet = WithMediaMapping((mainForm, tree) =>
            {
                Select(tree, Row(tree, "RIO1"));
                // Answered before the click: the new array is named Setpoints with three media.
                Answer<DataTransferForm>(form =>
                {
                    ((TextBox)Field(form, "textName")).Text = "Setpoints";
                    ((NumericUpDown)Field(form, "numberOfMedia")).Value = 3;
                });
                Click(tree.Parent, "idNewDataTransferArray");
                TreeListView.Node array = Row(tree, "Data Transfer Array: Setpoints");
                Edit(mainForm, tree, array.ChildNodes[0], MediaMappingView2.ColNum.SlaveAdds, "500");
                Edit(mainForm, tree, array.ChildNodes[1], MediaMappingView2.ColNum.SlaveSymbol, "Setpoint.Day");
                Select(tree, Row(tree, "Data Transfer Array: Setpoints"));
                // Direction index 1 is chosen; the caption must then show manager R 1004[3] sent
                // to RIO R 500[3], and the file records the base at 1004.
                Answer<DataTransferForm>(form => ((ComboBox)Field(form, "comboDirection")).SelectedIndex = 1);
                Click(tree.Parent, "idEditDataTransferArray");
                Row(tree, "Data Transfer Array: Setpoints, Manager R 1004[3] -> RIO R 500[3]");
            });
            Assert.Contains("BaseName=S.RIO.RIO1.Setpoints\nBaseDesc=Data Transfer Array base address\nBaseTags=S_RIO\nBaseMode=AnalogueOutput\nBaseType=R\nBaseAdds=1004\n", sNet);
            Assert.Contains("BaseAdds=500\nNumberOfMedia=3\nName0=Setpoint.Day\n", sNet);
        }

        [Fact]
        public void TransferRateAndDisabledTransfer()
        {
            string sNet = WithMediaMapping((mainForm, tree) =>
            {
                Select(tree, Row(tree, "Slot 0, 8 digital inputs"));
                Answer<TransferRateForm>(form => ((ComboBox)Field(form, "comboRate")).Text = "400");
                Click(tree.Parent, "idTransferRate");
                Assert.Equal("400ms", Row(tree, "S.RIO.RIO1.Slot0.DigitalInput").Cells[(int)MediaMappingView2.ColNum.TransferRate].Text);
                Select(tree, Row(tree, "Slot 1, 4 analogue outputs"));
                Click(tree.Parent, "idTransferDisabled");
                Row(tree, "Slot 1, 4 analogue outputs [Transfer Disabled]");
            });
            // The pattern accepts any TransferID but requires the rate of 400 right after it, in
            // the section for range 0.
            Assert.Matches(@"\[Stn0:Module0:Range0\]\nTransferID=\d+\nTransferRate=400\n", sNet);
            Assert.Contains("SlotNumber=1\nNumberOfSlots=1\nNumberOfRanges=1\nTransferDisabled=1\n", sNet);
        }

        [Fact]
        public void CutCopyPasteAndDragAndDrop()
        {
            string sNet = WithMediaMapping((mainForm, tree) =>
            {
                Select(tree, Row(tree, "RIO.RIO1.Input00"));
                tree.SelectedCellIndex = (int)MediaMappingView2.ColNum.MasterSymbol;
                // Cutting the symbol cell must empty the slot's second child row.
                Click(tree.Parent, "idCut");
                Assert.Equal("", Row(tree, "Slot 0, 8 digital inputs").ChildNodes[1].Text);
                Select(tree, Row(tree, "RIO.RIO1.Out00"));
                Click(tree.Parent, "idPaste");
                // Input00's type F cannot go on an output of type R, so the paste is refused with
                // this status message; the next paste, on Lamp00, is accepted.
                Assert.Equal("Error: Cannot paste symbols: Incompatible types F -> R", Field(mainForm, "sLastStatusBarMessage"));
                Select(tree, Row(tree, "RIO.RIO2.Lamp00"));
                Click(tree.Parent, "idPaste");
                Select(tree, Row(tree, "RIO.RIO1.Input01"));
                tree.SelectedCellIndex = (int)MediaMappingView2.ColNum.MasterComment;
                Click(tree.Parent, "idCopy");
                Select(tree, Row(tree, "RIO.RIO1.Out01"));
                tree.SelectedCellIndex = (int)MediaMappingView2.ColNum.MasterComment;
                Click(tree.Parent, "idPaste");
                Select(tree, Row(tree, "RIO.RIO1.Input02"));
                tree.SelectedCellIndex = (int)MediaMappingView2.ColNum.MasterComment;
                // GetMarkedComments fills its first parameter, and reflection returns that value
                // in args[0], which becomes the dragged data.
                object[] args = { null, false };
                typeof(MediaMappingView2).GetMethod("GetMarkedComments", Members).Invoke(tree.Parent, args);
                TreeListView.Node dest = Row(tree, "RIO.RIO1.Input04");
                Rectangle bounds = dest.SubItems[(int)MediaMappingView2.ColNum.MasterComment].Bounds;
                // DragEventArgs takes screen coordinates, so a point 5 pixels inside Input04's
                // comment cell is converted from tree coordinates.
                Point drop = tree.PointToScreen(new Point(bounds.X + 5, bounds.Y + 5));
                typeof(MediaMappingView2).GetMethod("OnDragDrop", Members, null, new[] { typeof(object), typeof(DragEventArgs) }, null).Invoke(tree.Parent, new object[] { tree,
                    new DragEventArgs((IDataObject)args[0], 0, drop.X, drop.Y, DragDropEffects.All, DragDropEffects.Copy) });
            });
            // The file holds both an emptied entry 0 and an entry 0 carrying Input00 with its
            // comment, alongside the copied and dragged comments.
            Assert.Contains("Name0=\nDesc0=\n", sNet);
            Assert.Contains("Name4=RIO.RIO1.Input04\nDesc4=Input 2\n", sNet);
            Assert.Contains("Name1=RIO.RIO1.Out01\nDesc1=Input 1\n", sNet);
            Assert.Contains("Name0=RIO.RIO1.Input00\nDesc0=Input 0\n", sNet);
        }

        [Fact]
        public void DeletesSymbolsAndDataTransferArrays()
        {
            string sNet = WithMediaMapping((mainForm, tree) =>
            {
                // Deleting with two rows selected must empty names 5 and 6 but leave Input07.
                Select(tree, Row(tree, "RIO.RIO1.Input05"), Row(tree, "RIO.RIO1.Input06"));
                tree.SelectedCellIndex = (int)MediaMappingView2.ColNum.MasterSymbol;
                Click(tree.Parent, "idDelete");
                Select(tree, Row(tree, "RIO1"));
                Answer<DataTransferForm>(form => ((TextBox)Field(form, "textName")).Text = "Counters");
                Click(tree.Parent, "idNewDataTransferArray");
                Select(tree, Row(tree, "Data Transfer Array: Counters"));
                // Answer<Form> with an empty fill clicks OK on whatever dialog the delete brings
                // up.
                Answer<Form>(form => { });
                Click(tree.Parent, "idDelete");
                Assert.DoesNotContain("Data Transfer Array", Dump(tree));
            });
            Assert.Contains("Name5=\nDesc5=\n", sNet);
            Assert.Contains("Name6=\nDesc6=\n", sNet);
            Assert.Contains("Name7=RIO.RIO1.Input07\n", sNet);
            Assert.Contains("NumberOfDataTransfers=0\n", sNet);
        }

        [Fact]
        public void ExpandShowRIOsShowModulesAndColumns()
        {
            WithMediaMapping((mainForm, tree) =>
            {
                Click(tree.Parent, "idShowRIOs");
                // After Show RIOs, only the network, the master and the two stations remain.
                Assert.Equal("0:|Ether-S-IO Network|\n1:|Master: Master|\n1:|RIO1, PCD3.T665, Hall inputs|\n1:|RIO2, PCD3.T665, Hall lamps|\n", Dump(tree));
                Click(tree.Parent, "idShowModules");
                Assert.Equal(8, tree.Items.Count);
                Click(tree.Parent, "idExpandAll");
                Assert.Equal(48, tree.Items.Count);
                // Unchecking the fourth entry in the columns dialog must leave the MasterComment
                // column with width 0.
                Answer<ColumnsForm>(form => ((CheckedListBox)Field(form, "listColumns")).SetItemChecked(3, false));
                Click(tree.Parent, "idColumns");
                Assert.Equal(0, tree.Columns[(int)MediaMappingView2.ColNum.MasterComment].Width);
            });
        }

        [Fact]
        public void FindAndFindReplace()
        {
            string sNet = WithMediaMapping((mainForm, tree) =>
            {
                MediaMappingView2 view = (MediaMappingView2)tree.Parent;
                tree.Focus();
                // The Find item of the main form's bar is clicked through reflection; the tree is
                // focused first, and the view then exposes its find form.
                object findItem = Field(mainForm, "barItem19");
                findItem.GetType().GetMethod("PerformClick").Invoke(findItem, null);
                FindForm2 find = (FindForm2)Field(view, "findForm");
                ((TextBox)Field(find, "textFind")).Text = "Lamp0";
                // Each Find Next moves the focus to the next match: Lamp00, then Lamp01.
                FindButton(find.Controls, "&Find Next").PerformClick();
                Assert.Equal("RIO.RIO2.Lamp00", tree.FocusedNode.Text);
                FindButton(find.Controls, "&Find Next").PerformClick();
                Assert.Equal("RIO.RIO2.Lamp01", tree.FocusedNode.Text);
                find.Close();

                Assert.True(view.DoCommand("idFindAndReplace"));
                FindReplaceForm replace = (FindReplaceForm)Field(view, "findReplaceForm");
                ((TextBox)Field(replace, "textFind")).Text = "Lamp0";
                ((TextBox)Field(replace, "textReplace")).Text = "Light";
                FindButton(replace.Controls, "&Replace").PerformClick();
                FindButton(replace.Controls, "&Replace").PerformClick();
                FindButton(replace.Controls, "Replace &All").PerformClick();
                replace.Close();
                // After two single Replace clicks, Replace All reports six items. Replacing Lamp0
                // with Light turns RIO.RIO2.Lamp07 into RIO.RIO2.Light7.
                Assert.Equal("Find and Replace: 6 item(s) replaced", Field(mainForm, "sLastStatusBarMessage"));
            });
            Assert.Contains("Name0=RIO.RIO2.Light0\n", sNet);
            Assert.Contains("Name1=RIO.RIO2.Light1\n", sNet);
            Assert.Contains("Name7=RIO.RIO2.Light7\n", sNet);
        }
    }
}
