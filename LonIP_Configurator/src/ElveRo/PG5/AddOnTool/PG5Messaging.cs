/*
 * Runs a hidden message window that answers registered window messages for the main dialogue, and
 * gives a second launch a way to find an already running window for the same device and hand it
 * its command line. SingleInstance puts the device path in an atom and walks the top-level windows
 * with enumCallback, passing a CBDATA through a GCHandle. The callback keeps windows whose title
 * equals sWindowName, asks each by message whether it holds that device, and stops at the first
 * match. SendCommandLine then posts the arguments, joined by '\n', as a molecule that the running
 * window's WndProc unpacks and passes to MainDialogue.ParseCommandLine. The static sWindowName
 * must be set before enumeration, and the shared sb buffer is refilled by each message that
 * carries text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Text;
using ElveRo.PG5.CommunicationWithSPM;

namespace ElveRo.PG5.AddOnTool
{
    /// <summary>
    /// Exists only to own a window that other windows find by its title; every answer it gives is
    /// delegated to mainForm.
    /// </summary>
    public class PG5Messaging : System.Windows.Forms.Form
    {
        /// <summary>
        /// Library shared by the four molecule and notification imports below.
        /// </summary>
        public const string SPGLIB52DLL = "Spglib52.dll";

        /// <summary>
        /// Buffer length passed when reading atom names into sb.
        /// </summary>
        private const int ATOMSIZE = 255;
        /// <summary>
        /// Buffer length for molecule text; sb is allocated one larger, and that same value is
        /// passed as the maximum when reading a molecule.
        /// </summary>
        private const int MOLECULESIZE = 1023;

        /// <summary>
        /// Returns a ushort handle for the string; SendCommandLine posts it as WParam, and the
        /// receiving WndProc reads it with GlobalGetMoleculeName and then deletes it.
        /// </summary>
        [DllImport(SPGLIB52DLL, CharSet = CharSet.Ansi)]
        public static extern ushort GlobalAddMolecule(string pszName);

        [DllImport(SPGLIB52DLL, CharSet = CharSet.Ansi)]
        public static extern int GlobalGetMoleculeName(ushort molecule, [Out] StringBuilder pszString, int maxLen);

        [DllImport(SPGLIB52DLL, CharSet = CharSet.Ansi)]
        public static extern void GlobalDeleteMolecule(ushort molecule);

        [DllImport(SPGLIB52DLL, CharSet = CharSet.Ansi)]
        public static extern ushort SPGNotifyFileSaved(string pszCPU, string pszFileList);

        [System.Runtime.InteropServices.DllImport("user32.dll")] 
        private static extern bool IsWindowEnabled(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern bool EnableWindow(IntPtr hWnd, bool bEnabled);

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Target of every reply; the constructor casts its Form argument to MainDialogue and
        /// throws if the cast fails.
        /// </summary>
        protected ElveRo.PG5.LonIP_Configurator.MainDialogue mainForm;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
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
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Title that enumCallback compares against each window's text; both the constructor and
        /// SingleInstance assign it, so it holds whichever was set last.
        /// </summary>
        protected static string sWindowName;

        /// <summary>
        /// Exposes the id held in the static msgShutdown field, which is registered when the type
        /// is first used.
        /// </summary>
        public uint MsgShutdown 
        {
            get { return msgShutdown; }
        }

        /// <summary>
        /// Registered in the constructor; RegisterWindowMessage returns the same id in every
        /// process for the same name string, so sender and receiver agree without sharing code.
        /// </summary>
        protected uint msgIsFileEdited;
        protected uint msgAnyChangedFiles;
        protected uint msgSaveIfModified;
        protected uint msgXref;
        protected uint msgShowDef;
        protected uint msgGetWindowHandle;

        protected uint msgAckMsg;
        /// <summary>
        /// Scratch buffer reused by every WndProc branch; each value is turned into a string before
        /// the next read overwrites it.
        /// </summary>
        protected System.Text.StringBuilder sb = null;

        /// <summary>
        /// Carries the atom and path into enumCallback and the matching window handle back out; sb
        /// is its own buffer for window titles and atom names.
        /// </summary>
        protected class CBDATA
        {
            public CBDATA()
            {
                sb = new StringBuilder(1024);
                hWnd = IntPtr.Zero;
                atom = 0;
                sDevicePath = null;
            }

            public StringBuilder sb;
            public IntPtr hWnd;
            public ushort atom;
            public string sDevicePath;
        }

        /// <summary>
        /// The window is made disabled and given its title before it is shown, so other windows
        /// searching by title find it under sMessageWindowName.
        /// </summary>
        public PG5Messaging(System.Windows.Forms.Form mainForm, string sMessageWindowName)
        {
            InitializeComponent();
            // Reading Handle forces the native window to be created here, before Show.
            EnableWindow(Handle, false);

            sWindowName = sMessageWindowName;
            Text = sMessageWindowName;

            this.mainForm = (ElveRo.PG5.LonIP_Configurator.MainDialogue)mainForm;
           
            msgGetWindowHandle = Win32Class.RegisterWindowMessage("Lanverex52.GetWindowHandle");
            msgIsFileEdited = Win32Class.RegisterWindowMessage("Lanverex52.IsFileEdited");
            msgAnyChangedFiles = Win32Class.RegisterWindowMessage("Lanverex52.AnyChangedFiles");
            msgSaveIfModified = Win32Class.RegisterWindowMessage("Lanverex52.SaveIfModified");
            msgXref = Win32Class.RegisterWindowMessage("Lanverex52.XrefMsg");
            msgShowDef = Win32Class.RegisterWindowMessage("Lanverex52.GotoSymbolDef");
            msgAckMsg = Win32Class.RegisterWindowMessage("Lanverex52.MsgAck");
            this.sb = new StringBuilder(MOLECULESIZE + 1);

            // Show followed by Visible = false creates and displays the window and then hides it,
            // leaving a live hidden window that keeps receiving messages.
            Enabled = false;

            // If the hidden window is ever activated, activation is passed to the main form and
            // the window hides again.
            this.Activated += new System.EventHandler(this.PG5Messaging_Activated);
            this.Show();
            Visible = false;
            Enabled = true;
        }

        /// <summary>
        /// Hands focus to the main form so the hidden window never stays in front.
        /// </summary>
        private void PG5Messaging_Activated(object sender, EventArgs e)
        {
            this.mainForm.Activate();
            this.Hide();
        }

        public void EnableWindow(bool bEnable)
        {
            Enabled = bEnable;
        }

        /// <summary>
        /// Strips one leading and one trailing quote from sPath1 only, then requires the last dots
        /// to sit at the same index and compares the text before them, ignoring case. For
        /// "C:\a\dev.5pc" and "c:\A\DEV.lip" both dots are at index 8, so the first 8 characters
        /// are compared and the result is true; "dev.x" against "devx.y" fails on the index check.
        /// </summary>
        public static bool PathsCompareWithoutExt(string sPath1, string sPath2)
        {
            if (sPath1.StartsWith("\""))
                sPath1 = sPath1.Remove(0, 1);

            if (sPath1.EndsWith("\""))
                sPath1 = sPath1.Remove(sPath1.Length - 1);

            int nIndex1 = sPath1.LastIndexOf('.');
            int nIndex2 = sPath2.LastIndexOf('.');
            if (nIndex1 != nIndex2)
                return false;

            // With no dot in either path, the whole strings must be equal, ignoring case.
            if (nIndex1 < 0)
                return string.Compare(sPath1, sPath2, StringComparison.OrdinalIgnoreCase) == 0;
            return string.Compare(sPath1, 0, sPath2, 0, nIndex1, StringComparison.OrdinalIgnoreCase) == 0;
        }

        /// <summary>
        /// Each registered id has its own branch; any other message goes to the base form.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == msgCommandLine)
            {
                // The reply defaults to 12337 and is changed below only when a molecule is present
                // and the parsed files match the open ones.
                m.Result = (IntPtr) 12337;
                Enabled = false;
                if (m.WParam != IntPtr.Zero)
                {
                    // The receiver reads the molecule and then deletes it, so each handle posted
                    // by SendCommandLine is used once.
                    GlobalGetMoleculeName((ushort) m.WParam, sb, MOLECULESIZE + 1);
                    GlobalDeleteMolecule((ushort) m.WParam);

                    System.Text.StringBuilder args = new System.Text.StringBuilder();
                    bool bInQuote = false;
                    bool bMatchSpace = false;
                    // Text from SendCommandLine already holds '\n' separators and is kept whole.
                    // Otherwise an unquoted space becomes '\n' and the space right after it is
                    // kept, so "a␣␣b" becomes "a", "\n", then " b"; quotes stay in the output, and
                    // spaces inside quotes stay as they are.
                    if (sb.ToString().Contains("\n"))
                    {
                        args.Append(sb.ToString());
                    }
                    else
                    foreach (char c in sb.ToString())
                    {
                        if (c == '"')
                        {
                            bInQuote = !bInQuote;
                            args.Append(c);
                            continue;
                        }
                        else if (c == ' ')
                        {
                            if (!bInQuote)
                            {
                                if (!bMatchSpace)
                                {
                                    bMatchSpace = true;
                                    args.Append("\n");
                                    continue;
                                }
                            }
                            else
                            {
                                bMatchSpace = false;
                                args.Append(c);
                                continue;
                            }
                        }

                        bMatchSpace = false;
                        args.Append(c);
                    }


                    // The '\n' that SendCommandLine appends after the last argument leaves an
                    // empty final element.
                    string[] arrArgs = args.ToString().Split(new char[] {'\n'});

                    // Defaults that ParseCommandLine may overwrite through ref.
                    System.String sComponentSwitch = null;
                    System.String sComponentLonIPFile = System.String.Empty;
                    System.String sComponentSerialPort = null;
                    System.String sComponentLon5PCFile = System.String.Empty;
                    int nBaudRate = 0;

                    mainForm.ParseCommandLine(arrArgs, ref sComponentSwitch, ref sComponentLonIPFile, ref sComponentSerialPort, ref sComponentLon5PCFile, ref nBaudRate);
                    // The reply is 12336 when the parsed LonIP file matches mainForm.sLipFile, or,
                    // with a warning, when the parsed 5pc file matches mainForm.s5pcFile; both
                    // comparisons ignore case, and any other outcome gives 12337.
                    if (string.Compare(sComponentLonIPFile, mainForm.sLipFile, StringComparison.OrdinalIgnoreCase) == 0)
                        m.Result = (IntPtr)12336;
                    else if (string.Compare(sComponentLon5PCFile, mainForm.s5pcFile, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        MessageBox.Show("A device can have only one LON IP configuartion file.", "LON IP Configurator", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                        m.Result = (IntPtr)12336;
                    }
                    else
                        m.Result = (IntPtr) 12337;
                    Enabled = true;
                }
            }
            else if (m.Msg == msgIsDeviceWnd)
            {
                // LParam carries an atom holding a device path; enumCallback takes a reply of 1 as
                // a match and, on 0, falls back to msgGetDevicePath.
                if (m.LParam != IntPtr.Zero)
                {
                    Win32Class.GlobalGetAtomName((ushort)m.LParam, sb, ATOMSIZE);

                    m.Result = (IntPtr)mainForm.PG5Messaging_IsDeviceWnd(sb.ToString());
                }
            }
            else if (m.Msg == msgIsFileEdited)
            {
                if (m.LParam != IntPtr.Zero)
                {
                    Win32Class.GlobalGetAtomName((ushort)m.LParam, sb, ATOMSIZE);

                    m.Result = (IntPtr)mainForm.PG5Messaging_IsFileOpen(sb.ToString());
                }
            }
            else if (m.Msg == msgAnyChangedFiles)
            {
                m.Result = (IntPtr)mainForm.PG5Messaging_AnyChangedFiles();
            }
            else if (m.Msg == msgSaveIfModified)
            {
                // Answered by posting back rather than by return value: WParam is taken as the
                // asking window's handle, and the save result goes in LParam of msgAckMsg.
                int nResult = mainForm.PG5Messaging_SaveModifiedFiles();
                Win32Class.PostMessage((IntPtr)m.WParam, msgAckMsg, IntPtr.Zero, (IntPtr)nResult);
            }
            else if (m.Msg == msgShowDef)
            {
                if ((m.LParam != IntPtr.Zero) && (m.WParam != IntPtr.Zero))
                {
                    Win32Class.GlobalGetAtomName((ushort)m.WParam, sb, ATOMSIZE);
                    string sSymbol = sb.ToString();

                    Win32Class.GlobalGetAtomName((ushort)m.LParam, sb, ATOMSIZE);
                    string sFile = sb.ToString();
                }
            }
            else if (m.Msg == msgXref)
            {
                if ((m.LParam != IntPtr.Zero) && (m.WParam != IntPtr.Zero))
                {
                    Win32Class.GlobalGetAtomName((ushort)m.WParam, sb, ATOMSIZE);
                    string sModule = sb.ToString();

                    Win32Class.GlobalGetAtomName((ushort)m.LParam, sb, ATOMSIZE);
                    string sSymbol = sb.ToString();
                }
            }
            else if (m.Msg == msgGetDevicePath)
            {
                // With no device file open the reply is zero; otherwise it is a new atom for the
                // path, which enumCallback deletes after reading it.
                string sDevicePath = mainForm.s5pcFile;
                if (sDevicePath == null || sDevicePath.Length == 0)
                {
                    m.Result = IntPtr.Zero;
                    return;
                }
                ushort atom = Win32Class.GlobalAddAtom(sDevicePath);
                m.Result = (IntPtr)atom;
            }
            else if (m.Msg == msgRenameSymbols)
            {
                // The reply is zero on every path through this branch.
                m.Result = IntPtr.Zero;
                if (mainForm.s5pcFile == null || mainForm.s5pcFile.Length == 0)
                    return;

                if ((m.LParam != IntPtr.Zero) && (m.WParam != IntPtr.Zero))
                {
                    Win32Class.GlobalGetAtomName((ushort)m.WParam, sb, ATOMSIZE);
                    string sSymbolOld = sb.ToString();

                    Win32Class.GlobalGetAtomName((ushort)m.LParam, sb, ATOMSIZE);
                    string sSymbolNew = sb.ToString();
                }
            }
            else if (m.Msg == msgGetWindowHandle)
            {
                // Returns the main dialogue's handle, not that of this hidden window.
                m.Result = mainForm.Handle;
            }
            else
                base.WndProc(ref m);
        }

        /// <summary>
        /// Returns false for an empty path or when no window matches, and true after forwarding
        /// args to the matching window. EnumWindows runs the callback synchronously, so the
        /// GCHandle and atom are released only after every callback has finished.
        /// </summary>
        public static bool SingleInstance(string[] args, string sDevicePath, string sMessageWindowName)
        {
            if (sDevicePath == null || sDevicePath.Length == 0)
                return false;

            sWindowName = sMessageWindowName;
            CBDATA cbData = new CBDATA();
            cbData.atom = Win32Class.GlobalAddAtom(sDevicePath);
            cbData.sDevicePath = sDevicePath;

            GCHandle gchCBData = GCHandle.Alloc(cbData);
            Win32Class.EnumWindows(enumCallback, GCHandle.ToIntPtr(gchCBData));
            gchCBData.Free();
            Win32Class.GlobalDeleteAtom(cbData.atom);
            if (cbData.hWnd == IntPtr.Zero) 
                return false;

            SendCommandLine(cbData.hWnd, args);
            return true;
        }

        /// <summary>
        /// Returning false stops EnumWindows at the first window that matches. A window counts when
        /// it answers 1 to msgIsDeviceWnd, or when it answers 0 but its own device path equals ours
        /// apart from the extension.
        /// </summary>
        protected static bool enumCallback(System.IntPtr hWnd, System.IntPtr lParam)
        {
            GCHandle gchCBData = (GCHandle)lParam;
            CBDATA CBData = (CBDATA) (gchCBData.Target);

            // Reads at most 100 characters of the title; the cheap length check runs before the
            // string comparison.
            Win32Class.GetWindowText(hWnd, CBData.sb, 100);
            if (CBData.sb.Length != sWindowName.Length || CBData.sb.ToString() != sWindowName)
                return true;

            int nResult = (int)Win32Class.SendMessage(hWnd, msgIsDeviceWnd, IntPtr.Zero, (IntPtr)CBData.atom);
            if (nResult == 0)
            {
                ushort atom = (ushort)Win32Class.SendMessage(hWnd, msgGetDevicePath, IntPtr.Zero, IntPtr.Zero);
                if (atom != 0)
                {
                    Win32Class.GlobalGetAtomName(atom, CBData.sb, ATOMSIZE);
                    // Frees the atom the other window created in its msgGetDevicePath branch.
                    Win32Class.GlobalDeleteAtom(atom);
                    if (PathsCompareWithoutExt(CBData.sDevicePath, CBData.sb.ToString()))
                        nResult = 1;
                }
            }

            if (nResult == 1)
            {
                CBData.hWnd = hWnd;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Does nothing for null args; PostMessage returns without waiting, so the receiving
        /// WndProc is responsible for deleting the molecule.
        /// </summary>
        protected static void SendCommandLine(IntPtr hWnd, string[] args)
        {
            if (args != null)
            {
                System.Text.StringBuilder SB = new System.Text.StringBuilder();
                foreach (string s in args)
                {
                    // Each argument ends in '\n' so the receiver keeps each one whole, paths with
                    // spaces included (a single one too), instead of splitting on spaces.
                    SB.Append(s);
                    SB.Append('\n');
                }

                try
                {
                        ushort molecule = GlobalAddMolecule(SB.ToString());
                        Win32Class.PostMessage(hWnd, msgCommandLine, (IntPtr)molecule, IntPtr.Zero);
                }
                    catch (System.Exception ex)
                {
                    // Any exception from creating or posting the molecule is shown in a message
                    // box instead of reaching the caller.
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Static because SingleInstance and enumCallback use them with no instance; C# runs these
        /// initializers before the type's static members are first used.
        /// </summary>
        protected static uint msgGetDevicePath = Win32Class.RegisterWindowMessage("Lanverex52.GetDevicePath");
        protected static uint msgIsDeviceWnd = Win32Class.RegisterWindowMessage("Lanverex52.IsDeviceWnd");
        protected static uint msgRenameSymbols = Win32Class.RegisterWindowMessage("Lanverex52.RenameSymbols");
        protected static uint msgCommandLine = Win32Class.RegisterWindowMessage("Lanverex52.CommandLine");
        protected static uint msgShutdown = Win32Class.RegisterWindowMessage("Lanverex52.Shutdown");
    }
}
