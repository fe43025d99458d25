/*
 * Exercises the SRM52 symbol editor's grid: names typed invalid or already in use, insert, delete,
 * move, groups, cut, copy and paste between files, undo and redo by menu and key, the tag editor
 * button, column layout and sorting. Each test opens files in a new folder through the Window
 * helper, which finds grids, rows and named controls and pumps the message loop. Commands are
 * clicked and then pumped so their effects show before the asserts. Dialogs are answered through
 * Window's Answer callback, and saved files are read only after the using block has closed the
 * window. The extern alias keeps the SRM52 assembly's types apart from other assemblies with the
 * same names.
 */
extern alias SRM52;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using SRM52::ElveRo.PG5.SymbolManager;
using Xunit;

namespace Suite.Tests.SRM52
{
    /// <summary>Editing symbols in the grid.</summary>
    public class EditTests
    {
        static SymbolGrid View(Window w, string sName)
        {
            // Takes the document's editor, its gridCtrl control, and that control's active grid.
            return Window.Get<GridControl>(w.Document(sName).Editor, "gridCtrl").GetActiveGrid();
        }

        static void Click(SymbolGrid view, string sItem)
        {
            // Pumping after the click lets the command's effects show before the next check.
            Window.Get<ToolStripItem>(view, sItem).PerformClick();
            Window.Pump();
        }

        static string Cell(DataBoundSortGrid grid, string sName, string sColumn)
        {
            // Window.Row gives a negative index when no row shows the name, and then null is
            // returned instead of reading a cell.
            int row = Window.Row(grid, sName);
            return row < 0 ? null : grid[row, grid.Model.NameToColIndex(sColumn)].Text;
        }

        /// <summary>The tip that the grid shows while the pointer of the X server rests on a cell (moved there from the next cell); null when none shows.</summary>
        static string ShownTip(DataBoundSortGrid grid, int row, string sColumn)
        {
            // The target is 10 pixels in from the cell's left edge at its vertical middle, in
            // screen coordinates for the faked pointer motion.
            Rectangle rc = grid.CellRectangle(row, grid.Model.NameToColIndex(sColumn));
            Point p = grid.PointToScreen(new Point(rc.Left + 10, rc.Top + rc.Height / 2));
            // The XTest motion events are sent with -1 as the screen and no delay; starting a cell
            // width to the right means the grid sees the pointer arrive rather than find it
            // already there.
            Suite.Tests.SRM52Edit.DragTests.Input(new List<Action<IntPtr>> {
                d => Suite.Tests.SRM52Edit.DragTests.XTestFakeMotionEvent(d, -1, p.X + rc.Width, p.Y, UIntPtr.Zero),
                d => Suite.Tests.SRM52Edit.DragTests.XTestFakeMotionEvent(d, -1, p.X, p.Y, UIntPtr.Zero) });
            // Eight pumps let the motion events and the tip's showing be handled before the tip
            // window is read.
            for (int i = 0; i < 8; i++)
                Window.Pump();
            // The tip window is reached through the grid's m_CellTip field and then the ToolTip's
            // tooltip_window field.
            Control tip = Window.Get<Control>(Window.Get<ToolTip>(grid, "m_CellTip"), "tooltip_window");
            return tip.Visible ? tip.Text : null;
        }

        [Fact]
        public void AnInvalidNameIsMarkedWithItsMessageOnTheRowAndAValidOneIsTaken()
        {
            string sDir = Window.NewFolder();
            using (Window w = new Window(Path.Combine(sDir, "a.sy5")))
            {
                var grid = Window.Grid(w.Document("a.sy5"));
                // Typing 9Level over Level leaves the typed text on the row and shows the message
                // as that cell's tip.
                Window.Type(grid, Window.Row(grid, "Level"), "Name", "9Level");
                int row = Window.Row(grid, "9Level");
                Assert.Equal("The first character is not valid: 9Level", ShownTip(grid, row, "Name"));
                // Renaming the row to Height clears the mark, keeps its expression 3000, and no
                // tip shows.
                Window.Type(grid, row, "Name", "Height");
                Assert.Equal("3000", Cell(grid, "Height", "Expression"));
                Assert.Null(ShownTip(grid, Window.Row(grid, "Height"), "Name"));
            }
        }

        [Fact]
        public void ANameTypedThatAnotherSymbolHasIsMarked()
        {
            string sDir = Window.NewFolder();
            using (Window w = new Window(Path.Combine(sDir, "a.sy5")))
            {
                var grid = Window.Grid(w.Document("a.sy5"));
                int row = Window.Row(grid, "Alarm");
                // Typing the existing name Level over Alarm marks that row with the message.
                Window.Type(grid, row, "Name", "Level");
                Assert.Equal("The name already exists: Level", ShownTip(grid, row, "Name"));
            }
        }

