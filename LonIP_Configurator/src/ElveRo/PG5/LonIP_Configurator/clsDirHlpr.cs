using System;
using System.IO;

namespace ElveRo.PG5.LonIP_Configurator
{
	/// <summary>
	/// Folder helpers of the LON project: paths relative to the project, the LON folder tree,
	/// and copying the project template.
	/// </summary>
	public static class clsDirHlpr
	{
		static string Native(string sPath)
		{
			return sPath.Replace('\\', Path.DirectorySeparatorChar);
		}

		/// <summary>The path of sPath relative to the folder sBaseDir.</summary>
		public static string EvaluateRelativePath(string sBaseDir, string sPath)
		{
			return LanverexLib.GetRelativePath(Native(sBaseDir), Native(sPath));
		}

		/// <summary>The full path of sRelativePath, taken relative to the folder sBaseDir.</summary>
		public static string ResolveRelativePath(string sBaseDir, string sRelativePath)
		{
			return LanverexLib.GetFullPath(Native(sBaseDir), Native(sRelativePath));
		}

		/// <summary>
		/// Makes the LON folders of the project sProjectDir where missing and gives them: the LON
		/// folder, its Profiles, Target and tmp folders. False when they cannot be made.
		/// </summary>
		public static bool CheckAndCreateDirectories(string sProjectDir, out string sLonDir, out string sProfilesDir, out string sTargetDir, out string sTmpDir)
		{
			sLonDir = Path.Combine(sProjectDir, "LON");
			sProfilesDir = Path.Combine(sLonDir, "Profiles");
			sTargetDir = Path.Combine(sLonDir, "Target");
			sTmpDir = Path.Combine(sLonDir, "tmp");
			try
			{
				foreach (string sDir in new string[] { sProfilesDir, sTargetDir, sTmpDir })
					Directory.CreateDirectory(sDir);
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>True when both files hold the same bytes.</summary>
		public static bool CompareFiles(string sFile1, string sFile2)
		{
			return LanverexLib.FileCompare(sFile1, sFile2);
		}

		/// <summary>Copies the files and folders of sSourceDir into sTargetDir, keeping files that are there.</summary>
		public static void CopyDirectory(string sSourceDir, string sTargetDir)
		{
			Directory.CreateDirectory(sTargetDir);
			foreach (string sFile in Directory.GetFiles(sSourceDir))
			{
				string sTarget = Path.Combine(sTargetDir, Path.GetFileName(sFile));
				if (!File.Exists(sTarget))
					File.Copy(sFile, sTarget);
			}
			foreach (string sDir in Directory.GetDirectories(sSourceDir))
				CopyDirectory(sDir, Path.Combine(sTargetDir, Path.GetFileName(sDir)));
		}
	}
}
