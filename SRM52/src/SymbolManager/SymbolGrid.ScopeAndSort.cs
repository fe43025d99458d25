/*
 * Drives the symbol grid's longer operations and menu commands. A background worker renumbers the
 * selected symbols while a progress form lets the user cancel. When it finishes, the grid's update
 * suppression is lifted and the main window's close box is restored. A sort order is loaded from
 * and saved to a per-user config file, then turned into a `SortIndex` for every symbol so that
 * group start texts sit just before the item they belong to. Other commands open the address range
 * and statistics dialogs, report the focused symbol, change the scope of selected symbols and
 * switch the display mode.
 */
#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

using ElveRo.PG5;
using ElveRo.PG5.SymbolDB;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;


#endregion

namespace ElveRo.PG5.SymbolManager
{
    public partial class SymbolGrid : UserControl
    {
        /// <summary>
        /// Cancel handler of the progress form, unsubscribed again once the worker completes.
        /// </summary>
        private void frmUpdateSymbols_CancelPressed()
        {
            // Only asks for cancellation; `bw_DoWork` checks the flag at the top of each
            // iteration, so the row being processed still finishes.
            bwUpdater.CancelAsync();
            // Enable to close program via cross in the main window
            Form mainForm = Form.FromHandle(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle) as Form;
            // `Form.FromHandle` yields null when the process main window handle is not a WinForms
            // form, so the close box is only restored when such a form is found.
            if (mainForm != null)
                mainForm.ControlBox = true;
        }

        #region Update Worker
        /// <summary>
        /// Runs after the worker ends, whether it finished, was cancelled or threw; cancellation
        /// has no separate branch here and ends with the READY status.
        /// </summary>
        private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Hide progressbar
            frmUpdateSymbols.CancelPressed -= new VoidFunction(
                frmUpdateSymbols_CancelPressed);
            // The handler is detached before hiding so a later run, which presumably subscribes
            // again, does not get a second handler on the same form.
            frmUpdateSymbols.Hide();

            // Enable Updateevent for Symboltable
            m_DB.DisableModifyEvent = false;

            // Release Modifine
            UpdateProcess = false;
            // Tree updates and modify events are turned back on before `FireModifiedEvent`, so one
            // notification follows the whole batch of row changes made by the worker.
            SetUpdateTree(true);
            m_DB.FireModifiedEvent();
            
            // An exception thrown in `bw_DoWork` arrives here as `e.Error` and is only shown in a
            // message box.
            if (e.Error != null)
                MessageBox.Show(e.Error.Message);
            else
                m_DB.SendToStatusBar("READY",false);
            gdbSyms.Invalidate();

            // Enable to close program via cross in the main window
            Form mainForm = Form.FromHandle(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle) as Form;
            if (mainForm != null)
                mainForm.ControlBox = true;

        }