        [Fact]
        public void InsertDeleteUndoAndRedo()
        {
            string sDir = Window.NewFolder();
            using (Window w = new Window(Path.Combine(sDir, "a.sy5")))
            {
                SymbolGrid view = View(w, "a.sy5");
                var grid = Window.Grid(w.Document("a.sy5"));
                // The row count before the insert shows that exactly one row is added.
                int rows = grid.Model.RowCount;
                // Column 2 holds the name, as the loops below read names from it.
                grid.CurrentCell.MoveTo(Window.Row(grid, "Alarm"), 2);
                Click(view, "newToolStripMenuItem");
                Assert.Equal(rows + 1, grid.Model.RowCount);
                grid.CurrentCell.MoveTo(Window.Row(grid, "Alarm"), 2);
                // The row is added to the selections as well as made current before the delete
                // command.
                grid.Selections.Add(Syncfusion.Windows.Forms.Grid.GridRangeInfo.Row(Window.Row(grid, "Alarm")));
                Click(view, "deleteToolStripMenuItem1");
                Assert.Equal(-1, Window.Row(grid, "Alarm"));
                Click(view, "undoToolStripMenuItem");
                // After undo Alarm has a row again; Row gives -1 while it is gone.
                Assert.True(Window.Row(grid, "Alarm") > 0);
                Click(view, "redoToolStripMenuItem");
                Assert.Equal(-1, Window.Row(grid, "Alarm"));
            }
        }
    
        [Fact]
        public void CtrlZCtrlYCtrlUAndTheMainMenusCtrlSRunAfterTheGridMenuHidItsItems()
        {
            string sFile = Path.Combine(Window.NewFolder(), "a.sy5");
            using (Window w = new Window(sFile))
            {
                var grid = Window.Grid(w.Document("a.sy5"));
                ContextMenuStrip menu = Window.Get<ContextMenuStrip>(View(w, "a.sy5"), "mnuSymbols");
                // Showing and closing the context menu runs its opening code, after which the keys
                // below are checked to still reach their commands.
                menu.Show(grid, 10, 10);
                menu.Close();
                Window.Type(grid, Window.Row(grid, "Level"), "Comment", "changed");
                Suite.Tests.SRM52Nav.NavigationTests.Key(grid, Keys.Control | Keys.Z);
                Assert.Equal("tank level", Cell(grid, "Level", "Comment"));
                Suite.Tests.SRM52Nav.NavigationTests.Key(grid, Keys.Control | Keys.Y);
                Assert.Equal("changed", Cell(grid, "Level", "Comment"));
                Form asked = null;
                // The callback records the dialog Ctrl+U opens and cancels it, so the test goes
                // on.
                w.Answer = f => { asked = f; return DialogResult.Cancel; };
                Suite.Tests.SRM52Nav.NavigationTests.Key(grid, Keys.Control | Keys.U);
                Assert.IsType<ResourceForm>(asked);
                // Ctrl+S saves, so after the window closes the file holds Level's line with the
                // changed comment.
                Suite.Tests.SRM52Nav.NavigationTests.Key(grid, Keys.Control | Keys.S);
            }
            Assert.Contains("Level\tEQU\tR\t3000\t;changed", File.ReadAllText(sFile));
        }

        [Fact]
        public void ANewGroupAndASymbolTypedIntoItsNewRow()
        {
            string sDir = Window.NewFolder();
            string sFile = Path.Combine(sDir, "a.sy5");
            using (Window w = new Window(sFile))
            {
                SymbolGrid view = View(w, "a.sy5");
                var grid = Window.Grid(w.Document("a.sy5"));
                // With the current cell on row 1 a new group is inserted; the loop keeps the last
                // GROUP row whose name is not Tank.
                grid.CurrentCell.MoveTo(1, 2);
                Click(view, "newGroupToolStripMenuItem");
                int group = -1;
                for (int i = 1; i <= grid.Model.RowCount; i++)
                    if (grid[i, grid.Model.NameToColIndex("Type")].Text == "GROUP" && grid[i, 2].Text != "Tank")
                        group = i;
                Assert.True(group > 0);
                // Expanding the group shows its empty row right below it, where Pump is typed as
                // the name and R as the type.
                grid.ExpandAtRowIndex(group);
                int row = group + 1;
                Window.Type(grid, row, "Name", "Pump");
                Window.Type(grid, Window.Row(grid, "Pump"), "Type", "R");
                // SaveFile returns true once the file is written; it is read after the window
                // closes.
                Assert.True(w.Form.SaveFile(w.Document("a.sy5")));
            }
            Assert.Contains("Pump", File.ReadAllText(sFile));
        }

