extern alias SRM52;
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using SRM52::ElveRo.PG5.SymbolManager;
using Suite.Tests.SRM52;

namespace Suite.Tests.SRM52Find
{
    /// <summary>The symbol grid of a file's window, and its commands as the menus and the toolbar run them.</summary>
    public static class Commands
    {
        /// <summary>A new folder holding the sample files of tests/data/SRM52Find.</summary>
        public static string NewFolder()
        {
            string sDir = Programs.NewFolder();
            foreach (string sFile in Directory.GetFiles(Path.Combine(Programs.Bin, "data", "SRM52Find")))
                File.Copy(sFile, Path.Combine(sDir, Path.GetFileName(sFile)));
            return sDir;
        }

        public static SymbolGrid Symbols(Window w, string sFile)
        {
            return Window.Get<GridControl>(w.Document(sFile).Editor, "gridCtrl").GetActiveGrid();
        }

        /// <summary>Runs a command of the grid's menus or toolbar by its item name.</summary>
        public static void Run(SymbolGrid grid, string sItem)
        {
            Window.Get<ToolStripItem>(grid, sItem).PerformClick();
            Window.Pump();
        }

        /// <summary>Answers a file dialog: types the path as its file name and presses Open or Save.</summary>
        public static DialogResult ChooseFile(Form dialog, string sPath)
        {
            foreach (Control c in dialog.Controls)
                if (c is ComboBox && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDown && c.GetType() == typeof(ComboBox))
                    c.Text = sPath;
            foreach (Control c in dialog.Controls)
                if (c is Button && (c.Text == "Open" || c.Text == "Save"))
                    ((Button)c).PerformClick();
            return dialog.DialogResult;
        }

        /// <summary>A field of a symbol in the file's database, by the symbol's name.</summary>
        public static string Field(Window w, string sFile, string sName, string sColumn)
        {
            DataRow[] rows = ((DataSet)w.Document(sFile).DataBase.GetDataSet()).Tables["SymbolTable"].Select("Name = '" + sName + "'");
            return rows.Length == 0 ? null : rows[0][sColumn].ToString();
        }
    }
}
