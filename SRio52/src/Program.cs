/*
 * Runs the WinForms application: it creates the shared Network, the main form and a messaging link
 * bound to that form, then runs the form unless it was already disposed while being built. Main
 * returns ReturnValue as the exit code. An exception that escapes is passed to Bug, which shows a
 * warning with a reference taken from the stack.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Reflection;

namespace ElveRo.PG5.SRIO
{
	static class Program
	{
		#region Vars

		/// <summary>
		/// Returned from Main as the process exit code.
		/// </summary>
		public static int ReturnValue = 0;
		public static string sAppName = "SRio52";
		public static uint AppID = 0x5352494F;
		public static string sMasterPath;
		public static string sProjectPath;

		public static Network Network;
		public static MainForm MainForm;
		public static PG5Messaging PG5Messaging;

		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static int Main(string[] args)
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);

			try
			{
				Network = new Network();

				MainForm = new MainForm(args);
				PG5Messaging = new PG5Messaging(MainForm, "Lanverex52" + ":RioConfiguratorWnd");

				//if the form has already been closed, don't run it
				if (!MainForm.IsDisposed)
					Application.Run(MainForm);
			}
			catch (Exception exc)
			{
				string sMsg = string.Format("Unhandled exception: {0}", exc.Message);
				Bug(sMsg);
			}

			return ReturnValue;
		}

		static public void Bug()
		{
			Bug(null);
		}

		static public void Bug(string sMsg)
		{
			// The form is unlocked only when both the form and the messaging link exist.
			if (MainForm != null && PG5Messaging != null)
				MainForm.UnlockSPM();

			StackTrace stackTrace = new StackTrace(true);
			// Frame 0 is Bug itself and frame 1 its caller, so frame 2 is one level higher. On a
			// shallower stack, as when Bug is called from Main, the outermost frame is used
			// instead.
			StackFrame stackFrame = stackTrace.GetFrame(2);
			if (stackFrame == null)
				stackFrame = stackTrace.GetFrame(stackTrace.FrameCount - 1);

			if (String.IsNullOrEmpty(sMsg))
				sMsg = "";
			else
				sMsg += "\n\n";

			string sFileName = Path.GetFileNameWithoutExtension(stackFrame.GetFileName());
			sMsg += String.Format("Reference: {0} ({1}): {2}", sFileName, stackFrame.GetFileLineNumber(), stackFrame.GetMethod().Name);

			sMsg += "\n\nPlease report this internal error to Lanverex Technical Support, supplying the reference text above.\n\nThanks!";


			string sTitle = "S-RIO Internal Error";

			// With no live form the message box has no owner. Otherwise the form is brought to the
			// front first so the dialog shows above it.
			if (MainForm == null || MainForm.IsDisposed)
			{
				MessageBox.Show(sMsg, sTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			else
			{
				MainForm.BringToFront();
				MessageBox.Show(MainForm, sMsg, sTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}
	}
}
