extern alias SRM52;
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Suite.Tests.SRM52
{
    /// <summary>The symbol server and the link of each editor window to it.</summary>
    public class ServerTests
    {
        /// <summary>The symbol servers of the test's folder running (mono processes whose command line names its SRMSvr52.exe).</summary>
        static int Servers()
        {
            string sServer = Path.Combine(Programs.Bin, "SRMSvr52.exe");
            return Directory.GetDirectories("/proc").Count(d =>
            {
                try { return File.ReadAllText(Path.Combine(d, "cmdline")).Contains(sServer); }
                catch (Exception) { return false; }
            });
        }

        [Fact]
        public void TwoWindowsShareASavedChangeThroughTheServerWhichEndsAfterThem()
        {
            string sDir = Window.NewFolder();
            string sFile = Path.Combine(sDir, "b.txt");
            // Servers that other runs' windows keep (they share the machine's one port) are left.
            int iBefore = Servers();
            using (Window w1 = new Window(sFile))
            using (Window w2 = new Window(sFile))
            {
                // A server answers (the port is the same for every server on this machine, so it
                // may be another test run's): the saved change below goes through it.
                var grid = Window.Grid(w1.Document("b.txt"));
                Window.Type(grid, Window.Row(grid, "Flow"), "Comment", "flow of the pump");
                Assert.True(w1.Form.SaveFile(w1.Document("b.txt")));
                for (int i = 0; i < 50 && Window.Row(Window.Grid(w2.Document("b.txt")), "Flow") < 0; i++)
                    Window.Pump();
                var other = Window.Grid(w2.Document("b.txt"));
                for (int i = 0; i < 50 && other[Window.Row(other, "Flow"), other.Model.NameToColIndex("Comment")].Text != "flow of the pump"; i++)
                {
                    Window.Pump();
                    other = Window.Grid(w2.Document("b.txt"));
                }
                Assert.Equal("flow of the pump", other[Window.Row(other, "Flow"), other.Model.NameToColIndex("Comment")].Text);
            }
            for (int i = 0; i < 50 && Servers() > iBefore; i++)
                System.Threading.Thread.Sleep(100);
            Assert.True(Servers() <= iBefore);
        }
    
        [Fact]
        public void AFileOnTheCommandLineOfASecondServerStartOpensInTheRunningEditor()
        {
            string sDir = Window.NewFolder();
            using (Window w = new Window(Path.Combine(sDir, "a.sy5")))
            {
                string sOutput;
                Programs.Run("SRMSvr52.exe", sDir, out sOutput, Path.Combine(sDir, "b.txt"));
                for (int i = 0; i < 50 && w.Document("b.txt") == null; i++)
                    Window.Pump();
                Assert.NotNull(w.Document("b.txt"));
            }
        }
    }
}
