/*
 * Hosts the editor's main window. The constructor reads file paths from the command line, or asks
 * for a project folder and remembers the choice, then copies a template into that folder when its
 * LON subfolder is missing. It then loads the stored settings, format source and profile,
 * registers for a named shutdown message and wires up the tree and text box events. Custom system
 * menu items come back through WndProc as WM_SYSCOMMAND ids, which open dialogs or toggle panes
 * laid out by RecalcScreen. Three modified flags feed Modified, which drives the title marker and
 * the save prompts when the window closes.
 */
using System;
using System.Xml.XPath;
using System.Xml;
using System.Xml.Schema;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Reflection;
using ElveRo.PG5;
using ElveRo.PG5.CommunicationWithSPM;
using ElveRo.PG5.AddOnTool;
using System.Xml.Serialization;
using LonIP_Configurator;
using Microsoft.Win32;


namespace ElveRo.PG5.LonIP_Configurator
{
	public partial class MainDialogue : System.Windows.Forms.Form
	{
		#region variable declarations
		
		// SYSTEM MENU API CONSTANTS AND FUNCTIONS
        public const int WM_SYSCOMMAND = 0x112;

        /// <summary>
        /// InsertMenu flags. MF_STRING is zero, so passing MF_BYPOSITION alone still inserts a text
        /// item, which ExtendSystemMenu relies on.
        /// </summary>
        public const int MF_SEPARATOR = 0x800;
        public const int MF_BYPOSITION = 0x400;
        public const int MF_STRING = 0x0;

        /// <summary>
        /// Command ids handed to InsertMenu as wIDNewItem; WndProc receives them back in WParam of
        /// WM_SYSCOMMAND, so each must differ from the others for the switch to tell them apart.
        /// </summary>
        public const int IDM_EDITABOUT = 1000;
        public const int IDM_EDITHELP = 1001;
        public const int IDM_EDITHIDEINPUT = 1002;
        public const int IDM_EDITHIDETARGET = 1003;
        public const int IDM_EDITSETTINGS = 1004;

        /// <summary>
        /// With bRevert false this returns the window's own modifiable copy of the system menu, so
        /// insertions persist for this form only.
        /// </summary>
        [DllImport("User32")]
        private extern static IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("User32")]
        private extern static bool InsertMenu(IntPtr hMenu, int wPosition, int wFlags, int wIDNewItem, string lpNewItem);

        [DllImport("user32.dll")]
        public static extern bool EnableMenuItem(IntPtr hMenu,
                  int UIDEnabledItem, int uEnable);

        /// <summary>
        /// Used by UpdateMenu to rewrite item captions by position rather than by command id.
        /// </summary>
        [DllImport("User32")]
        private extern static bool SetMenuItemInfo(IntPtr hMenu, uint uItem, bool fByPosition, [In] ref MENUITEMINFO lpmii);

        /// <summary>
        /// Appends separators and items at positions 5 to 12. UpdateMenu addresses Hide Input as
        /// position 6 and Hide Target as position 7, so any reordering here must be mirrored there.
        /// Reading this.Handle forces the window to exist, which is why the constructor calls this
        /// after InitializeComponent.
        /// </summary>
        private void ExtendSystemMenu()
        {

            IntPtr hSysMenu = GetSystemMenu(this.Handle, false);

            InsertMenu(hSysMenu, 5, MF_BYPOSITION | MF_SEPARATOR, 0, string.Empty); // <-- Add a menu seperator
            InsertMenu(hSysMenu, 6, MF_BYPOSITION, IDM_EDITHIDEINPUT, "Hide &Input");
            InsertMenu(hSysMenu, 7, MF_BYPOSITION, IDM_EDITHIDETARGET, "Hide &Target");
            InsertMenu(hSysMenu, 8, MF_BYPOSITION | MF_SEPARATOR, 0, string.Empty); // <-- Add a menu seperator
            InsertMenu(hSysMenu, 9, MF_BYPOSITION, IDM_EDITSETTINGS, "&Net Settings...");
            InsertMenu(hSysMenu, 10, MF_BYPOSITION | MF_SEPARATOR, 0, string.Empty); // <-- Add a menu seperator
            InsertMenu(hSysMenu, 11, MF_BYPOSITION, IDM_EDITHELP, "&Help");
            InsertMenu(hSysMenu, 12, MF_BYPOSITION, IDM_EDITABOUT, "&About");
        }

