/*
 * Tests of the commands that move symbols between the file, the global file and scopes, on a copy
 * of plant.sy5. Each test puts the current cell on a symbol and runs a command by its menu item
 * name. Results are checked in the document's symbol table through Commands.Field, or in the files
 * written beside plant.sy5.
 */
extern alias SRM52;
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using SRM52::ElveRo.PG5.SymbolManager;
using Suite.Tests.SRM52;
using Syncfusion.Windows.Forms.Grid;
using Xunit;

namespace Suite.Tests.SRM52Find
{
    /// <summary>Public symbols to the global file, local declaration, create reference (Ctrl+E), delete unused symbols.</summary>
    public class GlobalTests
    {
        [Fact]
        public void PublicSymbolsMoveToTheGlobalFileAndBecomeExternal()
        {
            string sDir = Commands.NewFolder();
            using (Window w = new Window(Path.Combine(sDir, "plant.sy5")))
            {
                SymbolGrid symbols = Commands.Symbols(w, "plant.sy5");
                var grid = Window.Grid(w.Document("plant.sy5"));
                grid.CurrentCell.MoveTo(Window.Row(grid, "Pump_On"), 2);
                // Every dialog is answered Yes, including the confirmation, whose text is recorded
                // in w.Messages.
                w.Answer = f => DialogResult.Yes;
                Commands.Run(symbols, "SymbolsToGlobalsy5mnu");
                Assert.Contains("Move the selected symbols to the global symbols?", w.Messages);
                // Global.sy5 is written in the same folder; double spaces are turned into tabs
                // first, so the line matches whichever separator was written.
                Assert.Contains("Pump_On\tPEQU\tF\t200", File.ReadAllText(Path.Combine(sDir, "Global.sy5")).Replace("  ", "\t"));
                // The symbol stays in plant.sy5 as external, with ScopeID 2 and an empty
                // expression.
                Assert.Equal("2", Commands.Field(w, "plant.sy5", "Pump_On", "ScopeID"));
                Assert.Equal("", Commands.Field(w, "plant.sy5", "Pump_On", "Expression"));
            }
        }

        [Fact]
        public void LocalDeclarationIsToggledAndSavedAsAPlainEqu()
        {
            string sDir = Commands.NewFolder();
            string sFile = Path.Combine(sDir, "plant.sy5");
            using (Window w = new Window(sFile))
            {
                SymbolGrid symbols = Commands.Symbols(w, "plant.sy5");
                var grid = Window.Grid(w.Document("plant.sy5"));
                grid.CurrentCell.MoveTo(Window.Row(grid, "Pump_On"), 2);
                Commands.Run(symbols, "useLocalDeclarationmnu");
                // The first run sets UseLocalDecl to 1, and the saved file then holds no PEQU; the
                // second run clears it back to 0.
                Assert.Equal("1", Commands.Field(w, "plant.sy5", "Pump_On", "UseLocalDecl"));
                Assert.True(w.Form.SaveFile(w.Document("plant.sy5")));
                Assert.DoesNotContain("PEQU", File.ReadAllText(sFile));
                Commands.Run(symbols, "useLocalDeclarationmnu");
                Assert.Equal("0", Commands.Field(w, "plant.sy5", "Pump_On", "UseLocalDecl"));
            }
        }

        [Fact]
        public void CreateReferenceAddsASymbolAddressedByTheFirst()
        {
            string sDir = Commands.NewFolder();
            using (Window w = new Window(Path.Combine(sDir, "plant.sy5")))
            {
                SymbolGrid symbols = Commands.Symbols(w, "plant.sy5");
                var grid = Window.Grid(w.Document("plant.sy5"));
                grid.CurrentCell.MoveTo(Window.Row(grid, "Level"), 2);
                Commands.Run(symbols, "createReferenceToolStripMenuItem");
                // The new symbol is found by its expression Level+1; exactly one must exist, with
                // Level's type R and a row of its own in the grid.
                DataRow[] rows = ((DataSet)w.Document("plant.sy5").DataBase.GetDataSet()).Tables["SymbolTable"].Select("Expression = 'Level+1'");
                Assert.Single(rows);
                Assert.Equal("R", rows[0]["Type"]);
                Assert.True(Window.Row(grid, rows[0]["Name"].ToString()) > 0);
            }
        }

        [Fact]
        public void DeleteUnusedOffersNoSymbolWithoutTheCrossReferences()
        {
            string sDir = Commands.NewFolder();
            using (Window w = new Window(Path.Combine(sDir, "plant.sy5")))
            {
                bool bOffered = false;
                // If the command showed any form, the answer would set bOffered; it stays false,
                // and Alarm is not marked deleted.
                w.Answer = f => { bOffered = true; return DialogResult.OK; };
                Commands.Run(Commands.Symbols(w, "plant.sy5"), "deleteUnusedSymbolsToolStripMenuItem");
                Assert.False(bOffered);
                Assert.Equal("0", Commands.Field(w, "plant.sy5", "Alarm", "Deleted"));
            }
        }
    }
}
