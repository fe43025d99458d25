/*
 * Runs a hidden Windows Forms window that trades registered window messages with other processes.
 * WndProc answers queries about the open master file, its modified state, the main form handle and
 * forwarded command lines, and the public methods send requests to the SPM window. Strings cross
 * process boundaries as global atoms, or as "molecules" from Spglib52.dll. Outgoing WM_COPYDATA
 * sends run on a thread-pool thread while the UI thread pumps messages, so this window can still
 * answer SPM during a blocking send. SendMessageToSPM and SPMNotifyFileSaved look up SPM
 * themselves when hSpmWnd is stale; LockSPM and UnlockSPM rely on hSpmWnd being set already.
 */
#region Using directives

using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using ElveRo.PG5.SRIO;
using System.Text;
#endregion

namespace ElveRo.PG5.SRIO
{
	public partial class PG5Messaging : Form
	{
		/// <summary>
		/// Capacity of the shared buffer sb, and the limit used when reading molecules and the
		/// project path atom; atom reads in WndProc pass 260 instead.
		/// </summary>
		protected  const int sbMaxLen = 1024;
		public	   const string SPGLIB52DLL		  = "Spglib52.dll";

		[DllImport("user32.dll", SetLastError=false)]
		public static extern int  GetWindowText (IntPtr hWnd, [Out] StringBuilder lpString, int nMaxCount);

		[DllImport("user32.dll", SetLastError=false)]
		public static extern IntPtr FindWindow (string lpClassName, string lpWindowName);