        /// <summary>
        /// Custom commands return without calling base.WndProc, so default system command handling
        /// never sees them. Every other message, including unmatched system commands, falls through
        /// to the base class.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == uiShutDownMessage)
            {
                // The delegate gathers handlers added through CloseRequestEvent; the constructor
                // subscribes CloseRequestEventHandler, so the shutdown message ends up there with
                // a null event argument.
                if (c != null)
                    c(this, null);
            }
            else if (m.Msg == WM_SYSCOMMAND)
            {
                // The command id arrives in WParam; ids not listed in the switch break out and
                // reach base.WndProc.
                switch (m.WParam.ToInt32())
                { 
                    case IDM_EDITABOUT:
                        ElveRo.PG5.About.AboutForm f = new About.AboutForm();
                        f.LinkSaia = LonIP_Configurator.Properties.Settings.Default.SaiaLink;
                        f.LinkSBCSupport = "";
                        f.IExplorer = LonIP_Configurator.Properties.Settings.Default.InternetExplorer;
                        f.ShowDialog(this);
                        return;

                    case IDM_EDITHELP:
                        // Help file and language are assigned on every request, so a language
                        // change made after startup still applies to the help shown.
                        helpMan.HelpFiles = LonIP_Configurator.Properties.Settings.Default.HelpFile;
                        helpMan.Language = languageManager.CurrentLanguage;
                        helpMan.ShowContents(this);
                        return;

                    // The net settings file lives beside the .lip file, so with no .lip file
                    // loaded there is no folder to use and the command does nothing.
                    case IDM_EDITSETTINGS:
                        if (sLipFile == null)
                            return;
                        NetSettings f2 = new NetSettings();
                        string netconfigfile = Path.Combine(Path.GetDirectoryName(sLipFile), "LonIP_NetSettings.txt");
                        f2.Init(netconfigfile);
                        f2.ShowDialog();
                        return;

                    // Clearing the other flag keeps at most one pane hidden; choosing Hide Input
                    // while the target is hidden switches straight to the input-hidden layout.
                    case IDM_EDITHIDEINPUT:
                        bHideTarget = false;
                        bHideInput = !bHideInput;
                        RecalcScreen();
                        return;

                    // Mirror of the case above: hiding the target always shows the input pane
                    // again.
                    case IDM_EDITHIDETARGET:
                        bHideInput = false;
                        bHideTarget = !bHideTarget;
                        RecalcScreen();
                        return;
                }
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Rewrites the captions at positions 6 and 7 to Show or Hide according to the current
        /// flags. The same structure is reused for both items, so every field is reassigned before
        /// the second call.
        /// </summary>
        private void UpdateMenu()
        {
            IntPtr hSysMenu = GetSystemMenu(this.Handle, false);

            MENUITEMINFO mii = new MENUITEMINFO();
            // cbSize must equal the marshaled size of the structure; Win32 reads it to know which
            // fields are present.
            mii.cbSize = (uint)Marshal.SizeOf(typeof(MENUITEMINFO));
            mii.cch = 255;
            mii.dwTypeData = bHideInput ? "Show Input" : "Hide Input";
            mii.fMask = 0x13;
            mii.fState = 0;
            mii.fType = 0;
            mii.wID = IDM_EDITHIDEINPUT;
            SetMenuItemInfo(hSysMenu, 6, true, ref mii);

            mii.cbSize = (uint)Marshal.SizeOf(typeof(MENUITEMINFO));
            mii.cch = 255;
            mii.dwTypeData = bHideTarget ? "Show Target" : "Hide Target";
            mii.fMask = 0x13;
            mii.fState = 0;
            mii.fType = 0;
            mii.wID = IDM_EDITHIDETARGET;
            SetMenuItemInfo(hSysMenu, 7, true, ref mii);
        }


        /// <summary>
        /// Picks one of three fixed layouts. Minimum and maximum width are set equal, so the user
        /// can resize only the height, from 350 to 1000. For example, with the input hidden,
        /// pnlRight moves to x=0 and the form becomes 550 wide. With the target hidden, pnlRight
        /// stays at x=250 in a form 530 wide.
        /// </summary>
        private void RecalcScreen()
        {
            UpdateMenu();
            if (bHideInput)
            {
                pnlRight.SetBounds(0, -1, pnlRight.Width, pnlRight.Height);
                this.MinimumSize = new Size(550, 350);
                this.MaximumSize = new Size(550, 1000);
                this.Width = 550;
            }
            else if (bHideTarget)
            {
                pnlRight.SetBounds(250, -1, pnlRight.Width, pnlRight.Height);
                this.MinimumSize = new Size(530, 350);
                this.MaximumSize = new Size(530, 1000);
                this.Width = 530;
            }
            else
            {
                pnlRight.SetBounds(250, -1, pnlRight.Width, pnlRight.Height);
                this.MinimumSize = new Size(800, 350);
                this.MaximumSize = new Size(800, 1000);
                this.Width = 800;
            }
        }

        /// <summary>
        /// True when any of the three areas has unsaved edits; UpdateTitle appends " *" and the
        /// closing handler prompts on this value.
        /// </summary>
        public bool Modified
        {
            get 
            {
                return (profilemodified || nodemodified || nodeconfigmodified);
            }
        }

        /// <summary>
        /// The title is refreshed only when the value actually changes. The rename below runs on
        /// every assignment of true and needs treeViewWork to have a root node.
        /// </summary>
        public bool ProfileModified
        {
            get
            {
                return profilemodified;
            }
            set
            {
                if (profilemodified != value)
                {
                    profilemodified = value;
                    UpdateTitle();
                }
                // Only the first character is replaced, so a root named "SFPTx" becomes "UFPTx".
                // Setting bIgnoreChangeProfileName suppresses the rename.
                if (profilemodified && !bIgnoreChangeProfileName && treeViewWork.Nodes[0].Text.StartsWith("SFPT"))
                {
                    treeViewWork.Nodes[0].Text = 'U' + treeViewWork.Nodes[0].Text.Substring(1);
                }
            }
        }

        /// <summary>
        /// As with the other flags, UpdateTitle runs only on a real change, so repeated assignments
        /// of the same value cost nothing.
        /// </summary>
        public bool NodeModified
        {
            get
            {
                return nodemodified;
            }
            set
            {
                if (nodemodified != value)
                {
                    nodemodified = value;
                    UpdateTitle();
                }
            }
        }

        public bool NodeConfigModified
        {
            get
            {
                return nodeconfigmodified;
            }
            set
            {
                if (nodeconfigmodified != value)
                {
                    nodeconfigmodified = value;
                    UpdateTitle();
                }
            }
        }

        /// <summary>
        /// Explicit accessors lock on the instance while adding or removing handlers; WndProc
        /// invokes the same delegate when the shutdown message arrives.
        /// </summary>
        public event OnMessageFromSPM CloseRequestEvent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                c += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                c -= value;
            }
        }

        /// <summary>
        /// Sorts arguments by extension. Matching is case-sensitive, so only all-lower or all-upper
        /// forms count; ".Lip" matches nothing and is ignored along with any other unknown
        /// argument. A later argument of the same kind overwrites an earlier one. Both .lip and
        /// .xml are taken as the .lip file.
        /// </summary>
        public void ParseCommandLine(string[] args, ref string sPcdFile, ref string sLipFile, ref string sXsdFile, ref string s5pcFile, ref int PG5Version)
        {
            foreach (string arg in args)
            {
                if (arg.EndsWith(".lip") || arg.EndsWith(".LIP") || arg.EndsWith(".xml") || arg.EndsWith(".XML"))
                {
                    sLipFile = arg;
                    sLipFileName = Path.GetFileNameWithoutExtension(arg);
                }
                else if (arg.EndsWith(".pcd") || arg.EndsWith(".PCD"))
                {
                    sPcdFile = arg;
                }
                else if (arg.EndsWith(".xsd") || arg.EndsWith(".XSD"))
                {
                    sXsdFile = arg;
                }
                else if (arg.EndsWith(".5PC") || arg.EndsWith(".5pc") || arg.EndsWith(".SAIA5PC") || arg.EndsWith(".saia5pc"))
                {
                    s5pcFile = arg;
                }
                else if (arg.StartsWith("PG5="))
                {
                    // "PG5=20110" yields 20110, while "PG5=abc" makes TryParse fail and the
                    // fallback 14200 replaces the zero it wrote.
                    if (!int.TryParse(arg.Substring("PG5=".Length), out PG5Version))
                    {
                        PG5Version = 14200;
                    }
                }
            }
        }
		#endregion
		private FileStream strm = null;

		private string sAppTitle = "Lon Configuration Editor";

		public XmlDocument gxDoc = null;
		public XmlDocument gxWorkDoc = null;
		public XmlNodeList gxFptNodeList = null;

        public string gInFilepath = null;
        public string gPG5ProjFilepath = null;
		public string gInHrefFileName = null;
        public geTreeType_t geTreeType;
		public int iProfNvMember;
		public int iProfCpMember;

        ElveRo.PG5.HelpManagement.HelpManager helpMan = new ElveRo.PG5.HelpManagement.HelpManager();
		/// <summary>
		/// Order matters here. Paths come from the arguments first, then the controls and system
		/// menu are built, then the project folder is resolved, and only then are settings and the
		/// last files loaded.
		/// </summary>
		public MainDialogue(string[] args)
		{						
            ParseCommandLine(args, ref sPcdFile, ref sLipFile, ref sXsdFile, ref s5pcFile, ref PG5Version);

            // Path.GetDirectoryName(null) returns null, so without a .5pc argument the project
            // folder remains unknown and the dialog below is shown.
            gPG5ProjFilepath = Path.GetDirectoryName(s5pcFile);
            // With 20110, every test against 20000 below takes the application-data and
            // user-folder path instead of the registry.
            PG5Version = 20110;
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
            ExtendSystemMenu();
			// The array order defines the focus chain used by nodeTextChanged; Name_tBox comes
			// last, so typing in it never moves focus.
			tBoxes = new TextBox[] { textBox1, textBox2, textBox3, textBox4, textBox5, textBox6, textBox7, textBox8, Name_tBox };
			foreach (TextBox tBox in tBoxes)
			{
				tBox.TextChanged += new EventHandler(nodeTextChanged);
			}
			// Localized texts are applied before Text is copied, so sAppTitle holds the translated
			// caption used by UpdateTitle and the message boxes.
			SetLanguage();
			sAppTitle = this.Text;

			// --------------------
			// project file handling 
			if (gPG5ProjFilepath == null)
			{
				string sLastProj = null;
				// Only the first line of this file is read, and a valid project folder chosen
				// below overwrites it.
				string sLastProjName = Path.Combine(LanverexLib.GetUserLocalAppDataDir(), "LONIP.lastprj");
				wdDefForm wFrm = new wdDefForm();
				if (PG5Version >= 20000)
				{
					if (File.Exists(sLastProjName))
					{
						using (TextReader tr = new StreamReader(sLastProjName))
						{
							sLastProj = tr.ReadLine();
						}
					}
					if (sLastProj != null)
						wFrm.InitDir = sLastProj;
					else
					{
						wFrm.InitDir = LanverexLib.GetLanverexPG5ProjectsDirectory();
					}
				}
				else
				{
					RegistryKey regKey = Registry.LocalMachine.OpenSubKey(@"Software\ElveRo\PG5\1.4\Global", false);
					using (regKey)
					{
						wFrm.InitDir = regKey.GetValue("ProjectDir") as string;
					}
				}
				// If the dialog is cancelled, gPG5ProjFilepath stays null, no .lip file is chosen
				// and the LON folder check below is skipped.
				if (wFrm.ShowDialog(this) == DialogResult.OK)
				{
					gPG5ProjFilepath = wFrm.workDirName_textBox.Text;
					// An empty or missing folder falls back to the default projects folder and is
					// not remembered; only a real folder replaces the saved last project.
					if (String.IsNullOrEmpty(gPG5ProjFilepath) || !Directory.Exists(gPG5ProjFilepath))
					{
						gPG5ProjFilepath = LanverexLib.GetLanverexPG5ProjectsDirectory();
					}
					else
					{
						using (TextWriter tw = new StreamWriter(sLastProjName, false))
						{
							tw.WriteLine(gPG5ProjFilepath);
						}
					}
					// Only the top level of the project folder is searched for .lip files.
					string[] sFiles = Directory.GetFiles(gPG5ProjFilepath, "*.lip");
					Array.Sort(sFiles, StringComparer.OrdinalIgnoreCase);
					// With no .lip file, sLipFile stays null, and later settings loading, net
					// settings and save prompts are all skipped.
					if (sFiles.Length == 0)
						MessageBox.Show(languageManager.GetMessage("@LIPFILEMISSING"), sAppTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					else
					{
						// When several .lip files exist, the first one by name is used, as Windows
						// lists them.
						sLipFile = sFiles[0];
					}
				}
			}

			messagingForm = new PG5Messaging(this, Program.sPG5MessageWindowName);

			// create LON project if it does not exist
			if ((gPG5ProjFilepath != null) && !Directory.Exists(Path.Combine(gPG5ProjFilepath, "LON")))
			{
				// Any exception thrown below, whatever its cause, shows this single generic text.
				string sStatus = "error creating directory";
				try
				{
					string sDir = null;
					string sFileName;
					if (PG5Version >= 20000)
					{
						sDir = LanverexLib.GetLanverexPG5ApplicationDirectory();
						sFileName = sDir + @"\LON Project Template";
					}
					else
					{
						RegistryKey regKey = Registry.LocalMachine.OpenSubKey(@"Software\ElveRo\PG5\1.4\Global", false);
						using (regKey)
						{
							sDir = regKey.GetValue("AppsDir") as string;
						}
						if (sDir == null)
							sFileName = @"C:\Programme\ElveRo\PG5 1_4\LonIP\Project Template";
						else
							sFileName = sDir + @"\LonIP\Project Template";
					}
					// A missing template is fatal. The constructor returns early, skipping
					// settings and event wiring, and the Load handler registered here closes the
					// form as soon as it opens.
					if (!Directory.Exists(sFileName))
					{
						MessageBox.Show(languageManager.GetMessage("@CONFFILEMISSING"), sAppTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
						m_bFatalError = true;
						Load += new EventHandler(MainDialogue_Load);
						return;
					}

					// Copies the template's contents into the project folder itself, not into a
					// LON subfolder.
					clsDirHlpr.CopyDirectory(sFileName, gPG5ProjFilepath);
				}
				catch (Exception)
				{
					// Construction continues after a failed copy; bIsInError records it.
					MessageBox.Show(sStatus, @"template copy error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					bIsInError = true;
				}
			}
			// project file handling 
			// --------------------

			UpdateTitle();

            // Settings sit in LON\Settings.econf next to the .lip file. The format source is
            // loaded before the profile. Relative paths resolve against the .lip file's folder,
            // and files that no longer exist are skipped without notice.
            if (sLipFile != null)
            {
                OptionFile = Path.Combine(Path.GetDirectoryName(sLipFile), @"LON\Settings.econf");
                LoadSettings();
                if (Settings != null)
                {
                    if (Settings.LastFormatSource != null)
                    {
                        if (Path.IsPathRooted(Settings.LastFormatSource))
                        {
                            if (File.Exists(Settings.LastFormatSource))
                                LoadLonMarkXML(Settings.LastFormatSource);
                        }
                        else
                        {
                            string formatsource = clsDirHlpr.ResolveRelativePath(Path.GetDirectoryName(sLipFile), Settings.LastFormatSource);
                            if (File.Exists(formatsource))
                                LoadLonMarkXML(formatsource);
                        }
                    }
                    if (Settings.LastProfile != null)
                    {
                        if (Path.IsPathRooted(Settings.LastProfile))
                        {
                            if (File.Exists(Settings.LastProfile))
                                LoadProfile(Settings.LastProfile);
                        }
                        else
                        {
                            string profile = clsDirHlpr.ResolveRelativePath(Path.GetDirectoryName(sLipFile), Settings.LastProfile);
                            if (File.Exists(profile))
                                LoadProfile(profile);
                        }
                    }
                }
            }
            else
                Settings = new EditorSettings();
		

			// RegisterWindowMessage returns the same id for the same name in every process, so
			// other programs can broadcast this shutdown request; until this line the field holds
			// 0.
			uiShutDownMessage = Win32Class.RegisterWindowMessage("Lanverex52.Shutdown");
			c += new OnMessageFromSPM(CloseRequestEventHandler);
			GetLastNode();

			// All three trees share one image list, so the index values toggled by toggleSelection
			// mean the same icon in each tree.
			tIl = new ImageList();
			tIl = treeIconList;
			treeViewInXML.ImageList = tIl;
			treeViewWork.ImageList = tIl;
			treeViewPCD.ImageList = tIl;

			treeViewInXML.AfterSelect += new TreeViewEventHandler(treeViewInXML_AfterSelect);
			treeViewWork.AfterSelect += new TreeViewEventHandler(treeViewWork_AfterSelect);
			treeViewPCD.AfterSelect += new TreeViewEventHandler(treeViewPCD_AfterSelect);
			// These buttons stay disabled until the matching tree fires AfterSelect with a node
			// selected.
			btRemove.Enabled = false;
			FormCpyButton.Enabled = false;
			this.FormClosing += new FormClosingEventHandler(MainDialogue_FormClosing);
			// Registered last so the Load handler only restores the saved window placement after
			// construction has finished normally.
			Load += new EventHandler(MainDialogue_Load);
		}

		/// <summary>
		/// Enables removal only while a node in the device tree is selected.
		/// </summary>
		private void treeViewPCD_AfterSelect(object sender, TreeViewEventArgs e)
		{
			btRemove.Enabled = treeViewPCD.SelectedNode != null;
		}

		private void treeViewWork_AfterSelect(object sender, TreeViewEventArgs e)
		{
			SetTargetProfile.Enabled = treeViewWork.SelectedNode != null;
		}

		private void treeViewInXML_AfterSelect(object sender, TreeViewEventArgs e)
		{
			FormCpyButton.Enabled = treeViewInXML.SelectedNode != null;
		}

		/// <summary>
		/// Any edit marks the node configuration modified. Once a box holds more than one
		/// character, focus jumps to the next box in tBoxes; typing "4F" into textBox1 selects and
		/// focuses textBox2. The loop stops before the last entry, so the final box never advances.
		/// </summary>
		private void nodeTextChanged(object sender, System.EventArgs e)
		{
			NodeConfigModified = true;
			if ((sender as TextBox).Text.Length > 1)
			{
				for (int i=0; i<tBoxes.Length -1; i++)
				{
					if (tBoxes[i] == sender as TextBox)
					{
						tBoxes[i+1].SelectAll();
						tBoxes[i+1].Focus();
						break;
					}
				}
			}		
		}

		/// <summary>
		/// Builds the title from the device name, the localized application title and the .lip file
		/// name. For Dev1.pcd and proj.lip with edits pending, it gives "Dev1 - &lt;title&gt; -
		/// [proj.lip *]".
		/// </summary>
		private void UpdateTitle()
		{
			Text = string.Format("{0} - {1} - [{2}{3}]",
								 sPcdFile == null ? "device not defined" : Path.GetFileNameWithoutExtension(sPcdFile),
								 sAppTitle,
								 sLipFile == null ? "no file defined" : Path.GetFileName(sLipFile),
								 Modified ? " *" : "");
		}

		/// <summary>
		/// A fatal construction error closes the window here, because the constructor itself cannot
		/// close it. Otherwise the saved placement is restored under a key built from the assembly
		/// name.
		/// </summary>
		void MainDialogue_Load(object sender, EventArgs e)
		{
			if (m_bFatalError)
			{
				Close();
				return;
			}
			LanverexLib.RestoreWindowPlacement(this, Assembly.GetExecutingAssembly().GetName().ToString(), "MainForm", true);
		}

		/// <summary>
		/// Resolves the profile path against the project folder. When no profile is recorded, it
		/// uses LON\Profiles\_Backup.xml and stores that path, relative, in Settings. An existing
		/// file is backed up before it is overwritten. ProfileModified is cleared only if storing
		/// succeeds, the .lip file is saved either way, and the method always returns 1.
		/// </summary>
		private int SaveFiles()
		{
			string sLonProj = Path.Combine(gPG5ProjFilepath, "LON");
			string sProfiles = Path.Combine(sLonProj, "Profiles");
			string sProfile = String.IsNullOrEmpty(Settings.LastProfile) ? null : clsDirHlpr.ResolveRelativePath(gPG5ProjFilepath, Settings.LastProfile);
			if (String.IsNullOrEmpty(sProfile))
			{
				sProfile = Path.Combine(sProfiles, "_Backup.xml");
				Settings.LastProfile = clsDirHlpr.EvaluateRelativePath(gPG5ProjFilepath, sProfile);
			}
			if (File.Exists(sProfile))
				BackupFile(sProfile, false);
			cProfStoreClass Prof = new cProfStoreClass();
			if (Prof.StoreProfile(treeViewWork, sProfile, sLonProj, sProfiles, gPG5ProjFilepath, null))
			{
				ProfileModified = false;
			}
			
			SaveLipFile(sLipFile, false);
			return (1);
		}

		/// <summary>
		/// Asks about node changes first and then about the profile. Cancel at either prompt stops
		/// the close before settings are saved. No prompt appears without a .lip file. Width is
		/// reset to 800 before the placement is saved, so a hidden pane does not carry over as a
		/// narrow window at the next start.
		/// </summary>
		void MainDialogue_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (Modified)
			{
                if (NodeModified || NodeConfigModified)
                {
                    if (sLipFile != null)
                    {
                        DialogResult dr = MessageBox.Show(string.Format(languageManager.GetMessage("@SAVECHANGES"), Path.GetFileName(sLipFile)), sAppTitle, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
                        if (dr == DialogResult.Cancel)
                        {
                            e.Cancel = true;
                            return;
                        }
                        if (dr == DialogResult.Yes)
                            SaveLipFile(sLipFile, true);
                    }
                }
                if (ProfileModified && sLipFile != null)
                {
                    DialogResult dr = MessageBox.Show(string.Format(languageManager.GetMessage("@SAVEPROFILE"), Path.GetFileName(sLipFile)), sAppTitle, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
                    if (dr == DialogResult.Cancel)
                    {
                        e.Cancel = true;
                        return;
                    }
                    if (dr == DialogResult.Yes)
                        SaveProfile();
                }
			}
			bClosing = true;
			SaveSettings();
			this.Width = 800;
			LanverexLib.SaveWindowPlacement(this, Assembly.GetExecutingAssembly().GetName().ToString(), "MainForm");
		}

		/// <summary>
		/// Creates the language manager on first use, then reapplies texts to every control and
		/// passes the current language to the help manager.
		/// </summary>
		public void SetLanguage()
		{
			if (languageManager == null)
			{
				languageManager = new LanguageManagement.LanguageManager(this);
			}
			languageManager.SetControlLanguage(this);
			helpMan.Language = this.languageManager.CurrentLanguage;
		}

		/// <summary>
		/// Full path of the settings file, set by the constructor only when a .lip file is known.
		/// </summary>
		public string OptionFile;

		EditorSettings Settings;

		#region 
		/// <summary>
		/// Set when the template folder is missing; MainDialogue_Load reads it to close the window.
		/// </summary>
		internal bool m_bFatalError = false;
		private ImageList tIl;
		internal PG5Messaging messagingForm;
		/// <summary>
		/// Zero until the constructor registers the shutdown message.
		/// </summary>
		private uint uiShutDownMessage = 0;
		private OnMessageFromSPM c = null;
		public LanguageManagement.LanguageManager languageManager = null;
		private bool bClosing = false;
		/// <summary>
		/// The two hide flags are kept mutually exclusive by WndProc; RecalcScreen checks
		/// bHideInput first.
		/// </summary>
		private bool bHideTarget = false;
		private bool bHideInput = false;
		private bool bIgnoreChangeProfileName;
		/// <summary>
		/// Backing fields for the three modified properties; assign them through the properties so
		/// the title stays current.
		/// </summary>
		private bool profilemodified = false;
		private bool nodemodified = false;
		private bool nodeconfigmodified = false;
		private TextBox[] tBoxes;
		public string sLipFile = null;
		private string sPcdFile = null;
        private string sXsdFile = null;
		public string s5pcFile = null;
		private int PG5Version = 0;
		#endregion

		/// <summary>
		/// Swaps a tree icon index between its normal and selected variants, in both directions, so
		/// eNv gives eNvSel and eNvSel gives eNv. Applying it twice to a listed index returns the
		/// original, and any unlisted index returns 0.
		/// </summary>
		private int toggleSelection(int iIlSel)
		{
			int iRet = 0;

			if (iIlSel == Convert.ToInt32(eISel.eProf))
			{
				iRet = Convert.ToInt32(eISel.eProfSel);
			}
			else if (iIlSel == Convert.ToInt32(eISel.eNv))
			{
				iRet = Convert.ToInt32(eISel.eNvSel);
			}
			else if (iIlSel == Convert.ToInt32(eISel.eNvi))
			{
				iRet = Convert.ToInt32(eISel.eNviSel);
			}
			else if (iIlSel == Convert.ToInt32(eISel.eNvo))
			{
				iRet = Convert.ToInt32(eISel.eNvoSel);
			}
			else if (iIlSel == Convert.ToInt32(eISel.eCfg))
			{
				iRet = Convert.ToInt32(eISel.eCfgSel);
			}
			else if (iIlSel == Convert.ToInt32(eISel.eFlag))
			{
				iRet = Convert.ToInt32(eISel.eFlagSel);
			}
			else if (iIlSel == Convert.ToInt32(eISel.eReg))
			{
				iRet = Convert.ToInt32(eISel.eRegSel);
			}           
			else if (iIlSel == Convert.ToInt32(eISel.eProfSel))
			{
				iRet = Convert.ToInt32(eISel.eProf);
			}
			else if (iIlSel == Convert.ToInt32(eISel.eNvSel))
			{
				iRet = Convert.ToInt32(eISel.eNv);
			}
			else if (iIlSel == Convert.ToInt32(eISel.eNviSel))
			{
				iRet = Convert.ToInt32(eISel.eNvi);
			}
			else if (iIlSel == Convert.ToInt32(eISel.eNvoSel))
			{
				iRet = Convert.ToInt32(eISel.eNvo);
			}
			else if (iIlSel == Convert.ToInt32(eISel.eCfgSel))
			{
				iRet = Convert.ToInt32(eISel.eCfg);
			}
			else if (iIlSel == Convert.ToInt32(eISel.eFlagSel))
			{
				iRet = Convert.ToInt32(eISel.eFlag);
			}
			else if (iIlSel == Convert.ToInt32(eISel.eRegSel))
			{
				iRet = Convert.ToInt32(eISel.eReg);
			}

			return iRet;
		}

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button OpenFrmButton;
        private System.Windows.Forms.Button FormCpyButton;
        private System.Windows.Forms.Label LabelInputSel;
        private System.Windows.Forms.Label LabelProfileEdit;
        private System.Windows.Forms.Button SetTargetProfile;
        private System.Windows.Forms.Button CreateTargetButton;
        private System.Windows.Forms.Button SwapNvDirButton;
        private System.Windows.Forms.Button CreateNewProfButton;
        private System.Windows.Forms.Button StoreProfileButton;
        private System.Windows.Forms.Button GetProfileButton;
        private System.Windows.Forms.Button StoreNodeButton;
        private System.Windows.Forms.Button GetNodeButton;
        private System.Windows.Forms.Button CreateNewNodeButton;
        private System.Windows.Forms.Label LabelMultilocator;
        private System.Windows.Forms.Label LabelProgID;
        private System.Windows.Forms.Label LabelName;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btRemove;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ContextMenuStrip cmNode;
        private System.Windows.Forms.ToolStripMenuItem cmnuDelete;
        private System.Windows.Forms.ToolStripMenuItem mnuiAssignResource;
        private System.Windows.Forms.ToolStripMenuItem mnuiProperties;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem expandAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem collapseAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.Label lInput;
        private System.Windows.Forms.Label lProfile;
        /// <summary>
        /// RecalcScreen moves this panel to x=0 or x=250 depending on which pane is hidden.
        /// </summary>
        private System.Windows.Forms.Panel pnlRight;
        private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pasteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cutToolStripMenuItem;
        private System.Windows.Forms.TreeView treeViewInXML;
        /// <summary>
        /// ProfileModified renames this tree's root node, and SaveFiles hands the whole tree to the
        /// profile store.
        /// </summary>
        public System.Windows.Forms.TreeView treeViewWork;
        private System.Windows.Forms.TreeView treeViewPCD;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.TextBox textBox2;
        private System.Windows.Forms.TextBox textBox3;
        private System.Windows.Forms.TextBox textBox4;
        private System.Windows.Forms.TextBox textBox5;
        private System.Windows.Forms.TextBox textBox6;
        private System.Windows.Forms.TextBox textBox7;
        private System.Windows.Forms.TextBox textBox8;
        /// <summary>
        /// Last entry of tBoxes, so it ends the automatic focus chain.
        /// </summary>
        private System.Windows.Forms.TextBox Name_tBox;
        private System.Windows.Forms.TextBox NumProfileTxt;
        private System.Windows.Forms.ContextMenuStrip cmProfile;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem moveUpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem moveDownToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem4;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem5;
        private System.Windows.Forms.ToolStripMenuItem propertiesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem alignIndexesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem expandAllNode;
        private System.Windows.Forms.ToolStripMenuItem collapseAllNode;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem6;
        private System.Windows.Forms.ImageList treeIconList;
        private System.Windows.Forms.ContextMenuStrip cmSource;
        private System.Windows.Forms.ToolStripMenuItem expandAllSource;
        private System.Windows.Forms.ToolStripMenuItem collapseAllSource;
        private System.Windows.Forms.TextBox txFilter;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Button btNext;
        private System.Windows.Forms.ToolStripMenuItem sourceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem profileSourceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem lipSourceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem restoreToolStripMenuItem;
	}
}
