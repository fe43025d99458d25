using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace ElveRo.PG5.SRIO
{
	/// <summary>
	/// Helpers of S-RIO: the settings files of the devices (INI: the device file's [Device], the
	/// hardware file's [IPModule]), IP addresses, station and symbol names, and the host programs
	/// (project manager, device configurator, watch window) that it starts.
	/// </summary>
	public static class Utils
	{
		[DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
		public static extern int GetPrivateProfileString(string sSection, string sKey, string sDefault, StringBuilder sb, int size, string sFile);

		[DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
		public static extern bool WritePrivateProfileString(string sSection, string sKey, string sValue, string sFile);

		public static string GetPrivateProfileString(string sSection, string sKey, string sDefault, string sFile)
		{
			StringBuilder sb = new StringBuilder(1024);
			GetPrivateProfileString(sSection, sKey, sDefault, sb, sb.Capacity, sFile);
			return sb.ToString();
		}

		/// <summary>The names of the device types, by the number in the device file's [Device] PcdType.</summary>
		static readonly Dictionary<int, string> pcdTypeNames = new Dictionary<int, string>
		{
			{ 40, "PCD3.M5540" }, { 41, "PCD3.T665" }, { 42, "PCD3.T666" }
		};

		public static int GetPcdType(string sDevicePath)
		{
			int type;
			return int.TryParse(GetPrivateProfileString("Device", "PcdType", "", sDevicePath), out type) ? type : 0;
		}

		public static string PcdGetPcdTypeString(int type)
		{
			string sName;
			return pcdTypeNames.TryGetValue(type, out sName) ? sName : "UNKNOWN";
		}

		/// <summary>The device's IP address, from the [IPModule] of its hardware file (.5hw).</summary>
		public static string GetIPAddress(string sDevicePath)
		{
			return NormalizeIPAdds(GetPrivateProfileString("IPModule", "IPAddress", "", Path.ChangeExtension(sDevicePath, ".5hw")));
		}

		public static void GetIPSettings(string sDevicePath, out string sIPAddress, out string sSubnetMask, out string sDefaultRouter)
		{
			string sHWPath = Path.ChangeExtension(sDevicePath, ".5hw");
			sIPAddress = NormalizeIPAdds(GetPrivateProfileString("IPModule", "IPAddress", "", sHWPath));
			sSubnetMask = GetPrivateProfileString("IPModule", "IPSubnetmask", "", sHWPath);
			sDefaultRouter = GetPrivateProfileString("IPModule", "IPDefaultRouter", "", sHWPath);
		}

		/// <summary>An IP address written without leading zeros ("192.168.010.001" gives "192.168.10.1"); other text as it is.</summary>
		public static string NormalizeIPAdds(string sAddress)
		{
			uint adds;
			return StrToIPAdds(sAddress, out adds) ? IPAddsToStr(adds) : sAddress;
		}

		public static bool StrToIPAdds(string sAddress, out uint adds)
		{
			adds = 0;
			string[] parts = (sAddress ?? "").Trim().Split('.');
			if (parts.Length != 4)
				return false;
			foreach (string part in parts)
			{
				byte b;
				if (!byte.TryParse(part, out b))
					return false;
				adds = (adds << 8) | b;
			}
			return true;
		}

		public static string IPAddsToStr(uint adds)
		{
			return string.Format("{0}.{1}.{2}.{3}", adds >> 24, (adds >> 16) & 0xFF, (adds >> 8) & 0xFF, adds & 0xFF);
		}

		/// <summary>The address after this one ("192.168.10.255" gives "192.168.11.0"); other text as it is.</summary>
		public static string GetNextIPAddress(string sAddress)
		{
			uint adds;
			return StrToIPAdds(sAddress, out adds) ? IPAddsToStr(adds + 1) : sAddress;
		}

		/// <summary>
		/// The name with its trailing number raised by n, as wide as it was ("RIO_00", 3 gives
		/// "RIO_03"; "RIO3", 1 gives "RIO4"); n = 0 leaves the name as it is.
		/// </summary>
		public static string CreateStationName(string sName, int n)
		{
			if (n == 0)
				return sName;
			int end = sName.Length;
			while (end > 0 && char.IsDigit(sName[end - 1]))
				end--;
			int digits = sName.Length - end;
			int number = digits > 0 ? int.Parse(sName.Substring(end)) : 0;
			return sName.Substring(0, end) + (number + n).ToString(new string('0', Math.Max(digits, 1)));
		}

		/// <summary>The name with its trailing number one up ("Array" gives "Array1", "Array9" gives "Array10").</summary>
		public static string GetNextSymbolName(string sName)
		{
			int end = sName.Length;
			while (end > 0 && char.IsDigit(sName[end - 1]))
				end--;
			int n = end < sName.Length ? int.Parse(sName.Substring(end)) : 0;
			return CreateStationName(sName.Substring(0, end) + "0", n + 1);
		}

		/// <summary>A station name made fit for a symbol name: characters other than letters, digits and '_' become '_'.</summary>
		public static string GetSymbolFromName(string sName)
		{
			StringBuilder sb = new StringBuilder(sName);
			for (int i = 0; i < sb.Length; i++)
				if (!char.IsLetterOrDigit(sb[i]) && sb[i] != '_')
					sb[i] = '_';
			return sb.ToString();
		}

		public static int OrdinalCompare(string s1, string s2)
		{
			return string.Compare(s1, s2, StringComparison.OrdinalIgnoreCase);
		}

		public static string GetFirstLineOfDescription(string sDescription)
		{
			if (sDescription == null)
				return "";
			int end = sDescription.IndexOfAny(new char[] { '\r', '\n' });
			return end < 0 ? sDescription : sDescription.Substring(0, end);
		}

		public static void DeleteFile(string sPath)
		{
			try
			{
				if (File.Exists(sPath))
					File.Delete(sPath);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>Starts a program of the suite, from the suite's folder; false when it is not there.</summary>
		static bool StartTool(string sExe, string sArguments)
		{
			string sPath = Path.Combine(LanverexLib.GetLanverexPG5ApplicationDirectory(), sExe);
			if (!File.Exists(sPath))
				return false;
			try
			{
				Process.Start(sPath, sArguments);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>Opens the device configurator (a host program) on the device file.</summary>
		public static bool OpenDeviceConfigurator(string sDevicePath, string sOption, bool bWait)
		{
			return StartTool("SDevConf52.exe", string.Format("\"{0}\" {1}", sDevicePath, sOption));
		}

		/// <summary>Opens the project manager (a host program) on the device's project.</summary>
		public static bool OpenProjectManager(string sDevicePath)
		{
			return StartTool("SPM52.exe", string.Format("\"{0}\"", sDevicePath));
		}

		/// <summary>Adds the symbols to the watch window (a host program) of the device.</summary>
		public static bool AddSymbolsToWatchWindow(string sDevicePath, List<string> symbols)
		{
			return StartTool("SWatch52.exe", string.Format("\"{0}\" /add={1}", sDevicePath, string.Join(",", symbols.ToArray())));
		}
	}
}
