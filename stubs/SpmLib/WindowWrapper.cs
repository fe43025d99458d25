using System;
using System.Windows.Forms;

namespace Lanverex_LtqSpmLib
{
    /// <summary>
    /// Stand-in for the library's wrapper that lets a window handle of another program own a
    /// message box.
    /// </summary>
    public class WindowWrapper : IWin32Window
    {
        private IntPtr hwnd;

        public WindowWrapper(IntPtr handle)
        {
            hwnd = handle;
        }

        public IntPtr Handle
        {
            get { return hwnd; }
        }
    }
}
