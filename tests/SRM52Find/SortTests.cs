/*
 * Tests of the sort and statistic dialogs on a copy of plant.sy5. The sort answer selects only the
 * Name column in the dialog's list, moves it up and confirms. The statistic answer keeps the
 * dialog's bound table, so it can be checked after the command returns.
 */
extern alias SRM52;
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using SRM52::ElveRo.PG5.SymbolManager;
using Suite.Tests.SRM52;
using Xunit;

namespace Suite.Tests.SRM52Find
{
    /// <summary>Sort the symbols (SortForm), their statistic (StatisticForm).</summary>
    public class SortTests
    {
        [Fact]
        public void SortPutsTheSymbolsInTheOrderOfTheColumnsChosen()
        {
            string sDir = Commands.NewFolder();
            using (Window w = new Window(Path.Combine(sDir, "plant.sy5")))
            {
                SymbolGrid symbols = Commands.Symbols(w, "plant.sy5");
                var grid = Window.Grid(w.Document("plant.sy5"));
                w.Answer = f =>
                {
                    // the name becomes the first column of the order
                    foreach (ListViewItem item in Window.Get<ListView>(f, "lvColumns").Items)
                        item.Selected = (string)item.Tag == "Name";
                    for (int i = 0; i < 3; i++)
                        Window.Get<Button>(f, "btnUp").PerformClick();
                    return DialogResult.OK;
                };
                Commands.Run(symbols, "mnusortSymbols");
                // Sorted by name, the rows come in the order Alarm, Lamp, Level, Pump_On.
                Assert.True(Window.Row(grid, "Alarm") < Window.Row(grid, "Lamp"));
                Assert.True(Window.Row(grid, "Lamp") < Window.Row(grid, "Level"));
                Assert.True(Window.Row(grid, "Level") < Window.Row(grid, "Pump_On"));
            }
        }

        [Fact]
        public void TheStatisticCountsEachTypeWithItsAddressRange()
        {
            string sDir = Commands.NewFolder();
            using (Window w = new Window(Path.Combine(sDir, "plant.sy5")))
            {
                DataTable statistic = null;
                w.Answer = f =>
                {
                    // The table bound to the statistic grid is kept so that it can be checked
                    // after the dialog closes.
                    statistic = (DataTable)Window.Get<DataGridView>(f, "dgvStatistic").DataSource;
                    return DialogResult.OK;
                };
                Commands.Run(Commands.Symbols(w, "plant.sy5"), "mnustatistic");
                DataRow registers = statistic.Select("Type = 'R'")[0];
                // The R row holds the type, the count 2 and the address range 3000 to 3010.
                Assert.Equal(new object[] { "R", 2, 3000, 3010 }, registers.ItemArray);
                Assert.Equal(2, statistic.Select("Type = 'O'")[0]["Count"]);
            }
        }
    }
}
