/*
 * Tests of import and export on a copy of plant.sy5. The answer for import sends file dialogs
 * through Commands.ChooseFile and answers every ImportForm conflict by choosing update and
 * recording what was shown. Export uses one answer for two runs, and the path it types is changed
 * between them.
 */
extern alias SRM52;
using System;
using System.IO;
using System.Windows.Forms;
using SRM52::ElveRo.PG5.SymbolManager;
using Suite.Tests.SRM52;
using Syncfusion.Windows.Forms.Grid;
using Xunit;

namespace Suite.Tests.SRM52Find
{
    /// <summary>Import symbols through a plug-in (ImportForm), export the selection or the whole file; an updated symbol in a collapsed group.</summary>
    public class ImportTests
    {
        [Fact]
        public void ImportAddsTheFilesSymbolsAndUpdatesAnExistingOneAsAnswered()
        {
            string sDir = Commands.NewFolder();
            using (Window w = new Window(Path.Combine(sDir, "plant.sy5")))
            {
                SymbolGrid symbols = Commands.Symbols(w, "plant.sy5");
                string sAsked = "";
                w.Answer = f =>
                {
                    // Any form other than ImportForm is taken to be the file dialog and is given
                    // more.txt from the test folder.
                    if (!(f is ImportForm))
                        return Commands.ChooseFile(f, Path.Combine(sDir, "more.txt"));
                    // Each conflict appends its existing and new line of text, so the string
                    // records both conflicts in the order they were shown.
                    sAsked += Window.Get<Label>(f, "lblExisting").Text + " / " + Window.Get<Label>(f, "lblNew").Text + "; ";
                    Window.Get<RadioButton>(f, "rbUpdate").Checked = true;
                    return DialogResult.Yes;
                };
                Commands.Run(symbols, "importToolStripMenuItem");
                // Two symbols conflict, Level and Tank.Temp, and both are updated.
                Assert.Equal("Existing: Level R 3000 / New: Level R 3005; Existing: Tank.Temp R 3010 / New: Tank.Temp R 3020; ", sAsked);
                // the updated symbol of the collapsed group has no row to select
                Assert.Equal("3020", Commands.Field(w, "plant.sy5", "Temp", "Expression"));
                Assert.Equal("3005", Commands.Field(w, "plant.sy5", "Level", "Expression"));
                Assert.Equal("new level", Commands.Field(w, "plant.sy5", "Level", "Comment"));
                // Valve and Motor are new symbols added by the import, and Valve gets a row in the
                // grid.
                Assert.Equal("60", Commands.Field(w, "plant.sy5", "Valve", "Expression"));
                Assert.Equal("F", Commands.Field(w, "plant.sy5", "Motor", "Type"));
                Assert.True(Window.Row(Window.Grid(w.Document("plant.sy5")), "Valve") > 0);
            }
        }

        [Fact]
        public void ExportWritesTheSelectedSymbolsOrAllOfThem()
        {
            string sDir = Commands.NewFolder();
            using (Window w = new Window(Path.Combine(sDir, "plant.sy5")))
            {
                SymbolGrid symbols = Commands.Symbols(w, "plant.sy5");
                var grid = Window.Grid(w.Document("plant.sy5"));
                string sFile = Path.Combine(sDir, "out.txt");
                // The lambda captures the variable sFile, so reassigning it later changes the path
                // that the second export writes.
                w.Answer = f => Commands.ChooseFile(f, sFile);
                grid.Selections.Add(GridRangeInfo.Row(Window.Row(grid, "Level")));
                // Selecting the Tank group row exports its member Tank.Temp; Alarm was not
                // selected and is left out.
                grid.Selections.Add(GridRangeInfo.Row(Window.Row(grid, "Tank")));
                Commands.Run(symbols, "exportToolStripMenuItem1");
                string sText = File.ReadAllText(sFile);
                Assert.Contains("Level\tR\t3000", sText);
                Assert.Contains("Tank.Temp\tR\t3010", sText);
                Assert.DoesNotContain("Alarm", sText);
                grid.Selections.Clear();
                // A table range selects everything, so the second export writes every symbol,
                // group members included.
                grid.Selections.Add(GridRangeInfo.Table());
                sFile = Path.Combine(sDir, "all.txt");
                Commands.Run(symbols, "exportToolStripMenuItem1");
                sText = File.ReadAllText(sFile);
                foreach (string sName in new[] { "Pump_On", "Level", "Alarm", "Lamp", "Tank.Temp", "Tank.Full" })
                    Assert.Contains(sName + "\t", sText);
            }
        }
    }
}
