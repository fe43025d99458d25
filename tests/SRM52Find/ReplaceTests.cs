/*
 * One test of the replace form: it shows the form, replaces tank with silo in comments only,
 * checks the changed fields and then undoes the whole replace in one step.
 */
extern alias SRM52;
using System;
using System.IO;
using System.Windows.Forms;
using SRM52::ElveRo.PG5.SymbolManager;
using Suite.Tests.SRM52;
using Xunit;

namespace Suite.Tests.SRM52Find
{
    /// <summary>Replace and replace all (Ctrl+H, ReplaceForm).</summary>
    public class ReplaceTests
    {
        [Fact]
        public void ReplaceAllChangesEveryMatchAndIsUndoneInOneStep()
        {
            string sDir = Commands.NewFolder();
            string sFile = Path.Combine(sDir, "plant.sy5");
            using (Window w = new Window(sFile))
            {
                SymbolGrid symbols = Commands.Symbols(w, "plant.sy5");
                var grid = Window.Grid(w.Document("plant.sy5"));
                Commands.Run(symbols, "replacePrefixToolStripMenuItem");
                ReplaceForm replace = Window.Get<ReplaceForm>(symbols, "m_ReplaceForm");
                // The command shows the form the grid keeps in m_ReplaceForm without waiting for
                // it to close.
                Assert.True(replace.Visible);
                Window.Get<ComboBox>(replace, "cbFind").Text = "tank";
                Window.Get<ComboBox>(replace, "cbReplace").Text = "silo";
                Window.Get<CheckBox>(replace, "cbComment").Checked = true;
                // Names are left out of the replace, so the group keeps its full name Tank.Temp
                // while the comments change.
                Window.Get<CheckBox>(replace, "cbName").Checked = false;
                Window.Get<Button>(replace, "btReplaceAll").PerformClick();
                // The pump lets replace all finish before the fields are read.
                Window.Pump();
                Assert.Equal("silo level", Commands.Field(w, "plant.sy5", "Level", "Comment"));
                Assert.Equal("silo temperature", Commands.Field(w, "plant.sy5", "Temp", "Comment"));
                Assert.Equal("silo full", Commands.Field(w, "plant.sy5", "Full", "Comment"));
                Assert.Equal("Tank.Temp", Commands.Field(w, "plant.sy5", "Temp", "FullName"));
                // A single undo restores every changed comment.
                Commands.Run(symbols, "undoToolStripMenuItem");
                Assert.Equal("tank level", Commands.Field(w, "plant.sy5", "Level", "Comment"));
                Assert.Equal("tank full", Commands.Field(w, "plant.sy5", "Full", "Comment"));
                replace.Close();
                Assert.False(replace.Visible);
            }
        }
    }
}