        [Fact]
        public void MoveUpListViewSortAndHiddenColumns()
        {
            string sDir = Window.NewFolder();
            using (Window w = new Window(Path.Combine(sDir, "a.sy5")))
            {
                SymbolGrid view = View(w, "a.sy5");
                var grid = Window.Grid(w.Document("a.sy5"));
                int level = Window.Row(grid, "Level");
                // Mixer_On starts directly above Level, so one move up swaps the two.
                Assert.True(Window.Row(grid, "Mixer_On") == level - 1);
                grid.CurrentCell.MoveTo(level, 2);
                grid.Selections.Add(Syncfusion.Windows.Forms.Grid.GridRangeInfo.Row(level));
                Click(view, "tbCmdMoveUp");
                // On failure the message shows both row indices.
                Assert.True(Window.Row(grid, "Level") == Window.Row(grid, "Mixer_On") - 1, Window.Row(grid, "Level") + " " + Window.Row(grid, "Mixer_On"));
                // Temp is not shown while its group is collapsed; after tbSymbolView it shows as
                // Tank.Temp, and names lists every row for the failure message.
                Assert.Equal(-1, Window.Row(grid, "Temp"));
                Click(view, "tbSymbolView");
                string names = "";
                for (int i = 1; i <= grid.Model.RowCount; i++) names += grid[i, 2].Text + ",";
                Assert.True(Window.Row(grid, "Tank.Temp") > 0, names);
                Click(view, "tsShowComment");
                // tsShowComment leaves the Comment column hidden.
                Assert.True(grid.Model.Cols.Hidden["Comment"]);
            }
        }
    
        [Fact]
        public void CopyInOneFileAndPasteIntoAnother()
        {
            string sDir = Window.NewFolder();
            using (Window w = new Window(Path.Combine(sDir, "a.sy5"), Path.Combine(sDir, "b.txt")))
            {
                var a = Window.Grid(w.Document("a.sy5"));
                int level = Window.Row(a, "Level");
                a.CurrentCell.MoveTo(level, 2);
                a.Selections.Add(Syncfusion.Windows.Forms.Grid.GridRangeInfo.Row(level));
                // The Level row selected in a.sy5 is copied, then pasted at the Flow row of b.txt;
                // pumping after each lets queued work finish.
                View(w, "a.sy5").Copy();
                Window.Pump();
                var b = Window.Grid(w.Document("b.txt"));
                b.CurrentCell.MoveTo(Window.Row(b, "Flow"), 2);
                View(w, "b.txt").Paste();
                Window.Pump();
                // On failure the message joins the messages the window collected.
                Assert.True(Window.Row(b, "Level") > 0, string.Join("|", w.Messages));
                Assert.Equal("3000", Cell(b, "Level", "Expression"));
            }
        }
    
