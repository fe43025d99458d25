/*
 * Tests of the find toolbar and its options. Each test types into the tsFind combo, places the
 * current cell, runs find next or find previous by menu item name, and compares the current cell's
 * row and column with the expected match. The mnuFindIn items change which fields are searched,
 * mnuselectRows makes a find select the whole row, and the status pane reports when the end of the
 * symbols is reached.
 */
extern alias SRM52;
using System;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;
using SRM52::ElveRo.PG5.SymbolManager;
using Suite.Tests.SRM52;
using Xunit;

namespace Suite.Tests.SRM52Find
{
    /// <summary>The find box, find next and previous, the fields to search, full-row select.</summary>
    public class FindTests
    {
        [Fact]
        public void FindNextAndPreviousLandOnTheMatchingCells()
        {
            string sDir = Commands.NewFolder();
            using (Window w = new Window(Path.Combine(sDir, "plant.sy5")))
            {
                SymbolGrid symbols = Commands.Symbols(w, "plant.sy5");
                var grid = Window.Grid(w.Document("plant.sy5"));
                Commands.Run(symbols, "findToolStripMenuItem");
                ToolStripComboBox find = Window.Get<ToolStripComboBox>(symbols, "tsFind");
                find.Text = "level";
                // Starting at row 1, column 2 makes the search begin at the top of the symbols.
                grid.CurrentCell.MoveTo(1, 2);
                int name = grid.Model.NameToColIndex("Name"), comment = grid.Model.NameToColIndex("Comment");
                // The lower-case text also finds Level, and matches come in row order and across
                // each row: Level's name, Level's comment, then Lamp's comment.
                Commands.Run(symbols, "findNextToolStripMenuItem");
                Assert.Equal(Tuple.Create(Window.Row(grid, "Level"), name), Tuple.Create(grid.CurrentCell.RowIndex, grid.CurrentCell.ColIndex));
                Commands.Run(symbols, "findNextToolStripMenuItem");
                Assert.Equal(Tuple.Create(Window.Row(grid, "Level"), comment), Tuple.Create(grid.CurrentCell.RowIndex, grid.CurrentCell.ColIndex));
                Commands.Run(symbols, "findNextToolStripMenuItem");
                Assert.Equal(Tuple.Create(Window.Row(grid, "Lamp"), comment), Tuple.Create(grid.CurrentCell.RowIndex, grid.CurrentCell.ColIndex));
                // Find previous goes back from Lamp's comment to Level's comment.
                Commands.Run(symbols, "findPreviousToolStripMenuItem");
                Assert.Equal(Tuple.Create(Window.Row(grid, "Level"), comment), Tuple.Create(grid.CurrentCell.RowIndex, grid.CurrentCell.ColIndex));
                // The searched text is kept in the combo's drop-down list.
                Assert.Contains("level", find.Items.Cast<object>().Select(o => o.ToString()));
            }
        }
    
