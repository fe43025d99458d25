/*
 * Opens each remote station's device file and copies its timeout, output-reset and start options,
 * diagnostic settings and I/O mappings into that station's configuration. One DevConfAuto instance
 * serves all stations. DevTool's static root is repointed at each document before its properties
 * are read, so reads always target the current station. The first file that fails to open ends the
 * loop with false, and stations handled before it keep the values already written.
 */
using System.Diagnostics;
using System.Collections.Generic;

using ElveRo.PG5.XMLTools;
using ElveRo.PG5.DeviceConfigurator;
using ElveRo.PG5.DevConfAuto;
using ElveRo.PG5.IOMap;

namespace ElveRo.PG5.SRIOBuilder
{
	internal static class RIOReader
	{
		private static readonly string sSLOTCAT_THIS						= "this";
		private static readonly string sSLOTCAT_ONBOARDIO					= "onboardio";

		private static readonly string sSLOT_THIS							= "this";
		private static readonly string sSLOT_0								= "slot0";

		private static readonly string sPROPCAT_OPTIONS						= "options";
		private static readonly string sPROPCAT_DIAGNOSTIC					= "diagmediamapping0";

		private static readonly string sPROP_COMMUNICATIONTIMEOUT			= "mastercommunicationtimeout";
		private static readonly string sPROP_RESETOUTPUTENABLED				= "resetoutputenable";
		private static readonly string sPROP_STARTWITHOUTMANAGER			= "startwithoutmanager";

		private static readonly string sPROP_DIAGBASEADDRESS				= "diagaddressinputperipheral0";
		private static readonly string sPROP_DIAGBASEFLAGADDRESS			= "diagaddressmedia0";
		private static readonly string sPROP_DIAGFLAGRANGE					= "diagnumbermedia0";
		private static readonly string sPROP_DIAGBASENAME					= "diagbasesymbols0";

		//
		public static bool GetRIOsParameters(List<RIOConfiguration> rioList)
		{
			// créé un IDevConfAuto
			IDevConfAuto devAuto = new DevConfAuto.DevConfAuto();

			foreach (RIOConfiguration rioConfig in rioList)
			{
				// créé un DevDocument
				DevDocument devDoc = devAuto.Open( GetDeviceFilePath(rioConfig) );
				if (devDoc == null)
				{
					return false;
				}

				// définit le document device comme base des fonctions de lecture du DevTool
				DevTool.xDeviceRoot = devDoc.GetDeviceElement();

				// extrait les paramètres de fonctionnement de la station
				rioConfig.Timeout							= (uint)DevTool.GetIntProperty(sSLOTCAT_THIS, sSLOT_THIS, sPROPCAT_OPTIONS, sPROP_COMMUNICATIONTIMEOUT);
				rioConfig.ResetOutputEnable					= DevTool.GetBoolProperty(sSLOTCAT_THIS, sSLOT_THIS, sPROPCAT_OPTIONS, sPROP_RESETOUTPUTENABLED);
				rioConfig.StartWithoutManager				= DevTool.GetBoolProperty(sSLOTCAT_THIS, sSLOT_THIS, sPROPCAT_OPTIONS, sPROP_STARTWITHOUTMANAGER);

				// Diagnostic values are read from onboard I/O slot 0. The (ushort) casts keep only
				// the low 16 bits of each integer read.
				rioConfig.StationDiagnosticAddress			= (ushort)DevTool.GetIntProperty(sSLOTCAT_ONBOARDIO,	sSLOT_0, sPROPCAT_DIAGNOSTIC, sPROP_DIAGBASEADDRESS);
				rioConfig.DiagnosticFlagBaseName			= DevTool.GetStringProperty(sSLOTCAT_ONBOARDIO,			sSLOT_0, sPROPCAT_DIAGNOSTIC, sPROP_DIAGBASENAME);
				rioConfig.DiagnosticFlagRange				= (ushort)DevTool.GetIntProperty(sSLOTCAT_ONBOARDIO,	sSLOT_0, sPROPCAT_DIAGNOSTIC, sPROP_DIAGFLAGRANGE);

				// extrait les I/O mappings
				// --- I/O mappings
				List<IOMapping> inputMappings	= null;
				List<IOMapping> outputMappings	= null;
				// A false return is only logged as a warning. The station then gets no transfers
				// at all, and the loop moves on to the next station.
				if (!devAuto.GetIOMapping(devDoc, ref inputMappings, ref outputMappings))
				{
					Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceWarning, string.Format("Warning : no IO mapping found for station '{0}'.", rioConfig.RIOName));
				}
				else
				{
					// Null lists are replaced by empty ones so that a transfer is still created in
					// each direction. Such a transfer has a data length of 0, and DataTransfer
					// reports its default update interval of 100.
					if( inputMappings == null )
					{
						Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceInfo, string.Format("Info : no input mapping found for station '{0}'.", rioConfig.RIOName));
						inputMappings = new List<IOMapping>();
					}

					if( outputMappings == null )
					{
						Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceInfo, string.Format("Info : no output mapping found for station '{0}'.", rioConfig.RIOName));
						outputMappings = new List<IOMapping>();
					}

					// comptabilisation des transferts de données
					DataTransfer dataTransfer;

					// All input mappings go into one DataTransfer and all outputs into another, so
					// each station gains exactly one transfer per direction here.
					dataTransfer = new DataTransfer();
					dataTransfer.AddIOMappings(inputMappings);
					rioConfig.InputTransfers.Add( dataTransfer );

					dataTransfer = new DataTransfer();
					dataTransfer.AddIOMappings(outputMappings);
					rioConfig.OutputTransfers.Add( dataTransfer );
				}
			}

			return true;
		}

		//
		private static string GetDeviceFilePath(RIOConfiguration rioConfig)
		{
			// Builds the path by plain concatenation with a backslash. For example, Folder 'Proj'
			// and RIOName 'RIO1' give 'Proj\RIO1.saiadev'.
			return	rioConfig.Folder + "\\" + rioConfig.RIOName + ".saiadev";
		}
	}
}
