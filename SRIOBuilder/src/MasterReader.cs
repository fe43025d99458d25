/*
 * Reads the master station's name from its device file path, and its IP address and subnet mask
 * from the device file itself, and stores them in the given configuration. GetMasterParameters
 * returns false at the first step that fails. Fields set before that step, such as the name, stay
 * in place.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;

using ElveRo.PG5.DevConfAuto;
using ElveRo.PG5.DeviceConfigurator;

namespace ElveRo.PG5.SRIOBuilder
{
	internal class MasterReader
	{
		//
		public static bool GetMasterParameters(MasterConfiguration masterCfg)
		{
			// --- nom de la station maitre 
			masterCfg.MasterName	= GetMasterName(masterCfg.MasterDeviceFilePath);

			// --- créé un IDevConfAuto
			IDevConfAuto devAuto	= new DevConfAuto.DevConfAuto();

			// --- créé un DevDocument
			DevDocument devDoc		= devAuto.Open(masterCfg.MasterDeviceFilePath);
			if (devDoc == null)
			{
				Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceError, string.Format("Error: Unable to open master configuration file '{0}'.", masterCfg.MasterDeviceFilePath));
				return false;
			}

			// récupère les paramètres IP dans le fichier de configuration
			// --- Network parameters
			string sIPAddress;
			string sSubnetMask;
			if (!devAuto.GetMasterParameters(devDoc, out sIPAddress, out sSubnetMask))
			{
				Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceError, string.Format("Error: Unable to get master IP address '{0}'.", masterCfg.MasterDeviceFilePath));
				return false;
			}

			// --- IP address
			IPAddress addrIP;
			// Both strings must parse as IP addresses. IPAddress and SubnetMask are written only
			// after both have parsed, so a bad mask leaves neither set.
			if (!IPAddress.TryParse(sIPAddress, out addrIP))
			{
				Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceError, string.Format("Error: Invalid master IP address '{0}'.", masterCfg.MasterDeviceFilePath));
				return false;
			}

			IPAddress addrNetMask;
			if (!IPAddress.TryParse(sSubnetMask, out addrNetMask))
			{
				Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceError, string.Format("Error: Invalid master subnet mask '{0}'.", masterCfg.MasterDeviceFilePath));
				return false;
			}

			masterCfg.IPAddress		= addrIP;
			masterCfg.SubnetMask	= addrNetMask;

			return true;
		}

		//
		private static string GetMasterName(string sMasterDeviceFilePath)
		{
			try
			{
				FileInfo fi		= new FileInfo(sMasterDeviceFilePath);
				string sFileName= fi.Name;

				// Keeps the text before the first dot, e.g. 'sys_array_clb_0.saiadev' gives
				// 'sys_array_clb_0'. A file name with no dot makes IndexOf return -1, so Substring
				// throws and the catch returns an empty string.
				sFileName		= sFileName.Substring(0, sFileName.IndexOf('.'));

				return sFileName;
			}
			catch(Exception ex)
			{
				Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceInfo, string.Format("Info: Unable to get master name from master file path '{0}' ('{1}').", sMasterDeviceFilePath, ex.Message));
				return string.Empty;
			}
		}
	}
}
