/*
 * Holds what is known about one remote I/O station: identity, network address, runtime options,
 * diagnostic addresses, its input and output data transfers, and two telegram parameter sets. The
 * class only stores values and checks none of them. The constructor creates both transfer lists
 * and both telegram objects, so they are not null unless a setter replaces them.
 */
using System;
using System.Net;
using System.Collections.Generic;

namespace ElveRo.PG5.SRIOBuilder
{
	internal class RIOConfiguration
	{
		// --- global station data
		private string _sStationNumber;
		private UInt32 _uiRIOStattionID;
		private string _sRIOName;
		private UInt16 _usSlaveNumber;
		private string _sFolder;

		private IPAddress _ipAddress;
		/// <summary>
		/// Default of 500 ms applies until Timeout is assigned. RIOReader overwrites it with the
		/// device file's communication timeout, cast to uint.
		/// </summary>
		private UInt32 _iTimeout = 500u;						// durée du timeout (en ms)
		private bool _bResetOutputsEnable;
		private bool _bStartWithoutManager;
		private bool _bHasProgram;

		/// <summary>
		/// Default of 100, kept until TelegramInterval is assigned.
		/// </summary>
		private UInt32 _uiTelegramInterval = 100u;				// intervalle de temps entre chaque telegramme

		// --- diagnostic
		private UInt16 _usStationDiagnosticAddress;
		private UInt16 _usMasterStationDiagnosticAddress;
		private string _sDiagnosticFlagBaseName;
		private UInt16 _usDiagnosticFlagBaseAddress;
		/// <summary>
		/// Comes from the device file's diagnostic media count property. The (ushort) cast in
		/// RIOReader keeps only its low 16 bits.
		/// </summary>
		private UInt16 _usDiagnosticFlagRange;

		// --- I/O mapping
		private List<DataTransfer>	_inputTransfers;		// input mappings associated with input transfers IDs
		private List<DataTransfer>	_outputTransfers;		// output mappings associated with output transfers IDs

		// --- Master to slave & slave to master communications
		private TelegramParameters _telegramMaster;
		private TelegramParameters _telegramSlave;

		#region INIT
		public RIOConfiguration()
		{
			_inputTransfers		= new List<DataTransfer>();
			_outputTransfers	= new List<DataTransfer>();

			_telegramMaster		= new TelegramParameters();
			_telegramSlave		= new TelegramParameters();
		}
		#endregion

		#region PROPERTIES
		// --- station names
		public string RIOName
		{
			get { return _sRIOName; }
			set { _sRIOName = value; }
		}

		// --- station IDs
		public UInt32 StationID
		{
			get { return _uiRIOStattionID; }
			set { _uiRIOStattionID = value; }
		}

		public string StationNumber
		{
			get { return _sStationNumber; }
			set { _sStationNumber = value; }
		}

		public UInt16 SlaveNumber
		{
			get { return _usSlaveNumber; }
			set { _usSlaveNumber = value; }
		}

		public string Folder
		{
			get { return _sFolder; }
			set { _sFolder = value; }
		}

		// --- Network
		public IPAddress IPAddress
		{
			get { return _ipAddress; }
			set { _ipAddress = value; }
		}

		// --- STATION CONFIGURATION

		public UInt32 Timeout
		{
			get { return _iTimeout; }
			set { _iTimeout = value; }
		}

		public bool ResetOutputEnable
		{
			get { return _bResetOutputsEnable; }
			set { _bResetOutputsEnable = value; }
		}

		public bool StartWithoutManager
		{
			get { return _bStartWithoutManager; }
			set { _bStartWithoutManager = value; }
		}

		public bool HasProgram
		{
			get { return _bHasProgram; }
			set { _bHasProgram = value; }
		}

		// -- TELEGRAM INTERVAL
		public UInt32 TelegramInterval
		{
			get { return _uiTelegramInterval; }
			set { _uiTelegramInterval = value; }
		}

		// --- diagnostic
		public UInt16 StationDiagnosticAddress
		{
			get { return _usStationDiagnosticAddress; }
			set { _usStationDiagnosticAddress = value; }
		}

		public UInt16 MasterStationDiagnosticAddress
		{
			get { return _usMasterStationDiagnosticAddress; }
			set { _usMasterStationDiagnosticAddress = value; }
		}

		public string DiagnosticFlagBaseName
		{
			get { return _sDiagnosticFlagBaseName; }
			set { _sDiagnosticFlagBaseName = value; }
		}

		public UInt16 DiagnosticFlagBaseAddress
		{
			get { return _usDiagnosticFlagBaseAddress; }
			set { _usDiagnosticFlagBaseAddress = value; }
		}

		public UInt16 DiagnosticFlagRange
		{
			get { return _usDiagnosticFlagRange; }
			set { _usDiagnosticFlagRange = value; }
		}

		// --- I/O mapping
		public List<DataTransfer> InputTransfers
		{
			get { return _inputTransfers; }
			set { _inputTransfers = value; }
		}

		public List<DataTransfer> OutputTransfers
		{
			get { return _outputTransfers; }
			set { _outputTransfers = value; }
		}

		// --- telegrams
		public TelegramParameters TelegramMaster
		{
			get { return _telegramMaster; }
			set { _telegramMaster = value; }
		}

		public TelegramParameters TelegramSlave
		{
			get { return _telegramSlave; }
			set { _telegramSlave = value; }
		}
		#endregion

		#region PRIVATE
		/// <summary>
		/// Linear search that returns the first input transfer with a matching TransferID, or null
		/// when none matches. If IDs are duplicated, later transfers with the same ID are never
		/// returned.
		/// </summary>
		public DataTransfer GetInputDataTransfer(UInt32 uiTransferID)
		{
			foreach(DataTransfer dataTransfer in InputTransfers)
			{
				if (dataTransfer.TransferID == uiTransferID)
				{
					return dataTransfer;
				}
			}

			return null;
		}

		/// <summary>
		/// Same lookup over OutputTransfers. Callers must handle null when the ID is absent.
		/// </summary>
		public DataTransfer GetOutputDataTransfer(UInt32 uiTransferID)
		{
			foreach(DataTransfer dataTransfer in OutputTransfers)
			{
				if (dataTransfer.TransferID == uiTransferID)
				{
					return dataTransfer;
				}
			}

			return null;
		}
		#endregion
	}

}
