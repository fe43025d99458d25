using System;
using System.Collections.Generic;

namespace ElveRo.PG5.SRIOBuilder
{
	/// <summary>
	/// Holds the remote station list and assigns telegram IDs and writes station files, using
	/// values set through its properties before the calls.
	/// </summary>
	internal class RIOConfigurator
	{
		//
		private readonly List<RIOConfiguration>		_rioConfigList;

		// --- variables temporaires, injectées
		private MasterConfiguration _masterConfig;
		private TelegramOrganizer _telegramOrganizer;
		private bool _bRebuildAll;

		#region INIT
		//
		public RIOConfigurator()
		{
			_rioConfigList				= new List<RIOConfiguration>();
		}
		#endregion

		#region PUBLIC
		// création des documents de sortie des stations distantes
		public void CreateRIOConfig()
		{
			// vérifie que la station maître ne soit pas vide (lecture de : sys_array_clb_0.saiadev)
			if ( _masterConfig == null )
			{
				// Without the master config or organizer, this returns without writing and gives
				// no error.
				return;
			}

			// vérifie que la configuration des télégrammes est bien disponnible
			if ( _telegramOrganizer == null )
			{
				return;
			}

			// détecte s'il ne reste aucune station distante configurée
			if ( _rioConfigList == null )
			{
				return;
			}

			// construction de la configuration de chaque station distante
			RIODBxBuilder builder				= new RIODBxBuilder();
			builder.MasterConfig				= _masterConfig;

			// détail des stations esclaves
			foreach (RIOConfiguration riosConfigData in _rioConfigList)	// tous les slaves FIXED et ADAPTIVE
			{
				builder.RIOConfig				= riosConfigData;

				builder.RebuildAll				= _bRebuildAll;
				builder.TelegramOrganizer		= _telegramOrganizer;

				builder.Generates();
			}
		}
		#endregion

		#region PROPERTIES
		public List<RIOConfiguration>  RIOConfigurations
		{
			get{ return _rioConfigList; }
		}

		//
		public MasterConfiguration MasterConfiguration
		{
			set{ _masterConfig = value; }
		}

		//
		public Boolean RebuildAll
		{
			set{ _bRebuildAll = value; }
		}

		//
		public TelegramOrganizer TelegramOrganizer
		{
			set{ _telegramOrganizer = value; }
		}
		#endregion

		//
		#region INTERNAL
		// décompte les transmissions et enuméré des TELEGRAM ID pour chacune d'entre elles
		internal void ComputeTelegramConfigData()
		{
			// vérifie que des stations distantes soient bien configurées
			if  ( _rioConfigList == null)
			{
				return;
			}

			// vérifie que la configuration des télégrammes soit bien disponnible (dispo si Fixed ou Adaptive)
			if ( _telegramOrganizer == null )
			{
				return;
			}

			// recherche l'ID du télégramme associé à chaque transfert
			foreach (RIOConfiguration rioConfig in _rioConfigList)
			{
				// un telegramme pour chaque transfert de "sortie"
				foreach (DataTransfer dataTransfer in rioConfig.OutputTransfers)
				{
					// Output transfers run master to slave, and each gets an ID based on
					// communication type, station, interval and data length.
					dataTransfer.TelegramID = _telegramOrganizer.GetTelegramID
					(
							_masterConfig.CommunicationType,			// type de réseau : FIXED, GROUP ...
							TelegramOrganizer.TelegramDirection.MasterToSlave,	// direction
							"Master",									// nom de la station PLC
							rioConfig.RIOName,							// nom de la station RIO
							dataTransfer.UpdateInterval,				// (ms) coïncide forcément avec le premier I/O mapping trouvé
							dataTransfer.GetDataLength()			// longueur des données à échanger
					);
				}

				// un telegramme pour chaque transfert d'"entrée"
				foreach (DataTransfer dataTransfer in rioConfig.InputTransfers)
				{
					// Input transfers run slave to master.
					dataTransfer.TelegramID = _telegramOrganizer.GetTelegramID
					(
							_masterConfig.CommunicationType,			// type de réseau : FIXED, GROUP ...
							TelegramOrganizer.TelegramDirection.SlaveToMaster,	// direction
							"Master",									// nom de la station PLC
							rioConfig.RIOName,							// nom de la station RIO
							dataTransfer.UpdateInterval,				// (ms) coïncide forcément avec le premier I/O mapping trouvé
							dataTransfer.GetDataLength()			// longueur des données à échanger
					);
				}
			}
		}
		#endregion
	}
}