        [Fact]
        public void TheTagsButtonBesideTheEditBoxOpensTheTagEditorWhoseTypedTagTheSymbolTakes()
        {
            string sDir = Window.NewFolder();
            string sFile = Path.Combine(sDir, "a.sy5");
            using (Window w = new Window(sFile))
            {
                string sAsked = "";
                w.Answer = f =>
                {
                    if (!(f is TagEditDlg))
                        return DialogResult.Cancel;
                    // Each dialog adds its title and, when OK is disabled, a read-only note; the
                    // tag alarm is typed either way but accepted only when OK is enabled.
                    sAsked += f.Text.Trim() + (Window.Get<Button>(f, "btnOK").Enabled ? "; " : " (read-only); ");
                    Window.Get<TextBox>(f, "txtNew").Text = "alarm";
                    return Window.Get<Button>(f, "btnOK").Enabled ? DialogResult.OK : DialogResult.Cancel;
                };
                var grid = Window.Grid(w.Document("a.sy5"));
                int col = grid.Model.NameToColIndex("Tags");
                // a click on the cell starts editing it; a click on its button opens the tag editor
                foreach (int row in new[] { 1, Window.Row(grid, "Alarm") })
                {
                    grid.CurrentCell.MoveTo(row, col);
                    grid.CurrentCell.BeginEdit();
                    System.Drawing.Rectangle rc = grid.CellRectangle(row, col);
                    // The point 8 pixels in from the cell's right edge is on the tags button; no
                    // child control covers it, so the grid itself gets the press.
                    System.Drawing.Point button = new System.Drawing.Point(rc.Right - 8, rc.Y + rc.Height / 2);
                    Assert.Null(grid.GetChildAtPoint(button));
                    // OnMouseDown is protected, so it is invoked by reflection with grid-relative
                    // coordinates.
                    typeof(Control).GetMethod("OnMouseDown", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                        .Invoke(grid, new object[] { new MouseEventArgs(MouseButtons.Left, 1, button.X, button.Y, 0) });
                    Window.Pump();
                }
                // Only Alarm's dialog accepted the typed tag, so only Alarm gets alarm.
                Assert.Equal("Tag Edit : ROOT (read-only); Tag Edit : Alarm O 40; ", sAsked);
                Assert.Equal("alarm", Cell(grid, "Alarm", "Tags"));
                Assert.True(w.Form.SaveFile(w.Document("a.sy5")));
            }
            Assert.Contains("alarm", File.ReadAllText(sFile));
        }
    
        [Fact]
        public void TheColumnLayoutIsSavedAndRestored()
        {
            string sDir = Window.NewFolder();
            string sLayout;
            using (Window w = new Window(Path.Combine(sDir, "a.sy5")))
            {
                SymbolGrid view = View(w, "a.sy5");
                var grid = Window.Grid(w.Document("a.sy5"));
                // One click of tsShowScope hides ScopeID, and the captured layout string records
                // that and Expression's width of 150.
                Click(view, "tsShowScope");
                grid.Model.ColWidths["Expression"] = 150;
                sLayout = view.GetConfigString();
            }
            using (Window w = new Window(Path.Combine(sDir, "b.txt")))
            {
                SymbolGrid view = View(w, "b.txt");
                var grid = Window.Grid(w.Document("b.txt"));
                // In a fresh window ScopeID starts visible, so the hidden state below comes from
                // the layout.
                Assert.False(grid.Model.Cols.Hidden["ScopeID"]);
                Assert.True(view.InitFromConfigString(sLayout));
                Window.Pump();
                Assert.True(grid.Model.Cols.Hidden["ScopeID"]);
                Assert.Equal(150, grid.Model.ColWidths["Expression"]);
                // Applying the layout also unchecks the tsShowScope button to match the hidden
                // column.
                Assert.Equal(System.Windows.Forms.CheckState.Unchecked, Window.Get<ToolStripButton>(view, "tsShowScope").CheckState);
            }
        }
    
        [Fact]
        public void SortByAColumnHeaderAndExpandAndCollapseAll()
        {
            string sDir = Window.NewFolder();
            using (Window w = new Window(Path.Combine(sDir, "a.sy5")))
            {
                SymbolGrid view = View(w, "a.sy5");
                var grid = Window.Grid(w.Document("a.sy5"));
                // OnColumnHeaderClick is non-public and takes the column index; invoking it sorts
                // by Name as a header click would.
                typeof(DataBoundSortGrid).GetMethod("OnColumnHeaderClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(grid, new object[] { grid.Model.NameToColIndex("Name") });
                Window.Pump();
                // After the sort the names run in order Alarm, Level, Mixer_On.
                Assert.True(Window.Row(grid, "Alarm") < Window.Row(grid, "Level") && Window.Row(grid, "Level") < Window.Row(grid, "Mixer_On"));
                Click(view, "expandAllToolStripMenuItem");
                // Temp sits inside a group, so it has a row only while groups are expanded.
                Assert.True(Window.Row(grid, "Temp") > 0);
                Click(view, "collapseAllToolStripMenuItem");
                Assert.Equal(-1, Window.Row(grid, "Temp"));
            }
        }
    
        [Fact]
        public void CutAndPasteIntoAGroupMovesTheSymbolAndUndoBringsItBack()
        {
            string sDir = Window.NewFolder();
            using (Window w = new Window(Path.Combine(sDir, "a.sy5")))
            {
                SymbolGrid view = View(w, "a.sy5");
                var grid = Window.Grid(w.Document("a.sy5"));
                // The symbol table is queried directly; rows with Deleted = 0 are the symbols
                // still present.
                var symbols = w.Document("a.sy5").DataBase.GetDataSet().SymbolTable;
                int alarm = Window.Row(grid, "Alarm");
                grid.CurrentCell.MoveTo(alarm, 2);
                grid.Selections.Add(Syncfusion.Windows.Forms.Grid.GridRangeInfo.Row(alarm));
                view.Cut();
                Window.Pump();
                // Pasting at the first row under the expanded Tank group puts the symbol inside
                // Tank, giving the full name Tank.Alarm.
                int tank = Window.Row(grid, "Tank");
                grid.ExpandAtRowIndex(tank);
                grid.CurrentCell.MoveTo(tank + 1, 2);
                view.Paste();
                Window.Pump();
                Assert.Single(symbols.Select("FullName = 'Tank.Alarm' AND Deleted = 0"));
                Assert.Empty(symbols.Select("FullName = 'Alarm' AND Deleted = 0"));
                // One undo leaves a live top-level Alarm again.
                Click(view, "undoToolStripMenuItem");
                Assert.Single(symbols.Select("FullName = 'Alarm' AND Deleted = 0"));
            }
        }
    }
}
