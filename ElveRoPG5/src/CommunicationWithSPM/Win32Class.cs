/*
 * Declares the Win32 structures and the user32 and kernel32 imports used for messaging between
 * processes: finding and enumerating top-level windows, sending and posting registered or
 * WM_COPYDATA messages, and global atoms that carry short strings in a message parameter. Global
 * atoms are reference-counted system-wide, so each GlobalAddAtom needs a matching GlobalDeleteAtom
 * by whichever side ends up owning the atom.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace ElveRo.PG5.CommunicationWithSPM
{
	
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto) ]
	public struct COPYDATASTRUCT
	{
		/// <summary>
		/// The meaning of this variable is defined by the Sender. MS recommends to always set this to 0, if it is unused.
		/// Pointer-sized (ULONG_PTR), so that cbData and lpData sit where a 64-bit receiver reads them.
		/// </summary>
		public UIntPtr dwData;
		/// <summary>
		/// Byte count of the block at lpData; with WM_COPYDATA the system copies exactly that many
		/// bytes into the receiving process.
		/// </summary>
		public UInt32 cbData;
		public IntPtr lpData;
    }

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto) ]
	public struct DATASTRUCT
	{
		public UInt32 iMessageID;
		/// <summary>
		/// Marshalled inline as 1024 bytes right after the 4-byte ID, so the native struct is a
		/// fixed 1028 bytes.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray,SizeConst=1024)]
		public Byte[] XMLFileFullPath;
 	}

	public static class Win32Class
	{
		/// <summary>
		/// See http://www.pinvoke.net/default.aspx/user32/EnumWindows.html
		/// </summary>
		public delegate bool EnumWindowsDelegate(IntPtr hWnd, IntPtr lParam);

		[DllImport("user32.dll", EntryPoint="GetWindowText")]
		public static extern int GetWindowText(IntPtr hWnd, [Out] StringBuilder lpString, int nMaxCount);

		[DllImport("user32.dll", EntryPoint="FindWindow") ]
		public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

		[DllImport("user32.dll", EntryPoint="SendMessage") ]
		public static extern IntPtr SendMessage(IntPtr hWnd, UInt32 uiMsg, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll", EntryPoint="PostMessage") ]
		public static extern IntPtr PostMessage(IntPtr hWnd, UInt32 uiMsg, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll", EntryPoint="RegisterWindowMessage") ]
		public static extern UInt32 RegisterWindowMessage(string sMessage);

		/// <summary>
		/// ReplyMessage lets a window that is handling a sent message release the blocked sender
		/// early; InSendMessage tells whether the current message was sent rather than posted.
		/// </summary>
		[DllImport("user32.dll", EntryPoint="ReplyMessage") ]
		public static extern bool ReplyMessage(IntPtr lResult);

		[DllImport("user32.dll", EntryPoint="InSendMessage") ]
		public static extern bool InSendMessage();

		/// <summary>
		/// Same SendMessage entry point, declared with a ref struct so that the struct's address
		/// goes out as lParam for WM_COPYDATA.
		/// </summary>
		[DllImport("user32.dll", EntryPoint="SendMessage") ]
		public static extern Int32 SendMessageCOPYDATA(IntPtr hWnd, UInt32 iMsg, IntPtr wParam, ref COPYDATASTRUCT cd);

		[DllImport("kernel32.dll", EntryPoint="GlobalSize") ]
		public static extern int GlobalSize(IntPtr hmem);

		[DllImport("kernel32.dll", EntryPoint="GlobalGetAtomName") ]
		public static extern UInt32 GlobalGetAtomName(UInt16 nAtom, [Out] StringBuilder lpBuffer, int nSize);

		[DllImport("kernel32.dll", EntryPoint="GlobalAddAtom") ]
		public static extern UInt16 GlobalAddAtom(string lpString);

		[DllImport("kernel32.dll", EntryPoint="GlobalDeleteAtom") ]
		public static extern UInt16 GlobalDeleteAtom(UInt16 nAtom);

		[DllImport("user32.dll", EntryPoint = "EnumWindows")]
        [return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool EnumWindows(EnumWindowsDelegate lpEnumFunc, IntPtr lParam);

    }

    public enum WindowMessageResult : int
    {
        ERROR = -1,
        OK = 0,
        YES = 1,
        NO = 2,
        MODIFIED = 3
    }

}
