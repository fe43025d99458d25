extern alias SRM52;
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using SRM52::ElveRo.PG5.SymbolManager;
using Suite.Tests.SRM52;
using Suite.Tests.SRM52Find;
using Syncfusion.Windows.Forms.Grid;
using Xunit;

namespace Suite.Tests.SRM52Nav
{
    /// <summary>Go to definition, cross-reference, watch window; clear and assign address.</summary>
    public class NavigationTests
    {
        /// <summary>A shortcut key pressed in the grid, as the message loop hands it on.</summary>
        internal static void Key(DataBoundSortGrid grid, Keys keys)
        {
            object[] args = { Message.Create(grid.Handle, 0x100, (IntPtr)(int)(keys & Keys.KeyCode), IntPtr.Zero), keys };
            typeof(Control).GetMethod("ProcessCmdKey", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid, args);
            Window.Pump();
        }

        [Fact]
        public void TheKeysOfAnExternalSymbolGoToItsDefinitionCrossReferenceAndWatchItForTheDevice()
        {
            string sDir = Path.Combine(Programs.NewFolder(), "Master");
            Directory.CreateDirectory(sDir);
            foreach (string sFile in Directory.GetFiles(Path.Combine(Programs.Bin, "data", "SRM52Nav", "Master")))
                File.Copy(sFile, Path.Combine(sDir, Path.GetFileName(sFile)));
            using (Window w = new Window(Path.Combine(sDir, "station.sy5"), "/device=" + Path.Combine(sDir, "Master.lanverex5pc")))
            {
                SymbolGrid symbols = Commands.Symbols(w, "station.sy5");
                var grid = Window.Grid(w.Document("station.sy5"));
                grid.CurrentCell.MoveTo(Window.Row(grid, "Valve"), 2);
                Assert.True(symbols.CanGotoDef());
                // the project manager's message is registered to be posted to its window (none runs)
                Key(grid, Keys.Control | Keys.D);
                Assert.NotEqual(0u, Window.Get<uint>(symbols, "uiGotoMessage"));
                // the assembler library's cross-reference window (its stand-in shows nothing)
                Key(grid, Keys.Control | Keys.R);
                // the watch window starts with an empty watch file beside the symbols (it is not there to start)
                Key(grid, Keys.Control | Keys.W);
                Assert.Equal(0, new FileInfo(Path.Combine(sDir, "station.5ww")).Length);
            }
        }

        [Fact]
        public void AssignGivesASymbolOfTheAddressModeTheFirstFreeAddressOfItsRangeAndClearTakesItAway()
        {
            string sDir = Commands.NewFolder();
            File.WriteAllText(Path.Combine(sDir, "plant.adr"), "<AddressDB><Ranges><Type>R</Type><Start>3000</Start><End>3100</End></Ranges></AddressDB>");
            using (Window w = new Window(Path.Combine(sDir, "plant.sy5")))
            {
                SymbolGrid symbols = Commands.Symbols(w, "plant.sy5");
                var grid = Window.Grid(w.Document("plant.sy5"));
                symbols.SetAddressMode(true);
                // a symbol added in address mode (as its host adds them) may be given an address
                w.Document("plant.sy5").DataBase.AddSymbol("Motor", "R", "", "", "motor speed", 3, -1, false);
                Window.Pump();
                grid.Selections.Add(GridRangeInfo.Row(Window.Row(grid, "Level")));
                grid.Selections.Add(GridRangeInfo.Row(Window.Row(grid, "Motor")));
                Commands.Run(symbols, "mnuassignAddress");
                for (int i = 0; i < 100 && Window.Get<bool>(symbols, "UpdateProcess"); i++)
                    Window.Pump();
                Assert.Equal("3001", Commands.Field(w, "plant.sy5", "Motor", "Expression"));
                Assert.Equal("3000", Commands.Field(w, "plant.sy5", "Level", "Expression"));
                Commands.Run(symbols, "mnuclearAddress");
                Assert.Equal("", Commands.Field(w, "plant.sy5", "Motor", "Expression"));
                Assert.Equal("3000", Commands.Field(w, "plant.sy5", "Motor", "LastAddress"));
                Assert.Equal("3000", Commands.Field(w, "plant.sy5", "Level", "Expression"));
            }
        }
    }
}
