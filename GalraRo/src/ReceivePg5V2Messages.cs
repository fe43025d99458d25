using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using ElveRo.PG5.CommunicationWithSPM;

namespace GalraRo
{
    /// <summary>
    /// The hidden window through which the project manager talks to the editor: a second start
    /// sends its command line here (WM_COPYDATA, found by WindowName), the project manager asks
    /// whether a file is edited or changed, asks to save, and sends the compiler's errors; (its
    /// broadcast at shutdown, ShutdownMessage, closes the main window). The answers come from the main window's handlers.
    /// </summary>
    internal class ReceivePg5V2Messages : Form
    {
        public delegate int SaveIfModifiedDel(bool ask);
        public delegate int IsFileEditedDel(string file);
        public delegate int AnyChangedFilesDel();
        public delegate void ErrorMsgDel(string devFile, string errorMsg);

        public event SaveIfModifiedDel SaveIfModified;
        public event IsFileEditedDel IsFileEdited;
        public event AnyChangedFilesDel AnyChangedFiles;
        public event ErrorMsgDel ErrorMsg;

        public const string WindowName = "GalraRo_PG5_2_0 Messages";

        // The kinds of WM_COPYDATA (dwData) that the window takes
        private const uint CMD_COMMANDLINE = 1;
        private const uint CMD_ISFILEEDITED = 2;
        private const uint CMD_ERRORMSG = 3;

        public static readonly uint ShutdownMessage = Win32Class.RegisterWindowMessage(CW_Global.sMESSAGE_SHUTDOWN);
        private static readonly uint SaveMessage = Win32Class.RegisterWindowMessage(CW_Global.sMESSAGE_SAVE);
        private static readonly uint ChangedMessage = Win32Class.RegisterWindowMessage(CW_Global.sMESSAGE_CHANGED);

        public frmPCD3Main Main;

        public ReceivePg5V2Messages()
        {
            Text = WindowName;
            ShowInTaskbar = false;
            FormBorderStyle = FormBorderStyle.None;
            Size = new System.Drawing.Size(1, 1);
        }

        /// <summary>Hands a command line to the running editor's message window.</summary>
        public static void SendCommandLine(IntPtr hWnd, string commandLine)
        {
            SendText(hWnd, CMD_COMMANDLINE, commandLine);
        }

        /// <summary>Tells the project manager which file is now open.</summary>
        public void NotifNewOpen(string sFileName)
        {
            SendText(Win32Class.FindWindow(CW_Global.sSPMWINDOW, null), CW_Global.iMSG_FILESAVED, sFileName);
        }

        private static void SendText(IntPtr hWnd, uint nKind, string sText)
        {
            if (hWnd == IntPtr.Zero)
                return;
            COPYDATASTRUCT cds = new COPYDATASTRUCT();
            byte[] data = Encoding.Unicode.GetBytes(sText + '\0');
            GCHandle h = GCHandle.Alloc(data, GCHandleType.Pinned);
            try
            {
                cds.dwData = (UIntPtr)nKind;
                cds.cbData = (uint)data.Length;
                cds.lpData = h.AddrOfPinnedObject();
                Win32Class.SendMessageCOPYDATA(hWnd, CW_Global.WM_COPYDATA, IntPtr.Zero, ref cds);
            }
            finally
            {
                h.Free();
            }
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == CW_Global.WM_COPYDATA)
            {
                COPYDATASTRUCT cds = (COPYDATASTRUCT)Marshal.PtrToStructure(m.LParam, typeof(COPYDATASTRUCT));
                string sText = Marshal.PtrToStringUni(cds.lpData).TrimEnd('\0');
                switch ((uint)cds.dwData)
                {
                    case CMD_COMMANDLINE:
                        Main.CommandLine_ReceivedMessage(sText);
                        break;
                    case CMD_ISFILEEDITED:
                        if (IsFileEdited != null) m.Result = (IntPtr)IsFileEdited(sText);
                        break;
                    case CMD_ERRORMSG:
                        int nSep = sText.IndexOf('\n');
                        if (ErrorMsg != null) ErrorMsg(sText.Substring(0, Math.Max(nSep, 0)), sText.Substring(nSep + 1));
                        break;
                }
                return;
            }
            if (m.Msg == (int)SaveMessage && SaveIfModified != null)
            {
                m.Result = (IntPtr)SaveIfModified(m.WParam != IntPtr.Zero);
                return;
            }
            if (m.Msg == (int)ChangedMessage && AnyChangedFiles != null)
            {
                m.Result = (IntPtr)AnyChangedFiles();
                return;
            }
            base.WndProc(ref m);
        }
    }
}
