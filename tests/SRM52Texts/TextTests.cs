extern alias SRM52;
using System.IO;
using System.Windows.Forms;
using Suite.Tests.SRM52;
using Xunit;

namespace Suite.Tests.SRM52Texts
{
    /// <summary>The texts that the symbol editor looks up by key: the status bar's and a refused name's.</summary>
    public class TextTests
    {
        [Fact]
        public void TheStatusBarAndARefusedNameShowTheirTextsNotTheirKeys()
        {
            using (Window w = new Window(Path.Combine(Window.NewFolder(), "a.sy5")))
            {
                Assert.Equal("Ready", Window.Get<ToolStripStatusLabel>(w.Form, "statusPane").Text);
                var grid = Window.Grid(w.Document("a.sy5"));
                Window.Type(grid, Window.Row(grid, "Level"), "Name", "9Level");
                Assert.Equal("The first character is not valid: 9Level", grid[Window.Row(grid, "9Level"), grid.Model.NameToColIndex("Name")].CellTipText);
            }
        }
    }
}
