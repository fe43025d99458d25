using System;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace GalraRo {
	/// <summary>
	/// Tools for UI
	/// </summary>
	internal class SystemTools {
		/// <summary>
		/// Read once when the class is first used, so a later change of the current culture is not
		/// reflected.
		/// </summary>
		public static string decimalSep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
		public static bool DoFlat = false;
		/// <summary>
		/// Set all buttons and group boxes to the "System" flat style
		/// </summary>
		/// <param name="coll">Collection of controls</param>

		public static void ToFlatStyle(System.Windows.Forms.Control.ControlCollection coll) {
			// Flat styling is off by default; nothing changes until DoFlat is set to true.
			if (!DoFlat) return;
			foreach (Control c in coll) {
				if (c is ButtonBase) {
					(c as ButtonBase).FlatStyle = FlatStyle.System;
				}
				else if (c is GroupBox) {
					(c as GroupBox).FlatStyle = FlatStyle.System;
				}
				// Recurses into every child, so controls nested inside panels or group boxes are
				// styled too.
				ToFlatStyle(c.Controls);
			}
		}

		/// <summary>
		/// Use the current size as minimum size of a sizable dialog
		/// </summary>
		/// <param name="Dlg">Form</param>

		public static void ResizeDialogToDPI(System.Windows.Forms.Form Dlg) {
			// Fixed-border dialogs cannot be resized, so their limits are left untouched.
			if (Dlg.FormBorderStyle == FormBorderStyle.Sizable || Dlg.FormBorderStyle == FormBorderStyle.SizableToolWindow) {
				try {
					// A zero size removes any maximum, so the form can grow freely after the
					// minimum is fixed.
					Dlg.MaximumSize = new Size(0, 0);
					// Call after the form has been laid out, since the size at this moment becomes
					// the floor.
					Dlg.MinimumSize = Dlg.Size;
				} catch (Exception) {
				}
			}
		}
	};
	/// <summary>
	/// C# version of CommandLineToArgvW
	/// </summary>
	class CmdLineToArgvW {
		[DllImport("kernel32.dll")]
		static extern IntPtr LocalFree(IntPtr hMem);
		[DllImport("shell32.dll")]
		static extern IntPtr CommandLineToArgvW(
			[In][MarshalAs(UnmanagedType.LPWStr)] string lpCmdLine, out int pNumArgs);
		public static string[] SplitArgs(string unsplitArgumentLine) {
			int numberOfArgs;
			IntPtr ptrToSplitArgs;
			string[] splitArgs;
			ptrToSplitArgs = CommandLineToArgvW(unsplitArgumentLine, out numberOfArgs);
			// CommandLineToArgvW returns NULL upon failure.
			if (ptrToSplitArgs == IntPtr.Zero)
				throw new ArgumentException("Unable to split argument.", new Win32Exception());
			try {
				// The returned block is an array of numberOfArgs pointers to Unicode strings, read
				// one pointer width at a time.
				splitArgs = new string[numberOfArgs];
				for (int i = 0; i < numberOfArgs; i++)
					splitArgs[i] = Marshal.PtrToStringUni(Marshal.ReadIntPtr(ptrToSplitArgs, i * IntPtr.Size));
				return splitArgs;
			} finally {
				// The whole argv block came from one allocation and must be freed once, even when
				// copying fails.
				LocalFree(ptrToSplitArgs);
			}
		}
	}
}
