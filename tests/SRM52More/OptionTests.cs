/*
 * Tests the symbol editor's options dialog, its renumber command and its Edit Data menu item, each
 * against a fresh plant.sy5. Each test makes a new folder, opens a Window on the file, fetches the
 * SymbolGrid and the document grid, runs a menu item by name through Commands.Run, and reads cell
 * values back with Commands.Field. Dialogs are answered by the callback held in w.Answer, which
 * gets the form and returns its result, so Answer must be set before the command that opens the
 * dialog. The options test deletes SEOptions.SEOptionFile before and after, so saved options
 * cannot carry over into other runs.
 */
extern alias SRM52;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using ElveRo.PG5.SymbolDB;
using ElveRo.PG5.SymbolManager;
using SRM52::ElveRo.PG5.SymbolManager;
using Suite.Tests.SRM52;
using Suite.Tests.SRM52Find;
using Syncfusion.Windows.Forms.Grid;
using Xunit;

namespace Suite.Tests.SRM52More
{
    /// <summary>Options, edit data, renumber.</summary>
    public class OptionTests
    {
        [Fact]
        public void OptionsAreWrittenOnOkAndTakeEffect()
        {
            string sDir = Commands.NewFolder();
            // With no option file left over, the file read after OK can only hold what this dialog
            // wrote.
            File.Delete(SEOptions.SEOptionFile);
            using (Window w = new Window(Path.Combine(sDir, "plant.sy5")))
            {
                SymbolGrid symbols = Commands.Symbols(w, "plant.sy5");
                var grid = Window.Grid(w.Document("plant.sy5"));
                // the insert option: a new symbol copies the current line
                w.Answer = f =>
                {
                    // The property grid's object is edited through TypeDescriptor by display name,
                    // so "Insert Symbol" has to match the name the grid shows.
                    object bag = Window.Get<PropertyGrid>(f, "propGrid").SelectedObject;
                    TypeDescriptor.GetProperties(bag)["Insert Symbol"].SetValue(bag, "Copy Of Line");
                    // Clicking OK, rather than just returning OK, runs the button's handler, which
                    // is what writes the option file.
                    Window.Get<Button>(f, "btOK").PerformClick();
                    return f.DialogResult;
                };
                Commands.Run(symbols, "optionsToolStripMenuItem");
                string sOptions = File.ReadAllText(SEOptions.SEOptionFile);
                // The choice "Copy Of Line" is stored as CreateSymbol set to true.
                Assert.Contains("<CreateSymbol>true</CreateSymbol>", sOptions);
                // The Level row is made current so that the new symbol has a line to copy.
                grid.CurrentCell.MoveTo(Window.Row(grid, "Level"), 2);
                Commands.Run(symbols, "newToolStripMenuItem");
                // The copy is found under the name Level1, and its Expression must read 3001.
                Assert.Equal("3001", Commands.Field(w, "plant.sy5", "Level1", "Expression"));
            }
            File.Delete(SEOptions.SEOptionFile);
        }

        [Fact]
        public void RenumberNumbersTheSelectedSymbolsOfTheFirstOnesTypeFromItsAddress()
        {
            string sDir = Commands.NewFolder();
            using (Window w = new Window(Path.Combine(sDir, "plant.sy5")))
            {
                SymbolGrid symbols = Commands.Symbols(w, "plant.sy5");
                var grid = Window.Grid(w.Document("plant.sy5"));
                // Expanding all groups turns every symbol into a row, so Window.Row can find Temp
                // and Lamp and the selected range covers the symbols between them.
                Commands.Run(symbols, "expandAllToolStripMenuItem");
                // The selection runs from Temp to Lamp, so Temp is the first selected symbol.
                grid.Selections.Add(GridRangeInfo.Rows(Window.Row(grid, "Temp"), Window.Row(grid, "Lamp")));
                Commands.Run(symbols, "renumberToolStripMenuItem");
                // Temp keeps 3010 and Level, after it, gets 3011; Full is expected at 12 and Alarm
                // at 40, unchanged by that count.
                Assert.Equal("3010", Commands.Field(w, "plant.sy5", "Temp", "Expression"));
                Assert.Equal("3011", Commands.Field(w, "plant.sy5", "Level", "Expression"));
                Assert.Equal("12", Commands.Field(w, "plant.sy5", "Full", "Expression"));
                Assert.Equal("40", Commands.Field(w, "plant.sy5", "Alarm", "Expression"));
            }
        }

        [Fact]
        public void EditDataIsOfferedOnlineAndOpensOnTheSymbolsTypeAndAddress()
        {
            string sDir = Commands.NewFolder();
            using (Window w = new Window(Path.Combine(sDir, "plant.sy5")))
            {
                SymbolGrid symbols = Commands.Symbols(w, "plant.sy5");
                var grid = Window.Grid(w.Document("plant.sy5"));
                grid.CurrentCell.MoveTo(Window.Row(grid, "Level"), 2);
                ContextMenuStrip menu = Window.Get<ContextMenuStrip>(symbols, "mnuSymbols");
                // OnOpening is protected, so it is called by reflection to run the menu's enabling
                // logic without showing the menu.
                MethodInfo opening = typeof(ToolStripDropDown).GetMethod("OnOpening", BindingFlags.Instance | BindingFlags.NonPublic);
                opening.Invoke(menu, new object[] { new CancelEventArgs() });
                ToolStripItem editData = Window.Get<ToolStripItem>(symbols, "editDataToolStripMenuItem");
                // Before Online is set, Edit Data stays disabled.
                Assert.False(editData.Enabled);

                ((Symbols)w.Document("plant.sy5").DataBase.GetDataSet()).Online = true;
                // The menu is opened again so that the item's state is worked out afresh with
                // Online set.
                opening.Invoke(menu, new object[] { new CancelEventArgs() });
                Assert.True(editData.Enabled);
                // The dialog is accepted at once; with no device, the result shows up in
                // w.Messages instead of as an edit.
                w.Answer = f => DialogResult.OK;
                Commands.Run(symbols, "editDataToolStripMenuItem");
                Assert.Contains(w.Messages, m => m.StartsWith("R ") && m.Contains("no device connected"));
            }
        }
    }
}
