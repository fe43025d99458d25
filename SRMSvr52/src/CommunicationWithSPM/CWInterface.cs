using System;
using System.Text; 

// Repeats of CommunicationWithSPM (built in ElveRoPG5, the fullest copies).
#if false
namespace ElveRo.PG5.CommunicationWithSPM
{
	#region Win32Class
	public static class Win32Class
	{
		// get window text from other app
		[System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "GetWindowText")]
		public static extern int GetWindowText(int ihwnd, StringBuilder strBuf, int iMaxCount);
		[System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "FindWindow")]
		public static extern IntPtr FindWindow(string strClassName, string strWindowName);
		[System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SendMessage")]
		public static extern Int32 SendMessageCLOSE(IntPtr hWnd, UInt32 iMsg, IntPtr wParam, IntPtr lParam);
		[System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SendMessage")]
		public static extern Int32 SendMessageCOPYDATA(IntPtr hWnd, UInt32 iMsg, IntPtr wParam, ref COPYDATASTRUCT cd);
		[System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "RegisterWindowMessage")]
		public static extern UInt32 RegisterWindowMessage(string sMessage);
		[System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "GlobalSize")]
		public static extern Int32 GlobalSize(IntPtr hmem);
	}
	#endregion Win32Class
	#region WindowMessageResult
	// return values from SPM window
	public enum WindowMessageResult : int
	{
		ERROR = -1,		// undefined from app
		OK,				// action done
		YES,			// action done
		NO,				// operation to revert
		MODIFIED		// Save or save as?
	}
	#endregion WindowMessageResult
	#region CopyDataStructures
	// structure for param
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public struct DATASTRUCT
	{
		public UInt32 iMessageID;
		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1024)]
		public byte[] XMLFileFullPath;
	}
	// structure for data into copydata 
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public struct COPYDATASTRUCT
	{
		public UInt32 dwData;
		public UInt32 cbData;
		public IntPtr lpData;
	}
	#endregion CopyDataStructures
}
#endif
namespace ElveRo.PG5.SRMServer
{
	/// <summary>
	/// Delegate for opening an external application
	/// </summary>
	/// <param name="sArgs">arguments to open external application</param>
	public delegate void OpenFileHandlerDelegate(string sArgs);
	#region DelegateClass
	public delegate void ReleasedDelegate(int iRef);
	/// <summary>
	/// Update file delegate
	/// </summary>
	public delegate void UpdateFileDelegate(Document doc);
	/// <summary>
	/// Close message
	/// </summary>
	public delegate void CloseMessage();
	/// <summary>
	/// delegate declaration to handle message 
	/// </summary>
	public delegate CommunicationWithSPM.WindowMessageResult OnMessageFromSPM(object sender, CommunicationWithSPM.MessageFromSPMEventArg args);
	/// <summary>
	/// to update status of osd browser from SPM
	/// </summary>
	public delegate void UpdateDocument(Document doc);
	#endregion DelegateClass

}
