using System;
using System.Diagnostics;

using ElveRo.PG5.SRIOBuilder;

namespace ElveRo.PG5.SRIOBuilder
{
	/// <summary>
	/// Runs the whole build, where each failing stage returns its own error code and stops the job
	/// before any file is written.
	/// </summary>
	internal static class ConfigurationBuilder
	{
		public static TraceSwitch rioBuilderSwitch = new TraceSwitch("rioBuilderSwitch", "RIO Configuration Builder Switch");

		// --- erreurs
		private const int iCFG_OK							= 0;									// (Pass) pas d'erreur
		private const int iCFG_ARGUMENTNOTVALID				= 1;									// (Fail) arguments de la ligne de commande non valides
		private const int iCFG_UNABLETOREADNETCONF			= 2;									// (Fail) erreur lors de l'ouverture du fichier de configuration réseau sr_net_def.xml
		private const int iCFG_NOTRIONETWORK				= 3;									// (Fail) type de réseau non valide
		private const int iCFG_MASTERPARAMETERNOTFOUND		= 4;									// (Fail) paramètre de la station maître non trouvée
		private const int iCFG_RIONETWORKNOTVALID			= 5;									// (Fail) paramètre de la station distante non trouvée
		private const int iCFG_IOMAPPINGNOTVALID			= 6;									// (Fail) paramètre E/S de la station distante non trouvée

		private const int iCFG_MAPPINGOFMEDIATRANSFERNOTVALID=7;									// (Fail) erreur mapping des transferts
		private const int iCFG_DIAGNOSTICPARAMETERNOTFOUND  = 8;									// (Fail) paramètres de diagnostic non trouvés

		// --- autres
		// argument de la commande du job, permettant de forcer la reconstruction de tous les fichiers de configuration slave.
		// le cas échéant on ne tient pas compte de la date du fichier de configuration (SDev52 nouveau ...)
		private const string sARGUMENT_REBUILDALL			= "/rebuildall";

		// COMMANDE :
		//
		// -->    [1] + fichier de configuration de la station maître PG5 : sys_array_clb_0.saiadev
		// -->    [2] + fichier de configuration de réseau : sr_net_def.xml
		// [3] + sARGUMENT_REBUILDALL : forcer la re-création de tous les fichiers de configuration slave
		//
		// SORTIE :
		// valeur retournée    : code d'erreur

