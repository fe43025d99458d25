/*
 * Runs the macros command on plant.sy5 and checks the comments it clears. The dialog callback
 * fills txtFilter, presses btnStart and then returns Cancel. Comments are read only after
 * Commands.Run returns, so the changes Start makes must remain once the dialog is cancelled. The
 * second test types its filter one character at a time so that the count label updates as it would
 * for typed input.
 */
extern alias SRM52;
using System;
using System.IO;
using System.Windows.Forms;
using SRM52::ElveRo.PG5.SymbolManager;
using Suite.Tests.SRM52;
using Suite.Tests.SRM52Find;
using Xunit;

namespace Suite.Tests.SRM52More
{
    /// <summary>Macros (Ctrl+M); the filter typed key by key.</summary>
    public class SymbolCommandTests
    {
        [Fact]
        public void MacroClearsTheComments()
        {
            string sDir = Commands.NewFolder();
            using (Window w = new Window(Path.Combine(sDir, "plant.sy5")))
            {
                SymbolGrid symbols = Commands.Symbols(w, "plant.sy5");
                w.Answer = f =>
                {
                    // An empty filter restricts nothing, so the macro runs over every symbol and
                    // Level, Lamp and Alarm all lose their comments.
                    Window.Get<TextBox>(f, "txtFilter").Text = "";
                    Window.Get<Button>(f, "btnStart").PerformClick();
                    // Cancel only closes the dialog; what Start already changed is expected to
                    // stay.
                    return DialogResult.Cancel;
                };
                Commands.Run(symbols, "macrosToolStripMenuItem");
                Assert.Equal("", Commands.Field(w, "plant.sy5", "Level", "Comment"));
                Assert.Equal("", Commands.Field(w, "plant.sy5", "Lamp", "Comment"));
                Assert.Equal("", Commands.Field(w, "plant.sy5", "Alarm", "Comment"));
            }
        }

        [Fact]
        public void AFilterTypedKeyByKeyIsCountedAndSelectsTheSymbolsOfTheMacro()
        {
            string sDir = Commands.NewFolder();
            using (Window w = new Window(Path.Combine(sDir, "plant.sy5")))
            {
                SymbolGrid symbols = Commands.Symbols(w, "plant.sy5");
                string sCount = null;
                w.Answer = f =>
                {
                    TextBox filter = Window.Get<TextBox>(f, "txtFilter");
                    // Posting each character as a message goes through the TextBox's key handling,
                    // which setting Text would skip, so handlers that run per key recount the
                    // matches.
                    foreach (char c in "Name = 'Level'")
                        Window.Send(filter, 0x102, (IntPtr)c, IntPtr.Zero); // WM_CHAR
                    // The count is read before Start; the filter matches only Level, which gives
                    // "1 symbols".
                    sCount = Window.Get<Label>(f, "lblCount").Text;
                    Window.Get<Button>(f, "btnStart").PerformClick();
                    return DialogResult.Cancel;
                };
                Commands.Run(symbols, "macrosToolStripMenuItem");
                Assert.Equal("1 symbols", sCount);
                Assert.Equal("", Commands.Field(w, "plant.sy5", "Level", "Comment"));
                // Alarm keeps "alarm lamp", which shows the macro changed only the symbols the
                // filter selected.
                Assert.Equal("alarm lamp", Commands.Field(w, "plant.sy5", "Alarm", "Comment"));
            }
        }
    }
}
