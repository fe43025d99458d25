using System;
using System.Runtime.InteropServices;

namespace Lanverex_LtqSpmLib
{
    /// <summary>
    /// Stand-in for the library's user32 calls: through the native stand-in under Mono, which
    /// finds no window of another program.
    /// </summary>
    public static class ApiUser32
    {
        [DllImport("user32.dll")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
    }
}
