/*
 * Sends a text message with a colour code to another application's window, found by its window
 * class name, through the Windows WM_COPYDATA message. Send returns false when no such window
 * exists and true once the message has been sent.
 */
using System;
using System.Runtime.InteropServices;

namespace ElveRo.PG5.SRIOBuilder
{
    internal class MessageToSPM
    {
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		private struct COPYDATASTRUCT_SPM
		{
			public int dwData;
			public int cbData;
			[MarshalAs(UnmanagedType.LPTStr)]
			public string lpData;
		}
	
		private const uint WM_COPYDATA = 0x4A;
		private const string sSPMWndClassName = ElveRo.PG5.CommunicationWithSPM.CW_Global.sSPMWINDOW;
	
		public enum MSG_COLOUR
		{
                        BLACK = 0,
			GREEN = 1,
			RED = 2,
			BLUE = 4
		}

		[DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
		private static extern long SendMessageSPM(int hwnd, uint msg, int wParam, ref COPYDATASTRUCT_SPM cd);

		[DllImport("user32.dll", EntryPoint = "FindWindow")]
		private static extern int FindWindow(string classname, string text);

		public static bool Send(string sMessage, MSG_COLOUR colour)
		{
			// A terminator is appended only when the string holds no null character anywhere.
			if (sMessage.IndexOf('\0') < 0)
			{
				sMessage += '\0';
			}
			// Only the class name is matched; passing null for the title accepts any window text.
			int hSPMWnd = FindWindow(sSPMWndClassName, null);
			if (hSPMWnd == 0)
			{
				return(false);
			}
			COPYDATASTRUCT_SPM copyData = new COPYDATASTRUCT_SPM();
			copyData.dwData = 0x5341534D;
			// Length is in bytes, including the added null.
			copyData.cbData = sMessage.Length * Marshal.SystemDefaultCharSize;
			copyData.lpData = sMessage;
			// The colour goes in wParam; the reply is ignored, so a true result only means the
			// window was found.
			SendMessageSPM(hSPMWnd, WM_COPYDATA, (int)colour, ref copyData);
			return(true);
		}
    }
}
