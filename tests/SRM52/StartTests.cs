/*
 * Each test drives the symbol editor through the Window helper: it copies the sample files into a
 * new folder, opens the main form on them, acts on a grid, the recent-files list or registered
 * window messages, and then checks grid cells or the saved file. Window answers modal dialogs with
 * its Answer delegate, which returns No unless a test replaces it, and it records message box
 * texts in Messages. This lets a test both answer a save prompt and assert on it. Dispose closes
 * the form with saving skipped, so only an explicit save or a Yes answer writes a file.
 */
extern alias SRM52;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SRM52::ElveRo.PG5.AddOnTool;
using SRM52::ElveRo.PG5.SRM52;
using Xunit;

namespace Suite.Tests.SRM52
{
    /// <summary>SRM52 starts and shows symbol files in its grid.</summary>
    public class StartTests
    {
        [Fact]
        public void CommandLineOpensEachFileInAWindowWithItsSymbols()
        {
            // Each test edits its own copy, so the shared samples stay unchanged between tests.
            string sDir = Window.NewFolder();
            using (Window w = new Window(Path.Combine(sDir, "a.sy5"), Path.Combine(sDir, "b.txt")))
            {
                // If a file fails to open, the recorded message box texts appear in the failure
                // message.
                Assert.True(2 == w.Form.MdiChildren.Length, string.Join("|", w.Messages));
                var a = Window.Grid(w.Document("a.sy5"));
                // Row searches from row 1 (row 0 holds the headers) and returns -1 when the name
                // is absent, so a value above 0 means the symbol was found.
                int row = Window.Row(a, "Level");
                Assert.True(row > 0);
                // Columns are looked up by name, so these checks hold whatever order the grid
                // shows.
                Assert.Equal("R", a[row, a.Model.NameToColIndex("Type")].Text);
                Assert.Equal("3000", a[row, a.Model.NameToColIndex("Expression")].Text);
                Assert.Equal("tank level", a[row, a.Model.NameToColIndex("Comment")].Text);
                Assert.True(Window.Row(a, "Tank") > 0);
                Assert.True(Window.Row(Window.Grid(w.Document("b.txt")), "Flow") > 0);
            }
        }

        [Fact]
        public void AnEditedCellIsSavedWhenTheWindowClosesAndTheAnswerIsYes()
        {
            string sDir = Window.NewFolder();
            string sFile = Path.Combine(sDir, "a.sy5");
            using (Window w = new Window(sFile))
            {
                var grid = Window.Grid(w.Document("a.sy5"));
                Window.Type(grid, Window.Row(grid, "Level"), "Comment", "level of the tank");
                Assert.True(w.Document("a.sy5").IsModified);
                // The dialog timer reads Answer on each tick, so it must be set before Close
                // raises the save prompt.
                w.Answer = f => DialogResult.Yes;
                w.Document("a.sy5").Close();
                // Pumping gives the timer a chance to answer the prompt and lets the child window
                // finish closing.
                Window.Pump();
                Assert.Empty(w.Form.MdiChildren);
                Assert.Contains("Save changes to a.sy5?", w.Messages);
            }
            // The file is read after the using block, because the only write comes from the Yes
            // answer at Close.
            Assert.Contains("level of the tank", File.ReadAllText(sFile));
        }
    
        [Fact]
        public void TheRecentFilesListReopensAClosedFile()
        {
            string sDir = Window.NewFolder();
            string sFile = Path.Combine(sDir, "b.txt");
            using (Window w = new Window(sFile))
            {
                w.Document("b.txt").Close();
                Window.Pump();
                Assert.Empty(w.Form.MdiChildren);
                // The first caption of the list is the full path of the file closed last.
                Assert.Equal(sFile, w.Form.MostRecentlyUsedFilesListItem.ChildCaptions[0]);
                w.Form.MostRecentlyUsedFilesListItem.PerformClick(0);
                Window.Pump();
                Assert.NotNull(w.Document("b.txt"));
            }
        }

        /// <summary>
        /// Requests arrive as registered messages whose ids come from their names, and a file path
        /// travels as an atom in lParam.
        /// </summary>
        [DllImport("user32.dll")]
        static extern uint RegisterWindowMessage(string sMessage);
        [DllImport("kernel32.dll")]
        static extern ushort GlobalAddAtom(string lpString);
        [DllImport("Spglib52.dll")]
        static extern ushort GlobalAddMolecule(string pszName);

        [Fact]
        public void TheProjectManagersRequestsAreAnswered()
        {
            string sDir = Window.NewFolder();
            string sFile = Path.Combine(sDir, "a.sy5");
            // The device argument names the device file that IsDeviceWnd is then asked about.
            using (Window w = new Window(sFile, "/device=" + Path.Combine(sDir, "dev.saia5pc")))
            {
                Form messaging = Window.Get<PG5Messaging>(w.Form, "m_Messaging");
                // msg prefixes the request name and registers it, so the same name always gives
                // the same id.
                Func<string, int> msg = s => (int)RegisterWindowMessage("Lanverex52." + s);
                Assert.Equal(1, (int)Window.Send(messaging, msg("IsFileEdited"), IntPtr.Zero, (IntPtr)GlobalAddAtom(sFile)));
                Assert.Equal(1, (int)Window.Send(messaging, msg("IsDeviceWnd"), IntPtr.Zero, (IntPtr)GlobalAddAtom(Path.Combine(sDir, "dev.saia5pc"))));
                // AnyChangedFiles answers 0 before the edit and 1 after the typed comment.
                Assert.Equal(0, (int)Window.Send(messaging, msg("AnyChangedFiles"), IntPtr.Zero, IntPtr.Zero));
                var grid = Window.Grid(w.Document("a.sy5"));
                Window.Type(grid, Window.Row(grid, "Alarm"), "Comment", "horn");
                Assert.Equal(1, (int)Window.Send(messaging, msg("AnyChangedFiles"), IntPtr.Zero, IntPtr.Zero));
                // The result of SaveIfModified is ignored, and the file content is checked
                // instead.
                Window.Send(messaging, msg("SaveIfModified"), IntPtr.Zero, IntPtr.Zero);
                Assert.Contains("horn", File.ReadAllText(sFile));
                // CommandLine takes its path in wParam, unlike the requests above.
                Window.Send(messaging, msg("CommandLine"), (IntPtr)GlobalAddMolecule(Path.Combine(sDir, "b.txt")), IntPtr.Zero);
                Window.Pump();
                Assert.NotNull(w.Document("b.txt"));
                // Shutdown is sent to the main form itself, not to the messaging form.
                Window.Send(w.Form, (int)RegisterWindowMessage("Lanverex52.Shutdown"), IntPtr.Zero, IntPtr.Zero);
                Window.Pump();
                // A closed and disposed form and one that is only hidden both count as shut down.
                Assert.True(w.Form.IsDisposed || !w.Form.Visible);
            }
        }
    }
}
