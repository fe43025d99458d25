/*
 * Tests of the address commands on a copy of plant.sy5 that Commands.NewFolder places in a fresh
 * folder. Each test selects rows with Select or moves the current cell, then runs a command by its
 * menu item name. When the command shows a form, the lambda given to w.Answer receives that form,
 * fills it in and returns a DialogResult. Results are read back from the file's SymbolTable
 * through Commands.Field.
 */
extern alias SRM52;
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Windows.Forms;
using SRM52::ElveRo.PG5.SymbolManager;
using Suite.Tests.SRM52;
using Syncfusion.Windows.Forms.Grid;
using Xunit;

namespace Suite.Tests.SRM52Find
{
    /// <summary>Align addresses (Ctrl+U), change scope, address ranges (Ctrl+I), clear and assign addresses.</summary>
    public class AddressTests
    {
        /// <summary>
        /// Each name adds a whole-row range to the current selection without replacing it, so
        /// several rows end up selected together.
        /// </summary>
        static void Select(DataBoundSortGrid grid, params string[] names)
        {
            foreach (string sName in names)
                grid.Selections.Add(GridRangeInfo.Row(Window.Row(grid, sName)));
        }

        [Fact]
        public void AlignNumbersTheAddressesOfEachTypeFromTheStartSetAndIsUndoneInOneStep()
        {
            string sDir = Commands.NewFolder();
            using (Window w = new Window(Path.Combine(sDir, "plant.sy5")))
            {
                SymbolGrid symbols = Commands.Symbols(w, "plant.sy5");
                var grid = Window.Grid(w.Document("plant.sy5"));
                Select(grid, "Level", "Alarm", "Lamp");
                w.Answer = f =>
                {
                    // The align dialog is filled through the TypeDescriptor properties of its
                    // Properties object, in the same way a property grid would set them.
                    object bag = ((ResourceForm)f).Properties;
                    PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(bag);
                    properties["Mode"].SetValue(bag, "Start from");
                    properties["Registers"].SetValue(bag, "500");
                    properties["Outputs"].SetValue(bag, "60");
                    Window.Get<Button>(f, "btOK").PerformClick();
                    return f.DialogResult;
                };
                Commands.Run(symbols, "alignResourceToolStripMenuItem");
                // Worked result: the register Level starts at 500, and the outputs Alarm and Lamp
                // are numbered 60 and 61.
                Assert.Equal("500", Commands.Field(w, "plant.sy5", "Level", "Expression"));
                Assert.Equal("60", Commands.Field(w, "plant.sy5", "Alarm", "Expression"));
                Assert.Equal("61", Commands.Field(w, "plant.sy5", "Lamp", "Expression"));
                // Pump_On was not selected and keeps 200.
                Assert.Equal("200", Commands.Field(w, "plant.sy5", "Pump_On", "Expression"));
                // A single undo brings back both Level's 3000 and Lamp's 41, so the whole align is
                // one undo step.
                Commands.Run(symbols, "undoToolStripMenuItem");
                Assert.Equal("3000", Commands.Field(w, "plant.sy5", "Level", "Expression"));
                Assert.Equal("41", Commands.Field(w, "plant.sy5", "Lamp", "Expression"));
            }
        }

        [Fact]
        public void ChangeScopeSetsTheScopeOfTheSelectedSymbolsAndOfTheGroupsMembers()
        {
            string sDir = Commands.NewFolder();
            using (Window w = new Window(Path.Combine(sDir, "plant.sy5")))
            {
                SymbolGrid symbols = Commands.Symbols(w, "plant.sy5");
                var grid = Window.Grid(w.Document("plant.sy5"));
                Select(grid, "Level", "Tank");
                // Tank is a group, so its members Temp and Full also get ScopeID 1; Alarm was not
                // selected and keeps 3.
                Commands.Run(symbols, "mnumakePublic");
                foreach (string sName in new[] { "Level", "Temp", "Full" })
                    Assert.Equal("1", Commands.Field(w, "plant.sy5", sName, "ScopeID"));
                Assert.Equal("3", Commands.Field(w, "plant.sy5", "Alarm", "ScopeID"));
                // With the selection cleared, only the current cell on Pump_On chooses the symbol
                // that becomes external.
                grid.Selections.Clear();
                grid.CurrentCell.MoveTo(Window.Row(grid, "Pump_On"), 2);
                Commands.Run(symbols, "mnumakeExternal");
                Assert.Equal("2", Commands.Field(w, "plant.sy5", "Pump_On", "ScopeID"));
            }
        }

        [Fact]
        public void AnAddressRangeThatEndsBelowItsStartIsRefusedAndAGoodOneIsSaved()
        {
            string sDir = Commands.NewFolder();
            using (Window w = new Window(Path.Combine(sDir, "plant.sy5")))
            {
                SymbolGrid symbols = Commands.Symbols(w, "plant.sy5");
                var grid = Window.Grid(w.Document("plant.sy5"));
                // The pump lets the switch to address mode take effect before the current cell is
                // moved and the command runs.
                symbols.SetAddressMode(true);
                Window.Pump();
                grid.CurrentCell.MoveTo(Window.Row(grid, "Level"), 2);
                int iShown = 0;
                bool bPressed = false;
                string sTitle = null;
                w.Answer = f =>
                {
                    // Any other form, such as the refusal message, is closed with OK.
                    if (!(f is AddressForm))
                        return DialogResult.OK;
                    // While the deferred OK click has not yet run, a further call for the
                    // AddressForm returns None and leaves the ranges untouched.
                    if (bPressed)
                        return DialogResult.None;
                    sTitle = f.Text;
                    DataTable ranges = (DataTable)Window.Get<DataGridView>(f, "dgvRanges").DataSource;
                    // Takes the first row of type R in the ranges table that the dialog's grid is
                    // bound to.
                    DataRow registers = ranges.Select("Type = 'R'")[0];
                    registers["Start"] = 5000;
                    // First pass: End 10 is below Start 5000 and is refused. Second pass: End 5100
                    // is accepted, so iShown ends at 2.
                    registers["End"] = iShown++ == 0 ? 10 : 5100;
                    // OK is pressed after the answer returns: its refusal shows a message of its own
                    bPressed = true;
                    // BeginInvoke queues the click to run after this answer has returned; bPressed
                    // is cleared only once the click has finished.
                    f.BeginInvoke((Action)delegate { Window.Get<Button>(f, "btnOK").PerformClick(); bPressed = false; });
                    return DialogResult.None;
                };
                Commands.Run(symbols, "mnuAddressRange");
                Assert.Equal("Address ranges: Registers", sTitle);
                Assert.Equal(2, iShown);
                Assert.Contains("The range of R ends below its start.", w.Messages);
                // The accepted range is written to plant.adr beside the symbol file.
                Assert.Contains("<End>5100</End>", File.ReadAllText(Path.Combine(sDir, "plant.adr")));
            }
        }
    }
}
