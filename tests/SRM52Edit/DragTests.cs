extern alias SRM52;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SRM52::ElveRo.PG5.SymbolManager;
using Suite.Tests.SRM52;
using Xunit;

namespace Suite.Tests.SRM52Edit
{
    /// <summary>
    /// Moving rows by drag and drop, with the pointer of the X server (its XTest input), so
    /// that the grid's own drag runs in Mono's drag loop, and by the keys.
    /// </summary>
    public class DragTests
    {
        [DllImport("libX11.so.6")] static extern IntPtr XOpenDisplay(IntPtr name);
        [DllImport("libX11.so.6")] static extern int XFlush(IntPtr display);
        [DllImport("libX11.so.6")] static extern int XCloseDisplay(IntPtr display);
        [DllImport("libXtst.so.6")] internal static extern int XTestFakeMotionEvent(IntPtr display, int screen, int x, int y, UIntPtr delay);
        [DllImport("libXtst.so.6")] static extern int XTestFakeButtonEvent(IntPtr display, uint button, bool press, UIntPtr delay);

        /// <summary>Sends the input steps to the X server, a step every 100 ms, while the window runs.</summary>
        internal static void Input(List<Action<IntPtr>> steps)
        {
            IntPtr display = XOpenDisplay(IntPtr.Zero);
            int step = 0;
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) => { if (step < steps.Count) { steps[step++](display); XFlush(display); } };
                timer.Start();
                for (int i = 0; i < 40 && step < steps.Count; i++)
                    Window.Pump();
                timer.Stop();
            }
            Window.Pump();
            XCloseDisplay(display);
        }

        /// <summary>Presses the left button at one point of the grid, moves to the other and releases it.</summary>
        static void Drag(Control grid, Point from, Point to)
        {
            from = grid.PointToScreen(from);
            to = grid.PointToScreen(to);
            var steps = new List<Action<IntPtr>> { d => XTestFakeMotionEvent(d, -1, from.X, from.Y, UIntPtr.Zero), d => XTestFakeButtonEvent(d, 1, true, UIntPtr.Zero) };
            for (int i = 1; i <= 6; i++)
            {
                Point p = new Point(from.X + (to.X - from.X) * i / 6, from.Y + (to.Y - from.Y) * i / 6);
                steps.Add(d => XTestFakeMotionEvent(d, -1, p.X, p.Y, UIntPtr.Zero));
            }
            steps.Add(d => XTestFakeButtonEvent(d, 1, false, UIntPtr.Zero));
            Input(steps);
        }

        /// <summary>The middle of a row's header, where a press selects the row and a drag takes it.</summary>
        static Point RowHeader(DataBoundSortGrid grid, string sName)
        {
            Rectangle rc = grid.CellRectangle(Window.Row(grid, sName), 0);
            return new Point(rc.Right - 5, rc.Top + rc.Height / 2);
        }

        [Fact]
        public void ARowDraggedByItsHeaderOntoAGroupMovesIntoTheGroupAndUndoBringsItBack()
        {
            string sFile = Path.Combine(Window.NewFolder(), "a.sy5");
            using (Window w = new Window(sFile))
            {
                var grid = Window.Grid(w.Document("a.sy5"));
                Rectangle tank = grid.CellRectangle(Window.Row(grid, "Tank"), 2);
                Drag(grid, RowHeader(grid, "Level"), new Point(tank.Left + 10, tank.Top + tank.Height / 2));
                Assert.Equal(-1, Window.Row(grid, "Level"));
                Assert.True(w.Form.SaveFile(w.Document("a.sy5")));
                Assert.Contains("Tank.Level\tEQU\tR\t3000", File.ReadAllText(sFile));
                SymbolGrid view = Window.Get<GridControl>(w.Document("a.sy5").Editor, "gridCtrl").GetActiveGrid();
                Window.Get<ToolStripItem>(view, "undoToolStripMenuItem").PerformClick();
                Window.Pump();
                Assert.True(Window.Row(grid, "Level") > 0);
            }
        }

        [Fact]
        public void CtrlUpMovesTheSelectedSymbolUp()
        {
            string sFile = Path.Combine(Window.NewFolder(), "a.sy5");
            using (Window w = new Window(sFile))
            {
                var grid = Window.Grid(w.Document("a.sy5"));
                int row = Window.Row(grid, "Alarm");
                grid.CurrentCell.MoveTo(row, 2);
                grid.Selections.Add(Syncfusion.Windows.Forms.Grid.GridRangeInfo.Row(row));
                // the key as the message loop hands it to the focused grid
                object[] args = { Message.Create(grid.Handle, 0x100, (IntPtr)(int)Keys.Up, IntPtr.Zero), Keys.Control | Keys.Up };
                Assert.True((bool)typeof(Control).GetMethod("ProcessCmdKey", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid, args));
                Window.Pump();
                Assert.True(w.Form.SaveFile(w.Document("a.sy5")));
            }
            string sText = File.ReadAllText(sFile);
            Assert.True(sText.IndexOf("\nAlarm\t") < sText.IndexOf("\nLevel\t"), sText);
        }
    }
}
