using System.Collections.Generic;
using ElveRo.PG5.DeviceConfigurator;
using ElveRo.PG5.IOMap;

namespace ElveRo.PG5.DevConfAuto
{
	/// <summary>The reads of a device file that the builders make.</summary>
	public interface IDevConfAuto
	{
		DevDocument Open(string sFilePath);
		bool GetMasterParameters(DevDocument devDoc, out string sIPAddress, out string sSubnetMask);
		bool GetIOMapping(DevDocument devDoc, ref List<IOMapping> inputMappings, ref List<IOMapping> outputMappings);
	}
}
