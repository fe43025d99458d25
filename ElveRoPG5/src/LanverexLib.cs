using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ElveRo.PG5.CommunicationWithSPM;

namespace ElveRo.PG5
{
    /// <summary>
    /// The platform library: the suite's folders, its settings, window placement, path helpers
    /// and the messages to the project manager's window.
    /// </summary>
    public static class LanverexLib
    {
        const string sFolder = "Lanverex52";

        [DllImport("user32.dll")]
        static extern IntPtr FindWindow(string sClassName, string sWindowName);

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        static extern IntPtr SendCopyData(IntPtr hWnd, int msg, IntPtr wParam, ref COPYDATASTRUCT cds);

        /// <summary>The folder of the suite's programs: the one the running program stands in.</summary>
        public static string GetLanverexPG5ApplicationDirectory()
        {
            return AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
        }

        /// <summary>The user's local folder of the suite (settings files), made when missing.</summary>
        public static string GetLanverexPG5LocalDirectory()
        {
            return Folder(Environment.SpecialFolder.LocalApplicationData, sFolder);
        }

        /// <summary>The user's local application data folder of the suite, made when missing.</summary>
        public static string GetUserLocalAppDataDir()
        {
            return GetLanverexPG5LocalDirectory();
        }

        /// <summary>The default folder of the user's projects, made when missing.</summary>
        public static string GetLanverexPG5ProjectsDirectory()
        {
            return Folder(Environment.SpecialFolder.Personal, sFolder + " Projects");
        }

        static string Folder(Environment.SpecialFolder root, string sName)
        {
            string sDir = Path.Combine(Environment.GetFolderPath(root), sName);
            Directory.CreateDirectory(sDir);
            return sDir;
        }

        /// <summary>The language of the user interface, as a two-letter code.</summary>
        public static string GetAppLanguage()
        {
            string sLanguage = ReadSettingsString("PG5", "Settings", "Language");
            return sLanguage != "" ? sLanguage : "en";
        }

        /// <summary>An option of the project manager, as text ("" when it is not set).</summary>
        public static string GetSPMOption(string sOption)
        {
            return ReadSettingsString("SPM", "Options", sOption);
        }

        /// <summary>The user that the product is registered to: no registration is present here (as with the user key), so none is handed back.</summary>
        public static bool SPGGetRegisteredUserName(StringBuilder sb)
        {
            return false;
        }

        /// <summary>
        /// Shows a message in the project manager's message window (0 info, 1 warning, 2 error);
        /// where no project manager runs, the message goes to the console.
        /// </summary>
        public static void SPGDisplayMessage(string sMessage, int iType)
        {
            IntPtr hWnd = FindWindow(CW_Global.sSPMWINDOW, null);
            if (hWnd == IntPtr.Zero)
            {
                Console.Write(sMessage.EndsWith("\n") ? sMessage : sMessage + Environment.NewLine);
                return;
            }
            byte[] data = Encoding.Default.GetBytes(sMessage + '\0');
            GCHandle h = GCHandle.Alloc(data, GCHandleType.Pinned);
            try
            {
                COPYDATASTRUCT cds = new COPYDATASTRUCT();
                cds.cbData = (uint)data.Length;
                cds.lpData = h.AddrOfPinnedObject();
                SendCopyData(hWnd, CW_Global.WM_COPYDATA, (IntPtr)iType, ref cds);
            }
            finally
            {
                h.Free();
            }
        }

        #region Settings

        static string SettingsFile(string sApp)
        {
            return Path.Combine(GetLanverexPG5LocalDirectory(), sApp + ".ini");
        }

        /// <summary>Reads a value of the program's settings file ("" when it is not there).</summary>
        public static string ReadSettingsString(string sApp, string sSection, string sKey)
        {
            string sFile = SettingsFile(sApp);
            if (!File.Exists(sFile))
                return "";
            string sCurrent = null;
            foreach (string sLine in File.ReadAllLines(sFile))
            {
                if (sLine.StartsWith("[") && sLine.EndsWith("]"))
                    sCurrent = sLine.Substring(1, sLine.Length - 2);
                else if (sCurrent == sSection && sLine.StartsWith(sKey + "="))
                    return sLine.Substring(sKey.Length + 1);
            }
            return "";
        }

