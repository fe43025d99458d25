/*
 * Tests the dialogs behind the button of a symbol's Expression cell in blocks.sy5: the element
 * editor (DBEditDlg) and the text editor (TextEditDlg). Each test sets Window.Answer to a delegate
 * that fills in and confirms the expected dialog and cancels any other. It then clicks the button,
 * saves the file explicitly, and looks for the written text. Answer runs from the Window's timer
 * while the dialog is shown, so all work inside the dialog happens in that delegate. The value it
 * returns becomes the dialog's DialogResult.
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
    /// <summary>The element editor and the text editor of the Value cell's button.</summary>
    public class BlockEditTests
    {
        /// <summary>Clicks the button of a symbol's Value cell.</summary>
        static void ClickButton(Window w, string sName)
        {
            // The data-bound grid supplies the rows and the current cell, and the active
            // SymbolGrid view owns the private click handler.
            DataBoundSortGrid grid = Window.Grid(w.Document("blocks.sy5"));
            SymbolGrid view = Window.Get<GridControl>(w.Document("blocks.sy5").Editor, "gridCtrl").GetActiveGrid();
            // The button belongs to the Expression column, so the click targets that cell of the
            // symbol's row.
            int row = Window.Row(grid, sName), col = grid.Model.NameToColIndex("Expression");
            // The current cell is placed on the button's cell, as a real click would leave it.
            grid.CurrentCell.MoveTo(row, col);
            // The handler is invoked by reflection with event arguments for that row and column in
            // place of a mouse click, and any dialog it shows is answered through Answer.
            typeof(SymbolGrid).GetMethod("GridCellButtonClicked", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(view, new object[] { grid, new Syncfusion.Windows.Forms.Grid.GridCellButtonClickedEventArgs(row, col, 0) });
            Window.Pump();
        }

        static string NewFile()
        {
            // Only blocks.sy5 is copied, from the SRM52Edit data, into a fresh folder, so each
            // test saves its own copy.
            string sFile = Path.Combine(Programs.NewFolder(), "blocks.sy5");
            File.Copy(Path.Combine(Programs.Bin, "data", "SRM52Edit", "blocks.sy5"), sFile);
            return sFile;
        }

        [Fact]
        public void OkOfTheElementEditorWritesTheSizeAndTheElementsIntoTheFile()
        {
            string sFile = NewFile();
            using (Window w = new Window(sFile))
            {
                // Cancel closes any dialog that is not the element editor without changes.
                w.Answer = f =>
                {
                    if (!(f is DBEditDlg))
                        return DialogResult.Cancel;
                    // The definition box and the size must be set before Create, which builds the
                    // element rows the grid then shows.
                    Window.Get<CheckBox>(f, "cbDefinition").CheckState = CheckState.Checked;
                    Window.Get<TextBox>(f, "txSize").Text = "4";
                    Window.Get<Button>(f, "btCreate").PerformClick();
                    var grid = Window.Get<Syncfusion.Windows.Forms.Grid.GridDataBoundGrid>(f, "gridDB");
                    // Row 1 is the first element, and Type moves to the cell, edits it, ends the
                    // edit and pumps.
                    Window.Type(grid, 1, "Value", "12");
                    Window.Type(grid, 1, "Comment", "first speed");
                    // OK sets the dialog's DialogResult, and returning it keeps the timer from
                    // overwriting it.
                    Window.Get<Button>(f, "btOK").PerformClick();
                    return f.DialogResult;
                };
                ClickButton(w, "Table");
                // The save is explicit because Dispose skips saving.
                Assert.True(w.Form.SaveFile(w.Document("blocks.sy5")));
            }
            // The saved line holds the size in brackets and the first element's value and comment.
            Assert.Contains("DB\tTable\t[4]\t12,;first speed", File.ReadAllText(sFile));
        }

        /// <summary>A pasted line with more cells than columns fills Index, Value and Comment and drops the rest.</summary>
        [Fact]
        public void PasteOfALongLineFillsTheShownColumns()
        {
            string sFile = NewFile();
            using (Window w = new Window(sFile))
            {
                w.Answer = f =>
                {
                    if (!(f is DBEditDlg))
                        return DialogResult.Cancel;
                    Window.Get<CheckBox>(f, "cbDefinition").CheckState = CheckState.Checked;
                    Window.Get<TextBox>(f, "txSize").Text = "4";
                    Window.Get<Button>(f, "btCreate").PerformClick();
                    var grid = Window.Get<Syncfusion.Windows.Forms.Grid.GridDataBoundGrid>(f, "gridDB");
                    // The expected file text is the same as in the typing test, so the paste must
                    // leave the same cells.
                    Clipboard.SetText("0\t12\tfirst speed\tx\ty\tz");
                    // The paste starts at row 1, column 1, which is Index, so the first three
                    // cells land in Index, Value and Comment.
                    grid.CurrentCell.MoveTo(1, 1);
                    grid.Model.CutPaste.Paste();
                    Window.Get<Button>(f, "btOK").PerformClick();
                    return f.DialogResult;
                };
                ClickButton(w, "Table");
                Assert.True(w.Form.SaveFile(w.Document("blocks.sy5")));
            }
            Assert.Contains("DB\tTable\t[4]\t12,;first speed", File.ReadAllText(sFile));
        }

        /// <summary>The editor lays out Index, Value and Comment as its columns 1 to 3 (the comments green), under their texts.</summary>
        [Fact]
        public void TheElementEditorShowsIndexValueAndCommentUnderTheirTexts()
        {
            using (Window w = new Window(NewFile()))
            {
                string sHeaders = null;
                w.Answer = f =>
                {
                    // There is no type check here, so the first dialog must own a gridDB field, or
                    // Get throws MissingFieldException.
                    var grid = Window.Get<Syncfusion.Windows.Forms.Grid.GridDataBoundGrid>(f, "gridDB");
                    sHeaders = "";
                    // Header texts come from row 0, and the colour is read from the first
                    // element's cell in row 1.
                    for (int c = 1; c <= grid.Model.ColCount; c++)
                        sHeaders += grid[0, c].Text + (grid[1, c].TextColor == System.Drawing.Color.Green ? " (green)" : "") + ";";
                    return DialogResult.Cancel;
                };
                ClickButton(w, "Table");
                // Each column adds one ";", so the string also proves there are exactly three
                // columns.
                Assert.Equal("Index;Value;Comment (green);", sHeaders);
            }
        }

        [Fact]
        public void OkOfTheTextEditorWritesTheTextIntoTheFile()
        {
            string sFile = NewFile();
            using (Window w = new Window(sFile))
            {
                w.Answer = f =>
                {
                    if (!(f is TextEditDlg))
                        return DialogResult.Cancel;
                    // The text editor's controls have their own names, txtText and btnOK.
                    Window.Get<TextBox>(f, "txtText").Text = "tank empty";
                    Window.Get<Button>(f, "btnOK").PerformClick();
                    return f.DialogResult;
                };
                ClickButton(w, "Note");
                Assert.True(w.Form.SaveFile(w.Document("blocks.sy5")));
            }
            // The text is saved inside double quotes.
            Assert.Contains("\"tank empty\"", File.ReadAllText(sFile));
        }
    }
}
