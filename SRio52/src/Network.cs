/*
 * Holds a remote I/O network in memory, loads it from and saves it to an INI-style file, checks it
 * for conflicts, and keeps it in step with each station's device file. Read fills Stations with
 * Station objects. Each station owns Module lists whose Symbols hold a base symbol followed by its
 * per-medium symbols, and Write saves that same layout under section names built from list
 * positions. Edits, renumbering and transfer ID assignment set IsModified and either bBuildAll or
 * BuildList; Write turns these into deleted build outputs before it saves. ValidateNetwork runs a
 * fixed series of checks that add messages to a MessageList, and the static NextStationID and
 * NextTransferID counters are shared by every instance.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Collections.Generic;
using System.Collections.Specialized;
using ElveRo.PG5.Build;
using ElveRo.PG5.Messages;
using ElveRo.PG5.DeviceConfiguration;
using ElveRo.PG5.XMLTools;

namespace ElveRo.PG5.SRIO
{
	/// <summary>
	/// A Read must succeed before Write will save, because bFileRead gates Write, and a second Read
	/// on the same instance is refused. The StnN index in the file is a station's position in
	/// Stations after sorting by name, so it shifts when stations are added or renamed. StationID
	/// is the value the lookup methods use to find a station.
	/// </summary>
	public class Network
	{
		public static string RioFileName = "RIO Network.saiario";
		/// <summary>
		/// Set by Read to the path it was given. Write(null) saves back to this path.
		/// </summary>
		public string FilePath;
		/// <summary>
		/// Read takes this from the name of the directory that holds the network file, not from the
		/// file name. For a file in folder Net1 it is "Net1".
		/// </summary>
		public string NetworkName;
		/// <summary>
		/// Built by Read as the directory plus NetworkName plus ".5hw". It is read for the
		/// Manager's dynamic address ranges and receives the BuildAllRequired marker.
		/// </summary>
		public string HWPath;
		/// <summary>
		/// Built by Read as the directory plus NetworkName plus ".lanverex5pc". Its device file
		/// fills MasterStation, and its build outputs are deleted whenever Write processes a build
		/// list.
		/// </summary>
		public string MasterPath;
		/// <summary>
		/// Taken from the network file's read-only attribute. When true, Write returns false
		/// without saving, and every station is loaded as read-only as well.
		/// </summary>
		public bool IsReadOnly;
		/// <summary>
		/// Set by many edits and by Read when it repairs data. It is cleared only after a
		/// successful Write, so a failed save leaves it set.
		/// </summary>
		public bool IsModified;
		/// <summary>
		/// True once Read has finished, including the new-file and empty-file cases. Write refuses
		/// to run until then, and Read refuses to run again afterwards.
		/// </summary>
		public bool bFileRead;
		/// <summary>
		/// Read accepts versions up to 2, and Write always stores 2. A value of 2 or more lets
		/// ReadDeviceConfiguratorFile skip device files whose timestamp has not changed.
		/// </summary>
		public int FileVersion;

		/// <summary>
		/// Saved as CommsType: "1" means broadcast and "0" means otherwise.
		/// </summary>
		public bool Broadcast
		{
			get { return bBroadcast; }
			set 
			{ 
				// Only a real change forces a full rebuild. Write rebuilds everything only when
				// bBuildAll is set, and setting the same value again leaves the flag alone.
				if (value != bBroadcast)
				{
					bBuildAll = true;
				}
				bBroadcast = value;
			}
		}
		/// <summary>
		/// Read assigns this field directly, so loading a file never marks a full rebuild.
		/// </summary>
		bool bBroadcast;
		/// <summary>
		/// GetPeripheralID uses this as its base and adds 4 per station number. Read sets it to
		/// 1024 when the file has no usable value.
		/// </summary>
		public int PeripheralIDOffset;
		/// <summary>
		/// When false, AddNewModule blanks the names of media symbols and CreateDataTransferModule
		/// leaves per-medium names empty. ReadMasterConfiguratorFile switches it off while it reads
		/// and restores it afterwards.
		/// </summary>
		public bool bCreateDefaultSymbolNames = true;
		/// <summary>
		/// UpdateSymbol sets these when a renamable symbol that already had a name gets a new one;
		/// RenameMasterBaseAddressSymbols sets the Manager flag too. GlobalSymbolRenamed checks
		/// them first, and GlobalSymbolRenameDone clears them.
		/// </summary>
		public bool bMasterSymbolRenamed;
		public bool bSlaveSymbolRenamed;
		/// <summary>
		/// Both are cleared at the start of ValidateNetwork. Each is set when a Manager or RIO
		/// symbol name fails CheckSymbolValid.
		/// </summary>
		public bool bMasterSymbolInvalid;
		public bool bSlaveSymbolInvalid;

		// Network Configurator properties

		public int MasterID;
		/// <summary>
		/// When true, new modules and data transfer arrays get numeric Manager addresses past the
		/// highest one already used. When false, their media get "&lt;base name&gt; + n"
		/// expressions instead.
		/// </summary>
		public bool bMasterUsesAbsAddressing;
		/// <summary>
		/// DiagFlagCount is the size of the diagnostic flag block, which starts at the address held
		/// as text in sDiagFlagAdds. An empty or non-numeric sDiagFlagAdds turns off every
		/// diagnostic-flag overlap check.
		/// </summary>
		public int DiagFlagCount;
		public string sDiagFlagAdds;
		/// <summary>
		/// These are read from and written to the [Network] section as BaseFlagAdds and
		/// BaseRegisterAdds. The next-address queries start from the Default constants rather than
		/// from these fields.
		/// </summary>
		public int MasterBaseFlagAdds = 1000;
		public int MasterBaseRegisterAdds = 1000;
		/// <summary>
		/// Created by Read. Both Read and Write sort it by name, and a station's position after
		/// sorting becomes its StnN section index.
		/// </summary>
		public List<Station> Stations;
		/// <summary>
		/// A case-insensitive set of project paths; only the keys matter and the values are null.
		/// Write passes each path to ForceRebuild together with MasterPath. The set is created on
		/// first use and cleared by every Write that gets past its checks.
		/// </summary>
		private Hashtable BuildList;
		/// <summary>
		/// When set, Write calls ForceBuildAll instead of walking BuildList, and then clears this
		/// flag.
		/// </summary>
		private bool bBuildAll;
		/// <summary>
		/// Holds the names already reported as duplicates during the current validation. It lets
		/// DuplicateSymbol report the first symbol of a name only once, and it backs
		/// IsDuplicateSymbol.
		/// </summary>
		protected Hashtable duplicateSymbols;
		/// <summary>
		/// Both counters are static, so every Network instance shares them and a new Read does not
		/// reset them. Read raises them past the largest IDs it finds, and the station ID repair in
		/// Read resets both to 1.
		/// </summary>
		protected static int NextStationID = 1;
		protected static int NextTransferID = 1;

		/// <summary>
		/// These are used when the file has no base addresses, and as the starting bounds for
		/// GetMasterAddressInfo and GetSlaveAddressInfo.
		/// </summary>
		public const int DefaultMasterBaseFlagAdds = 1000;
		public const int DefaultMasterBaseRegisterAdds = 1000;
		public const int DefaultSlaveBaseFlagAdds = 1000;
		public const int DefaultSlaveBaseRegisterAdds = 1000;

		/// <summary>
		/// Station numbers read from the file must lie between 0 and 127. Any other value triggers
		/// a renumbering of all stations after loading.
		/// </summary>
		public static int MaxStations = 128;

		public Network()
		{
		}

		/// <summary>
		/// Pre-increments the shared counter, so the caller gets one more than NextStationID held.
		/// After Read finds a highest ID of 5 and sets the counter to 6, this returns 7.
		/// </summary>
		public int GetNewStationID()
		{
			return ++NextStationID;
		}

		/// <summary>
		/// Paths already present are ignored. Because the table ignores case, paths that differ
		/// only in case count as one entry.
		/// </summary>
		private void AddToBuildList(string sPath)
		{
			if(BuildList == null)
			{
				BuildList = CollectionsUtil.CreateCaseInsensitiveHashtable();
			}

			if (!BuildList.ContainsKey(sPath))
			{
				BuildList.Add(sPath, null);
			}
		}

		/// <summary>
		/// Keeps DiagFlagCount between 8 plus 2 per station and that value plus 8, then gives the
		/// stations numbers 0, 1, 2 and so on in name order. Modification and a full rebuild are
		/// flagged only when a station's number actually changes.
		/// </summary>
		protected void RenumberAllStations()
		{
			int minFlagBytes = 8 + (Stations.Count * 2);
			if (DiagFlagCount < minFlagBytes || DiagFlagCount > minFlagBytes + 8)
			{
				// The replacement value rounds up to the next multiple of 8. With 3 stations the
				// minimum is 14, 14|7 is 15, and the result is 16. With 4 stations the minimum is
				// 16, and 16|7 + 1 gives 24, because the OR always moves to the end of the current
				// block of 8.
				DiagFlagCount = ((minFlagBytes | 7) + 1);
			}

			// Sort Stations into name order
			List<Station> list = new List<Station>(Stations.Count);
			// A copy is sorted so the order of Stations stays as it is. The station objects are
			// shared, so the new numbers still land on the real stations.
			foreach(Station stn in Stations)
			{
				list.Add(stn);
			}
			list.Sort(new StationNameComparer());

			// Renumber Stations in name order
			int ixStn = 0;
			foreach (Station stn in list)
			{
				// Stations that already hold the right number are left unchanged. A list that is
				// already in order causes no modification and no rebuild.
				if (stn.StationNumber != ixStn)
				{
					stn.StationNumber = ixStn;
					IsModified = true;
					bBuildAll = true;
				}
				ixStn++;
			}
		}

		/// <summary>
		/// Returns false on a second call, on an unreadable or malformed file, or when a station
		/// section is missing. In those cases Stations may hold a partial list. A missing or empty
		/// file counts as a new network and succeeds with defaults. After parsing, Read can merge
		/// device files, repairs bad station IDs and numbers, and saves at once if anything was
		/// repaired.
		/// </summary>
		public bool Read(string sPath, bool bReadDeviceConfigFiles)
		{
			bool bStationIDErrors = false;
			bool bStationNumberErrors = false;
			bool bAddDevFileExtension = false;

			// Read may run only once per instance, so reloading needs a new Network object.
			if(bFileRead)
			{
				Program.Bug();
				return false;
			}

			bFileRead = false;

			FilePath = sPath;
			string sDirPath = Path.GetDirectoryName(sPath);

			// Example: for a path ending in "Net1\RIO Network.saiario", NetworkName is "Net1" and
			// HWPath ends in "Net1\Net1.5hw".
			NetworkName = Path.GetFileNameWithoutExtension(sDirPath);
			HWPath = Path.Combine(sDirPath, NetworkName + ".5hw");
			MasterPath = Path.Combine(sDirPath, NetworkName + ".lanverex5pc");
			Stations = new List<Station>();

			// A file that does not exist is not an error. The network starts with no stations, an
			// 8-flag diagnostic block and no diagnostic address, and the read-only check is
			// skipped.
			if (!File.Exists(sPath))
			{
				// New File
				bFileRead = true;
				sDiagFlagAdds = "";
				DiagFlagCount = 8;	// Default
				return true;
			}

			// Parsing is done by IniFile. If it cannot read the file, the error is reported and
			// the load ends without setting bFileRead.
			IniFile iniFile = new IniFile();
			if (!iniFile.Read(sPath))
			{
				Program.Bug("Error in RIO network file: " + sPath);
				return false;
			}

			// A file with no sections is treated like a new network, with the same defaults.
			if (iniFile.GetNumSections() == 0)
			{
				// Empty File
				bFileRead = true;
				sDiagFlagAdds = "";
				DiagFlagCount = 8;	// Default
				return true;
			}

			// If the attributes cannot be read, the error is swallowed and IsReadOnly keeps its
			// previous value.
			try
			{
				FileAttributes attr = File.GetAttributes(sPath);
				IsReadOnly = ((attr & FileAttributes.ReadOnly) != 0);
			}
			catch (Exception)
			{
			}

			// sDirPath is worked out again here as the base for the station paths stored in the
			// file. It is the file's directory for a rooted path, otherwise the current directory,
			// matching what Write uses when it saves.
			if (Path.IsPathRooted(sPath))
			{
				sDirPath = Path.GetDirectoryName(sPath);
			}
			else
			{
				sDirPath = Directory.GetCurrentDirectory();
			}

			// The [Network] section is required, even though FileVersion may come from [General].
			int ixNetworkSection = iniFile.GetSectionIndex("Network");
			if(ixNetworkSection < 0)
			{
				Program.Bug("Missing [Network] section");
				return false;
			}

			// FileVersion is looked up in [General] first and then in [Network]. A file with
			// neither entry fails, and versions above 2 are rejected below.
			string sVal = iniFile.GetEntryValue("General", "FileVersion");
			if (!int.TryParse(sVal, out FileVersion))
			{
				sVal = iniFile.GetEntryValue(ixNetworkSection, "FileVersion");
				if (!int.TryParse(sVal, out FileVersion))
				{
					Program.Bug("Missing FileVersion=");
					return false;
				}
			}
			if (FileVersion > 2)
			{
				Program.Bug("File created by later version of SRio52.exe, it cannot be read.");
				return false;
			}

			string sNetworkType   = iniFile.GetEntryValue(ixNetworkSection, "NetworkType");	// Ethernet
			// Only a CommsType of exactly "1" selects broadcast; a missing or any other value
			// means point to point.
			string sCommsType     = iniFile.GetEntryValue(ixNetworkSection, "CommsType");	// 0 = P2P, 1 = Broadcast
			string sMasterID      = iniFile.GetEntryValue(ixNetworkSection, "MasterID");
			// The "?" default tells a missing DiagFlagAdds entry apart from an empty one. A
			// missing entry forces DiagFlagCount to be recomputed below and leaves the address
			// empty.
			sDiagFlagAdds         = iniFile.GetEntryValue(ixNetworkSection, "DiagFlagAdds", "?");
			string sDiagFlagCount = iniFile.GetEntryValue(ixNetworkSection, "DiagFlagCount");
			bool bFixDiagFlagCount = false;

			// The backing field is assigned here so that loading does not mark a full rebuild.
			bBroadcast = sCommsType == "1";

			// Older files without a MasterID entry get 1.
			if(!int.TryParse(sMasterID, out MasterID))
			{
				// Old files without IDs
				MasterID = 1;
			}

			if(sDiagFlagAdds == "?")
			{
				bFixDiagFlagCount = true;
				sDiagFlagAdds = "";
			}

			// A missing or non-numeric count becomes 0, and 0 also triggers the recompute below.
			if (!int.TryParse(sDiagFlagCount, out DiagFlagCount))
			{
				DiagFlagCount = 0;
			}

			// No AbsoluteAddressing entry means an older file, so absolute addressing is assumed
			// with the default bases. When the entry exists, any base that cannot be parsed still
			// falls back to its default.
			sVal = iniFile.GetEntryValue(ixNetworkSection, "AbsoluteAddressing");
			if(String.IsNullOrEmpty(sVal))
			{
				// Old files without absolute addressing option
				bMasterUsesAbsAddressing = true;
				MasterBaseFlagAdds = DefaultMasterBaseFlagAdds;
				MasterBaseRegisterAdds = DefaultMasterBaseRegisterAdds;
			}
			else
			{
				bMasterUsesAbsAddressing = (sVal == "1");
				int numVal;

				sVal = iniFile.GetEntryValue(ixNetworkSection, "BaseFlagAdds");
				if (int.TryParse(sVal, out numVal))
				{
					MasterBaseFlagAdds = numVal;
				}
				else
				{
					MasterBaseFlagAdds = DefaultMasterBaseFlagAdds;
				}

				sVal = iniFile.GetEntryValue(ixNetworkSection, "BaseRegisterAdds");
				if (int.TryParse(sVal, out numVal))
				{
					MasterBaseRegisterAdds = numVal;
				}
				else
				{
					MasterBaseRegisterAdds = DefaultMasterBaseRegisterAdds;
				}
			}

			string sPeripheralIDOffset = iniFile.GetEntryValue(ixNetworkSection, "PeripheralIDOffset");
			if(!int.TryParse(sPeripheralIDOffset, out PeripheralIDOffset))
			{
				PeripheralIDOffset = 1024;
			}

			// NumberOfStations is required and sets how many [StnN] sections are read. If any of
			// those sections is missing, the whole load is aborted.
			string sNumberOfStations = iniFile.GetEntryValue(ixNetworkSection, "NumberOfStations");
			int numberOfStations = 0;

			if (!int.TryParse(sNumberOfStations, out numberOfStations))
			{
				Program.Bug();
				return false;
			}

			// Example with 3 stations: 3*2+8 is 14, 14|7 is 15, and 9 + 15 gives 24 flags.
			if (bFixDiagFlagCount || DiagFlagCount == 0)
			{
				DiagFlagCount = 9 + ((numberOfStations * 2 + 8) | 7); 
			}

			// Sections must be named Stn0 up to StnN-1 with no gaps, because each index is looked
			// up directly.
			for (int ixStn = 0; ixStn < numberOfStations; ixStn++)
			{
				string sStationSection = string.Format("Stn{0}", ixStn);
				int ixStation = iniFile.GetSectionIndex(sStationSection);
				if (ixStation < 0)
				{
					Program.Bug();
					return false;
				}

				// The station is added to the list before its fields are read, so an early return
				// leaves it in Stations partly filled.
				Station station = new Station();
				Stations.Add(station);

				station.StationName   = iniFile.GetEntryValue(ixStation, "Name");
				// An unparsable StationID marks the whole network for ID repair below. A valid
				// nonzero ID pushes the shared NextStationID past it so new stations do not reuse
				// it; an ID of 0 is accepted but does not move the counter.
				string sStationID  = iniFile.GetEntryValue(ixStation, "StationID");
				if (int.TryParse(sStationID, out station.StationID))
				{
					if (station.StationID != 0)
					{
						if (Network.NextStationID <= station.StationID)
						{
							Network.NextStationID = station.StationID + 1;
						}
					}
				}
				else bStationIDErrors = true;

				string sStationNumber = iniFile.GetEntryValue(ixStation, "StationNumber");
				int stationNumber = 0;
				// The number must lie between 0 and MaxStations-1. Otherwise -1 is stored and
				// RenumberAllStations runs after loading.
				if (!int.TryParse(sStationNumber, out stationNumber) || stationNumber < 0 || stationNumber >= Network.MaxStations)
				{
					station.StationNumber = -1;
					bStationNumberErrors = true;
				}
				else
				{
					station.StationNumber = stationNumber;
				}

				// A missing or bad time becomes file time 0. CheckIPAddresses reports a missing
				// device file for exactly that value, and ReadDeviceConfiguratorFile stores it
				// when the device file is absent.
				string sDevFileTime = iniFile.GetEntryValue(ixStation, "LanverexDevFileTime");
				long timeVal = 0;
				if (!long.TryParse(sDevFileTime, out timeVal))
				{
					timeVal = 0;
				}
				station.LanverexDevFileTime = DateTime.FromFileTime(timeVal);

				string sDesc					= iniFile.GetEntryValue(ixStation, "Desc");
				// Newlines are stored in the file as a backslash followed by n, and Write reverses
				// this when it saves.
				station.Description = sDesc.Replace("\\n", "\r\n");
				string sStationPath			= iniFile.GetEntryValue(ixStation, "Path");
				// The stored Path is combined with sDirPath here. Write stores it again through
				// GetRelativePath against the directory it saves to.
				station.FilePath = LanverexLib.GetFullPath(sDirPath, sStationPath);
				string sAddress				= iniFile.GetEntryValue(ixStation, "Adds");
				station.Address = Utils.NormalizeIPAdds(sAddress);

				// The address read from the station's own project replaces the stored one. A
				// mismatch marks the network as modified, which makes Read save the file at the
				// end.
				string actualAddress = Utils.GetIPAddress(station.FilePath);
				if (String.Compare(station.Address, actualAddress) != 0)
				{
					station.Address = actualAddress;
					IsModified = true;
				}

				string sDeviceType = iniFile.GetEntryValue(ixStation, "Program");
				// HasProgram, IsClone and Disabled are stored as 0/1 flags. Disabled is inverted,
				// so any value other than "1" leaves the station enabled.
				station.HasProgram = iniFile.GetEntryValue(ixStation, "Program") == "1";
				station.IsClone = iniFile.GetEntryValue(ixStation, "Clone") == "1";
				station.IsEnabled = iniFile.GetEntryValue(ixStation, "Disabled") != "1";
				// Stations use the same fallback as the network: with no entry, absolute
				// addressing and the default bases are assumed.
				sVal = iniFile.GetEntryValue(ixStation, "AbsoluteAddressing");
				if (String.IsNullOrEmpty(sVal))
				{
					// Old files without absolute addressing option
					station.bSlaveUsesAbsAddressing = true;
					station.BaseFlagAdds = DefaultSlaveBaseFlagAdds;
					station.BaseRegisterAdds = DefaultSlaveBaseRegisterAdds;
				}
				else
				{
					station.bSlaveUsesAbsAddressing = (sVal == "1");
					int addsVal;

					sVal = iniFile.GetEntryValue(ixStation, "BaseFlagAdds");
					if (int.TryParse(sVal, out addsVal))
					{
						station.BaseFlagAdds = addsVal;
					}
					else
					{
						station.BaseFlagAdds = DefaultSlaveBaseFlagAdds;
					}

					sVal = iniFile.GetEntryValue(ixStation, "BaseRegisterAdds");
					if (int.TryParse(sVal, out addsVal))
					{
						station.BaseRegisterAdds = addsVal;
					}
					else
					{
						station.BaseRegisterAdds = DefaultSlaveBaseRegisterAdds;
					}
				}
				// An empty NumberOfModules or NumberOfDataTransfers means none, but a non-numeric
				// value aborts the load.
				string sNumberOfModules = iniFile.GetEntryValue(ixStation, "NumberOfModules");
				int numberOfModules = 0;
				if(sNumberOfModules.Length > 0)
				{
					if (!int.TryParse(sNumberOfModules, out numberOfModules))
					{
						Program.Bug();
						return false;
					}
				}

				string sNumberOfDataTransfers = iniFile.GetEntryValue(ixStation, "NumberOfDataTransfers");
				int numberOfDataTransfers = 0;
				if (sNumberOfDataTransfers.Length > 0)
				{
					if (!int.TryParse(sNumberOfDataTransfers, out numberOfDataTransfers))
					{
						Program.Bug();
						return false;
					}
				}

				// A read-only network makes every station read-only. Otherwise the station's own
				// project file attribute decides, and errors while reading that attribute are
				// ignored.
				station.IsReadOnly = IsReadOnly;

				if(!station.IsReadOnly)
				{
					try
					{
						FileAttributes attr = File.GetAttributes(station.FilePath);
						station.IsReadOnly = ((attr & FileAttributes.ReadOnly) != 0);
					}
					catch (Exception)
					{
					}
				}

				station.DeviceType = "UNKNOWN";
				// The device type string is looked up from the type code in the station's project.
				// Code 34 is changed to 41 before the lookup, so both codes give the same string.
				int pcdType = Utils.GetPcdType(station.FilePath);
				if (pcdType == 34)
				{
					pcdType = 41;
				}

				station.DeviceType = Utils.PcdGetPcdTypeString(pcdType);

				// readModule returns null for the skipped diagnostic slot (-2) and for malformed
				// sections. Such modules are dropped without failing the load.
				for (int ixModule = 0; ixModule < numberOfModules; ixModule++)
				{
					Module module = readModule(iniFile, ixStn, ixModule);
					if(module!= null)
					{
						station.Modules.Add(module);
					}
				}

				// DataTransfers stays null for stations without arrays, and the list is created on
				// the first array.
				for (int ixModule = 0; ixModule < numberOfDataTransfers; ixModule++)
				{
					if(station.DataTransfers == null)
					{
						station.DataTransfers = new List<Module>();
					}
					Module module = readDataTransfer(iniFile, station, ixStn, ixModule);
					if (module != null)
					{
						station.DataTransfers.Add(module);
					}
				}
			}

			bool bStationNameChanges = false;
			if (bReadDeviceConfigFiles)
			{
				bool bChanged = false;
				if (!ReadDeviceConfiguratorFiles(out bChanged))
				{
					Program.Bug("Error reading Device Configurator files");
				}

				// When merging device files changed any modules, transfer IDs are reassigned at
				// once; the ID repair below then does not run that step a second time.
				if (bChanged)
				{
					IsModified = true;
					bStationNameChanges = true;
					AssignDataTransferIDs(0);
				}
			}

			// Sorting by name before the ID repair means new IDs follow name order. With stations
			// B, A and C, A gets 1, B gets 2 and C gets 3.
			Stations.Sort(new StationNameComparer());
			// A single unparsable StationID renumbers every station from 1 and restarts the
			// transfer ID counter, so IDs that were valid are replaced too.
			if (bStationIDErrors)
			{
				IsModified = true;
				NextStationID = 1;
				NextTransferID = 1;

				foreach (Station stn in Stations)
				{
					stn.StationID = NextStationID++;
				}

				// AssignDataTransferIDs(0) already ran above when device files changed, so it is
				// not run a second time.
				if(!bStationNameChanges)
				{
					AssignDataTransferIDs(0);
				}
			}

			// Any out-of-range station number renumbers all stations by name, not just the bad
			// one.
			if (bStationNumberErrors)
			{
				IsModified = true;
				RenumberAllStations();
			}

			bFileRead = true;
			// The save comes after bFileRead is set, because Write refuses to run without it. It
			// saves to FilePath, and its result is not used.
			if (IsModified)
			{
				Write(null);
			}

			return true;
		}

		/// <summary>
		/// Reads [StnN:ModuleM] and up to four [StnN:ModuleM:RangeK] sections into one Module. Its
		/// Symbols hold each range's base symbol followed by that range's media. Ranges stop at the
		/// first missing section, so K must run from 0 without gaps. Any unparsable number returns
		/// null, and the caller then drops the module.
		/// </summary>
		protected Module readModule(IniFile iniFile, int ixStn, int ixModule)
		{
			string sModuleSection = string.Format("Stn{0}:Module{1}", ixStn, ixModule);
			int ixModuleSection = iniFile.GetSectionIndex(sModuleSection);
			if (ixModuleSection < 0)
			{
				Program.Bug();
				return null;
			}

			string sSlotNumber = iniFile.GetEntryValue(ixModuleSection, "SlotNumber");
			int slotNumber;
			if (!int.TryParse(sSlotNumber, out slotNumber))
			{
				Program.Bug();
				return null;
			}

			// The diagnostic LED slot is marked by slot number -2 and is never loaded as a module.
			if(slotNumber == -2)
			{
				return null;  // skip diagnostic LED module
			}

			Module module = new Module();
			module.SlotNumber = slotNumber;
			module.ModuleDesc = iniFile.GetEntryValue(ixModuleSection, "ModuleDesc");
			module.ModuleID  = iniFile.GetEntryValue(ixModuleSection, "ModuleID");

			string sNumberOfSlots = iniFile.GetEntryValue(ixModuleSection, "NumberOfSlots");
			if (!int.TryParse(sNumberOfSlots, out module.NumberOfSlots))
			{
				Program.Bug();
				return null;
			}

			string sNumberOfRanges = iniFile.GetEntryValue(ixModuleSection, "NumberOfRanges");
			if (!int.TryParse(sNumberOfRanges, out module.NumberOfRanges))
			{
				Program.Bug();
				return null;
			}

			string sTransferDisabled = iniFile.GetEntryValue(ixModuleSection, "TransferDisabled");
			module.TransferDisabled = (sTransferDisabled == "1");

			string sVal;
			// At most four ranges are read, whatever NumberOfRanges says. writeModules reports a
			// mismatch between the two counts when saving.
			for (int ixRange = 0; ixRange < 4; ixRange++)
			{
				sModuleSection = string.Format("Stn{0}:Module{1}:Range{2}", ixStn, ixModule, ixRange);
				ixModuleSection = iniFile.GetSectionIndex(sModuleSection);
				if (ixModuleSection < 0)
				{
					break;
				}

				Symbol baseSymbol = new Symbol();
				module.Symbols.Add(baseSymbol);
				baseSymbol.IsBaseSymbol = true;

				string sTransferID = iniFile.GetEntryValue(ixModuleSection, "TransferID");
				int transferID;
				if(!int.TryParse(sTransferID, out transferID))
				{
					transferID = 0;
				}
				baseSymbol.TransferID = transferID;
				// A nonzero transfer ID moves the shared NextTransferID past it. A value of 0
				// means not yet assigned, and AssignDataTransferIDs gives such symbols a fresh ID
				// on the next Write.
				if (transferID != 0)
				{
					if (Network.NextTransferID <= transferID)
					{
						Network.NextTransferID = transferID + 1;
					}
				}

				sVal = iniFile.GetEntryValue(ixModuleSection, "TransferRate");
				int transferRate;
				// Rates below 50, or values that cannot be parsed, fall back to 100, so a stored
				// 20 reads back as 100.
				if(!int.TryParse(sVal, out transferRate) || transferRate < 50)
				{
					transferRate = 100;
				}
				baseSymbol.TransferRate = transferRate;

				// Mode text that GetSymbolMode does not recognise is reported and becomes None.
				baseSymbol.Mode       = GetSymbolMode(iniFile.GetEntryValue(ixModuleSection, "BaseMode"));
				baseSymbol.Type       = iniFile.GetEntryValue(ixModuleSection, "BaseType");
				baseSymbol.MasterName     = iniFile.GetEntryValue(ixModuleSection, "BaseName");
				baseSymbol.MasterComment  = iniFile.GetEntryValue(ixModuleSection, "BaseDesc");
				baseSymbol.MasterTagNames = iniFile.GetEntryValue(ixModuleSection, "BaseTags");
				baseSymbol.MasterAddress  = iniFile.GetEntryValue(ixModuleSection, "BaseAdds");

				baseSymbol.SlaveName      = iniFile.GetEntryValue(ixModuleSection, "SlaveBaseName");
				baseSymbol.SlaveComment   = iniFile.GetEntryValue(ixModuleSection, "SlaveBaseDesc");
				baseSymbol.SlaveTagNames  = iniFile.GetEntryValue(ixModuleSection, "SlaveBaseTags");
				baseSymbol.SlaveAddress   = iniFile.GetEntryValue(ixModuleSection, "SlaveBaseAdds");

				string sNumberOfMedia = iniFile.GetEntryValue(ixModuleSection, "NumberOfMedia");
				int numberOfMedia = 0;
				if (!int.TryParse(sNumberOfMedia, out numberOfMedia))
				{
					Program.Bug();
					return null;
				}
				baseSymbol.NumberOfMedia = numberOfMedia;

				// Media symbols inherit the base symbol's mode and type. The per-medium Mode and
				// Type entries that writeModules saves are not read back.
				Symbol.Modes mode = baseSymbol.Mode;
				string sType      = baseSymbol.Type;

				for (int ixMedia = 0; ixMedia < numberOfMedia; ixMedia++)
				{
					Symbol symbol = new Symbol();
					module.Symbols.Add(symbol);

					symbol.IsBaseSymbol = false;
					symbol.NumberOfMedia = 1;
					symbol.Mode = mode;
					symbol.Type = sType;

					if (module.SlotNumber == -2)
					{
						sVal = string.Format("Name{0}", ixMedia);
						symbol.SlaveName = iniFile.GetEntryValue(ixModuleSection, sVal);
						if (symbol.SlaveName.Length > 0)
						{
							symbol.bSlaveSymbolRenamable = true;
						}

						sVal = string.Format("Desc{0}", ixMedia);
						symbol.SlaveComment = iniFile.GetEntryValue(ixModuleSection, sVal);
						if(symbol.SlaveComment.Contains("(not used)"))
						{
							symbol.bNotUsed = true;
							symbol.SlaveName = string.Empty;
						}

						sVal = string.Format("Tags{0}", ixMedia);
						symbol.SlaveTagNames = iniFile.GetEntryValue(ixModuleSection, sVal);

						sVal = string.Format("Adds{0}", ixMedia);
						symbol.SlaveAddress = iniFile.GetEntryValue(ixModuleSection, sVal);
					}
					else
					{
						// A nonempty Manager name marks the symbol as renamable, so a later
						// UpdateSymbol records its original name.
						sVal = string.Format("Name{0}", ixMedia);
						symbol.MasterName = iniFile.GetEntryValue(ixModuleSection, sVal);
						if (symbol.MasterName.Length > 0)
						{
							symbol.bMasterSymbolRenamable = true;
						}

						sVal = string.Format("Desc{0}", ixMedia);
						symbol.MasterComment = iniFile.GetEntryValue(ixModuleSection, sVal);
						// A description containing "(not used)" clears the Manager name and marks
						// the medium as unused.
						if (symbol.MasterComment.Contains("(not used)"))
						{
							symbol.bNotUsed = true;
							symbol.MasterName = string.Empty;
						}

						sVal = string.Format("Tags{0}", ixMedia);
						symbol.MasterTagNames = iniFile.GetEntryValue(ixModuleSection, sVal);

						sVal = string.Format("Adds{0}", ixMedia);
						symbol.MasterAddress = iniFile.GetEntryValue(ixModuleSection, sVal);

						sVal = string.Format("SlaveName{0}", ixMedia);
						symbol.SlaveName = iniFile.GetEntryValue(ixModuleSection, sVal);

						sVal = string.Format("SlaveDesc{0}", ixMedia);
						symbol.SlaveComment = iniFile.GetEntryValue(ixModuleSection, sVal);

						sVal = string.Format("SlaveTags{0}", ixMedia);
						symbol.SlaveTagNames = iniFile.GetEntryValue(ixModuleSection, sVal);

						sVal = string.Format("SlaveAdds{0}", ixMedia);
						symbol.SlaveAddress = iniFile.GetEntryValue(ixModuleSection, sVal);
					}
				}
			}

			return module;
		}

		/// <summary>
		/// Builds a data transfer array from a pair of [StnN:DataTransferM:Master] and
		/// [StnN:DataTransferM:Slave] sections. The array is a Module with slot -1, one range and
		/// no slots. A missing section, a bad ModuleID or a bad media count returns null. Transfer
		/// ID and rate come from the Slave section; mode, type and media count come from the Master
		/// section; names, comments, tags and addresses come from each side separately.
		/// </summary>
		protected Module readDataTransfer(IniFile iniFile, Station station, int ixStn, int ixModule)
		{
			Module module = new Module();
			module.SlotNumber = -1;
			module.NumberOfRanges = 1;
			module.NumberOfSlots = 0;

			string sModuleSection;
			int ixModuleSection;
			string sVal;

			sModuleSection = string.Format("Stn{0}:DataTransfer{1}:Master", ixStn, ixModule);
			ixModuleSection = iniFile.GetSectionIndex(sModuleSection);
			if (ixModuleSection == -1)
			{
				Program.Bug(string.Format("Missing section [{0}]", sModuleSection));
				return null;
			}

			module.ModuleID = iniFile.GetEntryValue(ixModuleSection, "ModuleID");
			// IsDataTransferID accepts anything longer than 30 characters, which is how array IDs
			// are told apart from hardware module IDs.
			if (string.IsNullOrEmpty(module.ModuleID) || !IsDataTransferID(module.ModuleID))
			{
				Program.Bug(string.Format("Missing or invalid ModuleID= in [{0}]", sModuleSection));
				return null;
			}

			string sTransferDisabled = iniFile.GetEntryValue(ixModuleSection, "TransferDisabled");
			module.TransferDisabled = (sTransferDisabled == "1");

			sModuleSection = string.Format("Stn{0}:DataTransfer{1}:Slave", ixStn, ixModule);
			int ixPanel = iniFile.GetSectionIndex(sModuleSection);
			if (ixPanel == -1)
			{
				Program.Bug(string.Format("Missing section [{0}]", sModuleSection));
				return null;
			}

			Symbol baseSymbol = new Symbol();
			module.Symbols.Add(baseSymbol);
			baseSymbol.IsBaseSymbol = true;

			int transferID;
			// TransferID and TransferRate are read from the Slave section only; writeDataTransfers
			// writes the same values into both sections.
			string sTransferID = iniFile.GetEntryValue(ixPanel, "TransferID");
			if (!int.TryParse(sTransferID, out transferID))
			{
				transferID = 0;
			}
			baseSymbol.TransferID = transferID;
			// As with modules, a nonzero ID moves the shared counter past itself so it is not
			// handed out again.
			if (transferID != 0)  // is it in use?
			{
				if (Network.NextTransferID <= transferID)
				{
					Network.NextTransferID = transferID + 1;
				}
			}

			int transferRate;
			string sTransferRate = iniFile.GetEntryValue(ixPanel, "TransferRate");
			if (!int.TryParse(sTransferRate, out transferRate) || transferRate < 50)
			{
				transferRate = 100;
			}
			baseSymbol.TransferRate = transferRate;

			baseSymbol.Mode = GetSymbolMode(iniFile.GetEntryValue(ixModuleSection, "BaseMode"));
			baseSymbol.Type = iniFile.GetEntryValue(ixModuleSection, "BaseType");

			Symbol.Modes mode = baseSymbol.Mode;
			string sType = baseSymbol.Type;
			string sNumberOfMedia = iniFile.GetEntryValue(ixModuleSection, "NumberOfMedia");
			int numberOfMedia = 0;
			if (!int.TryParse(sNumberOfMedia, out numberOfMedia))
			{
				Program.Bug(string.Format("Invalid NumberOfMedia in section [{0}]", sModuleSection));
				return null;
			}
			baseSymbol.NumberOfMedia = numberOfMedia;

			baseSymbol.MasterName = iniFile.GetEntryValue(ixModuleSection, "BaseName");
			baseSymbol.MasterComment = iniFile.GetEntryValue(ixModuleSection, "BaseDesc");
			baseSymbol.MasterTagNames = iniFile.GetEntryValue(ixModuleSection, "BaseTags");
			baseSymbol.MasterAddress = iniFile.GetEntryValue(ixModuleSection, "BaseAdds");

			baseSymbol.SlaveName = iniFile.GetEntryValue(ixPanel, "BaseName");
			baseSymbol.SlaveComment = iniFile.GetEntryValue(ixPanel, "BaseDesc");
			baseSymbol.SlaveTagNames = iniFile.GetEntryValue(ixPanel, "BaseTags");
			baseSymbol.SlaveAddress = iniFile.GetEntryValue(ixPanel, "BaseAdds");

			// Medium n pairs the NameN, DescN, TagsN and AddsN entries from the Master section
			// with the same keys from the Slave section.
			for (int ixMedia = 0; ixMedia < numberOfMedia; ixMedia++)
			{
				Symbol symbol = new Symbol();
				module.Symbols.Add(symbol);

				symbol.IsBaseSymbol = false;
				symbol.NumberOfMedia = 1;
				symbol.Mode = mode;
				symbol.Type = sType;
				sVal = string.Format("Name{0}", ixMedia);
				symbol.MasterName = iniFile.GetEntryValue(ixModuleSection, sVal);
				symbol.SlaveName = iniFile.GetEntryValue(ixPanel, sVal);
				// A name present on either side makes that side renamable, so UpdateSymbol tracks
				// the original name.
				if (symbol.MasterName.Length > 0)
				{
					symbol.bMasterSymbolRenamable = true;
				}

				if (symbol.SlaveName.Length > 0)
				{
					symbol.bSlaveSymbolRenamable = true;
				}

				sVal = string.Format("Desc{0}", ixMedia);
				symbol.MasterComment = iniFile.GetEntryValue(ixModuleSection, sVal);
				symbol.SlaveComment = iniFile.GetEntryValue(ixPanel, sVal);

				sVal = string.Format("Tags{0}", ixMedia);
				symbol.MasterTagNames = iniFile.GetEntryValue(ixModuleSection, sVal);
				symbol.SlaveTagNames = iniFile.GetEntryValue(ixPanel, sVal);

				sVal = string.Format("Adds{0}", ixMedia);
				symbol.MasterAddress = iniFile.GetEntryValue(ixModuleSection, sVal);
				symbol.SlaveAddress = iniFile.GetEntryValue(ixPanel, sVal);
			}

			return module;
		}

		/// <summary>
		/// Maps the text saved as BaseMode back to a mode. An empty string is None, and any other
		/// unrecognised text is reported and also becomes None.
		/// </summary>
		public static Symbol.Modes GetSymbolMode(string sMode)
		{
			switch (sMode)
			{
				case "":					return Symbol.Modes.None;
				case "DigitalInput":		return Symbol.Modes.DigitalInput;
				case "DigitalOutput":		return Symbol.Modes.DigitalOutput;
				case "AnalogueInput":		return Symbol.Modes.AnalogueInput;
				case "AnalogueOutput":		return Symbol.Modes.AnalogueOutput;
			}
			// Old File with unknown string value
			Program.Bug();
			return Symbol.Modes.None;
		}

		/// <summary>
		/// This is the inverse of the string overload, and the two must stay in step or a saved
		/// mode will not read back.
		/// </summary>
		public static string GetSymbolMode(Symbol.Modes mode)
		{
			switch (mode)
			{
				case Symbol.Modes.None:				return "";
				case Symbol.Modes.DigitalInput:		return "DigitalInput";
				case Symbol.Modes.DigitalOutput:	return "DigitalOutput";
				case Symbol.Modes.AnalogueInput:	return "AnalogueInput";
				case Symbol.Modes.AnalogueOutput: return "AnalogueOutput";
			}
			Program.Bug();
			return "";
		}

		/// <summary>
		/// A shared buffer for RenameStation's profile read. Its 300-character capacity is larger
		/// than the 255 characters requested there.
		/// </summary>
		protected StringBuilder sb = new StringBuilder(300);

		/// <summary>
		/// Saves to sPath, or to FilePath when sPath is null. It returns false without writing when
		/// nothing has been read or the file is read-only. Transfer IDs are assigned first, and
		/// stations sorted, so the saved indexes follow name order. Rebuild marks are set before
		/// writing, and the build list is cleared even if the write then fails.
		/// </summary>
		public bool Write(string sPath)
		{
			if (!bFileRead)
			{
				Program.Bug();
				return false;
			}

			if (IsReadOnly)
			{
				return false;
			}

			// A null path saves back to the file that was read.
			if (sPath == null)
			{
				sPath = FilePath;
			}

			string sDirPath;
			// A relative path is resolved against the current directory, as Read does, so station
			// paths are stored relative to the same base they are read against.
			if (!Path.IsPathRooted(sPath))
			{
				sDirPath = Directory.GetCurrentDirectory();
			}
			else
			{
				sDirPath = Path.GetDirectoryName(sPath);
			}

			// Stations whose transfer IDs change here join the build list before it is processed.
			AssignDataTransferIDs(0);

			// With no full rebuild pending, MasterPath is rebuilt whenever BuildList exists. That
			// stays true after the list has been emptied by an earlier Write.
			if(bBuildAll)
			{
				ForceBuildAll();
			}
			else if(BuildList != null)
			{
				ForceRebuild(MasterPath);
				foreach (DictionaryEntry rename in BuildList)
				{
					ForceRebuild(rename.Key as string);
				}

			}
			bBuildAll = false;
			if (BuildList != null)
			{
				BuildList.Clear();
			}

			Stations.Sort(new StationNameComparer());

			// Data goes first to a sibling file with extension .$$$ and is copied over the target
			// only after the writer has closed. A failure part way through leaves the old file
			// intact, and the temporary file is deleted either way.
			string sTempFile = Path.ChangeExtension(sPath, ".$$$");
			Utils.DeleteFile(sTempFile);

			try
			{
				using (StreamWriter sw = new StreamWriter(sTempFile, false, Encoding.Default))
				{
					sw.WriteLine(";Lanverex Smart RIO Network, created by RIO Network Configurator");
					sw.WriteLine();
					sw.WriteLine("[General]");
					sw.WriteLine("FileVersion=2");
					// Records the operating system version the file was saved on; Read does not
					// use it.
					sw.WriteLine("OSVersion={0}", Environment.OSVersion.ToString());
					sw.WriteLine();
					sw.WriteLine("[Network]");
					sw.WriteLine("NetworkType=Ethernet RIO");
					sw.WriteLine("CommsType={0}", bBroadcast?"1":"0");
					sw.WriteLine("MasterID={0}", MasterID);
					sw.WriteLine("DiagFlagAdds={0}", sDiagFlagAdds);
					sw.WriteLine("DiagFlagCount={0}", DiagFlagCount);
					sw.WriteLine("AbsoluteAddressing={0}", bMasterUsesAbsAddressing?"1":"0");
					sw.WriteLine("BaseFlagAdds={0}", MasterBaseFlagAdds);
					sw.WriteLine("BaseRegisterAdds={0}", MasterBaseRegisterAdds);
					sw.WriteLine("PeripheralIDOffset={0}", PeripheralIDOffset);
					// NumberOfStations must match the StnN sections written below, because Read
					// aborts when one is missing.
					sw.WriteLine("NumberOfStations={0}", Stations.Count);
					sw.WriteLine();

					for (int ixStn = 0; ixStn < Stations.Count; ixStn++)
					{
						Station station = Stations[ixStn];

						sw.WriteLine("[Stn{0}]", ixStn);
						sw.WriteLine("Name={0}", station.StationName);
						sw.WriteLine("StationID={0}", station.StationID);
						sw.WriteLine("StationNumber={0}", station.StationNumber);
						// Stored as a file time. A station with no device file keeps file time 0,
						// which reads back as missing.
						sw.WriteLine("LanverexDevFileTime={0}", station.LanverexDevFileTime.ToFileTime());
						sw.WriteLine("Desc={0}", station.Description.Replace("\r\n", "\\n"));
						sw.WriteLine("Path={0}", LanverexLib.GetRelativePath(sDirPath, station.FilePath));
						sw.WriteLine("Adds={0}", station.Address);
						sw.WriteLine("Program={0}", station.HasProgram ? "1" : "0");
						sw.WriteLine("Clone={0}", station.IsClone ? "1" : "0");
						// Stored inverted, matching Read, so "0" means enabled.
						sw.WriteLine("Disabled={0}", station.IsEnabled ? "0" : "1");
						sw.WriteLine("AbsoluteAddressing={0}", station.bSlaveUsesAbsAddressing ? "1" : "0");
						sw.WriteLine("BaseFlagAdds={0}", station.BaseFlagAdds);
						sw.WriteLine("BaseRegisterAdds={0}", station.BaseRegisterAdds);

						// Read expects this many [StnN:DataTransferM] section pairs, so
						// writeDataTransfers must write one pair per array. A different count is
						// reported through Program.Bug.
						int numberOfDtasWithModuleID = station.DataTransfers == null ? 0 : station.DataTransfers.Count;

						sw.WriteLine("NumberOfModules={0}", station.Modules.Count);
						sw.WriteLine("NumberOfDataTransfers={0}", numberOfDtasWithModuleID);
						sw.WriteLine();

						if (station.Modules.Count > 0)
						{
							// Module sections are written only when there are modules, so a
							// station without any has just its own section.
							int numberOfModules = writeModules(sw, station, ixStn);
							if (numberOfModules != station.Modules.Count)
							{
								Program.Bug();
							}
						}

						if (numberOfDtasWithModuleID > 0)
						{
							int numberOfDataTransfers = writeDataTransfers(sw, station, ixStn);
							if (numberOfDataTransfers != numberOfDtasWithModuleID)
							{
								Program.Bug();
							}
						}
					}
				}

				File.Copy(sTempFile, sPath, true);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "RIO Network Configurator", MessageBoxButtons.OK, MessageBoxIcon.Error);
				Utils.DeleteFile(sTempFile);
				return false;
			}

			// Cleared only here, after the copy over the target has succeeded.
			IsModified = false;

			Utils.DeleteFile(sTempFile);
			return true;
		}

		/// <summary>
		/// Writes each module as [StnN:ModuleM], with one [StnN:ModuleM:RangeK] section per base
		/// symbol. Media following a base are numbered from 0 within that range. Returns how many
		/// modules it wrote so Write can compare that with the count it announced.
		/// </summary>
		protected int writeModules(StreamWriter sw, Station stn, int ixStn)
		{
			int ixModule = 0;
			foreach (Module module in stn.Modules)
			{
				sw.WriteLine("[Stn{0}:Module{1}]", ixStn, ixModule);
				sw.WriteLine("ModuleDesc={0}", module.ModuleDesc);
				sw.WriteLine("ModuleID={0}", module.ModuleID);
				sw.WriteLine("SlotNumber={0}", module.SlotNumber);
				sw.WriteLine("NumberOfSlots={0}", module.NumberOfSlots);
				sw.WriteLine("NumberOfRanges={0}", module.NumberOfRanges);
				sw.WriteLine("TransferDisabled={0}", module.TransferDisabled ? "1" : "0");

				int ixRange = 0;
				int ixMedia = 0;
				foreach (Symbol symbol in module.Symbols)
				{
					string sMode = GetSymbolMode(symbol.Mode);
					string sType = symbol.Type;

					// A base symbol opens a new range section and resets the media index, so the
					// order of the list decides which range each medium belongs to.
					if (symbol.IsBaseSymbol)
					{
						sw.WriteLine();
						sw.WriteLine("[Stn{0}:Module{1}:Range{2}]", ixStn, ixModule, ixRange);
						sw.WriteLine("TransferID={0}", symbol.TransferID);
						sw.WriteLine("TransferRate={0}", symbol.TransferRate);
						sw.WriteLine("NumberOfMedia={0}", symbol.NumberOfMedia);
						sw.WriteLine("BaseMode={0}", sMode);
						sw.WriteLine("BaseType={0}", sType);
						sw.WriteLine("BaseName={0}", symbol.MasterName);
						sw.WriteLine("BaseDesc={0}", symbol.MasterComment);
						sw.WriteLine("BaseTags={0}", symbol.MasterTagNames);
						sw.WriteLine("BaseAdds={0}", symbol.MasterAddress);
						sw.WriteLine("SlaveBaseName={0}", symbol.SlaveName);
						sw.WriteLine("SlaveBaseDesc={0}", symbol.SlaveComment);
						sw.WriteLine("SlaveBaseTags={0}", symbol.SlaveTagNames);
						sw.WriteLine("SlaveBaseAdds={0}", symbol.SlaveAddress);
						ixRange++;
						ixMedia = 0;
					}
					else
					{
						sw.WriteLine("Mode{0}={1}", ixMedia, sMode);
						sw.WriteLine("Type{0}={1}", ixMedia, sType);
						sw.WriteLine("Name{0}={1}", ixMedia, symbol.MasterName);
						sw.WriteLine("Desc{0}={1}", ixMedia, symbol.MasterComment);
						sw.WriteLine("Tags{0}={1}", ixMedia, symbol.MasterTagNames);
						sw.WriteLine("Adds{0}={1}", ixMedia, symbol.MasterAddress);
						sw.WriteLine("SlaveName{0}={1}", ixMedia, symbol.SlaveName);
						sw.WriteLine("SlaveDesc{0}={1}", ixMedia, symbol.SlaveComment);
						sw.WriteLine("SlaveTags{0}={1}", ixMedia, symbol.SlaveTagNames);
						sw.WriteLine("SlaveAdds{0}={1}", ixMedia, symbol.SlaveAddress);
						ixMedia++;
					}
				}
				sw.WriteLine();

				// The number of ranges counted here must equal NumberOfRanges. readModule does not
				// use that value to limit how many ranges it reads.
				if (ixRange != module.NumberOfRanges)
				{
					Program.Bug();
				}
				ixModule++;
			}
			return ixModule;
		}

		/// <summary>
		/// Makes two passes over each array's symbols: the first writes the Manager side into the
		/// :Master section, and the second writes the RIO side into the :Slave section. Arrays that
		/// fail the slot and ID test are skipped and not counted, so M in the section names stays
		/// contiguous.
		/// </summary>
		protected int writeDataTransfers(StreamWriter sw, Station stn, int ixStn)
		{
			int ixModule = 0;
			foreach (Module module in stn.DataTransfers)
			{
				// 36 is the length of a GUID in the default string format, which
				// CreateDataTransferModule produces with Guid.ToString().
				if (module.SlotNumber != -1 || module.ModuleID.Length != 36)
				{
					Program.Bug();
					continue;
				}

				int ixMedia = 0;
				foreach (Symbol symbol in module.Symbols)
				{
					string sMode = GetSymbolMode(symbol.Mode);
					string sType = symbol.Type;

					if (symbol.IsBaseSymbol)
					{
						// Only the Master section gets NumberOfMedia ahead of the names;
						// readDataTransfer reads the media count from this section.
						sw.WriteLine("[Stn{0}:DataTransfer{1}:Master]", ixStn, ixModule);
						sw.WriteLine("ModuleID={0}", module.ModuleID);
						sw.WriteLine("TransferDisabled={0}", module.TransferDisabled ? "1" : "0");
						sw.WriteLine("TransferID={0}", symbol.TransferID);
						sw.WriteLine("TransferRate={0}", symbol.TransferRate);
						sw.WriteLine("NumberOfMedia={0}", symbol.NumberOfMedia);
						sw.WriteLine("BaseName={0}", symbol.MasterName);
						sw.WriteLine("BaseDesc={0}", symbol.MasterComment);
						sw.WriteLine("BaseTags={0}", symbol.MasterTagNames);
						sw.WriteLine("BaseMode={0}", sMode);
						sw.WriteLine("BaseType={0}", sType);
						sw.WriteLine("BaseAdds={0}", symbol.MasterAddress);
						ixMedia = 0;
					}
					else
					{
						sw.WriteLine("Name{0}={1}", ixMedia, symbol.MasterName);
						sw.WriteLine("Desc{0}={1}", ixMedia, symbol.MasterComment);
						sw.WriteLine("Tags{0}={1}", ixMedia, symbol.MasterTagNames);
						sw.WriteLine("Mode{0}={1}", ixMedia, sMode);
						sw.WriteLine("Type{0}={1}", ixMedia, sType);
						sw.WriteLine("Adds{0}={1}", ixMedia, symbol.MasterAddress);
						ixMedia++;
					}
				}
				sw.WriteLine();

				ixMedia = 0;
				foreach (Symbol symbol in module.Symbols)
				{
					string sMode = GetSymbolMode(symbol.Mode);
					string sType = symbol.Type;

					if (symbol.IsBaseSymbol)
					{
						// The Slave section repeats the ID, the disabled flag, the transfer ID and
						// the rate, and readDataTransfer takes the transfer ID and rate from here.
						sw.WriteLine("[Stn{0}:DataTransfer{1}:Slave]", ixStn, ixModule);
						sw.WriteLine("ModuleID={0}", module.ModuleID);
						sw.WriteLine("TransferDisabled={0}", module.TransferDisabled ? "1" : "0");
						sw.WriteLine("TransferID={0}", symbol.TransferID);
						sw.WriteLine("TransferRate={0}", symbol.TransferRate);
						sw.WriteLine("BaseName={0}", symbol.SlaveName);
						sw.WriteLine("BaseDesc={0}", symbol.SlaveComment);
						sw.WriteLine("BaseTags={0}", symbol.SlaveTagNames);
						sw.WriteLine("BaseMode={0}", sMode);
						sw.WriteLine("BaseType={0}", sType);
						sw.WriteLine("BaseAdds={0}", symbol.SlaveAddress);
						sw.WriteLine("NumberOfMedia={0}", symbol.NumberOfMedia);
						ixMedia = 0;
					}
					else
					{
						sw.WriteLine("Name{0}={1}", ixMedia, symbol.SlaveName);
						sw.WriteLine("Desc{0}={1}", ixMedia, symbol.SlaveComment);
						sw.WriteLine("Tags{0}={1}", ixMedia, symbol.SlaveTagNames);
						sw.WriteLine("Mode{0}={1}", ixMedia, sMode);
						sw.WriteLine("Type{0}={1}", ixMedia, sType);
						sw.WriteLine("Adds{0}={1}", ixMedia, symbol.SlaveAddress);
						ixMedia++;
					}
				}
				sw.WriteLine();

				ixModule++;
			}
			return ixModule;
		}

		/// <summary>
		/// Compares names ignoring case and returns the first match in list order, or null.
		/// </summary>
		public Station FindStationName(string sStationName)
		{
			foreach (Station station in Stations)
			{
				if (0 == String.Compare(sStationName, station.StationName, true))
				{
					return station;
				}
			}
			return null;
		}

		/// <summary>
		/// Compares paths ignoring case, the same way as FindStationName.
		/// </summary>
		public Station FindStationPath(string sFilePath)
		{
			foreach (Station station in Stations)
			{
				if (0 == String.Compare(sFilePath, station.FilePath, true))
				{
					return station;
				}
			}
			return null;
		}

		/// <summary>
		/// Exact ID match. If two stations share an ID, the one earlier in Stations wins.
		/// </summary>
		public Station FindStationID(int stationID)
		{
			foreach (Station station in Stations)
			{
				if (station.StationID == stationID)
				{
					return station;
				}
			}
			return null;
		}

		/// <summary>
		/// Unlike the station lookups, this is a case-sensitive exact comparison. A null list
		/// yields null, which lets callers pass DataTransfers without checking it.
		/// </summary>
		public Module FindModuleID(List<Module> modules, string sModuleID)
		{
			if (modules != null)
			{
				foreach (Module module in modules)
				{
					if (module.ModuleID == sModuleID)
					{
						return module;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// IsModuleID sends short IDs to the hardware modules and all others to the data transfer
		/// arrays.
		/// </summary>
		public Module FindModule(int stationID, string sModuleID)
		{
			Station stn = FindStationID(stationID);
			if (stn == null)
			{
				return null;
			}
			if (IsModuleID(sModuleID))
			{
				return FindModuleID(stn.Modules, sModuleID);
			}
			else
			{
				return FindModuleID(stn.DataTransfers, sModuleID);
			}
		}

		/// <summary>
		/// Sorts modules by ascending slot number. ReadDeviceConfiguratorFile uses it after a merge
		/// changes a station's modules.
		/// </summary>
		protected class SlotNumberComparer : IComparer<Module>
		{
			#region IComparer<Module> Members

			int IComparer<Module>.Compare(Module x, Module y)
			{
				return x.SlotNumber - y.SlotNumber;
			}

			#endregion IComparer<Module> Members
		}

		/// <summary>
		/// Length alone decides: an ID under 30 characters is a hardware module ID. A null argument
		/// throws here, unlike in IsDataTransferID, and an ID of exactly 30 characters is neither
		/// kind.
		/// </summary>
		public static bool IsModuleID(string sModuleID)
		{
			// e.g. PCD2.W600, PCD3.H150, 6ES7 158-3AA00-0XA0
			return sModuleID.Length < 30;  
		}

		/// <summary>
		/// An ID over 30 characters counts as an array ID; null or empty is false.
		/// </summary>
		public static bool IsDataTransferID(string sModuleID)
		{
			// e.g. "{D5F5C937-5B68-4918-BA69-493FBF366EEA}"
			if(string.IsNullOrEmpty(sModuleID))
			{
				return false;
			}
			return sModuleID.Length > 30;  
		}

		#region Symbol Renaming

		/// <summary>
		/// With absolute addressing off, rewrites every Manager media address as "&lt;base name&gt;
		/// + n" and clears base addresses and the diagnostic flag address. With it on, hands out
		/// consecutive numbers: diagnostic flags first when firstFlagAddress is not negative, then
		/// each enabled module's media across all stations, counting registers and flags
		/// separately. Passing -1 for a start leaves that type untouched. Returns false on an
		/// unknown symbol type or a range count mismatch, possibly after changing some addresses.
		/// </summary>
		public bool RenumberMasterSymbols(bool bAbsoluteAddressing, int firstRegisterAddress, int firstFlagAddress)
		{
			// This is set before any check, so even a call that fails leaves the network marked as
			// modified.
			IsModified = true;

			if (!bAbsoluteAddressing)
			{
				// Manual symbol renaming method
				sDiagFlagAdds = string.Empty;
				string sBaseSymbolName = "";
				int numberOfMedia = 0;
				foreach (Station station in Stations)
				{
					foreach (Module module in station.Modules)
					{
						foreach (Symbol symbol in module.Symbols)
						{
							if (symbol.IsBaseSymbol)
							{
								symbol.MasterAddress = string.Empty;
								sBaseSymbolName = symbol.MasterName;
								numberOfMedia = 0;
							}
							else
							{
								// Media are counted from 0 after each base. A base named
								// S.RIO.A.Slot0 with three media gives "S.RIO.A.Slot0 + 0", "+ 1"
								// and "+ 2".
								symbol.MasterAddress = string.Format("{0} + {1}", sBaseSymbolName, numberOfMedia);
								numberOfMedia++;
							}
						}
					}

					if(station.DataTransfers != null)
					{
						foreach (Module module in station.DataTransfers)
						{
							foreach (Symbol symbol in module.Symbols)
							{
								if (symbol.IsBaseSymbol)
								{
									symbol.MasterAddress = string.Empty;
									sBaseSymbolName = symbol.MasterName;
									numberOfMedia = 0;
								}
								else
								{
									symbol.MasterAddress = string.Format("{0} + {1}", sBaseSymbolName, numberOfMedia);
									numberOfMedia++;
								}
							}
						}
					}
				}
				return true;
			}

			// Reserves the diagnostic block ahead of the module flags. With 3 stations starting at
			// 500, the count 8+6=14 rounds up to 16, sDiagFlagAdds becomes "500" and the first
			// module flag address is 516.
			if(firstFlagAddress >= 0)
			{
				sDiagFlagAdds = firstFlagAddress.ToString();
				DiagFlagCount = 8 + (Stations.Count * 2);
				if ((DiagFlagCount & 7) != 0)
				{
					DiagFlagCount = ((DiagFlagCount | 7) + 1);
				}
				firstFlagAddress += DiagFlagCount;
			}

			int nextRegisterAddress = firstRegisterAddress;
			int nextFlagAddress = firstFlagAddress;
			int numberOfRegisters = 0;
			int numberOfFlags = firstFlagAddress >= 0 ? DiagFlagCount : 0;

			foreach (Station station in Stations)
			{
				foreach (Module module in station.Modules)
				{
					if (module.TransferDisabled)
					{
						continue;
					}

					int numberOfBaseSymbols = 0;
					foreach (Symbol symbol in module.Symbols)
					{
						string sSymbolAdds;
						// A base symbol gets the current next address without using it up, so it
						// shares the address of its first medium. A range of three media starting
						// at 1000 gives the base 1000 and the media 1000, 1001 and 1002.
						if (symbol.Type == "R")
						{
							if(firstRegisterAddress == -1)
							{
								// don't renumber, up to user
								continue;  
							}

							sSymbolAdds = nextRegisterAddress.ToString();
							if (!symbol.IsBaseSymbol)
							{
								nextRegisterAddress++;
								numberOfRegisters++;
							}
						}
						else if (symbol.Type == "F")
						{
							if (firstFlagAddress == -1)
							{
								// don't renumber, up to user
								continue;
							}

							sSymbolAdds = nextFlagAddress.ToString();
							if (!symbol.IsBaseSymbol)
							{
								nextFlagAddress++;
								numberOfFlags++;
							}
						}
						else
						{
							// unknown type
							Program.Bug();
							return false;
						}

						// Only a real change sets bBuildAll, so rerunning with the same starts
						// does not force a full rebuild.
						if (symbol.MasterAddress != sSymbolAdds)
						{
							IsModified = true;
							bBuildAll = true;
						}
						symbol.MasterAddress = sSymbolAdds;

						if (symbol.IsBaseSymbol)
						{
							numberOfBaseSymbols++;
						}
					}

					// Every enabled module must have exactly NumberOfRanges base symbols;
					// otherwise the renumbering stops part way.
					if (numberOfBaseSymbols != module.NumberOfRanges)
					{
						Program.Bug();
						return false;
					}
				}

				if (station.DataTransfers != null)
				{
					foreach (Module module in station.DataTransfers)
					{
						if (module.TransferDisabled)
						{
							continue;
						}

						int numberOfBaseSymbols = 0;
						foreach (Symbol symbol in module.Symbols)
						{
							string sSymbolAdds;
							if (symbol.Type == "R")
							{
								if(firstRegisterAddress == -1)
								{
									// don't renumber, up to user
									continue;
								}

								sSymbolAdds = nextRegisterAddress.ToString();
								if (!symbol.IsBaseSymbol)
								{
									nextRegisterAddress++;
									numberOfRegisters++;
								}
							}
							else if (symbol.Type == "F")
							{
								if (firstFlagAddress == -1)
								{
									// don't renumber, up to user
									continue;
								}

								sSymbolAdds = nextFlagAddress.ToString();
								if (!symbol.IsBaseSymbol)
								{
									nextFlagAddress++;
									numberOfFlags++;
								}
							}
							else
							{
								// unknown type
								Program.Bug();
								return false;
							}

							if (symbol.MasterAddress != sSymbolAdds)
							{
								IsModified = true;
								bBuildAll = true;
							}
							symbol.MasterAddress = sSymbolAdds;

							if (symbol.IsBaseSymbol)
							{
								numberOfBaseSymbols++;
							}
						}

						if (numberOfBaseSymbols != module.NumberOfRanges)
						{
							Program.Bug();
							return false;
						}
					}
				}

			}

			// Deal with base addresses too big for address range
			if(nextRegisterAddress > 16384)
			{
				Program.Bug("Address overflow for Registers");
			}
			if (nextFlagAddress > 14336)
			{
				Program.Bug("Address overflow for Flags");
			}

			return true;
		}

		/// <summary>
		/// Uses the same scheme as RenumberMasterSymbols, but only for one station's data transfer
		/// arrays and their RIO-side addresses; hardware modules are not touched. Unlike the
		/// Manager version, it marks the network modified only when an address actually differs.
		/// </summary>
		public bool RenumberSlaveAddresses(int stationID, bool bAbsoluteAddressing, int firstRegisterAddress, int firstFlagAddress)
		{
			Station station = FindStationID(stationID);
			if (station == null)
			{
				Program.Bug();
				return false;
			}

			if (!bAbsoluteAddressing)
			{
				// Manual symbol renaming method
				if (station.DataTransfers != null)
				{
					string sBaseSymbolName = "";
					int numberOfMedia = 0;
					foreach (Module module in station.DataTransfers)
					{
						foreach (Symbol symbol in module.Symbols)
						{
							if (symbol.IsBaseSymbol)
							{
								// A base address is cleared only when it held something, so an
								// already empty base does not mark a change.
								if (symbol.SlaveAddress.Length != 0)
								{
									symbol.SlaveAddress = string.Empty;
									IsModified = true;
								}
								sBaseSymbolName = symbol.SlaveName;
								numberOfMedia = 0;
							}
							else
							{
								string sVal = string.Format("{0} + {1}", sBaseSymbolName, numberOfMedia);
								if (string.Compare(symbol.SlaveAddress, sVal) != 0)
								{
									symbol.SlaveAddress = sVal;
									IsModified = true;
								}
								numberOfMedia++;
							}
						}
					}
				}
				return true;
			}

			int nextRegisterAddress = firstRegisterAddress;
			int nextFlagAddress = firstFlagAddress;
			int numberOfRegisters = 0;
			int numberOfFlags = 0;

			if (station.DataTransfers != null)
			{
				foreach (Module module in station.DataTransfers)
				{
					if (module.TransferDisabled)
					{
						continue;
					}

					foreach (Symbol symbol in module.Symbols)
					{
						string sSymbolAdds;
						if (symbol.Type == "R")
						{
							if(firstRegisterAddress == -1)
							{
								// don't renumber, up to user
								continue;
							}

							sSymbolAdds = nextRegisterAddress.ToString();
							if (!symbol.IsBaseSymbol)
							{
								nextRegisterAddress++;
								numberOfRegisters++;
							}
						}
						else if (symbol.Type == "F")
						{
							if(firstFlagAddress == -1)
							{
								// don't renumber, up to user
								continue;
							}

							sSymbolAdds = nextFlagAddress.ToString();
							if (!symbol.IsBaseSymbol)
							{
								nextFlagAddress++;
								numberOfFlags++;
							}
						}
						else
						{
							// unknown type
							Program.Bug();
							return false;
						}

						if (string.Compare(symbol.SlaveAddress, sSymbolAdds) != 0)
						{
							symbol.SlaveAddress = sSymbolAdds;
							bBuildAll = true;
							IsModified = true;
						}
					}
				}
			}

			// Deal with base addresses too big for address range
			if (nextRegisterAddress > 16384)
			{
				Program.Bug("Address overflow for Registers");
			}
			if (nextFlagAddress > 14336)
			{
				Program.Bug("Address overflow for Flags");
			}

			return true;
		}

		/// <summary>
		/// Scans every enabled base symbol of the given type across all stations and widens the
		/// first and next bounds to cover each numeric Manager range; numberOfMedia sums their
		/// media counts. Example: diagnostic flags at 500 with count 16, plus one range F 600 with
		/// 8 media, give first 500, next 608 and count 24.
		/// </summary>
		public void GetMasterAddressInfo(string sType, out int firstAddress, out int nextAddress, out int numberOfMedia)
		{

			if (sType == "F") // Flag
			{
				// Diag flags
				numberOfMedia = DiagFlagCount;
				int ival;
				// Without a numeric diagnostic address, firstAddress starts at the default flag
				// base while nextAddress starts at the count alone, for example 1000 and 16.
				if (!int.TryParse(sDiagFlagAdds, out ival))
				{
					firstAddress = DefaultMasterBaseFlagAdds;
					nextAddress = numberOfMedia;
				}
				else
				{
					firstAddress = ival;
					nextAddress = firstAddress + numberOfMedia;
				}
			}
			else
			{
				// Registers have no reserved block, so both bounds start at the default base, and
				// any register range below it lowers firstAddress.
				firstAddress = DefaultMasterBaseRegisterAdds;
				numberOfMedia = 0;
				nextAddress = firstAddress;
			}

			foreach (Station station in Stations)
			{
				getInfo(true, station.Modules, sType, ref firstAddress, ref nextAddress, ref numberOfMedia);

				if (station.DataTransfers != null)
				{
					getInfo(true, station.DataTransfers, sType, ref firstAddress, ref nextAddress, ref numberOfMedia);
				}
			}
		}

		/// <summary>
		/// Does the same as GetMasterAddressInfo for one station's data transfer arrays, using
		/// RIO-side addresses and starting from the slave defaults. An unknown station leaves the
		/// defaults.
		/// </summary>
		public void GetSlaveAddressInfo(int stationID, string sType, out int firstAddress, out int nextAddress, out int numberOfMedia)
		{
			if (sType == "F") // Flag
			{
				firstAddress = DefaultSlaveBaseFlagAdds;
				nextAddress = DefaultSlaveBaseFlagAdds;
			}
			else
			{
				firstAddress = DefaultSlaveBaseRegisterAdds;
				nextAddress = DefaultSlaveBaseRegisterAdds;
			}
			numberOfMedia = 0;

			Station station = FindStationID(stationID);
			if (station == null)
			{
				Program.Bug();
				return;
			}

			if (station.DataTransfers != null)
			{
				getInfo(false, station.DataTransfers, sType, ref firstAddress, ref nextAddress, ref numberOfMedia);
			}
		}

		/// <summary>
		/// Non-numeric addresses still add to numberOfMedia but do not move the bounds. nextAddress
		/// ends up one past the last medium of the highest range.
		/// </summary>
		private void getInfo(bool bMaster, List<Module> modules, string sType, ref int firstAddress, ref int nextAddress, ref int numberOfMedia)
		{
			string sSymbolAdds;
			int symbolAdds;

			foreach (Module module in modules)
			{
				if (module.TransferDisabled)
				{
					continue;
				}

				foreach (Symbol symbol in module.Symbols)
				{
					if (symbol.IsBaseSymbol && symbol.Type == sType)
					{
						numberOfMedia = numberOfMedia + symbol.NumberOfMedia;
						sSymbolAdds = bMaster ? symbol.MasterAddress : symbol.SlaveAddress;
						if (sSymbolAdds.Length != 0 && int.TryParse(sSymbolAdds, out symbolAdds))
						{
							if (symbolAdds < firstAddress)
							{
								firstAddress = symbolAdds;
							}
							symbolAdds += symbol.NumberOfMedia;
							if (symbolAdds > nextAddress)
							{
								nextAddress = symbolAdds;
							}
						}
					}
				}
			}
		}

		#endregion Symbol Renaming

		/// <summary>
		/// True only for a station that has a program and at least one enabled array.
		/// </summary>
		public bool HasDataTransferArrays(int stationID)
		{
			Station station = FindStationID(stationID);
			if (station == null)
			{
				Program.Bug();
				return false;
			}

			if (!station.HasProgram || station.DataTransfers == null)
			{
				return false;
			}

			for (int ixModule = 0; ixModule < station.DataTransfers.Count; ixModule++)
			{
				Module module = station.DataTransfers[ixModule];
				if (module.TransferDisabled)
				{
					continue;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Sums the media of enabled arrays by type, using the first symbol as the base; types
		/// other than F and R are ignored. Returns false only for an unknown station.
		/// </summary>
		public bool GetDataTransferCounts(int stationID, out int numberOfFlags, out int numberOfRegisters)
		{
			numberOfFlags = 0;
			numberOfRegisters = 0;
			Station station = FindStationID(stationID);
			if (station == null)
			{
				return false;
			}

			if (station.DataTransfers != null)
			{
				foreach (Module module in station.DataTransfers)
				{
					if (module.TransferDisabled || module.Symbols == null || module.Symbols.Count <= 0)
					{
						continue ;
					}

					Symbol baseSymbol = module.Symbols[0];
					
					if (baseSymbol.Type == "F")
					{
						numberOfFlags += baseSymbol.NumberOfMedia;
					}
					else if (baseSymbol.Type == "R")
					{
						numberOfRegisters += baseSymbol.NumberOfMedia;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Returns the highest station address, compared as a 32-bit number, or a fixed default
		/// when the highest value found stays 0.
		/// </summary>
		public string GetLastIPAddress()
		{
			uint lastAddressVal = 0;
			uint stnAddressVal;
			foreach (Station station in Stations)
			{
				Utils.StrToIPAdds(station.Address, out stnAddressVal);
				if (stnAddressVal > lastAddressVal)
				{
					lastAddressVal = stnAddressVal;
				}
			}

			if (lastAddressVal == 0)
			{
				Utils.StrToIPAdds("192.168.10.100", out lastAddressVal);
			}

			return Utils.IPAddsToStr(lastAddressVal);

		}

		/// <summary>
		/// Scans a hardware settings file from the [MediaAssignment] header onward and stops at the
		/// FLast= line. Any value not found stays -1. Returns false only when the file cannot be
		/// opened or read, or a line throws. Keys must start the line, so indented lines are not
		/// recognised.
		/// </summary>
		public bool ReadDynamicAddressRanges(string sHWPath, out int RFirst, out int RLast, out int FFirst, out int FLast, out int VFFirst, out int VFLast)
		{
			RFirst = -1;
			RLast = -1;
			FFirst = -1;
			FLast = -1;
			VFFirst = -1;
			VFLast = -1;

			try
			{
				bool bInSection = false;
				bool bHasVolFlags = false;
				using (StreamReader sr = new StreamReader(sHWPath, Encoding.Default))
				{
					for (string sLine = sr.ReadLine(); sLine != null; sLine = sr.ReadLine())
					{
						// Once inside the section, later sections are scanned too, because only
						// the FLast= line ends the scan.
						if (sLine.StartsWith(@"[MediaAssignment]"))
						{
							bInSection = true;
						}
						else if (!bInSection)
						{
							continue;
						}
						else if (sLine.StartsWith("RFirst="))
						{
							int tempval;
							if (int.TryParse(sLine.Substring(7), out tempval))
							{
								RFirst = tempval;
							}
						}
						else if (sLine.StartsWith("RLast="))
						{
							int tempval;
							if (int.TryParse(sLine.Substring(6), out tempval))
							{
								RLast = tempval;
							}
						}
						else if (sLine.StartsWith("HasVolFlags="))
						{
							// Only the character after "=" is checked. An empty value throws, and
							// the catch turns that into a false result with the values found so
							// far kept.
							bHasVolFlags = (sLine[12] == '1');
						}
						else
						{
							int tempval;
							// VFFirst and VFLast are honoured only after HasVolFlags=1 has been
							// seen earlier in the file; otherwise those lines match no key and are
							// ignored.
							if (bHasVolFlags)
							{
								if (sLine.StartsWith("VFFirst="))
								{
									if (!int.TryParse(sLine.Substring(8), out tempval))
									{
										continue;
									}
									VFFirst = tempval;
									continue;
								}
								if (sLine.StartsWith("VFLast="))
								{
									if (!int.TryParse(sLine.Substring(7), out tempval))
									{
										continue;
									}
									VFLast = tempval;
									continue;
								}
							}

							if (sLine.StartsWith("FFirst="))
							{
								if (int.TryParse(sLine.Substring(7), out tempval))
								{
									FFirst = tempval;
								}
							}
							else if (sLine.StartsWith("FLast="))
							{
								// FLast ends the scan even when its value cannot be parsed, so
								// keys after it are never read.
								if (!int.TryParse(sLine.Substring(6), out tempval))
								{
									break;
								}
								FLast = tempval;
								break;
							}
						}
					}
				}

				return true;
			}
			catch (Exception)
			{
			}

			return false;
		}

		#region Network Validation

		/// <summary>
		/// Attached to each validation message to point at the station, module and symbol involved.
		/// Module and symbol are null for station-level errors, and the diagnostic overlap passes a
		/// null symbol.
		/// </summary>
		public class ErrorInfo
		{
			public Station Station;
			public Module Module;
			public Symbol Symbol;

			public ErrorInfo(Station station, Module module, Symbol symbol)
			{
				Station = station;
				Module = module;
				Symbol = symbol;
			}
		}

		/// <summary>
		/// Clears the invalid-name flags and the duplicate set, then runs each check in turn. The
		/// result is true only when the list holds no messages at all, including any it held before
		/// the call. The Manager overlap checks are skipped until ReadMasterConfiguratorFile has
		/// filled MasterStation.
		/// </summary>
		public bool ValidateNetwork(MessageList messages)
		{
			bMasterSymbolInvalid = false;
			bSlaveSymbolInvalid = false;
			if (duplicateSymbols != null)
			{
				duplicateSymbols.Clear();
			}

			CheckMasterOverlapDiagFlags(messages);

			CheckAddressCollisions(messages);

			CheckMasterDynamicAddressCollisions(messages);

			CheckIPAddresses(messages);

			CheckMasterSymbols(messages);

			CheckSlaveSymbols(messages);

			CheckForDuplicateIDs(messages);

			return messages.Count == 0;
		}

		/// <summary>
		/// Reflects the last ValidateNetwork run. Keys are the names of the first symbol in each
		/// reported pair and are compared case-sensitively.
		/// </summary>
		public bool IsDuplicateSymbol(string sSymbolName)
		{
			if (duplicateSymbols == null)
			{
				return false;
			}
			return duplicateSymbols.ContainsKey(sSymbolName);
		}

		/// <summary>
		/// Walks every enabled base symbol of every station, hardware modules before arrays. For
		/// each one with a numeric Manager address, it runs the checks against the master's own
		/// I/O, the diagnostic flags and all later ranges. Each pair of ranges is compared once,
		/// because the range check only looks forward.
		/// </summary>
		private void CheckAddressCollisions(MessageList messages)
		{
			for (int ixStn1 = 0; ixStn1 < Stations.Count; ixStn1++)
			{
				Station station1 = Stations[ixStn1];
				int moduleCount = station1.GetModuleCount();
				int transferRate = 0;
				int transferRate2 = 0;
				bool bMixedTransferRates = false;
				for (int ixMod1 = 0; ixMod1 < moduleCount; ixMod1++)
				{
					Module module1 = station1.GetModule(ixMod1);
					if (module1 == null)
					{
						Program.Bug();
						return;
					}

					if (module1.TransferDisabled)
					{
						continue;
					}
					for (int ixSym1 = 0; ixSym1 < module1.Symbols.Count; ixSym1++)
					{
						Symbol baseSymbol1 = module1.Symbols[ixSym1];
						if (!baseSymbol1.IsBaseSymbol)
						{
							continue;
						}
						// Two transfer rates are tolerated per station. The first base whose rate
						// differs from both recorded ones raises ER_0015, and only once per
						// station. Example: rates 100, 200, 100, 50 report at the 50.
						if (transferRate == 0)
						{
							transferRate = baseSymbol1.TransferRate;
						}
						else if (transferRate2 == 0 && transferRate != baseSymbol1.TransferRate)
						{
							transferRate2 = baseSymbol1.TransferRate;
						}

						if (transferRate != baseSymbol1.TransferRate && transferRate2 != 0 && transferRate2 != baseSymbol1.TransferRate)
						{
							if (!bMixedTransferRates)
							{
								ErrorInfo errorInfo = new ErrorInfo(station1, module1, baseSymbol1);
								string sProject = station1.StationName;
								string sMsg = "RIO has more than two different transfer rates";
								messages.AddMessage("ER_0015", sProject, errorInfo, sMsg, MessageContext.None);
							}
							bMixedTransferRates = true;
						}

						// Partially valid range?
						int symbolAdds;
						// The rate check above runs even for non-numeric addresses; only the
						// overlap checks need a number.
						if (!int.TryParse(baseSymbol1.MasterAddress, out symbolAdds))
						{
							// Ignore invalid addresses here, they are reported by the symbol checks
							continue;
						}

						CheckOverlapMasterIO(station1, module1, baseSymbol1, messages);

						int diagFlagsAdds;
						// The diagnostic check applies only to flag ranges and only when a numeric
						// diagnostic address is set.
						if (baseSymbol1.Type == "F" && int.TryParse(sDiagFlagAdds, out diagFlagsAdds))
						{
							CheckOverlapDiagFlags(station1, module1, baseSymbol1, messages);
						}

						CheckOverlapForRange(true,  ixStn1, ixMod1, ixSym1, messages);
						// Manager-side ranges are compared across stations, while RIO-side ranges
						// are compared only within the same station.
						CheckOverlapForRange(false, ixStn1, ixMod1, ixSym1, messages);
					}
				}
			}
		}

		/// <summary>
		/// Compares the master's own flag media mapping ranges, its RIO-side addresses taken from
		/// its device file, with the diagnostic flag block. It is skipped until
		/// ReadMasterConfiguratorFile has run, or when no diagnostic address is set.
		/// </summary>
		protected void CheckMasterOverlapDiagFlags(MessageList messages)
		{
			if (MasterStation == null)
			{
				// We haven't read the master's dev config file
				return;
			}

			int flagsAdds;
			if(!int.TryParse(sDiagFlagAdds, out flagsAdds))
			{
				return;
			}

			foreach(Module module in MasterStation.Modules)
			{
				foreach(Symbol symbol in module.Symbols)
				{
					int mediaIOAdds;
					if(symbol.IsBaseSymbol && (symbol.Type == "F") && int.TryParse(symbol.SlaveAddress, out mediaIOAdds))
					{
						// Ranges are inclusive, so 8 flags at 100 cover 100 to 107.
						int mediaIOAdds2 = mediaIOAdds + symbol.NumberOfMedia - 1;
						int flagsAdds2 = flagsAdds;
						int flagsAdds3 = flagsAdds2 + DiagFlagCount - 1;

						if(!isOverlapped(mediaIOAdds, mediaIOAdds2, flagsAdds2, flagsAdds3))
						{
							continue;
						}

						string sSlotDesc = GetSlotDesc(module);
						ErrorInfo errorInfo = new ErrorInfo(MasterStation, module, symbol);
						string sMsg1 = string.Format("{0}, {1}, {2} {3}[{4}]", MasterStation.StationName, sSlotDesc, symbol.Type, symbol.SlaveAddress, symbol.NumberOfMedia);
						string sMsg2 = "Manager's media mapping address overlaps Diagnostic Flags";
						messages.AddMessage("ER_0013", sMsg1, errorInfo, sMsg2, MessageContext.None);
					}
				}
			}
		}

		/// <summary>
		/// Compares one RIO range's Manager address with every base range in the master's own
		/// device configuration, hardware modules and arrays alike, and reports each overlap as a
		/// pair.
		/// </summary>
		protected void CheckOverlapMasterIO(Station station, Module module, Symbol baseSymbol, MessageList messages)
		{
			if (MasterStation == null)
			{
				// We haven't read the master's dev config file
				return;
			}

			int mediaIOAdds;
			if (!int.TryParse(baseSymbol.MasterAddress, out mediaIOAdds))
			{
				return;
			}

			int mediaIOAdds2 = mediaIOAdds + baseSymbol.NumberOfMedia - 1;

			// Try and detect Master media mapping range overlaps with this I/O
			foreach (Module masterModule in MasterStation.Modules)
			{
				foreach (Symbol masterBaseSymbol in masterModule.Symbols)
				{
					int masterAdds;
					if(masterBaseSymbol.IsBaseSymbol && int.TryParse(masterBaseSymbol.SlaveAddress, out masterAdds))
					{
						int masterAdds2 = masterAdds + masterBaseSymbol.NumberOfMedia - 1;
						if (isOverlapped(mediaIOAdds, mediaIOAdds2, masterAdds, masterAdds2))
						{
							MasterAddressOverlap(masterModule, masterBaseSymbol, station, module, baseSymbol, messages);
						}
					}
				}
			}
			if(MasterStation.DataTransfers != null)
			{
				foreach (Module masterModule in	MasterStation.DataTransfers)
				{
					foreach (Symbol masterBaseSymbol in masterModule.Symbols)
					{
						int masterAdds;
						if (masterBaseSymbol.IsBaseSymbol && int.TryParse(masterBaseSymbol.SlaveAddress, out masterAdds))
						{
							int masterAdds2 = masterAdds + masterBaseSymbol.NumberOfMedia - 1;
							if (isOverlapped(mediaIOAdds, mediaIOAdds2, masterAdds, masterAdds2))
							{
								MasterAddressOverlap(masterModule, masterBaseSymbol, station, module, baseSymbol, messages);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Adds one message for each side, each naming the other range, so both ends of the
		/// conflict appear in the list.
		/// </summary>
		protected void MasterAddressOverlap(Module masterModule, Symbol masterBaseSymbol, Station rioStation, Module rioModule, Symbol rioBaseSymbol, MessageList messages)
		{
			string sMasterAdds = masterBaseSymbol.SlaveAddress;
			string sRioAdds = rioBaseSymbol.MasterAddress;

			string sMasterSlotDesc = GetSlotDesc(masterModule);
			string sRioSlotDesc = GetSlotDesc(rioModule);

			// Manager error
			ErrorInfo errorInfo1 = new ErrorInfo(MasterStation, masterModule, masterBaseSymbol);
			string msg1 = string.Format("{0}, {1}, {2} {3}[{4}]", MasterStation.StationName, sMasterSlotDesc, masterBaseSymbol.Type, sMasterAdds, masterBaseSymbol.NumberOfMedia);

			// RIO error
			ErrorInfo errorInfo2 = new ErrorInfo(rioStation, rioModule, rioBaseSymbol);
			string msg2 = string.Format("{0}, {1}, {2} {3}[{4}]", rioStation.StationName, sRioSlotDesc, rioBaseSymbol.Type, sRioAdds, rioBaseSymbol.NumberOfMedia);

			string text1 = "Manager and RIO addresses overlap";
			string text2 = "RIO and Manager addresses overlap";
			string sVTLMessage1 = text1 + ": " + msg2;
			string sVTLMessage2 = text2 + ": " + msg1;

			messages.AddMessage("ER_0011", msg1, errorInfo1, sVTLMessage1, MessageContext.None);
			messages.AddMessage("ER_0012", msg2, errorInfo2, sVTLMessage2, MessageContext.None);
		}

		/// <summary>
		/// Example: diagnostic flags at 1000 with a count of 16 cover 1000 to 1015, so a range F
		/// 1010 with 8 media, covering 1010 to 1017, is reported.
		/// </summary>
		protected void CheckOverlapDiagFlags(Station station, Module module, Symbol baseSymbol, MessageList messages)
		{
			int flagsAdds;
			if(!int.TryParse(sDiagFlagAdds, out flagsAdds))
			{
				return ;
			}

			int mediaIOAdds;
			if (!int.TryParse(baseSymbol.MasterAddress, out mediaIOAdds))
			{
				return;
			}

			// Check overlap for Diag Flag with master Media I/O
			int mediaIOAdds2 = mediaIOAdds + baseSymbol.NumberOfMedia - 1;
			int flagsAdds2 = flagsAdds;
			int flagsAdds3 = flagsAdds2 + DiagFlagCount - 1;

			if (isOverlapped(mediaIOAdds, mediaIOAdds2, flagsAdds2, flagsAdds3))
			{
				string sMsg1 = "Conflict with Manager's Diagnostic Flag address";
				string sMsg2 = string.Format("{0}, {1}", station.StationName, GetSlotDesc(module));
				ErrorInfo errorInfo = new ErrorInfo(station, module, null);
				messages.AddMessage("ER_0001", sMsg2, errorInfo, sMsg1, MessageContext.None);
			}
		}

		/// <summary>
		/// Compares one base range with later ranges of the same type: first the rest of its
		/// module, then later modules of the same station, and, when bMaster is set, later stations
		/// too. A null module from GetModule stops the whole check for this range.
		/// </summary>
		protected void CheckOverlapForRange(bool bMaster, int ixStn1, int ixMod1, int ixSym1, MessageList messages)
		{
			Station station1 = Stations[ixStn1];
			Module module1 = station1.GetModule(ixMod1);
			if (module1 == null)
			{
				Program.Bug();
				return;
			}

			Symbol baseSymbol1 = module1.Symbols[ixSym1];
			if (!baseSymbol1.IsBaseSymbol)
			{
				Program.Bug();	// Caller bug
				return;
			}

			string symbolAdds = bMaster ? baseSymbol1.MasterAddress : baseSymbol1.SlaveAddress;
			int addr1;
			if (!int.TryParse(symbolAdds, out addr1))
			{
				return;	// Invalid range
			}
			int addr2 = addr1 + baseSymbol1.NumberOfMedia - 1;

			// check media of same module
			for (int ixSym2 = ixSym1 + 1; ixSym2 < module1.Symbols.Count; ixSym2++)
			{
				Symbol baseSymbol2 = module1.Symbols[ixSym2];
				// Only same-type ranges are compared, so a flag range and a register range at the
				// same numbers do not conflict here.
				if (!baseSymbol2.IsBaseSymbol || baseSymbol1.Type != baseSymbol2.Type)
				{
					continue;
				}

				symbolAdds = bMaster ? baseSymbol2.MasterAddress : baseSymbol2.SlaveAddress;
				int addr3;
				if (!int.TryParse(symbolAdds, out addr3))
				{
					continue;
				}
				int addr4 = addr3 + baseSymbol2.NumberOfMedia - 1;
				if (isOverlapped(addr1, addr2, addr3, addr4))
				{
					AddressOverlap2(bMaster, station1, module1, baseSymbol1, station1, module1, baseSymbol2, messages);
				}
			}

			// check media of remaining modules on same station
			int numberOfModules = station1.GetModuleCount();
			for (int ixMod2 = ixMod1 + 1; ixMod2 < numberOfModules; ixMod2++)
			{
				Module module2 = station1.GetModule(ixMod2);
				if (module2 == null)
				{
					// spare extension bays
					Program.Bug();
					return;
				}

				// Disabled modules are skipped as partners; the caller has already skipped
				// disabled modules as the first range.
				if (module2.TransferDisabled)
				{
					continue ;
				}
				for (int ixSym2 = 0; ixSym2 < module2.Symbols.Count; ixSym2++)
				{
					Symbol baseSymbol2 = module2.Symbols[ixSym2];
					if (!baseSymbol2.IsBaseSymbol || baseSymbol1.Type != baseSymbol2.Type)
					{
						continue;
					}

					symbolAdds = bMaster ? baseSymbol2.MasterAddress : baseSymbol2.SlaveAddress;
					int addr3;
					if (!int.TryParse(symbolAdds, out addr3))
					{
						continue;
					}
					int addr4 = addr3 + baseSymbol2.NumberOfMedia - 1;
					if (isOverlapped(addr1, addr2, addr3, addr4))
					{
						AddressOverlap2(bMaster, station1, module1, baseSymbol1, station1, module2, baseSymbol2, messages);
					}
				}
			}

			if (bMaster)
			{
				// check media of subsequent stations
				for (int ixStn2 = ixStn1+1; ixStn2 < Stations.Count; ixStn2++)
				{
					Station station2 = Stations[ixStn2];
					numberOfModules = station2.GetModuleCount();
					for (int ixMod2 = 0; ixMod2 < numberOfModules; ixMod2++)
					{
						Module module2 = station2.GetModule(ixMod2);
						if (module2 == null)
						{
							Program.Bug();
							return ;
						}
						if(module2.TransferDisabled)
						{
							continue;
						}
						for (int ixSym2 = 0; ixSym2 < module2.Symbols.Count; ixSym2++)
						{
							Symbol baseSymbol2 = module2.Symbols[ixSym2];
							if (!baseSymbol2.IsBaseSymbol || baseSymbol1.Type != baseSymbol2.Type)
							{
								continue;
							}

							symbolAdds = bMaster ? baseSymbol2.MasterAddress : baseSymbol2.SlaveAddress;
							int addr3;
							if (!int.TryParse(symbolAdds, out addr3))
							{
								continue;
							}
							int addr4 = addr3 + baseSymbol2.NumberOfMedia - 1;
							if (isOverlapped(addr1, addr2, addr3, addr4))
							{
								AddressOverlap2(bMaster, station1, module1, baseSymbol1, station2, module2, baseSymbol2, messages);
							}
						}
					}
				}
            }
		}

		/// <summary>
		/// An inclusive range test that returns false when the first range has a negative bound.
		/// Callers pass unset dynamic ranges (-1) first, so those are ignored. Example: 10..20
		/// against 15..30 matches the second test, and 10..20 against 5..25 matches the third.
		/// </summary>
		protected bool isOverlapped(int firstAdds1, int lastAdds1, int firstAdds2, int lastAdds2)
		{
			if(firstAdds1 < 0 || lastAdds1 < 0)
			{
				return false;  // not set Master symbol address
			}

			if (lastAdds2 >= firstAdds1 && lastAdds2 <= lastAdds1)
			{
				return true;
			}
			if (firstAdds2 >= firstAdds1 && firstAdds2 <= lastAdds1)
			{
				return true;
			}
			if(firstAdds2 <= firstAdds1 && lastAdds2 >= lastAdds1)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Slot -1 marks a data transfer array, which gets a text label instead of a slot number.
		/// </summary>
		public string GetSlotDesc(Module module)
		{
			// For error message
			if (module == null)
			{
				return "";
			}
			if (module.SlotNumber == -1)
			{
				return "Data Transfer Array";
			}
			return "Slot " + module.SlotNumber;
		}

		/// <summary>
		/// Uses ER_0002 for Manager-side and ER_0003 for RIO-side overlaps, with one message per
		/// side, each naming the other range.
		/// </summary>
		protected void AddressOverlap2(bool bMaster, Station station1, Module module1, Symbol baseSymbol1, Station station2, Module module2, Symbol baseSymbol2, MessageList messages)
		{
			// For error message
			string sAddress1 = bMaster ? baseSymbol1.MasterAddress : baseSymbol1.SlaveAddress;
			string sAddress2 = bMaster ? baseSymbol2.MasterAddress : baseSymbol2.SlaveAddress;

			string slotDesc1 = GetSlotDesc(module1);
			string slotDesc2 = GetSlotDesc(module2);

			ErrorInfo errorInfo1 = new ErrorInfo(station1, module1, baseSymbol1);
			string msg1 = string.Format("{0}, {1}, {2} {3}[{4}]", station1.StationName, slotDesc1, baseSymbol1.Type, sAddress1, baseSymbol1.NumberOfMedia);
			string sMightBePart1 = bMaster ? "Manager addresses overlap" : "RIO addresses overlap";

			ErrorInfo errorInfo2 = new ErrorInfo(station2, module2, baseSymbol2);
			string msg2 = string.Format("{0}, {1}, {2} {3}[{4}]", station2.StationName, slotDesc2, baseSymbol2.Type, sAddress2, baseSymbol2.NumberOfMedia);

			string sMsg1 = sMightBePart1 + ": " + msg2;
			string sMsg2 = sMightBePart1 + ": " + msg1;
			string messageId = bMaster ? "ER_0002" : "ER_0003";

			messages.AddMessage(messageId, msg1, errorInfo1, sMsg1, MessageContext.None);
			messages.AddMessage(messageId, msg2, errorInfo2, sMsg2, MessageContext.None);
		}

		/// <summary>
		/// Reads the Manager's dynamic ranges from HWPath and, for stations with a program, the
		/// station's own ranges from the .5hw file next to its project. Reports at most one
		/// collision per module on each side, stopping at the first hit. A Manager file that cannot
		/// be read skips the whole check.
		/// </summary>
		private void CheckMasterDynamicAddressCollisions(MessageList messages)
		{
			int RFirst, RLast, FFirst, FLast, VFFirst, VFLast;
			if (!ReadDynamicAddressRanges(HWPath, out RFirst, out RLast, out FFirst, out FLast, out VFFirst, out VFLast))
			{
				return;
			}

			foreach (Station station in Stations)
			{
				bool bLoadedStationRange = false;
				int StnRFirst = -1;
				int StnRLast = -1;
				int StnFFirst = -1;
				int StnFLast = -1;
				int StnVFFirst = -1;
				int StnVFLast = -1;
				if (station.HasProgram)
				{
					string sStnHWPath = Path.ChangeExtension(station.FilePath, ".5hw");

					if (ReadDynamicAddressRanges(sStnHWPath, out StnRFirst, out StnRLast, out StnFFirst, out StnFLast, out StnVFFirst, out StnVFLast))
					{
						// A station's own ranges are used only when its RFirst was found; flag
						// ranges alone do not enable the RIO-side check.
						if (StnRFirst >= 0)
						{
							bLoadedStationRange = true;
						}
					}
				}

				int nModules = station.GetModuleCount();
				for (int ixModule = 0; ixModule < nModules; ixModule++)
				{
					Module module = station.GetModule(ixModule);
					if (module == null)
					{
						Program.Bug();
						return;
					}
					if (module.TransferDisabled)
					{
						continue;
					}

					foreach (Symbol symbol in module.Symbols)
					{
						if (!symbol.IsBaseSymbol)
						{
							continue;
						}

						int iVal;
						if (!int.TryParse(symbol.MasterAddress, out iVal))
						{
							continue;
						}
						int iVal2 = iVal + symbol.NumberOfMedia - 1;

						string sMsg = null;
						// A register range that does not overlap moves on to the next symbol; a
						// flag range is tested against both the normal and the volatile range.
						if (symbol.Type == "R")
						{
							if (!isOverlapped(RFirst, RLast, iVal, iVal2))
							{
								continue;
							}
							sMsg = string.Format("Register address overlaps Manager's dynamic address range (R {0}..{1}), see {2} Build Options", RFirst, RLast, NetworkName);
							DynRangeError(station, module, symbol, sMsg, messages);
							break;
						}
						else if (symbol.Type == "F")
						{
							if (isOverlapped(FFirst, FLast, iVal, iVal2))
							{
								sMsg = string.Format("Flag address overlaps Manager's dynamic address range (F {0}..{1}), see {2} Build Options", FFirst, FLast, NetworkName);
								DynRangeError(station, module, symbol, sMsg, messages);
								break;
							}

							if (isOverlapped(VFFirst, VFLast, iVal, iVal2))
							{
								sMsg = string.Format("Flag address overlaps Manager's Volatile Flag dynamic address range (F VOL {0}..{1}), see {2} Build Options", VFFirst, VFLast, NetworkName);
								DynRangeError(station, module, symbol, sMsg, messages);
								break;
							}
						}
					}

					if (bLoadedStationRange)
					{
						foreach (Symbol symbol in module.Symbols)
						{
							if (!symbol.IsBaseSymbol)
							{
								continue;
							}

							int iVal;
							if (!int.TryParse(symbol.SlaveAddress, out iVal))
							{
								continue;
							}
							int iVal2 = iVal + symbol.NumberOfMedia - 1;

							string sMsg = null;
							if (symbol.Type == "R")
							{
								if (!isOverlapped(StnRFirst, StnRLast, iVal, iVal2))
								{
									continue;
								}
								sMsg = string.Format("Register address overlaps RIO's dynamic address range (R {0}..{1}), see {2} Build Options", StnRFirst, StnRLast, station.StationName);
								DynRangeError(station, module, symbol, sMsg, messages);
								break;
							}
							else if (symbol.Type == "F")
							{
								if (isOverlapped(StnFFirst, StnFLast, iVal, iVal2))
								{
									sMsg = string.Format("Flag address overlaps RIO's dynamic address range (F {0}..{1}), see {2} Build Options", StnFFirst, StnFLast, station.StationName);
									DynRangeError(station, module, symbol, sMsg, messages);
									break;
								}

								if (isOverlapped(StnVFFirst, StnVFLast, iVal, iVal2))
								{
									sMsg = string.Format("Flag address overlaps RIO's Volatile Flag dynamic address range (F VOL {0}..{1}), see {2} Build Options", StnVFFirst, StnVFLast, station.StationName);
									DynRangeError(station, module, symbol, sMsg, messages);
									break;
								}
							}
						}
					}
				}
			}
		}

		protected void DynRangeError(Station station, Module module, Symbol symbol, string sMsg, MessageList messages)
		{
			ErrorInfo errinfo = new ErrorInfo(station, module, symbol);
			string sProject = station.StationName + ", " + GetSlotDesc(module);
			messages.AddMessage("ER_0006", sProject, errinfo, sMsg, MessageContext.None);
		}

		/// <summary>
		/// Both are created the first time CheckExpression runs and reused for every later
		/// expression.
		/// </summary>
		private ElveRo.PG5.Build.Scanner m_scanner;
		private ElveRo.PG5.Build.ExpressionEvaluator m_expEval;

		/// <summary>
		/// Accepts an address expression only if it evaluates without error, in byte units, and
		/// uses up the whole string. Trailing text after a valid expression makes it fail.
		/// </summary>
		public bool CheckExpression(string s)
		{
			// Build check expressions, allow, constants, *, +, -, /, stsp[], all else, errors

			if (this.m_scanner == null)
			{
				this.m_scanner = new ElveRo.PG5.Build.Scanner();
				this.m_expEval = new ElveRo.PG5.Build.ExpressionEvaluator();
			}

			this.m_scanner.StartStringScan(s);

			int iVal;
			DataType dataType;
			DataUnits dataUnits;
			bool bConstExp;

			BuildError err = this.m_expEval.Evaluate(this.m_scanner, null, ExpressionEvaluator.ControlFlag.READ, out iVal, out dataType, out dataUnits, out bConstExp);
			if (err != BuildError.NONE || dataUnits != DataUnits.SYS_UNITS_BYTE || m_scanner.NextToken() != ScannerToken.EOF)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// For base symbols, only the address is validated, as a plain number or an accepted
		/// expression. For media, the Manager name is validated, then the same name, ignoring case,
		/// is searched for among later media of the module, later modules of the station and all
		/// later stations. Disabled modules are skipped on both sides of each comparison.
		/// </summary>
		protected void CheckMasterSymbols(MessageList messages)
		{
			for (int ixStn1 = 0; ixStn1 < Stations.Count; ixStn1++)
			{
				Station station = Stations[ixStn1];
				int moduleCount = station.GetModuleCount();
				for (int ixMod1 = 0; ixMod1 < moduleCount; ixMod1++)
				{
					Module module = station.GetModule(ixMod1);
					if (module == null)
					{
						Program.Bug();
						return;
					}

					if (module.TransferDisabled)
					{
						continue;
					}
					for (int ixSym1 = 0; ixSym1 < module.Symbols.Count; ixSym1++)
					{
						Symbol baseSymbol = module.Symbols[ixSym1];
						if (baseSymbol.IsBaseSymbol)
						{
							if (!string.IsNullOrEmpty(baseSymbol.MasterAddress))
							{
								bool bValid = false;
								// A leading digit tries a plain number first, so "12abc" fails
								// that test and then goes to the expression check.
								if (Char.IsDigit(baseSymbol.MasterAddress[0]))
								{
									int addrVal;
									bValid = int.TryParse(baseSymbol.MasterAddress, out addrVal);
								}

								if (!bValid)
								{
									bValid = CheckExpression(baseSymbol.MasterAddress);
								}

								if (!bValid)
								{
									ErrorInfo errinfo = new ErrorInfo(station, module, baseSymbol);
									string sProject = string.Format("{0}, {1}", station.StationName, GetSlotDesc(module));
									string sMsg = string.Format("Invalid Manager base address : '{0}'", baseSymbol.MasterAddress);
									messages.AddMessage("ER_0014", sProject, errinfo, sMsg, MessageContext.None);
								}
							}
							// Base symbol names are checked neither for validity nor for
							// duplicates.
							continue;
						}

						string sSymbolName = baseSymbol.MasterName;
						if (string.IsNullOrEmpty(sSymbolName))
						{
							continue;
						}

						string sSymbolError = CheckSymbolValid(sSymbolName);
						if (sSymbolError != null)
						{
							bMasterSymbolInvalid = true;
							string sProject = string.Format("{0}, {1}", station.StationName, GetSlotDesc(module));
							string sMsg = string.Format("Invalid Manager symbol name, {0} : '{1}'", sSymbolError, sSymbolName);
							ErrorInfo errinfo = new ErrorInfo(station, module, baseSymbol);
							messages.AddMessage("ER_0004", sProject, errinfo, sMsg, MessageContext.None);
							// A name that is invalid is not also checked for duplicates.
							continue;
						}

						// Check for duplicate symbol names

						// check symbols on same module
						for (int ixSym2 = ixSym1 + 1; ixSym2 < module.Symbols.Count; ixSym2++)
						{
							Symbol symbol2 = module.Symbols[ixSym2];
							if (symbol2.IsBaseSymbol)
							{
								continue;
							}

							if (string.IsNullOrEmpty(symbol2.MasterName))
							{
								continue;
							}

							if (0 == String.Compare(sSymbolName, symbol2.MasterName, true))
							{
								DuplicateSymbol(true, station, module, baseSymbol, station, module, symbol2, messages);
							}
						}

						// check symbols on this station
						int numberOfModules = station.GetModuleCount();
						for (int ixMod2 = ixMod1 + 1; ixMod2 < numberOfModules; ixMod2++)
						{
							Module module1 = station.GetModule(ixMod2);
							if (module1 == null)
							{
								Program.Bug();
								return;
							}

							if (module1.TransferDisabled)
							{
								continue;
							}
							for (int ixSym2 = 0; ixSym2 < module1.Symbols.Count; ixSym2++)
							{
								Symbol symbol2 = module1.Symbols[ixSym2];
								if (symbol2.IsBaseSymbol)
								{
									continue;
								}

								if (string.IsNullOrEmpty(symbol2.MasterName))
								{
									continue;
								}

								if (0 == String.Compare(sSymbolName, symbol2.MasterName, true))
								{
									DuplicateSymbol(true, station, module, baseSymbol, station, module1, symbol2, messages);
								}
							}
						}

						// check symbols on remaining stations
						for (int ixStn2 = ixStn1 + 1; ixStn2 < Stations.Count; ixStn2++)
						{
							Station station2 = Stations[ixStn2];
							numberOfModules = station2.GetModuleCount();
							for (int ixMod2 = 0; ixMod2 < numberOfModules; ixMod2++)
							{
								Module module1 = station2.GetModule(ixMod2);
								if (module1 == null)
								{
									Program.Bug();
									return;
								}
								if (module1.TransferDisabled)
								{
									continue;
								}
								for (int ixSym2 = 0; ixSym2 < module1.Symbols.Count; ixSym2++)
								{
									Symbol symbol2 = module1.Symbols[ixSym2];
									if (symbol2.IsBaseSymbol)
									{
										continue;
									}

									if (string.IsNullOrEmpty(symbol2.MasterName))
									{
										continue;
									}

									if (0 == String.Compare(sSymbolName, symbol2.MasterName, true))
									{
										DuplicateSymbol(true, station, module, baseSymbol, station2, module1, symbol2, messages);
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// The first symbol's message is added only the first time its name is reported. With the
		/// name X on symbols A, B and C, the pairs A-B, A-C and B-C give messages for A, B, C and C
		/// again, because the B-C pair still reports its second symbol.
		/// </summary>
		protected void DuplicateSymbol(bool bMaster, Station station1, Module module1, Symbol symbol1, Station station2, Module module2, Symbol symbol2, MessageList messages)
		{
			string sSymbolName = bMaster ? symbol1.MasterName : symbol1.SlaveName;
			string sSymbolName2 = bMaster ? symbol2.MasterName : symbol2.SlaveName;

			bool bShowRemoteSymbol = false;
			if(duplicateSymbols == null)
			{
				duplicateSymbols = new Hashtable();
			}

			if(!duplicateSymbols.ContainsKey(sSymbolName))
			{
				duplicateSymbols.Add(sSymbolName, null);
				bShowRemoteSymbol = true;
			}

			string sMsg1 = bMaster ? "Duplicate Manager symbol name" : "Duplicate RIO symbol name";
			string text = "{0}, {1}, {2} {3}";

			string sSymbol1 = string.Format(text, station1.StationName, GetSlotDesc(module1), symbol1.Type, bMaster ? symbol1.MasterAddress : symbol1.SlaveAddress);
			string sSymbol2 = string.Format(text, station2.StationName, GetSlotDesc(module2), symbol2.Type, bMaster ? symbol2.MasterAddress : symbol2.SlaveAddress);

			if(bShowRemoteSymbol)
			{
				string sVTLMessage1 = sMsg1 + ": " + sSymbolName + " : " + sSymbol2;
				ErrorInfo errorInfo1 = new ErrorInfo(station1, module1, symbol1);
				messages.AddMessage("ER_0005", sSymbol1, errorInfo1, sVTLMessage1, MessageContext.None);
			}

			string sVTLMessage2 = sMsg1 + ": " + sSymbolName2 + " : "+ sSymbol1;

			ErrorInfo errorInfo2 = new ErrorInfo(station2, module2, symbol2);
			messages.AddMessage("ER_0005", sSymbol2, errorInfo2, sVTLMessage2, MessageContext.None);
		}

		/// <summary>
		/// For each station, a missing device file (file time 0) is reported and the other checks
		/// are skipped. Then an unparsable address is reported, then an address equal to the
		/// Manager's, then duplicates against later stations with both sides reported. A station
		/// address of 0 is never matched as a duplicate.
		/// </summary>
		private void CheckIPAddresses(MessageList messages)
		{
			string sMasterIPAddress = Utils.GetIPAddress(MasterPath);
			uint masterAddr = 0;
			Utils.StrToIPAdds(sMasterIPAddress, out masterAddr);

			DateTime noDevFile = DateTime.FromFileTime(0);
			for (int ixStn = 0; ixStn < Stations.Count; ixStn++)
			{
				Station station = Stations[ixStn];

				if(station.LanverexDevFileTime == noDevFile)
				{
					ErrorInfo errorInfo1 = new ErrorInfo(station, null, null);
					string sMissingDevFile = "Missing RIO device file: " + Path.ChangeExtension(station.FilePath, ".saiadev");
					messages.AddMessage("ER_0010", station.StationName, errorInfo1, sMissingDevFile, MessageContext.None);
					continue;
				}

				uint staAddr;
				if (!Utils.StrToIPAdds(station.Address, out staAddr))
				{
					// invalid IP address
					string sLabel = station.StationName;
					string sMsg = string.Format("Invalid or undefined IP address: {0}", station.Address);
					ErrorInfo errorInfo1 = new ErrorInfo(station, null, null);
					messages.AddMessage("ER_0007", sLabel, errorInfo1, sMsg, MessageContext.None);
					continue;
				}

				// The Manager comparison is skipped when either address is 0, which covers a
				// Manager project without a usable address.
				if(masterAddr != 0 && staAddr != 0 && masterAddr == staAddr)
				{
					string label = station.StationName;
					string msg = string.Format("RIO IP address is same as Manager's IP address: {0}", station.Address);
					ErrorInfo errinfo1 = new ErrorInfo(station, null, null);
					messages.AddMessage("ER_0016", label, errinfo1, msg, MessageContext.None);
				}

				// Check for IP address collisions
				for (int ixStn2 = ixStn + 1; ixStn2 < Stations.Count; ixStn2++)
				{
					Station station2 = Stations[ixStn2];
					if (object.ReferenceEquals(station, station2))
					{
						continue;
					}

					uint staAddr2;
					if (!Utils.StrToIPAdds(station2.Address, out staAddr2))
					{
						continue;
					}
					if (staAddr2 == 0)
					{
						continue;
					}

					if (staAddr == staAddr2)
					{
						string msg1 = string.Format("Duplicate IP address: {0}", station.Address);
						ErrorInfo errinfo1 = new ErrorInfo(station, null, null);
						messages.AddMessage("ER_0008", station.StationName, errinfo1, msg1, MessageContext.None);

						string msg2 = string.Format("Duplicate IP address: {0}", station2.Address);
						ErrorInfo errinfo2 = new ErrorInfo(station2, null, null);
						messages.AddMessage("ER_0008", station2.StationName, errinfo2, msg2, MessageContext.None);
					}
				}
			}
		}

		/// <summary>
		/// Only stations with a program are checked. Base addresses are validated only for arrays,
		/// since hardware base addresses come from the device file. Duplicate RIO names are
		/// searched only within the station, and here later symbols of any kind, base symbols
		/// included, are compared.
		/// </summary>
		protected void CheckSlaveSymbols(MessageList messages)
		{
			for (int ixStn1 = 0; ixStn1 < Stations.Count; ixStn1++)
			{
				Station station = Stations[ixStn1];
				if (!station.HasProgram)
				{
					continue;
				}

				int moduleCount = station.GetModuleCount();
				for (int ixMod1 = 0; ixMod1 < moduleCount; ixMod1++)
				{
					Module module = station.GetModule(ixMod1);
					if (module == null)
					{
						return;
					}

					if (module.TransferDisabled)
					{
						continue;
					}
					for (int ixSym1 = 0; ixSym1 < module.Symbols.Count; ixSym1++)
					{
						Symbol baseSymbol = module.Symbols[ixSym1];
						if (baseSymbol.IsBaseSymbol)
						{
							if (IsDataTransferID(module.ModuleID))
							{
								// Check DTA base address field
								if (!string.IsNullOrEmpty(baseSymbol.SlaveAddress))
								{
									bool bValid = false;
									if (Char.IsDigit(baseSymbol.SlaveAddress[0]))
									{
										int addrVal;
										bValid = int.TryParse(baseSymbol.SlaveAddress, out addrVal);
									}

									if (!bValid)
									{
										bValid = CheckExpression(baseSymbol.SlaveAddress);
									}

									if (!bValid)
									{
										ErrorInfo errinfo = new ErrorInfo(station, module, baseSymbol);
										string sProject = string.Format("{0}, {1}", station.StationName, GetSlotDesc(module));
										string sMsg = string.Format("Invalid RIO base address : '{0}'", baseSymbol.SlaveAddress);
										messages.AddMessage("ER_0014", sProject, errinfo, sMsg, MessageContext.None);
									}
								}
							}
							continue;
						}

						string sSymbolName = baseSymbol.SlaveName;
						if (string.IsNullOrEmpty(sSymbolName))
						{
							continue;
						}

						string sSymbolError = CheckSymbolValid(sSymbolName);
						if (sSymbolError != null)
						{
							bSlaveSymbolInvalid = true;
							// The location text shows the raw slot number, so an array appears
							// here as "Slot -1" rather than as its description.
							string sProject = string.Format("{0}, Slot {1}", station.StationName, module.SlotNumber);
							string sMsg = string.Format("Invalid RIO symbol name, {0} : '{1}'", sSymbolError , sSymbolName);
							ErrorInfo errinfo = new ErrorInfo(station, module, baseSymbol);
							messages.AddMessage("ER_0004", sProject, errinfo, sMsg, MessageContext.None);
							continue;
						}

						// Check for duplicate symbol names

						// check symbols on same module
						for (int ixSym2 = ixSym1 + 1; ixSym2 < module.Symbols.Count; ixSym2++)
						{
							Symbol symbol2 = module.Symbols[ixSym2];
							if(string.IsNullOrEmpty(symbol2.SlaveName))
							{
								continue;
							}

							if (0 == String.Compare(sSymbolName, symbol2.SlaveName, true))
							{
								DuplicateSymbol(false, station, module, baseSymbol, station, module, symbol2, messages);
							}
						}

						// check symbols on this station
						int numberOfModules = station.GetModuleCount();
						for (int ixMod2 = ixMod1 + 1; ixMod2 < numberOfModules; ixMod2++)
						{
							Module module1 = station.GetModule(ixMod2);
							if (module1 == null)
							{
								Program.Bug();
								return;
							}
							if (module1.TransferDisabled)
							{
								continue;
							}

							for (int ixSym2 = 0; ixSym2 < module1.Symbols.Count; ixSym2++)
							{
								Symbol symbol2 = module1.Symbols[ixSym2];
								if (string.IsNullOrEmpty(symbol2.SlaveName))
								{
									continue;
								}

								if (0 == String.Compare(sSymbolName, symbol2.SlaveName, true))
								{
									DuplicateSymbol(false, station, module, baseSymbol, station, module1, symbol2, messages);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns null for a valid name, otherwise a short reason that goes into the message text.
		/// Codes not listed in the switch give "unknown error".
		/// </summary>
		public static string CheckSymbolValid(string sSymbolName)
		{
			// Check 'sSymName' for invalid chars
			// Error code can be one of:
			//	0	No Error
			//	1	first char Error
			//	2	invalid char Error
			//	3	reserved word Error
			//	4	lenght > 80
			//	5	lenght < 2

			int iError = Sasm52.PcdIsSymbolValid(sSymbolName, true);
			if (iError == 0)
			{
				return null;
			}

			string sVal;
			switch ((Sasm52.SYMVALID)iError)
			{
				case Sasm52.SYMVALID.ERR_FIRST_CHAR: 
					sVal = "first character must be a letter";
					break;
				case Sasm52.SYMVALID.ERR_INVALID_CHAR: 
					sVal = "contains invalid characters";
					break;
				case Sasm52.SYMVALID.ERR_RESERVED: 
					sVal = "reserved word";
					break;
				case Sasm52.SYMVALID.ERR_BIG_LEN: 
					sVal = "too long (max. 80 characters)";
					break;
				case Sasm52.SYMVALID.ERR_SMALL_LEN: 
					sVal = "too short (min. 2 characters)";
					break;
				default: 
					sVal = "unknown error";
					break;
			}

			return sVal;
		}

		/// <summary>
		/// Visits every ordered pair, so each duplicate pair is found twice and each finding adds
		/// two messages. Two stations sharing ID 5 therefore produce four ER_0009 messages.
		/// </summary>
		protected void CheckForDuplicateIDs(MessageList messages)
		{
			for (int ixStn1 = 0; ixStn1 < Stations.Count; ixStn1++)
			{
				Station station = Stations[ixStn1];
				for (int ixStn2 = 0; ixStn2 < Stations.Count; ixStn2++)
				{
					if (ixStn1 == ixStn2)
					{
						continue;
					}
					Station station2 = Stations[ixStn2];
					if (station.StationID == station2.StationID)
					{
						string msg1 = string.Format("Duplicate RIO IDs: {0}, ID={1}", station2.StationName, station2.StationID);
						ErrorInfo errinfo1 = new ErrorInfo(station, null, null);
						messages.AddMessage("ER_0009", station.StationName, errinfo1, msg1, MessageContext.None);

						string msg2 = string.Format("Duplicate RIO IDs: {0}, ID={1}", station.StationName, station.StationID);
						ErrorInfo errinfo2 = new ErrorInfo(station2, null, null);
						messages.AddMessage("ER_0009", station2.StationName, errinfo2, msg2, MessageContext.None);
					}
				}
			}
		}

		#endregion Network Validation

		#region Device Configurator

		/// <summary>
		/// A Station built only from the master's device file. It is never in Stations, and it
		/// stays null until ReadMasterConfiguratorFile runs, which keeps the Manager overlap checks
		/// off until then.
		/// </summary>
		private Station MasterStation;
		/// <summary>
		/// Reuses MasterStation across calls, so its stored timestamp lets later reads skip an
		/// unchanged file. Default symbol names are turned off during the read and restored
		/// afterwards, and the station name is set only after reading.
		/// </summary>
		public bool ReadMasterConfiguratorFile()
		{
			if (MasterStation == null)
			{
				MasterStation = new Station();
				MasterStation.FilePath = MasterPath;
			}

			bool oldsetting = bCreateDefaultSymbolNames;
			bCreateDefaultSymbolNames = false;
			bool bChanged = false;
			ReadDeviceConfiguratorFile(MasterStation, false, ref bChanged);
			bCreateDefaultSymbolNames = oldsetting;
			MasterStation.StationName = Path.GetFileNameWithoutExtension(MasterStation.FilePath);
			return bChanged;
		}

		/// <summary>
		/// Any station whose modules changed gets its build outputs deleted, and the master's
		/// outputs too if any station changed. Always returns true, even when a device file is
		/// missing.
		/// </summary>
		private bool ReadDeviceConfiguratorFiles(out bool bChanged)
		{
			bChanged = false;
			ReadMasterConfiguratorFile();

			bool bBulidRIO;
			foreach (Station station in Stations)
			{
				bBulidRIO = false;
				ReadDeviceConfiguratorFile(station, false, ref bBulidRIO);
				if (bBulidRIO)
				{
					bChanged = true;
					ForceRebuild(station.FilePath);
				}
			}

			if (bChanged)
			{
				ForceRebuild(MasterPath);
			}

			return true;
		}

		/// <summary>
		/// Merges one station's device file into stn.Modules. Modules whose ID is gone are removed,
		/// and modules whose range layout changed are replaced. Matching ones get their RIO-side
		/// fields refreshed while keeping their Manager names, and new ones are added at the next
		/// free Manager addresses. bChanged reports removals, replacements, additions and slot
		/// moves.
		/// </summary>
		public bool ReadDeviceConfiguratorFile(Station stn, bool bUpdate, ref bool bChanged)
		{
			bChanged = false;

			string sDevPath = Path.ChangeExtension(stn.FilePath, ".saiadev");
			// A missing device file resets the timestamp to file time 0 so validation reports it,
			// and the error is shown through the main form.
			if (!File.Exists(sDevPath))
			{
				stn.LanverexDevFileTime = DateTime.FromFileTime(0);
				string sMissingDevFile = string.Format("Missing Device Configurator file: \n{0}", sDevPath);
				Program.MainForm.Error(sMissingDevFile);
				return false;
			}

			DateTime lastModified = File.GetLastWriteTime(sDevPath);
			// Skipping needs both an unchanged timestamp and FileVersion 2 or later, so stations
			// loaded from older files are always merged again once.
			if(lastModified == stn.LanverexDevFileTime && FileVersion >= 2)
			{
				// Device file unchanged since the network file was written
				return true;
			}

			stn.LanverexDevFileTime = lastModified;

			string sStationSymbol = Utils.GetSymbolFromName(stn.StationName);

			List<Module> slaveModules;
			string sMsg1;
			if (!ReadSlaveModules(sDevPath, out slaveModules))
			{
				sMsg1 = string.Format("Failed to read RIO symbols from file: \n{0}", sDevPath);
				Program.Bug(sMsg1);
				return false;
			}

			// Delete modules matching Module IDs which are not there anymore

			List<Module> deletedModules = null;
			// Modules without an ID are never removed by this merge.
			foreach (Module module in stn.Modules)
			{
				if (string.IsNullOrEmpty(module.ModuleID))
				{
					continue;
				}

				Module module2 = FindModuleID(slaveModules, module.ModuleID);
				if (module2 == null)
				{
					if(deletedModules == null)
					{
						deletedModules = new List<Module>();
					}
					deletedModules.Add(module);
					continue;
				}

				// A slot move only sets bChanged here; the slot itself is updated in the next
				// loop.
				if(module.SlotNumber != module2.SlotNumber)
				{
					bChanged = true;
				}
			}
			if(deletedModules != null)
			{
				foreach(Module module in deletedModules)
				{
					stn.Modules.Remove(module);
				}
				bChanged = true;
			}

			// Next free Manager addresses for new modules

			int firstRegisterAddress;
			int nextRegisterAddress;
			int nRegisters;
			// The next free addresses are computed after removals, so they start just past the
			// highest range that remains.
			this.GetMasterAddressInfo("R", out firstRegisterAddress, out nextRegisterAddress, out nRegisters);

			int firstFlagAddress;
			int nextFlagAddress;
			int nFlags;
			this.GetMasterAddressInfo("F", out firstFlagAddress, out nextFlagAddress, out nFlags);

			foreach (Module slaveModule in slaveModules)
			{
				Module stationModule = FindModuleID(stn.Modules, slaveModule.ModuleID);
				if (stationModule != null)
				{
					if (stationModule.SlotNumber != slaveModule.SlotNumber)
					{
						bChanged = true;
						stationModule.SlotNumber = slaveModule.SlotNumber;
					}

					// Check if the media count has changed, if so treate it as a new module 
					bool bDifferentMediaCount = false;
                    // A different symbol count, or any base symbol differing in media count, type
                    // or mode, causes the module to be replaced, which loses its Manager names and
                    // addresses.
                    if(stationModule.Symbols.Count != slaveModule.Symbols.Count)
					{
						bDifferentMediaCount = true;
					}
					else
					{
						for (int ixMedia = 0; ixMedia < stationModule.Symbols.Count; ixMedia++)
						{
							Symbol stationBaseSymbol = stationModule.Symbols[ixMedia];
							Symbol slaveBaseSymbol = slaveModule.Symbols[ixMedia];
							if(stationBaseSymbol.IsBaseSymbol != slaveBaseSymbol.IsBaseSymbol)
							{
								bDifferentMediaCount = true;
								break;
							}	

							if(stationBaseSymbol.IsBaseSymbol)
							{
								if (stationBaseSymbol.NumberOfMedia != slaveBaseSymbol.NumberOfMedia)
								{
									bDifferentMediaCount = true;
									break;
								}
								if (stationBaseSymbol.Type != slaveBaseSymbol.Type)
								{
									bDifferentMediaCount = true;
									break;
								}
								if (stationBaseSymbol.Mode != slaveBaseSymbol.Mode)
								{
									bDifferentMediaCount = true;
									break;
								}
							}
						}
					}
					if (bDifferentMediaCount)
					{
						DeleteModule(stn, stationModule);
						AddNewModule(stn, slaveModule, ref nextRegisterAddress, ref nextFlagAddress);
						bChanged = true;
						continue;
					}

					// For modules whose description starts with the prefix tested here, a change
					// in a medium's "(not used)" state rebuilds its Manager name from the RIO name
					// and copies the comment.
					bool bFixed = stationModule.ModuleDesc.StartsWith(@"PCD3.B100");  // contains notch mismatch fix

					// Same module ID and same structure of symbols. Bring it up to date
					for (int ixMedia = 0; ixMedia < stationModule.Symbols.Count; ixMedia++)
					{
						Symbol stationSymbol = stationModule.Symbols[ixMedia];
						Symbol slaveSymbol = slaveModule.Symbols[ixMedia];

						// A medium marked "(not used)" in the device file loses all names and tags
						// on both sides. Otherwise only the RIO-side name and tags are refreshed,
						// and the Manager name is kept.
						bool slaveSymbolNotUsed = slaveSymbol.SlaveComment.Contains("(not used)");
						if (bFixed && stationSymbol.bNotUsed != slaveSymbolNotUsed)
						{
							if(slaveSymbol.SlaveName.Length != 0)
							{
								stationSymbol.MasterName = GetMasterSymbolName(slaveSymbol, sStationSymbol);
							}
							stationSymbol.MasterComment = slaveSymbol.SlaveComment;
						}

						stationSymbol.SlaveAddress = slaveSymbol.SlaveAddress;
						stationSymbol.SlaveComment = slaveSymbol.SlaveComment;
						stationSymbol.bNotUsed = slaveSymbolNotUsed;
						if (slaveSymbolNotUsed)
						{
							stationSymbol.MasterTagNames = "";
							stationSymbol.SlaveTagNames = "";
							stationSymbol.MasterName = "";
							stationSymbol.SlaveName = "";
						}
						else
						{
							stationSymbol.SlaveName = slaveSymbol.SlaveName;
							stationSymbol.SlaveTagNames = slaveSymbol.SlaveTagNames;
						}
					}
				}
				else
				{
					// Add new module
					AddNewModule(stn, slaveModule, ref nextRegisterAddress, ref nextFlagAddress);
					bChanged = true;
				}
			}
			// Sorting only after changes keeps the stored order otherwise; AddNewModule already
			// inserts modules in slot order.
			if (bChanged)
			{
				stn.Modules.Sort(new SlotNumberComparer());
			}
			return true;
		}

		/// <summary>
		/// Fills in the Manager-side fields of a module just read from a device file, then inserts
		/// it by slot. With absolute addressing, a base takes the next free address without using
		/// it up, and each medium takes one and advances it; the ref counters carry both types
		/// forward. Without it, media get "&lt;base name&gt; + n".
		/// </summary>
		protected void AddNewModule(Station stn, Module module, ref int nextRegisterAddress, ref int nextFlagAddress)
		{
			string sStationSymbol = Utils.GetSymbolFromName(stn.StationName);
			string sBaseSymbolName = null;
			int numberOfMedia = 0;
			foreach(Symbol symbol in module.Symbols)
			{
				// Unused media keep an empty Manager name but still get the comment and tags.
				symbol.bNotUsed = symbol.SlaveComment.Contains("(not used)");
				// With default names off, only base symbols get names and comments, and the
				// Manager fields of media are blanked.
				if (bCreateDefaultSymbolNames || symbol.IsBaseSymbol)
				{
					if (!symbol.bNotUsed)
					{
						symbol.MasterName = GetMasterSymbolName(symbol, sStationSymbol);
					}
					symbol.MasterComment = symbol.SlaveComment;

					if (symbol.IsBaseSymbol)
					{
						numberOfMedia = 0;
						sBaseSymbolName = symbol.MasterName;
						// Base symbols always get the S_RIO,S_RIOBASE tags. Media keep their RIO
						// tags unless those are empty or just S_IO, in which case they get S_RIO.
						symbol.MasterTagNames = "S_RIO,S_RIOBASE";
					}
					else if (symbol.SlaveTagNames.Length == 0 || symbol.SlaveTagNames == "S_IO")
					{
						symbol.MasterTagNames = "S_RIO";
					}
					else
					{
						symbol.MasterTagNames = symbol.SlaveTagNames;
					}
				}
				else
				{
					symbol.MasterName = "";
					symbol.MasterComment = "";
					symbol.MasterTagNames = "";
				}

				if (bMasterUsesAbsAddressing)
				{
					int nextAddress = symbol.Type == "R" ? nextRegisterAddress : nextFlagAddress;
					symbol.MasterAddress = nextAddress.ToString();
				}
				else if (!symbol.IsBaseSymbol)
				{
					symbol.MasterAddress = string.Format("{0} + {1}", sBaseSymbolName, numberOfMedia);
					numberOfMedia++;
				}

				if (symbol.IsBaseSymbol)
				{
					// Transfer ID 0 leaves the numbering to AssignDataTransferIDs, which Write
					// calls before saving.
					symbol.TransferID = 0;
					symbol.TransferRate = 100;
				}
				else if (bMasterUsesAbsAddressing)
				{
					if (symbol.Type == "R")
					{
						nextRegisterAddress++;
					}
					else
					{
						nextFlagAddress++;
					}
				}
			}

			// AddModule refuses IDs of 30 characters or more and IDs already present, and a
			// refused module is not added to the station.
			AddModule(stn, module);
		}

		/// <summary>
		/// Builds "S.RIO.&lt;station&gt;.&lt;rest&gt;" for base symbols and
		/// "RIO.&lt;station&gt;.&lt;rest&gt;" for media. The rest is the RIO name without a leading
		/// "IO." or "S.IO."; failing that, it is the part of the Manager name after the segment
		/// that follows ".Slot". Returns empty when neither name yields a rest.
		/// </summary>
		protected string GetMasterSymbolName(Symbol symbol, string sRioNameSymbol)
		{
			string sMasterSymbolName = null;

			if (!string.IsNullOrEmpty(symbol.SlaveName))
			{
				int ixRemoveChars = 0;
				if(symbol.SlaveName.StartsWith("IO."))
				{
					ixRemoveChars = 3;
				}
				else if (symbol.SlaveName.StartsWith("S.IO."))
				{
					ixRemoveChars = 5;
				}
				sMasterSymbolName = symbol.SlaveName.Substring(ixRemoveChars);
			}
			else if (!string.IsNullOrEmpty(symbol.MasterName))
			{
				int dotPos = symbol.MasterName.IndexOf(".Slot");
				if (dotPos < 0)
				{
					return "";
				}

				dotPos = symbol.MasterName.IndexOf('.', dotPos + 1);
				if (dotPos <= 0)
				{
					return "";
				}

				sMasterSymbolName  = symbol.MasterName.Substring(dotPos+1);
			}
			else
		    {
				return "";
			}

			// A single trailing digit after a non-digit is padded with 0. For example, RIO name
			// "IO.Slot2.Out1" on station symbol "A" becomes "RIO.A.Slot2.Out01".
			if (sMasterSymbolName.Length > 1)
			{
				// Put 0 in front of PCD3.B100.Out1 to PCD3.B100.Out9
				char cLast = sMasterSymbolName[sMasterSymbolName.Length - 1];
				char cLastButOne = sMasterSymbolName[sMasterSymbolName.Length - 2];
				if (Char.IsDigit(cLast) && !Char.IsDigit(cLastButOne))
				{
					sMasterSymbolName = sMasterSymbolName.Insert(sMasterSymbolName.Length - 1, "0");
				}
			}

			string sType = symbol.IsBaseSymbol ? "S.RIO" : "RIO";

			return string.Format("{0}.{1}.{2}", sType, sRioNameSymbol, sMasterSymbolName);
		}

		/// <summary>
		/// Opens a device file and returns one Module per slot that has an enabled media mapping.
		/// Each enabled mapping becomes a base symbol followed by one symbol per listed I/O line,
		/// then padding. Devices without slots or without I/O handling give an empty list and true.
		/// Sets the shared DevTool.xDeviceRoot as a side effect.
		/// </summary>
		public static bool ReadSlaveModules(string sDevPath, out List<Module> slaveModules)
		{
			slaveModules = null;

			if (!File.Exists(sDevPath))
			{
				return false;
			}

			ElveRo.PG5.DevConfAuto.DevConfAuto autoConfig = new ElveRo.PG5.DevConfAuto.DevConfAuto();
			ElveRo.PG5.DeviceConfigurator.DevDocument devDoc = autoConfig.Open(sDevPath);
			if (devDoc == null)
			{
				Program.Bug("Can't open device file: " + sDevPath);
				return false;
			}
			DevTool.xDeviceRoot = devDoc.GetDeviceElement();

			slaveModules = new List<Module>();

			System.Xml.XmlNodeList slotList = DevTool.GetSlotList("this");
			if (slotList.Count == 0)
			{
				// device kit
				devDoc.Close();
				return true;
			}

			System.Xml.XmlNode slotNode0 = slotList[0];

			if (!DevTool.GetPropertyValueBoolFromSlot(slotNode0, "iohandlingsupported"))
			{
				// device without RIO
				devDoc.Close();
				return true;
			}

			if (!DevTool.GetPropertyValueBoolFromSlot(slotNode0, "iohandlingenabled"))
			{
				// device without RIO
				devDoc.Close();
				return true;
			}



			System.Xml.XmlNodeList slotNodes = autoConfig.GetSlotList(devDoc);
			// slotNumber counts slots from 0. Expansion slots and the diagnostic module are
			// skipped, but empty and reserved slots are counted. A module spanning several slots
			// adds NumberOfSlots on top of the usual step, so a two-slot module at slot 0 puts the
			// next module at slot 3.
			int slotNumber = -1;
			foreach (System.Xml.XmlNode slotNode in slotNodes)
			{
				if(slotNode.Attributes["name"].Value == "expansion")
				{
					// We don't deal with expansion bay slots
					continue ;
				}

				System.Xml.XmlNode objectNode = slotNode["Object"];
				string sModuleID = objectNode.Attributes["name"].Value;

				if(sModuleID == "pcd3.onboard.riodiagnostic")
				{
					// The LED indicator module
					continue;  
				}

				slotNumber++;

				if(sModuleID == "" || sModuleID == "reserved")
				{
					continue;
				}

				bool hasMediaMapping = false;
				// A pre-check of up to four mappings: a module with no enabled mapping is skipped
				// entirely.
				for (int ixMapping = 0; ixMapping < 4; ixMapping++)
				{
					if (!DevTool.IsPropertyCategoryDefinedInSlot(slotNode, "mediamapping" + ixMapping))
					{
						break;
					}

					string sEnable = DevTool.GetPropertyValueStringFromSlot(slotNode, "enabledmediamapping" + ixMapping);
					if (!string.IsNullOrEmpty(sEnable) && sEnable == "1")
					{
						hasMediaMapping = true;
						break;
					}
				}
				if (!hasMediaMapping)
				{
					continue;
				}

				bool pcdB100 = 0 == String.Compare(sModuleID, "pcd3.digitalio.pcd3b100", true);
				ElveRo.PG5.XmlTemplateManager.LanverexObjectData objectData = devDoc.ObjectManager.GetObjectData(sModuleID);

				if (objectData == null)
				{
					continue ;
				}

				Module slotModule = new Module();
				slaveModules.Add(slotModule);
				slotModule.ModuleDesc = objectData.Desc;
				slotModule.ModuleID = DevTool.GetObjectIdFromSlot(null, slotNode, true);
				slotModule.SlotNumber = slotNumber;
				slotModule.NumberOfSlots = devDoc.ObjectManager.GetNumberOfSlots(sModuleID);
				if (slotModule.NumberOfSlots > 1)
				{
					slotNumber += slotModule.NumberOfSlots;
				}
				slotModule.NumberOfRanges = 0;

				int ixMediaMaping = 0;
				bool bReportedUnknownTypeError = false;
				// Here mappings are read until the first undefined category, with no limit of
				// four.
				while (DevTool.IsPropertyCategoryDefinedInSlot(slotNode, "mediamapping" + ixMediaMaping))
				{
					string sMediaMapping = ixMediaMaping.ToString();
					ixMediaMaping++;

					string sEnable = DevTool.GetPropertyValueStringFromSlot(slotNode, "enabledmediamapping" + sMediaMapping);
					if (string.IsNullOrEmpty(sEnable) || sEnable != "1")
					{
						continue;
					}

					string sDirection = DevTool.GetPropertyValueStringFromSlot(slotNode, "directionmediamapping" + sMediaMapping);
					string sMediaType = DevTool.GetPropertyValueStringFromSlot(slotNode, "typemedia" + sMediaMapping);

					Symbol.Modes symbolMode = Symbol.Modes.None;
					string sObjType     = string.Empty;
					string sObjTypeMode = "Unknown";
					// The media type picks F or R and the direction picks input or output. An
					// unknown value is reported, and only that mapping is skipped.
					switch (sMediaType)
					{
						case "flag":
							sObjType = "F";
							switch (sDirection)
							{
								case "peripheraltomedia":
									symbolMode = Symbol.Modes.DigitalInput;
									sObjTypeMode = "DigitalInput";
									break;
								case "mediatoperipheral":
									symbolMode = Symbol.Modes.DigitalOutput;
									sObjTypeMode = "DigitalOutput";
									break;
								default:
									Program.Bug("Unknown directionmediamapping" + sMediaMapping + " value (" + sDirection + ") in file: " + sDevPath);
									continue;
							}
							break;
						case "register":
							sObjType = "R";
							switch (sDirection)
							{
								case "peripheraltomedia":
									symbolMode = Symbol.Modes.AnalogueInput;
									sObjTypeMode = "AnalogueInput";
									break;
								case "mediatoperipheral":
									symbolMode = Symbol.Modes.AnalogueOutput;
									sObjTypeMode = "AnalogueOutput";
									break;
								default:
									Program.Bug("Unknown directionmediamapping" + sMediaMapping + " value (" + sDirection + ") in file: " + sDevPath);
									continue;
							}
							break;
						default:
							Program.Bug("Unknown typemedia value (" + sMediaType + ") in file: " + sDevPath);
							continue;
					}

					if (sObjTypeMode == "Unknown")
					{
						if (!bReportedUnknownTypeError)
						{
							bReportedUnknownTypeError = true;
							Program.Bug(string.Format("Unknown IO mapping symbol type, module: {0}: {1}, in file: {2}", Path.GetFileNameWithoutExtension(sDevPath), slotModule.ModuleDesc, sDevPath));
						}
						continue;
					}

					// The range is counted and its base symbol added before the media count and
					// symbol lists are checked.
					slotModule.NumberOfRanges++;

					Symbol symbol = new Symbol();
					slotModule.Symbols.Add(symbol);

					string sBaseName = DevTool.GetPropertyValueStringFromSlot(slotNode, "basesymbols" + sMediaMapping);
					if(!string.IsNullOrEmpty(sBaseName))
					{
						symbol.SlaveName = sBaseName;
					}
					else
					{
						// Without a base name in the device file, one is made from the slot and
						// mode, for example "S.IO.Slot3.DigitalInput".
						symbol.SlaveName = string.Format("S.IO.Slot{0}.{1}", slotNumber, sObjTypeMode);
					}
					sBaseName = symbol.SlaveName;

					symbol.Mode = symbolMode;
					symbol.Type = sObjType;
					symbol.IsBaseSymbol = true;

					string sNumberOfMedia = DevTool.GetPropertyValueStringFromSlot(slotNode, "numbermedia" + sMediaMapping);
					int numberOfMedia = 0;
					if (!int.TryParse(sNumberOfMedia, out numberOfMedia))
					{
						Program.Bug("Invalid number of media, module: " + slotModule.ModuleDesc + ", in file: " + sDevPath);
						continue;
					}
					symbol.NumberOfMedia = numberOfMedia;

					string sBaseAddress = DevTool.GetPropertyValueStringFromSlot(slotNode, "addressmedia" + sMediaMapping);
					symbol.SlaveAddress = sBaseAddress;

					bool bAbsAdds = true;
					int iBaseAdds = 0;
					// A numeric base gives numeric media addresses counting up from it; otherwise
					// each medium's address is "<base name> + k".
					if (!int.TryParse(sBaseAddress, out iBaseAdds))
					{
						bAbsAdds = false;
					}

					symbol.SlaveComment = "Base address";
					symbol.SlaveTagNames = "S_IO,S_IOBASE";

					string sAddressesName = string.Format("{0}symbols{1}", sMediaType, sMediaMapping);
					string sAddresses = DevTool.GetPropertyValueStringFromSlot(slotNode, sAddressesName);
					if (sAddresses == null)
					{
						string sMsg2 = string.Format("Invalid I/O symbols list: Module={0} {1}, File={2}", slotModule.ModuleDesc, sAddressesName, sDevPath);
						Program.Bug(sMsg2);
						continue;
					}
					// The symbol list is tab-separated triples of name, comment and tags, and the
					// address list must have the same number of fields; 6 fields give 2 lines. A
					// "0" in the middle field of an address-list triple marks that line as not
					// used.
					string[] sIOList = sAddresses.Split('\t');

					string sName2 = string.Format("{0}address{1}", sMediaType, sMediaMapping);
					string sNames = DevTool.GetPropertyValueStringFromSlot(slotNode, sName2);
					if (sNames == null)
					{
						string sMsg2 = string.Format("Invalid I/O symbols list: Module={0} {1}, File={2}", slotModule.ModuleDesc, sName2, sDevPath);
						Program.Bug(sMsg2);
						continue;
					}
					string[] sNameList = sNames.Split('\t');

					if (sIOList.Length % 3 != 0)
					{
						string sMsg2 = string.Format("Invalid I/O symbols list: Module={0} {1}, File={2}", slotModule.ModuleDesc, sAddressesName, sDevPath);
						Program.Bug(sMsg2);
						continue;
					}

					if (sIOList.Length != sNameList.Length)
					{
						string sMsg2 = string.Format("Invalid I/O symbols list: Module={0} {1}, File={2}", slotModule.ModuleDesc, sName2, sDevPath);
						Program.Bug(sMsg2);
						continue;
					}

					int addr = iBaseAdds;
					int numberOfLines = sIOList.Length / 3;
					for (int ix = 0; ix < numberOfLines; ix++)
					{
						int ix3 = ix * 3;
						Symbol symbolLine = new Symbol();
						slotModule.Symbols.Add(symbolLine);
						symbolLine.Mode = symbolMode;
						symbolLine.Type = sObjType;
						symbolLine.IsBaseSymbol = false;
						symbolLine.NumberOfMedia = 1;
						if (bAbsAdds)
						{
							symbolLine.SlaveAddress = addr.ToString();
						}
						else
						{
							symbolLine.SlaveAddress = string.Format("{0} + {1}", sBaseName, addr);
						}
						symbolLine.SlaveName    = sIOList[ix3+0];
						symbolLine.SlaveComment = sIOList[ix3+1];
						symbolLine.SlaveTagNames= sIOList[ix3+2]; 
						if(sNameList[ix3+1] == "0")
						{
							symbolLine.SlaveComment = "(not used)";
							symbolLine.MasterComment = "(not used)";
						}
						addr++;
					}
					while (slotModule.Symbols.Count < numberOfMedia)
					{
						Symbol symbolLine = new Symbol();
						slotModule.Symbols.Add(symbolLine);
						symbolLine.Mode = symbolMode;
						symbolLine.Type = sObjType;
						symbolLine.IsBaseSymbol = false;
						symbolLine.NumberOfMedia = 1;
						if (bAbsAdds)
						{
							symbolLine.SlaveAddress = addr.ToString();
						}
						else
						{
							symbolLine.SlaveAddress = string.Format("{0} + {1}", sBaseName, addr);
						}
						symbolLine.SlaveName = string.Empty;
						symbolLine.SlaveComment = string.Empty;
						symbolLine.SlaveTagNames = string.Empty;
						addr++;
					}
				}

				// For the module family matched above, channels 2 to 5 are inspected. A layout
				// with 9 symbols is one range of 8 media, and one with 18 symbols is two ranges. A
				// channel on a side with no real socket is marked unused rather than removed,
				// which keeps symbol indexes stable.
				if (pcdB100)
				{
					if (slotModule.Symbols.Count != 9 && slotModule.Symbols.Count != 18)
					{
						Program.Bug("Invalid number of symbols for PCD3.B100 module, file: " + sDevPath);
					}
					else
					{
						// Remove media mapping symbol entries for Notch 7 to Notch 10
						for (int ixNotch = 2; ixNotch <= 5; ixNotch++)
						{
							string sDirectionchannel = DevTool.GetPropertyValueStringFromSlot(slotNode, "directionchannel" + ixNotch);
							if(sDirectionchannel != "input" && sDirectionchannel != "output")
							{
								Program.Bug(string.Format("Invalid directionchannel{0} ({1}) in file: {2}", ixNotch, sDirectionchannel, sDevPath));
								break;
							}

							bool bInput = sDirectionchannel == "input";
							Symbol symbol = null;
							bool bDummyChannel = false;
							if (slotModule.Symbols.Count == 18)
							{
								// TR2 module
								int ixVal = bInput ? 10 : 1;  // base symbol for 8 inputs
								bDummyChannel = true;
								symbol = slotModule.Symbols[ixVal+ixNotch];
							}
							else
							{
								int ixVal = 1;

								if(slotModule.Symbols[0].Mode == Symbol.Modes.DigitalInput)
								{
									bDummyChannel = !bInput;  // it has one input socket plus 4 output sockets
								}
								else if (slotModule.Symbols[0].Mode == Symbol.Modes.DigitalOutput)
								{
									bDummyChannel = bInput;  //  it had 4 input sockets plus 1 output socket
								}
								else
								{
									// Program error
									Program.Bug();
									break;
								}
								symbol = slotModule.Symbols[ixVal+ixNotch];

							}

							if (bDummyChannel)
							{
								// Instead of deleting it, mark as channel as not used, the RIO build will not create an address block.
								// It is then available for dynamic addressing.

								symbol.MasterName = string.Empty;
								symbol.MasterComment = "(not used)";
								symbol.SlaveName = string.Empty;
								symbol.SlaveComment = symbol.MasterComment;
							}
						}
					}					
				}
			}
			devDoc.Close();
			return true;
		}


		/// <summary>
		/// Writes the non-null settings into the station's .5hw profile, then patches the same
		/// three values in the device XML for the two device types it knows. A non-null address
		/// must equal station.Address. The XML is saved only when a value changed. Returns false
		/// when the device file, a node or the device type is not found, or on any XML error.
		/// </summary>
		public static bool UpdateIPSettingsInConfigFiles(Station station, string sIPAddress, string sSubnetMask, string sDefaultRouter)
		{
			string sHWPath = Path.ChangeExtension(station.FilePath, ".5hw");

			if(sIPAddress != null)
			{
				Utils.WritePrivateProfileString("IPModule", "IPAddress", sIPAddress, sHWPath);
			}
			if(sSubnetMask != null)
			{
				Utils.WritePrivateProfileString("IPModule", "IPSubnetmask", sSubnetMask, sHWPath);
			}
			if(sDefaultRouter != null)
			{
				Utils.WritePrivateProfileString("IPModule", "IPDefaultRouter", sDefaultRouter, sHWPath);
			}
			// Flush cache with NULLs
			Utils.WritePrivateProfileString(null, null, null, sHWPath);

			//
			// Update the IP address in the Device Configurator create .saiadev file
			//

			string sDEVPath = Path.ChangeExtension(station.FilePath, ".saiadev");
			if (!File.Exists(sDEVPath))
			{
				return false;
			}
			string xpath;
			if (station.DeviceType == "PCD3.T665")
			{
				xpath = @"/LanverexObjectData/Object[@name='pcd3.controllersmartrio.pcd3t665']/"
				        + @"SlotList/Category[@name='onboardcomms']/Slot[@name='ethernet']/Object[@name='pcd3.onboard.ethernetforrio']/"
				        + @"PropertyList/Category[@name='tcpip']/Item[@name='ipaddress']";
			}
			else if (station.DeviceType == "PCD3.T666")
			{
				xpath = @"/LanverexObjectData/Object[@name='pcd3.controllersmartrio.pcd3t666']/"
				        + @"SlotList/Category[@name='onboardcomms']/Slot[@name='ethernet']/Object[@name='pcd3.onboard.ethernetforrio']/"
				        + @"PropertyList/Category[@name='tcpip']/Item[@name='ipaddress']";
			}
			else
			{
				Program.Bug("Unknown RIO type: " + station.DeviceType);
				return false;
			}

			try
			{
				System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
				// PreserveWhitespace keeps the file's layout when it is saved back.
				xmlDoc.PreserveWhitespace = true;

				xmlDoc.Load(sDEVPath);

				bool bFileIsDirty = false;

				System.Xml.XmlNode nodeIPAddr = xmlDoc.DocumentElement.SelectSingleNode(xpath);
				if (nodeIPAddr == null)
				{
					Program.Bug(string.Format("XML Node Not Found\n{0}\nFile: {1}", xpath, sDEVPath));
					return false;
				}

				if (sIPAddress != null)
				{
					if (sIPAddress != station.Address)
					{
						// There should be only one place this function is called from
						Program.Bug("Network2:4073");
						return false;
					}
					if (nodeIPAddr.InnerText != station.Address)
					{
						nodeIPAddr.InnerText = station.Address;
						bFileIsDirty = true;
					}
				}

				// The XPath is changed by swapping only its last step, so all three items must
				// share the same parent path.
				xpath = xpath.Replace("/Item[@name='ipaddress']", "/Item[@name='subnetmask']");
				nodeIPAddr = xmlDoc.DocumentElement.SelectSingleNode(xpath);
				if (nodeIPAddr == null)
				{
					Program.Bug(string.Format("XML Node Not Found\n{0}\nFile: {1}", xpath, sDEVPath));
					return false;
				}
				if (sSubnetMask != null && nodeIPAddr.InnerText != sSubnetMask)
				{
					nodeIPAddr.InnerText = sSubnetMask;
					bFileIsDirty = true;
				}

				xpath = xpath.Replace("/Item[@name='subnetmask']", "/Item[@name='defaultrouter']");
				nodeIPAddr = xmlDoc.DocumentElement.SelectSingleNode(xpath);
				if (nodeIPAddr == null)
				{
					Program.Bug(string.Format("XML Node Not Found\n{0}\nFile: {1}", xpath, sDEVPath));
					return false;
				}
				if (sDefaultRouter != null && nodeIPAddr.InnerText != sDefaultRouter)
				{
					nodeIPAddr.InnerText = sDefaultRouter;
					bFileIsDirty = true;

				}

				if(bFileIsDirty)
				{

					xmlDoc.Save(sDEVPath);
				}


			}
			catch (Exception ex)
			{
				Program.Bug(string.Format("Error in XML data file: \n'{0}'\n\n{1}", sDEVPath, ex.Message));
				return false;
			}
			return true;
		}

		#endregion Device Configurator

		#region Edit Network Functions

		/// <summary>
		/// Rejects a name already in use, ignoring case, by returning -1; otherwise appends the
		/// station and returns the new count. No ID or number is assigned here, and only bRenumber
		/// renumbers all stations by name.
		/// </summary>
		public int AddStation(Station stn, bool bRenumber)
		{
			Station stnOld = this.FindStationName(stn.StationName);
			if(stnOld != null)
			{
				Program.Bug();
				return -1; // name is used
			}

			// append to end of array
			this.Stations.Add(stn);

			if (bRenumber)
			{
				RenumberAllStations();
			}

			return this.Stations.Count;
		}

		/// <summary>
		/// Looks the station up by ID, so passing a copy made with the Station copy constructor
		/// removes the original that has the same ID.
		/// </summary>
		public bool DeleteStation(Station stn, bool bRenumber)
		{
			stn = FindStationID(stn.StationID);
			if(stn == null)
			{
				return false;
			}

			this.Stations.Remove(stn);
			if (bRenumber)
			{
				RenumberAllStations();
			}

			return true;
		}

		/// <summary>
		/// Inserts the module before the first one with a higher slot, which keeps Modules in slot
		/// order when it already was. A module with an equal slot goes after the existing ones.
		/// </summary>
		protected bool AddModule(Station stn, Module module)
		{
			if (!IsModuleID(module.ModuleID))
			{
				Program.Bug();
				return false;
			}

			Module module2 = FindModuleID(stn.Modules, module.ModuleID);
			if (module2 != null)
			{
				Program.Bug();
				return false;
			}

			int ixModule = 0;
			foreach (Module module3 in stn.Modules)
			{
				if (module.SlotNumber < module3.SlotNumber)
				{
					stn.Modules.Insert(ixModule, module);
					return true;
				}
				ixModule++;
			}

			stn.Modules.Add(module);

			return true;
		}

		/// <summary>
		/// Matches by ModuleID, so the object passed in need not be the one stored in the list.
		/// </summary>
		protected bool DeleteModule(Station stn, Module module)
		{
			Module module2 = FindModuleID(stn.Modules, module.ModuleID);
			if (module2 == null)
			{
				return false;
			}
			stn.Modules.Remove(module2);
			return true;
		}

		/// <summary>
		/// Sets one side's base address and rewrites the addresses of the media that follow it. A
		/// number gives consecutive numbers, other text gives "&lt;address&gt; + n", and an empty
		/// address uses the base symbol's name. Example: "200" with 3 media gives 200, 201 and 202.
		/// Running out of symbols returns false after partial updates without setting IsModified.
		/// </summary>
		public bool UpdateBaseAddress(int stationID, string sModuleID, bool bMaster, int baseIndex, string sNewAddress)
		{
			Module module = FindModule(stationID, sModuleID);
			if (module == null)
			{
				return false;
			}

			if(baseIndex >= module.Symbols.Count)
			{
				return false;
			}
			Symbol baseSymbol = module.Symbols[baseIndex];
			if(!baseSymbol.IsBaseSymbol)
			{
				return false;
			}

			if (bMaster)
			{
				baseSymbol.MasterAddress = sNewAddress;
			}
			else
			{
				baseSymbol.SlaveAddress = sNewAddress;
			}

			// Update the base symbol address for the symbols below it in the list
            int iFirstAdds;
			bool bInt = int.TryParse(sNewAddress, out iFirstAdds);
			if(sNewAddress.Length == 0)
			{
				sNewAddress = bMaster ? baseSymbol.MasterName : baseSymbol.SlaveName;
			}
			int nextSymbol = baseIndex + 1;
			for (int ixMedia = 0; ixMedia < baseSymbol.NumberOfMedia; ixMedia++)
			{
				if (nextSymbol >= module.Symbols.Count)
				{
					return false;
				}
				string sSymbolAdds;
				if (bInt)
				{
					sSymbolAdds = (iFirstAdds + ixMedia).ToString();
				}
				else
				{
					sSymbolAdds = string.Format("{0} + {1}", sNewAddress, ixMedia);
				}
				Symbol symbolLine = module.Symbols[nextSymbol];
				if (bMaster)
				{
					symbolLine.MasterAddress = sSymbolAdds;
				}
				else
				{
					symbolLine.SlaveAddress = sSymbolAdds;
				}

				nextSymbol++;
			}
			IsModified = true;
			return true;
		}

		/// <summary>
		/// A null argument leaves that field unchanged. On the first real rename of a renamable
		/// symbol, the old name is saved as the original, and the renamed flag is set when that old
		/// name was not empty. Renaming back to the saved original clears it, so
		/// GlobalSymbolRenamed sees no pending rename.
		/// </summary>
		public bool UpdateSymbol(int stationID, string sModuleID, bool bMaster, int baseIndex, int symbolOffset, 
								 string sSymbolName, string sComment, string sTagNames)
		{
			Symbol symbol = FindSymbol(stationID, sModuleID, baseIndex, symbolOffset);
			if(symbol == null)
			{
				return false;
			}

			if(bMaster)
			{
				if (sSymbolName != null)
				{
					if (symbol.bMasterSymbolRenamable && symbol.OriginalMasterName == null && symbol.MasterName != sSymbolName
						&& sSymbolName.Length != 0)
					{
						if (symbol.MasterName.Length != 0)
						{
							// Can used prompt for renaming master symbols?
							this.bMasterSymbolRenamed = true;
						}
						symbol.OriginalMasterName = symbol.MasterName;
					}
					else if (symbol.OriginalMasterName != null && 0 == string.Compare(sSymbolName, symbol.OriginalMasterName))
					{
						symbol.OriginalMasterName = null;
					}
					symbol.MasterName = sSymbolName;
				}
				if (sComment != null)
				{
					symbol.MasterComment = sComment;
				}
				if (sTagNames != null)
				{
					symbol.MasterTagNames = sTagNames;
				}
			}
			else
			{
				if (sSymbolName != null)
				{
					if (symbol.bSlaveSymbolRenamable && symbol.OriginalSlaveName == null && symbol.SlaveName != sSymbolName
						&& sSymbolName.Length != 0)
					{
						if(symbol.SlaveName.Length != 0)
						{
							// Can used prompt for renaming master symbols?
							this.bSlaveSymbolRenamed = true;
						}
						symbol.OriginalSlaveName = symbol.SlaveName;
					}
					else if (symbol.OriginalSlaveName != null && 0 == string.Compare(sSymbolName, symbol.OriginalSlaveName))
					{
						symbol.OriginalSlaveName = null;
					}
					symbol.SlaveName = sSymbolName;
				}
				if (sComment != null)
				{
					symbol.SlaveComment = sComment;
				}
				if (sTagNames != null)
				{
					symbol.SlaveTagNames = sTagNames;
				}
			}

			IsModified = true;
			return true;
		}

		/// <summary>
		/// Marks the network modified only when the disabled state actually changes.
		/// </summary>
		public bool UpdateMasterModule(int stationID, string sModuleID, bool dataTransferDisabled)
		{
			Module module = FindModule(stationID, sModuleID);
			if (module == null)
			{
				Program.Bug();
				return false;
			}

			if (module.TransferDisabled != dataTransferDisabled)
			{
				IsModified = true;
			}
			module.TransferDisabled = dataTransferDisabled;
			return true;
		}

		/// <summary>
		/// Adds an array of numberOfMedia symbols of type sType to a station, with a new GUID as
		/// its ID and slot -1. Absolute addressing on a side starts just past the highest address
		/// already used there. Direction 0 makes outputs and any other value inputs. The station
		/// joins the build list, and transfer ID 0 leaves numbering to AssignDataTransferIDs.
		/// </summary>
		public Module CreateDataTransferModule(int stationID, string sType, int numberOfMedia, int direction, string sArrayName)
		{
			Station stn = FindStationID(stationID);
			if (stn == null)
			{
				Program.Bug();
				return null;
			}

			if(stn.DataTransfers == null)
			{
				stn.DataTransfers = new List<Module>();
			}
			Module module = new Module();
			stn.DataTransfers.Add(module);

			module.ModuleID = Guid.NewGuid().ToString();
			module.SlotNumber = -1;
			module.ModuleDesc = "Data Transfer Array";
			module.NumberOfRanges = 1;

			Symbol baseSymbol = new Symbol();
			module.Symbols.Add(baseSymbol);
			baseSymbol.IsBaseSymbol = true;
			baseSymbol.NumberOfMedia = numberOfMedia;
			baseSymbol.Type = sType;

			int baseMasterAdds = 0;
			if (bMasterUsesAbsAddressing)
			{
				int start;
				int numberOfMedia2;
				int next;
				// Both address queries go through Program.Network, not through this instance.
				Program.Network.GetMasterAddressInfo(sType, out start, out next, out numberOfMedia2);
				if (next < 0)
				{
					next = sType == "F" ? DefaultMasterBaseFlagAdds : DefaultMasterBaseRegisterAdds;
				}
				baseMasterAdds = next;
			}

			int baseslaveAdds = 0;
			if (stn.bSlaveUsesAbsAddressing)
			{
				int start;
				int next;
				int numberOfMedia2;
				Program.Network.GetSlaveAddressInfo(stn.StationID, sType, out start, out next, out numberOfMedia2);
				if (next < 0)
				{
					next = sType == "F" ? Network.DefaultSlaveBaseFlagAdds : Network.DefaultSlaveBaseRegisterAdds;
				}
				baseslaveAdds = next;
			}

			string sStnSymbol = Utils.GetSymbolFromName(stn.StationName);

			baseSymbol.MasterName = string.Format("S.RIO.{0}.{1}", sStnSymbol, sArrayName);
			baseSymbol.SlaveName = string.Format("S.RIO.{0}", sArrayName);
			if (bMasterUsesAbsAddressing)
			{
				baseSymbol.MasterAddress = baseMasterAdds.ToString();
			}
			else
			{
				baseSymbol.MasterAddress = "";
			}
			if (stn.bSlaveUsesAbsAddressing)
			{
				baseSymbol.SlaveAddress = baseslaveAdds.ToString();
			}
			else
			{
				baseSymbol.SlaveAddress = "";
			}
			baseSymbol.MasterComment = "Data Transfer Array base address";
			baseSymbol.SlaveComment = baseSymbol.MasterComment;
			baseSymbol.MasterTagNames = "S_RIO";
			baseSymbol.SlaveTagNames = "S_RIO";
			baseSymbol.IsBaseSymbol = true;
			baseSymbol.NumberOfMedia = numberOfMedia;

			// Override default setting for DTA transfer 
			baseSymbol.TransferID = 0;
			baseSymbol.TransferRate = 100;

			if (direction == 0)  // PCD to DTA
			{
				baseSymbol.Mode = sType == "R" ? Symbol.Modes.AnalogueOutput : Symbol.Modes.DigitalOutput;
			}
			else
			{
				baseSymbol.Mode = sType == "R" ? Symbol.Modes.AnalogueInput : Symbol.Modes.DigitalInput;
			}

			for (int ixMedia = 0; ixMedia < numberOfMedia; ixMedia++)
			{
				Symbol symbolLine = new Symbol();
				module.Symbols.Add(symbolLine);
				symbolLine.IsBaseSymbol = false;
				symbolLine.NumberOfMedia = 1;
				symbolLine.Mode = baseSymbol.Mode;
				symbolLine.Type = sType;
				if (bCreateDefaultSymbolNames)
				{
					// The index is padded to two digits: array "Buf" on station symbol "S1" gives
					// Manager "RIO.S1.Buf00" and RIO "RIO.Buf00".
					symbolLine.MasterName = string.Format("RIO.{0}.{1}{2:00}", sStnSymbol, sArrayName, ixMedia);
					symbolLine.SlaveName = string.Format("RIO.{0}{1:00}", sArrayName, ixMedia);
				}
				else
				{
					symbolLine.MasterName = "";
					symbolLine.SlaveName = "";
				}
				symbolLine.MasterComment = "";
				symbolLine.SlaveComment = "";
				symbolLine.MasterTagNames = "S_RIO";
				symbolLine.SlaveTagNames = "S_RIO";

				if (bMasterUsesAbsAddressing)
				{
					symbolLine.MasterAddress = baseMasterAdds.ToString();
					baseMasterAdds++;
				}
				else
				{
					symbolLine.MasterAddress = string.Format("{0} + {1}", baseSymbol.MasterName, ixMedia);
				}
				if (stn.bSlaveUsesAbsAddressing)
				{
					symbolLine.SlaveAddress = baseslaveAdds.ToString();
					baseslaveAdds++;
				}
				else
				{
					symbolLine.SlaveAddress = string.Format("{0} + {1}", baseSymbol.SlaveName, ixMedia);
				}
			}

			IsModified = true;
			AddToBuildList(stn.FilePath);
			return module;
		}

		/// <summary>
		/// Applies an edited name, size, type and direction to an existing array. A rename rebuilds
		/// both base names and works out the media addresses again through UpdateBaseAddress.
		/// Growing appends media addressed from the base, and shrinking drops the last ones. A
		/// positive transfer ID is negated so that the next Write's AssignDataTransferIDs gives it
		/// a new one.
		/// </summary>
		public Module UpdateDataTransferModule(int stationID, string sModuleID, string sType, int numberOfMedia, int direction, string sArrayName)
		{
			Station stn = FindStationID(stationID);
			if (stn == null)
			{
				Program.Bug();
				return null;
			}

			string sStnSymbol = Utils.GetSymbolFromName(stn.StationName);
			Module module = FindModule(stationID, sModuleID);
			if (module == null || module.SlotNumber != -1 || module.Symbols.Count < 1)
			{
				Program.Bug();
				return null;
			}

			Symbol baseSymbol = module.Symbols[0];
			// The array must hold exactly its base plus NumberOfMedia symbols, or the update is
			// refused.
			if (!baseSymbol.IsBaseSymbol || baseSymbol.NumberOfMedia != module.Symbols.Count - 1)
			{
				Program.Bug();
				return null;
			}

			// Get the array name from the symbol name assume, S.RIO.<RIO>.<Array>
			int ixDot = baseSymbol.MasterName.LastIndexOf('.');
			if (ixDot <= 0)
			{
				Program.Bug();
				return null;
			}

			// update master name of basis symbol, S.RIO.<RIO Name>.<Array Name>
			bool bRenameArray = false;
			// The name comparison ignores case, so changing only the case does not count as a
			// rename.
			if (sArrayName.Length != baseSymbol.MasterName.Length - ixDot - 1)
			{
				bRenameArray = true;
			}
			else if (0 != String.Compare(sArrayName, 0, baseSymbol.MasterName, ixDot + 1, sArrayName.Length, true))
			{
				bRenameArray = true;
			}

			if (bRenameArray)
			{
				// User has changed the Array name, update the symbol and base address
				baseSymbol.MasterName = string.Format("S.RIO.{0}.{1}", sStnSymbol, sArrayName);
				baseSymbol.SlaveName = string.Format("S.RIO.{0}", sArrayName);
				UpdateBaseAddress(stationID, sModuleID, true, 0, baseSymbol.MasterAddress);
				UpdateBaseAddress(stationID, sModuleID, false, 0, baseSymbol.SlaveAddress);
			}

			IsModified = true;
			AddToBuildList(stn.FilePath);

			Symbol.Modes newMode = Symbol.Modes.None;
			if (direction == 0)  // PCD to DTA
			{
				newMode = sType == "R" ? Symbol.Modes.AnalogueOutput : Symbol.Modes.DigitalOutput;
			}
			else
			{
				newMode = sType == "R" ? Symbol.Modes.AnalogueInput : Symbol.Modes.DigitalInput;
			}

			bool bUseMasterSymbolsForAdds = baseSymbol.MasterAddress.Length == 0;
			bool bUseIntegerAddresses = false;
			int iVal = 0;
			if (int.TryParse(baseSymbol.MasterAddress, out iVal))
			{
				bUseIntegerAddresses = true;
			}


			bool bUseSlaveSymbolsForAdds = baseSymbol.SlaveAddress.Length == 0;
			bool bUseSlaveIntegerAddresses = false;
			int iVal2 = 0;
			if (int.TryParse(baseSymbol.SlaveAddress, out iVal2))
			{
				bUseSlaveIntegerAddresses = true;
			}

			if (baseSymbol.NumberOfMedia != numberOfMedia)
			{
				IsModified = true;

				int moreMedia = numberOfMedia - baseSymbol.NumberOfMedia;
				if (moreMedia > 0)
				{
					// New media continue from the current media count, so growing from 4 to 6 adds
					// indexes 4 and 5.
					int symbolIndex = module.Symbols.Count - 1;
					while (moreMedia != 0)
					{
						Symbol symbolLine = new Symbol();
						if (bCreateDefaultSymbolNames)
						{
							symbolLine.MasterName = string.Format("RIO.{0}.{1}{2:00}", sStnSymbol, sArrayName, symbolIndex);
							symbolLine.SlaveName = string.Format("RIO.{0}{1:00}", sArrayName, symbolIndex);
						}
						symbolLine.Type = sType;
						symbolLine.Mode = newMode;
						if (bUseMasterSymbolsForAdds)
						{
							symbolLine.MasterAddress = string.Format("{0} + {1}", baseSymbol.MasterName, symbolIndex);
						}
						else if (bUseIntegerAddresses)
						{
							symbolLine.MasterAddress = (iVal + symbolIndex).ToString();
						}
						else
						{
							symbolLine.MasterAddress = string.Format("{0} + {1}", baseSymbol.MasterAddress, symbolIndex);
						}
						if (bUseSlaveSymbolsForAdds)
						{
							symbolLine.SlaveAddress = string.Format("{0} + {1}", baseSymbol.SlaveName, symbolIndex);
						}
						else if (bUseSlaveIntegerAddresses)
						{
							symbolLine.SlaveAddress = (iVal2 + symbolIndex).ToString();
						}
						else
						{
							symbolLine.SlaveAddress = string.Format("{0} + {1}", baseSymbol.SlaveAddress, symbolIndex);
						}

						symbolLine.MasterTagNames = "S_RIO";
						symbolLine.SlaveTagNames = "S_RIO";
						module.Symbols.Add(symbolLine);
						moreMedia--;
						symbolIndex++;
					}
				}
				else
				{
					// Delete media
					module.Symbols.RemoveRange(numberOfMedia + 1, -moreMedia);
				}
				baseSymbol.NumberOfMedia = numberOfMedia;
			}

			if (baseSymbol.Type != sType)
			{
				IsModified = true;
				foreach (Symbol symbol in module.Symbols)
				{
					symbol.Type = sType;
				}
			} 
			if (baseSymbol.Mode != newMode)
			{
				IsModified = true;
				foreach (Symbol symbol in module.Symbols)
				{
					symbol.Mode = newMode;
				}
			}

			// Trigger automatic transfer ID allocation
			if(baseSymbol.TransferID > 0)
			{
				baseSymbol.TransferID = -baseSymbol.TransferID;
			}

			return module;
		}

		public bool DeleteDataTransferModule(int stationID, string sModuleID)
		{
			Station stn = FindStationID(stationID);
			if (stn == null)
			{
				Program.Bug();
				return false;
			}

			Module module = FindModuleID(stn.DataTransfers, sModuleID);
			if (module == null || module.SlotNumber != -1)
			{
				Program.Bug();
				return false;
			}
			stn.DataTransfers.Remove(module);

			IsModified = true;
			AddToBuildList(stn.FilePath);

			return true;
		}

		/// <summary>
		/// Compares sArrayName, ignoring case, with the last dotted part of each other array's
		/// Manager base name; sModuleID excludes the array being edited. Bad data is reported and
		/// returns true.
		/// </summary>
		public bool DataTransferArrayNameUsed(int stationID, string sModuleID, string sArrayName)
		{
			Station stn = Program.Network.FindStationID(stationID);
			if (stn == null)
			{
				Program.Bug();
				return true;
			}

			if(stn.DataTransfers == null)
			{
				return false;
			}

			for (int ixModule = 0; ixModule < stn.DataTransfers.Count; ixModule++)
			{
				Module module = stn.DataTransfers[ixModule];
				if(module.Symbols == null || module.Symbols.Count == 0)
				{
					Program.Bug();
					return true;
				}

				if (sModuleID != null && sModuleID == module.ModuleID)  
				{
					continue;
				}

				Symbol symbol = module.Symbols[0];
				int ixDot = symbol.MasterName.LastIndexOf('.');
				if (ixDot < 0)
				{
					Program.Bug();
					return true;
				}
				if (sArrayName.Length == symbol.MasterName.Length - ixDot - 1 && 0 == String.Compare(sArrayName, 0, symbol.MasterName, ixDot + 1, sArrayName.Length, true))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Only a real change marks the network modified, adds the station to the build list and
		/// negates a positive transfer ID for renumbering.
		/// </summary>
		public bool UpdateTransferRate(int stationID, string sModuleID, int baseIndex, int transferRate)
		{
			Station station = FindStationID(stationID);
			Module module = FindModule(stationID, sModuleID);
			if (station == null || module == null)
			{
				Program.Bug();
				return false;
			}

			if (baseIndex >= module.Symbols.Count)
			{
				Program.Bug();
				return false;
			}

			Symbol baseSymbol = module.Symbols[baseIndex];
			if(!baseSymbol.IsBaseSymbol)
			{
				Program.Bug();
				return false;
			}

			if(baseSymbol.TransferRate != transferRate)
			{
				baseSymbol.TransferRate = transferRate;
				IsModified = true;
				AddToBuildList(station.FilePath);

				if(baseSymbol.TransferID > 0)
				{
					// Trigger automatic transfer ID allocation
					baseSymbol.TransferID = -baseSymbol.TransferID;
				}
			}
			return true;
		}

		/// <summary>
		/// symbolOffset is 0-based among the media after the base at baseIndex, so the symbol sits
		/// at baseIndex + symbolOffset + 1. An out-of-range offset or an index that is not a base
		/// is reported and returns null.
		/// </summary>
		public Symbol FindSymbol(int stationID, string sModuleID, int baseIndex, int symbolOffset)
		{
			Module module = Program.Network.FindModule(stationID, sModuleID);
			if (module != null)
			{
				int symbolIndex = baseIndex + symbolOffset + 1;
				if (symbolIndex < module.Symbols.Count)
				{
					Symbol symbolBase = module.Symbols[baseIndex];
					if (symbolBase != null && symbolBase.IsBaseSymbol && symbolOffset < symbolBase.NumberOfMedia)
					{
						Symbol symbol = module.Symbols[symbolIndex];
						if (symbol != null)
						{
							return symbol;
						}
					}
				}
			}
			Program.Bug();
			return null;
		}

		#endregion Edit Network Functions

		/// <summary>
		/// The station range starts from MasterID, with 0 treated as unset, and NumStationIDs
		/// counts the stations plus the master. The transfer range covers base symbols with
		/// non-negative IDs. An ID of 0 adds to the count but is treated as unset for the minimum.
		/// </summary>
		public void GetIDInfo(out int FirstStationID, out int LastStationID, out int NumStationIDs, out int FirstTransferID, out int LastTransferID, out int NumTransferIDs)
		{
			int firstStationID = MasterID;
			int lastStationID =  0;

			int firstTransferID = 0;
			int lastTransferID = 0;
			int numTransferIDs = 0;

			foreach (Station station in Stations)
			{
				if(station.StationID < firstStationID || firstStationID == 0)
				{
					firstStationID = station.StationID;
				}
				if (station.StationID > lastStationID)
				{
					lastStationID = station.StationID;
				}

				foreach (Module module in station.Modules)
				{
					foreach(Symbol symbol in module.Symbols)
					{
						if(symbol.IsBaseSymbol && symbol.TransferID >= 0)
						{
							if(symbol.TransferID < firstTransferID || firstTransferID == 0)
							{
								firstTransferID = symbol.TransferID;
							}
							if(symbol.TransferID > lastTransferID)
							{
								lastTransferID = symbol.TransferID;
							}
							numTransferIDs++;
						}
					}
				}
				if(station.DataTransfers != null)
				{
					foreach (Module module in station.DataTransfers)
					{
						foreach(Symbol symbol in module.Symbols)
						{
							if(symbol.IsBaseSymbol && symbol.TransferID >= 0)
							{
								if(symbol.TransferID < firstTransferID || firstTransferID == 0)
								{
									firstTransferID = symbol.TransferID;
								}
								if(symbol.TransferID > lastTransferID)
								{
									lastTransferID = symbol.TransferID;
								}
								numTransferIDs++;
							}
						}
					}
				}
			}
			FirstStationID = firstStationID;
			LastStationID = lastStationID;
			NumStationIDs = Stations.Count + 1;

			FirstTransferID = firstTransferID;
			LastTransferID = lastTransferID;
			NumTransferIDs = numTransferIDs;
		}

		/// <summary>
		/// Gives the master firstID and the stations consecutive IDs in list order. firstID 10 with
		/// three stations gives master 10, stations 11, 12 and 13, and NextStationID 14. Any change
		/// forces a full rebuild.
		/// </summary>
		public void SetStationIDs(int firstID)
		{
			if (MasterID != firstID)
			{
				this.IsModified = true;
				bBuildAll = true;
			}
			MasterID = firstID++;

			foreach (Station station in Stations)
			{
				if (station.StationID != firstID)
				{
					this.IsModified = true;
					bBuildAll = true;
				}
				station.StationID = firstID++;
			}

			NextStationID = firstID;
		}

		/// <summary>
		/// With offset 1024, station number 3 gives "1036". The offset is taken from
		/// Program.Network rather than from this instance.
		/// </summary>
		public string GetPeripheralID(int stationNumber)
		{
			if (stationNumber < 0)
			{
				Program.Bug();
				return "";
			}
			return ((Program.Network.PeripheralIDOffset + (stationNumber * 4))).ToString();
		}

		/// <summary>
		/// Groups each station's enabled base symbols into tables by direction and rate, splitting
		/// a table when it would pass MaxTransferLengthInBytes, and gives every symbol in a table
		/// the same ID. With firstID above 0, all tables are renumbered from firstID. Otherwise a
		/// table keeps its shared ID unless a member has none or a negative one, members disagree,
		/// or the ID is already used. Returns true when any ID changed.
		/// </summary>
		public bool AssignDataTransferIDs(int firstID)
		{
			int nextTransferID = firstID > 0 ? firstID : NextTransferID;
			Hashtable mediaTables = new Hashtable();
			Hashtable usedIDs = new Hashtable();
			bool bEnableChanged = false;

			foreach (Station station in this.Stations)
			{
				mediaTables.Clear();
				usedIDs.Clear();

				// Get a list of all I/O socket modules
				// We don't need to bother renumbering disabled slots as we can assume transfer ID 0
				// will not be an ID transfer ID
				foreach (Module module in station.Modules)
				{
					foreach (Symbol symbol in module.Symbols)
					{
						if (symbol.IsBaseSymbol)
						{
							// A disabled module's old ID is recorded as used so no enabled table
							// on this station keeps it, and then its own ID is cleared to 0.
							if (module.TransferDisabled)
							{
								if (!usedIDs.Contains(symbol.TransferID))
								{
									usedIDs.Add(symbol.TransferID, null);
								}
								symbol.TransferID = 0;
								continue;
							}

							if (!this.addToList(ref mediaTables, symbol))
							{
								return false;
							}
						}
					}
				}
				if (station.DataTransfers != null)
				{
					foreach (Module module in station.DataTransfers)
					{
						foreach (Symbol symbol in module.Symbols)
						{
							if (symbol.IsBaseSymbol)
							{
								if (module.TransferDisabled)
								{
									if (!usedIDs.Contains(symbol.TransferID))
									{
										usedIDs.Add(symbol.TransferID, null);
									}
									symbol.TransferID = 0;
									continue;
								}
								if (!this.addToList(ref mediaTables, symbol))
								{
									return false;
								}
							}
						}
					}
				}

				// The old IDs of each mixed table are recorded as used, so a consistent table on
				// the same station that holds one of them is renumbered too. usedIDs is cleared
				// per station.
				if (firstID <= 0)
				{
					// Look for any mixed groups of modules that share the same transfer ID.
					// In that case, remove the existing transfer IDs and renumber them below.
					foreach (DictionaryEntry entry in mediaTables)
					{
						DtaList dList = entry.Value as DtaList;
						if (dList == null)
						{
							Program.Bug();
							return false;
						}

						List<Symbol> symbols = dList.Symbols;
						int ixVal = 0;

						bool bMixed = false;
						foreach (Symbol symbol in symbols)
						{
							if (symbol.TransferID <= 0)
							{
								bMixed = true;
								break;
							}

							if (ixVal == 0)
							{
								ixVal = symbol.TransferID;
							}
							else if (ixVal != symbol.TransferID)
							{
								bMixed = true;
								break;
							}
						}

						if (bMixed)
						{
							foreach (Symbol symbol in symbols)
							{
								// Negative IDs left by edits are recorded by their absolute value.
								int transferID = symbol.TransferID < 0 ? -symbol.TransferID : symbol.TransferID;
								if (transferID != 0 && !usedIDs.Contains(transferID))
								{
									usedIDs.Add(transferID, null);
								}
							}
						}
					}
				}

				// Create consistent ID transferIDs
				bool bStationEnableChanged = false;
				foreach (DictionaryEntry entry in mediaTables)
				{
					int ixVal = 0;
					bool bAssign = firstID > 0;
					DtaList dList = entry.Value as DtaList;
					List<Symbol> symbols = dList.Symbols;
					if (symbols == null)
					{
						Program.Bug();
						return false;
					}

					if (!bAssign)
					{
						// Check do all the symbols have the same non zero transfer ID
						foreach (Symbol symbol in symbols)
						{
							if (symbol.TransferID <= 0)
							{
								bAssign = true;
								break;
							}
							if (ixVal == 0)
							{
								ixVal = symbol.TransferID;
							}
							else if (ixVal != symbol.TransferID)
							{
								bAssign = true;
								break;
							}

							if (usedIDs.Contains(symbol.TransferID))
							{
								bAssign = true;
								break;
							}
						}
					}

					// Tables are visited in Hashtable order, which is not sorted, so which of two
					// tables gets the lower new ID is not defined.
					if (bAssign)
					{
						bEnableChanged = true;
						bStationEnableChanged = true;
						foreach (Symbol symbol in symbols)
						{
							symbol.TransferID = nextTransferID;
						}
						nextTransferID++;
					}
				}
				if (bStationEnableChanged)
				{
					// Only stations that got a new ID are added to the build list.
					this.AddToBuildList(station.FilePath);
				}

			}
			if (bEnableChanged)
			{
				this.IsModified = true;
				// The counter moves on only when something was assigned; for a pass with firstID
				// above 0 it ends just past the last ID given out.
				NextTransferID = nextTransferID;
			}

			return bEnableChanged;   // To regenerate database on master SRC file
		}

		/// <summary>
		/// The byte limit for one transfer table, checked by addToList.
		/// </summary>
		protected int MaxTransferLengthInBytes = 1024;

		/// <summary>
		/// Sizes a base symbol in bytes, flags at one bit each rounded up and registers at 4 bytes
		/// each, so 10 flags take 2 bytes and 300 registers take 1200. The symbol goes into the
		/// first table of its direction and rate that is not full. Keys are "I" or "O" plus the
		/// rate, then ":1", ":2" and so on for overflow tables. A range larger than the limit still
		/// gets a table of its own.
		/// </summary>
		private bool addToList(ref Hashtable table, Symbol sym)
		{
			if(!sym.IsBaseSymbol)
			{
				Program.Bug();
				return false;
			}

			int iSize = 0;
			if (sym.Type == "F")
			{
				// digital
				iSize = (sym.NumberOfMedia + 7) / 8;  // round up to nearest byte
			}
			else if (sym.Type == "R")
			{
				// analogue
				iSize = sym.NumberOfMedia * 4;
			}
			else
			{
                // Unknown media type
				Program.Bug();
                return false;
            }

			bool isInput = sym.Mode == Symbol.Modes.AnalogueInput || sym.Mode == Symbol.Modes.DigitalInput;

			// Find entry that can fit the next module
			string sTableName = string.Format("{0}{1}", isInput ? 'I' : 'O', sym.TransferRate);
			string sKeyName = sTableName;  // Remember the name of the first table for changes in comms bytes
			DtaList dList = null;
			int ixTable = 0;
			// Walks past full tables and stops at the first missing key or the first table that is
			// not yet full.
			while (true)
			{
				if (!table.ContainsKey(sTableName))
				{
					break;
				}
				dList = table[sTableName] as DtaList;
				if (!dList.IsFull)
				{
					break;
				}
				sTableName = string.Format("{0}:{1}", sKeyName, ++ixTable);
			}

			if (dList == null)
			{
				dList = new DtaList();
				table.Add(sTableName, dList);
			}
			else if (iSize + dList.NumberOfBytes > this.MaxTransferLengthInBytes)
			{
				dList.IsFull = true;
				sTableName = string.Format("{0}:{1}", sKeyName, ++ixTable);
				if (table.ContainsKey(sTableName))
				{
					Program.Bug();
					return false;
				}
				dList = new DtaList();
				table.Add(sTableName, dList);
			}

			dList.NumberOfBytes += iSize;
			dList.Symbols.Add(sym);

			return true;
		}

		/// <summary>
		/// One transfer table: the symbols that share an ID, the bytes they use, and whether a
		/// later symbol has already overflowed it.
		/// </summary>
		private class DtaList
		{
			public bool IsFull;
			public int NumberOfBytes;
			public List<Symbol> Symbols = new List<Symbol>();
		}

		#region Station Things

		/// <summary>
		/// Renaming also moves FilePath to "&lt;parent&gt;\&lt;name&gt;\&lt;name&gt;.lanverex5pc"
		/// and renames Manager symbols that still have their default names. The description is then
		/// read again from the station's file. Returns true when either the name or the description
		/// changed.
		/// </summary>
		public bool RenameStation(string sOldName, string sNewName)
		{
			bool bChanged = false;
			Station station;

			station = FindStationName(sOldName);
			if (station == null)
			{
				Program.Bug();
				return false;
			}

			if (String.Compare(station.StationName, sNewName) != 0)
			{
				bChanged = true;
				station.StationName = sNewName;
				string sDir = Path.GetDirectoryName(Path.GetDirectoryName(station.FilePath));

				station.FilePath = sDir + @"\" + sNewName + @"\" + sNewName + ".lanverex5pc";

				RenameMasterBaseAddressSymbols(ref station, sOldName);
				AddToBuildList(station.FilePath);
			}

			sb.Length = 0;
			// The description is read from the Description key of the project's [Device] section,
			// up to 255 characters, and backslash-n pairs become line breaks as in Read.
			Utils.GetPrivateProfileString("Device", "Description", "", sb, 255, station.FilePath);
			sb.Replace("\\n", "\r\n");
			string sNewDescription = sb.ToString();
			if (String.Compare(sNewDescription, station.Description) != 0)
			{
				bChanged = true;
				station.Description = sNewDescription;
			}

			return bChanged;   // Indicates to GUI that RIO has changed.
		}

		/// <summary>
		/// A Manager name equal to what GetMasterSymbolName derives from the old station symbol
		/// counts as a default name and is rebuilt for the new one, while base symbols are always
		/// renamed. When a base has no Manager address, media addresses that contain the old
		/// default base name get the new one. Only hardware modules are visited, and each symbol's
		/// first rename keeps its old name for GlobalSymbolRenamed.
		/// </summary>
		public void RenameMasterBaseAddressSymbols(ref Station station, string sOldStationName)
		{
			// Usually the master symbols will be have S.RIO.<RIOName> prefix
			// If the user has been through the network renaming symbols GUI, it will be RIO.<RIOName> prefix

			string sOldSymName = Utils.GetSymbolFromName(sOldStationName);
			string sNewSymName = Utils.GetSymbolFromName(station.StationName);

			string sCheckName;
			string sNewName;

			// If addresses are not entered, used the name, usually another symbol
			string sBaseMasterAddrName = null;
			string sBaseSymbolName = null;
			bool bRename = false;
			foreach (Module module in station.Modules)
			{
				foreach (Symbol symbol in module.Symbols)
				{
					sCheckName = GetMasterSymbolName(symbol, sOldSymName);
					if (0 == String.Compare(symbol.MasterName, sCheckName))
					{
						// The symbol name has not been changed manually
						if (string.IsNullOrEmpty(symbol.OriginalMasterName))
						{
							symbol.OriginalMasterName = symbol.MasterName;
							this.bMasterSymbolRenamed = true;
						}
						symbol.MasterName = GetMasterSymbolName(symbol, sNewSymName);
						bRename = true;
					}

					if (symbol.IsBaseSymbol)
					{
						// An empty base address means the media addresses read "<base name> + n",
						// so the old default base name is kept for the replacement below; a
						// numeric base clears it.
						sBaseMasterAddrName = string.IsNullOrEmpty(symbol.MasterAddress) ? sCheckName : string.Empty;
						sBaseSymbolName = this.GetMasterSymbolName(symbol, sNewSymName);
						if (string.IsNullOrEmpty(symbol.OriginalMasterName))
						{
							symbol.OriginalMasterName = symbol.MasterName;
							this.bMasterSymbolRenamed = true;
						}

						symbol.MasterName = sBaseSymbolName;

						bRename = true;
					}
					else if (!string.IsNullOrEmpty(sBaseMasterAddrName))
					{
						string sNewAddress = symbol.MasterAddress.Replace(sBaseMasterAddrName, sBaseSymbolName);
						if (sNewAddress != symbol.MasterAddress)
						{
							symbol.MasterAddress = sNewAddress;
							bRename = true;
						}
					}
				}
			}
			if (bRename)
			{
				IsModified = true;
				AddToBuildList(MasterPath);
			}
		}

		/// <summary>
		/// Resets the rename tracking on every symbol, hardware and arrays alike, and makes all of
		/// them renamable.
		/// </summary>
		public void GlobalSymbolRenameDone()
		{
			bMasterSymbolRenamed = false;
			bSlaveSymbolRenamed = false;

			foreach (Station station in Stations)
				foreach (Module module in station.Modules)
					foreach (Symbol symbol in module.Symbols)
					{
						symbol.bMasterSymbolRenamable = true;
						symbol.bSlaveSymbolRenamable = true;
						symbol.OriginalMasterName = null;
						symbol.OriginalSlaveName = null;
					}

			foreach (Station station in Stations)
			{
				if (station.DataTransfers != null)
				{
					foreach (Module module in station.DataTransfers)
						foreach (Symbol symbol in module.Symbols)
						{
							symbol.bMasterSymbolRenamable = true;
							symbol.bSlaveSymbolRenamable = true;
							symbol.OriginalMasterName = null;
							symbol.OriginalSlaveName = null;
						}
				}
			}
		}

		/// <summary>
		/// True only when a rename flag is set, the RenamePublicSymbols option is not "0", and some
		/// symbol still has a saved original name and a nonempty current name. RIO-side renames
		/// count only for arrays on stations with a program.
		/// </summary>
		public bool GlobalSymbolRenamed()
		{
			if (!this.bMasterSymbolRenamed && !this.bSlaveSymbolRenamed)
			{
                return false;
            }

			string sVal = LanverexLib.GetSPMOption("RenamePublicSymbols");
			if (!string.IsNullOrEmpty(sVal))
			{
				if (sVal == "0")
				{
					return false;
				}
			}

			foreach (Station station in Stations)
			{
				foreach (Module module in station.Modules)
				{
					foreach (Symbol symbol in module.Symbols)
					{
						if (symbol.OriginalMasterName != null && symbol.MasterName.Length > 0)
						{
							return true;
						}
						if (station.HasProgram && module.SlotNumber == -1 &&
							symbol.OriginalSlaveName != null && symbol.SlaveName.Length > 0)
						{
							return true;
						}
					}
				}
				if (station.DataTransfers != null)
				{
					foreach (Module module in station.DataTransfers)
					{
						foreach (Symbol symbol in module.Symbols)
						{
							if (symbol.OriginalMasterName != null && symbol.MasterName.Length > 0)
							{
								return true;
							}
							if (station.HasProgram && module.SlotNumber == -1 &&
								symbol.OriginalSlaveName != null && symbol.SlaveName.Length > 0)
							{
								return true;
							}
						}
					}
				}
			}

			return false;
		}

		#endregion Station Things

		#region Build Things

		/// <summary>
		/// Marks the Manager's hardware file with BuildAllRequired=1 in [MediaAssignment] and
		/// deletes each station's build outputs. The master's own outputs are not deleted here.
		/// </summary>
		public void ForceBuildAll()
		{
			Utils.WritePrivateProfileString("MediaAssignment", "BuildAllRequired", "1", HWPath);
			foreach (Station station in Stations)
			{
				ForceRebuild(station.FilePath);
			}
		}

		/// <summary>
		/// Deletes the .srcrio and .pcd files named after the given path and every .srio file in
		/// its directory. Any file system error is swallowed, so a partial deletion is possible.
		/// </summary>
		public void ForceRebuild(string sDevPath)
		{
			// This will force a rebuild (translate) of the PG PROJ file so the RIO network changes are updated
			// Delete the translation phase files, that is their last modified time stamp will be now

			try
			{
				string sDirPath = Path.GetDirectoryName(sDevPath);
				string sFileName = Path.GetFileNameWithoutExtension(sDevPath);

				string sVal = Path.Combine(sDirPath, sFileName + ".srcrio");
				if (File.Exists(sVal))
				{
					Utils.DeleteFile(sVal);
				}

				sVal = Path.Combine(sDirPath, sFileName + ".pcd");
				if (File.Exists(sVal))
				{
					Utils.DeleteFile(sVal);
				}

				string[] sFiles = Directory.GetFiles(sDirPath, "*.srio");
				foreach (string sFile in sFiles)
				{
					Utils.DeleteFile(sFile);
				}
			}
			catch (Exception)
			{
			}
		}

		#endregion Build Things

		#region Network Data

		/// <summary>
		/// StationID identifies a station for the lookups, while StationNumber is its 0-based
		/// position in name order and is used for peripheral IDs. DataTransfers stays null until
		/// the first array; GetModuleCount and GetModule treat hardware modules and arrays as one
		/// list.
		/// </summary>
		[Serializable]
		public class Station
		{
			public int StationID;
			public int StationNumber;
			public string StationName;
			public string Description;
			public string Address;
			public string DeviceType;
			public string FilePath;
			public bool HasProgram;
			public bool IsClone;
			public bool IsEnabled;
			public bool IsReadOnly;
			public bool bSlaveUsesAbsAddressing;
			public int BaseFlagAdds;
			public int BaseRegisterAdds;
			public DateTime LanverexDevFileTime;
			public List<Module> Modules;
			public List<Module> DataTransfers;

			public Station()
			{
				StationID = 0;
				IsEnabled = true;
				BaseFlagAdds = DefaultSlaveBaseFlagAdds;
				BaseRegisterAdds = DefaultSlaveBaseRegisterAdds;
				Modules = new List<Module>();
			}

			/// <summary>
			/// Copies the scalar fields only: Modules starts empty and DataTransfers is null. With
			/// bUseNewID, it takes the current NextStationID and then increments it, so with the
			/// counter at 6 the copy gets 6, whereas GetNewStationID would return 7.
			/// </summary>
			public Station(Station stn, bool bUseNewID)
			{
				StationID = bUseNewID ? Network.NextStationID++ : stn.StationID;
				StationName = stn.StationName;
				StationNumber = stn.StationNumber;
				Description = stn.Description;
				Address = stn.Address;
				DeviceType = stn.DeviceType;
				FilePath = stn.FilePath;
				HasProgram = stn.HasProgram;
				IsClone = stn.IsClone;
				IsEnabled = stn.IsEnabled;
				IsReadOnly = stn.IsReadOnly;
				LanverexDevFileTime = stn.LanverexDevFileTime;
				bSlaveUsesAbsAddressing = stn.bSlaveUsesAbsAddressing;
				BaseFlagAdds = stn.BaseFlagAdds;
				BaseRegisterAdds = stn.BaseRegisterAdds;
				Modules = new List<Module>();
			}

			public int GetModuleCount()
			{
				if (DataTransfers != null)
				{
					return Modules.Count + DataTransfers.Count;
				}
				return Modules.Count;
			}

			/// <summary>
			/// Indexes below Modules.Count are hardware modules and the rest are arrays. With 3
			/// modules and 2 arrays, index 4 is the second array and index 5 gives null.
			/// </summary>
			public Module GetModule(int ixModule)
			{
				if (ixModule < Modules.Count)
				{
					return Modules[ixModule];
				}
				if (DataTransfers == null)
				{
					return null;
				}
				ixModule -= Modules.Count;
				if (ixModule >= DataTransfers.Count)
				{
					return null;
				}
				return DataTransfers[ixModule];
			}
		}

		/// <summary>
		/// Symbols holds, for each range, a base symbol followed by its NumberOfMedia media
		/// symbols. Data transfer arrays use slot -1 and a single range.
		/// </summary>
		[Serializable]
		public class Module
		{
			public string ModuleDesc;
			public string ModuleID;
			public int SlotNumber;
			public int NumberOfSlots;
			public int NumberOfRanges;
			public bool TransferDisabled;
			public List<Symbol> Symbols;

			public Module()
			{
				Symbols = new List<Symbol>();
			}

			/// <summary>
			/// Copies the description, ID, slot and disabled flag. The slot count, range count and
			/// symbols are not copied.
			/// </summary>
			public Module(Module module)
			{
				ModuleDesc = module.ModuleDesc;
				ModuleID = module.ModuleID;
				SlotNumber = module.SlotNumber;
				TransferDisabled = module.TransferDisabled;
				Symbols = new List<Symbol>();
			}
		}

		/// <summary>
		/// A base symbol carries its range's transfer ID, rate and media count, while a media
		/// symbol has NumberOfMedia 1. Master fields describe the Manager side and Slave fields the
		/// RIO side. TransferID 0 means unassigned, and a negative value marks an ID to be
		/// replaced.
		/// </summary>
		[Serializable]
		public class Symbol : ICloneable
		{
			public enum Modes
			{
				/// <summary>
				/// These names are also the text stored as BaseMode, converted through the two
				/// GetSymbolMode overloads.
				/// </summary>
				None = 0,
				DigitalInput = 1,
				DigitalOutput = 2,
				AnalogueInput = 3,
				AnalogueOutput = 4,
			}

			public bool IsBaseSymbol;
			public int TransferID;
			public int TransferRate;
			public int NumberOfMedia;
			public string Type;
			public Modes Mode;
			public bool bNotUsed;
			public bool bMasterSymbolRenamable;
			public bool bSlaveSymbolRenamable;
			/// <summary>
			/// Set on the first rename so GlobalSymbolRenamed can detect pending renames; null
			/// means no rename is pending.
			/// </summary>
			public string OriginalMasterName;
			public string OriginalSlaveName;
			/// <summary>
			/// The text fields start empty so the many Length checks on them never meet null.
			/// </summary>
			public string MasterName = string.Empty;
			public string MasterComment = string.Empty;
			public string MasterTagNames = string.Empty;
			public string MasterAddress = string.Empty;
			public string SlaveName = string.Empty;
			public string SlaveComment = string.Empty;
			public string SlaveTagNames = string.Empty;
			public string SlaveAddress = string.Empty;

			public Symbol()
			{
				Mode = Modes.None;
			}

			/// <summary>
			/// Copies every field, including the rename tracking.
			/// </summary>
			public Symbol(Symbol symbol)
			{
				IsBaseSymbol = symbol.IsBaseSymbol;
				TransferID = symbol.TransferID;
				TransferRate = symbol.TransferRate;
				NumberOfMedia = symbol.NumberOfMedia;
				Type = symbol.Type;
				Mode = symbol.Mode;
				bNotUsed = symbol.bNotUsed;
				MasterAddress = symbol.MasterAddress;
				MasterName = symbol.MasterName;
				MasterComment = symbol.MasterComment;
				MasterTagNames = symbol.MasterTagNames;
				SlaveAddress = symbol.SlaveAddress;
				SlaveName = symbol.SlaveName;
				SlaveComment = symbol.SlaveComment;
				SlaveTagNames = symbol.SlaveTagNames;
				bMasterSymbolRenamable = symbol.bMasterSymbolRenamable;
				bSlaveSymbolRenamable = symbol.bSlaveSymbolRenamable;
				OriginalMasterName = symbol.OriginalMasterName;
				OriginalSlaveName = symbol.OriginalSlaveName;
			}

			public object Clone()
			{
				return new Symbol(this);
			}
		}

		/// <summary>
		/// Utils.OrdinalCompare sets the order. Every station sort here uses this comparer, so
		/// positions agree between Read, Write and RenumberAllStations.
		/// </summary>
		protected class StationNameComparer : IComparer<Station>
		{
			int IComparer<Station>.Compare(Station x, Station y)
			{
				return Utils.OrdinalCompare(x.StationName, y.StationName);
			}
		}

		#endregion Network Data

	}
}