		//
		public static int DoJob(string[] args)
		{
			MessageToSPM.Send("Generating RIO Configuration files ...\r\n", MessageToSPM.MSG_COLOUR.BLACK);

			//
			if (args.Length != 2 && args.Length != 3 )
			{
				MessageToSPM.Send("Error: Command line argument not valid\r\n", MessageToSPM.MSG_COLOUR.BLACK);
				Trace.WriteLineIf(rioBuilderSwitch.TraceError, string.Format("Error: Command line argument not valid (length = {0}).", args.Length.ToString()));
				return iCFG_ARGUMENTNOTVALID;
			}

			bool bRebuildAll = false;
			if (args.Length == 3)
			{
				// The comparison is exact and case-sensitive, so any other third argument is
				// rejected rather than ignored.
				if (args[2] == sARGUMENT_REBUILDALL)
				{
					bRebuildAll = true;

					Trace.WriteLineIf(rioBuilderSwitch.TraceVerbose, string.Format("Verbose: Do job : {0}, {1}, rebuild all.", args[0], args[1]));
				}
				else
				{
					MessageToSPM.Send("Error: Command line argument not valid\r\n", MessageToSPM.MSG_COLOUR.BLACK);
					Trace.WriteLineIf(rioBuilderSwitch.TraceError, string.Format("Error: Third command line argument not valid (length = {0}).", args[2]));
					return iCFG_ARGUMENTNOTVALID;
				}
			}
			else 
			{
				Trace.WriteLineIf(rioBuilderSwitch.TraceVerbose, string.Format("Verbose: Do job : {0}, {1}.", args[0], args[1]));
			}

			// --- Ouverture du fichier de configuration réseau
			NetReader netReader = new NetReader();
			if (!netReader.Open(args[1]))
			{
				MessageToSPM.Send("Error: Unable to open network definition file\r\n", MessageToSPM.MSG_COLOUR.BLACK);
				Trace.WriteLineIf(rioBuilderSwitch.TraceError, string.Format("Error : Unable to open network definition file '{0}'.", args[1]));
				return iCFG_UNABLETOREADNETCONF;
			}

			if (!netReader.CheckNetworkType())
			{
				MessageToSPM.Send("Error: Network type not valid\r\n", MessageToSPM.MSG_COLOUR.BLACK);
				Trace.WriteLineIf(rioBuilderSwitch.TraceError, "Error : Network type not valid.");
				return iCFG_NOTRIONETWORK;
			}

			MasterConfigurator masterConfiguration = new MasterConfigurator();
			RIOConfigurator riosConfiguration = new RIOConfigurator();

			// --- MASTER CONFIGURATION
			// le chemin d'accès au fichier de configuration prend plutôt comme source l'argument et non le fichier net_conf
			// pour éviter des problèmes de montage spécifique en fonction des exécutions.
			masterConfiguration.MasterConfiguration.MasterDeviceFilePath = args[0];

			// la station maître est forcément la première ligne du fichier
			masterConfiguration.MasterConfiguration.MasterID = netReader.GetMasterID();

			// type de communication du PLC maître : FIXED / ADAPTIVE / RIOPERIPHERY
			masterConfiguration.MasterConfiguration.CommunicationType = netReader.GetCommunicationType();

			// récupération des paramètres de la station
			if ( !MasterReader.GetMasterParameters(masterConfiguration.MasterConfiguration) )
			{
				MessageToSPM.Send("Error: Unable to get master parameters\r\n", MessageToSPM.MSG_COLOUR.BLACK);
				Trace.WriteLineIf(rioBuilderSwitch.TraceError, string.Format("Error : Unable to get master parameters in {0}.", args[1]));
				return iCFG_MASTERPARAMETERNOTFOUND;
			}

			UInt32 uiDiagFlagCount;
			UInt16 usDiagFlagBaseAddress;

			// The diagnostic values are read from the network file, not from the master device
			// file.
			if (!netReader.GetDiagnosticParameters(out uiDiagFlagCount, out usDiagFlagBaseAddress) )
			{
				MessageToSPM.Send("Error: Unable to get diagnostic parameters\r\n", MessageToSPM.MSG_COLOUR.BLACK);
				Trace.WriteLineIf(rioBuilderSwitch.TraceError, string.Format("Error : Unable to get diagnostic parameters in {0}.", args[1]));
				return iCFG_DIAGNOSTICPARAMETERNOTFOUND;
			}

			masterConfiguration.MasterConfiguration.DiagnosticFlagCount							= uiDiagFlagCount;
			masterConfiguration.MasterConfiguration.MasterStationDiagnosticBaseAddress			= usDiagFlagBaseAddress;

			// --- RIO CONFIGURATION
			// récupère les stations distantes
			if ( !netReader.GetStations( riosConfiguration.RIOConfigurations ) )
			{
				MessageToSPM.Send("Error: Unable to get RIO stations from network definition file\r\n", MessageToSPM.MSG_COLOUR.BLACK);
				Trace.WriteLineIf(rioBuilderSwitch.TraceError, string.Format("Error : Unable to get RIO stations from network definition file '{0}'.", args[1]));
				return iCFG_RIONETWORKNOTVALID;
			}
 
			// récupère les paramètres des stations distantes
			if ( !RIOReader.GetRIOsParameters(riosConfiguration.RIOConfigurations) )
			{
				MessageToSPM.Send("Error: Unable to get RIO parameters\r\n", MessageToSPM.MSG_COLOUR.BLACK);
				Trace.WriteLineIf(rioBuilderSwitch.TraceError, "Error : Unable to get RIO parameters.");
				return iCFG_IOMAPPINGNOTVALID;
			}

			// complète les stations distantes avec les paramètres de la station maître
			if ( !netReader.GetMasterMapping( riosConfiguration.RIOConfigurations) )
			{
				MessageToSPM.Send("Error: Unable to get master media mapping addresses\r\n", MessageToSPM.MSG_COLOUR.BLACK);
				Trace.WriteLineIf(rioBuilderSwitch.TraceError, "Error : Unable to get master media mapping addresses.");
				return iCFG_IOMAPPINGNOTVALID;
			}

			// calcule des paramètres des transferts de données
			if ( !netReader.GetDataTransferMapping( riosConfiguration.RIOConfigurations ) )
			{
				MessageToSPM.Send("Error: Unable to get media transfer mappings\r\n", MessageToSPM.MSG_COLOUR.BLACK);
				Trace.WriteLineIf(rioBuilderSwitch.TraceError, "Error : Unable to get media transfer mappings.");
				return iCFG_MAPPINGOFMEDIATRANSFERNOTVALID;
			}

			// organisation des télégrammes
			riosConfiguration.MasterConfiguration	= masterConfiguration.MasterConfiguration;
			TelegramOrganizer telegramOrganizer		= new TelegramOrganizer();
			riosConfiguration.TelegramOrganizer		= telegramOrganizer;

			// calcul les données pour la création des fichers de configuration .sbus
			riosConfiguration.ComputeTelegramConfigData();

			// écriture de la config dans les fichiers slaves : SRIO_StationName_Address.SBUS
			riosConfiguration.RebuildAll			= bRebuildAll;
			// The station files are written before the master file, and both writers share the
			// same organizer and its telegram IDs.
			riosConfiguration.CreateRIOConfig();

			// écriture de la config dans le fichier : sys_array_clb_0.saiadev.dbx
			masterConfiguration.RIOConfigurations	= riosConfiguration.RIOConfigurations;
			masterConfiguration.TelegramOrganizer	= telegramOrganizer;
			masterConfiguration.RebuildAll			= bRebuildAll;
			masterConfiguration.CreateMasterConfig();

			//
			MessageToSPM.Send("RIO Configuration files complete\r\n", MessageToSPM.MSG_COLOUR.BLACK);
			Trace.WriteLineIf(rioBuilderSwitch.TraceVerbose, "Verbose: RIO config created successfully.");

			return iCFG_OK;
		}
	}	
}