        /// <summary>Writes a value into the program's settings file.</summary>
        public static void WriteSettingsString(string sApp, string sSection, string sKey, string sValue)
        {
            string sFile = SettingsFile(sApp);
            List<string> lines = File.Exists(sFile) ? new List<string>(File.ReadAllLines(sFile)) : new List<string>();
            int iSection = lines.IndexOf("[" + sSection + "]");
            if (iSection < 0)
            {
                lines.Add("[" + sSection + "]");
                iSection = lines.Count - 1;
            }
            int i = iSection + 1;
            for (; i < lines.Count && !lines[i].StartsWith("["); i++)
            {
                if (lines[i].StartsWith(sKey + "="))
                {
                    lines[i] = sKey + "=" + sValue;
                    File.WriteAllLines(sFile, lines.ToArray());
                    return;
                }
            }
            lines.Insert(i, sKey + "=" + sValue);
            File.WriteAllLines(sFile, lines.ToArray());
        }

        /// <summary>Stores the form's bounds and state under the program's settings.</summary>
        public static void SaveWindowPlacement(Form form, string sApp, string sWindow)
        {
            Rectangle r = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
            WriteSettingsString(sApp, "WindowPlacement", sWindow,
                string.Format("{0},{1},{2},{3},{4}", r.X, r.Y, r.Width, r.Height, (int)form.WindowState));
        }

        /// <summary>Gives the form the bounds and state stored for it; false when none are stored.</summary>
        public static bool RestoreWindowPlacement(Form form, string sApp, string sWindow, bool bSize)
        {
            string[] v = ReadSettingsString(sApp, "WindowPlacement", sWindow).Split(',');
            if (v.Length != 5)
                return false;
            form.StartPosition = FormStartPosition.Manual;
            form.Location = new Point(int.Parse(v[0]), int.Parse(v[1]));
            if (bSize)
                form.Size = new Size(int.Parse(v[2]), int.Parse(v[3]));
            if ((FormWindowState)int.Parse(v[4]) == FormWindowState.Maximized)
                form.WindowState = FormWindowState.Maximized;
            return true;
        }

        #endregion

        #region Files and paths

        /// <summary>True when both files exist and hold the same bytes.</summary>
        public static bool FileCompare(string sFile1, string sFile2)
        {
            if (!File.Exists(sFile1) || !File.Exists(sFile2))
                return false;
            byte[] a = File.ReadAllBytes(sFile1);
            byte[] b = File.ReadAllBytes(sFile2);
            if (a.Length != b.Length)
                return false;
            for (int i = 0; i < a.Length; i++)
                if (a[i] != b[i])
                    return false;
            return true;
        }

        public static string ChangeFileExtension(string sPath, string sExtension)
        {
            return Path.ChangeExtension(sPath, sExtension);
        }

        /// <summary>The path of sPath relative to the folder sDir (sPath itself on another root).</summary>
        public static string GetRelativePath(string sDir, string sPath)
        {
            Uri dir = new Uri(Path.GetFullPath(sDir).TrimEnd('\\', '/') + Path.DirectorySeparatorChar);
            Uri path = new Uri(Path.GetFullPath(sPath));
            if (dir.Scheme != path.Scheme)
                return sPath;
            string sRelative = Uri.UnescapeDataString(dir.MakeRelativeUri(path).ToString());
            return sRelative.Replace('/', Path.DirectorySeparatorChar);
        }

        /// <summary>The full path of sPath, taken relative to the folder sDir.</summary>
        public static string GetFullPath(string sDir, string sPath)
        {
            return Path.GetFullPath(Path.Combine(sDir, sPath));
        }

        /// <summary>Compares a text with a pattern of '*' and '?' wildcards, ignoring case.</summary>
        public static bool WildcardCompare(string sPattern, string sText)
        {
            string sRegex = "^" + Regex.Escape(sPattern).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
            return Regex.IsMatch(sText, sRegex, RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }

        #endregion
    }
}
