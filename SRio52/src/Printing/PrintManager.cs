/*
 * Builds the printable body of a project report and keeps the print settings that control it. The
 * constructor loads the saved settings from a file, falling back to defaults, and builds the title
 * fonts from them. PrintSetup and ShowPrintPreview run the dialogs. SetupBodyText clears the
 * engine's body and appends the sections the settings turn on, in a fixed order: network summary,
 * diagnostic flags, master symbols, transfer rates, then stations. Every section writes
 * tab-separated rows through the shared sb buffer into printEngine.Body. Settings are saved back
 * after setup, after preview, and whenever the engine calls the registered delegate.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using ElveRo.PG5.Printing;
using ElveRo.PG5.Serialization;

namespace ElveRo.PG5.SRIO.Printing
{
    /// <summary>
    /// Extends the base print manager with this program's report sections and its own settings
    /// file, while page, header and footer handling stays with the inherited printEngine.
    /// </summary>
    internal class PrintManager : ElveRo.PG5.Printing.PrintManager
    {
        /// <summary>
        /// Section switches, fonts, margins and page range, loaded from and saved to the user's
        /// local application data folder; never null after construction.
        /// </summary>
        public SpecificPrintSettings SpecificPrintSettings;

        /// <summary>
        /// Derived from SpecificPrintSettings.Font, so it must be rebuilt whenever that font
        /// changes, as PrintSetup does.
        /// </summary>
        protected Font TitleFont;
        protected Font SubtitleFont;
        /// <summary>
        /// Scratch buffer shared by every row builder, each of which sets Length to 0 before use;
        /// it stays null until the first SetupBodyText call.
        /// </summary>
        protected StringBuilder sb;


        public PrintManager()
        {
            // Must run before the fonts are built, because they read SpecificPrintSettings.Font.
            RestoreSpecificPrintSettings();

            TitleFont = new Font(SpecificPrintSettings.Font, FontStyle.Bold | FontStyle.Underline);
            SubtitleFont = new Font(SpecificPrintSettings.Font, FontStyle.Bold);

            // Lets the engine save these settings through StoreSpecificPrintSettings whenever it
            // stores its own.
            printEngine.StoreSpecificSetting = new PrintEngine.DelegateStoreSpecificSettings(StoreSpecificPrintSettings);
        }


        public override void PrintSetup()
        {
            if (!printEngine.PrinterInstalled(true))
            {
                return;
            }

            Cursor.Current = Cursors.WaitCursor;
            PrintSetupForm printSetupForm = new PrintSetupForm();

            printSetupForm.HelpManager = Program.MainForm.HelpManager;

            printSetupForm.StandardPageSettings = printEngine.DefaultPageSettings;
            printSetupForm.HeaderConfiguration = printEngine.HeaderConfiguration;
            printSetupForm.FooterConfiguration = printEngine.FooterConfiguration;
            printSetupForm.SpecificPrintSettings = SpecificPrintSettings;

            // On cancel nothing is copied back, so the engine and the settings keep their previous
            // values.
            if (printSetupForm.ShowDialog() == DialogResult.OK)
            {
                printEngine.DefaultPageSettings = printSetupForm.StandardPageSettings;
                printEngine.HeaderConfiguration = printSetupForm.HeaderConfiguration;
                printEngine.FooterConfiguration = printSetupForm.FooterConfiguration;
                SpecificPrintSettings = printSetupForm.SpecificPrintSettings;

                // Both settings stores are written only after a confirmed dialog, so a cancelled
                // setup leaves the saved files untouched.
                printEngine.StoreCommonSettings();
                StoreSpecificPrintSettings();
                // The font may have been changed in the dialog, so the derived fonts are rebuilt
                // here as in the constructor.
                TitleFont = new Font(SpecificPrintSettings.Font, FontStyle.Bold | FontStyle.Underline);
                SubtitleFont = new Font(SpecificPrintSettings.Font, FontStyle.Bold);
            }
            Cursor.Current = Cursors.Default;
        }


        /// <param name="parentForm"></param>
        public override void ShowPrintPreview(Form parentForm)
        {
            if (!printEngine.PrinterInstalled(true))
            {
                return;
            }

            Cursor.Current = Cursors.WaitCursor;

            // The body is rebuilt on every preview, so it reflects the current project and section
            // switches.
            SetupBodyText();

            PrintPreview(parentForm, SpecificPrintSettings.PrintPreviewFormSettings);

            // Saves afterwards so that page settings and preview form settings changed during the
            // preview persist; StoreSpecificPrintSettings first copies the engine's page settings
            // back into the specific settings.
            StoreSpecificPrintSettings();
            Cursor.Current = Cursors.Default;
        }


        /// <summary>
        /// Loads the settings file, and any read or cast failure is treated like a missing file.
        /// The defaults are portrait, 40 on every margin, and all pages with range 0 to 9999. The
        /// result is then pushed into the engine's default page settings, so both agree from the
        /// start.
        /// </summary>
        private void RestoreSpecificPrintSettings()
        {
            try
            {
                string sPath = Path.Combine(LanverexLib.GetUserLocalAppDataDir(), "Srio52.saiaprint");
                SpecificPrintSettings = (SpecificPrintSettings)Serializer.Deserialize(sPath);
            }
            catch (Exception)
            {
                SpecificPrintSettings = null;
            }

            if (SpecificPrintSettings == null)
            {
                SpecificPrintSettings = new SpecificPrintSettings();
                SpecificPrintSettings.bLandscape = false;
                SpecificPrintSettings.iMarginLeft = 40;
                SpecificPrintSettings.iMarginRight = 40;
                SpecificPrintSettings.iMarginTop = 40;
                SpecificPrintSettings.iMarginBottom = 40;
                SpecificPrintSettings.PrintRange = PrintRange.AllPages;
                SpecificPrintSettings.iFromPage = 0;
                SpecificPrintSettings.iToPage = 9999;
            }

            SpecificPrintSettings.UpdatePageSettingsWithSpecificSettings(printEngine.DefaultPageSettings);
        }


        /// <summary>
        /// Copies the engine's current page settings into SpecificPrintSettings before serializing,
        /// so margins and orientation changed elsewhere are saved too; write failures are reported
        /// through Program.Bug and not rethrown.
        /// </summary>
        private void StoreSpecificPrintSettings()
        {
            try
            {
                SpecificPrintSettings.UpdateSpecificSettingWithPageSettings(printEngine.DefaultPageSettings);
                string sPath = Path.Combine(LanverexLib.GetUserLocalAppDataDir(), "Srio52.saiaprint");
                Serializer.Serialize(sPath, SpecificPrintSettings);
            }
            catch (Exception ex)
            {
                Program.Bug(ex.Message);
            }
        }

        /// <summary>
        /// Fills the shared PrintInfo fields for the report: project and CPU names come from the
        /// file names without extensions, and FileName from the network file. Needs sb to exist,
        /// which SetupBodyText ensures before calling it.
        /// </summary>
        private void GetPrintInfo()
        {
            PrintInfo.ProjectName = Path.GetFileNameWithoutExtension(Program.sProjectPath);
            PrintInfo.CPUName = Path.GetFileNameWithoutExtension(Program.sMasterPath);
            PrintInfo.FileName = Path.GetFileName(Program.Network.FilePath);
            // When this returns true its text is read from sb, otherwise a fixed unregistered
            // label is used.
            if (LanverexLib.SPGGetRegisteredUserName(sb))
            {
                PrintInfo.UserName = sb.ToString();
            }
            else
            {
                PrintInfo.UserName = "UNREGISTERED VERSION";
            }
        }
        
        /// <summary>
        /// Gets the desired info from the project and adds it to the body of the print document in printEngine
        /// </summary>
        public override void SetupBodyText()
        {
            if (sb == null)
            {
                // Created lazily here, and this must happen before GetPrintInfo and every section
                // builder, since all of them write into sb.
                sb = new StringBuilder(1024);
            }

            if (printEngine.Body == null)
            {
                printEngine.Body = new PrintElement(null);
            }

            // Clearing first keeps repeated previews from appending a second copy of the report.
            printEngine.Body.Clear();
            GetPrintInfo();

            if (SpecificPrintSettings.NetworkSummary)
            {
                PrintNetworkSummary();
            }

            if (SpecificPrintSettings.MasterDiagnosticFlags)
            {
                PrintMasterDiagnosticFlags(); 
            }

            if (SpecificPrintSettings.MasterSymbols)
            {
                PrintMasterSymbols();
            }

            if (SpecificPrintSettings.DataTransferSummary)
            {
                PrintDataTransferRatesOverview();
            }

            if (SpecificPrintSettings.RIOSymbols)
            {
                // Get a list of the RIO's to print
                if (string.IsNullOrEmpty(SpecificPrintSettings.sRIOName))
                {
                    // Print All
                    foreach (Network.Station stn in Program.Network.Stations)
                    {
                        printStation(stn);
                    }
                }
                else
                {
                    // Print just the selected RIO
                    Network.Station stn = Program.Network.FindStationName(SpecificPrintSettings.sRIOName);
                    // An unknown name is reported as a bug and ends the build; sections added
                    // earlier stay in the body.
                    if (stn == null)
                    {
                        Program.Bug();
                        return;
                    }
                    printStation(stn);
                }
            }
        }



        /// <summary>
        /// Uses the network view's column widths as tab stops for an eight-column table with one
        /// row per station.
        /// </summary>
        protected void PrintNetworkSummary()
        {
            float[] tabStops = Program.MainForm.NetworkView.GetColumnWidths();
            // Shifts widths 4 through 10 down one place, which drops the fourth column's width;
            // e.g. widths [a,b,c,d,e,...] become [a,b,c,e,...]. The view must return at least 11
            // widths or this indexing throws.
            for (int i = 4; i < 11; i ++)
            {
                tabStops[i - 1] = tabStops[i];
            }

            printEngine.Body.AddText("Network Summary\n\n", TitleFont);

            string sHeader = "Name\tIP Address\tType\tProgram\tEnabled\tRIO #\tRIO ID\tDiag ID\n";
            printEngine.Body.AddPrimitive(new PrintPrimitiveTabbedText(sHeader, SubtitleFont, tabStops));

            foreach (Network.Station stn in Program.Network.Stations)
            {
                sb.Length = 0;
                // The last column asks the network for the peripheral ID by station number instead
                // of reading it from the station.
                sb.AppendFormat("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}\n",
                                stn.StationName, stn.Address, stn.DeviceType, stn.HasProgram ? "Yes" : "No", stn.IsEnabled ? "Yes" : "No",
                                stn.StationNumber, stn.StationID, Program.Network.GetPeripheralID(stn.StationNumber));
                printEngine.Body.AddPrimitive(new PrintPrimitiveTabbedText(sb.ToString(), SpecificPrintSettings.Font, tabStops));
            }

            printEngine.Body.AddBlankLine(SpecificPrintSettings.Font);
        }

        protected void PrintMasterDiagnosticFlags()
        {
            float[] tabStops = Program.MainForm.MediaMappingView.GetColumnWidths();

            printEngine.Body.AddText("Manager Diagnostic Flags\n\n", TitleFont);
            // A throwaway root lets the mapping view build its flag nodes without touching the
            // displayed tree; its first child holds the flag rows.
            TreeListView.Node buildNetworkRoot = new TreeListView.Node("");

            Program.MainForm.MediaMappingView.AddMasterDiagnosticFlags(buildNetworkRoot, Program.Network.sDiagFlagAdds, Program.Network.DiagFlagCount);
            buildNetworkRoot = buildNetworkRoot.ChildNodes[0];

            for (int i = 0; i < buildNetworkRoot.ChildNodes.Count; i ++)
            {
                TreeListView.Node node = buildNetworkRoot.ChildNodes[i];

                // Rows with an empty name cell are skipped. Cells 1 to 3 are printed, and a
                // non-empty comment from cell 4 is prefixed with ';', e.g.
                // "Flag\tAddr\tType\t;note\n".
                if (node.Cells[1].Text.Length > 0)
                {
                    sb.Length = 0;
                    string sComment = node.Cells[4].Text;
                    sb.AppendFormat("{0}\t{1}\t{2}\t{3}{4}\n",
                        node.Cells[1].Text,
                        node.Cells[2].Text,
                        node.Cells[3].Text,
                        string.IsNullOrEmpty(sComment) ? "" : ";", sComment);
                    printEngine.Body.AddPrimitive(new PrintPrimitiveTabbedText(sb.ToString(), SpecificPrintSettings.Font, tabStops));
                }
            }

            printEngine.Body.AddBlankLine(SpecificPrintSettings.Font);
        }

        /// <summary>
        /// Lists master-side symbols for every module and data transfer of every station, whether
        /// or not the station has a program.
        /// </summary>
        protected void PrintMasterSymbols()
        {
            float[] tabStops = Program.MainForm.MediaMappingView.GetColumnWidths();

            printEngine.Body.AddText("Manager Symbols", TitleFont);

            foreach (Network.Station stn in Program.Network.Stations)
            {
                foreach (Network.Module module in stn.Modules)
                {
                    printModule(module, tabStops);
                }
                if (stn.DataTransfers != null)
                {
                    foreach (Network.Module module in stn.DataTransfers)
                    {
                        printModule(module, tabStops);
                    }
                }
            }

            printEngine.Body.AddBlankLine(SpecificPrintSettings.Font);
        }

        /// <summary>
        /// Prints a module heading and then one row per symbol with its master name, type, address
        /// and comment. Base symbols get their media count appended to the type, e.g. " [8]" for
        /// NumberOfMedia 8, and a comment gets a ';' only when it is non-empty.
        /// </summary>
        protected void printModule(Network.Module mod, float[] tabStops)
        {
            printEngine.Body.AddBlankLine(SpecificPrintSettings.Font);
            string sText = MediaMappingView2.GetModuleText(mod);
            printEngine.Body.AddText(sText, SubtitleFont);

            foreach (Network.Symbol sym in mod.Symbols)
            {
                sb.Length = 0;
                sb.AppendFormat("{0}\t{1}{2}\t{3}\t{4}{5}",
                    sym.MasterName, sym.Type, sym.IsBaseSymbol ? string.Format(" [{0}]", sym.NumberOfMedia) : "",
                    sym.MasterAddress, string.IsNullOrEmpty(sym.MasterComment) ? "" : ";", string.IsNullOrEmpty(sym.MasterComment) ? "" : sym.MasterComment);
                printEngine.Body.AddPrimitive(new PrintPrimitiveTabbedText(sb.ToString(), SpecificPrintSettings.Font, tabStops));
            }
        }

        protected void PrintDataTransferRatesOverview()
        {
            // Get the Column Widths
            string sColumnWidths = LanverexLib.ReadSettingsString(Program.sAppName, "Columns", "TransferRatesOverviewForm");
            // Widths come from the stored column setting of the transfer rates form, with a
            // built-in default when nothing is stored.
            if (string.IsNullOrEmpty(sColumnWidths))
            {
                sColumnWidths = "70,150,200,60,60";
            }
            string[] tmpArray = sColumnWidths.Split(',');
            float[] tabStops = new float[tmpArray.Length];
            for (int i = 0; i < tmpArray.Length; i ++)
            {
                string s = tmpArray[i];
                int j;
                // Entries that are not integers fall back to 100, so "70,abc,200" becomes the tab
                // stops 70, 100, 200.
                if (!int.TryParse(s, out j))
                    j = 100;
                tabStops[i] = j;
            }
            
            // Output the Title
            printEngine.Body.AddText("Transfer Rates Overview\n\n", TitleFont);
            
            // Output the Header
            string sHeader = "RIO Name\tSlot\tMaster Symbol\tRate\tID\n";
            printEngine.Body.AddPrimitive(new PrintPrimitiveTabbedText(sHeader, SpecificPrintSettings.Font, tabStops));

            // List of the Transfers
            foreach (Network.Station stn in Program.Network.Stations)
            {
                foreach (Network.Module module in stn.Modules)
                {
                    printTransferRateOverview(stn, module, tabStops);
                }

                if (stn.DataTransfers != null)
                {
                    foreach (Network.Module module in stn.DataTransfers)
                    {
                        printTransferRateOverview(stn, module, tabStops);
                    }
                }
            }

            printEngine.Body.AddBlankLine(SpecificPrintSettings.Font);
        }

        /// <summary>
        /// Writes one row per base symbol of the module, while non-base symbols produce nothing;
        /// the columns are station, slot, master name, rate in ms and transfer ID.
        /// </summary>
        protected void printTransferRateOverview(Network.Station station, Network.Module module, float[] tabStops)
        {
            // List of the Transfers
            for (int i = 0; i < module.Symbols.Count; i ++)
            {
                Network.Symbol sym = module.Symbols[i];

                if (sym.IsBaseSymbol)
                {
                    // Clear the line
                    sb.Length = 0;

                    // RIO Name
                    sb.Append(station.StationName);
                    sb.Append('\t');
                    
                    // Slot
                    if (module.SlotNumber >= 0)
                    {
                        sb.AppendFormat("Slot {0}: {1}\t", module.SlotNumber, module.ModuleDesc);
                    }
                    else if (module.SlotNumber == -1)
                    {
                        sb.Append("Data Transfer Array\t");
                    }

                    // Master Symbol Name
                    sb.Append(sym.MasterName);
                    sb.Append('\t');

                    // Rate
                    sb.AppendFormat("{0}ms\t", sym.TransferRate);

                    // TransferID
                    sb.Append(sym.TransferID);
                    sb.Append('\n');

                    // Done
                    printEngine.Body.AddPrimitive(new PrintPrimitiveTabbedText(sb.ToString(), SpecificPrintSettings.Font, tabStops));
                }   // if
            }   // i
        }

        /// <summary>
        /// Stations without a program produce no output at all. Otherwise the station name and
        /// device type form a title, an optional trimmed description follows, and then every module
        /// and data transfer is listed with slave-side names, addresses and comments, in the same
        /// row format as printModule.
        /// </summary>
        protected void printStation(Network.Station stn)
        {
            if (!stn.HasProgram)
            {
                return;
            }

            float[] tabStops = Program.MainForm.MediaMappingView.GetColumnWidths();
            
            string sText = string.Format("{0}, {1}\n\n", stn.StationName, stn.DeviceType);
            printEngine.Body.AddText(sText, TitleFont);
            if (!string.IsNullOrEmpty(stn.Description))
            {
                printEngine.Body.AddText("Description", SubtitleFont);
                printEngine.Body.AddText(stn.Description.TrimEnd(), SpecificPrintSettings.Font);
            }

            foreach (Network.Module mdl in stn.Modules)
            {
                printEngine.Body.AddBlankLine(SpecificPrintSettings.Font);
                sText = MediaMappingView2.GetModuleText(mdl);
                printEngine.Body.AddText(sText, SubtitleFont);

                foreach (Network.Symbol sym in mdl.Symbols)
                {
                    sb.Length = 0;
                    sb.AppendFormat("{0}\t{1}{2}\t{3}\t{4}{5}",
                        sym.SlaveName, sym.Type, sym.IsBaseSymbol ? string.Format(" [{0}]", sym.NumberOfMedia) : "",
                        sym.SlaveAddress, string.IsNullOrEmpty(sym.SlaveComment) ? "" : ";", string.IsNullOrEmpty(sym.SlaveComment) ? "" : sym.SlaveComment);
                    printEngine.Body.AddPrimitive(new PrintPrimitiveTabbedText(sb.ToString(), SpecificPrintSettings.Font, tabStops));
                }
            }

            if (stn.DataTransfers != null && stn.DataTransfers.Count != 0)
            {
                foreach (Network.Module mdl in stn.DataTransfers)
                {
                    printEngine.Body.AddBlankLine(SpecificPrintSettings.Font);
                    sText = MediaMappingView2.GetModuleText(mdl);
                    printEngine.Body.AddText(sText, SubtitleFont);

                    foreach (Network.Symbol sym in mdl.Symbols)
                    {
                        sb.Length = 0;
                        sb.AppendFormat("{0}\t{1}{2}\t{3}\t{4}{5}",
                            sym.SlaveName, sym.Type, sym.IsBaseSymbol ? string.Format(" [{0}]", sym.NumberOfMedia) : "",
                            sym.SlaveAddress, string.IsNullOrEmpty(sym.SlaveComment) ? "" : ";", string.IsNullOrEmpty(sym.SlaveComment) ? "" : sym.SlaveComment);
                        printEngine.Body.AddPrimitive(new PrintPrimitiveTabbedText(sb.ToString(), SpecificPrintSettings.Font, tabStops));
                    }
                }
            }

            // Only when both the modules and the data transfers are empty is the placeholder
            // printed, so that a station still shows something under its title.
            if (stn.Modules.Count == 0 && (stn.DataTransfers == null || stn.DataTransfers.Count == 0))
            {
                printEngine.Body.AddText("<no modules defined>", SpecificPrintSettings.Font);
            }
            printEngine.Body.AddBlankLine(SpecificPrintSettings.Font);
        }
    }
}
