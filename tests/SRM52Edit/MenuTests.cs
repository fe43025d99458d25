/*
 * Tests that open a new a.sy5 file in a Window, reach its symbol grid and run the grid's menu
 * items by name, then check the saved file or the grid's state. View finds the editor's
 * GridControl named gridCtrl and returns its active grid. Click presses a menu item and pumps
 * messages, so the command's effects are visible before any assertion reads them.
 */
extern alias SRM52;
using System.Data;
using System.IO;
using System.Windows.Forms;
using SRM52::ElveRo.PG5.SymbolManager;
using Suite.Tests.SRM52;
using Xunit;

namespace Suite.Tests.SRM52Edit
{
    /// <summary>Insert pregroup, show internals and lock the symbol name, from the grid's menu.</summary>
    public class MenuTests
    {
        /// <summary>
        /// Looks the grid up by the fixed document name a.sy5, so it only serves windows opened on
        /// a file of that name.
        /// </summary>
        static SymbolGrid View(Window w)
        {
            return Window.Get<GridControl>(w.Document("a.sy5").Editor, "gridCtrl").GetActiveGrid();
        }

        static void Click(SymbolGrid view, string sItem)
        {
            Window.Get<ToolStripItem>(view, sItem).PerformClick();
            // Without the pump, queued messages from the click may not have run yet when the next
            // assertion reads the grid.
            Window.Pump();
        }

        [Fact]
        public void InsertPregroupPutsTheSelectedSymbolsIntoANewGroup()
        {
            string sFile = Path.Combine(Window.NewFolder(), "a.sy5");
            using (Window w = new Window(sFile))
            {
                var grid = Window.Grid(w.Document("a.sy5"));
                int row = Window.Row(grid, "Level");
                // Both the current cell and a whole-row selection are set on the Level row before
                // the command runs.
                grid.CurrentCell.MoveTo(row, 2);
                grid.Selections.Add(Syncfusion.Windows.Forms.Grid.GridRangeInfo.Row(row));
                Click(View(w), "insertPregroupToolStripMenuItem");
                // Saving must succeed here, because the file is only read after the window is
                // disposed.
                Assert.True(w.Form.SaveFile(w.Document("a.sy5")));
            }
            // Level has been renamed into a new group, Group0, and keeps its R type and address
            // 3000 in the tab-separated line.
            Assert.Contains("Group0.Level\tEQU\tR\t3000", File.ReadAllText(sFile));
        }

        [Fact]
        public void ShowInternalsShowsTheHiddenSymbolsAndLockSymbolNameFreezesTheNameColumn()
        {
            using (Window w = new Window(Path.Combine(Window.NewFolder(), "a.sy5")))
            {
                SymbolGrid view = View(w);
                var grid = Window.Grid(w.Document("a.sy5"));
                // Sets Hidden on Level straight in the private symbol table, so the grid shows no
                // change until the menu command rebuilds the view.
                var symbols = Window.Get<ElveRo.PG5.SymbolDB.Symbols>(view, "m_Symbols");
                foreach (DataRow dr in symbols.SymbolTable.Rows)
                    if (dr["Name"].ToString() == "Level")
                        dr["Hidden"] = 1;
                Click(view, "showInternalsToolStripMenuItem");
                // Window.Row returns -1 for a symbol without a row, so a positive row means the
                // hidden symbol is now shown; the second click hides it again.
                Assert.True(Window.Row(grid, "Level") > 0);
                Click(view, "showInternalsToolStripMenuItem");
                Assert.Equal(-1, Window.Row(grid, "Level"));
                // the name is locked at the start: the first click releases it, the second locks it again
                Click(view, "lockSymbolNameToolStripMenuItem");
                Assert.Equal(0, grid.Model.Cols.FrozenCount);
                Click(view, "lockSymbolNameToolStripMenuItem");
                // In the locked state, two columns are frozen.
                Assert.Equal(2, grid.Model.Cols.FrozenCount);
            }
        }

        [Fact]
        public void TypingInTheTypeCellOffersTheTypesAndEnterTakesTheChosenOne()
        {
            using (Window w = new Window(Path.Combine(Window.NewFolder(), "a.sy5")))
            {
                var grid = Window.Grid(w.Document("a.sy5"));
                grid.CurrentCell.MoveTo(Window.Row(grid, "Alarm"), grid.Model.NameToColIndex("Type"));
                // Typing a character into the grid starts an edit of the Type cell; the later keys
                // go to the edit control of the cell's renderer.
                Window.Send(grid, 0x102, (System.IntPtr)'t', System.IntPtr.Zero); // WM_CHAR
                Control box = grid.CurrentCell.Renderer.Control;
                // The list of offered types belongs to the grid view, not to the cell, so it is
                // looked up on the view.
                ListBox list = Window.Get<ListBox>(View(w), "lb");
                Assert.True(list.Visible);
                Assert.StartsWith("T", list.SelectedItem.ToString());
                // Down moves the list's selection, and the new choice must still start with the
                // typed T.
                Window.Send(box, 0x100, (System.IntPtr)(int)Keys.Down, System.IntPtr.Zero); // WM_KEYDOWN
                string sChoice = list.SelectedItem.ToString();
                Assert.StartsWith("T", sChoice);
                Window.Send(box, 0x100, (System.IntPtr)(int)Keys.Enter, System.IntPtr.Zero);
                Assert.False(list.Visible);
                // Enter only closes the list; EndEdit commits the cell, and the pump lets the
                // commit finish before the text is compared.
                grid.CurrentCell.EndEdit();
                Window.Pump();
                Assert.Equal(sChoice, grid[Window.Row(grid, "Alarm"), grid.Model.NameToColIndex("Type")].Text);
            }
        }
    }
}
