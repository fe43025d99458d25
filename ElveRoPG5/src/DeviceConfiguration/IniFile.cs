using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ElveRo.PG5.DeviceConfiguration
{
	/// <summary>
	/// An INI file read into memory: its sections in file order, each with its entries, looked
	/// up by section name or by section index.
	/// </summary>
	public class IniFile
	{
		private string _sPath;
		private readonly List<string> _sectionNames = new List<string>();
		private readonly List<Dictionary<string, string>> _sections = new List<Dictionary<string, string>>();

		/// <summary>
		/// Reads the file; lines starting with ';' are comments. False when it can't be read.
		/// </summary>
		public bool Read(string sPath)
		{
			_sPath = sPath;
			_sectionNames.Clear();
			_sections.Clear();
			try
			{
				Dictionary<string, string> section = null;
				foreach (string sRawLine in File.ReadAllLines(sPath, Encoding.Default))
				{
					string sLine = sRawLine.Trim();
					if (sLine.Length == 0 || sLine[0] == ';')
						continue;
					if (sLine[0] == '[' && sLine.EndsWith("]"))
					{
						section = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
						_sectionNames.Add(sLine.Substring(1, sLine.Length - 2).Trim());
						_sections.Add(section);
						continue;
					}
					int ixEqual = sLine.IndexOf('=');
					if (section != null && ixEqual > 0)
						section[sLine.Substring(0, ixEqual).Trim()] = sLine.Substring(ixEqual + 1);
				}
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		public string GetPath()
		{
			return _sPath;
		}

		public int GetNumSections()
		{
			return _sections.Count;
		}

		/// <summary>The index of the section, ignoring case; -1 when there is none.</summary>
		public int GetSectionIndex(string sSection)
		{
			return _sectionNames.FindIndex(s => string.Compare(s, sSection, true) == 0);
		}

		public string GetEntryValue(string sSection, string sEntry)
		{
			return GetEntryValue(GetSectionIndex(sSection), sEntry, "");
		}

		public string GetEntryValue(string sSection, string sEntry, string sDefault)
		{
			return GetEntryValue(GetSectionIndex(sSection), sEntry, sDefault);
		}

		public string GetEntryValue(int ixSection, string sEntry)
		{
			return GetEntryValue(ixSection, sEntry, "");
		}

		/// <summary>The entry's value, or sDefault when the section or the entry is missing.</summary>
		public string GetEntryValue(int ixSection, string sEntry, string sDefault)
		{
			string sValue;
			if (ixSection < 0 || ixSection >= _sections.Count || !_sections[ixSection].TryGetValue(sEntry, out sValue))
				return sDefault;
			return sValue;
		}
	}
}
