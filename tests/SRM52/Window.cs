extern alias SRM52;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using SRM52::ElveRo.PG5.SRM52;
using SRM52::ElveRo.PG5.SymbolManager;

namespace Suite.Tests.SRM52
{
    /// <summary>
    /// Opens the symbol editor's window as its Main does (the files opened on the first idle pass),
    /// answers the dialogs that it opens, and closes every window at the end.
    /// </summary>
    public sealed class Window : IDisposable
    {
        public MainForm Form;
        public Func<Form, DialogResult> Answer = f => DialogResult.No;
        public List<string> Messages = new List<string>();
        readonly List<Form> dialogs = new List<Form>();
        readonly List<Form> before;
        readonly Timer timer = new Timer();

        public Window(params string[] args)
        {
            before = new List<Form>(Cast(Application.OpenForms));
            timer.Interval = 50;
            timer.Tick += (s, e) => AnswerDialogs();
            timer.Start();
            Form = new MainForm(args);
            Form.Show();
            Form.OpenFile(args);
            Pump();
        }

        void AnswerDialogs()
        {
            foreach (Form f in new List<Form>(Cast(Application.OpenForms)))
            {
                if (f == Form || f.IsDisposed || !f.Visible || !f.Modal)
                    continue;
                FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                if (text != null)
                    Messages.Add((string)text.GetValue(f));
                if (!dialogs.Contains(f))
                    dialogs.Add(f);
                f.DialogResult = Answer(f);
            }
        }

        static IEnumerable<Form> Cast(FormCollection forms)
        {
            foreach (Form f in forms)
                yield return f;
        }

        /// <summary>Lets the posted work of the window run.</summary>
        public static void Pump()
        {
            for (int i = 0; i < 20; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(5);
            }
        }

        public SymbolDocument Document(string sName)
        {
            foreach (Form f in Form.MdiChildren)
                if (f is SymbolDocument && Path.GetFileName(((SymbolDocument)f).FileName) == sName)
                    return (SymbolDocument)f;
            return null;
        }

        /// <summary>The data-bound grid of the view that a file's window shows.</summary>
        public static DataBoundSortGrid Grid(SymbolDocument doc)
        {
            SymbolGrid grid = Get<GridControl>(doc.Editor, "gridCtrl").GetActiveGrid();
            return Get<DataBoundSortGrid>(grid, "gdbSyms");
        }

        /// <summary>The grid row that shows a symbol, by name.</summary>
        public static int Row(DataBoundSortGrid grid, string sName)
        {
            for (int i = 1; i <= grid.Model.RowCount; i++)
                if (grid[i, 2].Text == sName)
                    return i;
            return -1;
        }

        /// <summary>Types a text into a cell as the user does: move there, edit, Enter.</summary>
        public static void Type(Syncfusion.Windows.Forms.Grid.GridDataBoundGrid grid, int row, string sColumn, string sText)
        {
            grid.CurrentCell.MoveTo(row, grid.Model.NameToColIndex(sColumn));
            grid.CurrentCell.BeginEdit();
            grid.CurrentCell.Renderer.ControlText = sText;
            grid.CurrentCell.EndEdit();
            Pump();
        }

        /// <summary>Sends a window message to a window as the system would.</summary>
        public static IntPtr Send(Control target, int msg, IntPtr wParam, IntPtr lParam)
        {
            object[] m = { Message.Create(target.Handle, msg, wParam, lParam) };
            typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, m);
            return ((Message)m[0]).Result;
        }

        public static T Get<T>(object o, string sName)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(sName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null)
                    return (T)f.GetValue(o);
            }
            throw new MissingFieldException(sName);
        }

        /// <summary>A new folder holding the sample files of tests/data/SRM52.</summary>
        public static string NewFolder()
        {
            string sDir = Programs.NewFolder();
            foreach (string sFile in Directory.GetFiles(Path.Combine(Programs.Bin, "data", "SRM52")))
                File.Copy(sFile, Path.Combine(sDir, Path.GetFileName(sFile)));
            return sDir;
        }

        public void Dispose()
        {
            if (!Form.IsDisposed)
            {
                dialogs.AddRange(Form.OwnedForms);
                foreach (Form f in Form.MdiChildren)
                {
                    dialogs.AddRange(f.OwnedForms);
                    ((IEditor)f).SkipSave = true;
                }
                Form.Close();
                Pump();
            }
            timer.Stop();
            timer.Dispose();
            // the dialogs and tool windows that the editor showed and left to the garbage collector
            foreach (Form f in new List<Form>(Cast(Application.OpenForms)))
                if (!before.Contains(f) && !dialogs.Contains(f))
                    dialogs.Add(f);
            foreach (Form f in dialogs)
                if (!f.IsDisposed)
                    f.Dispose();
        }
    }
}
