using System;
using System.Runtime.InteropServices;
using System.Text;
using ElveRo.PG5.CommunicationWithSPM;

namespace ElveRo.PG5.LonIP_Configurator.nsSaiaCode
{
	/// <summary>Requests to the project manager (SPM), the host program that keeps the device's files.</summary>
	public static class clsSaiaCode
	{
		/// <summary>
		/// Asks the project manager to add the file to the device s5pcFile (or remove it from it),
		/// through WM_COPYDATA to its window. False when no project manager runs or it refuses.
		/// </summary>
		public static bool SPMAddOrDeleteFile(bool bAdd, bool bBuild, bool bShowError, string s5pcFile, string sFile)
		{
			IntPtr hWnd = Win32Class.FindWindow(CW_Global.sSPMWINDOW, null);
			if (hWnd == IntPtr.Zero)
				return false;
			byte[] data = Encoding.Default.GetBytes(string.Format("{0}\n{1}\n{2}\0", bAdd ? "ADD" : "DELETE", s5pcFile, sFile));
			GCHandle h = GCHandle.Alloc(data, GCHandleType.Pinned);
			try
			{
				COPYDATASTRUCT cds = new COPYDATASTRUCT();
				cds.dwData = (uint)(bBuild ? 1 : 0);
				cds.cbData = (uint)data.Length;
				cds.lpData = h.AddrOfPinnedObject();
				return Win32Class.SendMessageCOPYDATA(hWnd, CW_Global.WM_COPYDATA, IntPtr.Zero, ref cds) != 0;
			}
			finally
			{
				h.Free();
			}
		}
	}
}