		[DllImport("user32.dll", SetLastError=false)]
		public static extern IntPtr SendMessage (IntPtr hWnd, uint uiMsg, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll", SetLastError=false)]
		public static extern IntPtr PostMessage (IntPtr hWnd, uint uiMsg, IntPtr wParam, IntPtr lParam);

		/// <summary>
		/// RegisterWindowMessage gives the same id for the same string in every process, which is
		/// how both sides agree on message numbers; these are static so the static EnumSRIO
		/// callback can use them.
		/// </summary>
		protected static uint msgGetDevicePath = RegisterWindowMessage("Lanverex52.GetDevicePath");
		protected static uint msgIsDeviceWnd   = RegisterWindowMessage("Lanverex52.IsDeviceWnd");
		protected static uint msgIsFileEdited  = RegisterWindowMessage("Lanverex52.IsFileEdited");
		protected static uint msgGetWindowHandle = RegisterWindowMessage ("Lanverex52.GetWindowHandle");
		protected static uint msgCommandLine = RegisterWindowMessage ("Lanverex52.CommandLine");
		protected static uint msgShutdown = RegisterWindowMessage ("Lanverex52.Shutdown");
		public  uint MsgShutdown {get {return msgShutdown;}}

		[DllImport("user32.dll", SetLastError=false)]
		public static extern uint RegisterWindowMessage(string sMessage);

		[DllImport("user32.dll", SetLastError=false)]
		public static extern bool ReplyMessage(IntPtr lResult);

		[DllImport("user32.dll", SetLastError=false)]
		public static extern bool InSendMessage();

		public delegate bool EnumWindowsDelegate (IntPtr hWnd, IntPtr lParam);
		[DllImport("user32.dll", SetLastError=false)]
		public static extern bool EnumWindows (EnumWindowsDelegate lpEnumFunc, IntPtr lParam);

		[DllImport("user32.dll", SetLastError=false)]
		public static extern bool ShowWindow (IntPtr hWnd, int nCmdShow);

		[DllImport("user32.dll", SetLastError=false)]
		public static extern bool SetForegroundWindow(IntPtr hWnd);

		[DllImport("kernel32.dll", SetLastError=false)]
		public static extern uint GlobalGetAtomName (ushort nAtom, [Out] StringBuilder lpBuffer, int nSize);
		[DllImport("kernel32.dll", SetLastError=false)]
		public static extern ushort GlobalAddAtom(string lpString);
		[DllImport("kernel32.dll", SetLastError=false)]
		public static extern ushort GlobalDeleteAtom(ushort nAtom);
		[DllImport("kernel32.dll", SetLastError=false)]
		public static extern ushort GlobalFindAtom(string lpString);

		[DllImport("user32.dll", SetLastError=false)]
		public static extern bool IsWindow(IntPtr hWnd);

		/// <summary>
		/// The molecule functions are loaded from Spglib52.dll on first call; the constructor
		/// prepends the application directory to PATH so the DLL search can find it there.
		/// </summary>
		[DllImport(SPGLIB52DLL, CharSet=CharSet.Ansi, SetLastError=false)]
		public static extern ushort GlobalAddMolecule(string pszName);
		[DllImport(SPGLIB52DLL, CharSet=CharSet.Ansi, SetLastError=false)]
		public static extern int GlobalGetMoleculeName(ushort molecule, [Out] StringBuilder pszString, int maxLen);
		[DllImport(SPGLIB52DLL, CharSet=CharSet.Ansi, SetLastError=false)]
		public static extern void GlobalDeleteMolecule(ushort molecule);
		#region Message processing
		/// <summary>
		/// Static and overwritten by each constructor; EnumSRIO compares other top-level window
		/// titles against it to find other instances.
		/// </summary>
		protected static string sWindowName;

		/// <summary>
		/// Bundles the copy-data struct and the target handle so both fit through the single object
		/// argument of QueueUserWorkItem.
		/// </summary>
		class CopyDataRequest {
			public COPYDATASTRUCT   copyData;
			public IntPtr			hSpmWnd;}

		private System.ComponentModel.IContainer components;
		protected MainForm mainForm;
		protected uint		msgAnyChangedFiles,
							msgSaveIfModified,
							msgNotifyFileSaved,
							msgRenameSymbols,
							msgAckMsg;
		private System.Windows.Forms.Label label1;
		/// <summary>
		/// Single scratch buffer shared by WndProc and FindSPMWindow, so its contents are only
		/// valid until the next read into it.
		/// </summary>
		protected StringBuilder	sb;
		/// <summary>
		/// Set only by FindSPMWindow when the project paths match, and cleared at the start of
		/// every search.
		/// </summary>
		protected IntPtr hSpmWnd;
		protected uint	msgGetProjectPath;

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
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
			this.Text = "Lanverex52:RioConfiguratorWnd";
			this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		
		/// <summary>
		/// Show() followed by Visible = false creates the window handle, which is needed to receive
		/// messages, while keeping the form out of sight.
		/// </summary>
		public PG5Messaging (MainForm	mainForm, string sMessageWindowName) 
		{
			InitializeComponent (); 
			sWindowName = sMessageWindowName;
			this.Text = sMessageWindowName;
			this.mainForm = mainForm;
			msgAnyChangedFiles = RegisterWindowMessage ("Lanverex52.AnyChangedFiles");
			msgSaveIfModified = RegisterWindowMessage ("Lanverex52.SaveIfModified");
			msgAckMsg		  = RegisterWindowMessage ("Lanverex52.MsgAck");
			msgNotifyFileSaved = RegisterWindowMessage ("Lanverex52.NotifyFileSaved");
			msgRenameSymbols = RegisterWindowMessage ("Lanverex52.RenameSymbols");
			sb = new StringBuilder(sbMaxLen);

			String sdir = LanverexLib.GetLanverexPG5ApplicationDirectory();
			if (!String.IsNullOrEmpty(sdir) && Directory.Exists(sdir))
			{
				string pathvar = String.Format("{0};{1}", sdir, Environment.GetEnvironmentVariable("PATH"));
				Environment.SetEnvironmentVariable("PATH", pathvar);
			}
			Show();
			Visible = false;
		}

		/// <summary>
		/// Every registered message handled here sets m.Result and returns without calling the
		/// base; all other messages fall through to base.WndProc.
		/// </summary>
		protected override void WndProc( ref Message m) 
		{ 
			string sOldName, sNewName;

			// WParam holds the atom of the old name and LParam the atom of the new one;
			// RenameSymbols takes them new-first, and neither atom is deleted here.
			if (m.Msg == (long)msgRenameSymbols)
			{
				sb.Length = 0;
				GlobalGetAtomName ((ushort) m.WParam, sb, 260);
				sOldName = sb.ToString();
				sb.Length = 0;
				GlobalGetAtomName ((ushort) m.LParam, sb, 260);
				sNewName = sb.ToString();
				mainForm.RenameSymbols (sNewName, sOldName);
				return;
			}
			else if (m.Msg == (long)msgGetWindowHandle)
			{
				m.Result = mainForm == null ? IntPtr.Zero : mainForm.Handle;
				return;
			}
			else if (m.Msg == (long)msgCommandLine)
			{
				Enabled = false;
				m.Result = (IntPtr)0x3031;	// 12337; need to wait for arguments to be retrieved by GlobalGetMoleculeName
				// A zero WParam leaves the 0x3031 result; otherwise the molecule is read and then
				// deleted on this side.
				if (m.WParam != IntPtr.Zero)
				{
					sb.Length = 0;
					GlobalGetMoleculeName ((ushort) m.WParam, sb, sbMaxLen);
					GlobalDeleteMolecule ((ushort) m.WParam);
					string[] args = null;
					string sArgs = sb.ToString();
					// "a\nb c" splits to {"a", "b c"}; without a newline, a "b c" (with quotes)
					// goes through SplitCommandLine and gives the same two arguments.
					if (sArgs.Contains ("\n"))	// separated by newlines if more than one
						args = sArgs.Split ('\n');
					else
						args = SplitCommandLine (sArgs);
					
					// 0x3030 is returned only when ProcessCommandLine accepts the arguments;
					// ExecuteCommandLine runs synchronously inside this handler before the sender
					// gets its reply.
					if (mainForm.ProcessCommandLine (args))
					{
						mainForm.ExecuteCommandLine ();
						m.Result = (IntPtr)0x3030;	// 12336
					}
				}
				Enabled = true;
				return;
			}
			else if (m.Msg == (long)msgIsDeviceWnd)
			{
				// Replies 1 only when the atom name in LParam equals Program.sMasterPath under a
				// case-sensitive comparison; a zero atom or no master path gives 0.
				m.Result = (IntPtr)0;
				if (m.LParam != IntPtr.Zero)
				{
					sb.Length = 0;
					GlobalGetAtomName ((ushort) m.LParam, sb, 260);
					if (!String.IsNullOrEmpty(Program.sMasterPath))
						m.Result = (IntPtr)(String.Compare (sb.ToString(), Program.sMasterPath) == 0 ? 1 : 0);
				}
				return;
			}
			else if (m.Msg == (long)msgGetDevicePath)
			{
				// The reply is a newly added atom holding the master path; this code does not
				// delete it.
				if (String.IsNullOrEmpty(Program.sMasterPath))
					m.Result = IntPtr.Zero;
				else
					m.Result = (IntPtr) GlobalAddAtom (Program.sMasterPath);
				return;
			}

			else if (m.Msg == (long) msgSaveIfModified)
			{
				// ReplyMessage frees a SendMessage caller at once with 1, so the save does not
				// block it; the real outcome is posted later as msgAckMsg to the window in WParam,
				// with 1 for success and 0 when DoSave fails.
				ReplyMessage ((IntPtr) 1);
				int result = 1;		// success
				if (Program.Network.IsModified && Program.Network.bFileRead)
				{
					if (!Program.MainForm.DoSave (true))
						result = 0;
				}
				PostMessage (m.WParam, msgAckMsg, this.Handle, (IntPtr) result);
				return;
			}

			else if (m.Msg == (long) msgAnyChangedFiles)
			{
				// 1 if the network is modified, else 2 if a global symbol was renamed, else 0;
				// when both hold, 1 wins.
				if (Program.Network.IsModified)
				{
					m.Result = (IntPtr) 1;
				}
				else if (Program.Network.GlobalSymbolRenamed())
				{
					m.Result = (IntPtr) 2;
				}
				else
					m.Result = IntPtr.Zero;
				return;
			}
			else if (m.Msg == (long) msgIsFileEdited)
			{
				// Compares the atom name with RioFileName placed in the master file's directory;
				// for a master at C:\p\dev.x the expected path is C:\p\ followed by RioFileName.
				// Replies 2 if modified, 1 if open and unmodified, 0 on no match or no master
				// path.
				if (!String.IsNullOrEmpty(Program.sMasterPath))
				{
					sb.Length = 0;
					GlobalGetAtomName ((ushort) m.LParam, sb, 260);
					string sPath = System.IO.Path.Combine (System.IO.Path.GetDirectoryName (Program.sMasterPath), 
						Network.RioFileName);
					if (String.Compare (sb.ToString(), sPath) == 0)
					{
						m.Result = (IntPtr) (Program.Network.IsModified ? 2 : 1);
						return;
					}
				}
				m.Result = IntPtr.Zero;
				return;
			}
			base.WndProc( ref m ); 
		} 
		#endregion Message processing


		// Used to split a command line into arguments
		// note: quoted strings can include whitespace.
		public static string[] SplitCommandLine(string sCommandLine) 
		{
			// Example: open "C:\My File.x" -q becomes {"open", "C:\My File.x", "-q"}, because a
			// quote toggles bQuoted and whitespace inside quotes is not a separator. Quotes are
			// stripped anywhere, so a"b c"d gives "ab cd"; an empty or all-blank string gives an
			// empty array.
			const char c_charQuote = '"';
			ArrayList arrArguments = new ArrayList();
			String sArg;

			int nStart = -1;
			bool bQuoted = false;

			// parse character by character so we can track quotes...
			int iCurPos;
			for (iCurPos = 0; iCurPos < sCommandLine.Length; iCurPos++) 
			{
				char chCurrent = sCommandLine[iCurPos];

				if (Char.IsWhiteSpace(chCurrent)) 
				{
					// if I'm not inside a quote, and I have accumulated characters into sArg, then
					// add this arg.
					if (!bQuoted && nStart >= 0) 
					{
						sArg = sCommandLine.Substring(nStart, (iCurPos - nStart));
						
						// remove quotes
						sArg = sArg.Replace("\"", "");
						arrArguments.Add(sArg);
						nStart = -1;

						continue;
					}
				}
				else 
				{
					// track the beginning of an argument
					if (nStart < 0)
					{
						nStart = iCurPos;
					}
					if (chCurrent == c_charQuote) 
					{
						// track whether  I'm current inside a quote
						bQuoted = !bQuoted;
					}
				}
			}

			// if unaccumulated characters exist, then add that as a final argument
			if (nStart >= 0) 
			{
				// After the loop iCurPos equals the string length, so this takes the last argument
				// up to the end.
				sArg = sCommandLine.Substring(nStart, (iCurPos - nStart));
				
				// remove quotes
				sArg = sArg.Replace("\"", "");
				arrArguments.Add(sArg);
			}
			return ((string[])arrArguments.ToArray(typeof(string)));
		}

		/// <returns> true if project paths match
		/// </returns>
		public bool FindSPMWindow (string sProjectPath)
		{
			// Cleared first so any failed search leaves no stale handle.
			hSpmWnd = IntPtr.Zero;
			IntPtr hWnd = FindWindow (ElveRo.PG5.CommunicationWithSPM.CW_Global.sSPMWINDOW, null);
			if (hWnd == IntPtr.Zero)
				return false;

			if (msgGetProjectPath == 0) msgGetProjectPath = RegisterWindowMessage ("Lanverex52.GetProjectPath");
			// SPM replies with an atom holding its project path, which is read and deleted here; a
			// zero atom or empty name means no match.
			ushort atom = (ushort) SendMessage (hWnd, msgGetProjectPath, IntPtr.Zero, IntPtr.Zero);
			if (atom == 0)
				return false;

			uint length = GlobalGetAtomName (atom, sb, sbMaxLen);
			GlobalDeleteAtom (atom);
			if (length == 0)
				return false;

			String sPath = sb.ToString ();

			// The comparison ignores case, so "C:\Proj" matches "c:\proj".
			if (String.Compare (sPath, sProjectPath, true) != 0)
			{
				return false;
			}
			hSpmWnd = hWnd;
			return true;
		}


		// find a Device Configurator ("Lanverex52:SDevConfWnd") belonging to this RIO
		public IntPtr FindDeviceConguratorWindow (string sPath)
		{
			// Only the first window with this title is checked. An empty sPath returns it, or
			// zero, without asking whether it owns the file.
			IntPtr hWnd = FindWindow (null, "Lanverex52:SDevConfWnd");
			if (String.IsNullOrEmpty(sPath) || hWnd == IntPtr.Zero)
				return hWnd;

			ushort atom = GlobalAddAtom (sPath);
			// Sends the same msgIsFileEdited query that WndProc answers, but to the other window.
			int result = (int)SendMessage(hWnd, msgIsFileEdited, IntPtr.Zero, (IntPtr)atom);
			GlobalDeleteAtom (atom);

			// returns 0 - no match
			//		   1 - master file opened
			//		   2 - master file opened and modified.
			if (result == 1 || result == 2)
				return hWnd;
			return IntPtr.Zero;
		}

		// find other instances of S-RIO (opened with the same master file)
		public IntPtr FindSRIOWindow(string sPath)
		{
			if (m_sb == null)
				m_sb = new StringBuilder(32);

			// Static state is needed because the EnumWindows callback is static; EnumWindows
			// returns only after the callbacks end, so the atom exists for every query.
			m_hWndSRIO = IntPtr.Zero;

			// global atom to serve as a search argument
			m_atomPath = GlobalAddAtom(sPath);

			EnumWindows (new EnumWindowsDelegate(EnumSRIO), IntPtr.Zero);
			GlobalDeleteAtom(m_atomPath);

			return m_hWndSRIO;
		}

		private static IntPtr m_hWndSRIO;
		private static StringBuilder m_sb;
		private static ushort m_atomPath;

		// called for every toplevel window until it returns false
		private static bool EnumSRIO(IntPtr hWnd, IntPtr lParam)
		{
			m_sb.Length = 0;
			// A count of 30 copies at most 29 characters, so longer titles are cut before the
			// comparison.
			GetWindowText(hWnd, m_sb, 30);
			if (String.Compare (sWindowName, m_sb.ToString(), false) == 0)
			{
				// if this window owns the file, stop the search and return it.
				int result = (int)SendMessage(hWnd, msgIsFileEdited, IntPtr.Zero, (IntPtr)m_atomPath);
				if (result != 0)
				{
					// Returns that instance's main form handle, obtained through
					// msgGetWindowHandle, rather than its messaging window.
					m_hWndSRIO = SendMessage(hWnd, msgGetWindowHandle, IntPtr.Zero, IntPtr.Zero);
					return false;
				}
			}
			return true;
		}


		#region WmCopyData related

		[StructLayout(LayoutKind.Sequential)]
		struct COPYDATASTRUCT
		{
			public int dwData;
			public int cbData;
			[MarshalAs(UnmanagedType.LPStr)]
			public string lpData;
		}

		const int WM_COPYDATA = 0x4A;
		[DllImport("user32.dll", EntryPoint="SendMessage")]
		static extern uint sendWmCopyDataMsg(IntPtr hWnd, int msg, int hwndFrom, ref COPYDATASTRUCT cd);

		public uint SendWmCopyDataMessage(IntPtr hWnd, string sMsg)
		{
			COPYDATASTRUCT cpd;
			cpd.dwData = 0x53424D4F;	// 'SBMO'
			cpd.cbData = sMsg.Length;
			cpd.lpData = sMsg;
			return SendWmCopyDataMsg (hWnd, WM_COPYDATA, 0, ref cpd);
		}

		private uint SendWmCopyDataMsg(IntPtr hWnd, int msg, int hwndFrom, ref COPYDATASTRUCT cd)
		{
			// Re-entrancy guard: a send started while another is pending, for example from a
			// DoEvents dispatch, returns 0 at once.
			if (bSending)
				return 0;
			bSending = true;
			// call synchronous function in a threadpool to allow us to run STA message loop and react to queries from Spm
			CopyDataRequest data = new CopyDataRequest();
			data.copyData = cd;
			data.hSpmWnd = hWnd;
			bDone = false;
			// The worker thread makes the blocking SendMessage while this thread spins on
			// DoEvents, so SPM's own messages to this window are still dispatched until bDone is
			// set.
			ThreadPool.QueueUserWorkItem(new WaitCallback(ThreadProc), data);
			while (!bDone)
			{
				Application.DoEvents();		// keep Main thread alive
				Thread.Sleep(0);			// yield
			}
			bSending = false;
			return result;
		}
		
		private static void ThreadProc(Object oData)
		{
			CopyDataRequest cd = (CopyDataRequest)oData;
			result = sendWmCopyDataMsg (cd.hSpmWnd, WM_COPYDATA, 0, ref cd.copyData);
			bDone = true;
		}

		/// <summary>
		/// Static, so at most one copy-data send is in progress per process; result holds the
		/// worker's return value.
		/// </summary>
		static bool bSending = false;
		static bool bDone;
		static uint result;
		#endregion

		public uint SendMessageToSPM(uint appID, string sMessage)
		{
			// appID travels as dwData; 0 is returned when no matching SPM window exists.
			if (!IsWindow (hSpmWnd) && !FindSPMWindow (Program.sProjectPath))
				return 0;

			COPYDATASTRUCT cpd;
			cpd.dwData = (int)appID;
			cpd.cbData = sMessage.Length;
			cpd.lpData = sMessage;
			return SendWmCopyDataMsg (hSpmWnd, WM_COPYDATA, 0, ref cpd);
		}

		/// <summary>
		/// To keep things well synchronized, we try to lock the SPM.
		/// Normally devices are not modified when SPG.exe is running,
		/// but there is not other ways to assure it.
		/// </summary>
		/// <returns>true if locked</returns>
		public bool LockSPM()
		{
			// Repeats "Lock" until SPM replies 1 or 10 seconds pass; each attempt is a full
			// blocking send, and a dead hSpmWnd ends the loop with false.
			System.Diagnostics.Stopwatch timer = new System.Diagnostics.Stopwatch();
			timer.Start();
			do
			{
				if (!IsWindow(hSpmWnd))
					return false;
				if (SendWmCopyDataMessage(hSpmWnd, "Lock") == 1)
					return true;
			}
			while (timer.ElapsedMilliseconds <= 10000);	// go on for max 10 seconds
			return false;
		}
		public bool UnlockSPM()
		{
			// True only when SPM replies exactly 1.
			return SendWmCopyDataMessage(hSpmWnd, "Unlock") == 1;
		}

		#region Messages from PG5

		public bool SPMNotifyFileSaved (string sDevicePath, string sFilePath)
		{
			if (!IsWindow(hSpmWnd) && !FindSPMWindow (Program.sProjectPath))
				return false;
			// The file path goes as a molecule in WParam and the device path as an atom in LParam;
			// neither is deleted here, and any nonzero reply counts as success.
			ushort molecule = GlobalAddMolecule (sFilePath);
			ushort atomDevice = GlobalAddAtom (sDevicePath);

			IntPtr result = SendMessage (hSpmWnd, msgNotifyFileSaved, 
											(IntPtr)molecule, (IntPtr) atomDevice);
			return result != IntPtr.Zero;
		}
		#endregion Messages from Pg5

		public static bool SPMIsBuilding ()
		{
			// Only checks whether an atom with this name exists; it never creates one.
			return (GlobalFindAtom ("Lanverex52.BuildInProgress") != 0);
		}
	}
}
