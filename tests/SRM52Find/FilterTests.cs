/*
 * Tests of the view filter and of indexing on a copy of plant.sy5. The filter test answers the
 * view properties dialog by putting a wildcard pattern in its comment box and then checks which
 * symbols still have a row; Window.Row gives -1 for a symbol that was filtered out. The indexing
 * test selects one whole row and one single cell and checks how each kind of selection is marked.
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
    /// <summary>The filter of a view (ViewPropForm) and indexing.</summary>
    public class FilterTests
    {
        [Fact]
        public void TheFilteredViewShowsOnlyTheMatchingSymbols()
        {
            string sDir = Commands.NewFolder();
            using (Window w = new Window(Path.Combine(sDir, "plant.sy5")))
            {
                SymbolGrid symbols = Commands.Symbols(w, "plant.sy5");
                var grid = Window.Grid(w.Document("plant.sy5"));
                w.Answer = f =>
                {
                    // The pattern *lamp* matches comments that contain lamp anywhere, which keeps
                    // Alarm and Lamp and drops Level and Pump_On.
                    Window.Get<TextBox>(f, "txtComment").Text = "*lamp*";
                    return DialogResult.OK;
                };
                Commands.Run(symbols, "filterToolStripMenuItem");
                Assert.True(Window.Row(grid, "Alarm") > 0);
                Assert.True(Window.Row(grid, "Lamp") > 0);
                Assert.Equal(-1, Window.Row(grid, "Level"));
                Assert.Equal(-1, Window.Row(grid, "Pump_On"));
            }
        }

        [Fact]
        public void IndexingMarksTheSelectedNamesAndCells()
        {
            string sDir = Commands.NewFolder();
            using (Window w = new Window(Path.Combine(sDir, "plant.sy5")))
            {
                SymbolGrid symbols = Commands.Symbols(w, "plant.sy5");
                var grid = Window.Grid(w.Document("plant.sy5"));
                grid.Selections.Add(GridRangeInfo.Row(Window.Row(grid, "Level")));
                grid.Selections.Add(GridRangeInfo.Cell(Window.Row(grid, "Alarm"), grid.Model.NameToColIndex("Expression")));
                Commands.Run(symbols, "indexingToolStripMenuItem");
                // The whole Level row was selected, so its name gets a # appended, and the symbol
                // must be looked up by the new name Level#.
                Assert.Equal("Level#", Commands.Field(w, "plant.sy5", "Level#", "Name"));
                // Only Alarm's Expression cell was selected, so only that cell is marked: 40
                // becomes 40+#.
                Assert.Equal("40+#", Commands.Field(w, "plant.sy5", "Alarm", "Expression"));
            }
        }
    }
}
