/*
 * Runs a hidden, disabled form whose window title is a caller-chosen name, so that SPM and other
 * instances can find it and talk to it with registered window messages. WndProc decodes each
 * message's string arguments from global atoms, or from a molecule for command lines, hands the
 * work to MainForm's PG5Messaging_ methods, and returns their answer in the message result or, for
 * save requests, in a posted acknowledgement. SingleInstance runs on the sending side: it
 * enumerates top-level windows with that title, asks each whether it serves a device, and posts
 * the command-line arguments to the first that does. Every process that registers the same string
 * gets the same message ID.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using ElveRo.PG5.CommunicationWithSPM;
using ElveRo.PG5.SRM52;

namespace ElveRo.PG5.AddOnTool
{
    public class PG5Messaging : Form
    {
        public const string SPGLIB52DLL = "Spglib52.dll";

        /// <summary>
        /// These molecule functions carry strings longer than an atom allows; SendCommandLine adds
        /// a molecule and the receiving WndProc reads and deletes it.
        /// </summary>
        [DllImport(SPGLIB52DLL, EntryPoint = "GlobalAddMolecule", CharSet = CharSet.Ansi)]
        public static extern UInt16 GlobalAddMolecule(String pszName);

		[DllImport(SPGLIB52DLL, EntryPoint = "GlobalGetMoleculeName", CharSet = CharSet.Ansi)]
		public static extern int GlobalGetMoleculeName(UInt16 molecule, [Out] StringBuilder pszString, int maxLen);

        [DllImport(SPGLIB52DLL, EntryPoint = "GlobalDeleteMolecule", CharSet = CharSet.Ansi)]
        public static extern void GlobalDeleteMolecule(UInt16 molecule);

        [DllImport(SPGLIB52DLL, EntryPoint = "SPGNotifyFileSaved", CharSet = CharSet.Ansi)]
        public static extern UInt16 SPGNotifyFileSaved(String pszCPU, String pszFileList);

        [DllImport("user32.dll", EntryPoint = "IsWindowEnabled")]
        private static extern bool IsWindowEnabled(IntPtr hWnd);

        [DllImport("user32.dll", EntryPoint = "EnableWindow")]
        private static extern bool EnableWindow(IntPtr hWnd, bool bEnabled);

        /// <summary>
        /// Registered once per process when the type is initialised; they are static because the
        /// static enumCallback and SendCommandLine send them to windows in other processes.
        /// </summary>
        protected static UInt32 msgGetDevicePath = Win32Class.RegisterWindowMessage("Lanverex52.GetDevicePath");
        protected static UInt32 msgIsDeviceWnd = Win32Class.RegisterWindowMessage("Lanverex52.IsDeviceWnd");
        protected static UInt32 msgRenameSymbols = Win32Class.RegisterWindowMessage("Lanverex52.RenameSymbols");
        protected static UInt32 msgCommandLine = Win32Class.RegisterWindowMessage("Lanverex52.CommandLine");
        protected static UInt32 msgShutdown = Win32Class.RegisterWindowMessage("Lanverex52.Shutdown");

        /// <summary>
        /// The title the messaging window gets and that enumCallback matches exactly; both the
        /// constructor and SingleInstance set it.
        /// </summary>
        protected static string sWindowName;

        /// <summary>
        /// ATOMSIZE is the buffer size handed to every GlobalGetAtomName call; MOLECULESIZE + 1 is
        /// the buffer size for molecule reads and the capacity of the sb buffers.
        /// </summary>
        private const int ATOMSIZE = 255;
        private const int MOLECULESIZE = 1023;
        protected MainForm mainForm;

        /// <summary>
        /// IDs of the messages SPM sends; WndProc compares m.Msg against each in turn.
        /// </summary>
        protected uint msgIsFileEdited;
        protected uint msgAnyChangedFiles;
        protected uint msgSaveIfModified;
        protected uint msgXref;
        protected uint msgShowDef;
        protected uint msgGetWindowHandle;
        protected uint msgAckMsg;

        /// <summary>
        /// Scratch buffer shared by every atom and molecule read in WndProc; each branch copies it
        /// to a string before the next read overwrites it.
        /// </summary>
        protected StringBuilder sb;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;


        #region Windows Form Designer generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(20, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(229, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Hidden window to receive messages from SPM";
            // 
            // PG5Messaging
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CausesValidation = false;
            this.ClientSize = new System.Drawing.Size(303, 76);
            this.ControlBox = false;
            this.Controls.Add(this.label1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PG5Messaging";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "PG5MessagingWnd";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Exposes the registered shutdown ID; WndProc has no branch for it, so such a message goes
        /// to base.WndProc.
        /// </summary>
        public uint MsgShutdown
        {
            get
            {
                return msgShutdown;
            }
        }

        public PG5Messaging(MainForm mainForm, string sMessageWindowName)
        {
            InitializeComponent();
            // Reading Handle creates the native window, and disabling it keeps the form from
            // taking user input.
            EnableWindow(this.Handle, false);

            // enumCallback in other processes finds this window by exactly this title.
            PG5Messaging.sWindowName = sMessageWindowName;
            this.Text = sMessageWindowName;

            this.mainForm = mainForm;

            msgGetWindowHandle = Win32Class.RegisterWindowMessage("Lanverex52.GetWindowHandle");
            msgIsFileEdited = Win32Class.RegisterWindowMessage("Lanverex52.IsFileEdited");
            msgAnyChangedFiles = Win32Class.RegisterWindowMessage("Lanverex52.AnyChangedFiles");
            msgSaveIfModified = Win32Class.RegisterWindowMessage("Lanverex52.SaveIfModified");
            msgXref = Win32Class.RegisterWindowMessage("Lanverex52.XrefMsg");
            msgShowDef = Win32Class.RegisterWindowMessage("Lanverex52.GotoSymbolDef");
            msgAckMsg = Win32Class.RegisterWindowMessage("Lanverex52.MsgAck");

            sb = new StringBuilder(MOLECULESIZE + 1);

            Enabled = false;
            // If the hidden form is ever activated, focus is handed to the main form and this one
            // is hidden again.
            Activated += new EventHandler(PG5Messaging_Activated);

            // Show followed by Visible = false makes the top-level window exist with its title,
            // which EnumWindows and GetWindowText in other processes rely on, without leaving it
            // on screen.
            this.Show();
            this.Visible = false;

        }

        private void PG5Messaging_Activated(object sender, EventArgs e)
        {
            mainForm.Activate();
            this.Hide();
        }

        public void EnableWindow(bool bEnable)
        {
            Enabled = bEnable;
        }

        /// <summary>
        /// Compares two paths up to their last '.', ignoring case, so files that differ only in
        /// extension match; only sPath1 has a leading and a trailing quote removed. Dots at
        /// different indices give false, and with no dot in either path the whole strings are
        /// compared. Example: "C:\D\x.5cp" in quotes becomes C:\D\x.5cp with its dot at 6; against
        /// c:\d\X.prj, dot also at 6, the first six characters match ignoring case, so the result
        /// is true.
        /// </summary>
        public static bool PathsCompareWithoutExt(string sPath1, string sPath2)
        {
            if (sPath1.StartsWith("\""))
                sPath1 = sPath1.Remove(0, 1);
            if (sPath1.EndsWith("\""))
                sPath1 = sPath1.Remove(sPath1.Length - 1);
            int iLast1 = sPath1.LastIndexOf('.');
            int iLast2 = sPath2.LastIndexOf('.');
            if (iLast1 != iLast2)
                return false;
            if (iLast1 < 0)
                return String.Compare(sPath1, sPath2, StringComparison.OrdinalIgnoreCase) == 0;
            return String.Compare(sPath1, 0, sPath2, 0, iLast1, StringComparison.OrdinalIgnoreCase) == 0;
        }

        protected override void WndProc(ref Message m)
        {
            // The result starts as 0x3031 and becomes 0x3030 only if
            // PG5Messaging_ProcessCommandLine returns true; the window is disabled while the line
            // is handled.
            if ((int)(long)m.Msg == (int)msgCommandLine)
            {
                m.Result = new System.IntPtr(0x3031);
                Enabled = false;

                if (m.WParam != System.IntPtr.Zero)
                {
					// WParam carries a molecule, which is read into sb and deleted here, because
					// the side that posted it cannot delete it after the asynchronous PostMessage.
					GlobalGetMoleculeName((UInt16)(Int32)m.WParam, sb, MOLECULESIZE + 1);
                    GlobalDeleteMolecule((UInt16)(Int32)m.WParam);
                    StringBuilder sb2 = new StringBuilder();
                    bool bQuotes = false;
                    // bEntered is only used for multiple spaces
                    bool bEntered = false;
                    // Text containing '\n' is already split into arguments, as SendCommandLine
                    // sends it; a flat line is split here at each run of spaces outside double
                    // quotes, keeping the quotes. Example: a "b c"  d (two spaces before d)
                    // becomes a, '\n', "b c", '\n', d, so the split yields a, "b c" and d.
                    if (!sb.ToString().Contains("\n")) // use way below if new PG5 sends message
                    {
                        foreach (char ch in sb.ToString())
                        {
                            if (ch == '\"')
                            {
                                bQuotes = !bQuotes;
                                sb2.Append(ch);
                            }
                            else if (ch == ' ')
                            {
                                if (bQuotes == false)
                                {
                                    if (bEntered == false)
                                    {
                                        bEntered = true;
                                        sb2.Append('\n');
                                    }
                                }
                                else
                                {
                                    bEntered = false;
                                    sb2.Append(ch);
                                }
                            }
                            else
                            {
                                bEntered = false;
                                sb2.Append(ch);
                            }
                        }
                    }
                    else
                        sb2.Append(sb.ToString());

                    char[] delimiter = {'\n'};
                    // The trailing '\n' that SendCommandLine always writes leaves an empty last
                    // element, and a leading space in a flat line leaves an empty first one;
                    // PG5Messaging_ProcessCommandLine receives them as they are.
                    string[] s = sb2.ToString().Split(delimiter);
                    if (mainForm.PG5Messaging_ProcessCommandLine(s))
                        m.Result = new System.IntPtr(0x3030);

                    Enabled = true;
                }
            }
            else if ((int)(long)m.Msg == (int)msgIsDeviceWnd)
            {
                // perform the lookup and return the result
                if (m.LParam != System.IntPtr.Zero)
                {
                    // LParam is a global atom that the sender owns and deletes, so it is only read
                    // here. The int from PG5Messaging_IsDeviceWnd goes back as the result;
                    // enumCallback treats 1 as a match and 0 as a cue to compare device paths.
                    Win32Class.GlobalGetAtomName((UInt16)(Int32)m.LParam, sb, ATOMSIZE);
                    m.Result = new System.IntPtr(mainForm.PG5Messaging_IsDeviceWnd(sb.ToString()));
                }
            }
            else if ((int)(long)m.Msg == (int)msgIsFileEdited)
            {
                // Same atom handling as msgIsDeviceWnd: the atom in LParam is read but not
                // deleted, and PG5Messaging_IsFileOpen's answer becomes the result.
                if (m.LParam != System.IntPtr.Zero)
                {
                    Win32Class.GlobalGetAtomName((UInt16)(Int32)m.LParam, sb, ATOMSIZE);
                    m.Result = new System.IntPtr(mainForm.PG5Messaging_IsFileOpen(sb.ToString()));
                }
            }
            else if ((int)(long)m.Msg == (int)msgAnyChangedFiles)
            {
                m.Result = new System.IntPtr(mainForm.PG5Messaging_AnyChangedFiles());
            }
            else if ((int)(long)m.Msg == (int)msgSaveIfModified)
            {
                // The answer goes back asynchronously, posted as msgAckMsg with the result in
                // lParam to the window whose handle the sender passed in WParam, while m.Result
                // keeps its default.
                uint uiResult = (uint)mainForm.PG5Messaging_SaveModifiedFiles();
                Win32Class.PostMessage(m.WParam, msgAckMsg, IntPtr.Zero, new IntPtr((Int32)uiResult));
            }
            else if ((int)(long)m.Msg == (int)msgShowDef)
            {
                // WParam holds the source and LParam the symbol name; both go to PG5Messaging_Xref
                // with the symbol name first.
                if (m.LParam != System.IntPtr.Zero && m.WParam != System.IntPtr.Zero)
                {
                    Win32Class.GlobalGetAtomName((UInt16)(Int32)m.WParam, sb, ATOMSIZE);
                    string sSource = sb.ToString();
                    Win32Class.GlobalGetAtomName((UInt16)(Int32)m.LParam, sb, ATOMSIZE);
                    string sSymbolName = sb.ToString();
                    mainForm.PG5Messaging_Xref(sSymbolName, sSource);
                }
            }
            else if ((int)(long)m.Msg == (int)msgXref)
            {
                // Here WParam's string is passed first and LParam's second, the reverse of the
                // order in the msgShowDef branch.
                if (m.LParam != System.IntPtr.Zero && m.WParam != System.IntPtr.Zero)
                {
                    Win32Class.GlobalGetAtomName((UInt16)(Int32)m.WParam, sb, ATOMSIZE);
                    string sSource = sb.ToString();
                    Win32Class.GlobalGetAtomName((UInt16)(Int32)m.LParam, sb, ATOMSIZE);
                    mainForm.PG5Messaging_Xref(sSource, sb.ToString());
                }
            }
            else if ((int)(long)m.Msg == (int)msgGetDevicePath)
            {
                // A new atom is returned and the caller owns it; enumCallback reads and then
                // deletes it. With no device path the result is zero.
                string sFolder = mainForm.DevicePath;

                if (sFolder == null || sFolder.Length == 0)
                    m.Result = IntPtr.Zero;
                else
                    m.Result = new IntPtr(Win32Class.GlobalAddAtom(sFolder));
            }
            else if ((int)(long)m.Msg == (int)msgRenameSymbols)
            {
                // Zero answers no device, a missing atom or a folder mismatch;
                // PG5Messaging_UpdateSymbol runs only when LParam's string equals DevicePath
                // ignoring case, and gets the old name from WParam and that string.
                m.Result = IntPtr.Zero;

                string sFolder = mainForm.DevicePath;
                if (sFolder == null || sFolder.Length == 0)
                    return;

                if (m.LParam != System.IntPtr.Zero && m.WParam != System.IntPtr.Zero)
                {
                    Win32Class.GlobalGetAtomName((UInt16)(Int32)m.WParam, sb, ATOMSIZE);
                    string sOldName = sb.ToString();
                    Win32Class.GlobalGetAtomName((UInt16)(Int32)m.LParam, sb, ATOMSIZE);
                    if (String.Compare(sFolder, sb.ToString(), StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        m.Result = new IntPtr(mainForm.PG5Messaging_UpdateSymbol(sOldName, sb.ToString()));
                    }
                }
            }
            else if ((int)(long)m.Msg == (int)msgGetWindowHandle)
            {
                // Answers with the main form's handle, not this window's.
                m.Result = mainForm.Handle;
            }
            else
                base.WndProc(ref m);
        }

        /// <summary>
        /// Returns true only when a window with the given title serves sDevicePath and the
        /// arguments were posted to it; an empty path or no match gives false. The path's atom is
        /// added before the enumeration and deleted after it, and since EnumWindows is synchronous
        /// it stays valid for every msgIsDeviceWnd sent.
        /// </summary>
        public static bool SingleInstance(string[] args, string sDevicePath, string sMessageWindowName)
        {
            if(sDevicePath == null || sDevicePath.Length == 0)
                return false;

            sWindowName = sMessageWindowName;

            CBDATA cbdata = new CBDATA();
            cbdata.atom = Win32Class.GlobalAddAtom(sDevicePath);
            cbdata.sDevicePath = sDevicePath;

            // The GCHandle carries cbdata through EnumWindows' lParam to the static callback,
            // which writes the found window into it; it is freed once EnumWindows returns.
            GCHandle gcHandle = GCHandle.Alloc(cbdata);

            Win32Class.EnumWindows(new Win32Class.EnumWindowsDelegate(enumCallback), GCHandle.ToIntPtr(gcHandle));

            gcHandle.Free();

            Win32Class.GlobalDeleteAtom(cbdata.atom);

            if (cbdata.hWnd == IntPtr.Zero)
            {
                //no instance to reuse. Just return false as if no SingleInstance was called
                return false;
            }
            else
            {
                PG5Messaging.SendCommandLine(cbdata.hWnd, args);
                return true;
            }
        }

        /// <summary>
        /// State shared by SingleInstance and enumCallback for one enumeration: the path and its
        /// atom go in, the matching window comes out, and sb is the callback's scratch buffer.
        /// </summary>
        protected class CBDATA
        {
            public StringBuilder sb;
            public IntPtr hWnd;
            public UInt16 atom;
            public String sDevicePath;

            public CBDATA()
            {
                sb = new StringBuilder(MOLECULESIZE + 1);
                hWnd = IntPtr.Zero;
                atom = 0;
                sDevicePath = null;
            }
        }

		/// <summary>
		/// Returning true continues EnumWindows and false stops it at the first match. Windows
		/// whose title is not exactly sWindowName are skipped, and SendMessage blocks until the
		/// other instance answers msgIsDeviceWnd.
		/// </summary>
		protected static bool enumCallback(IntPtr hWnd, IntPtr lParam)
        {
            GCHandle gcHandle = (GCHandle)lParam;
            CBDATA cbdata = (CBDATA)gcHandle.Target;

            Win32Class.GetWindowText(hWnd, cbdata.sb, 100);
            if (cbdata.sb.Length != PG5Messaging.sWindowName.Length || cbdata.sb.ToString() != PG5Messaging.sWindowName)
                return true;

            int result = (int)Win32Class.SendMessage(hWnd, msgIsDeviceWnd, IntPtr.Zero, new IntPtr((Int32)(cbdata.atom)));
            // When the instance answers 0, its device path is fetched as an atom, read, deleted
            // because the answering window added it for this caller, and compared without
            // extension; 1 from either test counts as a match.
            if (result == 0)
            {
                UInt16 deviceAtom = (UInt16)(Int32)Win32Class.SendMessage(hWnd, msgGetDevicePath, IntPtr.Zero, IntPtr.Zero);
                if (deviceAtom != 0)
                {
                    Win32Class.GlobalGetAtomName(deviceAtom, cbdata.sb, ATOMSIZE);
                    Win32Class.GlobalDeleteAtom(deviceAtom);

                    if (PG5Messaging.PathsCompareWithoutExt(cbdata.sDevicePath, cbdata.sb.ToString()))
                        result = 1;
                }

            }
            if (result == 1)
            {
                cbdata.hWnd = hWnd;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Posts the arguments as one molecule; PostMessage returns at once and the receiving
        /// WndProc deletes the molecule. Nothing is sent for null args, and a failure such as a
        /// missing Spglib52.dll is shown in a message box.
        /// </summary>
        protected static void SendCommandLine(IntPtr hWnd, string[] args)
        {
            if (args != null)
            {
                StringBuilder sb2 = new StringBuilder();

                // Each argument ends in '\n', so that the receiver never takes a single argument
                // for a flat line and splits it at its spaces.
                foreach (string s in args)
                {
                    sb2.Append(s);
                    sb2.Append('\n');
                }

                try
                {
                    UInt16 molecule = PG5Messaging.GlobalAddMolecule(sb2.ToString());
                    Win32Class.PostMessage(hWnd, msgCommandLine, new IntPtr(molecule), IntPtr.Zero);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }
    }
}
