/*
 * Keeps GalraRo.ini from the PG5 local directory in memory: the constructor reads it once, the two
 * properties map the MainConfig Mode and Ports keys to booleans, and Save writes every change back
 * to the same path.
 */
using System;
using System.IO;

namespace GalraRo
{
	internal class ConfigGeneral
	{
		private IniFile _ini;
		private string _path;
		
		internal ConfigGeneral(PCD3Config conf)
		{			
			_path = Path.Combine(ElveRo.PG5.LanverexLib.GetLanverexPG5LocalDirectory(), "GalraRo.ini");
			_ini = IniFile.Read(_path);
		}
		
		internal void Save()
		{
			_ini.Write(_path);
		}

		internal bool bSimpleMode
		{
			get 
			{
				return string.Compare(_ini["MainConfig"]["Mode"], "simple", StringComparison.OrdinalIgnoreCase) == 0;
			}
			set
			{				
				string s = value ? "simple" : "expert";
				_ini["MainConfig"]["Mode"] = s;
			}
		}

		internal bool bHexPorts
		{
			get
			{
				bool ret = true;
				// Any value but "dec", in any case, means hex.
				if (string.Compare(_ini["MainConfig"]["Ports"], "dec", StringComparison.OrdinalIgnoreCase) == 0) 
				{
                    ret = false;
				}
				return ret;
			}
			set
			{
				string s = value ? "hex" : "dec";
				_ini["MainConfig"]["Ports"] = s;
			}
		}
		
	}
}