        /// <summary>
        /// Forwards the percentage and the symbol's `FullName`, passed as `UserState` by
        /// `bw_DoWork`, to the progress form.
        /// </summary>
        private void bw_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // using the progress percentage to update the progress bar
            frmUpdateSymbols.UpdateProgress(e.ProgressPercentage,
                (string)e.UserState, null);
        }

        /// <summary>
        /// Sets one undo step before the loop so all renumbered symbols can be undone together;
        /// `e.Argument` must be a `List&lt;DataRow&gt;` of grid rows carrying an `ID` column.
        /// </summary>
        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            // Setzt in der Symboltabelle ein neues Undo Level
            m_Symbols.SetUndoStep(UndoStep.Renumber);

            List<DataRow> selectedrowlist = (List<DataRow>)e.Argument;

            for (int i = 0; i < selectedrowlist.Count; i++)
            {
                if ((sender as BackgroundWorker).CancellationPending) break;

                // The grid row only supplies the `ID`; the row actually changed is the one in the
                // symbol table.
                DataRow dr = m_Symbols.SymbolTable.FindByID((int)selectedrowlist[i]["ID"]);
                // The product is taken before the integer division. For example, with
                // `MaxSymbolNumber` 100 and 4 rows, the reports are 0, 25, 50 and 75, so the last
                // report stays below the maximum.
                UpdateAddress(dr);
                (sender as BackgroundWorker).ReportProgress(
                    MaxSymbolNumber * i / selectedrowlist.Count, dr["FullName"]);
            }
        }

        /// <summary>
        /// Renumbers a row only if its `ID` is a key of `FOverride`; other rows are left unchanged.
        /// </summary>
        private void UpdateAddress(DataRow dr)
        {
            if (m_Symbols.FOverride.ContainsKey(dr["ID"]))
            {
                int iNewAdr = 0;
                string sRangeID;
                // `Expression` and `LastAddress` are written only when `CreateAddressDefinition`
                // succeeds; on failure the row keeps its old address.
                if (m_DB.CreateAddressDefinition(dr, out iNewAdr, out sRangeID))
                {
                    dr["Expression"] = sRangeID;
                    dr["LastAddress"] = iNewAdr;
                }
            }
        }
        #endregion

        /// <summary>
        /// Opens the address range dialog on the resource kind of the focused symbol and applies
        /// the edited ranges only when the user confirms with OK.
        /// </summary>
        public void ShowAddressRangeDialog()
        {
            m_DB.SendToStatusBar("CREATESTATISTIC", false);
            this.Cursor = Cursors.WaitCursor;
            AddressForm dlgAdressRangeAdministration = new AddressForm();
            string sKindOfRessource = "Registers";
            GridCurrentCell CurrCell = gdbSyms.CurrentCell;
            // With no current cell or row, the dialog opens on `Registers`.
            if (CurrCell != null)
            {
                DataRow SelectedRow = gdbSyms.GetDataRow(CurrCell.RowIndex);
                if (SelectedRow != null)
                {
                    // Type `F` selects `Flags`, `T` selects `Timers`, `C` selects `Counters`, and
                    // any other type selects `Registers`.
                    switch (SelectedRow["Type"].ToString())
                    {
                        case "F":
                            sKindOfRessource = "Flags";
                            break;
                        case "T":
                            sKindOfRessource = "Timers";
                            break;
                        case "C":
                            sKindOfRessource = "Counters";
                            break;
                        default:
                            sKindOfRessource = "Registers";
                            break;
                    }
                }
            }
            // Usage fields are refreshed before the address DB is passed to the dialog, so the
            // dialog shows the current usage.
            m_DB.UpdateAddressUsageFields();
            dlgAdressRangeAdministration.SetDataBase(m_DB.AddressDB, sKindOfRessource);
            this.Cursor = Cursors.Default;

            // On Cancel nothing is assigned or saved; the cursor was already reset above.
            if (dlgAdressRangeAdministration.ShowDialog() == DialogResult.OK)
            {
                this.Cursor = Cursors.WaitCursor;
                m_DB.SendToStatusBar("UPDATESYMBOLS", false);
                // Übernehmen der geänderten AdressBereiche
                m_DB.AssignChanges();
                // Speichern der neuen änderungen in der AdressbereichsDB
                m_DB.SaveAddressDB();
                // Anzeige der Adressbereiche neu erstellen
                m_DB.DisplayRanges();
                // Prüfung für alle Symbole, ob ein ungültiger Adressbereich enthalten ist
                m_DB.CheckSymbolRanges();
                gdbSyms.Refresh();
                m_DB.SendToStatusBar("READY", false);
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Returns the focused symbol's `FullName`. If that is empty, it returns `Type` and
        /// `Expression` joined by a space, for example `R 100`. It returns an empty string when
        /// there is no current cell, no grid row or no matching symbol.
        /// </summary>
        public string GetFocusedSymbol()
        {
            if (gdbSyms.CurrentCell == null) return string.Empty;

            DataRow dr = gdbSyms.GetDataRow(gdbSyms.CurrentCell.RowIndex);
            if (dr == null) return string.Empty;

            DataRow sym = m_Symbols.SymbolTable.FindByID((int)dr["ID"]);
            if (sym == null) return string.Empty;


            if (((string)sym["FullName"]).Length > 0)
                return (string)sym["FullName"];
            else
                return string.Format("{0} {1}", sym["Type"], sym["Expression"]);
        }

        #region Sort ohne GridDesigner

        //Sortiert in explizite Reihenfolge, zuerst für Änderungen in der Liste "SortColumns", dannach für Änderung der Sortierrichtung
        private void mnusortSymbols_Click(object sender, EventArgs e)
        {
            // `InitSortOrder` reloads `sOrder` from the user file first, so the dialog starts from
            // the last saved order rather than only the in-memory one.
            using (SortForm dlgSortSymbol = new SortForm())
            {
                InitSortOrder();
                dlgSortSymbol.InitColumnList(SortColumns, sOrder);
                if (dlgSortSymbol.ShowDialog() == DialogResult.OK)
                {
                    // The caller's cursor is kept and restored at the end, because `SetSortOrder`
                    // itself resets the cursor to Default.
                    Cursor mycursor = Cursor;
                    Cursor = Cursors.WaitCursor;
                    m_DB.SendToStatusBar("WORKING", false);

                    // The new order is saved before it is applied, so it persists even if applying
                    // it throws.
                    sOrder = dlgSortSymbol.GetSortOrder();
                    SaveSortOrder();
                    SetSortOrder(sOrder);
                    // Sortierung auf allen Ebenen aktualisieren
                    SortAllLevels("SortIndex", true);
                    Cursor = mycursor;
                    m_DB.SendToStatusBar("READY", false);
                }
            }
        }

        //Verlagert in den Benutzerordner im File "SortSym.saiacfg"
        private void SaveSortOrder()
        {
            // The path is built from the per-user local application data directory; the file holds
            // `sOrder` as a single line.
            string sFilePath = string.Format(@"{0}\SortSym.saiacfg",LanverexLib.GetUserLocalAppDataDir());

            // Write errors are reported in a message box and swallowed, so sorting goes on with
            // the in-memory order.
            try
            {
                using (TextWriter twFile = new StreamWriter(sFilePath))
                {
                    twFile.WriteLine(sOrder);
                    twFile.Flush();
                    twFile.Close();
                }
            }
            catch (Exception except)
            {
                MessageBox.Show(except.Message);
            }
        }

        //Liest es wieder ein
        private void InitSortOrder()
        {
            // Only the first line is read. If the file is missing or unreadable, `sOrder` keeps
            // its current value.
            string sFilePath = string.Format(@"{0}\SortSym.saiacfg",LanverexLib.GetUserLocalAppDataDir());

            if (File.Exists(sFilePath))
            {
                try
                {
                    using (TextReader twFile = new StreamReader(sFilePath))
                    {
                        sOrder = twFile.ReadLine();
                        twFile.Close();
                    }
                }
                catch (Exception except)
                {
                    MessageBox.Show(except.Message);
                }
            }
        }

        /// <summary>
        /// Expects up to three comma-separated parts such as `Name ASC, Type DESC`. That example
        /// gives `colNames` {Name, Type, ""} and `bSortOrder` {true, false, true}. Parts that do
        /// not split into exactly two words are ignored, and any word other than `ASC` means
        /// descending.
        /// </summary>
        private void SetSortOrder(string sortBy)
        {
            if (sortBy.Length > 0)
            {
                m_DB.SendToStatusBar("SORTSYM", false);
                this.Cursor = Cursors.WaitCursor;

                string[] mySortBys = sortBy.Split(new char[] { ',' });
                string[] colNames = { "", "", "" };
                bool[] bSortOrder = { true, true, true };

                for (int i = 0; i < mySortBys.Length; i++)
                {
                    string[] temp = mySortBys[i].Trim().Split(new char[] { ' ' });
                    if (temp.Length == 2)
                    {
                        colNames[i] = temp[0];
                        bSortOrder[i] = temp[1] == "ASC";
                    }
                }


                // `Select` with empty filter and sort returns every symbol row, which is then
                // ordered by `CompareDataset` using the parsed columns.
                DataRow[] dr = m_Symbols.SymbolTable.Select("", "");
                Array.Sort(dr,0,dr.Length, new CompareDataset(colNames, bSortOrder));

                //Grouping sort
                if (dr != null)
                {
                    SetUpdateTree(false);

                    Hashtable htIdSym = new Hashtable();
                    // Allocation 
                    // Groupobjects
                    for (int i = 0; i < dr.Length; i++)
                    {
                        // Rows whose `Name` starts with `;` are group start texts. Each is mapped
                        // to the `ID` of the item that `GetNextItemID` finds after it in its
                        // group. Only the first text per item is kept, and results of 0 or less
                        // are dropped.
                        if (dr[i]["Name"] != DBNull.Value
                            && ((string)dr[i]["Name"]).StartsWith(";"))
                        {
                            int iNextRowID = GetNextItemID(dr,
                                (int)dr[i]["GroupID"],
                                (int)dr[i]["SortID"]);
                            if((iNextRowID>0) && (!htIdSym.ContainsKey(iNextRowID)))
                                htIdSym.Add(iNextRowID , dr[i]);
                        }
                    }
                    // Set SortIndex
                    int iSortIndex = 0;
                    // A mapped text takes the current index and its item the next one; the text
                    // rows themselves are skipped in the else branch. For example, sorted [B id3,
                    // `;x`, A id5] with `;x` mapped to 5 gives B 0, `;x` 2, A 3, so indices rise
                    // but may have gaps.
                    for (int i = 0; i < dr.Length; i++)
                    {
                        int iRowID = (int)dr[i]["ID"];
                        // Symbole mit Statt und Endtext
                        if (htIdSym.ContainsKey(iRowID))
                        {
                            // Values are written only when they differ, so rows whose index
                            // already matches are left untouched.
                            if ((int)((DataRow) htIdSym[iRowID])["SortIndex"] != iSortIndex)
                                ((DataRow)htIdSym[iRowID])["SortIndex"] = iSortIndex;
                            iSortIndex++;
                            if((int)dr[i]["SortIndex"] != iSortIndex)
                                dr[i]["SortIndex"] = iSortIndex;

                        }
                        //Symbole ohne Gruppenstarttext werden nicht anhand des SortIndex in den GruppenBereich sortiert
                        else if (!htIdSym.ContainsValue(dr[i]))
                        {
                            if ((int)dr[i]["SortIndex"] != iSortIndex)
                                dr[i]["SortIndex"] = iSortIndex;
                        }
                        iSortIndex++;
                    }

                    // Tree updates stay off during the bulk rewrite. The grid is re-sorted only if
                    // it is currently ordered by `SortIndex`.
                    SetUpdateTree(true);
                    if (gdbSyms.SortColumnName == "SortIndex")
                        SortAllLevels("SortIndex",true);
                    gdbSyms.Invalidate();
                    this.Cursor = Cursors.Default;
                    m_DB.SendToStatusBar("READY", false);
                }
            }
        }

        #endregion

        #region Rangenanzeige
        /// <summary>
        /// Rebuilds the statistics DB and shows it in a modal dialog.
        /// </summary>
        private void mnustatistic_Click(object sender, System.EventArgs e)
        {
            if (m_DB != null)
                m_DB.GenerateStatisticDB();

            StatisticForm dlgStat = new StatisticForm();
            dlgStat.Init(m_DB.StatisticDB);
            dlgStat.ShowDialog();
        }
        #endregion

        #region Sonderfunktionen
        /// <summary>
        /// Sets the given scope on the selected symbols. Group rows are expanded into their member
        /// symbols, root rows are skipped, and other rows count only when they have a non-empty
        /// `Name`.
        /// </summary>
        private void ChangeScopeOfSelectedSymbols(Symbols.Scopes iScope)
        {
            // Holen der selektierten Zeilen
            List<DataRow> dRows = GetSelectedDataRows(false, true);

            List<int> liSymId = new List<int>();
            List<string> liSymName = new List<string>();

            // Erstellen der Symbolliste, alle Gruppen auflösen
            foreach (DataRow dr in dRows)
            {
                if (dr["Type"].ToString() == "ROOT")
                    continue;
                else if (dr["Type"].ToString() == "GROUP")
                {
                    // `GetSymbolsFromGroup` fills the same ID list, so symbols that are both
                    // selected directly and contained in a selected group are handled in one pass.
                    GetSymbolsFromGroup(dr, liSymId, liSymName);
                }
                else if (dr["Name"].ToString().Length > 0)
                {
                    // Such kann im Grid um Symbole mit identischem FullName erweitert werden,
                    // Aber ist dann im Auge zu behalten, dass die Symbole nicht im Grid vertreten sind
                    if (!liSymId.Contains((int)dr["ID"]))
                        liSymId.Add((int)dr["ID"]);
                }
            }

            // The scope is stored as the enum's integer value. IDs no longer found in the symbol
            // table are skipped.
            SetUpdateTree(false);
            //Bearbeiten
            if (liSymId.Count > 0)
            {
                foreach(int iSymID in liSymId)
                {
                    DataRow drSymbol = m_Symbols.SymbolTable.FindByID(iSymID);
                    if (drSymbol != null)
                        drSymbol["ScopeID"] = (int)iScope;
                }
            }
            SetUpdateTree(true);
            gdbSyms.Invalidate();
        }

        /// <summary>
        /// Menu entry that makes the selected symbols public.
        /// </summary>
        private void mnumakePublic_Click(object sender, EventArgs e)
        {
            ChangeScopeOfSelectedSymbols(Symbols.Scopes.Public);
        }

        /// <summary>
        /// Menu entry that makes the selected symbols local.
        /// </summary>
        private void mnumakeLocal_Click(object sender, EventArgs e)
        {
            ChangeScopeOfSelectedSymbols(Symbols.Scopes.Local);
        }

        /// <summary>
        /// Menu entry that makes the selected symbols external.
        /// </summary>
        private void mnumakeExternal_Click(object sender, EventArgs e)
        {
            ChangeScopeOfSelectedSymbols(Symbols.Scopes.External);
        }
        #endregion


        /// <summary>
        /// Toggles the grid between list and tree display, then rebuilds the view for the new mode.
        /// </summary>
        private void mnuListView_Click(object sender, EventArgs e)
        {
            gdbSyms.m_bListView = !gdbSyms.m_bListView;
            SwitchDisplayMode();
        }

        /// <summary>
        /// Disposes the designer components container only on explicit disposal, not from the
        /// finalizer path.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
