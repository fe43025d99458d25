/*
 * Edits a configuration project in a main window: the left tree holds device nodes with object
 * nodes beneath them, each Tag pointing at a model element in pcd3Config.DeviceList, and selecting
 * a node makes UpdateProps list that element's properties. OpenProject imports a file and rebuilds
 * the tree, and SaveProject writes it back together with EDE and text exports. Edits call
 * SetPrjModified, whose flag drives the title asterisk and the save prompts. A hidden message
 * window lets the host environment ask about unsaved changes, request saves and deliver compiler
 * messages, which SetMessage parses to select the faulty element. Dialogs due during Load are
 * deferred through timWait4Load and w4wFor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Text;
using GalraRo.Components;
using LanverexDockingClient;
using ElveRo.PG5;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Threading;
using Lanverex_LtqSpmLib;
using DrataVan;


namespace GalraRo
{
    public class frmPCD3Main : System.Windows.Forms.Form
    {
        #region Variablendefinition

        #region Controls

        /// <summary>
        /// Right pane. A row's Tag is the PCD3Property it shows, except for the client description
        /// rows, whose Tag is the PCD3Device or PCD3Object itself; the edit, delete and
        /// context-menu handlers tell the two kinds apart by that Tag.
        /// </summary>
        private System.Windows.Forms.ListView lv_Properties;
        private System.Windows.Forms.ToolBar tb_Main;
        /// <summary>
        /// Left pane with two levels: root nodes carry a PCD3Device in Tag and their children a
        /// PCD3Object. Node texts come from BuildNodeName and are ordered by the NodeSorter
        /// installed in Load.
        /// </summary>
        private GalraRo.Components.SortingTreeView tv_Device;
        private System.Windows.Forms.ImageList il_Toolbar;
        private System.Windows.Forms.ToolBarButton tb_Open;
        private System.Windows.Forms.ToolBarButton tb_New;
        private System.Windows.Forms.ToolBarButton tb_Save;
        private System.Windows.Forms.ToolBarButton tb_Help;
        private System.Windows.Forms.StatusBar stBar;
        private System.Windows.Forms.MainMenu mm_PCD3Config;
        private System.Windows.Forms.MenuItem mi_Project;
        private System.Windows.Forms.MenuItem mi_New;
        private System.Windows.Forms.MenuItem mi_Open;
        private System.Windows.Forms.MenuItem mi_Save;
        private System.Windows.Forms.MenuItem mi_Close;
        private System.Windows.Forms.MenuItem mi_View;
        private System.Windows.Forms.MenuItem mi_Help;
        private System.Windows.Forms.MenuItem mi_Info;
        private System.Windows.Forms.Splitter spl_Vertical;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MenuItem mi_Device_New;
        private System.Windows.Forms.MenuItem mi_Object_New;
        private System.Windows.Forms.MenuItem mi_Compile;
        private System.Windows.Forms.MenuItem mi_Seperator_001;
        private System.Windows.Forms.MenuItem mi_Seperator_002;
        private System.Windows.Forms.MenuItem mi_Seperator_003;
        private System.Windows.Forms.ImageList il_Device;
        private System.Windows.Forms.ColumnHeader ch_Name;
        private System.Windows.Forms.ColumnHeader ch_Value;
        /// <summary>
        /// Left status panel: the number of objects when a device is selected, or the number of
        /// properties when an object is selected. It is cleared when nothing is selected.
        /// </summary>
        private System.Windows.Forms.StatusBarPanel sb_ObjCount;
        /// <summary>
        /// Owner-drawn panel for status and compiler messages, painted by stBar_DrawItem.
        /// SetMessage sets its text and its tooltip together.
        /// </summary>
        private System.Windows.Forms.StatusBarPanel sb_Info;
        private System.Windows.Forms.ImageList il_Property;
        private System.Windows.Forms.ContextMenu cm_RightSide;
        private System.Windows.Forms.MenuItem mc_Right_Prop;
        private System.Windows.Forms.ContextMenu cm_LeftSide;
        private System.Windows.Forms.MenuItem mc_Left_NewDev;
        private System.Windows.Forms.MenuItem mc_Left_Del;
        private System.Windows.Forms.MenuItem mc_Left_Edit;
        private System.Windows.Forms.MenuItem mc_Left_NewObj;
        private System.Windows.Forms.MenuItem mi_Edit;
        private System.Windows.Forms.MenuItem mi_Seperator_009;
        private System.Windows.Forms.MenuItem mi_Seperator_010;
        private System.Windows.Forms.MenuItem mi_Seperator_012;
        private System.Windows.Forms.MenuItem mi_DevObj_Del;
        private System.Windows.Forms.MenuItem mi_DevObj_Prop;
        private System.Windows.Forms.MenuItem mi_Sort_TV;
        private System.Windows.Forms.MenuItem mi_Expand;
        private System.Windows.Forms.MenuItem mi_Expand_All;
        private System.Windows.Forms.MenuItem mi_Expand_Node;
        private System.Windows.Forms.MenuItem mi_Collapse;
        private System.Windows.Forms.MenuItem mi_Collapse_All;
        private System.Windows.Forms.MenuItem mi_Collapse_Node;
        private System.Windows.Forms.MenuItem mi_Left_View;
        private System.Windows.Forms.MenuItem mi_Left_Expand;
        private System.Windows.Forms.MenuItem mi_Left_Expand_All;
        private System.Windows.Forms.MenuItem mi_Left_Expand_Node;
        private System.Windows.Forms.MenuItem mi_Left_Collapse;
        private System.Windows.Forms.MenuItem mi_Left_Collapse_All;
        private System.Windows.Forms.MenuItem mi_Left_Collapse_Node;
        private System.Windows.Forms.MenuItem mi_Mask_New;
        private System.Windows.Forms.MenuItem mi_Seperator_008;
        private System.Windows.Forms.MenuItem mi_Left_NewMask;
        private System.Windows.Forms.MenuItem mi_Seperator_005;
        private System.Windows.Forms.ToolBarButton tb_Seperator_001;
        private System.Windows.Forms.ToolBarButton tb_NewDev;
        private System.Windows.Forms.ToolBarButton tb_NewObj;
        private System.Windows.Forms.ToolBarButton tb_Seperator_002;
        private System.Windows.Forms.ToolBarButton tb_DelElem;
        /// <summary>
        /// Project files use the .bnt extension; saveDlgPrj uses the same filter.
        /// </summary>
        private System.Windows.Forms.OpenFileDialog openDlgPrj;
        private System.Windows.Forms.MenuItem mi_LogFile;
        private System.Windows.Forms.MenuItem menuItem6;
        private System.Windows.Forms.SaveFileDialog saveDlgPrj;
        private System.Windows.Forms.MenuItem mi_Seperator_0035;
        private System.Windows.Forms.MenuItem mi_Config;
        private System.Windows.Forms.MenuItem mi_General;
        private System.Windows.Forms.MenuItem menuItem7;
        private System.Windows.Forms.MenuItem menuItem8;
        private System.Windows.Forms.MenuItem menuItem9;
        private System.Windows.Forms.MenuItem mi_Datalink;
        private System.Windows.Forms.ToolBarButton tb_Config;
        private System.Windows.Forms.ToolBarButton tb_Datalink;
        private System.Windows.Forms.ToolBarButton tb_Seperator_003;
        private System.Windows.Forms.ToolBarButton tb_Filter;
        private System.Windows.Forms.ToolBarButton tb_Seperator_004;
        private System.Windows.Forms.MenuItem mi_Filter;
        private System.Windows.Forms.MenuItem mi_SortByType;
        private System.Windows.Forms.MenuItem mi_SortByName;
        private System.Windows.Forms.MenuItem mi_Left_Sort;
        private System.Windows.Forms.MenuItem mi_Import;
        private System.Windows.Forms.MenuItem mi_ImportEde;
        private System.Windows.Forms.OpenFileDialog openDlgEde;
        private System.Windows.Forms.ToolBarButton tb_Ede;
        private System.Windows.Forms.ToolBarButton tb_Seperator_005;
        private System.Windows.Forms.OpenFileDialog openDlgEdeState;
        private System.Windows.Forms.MenuItem cm_Right_Del;
        private System.Windows.Forms.MenuItem mi_ShowHelp;
        private System.Windows.Forms.MenuItem mi_Export;
        private System.Windows.Forms.MenuItem mi_ExportCsv;
        private System.Windows.Forms.MenuItem mi_Import_Csv;
        /// <summary>
        /// A System.Timers.Timer rather than a Forms timer. Its SynchronizingObject is this form,
        /// so Elapsed is raised on the UI thread; it is only enabled to run one deferred dialog
        /// after Load.
        /// </summary>
        private System.Timers.Timer timWait4Load;
        private System.Windows.Forms.ToolBarButton tbUplMerge;
        private System.Windows.Forms.MenuItem mi_UplMerge;
        private System.Windows.Forms.ColumnHeader ch_Flags;
        private System.Windows.Forms.MenuItem mi_ExportExcel;
        private System.Windows.Forms.MenuItem mi_ImportExcel;
        private System.Windows.Forms.MenuItem mi_SaveAs;

        #endregion

        #region Other variables

        /// <summary>
        /// Subscribed in the constructor and unsubscribed in the Closing handler once closing is
        /// confirmed. WndProc hands window-position and docking messages to it.
        /// </summary>
        protected DesktopDockingClient m_desktopDockingClient = null;

        /// <summary>
        /// Created last in the constructor, after tv_Device exists, and saved in the Closing
        /// handler.
        /// </summary>
        readonly DialogSettings dlgSettings;

        /// <summary>
        /// Set at the very end of Load, so it stays false if a startup step closed the form.
        /// OpenProject and SetMessage check it to choose between opening a dialog at once or
        /// through the timer.
        /// </summary>
        private bool bLoad = false;

        /// <summary>
        /// Guards timWait4Load_Elapsed so that the deferred action runs once, even if a further
        /// tick arrives.
        /// </summary>
        private bool bDone = false;

        /// <summary>
        /// Set on the first shutdown message from the host, so repeated messages do not call Close
        /// again.
        /// </summary>
        private bool _IsClosing;

        /// <summary>
        /// Hidden window that talks to the host environment. StartMessageForm creates it in the
        /// constructor, before Load calls OpenProject, which notifies it.
        /// </summary>
        private ReceivePg5V2Messages _mess;

        /// <summary>
        /// Waits on a background thread until a forwarded command line has been handled, then shows
        /// the compiler message that arrived in the meantime.
        /// </summary>
        private BackgroundWorker _errMsgWork;

        /// <summary>
        /// True only while CommandLine_ReceivedMessage runs on the UI thread; its finally block
        /// resets it. mess_ErrorMsg and the worker read it.
        /// </summary>
        private bool _isCommandLineActive;

        #endregion

        #region Attribute

        /// <summary>
        /// Holds the device list, paths, mode flags and project file name. Dialogs receive this
        /// same instance, so their changes land directly in the model.
        /// </summary>
        internal PCD3Config pcd3Config = new PCD3Config();
        public object selObj = null;
        /// <summary>
        /// In this form it is only assigned through SetPrjModified, which also refreshes the title.
        /// PerformSaveProject reads it after SaveProject to tell whether the save went through.
        /// </summary>
        public bool bPrjModified = false;
        /// <summary>
        /// Taken from the file's read-only attribute in OpenProject and SaveProject. It adds "
        /// (Read-Only)" to the title and makes PerformSaveProject use Save As.
        /// </summary>
        public bool bPrjReadOnly = false;
        /// <summary>
        /// Last compiler message, from /ERROR= on a command line or from the host. It is shown
        /// again for properties without their own message and on a double-click of the info panel;
        /// save, open and new clear it.
        /// </summary>
        private string sCompiler = "";
        /// <summary>
        /// Set by PanelClick when the info panel was clicked, and consumed by the following
        /// DoubleClick.
        /// </summary>
        private bool bsb_Info_Clicked = false;
        /// <summary>
        /// Created on first use in ShowHelp and then kept as the owner of the help window.
        /// </summary>
        private System.Windows.Forms.Form helpHiddenForm = null;
        /// <summary>
        /// The four drawing objects below are used only by stBar_DrawItem and are released in
        /// Dispose.
        /// </summary>
        private Pen penRed = new Pen(Color.Red);
        private SolidBrush brYellowFontBrush = new SolidBrush(Color.Yellow);
        private SolidBrush brNormalFontBrush = new SolidBrush(SystemColors.MenuText);
        private SolidBrush brRedBackground = new SolidBrush(Color.Red);
        /// <summary>
        /// Static log window shared by the whole form. It is created in the constructor before the
        /// arguments are read, because /LOG switches it on.
        /// </summary>
        public static frmOutputLog OutputLog = null;
        /// <summary>
        /// Configuration file name. Load appends it directly to pcd3Config.AppPath.
        /// </summary>
        private static string CONFIGFILE = "GalraRo_PG5_2_0.bnp";

        /// <summary>
        /// Which action timWait4Load_Elapsed runs once Load has finished: nothing, the datalink
        /// dialog, or a new device with the server role forced.
        /// </summary>
        private enum Wait4What
        { None, DataLink, NewDev }
        private Wait4What w4wFor = Wait4What.None;

        /// <summary>
        /// Node under the last right click in the tree. When it is null, tree commands use
        /// tv_Device.SelectedNode. Handlers reset it to null so a later keyboard or menu command
        /// does not reuse a stale node.
        /// </summary>
        private TreeNode leftSelectedNode = null;

        #endregion

        #endregion

        #region Konstruktor/Destruktor

        /// <summary>
        /// Builds the form, subscribes to desktop docking, starts the hidden message window for the
        /// host environment, reads the command line and restores the saved window layout.
        /// </summary>
        public frmPCD3Main(string[] args)
        {
            // Must run first: everything below uses the controls it creates, such as stBar and
            // mi_LogFile.
            InitializeComponent();

            m_desktopDockingClient = new DesktopDockingClient();
            // The name passed here identifies this window to the docking manager.
            m_desktopDockingClient.Subscribe(this, "GalraRo_PG5_2_0");

            // Started before the command line is read, so the host can reach this instance through
            // the hidden window from the start.
            StartMessageForm();

            // Needed because sb_Info has the OwnerDraw style and shows nothing without this
            // handler.
            stBar.DrawItem += new StatusBarDrawItemEventHandler(stBar_DrawItem);

            OutputLog = new frmOutputLog();
            // Messages raised anywhere through DebugMessage end up in the log window.
            DebugMessage.Message += new SendDebugMessageDel(onSendDebugMessage);
            SystemTools.ToFlatStyle(this.Controls);

            // Get command line arguments
            // Structure:
            // >SBACnetPg5 "Prj-File" "CPU-Path" [/SHOW /LOG /PREEDIT /EDIT "device,object,property"] /ERROR="Compiler Message"
            for (int i = 0; i < args.Length; i++)
            {
                // Arguments are read by position: index 0 is the project file, index 1 is the
                // cpu.xml path, and every later argument is a switch.
                switch (i)
                {
                    case 0:
                        // Project filename with path
                        pcd3Config.sPrjFile = args[i];
                    break;

                    case 1:
                        // cpu.xml path
                        pcd3Config.sCPUPath = args[i];
                    break;

                    default:
                        // Switches are matched by prefix. /ERROR= and /PREEDIT must be upper case,
                        // while /LOG is compared after ToUpper and so accepts any case.
                        string sparam = args[i].Trim();
                        if (sparam.StartsWith("/PREEDIT"))
                        {
                        }
                        else if (sparam.StartsWith("/ERROR="))
                        {
                            if (pcd3Config.sPrjFile != "")
                            {
                                // "/ERROR=" is 7 characters long, so the rest is the compiler
                                // message without its surrounding quotes. For example,
                                // /ERROR="Error:x" gives Error:x. The message is kept only when a
                                // project file was given.
                                sCompiler = sparam.Substring(7, sparam.Length - 7).Trim('"');
                            }
                        }
                        else if (sparam.ToUpper().StartsWith("/LOG"))
                        {
                            // Don't print commandline to log file, programming environment builds the line dynamically!
                            mi_LogFile.Visible = true;
                            OutputLog.Disabled = false;
                        }
                    break;
                }
            }

            // The log records the executable and then each argument on its own line, so the host's
            // call can be checked when /LOG is active.
            OutputLog.Add(string.Format("Starting {0}\n", System.Windows.Forms.Application.ExecutablePath), Color.Blue);
            OutputLog.Add("Command line:\n", Color.Blue);
            OutputLog.AddLines(args, Color.Blue);
            OutputLog.Add("\n");

            // The server preset path must be set before Load, because Load copies presets into it
            // and creates it.
            SetServerPresetPath();
            // Starts unmodified, which also sets the first window title and enables Save.
            SetPrjModified(false);

            // Restores size, position and tree width from the user ini file. This must run after
            // InitializeComponent, because it sets tv_Device.Width.
            dlgSettings = new DialogSettings(this);

        }

        protected override void Dispose(bool disposing)
        {
            // components owns the image lists and the main menu created in InitializeComponent, so
            // they are disposed with it.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // The pens and brushes are owned by this form and are released whether or not
            // disposing is true.
            penRed.Dispose();
            brYellowFontBrush.Dispose();
            brNormalFontBrush.Dispose();
            brRedBackground.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Current tree sort mode. The click handlers keep the two sort menu entries mutually
        /// exclusive, so false here means sorting by type.
        /// </summary>
        public bool SortByName
        {
            get { return mi_SortByName.Checked; }
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer layout. Several entries share handlers: the list's Properties entry runs
        /// lv_Properties_DoubleClick, both Delete entries and the Del key run mi_DevObj_Del_Click,
        /// and a double-click on the tree runs mi_DevObj_Prop_Click. The toolbar has a single
        /// ButtonClick handler that dispatches by button. Compile, Save As, General, the Templates
        /// submenu, EXCEL import and LogFile start hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPCD3Main));
            this.lv_Properties = new System.Windows.Forms.ListView();
            this.ch_Name = new System.Windows.Forms.ColumnHeader();
            this.ch_Value = new System.Windows.Forms.ColumnHeader();
            this.ch_Flags = new System.Windows.Forms.ColumnHeader();
            this.cm_RightSide = new System.Windows.Forms.ContextMenu();
            this.mc_Right_Prop = new System.Windows.Forms.MenuItem();
            this.cm_Right_Del = new System.Windows.Forms.MenuItem();
            this.il_Property = new System.Windows.Forms.ImageList(this.components);
            this.tb_Main = new System.Windows.Forms.ToolBar();
            this.tb_New = new System.Windows.Forms.ToolBarButton();
            this.tb_Open = new System.Windows.Forms.ToolBarButton();
            this.tb_Save = new System.Windows.Forms.ToolBarButton();
            this.tb_Seperator_001 = new System.Windows.Forms.ToolBarButton();
            this.tbUplMerge = new System.Windows.Forms.ToolBarButton();
            this.tb_Ede = new System.Windows.Forms.ToolBarButton();
            this.tb_Seperator_002 = new System.Windows.Forms.ToolBarButton();
            this.tb_NewDev = new System.Windows.Forms.ToolBarButton();
            this.tb_NewObj = new System.Windows.Forms.ToolBarButton();
            this.tb_DelElem = new System.Windows.Forms.ToolBarButton();
            this.tb_Seperator_003 = new System.Windows.Forms.ToolBarButton();
            this.tb_Filter = new System.Windows.Forms.ToolBarButton();
            this.tb_Seperator_004 = new System.Windows.Forms.ToolBarButton();
            this.tb_Datalink = new System.Windows.Forms.ToolBarButton();
            this.tb_Config = new System.Windows.Forms.ToolBarButton();
            this.tb_Seperator_005 = new System.Windows.Forms.ToolBarButton();
            this.tb_Help = new System.Windows.Forms.ToolBarButton();
            this.il_Toolbar = new System.Windows.Forms.ImageList(this.components);
            this.stBar = new System.Windows.Forms.StatusBar();
            this.sb_ObjCount = new System.Windows.Forms.StatusBarPanel();
            this.sb_Info = new System.Windows.Forms.StatusBarPanel();
            this.cm_LeftSide = new System.Windows.Forms.ContextMenu();
            this.mc_Left_NewDev = new System.Windows.Forms.MenuItem();
            this.mc_Left_NewObj = new System.Windows.Forms.MenuItem();
            this.mi_Seperator_010 = new System.Windows.Forms.MenuItem();
            this.mi_Left_NewMask = new System.Windows.Forms.MenuItem();
            this.mi_Seperator_005 = new System.Windows.Forms.MenuItem();
            this.mc_Left_Del = new System.Windows.Forms.MenuItem();
            this.mi_Seperator_012 = new System.Windows.Forms.MenuItem();
            this.mi_Left_View = new System.Windows.Forms.MenuItem();
            this.mi_Left_Sort = new System.Windows.Forms.MenuItem();
            this.mi_Left_Expand = new System.Windows.Forms.MenuItem();
            this.mi_Left_Expand_All = new System.Windows.Forms.MenuItem();
            this.mi_Left_Expand_Node = new System.Windows.Forms.MenuItem();
            this.mi_Left_Collapse = new System.Windows.Forms.MenuItem();
            this.mi_Left_Collapse_All = new System.Windows.Forms.MenuItem();
            this.mi_Left_Collapse_Node = new System.Windows.Forms.MenuItem();
            this.mc_Left_Edit = new System.Windows.Forms.MenuItem();
            this.il_Device = new System.Windows.Forms.ImageList(this.components);
            this.spl_Vertical = new System.Windows.Forms.Splitter();
            this.mm_PCD3Config = new System.Windows.Forms.MainMenu(this.components);
            this.mi_Project = new System.Windows.Forms.MenuItem();
            this.mi_New = new System.Windows.Forms.MenuItem();
            this.mi_Open = new System.Windows.Forms.MenuItem();
            this.mi_Save = new System.Windows.Forms.MenuItem();
            this.mi_SaveAs = new System.Windows.Forms.MenuItem();
            this.mi_Seperator_001 = new System.Windows.Forms.MenuItem();
            this.mi_UplMerge = new System.Windows.Forms.MenuItem();
            this.mi_Compile = new System.Windows.Forms.MenuItem();
            this.mi_Seperator_002 = new System.Windows.Forms.MenuItem();
            this.mi_Import = new System.Windows.Forms.MenuItem();
            this.mi_ImportEde = new System.Windows.Forms.MenuItem();
            this.menuItem7 = new System.Windows.Forms.MenuItem();
            this.menuItem8 = new System.Windows.Forms.MenuItem();
            this.menuItem9 = new System.Windows.Forms.MenuItem();
            this.mi_Import_Csv = new System.Windows.Forms.MenuItem();
            this.mi_ImportExcel = new System.Windows.Forms.MenuItem();
            this.mi_Export = new System.Windows.Forms.MenuItem();
            this.mi_ExportCsv = new System.Windows.Forms.MenuItem();
            this.mi_ExportExcel = new System.Windows.Forms.MenuItem();
            this.menuItem6 = new System.Windows.Forms.MenuItem();
            this.mi_Close = new System.Windows.Forms.MenuItem();
            this.mi_Edit = new System.Windows.Forms.MenuItem();
            this.mi_Device_New = new System.Windows.Forms.MenuItem();
            this.mi_Object_New = new System.Windows.Forms.MenuItem();
            this.mi_Seperator_003 = new System.Windows.Forms.MenuItem();
            this.mi_Mask_New = new System.Windows.Forms.MenuItem();
            this.mi_Seperator_008 = new System.Windows.Forms.MenuItem();
            this.mi_DevObj_Del = new System.Windows.Forms.MenuItem();
            this.mi_Seperator_009 = new System.Windows.Forms.MenuItem();
            this.mi_DevObj_Prop = new System.Windows.Forms.MenuItem();
            this.mi_Config = new System.Windows.Forms.MenuItem();
            this.mi_General = new System.Windows.Forms.MenuItem();
            this.mi_Seperator_0035 = new System.Windows.Forms.MenuItem();
            this.mi_Datalink = new System.Windows.Forms.MenuItem();
            this.mi_View = new System.Windows.Forms.MenuItem();
            this.mi_Sort_TV = new System.Windows.Forms.MenuItem();
            this.mi_SortByType = new System.Windows.Forms.MenuItem();
            this.mi_SortByName = new System.Windows.Forms.MenuItem();
            this.mi_Filter = new System.Windows.Forms.MenuItem();
            this.mi_Expand = new System.Windows.Forms.MenuItem();
            this.mi_Expand_All = new System.Windows.Forms.MenuItem();
            this.mi_Expand_Node = new System.Windows.Forms.MenuItem();
            this.mi_Collapse = new System.Windows.Forms.MenuItem();
            this.mi_Collapse_All = new System.Windows.Forms.MenuItem();
            this.mi_Collapse_Node = new System.Windows.Forms.MenuItem();
            this.mi_LogFile = new System.Windows.Forms.MenuItem();
            this.mi_Help = new System.Windows.Forms.MenuItem();
            this.mi_ShowHelp = new System.Windows.Forms.MenuItem();
            this.mi_Info = new System.Windows.Forms.MenuItem();
            this.openDlgPrj = new System.Windows.Forms.OpenFileDialog();
            this.saveDlgPrj = new System.Windows.Forms.SaveFileDialog();
            this.openDlgEde = new System.Windows.Forms.OpenFileDialog();
            this.openDlgEdeState = new System.Windows.Forms.OpenFileDialog();
            this.timWait4Load = new System.Timers.Timer();
            this.tv_Device = new GalraRo.Components.SortingTreeView();
            ((System.ComponentModel.ISupportInitialize)(this.sb_ObjCount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sb_Info)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.timWait4Load)).BeginInit();
            this.SuspendLayout();
            // 
            // lv_Properties
            // 
            this.lv_Properties.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ch_Name,
            this.ch_Value,
            this.ch_Flags});
            this.lv_Properties.ContextMenu = this.cm_RightSide;
            this.lv_Properties.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lv_Properties.FullRowSelect = true;
            this.lv_Properties.GridLines = true;
            this.lv_Properties.HideSelection = false;
            this.lv_Properties.Location = new System.Drawing.Point(216, 28);
            this.lv_Properties.Name = "lv_Properties";
            this.lv_Properties.Size = new System.Drawing.Size(568, 270);
            this.lv_Properties.SmallImageList = this.il_Property;
            this.lv_Properties.TabIndex = 0;
            this.lv_Properties.UseCompatibleStateImageBehavior = false;
            this.lv_Properties.View = System.Windows.Forms.View.Details;
            this.lv_Properties.SelectedIndexChanged += new System.EventHandler(this.lv_Properties_SelectedIndexChanged);
            this.lv_Properties.DoubleClick += new System.EventHandler(this.lv_Properties_DoubleClick);
            this.lv_Properties.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lv_Properties_ColumnClick);
            this.lv_Properties.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lv_Properties_MouseDown);
            // 
            // ch_Name
            // 
            this.ch_Name.Text = "Name";
            this.ch_Name.Width = 186;
            // 
            // ch_Value
            // 
            this.ch_Value.Text = "Value/Link";
            this.ch_Value.Width = 286;
            // 
            // ch_Flags
            // 
            this.ch_Flags.Text = "Flags";
            this.ch_Flags.Width = 93;
            // 
            // cm_RightSide
            // 
            this.cm_RightSide.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mc_Right_Prop,
            this.cm_Right_Del});
            // 
            // mc_Right_Prop
            // 
            this.mc_Right_Prop.Index = 0;
            this.mc_Right_Prop.Text = "Properties";
            this.mc_Right_Prop.Click += new System.EventHandler(this.lv_Properties_DoubleClick);
            // 
            // cm_Right_Del
            // 
            this.cm_Right_Del.Index = 1;
            this.cm_Right_Del.Text = "Delete";
            this.cm_Right_Del.Click += new System.EventHandler(this.mi_DevObj_Del_Click);
            // 
            // il_Property
            // 
            this.il_Property.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("il_Property.ImageStream")));
            this.il_Property.TransparentColor = System.Drawing.Color.Transparent;
            this.il_Property.Images.SetKeyName(0, "");
            // 
            // tb_Main
            // 
            this.tb_Main.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.tb_Main.AutoSize = false;
            this.tb_Main.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.tb_New,
            this.tb_Open,
            this.tb_Save,
            this.tb_Seperator_001,
            this.tbUplMerge,
            this.tb_Ede,
            this.tb_Seperator_002,
            this.tb_NewDev,
            this.tb_NewObj,
            this.tb_DelElem,
            this.tb_Seperator_003,
            this.tb_Filter,
            this.tb_Seperator_004,
            this.tb_Datalink,
            this.tb_Config,
            this.tb_Seperator_005,
            this.tb_Help});
            this.tb_Main.ButtonSize = new System.Drawing.Size(23, 22);
            this.tb_Main.Cursor = System.Windows.Forms.Cursors.Default;
            this.tb_Main.DropDownArrows = true;
            this.tb_Main.ImageList = this.il_Toolbar;
            this.tb_Main.Location = new System.Drawing.Point(0, 0);
            this.tb_Main.Name = "tb_Main";
            this.tb_Main.ShowToolTips = true;
            this.tb_Main.Size = new System.Drawing.Size(784, 28);
            this.tb_Main.TabIndex = 1;
            this.tb_Main.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.tb_Main_ButtonClick);
            // 
            // tb_New
            // 
            this.tb_New.ImageIndex = 1;
            this.tb_New.Name = "tb_New";
            this.tb_New.ToolTipText = "Create a new Project";
            // 
            // tb_Open
            // 
            this.tb_Open.ImageIndex = 0;
            this.tb_Open.Name = "tb_Open";
            this.tb_Open.ToolTipText = "Open a Project";
            // 
            // tb_Save
            // 
            this.tb_Save.ImageIndex = 2;
            this.tb_Save.Name = "tb_Save";
            this.tb_Save.ToolTipText = "Save a Project";
            // 
            // tb_Seperator_001
            // 
            this.tb_Seperator_001.Name = "tb_Seperator_001";
            this.tb_Seperator_001.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // tbUplMerge
            // 
            this.tbUplMerge.ImageIndex = 12;
            this.tbUplMerge.Name = "tbUplMerge";
            this.tbUplMerge.ToolTipText = "Upload/Merge";
            // 
            // tb_Ede
            // 
            this.tb_Ede.ImageIndex = 11;
            this.tb_Ede.Name = "tb_Ede";
            this.tb_Ede.ToolTipText = "Import EDE-File";
            // 
            // tb_Seperator_002
            // 
            this.tb_Seperator_002.Name = "tb_Seperator_002";
            this.tb_Seperator_002.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // tb_NewDev
            // 
            this.tb_NewDev.ImageIndex = 4;
            this.tb_NewDev.Name = "tb_NewDev";
            this.tb_NewDev.ToolTipText = "Create a new Device";
            // 
            // tb_NewObj
            // 
            this.tb_NewObj.ImageIndex = 5;
            this.tb_NewObj.Name = "tb_NewObj";
            this.tb_NewObj.ToolTipText = "Create a new Object";
            // 
            // tb_DelElem
            // 
            this.tb_DelElem.ImageIndex = 6;
            this.tb_DelElem.Name = "tb_DelElem";
            this.tb_DelElem.ToolTipText = "Delete an Element [Object/Device]";
            // 
            // tb_Seperator_003
            // 
            this.tb_Seperator_003.Name = "tb_Seperator_003";
            this.tb_Seperator_003.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // tb_Filter
            // 
            this.tb_Filter.ImageIndex = 9;
            this.tb_Filter.Name = "tb_Filter";
            this.tb_Filter.ToolTipText = "Filter Objects in Tree";
            // 
            // tb_Seperator_004
            // 
            this.tb_Seperator_004.Name = "tb_Seperator_004";
            this.tb_Seperator_004.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // tb_Datalink
            // 
            this.tb_Datalink.ImageIndex = 8;
            this.tb_Datalink.Name = "tb_Datalink";
            this.tb_Datalink.ToolTipText = "Datalink Configuration";
            // 
            // tb_Config
            // 
            this.tb_Config.ImageIndex = 7;
            this.tb_Config.Name = "tb_Config";
            this.tb_Config.ToolTipText = "General Configuration";
            // 
            // tb_Seperator_005
            // 
            this.tb_Seperator_005.Name = "tb_Seperator_005";
            this.tb_Seperator_005.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // tb_Help
            // 
            this.tb_Help.ImageIndex = 3;
            this.tb_Help.Name = "tb_Help";
            this.tb_Help.ToolTipText = "Help";
            // 
            // il_Toolbar
            // 
            this.il_Toolbar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("il_Toolbar.ImageStream")));
            this.il_Toolbar.TransparentColor = System.Drawing.Color.Aqua;
            this.il_Toolbar.Images.SetKeyName(0, "");
            this.il_Toolbar.Images.SetKeyName(1, "");
            this.il_Toolbar.Images.SetKeyName(2, "");
            this.il_Toolbar.Images.SetKeyName(3, "");
            this.il_Toolbar.Images.SetKeyName(4, "");
            this.il_Toolbar.Images.SetKeyName(5, "");
            this.il_Toolbar.Images.SetKeyName(6, "");
            this.il_Toolbar.Images.SetKeyName(7, "");
            this.il_Toolbar.Images.SetKeyName(8, "");
            this.il_Toolbar.Images.SetKeyName(9, "");
            this.il_Toolbar.Images.SetKeyName(10, "");
            this.il_Toolbar.Images.SetKeyName(11, "");
            this.il_Toolbar.Images.SetKeyName(12, "PTP.bmp");
            // 
            // stBar
            // 
            this.stBar.Location = new System.Drawing.Point(0, 298);
            this.stBar.Name = "stBar";
            this.stBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this.sb_ObjCount,
            this.sb_Info});
            this.stBar.ShowPanels = true;
            this.stBar.Size = new System.Drawing.Size(784, 22);
            this.stBar.TabIndex = 2;
            this.stBar.Text = "PCD3 Konfigurator";
            this.stBar.DoubleClick += new System.EventHandler(this.stBar_DoubleClick);
            this.stBar.PanelClick += new System.Windows.Forms.StatusBarPanelClickEventHandler(this.stBar_PanelClick);
            this.stBar.Click += new System.EventHandler(this.stBar_Click);
            // 
            // sb_ObjCount
            // 
            this.sb_ObjCount.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
            this.sb_ObjCount.MinWidth = 100;
            this.sb_ObjCount.Name = "sb_ObjCount";
            this.sb_ObjCount.Text = "0 Objects";
            // 
            // sb_Info
            // 
            this.sb_Info.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
            this.sb_Info.Name = "sb_Info";
            this.sb_Info.Style = System.Windows.Forms.StatusBarPanelStyle.OwnerDraw;
            this.sb_Info.Width = 667;
            // 
            // cm_LeftSide
            // 
            this.cm_LeftSide.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mc_Left_NewDev,
            this.mc_Left_NewObj,
            this.mi_Seperator_010,
            this.mi_Left_NewMask,
            this.mi_Seperator_005,
            this.mc_Left_Del,
            this.mi_Seperator_012,
            this.mi_Left_View,
            this.mc_Left_Edit});
            // 
            // mc_Left_NewDev
            // 
            this.mc_Left_NewDev.Index = 0;
            this.mc_Left_NewDev.Text = "New Device";
            this.mc_Left_NewDev.Click += new System.EventHandler(this.mi_Device_New_Click);
            // 
            // mc_Left_NewObj
            // 
            this.mc_Left_NewObj.Enabled = false;
            this.mc_Left_NewObj.Index = 1;
            this.mc_Left_NewObj.Text = "New Object";
            this.mc_Left_NewObj.Click += new System.EventHandler(this.mi_Object_New_Click);
            // 
            // mi_Seperator_010
            // 
            this.mi_Seperator_010.Index = 2;
            this.mi_Seperator_010.Text = "-";
            // 
            // mi_Left_NewMask
            // 
            this.mi_Left_NewMask.Enabled = false;
            this.mi_Left_NewMask.Index = 3;
            this.mi_Left_NewMask.Text = "Save Preset";
            this.mi_Left_NewMask.Click += new System.EventHandler(this.mi_Mask_New_Click);
            // 
            // mi_Seperator_005
            // 
            this.mi_Seperator_005.Index = 4;
            this.mi_Seperator_005.Text = "-";
            // 
            // mc_Left_Del
            // 
            this.mc_Left_Del.Index = 5;
            this.mc_Left_Del.Text = "Delete";
            this.mc_Left_Del.Click += new System.EventHandler(this.mi_DevObj_Del_Click);
            // 
            // mi_Seperator_012
            // 
            this.mi_Seperator_012.Index = 6;
            this.mi_Seperator_012.Text = "-";
            // 
            // mi_Left_View
            // 
            this.mi_Left_View.Index = 7;
            this.mi_Left_View.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mi_Left_Sort,
            this.mi_Left_Expand,
            this.mi_Left_Collapse});
            this.mi_Left_View.Text = "View";
            // 
            // mi_Left_Sort
            // 
            this.mi_Left_Sort.Index = 0;
            this.mi_Left_Sort.Text = "Sort by Type";
            this.mi_Left_Sort.Click += new System.EventHandler(this.mi_Left_Sort_Click);
            // 
            // mi_Left_Expand
            // 
            this.mi_Left_Expand.Index = 1;
            this.mi_Left_Expand.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mi_Left_Expand_All,
            this.mi_Left_Expand_Node});
            this.mi_Left_Expand.Text = "Expand";
            // 
            // mi_Left_Expand_All
            // 
            this.mi_Left_Expand_All.Index = 0;
            this.mi_Left_Expand_All.Text = "All";
            this.mi_Left_Expand_All.Click += new System.EventHandler(this.mi_Expand_All_Click);
            // 
            // mi_Left_Expand_Node
            // 
            this.mi_Left_Expand_Node.Index = 1;
            this.mi_Left_Expand_Node.Text = "Node";
            this.mi_Left_Expand_Node.Click += new System.EventHandler(this.mi_Expand_Node_Click);
            // 
            // mi_Left_Collapse
            // 
            this.mi_Left_Collapse.Index = 2;
            this.mi_Left_Collapse.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mi_Left_Collapse_All,
            this.mi_Left_Collapse_Node});
            this.mi_Left_Collapse.Text = "Collapse";
            // 
            // mi_Left_Collapse_All
            // 
            this.mi_Left_Collapse_All.Index = 0;
            this.mi_Left_Collapse_All.Text = "All";
            this.mi_Left_Collapse_All.Click += new System.EventHandler(this.mi_Collapse_All_Click);
            // 
            // mi_Left_Collapse_Node
            // 
            this.mi_Left_Collapse_Node.Index = 1;
            this.mi_Left_Collapse_Node.Text = "Node";
            this.mi_Left_Collapse_Node.Click += new System.EventHandler(this.mi_Collapse_Node_Click);
            // 
            // mc_Left_Edit
            // 
            this.mc_Left_Edit.Index = 8;
            this.mc_Left_Edit.Text = "Properties";
            this.mc_Left_Edit.Click += new System.EventHandler(this.mi_DevObj_Prop_Click);
            // 
            // il_Device
            // 
            this.il_Device.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("il_Device.ImageStream")));
            this.il_Device.TransparentColor = System.Drawing.Color.Transparent;
            this.il_Device.Images.SetKeyName(0, "");
            this.il_Device.Images.SetKeyName(1, "");
            this.il_Device.Images.SetKeyName(2, "");
            this.il_Device.Images.SetKeyName(3, "");
            // 
            // spl_Vertical
            // 
            this.spl_Vertical.Location = new System.Drawing.Point(216, 28);
            this.spl_Vertical.Name = "spl_Vertical";
            this.spl_Vertical.Size = new System.Drawing.Size(4, 270);
            this.spl_Vertical.TabIndex = 4;
            this.spl_Vertical.TabStop = false;
            // 
            // mm_PCD3Config
            // 
            this.mm_PCD3Config.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mi_Project,
            this.mi_Edit,
            this.mi_Config,
            this.mi_View,
            this.mi_Help});
            // 
            // mi_Project
            // 
            this.mi_Project.Index = 0;
            this.mi_Project.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mi_New,
            this.mi_Open,
            this.mi_Save,
            this.mi_SaveAs,
            this.mi_Seperator_001,
            this.mi_UplMerge,
            this.mi_Compile,
            this.mi_Seperator_002,
            this.mi_Import,
            this.mi_Export,
            this.menuItem6,
            this.mi_Close});
            this.mi_Project.Text = "&Project";
            // 
            // mi_New
            // 
            this.mi_New.Index = 0;
            this.mi_New.Shortcut = System.Windows.Forms.Shortcut.CtrlN;
            this.mi_New.Text = "&New";
            this.mi_New.Click += new System.EventHandler(this.mi_New_Click);
            // 
            // mi_Open
            // 
            this.mi_Open.Index = 1;
            this.mi_Open.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
            this.mi_Open.Text = "&Open";
            this.mi_Open.Click += new System.EventHandler(this.mi_Open_Click);
            // 
            // mi_Save
            // 
            this.mi_Save.Index = 2;
            this.mi_Save.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
            this.mi_Save.Text = "&Save";
            this.mi_Save.Click += new System.EventHandler(this.mi_Save_Click);
            // 
            // mi_SaveAs
            // 
            this.mi_SaveAs.Index = 3;
            this.mi_SaveAs.Text = "Save &As ...";
            this.mi_SaveAs.Visible = false;
            this.mi_SaveAs.Click += new System.EventHandler(this.mi_SaveAs_Click);
            // 
            // mi_Seperator_001
            // 
            this.mi_Seperator_001.Index = 4;
            this.mi_Seperator_001.Text = "-";
            // 
            // mi_UplMerge
            // 
            this.mi_UplMerge.Index = 5;
            this.mi_UplMerge.Text = "Upload/Merge";
            this.mi_UplMerge.Click += new System.EventHandler(this.mi_UplMerge_Click);
            // 
            // mi_Compile
            // 
            this.mi_Compile.Enabled = false;
            this.mi_Compile.Index = 6;
            this.mi_Compile.Text = "Compile";
            this.mi_Compile.Visible = false;
            // 
            // mi_Seperator_002
            // 
            this.mi_Seperator_002.Index = 7;
            this.mi_Seperator_002.Text = "-";
            // 
            // mi_Import
            // 
            this.mi_Import.Index = 8;
            this.mi_Import.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mi_ImportEde,
            this.menuItem7,
            this.mi_Import_Csv,
            this.mi_ImportExcel});
            this.mi_Import.Text = "Import";
            // 
            // mi_ImportEde
            // 
            this.mi_ImportEde.Index = 0;
            this.mi_ImportEde.Text = "EDE";
            this.mi_ImportEde.Click += new System.EventHandler(this.mi_ImportEde_Click);
            // 
            // menuItem7
            // 
            this.menuItem7.Index = 1;
            this.menuItem7.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem8,
            this.menuItem9});
            this.menuItem7.Text = "Templates";
            this.menuItem7.Visible = false;
            // 
            // menuItem8
            // 
            this.menuItem8.Enabled = false;
            this.menuItem8.Index = 0;
            this.menuItem8.Text = "Server";
            // 
            // menuItem9
            // 
            this.menuItem9.Enabled = false;
            this.menuItem9.Index = 1;
            this.menuItem9.Text = "Project";
            // 
            // mi_Import_Csv
            // 
            this.mi_Import_Csv.Index = 2;
            this.mi_Import_Csv.Text = "CSV";
            this.mi_Import_Csv.Click += new System.EventHandler(this.mi_Import_Csv_Click);
            // 
            // mi_ImportExcel
            // 
            this.mi_ImportExcel.Index = 3;
            this.mi_ImportExcel.Text = "EXCEL";
            this.mi_ImportExcel.Visible = false;
            this.mi_ImportExcel.Click += new System.EventHandler(this.mi_ImportExcel_Click);
            // 
            // mi_Export
            // 
            this.mi_Export.Index = 9;
            this.mi_Export.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mi_ExportCsv,
            this.mi_ExportExcel});
            this.mi_Export.Text = "Export";
            // 
            // mi_ExportCsv
            // 
            this.mi_ExportCsv.Index = 0;
            this.mi_ExportCsv.Text = "CSV";
            this.mi_ExportCsv.Click += new System.EventHandler(this.mi_ExportCsv_Click);
            // 
            // mi_ExportExcel
            // 
            this.mi_ExportExcel.Index = 1;
            this.mi_ExportExcel.Text = "EXCEL";
            this.mi_ExportExcel.Click += new System.EventHandler(this.mi_ExportExcel_Click);
            // 
            // menuItem6
            // 
            this.menuItem6.Index = 10;
            this.menuItem6.Text = "-";
            // 
            // mi_Close
            // 
            this.mi_Close.Index = 11;
            this.mi_Close.Shortcut = System.Windows.Forms.Shortcut.AltF4;
            this.mi_Close.Text = "&Close";
            this.mi_Close.Click += new System.EventHandler(this.mi_Close_Click);
            // 
            // mi_Edit
            // 
            this.mi_Edit.Index = 1;
            this.mi_Edit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mi_Device_New,
            this.mi_Object_New,
            this.mi_Seperator_003,
            this.mi_Mask_New,
            this.mi_Seperator_008,
            this.mi_DevObj_Del,
            this.mi_Seperator_009,
            this.mi_DevObj_Prop});
            this.mi_Edit.Text = "&Edit";
            // 
            // mi_Device_New
            // 
            this.mi_Device_New.Index = 0;
            this.mi_Device_New.Text = "&New Device";
            this.mi_Device_New.Click += new System.EventHandler(this.mi_Device_New_Click);
            // 
            // mi_Object_New
            // 
            this.mi_Object_New.Enabled = false;
            this.mi_Object_New.Index = 1;
            this.mi_Object_New.Shortcut = System.Windows.Forms.Shortcut.Ins;
            this.mi_Object_New.Text = "&New Object";
            this.mi_Object_New.Click += new System.EventHandler(this.mi_Object_New_Click);
            // 
            // mi_Seperator_003
            // 
            this.mi_Seperator_003.Index = 2;
            this.mi_Seperator_003.Text = "-";
            // 
            // mi_Mask_New
            // 
            this.mi_Mask_New.Enabled = false;
            this.mi_Mask_New.Index = 3;
            this.mi_Mask_New.Text = "Save Preset";
            this.mi_Mask_New.Click += new System.EventHandler(this.mi_Mask_New_Click);
            // 
            // mi_Seperator_008
            // 
            this.mi_Seperator_008.Index = 4;
            this.mi_Seperator_008.Text = "-";
            // 
            // mi_DevObj_Del
            // 
            this.mi_DevObj_Del.Index = 5;
            this.mi_DevObj_Del.Shortcut = System.Windows.Forms.Shortcut.Del;
            this.mi_DevObj_Del.Text = "Delete";
            this.mi_DevObj_Del.Click += new System.EventHandler(this.mi_DevObj_Del_Click);
            // 
            // mi_Seperator_009
            // 
            this.mi_Seperator_009.Index = 6;
            this.mi_Seperator_009.Text = "-";
            // 
            // mi_DevObj_Prop
            // 
            this.mi_DevObj_Prop.Index = 7;
            this.mi_DevObj_Prop.Shortcut = System.Windows.Forms.Shortcut.CtrlP;
            this.mi_DevObj_Prop.Text = "Properties";
            this.mi_DevObj_Prop.Click += new System.EventHandler(this.mi_DevObj_Prop_Click);
            // 
            // mi_Config
            // 
            this.mi_Config.Index = 2;
            this.mi_Config.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mi_General,
            this.mi_Seperator_0035,
            this.mi_Datalink});
            this.mi_Config.Text = "Configuration";
            // 
            // mi_General
            // 
            this.mi_General.Index = 0;
            this.mi_General.Text = "General";
            this.mi_General.Visible = false;
            this.mi_General.Click += new System.EventHandler(this.mi_General_Click);
            // 
            // mi_Seperator_0035
            // 
            this.mi_Seperator_0035.Index = 1;
            this.mi_Seperator_0035.Text = "-";
            this.mi_Seperator_0035.Visible = false;
            // 
            // mi_Datalink
            // 
            this.mi_Datalink.Index = 2;
            this.mi_Datalink.Text = "Datalink";
            this.mi_Datalink.Click += new System.EventHandler(this.mi_Datalink_Click);
            // 
            // mi_View
            // 
            this.mi_View.Index = 3;
            this.mi_View.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mi_Sort_TV,
            this.mi_Filter,
            this.mi_Expand,
            this.mi_Collapse,
            this.mi_LogFile});
            this.mi_View.Text = "View";
            this.mi_View.Popup += new System.EventHandler(this.mi_View_Popup);
            // 
            // mi_Sort_TV
            // 
            this.mi_Sort_TV.Index = 0;
            this.mi_Sort_TV.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mi_SortByType,
            this.mi_SortByName});
            this.mi_Sort_TV.Text = "Sort";
            // 
            // mi_SortByType
            // 
            this.mi_SortByType.Index = 0;
            this.mi_SortByType.Text = "by Type";
            this.mi_SortByType.Click += new System.EventHandler(this.mi_SortByType_Click);
            // 
            // mi_SortByName
            // 
            this.mi_SortByName.Index = 1;
            this.mi_SortByName.Text = "by Name";
            this.mi_SortByName.Click += new System.EventHandler(this.mi_SortByName_Click);
            // 
            // mi_Filter
            // 
            this.mi_Filter.Index = 1;
            this.mi_Filter.Text = "Filter";
            this.mi_Filter.Click += new System.EventHandler(this.mi_Filter_Click);
            // 
            // mi_Expand
            // 
            this.mi_Expand.Index = 2;
            this.mi_Expand.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mi_Expand_All,
            this.mi_Expand_Node});
            this.mi_Expand.Text = "Expand";
            // 
            // mi_Expand_All
            // 
            this.mi_Expand_All.Index = 0;
            this.mi_Expand_All.Shortcut = System.Windows.Forms.Shortcut.CtrlE;
            this.mi_Expand_All.Text = "All";
            this.mi_Expand_All.Click += new System.EventHandler(this.mi_Expand_All_Click);
            // 
            // mi_Expand_Node
            // 
            this.mi_Expand_Node.Index = 1;
            this.mi_Expand_Node.Text = "Node";
            this.mi_Expand_Node.Click += new System.EventHandler(this.mi_Expand_Node_Click);
            // 
            // mi_Collapse
            // 
            this.mi_Collapse.Index = 3;
            this.mi_Collapse.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mi_Collapse_All,
            this.mi_Collapse_Node});
            this.mi_Collapse.Text = "Collapse";
            // 
            // mi_Collapse_All
            // 
            this.mi_Collapse_All.Index = 0;
            this.mi_Collapse_All.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
            this.mi_Collapse_All.Text = "All";
            this.mi_Collapse_All.Click += new System.EventHandler(this.mi_Collapse_All_Click);
            // 
            // mi_Collapse_Node
            // 
            this.mi_Collapse_Node.Index = 1;
            this.mi_Collapse_Node.Text = "Node";
            this.mi_Collapse_Node.Click += new System.EventHandler(this.mi_Collapse_Node_Click);
            // 
            // mi_LogFile
            // 
            this.mi_LogFile.Index = 4;
            this.mi_LogFile.Shortcut = System.Windows.Forms.Shortcut.CtrlL;
            this.mi_LogFile.Text = "LogFile";
            this.mi_LogFile.Visible = false;
            this.mi_LogFile.Click += new System.EventHandler(this.mi_LogFile_Click);
            // 
            // mi_Help
            // 
            this.mi_Help.Index = 4;
            this.mi_Help.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mi_ShowHelp,
            this.mi_Info});
            this.mi_Help.Text = "Help";
            // 
            // mi_ShowHelp
            // 
            this.mi_ShowHelp.Index = 0;
            this.mi_ShowHelp.Shortcut = System.Windows.Forms.Shortcut.F1;
            this.mi_ShowHelp.Text = "Show Help ...";
            this.mi_ShowHelp.Click += new System.EventHandler(this.mi_ShowHelp_Click);
            // 
            // mi_Info
            // 
            this.mi_Info.Index = 1;
            this.mi_Info.Text = "About ...";
            this.mi_Info.Click += new System.EventHandler(this.mi_Info_Click);
            // 
            // openDlgPrj
            // 
            this.openDlgPrj.DefaultExt = "bnt";
            this.openDlgPrj.Filter = "Projekt Datei *.bnt|*.bnt|Alle Dateien *.*|*.*";
            this.openDlgPrj.RestoreDirectory = true;
            this.openDlgPrj.Title = "Projekt";
            // 
            // saveDlgPrj
            // 
            this.saveDlgPrj.Filter = "Projekt Datei *.bnt|*.bnt|Alle Dateien *.*|*.*";
            this.saveDlgPrj.RestoreDirectory = true;
            this.saveDlgPrj.Title = "Projekt speichern";
            // 
            // openDlgEde
            // 
            this.openDlgEde.DefaultExt = "csv";
            this.openDlgEde.Filter = "Projekt Datei *ede.csv|*ede.csv|*.csv|*.csv|Alle Dateien *.*|*.*";
            this.openDlgEde.RestoreDirectory = true;
            this.openDlgEde.Title = "Choose EDE-File";
            // 
            // openDlgEdeState
            // 
            this.openDlgEdeState.DefaultExt = "csv";
            this.openDlgEdeState.Filter = "Projekt Datei *State-Texts.csv|*State-Texts.csv|*.csv|*.csv|Alle Dateien *.*|*.*";
            this.openDlgEdeState.RestoreDirectory = true;
            this.openDlgEdeState.Title = "Choose State-Text-File";
            // 
            // timWait4Load
            // 
            this.timWait4Load.SynchronizingObject = this;
            this.timWait4Load.Elapsed += new System.Timers.ElapsedEventHandler(this.timWait4Load_Elapsed);
            // 
            // tv_Device
            // 
            this.tv_Device.ContextMenu = this.cm_LeftSide;
            this.tv_Device.Dock = System.Windows.Forms.DockStyle.Left;
            this.tv_Device.FullRowSelect = true;
            this.tv_Device.HideSelection = false;
            this.tv_Device.ImageIndex = 0;
            this.tv_Device.ImageList = this.il_Device;
            this.tv_Device.Location = new System.Drawing.Point(0, 28);
            this.tv_Device.Name = "tv_Device";
            this.tv_Device.SelectedImageIndex = 1;
            this.tv_Device.Size = new System.Drawing.Size(216, 270);
            this.tv_Device.TabIndex = 3;
            this.tv_Device.DoubleClick += new System.EventHandler(this.mi_DevObj_Prop_Click);
            this.tv_Device.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tv_Device_AfterSelect);
            this.tv_Device.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tv_Device_MouseDown);
            // 
            // frmPCD3Main
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 320);
            this.Controls.Add(this.spl_Vertical);
            this.Controls.Add(this.lv_Properties);
            this.Controls.Add(this.tv_Device);
            this.Controls.Add(this.stBar);
            this.Controls.Add(this.tb_Main);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.mm_PCD3Config;
            this.Name = "frmPCD3Main";
            this.Text = "BACnet Configurator";
            this.Load += new System.EventHandler(this.frmPCD3Main_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmPCD3Main_Closing);
            ((System.ComponentModel.ISupportInitialize)(this.sb_ObjCount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sb_Info)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.timWait4Load)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        #region Eventhandler

        /// <summary>
        /// Startup order: copy the presets, read the configuration file, check the user key, then
        /// open the project. Any failure closes the form before bLoad is set.
        /// </summary>
        private void frmPCD3Main_Load(object sender, System.EventArgs e)
        {
            tv_Device.Nodes.Clear();
            // The sorter is installed before any node is added, so BuildTree and the insert
            // handlers sort with it. It receives this form.
            tv_Device.TreeViewNodeSorter = new NodeSorter(this);
            
            // Preset + Tempalte übernehmen
            Pg5V2_CopyPreset();
            // Pg5V2_CopyPreset creates the folder only when shipped presets exist; this makes sure
            // it exists in every case.
            if (!Directory.Exists(pcd3Config.sServerPresetPath)) Directory.CreateDirectory(pcd3Config.sServerPresetPath);

            // AppPath is joined to the file name with no separator added.
            string sConfigFile = pcd3Config.AppPath + CONFIGFILE;
            // Without the configuration file the editor cannot work, so the form closes.
            if (!pcd3Config.ReadConfigXML(sConfigFile))
            {
                // PCD3 Config not found
                MessageBox.Show(this, String.Format(Strings.PcdStrings.NO_CONFIG_READ, CONFIGFILE));

                // Closed once Load has returned: under Mono a form with a menu cannot close inside Load.
                BeginInvoke(new MethodInvoker(Close));
                // Returning before bLoad is set keeps deferred dialogs from opening on a form that
                // is about to close.
                return;
            }

            // Checked after the configuration is read and before any project is opened.
            if (!CheckUserKey())
            {
                // Closed once Load has returned: under Mono a form with a menu cannot close inside Load.
                BeginInvoke(new MethodInvoker(Close));
                return;
            }

            // Set Edit-Menu
            mi_Export.Enabled = !pcd3Config.SimpleMode;
            // Simple mode disables export, CSV import and the datalink dialog. mi_General_Click
            // applies the same rule again after its dialog.
            mi_Import_Csv.Enabled = !pcd3Config.SimpleMode;
            mi_Datalink.Enabled = !pcd3Config.SimpleMode;
            tb_Datalink.Enabled = mi_Datalink.Enabled;

            mi_SortByName.Checked = true;
            mi_SortByType.Checked = false;
            // The context entry names the order not in use. With name sorting checked, it reads
            // "Sort by Type".
            mi_Left_Sort.Text = mi_Sort_TV.Text + " ";
            mi_Left_Sort.Text += (mi_SortByName.Checked) ? mi_SortByType.Text : mi_SortByName.Text;

            // A project named on the command line is opened now. Without one, the user is asked
            // for a first device.
            if (!String.IsNullOrEmpty(pcd3Config.sPrjFile))
            {
                // On SED-Start this is 0 
                string temp = pcd3Config.sPrjFile;
                // temp keeps the name for the message, because OpenProject calls CloseProject,
                // which clears pcd3Config.sPrjFile.
                if (!OpenProject(pcd3Config.sPrjFile))
                {
                    // The host window is found by its class name, so the error box is owned by the
                    // host programming environment rather than by this form.
                    IntPtr hwnd = ApiUser32.FindWindow(ElveRo.PG5.CommunicationWithSPM.CW_Global.sSPMWINDOW, null);
                    MessageBox.Show(new WindowWrapper(hwnd), String.Format("File not found:\n{0}", temp), "GalraRo_PG5_2_0 Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);

                    // Same deferred close as above, after the user has seen the message.
                    BeginInvoke(new MethodInvoker(Close));
                    return;
                }

                // When the host starts the editor with a project, that project is fixed: New and
                // Open are hidden and disabled.
                tb_New.Visible = false;
                tb_New.Enabled = false;
                tb_Open.Enabled = false;
                tb_Open.Visible = false;
                mi_New.Enabled = false;
                mi_New.Visible = false;
                mi_Open.Enabled = false;
                mi_Open.Visible = false;

                // A project supplied by the host opens with the tree fully expanded.
                tv_Device.ExpandAll();
            }
            else
            {
                // The new-device dialog cannot be shown during Load, so the timer opens it once
                // bLoad is true.
                w4wFor = Wait4What.NewDev;
                // The timer is enabled here, but its Elapsed handler acts only once bLoad is true,
                // which is set just below.
                timWait4Load.Enabled = true;
            }

            bLoad = true;
        }

        /// <summary>
        /// Closing is cancelled when the user cancels saving or the save fails. Cleanup only runs
        /// when closing really goes ahead.
        /// </summary>
        private void frmPCD3Main_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing goes ahead when nothing was modified, or when PerformSaveProject reports
            // that the changes were saved or discarded.
            bool oK = true;

            if (bPrjModified)
            {
                oK = PerformSaveProject(true);
            }

            if (oK)
            {
                // Releases what the configuration holds before the window goes away.
                pcd3Config.Close();

                // Window size, position and tree width are written to the user ini file.
                dlgSettings.Save();

                StopPipeManager();
                m_desktopDockingClient.Unsubscribe();
            }
            else
            {
                // Cancelling keeps the form open with the project unchanged.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Paints sb_Info only. An empty text draws nothing; any other text is drawn into the panel
        /// bounds in one of two colour schemes.
        /// </summary>
        private void stBar_DrawItem(object sender, StatusBarDrawItemEventArgs sbdevent)
        {
            System.Console.WriteLine("stBar_DrawItem: Step 1!");
            Graphics g = sbdevent.Graphics;
            StatusBar sBar = (StatusBar)sender;
            // The panel bounds are integers, so they are converted to the RectangleF that the
            // DrawString overload takes.
            RectangleF rect = new RectangleF((float)sbdevent.Bounds.X, (float)sbdevent.Bounds.Y, (float)sbdevent.Bounds.Width, (float)sbdevent.Bounds.Height);

            // sb_Info is owner-drawn. Messages starting with "Error" or "Fatal Error" get a red
            // background with yellow text.
            if (sb_Info.Text != null && sb_Info.Text != "")
            {
                System.Console.WriteLine("stBar_DrawItem: Step 2!");
                if (sb_Info.Text.StartsWith("Error") || sb_Info.Text.StartsWith("Fatal Error"))
                {
                    g.DrawRectangle(this.penRed, sbdevent.Bounds);
                    sbdevent.Graphics.FillRectangle(this.brRedBackground, sbdevent.Bounds);

                    g.DrawString(sb_Info.Text, sBar.Font, this.brYellowFontBrush, rect);
                    System.Console.WriteLine("stBar_DrawItem: Step 3a!");
                }
                else
                {
                    // Other messages use the normal menu text colour on the default background.
                    g.DrawString(sb_Info.Text, sBar.Font, this.brNormalFontBrush, rect);
                    System.Console.WriteLine("stBar_DrawItem: Step 3b!");
                }
            }
        }

        /// <summary>
        /// Target of DebugMessage.Message, which the constructor hooks up.
        /// </summary>
        private void onSendDebugMessage(string msg)
        {
            OutputLog.Add(msg);
        }
        #endregion

        #region Treeview

        /// <summary>
        /// Rebuilds the whole tree from DeviceList. Objects the device's standard does not support
        /// are skipped, and AddObjectNode also drops objects that the filter excludes.
        /// </summary>
        public void BuildTree()
        {
            // Clearing first means every node is new afterwards. Callers that need the old
            // selection find it again by Tag, as mi_Filter_Click does.
            tv_Device.Nodes.Clear();

            foreach (PCD3Device dev in pcd3Config.DeviceList)
            {
                // AddDeviceNode selects the new device node, so the AddObjectNode calls just below
                // place their nodes under it.
                AddDeviceNode(dev);

                foreach (PCD3Object obj in dev.ObjList)
                {
                    // The standard check is done here and the filter check inside AddObjectNode,
                    // so an object needs to pass both to get a node.
                    if (!obj.isStdNotSupported(dev.Standard)) AddObjectNode(obj);
                }
            }

            // A single sort once the whole tree is built, instead of one per node.
            tv_Device.Sort();
        }

        /// <summary>
        /// Creates the root node for a device, adds it at root level, selects it and scrolls it
        /// into view. A null device returns null and changes nothing.
        /// </summary>
        public TreeNode AddDeviceNode(PCD3Device dev)
        {
            if (dev == null) return null;

            TreeNode tn = null;

            tn = new TreeNode();
            tn.Tag = dev;
            // The text depends on the sort mode checked in the View menu, which is why ResortTree
            // rebuilds it.
            tn.Text = dev.BuildNodeName(mi_SortByName.Checked);
            // Images 0 and 2 are used for devices, and 1 and 3 for objects, in normal and selected
            // state.
            tn.ImageIndex = 0;
            tn.SelectedImageIndex = 2;
            // Each new device node becomes the selected node, so the AddObjectNode calls that
            // follow attach their objects under it.
            int newidx = tv_Device.Nodes.Add(tn);
            tv_Device.SelectedNode = tn;
            tn.EnsureVisible();

            return tn;
        }

        /// <summary>
        /// Returns null when the filter excludes the object type. When no node is selected, the
        /// node is created but not added to the tree.
        /// </summary>
        public TreeNode AddObjectNode(PCD3Object obj)
        {
            // A type excluded by the filter gets no node, but the object itself stays in its
            // device.
            if (!pcd3Config.FilterContains(obj.ObjTypeShortCut)) return null;

            TreeNode tn = null;

            tn = new TreeNode();
            tn.Tag = obj;
            tn.Text = obj.BuildNodeName(mi_SortByName.Checked);
            tn.ImageIndex = 1;
            tn.SelectedImageIndex = 3;

            // The node goes under a device: directly when a device is selected, otherwise under
            // the selected object's parent.
            if (tv_Device.SelectedNode != null)
            {
                // A selected device takes the object directly. A selected object passes it to its
                // parent device.
                if (tv_Device.SelectedNode.Parent == null)
                    tv_Device.SelectedNode.Nodes.Add(tn);
                else
                    tv_Device.SelectedNode.Parent.Nodes.Add(tn);
            }

            return tn;
        }

        /// <summary>
        /// Searches only two levels, devices and their objects. Nodes match by identity or by the
        /// same Tag, so a node from before a rebuild still finds its replacement.
        /// </summary>
        private TreeNode TreeContainsNode(TreeNode tn)
        {
            foreach (TreeNode tnDev in tv_Device.Nodes)
            {
                // Tags are compared with ==, which for object references means the same instance,
                // not equal content.
                if (tnDev == tn || tn.Tag == tnDev.Tag) return tnDev;
                foreach (TreeNode tnObj in tnDev.Nodes)
                {
                    if (tnObj == tn || tn.Tag == tnObj.Tag) return tnObj;
                }
            }
            return null;
        }

        /// <summary>
        /// Selects the node whose Tag is obj. Changing SelectedNode raises AfterSelect, which
        /// rebuilds the property list; an element with no node, for example one the filter
        /// excludes, leaves the selection as it was.
        /// </summary>
        public void Jump2TreeTag(object obj)
        {
            if (obj == null) return;

            // This throwaway node only carries the Tag for the Tag-based search in
            // TreeContainsNode.
            TreeNode tn = new TreeNode("help");
            tn.Tag = obj;
            TreeNode temp = TreeContainsNode(tn);

            if (temp != null)
            {
                // EnsureVisible expands the parent device and scrolls the node into view.
                temp.EnsureVisible();
                tv_Device.SelectedNode = temp;
            }
        }

        /// <summary>
        /// The node text encodes the sort key, so every text is rebuilt before Sort. The
        /// context-menu entry then offers the other sort order.
        /// </summary>
        private void ResortTree()
        {
            // The tree has only two levels, so these two loops reach every node.
            foreach (TreeNode tnDev in tv_Device.Nodes)
            {
                // A node without a Tag keeps its text.
                if (tnDev.Tag != null)
                {
                    tnDev.Text = ((PCD3Device)tnDev.Tag).BuildNodeName(mi_SortByName.Checked);
                }
                foreach (TreeNode tnObj in tnDev.Nodes)
                {
                    if (tnObj.Tag != null)
                    {
                        tnObj.Text = ((PCD3Object)tnObj.Tag).BuildNodeName(mi_SortByName.Checked);
                    }
                }
            }

            tv_Device.Sort();

            mi_Left_Sort.Text = mi_Sort_TV.Text + " ";
            mi_Left_Sort.Text += (mi_SortByName.Checked) ? mi_SortByType.Text : mi_SortByName.Text;
        }

        private void tv_Device_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            UpdateProps();
        }

        /// <summary>
        /// Rebuilds the property list for the selected tree node. With no selection it falls back
        /// to the top node. If the tree is empty it clears the list and the status text.
        /// </summary>
        public void UpdateProps()
        {
            // TopNode is the first visible root node, so with no selection the first device shown
            // is used.
            if (tv_Device.SelectedNode == null) tv_Device.SelectedNode = tv_Device.TopNode;

            if (tv_Device.SelectedNode == null)
            {
                // Keine Device eingefügt!
                lv_Properties.Items.Clear();
                sb_ObjCount.Text = "";
                SetMessage("", false);
            }
            else
            {
                // Object-Node & Objecttype is readOnly
                mi_Object_New.Enabled = true;
                // A selection exists now, so new objects and presets become possible. These
                // entries start disabled in the designer.
                mc_Left_NewObj.Enabled = true;
                mi_Mask_New.Enabled = true;
                mi_Left_NewMask.Enabled = true;

                // save actual index of selectedData
                int selidx = 0;
                // The selected row index is saved, so the same row is selected again after the
                // rebuild if it still exists.
                if (lv_Properties.SelectedIndices.Count != 0) selidx = lv_Properties.SelectedIndices[0];
                // Clearing the list drops the selection that was just recorded.
                lv_Properties.Items.Clear();

                if (tv_Device.SelectedNode.Parent == null)
                {
                    // Selected Device
                    PCD3Device dev = (PCD3Device)tv_Device.SelectedNode.Tag;
                    PCD3Property prop = null;

                    // Client devices get an extra "Description" row whose Tag is the device
                    // itself, not a property. The edit and delete handlers recognise it by that
                    // Tag and by its text.
                    if (!dev.IsServer())
                    {
                        ListViewItem itm = lv_Properties.Items.Add("Description");
                        itm.SubItems.Add(dev._clDevDescription);
                        itm.Tag = dev;
                    }

                    // A device property is skipped when the device's standard does not support it,
                    // when it is flagged Hide, or in simple mode when it is flagged HideSimple.
                    for (int i = 0; i < dev.PropList.Count; i++)
                    {
                        prop = ((PCD3Property)dev.PropList[i]);
                        if (prop.isStdNotSupported(dev.Standard)) continue;
                        if (prop.CheckFlag(EnumFlag.Hide)) continue;
                        if (pcd3Config.SimpleMode && prop.CheckFlag(EnumFlag.HideSimple)) continue;

                        ListViewItem itm = new ListViewItem();
                        itm.Text = prop.sName;
                        // A property with a dialog type and a parameter is combined with another
                        // property. The partner's name is shown in brackets.
                        if (prop.DialogType != DataType.none && prop.sDialogParam != "")
                        {
                            PCD3Property combobase = dev.GetProperty(prop.sDialogParam);
                            if (combobase != null) itm.Text = itm.Text + " (" + combobase.sName + ")";
                        }
                        itm.Tag = prop;
                        // Disabled properties stay listed but are greyed; the double-click handler
                        // refuses to edit them.
                        if (prop.CheckFlag(EnumFlag.Disable) || pcd3Config.SimpleMode && prop.CheckFlag(EnumFlag.DisableSimple))
                            itm.ForeColor = Color.Gray;
                        // Image 0 of il_Property marks a required property.
                        if (prop.CheckFlag(EnumFlag.Required)) itm.ImageIndex = 0;
                        // A property without a value shows "---", the same text a deleted value
                        // gets.
                        if (prop.oValue != null) itm.SubItems.Add(prop.oValue.ToString()); else itm.SubItems.Add("---");
                        lv_Properties.Items.Add(itm);
                    }
                    // GetNodeCount(false) counts direct children only, so objects left out by the
                    // filter or by the standard are not included.
                    sb_ObjCount.Text = "Number of Objects: " + tv_Device.SelectedNode.GetNodeCount(false);
                }
                else
                {
                    // Selected Object
                    PCD3Object obj = (PCD3Object)tv_Device.SelectedNode.Tag;
                    bool bClientDescriptionObj = false;

                    // Client objects are recognised by their device, and that also decides which
                    // hiding rule applies below.
                    if (obj.Device != null && !obj.Device.IsServer())
                    {
                        bClientDescriptionObj = true;
                        // On client objects the description row is labelled "(Description)" with
                        // brackets. The right-click handler uses that text to disable editing it.
                        ListViewItem itm = lv_Properties.Items.Add("(Description)");
                        itm.SubItems.Add(obj.sDescription);
                        itm.Tag = obj;
                    }

                    PCD3Property prop = null;
                    int propCount = 0;
                    int propGroupCount = 0;
                    // The global properties are listed first, then the object's own properties.
                    // This loop has no standard check, unlike the loop over PropList.
                    for (int i = 0; i < obj.GblPropList.Count; i++)
                    {
                        prop = ((PCD3Property)obj.GblPropList[i]);

                        // Eigenschaft muss angezeigt werden
                        bool hidden = false;
                        // On client objects, simple mode hides properties whose client mode is
                        // "Expert" instead of using the HideSimple flag.
                        if (!bClientDescriptionObj) hidden = pcd3Config.SimpleMode && prop.CheckFlag(EnumFlag.HideSimple);
                        else hidden = pcd3Config.SimpleMode && (prop.sClientMode == "Expert");
                        // Hide applies in every mode; without it, the mode-dependent result
                        // decides.
                        bool bPropHide = (prop.CheckFlag(EnumFlag.Hide)) ? true : hidden;
                        // propCount counts hidden properties. It is decremented again when the
                        // property's group is also hidden, so a property counts as either hidden
                        // or group-hidden, never both.
                        if (bPropHide) propCount++;

                        // Gruppe muss angezeigt werden
                        bool groupHide = false;
                        foreach (object o in prop.GroupList)
                        {
                            string grp = (string)o;

                            // A property is left out as soon as one of its groups is hidden on
                            // this object.
                            if (!obj.IsShowGroup(grp))
                            {
                                groupHide = true;
                                propGroupCount++;
                                if (bPropHide) propCount--;
                                break;
                            }
                        }

                        // A property is shown only when neither its flags nor any of its groups
                        // hide it.
                        if (!bPropHide && !groupHide)
                        {
                            ListViewItem itm = new ListViewItem();
                            itm.Text = prop.sName;
                            if (prop.DialogType != DataType.none && prop.sDialogParam != "")
                            {
                                PCD3Property combobase = obj.GetProperty(prop.sDialogParam);
                                if (combobase != null) itm.Text = itm.Text + " (" + combobase.sName + ")";
                            }
                            itm.Tag = prop;
                            if (prop.CheckFlag(EnumFlag.Disable) || pcd3Config.SimpleMode && prop.CheckFlag(EnumFlag.DisableSimple))
                                itm.ForeColor = Color.Gray;
                            if (prop.CheckFlag(EnumFlag.Required)) itm.ImageIndex = 0;
                            // Global properties get no flags cell; only the loop over the object's
                            // own properties adds one.
                            if (prop.oValue != null) itm.SubItems.Add(prop.oValue.ToString()); else itm.SubItems.Add("---");
                            lv_Properties.Items.Add(itm);
                        }
                    }

                    // The object's own properties, first filtered by the device's standard.
                    for (int i = 0; i < obj.PropList.Count; i++)
                    {
                        prop = ((PCD3Property)obj.PropList[i]);
                        if (prop.isStdNotSupported(obj.Device.Standard)) continue;
                        bool hidden = false;
                        if (!bClientDescriptionObj) hidden = pcd3Config.SimpleMode && prop.CheckFlag(EnumFlag.HideSimple);
                        else hidden = pcd3Config.SimpleMode && (prop.sClientMode == "Expert");
                        bool bPropHide = (prop.CheckFlag(EnumFlag.Hide)) ? true : hidden;
                        if (bPropHide) propCount++;

                        bool groupHide = false;
                        foreach (object o in prop.GroupList)
                        {
                            string grp = (string)o;

                            if (!obj.IsShowGroup(grp))
                            {
                                groupHide = true;
                                propGroupCount++;
                                if (bPropHide) propCount--;
                                break;
                            }
                        }

                        if (!bPropHide && !groupHide)
                        {
                            ListViewItem itm = new ListViewItem();
                            itm.Text = prop.sName;
                            if (prop.DialogType != DataType.none && prop.sDialogParam != "")
                            {
                                PCD3Property combobase = obj.GetProperty(prop.sDialogParam);
                                if (combobase != null) itm.Text = itm.Text + " (" + combobase.sName + ")";
                            }
                            itm.Tag = prop;
                            if (prop.CheckFlag(EnumFlag.Disable) || pcd3Config.SimpleMode && prop.CheckFlag(EnumFlag.DisableSimple))
                                itm.ForeColor = Color.Gray;
                            if (prop.CheckFlag(EnumFlag.Required)) itm.ImageIndex = 0;
                            if (prop.oValue != null)
                            {
                                itm.SubItems.Add(prop.oValue.ToString());
                                // Unset values, shown as "---", get no flags cell.
                                if (prop.oValue.ToString() != "---")
                                {
                                    // The flag string depends on whether the owning device is a
                                    // server.
                                    string flagStr = BACNetFile.BuildPropFlagsString(prop, obj.Device.IsServer(), true);
                                    // The first three characters of the flag string are dropped.
                                    // For example, a 5-character string keeps its last 2
                                    // characters. Strings of 3 characters or fewer are kept whole.
                                    if (flagStr.Length > 3) flagStr = flagStr.Substring(3);
                                    itm.SubItems.Add(flagStr);
                                }
                            }
                            else
                            {
                                itm.SubItems.Add("---");
                                // An empty flags cell is added for a null value, so the row has as
                                // many cells as one with flags.
                                itm.SubItems.Add("");
                            }
                            lv_Properties.Items.Add(itm);
                        }
                    }

                    // The count covers all properties minus those in hidden groups; properties
                    // hidden by flag are still counted. For example, 20 + 5 properties with 3 in
                    // hidden groups shows 22.
                    int pgc = obj.PropList.Count + obj.GblPropList.Count;
                    sb_ObjCount.Text = "Number of Properties: " +
                        ((pgc) - propGroupCount);
                }

                // If the rebuilt list is shorter than the saved index, nothing is selected.
                // Example: row 7 was selected and the new list has 5 rows.
                if (lv_Properties.Items.Count != 0 && selidx < lv_Properties.Items.Count)
                    lv_Properties.Items[selidx].Selected = true;
            }
        }

        /// <summary>
        /// Rows without a PCD3Property tag are description rows. Only a client device's
        /// "Description" can be edited, and only when allowEditClientDescription is set.
        /// </summary>
        private void lv_Properties_DoubleClick(object sender, System.EventArgs e)
        {
            // This handler also runs from the Properties context entry and from mi_Datalink_Click
            // with null arguments; neither argument is used.
            if (lv_Properties.SelectedItems.Count == 0) return;

            PCD3Property prop = lv_Properties.SelectedItems[0].Tag as PCD3Property;
            if (prop == null)
            {
                // Kein PCD3-Property
                ListViewItem itm = lv_Properties.SelectedItems[0];
                PCD3Device dev = itm.Tag as PCD3Device;
                // The text check singles out the device's "Description" row. An object's
                // "(Description)" row has a PCD3Object tag and never matches here.
                if (pcd3Config.allowEditClientDescription && dev != null && !dev.IsServer() && itm.Text == "Description")
                {
                    EditSimpleText frm = new EditSimpleText("Description", dev._clDevDescription);
                    if (frm.ShowDialog(this) == DialogResult.OK)
                    {
                        dev._clDevDescription = frm.NewText;
                        // Only that cell is updated, so the list is not rebuilt.
                        itm.SubItems[1].Text = dev._clDevDescription;
                        SetPrjModified(true);
                    }
                }
                return;
            }
            else
            {
                // PCD3-Property
                string attention = Strings.PcdStrings.ATTENTION_HEAD;
                // The same two disable checks guard deleting a value in mi_DevObj_Del_Click.
                if (prop.CheckFlag(EnumFlag.Disable))
                {
                    MessageBox.Show(this, Strings.PcdStrings.NO_EDIT_PROP,
                        attention, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                else if (pcd3Config.SimpleMode && prop.CheckFlag(EnumFlag.DisableSimple))
                {
                    MessageBox.Show(this, Strings.PcdStrings.NO_SIMPLE_EDIT_PROP,
                        attention, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                string shortcut = "";
                bool bClient = false;
                // The owner comes from the tree selection, since the list shows the properties of
                // the selected node.
                object tag = tv_Device.SelectedNode.Tag;

                if (tv_Device.SelectedNode.Parent == null)
                {
                    // Selected Device
                    shortcut = ((PCD3Device)tag).sShortcut;
                    bClient = !((PCD3Device)tag).IsServer();
                }
                else
                {
                    // Selected Object
                    shortcut = ((PCD3Object)tag).sShortcut;
                    // For an object, the client test uses the parent device node.
                    bClient = !((PCD3Device)tv_Device.SelectedNode.Parent.Tag).IsServer();
                }

                Form frm = null;
                // Server properties open the normal or the combined editor. Client properties
                // always open the client editor.
                if (!bClient)
                {
                    // Selected Object/Device ?
                    if (prop.DialogType != DataType.none && prop.sDialogParam != "")
                    {
                        PCD3Property propcombobase = null;
                        if (tag is PCD3Device)
                        {
                            PCD3Device dev = tag as PCD3Device;
                            propcombobase = dev.GetProperty(prop.sDialogParam);
                        }
                        else if (tag is PCD3Object)
                        {
                            PCD3Object obj = tag as PCD3Object;
                            propcombobase = obj.GetProperty(prop.sDialogParam);
                        }
                        if (propcombobase != null)
                        {
                            // The combined editor receives both the property and its partner.
                            frm = new frmEditCombinedProperty(pcd3Config, prop, propcombobase, shortcut, bClient);
                        }
                        else
                        {
                            // The combined editor needs its partner property. Without it, only an
                            // error is shown and no dialog opens.
                            string mess = Strings.PcdStrings.ERR_COMBINED_PROPMISS;
                            mess = String.Format(mess, prop.sDialogParam);
                            MessageBox.Show(mess, Strings.PcdStrings.ERROR_HEAD,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                    else frm = new frmEditProperty(pcd3Config, prop, shortcut, bClient);
                }
                else frm = new frmEditClProperty(pcd3Config, prop, shortcut);

                // frm stays null when the partner property was missing, so no dialog opens.
                if (frm != null && frm.ShowDialog(this) == DialogResult.OK)
                {
                    // The list is rebuilt so that the new value, colour and flags appear.
                    UpdateProps();
                    SetPrjModified(true);
                }
            }
        }

        /// <summary>
        /// Clicking a column toggles sorting. Turning sorting off rebuilds the list, because None
        /// does not bring back the original order.
        /// </summary>
        private void lv_Properties_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
        {
            if (lv_Properties.Sorting != SortOrder.None)
            {
                lv_Properties.Sorting = SortOrder.None;
                UpdateProps();
            }
            else
            {
                // ListView sorts by the item text, which is the Name column, whichever column was
                // clicked.
                lv_Properties.Sorting = SortOrder.Ascending;
            }
        }

        private void lv_Properties_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (lv_Properties.SelectedItems.Count == 0) return;
            // Description rows are ignored, so the message panel keeps its text when one is
            // selected.
            if (lv_Properties.SelectedItems[0].Tag is PCD3Property)
            {
                string sMess = (lv_Properties.SelectedItems[0].Tag as PCD3Property).sMessage;
                // A property without its own message shows the stored compiler message again.
                if (sMess != "") SetMessage(sMess, false);
                else SetMessage(sCompiler, false);
            }
        }
        #endregion

        #region Toolbar
        /// <summary>
        /// Dispatches each toolbar button to the matching menu handler. The Help button opens the
        /// About dialog, and the configuration button runs mi_General_Click although that menu
        /// entry is hidden. Separators match no branch and do nothing.
        /// </summary>
        private void tb_Main_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            if (e.Button == tb_New) mi_New_Click(sender, e);
            else if (e.Button == tb_Open) mi_Open_Click(sender, e);
            else if (e.Button == tb_Save) mi_Save_Click(sender, e);
            else if (e.Button == tb_NewDev) mi_Device_New_Click(sender, e);
            else if (e.Button == tb_NewObj) mi_Object_New_Click(sender, e);
            else if (e.Button == tb_DelElem) mi_DevObj_Del_Click(sender, e);
            else if (e.Button == tb_Help) mi_Info_Click(sender, e);
            else if (e.Button == tb_Config) mi_General_Click(sender, e);
            else if (e.Button == tb_Datalink) mi_Datalink_Click(sender, e);
            else if (e.Button == tb_Filter) mi_Filter_Click(sender, e);
            else if (e.Button == tb_Ede) mi_ImportEde_Click(sender, e);
            else if (e.Button == tbUplMerge) mi_UplMerge_Click(sender, e);
        }
        #endregion

        #region Device/Object
        // Device/Object methods

        private void mi_Device_New_Click(object sender, System.EventArgs e)
        {
            leftSelectedNode = null;
            // false lets the dialog offer the server or the client role, depending on whether a
            // server already exists.
            NewDevice(false);
        }

        // Neue Objekt-Auswahl erscheint im sichtbaren Tree unter selektiertes Gerät.
        private void mi_Object_New_Click(object sender, System.EventArgs e)
        {
            leftSelectedNode = null;
            // The dialog is built before the selection check and is simply not shown when nothing
            // is selected.
            frmNewObject frm = new frmNewObject(pcd3Config);

            if (this.tv_Device.SelectedNode == null)
            {
                MessageBox.Show(this, Strings.PcdStrings.ERR_NO_DEV_SELECTED);
            }
            else
            {
                PCD3Device dev = null;
                if (tv_Device.SelectedNode.Parent == null)
                {
                    // A selected device gives no preselected object; a selected object is passed
                    // to the dialog together with its device.
                    dev = tv_Device.SelectedNode.Tag is PCD3Device ? (PCD3Device)tv_Device.SelectedNode.Tag : null;
                    frm.selectedObj = null;
                }
                else
                {
                    dev = tv_Device.SelectedNode.Parent.Tag is PCD3Device ? (PCD3Device)tv_Device.SelectedNode.Parent.Tag : null;
                    frm.selectedObj = (PCD3Object)tv_Device.SelectedNode.Tag;
                }
                frm.pcdDev = dev;
                bool bServer = dev.IsServer();
                // The dialog is told whether objects are created on a server or a client device.
                frm.bServer = bServer;

                if (frm.ShowDialog(this) == DialogResult.OK)
                {
                    PCD3Object obj = null;
                    // The step, count and start instance are parsed from the text of the dialog's
                    // up-down controls.
                    int Inc = int.Parse(frm.ud_Increment.Text);
                    int Cnt = int.Parse(frm.ud_ObjCount.Text);
                    int Inst = int.Parse(frm.ud_StartInstanz.Text);
                    // The instance upper limit is the Maximum of the start instance control.
                    decimal maxInc = frm.ud_StartInstanz.Maximum;
                    // Creates Cnt instances starting at Inst, with a step of Inc. For example,
                    // Inst=10, Cnt=3, Inc=5 gives 10, 15 and 20. The first instance above the
                    // dialog's maximum ends the loop.
                    for (int i = Inst; i < (Inst + (Cnt * Inc)); i += Inc)
                    {
                        // The loop bound is Inst + Cnt*Inc, so a count or a step of zero creates
                        // nothing.
                        if ((decimal)i <= maxInc)
                        {
                            PCD3Object selobj = (PCD3Object)frm.cb_ObjType.SelectedItem;

                            if (selobj == null)
                            {
                                DialogResult r = MessageBox.Show(this, Strings.PcdStrings.ERR_NO_OBJ_TYPE_FOUND,
                    Strings.PcdStrings.ERROR_HEAD, MessageBoxButtons.YesNo, MessageBoxIcon.Error);

                                // No stops the whole run; Yes skips this instance and goes on with
                                // the next one.
                                if (r == DialogResult.No)
                                {
                                    return;
                                }
                                continue;
                            }
                            else
                            {
                                obj = new PCD3Object();
                                // The type's own properties and the device's global object
                                // properties seed the object. "{0}" in the name becomes the
                                // instance, so "Temp_{0}" with i = 15 gives "Temp_15".
                                obj.Init(selobj.PropList, dev.GblObjPropList, selobj.sShortcut, selobj.sType,
                                    frm.tb_Name.Text.Replace("{0}", i.ToString()), i, "");
                            }



                            // An existing address or name on the device rejects only this
                            // instance, with a message, and the loop goes on.
                            if (dev != null && !pcd3Config.CheckIfObjExist(dev, obj, obj.GetAddr(), obj.sName))
                            {
                                bool add = true;
                                // Scales are calculated before any preset values are applied.
                                obj.CalculateScales();
                                // The object joins the device at once; a preset error answered
                                // with No later only keeps it out of the tree.
                                dev.AddObject(obj);

                                // The second character of the preset entry marks its source: 'P'
                                // means the project preset path, anything else the server path.
                                // The first four characters are a prefix and are removed before
                                // lookup.
                                if (frm.cb_Mask.Items.Count >= 0 && frm.cb_Mask.SelectedItem != null)
                                {
                                    string mask = frm.cb_Mask.SelectedItem.ToString();
                                    string presetPath = "";
                                    if (mask[1] == 'P') presetPath = pcd3Config.sProjectPresetPath;
                                    else presetPath = pcd3Config.sServerPresetPath;
                                    mask = mask.Remove(0, 4);
                                    PCD3Object newObj = pcd3Config.GetPresetObject(presetPath,
                                        mask, obj.nID);
                                    if (newObj != null)
                                    {
                                        if (newObj.bError)
                                        {
                                            DialogResult r = MessageBox.Show(this,
                                                String.Format(Strings.PcdStrings.ERR_MAIN_OBJPRESET, obj.sName, newObj.sMessage),
                                                Strings.PcdStrings.ERROR_HEAD, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Error);
                                            // "No" keeps the object in the device but leaves it
                                            // out of the tree; "Cancel" stops the remaining
                                            // instances.
                                            if (r == DialogResult.No) add = false;
                                            else if (r == DialogResult.Cancel) return;
                                        }
                                        // With no error, or after Yes to the error, the preset
                                        // values are applied.
                                        obj.UpdatePropValues(newObj);

                                    }
                                }

                                if (add)
                                {
                                    // Each group checkbox shows its group or deletes and hides it
                                    // on the new object.
                                    foreach (System.Windows.Forms.CheckBox chk in frm.groupBoxes)
                                    {
                                        if (chk.Checked) obj.ShowGroup(chk.Text);
                                        else
                                        {
                                            obj.DeleteGroup(chk.Text);
                                            obj.HideGroup(chk.Text);
                                        }
                                    }

                                    // The returned node is null when the filter excludes the type,
                                    // but the object still exists in the device.
                                    TreeNode tn = AddObjectNode(obj);
                                    // Sorting after every insert keeps the new node in order, so
                                    // it can be selected and scrolled to.
                                    tv_Device.Sort();
                                    if (tn != null)
                                    {
                                        // Selecting the new object means the next AddObjectNode in
                                        // this loop goes to its parent, which is the same device.
                                        tv_Device.SelectedNode = tn;
                                        tn.EnsureVisible();
                                    }
                                    SetPrjModified(true);
                                }
                            }
                            else
                            {
                                // Existing Address
                                string heading = Strings.PcdStrings.ERR_ADDRESS_HEAD;
                                string mess = String.Format(Strings.PcdStrings.ERR_ADDRESS_FORMAT, obj.GetAddr(), obj.sName);

                                MessageBox.Show(this, mess, heading,
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                        else
                        {
                            // Exceeding max instance
                            string heading = Strings.PcdStrings.ERR_ADDRESS_HEAD;
                            string mess = String.Format(Strings.PcdStrings.ERR_ADDRESS_INSTANCE, i);

                            MessageBox.Show(this, mess, heading,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                            // Later instances would be larger still, so the loop stops at the
                            // first one over the limit.
                            break;
                        }
                    }
                }
            }
        }

        private void mi_Expand_All_Click(object sender, System.EventArgs e)
        {
            leftSelectedNode = null;
            tv_Device.ExpandAll();
        }

        private void mi_Collapse_All_Click(object sender, System.EventArgs e)
        {
            leftSelectedNode = null;
            tv_Device.CollapseAll();
        }

        private void mi_Expand_Node_Click(object sender, System.EventArgs e)
        {
            // A right-clicked node takes priority over the selection.
            TreeNode selectedNode = (leftSelectedNode == null) ? tv_Device.SelectedNode : leftSelectedNode;
            leftSelectedNode = null;
            if (selectedNode != null)
                selectedNode.Expand();
        }

        private void mi_Collapse_Node_Click(object sender, System.EventArgs e)
        {
            TreeNode selectedNode = (leftSelectedNode == null) ? tv_Device.SelectedNode : leftSelectedNode;
            leftSelectedNode = null;
            if (selectedNode != null)
                selectedNode.Collapse();
        }

        /// <summary>
        /// Suggests a preset file name: the server device name, the client device shortcut plus the
        /// client object suffix, or the object name, always ending in .bnv.
        /// </summary>
        private void mi_Mask_New_Click(object sender, System.EventArgs e)
        {
            TreeNode selectedNode = (leftSelectedNode == null) ? tv_Device.SelectedNode : leftSelectedNode;
            leftSelectedNode = null;
            // The dialog is built up front; with no node it is never shown.
            frmSaveTemplate frm = new frmSaveTemplate(pcd3Config);

            if (selectedNode != null)
            {
                PCD3Device dev = null;
                if (selectedNode.Parent == null)
                {
                    PCD3Device devtag = (PCD3Device)selectedNode.Tag;
                    dev = devtag;
                    if (devtag.IsServer())
                    {
                        frm.tb_Name.Text = devtag.sName + ".bnv";
                    }
                    else
                    {
                        // Client devices are saved under their shortcut plus the client object
                        // suffix instead of their name.
                        frm.tb_Name.Text = devtag.sShortcut + "_" + pcd3Config.sClientObjShortcut + ".bnv";
                    }
                }
                else
                {
                    PCD3Object objtag = (PCD3Object)selectedNode.Tag;
                    frm.tb_Name.Text = objtag.sName + ".bnv";
                    dev = (PCD3Device)selectedNode.Parent.Tag;
                }
                // ':' cannot appear in Windows file names, so it is replaced.
                frm.tb_Name.Text = frm.tb_Name.Text.Replace(":", "_");

                // Without a project preset path only index 0 can be chosen. Otherwise index 1 is
                // preselected.
                if (pcd3Config.sProjectPresetPath == "")
                {
                    frm.cb_Type.Enabled = false;
                    frm.cb_Type.SelectedIndex = 0;
                }
                else
                {
                    frm.cb_Type.Enabled = true;
                    frm.cb_Type.SelectedIndex = 1;
                }

                // The dialog receives the model element itself, a PCD3Device or a PCD3Object.
                frm.objToSave = selectedNode.Tag;
                frm.ShowDialog();
            }
        }

        // Wird erst bei Änderung einer Units zurückgesetzt!
        private void mi_Save_Click(object sender, System.EventArgs e)
        {
            leftSelectedNode = null;
            SaveProject(false);
            // The compiler message is cleared even when the save dialog was cancelled.
            sCompiler = "";
            SetMessage(sCompiler, false);
        }

        private void mi_SaveAs_Click(object sender, System.EventArgs e)
        {
            leftSelectedNode = null;
            // true asks for a file name even when the project already has one.
            SaveProject(true);
            sCompiler = "";
            SetMessage(sCompiler, false);
        }

        private void mi_New_Click(object sender, System.EventArgs e)
        {
            leftSelectedNode = null;
            // create a new Project
            NewProject();
        }

        private void mi_Open_Click(object sender, System.EventArgs e)
        {
            bool oK = true;
            leftSelectedNode = null;

            // Soll beim Laden ein Refresh ausgeführt werden ?	
            if (bPrjModified)
            {
                // When the user cancels or the save fails, nothing more happens and the file
                // dialog is not shown.
                oK = PerformSaveProject(true);
            }

            if (oK)
            {
                // Open a new project
                if (openDlgPrj.ShowDialog(this) == DialogResult.OK)
                {
                    sCompiler = "";
                    SetMessage(sCompiler, false);
                    // OpenProject closes the current project before importing the chosen file.
                    OpenProject(openDlgPrj.FileName);
                }
            }
    }

        private void mi_Info_Click(object sender, System.EventArgs e)
        {
            leftSelectedNode = null;
            frmInfo frm = new frmInfo();
            frm.ShowDialog(this);
        }

        private void mi_DevObj_Del_Click(object sender, System.EventArgs e)
        {
            // Delete acts on whichever pane has focus: in the tree it removes a device or object,
            // in the list it resets a property value.
            if (tv_Device.Focused)
            {
                TreeNode tn;
                // A right-clicked node is preferred over the current selection.
                if (leftSelectedNode == null) tn = tv_Device.SelectedNode;
                else tn = leftSelectedNode;
                leftSelectedNode = null;
                if (tn == null) return;
                // The question shows the node text, which depends on the sort mode.
                string question = String.Format(Strings.PcdStrings.DELETE_ELEMENT, tn.Text);
                DialogResult result = DialogResult.Yes;
                // Confirmation is asked only in simple mode. Otherwise deletion happens at once.
                if (pcd3Config.SimpleMode)
                {
                    result = MessageBox.Show(this, question, "Warning",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                }
                if (result == DialogResult.Yes)
                {
                    object tag = tn.Tag;
                    if (tag is PCD3Device)
                    {
                        // The configuration drops the device; its node is removed further down.
                        pcd3Config.DelDevice((PCD3Device)tag);
                    }
                    else if (tag is PCD3Object)
                    {
                        PCD3Object obj = (PCD3Object)tag;
                        // An object is removed through its parent device; without a device parent,
                        // only its node is removed.
                        object tag2 = tn.Parent != null ? tn.Parent.Tag : null;
                        if (tag2 != null && tag2 is PCD3Device)
                        {
                            ((PCD3Device)tag2).DelObject(obj);
                        }
                    }
                    else
                    {
                        MessageBox.Show(this, Strings.PcdStrings.UNKNOWN_ERROR);
                        // Found a element in Tree, but no object or device in tag.
                    }

                    // The following sibling is found before Remove, because the index is gone
                    // afterwards. If the deleted node was last, the top node is selected instead.
                    bool delTv = (tv_Device.SelectedNode == tn);
                    TreeNode p = tv_Device.SelectedNode.Parent;
                    TreeNode newSel = null;
                    // Example: deleting the middle one of three siblings selects the third;
                    // deleting the third leaves newSel null.
                    if (delTv)
                    {
                        if (p != null)
                        {
                            // neu markierten Knoten selektieren nach Löschen
                            int newSelectedIndex = p.Nodes.IndexOf(tn);
                            if (newSelectedIndex >= 0 && newSelectedIndex < p.Nodes.Count - 1) //not the last node.
                            {
                                newSel = p.Nodes[newSelectedIndex + 1];
                            }
                        }
                        else if (tv_Device.Nodes.Contains(tn))
                        {
                            int newSelectedIndex = tv_Device.Nodes.IndexOf(tn);
                            if (newSelectedIndex >= 0 && newSelectedIndex < tv_Device.Nodes.Count - 1) //not the last node.
                            {
                                newSel = tv_Device.Nodes[newSelectedIndex + 1];
                            }
                        }
                    }

                    // This only changes the tree; the model was changed above.
                    tn.Remove();
                    // When the removed node was not the selected one, the selection is left alone.
                    if (delTv)
                    {
                        tv_Device.SelectedNode = (newSel != null) ? newSel : tv_Device.TopNode;
                    }

                    // The list is rebuilt for whatever is selected now.
                    UpdateProps();
                    SetPrjModified(true);

                    bool temp = false;
                    foreach (object o in pcd3Config.DeviceList)
                    {
                        PCD3Device dev = (PCD3Device)o;
                        if (dev.IsServer())
                        {
                            temp = true;
                            break;
                        }
                    }

                    // A project always needs a server device. When the last one is deleted, a new
                    // one is requested with server forced.
                    if (!temp)
                    {
                        // true forces the server role in the device dialog.
                        NewDevice(true);
                    }
                }
            }
            else if (lv_Properties.Focused)
            {
                leftSelectedNode = null;
                // The list branch also clears leftSelectedNode, so a later tree command does not
                // use a stale node.
                if (lv_Properties.SelectedItems.Count == 0) return;

                PCD3Property prop = lv_Properties.SelectedItems[0].Tag as PCD3Property;
                if (prop == null)
                {
                    // Kein PCD3-Property
                    PCD3Device dev = lv_Properties.SelectedItems[0].Tag as PCD3Device;
                    // Deleting the client "Description" row only clears the text.
                    if (dev != null && !dev.IsServer() && pcd3Config.allowEditClientDescription && lv_Properties.SelectedItems[0].Text == "Description")
                    {
                        // An empty description is left as it is, so the project is not marked
                        // modified when nothing changes.
                        if (!String.IsNullOrEmpty(dev._clDevDescription))
                        {
                            dev._clDevDescription = "";
                            lv_Properties.SelectedItems[0].SubItems[1].Text = "";
                            SetPrjModified(true);
                        }
                    }
                    return;
                }
                else
                {
                    // PCD3-Property
                    string attention = Strings.PcdStrings.ATTENTION_HEAD;
                    if (prop.CheckFlag(EnumFlag.Disable))
                    {
                        MessageBox.Show(this, Strings.PcdStrings.NO_EDIT_PROP,
                            attention, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    else if (pcd3Config.SimpleMode && prop.CheckFlag(EnumFlag.DisableSimple))
                    {
                        MessageBox.Show(this, Strings.PcdStrings.NO_SIMPLE_EDIT_PROP,
                            attention, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    string question = String.Format(Strings.PcdStrings.DELETE_ELEMENT, prop.sName);
                    DialogResult result = DialogResult.Yes;
                    if (pcd3Config.SimpleMode)
                    {
                        result = MessageBox.Show(this, question, Strings.PcdStrings.WARNING_HEAD,
                            MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                    }
                    if (result == DialogResult.Yes)
                    {
                        // "---" is the value that means "not set". UpdateProps shows such
                        // properties without flags.
                        prop.oValue = "---";
                        UpdateProps();
                        SetPrjModified(true);
                    }
                }
            }

        }

        private void mi_DevObj_Prop_Click(object sender, System.EventArgs e)
        {
            // Nothing happens when there is neither a selection nor a right-clicked node.
            if (this.tv_Device.SelectedNode == null && leftSelectedNode == null) return;

            TreeNode selectedNode = (leftSelectedNode == null) ? tv_Device.SelectedNode : leftSelectedNode;
            leftSelectedNode = null;

            if (selectedNode.Parent == null)
            {
                // The new-device dialog is reused in edit mode: the preset and client/server
                // choices are disabled, so only ID, name, character set and standard can change.
                frmNewDevice frm = new frmNewDevice(pcd3Config);
                // Device changes only permitted for one device in the configuration
                frm.sHelpKey = null;

                PCD3Device dev = (PCD3Device)selectedNode.Tag;
                frm.ud_ID.Text = dev.nID.ToString();
                frm.bEditDev = true;
                frm.tb_Name.Text = dev.sName;
                frm.cb_Mask.Enabled = false;
                frm.gb_CSMode.Enabled = false;
                // The role is shown but cannot change, since gb_CSMode is disabled.
                if (dev.IsServer()) frm.rb_Server.Checked = true; else frm.rb_Client.Checked = true;
                frm.devSelf = dev;

                if (frm.ShowDialog(this) == DialogResult.OK)
                {
                    // The ID is parsed from the up-down text.
                    dev.nID = int.Parse(frm.ud_ID.Text);
                    dev.sName = frm.tb_Name.Text;
                    // The node text is rebuilt from the changed device data and the sort mode.
                    selectedNode.Text = dev.BuildNodeName(mi_SortByName.Checked);

                    if (dev != null && frm.cb_CharSet.SelectedItem != null)
                    {
                        PCD3Config.ChoiceValueType chv = frm.cb_CharSet.SelectedItem as PCD3Config.ChoiceValueType;
                        // The standard is set only inside this check, so it is taken only when a
                        // character set is selected.
                        dev.CharacterSet = chv.sWriteVal;
                        chv = frm.cb_Standard.SelectedItem as PCD3Config.ChoiceValueType;
                        dev.Standard = chv.sWriteVal;
                    }

                    // Sorting again puts the renamed device in its place.
                    tv_Device.Sort();
                    SetPrjModified(true);
                }
            }
            else
            {
                PCD3Device dev = (PCD3Device)selectedNode.Parent.Tag;
                PCD3Object obj = (PCD3Object)selectedNode.Tag;
                // The object dialog gets the device and the object; the configuration is handed
                // over through a field.
                frmEditObject frm = new frmEditObject(dev, obj);

                frm.pcd3Config = pcd3Config;

                if (frm.ShowDialog(this) == DialogResult.OK)
                {
                    // ID and name are written back before the group changes are applied.
                    obj.nID = int.Parse(frm.ud_ObjID.Text);
                    obj.sName = frm.tb_ObjName.Text;
                    selectedNode.Text = obj.BuildNodeName(mi_SortByName.Checked);
                    tv_Device.Sort();
                    SetPrjModified(true);

                    bool changed = false;
                    foreach (System.Windows.Forms.CheckBox chk in frm.groupBoxes)
                    {
                        // Only checkboxes tagged "Group_Changed" were changed by the user. A group
                        // switched on gets its values from the chosen preset, a group switched off
                        // is deleted and hidden.
                        if (chk.Tag.ToString() == "Group_Changed")
                        {
                            if (chk.Checked)
                            {
                                if (frm.cb_Mask.Items.Count >= 0 && frm.cb_Mask.SelectedItem != null)
                                {
                                    string mask = frm.cb_Mask.SelectedItem.ToString();
                                    string presetPath = "";
                                    if (mask[1] == 'P') presetPath = pcd3Config.sProjectPresetPath;
                                    else presetPath = pcd3Config.sServerPresetPath;
                                    mask = mask.Remove(0, 4);
                                    bool update = true;
                                    PCD3Object newObj = pcd3Config.GetPresetObject(presetPath,
                                        mask, obj.nID);
                                    if (newObj != null)
                                    {
                                        if (newObj.bError)
                                        {
                                            DialogResult r = MessageBox.Show(this,
                                                String.Format(Strings.PcdStrings.ERR_MAIN_OBJGROUPPRESET, obj.sName, newObj.sMessage, chk.Text),
                                                Strings.PcdStrings.ERROR_HEAD, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Error);
                                            // "No" shows the group without preset values. "Cancel"
                                            // stops processing the remaining groups.
                                            if (r == DialogResult.No) update = false;
                                            else if (r == DialogResult.Cancel) return;
                                        }
                                        // Only the values of that group are taken from the preset.
                                        if (update) obj.UpdatePropValuesOfGroup(newObj, chk.Text);
                                    }
                                }
                                obj.ShowGroup(chk.Text);
                            }
                            else
                            {
                                obj.DeleteGroup(chk.Text);
                                obj.HideGroup(chk.Text);
                            }
                            changed = true;
                        }
                    }
                    // The list is rebuilt only when groups changed, since groups decide which
                    // properties are visible.
                    if (changed) UpdateProps();
                }
            }
        }

        private void mi_LogFile_Click(object sender, System.EventArgs e)
        {
            leftSelectedNode = null;
            // The check mark tracks whether the log window is shown.
            if (mi_LogFile.Checked)
            {
                OutputLog.Hide();
                mi_LogFile.Checked = false;
            }
            else
            {
                OutputLog.Show(this);
                mi_LogFile.Checked = true;
            }
        }

        private void mi_Close_Click(object sender, System.EventArgs e)
        {
            leftSelectedNode = null;
            // Close raises the Closing handler, which may ask to save and can cancel.
            Close();
        }

        #endregion

        #region Filemenu
        private void mi_General_Click(object sender, System.EventArgs e)
        {
            leftSelectedNode = null;
            // The dialog edits pcd3Config directly.
            frmConfGeneral frm = new frmConfGeneral(pcd3Config);

            if (frm.ShowDialog(this) == DialogResult.OK)
            {
                // UpdateProps runs because the dialog can change what is hidden or greyed.
                UpdateProps();

                // Simple mode can change in this dialog, so the menu state set at Load is applied
                // again.
                mi_Export.Enabled = !pcd3Config.SimpleMode;
                mi_Import_Csv.Enabled = !pcd3Config.SimpleMode;
                mi_Datalink.Enabled = !pcd3Config.SimpleMode;
                tb_Datalink.Enabled = mi_Datalink.Enabled;
            }
        }

        private void mi_Datalink_Click(object sender, System.EventArgs e)
        {
            leftSelectedNode = null;
            frmBACNetDataLink frm = new frmBACNetDataLink(pcd3Config);
            // The dialog edits the configuration's datalink object directly.
            frm.pcd3Datalink = pcd3Config.pcd3Datalink;

            // After the datalink dialog, the editor jumps to the server property marked
            // "JumpFromDataLink", attaches the APDU message to it and opens its editor.
            if (frm.ShowDialog(this) == DialogResult.OK)
            {
                // OK marks the project modified whether or not anything was changed.
                SetPrjModified(true);
                string mess = Strings.PcdStrings.MESS_MAX_APDU;
                MessageBox.Show(this, mess, Strings.PcdStrings.ATTENTION_HEAD, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                PCD3Device srv = pcd3Config.GetServerDevice();
                // Selecting the server node runs UpdateProps through AfterSelect, so its property
                // rows exist before Jump2Property looks for one.
                Jump2TreeTag(srv);

                // Bearbeitung des Headers
                if (srv != null)
                {
                    foreach (PCD3Property prop in srv.PropList)
                    {
                        if (prop.sInfo.Trim() == "JumpFromDataLink")
                        {
                            // The message is stored on the property, so selecting its row shows it
                            // in the status panel.
                            prop.sMessage = mess;
                            Jump2Property(prop);
                            // Opens the editor for the row that Jump2Property has just selected.
                            this.lv_Properties_DoubleClick(null, null);
                            return;
                        }
                    }
                }
            }
        }

        private void mi_Filter_Click(object sender, System.EventArgs e)
        {
            leftSelectedNode = null;
            frmFilter frm = new frmFilter(pcd3Config);

            if (frm.ShowDialog(this) == DialogResult.OK)
            {
                // BuildTree replaces every node, so the old selection is found again by its Tag. A
                // selected object keeps its device expanded.
                TreeNode tn_Sel = tv_Device.SelectedNode;
                bool collapse = true;
                if (tn_Sel != null && tn_Sel.Parent != null) collapse = false;
                // After BuildTree the last device added is selected, and that is the node the next
                // line expands.
                this.BuildTree();
                if (!collapse && tv_Device.SelectedNode != null) tv_Device.SelectedNode.Expand();

                // The lookup uses the old node's Tag, since the old node object is gone.
                TreeNode tn_Sel_New = TreeContainsNode(tn_Sel);
                if (tn_Sel != null && tn_Sel_New != null)
                {
                    tv_Device.SelectedNode = tn_Sel_New;
                    tn_Sel_New.EnsureVisible();
                }
                if (frm.Filter)
                {
                    // Image index 10 shows the filter is on; index 9 shows it is off.
                    this.tb_Filter.ImageIndex = 10; // Filter is On (use it!)
                }
                else
                {
                    this.tb_Filter.ImageIndex = 9;
                }
            }
        }

        private void mi_SortByType_Click(object sender, System.EventArgs e)
        {
            leftSelectedNode = null;
            // Clicking the order already in use does nothing.
            if (mi_SortByName.Checked)
            {
                mi_SortByName.Checked = false;
                mi_SortByType.Checked = true;
                ResortTree();
            }
        }

        private void mi_SortByName_Click(object sender, System.EventArgs e)
        {
            leftSelectedNode = null;
            if (mi_SortByType.Checked)
            {
                mi_SortByType.Checked = false;
                mi_SortByName.Checked = true;
                ResortTree();
            }
        }

        private void mi_Left_Sort_Click(object sender, System.EventArgs e)
        {
            leftSelectedNode = null;
            // Switches to the order that the entry's text names.
            if (mi_SortByName.Checked) mi_SortByType_Click(sender, e);
            else mi_SortByName_Click(sender, e);
        }

        private void mi_ImportEde_Click(object sender, System.EventArgs e)
        {
            leftSelectedNode = null;
            if (openDlgEde.ShowDialog(this) == DialogResult.OK)
            {
                EDEFile f = new EDEFile(pcd3Config);

                bool oK = f.Import(this, openDlgEde.FileName, "");
                if (oK)
                {
                    SetPrjModified(true);
                    // The tree is rebuilt only after a successful import, so it shows the imported
                    // elements.
                    BuildTree();
                }
            }
        }

        private void mi_ShowHelp_Click(object sender, System.EventArgs e)
        {
            leftSelectedNode = null;
            // A null keyword opens the table of contents.
            ShowHelp(null);
        }

        private void mi_ExportCsv_Click(object sender, System.EventArgs e)
        {
            leftSelectedNode = null;
            // The previous cursor is restored after the export returns.
            Cursor backup = this.Cursor;
            this.Cursor = Cursors.WaitCursor;
            CsvFile f = new CsvFile(pcd3Config);
            bool oK = f.Export(this);
            this.Cursor = backup;
        }

        private void mi_Import_Csv_Click(object sender, System.EventArgs e)
        {
            leftSelectedNode = null;
            Cursor backup = this.Cursor;
            this.Cursor = Cursors.WaitCursor;
            CsvFile f = new CsvFile(pcd3Config);

            bool oK = f.Import(this, "");
            this.Cursor = backup;
        }

        private void mi_UplMerge_Click(object sender, System.EventArgs e)
        {
            leftSelectedNode = null;
            UploadMerge f = new UploadMerge(pcd3Config);

            // Exceptions from the merge are shown as a message box instead of ending the program.
            try
            {
                f.Run(this);
            }
            catch (Exception ex2)
            {
                MessageBox.Show(this, ex2.Message, Strings.PcdStrings.ERROR_HEAD, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void mi_ExportExcel_Click(object sender, System.EventArgs e)
        {
            leftSelectedNode = null;
            Cursor backup = this.Cursor;
            this.Cursor = Cursors.WaitCursor;
            ExcelFile f = new ExcelFile(pcd3Config);
            bool oK = f.Export(this);
            this.Cursor = backup;
        }

        private void mi_ImportExcel_Click(object sender, System.EventArgs e)
        {
        }

        #endregion

        #region Methods
        // Display the Window caption.
        public void UpdateWndText()
        {
            // Example: FileName "plant.bnt" and PrjName "North", modified and read-only, give
            // "plant.bnt* [North] - " followed by the application name and " (Read-Only)".
            string rOnly = (bPrjReadOnly) ? " (Read-Only)" : "";
            if (bPrjModified)
            {
                Text = pcd3Config.FileName + "* [" + pcd3Config.PrjName + "] - " + sVerInfo.cAppName + rOnly;
            }
            else
            {
                Text = pcd3Config.FileName + " [" + pcd3Config.PrjName + "] - " + sVerInfo.cAppName + rOnly;
            }
        }

        // Display the project changed sign and invoke update
        // of window caption.
        public void SetPrjModified(bool bMod)
        {
            // In this form the flag is only assigned here, so the title follows it.
            bPrjModified = bMod;
            UpdateWndText();

            // Save stays enabled even for an unmodified project.
            tb_Save.Enabled = true;
            mi_Save.Enabled = true;
        }

        // Store the whole project in a file.
        // If bSaveAs is set a new file name will always be demanded.
        public void SaveProject(bool bSaveAs)
        {
            // A project without a file name, or Save As, asks for a name first.
            if (String.IsNullOrEmpty(pcd3Config.sPrjFile) || bSaveAs)
            {
                // Neues Projekt = sPrjFile = leer => demand filename
                if (!String.IsNullOrEmpty(pcd3Config.sPrjFile))
                {
                    // The dialog starts at the current file's folder and name.
                    saveDlgPrj.FileName = Path.GetFileName(pcd3Config.sPrjFile);
                    saveDlgPrj.InitialDirectory = Path.GetDirectoryName(pcd3Config.sPrjFile);
                }
                saveDlgPrj.OverwritePrompt = true;
                // Cancelling returns with bPrjModified unchanged, which PerformSaveProject reads
                // as not saved.
                if (saveDlgPrj.ShowDialog() == DialogResult.OK)
                {
                    pcd3Config.sPrjFile = saveDlgPrj.FileName;
                }
                else return;
            }

            if (!String.IsNullOrEmpty(pcd3Config.sPrjFile))
            {
                BACNetFile f = new BACNetFile(pcd3Config);
                // Only after a successful save, the short and the long EDE export and the text
                // export are written next to the project.
                if (f.Export(this, pcd3Config.sPrjFile))
                {
                    // Cleared only after the project file was written.
                    SetPrjModified(false);
                    EDEFile e = new EDEFile(pcd3Config);
                    // Export in kurzem EDE-Format (wie Server-Format)
                    e.Export(this, 2, 2);
                    // Export in langem EDE-Format
                    e.Export(this, 1, -1);
                    // Export in Textformat
                    TextFile txt = new TextFile(pcd3Config);
                    txt.Export();
                }
            }

            // The read-only state is read from the file again after each save for the window
            // title. If that fails, the title and the list are not refreshed.
            try
            {
                // This also runs when the export failed; a file that cannot be read throws and
                // ends here without refreshing the title.
                FileAttributes attrs = File.GetAttributes(pcd3Config.sPrjFile);
                bPrjReadOnly = ((attrs & FileAttributes.ReadOnly) == FileAttributes.ReadOnly);
            }
            catch (Exception ex)
            {
                SetMessage(ex.Message, false, true);
                OutputLog.Add(ex.Message + "\n", Color.Red);
                return;
            }

            UpdateWndText();
            // UpdateProps refreshes the flags and values shown after the export.
            UpdateProps();
        }

        // CreateNewDocument
        public void NewProject()
        {
            bool oK = true;

            // Check for changes to the project.
            if (bPrjModified)
            {
                oK = PerformSaveProject(true);
            }

            // If no changes or no changes saved create new project.
            if (oK)
            {
                // New Project
                CloseProject();
                // A fresh datalink replaces the old project's settings.
                pcd3Config.pcd3Datalink = new PCD3Datalink();
                sCompiler = "";
                SetMessage(sCompiler, false);
                // The first device of a new project is forced to be a server; cancelling the
                // dialog leaves an empty project.
                NewDevice(true);
            }
        }
        // OpenProject
        // Open the specified Filename.
        // Returns false if there was a problem.
        public bool OpenProject(string sFileName)
        {
            // Maybe changes to the project have to be saved first.
            CloseProject();

            // Check Read-Only
            FileAttributes attrs;
            // The current project is already gone at this point, so a file that cannot be read
            // leaves the editor empty.
            try
            {
                attrs = File.GetAttributes(sFileName);
                bPrjReadOnly = ((attrs & FileAttributes.ReadOnly) == FileAttributes.ReadOnly);
            }
            catch (Exception e)
            {
                SetMessage(e.Message, false, true);
                OutputLog.Add(e.Message + "\n", Color.Red);
                // false is returned only here, for a file whose attributes cannot be read.
                return false;
            }

            BACNetFile f = new BACNetFile(pcd3Config);
            // Import warnings are written to the log. The tree is rebuilt only when the import
            // succeeded.
            bool oK = f.Import(this, sFileName, true);

            if (oK)
            {
                if (f.sError.Count != 0)
                {
                    // Import warnings are logged in red.
                    OutputLog.AddLines(f.sError, Color.Red);
                }
                BuildTree();
                // The file name is stored only after a successful import.
                pcd3Config.sPrjFile = sFileName;
                UpdateProps();
                UpdateWndText();
            }

            bool server = false;
            foreach (PCD3Device dev in pcd3Config.DeviceList)
            {
                if (dev.IsServer())
                {
                    server = true;
                    break;
                }
            }

            // With no server device, one is requested now. Before Load has finished, the timer
            // requests it later.
            if (!server)
            {
                // true forces the server role.
                if (bLoad) NewDevice(true);
                else
                {
                    w4wFor = Wait4What.NewDev;
                    timWait4Load.Enabled = true;

                    if (sCompiler != "")
                    {
                        SetMessage(sCompiler, false);
                    }
                }
            }
            else
            {
                if (sCompiler != "")
                {
                    // With a server present, the stored compiler message is shown and navigated
                    // to.
                    SetMessage(sCompiler, true);
                }
            }

            // Tells the host which file is now open. This happens even when the import failed; the
            // method still returns true.
            _mess.NotifNewOpen(sFileName);

            return true;
        }

        // Delete old project and start an empty one.
        public void CloseProject()
        {
            tv_Device.Nodes.Clear();
            lv_Properties.Items.Clear();
            // The model is emptied together with both views.
            pcd3Config.DeviceList.Clear();

            // An empty name makes the next SaveProject ask for a file.
            pcd3Config.sPrjFile = "";
            UpdateWndText();
            sb_ObjCount.Text = "";
            SetMessage("", false);
        }

        // Create a new Device
        private void NewDevice(bool bForceServer)
        {
            frmNewDevice frm = new frmNewDevice(pcd3Config);
            // bForceServer is handed to the dialog, which decides how to apply it.
            frm.bForceServer = bForceServer;
            // Both preset folders are passed so the dialog can list presets from either one.
            frm.sServerPresetPath = pcd3Config.sServerPresetPath;
            frm.sProjectPresetPath = pcd3Config.sProjectPresetPath;

            // Only one server is offered: once a server exists, new devices are always clients.
            if (pcd3Config.CheckIfServerExist())
            {
                frm.rb_Client.Checked = true;
                frm.gb_CSMode.Enabled = false;
            }
            else
            {
                frm.rb_Server.Checked = true;
                frm.gb_CSMode.Enabled = true;
            }

            if (frm.ShowDialog(this) == DialogResult.OK)
            {
                PCD3Device dev = null;
                
                // With a preset selected, the device comes from the preset file. The preset source
                // is decoded as for objects: the second character 'P' means the project path and
                // the first four characters are removed.
                if (frm.cb_Mask.Items.Count >= 0 && frm.cb_Mask.SelectedItem != null)
                {
                    string mask = frm.cb_Mask.SelectedItem.ToString();
                    string presetPath = "";
                    if (mask[1] == 'P') presetPath = pcd3Config.sProjectPresetPath;
                    else presetPath = pcd3Config.sServerPresetPath;
                    mask = mask.Remove(0, 4);
                    // The preset builds the device with the entered ID and the chosen role.
                    dev = pcd3Config.GetPresetDevice(presetPath,
                        mask, int.Parse(frm.ud_ID.Text), frm.rb_Server.Checked);
                    if (dev != null)
                    {
                        // The entered name replaces the name from the preset.
                        dev.sName = frm.tb_Name.Text;
                    }
                }
                else
                {
                    dev = new PCD3Device();
                    if (frm.rb_Server.Checked)
                    {
                        // Without a preset, the device is initialised from the configuration's
                        // default server or client device.
                        dev.Init(pcd3Config.DefaultServerDevice,
                            int.Parse(frm.ud_ID.Text), true);
                        if (dev != null) dev.sName = frm.tb_Name.Text;
                    }
                    else
                    {
                        dev.Init(pcd3Config.DefaultClientDevice,
                            int.Parse(frm.ud_ID.Text), false);
                        if (dev != null) dev.sName = frm.tb_Name.Text;
                    }
                }

                if (dev != null && frm.cb_CharSet.SelectedItem != null)
                {
                    PCD3Config.ChoiceValueType chv = frm.cb_CharSet.SelectedItem as PCD3Config.ChoiceValueType;
                    dev.CharacterSet = chv.sWriteVal;
                }

                if (dev != null && frm.cb_Standard.SelectedItem != null)
                {
                    PCD3Config.ChoiceValueType chv = frm.cb_Standard.SelectedItem as PCD3Config.ChoiceValueType;
                    dev.Standard = chv.sWriteVal;
                }

                // A preset that gives no device adds none; a preset error asks whether to add the
                // device anyway.
                bool oK = dev != null;
                if (oK && dev.bError)
                {
                    oK = MessageBox.Show(this,
                        String.Format(Strings.PcdStrings.ERR_MAIN_DEVPRESET, dev.sMessage),
                        Strings.PcdStrings.ERROR_HEAD, MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.Yes;
                }
                if (oK)
                {
                    // The model gets the device first, then the tree; AddDeviceNode also selects
                    // the node.
                    pcd3Config.AddDevice(dev);
                    TreeNode tn = AddDeviceNode(dev);
                    tv_Device.Sort();
                    if (tn != null)
                    {
                        tv_Device.SelectedNode = tn;
                        tn.EnsureVisible();
                    }
                    SetPrjModified(true);
                }
            }
        }

        // Return saysWether to proceed or not.
        private bool PerformSaveProject(bool ask)
        {
            // Returns true when the caller may go on: after a successful save, or after No.
            bool oK = true;

            DialogResult r;
            if (ask)
            {
                r = MessageBox.Show(this, Strings.PcdStrings.SAVE_PROJ, Strings.PcdStrings.SAVE_PROJ_HEAD,
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            }
            else
            {
                r = DialogResult.Yes;
            }

            // Yes saves. When the project is read-only, Save As is used. If bPrjModified is still
            // set afterwards, the save was cancelled or failed and the caller must stop. No
            // discards by clearing the flag.
            switch (r)
            {
                case DialogResult.Yes:
                    // A read-only project goes through Save As, so it is written to another file.
                    SaveProject(bPrjReadOnly);
                    if (bPrjModified) oK = false;
                    break;
                case DialogResult.No:
                    break;
                case DialogResult.Cancel:
                    oK = false;
                    break;
            }
            if (oK)
            {
                // After No this clears the flag, so the unsaved changes are no longer reported.
                SetPrjModified(false);
            }
            return oK;
        }

        // display help
        public void ShowHelp(string keyword)
        {
            // With a keyword the help index is opened, otherwise the table of contents. The hidden
            // owner form is kept for reuse.
            HelpNavigator nav = HelpNavigator.TableOfContents;
            if (keyword != null) nav = HelpNavigator.KeywordIndex;
            if (helpHiddenForm == null) helpHiddenForm = new System.Windows.Forms.Form();
            // The help file name comes from the configuration.
            Help.ShowHelp(helpHiddenForm, pcd3Config.HelpFile, nav, keyword);
        }

        public void Jump2Object(PCD3Device dev, string shortcut, int nID)
        {
            // The first object with a matching shortcut and ID is selected; with no match, nothing
            // changes.
            if (dev == null) return;
            foreach (PCD3Object obj in dev.ObjList)
            {
                if (obj.sShortcut == shortcut && obj.nID == nID)
                {
                    Jump2TreeTag(obj);
                    return;
                }
            }
        }

        public void Jump2Object(PCD3Device dev, string name)
        {
            if (dev == null || name == null) return;
            foreach (PCD3Object obj in dev.ObjList)
            {
                // Only the search name is trimmed, not the stored names.
                if (obj.sName == name.Trim())
                {
                    Jump2TreeTag(obj);
                    return;
                }
            }
        }

        public void Jump2Property(object obj, string sDefinition)
        {
            // prop stays null for any other type; the tree jump still runs, and the property jump
            // returns at once.
            PCD3Property prop = null;
            if (obj is PCD3Object)
            {
                prop = (obj as PCD3Object).GetProperty(sDefinition);
            }
            else if (obj is PCD3Device)
            {
                prop = (obj as PCD3Device).GetProperty(sDefinition);
            }
            // The tree jump comes first, because it fills the list that Jump2Property searches.
            Jump2TreeTag(obj);
            Jump2Property(prop);
        }

        /// <summary>
        /// Only selects the row when the property is already in the list, so the owning node must
        /// be selected first.
        /// </summary>
        public void Jump2Property(PCD3Property prop)
        {
            if (prop == null) return;
            foreach (ListViewItem lvi in lv_Properties.Items)
            {
                // Rows are matched by reference to the property.
                if (lvi.Tag == prop)
                {
                    lv_Properties.SelectedItems.Clear();
                    lvi.Selected = true;
                    // Focus moves to the list so that the selected row is shown as highlighted.
                    lv_Properties.Focus();
                    lvi.Focused = true;
                    return;
                }
            }
        }

        /// <summary>
        /// How a compiler message is formatted and where it leads: to a tree element, to the
        /// datalink dialog, or nowhere.
        /// </summary>
        private enum MessType
        { Object, Datalink, Text }

        /// <summary>
        /// Shorthand for messages that do not come from the host's error channel.
        /// </summary>
        private void SetMessage(string mess, bool bNav)
        {
            SetMessage(mess, bNav, false);
        }

        /// <summary>
        /// Used to marshal SetMessage onto the UI thread.
        /// </summary>
        private delegate void SetMessageDel(string mess, bool bNav);

        // Format compiler message:
        // e.g. Error,EndFunc,warning: (Global Page 0) Compiler - Device '1' Object 'qqq' Property 'Identifier' - Integer expected, "1LAN2_myDevice"
        private void SetMessage(string mess, bool bNav, bool byErrMess)
        {
            // Handle Threading
            if (this.InvokeRequired)
            {
                SetMessageDel method = new SetMessageDel(SetMessage);
                // The marshalled call goes through the two-argument overload, so byErrMess is
                // false on the UI thread.
                this.Invoke(method, new object[] { mess, bNav} );
                return;
            }
            
            // If the message is an error or a warning
            if (mess.StartsWith("Error") || mess.StartsWith("Warning"))
            {
                // obj and sPropName are filled only for messages about a device or an object, and
                // they drive the navigation at the end.
                object obj = null;
                string sPropName = null;
                MessType bMessType = MessType.Text;
                // Example: "Error:a.bnt:p:H:Val:bad" gives six fields. Field 1 "a.bnt" is checked
                // against the open file, field 3 "H" is the header, field 4 "Val" the property and
                // field 5 the text.
                string[] sSplit = mess.Trim().Split(':');

                // comparison
                int i = SetMessage_GetIdx(sSplit, byErrMess);

                // i is 3 when the context matches and -1 otherwise; a message with fewer than four
                // fields falls through to the raw text.
                if (sSplit != null && i >= 0 && sSplit.Length > i)
                {
                    // The first field, such as "Error", starts the formatted text.
                    string messAdd = sSplit[0] + ": ";
                    string[] sppath = BACNetFile.ParseHeader(sSplit[i].Trim());
                    if (sppath != null && sppath.Length > 0)
                    {
                        switch (sppath[0])
                        {
                            case "data_link":
                            // The fd and bbmd sections belong to the datalink configuration.
                            case "fd":    // F:
                            case "bbmd":  // B:
                                bMessType = MessType.Datalink;
                                break;
                            case "header": // Keine Message, nur Info
                                break;
                            default:
                                // Any other header is looked up in the tree. An unknown reference
                                // is still handled as an object message, but obj stays null and no
                                // navigation follows.
                                obj = GetHeaderObject(sSplit[i].Trim());
                                if (obj is PCD3Device)
                                {
                                    messAdd = messAdd + Strings.PcdStrings.COMP_MESS_DEVICE + sSplit[i].Trim();
                                }
                                else if (obj is PCD3Object)
                                {
                                    messAdd = messAdd + Strings.PcdStrings.COMP_MESS_OBJECT + sSplit[i].Trim();
                                }
                                else
                                {
                                    messAdd = messAdd + Strings.PcdStrings.COMP_MESS_UNKNOWNREF + sSplit[i].Trim();
                                }
                                bMessType = MessType.Object;
                                break;
                        }
                        // With no field after the header, the status text is not changed here.
                        if (sSplit.Length > i + 1)
                        {
                            switch(bMessType)
                            {
                                case MessType.Text:
                                    // A header-only message is shown unformatted.
                                    messAdd = mess;
                                    break;

                                case MessType.Datalink:
                                    messAdd = messAdd + Strings.PcdStrings.COMP_MESS_DATALINK + sSplit[i].Trim() + ": ";
                                    // The message text may contain ':' itself, so the remaining
                                    // fields are joined again with ':' and the last one is
                                    // trimmed.
                                    for (int x = i + 1; x < sSplit.Length; x++)
                                    {
                                        messAdd = messAdd + sSplit[x] + ":";
                                    }
                                    messAdd = messAdd.TrimEnd(':');
                                    break;

                                case MessType.Object:
                                    // Exactly one field after the header is a device-level
                                    // message. The six-field example above is a property message:
                                    // "Val" becomes sPropName and "bad" the text.
                                    if (sSplit.Length == i + 2)
                                    {
                                        // Device Error
                                        messAdd = messAdd + " - " + sSplit[i + 1];
                                    }
                                    else if (sSplit.Length > i + 2)
                                    {
                                        // Property Error
                                        if (sSplit[i + 1].IndexOf(",") > -1)
                                        {
                                            // no attribute name!
                                            messAdd = messAdd + " - " + sSplit[i + 1].Replace("'", "").Trim();
                                        }
                                        else
                                        {
                                            // Quotes around the name are removed, so 'Identifier'
                                            // in quotes becomes Identifier.
                                            sPropName = sSplit[i + 1].Trim().Trim('\'');
                                            messAdd = messAdd + Strings.PcdStrings.COMP_MESS_PROPERTY + sPropName + " - ";
                                        }
                                        for (int x = i + 2; x < sSplit.Length; x++)
                                        {
                                            messAdd = messAdd + sSplit[x] + ":";
                                        }
                                        messAdd = messAdd.TrimEnd(':');
                                    }
                                    break;
                            }

                            sb_Info.Text = messAdd;
                            sb_Info.ToolTipText = messAdd;
                        }
                    }
                    else
                    {
                        // A header that cannot be parsed shows the raw message.
                        sb_Info.Text = mess;
                        sb_Info.ToolTipText = mess;
                    }
                }
                else
                {
                    // A message for another file, or with too few fields, is shown as it came.
                    sb_Info.Text = mess;
                    sb_Info.ToolTipText = mess;
                }

                // Navigation is skipped while a dialog owned by this form is open.
                if (bNav && bMessType == MessType.Object && OwnedForms.Length == 0)
                {
                    if (obj != null)
                    {
                        // A property name selects the element and then its row; without one, only
                        // the element is selected.
                        if (sPropName != null && sPropName != "") Jump2Property(obj, sPropName);
                        else
                        {
                            Jump2TreeTag(obj);
                        }
                    }
                }
                else if (bNav && bMessType == MessType.Datalink && OwnedForms.Length == 0)
                {
                    // In simple mode the datalink dialog is disabled, so no navigation happens.
                    if (!pcd3Config.SimpleMode)
                    {
                        // Before Load has finished, the datalink dialog is opened by the timer.
                        if (bLoad) mi_Datalink_Click(this, new System.EventArgs());
                        else
                        {
                            w4wFor = Wait4What.DataLink;
                            timWait4Load.Enabled = true;
                        }
                    }
                }
            }
            else
            {
                // Other text, including the empty string used to clear the panel, is shown
                // unchanged.
                sb_Info.Text = mess;
                sb_Info.ToolTipText = mess;
            }
        }

        /// <summary>
        /// Fires once after Load. bDone and Close make sure the pending dialog opens only once.
        /// SynchronizingObject runs this handler on the UI thread.
        /// </summary>
        private void timWait4Load_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (bLoad && !bDone)
            {
                bDone = true;
                timWait4Load.Enabled = false;
                // Close releases the timer, so it does not tick again.
                timWait4Load.Close();
                switch (w4wFor)
                {
                    case Wait4What.DataLink:
                        mi_Datalink_Click(this, new System.EventArgs());
                        break;
                    case Wait4What.NewDev:
                        NewDevice(true);
                        break;
                }
            }
        }

        /// <summary>
        /// Maps a compiler header path to a tree element. Two fields mean server shortcut and ID;
        /// if the shortcut is the default server device's, the result is the server itself. Three
        /// fields mean client device ID, shortcut and object ID.
        /// </summary>
        private object GetHeaderObject(string sCmd)
        {
            string[] sppath = BACNetFile.ParseHeader(sCmd);
            // A two-field header whose first field is the default server shortcut means the server
            // device itself.
            if (sppath != null && sppath.GetLength(0) == 2 && sppath[0] == pcd3Config.DefaultServerDevice.sShortcut)
            {
                // Header ALARM
                return pcd3Config.GetServerDevice();
            }
            else
            {
                PCD3Device serverDev;
                PCD3Object obj;
                string storeObjSc;

                if (sppath.GetLength(0) == 2)
                {
                    // Server Object
                    serverDev = pcd3Config.GetServerDevice();
                    if (serverDev == null)
                    {
                        // Keine Objekte vorhanden!
                        return null;
                    }
                    foreach (object o in serverDev.ObjList)
                    {
                        obj = (PCD3Object)o;
                        // IDs are compared as text: ID 7 matches "7" but not "07".
                        if (obj.sShortcut == sppath[0].Trim() && obj.nID.ToString() == sppath[1].Trim()) return obj;
                    }
                }
                else if (sppath.GetLength(0) == 3)
                {
                    // Client Object or Client Device
                    serverDev = null;
                    foreach (PCD3Device dev in pcd3Config.DeviceList)
                    {
                        // The loop does not stop at a match, so with duplicate IDs the last device
                        // wins.
                        if (dev.nID.ToString() == sppath[0].Trim()) serverDev = dev;
                    }
                    // The client device's own shortcut in the middle field refers to the device,
                    // not to an object; a device that is not in the project gives null.
                    if (sppath[1] == pcd3Config.DefaultClientDevice.sShortcut || serverDev == null)
                    {
                        return serverDev;
                    }
                    foreach (object o in serverDev.ObjList)
                    {
                        obj = (PCD3Object)o;
                        // Client objects are stored with "_" and the client object shortcut
                        // appended to the type shortcut.
                        storeObjSc = sppath[1].Trim() + "_" + pcd3Config.sClientObjShortcut;
                        if (obj.sShortcut == storeObjSc && obj.nID.ToString() == sppath[2].Trim())
                        {
                            return obj;
                        }
                    }
                }
                return null;
            }
        }

        private void stBar_DoubleClick(object sender, System.EventArgs e)
        {
            // Navigation is only triggered when the preceding panel click was on the info panel.
            if (bsb_Info_Clicked)
            {
                if (sb_Info.Text.StartsWith("Error") || sb_Info.Text.StartsWith("Warning"))
                {
                    // The stored compiler message, not the panel text, is parsed again, this time
                    // with navigation on.
                    SetMessage(sCompiler, true);
                }
            }
            // Reset, so a later double-click elsewhere does not navigate.
            bsb_Info_Clicked = false;
        }

        private void stBar_PanelClick(object sender, System.Windows.Forms.StatusBarPanelClickEventArgs e)
        {
            // Only a click on the info panel arms the double-click navigation.
            bsb_Info_Clicked = e.StatusBarPanel == sb_Info;
        }

        private void stBar_Click(object sender, System.EventArgs e)
        {
            // A plain click clears the flag set by PanelClick.
            bsb_Info_Clicked = false;
        }

        private void tv_Device_MouseDown(object sender, MouseEventArgs e)
        {
            // A right click records the node under the cursor, so context-menu commands act on it
            // instead of on the selected node. Every handler clears it after use.
            if (e.Button == MouseButtons.Right)
                leftSelectedNode = this.tv_Device.HitTest(e.Location).Node;
            else leftSelectedNode = null;
        }

        private void lv_Properties_MouseDown(object sender, MouseEventArgs e)
        {
            // The menu entries are enabled again on each click. For client description rows they
            // are disabled.
            mc_Right_Prop.Enabled = true;
            cm_Right_Del.Enabled = true;
            if (e.Button == MouseButtons.Right)
            {
                // With no selected row, the entries stay enabled.
                if (lv_Properties.SelectedItems.Count == 0) return;

                PCD3Property prop = lv_Properties.SelectedItems[0].Tag as PCD3Property;
                if (prop == null)
                {
                    // Kein PCD3-Property
                    ListViewItem itm = lv_Properties.SelectedItems[0];
                    PCD3Device dev = itm.Tag as PCD3Device;
                    // A client device's description row can be edited only when
                    // allowEditClientDescription is set.
                    if (!pcd3Config.allowEditClientDescription && dev != null && !dev.IsServer() && itm.Text == "Description")
                    {
                        mc_Right_Prop.Enabled = false;
                        cm_Right_Del.Enabled = false;
                    }
                    PCD3Object obj = itm.Tag as PCD3Object;
                    // A client object's "(Description)" row can never be edited or deleted from
                    // the menu.
                    if (obj != null && !obj.Device.IsServer()
                        && itm.Text == "(Description)")
                    {
                        mc_Right_Prop.Enabled = false;
                        cm_Right_Del.Enabled = false;
                    }
                }
                else
                {
                    // PCD3-Property
                }
            }
        }

        public void PrintToLog(string fmt, params object[] args)
        {
            if (OutputLog != null)
            {
                // fmt follows String.Format rules, so literal braces must be doubled.
                string mess = String.Format(fmt, args);
                OutputLog.Add(mess);
            }
        }

        private void mi_View_Popup(object sender, System.EventArgs e)
        {
            mi_LogFile.Checked = OutputLog.Visible;
        }

        #region Singleton Pipe
        private void StartPipeManager()
        {
        }

        private void StopPipeManager()
        {
        }
        #endregion

        /// <summary>
        /// Handles a command line forwarded from a second start. It runs on the UI thread, and
        /// _isCommandLineActive holds back error messages until processing is finished.
        /// </summary>
        internal void CommandLine_ReceivedMessage(string gotMessage)
        {
            if (this.InvokeRequired)
            {
                // Marshal the call to the UI thread
                ReceivedMessageAction method = new ReceivedMessageAction(CommandLine_ReceivedMessage);
                // Invoke blocks until the UI thread has handled the message.
                this.Invoke(method, new object[] { gotMessage });
            }
            else
            {
                // Set before any work, so errors that arrive meanwhile are handed to the worker.
                _isCommandLineActive = true;

                try
                {
                    // A minimised window is restored and brought forward for the new request.
                    if (this.WindowState == FormWindowState.Minimized) this.WindowState = FormWindowState.Normal;
                    this.BringToFront();

                    // Get Commandline
                    string[] sa = null;
                    // A malformed line leaves sa null, and then nothing further is done. The block
                    // below also needs no dialog owned by this form to be open, and at least the
                    // two positional arguments.
                    try
                    {
                        sa = CmdLineToArgvW.SplitArgs(gotMessage.Trim());
                    }
                    catch (ArgumentException)
                    {
                        PrintToLog("Bad command line: {0}\n", gotMessage.Trim());
                    }

                    // Read stored data of running application
                    if (this.OwnedForms.Length <= 0 && sa != null && sa.Length >= 2)
                    {
                        string filenameInvoker = "";
                        string CPUPath = "";
                        string sparam = "";
                        bool showSCError = false;
                        for (int i = 0; i < sa.Length; i++)
                        {
                            switch (i)
                            {
                                case 0:
                                    // Project filename with path
                                    filenameInvoker = sa[i].Trim('"');
                                    break;

                                case 1:
                                    // cpu.xml path
                                    CPUPath = sa[i].Trim('"');
                                    break;

                                default:
                                    sparam = sa[i].Trim();
                                    if (sparam.StartsWith("/ERROR="))
                                    {
                                        showSCError = true;
                                        // The check uses the project that was open before this
                                        // request, since any reopening happens later.
                                        if (pcd3Config.sPrjFile != "")
                                        {
                                            sCompiler = sparam.Substring(7, sparam.Length - 7).Trim('"');
                                        }
                                    }
                                    else if (sparam.StartsWith("/LOG"))
                                    {
                                        // Unlike the constructor, /LOG is matched case-sensitively
                                        // here.
                                        mi_LogFile.Visible = true;
                                        OutputLog.Disabled = false;
                                    }
                                    break;
                            }
                        }

                        // ask ends up false when the user cancelled saving, which suppresses the
                        // warning and the navigation below.
                        bool ask = true;
                        // The project is reloaded only when the project file or the cpu.xml path
                        // differs from the current one.
                        if (filenameInvoker != pcd3Config.sPrjFile || CPUPath != pcd3Config.sCPUPath)
                        {
                            if (bPrjModified)
                            {
                                ask = PerformSaveProject(true);
                            }

                            if (ask)
                            {
                                // OpenProject clears the message. The compiler message is restored
                                // when /ERROR was given.
                                string oldCompiler = sCompiler;
                                sCompiler = "";
                                SetMessage(sCompiler, false);

                                // Load new project-file 
                                OpenProject(filenameInvoker);

                                // Set cpu.xml path
                                pcd3Config.sCPUPath = CPUPath;

                                if (showSCError)
                                {
                                    sCompiler = oldCompiler;
                                }
                            }
                        }

                        // An unsaved project may differ from what was compiled, so the user is
                        // warned.
                        if (ask && bPrjModified && showSCError)
                        {
                            MessageBox.Show(this, Strings.PcdStrings.COMP_MESS_FILECHANGED,
                                Strings.PcdStrings.WARNING_HEAD, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }

                        // Navigation needs an open project, a message from /ERROR= and no
                        // cancelled save.
                        if (pcd3Config.sPrjFile != "" && sCompiler != "" && showSCError != false && ask == true)
                        {
                            // Set message and select in Project-Tree if possible
                            SetMessage(sCompiler, true);
                        }
                    }
                }
                finally
                {
                    _isCommandLineActive = false;
                }
            }
        }
        #endregion

        internal bool CheckUserKey()
        {
            // Reads the user name from the PG5 API. If none is present, startup stops.
            bool isPresent = false;
            // A 256-character buffer receives the name.
            StringBuilder sb = new StringBuilder(256);
            isPresent = Pg5Api.PgLANVEREXGetUserName(sb);

            // The name is stored even when the call reports no user.
            sVerInfo.cUserName = sb.ToString().Trim();

            if (!isPresent)
            {
                MessageBox.Show(Strings.PcdStrings.NO_USER_KEY,
                Strings.PcdStrings.ERROR_HEAD, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return isPresent;
        }

        [DllImport("kernel32.dll", EntryPoint = "LoadLibrary")]
        static extern IntPtr LoadLibrary(string dllName);

        [DllImport("kernel32.dll", EntryPoint = "LoadLibrary")]
        static extern bool LoadLibrary(IntPtr hModule);

        // returns true if another instance is running
        static bool IsAnotherInstance(string[] args)
        {
            // A window with this name is the running instance. Arguments are sent to it, and the
            // caller should end.
            bool result = false;

            IntPtr hwndFound = (IntPtr)0;
            // Looks for a top-level window with the message window's name.
            hwndFound = ApiUser32.FindWindow(null, ReceivePg5V2Messages.WindowName);
            if (hwndFound != (IntPtr)0)
            {
                SendArguments(hwndFound, args);

                result = true;
            }

            return result;
        }

        public static void SendArguments(IntPtr hWnd, string[] args)
        {
            StringBuilder sb = new StringBuilder();
            foreach (string s in args)
            {
                sb.AppendFormat("{0}\n", s);
            }

            // Arguments are joined with newlines and the trailing newline is removed, for example
            // {"a.bnt","cpu"} gives "a.bnt\ncpu".
            string commandLine = sb.ToString().Trim('\n');
            // The message window's SendCommandLine delivers the text to the other instance.
            ReceivePg5V2Messages.SendCommandLine(hWnd, commandLine);
        }

        private int SetMessage_GetIdx(string[] sSplit, bool byErrMess)
        {
            // The header path is always at field 3. Field 1 must match the end of the open file
            // name, case-insensitively.
            int i = 1;
            i = 3;

            if (sSplit != null && sSplit.Length > i)
            {
                string context = "_";
                // An empty context field falls back to "_".
                if (!String.IsNullOrEmpty(sSplit[i - 2])) context = sSplit[i - 2].Trim();
                // Example: an open file "Plant.BNT" and a context field "plant.bnt" match; a
                // context of "other.bnt" gives -1.
                if (!pcd3Config.FileName.Trim().ToLower().EndsWith(context.ToLower()))
                {
                    i = -1;
                }
                else
                {
                    // Only messages from the host's error channel warn that the open project has
                    // unsaved changes.
                    if (bPrjModified && byErrMess)
                    {
                        MessageBox.Show(this, Strings.PcdStrings.COMP_MESS_FILECHANGED,
                            Strings.PcdStrings.WARNING_HEAD, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
            return i;
        }

        private void Pg5V2_CopyPreset()
        {
            // Shipped presets are read from a Preset folder under the application path.
            string sPreset = pcd3Config.AppPath + "Preset";

            // Presets are copied only when the target folder does not exist yet, so presets
            // already in the user's folder are never overwritten.
            if (Directory.Exists(sPreset) && !Directory.Exists(pcd3Config.sServerPresetPath))
            {
                // Clean Preset Directory and add PG5 Preset
                Directory.CreateDirectory(pcd3Config.sServerPresetPath);

                string[] files = Directory.GetFiles(sPreset);
                if (files != null)
                {
                    foreach (string file in files)
                    {
                        FileInfo info = new FileInfo(file);

                        // The target is the preset folder path followed directly by the file name;
                        // SetServerPresetPath ends that path with a backslash.
                        File.Copy(file, pcd3Config.sServerPresetPath + info.Name, true);
                    }
                }
            }
        }

        private void SetServerPresetPath()
        {
            // Example: a common data path "D\" gives "D\Preset\". With an empty common data path,
            // the value already in pcd3Config is kept.
            if (pcd3Config.CommonAppDataPath != "")
                pcd3Config.sServerPresetPath = pcd3Config.CommonAppDataPath + "Preset\\";
        }

        #region MessageForm
        /// <summary>
        /// The hidden message window receives host requests and compiler errors. It must exist
        /// before OpenProject, which notifies it.
        /// </summary>
        private void StartMessageForm()
        {
            _errMsgWork = new BackgroundWorker();
            // The handler is attached once here; each error then uses RunWorkerAsync on this same
            // worker.
            _errMsgWork.DoWork += new System.ComponentModel.DoWorkEventHandler(_errMsgWork_DoWork);

            _mess = new ReceivePg5V2Messages();
            // Gives the message window a reference back to this form.
            _mess.Main = this;
            _mess.SaveIfModified += new ReceivePg5V2Messages.SaveIfModifiedDel(mess_SaveIfModified);
            _mess.IsFileEdited += new ReceivePg5V2Messages.IsFileEditedDel(mess_IsFileEdited);
            _mess.AnyChangedFiles += new ReceivePg5V2Messages.AnyChangedFilesDel(mess_AnyChangedFiles);
            _mess.ErrorMsg += new ReceivePg5V2Messages.ErrorMsgDel(mess_ErrorMsg);
            // Show creates the window and its handle so it can receive messages; hiding it
            // straight afterwards keeps it invisible.
            _mess.Show();
            _mess.Visible = false;
        }

        private void mess_ErrorMsg(string devFile, string errorMsg)
        {
            // Handle Threading
            if (this.InvokeRequired)
            {
                ReceivePg5V2Messages.ErrorMsgDel method = new ReceivePg5V2Messages.ErrorMsgDel(mess_ErrorMsg);
                // Invoke waits until the UI thread has handled the message.
                this.Invoke(method, new object[] { devFile, errorMsg });
            }
            else
            {
                // While a forwarded command line is being processed, the error is handed to a
                // worker that waits until processing ends.
                if (_isCommandLineActive)
                {
                    // One worker waits at a time; its handler was added once, in StartMessageForm.
                    if (!_errMsgWork.IsBusy)
                        _errMsgWork.RunWorkerAsync(errorMsg);
                }
                else
                {
                    // Outside command-line handling, the message is shown at once and navigated
                    // to.
                    sCompiler = errorMsg;
                    SetMessage(sCompiler, true, true);
                }
            }
        }

        private void _errMsgWork_DoWork(object sender, DoWorkEventArgs e)
        {
            if ((e != null) && (e.Argument != null))
            {
                // Runs on a worker thread, which only reads the flag while waiting.
                string errMsg = e.Argument.ToString();

                // Polls every 10 ms. SetMessage marshals itself onto the UI thread.
                while (_isCommandLineActive)
                {
                    Thread.Sleep(10);
                }

                sCompiler = errMsg;
                // The two-argument overload marshals to the UI thread and passes byErrMess as
                // false.
                SetMessage(sCompiler, true);
            }
        }

        // returns:  0 if the file could NOT be saved
        // or 1 if the file was saved
        private int mess_SaveIfModified(bool ask)
        {
            // Handle Threading
            if (this.InvokeRequired)
            {
                ReceivePg5V2Messages.SaveIfModifiedDel method = new ReceivePg5V2Messages.SaveIfModifiedDel(mess_SaveIfModified);
                // The handler's int result comes back boxed through Invoke.
                return (int)this.Invoke(method, new object[] { ask });
            }

            bool oK = false;
            // bPrjModified is not checked first, so with ask false the project is saved straight
            // away.
            oK = PerformSaveProject(ask);

            if (oK) return 1;
            else return 0;
        }

        // returns:  2 if the file is open in an editor and the client has unsaved modifications
        // or 1 if the file is open in an editor and the client has no unsaved modifications
        // or 0 if the file is NOT open in an editor
        private int mess_IsFileEdited(string file)
        {
            // Handle Threading
            if (this.InvokeRequired)
            {
                ReceivePg5V2Messages.IsFileEditedDel method = new ReceivePg5V2Messages.IsFileEditedDel(mess_IsFileEdited);
                return (int)this.Invoke(method, new object[] { file });
            }

            // File names are compared case-insensitively.
            if (file.ToLower() == pcd3Config.sPrjFile.ToLower())
            {
                // Example: "A.BNT" and "a.bnt" count as the same file, and the modified flag then
                // picks 2 or 1.
                if (bPrjModified) return 2;
                else return 1;
            }
            else return 0;
        }

        // returns:  1 if at least one file has unsaved changes
        // or 0 if there are no unsaved file changes of the client.
        private int mess_AnyChangedFiles()
        {
            // Handle Threading
            if (this.InvokeRequired)
            {
                ReceivePg5V2Messages.AnyChangedFilesDel method = new ReceivePg5V2Messages.AnyChangedFilesDel(mess_AnyChangedFiles);
                return (int)this.Invoke(method);
            }

            // Only one project is open, so its flag answers for all files.
            if (this.bPrjModified) return 1;
            else return 0;
        }
        #endregion

        #region Desktop Docking
        // Implemented methods for Desktop Dock

        private const int WM_WINDOWPOSCHANGING = 0x0046;
        /// <summary>
        /// Window messages that are intercepted below for desktop docking.
        /// </summary>
        private const int WM_WINDOWPOSCHANGED = 0x0047;
        private const int WM_NCHITTEST = 0x0084;
        private const int WM_SYSCOMMAND = 0x0112;
        private const int WM_SIZING = 0x0214;
        private const int WM_MOVING = 0x0216;

        /// <summary>
        /// Routes host shutdown and docking messages. Most messages still reach the base class
        /// afterwards; the hit-test result is rewritten, and docking-manager messages and handled
        /// system commands stop here.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // The host's shutdown message closes the form once. _IsClosing ignores repeats.
            if (m.Msg == (int)ReceivePg5V2Messages.ShutdownMessage)
            {
                if (!_IsClosing)
                {
                    _IsClosing = true;

                    // Close goes through the Closing handler, which may still ask to save and
                    // cancel.
                    this.Close();
                }
            }
            else if (m.Msg == WM_WINDOWPOSCHANGING)
            {
                // Reject docking catch during dragging when window cannot be docked at location
                m_desktopDockingClient.OnWindowPosChanging(m.WParam, m.LParam);
            }
            else if (m.Msg == WM_WINDOWPOSCHANGED)
            {
                // Realize docking
                m_desktopDockingClient.OnWindowPosChanged(m.WParam, m.LParam);
            }
            else if (m.Msg == WM_NCHITTEST)
            {
                // Find the window beneath this window at the current cursor position ignoring the client tool windows
                // If a candidate window is accessable via m.Result, then check for catch
                base.WndProc(ref m);
                // The base class computes the hit-test code first, and the docking client may
                // replace it.
                m.Result = (IntPtr)(long)m_desktopDockingClient.OnNcHitTest((uint)(int)m.Result);
                return;
            }
            else if (m.Msg == WM_MOVING || m.Msg == WM_SIZING)
            {
                // Get new dimension of window while dragging. 
                // Move all docked client tool windows
                m_desktopDockingClient.OnMoving(m.WParam, m.LParam);
            }
            else if (m.Msg == m_desktopDockingClient.DesktopDockingMsg)
            {
                // Docking manager messages are consumed and not passed to the base class.
                m_desktopDockingClient.OnMsgFromManager(ref m);
                return;
            }
            else if (m.Msg == WM_SYSCOMMAND)
            {
                // Get system command messages to detect changes of window status (minimize/maximize)
                if (m_desktopDockingClient.OnSysCommand(m.WParam, m.LParam) == true)
                    return;
            }

            base.WndProc(ref m);
        }
        #endregion

        #region DialogSettings
        // Stores size, position and tree width of the main window in the user ini file
        private class DialogSettings
        {
            /// <summary>
            /// Parsed ini contents; the properties below read and write its DialogSettings section.
            /// </summary>
            private IniFile _ini;
            private string _path;
            private frmPCD3Main _main;

            internal DialogSettings(frmPCD3Main main)
            {
                // The file lives in the local user application data folder.
                _path = String.Format("{0}\\SBACnet_UserConfig.ini", main.pcd3Config.LocalUserAppDataPath);
                _ini = IniFile.Read(_path);
                _main = main;

                // When maximized, only the tree width is applied, and the last normal size and
                // position stay in the file.
                _main.WindowState = IsMaximized ? FormWindowState.Maximized : FormWindowState.Normal;
                if (_main.WindowState == FormWindowState.Normal)
                {
                    _main.Height = Height;
                    _main.Width = Width;
                    Point? location = Location;
                    if (location.HasValue)
                    {
                        // Manual is needed, otherwise the form ignores Location when it first
                        // shows.
                        _main.StartPosition = FormStartPosition.Manual;
                        _main.Location = location.Value;
                    }
                    else
                    {
                        _main.StartPosition = FormStartPosition.CenterScreen;
                    }
                    // The tree width is applied in both branches.
                    _main.tv_Device.Width = TreeWidth;
                }
                else
                {
                    _main.StartPosition = FormStartPosition.WindowsDefaultLocation;
                    _main.tv_Device.Width = TreeWidth;
                }
            }

            internal void Save()
            {
                // When maximized, the size and position are not overwritten, so the last normal
                // bounds survive.
                if (_main.WindowState == FormWindowState.Maximized)
                {
                    IsMaximized = true;
                    TreeWidth = _main.tv_Device.Width;
                }
                else
                {
                    Height = _main.Height;
                    Width = _main.Width;
                    Location = _main.Location;
                    IsMaximized = false;
                    TreeWidth = _main.tv_Device.Width;
                }
                // All values go to disk in a single write.
                _ini.Write(_path);
            }

            /// <summary>
            /// Reading it while the form is maximized gives true regardless of the file.
            /// </summary>
            private bool IsMaximized
            {
                get
                {
                    // Maximized when the form already is, or when the ini says "1".
                    bool isMax = _main.WindowState == FormWindowState.Maximized;
                    if (String.Compare(_ini["DialogSettings"]["IsMaximized"].Trim(), "1", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        isMax = true;
                    }
                    return isMax;
                }
                set
                {
                    _ini["DialogSettings"]["IsMaximized"] = value ? "1" : "0";
                }
            }

            /// <summary>
            /// Falls back to the form's current height when the value is missing or not a number.
            /// </summary>
            private int Height
            {
                get
                {
                    int height = _main.Height;
                    int val;
                    if (int.TryParse(_ini["DialogSettings"]["Height"], out val))
                    {
                        height = val;
                    }
                    return height;
                }
                set
                {
                    _ini["DialogSettings"]["Height"] = value.ToString();
                }
            }

            /// <summary>
            /// Same fallback as Height, using the current width.
            /// </summary>
            private int Width
            {
                get
                {
                    int width = _main.Width;
                    int val;
                    if (int.TryParse(_ini["DialogSettings"]["Width"], out val))
                    {
                        width = val;
                    }
                    return width;
                }
                set
                {
                    _ini["DialogSettings"]["Width"] = value.ToString();
                }
            }

            /// <summary>
            /// Stored as "x,y", for example "120,80". Any other format gives null, and the form is
            /// then centred.
            /// </summary>
            private Point? Location
            {
                get
                {
                    Point? location = null;
                    string sLoc = _ini["DialogSettings"]["Location"];
                    if (!String.IsNullOrEmpty(sLoc))
                    {
                        sLoc = sLoc.Trim();
                        // Example: "120,80,5" has three parts and gives null.
                        string[] parts = sLoc.Split(',');
                        int x, y;
                        if (parts != null && parts.Length == 2)
                        {
                            if (int.TryParse(parts[0], out x))
                            {
                                if (int.TryParse(parts[1], out y))
                                {
                                    location = new Point(x, y);
                                }
                            }
                        }
                    }
                    return location;
                }
                set
                {
                    if (value.HasValue)
                    {
                        _ini["DialogSettings"]["Location"] = String.Format("{0},{1}", value.Value.X, value.Value.Y);
                    }
                    else
                    {
                        _ini["DialogSettings"]["Location"] = "";
                    }
                }
            }

            /// <summary>
            /// Falls back to the tree's current width when the value is missing or not a number.
            /// </summary>
            private int TreeWidth
            {
                get
                {
                    int width = _main.tv_Device.Width;
                    int val;
                    if (int.TryParse(_ini["DialogSettings"]["TreeWidth"], out val))
                    {
                        width = val;
                    }
                    return width;
                }
                set
                {
                    _ini["DialogSettings"]["TreeWidth"] = value.ToString();
                }
            }
        }
        #endregion
    }
}
