/*
 * Runs the main window of a configurator for a network of remote I/O stations that belong to one
 * master device. The constructor parses the command line: the commands Validate, FileSaved and
 * RenameSymbols run right away and close the form, and any other command is stored until Load has
 * read the network file and set up the network and media mapping views. Menu items get their
 * enabled state from OnUpdateUI. A click runs a handler in this form or goes through
 * OnCommandForView to the active view. Most station commands build an Action and pass it to a Do
 * method, which checks that Project Manager is open and the Device Configurator is closed, locks
 * Project Manager, changes Program.Network, reports each station through UpdateSPMDevice, writes
 * the file, unlocks, raises m_OnUpdateEventHandler and validates. State is shared through
 * Program.Network, Program.sMasterPath and Program.sProjectPath.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ElveRo.PG5.Messages;
using ElveRo.PG5.DeviceConfiguration;
using LanverexDockingClient;
using System.Media;
using System.Drawing.Printing;
using System.Diagnostics;
using System.IO;

namespace ElveRo.PG5.SRIO
{
    public class MainForm : Form
    {
        /// <summary>
        /// ProcessCommandLine picks one of these. ExecuteCommandLine runs the stored command after
        /// the network is loaded, and the headless ones never reach it.
        /// </summary>
        public enum Command { None, New, Edit, Modified, Delete, DeleteAll, 
            FileSaved, Validate, Renamed, Copied, SelectSymbol, RenameSymbols };

        /// <summary>
        /// Created in the constructor after the command line is accepted. WndProc forwards window
        /// messages to it only once it is non-null, so messages that arrive earlier go straight to
        /// the base window procedure.
        /// </summary>
        public DesktopDockingClient DesktopDockingClient;
        public UndoRedoManager UndoRedoManager;
        public ElveRo.PG5.LanguageManagement.LanguageManager LanguageManager;
        public ElveRo.PG5.HelpManagement.HelpManager HelpManager;
        public Options Options;
        private ElveRo.PG5.SRIO.Printing.PrintManager PrintManager;
        /// <summary>
        /// Set only as the last step of the constructor. When ProcessCommandLine rejects the
        /// command line, Close is called while this is still false, so OnMainFormClosing skips
        /// saving. DeviceRenamed also checks it to choose between editing a Network read from disk
        /// and editing the loaded Program.Network.
        /// </summary>
        protected bool bMainFormOpened;
        /// <summary>
        /// True while a close is under way. It is reset when the close is cancelled, and it stops
        /// the shutdown message in WndProc from calling Close a second time.
        /// </summary>
        protected bool bClosing;
        /// <summary>
        /// Kept from ProcessCommandLine until Load calls ExecuteCommandLine, which resets it to
        /// None before acting so the command runs once.
        /// </summary>
        protected Command m_Command;
        protected string m_sCommandPath;
        protected string m_sSymbol;
        /// <summary>
        /// Holds the undecorated text of the last status message ("Ready" for null).
        /// ValidateNetwork saves it and restores it around its own "Validating Network..." text.
        /// </summary>
        public string sLastStatusBarMessage;
        protected string sHelpPath;
        /// <summary>
        /// Guards ShowHelp while its error box is up, so a help request raised from that box does
        /// not start a second lookup and a second box.
        /// </summary>
        protected bool bShowingHelpError;
        /// <summary>
        /// An empty Form created on first use and kept as the owner passed to Help.ShowHelp.
        /// </summary>
        protected Form helpParentForm;
        /// <summary>
        /// The modified state last shown in the title. OnUpdateUI compares against it so the title
        /// changes only when Program.Network.IsModified actually flips.
        /// </summary>
        protected bool bWasModified;
        /// <summary>
        /// Re-entry guard for DeleteStations. It is cleared on every return path after it is set,
        /// and DeleteAllStations sets it around its own delete.
        /// </summary>
        protected bool bDeletingStations;
        /// <summary>
        /// Remembers the check box of DeleteRIOForm between deletes. When true, DoDeleteStations
        /// sends "Remove" instead of "Delete" to Project Manager.
        /// </summary>
        protected bool bDontDelete;
        /// <summary>
        /// While true, ValidateNetwork only refreshes the station count in the dock label and
        /// returns true. It is set when a run takes longer than MaxValidationTimeMS and during the
        /// per-station calls in DoDeleteStations. Explicit commands clear it before validating.
        /// </summary>
        protected bool bValidationDisabled;
        /// <summary>
        /// Non-null only while the import dialog is open, which lets OnHelpRequested choose the
        /// import help topic.
        /// </summary>
        protected OpenFileDialog importDlg;
        /// <summary>
        /// Starting folder for the next import. It is null until the first import, which then
        /// starts in the project folder.
        /// </summary>
        protected string sImportDir;

        protected Stopwatch stopWatch = new Stopwatch();
        /// <summary>
        /// Limit for one validation run. Example: a run that takes 1200 ms sets
        /// bValidationDisabled, so later automatic validations are skipped until a command such as
        /// Validate Network, Save or a renumber clears the flag.
        /// </summary>
        protected int MaxValidationTimeMS = 1000;

        /// <summary>
        /// Used both as the caption of every message box from Error and DoSave and as the first
        /// part of the window title.
        /// </summary>
        public string Title = "Lanverex RIO Network Configurator";

        #region Properties
        [Browsable(false)]
        public NetworkView NetworkView
        {
            // Gives other classes the network view without exposing the designer field.
            get { return this.networkView1; }
        }

        [Browsable(false)]
        public MediaMappingView2 MediaMappingView
        {
            get { return this.mediaMappingView2; }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// The order matters. Layout persistence is set up before InitializeComponent creates the
        /// docking manager, whose PersistState is on. Options are loaded before the command line is
        /// parsed. The form only counts as opened if parsing succeeds.
        /// </summary>
        public MainForm(string[] args)
        {
            // Intialize this baby.
            Syncfusion.Runtime.Serialization.AppStateSerializer.InitializeSingleton(Syncfusion.Runtime.Serialization.SerializeMode.XMLFile,
                System.IO.Path.Combine(LanverexLib.GetUserLocalAppDataDir(), "SRio52.saialay"));

            /* By default, the appstateserializer appends extentions like filename_{Layout}.xml,
             * when serializing/deserializing. To prevent this from happening, set the AppendFileExtension
             * property to false.
             */
            Syncfusion.Runtime.Serialization.AppStateSerializer.AppendFileExtension = false;

            InitializeComponent();

            // Options are read from an ini file in the local data folder before anything else uses
            // them.
            string sPath = System.IO.Path.Combine(LanverexLib.GetLanverexPG5LocalDirectory(), "SRio52Options.ini");
            Options = new Options();
            Options.Load(sPath);

            // A false result covers both a rejected command line and a finished headless command.
            // In either case the form closes here, before the docking client exists, and
            // Program.ReturnValue has already been set by ProcessCommandLine when needed.
            if (ProcessCommandLine(args) == false)
            {
                Close();
                return;
            }

            // Makes the master's folder the working directory. A failure to change it is ignored
            // and startup continues.
            if (!string.IsNullOrEmpty(Program.sMasterPath))
            {
                string sDir = System.IO.Path.GetDirectoryName(Program.sMasterPath);
                if (System.IO.Directory.Exists(sDir))
                {
                    try
                    {
                        System.IO.Directory.SetCurrentDirectory(sDir);
                    }
                    catch (Exception)
                    { }
                }
            }

            // Subscribes under Title. OnMainFormClosing unsubscribes, and every message in WndProc
            // goes through this client first.
            DesktopDockingClient = new DesktopDockingClient();
            DesktopDockingClient.Subscribe(this, Title);

            UndoRedoManager = new UndoRedoManager();

            string sHelpFile = System.IO.Path.Combine(
                System.IO.Path.GetDirectoryName(Application.ExecutablePath), "SRio52_en.chm");
            // This HelpManager is given the help file next to the executable. ShowHelp does its
            // own lookup and does not use it.
            HelpManager = new ElveRo.PG5.HelpManagement.HelpManager(sHelpFile, "en");

            this.PrintManager = new Printing.PrintManager();
            this.PrintManager.HelpManager = HelpManager;

            // Example: with master "C:\Proj\Master\Master.x" the title becomes "<Title> - Master".
            // A read-only network later appends " (Read-Only)", and OnUpdateUI appends " *" after
            // that.
            string name = string.IsNullOrEmpty(Program.sMasterPath) ? "device not defined" :
                System.IO.Path.GetFileNameWithoutExtension(Program.sMasterPath);
            this.Text = string.Format("{0} - {1}", Title, name);

            bMainFormOpened = true;
        }

        #endregion
        #region Event Handlers

        /// <summary>
        /// Runs after the constructor has accepted the command line. It exits early when another
        /// window already edits the same network file, reads the network, initializes both views,
        /// validates, and only then runs the stored command-line command.
        /// </summary>
        private void OnMainFormLoad(object sender, EventArgs e)
        {
            // Check for another instance of SRio52 with the same RIO file.
            string sRioFilePath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Program.sMasterPath), Network.RioFileName);
            if (!string.IsNullOrEmpty(Program.sMasterPath))
            {
                // Program.sMasterPath is cleared during the window search and restored afterwards,
                // so FindSRIOWindow runs with no master path set. It stays cleared only on the
                // early return that closes this instance.
                string sMasterPath = Program.sMasterPath;
                Program.sMasterPath = null;
                IntPtr hWnd = Program.PG5Messaging.FindSRIOWindow(sRioFilePath);
                // A handle equal to this process's own messaging window is not another instance,
                // so startup continues.
                if (hWnd != IntPtr.Zero && hWnd != Program.PG5Messaging.Handle)
                {
                    // Found an existing instance of SRio52.
                    PG5Messaging.ShowWindow(hWnd, PG5Messaging.SW_RESTORE);
                    PG5Messaging.SetForegroundWindow(hWnd);
                    Close();
                    return;
                }
                Program.sMasterPath = sMasterPath;
            }

            SetLanguage();

            // The form is shown and painted before the network file is read, so the user sees the
            // window and the "Starting..." text during the read.
            Show();
            this.Update();

            StatusBarMessage("Starting...", false);

            // A failed read closes the form. bMainFormOpened is already true, so OnMainFormClosing
            // runs its normal checks.
            if (Program.Network.Read(sRioFilePath, true) == false)
            {
                string sMsg = string.Format("Error reading network file: '{0}'", sRioFilePath);
                Error(sMsg);
                Close();
                return;
            }

            this.Cursor = Cursors.WaitCursor;

            if (Program.Network.IsReadOnly)
                this.Text += " (Read-Only)";

            // Both views are initialized only after Program.Network holds the file contents. The
            // network view is activated so it is the target of OnCommandForView at first.
            this.networkView1.InitializeView();
            this.mediaMappingView2.InitializeView();
            this.dockingManager1.ActivateControl(this.networkView1);

            // Validation runs before ExecuteCommandLine, so a command such as Edit or Delete works
            // on a network whose error list is already filled.
            ValidateNetwork();

            ExecuteCommandLine();

            // Hooked only after startup, so ending a media mapping edit on deactivation never
            // fires while the form is still loading.
            this.Deactivate += DeactivateEvent;

            messageWindow1.MWMessageSelected += MessageSelectedEvent;

            StatusBarMessage(null, false);

            this.Cursor = Cursors.Default;
        }


        private void SetLanguage()
        {
            // The language is always "en". The manager is created only once, even if this method
            // runs again.
            LanguageManagement.LanguageManager.Language = "en";
            if (this.LanguageManager == null)
            {
                this.LanguageManager = new LanguageManagement.LanguageManager(this);
            }
            messageWindow1.SetLanguage();
        }

        /// <summary>
        /// Closing is refused while a media mapping edit cannot be ended. Unsaved changes go
        /// through DoSave with a prompt. If nothing is unsaved, pending global symbol renames are
        /// confirmed instead. Cancelling either one cancels the close and resets bClosing.
        /// </summary>
        private void OnMainFormClosing(object sender, FormClosingEventArgs e)
        {
            if (mediaMappingView2.EndEditing() == false)
            {
                e.Cancel = true;
                return;
            }
            bClosing = true;
            // A form closed from the constructor never finished startup, so there is nothing to
            // save or release.
            if (!bMainFormOpened)
                return;

            if (Program.Network.IsModified)
            {
                if (DoSave(false) == false)
                {
                    bClosing = false;
                    e.Cancel = true;
                    return;
                }
            }
            else // Check to see if any symbols were renamed.
            {
                if (!ManageGlobalSymbolRenaming())
                {
                    bClosing = false;
                    e.Cancel = true;
                    return;
                }
            }

            this.Cursor = Cursors.WaitCursor;
            // Releases any Project Manager lock before the window goes away, then stores column
            // widths and leaves the docking group.
            UnlockSPM();
            networkView1.SaveColumnWidths();
            DesktopDockingClient.Unsubscribe();
            this.SetDockLabel("Media Mapping");
        }


        /// <summary>
        /// Returns false only when the user cancels the rename dialog. After confirmation the
        /// rename flag is cleared and Project Manager is told the network file was saved, although
        /// nothing was written here.
        /// </summary>
        protected bool ManageGlobalSymbolRenaming()
        {
            if (Program.Network.GlobalSymbolRenamed())
            {
                // Prompt the user with the list of renamed symbols.
                RenameGlobalSymbolsForm2 dlg = new RenameGlobalSymbolsForm2();
                DialogResult r = dlg.ShowDialog(this);
                if (r == DialogResult.Cancel)
                    return false;
                Program.Network.GlobalSymbolRenameDone();

                // Update modules in Project Manager
                this.Update();
                Program.PG5Messaging.SPMNotifyFileSaved(Program.sMasterPath, Program.Network.FilePath);
            }
            return true;
        }


        /// <summary>
        /// The selected message carries a Network.ErrorInfo in its Tag. A null Module means a
        /// network-level error, which leads to the station in the network view. Otherwise the media
        /// mapping view is shown and the symbol selected. If the station is the master itself, the
        /// Device Configurator is opened on the master instead.
        /// </summary>
        protected void MessageSelectedEvent(object sender, ElveRo.PG5.MessageWindow.MessageSelectionEventArgs e)
        {
            Network.ErrorInfo errInfo = e.Message.Tag as Network.ErrorInfo;
            if (errInfo == null)
            {
                Error("Error location not available.");
                return;
            }
            if (errInfo.Module == null) // Network error
            {
                // OnViewNetworkWindow toggles visibility, so it is called only while the view is
                // hidden, which makes the toggle a show.
                if (networkView1.Visible == false)
                    OnViewNetworkWindow(this, EventArgs.Empty);
                else
                    dockingManager1.ActivateControl(networkView1);

                if (this.networkView1.
                    SelectStationFromPath(errInfo.Station.FilePath) == null)
                {
                    Error(string.Format(
                    "RIO not found: {0}",
                    System.IO.Path.GetFileNameWithoutExtension(errInfo.Station.FilePath)));
                }
            }
            else  // Media Error
            {
                if (errInfo.Module == null)
                {
                    Program.Bug();
                    return;
                }
                if (mediaMappingView2.Visible == false)
                    OnViewMediaMapping(this, EventArgs.Empty);
                else
                    dockingManager1.ActivateControl(mediaMappingView2);

                // Example: with master "C:\P\M\M.x" the configurator opens "C:\P\M\M.saiadev". The
                // compare ignores case.
                if (string.Compare(errInfo.Station.FilePath, Program.sMasterPath, true) == 0)
                {
                    string strDevice = System.IO.Path.ChangeExtension(Program.sMasterPath, ".saiadev");
                    if (!Utils.OpenDeviceConfigurator(strDevice, null, false))
                        Error("Failed to start Device Configurator");
                }
                else if (this.mediaMappingView2.SelectSymbol(
                    errInfo.Station, errInfo.Module, errInfo.Symbol) == null)
                {
                    Error("Symbol not found.");
                }
            }
        }

        /// <summary>
        /// Ends any media mapping edit when the form loses activation. The WM_ACTIVATE branch in
        /// WndProc does the same for WA_INACTIVE.
        /// </summary>
        protected void DeactivateEvent(object sender, EventArgs e)
        {
            mediaMappingView2.EndEditing(true);
        }

        /// <summary>
        /// Docking messages are handled first. NCHITTEST lets the base window compute the hit code
        /// and then lets the docking client replace it. A system command the client consumes, or
        /// the client's own registered message, never reaches the base. WM_SIZING is passed to the
        /// same OnMoving handler as WM_MOVING.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (DesktopDockingClient != null)
            {
                switch (m.Msg)
                {
                    case PG5Messaging.WM_WINDOWPOSCHANGING:
                        {
                            DesktopDockingClient.OnWindowPosChanging(m.WParam, m.LParam);
                            break;
                        }
                    case PG5Messaging.WM_WINDOWPOSCHANGED:
                        {
                            DesktopDockingClient.OnWindowPosChanged(m.WParam, m.LParam);
                            break;
                        }
                    case PG5Messaging.WM_NCHITTEST:
                        {
                            // The base result is needed as input, so the base runs first and the
                            // case returns to avoid a second base call at the end.
                            base.WndProc(ref m);
                            m.Result = new IntPtr(DesktopDockingClient.OnNcHitTest((uint)(int)m.Result));
                            return;
                        }

                    case PG5Messaging.WM_MOVING:
                        {
                            DesktopDockingClient.OnMoving(m.WParam, m.LParam);
                            break;
                        }

                    case PG5Messaging.WM_SIZING:
                        {
                            DesktopDockingClient.OnMoving(m.WParam, m.LParam);
                            break;
                        }
                    case PG5Messaging.WM_SYSCOMMAND:
                        {
                            if (DesktopDockingClient.OnSysCommand(m.WParam, m.LParam))
                                return;
                            break;
                        }
                    default:
                        {
                            if (m.Msg == DesktopDockingClient.DesktopDockingMsg)
                            {
                                DesktopDockingClient.OnMsgFromManager(ref m);
                                return;
                            }
                            break;
                        }
                }
            }
            switch (m.Msg)
            {
                case PG5Messaging.WM_ACTIVATE:
                    // Only the low word of wParam holds the activation state, so the high word is
                    // masked off before the compare with WA_INACTIVE.
                    if (((int)m.WParam & 0xFFFF) == PG5Messaging.WA_INACTIVE)
                        mediaMappingView2.EndEditing(true);
                    break;
                default:
                    // The shutdown message is registered by the messaging object and may be null
                    // before it exists. The message is consumed even when a close is already in
                    // progress.
                    if (Program.PG5Messaging != null && m.Msg == Program.PG5Messaging.MsgShutdown)
                    {
                        if (!this.bClosing)
                            this.Close();
                        return;
                    }
                    break;
            }

            base.WndProc(ref m);
        }


        /// <summary>
        /// Parses the command line. A "/device=" argument is required. If a master path is already
        /// set, the device must match it, ignoring case. At most one command may appear; a second
        /// one, or any unknown argument, makes the line invalid. Prefixes are matched ignoring
        /// case, and the text after the prefix is the path or symbol. Example:
        /// "/edit=C:\P\RIO_01\RIO_01.lanverex5pc" gives Edit with the path after the first six
        /// characters. A return of false tells the constructor to close the form. That happens both
        /// for errors and after the headless commands Validate, FileSaved and RenameSymbols.
        /// Program.ReturnValue is set to 1 when a headless command fails.
        /// </summary>
        public bool ProcessCommandLine(string[] args)
        {
            Command command = Command.None;
            string sCommandPath = "";
            string sArgPath = "";
            string sSymbol = null;
            bool bError = false;

            foreach (string arg in args)
            {
                // Each prefix is matched on its exact length, ignoring case, and the rest of the
                // argument is taken as the value. "/device=" is 8 characters, so
                // "/DEVICE=C:\P\M\M.x" gives "C:\P\M\M.x".
                if (string.Compare(arg, 0, "/device=", 0, 8, true) == 0)
                {
                    sArgPath = arg.Substring(8);
                    if (Program.sMasterPath != null)
                    {
                        if (string.Compare(sArgPath, Program.sMasterPath, true) != 0)
                            bError = true;
                    }
                }
                else
                {
                    // A second command sets the error flag, but parsing goes on and the later
                    // command overwrites the earlier one. The flag still rejects the line further
                    // down.
                    if (command != Command.None)
                        bError = true;
                    if (string.Compare(arg, "/new", true) == 0)
                    {
                        command = Command.New;
                        continue;
                    }
                    if (string.Compare(arg, 0, "/edit=", 0, 6, true) == 0)
                    {
                        command = Command.Edit;
                        sCommandPath = arg.Substring(6);
                        continue;
                    }
                    if (string.Compare(arg, 0, "/delete=", 0, 8, true) == 0)
                    {
                        command = Command.Delete;
                        sCommandPath = arg.Substring(8);
                        continue;
                    }
                    if (string.Compare(arg, 0, "/modified=", 0, 10, true) == 0)
                    {
                        command = Command.Modified;
                        sCommandPath = arg.Substring(10);
                        continue;
                    }
                    if (string.Compare(arg, 0, "/filesaved=", 0, 11, true) == 0)
                    {
                        command = Command.FileSaved;
                        sCommandPath = arg.Substring(11);
                        continue;
                    }
                    if (string.Compare(arg, "/deleteall", true) == 0)
                    {
                        command = Command.DeleteAll;
                        continue;
                    }
                    if (string.Compare(arg, "/validate", true) == 0)
                    {
                        command = Command.Validate;
                        continue;
                    }
                    if (string.Compare(arg, 0, "/copied=", 0, 8, true) == 0)
                    {
                        command = Command.Copied;
                        sCommandPath = arg.Substring(8);
                        continue;
                    }
                    if (string.Compare(arg, 0, "/sym=", 0, 5, true) == 0)
                    {
                        command = Command.SelectSymbol;
                        sSymbol = arg.Substring(5);
                        continue;
                    }
                    if (string.Compare(arg, 0, "/renamesymbols=", 0, 15, true) == 0)
                    {
                        command = Command.RenameSymbols;
                        sCommandPath = arg.Substring(15);
                        continue;
                    }
                    bError = true;
                }
            }

            // An empty device path only flags an error and leads to the generic message. A device
            // file that does not exist is reported at once with its own path.
            if (sArgPath == "")
                bError = true;
            else if (!File.Exists(sArgPath))
            {
                Error(string.Format("File not found: {0}", sArgPath));
                return false;
            }

            switch (command)
            {
                case Command.Edit:
                case Command.Modified:
                case Command.FileSaved:
                case Command.Copied:
                    if (sCommandPath == "")
                        bError = true;
                    else if (!File.Exists(sCommandPath))
                    {
                        Error(string.Format("File not found: {0}", sCommandPath));
                        return false;
                    }
                    break;
                // Delete only needs a non-empty path, because the station's file may already be
                // gone when this command arrives.
                case Command.Delete:
                    if (sCommandPath == "")
                        bError = true;
                    break;
                case Command.Validate:
                    if (sArgPath == "")
                        bError = true;
                    break;
            }


            if (bError)
            {
                Error("Invalid command line, cannot continue.");
                return false;
            }

            // m_sSymbol is reset here and set further down only for SelectSymbol, so a symbol from
            // an earlier parse is never kept.
            m_Command = command;
            m_sCommandPath = sCommandPath;
            m_sSymbol = null;

            // The project path is derived from the device path two folders up. Example:
            // "C:\Proj\Master\Master.lanverex5pc" gives the folder "C:\Proj\Master", its parent
            // "C:\Proj", and the project file "C:\Proj\Proj.lanverex5pj". This happens only when no
            // master path is set yet.
            if (Program.sMasterPath == null)
            {
                Program.sMasterPath = sArgPath;
                string sDir = System.IO.Path.GetDirectoryName(sArgPath);
                string s = System.IO.Path.GetDirectoryName(sDir);
                string sName = System.IO.Path.GetFileName(s) + ".lanverex5pj";
                Program.sProjectPath = System.IO.Path.Combine(s, sName);
            }

            if (command == Command.Validate)
            {
                if (ValidateNetwork(sArgPath) == false)
                    Program.ReturnValue = 1;      // Failed
                return false;
            }

            if (command == Command.FileSaved)
            {
                if (FileSaved(sCommandPath) == false)
                    Program.ReturnValue = 1;      // Failed
                return false;
            }

            if (command == Command.RenameSymbols)
            {
                // The result of RenameSymbols is not checked. Program.ReturnValue is always set to
                // 0 on this path.
                RenameSymbols(Program.sMasterPath, sCommandPath);
                Program.ReturnValue = 0;
                return false;
            }

            if (command == Command.SelectSymbol)
                m_sSymbol = sSymbol;

            return true;
        }

        /// <summary>
        /// The fields are copied and cleared first, so a later call does nothing. A path equal to
        /// the master (ignoring case) is accepted only with Modified, which re-reads the master's
        /// configurator file and revalidates. Any other command on the master path is reported
        /// through Program.Bug.
        /// </summary>
        public void ExecuteCommandLine()
        {
            if (m_Command == Command.None)
                return;

            Command cmd = m_Command;
            m_Command = Command.None;

            string sCommandPath = m_sCommandPath;
            m_sCommandPath = null;

            if (string.Compare(sCommandPath, Program.sMasterPath, true) == 0)
            {
                if (cmd == Command.Modified)
                {
                    Program.Network.ReadMasterConfiguratorFile();
                    ValidateNetwork();
                }
                else
                    Program.Bug();
                return;
            }

            Network.Station stn = null;
            // The station is found through the network view, which also selects it. A missing
            // station is reported for Edit and Modified, but skipped silently for Delete.
            if (cmd == Command.Edit || cmd == Command.Modified || cmd == Command.Delete)
            {
                stn = networkView1.SelectStationFromPath(sCommandPath);
                if (stn == null)
                {
                    if (cmd != Command.Delete)
                    {
                        Error(string.Format("RIO not found: {0}", sCommandPath));
                    }
                    return;
                }
            }
            switch (cmd)
            {
                case Command.New:
                    NewStation();
                    break;
                case Command.Edit:
                    StationProperties(stn);
                    break;
                case Command.Modified:
                    StationModified(stn);
                    break;
                case Command.Delete:
                    {
                        // A one-item list with bSilent false, so the user still gets the delete
                        // confirmation dialog.
                        List<int> ids = new List<int>(1);
                        ids.Add(stn.StationID);
                        this.DeleteStations(ids, false);
                        break;
                    }
                case Command.DeleteAll:
                    this.DeleteAllStations();
                    break;
                case Command.Copied:
                    // The current network file is passed so CopyStation can look the source
                    // station up there if it is not in this project.
                    CopyStation(Program.Network.FilePath, sCommandPath);
                    break;
                case Command.SelectSymbol:
                    this.mediaMappingView2.SelectSymbol(m_sSymbol);
                    break;
                default:
                    Program.Bug();
                    break;
            }
        }

        /// <summary>
        /// Returns false when the user cancels or the write fails, and true otherwise. A read-only
        /// network always returns true, so a close is never blocked. A modified network is always
        /// validated, and if it is invalid the user is asked even when bWithoutAsking is true. If
        /// nothing is modified, no question is asked but the write and the Project Manager notice
        /// still happen.
        /// </summary>
        public bool DoSave(bool bWithoutAsking)
        {
            if (Program.Network.IsReadOnly)
                return true;

            bool bValid = true;
            if (Program.Network.IsModified)
            {
                this.Cursor = Cursors.WaitCursor;
                // The flag is cleared so this check always runs a full validation, even after a
                // slow run disabled automatic ones.
                bValidationDisabled = false;
                bValid = ValidateNetwork();
                this.Cursor = Cursors.Default;
                if (!bValid)
                    bWithoutAsking = false;
            }
            bool bWriteFile = true;

            if (!bWithoutAsking && Program.Network.IsModified)
            {
                string s;
                if (!bValid)
                    s = "The modified Ethernet RIO network contains errors.\n\nDo you want to save it?";
                else
                    s = "Save changes to Ethernet RIO network?";
                DialogResult result = MessageBox.Show(s, Title,
                    MessageBoxButtons.YesNoCancel, bValid ? MessageBoxIcon.Question : MessageBoxIcon.Warning);
                this.Update();
                if (result == DialogResult.Cancel)
                    return false;
                if (result == DialogResult.No)
                    bWriteFile = false;
            }

            if (bWriteFile)
            {
                // Rename global symbols?
                if (Program.Network.GlobalSymbolRenamed())
                {
                    // The rename dialog appears unless the Project Manager option is exactly "0".
                    // An empty or missing option counts as on. Cancel aborts the save before
                    // anything is written.
                    string sRenameSymbols = LanverexLib.GetSPMOption("RenamePublicSymbols");
                    if (string.IsNullOrEmpty(sRenameSymbols) || sRenameSymbols != "0")
                    {
                        RenameGlobalSymbolsForm2 dlg = new RenameGlobalSymbolsForm2();
                        DialogResult r = dlg.ShowDialog(this);
                        if (r == DialogResult.Cancel)
                            return false;
                    }
                }
                this.Cursor = Cursors.WaitCursor;
                // The rename flag is cleared only after a successful write. Project Manager is
                // notified whether or not the write succeeded, and the write result is what the
                // caller gets.
                bool b = Program.Network.Write(null);
                if (b)
                    Program.Network.GlobalSymbolRenameDone();
                this.Cursor = Cursors.Default;
                Program.PG5Messaging.SPMNotifyFileSaved(Program.sMasterPath, Program.Network.FilePath);
                return b;
            }
            return true;
        }


        /// <summary>
        /// The box is modal and owned by this form. The Update afterwards repaints the area the box
        /// covered before the next step runs.
        /// </summary>
        public void Error(string sMsg)
        {
            MessageBox.Show(this, sMsg, Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            this.Update();
        }

        /// <summary>
        /// Only ".saiadev" paths are accepted, ignoring case. Others are reported through
        /// Program.Bug. The station is found by file name, for example "C:\P\RIO_01\RIO_01.saiadev"
        /// gives "RIO_01". Nothing happens when no view has subscribed to updates.
        /// </summary>
        public void OnSPMNotifyFileSaved(string sDevicePath, string sFilePath)
        {
            if (string.Compare(System.IO.Path.GetExtension(sFilePath), ".saiadev", true) != 0)
                Program.Bug();
            else if (m_OnUpdateEventHandler != null)
            {
                string sStnName = System.IO.Path.GetFileNameWithoutExtension(sFilePath);
                Network.Station stn = Program.Network.FindStationName(sStnName);
                if (stn == null)
                    Program.Bug();
                else
                {
                    UpdateEventArgs args = new UpdateEventArgs(UpdateEventArgs.EventType.DeviceConfigChanged, stn.StationID);
                    m_OnUpdateEventHandler(this, args);
                    this.NetworkView.Sort();
                }
            }
        }

        // Called by network and mediamapping views.
        public void StatusBarMessage(string sMsg, bool bError)
        {
            // Example: null is stored as "Ready" and shown as " Ready". An empty string is stored
            // and shown as it is. An error message also plays the system Hand sound.
            if (sMsg == null)
                sMsg = "Ready";
            sLastStatusBarMessage = sMsg;
            if (sMsg.Length > 0)
                sMsg = " " + sMsg;
            statusStrip1.SetMessage(sMsg, bError);
            statusStrip1.Update();
            if (sMsg != null)
            {
                if (bError)
                    SystemSounds.Hand.Play();
            }
        }

        public void SetDockLabel(string text)
        {
            dockingManager1.SetDockLabel(this.mediaMappingView2, text);
        }


        /// <summary>
        /// Shows the error itself when Project Manager has not opened the project, so callers only
        /// need to return.
        /// </summary>
        public bool IsSPMOpen()
        {
            if (Program.PG5Messaging.FindSPMWindow(Program.sProjectPath))
                return true;

            string s = "Cannot execute command.\nThe project is not open in Project Manager.";
            Error(s);
            return false;
        }

        /// <summary>
        /// Note the reversed sense: true means some Device Configurator window is open (null
        /// matches any file) and the error has already been shown. Callers return when it is true.
        /// </summary>
        public bool IsDeviceConfiguratorOpen()
        {
            if (Program.PG5Messaging.FindDeviceConguratorWindow(null) != IntPtr.Zero)
            {
                Error("Please close the Device Configurator before using this command.");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shows or activates the media mapping view and then lets it jump to the given station.
        /// </summary>
        public void OnGotoMediaMapping(Network.Station stn)
        {
            if (mediaMappingView2.Visible == false)
                OnViewMediaMapping(this, EventArgs.Empty);
            else
                dockingManager1.ActivateControl(mediaMappingView2);

            mediaMappingView2.OnGotoMediaMapping(stn);
        }

        /// <summary>
        /// The help path is looked up once and cached: first in the application folder reported by
        /// LanverexLib, then in the startup folder. bShowingHelpError blocks nested calls while the
        /// error box is up. A topic maps to a page, for example "Introduction" to
        /// "Introduction.htm".
        /// </summary>
        public void ShowHelp(string sTopic)
        {
            if (bShowingHelpError)
                return;

            if (helpParentForm == null)
                helpParentForm = new Form();

            if (sHelpPath == null)
            {
                sHelpPath = System.IO.Path.Combine(LanverexLib.GetLanverexPG5ApplicationDirectory(), "SRio52_en.chm");
                if (!File.Exists(sHelpPath))
                {
                    sHelpPath = System.IO.Path.Combine(Application.StartupPath, "SRio52_en.chm");
                    if (!File.Exists(sHelpPath))
                    {
                        bShowingHelpError = true;
                        string s = string.Format("Can't open help file: \n{0}", sHelpPath);
                        Error(s);
                        bShowingHelpError = false;
                        return;
                    }
                }
            }
            Help.ShowHelp(helpParentForm, sHelpPath, HelpNavigator.Topic, sTopic + ".htm");
        }

        /// <summary>
        /// Looks through every CPU listed in the project file. A name equal to a CPU's folder name
        /// is in use (this compare is case-sensitive). Otherwise the CPU's own network file is
        /// checked, but only for CPUs other than this master whose hardware file has [IPModule]
        /// EthernetRio set to "2". Example: project "C:\Proj\Proj.pj" and CPU1 Path "Other" give
        /// hardware file "C:\Proj\Other\Other.5hw" and network file RioFileName in "C:\Proj\Other".
        /// </summary>
        public bool IsDeviceNameUsed(string sRioName)
        {
            string s = Utils.GetPrivateProfileString("Project", "NumberOfCpus", "", Program.sProjectPath);
            int nCPUs;
            if (!int.TryParse(s, out nCPUs))
            {
                // A missing or non-numeric CPU count is reported through Program.Bug and treated
                // as not in use.
                Program.Bug(string.Format("Invalid [Project] NumberOfCpus entry in file: {0}", Program.sProjectPath));
                return false;
            }
            for (int i = 0; i < nCPUs; i++)
            {
                s = string.Format("CPU{0}", i + 1);
                string sPath = Utils.GetPrivateProfileString(s, "Path", "", Program.sProjectPath);
                if (string.Compare(sRioName, sPath) == 0)
                    return true;

                string sDeviceFile = Path.GetDirectoryName(Program.sProjectPath) + Path.DirectorySeparatorChar +
                    sPath + Path.DirectorySeparatorChar + sPath + ".lanverex5pc";
                if (string.Compare(Program.sMasterPath, sDeviceFile, true) == 0)
                    continue;
                sDeviceFile = Path.ChangeExtension(sDeviceFile, ".5hw");
                s = Utils.GetPrivateProfileString("IPModule", "EthernetRio", "", sDeviceFile);
                if (s != "2")
                    continue;
                sDeviceFile = Path.Combine(System.IO.Path.GetDirectoryName(sDeviceFile), Network.RioFileName);
                if (isRioNameUsed(sDeviceFile, sRioName))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// The network file lists Stn0 to Stn(n-1), each with a relative path such as
        /// "..\RIO_01\RIO_01.lanverex5pc", compared ignoring case. An unreadable file counts as not
        /// used.
        /// </summary>
        protected bool isRioNameUsed(string sNetworkPath, string sRioName)
        {
            string sRioPath = string.Format("..\\{0}\\{1}.lanverex5pc", sRioName, sRioName);
            IniFile ini = new IniFile();
            if (!ini.Read(sNetworkPath))
                return false;
            string s = ini.GetEntryValue("Network", "NumberOfStations");
            int n;
            // A non-numeric station count is reported through Program.Bug and also counts as not
            // used.
            if (!int.TryParse(s, out n))
            {
                Program.Bug("IsRIOUsed:3101");
                return false;
            }
            for (int i = 0; i < n; i++)
            {
                s = string.Format("Stn{0}", i);
                s = ini.GetEntryValue(s, "Path");
                if (string.Compare(sRioPath, s, true) == 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// When UndoStackCount is back to exactly 1, the network counts as unmodified again and the
        /// title loses its " *". Passing this form as the sender means OnUpdateUI updates only the
        /// title.
        /// </summary>
        public void UpdateIsModified()
        {
            if (Program.MainForm.UndoRedoManager.UndoStackCount == 1)
            {
                Program.Network.IsModified = false;
                Program.MainForm.OnUpdateUI(this, EventArgs.Empty);
            }
        }
        
        /// <summary>
        /// Each call first syncs the title with IsModified. Example: "Title - M" becomes "Title - M
        /// *", and Replace removes every " *" when the network becomes clean. After that only bar
        /// items go on. The active view decides first, through ISRIOView.OnUpdateUI. A true result
        /// means the view handled the item, and its text replaces the item text when given.
        /// </summary>
        public void OnUpdateUI(Object sender, EventArgs e)
        {
            if (bWasModified != Program.Network.IsModified)
            {
                bWasModified = Program.Network.IsModified;
                string s = this.Text;
                bool guiHasStar = s.EndsWith("*");
                if (bWasModified)
                {
                    if (!guiHasStar)
                        s += " *";
                }
                else
                {
                    if (guiHasStar)
                        s = s.Replace(" *", "");
                }
                this.Text = s;
            }
            // Non-BarItem senders, such as UpdateIsModified, only need the title update above.
            if (sender.GetType() != typeof(Syncfusion.Windows.Forms.Tools.XPMenus.BarItem))
                return;
            Syncfusion.Windows.Forms.Tools.XPMenus.BarItem item = (Syncfusion.Windows.Forms.Tools.XPMenus.BarItem)sender;
            bool bViewingMediaMapping = (dockingManager1.ActiveControl == mediaMappingView2);

            // True whenever the network has at least one station. Focus plays no part in it.
            bool bListFocused = Program.Network.Stations.Count > 0;
            bool bEnable = false;
            bool bCheck = false;
            string s2 = null;

            bool bFoundCommand = false;
            ISRIOView v = dockingManager1.ActiveControl as ISRIOView;
            if (v != null)
            {
                bFoundCommand = v.OnUpdateUI(item.ID, ref s2, ref bEnable, ref bCheck);
                if (bFoundCommand && s2 != null)
                    item.Text = s2;
            }

            if (!bFoundCommand)
            {
                // A read-only network disables every editing command, while view, print and
                // validate stay enabled.
                bool bDoEnable = !Program.Network.IsReadOnly;
                switch (item.ID)
                {
                    case "idSaveMediaMapping":
                        bEnable = Program.Network.IsModified && !PG5Messaging.SPMIsBuilding() && bDoEnable;
                        break;
                    case "idNewStation":
                        bEnable = (!PG5Messaging.SPMIsBuilding()) && bDoEnable;
                        break;
                    case "idPrint":
                    case "idValidateNetwork":
                    case "idNetworkProperties":
                        bEnable = true;
                        break;
                    case "idUndo":
                        bEnable = this.UndoRedoManager.CanUndo() && bDoEnable;
                        // Example: undo description "Change Transfer Rates" gives "&Undo Change
                        // Transfer Rates" and the tooltip " Undo Change Transfer Rates". Each '&'
                        // becomes a space rather than being removed.
                        if (bEnable)
                            item.Text = string.Format("&Undo {0}", UndoRedoManager.GetUndoDescription());
                        else
                            item.Text = "&Undo";
                        item.Tooltip = item.Text.Replace("&", " ");
                        break;
                    case "idRedo":
                        bEnable = this.UndoRedoManager.CanRedo() && bDoEnable;
                        if (bEnable)
                            item.Text = string.Format("&Redo {0}", UndoRedoManager.GetRedoDescription());
                        else
                            item.Text = "&Redo";
                        item.Tooltip = item.Text.Replace("&", " ");
                        break;
                    case "idNetworkWindow":
                        bEnable = true;
                        bCheck = networkView1.Visible;
                        break;
                    case "idMediaMappingWindow":
                        bEnable = true;
                        bCheck = mediaMappingView2.Visible;
                        break;
                    case "idMessagesWindow":
                        bEnable = true;
                        bCheck = messageWindow1.Visible;
                        break;
                    case "idToolBar":
                        bEnable = true;
                        bCheck = (bar2.BarStyle & Syncfusion.Windows.Forms.Tools.XPMenus.BarStyle.Visible) != 0;
                        break;
                    case "idTransferRateOverview":
                        bEnable = bListFocused;
                        break;
                    case "idRenumberIPAddresses":
                    case "idRenumberMasterAddresses":
                    case "idRenumberIDs":
                    case "idRenameMasterSymbols":
                    case "idRenumberSlaveAddresses":
                        bEnable = bListFocused && bDoEnable;
                        break;
                    // Cut, Copy, Paste and Delete only get their default text here. bEnable stays
                    // false, so they are disabled unless the active view handled them. Items that
                    // match no case are disabled too.
                    case "idCut":
                        item.Text = "Cu&t";
                        break;
                    case "idPaste":
                        item.Text = "&Paste";
                        break;
                    case "idCopy":
                        item.Text = "&Copy";
                        break;
                    case "idDelete":
                        item.Text = "&Delete";
                        break;
                    case "idFind":
                        bEnable = bViewingMediaMapping && bListFocused && bDoEnable;
                        break;
                    case "idFindAndReplace":
                        bEnable = bViewingMediaMapping && bListFocused && bDoEnable;
                        break;
                    case "idImportRIO":
                        bEnable = bDoEnable;
                        break;
                }
            }

            // Every UpdateUI call sets both flags, so an item's state never carries over from an
            // earlier update.
            item.Enabled = bEnable;
            item.Checked = bCheck;
        }


        /// <summary>
        /// Refused while any Device Configurator window is open. IsDeviceConfiguratorOpen has
        /// already shown the reason.
        /// </summary>
        void OnNewStation(Object sender, EventArgs e)
        {
            if (IsDeviceConfiguratorOpen())
            {
                return;
            }
            NewStation();
        }

        /// <summary>
        /// Saves without a question unless validation finds errors, in which case DoSave still
        /// asks.
        /// </summary>
        void OnSaveMediaMapping(Object sender, EventArgs e)
        {
            DoSave(true);
        }

        void OnPrint(Object sender, EventArgs e)
        {
            PrintManager.Print();
        }

        void OnPrintPreview(Object sender, EventArgs e)
        {
            PrintManager.ShowPrintPreview(this);
        }

        void OnPrintSetup(Object sender, EventArgs e)
        {
            PrintManager.PrintSetup();
        }

        void OnExit(Object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The description is read before the call, so the error message names the action that was
        /// attempted.
        /// </summary>
        void OnUndo(Object sender, EventArgs e)
        {
            string s = UndoRedoManager.GetUndoDescription();
            bool b = UndoRedoManager.Undo();
            if (!b)
                Error("Undo is not implemented for this item:\n" + s);
        }
        void OnRedo(Object sender, EventArgs e)
        {
            string s = UndoRedoManager.GetRedoDescription();
            bool b = UndoRedoManager.Redo();
            if (!b)
                Error("Redo is not implemented for this item\n" + s);
        }

        /// <summary>
        /// The flag is cleared so an explicit validation always runs. Errors go to the message
        /// window. The confirmation box appears only when no messages were produced.
        /// </summary>
        void OnValidateNetwork(Object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            bValidationDisabled = false;
            bool b = ValidateNetwork();
            this.Cursor = Cursors.Default;
            if (b)
            {
                MessageBox.Show(this, "Validation complete, no errors.", "Validate Network",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// An existing Project Manager window is restored and brought to the front. Otherwise
        /// Project Manager is started with the master path.
        /// </summary>
        void OnProjectManager(Object sender, EventArgs e)
        {
            IntPtr hWnd = PG5Messaging.FindWindow(ElveRo.PG5.CommunicationWithSPM.CW_Global.sSPMWINDOW, null);
            if (hWnd != IntPtr.Zero)
            {
                PG5Messaging.ShowWindow(hWnd, PG5Messaging.SW_RESTORE);
                PG5Messaging.SetForegroundWindow(hWnd);
                return;
            }
            Utils.OpenProjectManager(Program.sMasterPath);
        }

        /// <summary>
        /// The dialog result is not checked. Only a change of bBroadcast updates the network and
        /// marks it modified.
        /// </summary>
        void OnNetworkProperties(Object sender, EventArgs e)
        {
            NetworkPropertiesForm np = new NetworkPropertiesForm();
            np.bBroadcast = Program.Network.Broadcast;
            np.ShowDialog(this);
            if (np.bBroadcast != Program.Network.Broadcast)
            {
                Program.Network.Broadcast = np.bBroadcast;
                Program.Network.IsModified = true;
            }
        }

        /// <summary>
        /// The template lives in the project folder, the parent of the master's folder. Example:
        /// "C:\Proj\Master\Master.lanverex5pc" gives "C:\Proj\Default RIO Configuration.saiadev".
        /// The hardware file is rewritten and the Device Configurator run with "/create" when that
        /// file is under 180 bytes or missing, or when the .saiadev file is missing. It returns
        /// null, after showing an error, when creating fails.
        /// </summary>
        string CreateDefaultConfiguration()
        {
            string sStationsDir = Path.GetDirectoryName(Program.sMasterPath);
            string sProjectDir = Path.GetDirectoryName(sStationsDir);

            string sDevicePath = System.IO.Path.Combine(sProjectDir, "Default RIO Configuration.saiadev");
            string failMsg = null;
            string sHardwarePath = System.IO.Path.ChangeExtension(sDevicePath, ".5hw");
            int size = 0;
            // A missing hardware file throws here and leaves size at 0, so a missing file is
            // handled the same way as a file under 180 bytes.
            try
            {
                System.IO.FileInfo fi = new System.IO.FileInfo(sHardwarePath);
                size = (int)fi.Length;
            }
            catch (Exception) { }

            if (size < 180 || !File.Exists(sDevicePath))
            {
                try
                {
                    // The file is overwritten, not appended to, and written in the system default
                    // encoding.
                    using (StreamWriter sw = new StreamWriter(sHardwarePath, false, System.Text.Encoding.Default))
                    {
                        sw.WriteLine("[Pcd]");
                        sw.WriteLine("PcdType=42");
                        sw.WriteLine("[IPModule]");
                        sw.WriteLine("IPModuleUsed=1");
                        sw.WriteLine("IPAddress=192.168.10.100");
                        sw.WriteLine("IPSubnetMask=255.255.255.0");
                        sw.WriteLine("IPDefaultRouter=0.0.0.0");
                        sw.WriteLine("IPGateway=0.0.0.0");
                        sw.WriteLine("IPNotNetworked=1");	// PG5 V1.1
                        sw.WriteLine("IPClientFlags=0");	// PG5 V1.1
                        sw.WriteLine("IPServerFlags=0");	// PG5 V1.1
                        sw.WriteLine("IPNode=0");			// PG5 V1.1
                        sw.Close();
                    }
                }
                catch (Exception)
                {
                    Error(string.Format("Failed to create file: '{0}'", sHardwarePath));
                    return null;
                }

                if (!Utils.OpenDeviceConfigurator(sDevicePath, "/create", true))
                {
                    Error("Failed to start Device Configurator");
                    return null;
                }
            }

            // The two "__Default RIO Configuration" files in the project folder are deleted on
            // every call, and any error is ignored. failMsg only holds the path being deleted.
            try
            {
                failMsg = System.IO.Path.Combine(sProjectDir, "__Default RIO Configuration.src");
                System.IO.File.Delete(failMsg);
                failMsg = System.IO.Path.Combine(sProjectDir, "__Default RIO Configuration.inc");
                System.IO.File.Delete(failMsg);
            }
            catch (Exception) { }
            return sDevicePath;
        }


        /// <summary>
        /// Makes sure the template exists, then opens it in the Device Configurator for editing.
        /// </summary>
        void OnDefaultConfiguration(Object sender, EventArgs e)
        {
            string sDevicePath = CreateDefaultConfiguration();
            if (string.IsNullOrEmpty(sDevicePath))
                return;

            if (!Utils.OpenDeviceConfigurator(sDevicePath, null, false))
            {
                Error("Failed to start Device Configurator");
            }
        }

        void OnHelpContents(Object sender, EventArgs e)
        {
            ShowHelp("Introduction");
        }

        void OnAbout(Object sender, EventArgs e)
        {
            AboutForm frm = new AboutForm();

            frm.LinkLanverex = "http://www.rio-vendor.example";
            frm.ShowDialog(this);
        }

        /// <summary>
        /// Only bar items are forwarded. The item's ID goes to the active control if it is an
        /// ISRIOView, so nothing happens while, for example, the message window is active.
        /// </summary>
        void OnCommandForView(Object sender, EventArgs e)
        {
            if (sender.GetType() != typeof(Syncfusion.Windows.Forms.Tools.XPMenus.BarItem))
                return;
            ISRIOView v = dockingManager1.ActiveControl as ISRIOView;
            if (v != null)
            {
                v.DoCommand(((Syncfusion.Windows.Forms.Tools.XPMenus.BarItem)sender).ID);
            }
        }

        /// <summary>
        /// Toggles the view and activates it only when it was just shown. The same pattern holds
        /// for the two view handlers below.
        /// </summary>
        public void OnViewNetworkWindow(Object sender, EventArgs e)
        {
            bool bShow = !networkView1.Visible;
            dockingManager1.SetDockVisibility(networkView1, bShow);
            if (bShow == true)
                dockingManager1.ActivateControl(networkView1);
        }

        public void OnViewMediaMapping(Object sender, EventArgs e)
        {
            bool bShow = !mediaMappingView2.Visible;
            dockingManager1.SetDockVisibility(mediaMappingView2, bShow);
            if (bShow == true)
                dockingManager1.ActivateControl(mediaMappingView2);
        }
        public void OnViewMessages(Object sender, EventArgs e)
        {
            bool bShow = !messageWindow1.Visible;
            dockingManager1.SetDockVisibility(messageWindow1, bShow);
            if (bShow == true)
                dockingManager1.ActivateControl(messageWindow1);
        }

        /// <summary>
        /// XOR flips only the Visible flag and keeps the other style bits. OnUpdateUI reads the
        /// same flag for the check mark.
        /// </summary>
        void OnViewToolbar(Object sender, EventArgs e)
        {
            bar2.BarStyle ^= Syncfusion.Windows.Forms.Tools.XPMenus.BarStyle.Visible;
        }

        #endregion

        #region Utilities

        /// <summary>
        /// A reply of 0 means Project Manager did not accept the lock. Each Do method that locks
        /// calls UnlockSPM after its loop, and closing the form unlocks as well.
        /// </summary>
        public bool LockSPM()
        {
            if (!Program.MainForm.IsSPMOpen())
                return false;
            if (Program.PG5Messaging.SendMessageToSPM(Program.AppID, "Lock") == 0)
            {
                Error("Project Manager is busy, the command was not executed, please retry.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends "Unlock" up to ten times and returns true on the first reply of 0. This is the
        /// opposite sense from LockSPM, where 0 means failure.
        /// </summary>
        public bool UnlockSPM()
        {
            for (int i = 0; i < 10; ++i)
            {
                if (Program.PG5Messaging.SendMessageToSPM(Program.AppID, "Unlock") == 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Builds one message of ten fields, each followed by U+007F: action, master path, device
        /// name, then the station's name, address, description and four 1/0 flags (has program,
        /// clone, enabled, read-only). With a null station the last seven fields are empty but
        /// their separators stay. Returns true when Project Manager replies with a non-zero value.
        /// </summary>
        public bool UpdateSPMDevice(string sAction, string sStnName, Network.Station stn)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Length = 0;
            sb.Append(sAction);
            sb.Append('\u007F');
            sb.Append(Program.sMasterPath);
            sb.Append('\u007F');
            sb.Append(sStnName);
            sb.Append('\u007F');
            if (stn != null)
                sb.Append(stn.StationName);
            sb.Append('\u007F');
            if (stn != null)
                sb.Append(stn.Address);
            sb.Append('\u007F');
            if (stn != null)
                sb.Append(stn.Description);
            sb.Append('\u007F');
            if (stn != null)
                sb.Append(stn.HasProgram ? "1" : "0");
            sb.Append('\u007F');
            if (stn != null)
                sb.Append(stn.IsClone ? "1" : "0");
            sb.Append('\u007F');
            if (stn != null)
                sb.Append(stn.IsEnabled ? "1" : "0");
            sb.Append('\u007F');
            if (stn != null)
                sb.Append(stn.IsReadOnly ? "1" : "0");
            sb.Append('\u007F');

            return Program.PG5Messaging.SendMessageToSPM(Program.AppID, sb.ToString()) != 0;
        }

        #endregion
        #region New Commands

        /// <summary>
        /// Checks the station limit, Project Manager and the template. It then proposes a name and
        /// an address, lets the user confirm them and a count in NewStationForm, and passes
        /// everything to DoNewStation as an Action. Nothing is created before the dialog returns
        /// OK.
        /// </summary>
        public void NewStation()
        {
            string s;
            if (Program.Network.Stations.Count >= Network.MaxStations)
            {
                s = string.Format("No more RIOs can be created, the maximum is {0}.", Network.MaxStations);
                Error(s);
                return;
            }

            if (!IsSPMOpen())
                return;

            string sTemplatePath = CreateDefaultConfiguration();
            if (string.IsNullOrEmpty(sTemplatePath))
                return;

            this.Cursor = Cursors.WaitCursor;

            // Stations are placed in the project folder, as "<project
            // folder>\<name>\<name>.lanverex5pc".
            string sStationsDir = Path.GetDirectoryName(Program.sProjectPath);
            string sNewIP = "192.168.10.100";
            string sAltIP = null;
            string sLastName = null;
            string sTheIPs;
            // The address to continue from comes from the master when there are no stations,
            // otherwise from the last station in the list. The proposal is the next address after
            // it. If none can be read, it is the next address after the fixed default.
            if (Program.Network.Stations.Count == 0)
            {
                sTheIPs = Program.sMasterPath;
            }
            else
            {
                Network.Station stn = Program.Network.Stations[Program.Network.Stations.Count - 1];
                sTheIPs = stn.FilePath;
                sLastName = stn.StationName;
            }

            string sMasterIP, sSubnetMask, sDefaultRouter;
            Utils.GetIPSettings(sTheIPs, out sMasterIP, out sSubnetMask, out sDefaultRouter);
            if (!string.IsNullOrEmpty(sMasterIP))
            {
                sMasterIP = Utils.GetNextIPAddress(sMasterIP);
                sNewIP = sMasterIP;
                sAltIP = sMasterIP;
            }
            if (string.IsNullOrEmpty(sAltIP))
                sAltIP = Utils.GetNextIPAddress(sNewIP);

            Network.Station stn2 = new Network.Station();
            int attempt = 0;
            // The name search starts at "RIO_00" with attempt 0, or at the last station's name
            // with attempt 1. It advances until a name is neither in the network nor has a device
            // file on disk in the project folder.
            string sDefaultName = "RIO_00";
            if (sLastName != null)
            {
                attempt = 1;
                sDefaultName = sLastName;
            }
            while (true)
            {
                sDefaultName = Utils.CreateStationName(sDefaultName, attempt);
                if (Program.Network.FindStationName(sDefaultName) == null)
                {
                    s = string.Format("{0}\\{1}\\{1}.lanverex5pc", sStationsDir, sDefaultName);
                    if (!System.IO.File.Exists(s))
                    {
                        stn2.StationName = sDefaultName;
                        break;
                    }
                }
                ++attempt;
            }

            stn2.Address = sAltIP;
            stn2.FilePath = string.Format("{0}\\{1}\\{1}.lanverex5pc", sStationsDir, stn2.StationName);
            stn2.IsClone = false;
            stn2.HasProgram = false;
            stn2.StationID = Program.Network.GetNewStationID();

            this.Cursor = Cursors.Default;
            NewStationForm frm = new NewStationForm();
            frm.m_bNew = true;
            frm.m_stn = stn2;
            // The dialog edits stn2 in place and sets m_numberOfStationsToCreate. Cancel leaves
            // the network untouched.
            if (frm.ShowDialog() != DialogResult.OK)
                return;
            this.Update();

            Action action = new Action();
            action.Command = Action.Commands.NewStation;
            action.Param1 = frm.m_numberOfStationsToCreate;
            action.Param2 = stn2;
            // Subnet mask and default router are joined with ';', for example mask "M" and router
            // "R" give "M;R". DoNewStation splits them again.
            action.Param5 = string.Format("{0};{1}", sSubnetMask, sDefaultRouter);
            DoNewStation(action);
            ValidateNetwork();
        }

        /// <summary>
        /// Serves both New (Param1 count, Param2 template) and Paste (also Param3 first name,
        /// Param4 first address). Param5 holds optional IP settings. Each pass creates one station
        /// in the project folder, registers it with Project Manager, writes its IP settings, raises
        /// AddStation and re-reads its files. A count of 0 or a null template is reported through
        /// Program.Bug.
        /// </summary>
        public bool DoNewStation(object a)
        {
            Action action = (Action)a;
            int n = (int)action.Param1;
            Network.Station stnNew = action.Param2 as Network.Station;
            if (n == 0 || stnNew == null)
            {
                Program.Bug();
                return false;
            }
            string sCloneName = stnNew.StationName;
            string sClonePath = stnNew.FilePath;
            bool bIsCopyStation = false;
            string sAlt = null;
            string sCopyFrom = null;
            string sActionType = null;
            if (action.Command == Action.Commands.NewStation)
                sActionType = "New";
            else if (action.Command == Action.Commands.PasteStation)
            {
                sActionType = "Copy";
                bIsCopyStation = true;
                sAlt = (string)action.Param3;
                sCopyFrom = (string)action.Param4;
            }
            else
            {
                Program.Bug();
                return false;
            }

            string sSubnetMask = null;
            string sDefaultRouter = null;
            string sSettings = action.Param5 as string;
            if (sSettings != null)
            {
                // The split needs the ';' after the first character. Example: "M;R" gives mask "M"
                // and router "R", but ";R" or a string without ';' leaves both null.
                int n2 = sSettings.IndexOf(';');
                if (n2 > 0)
                {
                    sSubnetMask = sSettings.Substring(0, n2);
                    sDefaultRouter = sSettings.Substring(n2 + 1);
                }
            }

            // All checks come before the form is disabled. There is no return between disabling
            // and re-enabling, because failures and cancels only break the loop.
            if (!IsSPMOpen())
                return false;
            if (IsDeviceConfiguratorOpen())
                return false;
            if (!LockSPM())
                return false;

            ProgressForm frm = null;
            if (n > 1)
            {
                frm = new ProgressForm(this);
                frm.Title = "Creating RIOs";
                frm.Maximum = n;
            }
            else
                this.Cursor = Cursors.WaitCursor;
            this.Enabled = false;

            string sDirProject = Path.GetDirectoryName(Program.sProjectPath);

            string sAltOriginal = stnNew.StationName;

            bool bUpdateSPM = true;
            // If the template's grandparent folder is not this project's folder, Project Manager
            // receives the template's full path instead of its name. Example: a template at
            // "C:\Other\RIO_05\RIO_05.lanverex5pc" with project folder "C:\Proj". The comparison is
            // case-sensitive.
            string sPrevMaster = Path.GetDirectoryName(sClonePath);
            if (!string.IsNullOrEmpty(sPrevMaster))
            {
                sPrevMaster = Path.GetDirectoryName(sPrevMaster);
                if (!string.IsNullOrEmpty(sPrevMaster) && string.Compare(sDirProject, sPrevMaster) != 0)
                    bUpdateSPM = false;
            }

            // The first name and address are the template's own for New, or Param3 and Param4 for
            // Paste.
            string sCloneNamePara = bIsCopyStation ? sAlt : stnNew.StationName;
            string sAltPara = bIsCopyStation ? sCopyFrom : stnNew.Address;
            UpdateEventArgs args = new UpdateEventArgs(UpdateEventArgs.EventType.AddStation, 0);
            bool bWasCancelled = false;
            bool bWasError = false;
            int nStationsAdded = 0;
            for (int i = 0; i < n; ++i)
            {
                // DoEvents keeps the progress form responsive, so its cancel is seen before the
                // next station is touched.
                Application.DoEvents();
                StatusBarMessage(string.Format("Adding '{0}'...", sCloneNamePara), false);
                if (frm != null)
                {
                    frm.Text2 = sCloneNamePara;
                    bWasCancelled = !frm.DoProgress(i);
                    if (bWasCancelled)
                        break;
                }

                stnNew.StationName = sCloneNamePara;
                stnNew.Address = sAltPara;

                // Project Manager is asked to create a device only for templates that are not
                // clones. On the first pass the template's name (or its full path, when it sits
                // outside this project) is sent as the source. After that, the name created last
                // is sent.
                if (!stnNew.IsClone)
                {
                    if (UpdateSPMDevice(sActionType, bUpdateSPM ? sCloneName : sClonePath, stnNew) == false)
                    {
                        bWasError = true;
                        break;
                    }
                }

                // A copy of the template gets its own file path in the project folder, for example
                // "C:\Proj\RIO_02\RIO_02.x", a fresh ID and a device type read from its hardware
                // file.
                Network.Station stnClone = new Network.Station(stnNew, true);
                stnClone.FilePath = string.Format("{0}\\{1}\\{1}.lanverex5pc", sDirProject, sCloneNamePara);
                stnClone.StationID = Program.Network.GetNewStationID();
                int i4 = Utils.GetPcdType(stnClone.FilePath);
                stnClone.DeviceType = Utils.PcdGetPcdTypeString(i4);
                if (Program.Network.AddStation(stnClone, true) < 0)
                {
                    bWasError = true;
                    break;
                }
                Network.UpdateIPSettingsInConfigFiles(stnClone, stnClone.Address, sSubnetMask, sDefaultRouter);
                UpdateSPMDevice("Modify", stnClone.StationName, stnClone);

                if (m_OnUpdateEventHandler != null)
                {
                    args.StationID = stnClone.StationID;
                    m_OnUpdateEventHandler(this, args);
                }

                StationModified(stnClone);
                ++nStationsAdded;

                // Later names are derived from the name the template had on entry, with index i+1,
                // and addresses step forward one at a time from the first.
                if (i + 1 < n)
                {
                    sCloneNamePara = Utils.CreateStationName(sAltOriginal, i + 1);
                    sAltPara = Utils.GetNextIPAddress(sAltPara);
                    sCloneName = sCloneNamePara;
                }
            }
            // The network file is written and Project Manager unlocked once after the loop,
            // including after an error or cancel, so stations added before the stop are kept.
            Program.Network.Write(null);
            UnlockSPM();
            this.NetworkView.Sort();
            if (bWasError)
            {
                // sCloneNamePara still holds the name being added when the loop stopped.
                string s = string.Format("Failed to create device in SPM: {0}", sCloneNamePara);
                Error(s);
            }
            if (frm != null)
            {
                if (!bWasCancelled && !bWasError)
                {
                    frm.Text2 = string.Format("{0} RIOs created", nStationsAdded);
                    frm.Wait(1500);
                }
                frm.Close();
            }
            else
                this.Cursor = Cursors.Default;
            StatusBarMessage(null, false);
            // Only New validates here. Paste relies on the validation StationModified already ran
            // for each station.
            if (!bIsCopyStation)
                ValidateNetwork();

            StatusBarMessage(null, false);
            this.Enabled = true;
            return true;
        }

        protected bool UndoNewStation(object action)
        {
            return false;
        }

        /// <summary>
        /// Refused while the Device Configurator has this station's .saiadev open. The dialog edits
        /// a copy made with Station(stn, false), so Cancel leaves the original untouched.
        /// </summary>
        public void StationProperties(Network.Station stn)
        {
            if (!IsSPMOpen())
                return;

            string sHardware = Path.ChangeExtension(stn.FilePath, ".saiadev");
            if (Program.PG5Messaging.FindDeviceConguratorWindow(sHardware) != IntPtr.Zero)
            {
                Program.MainForm.Error("The Device Configurator is editing this file, please close the Device Configurator before using this command.");
                return;
            }

            NewStationForm frm = new NewStationForm();
            frm.m_bNew = false;
            frm.m_stn = new Network.Station(stn, false);
            if (frm.ShowDialog() != DialogResult.OK)
                return;
            this.Update();

            Action action = new Action();
            action.Command = Action.Commands.ModifyStation;
            action.Param1 = stn;
            action.Param2 = frm.m_stn;
            DoModifyStation(action);
        }

        /// <summary>
        /// Param1 is the current station and Param2 its edited copy, and both must have the same
        /// ID. Project Manager is updated first under the old name. If it refuses, nothing in the
        /// network changes.
        /// </summary>
        protected bool DoModifyStation(object a)
        {
            if (!Program.MainForm.IsSPMOpen())
                return false;

            Action action = (Action)a;
            Network.Station stn = action.Param1 as Network.Station;
            Network.Station newStn = action.Param2 as Network.Station;

            if (stn == null || newStn == null || stn.StationID != newStn.StationID)
            {
                Program.Bug();
                return false;
            }
            this.Cursor = Cursors.WaitCursor;

            StatusBarMessage(string.Format("Updating '{0}'...", stn.StationName), false);
            if (UpdateSPMDevice("Modify", stn.StationName, newStn) == false)
            {
                this.Cursor = Cursors.Default;
                string s = string.Format("Failed to update device in Project Manager: {0}", stn.StationName);
                Error(s);
                this.Update();
                StatusBarMessage(null, false);
                return false;
            }
            // The dialog copy does not carry the modules and transfers, so they are moved over
            // before the old station is replaced and its base address symbols renamed from the old
            // name.
            newStn.Modules = stn.Modules;

            newStn.DataTransfers = stn.DataTransfers;
            Program.Network.RenameMasterBaseAddressSymbols(ref newStn, stn.StationName);

            Program.Network.DeleteStation(stn, false);
            Program.Network.AddStation(newStn, false);
            // Null mask and router leave those settings in the configuration files as they are.
            // Only the address is written.
            Network.UpdateIPSettingsInConfigFiles(newStn, newStn.Address, null, null);

            Program.Network.Write(null);

            if (m_OnUpdateEventHandler != null)
            {
                // A changed name (case-sensitive) raises RenameStation instead of ModifyStation.
                // The ID is the same for both objects.
                UpdateEventArgs.EventType t = (stn.StationName == newStn.StationName ?
                    UpdateEventArgs.EventType.ModifyStation : UpdateEventArgs.EventType.RenameStation);
                UpdateEventArgs args = new UpdateEventArgs(t, stn.StationID);
                m_OnUpdateEventHandler(this, args);
            }

            ValidateNetwork();
            StatusBarMessage(null, false);
            this.Cursor = Cursors.Default;
            return true;
        }

        protected bool UndoModifyStation(object action)
        {
            return false;
        }

        /// <summary>
        /// An empty list, a missing Project Manager, an open Device Configurator or a delete
        /// already in progress returns at once. Unless bSilent is true, the user confirms and may
        /// choose to only remove the stations. A running build in Project Manager also stops the
        /// delete.
        /// </summary>
        public void DeleteStations(List<int> stationIDs, bool bSilent)
        {
            if (stationIDs.Count == 0)
                return;

            if (!IsSPMOpen())
                return;

            if (IsDeviceConfiguratorOpen())
                return;

            if (bDeletingStations == true)
                return;
            bDeletingStations = true;
            if (!bSilent)
            {
                DeleteRIOForm frm = new DeleteRIOForm();
                frm.DontDelete = bDontDelete;
                DialogResult r = frm.ShowDialog(this);
                if (r != DialogResult.OK)
                {
                    bDeletingStations = false;
                    return;
                }
                bDontDelete = frm.DontDelete;
            }

            if (PG5Messaging.SPMIsBuilding())
            {
                Error("Cannot delete RIOs while the Project Manager is building the program.");
                bDeletingStations = false;
                return;
            }

            Action action = new Action();
            action.Command = Action.Commands.DeleteStations;
            action.Param1 = stationIDs;
            action.Param2 = bDontDelete;

            DoDeleteStations(action);
            bDeletingStations = false;
        }

        /// <summary>
        /// Each station is first selected in the views, then sent to Project Manager with "Delete"
        /// or "Remove". Only a station Project Manager accepts is removed from the network. A
        /// rejected station stays, with no message. An unknown ID stops the loop through
        /// Program.Bug.
        /// </summary>
        public bool DoDeleteStations(object a)
        {

            Action action = (Action)a;
            List<int> stationIDs = action.Param1 as List<int>;
            bool bOnlyRemove = (bool)action.Param2;

            string s = bOnlyRemove ? "Remove" : "Delete";

            if (action.Command != Action.Commands.DeleteStations || stationIDs == null)
            {
                Program.Bug();
                return false;
            }

            if (!IsSPMOpen())
                return false;

            if (!LockSPM())
                return false;

            // The undo history is cleared before anything is deleted, so no earlier action can be
            // undone after a delete.
            this.UndoRedoManager.Clear();
            UpdateEventArgs args = new UpdateEventArgs();
            args.Type = UpdateEventArgs.EventType.DeleteStation;

            ProgressForm frm = null;
            int nCount = stationIDs.Count;
            if (nCount > 1)
            {
                frm = new ProgressForm(this);
                frm.Title = "Deleting RIOs";
                frm.Maximum = nCount;
            }
            else
                this.Cursor = Cursors.WaitCursor;

            bool bWasCancelled = false;
            int n = 0;
            int ctDeleted = 0;
            foreach (int id in stationIDs)
            {
                Network.Station stn = Program.Network.FindStationID(id);
                if (stn == null)
                {
                    Program.Bug();
                    break;
                }
                Application.DoEvents();
                if (frm != null)
                {
                    frm.Text2 = stn.StationName;
                    bWasCancelled = !frm.DoProgress(n);
                    if (bWasCancelled)
                        break;
                }
                ++n;

                if (m_OnUpdateEventHandler != null)
                {
                    args.Type = UpdateEventArgs.EventType.SelectStation;
                    args.StationID = stn.StationID;
                    m_OnUpdateEventHandler(this, args);
                }

                string sStatusMsg = string.Format("Deleting '{0}'...", stn.StationName);
                StatusBarMessage(sStatusMsg, false);
                if (Program.MainForm.UpdateSPMDevice(s, stn.StationName, stn))
                {
                    if (m_OnUpdateEventHandler != null)
                    {
                        args.Type = UpdateEventArgs.EventType.DeleteStation;
                        args.StationID = stn.StationID;
                        m_OnUpdateEventHandler(this, args);
                    }
                    if (!Program.Network.DeleteStation(stn, true))
                    {
                        Program.Bug();
                        break;
                    }
                    ++ctDeleted;
                    // With the flag set, this call only refreshes the station count in the dock
                    // label. The full validation runs once after the loop.
                    bValidationDisabled = true;
                    ValidateNetwork();
                }
            }
            // After the loop the file is written and the master marked for rebuild, even after a
            // cancel. Then diagnostic flags are refreshed and a full validation runs.
            Program.Network.Write(null);
            Program.Network.ForceRebuild(Program.Network.MasterPath);
            UnlockSPM();
            MediaMappingView.ViewUpdateDiagnosticFlags();
            bValidationDisabled = false;
            ValidateNetwork();

            if (frm != null)
            {
                if (!bWasCancelled)
                {
                    frm.Text2 = string.Format("{0} RIOs deleted", ctDeleted);
                    frm.Wait(1500);
                }
                frm.Close();
            }
            else
                this.Cursor = Cursors.Default;
            this.networkView1.Focus();
            StatusBarMessage(null, false);
            return true;

        }

        public bool UndoDeleteStations(object a)
        {
            return false;
        }


        /// <summary>
        /// Uses DeleteRIOForm with a changed question, and the check box always starts unchecked.
        /// Every current station ID is collected and passed to DoDeleteStations.
        /// </summary>
        protected void DeleteAllStations()
        {
            if (!IsSPMOpen())
                return;

            if (IsDeviceConfiguratorOpen())
                return;

            DeleteRIOForm frm = new DeleteRIOForm();
            frm.DontDelete = false;
            frm.label1.Text = "Are you sure you want to delete all the RIOs?";
            if (frm.ShowDialog() != DialogResult.OK)
                return;
            bool bOnlyRemove = frm.DontDelete;

            if (PG5Messaging.SPMIsBuilding())
            {
                Error("Cannot delete RIOs while the Project Manager is building the program.");
                return;
            }
            bDeletingStations = true;

            Action action = new Action();
            action.Command = Action.Commands.DeleteStations;
            List<int> stationIDs = new List<int>(Program.Network.Stations.Count);
            foreach (Network.Station stn in Program.Network.Stations)
            {
                stationIDs.Add(stn.StationID);
            }
            action.Param1 = stationIDs;
            action.Param2 = bOnlyRemove;
            DoDeleteStations(action);
            bDeletingStations = false;
        }

        /// <summary>
        /// The station's path is resolved against the master's folder, and the Device Configurator
        /// opens the matching ".saiadev" file. A missing file is reported and nothing is started.
        /// </summary>
        public void DeviceConfigurator(Network.Station stn)
        {
            string sDir = System.IO.Path.GetDirectoryName(Program.sMasterPath);
            string sStnPath = LanverexLib.GetFullPath(sDir, stn.FilePath);
            sStnPath = System.IO.Path.ChangeExtension(sStnPath, "saiadev");
            if (!System.IO.File.Exists(sStnPath))
            {
                Program.MainForm.Error(string.Format("File not found: '{0}'", sStnPath));
                return;
            }
            Utils.OpenDeviceConfigurator(sStnPath, null, false);
        }

        /// <summary>
        /// The dialog is seeded from the first selected station: its address from the network, its
        /// mask and router from its device files. Only the parts the user ticks are put into the
        /// action. Unticked ones stay null and DoRenumberIPAddresses leaves them unchanged.
        /// </summary>
        public void RenumberIPAddresses(List<int> stationIDs)
        {
            if (stationIDs.Count == 0)
            {
                Program.Bug();
                return;
            }

            if (!IsSPMOpen())
                return;

            if (IsDeviceConfiguratorOpen())
                return;

            Network.Station stn = Program.Network.FindStationID(stationIDs[0]);
            if (stn == null)
            {
                Program.Bug();
                return;
            }
            string sIPAddress, sSubnetMask, sDefaultRouter;
            Utils.GetIPSettings(stn.FilePath, out sIPAddress, out sSubnetMask, out sDefaultRouter);

            RenumIPAddsForm2 frm = new RenumIPAddsForm2();
            frm.m_sIPAddress = stn.Address;
            frm.m_bDoAddress = true;
            frm.m_sSubnetMask = sSubnetMask;
            frm.m_sDefaultRouter = sDefaultRouter;
            if (frm.ShowDialog() != DialogResult.OK)
                return;

            if (PG5Messaging.SPMIsBuilding())
            {
                Error("Cannot renumber while the Project Manager is building the program.");
                return;
            }

            Action action = new Action();
            action.Command = Action.Commands.RenumberIPAddresses;
            action.Param1 = stationIDs;
            if (frm.m_bDoAddress)
                action.Param2 = frm.m_sIPAddress;
            if (frm.m_bDoSubnetMask)
                action.Param3 = frm.m_sSubnetMask;
            if (frm.m_bDoDefaultRouter)
                action.Param4 = frm.m_sDefaultRouter;

            DoRenumberIPAddresses(action);
        }

        /// <summary>
        /// Stations get consecutive addresses in list order. Example: three stations and first
        /// address A give A, next(A) and next(next(A)). A refusal from Project Manager or a failed
        /// config-file update stops the loop, but the network is still written and Project Manager
        /// unlocked.
        /// </summary>
        public bool DoRenumberIPAddresses(object a)
        {
            Action action = (Action)a;
            List<int> stationIDs = action.Param1 as List<int>;
            string newIP = action.Param2 as string;
            string subnetMask = action.Param3 as string;
            string defaultRouter = action.Param4 as string;

            if (action.Command != Action.Commands.RenumberIPAddresses || stationIDs == null)
            {
                Program.Bug();
                return false;
            }

            if (!IsSPMOpen())
                return false;

            if (IsDeviceConfiguratorOpen())
                return false;

            if (!LockSPM())
                return false;

            StatusBarMessage("Renumbering IP addresses...", false);
            this.Cursor = Cursors.WaitCursor;

            foreach (int id in stationIDs)
            {
                Network.Station stn = Program.Network.FindStationID(id);
                if (newIP != null)
                {
                    stn.Address = newIP;
                    if (UpdateSPMDevice("Modify", stn.StationName, stn) == false)
                    {
                        string s2 = string.Format("Project Manager failed to update IP address for RIO:\n{0}", stn.StationName);
                        Error(s2);
                        break;
                    }
                }
                if (Network.UpdateIPSettingsInConfigFiles(stn, newIP, subnetMask, defaultRouter) == false)
                {
                    string s = string.Format("Failed to update Device Configurator IP address for RIO:\n{0}", stn.StationName);
                    Program.MainForm.Error(s);
                    break;
                }
                if (m_OnUpdateEventHandler != null)
                {
                    UpdateEventArgs ev = new UpdateEventArgs();
                    ev.Type = UpdateEventArgs.EventType.ModifyStation;
                    ev.StationID = id;
                    m_OnUpdateEventHandler(this, ev);
                }
                newIP = Utils.GetNextIPAddress(newIP);
            }
            Program.Network.Write(null);
            UnlockSPM();
            this.NetworkView.Sort();
            bValidationDisabled = false;
            ValidateNetwork();
            StatusBarMessage(null, false);
            this.Cursor = Cursors.Default;
            return true;
        }


        public bool UndoRenumberIPAddresses(object a)
        {
            if (PG5Messaging.SPMIsBuilding())
                return false;
            ValidateNetwork();
            return false;
        }

        /// <summary>
        /// Names equal by case-sensitive compare return true at once when the form is not opened.
        /// Before the form is opened, the network file is read from disk, renamed and written, and
        /// errors go to the host output. Once opened, the loaded network is renamed, written and
        /// shown through a ModifyStation update. A missing old name is reported through
        /// Program.Bug.
        /// </summary>
        private bool DeviceRenamed(string sOldName, string sNewName)
        {
            bool bRenamed = (string.Compare(sOldName, sNewName) != 0);
            bool bRenamedOK = false;

            if (!bMainFormOpened)
            {
                if (!bRenamed)
                    return true;
                string path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Program.sMasterPath), Network.RioFileName);
                Network net = new Network();
                if (!net.Read(path, false))
                {
                    string m = string.Format("Error: Failed to read RIO network file: '{0}'", path);
                    LanverexLib.SPGDisplayMessage(m, 2);
                    return false;
                }
                bRenamedOK = net.RenameStation(sOldName, sNewName);
                if (bRenamedOK && !net.Write(null))
                {
                    string m = string.Format("Error: Failed to update RIO network file: '{0}'", path);
                    LanverexLib.SPGDisplayMessage(m, 2);
                    return false;
                }

                return true;
            }

            Network.Station stnx = Program.Network.FindStationName(sOldName);
            if (stnx == null)
            {
                Program.Bug();
                return false;
            }

            bRenamedOK = Program.Network.RenameStation(sOldName, sNewName);
            if (bRenamedOK)
            {
                Program.Network.Write(null);
                Network.Station stn = Program.Network.FindStationName(sNewName);
                if (stn == null)
                {
                    Program.Bug();
                    return false;
                }
                UpdateEventArgs a = new UpdateEventArgs(UpdateEventArgs.EventType.ModifyStation, stn.StationID);
                m_OnUpdateEventHandler(this, a);
                this.NetworkView.Sort();
            }

            return true;
        }


        /// <summary>
        /// The source is looked up first in this project, when the device's grandparent folder
        /// equals the project folder (ignoring case), then in the given network file. If both fail,
        /// it is built from the device files. A copy goes to DoNewStation as a one-station Paste.
        /// </summary>
        public bool CopyStation(string sRioPath, string sOld5pcPath)
        {
            if (!System.IO.File.Exists(sOld5pcPath))
            {
                string s = "Device file not found:\n" + sOld5pcPath;
                Program.MainForm.Error(s);
                return false;
            }

            string strDevice = System.IO.Path.GetFileNameWithoutExtension(sOld5pcPath);
            Network.Station stnOld = null;
            bool bDuplicateOK = false;
            string sDir1 = System.IO.Path.GetDirectoryName(System.IO.Path.GetDirectoryName(sOld5pcPath));
            string sDir2 = System.IO.Path.GetDirectoryName(Program.sProjectPath);
            if (string.Compare(sDir2, sDir1, true) == 0)
            {
                stnOld = Program.Network.FindStationName(strDevice);
                if (stnOld != null)
                    bDuplicateOK = true;
            }
            Network net = null;
            if (stnOld == null && sRioPath != null && System.IO.File.Exists(sRioPath))
            {
                // Check to see if this is a known station.
                net = new Network();
                if (net.Read(sRioPath, false))
                    stnOld = net.FindStationName(strDevice);
            }
            if (stnOld == null)
            {
                // Create a station object for unknown station
                stnOld = new Network.Station();
                stnOld.StationName = strDevice;
                stnOld.FilePath = sOld5pcPath;
                stnOld.StationID = Program.Network.GetNewStationID();
                int i4 = Utils.GetPcdType(sOld5pcPath);
                stnOld.DeviceType = Utils.PcdGetPcdTypeString(i4);
                stnOld.Description = Utils.GetPrivateProfileString("Device", "Description", "", sOld5pcPath);
                string s = Utils.GetPrivateProfileString("Device", "NumberOfFiles", "", sOld5pcPath);
                // Example: NumberOfFiles "3" gives true, while "0" or an empty value gives false.
                stnOld.HasProgram = s.Length > 0 && s[0] != '0';
                stnOld.Address = Utils.GetIPAddress(sOld5pcPath);
            }
            if (stnOld == null)
            {
                Program.Bug();
                return false;
            }
            Network.Station clone = new Network.Station(stnOld, true);

            string sName = null;
            string sStnsDir = System.IO.Path.GetDirectoryName(Program.sProjectPath);
            // A duplicate of a station in this project starts the name search at index 1 so the
            // source's own name is skipped. A name counts as free only if it is not in the network
            // and no folder of that name exists in the project folder.
            int n1 = bDuplicateOK ? 1 : 0;
            while (true)
            {
                sName = Utils.CreateStationName(strDevice, n1);
                if (Program.Network.FindStationName(sName) == null)
                {
                    string path = System.IO.Path.Combine(sStnsDir, sName);
                    if (!System.IO.Directory.Exists(path))
                        break;
                }
                ++n1;
            }

            Action action = new Action();
            action.Command = Action.Commands.PasteStation;
            action.Param1 = 1;
            action.Param2 = clone;
            action.Param3 = sName;

            // A duplicate gets the address after the network's last one. A station from outside
            // keeps its own address.
            if (bDuplicateOK)
            {
                string newIP = Program.Network.GetLastIPAddress();
                string altIP = Utils.GetNextIPAddress(newIP);
                action.Param4 = altIP;
            }
            else
                action.Param4 = clone.Address;

            return Program.MainForm.DoNewStation(action);
        }
        #endregion
        #region Validation

        /// <summary>
        /// The dock label is updated even when validation is disabled. Example: one station gives
        /// "Network - 1 RIO", three give "Network - 3 RIOs". Returns true when there are no
        /// messages, and always true while disabled.
        /// </summary>
        public bool ValidateNetwork()
        {
            this.dockingManager1.SetDockLabel(networkView1,
                string.Format("Network - {0} {1}", Program.Network.Stations.Count,
                Program.Network.Stations.Count == 1 ? "RIO" : "RIOs"));

            if (bValidationDisabled)
                return true;    // Don't execute

            stopWatch.Reset();
            stopWatch.Start();
            string sSavedStatusBarMessage = this.sLastStatusBarMessage;
            StatusBarMessage("Validating Network...", false);
            System.Windows.Forms.Control savedFocusedControl = this.dockingManager1.ActiveControl;

            this.messageWindow1.ClearList();
            MessageList msgList = new MessageList();
            Program.Network.ValidateNetwork(msgList);
            // Errors make the message window visible and fill it, then the control that was active
            // before gets focus back.
            if (msgList.Count > 0)
            {
                if (this.messageWindow1.Visible == false)
                    this.dockingManager1.SetDockVisibility(messageWindow1, true);
                this.dockingManager1.ActivateControl(messageWindow1);
                this.messageWindow1.SetMessages(msgList);
                this.dockingManager1.ActivateControl(savedFocusedControl);
            }

            StatusBarMessage(sSavedStatusBarMessage, false);
            stopWatch.Stop();
            // The run time is measured from the status text to the end, so a slow run turns off
            // later automatic runs.
            if (stopWatch.ElapsedMilliseconds > MaxValidationTimeMS)
            {
                bValidationDisabled = true;
            }
            return msgList.Count == 0;
        }

        /// <summary>
        /// Headless validation for the command line. It reads the network file next to the given
        /// master into a separate Network, so the loaded one is untouched. Example: 14 messages
        /// give 10 error lines and "Plus 4 more errors".
        /// </summary>
        protected bool ValidateNetwork(string sMasterPath)
        {
            string msg;
            string path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(sMasterPath), Network.RioFileName);
            Network net = new Network();
            if (!net.Read(path, true))
            {
                msg = string.Format("Error: Failed to read network file: '{0}'", path);
                LanverexLib.SPGDisplayMessage(msg, 2);  //2=MSG_ERROR
                return false;
            }
            MessageList msgList = new MessageList();
            net.ValidateNetwork(msgList);
            if (msgList.Count == 0)
                return true;

            int n = msgList.Count > 10 ? 10 : msgList.Count;
            LanverexLib.SPGDisplayMessage("\n", 0);  //0=MSG_INFO
            for (int i = 0; i < n; ++i)
            {
                MessageData d = (MessageData)msgList.Messages[i];
                msg = string.Format("RIO Error {0}: {1}: {2}\n", d.MessageIDString, d.Item, d.Description);
                LanverexLib.SPGDisplayMessage(msg, 2);  //2=MSG_ERROR
            }
            n = msgList.Count - n;
            if (n != 0)
            {
                msg = string.Format("Plus {0} more errors, see RIO Network Configurator\n", n);
                LanverexLib.SPGDisplayMessage(msg, 2);  //2=MSG_ERROR
            }
            return false;
        }

        /// <summary>
        /// Succeeds when the network file next to the master can be read. On failure, a numbered
        /// error line goes to the host output.
        /// </summary>
        protected bool FileSaved(string sCpuPath)
        {
            string path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Program.sMasterPath), Network.RioFileName);
            Network net = new Network();
            if (!net.Read(path, true))
            {
                string msg = string.Format("RIO Error 3999: Failed to read network file: '{0}'\n", path);
                LanverexLib.SPGDisplayMessage(msg, 2);   //2=MSG_ERROR
                return false;
            }
            return true;
        }
        #endregion
        #region Update Event Handler

        // Type definition for update events.
        public delegate void UpdateEventHandler(object sender, UpdateEventArgs e);

        // Device view update event.
        public event UpdateEventHandler m_OnUpdateEventHandler;
        #endregion

        #region Station Modified

        /// <summary>
        /// Re-reads the station's address and device type from its files and the Device
        /// Configurator file. If any of them changed, the station is marked for rebuild and the
        /// network written. Views are then updated, sorted and validated.
        /// </summary>
        protected void StationModified(Network.Station stn)
        {
            this.Cursor = Cursors.WaitCursor;
            StatusBarMessage(string.Format("Updating '{0}'...", stn.StationName), false);

            bool bNetworkModified = false;

            string sNewIP = Utils.GetIPAddress(stn.FilePath);
            if (string.Compare(stn.Address, sNewIP) != 0)
            {
                bNetworkModified = true;
                stn.Address = sNewIP;
            }

            int t = Utils.GetPcdType(stn.FilePath);
            string sDeviceType = Utils.PcdGetPcdTypeString(t);
            if (string.Compare(stn.DeviceType, sDeviceType) != 0)
            {
                stn.DeviceType = sDeviceType;
                bNetworkModified = true;
            }

            bool bDeviceChanged = false;
            Program.Network.ReadDeviceConfiguratorFile(stn, true, ref bDeviceChanged);

            if (bNetworkModified || bDeviceChanged)
            {
                // Update the network file so the master device file gets regenerated.
                Program.Network.ForceRebuild(stn.FilePath);
                Program.Network.Write(null);
            }

            if (m_OnUpdateEventHandler != null)
            {
                UpdateEventArgs args = new UpdateEventArgs(UpdateEventArgs.EventType.DeviceConfigChanged, stn.StationID);
                m_OnUpdateEventHandler(this, args);
                this.NetworkView.Sort();
            }

            ValidateNetwork();
            StatusBarMessage(null, false);
            this.Cursor = Cursors.Default;
        }
        #endregion

        /// <summary>
        /// An edit in progress must end first. Cancel or an empty change list does nothing. The
        /// change is recorded for undo only after it was applied.
        /// </summary>
        void OnTransferRatesOverview(Object sender, EventArgs e)
        {

            if (mediaMappingView2.IsEditing() && mediaMappingView2.EndEditing() == false)
                return;

            TransferRatesOverviewForm frm = new TransferRatesOverviewForm();
            if (frm.ShowDialog() != DialogResult.OK)
                return;
            if (frm.ChangedRateList == null)
                return;

            Action action = new Action();
            action.Command = Action.Commands.ChangeTransferRates;
            action.Param1 = frm.ChangedRateList;
            if (DoChangeTransferRates(action))
            {
                Program.MainForm.UndoRedoManager.AddAction(action, "Change Transfer Rates",
                   new UndoRedoManager.UndoHandler(UndoChangeTransferRates),
                   new UndoRedoManager.RedoHandler(DoChangeTransferRates));
            }
        }

        private bool DoChangeTransferRates(object a)
        {
            return ChangeTransferRates(a, false);
        }

        private bool UndoChangeTransferRates(object a)
        {
            return ChangeTransferRates(a, true);
        }

        /// <summary>
        /// Undo applies each change's old rate and redo its new rate, so both directions use the
        /// same list. Each affected row is refreshed by a TagData object reused across the loop,
        /// with -1 passed as the symbol offset. The data transfer IDs are assigned again
        /// afterwards.
        /// </summary>
        private bool ChangeTransferRates(object a, bool bUndo)
        {
            Action action = (Action)a;
            List<TransferRatesOverviewForm.ChangedRate> lst = (List<TransferRatesOverviewForm.ChangedRate>)action.Param1;
            MediaMappingView2.TagData data = new MediaMappingView2.TagData(0, null, 0, 0);
            foreach (TransferRatesOverviewForm.ChangedRate rate in lst)
            {
                int newRate = (bUndo ? rate.iOldRate : rate.iNewRate);
                Program.Network.UpdateTransferRate(rate.StationID, rate.sModuleID, rate.BaseIndex, newRate);
                data.StationID = rate.StationID;
                data.sModuleID = rate.sModuleID;
                data.BaseIndex = rate.BaseIndex;
                data.SymbolOffset = -1;
                this.mediaMappingView2.ViewUpdateSymbol(data);
            }
            Program.Network.AssignDataTransferIDs(0);
            ValidateNetwork();
            return true;
        }

        void OnRenumberMasterAddresses(Object sender, EventArgs e)
        {
            int r1, r2;
            int nRegisters;
            Program.Network.GetMasterAddressInfo("R", out r1, out r2, out nRegisters);          // R = Registers;
            int f1, f2;
            int nFlags;
            Program.Network.GetMasterAddressInfo("F", out f1, out f2, out nFlags);              // F = Flags;
            // A negative stored base leaves the first address computed from the current symbols. A
            // stored base of zero or more replaces it.
            if (Program.Network.MasterBaseFlagAdds >= 0)
                f1 = Program.Network.MasterBaseFlagAdds;
            if (Program.Network.MasterBaseRegisterAdds >= 0)
                r1 = Program.Network.MasterBaseRegisterAdds;

            RenumAddsForm2 frm = new RenumAddsForm2();
            frm.FirstRegisterAddress = r1;
            frm.NumberOfRegisters = nRegisters;
            frm.FirstFlagAddress = f1;
            frm.NumberOfFlags = nFlags;
            frm.bAbsoluteAddressing = Program.Network.bMasterUsesAbsAddressing;

            if (frm.ShowDialog(this) != DialogResult.OK)
                return;

            // The network is marked modified only when the addressing mode or either base address
            // changes. The new values are stored before the renumber runs.
            if (Program.Network.bMasterUsesAbsAddressing != frm.bAbsoluteAddressing ||
                Program.Network.MasterBaseFlagAdds != frm.FirstFlagAddress ||
                Program.Network.MasterBaseRegisterAdds != frm.FirstRegisterAddress)
            {
                // New addresses...
                Program.Network.IsModified = true;
            }
            Program.Network.bMasterUsesAbsAddressing = frm.bAbsoluteAddressing;
            Program.Network.MasterBaseFlagAdds = frm.FirstFlagAddress;
            Program.Network.MasterBaseRegisterAdds = frm.FirstRegisterAddress;

            Action action = new Action();
            action.Command = Action.Commands.RenumberMasterAddresses;
            action.Param1 = frm.FirstRegisterAddress;
            action.Param2 = frm.FirstFlagAddress;
            action.Param3 = frm.bAbsoluteAddressing;
            if (DoRenumberMasterAddresses(action))
            {
                Program.MainForm.UndoRedoManager.AddAction(action, "Renumber Manager Addresses",
                   new UndoRedoManager.UndoHandler(UndoRenumberMasterAddresses),
                   new UndoRedoManager.RedoHandler(DoRenumberMasterAddresses));
            }
        }

        /// <summary>
        /// The first run takes a snapshot in UndoData: diagnostic flag addresses, diagnostic flag
        /// count as text, then every symbol's master address, station by station, modules before
        /// data transfers. Example: two stations with three module symbols each and one transfer
        /// symbol on the second give 2 + 7 = 9 entries. A redo keeps that first snapshot.
        /// </summary>
        public bool DoRenumberMasterAddresses(object a)
        {
            this.Cursor = Cursors.WaitCursor;
            Action action = (Action)a;
            int firstRegisterAddress = (int)action.Param1;
            int firstFlagAddress = (int)action.Param2;
            bool bIsAbsolute = (bool)action.Param3;

            bool bIsRedo = (action.UndoData != null);

            if (!bIsRedo)
            {
                List<string> l = new List<string>();
                l.Add(Program.Network.sDiagFlagAdds);
                l.Add(Program.Network.DiagFlagCount.ToString());
                foreach (Network.Station stn in Program.Network.Stations)
                {
                    foreach (Network.Module module in stn.Modules)
                    {
                        foreach (Network.Symbol symbol in module.Symbols)
                        {
                            l.Add(symbol.MasterAddress);
                        }
                    }
                    if (stn.DataTransfers != null)  // Does RIO have data transfers?
                    {
                        foreach (Network.Module module in stn.DataTransfers)
                        {
                            foreach (Network.Symbol symbol in module.Symbols)
                            {
                                l.Add(symbol.MasterAddress);
                            }
                        }
                    }
                }
                action.UndoData = l;
            }

            Program.Network.RenumberMasterSymbols(bIsAbsolute, firstRegisterAddress, firstFlagAddress);
            mediaMappingView2.ViewUpdateDiagnosticFlags();
            mediaMappingView2.ViewUpdateMasterAddresses();
            bValidationDisabled = false;
            ValidateNetwork();
            this.Cursor = Cursors.Default;
            return true;
        }

        /// <summary>
        /// Restores the snapshot in the same walk order. That only lines up while the stations and
        /// symbols match those present when it was taken. A count mismatch or an index error is
        /// reported through Program.Bug, and the rest stays as assigned so far. A missing snapshot
        /// returns true with nothing changed.
        /// </summary>
        public bool UndoRenumberMasterAddresses(object a)
        {
            Action action = (Action)a;
            List<string> l = action.UndoData as List<string>;
            if (l == null)
            {
                Program.Bug();
                return true;
            }
            this.Cursor = Cursors.WaitCursor;
            try
            {
                Program.Network.sDiagFlagAdds = l[0];
                if (!int.TryParse(l[1], out Program.Network.DiagFlagCount))
                    Program.Bug();
                int n = 2;
                foreach (Network.Station stn in Program.Network.Stations)
                {
                    foreach (Network.Module module in stn.Modules)
                    {
                        foreach (Network.Symbol symbol in module.Symbols)
                        {
                            symbol.MasterAddress = l[n++];
                        }
                    }
                    if (stn.DataTransfers != null)  // Does RIO have data transfers?
                    {
                        foreach (Network.Module module in stn.DataTransfers)
                        {
                            foreach (Network.Symbol symbol in module.Symbols)
                            {
                                symbol.MasterAddress = l[n++];
                            }
                        }
                    }
                }
                if (n != l.Count)
                    Program.Bug();
            }
            catch (Exception ex)
            {
                Program.Bug(ex.Message);
            }

            mediaMappingView2.ViewUpdateDiagnosticFlags();
            mediaMappingView2.ViewUpdateMasterAddresses();
            UpdateIsModified();
            bValidationDisabled = false;
            ValidateNetwork();
            this.Cursor = Cursors.Default;
            return true;
        }

        /// <summary>
        /// Values from the dialog go into the action as they are. DoRenumberIDs skips either part
        /// when its first value is not above zero.
        /// </summary>
        void OnRenumberIDs(Object sender, EventArgs e)
        {
            RenumIDsForm frm = new RenumIDsForm();
            if (frm.ShowDialog(this) != DialogResult.OK)
                return;

            Action action = new Action();
            action.Command = Action.Commands.RenumberIDs;
            action.Param1 = frm.FirstStationID;
            action.Param2 = frm.FirstDataID;
            if (DoRenumberIDs(action))
            {
                Program.MainForm.UndoRedoManager.AddAction(action, "Renumber IDs",
                   new UndoRedoManager.UndoHandler(UndoRenumberIDs),
                   new UndoRedoManager.RedoHandler(DoRenumberIDs));
            }
        }

        /// <summary>
        /// The manager ID and the station IDs are saved only when a first station ID above zero was
        /// requested, and TransferIDs only when a first transfer ID above zero was requested. All go
        /// into one list, the manager ID first. Only base symbols of regular modules are included;
        /// data transfer modules are not. Example: three stations and five base symbols with both
        /// values above zero give 9 entries, the first four being the manager's and the stations'
        /// IDs. As with master addresses, a redo reuses the first snapshot.
        /// </summary>
        private bool DoRenumberIDs(object a)
        {
            this.Cursor = Cursors.WaitCursor;
            Action action = (Action)a;
            int m_iFirst = (int)action.Param1;
            int m_iFirstForTransfers = (int)action.Param2;
            bool bIsRedo = (action.UndoData != null);

            if (!bIsRedo)
            {
                List<int> l = new List<int>();
                if (m_iFirst > 0)
                {
                    l.Add(Program.Network.MasterID);
                    foreach (Network.Station stn in Program.Network.Stations)
                    {
                        l.Add(stn.StationID);
                    }
                }
                if (m_iFirstForTransfers > 0)
                {
                    foreach (Network.Station stn in Program.Network.Stations)
                    {
                        foreach (Network.Module module in stn.Modules)
                        {
                            foreach (Network.Symbol symbol in module.Symbols)
                            {
                                if (symbol.IsBaseSymbol)
                                    l.Add(symbol.TransferID);
                            }
                        }
                    }
                }
                action.UndoData = l;
            }

            // Station IDs are set from the first value, and the media mapping view is redrawn only
            // in this case. The network view is refreshed in every case.
            if (m_iFirst > 0)
            {
                Program.Network.SetStationIDs(m_iFirst);
                this.mediaMappingView2.DisplayView();
            }

            if (m_iFirstForTransfers > 0)
            {
                Program.Network.AssignDataTransferIDs(m_iFirstForTransfers);
            }

            this.networkView1.UpdateStationNumbersAndIDs();
            bValidationDisabled = false;
            ValidateNetwork();
            this.Cursor = Cursors.Default;
            return true;
        }

        /// <summary>
        /// Reads Param1 and Param2 from the same action, so exactly the parts saved in the snapshot
        /// are restored, in the same order: manager ID, station IDs, then base symbol transfer IDs.
        /// After stations or symbols change, the count check reports a mismatch through
        /// Program.Bug.
        /// </summary>
        private bool UndoRenumberIDs(object a)
        {
            Action action = (Action)a;
            int m_iFirst = (int)action.Param1;
            int m_iFirstForTransfers = (int)action.Param2;

            List<int> l = action.UndoData as List<int>;
            if (l == null)
            {
                Program.Bug();
                return true;
            }
            this.Cursor = Cursors.WaitCursor;
            try
            {
                int n = 0;
                if (m_iFirst > 0)
                {
                    Program.Network.MasterID = l[n++];
                    foreach (Network.Station stn in Program.Network.Stations)
                    {
                        stn.StationID = l[n];
                        ++n;
                    }
                    this.mediaMappingView2.DisplayView();
                }
                if (m_iFirstForTransfers > 0)
                {
                    foreach (Network.Station stn in Program.Network.Stations)
                    {
                        foreach (Network.Module module in stn.Modules)
                        {
                            foreach (Network.Symbol symbol in module.Symbols)
                            {
                                if (symbol.IsBaseSymbol)
                                {
                                    symbol.TransferID = l[n];
                                    ++n;
                                }
                            }
                        }
                    }
                }
                if (n != l.Count)
                    Program.Bug();
            }
            catch (Exception ex)
            {
                Program.Bug(ex.Message);
            }

            this.networkView1.UpdateStationNumbersAndIDs();
            UpdateIsModified();
            bValidationDisabled = false;
            ValidateNetwork();
            this.Cursor = Cursors.Default;
            return true;
        }


        void OnRenumberIPAddresses(Object sender, EventArgs e)
        {
            this.networkView1.OnRenumberIPAddresses(sender, e);
        }

        void OnRenumberDataTransferAddresses(Object sender, EventArgs e)
        {
            this.mediaMappingView2.OnRenumberSlaveAddresses(sender, e);
        }

        void OnRenameMasterSymbols(Object sender, EventArgs e)
        {
            this.mediaMappingView2.OnRenameMasterSymbols(sender, e);
        }

        /// <summary>
        /// Marking the event handled stops it from also reaching the form's own HelpRequested
        /// handler.
        /// </summary>
        void OnMessageViewHelpRequested(Object sender, HelpEventArgs hlpevent)
        {
            this.ShowHelp("MessageView");
            hlpevent.Handled = true;
        }

        /// <summary>
        /// While the import dialog is open, help shows the import topic. At other times it shows
        /// the introduction.
        /// </summary>
        void OnHelpRequested(Object sender, HelpEventArgs hlpevent)
        {
            if (this.importDlg != null)
                this.ShowHelp("ImportRIO");
            else
                this.ShowHelp("Introduction");
            hlpevent.Handled = true;
        }

        void OnPrintFormHelpRequested(Object sender, EventArgs hlpevent)
        {
            ShowHelp("PrintForm");
        }

        #region Import RIO's
        /// <summary>
        /// Help on the dialog shows the import topic because importDlg is set while it is open. It
        /// is cleared before the import runs. The next import starts in the grandparent folder of
        /// the last file. Example: "C:\Other\RIO_05\RIO_05.lanverex5pc" gives "C:\Other".
        /// </summary>
        public void OnImportRIO(Object sender, EventArgs e)
        {
            if (!IsSPMOpen())
                return;

            if (sImportDir == null)
                sImportDir = Path.GetDirectoryName(Program.sProjectPath);

            importDlg = new OpenFileDialog();
            importDlg.DefaultExt = "lanverex5pc";
            importDlg.CheckFileExists = true;
            importDlg.InitialDirectory = sImportDir;
            importDlg.ShowHelp = true;
            importDlg.Title = "Import RIO";
            importDlg.Filter = "RIO Device Files (*.lanverex5pc)|*.lanverex5pc|All Files (*.*)|*.*||";
            importDlg.HelpRequest += ImportRIOHelpRequested;

            DialogResult r = importDlg.ShowDialog(this);
            // The file name is read before the dialog is disposed. importDlg is cleared before the
            // import runs, so help during the import no longer picks the import topic.
            string sDevice = importDlg.FileName;

            importDlg.Dispose();
            importDlg = null;

            if (r != DialogResult.OK)
                return;

            if (string.IsNullOrEmpty(sDevice))
            {
                Program.Bug();
                return;
            }
            string sStnsDir = System.IO.Path.GetDirectoryName(sDevice);
            if (!string.IsNullOrEmpty(sStnsDir))
                sStnsDir = System.IO.Path.GetDirectoryName(sStnsDir);
            if (!string.IsNullOrEmpty(sStnsDir))
                sImportDir = sStnsDir;

            ImportRIO(sDevice);
        }

        protected void ImportRIOHelpRequested(Object sender, EventArgs e)
        {
            ShowHelp("ImportRIO");
        }

        /// <summary>
        /// Accepts only devices of type 41 or 42, and a type of 0 means the hardware file could not
        /// be read. A station already in the network by path is duplicated. So is a device outside
        /// the project folder, or one whose name another CPU already uses. Otherwise the device is
        /// adopted where it is: Project Manager gets "Modify", and the station is added, re-read,
        /// sorted, validated and written.
        /// </summary>
        protected bool ImportRIO(string sDevicePath)
        {
            if (!File.Exists(sDevicePath))
            {
                Error("File not found: \n" + sDevicePath);
                return false;
            }

            string name = System.IO.Path.GetFileNameWithoutExtension(sDevicePath);
            int type = Utils.GetPcdType(sDevicePath);
            if (type == 0)
            {
                Error("Import failed.\nUnknown device type or missing .5hw file: " + sDevicePath +
                    "\n\nTip: Run the Device Configurator to create the hardware settings file.");
                return false;
            }
            if (type != 41 && type != 42)
            {
                Error("Import failed.\nThis device is not an Ethernet Smart RIO:\n" + sDevicePath);
                return false;
            }
            if (Program.Network.FindStationPath(sDevicePath) != null)
                return CopyStation(Program.Network.FilePath, sDevicePath);

            bool bProcessOld5pc = false;
            string sStnsDir = System.IO.Path.GetDirectoryName(Program.sProjectPath);
            string sParent = System.IO.Path.GetDirectoryName(sDevicePath);
            if (!string.IsNullOrEmpty(sParent))
                sParent = System.IO.Path.GetDirectoryName(sParent);
            // The compare ignores case. Example: "C:\Proj\RIO_05\RIO_05.x" with project folder
            // "C:\Proj" is adopted in place.
            if (!string.IsNullOrEmpty(sParent) && string.Compare(sStnsDir, sParent, true) == 0)
                bProcessOld5pc = true;

            if (!bProcessOld5pc || IsDeviceNameUsed(name))
                return CopyStation(null, sDevicePath);

            string description = Utils.GetPrivateProfileString("Device", "Description", "", sDevicePath);
            Network.Station stn = new Network.Station();
            stn.StationName = name;
            stn.FilePath = sDevicePath;
            stn.StationID = Program.Network.GetNewStationID();
            stn.DeviceType = Utils.PcdGetPcdTypeString(type);
            stn.Description = description;
            stn.HasProgram = false;
            stn.Address = Utils.GetIPAddress(sDevicePath);
            stn.LanverexDevFileTime = DateTime.FromFileTime(0);

            if (UpdateSPMDevice("Modify", name, stn) == false)
            {
                Error("Project Manager failed to update device:\n" + sDevicePath);
                return false;
            }

            if (Program.Network.AddStation(stn, true) < 0)
                return false;

            if (m_OnUpdateEventHandler != null)
            {
                UpdateEventArgs args = new UpdateEventArgs(UpdateEventArgs.EventType.AddStation, stn.StationID);
                m_OnUpdateEventHandler(this, args);
            }
            StationModified(stn);

            this.NetworkView.Sort();
            ValidateNetwork();
            if (Program.Network.Write(null) == false)
            {
                Error("Failed to write network file: \n" + Program.Network.FilePath);
                return false;
            }
            return true;

        }
        #endregion

        /// <summary>
        /// Acts only when sCpuPath names this master (ignoring case) and the change file reads as
        /// an ini file.
        /// </summary>
        public void RenameSymbols(string sCpuPath, string sChgPath)
        {
            if (string.Compare(Program.sMasterPath, sCpuPath, true) != 0)
                return;

            IniFile renFile = new IniFile();
            if (!renFile.Read(sChgPath))
                return;
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        private ElveRo.PG5.StatusBarControl.StatusBar statusStrip1;
        public ElveRo.PG5.MessageWindow.MessageWindow messageWindow1;
        private Syncfusion.Windows.Forms.Tools.XPMenus.MainFrameBarManager mainFrameBarManager1;
        private Syncfusion.Windows.Forms.Tools.XPMenus.ParentBarItem parentBarItem1;
        private Syncfusion.Windows.Forms.Tools.XPMenus.Bar bar1;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem idSaveMediaMapping;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem idPrint;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem idExit;
        private Syncfusion.Windows.Forms.Tools.XPMenus.ParentBarItem parentBarItem2;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem barItem9;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem barItem10;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem barItem11;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem barItem12;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem barItem13;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem barItem14;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem barItem15;
        private Syncfusion.Windows.Forms.Tools.XPMenus.ParentBarItem parentBarItem3;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem barItem16;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem barItem17;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem barItem18;
        private Syncfusion.Windows.Forms.Tools.XPMenus.ParentBarItem parentBarItem4;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem barItem2;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem barItem3;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem barItem4;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem barItem5;
        private Syncfusion.Windows.Forms.Tools.XPMenus.ParentBarItem idTools;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem idDefaultConfiguration;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem idOptions;
        private Syncfusion.Windows.Forms.Tools.XPMenus.ParentBarItem parentBarItem6;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem barItem24;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem barItem25;
        private Syncfusion.Windows.Forms.Tools.XPMenus.Bar bar2;
        private Syncfusion.Windows.Forms.Tools.XPMenus.ParentBarItem parentBarItem7;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem barItem26;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem barItem27;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem barItem28;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem barItem29;
        public System.Windows.Forms.ImageList imageList1;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem idTransferRateOverview;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem idRenumberMasterAddresses;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem idRenumberIDs;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem idRenumberIPAddresses;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem idRenumberSlaveAddresses;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem idRenameMasterSymbols;
        /// <summary>
        /// Hosts the network, media mapping and message views. ActiveControl decides where
        /// OnCommandForView sends commands and which view answers OnUpdateUI first.
        /// </summary>
        protected Syncfusion.Windows.Forms.Tools.DockingManager dockingManager1;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem barItem19;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem barItem20;
        protected MediaMappingView2 mediaMappingView2;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem barItem1;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem barItem6;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem barItem7;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem idPrintPreview;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem idPrintSetup;
        protected NetworkView networkView1;

        /// <summary>
        /// Only components are disposed here. Controls added to the form are disposed by the base
        /// class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the docking manager with its three views and loads their layout from resources,
        /// then the menu bar and the toolbar. The toolbar holds the same item objects as the menus,
        /// so one UpdateUI result sets both. Each item's ID string is what OnUpdateUI and
        /// OnCommandForView switch on, and the form's Load, FormClosing and HelpRequested go to the
        /// handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            Syncfusion.Windows.Forms.Tools.CaptionButtonsCollection ccbmessageWindow1 = new Syncfusion.Windows.Forms.Tools.CaptionButtonsCollection();
            Syncfusion.Windows.Forms.Tools.CaptionButtonsCollection ccbnetworkView1 = new Syncfusion.Windows.Forms.Tools.CaptionButtonsCollection();
            Syncfusion.Windows.Forms.Tools.CaptionButtonsCollection ccbmediaMappingView2 = new Syncfusion.Windows.Forms.Tools.CaptionButtonsCollection();
            this.dockingManager1 = new Syncfusion.Windows.Forms.Tools.DockingManager(this.components);
            this.messageWindow1 = new ElveRo.PG5.MessageWindow.MessageWindow();
            this.networkView1 = new NetworkView();
            this.mediaMappingView2 = new MediaMappingView2();
            this.statusStrip1 = new ElveRo.PG5.StatusBarControl.StatusBar(this.components);
            this.mainFrameBarManager1 = new Syncfusion.Windows.Forms.Tools.XPMenus.MainFrameBarManager(this);
            this.bar1 = new Syncfusion.Windows.Forms.Tools.XPMenus.Bar(this.mainFrameBarManager1, "MainMenu");
            this.parentBarItem1 = new Syncfusion.Windows.Forms.Tools.XPMenus.ParentBarItem();
            this.idSaveMediaMapping = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.idPrintSetup = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.idPrintPreview = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.idPrint = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.idExit = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.parentBarItem2 = new Syncfusion.Windows.Forms.Tools.XPMenus.ParentBarItem();
            this.barItem9 = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.barItem10 = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.barItem11 = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.barItem12 = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.barItem13 = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.barItem14 = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.barItem15 = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.barItem19 = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.barItem20 = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.parentBarItem7 = new Syncfusion.Windows.Forms.Tools.XPMenus.ParentBarItem();
            this.barItem26 = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.barItem27 = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.barItem29 = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.barItem28 = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.parentBarItem3 = new Syncfusion.Windows.Forms.Tools.XPMenus.ParentBarItem();
            this.barItem18 = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.barItem16 = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.barItem17 = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.parentBarItem4 = new Syncfusion.Windows.Forms.Tools.XPMenus.ParentBarItem();
            this.barItem2 = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.barItem3 = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.barItem6 = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.barItem4 = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.barItem5 = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.idTools = new Syncfusion.Windows.Forms.Tools.XPMenus.ParentBarItem();
            this.idRenumberIPAddresses = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.idRenumberMasterAddresses = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.idRenumberSlaveAddresses = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.idRenumberIDs = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.idRenameMasterSymbols = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.barItem1 = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.barItem7 = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.idTransferRateOverview = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.idDefaultConfiguration = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.parentBarItem6 = new Syncfusion.Windows.Forms.Tools.XPMenus.ParentBarItem();
            this.barItem24 = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.barItem25 = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.bar2 = new Syncfusion.Windows.Forms.Tools.XPMenus.Bar(this.mainFrameBarManager1, "MainToolbar");
            this.idOptions = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            ((System.ComponentModel.ISupportInitialize)(this.dockingManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mainFrameBarManager1)).BeginInit();
            this.SuspendLayout();
            // 
            // dockingManager1
            // 
            this.dockingManager1.ActiveCaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dockingManager1.BrowsingKey = System.Windows.Forms.Keys.LButton | System.Windows.Forms.Keys.Back | System.Windows.Forms.Keys.Control;
            this.dockingManager1.DockLayoutStream = ((System.IO.MemoryStream)(resources.GetObject("dockingManager1.DockLayoutStream")));
            this.dockingManager1.DockToFill = true;
            this.dockingManager1.HostControl = this;
            this.dockingManager1.InActiveCaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dockingManager1.PersistState = true;
            this.dockingManager1.VisualStyle = Syncfusion.Windows.Forms.VisualStyle.Office2003;
            this.dockingManager1.CaptionButtons.Add(new Syncfusion.Windows.Forms.Tools.CaptionButton(Syncfusion.Windows.Forms.Tools.CaptionButtonType.Close, "CloseButton"));
            this.dockingManager1.CaptionButtons.Add(new Syncfusion.Windows.Forms.Tools.CaptionButton(Syncfusion.Windows.Forms.Tools.CaptionButtonType.Pin, "PinButton"));
            this.dockingManager1.CaptionButtons.Add(new Syncfusion.Windows.Forms.Tools.CaptionButton(Syncfusion.Windows.Forms.Tools.CaptionButtonType.Menu, "MenuButton"));
            this.dockingManager1.CaptionButtons.Add(new Syncfusion.Windows.Forms.Tools.CaptionButton(Syncfusion.Windows.Forms.Tools.CaptionButtonType.Maximize, "MaximizeButton"));
            this.dockingManager1.CaptionButtons.Add(new Syncfusion.Windows.Forms.Tools.CaptionButton(Syncfusion.Windows.Forms.Tools.CaptionButtonType.Restore, "RestoreButton"));
            this.dockingManager1.SetDockLabel(this.messageWindow1, "Errors");
            ccbmessageWindow1.MergeWith(this.dockingManager1.CaptionButtons, false);
            this.dockingManager1.SetCustomCaptionButtons(this.messageWindow1, ccbmessageWindow1);
            this.dockingManager1.SetDockLabel(this.networkView1, "Network");
            ccbnetworkView1.MergeWith(this.dockingManager1.CaptionButtons, false);
            this.dockingManager1.SetCustomCaptionButtons(this.networkView1, ccbnetworkView1);
            this.dockingManager1.SetDockLabel(this.mediaMappingView2, "Media Mapping");
            ccbmediaMappingView2.MergeWith(this.dockingManager1.CaptionButtons, false);
            this.dockingManager1.SetCustomCaptionButtons(this.mediaMappingView2, ccbmediaMappingView2);
            // 
            // messageWindow1
            // 
            this.messageWindow1.BackColor = System.Drawing.SystemColors.Window;
            this.dockingManager1.SetEnableDocking(this.messageWindow1, true);
            this.messageWindow1.Location = new System.Drawing.Point(1, 26);
            this.messageWindow1.Name = "messageWindow1";
            this.messageWindow1.Size = new System.Drawing.Size(740, 96);
            this.messageWindow1.TabIndex = 11;
            this.messageWindow1.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.OnMessageViewHelpRequested);
            // 
            // networkView1
            // 
            this.dockingManager1.SetEnableDocking(this.networkView1, true);
            this.networkView1.Location = new System.Drawing.Point(1, 26);
            this.networkView1.Name = "networkView1";
            this.networkView1.Size = new System.Drawing.Size(740, 108);
            this.networkView1.TabIndex = 12;
            // 
            // mediaMappingView2
            // 
            this.dockingManager1.SetEnableDocking(this.mediaMappingView2, true);
            this.mediaMappingView2.Location = new System.Drawing.Point(1, 26);
            this.mediaMappingView2.Name = "mediaMappingView2";
            this.mediaMappingView2.Size = new System.Drawing.Size(740, 112);
            this.mediaMappingView2.TabIndex = 14;
            // 
            // statusStrip1
            // 
            this.statusStrip1.Font = new System.Drawing.Font("Tahoma", 8F);
            this.statusStrip1.Location = new System.Drawing.Point(0, 456);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.ShowPanels = true;
            this.statusStrip1.Size = new System.Drawing.Size(742, 22);
            this.statusStrip1.TabIndex = 8;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // mainFrameBarManager1
            // 
            this.mainFrameBarManager1.AllowUserRenaming = false;
            this.mainFrameBarManager1.AutoPersistCustomization = false;
            this.mainFrameBarManager1.BarPositionInfo = ((System.IO.MemoryStream)(resources.GetObject("mainFrameBarManager1.BarPositionInfo")));
            this.mainFrameBarManager1.Bars.Add(this.bar1);
            this.mainFrameBarManager1.Bars.Add(this.bar2);
            this.mainFrameBarManager1.Categories.Add("File");
            this.mainFrameBarManager1.Categories.Add("Edit");
            this.mainFrameBarManager1.Categories.Add("View");
            this.mainFrameBarManager1.Categories.Add("Network");
            this.mainFrameBarManager1.Categories.Add("Station");
            this.mainFrameBarManager1.Categories.Add("Tools");
            this.mainFrameBarManager1.Categories.Add("Help");
            this.mainFrameBarManager1.CurrentBaseFormType = "";
            this.mainFrameBarManager1.EnableCustomizing = false;
            this.mainFrameBarManager1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mainFrameBarManager1.Form = this;
            this.mainFrameBarManager1.Items.AddRange(new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem[] {
            this.idTools,
            this.idTransferRateOverview,
            this.idRenumberMasterAddresses,
            this.parentBarItem7,
            this.idDefaultConfiguration,
            this.idOptions,
            this.parentBarItem3,
            this.barItem26,
            this.parentBarItem1,
            this.barItem27,
            this.barItem18,
            this.barItem29,
            this.idSaveMediaMapping,
            this.barItem28,
            this.barItem16,
            this.idPrint,
            this.barItem17,
            this.idExit,
            this.parentBarItem2,
            this.barItem9,
            this.barItem10,
            this.barItem11,
            this.barItem12,
            this.barItem13,
            this.barItem14,
            this.barItem15,
            this.parentBarItem4,
            this.barItem2,
            this.barItem3,
            this.barItem4,
            this.barItem5,
            this.parentBarItem6,
            this.barItem24,
            this.barItem25,
            this.idRenumberIDs,
            this.idRenumberIPAddresses,
            this.idRenameMasterSymbols,
            this.idRenumberSlaveAddresses,
            this.barItem19,
            this.barItem20,
            this.barItem1,
            this.barItem6,
            this.barItem7,
            this.idPrintPreview,
            this.idPrintSetup});
            this.mainFrameBarManager1.ResetCustomization = false;
            this.mainFrameBarManager1.ShowItemsInCustomizationDialog = false;
            this.mainFrameBarManager1.Style = Syncfusion.Windows.Forms.VisualStyle.Office2003;
            this.mainFrameBarManager1.UpdateUIMFCStyle = true;
            this.mainFrameBarManager1.UsePartialMenus = false;
            // 
            // bar1
            // 
            this.bar1.AllowCustomizing = false;
            this.bar1.BarName = "MainMenu";
            this.bar1.BarStyle = Syncfusion.Windows.Forms.Tools.XPMenus.BarStyle.IsMainMenu | Syncfusion.Windows.Forms.Tools.XPMenus.BarStyle.Visible;
            this.bar1.Caption = "MainMenu";
            this.bar1.Items.AddRange(new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem[] {
            this.parentBarItem1,
            this.parentBarItem2,
            this.parentBarItem7,
            this.parentBarItem3,
            this.parentBarItem4,
            this.idTools,
            this.parentBarItem6});
            this.bar1.Manager = this.mainFrameBarManager1;
            // 
            // parentBarItem1
            // 
            this.parentBarItem1.CategoryIndex = 0;
            this.parentBarItem1.CustomTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.parentBarItem1.ID = "idFile";
            this.parentBarItem1.Items.AddRange(new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem[] {
            this.idSaveMediaMapping,
            this.idPrintSetup,
            this.idPrintPreview,
            this.idPrint,
            this.idExit});
            this.parentBarItem1.SeparatorIndices.AddRange(new int[] {
            1,
            4});
            this.parentBarItem1.Text = "&File";
            // 
            // idSaveMediaMapping
            // 
            this.idSaveMediaMapping.CategoryIndex = 0;
            this.idSaveMediaMapping.CustomTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.idSaveMediaMapping.ID = "idSaveMediaMapping";
            this.idSaveMediaMapping.ImageIndex = 2;
            this.idSaveMediaMapping.ImageList = this.imageList1;
            this.idSaveMediaMapping.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
            this.idSaveMediaMapping.Text = "&Save Media Mapping";
            this.idSaveMediaMapping.Tooltip = "Save Media Mapping";
            this.idSaveMediaMapping.UpdateUI += new System.EventHandler(this.OnUpdateUI);
            this.idSaveMediaMapping.Click += new System.EventHandler(this.OnSaveMediaMapping);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "new");
            this.imageList1.Images.SetKeyName(1, "open");
            this.imageList1.Images.SetKeyName(2, "save");
            this.imageList1.Images.SetKeyName(3, "saveAll");
            this.imageList1.Images.SetKeyName(4, "cut");
            this.imageList1.Images.SetKeyName(5, "copy");
            this.imageList1.Images.SetKeyName(6, "paste");
            this.imageList1.Images.SetKeyName(7, "");
            this.imageList1.Images.SetKeyName(8, "");
            this.imageList1.Images.SetKeyName(9, "");
            this.imageList1.Images.SetKeyName(10, "");
            this.imageList1.Images.SetKeyName(11, "undo");
            this.imageList1.Images.SetKeyName(12, "redo");
            this.imageList1.Images.SetKeyName(13, "");
            this.imageList1.Images.SetKeyName(14, "exclamation");
            this.imageList1.Images.SetKeyName(15, "");
            this.imageList1.Images.SetKeyName(16, "");
            this.imageList1.Images.SetKeyName(17, "");
            this.imageList1.Images.SetKeyName(18, "");
            this.imageList1.Images.SetKeyName(19, "configurator");
            this.imageList1.Images.SetKeyName(20, "properties");
            this.imageList1.Images.SetKeyName(21, "messages");
            this.imageList1.Images.SetKeyName(22, "ChangeType.ico");
            this.imageList1.Images.SetKeyName(23, "ChangeDeviceType.ico");
            this.imageList1.Images.SetKeyName(24, "projectManager");
            // 
            // idPrintSetup
            // 
            this.idPrintSetup.CategoryIndex = 0;
            this.idPrintSetup.CustomTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.idPrintSetup.ID = "Print Set&up...";
            this.idPrintSetup.Text = "Print Set&up...";
            this.idPrintSetup.Click += new System.EventHandler(this.OnPrintSetup);
            // 
            // idPrintPreview
            // 
            this.idPrintPreview.CategoryIndex = 0;
            this.idPrintPreview.CustomTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.idPrintPreview.ID = "Print Pre&view...";
            this.idPrintPreview.Text = "Print Pre&view...";
            this.idPrintPreview.Click += new System.EventHandler(this.OnPrintPreview);
            // 
            // idPrint
            // 
            this.idPrint.CategoryIndex = 0;
            this.idPrint.CustomTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.idPrint.ID = "idPrint";
            this.idPrint.ImageList = this.imageList1;
            this.idPrint.Text = "&Print...";
            this.idPrint.UpdateUI += new System.EventHandler(this.OnUpdateUI);
            this.idPrint.Click += new System.EventHandler(this.OnPrint);
            // 
            // idExit
            // 
            this.idExit.CategoryIndex = 0;
            this.idExit.CustomTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.idExit.ID = "idExit";
            this.idExit.Text = "E&xit";
            this.idExit.Click += new System.EventHandler(this.OnExit);
            // 
            // parentBarItem2
            // 
            this.parentBarItem2.CategoryIndex = 1;
            this.parentBarItem2.CustomTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.parentBarItem2.ID = "idEdit";
            this.parentBarItem2.Items.AddRange(new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem[] {
            this.barItem9,
            this.barItem10,
            this.barItem11,
            this.barItem12,
            this.barItem13,
            this.barItem14,
            this.barItem15,
            this.barItem19,
            this.barItem20});
            this.parentBarItem2.SeparatorIndices.AddRange(new int[] {
            2,
            6,
            7});
            this.parentBarItem2.Text = "&Edit";
            // 
            // barItem9
            // 
            this.barItem9.CategoryIndex = 1;
            this.barItem9.CustomTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.barItem9.ID = "idUndo";
            this.barItem9.ImageIndex = 11;
            this.barItem9.ImageList = this.imageList1;
            this.barItem9.Shortcut = System.Windows.Forms.Shortcut.CtrlZ;
            this.barItem9.Text = "&Undo";
            this.barItem9.Tooltip = "Undo";
            this.barItem9.UpdateUI += new System.EventHandler(this.OnUpdateUI);
            this.barItem9.Click += new System.EventHandler(this.OnUndo);
            // 
            // barItem10
            // 
            this.barItem10.CategoryIndex = 1;
            this.barItem10.CustomTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.barItem10.ID = "idRedo";
            this.barItem10.ImageIndex = 12;
            this.barItem10.ImageList = this.imageList1;
            this.barItem10.Shortcut = System.Windows.Forms.Shortcut.CtrlY;
            this.barItem10.Text = "&Redo";
            this.barItem10.Tooltip = "Redo";
            this.barItem10.UpdateUI += new System.EventHandler(this.OnUpdateUI);
            this.barItem10.Click += new System.EventHandler(this.OnRedo);
            // 
            // barItem11
            // 
            this.barItem11.CategoryIndex = 1;
            this.barItem11.CustomTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.barItem11.ID = "idCut";
            this.barItem11.ImageIndex = 4;
            this.barItem11.ImageList = this.imageList1;
            this.barItem11.Shortcut = System.Windows.Forms.Shortcut.CtrlX;
            this.barItem11.Text = "Cu&t";
            this.barItem11.Tooltip = "Cut";
            this.barItem11.UpdateUI += new System.EventHandler(this.OnUpdateUI);
            this.barItem11.Click += new System.EventHandler(this.OnCommandForView);
            // 
            // barItem12
            // 
            this.barItem12.CategoryIndex = 1;
            this.barItem12.CustomTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.barItem12.ID = "idCopy";
            this.barItem12.ImageIndex = 5;
            this.barItem12.ImageList = this.imageList1;
            this.barItem12.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
            this.barItem12.Text = "&Copy";
            this.barItem12.Tooltip = "Copy";
            this.barItem12.UpdateUI += new System.EventHandler(this.OnUpdateUI);
            this.barItem12.Click += new System.EventHandler(this.OnCommandForView);
            // 
            // barItem13
            // 
            this.barItem13.CategoryIndex = 1;
            this.barItem13.CustomTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.barItem13.ID = "idPaste";
            this.barItem13.ImageIndex = 6;
            this.barItem13.ImageList = this.imageList1;
            this.barItem13.Shortcut = System.Windows.Forms.Shortcut.CtrlV;
            this.barItem13.Text = "&Paste";
            this.barItem13.Tooltip = "Paste";
            this.barItem13.UpdateUI += new System.EventHandler(this.OnUpdateUI);
            this.barItem13.Click += new System.EventHandler(this.OnCommandForView);
            // 
            // barItem14
            // 
            this.barItem14.CategoryIndex = 1;
            this.barItem14.CustomTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.barItem14.ID = "idDelete";
            this.barItem14.Shortcut = System.Windows.Forms.Shortcut.Del;
            this.barItem14.Text = "&Delete";
            this.barItem14.UpdateUI += new System.EventHandler(this.OnUpdateUI);
            this.barItem14.Click += new System.EventHandler(this.OnCommandForView);
            // 
            // barItem15
            // 
            this.barItem15.CategoryIndex = 1;
            this.barItem15.CustomTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.barItem15.ID = "idSelectAll";
            this.barItem15.Shortcut = System.Windows.Forms.Shortcut.CtrlA;
            this.barItem15.Text = "Select &All";
            this.barItem15.UpdateUI += new System.EventHandler(this.OnUpdateUI);
            this.barItem15.Click += new System.EventHandler(this.OnCommandForView);
            // 
            // barItem19
            // 
            this.barItem19.CategoryIndex = 1;
            this.barItem19.CustomTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.barItem19.ID = "idFind";
            this.barItem19.Shortcut = System.Windows.Forms.Shortcut.CtrlF;
            this.barItem19.Text = "&Find...";
            this.barItem19.UpdateUI += new System.EventHandler(this.OnUpdateUI);
            this.barItem19.Click += new System.EventHandler(this.OnCommandForView);
            // 
            // barItem20
            // 
            this.barItem20.CategoryIndex = 1;
            this.barItem20.CustomTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.barItem20.ID = "idFindAndReplace";
            this.barItem20.Shortcut = System.Windows.Forms.Shortcut.CtrlR;
            this.barItem20.Text = "Find and &Replace...";
            this.barItem20.UpdateUI += new System.EventHandler(this.OnUpdateUI);
            this.barItem20.Click += new System.EventHandler(this.OnCommandForView);
            // 
            // parentBarItem7
            // 
            this.parentBarItem7.CategoryIndex = 2;
            this.parentBarItem7.CustomTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.parentBarItem7.ID = "idView";
            this.parentBarItem7.Items.AddRange(new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem[] {
            this.barItem26,
            this.barItem27,
            this.barItem29,
            this.barItem28});
            this.parentBarItem7.SeparatorIndices.AddRange(new int[] {
            3});
            this.parentBarItem7.Text = "&View";
            // 
            // barItem26
            // 
            this.barItem26.CategoryIndex = 2;
            this.barItem26.CustomTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.barItem26.ID = "idNetworkWindow";
            this.barItem26.Text = "&Network View";
            this.barItem26.UpdateUI += new System.EventHandler(this.OnUpdateUI);
            this.barItem26.Click += new System.EventHandler(this.OnViewNetworkWindow);
            // 
            // barItem27
            // 
            this.barItem27.CategoryIndex = 2;
            this.barItem27.CustomTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.barItem27.ID = "idMediaMappingWindow";
            this.barItem27.Text = "&Media Mapping View";
            this.barItem27.UpdateUI += new System.EventHandler(this.OnUpdateUI);
            this.barItem27.Click += new System.EventHandler(this.OnViewMediaMapping);
            // 
            // barItem29
            // 
            this.barItem29.CategoryIndex = 2;
            this.barItem29.CustomTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.barItem29.ID = "idMessagesWindow";
            this.barItem29.Text = "&Errors View";
            this.barItem29.UpdateUI += new System.EventHandler(this.OnUpdateUI);
            this.barItem29.Click += new System.EventHandler(this.OnViewMessages);
            // 
            // barItem28
            // 
            this.barItem28.CategoryIndex = 2;
            this.barItem28.CustomTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.barItem28.ID = "idToolBar";
            this.barItem28.Text = "&Toolbar";
            this.barItem28.UpdateUI += new System.EventHandler(this.OnUpdateUI);
            this.barItem28.Click += new System.EventHandler(this.OnViewToolbar);
            // 
            // parentBarItem3
            // 
            this.parentBarItem3.CategoryIndex = 3;
            this.parentBarItem3.CustomTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.parentBarItem3.ID = "idNetwork";
            this.parentBarItem3.Items.AddRange(new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem[] {
            this.barItem18,
            this.barItem16,
            this.barItem17});
            this.parentBarItem3.SeparatorIndices.AddRange(new int[] {
            2});
            this.parentBarItem3.Text = "&Network";
            // 
            // barItem18
            // 
            this.barItem18.CategoryIndex = 3;
            this.barItem18.CustomTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.barItem18.ID = "idProjectManager";
            this.barItem18.ImageIndex = 24;
            this.barItem18.ImageList = this.imageList1;
            this.barItem18.Text = "&Project Manager";
            this.barItem18.Tooltip = "Project Manager";
            this.barItem18.Click += new System.EventHandler(this.OnProjectManager);
            // 
            // barItem16
            // 
            this.barItem16.CategoryIndex = 3;
            this.barItem16.CustomTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.barItem16.ID = "idValidateNetwork";
            this.barItem16.Text = "&Validate Network";
            this.barItem16.Tooltip = "Valdate Network";
            this.barItem16.UpdateUI += new System.EventHandler(this.OnUpdateUI);
            this.barItem16.Click += new System.EventHandler(this.OnValidateNetwork);
            // 
            // barItem17
            // 
            this.barItem17.CategoryIndex = 3;
            this.barItem17.CustomTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.barItem17.ID = "idNetworkProperties";
            this.barItem17.ImageIndex = 20;
            this.barItem17.ImageList = this.imageList1;
            this.barItem17.Text = "&Network Properties...";
            this.barItem17.Tooltip = "Network Properties";
            this.barItem17.UpdateUI += new System.EventHandler(this.OnUpdateUI);
            this.barItem17.Click += new System.EventHandler(this.OnNetworkProperties);
            // 
            // parentBarItem4
            // 
            this.parentBarItem4.CategoryIndex = 4;
            this.parentBarItem4.CustomTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.parentBarItem4.ID = "idStation";
            this.parentBarItem4.Items.AddRange(new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem[] {
            this.barItem2,
            this.barItem3,
            this.barItem6,
            this.barItem4,
            this.barItem5});
            this.parentBarItem4.SeparatorIndices.AddRange(new int[] {
            3});
            this.parentBarItem4.Text = "&RIO";
            // 
            // barItem2
            // 
            this.barItem2.CategoryIndex = 4;
            this.barItem2.CustomTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.barItem2.ID = "idNewStation";
            this.barItem2.ImageIndex = 0;
            this.barItem2.ImageList = this.imageList1;
            this.barItem2.Shortcut = System.Windows.Forms.Shortcut.CtrlN;
            this.barItem2.Text = "&New RIO...";
            this.barItem2.Tooltip = "New RIO";
            this.barItem2.UpdateUI += new System.EventHandler(this.OnUpdateUI);
            this.barItem2.Click += new System.EventHandler(this.OnNewStation);
            // 
            // barItem3
            // 
            this.barItem3.CategoryIndex = 4;
            this.barItem3.CustomTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.barItem3.ID = "idCloneStation";
            this.barItem3.ImageIndex = 5;
            this.barItem3.ImageList = this.imageList1;
            this.barItem3.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
            this.barItem3.Text = "&Clone RIO...";
            this.barItem3.Tooltip = "Clone RIO";
            this.barItem3.UpdateUI += new System.EventHandler(this.OnUpdateUI);
            this.barItem3.Click += new System.EventHandler(this.OnCommandForView);
            // 
            // barItem6
            // 
            this.barItem6.CategoryIndex = 4;
            this.barItem6.CustomTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.barItem6.ID = "idImportRIO";
            this.barItem6.Shortcut = System.Windows.Forms.Shortcut.CtrlI;
            this.barItem6.Text = "&Import RIO...";
            this.barItem6.UpdateUI += new System.EventHandler(this.OnUpdateUI);
            this.barItem6.Click += new System.EventHandler(this.OnImportRIO);
            // 
            // barItem4
            // 
            this.barItem4.CategoryIndex = 4;
            this.barItem4.CustomTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.barItem4.ID = "idDeviceConfigurator";
            this.barItem4.ImageIndex = 19;
            this.barItem4.ImageList = this.imageList1;
            this.barItem4.Shortcut = System.Windows.Forms.Shortcut.CtrlD;
            this.barItem4.Text = "&Device Configurator";
            this.barItem4.Tooltip = "Open Device Configurator";
            this.barItem4.UpdateUI += new System.EventHandler(this.OnUpdateUI);
            this.barItem4.Click += new System.EventHandler(this.OnCommandForView);
            // 
            // barItem5
            // 
            this.barItem5.CategoryIndex = 4;
            this.barItem5.CustomTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.barItem5.ID = "idStationProperties";
            this.barItem5.ImageIndex = 20;
            this.barItem5.ImageList = this.imageList1;
            this.barItem5.Shortcut = System.Windows.Forms.Shortcut.AltBksp;
            this.barItem5.ShortcutText = "Alt+Enter";
            this.barItem5.Text = "RIO &Properties...";
            this.barItem5.Tooltip = "RIO Properties";
            this.barItem5.UpdateUI += new System.EventHandler(this.OnUpdateUI);
            this.barItem5.Click += new System.EventHandler(this.OnCommandForView);
            // 
            // idTools
            // 
            this.idTools.CategoryIndex = 5;
            this.idTools.CustomTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.idTools.ID = "idTools";
            this.idTools.Items.AddRange(new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem[] {
            this.idRenumberIPAddresses,
            this.idRenumberMasterAddresses,
            this.idRenumberSlaveAddresses,
            this.idRenumberIDs,
            this.idRenameMasterSymbols,
            this.barItem1,
            this.barItem7,
            this.idTransferRateOverview,
            this.idDefaultConfiguration});
            this.idTools.SeparatorIndices.AddRange(new int[] {
            4,
            7,
            8});
            this.idTools.Text = "&Tools";
            // 
            // idRenumberIPAddresses
            // 
            this.idRenumberIPAddresses.CategoryIndex = 5;
            this.idRenumberIPAddresses.CustomTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.idRenumberIPAddresses.ID = "idRenumberIPAddresses";
            this.idRenumberIPAddresses.Text = "Renumber IP &Addresses...";
            this.idRenumberIPAddresses.UpdateUI += new System.EventHandler(this.OnUpdateUI);
            this.idRenumberIPAddresses.Click += new System.EventHandler(this.OnRenumberIPAddresses);
            // 
            // idRenumberMasterAddresses
            // 
            this.idRenumberMasterAddresses.CategoryIndex = 5;
            this.idRenumberMasterAddresses.CustomTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.idRenumberMasterAddresses.ID = "idRenumberMasterAddresses";
            this.idRenumberMasterAddresses.Text = "Renumber &Manager Media Addresses...";
            this.idRenumberMasterAddresses.UpdateUI += new System.EventHandler(this.OnUpdateUI);
            this.idRenumberMasterAddresses.Click += new System.EventHandler(this.OnRenumberMasterAddresses);
            // 
            // idRenumberSlaveAddresses
            // 
            this.idRenumberSlaveAddresses.CategoryIndex = 5;
            this.idRenumberSlaveAddresses.CustomTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.idRenumberSlaveAddresses.ID = "idRenumberSlaveAddresses";
            this.idRenumberSlaveAddresses.Text = "Renumber &RIO Data Transfer Addresses...";
            this.idRenumberSlaveAddresses.UpdateUI += new System.EventHandler(this.OnUpdateUI);
            this.idRenumberSlaveAddresses.Click += new System.EventHandler(this.OnRenumberDataTransferAddresses);
            // 
            // idRenumberIDs
            // 
            this.idRenumberIDs.CategoryIndex = 5;
            this.idRenumberIDs.CustomTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.idRenumberIDs.ID = "idRenumberIDs";
            this.idRenumberIDs.Text = "Renumber &IDs...";
            this.idRenumberIDs.UpdateUI += new System.EventHandler(this.OnUpdateUI);
            this.idRenumberIDs.Click += new System.EventHandler(this.OnRenumberIDs);
            // 
            // idRenameMasterSymbols
            // 
            this.idRenameMasterSymbols.CategoryIndex = 5;
            this.idRenameMasterSymbols.CustomTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.idRenameMasterSymbols.ID = "idRenameMasterSymbols";
            this.idRenameMasterSymbols.Text = "&Rename Manager Symbols...";
            this.idRenameMasterSymbols.UpdateUI += new System.EventHandler(this.OnUpdateUI);
            this.idRenameMasterSymbols.Click += new System.EventHandler(this.OnRenameMasterSymbols);
            // 
            // barItem1
            // 
            this.barItem1.CategoryIndex = 5;
            this.barItem1.CustomTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.barItem1.ID = "idRenameSlaveSymbols";
            this.barItem1.Text = "Re&name RIO Symbols...";
            this.barItem1.UpdateUI += new System.EventHandler(this.OnUpdateUI);
            this.barItem1.Click += new System.EventHandler(this.OnCommandForView);
            // 
            // barItem7
            // 
            this.barItem7.CategoryIndex = 5;
            this.barItem7.CustomTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.barItem7.ID = "idSymbolTagNames";
            this.barItem7.Shortcut = System.Windows.Forms.Shortcut.CtrlE;
            this.barItem7.Text = "Symbol Tag &Names...";
            this.barItem7.UpdateUI += new System.EventHandler(this.OnUpdateUI);
            this.barItem7.Click += new System.EventHandler(this.OnCommandForView);
            // 
            // idTransferRateOverview
            // 
            this.idTransferRateOverview.CategoryIndex = 5;
            this.idTransferRateOverview.CustomTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.idTransferRateOverview.ID = "idTransferRateOverview";
            this.idTransferRateOverview.Text = "&Transfer Rates Overview...";
            this.idTransferRateOverview.UpdateUI += new System.EventHandler(this.OnUpdateUI);
            this.idTransferRateOverview.Click += new System.EventHandler(this.OnTransferRatesOverview);
            // 
            // idDefaultConfiguration
            // 
            this.idDefaultConfiguration.CategoryIndex = 5;
            this.idDefaultConfiguration.CustomTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.idDefaultConfiguration.ID = "idDefaultConfiguration";
            this.idDefaultConfiguration.Text = "Default RIO &Configuration";
            this.idDefaultConfiguration.Click += new System.EventHandler(this.OnDefaultConfiguration);
            // 
            // parentBarItem6
            // 
            this.parentBarItem6.CategoryIndex = 6;
            this.parentBarItem6.CustomTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.parentBarItem6.ID = "idHelp";
            this.parentBarItem6.Items.AddRange(new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem[] {
            this.barItem24,
            this.barItem25});
            this.parentBarItem6.SeparatorIndices.AddRange(new int[] {
            1});
            this.parentBarItem6.Text = "&Help";
            this.parentBarItem6.UpdateUIMFCStyle = true;
            // 
            // barItem24
            // 
            this.barItem24.CategoryIndex = 6;
            this.barItem24.CustomTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.barItem24.ID = "idHelpContents";
            this.barItem24.Text = "&Help Introduction";
            this.barItem24.Click += new System.EventHandler(this.OnHelpContents);
            // 
            // barItem25
            // 
            this.barItem25.CategoryIndex = 6;
            this.barItem25.CustomTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.barItem25.ID = "idAbout";
            this.barItem25.Text = "&About S-RIO";
            this.barItem25.Click += new System.EventHandler(this.OnAbout);
            // 
            // bar2
            // 
            this.bar2.AllowCustomizing = false;
            this.bar2.BarName = "MainToolbar";
            this.bar2.BarStyle = Syncfusion.Windows.Forms.Tools.XPMenus.BarStyle.Visible | Syncfusion.Windows.Forms.Tools.XPMenus.BarStyle.DrawDragBorder;
            this.bar2.Caption = "S-RIO Toolbar";
            this.bar2.Items.AddRange(new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem[] {
            this.barItem2,
            this.barItem3,
            this.idSaveMediaMapping,
            this.barItem11,
            this.barItem12,
            this.barItem13,
            this.barItem9,
            this.barItem10,
            this.barItem5,
            this.barItem4,
            this.barItem18});
            this.bar2.Manager = this.mainFrameBarManager1;
            this.bar2.SeparatorIndices.AddRange(new int[] {
            3,
            6,
            8});
            // 
            // idOptions
            // 
            this.idOptions.CategoryIndex = 5;
            this.idOptions.CustomTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.idOptions.ID = "idOptions";
            this.idOptions.Text = "&Options...";
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(742, 478);
            this.Controls.Add(this.statusStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(330, 330);
            this.Name = "MainForm";
            this.Text = "Lanverex RIO Network Configurator";
            this.Load += new System.EventHandler(this.OnMainFormLoad);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnMainFormClosing);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.OnHelpRequested);
            ((System.ComponentModel.ISupportInitialize)(this.dockingManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mainFrameBarManager1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

    }
}