        /// <summary>Find next searches the cell right of the current one; find and replace all search the last column.</summary>
        [Fact]
        public void FindAndReplaceReachTheNextCellAndTheLastColumn()
        {
            string sFile = Path.Combine(Programs.NewFolder(), "pump.sy5");
            // 3000 appears in both Motor's expression and its comment, so a find starting on the
            // expression must skip that cell.
            File.WriteAllText(sFile, "Motor\tEQU\tR\t3000\t;3000 speed\nValve\tEQU\tO\t40\t;valve open\n");
            using (Window w = new Window(sFile))
            {
                SymbolGrid symbols = Commands.Symbols(w, "pump.sy5");
                var grid = Window.Grid(w.Document("pump.sy5"));
                ToolStripComboBox find = Window.Get<ToolStripComboBox>(symbols, "tsFind");
                Commands.Run(symbols, "mnuFindInExpression");
                find.Text = "3000";
                grid.CurrentCell.MoveTo(Window.Row(grid, "Motor"), grid.Model.NameToColIndex("Expression"));
                Commands.Run(symbols, "findNextToolStripMenuItem");
                // The match in the current Expression cell is skipped, and the find lands on the
                // comment of the same row.
                Assert.Equal(Tuple.Create(Window.Row(grid, "Motor"), grid.Model.NameToColIndex("Comment")), Tuple.Create(grid.CurrentCell.RowIndex, grid.CurrentCell.ColIndex));
                // the stored layout puts the comment last
                symbols.InitFromConfigString("Name:100:False,Type:50:False,Expression:80:False,Address:50:False,Source:0:True,Tags:50:False,ScopeID:50:False,BlockID:0:True,Override:0:True,Comment:100:False");
                Window.Pump();
                find.Text = "open";
                grid.CurrentCell.MoveTo(1, 2);
                Commands.Run(symbols, "findNextToolStripMenuItem");
                // After the new layout, open is found in Valve's comment, which is now at
                // ColCount, the last column.
                Assert.Equal(Tuple.Create(Window.Row(grid, "Valve"), grid.Model.ColCount), Tuple.Create(grid.CurrentCell.RowIndex, grid.CurrentCell.ColIndex));
                Commands.Run(symbols, "replacePrefixToolStripMenuItem");
                ReplaceForm replace = Window.Get<ReplaceForm>(symbols, "m_ReplaceForm");
                Window.Get<ComboBox>(replace, "cbFind").Text = "open";
                Window.Get<ComboBox>(replace, "cbReplace").Text = "shut";
                Window.Get<CheckBox>(replace, "cbComment").Checked = true;
                Window.Get<Button>(replace, "btReplaceAll").PerformClick();
                Window.Pump();
                // The leading semicolon of the written line is not part of the stored comment, so
                // replace all changes valve open to valve shut.
                Assert.Equal("valve shut", Commands.Field(w, "pump.sy5", "Valve", "Comment"));
                // The replace form is held by the grid in m_ReplaceForm, so it is closed
                // explicitly.
                replace.Close();
            }
        }

        [Fact]
        public void TheFieldsToSearchAndFullRowSelectSteerTheFindAndNothingFoundIsReported()
        {
            string sDir = Commands.NewFolder();
            using (Window w = new Window(Path.Combine(sDir, "plant.sy5")))
            {
                SymbolGrid symbols = Commands.Symbols(w, "plant.sy5");
                var grid = Window.Grid(w.Document("plant.sy5"));
                Window.Get<ToolStripComboBox>(symbols, "tsFind").Text = "lamp";
                grid.CurrentCell.MoveTo(1, 2);
                Commands.Run(symbols, "findNextToolStripMenuItem");
                // The first match for lamp is the comment of Alarm.
                Assert.Equal(Tuple.Create(Window.Row(grid, "Alarm"), grid.Model.NameToColIndex("Comment")), Tuple.Create(grid.CurrentCell.RowIndex, grid.CurrentCell.ColIndex));
                // the comment is no longer searched: the find lands on the name
                Commands.Run(symbols, "mnuFindInComment");
                // No find next runs between the toggle and this check, so the current cell moves
                // as a result of the toggle command itself.
                Assert.Equal(Tuple.Create(Window.Row(grid, "Lamp"), grid.Model.NameToColIndex("Name")), Tuple.Create(grid.CurrentCell.RowIndex, grid.CurrentCell.ColIndex));
                Commands.Run(symbols, "mnuselectRows");
                grid.CurrentCell.MoveTo(1, 2);
                Commands.Run(symbols, "findNextToolStripMenuItem");
                // With full-row select, the first selected range is Lamp's whole row, not a single
                // cell.
                Assert.Equal(GridRangeInfo.Row(Window.Row(grid, "Lamp")), grid.Model.Selections.Ranges[0]);
                ToolStripStatusLabel status = Window.Get<ToolStripStatusLabel>(w.Form, "statusPane");
                // No match remains after Lamp, so the status pane shows the end message in red.
                Commands.Run(symbols, "findNextToolStripMenuItem");
                Assert.Equal("The end of the symbols was reached.", status.Text);
                Assert.Equal(Color.Red, status.ForeColor);
            }
        }
    }
}
