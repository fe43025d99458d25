using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Net;
using ElveRo.PG5.DeviceConfiguration;
using ElveRo.PG5.SymbolDefinitionBuilder;
using ElveRo.PG5.IOMap;

namespace ElveRo.PG5.SRIOBuilder {
   /// <summary>
   /// Introduction of a new class to read and parse current NET file
   /// In order to clear up the task code.
   /// </summary>
    internal class NetReader {
        #region Constants 

        //---------------------------------------------
        // Sections
        //---------------------------------------------
        // The master
        private const string sSECTION_NETWORK = "Network";
        // General information of a RIO
        private const string sSECTION_STATION = "Stn{0}";
        // Modules informations of a RIO
        private const string sSECTION_MODULE = "Stn{0}:Module{1}";
        /// <summary>
        /// Range sections are keyed by the module's position in the station's module list, not by
        /// its module ID text.
        /// </summary>
        private const string sSECTION_RANGE = "Stn{0}:Module{1}:Range{2}";
        // Input/Output data transfer informations
        private const string sSECTION_DATATRANSFERMASTER = "Stn{0}:DataTransfer{1}:Master";
        /// <summary>
        /// Every data transfer has a Master and a Slave section with the same index; both are read
        /// and compared against each other.
        /// </summary>
        private const string sSECTION_DATATRANSFERSLAVE = "Stn{0}:DataTransfer{1}:Slave";

        //---------------------------------------------
        // Entries
        //---------------------------------------------
        // Section Network - the master
        private const string sENTRY_NETTYPE = "NetworkType";
        private const string sENTRY_COMMSTYPE = "CommsType";
        private const string sENTRY_MASTERID = "MasterID";
        private const string sENTRY_STATIONNUMBER = "StationNumber";
        private const string sENTRY_DIAGNOSTICFLAGADDRESS = "DiagFlagAdds";
        private const string sENTRY_DIAGNOSTICFLAGCOUNT = "DiagFlagCount";
        private const string sENTRY_PERIPHERALIDOFFSET = "PeripheralIDOffset";
        private const string sENTRY_NUMBERSTATIONS = "NumberOfStations";
        // Section General information of a RIO
        private const string sENTRY_NAME = "Name";
        private const string sENTRY_STATIONID = "StationID";
        private const string sENTRY_PATH = "Path";
        private const string sENTRY_ADDRESS = "Adds";
        private const string sENTRY_HASPROGRAM = "Program";
        private const string sENTRY_NUMBERMODULES = "NumberOfModules";
        private const string sENTRY_NUMBEROFDATATRANSFERS = "NumberOfDataTransfers";
        private const string sENTRY_STATIONDISABLED = "Disabled";
        // Section Modules informations of a RIO
        private const string sENTRY_MODULEID = "ModuleID";
        // Range informations of a RIO
        private const string sENTRY_NUMBERRANGES = "NumberOfRanges";
        // Section Data transfer
        private const string sENTRY_TRANSFERDISABLED = "TransferDisabled";
        private const string sENTRY_TRANSFERID = "TransferID";
        private const string sENTRY_TRANSFERRATE = "TransferRate";
        private const string sENTRY_BASEMODE = "BaseMode";
        private const string sENTRY_BASETYPE = "BaseType";
        private const string sENTRY_BASENAME = "BaseName";
        private const string sENTRY_BASEADDRESS = "BaseAdds";
        private const string sENTRY_NUMBERMEDIA = "NumberOfMedia";

        //---------------------------------------------
        // Modes tag
        //---------------------------------------------
        private const string sMODE_DIGITALINPUT = "DigitalInput";
        private const string sMODE_DIGITALOUTPUT = "DigitalOutput";
        private const string sMODE_ANALOGUEINPUT = "AnalogueInput";
        private const string sMODE_ANALOGUEOUTPUT = "AnalogueOutput";

        // General constants
        private const string sETHERNET_RIO = "Ethernet RIO";
        /// <summary>
        /// Module ID given to every mapping built from a DataTransfer section, so later steps can
        /// tell those apart from module-based mappings.
        /// </summary>
        public const string sMODULEID_TRANSFER = "DATA_TRANSFER";
        /// <summary>
        /// Used only as the starting value of the rate in GetMasterTransferParameters; a missing
        /// TransferRate entry falls back to "0", not to this value.
        /// </summary>
        public const int iDEFAULTTRANSFERRATE = 100; // in msec

        #endregion

        IniFile netIni;
        private string _sNetworkFilePath;
        /// <summary>
        /// The object responsible to parse the NET file.
        /// </summary>
        public NetReader() {
            netIni = new IniFile();
        }

        /// <summary>
        /// Open the NET before reading it.
        /// </summary>
        /// <param name="sIniFilePath">NET file path</param>
        /// <returns></returns>
        public bool Open(string sIniFilePath) {
            _sNetworkFilePath = sIniFilePath;
            return netIni.Read(sIniFilePath);
        }

        /// <summary>
        /// Check the network type in NET file and return true if it is an Ethernet RIO network.
        /// </summary>
        /// <returns></returns>
        public bool CheckNetworkType() {
            // The comparison is exact and case-sensitive, so any other spelling of the network
            // type is treated as a different network.
            return (netIni.GetEntryValue(sSECTION_NETWORK, sENTRY_NETTYPE) == sETHERNET_RIO);
        }

        internal uint GetMasterID() {
            uint ui;
            // A missing or unparsable MasterID only gives a warning and yields 0; callers cannot
            // tell it apart from an actual ID of 0.
            if (!uint.TryParse(netIni.GetEntryValue(sSECTION_NETWORK, sENTRY_MASTERID), out ui)) {
                Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceWarning, string.Format("Warning : unable to get master ID in network file '{0}'.", _sNetworkFilePath));
                ui = 0;
            }
            return ui;
        }

        internal bool GetDiagnosticParameters(out uint uiFlagCount, out ushort usPeripheralID) {
            uiFlagCount = 0;
            usPeripheralID = 0;
            // The out values may already hold parsed data when false is returned, e.g. the flag
            // count when only the peripheral offset fails.
            if (!uint.TryParse(netIni.GetEntryValue(sSECTION_NETWORK, sENTRY_DIAGNOSTICFLAGCOUNT), out uiFlagCount)) {
                Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceWarning, string.Format("Warning : unable to get the diagnostic flag count in network file '{0}'.", _sNetworkFilePath));
                return false;
            }
            if (!ushort.TryParse(netIni.GetEntryValue(sSECTION_NETWORK, sENTRY_PERIPHERALIDOFFSET), out usPeripheralID)) {
                Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceWarning, string.Format("Warning : unable to get the peripheral ID offset in network file '{0}'.", _sNetworkFilePath));
                return false;
            }
            return true;
        }

        internal MasterConfiguration.CommsType GetCommunicationType() {
            // Only the exact text "1" selects Broadcast; a missing entry or any other value gives
            // Unicast.
            if (netIni.GetEntryValue(sSECTION_NETWORK, sENTRY_COMMSTYPE) == "1")
                return MasterConfiguration.CommsType.Broadcast;
            else
                return MasterConfiguration.CommsType.Unicast;
        }

        /// <summary>
        /// Get all stations configured in the NET.
        /// </summary>
        /// <param name="rioList"></param>
        /// <returns></returns>
        public bool GetStations(List<RIOConfiguration> rioList) {
            // The count includes disabled stations, so station indexes keep their position in the
            // file even when some are skipped.
            int nbStations = GetNumberOfStations();
            RIOConfiguration rioCfg;
            string sStationSection;
            for (int iStationNumber = 0; iStationNumber < nbStations; iStationNumber++) {

                sStationSection = string.Format(sSECTION_STATION, iStationNumber.ToString());

                rioCfg = new RIOConfiguration();

                // Verify if the station is disable. If yes skip it and continue with next station.
                if (IsRIODisabled(sStationSection)) {
                    Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceInfo, string.Format("Info : RIO station numer '{0}' is disabled.", iStationNumber.ToString()));
                    continue;
                }

                // The reads run in order and stop at the first failure, so later fields of rioCfg
                // stay unset; one bad station fails the whole call.
                if (!GetRIOName(sStationSection, rioCfg) ||
                    !GetRIOStationID(sStationSection, rioCfg) ||
                    !GetRIOStationNumber(sStationSection, rioCfg) ||
                    !GetRIOPath(sStationSection, rioCfg) ||
                    !GetRIOAddress(sStationSection, rioCfg) ||
                    !GetRIOHasProgram(sStationSection, rioCfg)) {
                    Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceError, string.Format("Error : unable to read RIO information for '{0}'.", sStationSection));
                    // Stations already added to rioList stay there when false is returned.
                    return false;
                }

                // StationNumber is the section index, distinct from SlaveNumber, which comes from
                // the StationNumber entry.
                rioCfg.StationNumber = iStationNumber.ToString();
                rioList.Add(rioCfg);
            }
            return true;
        }

        /// <summary>
        /// Get all information about the IO mapping in the NET file for each station in rioList parameter.
        /// </summary>
        /// <param name="rioList"></param>
        /// <returns></returns>
        internal bool GetMasterMapping(List<RIOConfiguration> rioList) {
            List<string> moduleIDs;          // Module index are in the order module appear in NET file.
            List<DataTransfer> dataTransfers;    // List of transfers that will be created

            foreach (RIOConfiguration rioConfig in rioList) {
                // A station with no transfers of either kind is skipped without reading its
                // modules.
                if ((rioConfig.InputTransfers.Count == 0) && (rioConfig.OutputTransfers.Count == 0)) {
                    Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceInfo, string.Format("Info : no IO mapping available for station '{0}'.", rioConfig.RIOName));
                    continue;
                }
                // Get for each stations, the modules ID
                moduleIDs = GetModulesID(rioConfig.StationNumber);
                if (moduleIDs == null) {
                    Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceError, string.Format("Error : unable to find modules ID for station '{0}'.", rioConfig.RIOName));
                    return false;
                }

                // For Input list - Create all transfers declared
                if (!TryToUpdateDataTransferList(rioConfig.RIOName, rioConfig.StationNumber.ToString(), moduleIDs, rioConfig.InputTransfers[0].IOMappings, out dataTransfers)) {
                    return false;
                }
                // The old input list is replaced by the regrouped one, in which disabled ranges
                // and DataTransfer mappings are left out.
                rioConfig.InputTransfers = dataTransfers;

                // For Output list - Create all transfers declared
                if (!TryToUpdateDataTransferList(rioConfig.RIOName, rioConfig.StationNumber.ToString(), moduleIDs, rioConfig.OutputTransfers[0].IOMappings, out dataTransfers)) {
                    return false;
                }
                rioConfig.OutputTransfers = dataTransfers;
            }

            return true;
        }

        internal bool GetDataTransferMapping(List<RIOConfiguration> rioList) {
            foreach (RIOConfiguration rioConfig in rioList) {
                // Only stations that report a program get their DataTransfer sections read.
                if (rioConfig.HasProgram) {
                    if (!GetRIODataTransfer(rioConfig)) {
                        return false;
                    }
                }
            }

            return true;
        }

        #region Section Private methods ------------------------------------
        /// <summary>
        /// To know if RIO station is enabled or not.
        /// </summary>
        /// <param name="sRIOSection">of the form "Stn x"</param>
        /// <returns></returns>
        private bool IsRIODisabled(string sRIOSection) {
            // A missing entry counts as enabled; any value other than "0" disables the station.
            return (netIni.GetEntryValue(sRIOSection, sENTRY_STATIONDISABLED, "0") != "0");
        }

        /// <summary>
        /// Return the number of slave in configuration (included disabled).
        /// </summary>
        /// <returns></returns>
        private int GetNumberOfStations() {
            try {
                // A non-numeric count is logged and gives 0, so GetStations then finds no station
                // and still returns true.
                return int.Parse(netIni.GetEntryValue(sSECTION_NETWORK, sENTRY_NUMBERSTATIONS, "0"));
            } catch {
                Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceError, "Error : unable to get the number of stations");
                return 0;
            }
        }

        /// <summary>
        /// Return number of Modules in RIO. Return "0" if no module found
        /// </summary>
        /// <param name="sStationNumber"></param>
        /// <returns></returns>
        private int GetNumberOfModules(string sStationNumber) {
            try {
                return int.Parse(netIni.GetEntryValue(string.Format(sSECTION_STATION, sStationNumber), sENTRY_NUMBERMODULES, "0"));
            } catch {
                Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceError, string.Format("Error : unable to get the number of modules for the RIO station number '{0}'.", sStationNumber));
                return 0;
            }
        }

        /// <summary>
        /// Get RIO Name.
        /// </summary>
        /// <param name="sRIOSection">of form "Stn x"</param>
        /// <returns>False if the name is empty.</returns>
        private bool GetRIOName(string sRIOSection, RIOConfiguration rioCfg) {
            rioCfg.RIOName = netIni.GetEntryValue(sRIOSection, sENTRY_NAME);
            // An empty or missing name makes the station read fail.
            return !string.IsNullOrEmpty(rioCfg.RIOName);
        }

        /// <summary>
        /// Get RIO Station ID value in terms of the decimal value; return false if error occur.
        /// </summary>
        /// <param name="sRIOSection"></param>
        /// <returns></returns>
        private bool GetRIOStationID(string sRIOSection, RIOConfiguration rioCfg) {
            try {
                // A missing entry makes Parse throw, so the station read fails and is logged.
                rioCfg.StationID = uint.Parse(netIni.GetEntryValue(sRIOSection, sENTRY_STATIONID));
                return true;
            } catch {
                Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceError, string.Format("Error : unable to get the station ID for the RIO station '{0}'.", rioCfg.RIOName));
                return false;
            }
        }

        /// <summary>
        /// Get RIO Station Number value in terms of the decimal value;
        /// </summary>
        /// <param name="sRIOSection"></param>
        /// <returns></returns>
        private bool GetRIOStationNumber(string sRIOSection, RIOConfiguration rioCfg) {
            try {
                rioCfg.SlaveNumber = ushort.Parse(netIni.GetEntryValue(sRIOSection, sENTRY_STATIONNUMBER));
                return true;
            } catch {
                Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceError, string.Format("Error : unable to get the station number for the RIO station '{0}'.", rioCfg.RIOName));
                return false;
            }
        }

        /// <summary>
        /// Set the RIO project folder, resolved relative to the NET file folder.
        /// </summary>
        /// <param name="sRIOSection"></param>
        /// <returns></returns>
        private bool GetRIOPath(string sRIOSection, RIOConfiguration rioCfg) {
            // Get information in NET
            string sPath = netIni.GetEntryValue(sRIOSection, sENTRY_PATH);

            // Convert that in absolute path
            string sMasterPath = System.IO.Path.GetDirectoryName(netIni.GetPath());
            // The master directory is the NET file's own folder, so relative station paths are
            // taken from there.
            string sFullPath = LanverexLib.GetFullPath(sMasterPath, sPath);
            // Folder is the directory that holds the path read from the file, not that path
            // itself.
            rioCfg.Folder = System.IO.Path.GetDirectoryName(sFullPath);

            // Never fails: an empty or odd path is not checked here.
            return true;
        }

        /// <summary>
        /// Get RIO IP address. Return false if format is not correct.
        /// </summary>
        /// <param name="sRIOSection"></param>
        /// <returns></returns>
        private bool GetRIOAddress(string sRIOSection, RIOConfiguration rioCfg) {
            try {
                // A missing or malformed address makes Parse throw and fails the station read.
                rioCfg.IPAddress = IPAddress.Parse(netIni.GetEntryValue(sRIOSection, sENTRY_ADDRESS));
                return true;
            } catch {
                Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceError, string.Format("Error : unable to get station IP address in '{0}'.", sRIOSection));
                return false;
            }
        }

        /// <summary>
        /// Return information if RIO has a program in it. Else return false.
        /// </summary>
        /// <param name="sRIOSection"></param>
        /// <returns></returns>
        private bool GetRIOHasProgram(string sRIOSection, RIOConfiguration rioCfg) {
            try {
                // Only "1" means the station has a program; any other value, including a missing
                // one, gives false without an error.
                rioCfg.HasProgram = (netIni.GetEntryValue(sRIOSection, sENTRY_HASPROGRAM) == "1");
                return true;
            } catch {
                Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceError, string.Format("Error : unable to get the info if the RIO has a program, in '{0}'.", sRIOSection));
                return false;
            }
        }

        #endregion

        #region Master IO Mapping

        /// <summary>
        /// Return all module found in NET file. The first module is the module index "0", the second one index is "1"
        /// ... Each module is listed in the order they appear under the RIO device in the option. The index value is 
        /// used with "ModuleID" and "RangeID" to know the address to use in master.
        /// </summary>
        /// <returns></returns>
        private List<string> GetModulesID(string sStationNumber) {
            int iNbModules;
            // A missing count gives an empty list, not null; only a non-numeric count returns
            // null.
            if (!int.TryParse(netIni.GetEntryValue(string.Format(sSECTION_STATION, sStationNumber), sENTRY_NUMBERMODULES, "0"), out iNbModules)) {
                Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceError, string.Format("Error : unable to get the number of module in '{0}'.", string.Format(sSECTION_STATION, sStationNumber)));
                return null;
            }
            // Fill the list of modules ID (MODULLEN_START_ID)
            List<string> moduleIDs = new List<string>(iNbModules);
            for (int iModule = 0; iModule < iNbModules; iModule++) {
                // A missing ModuleID is stored as "" so list positions stay aligned with module
                // indexes.
                moduleIDs.Add(netIni.GetEntryValue(string.Format(sSECTION_MODULE, sStationNumber, iModule.ToString()), sENTRY_MODULEID, "")); /*NOTE: here list index is use to ID modules no more module ID in file.*/
            }
            return moduleIDs;
        }

        /// <summary>
        /// Get at given address in module for given range the transfer parameters...
        /// </summary>
        /// <param name="sStationName">Station name</param>
        /// <param name="sStationNumber">Station Number</param>
        /// <param name="sModuleNumber">Module number to find in NET</param>
        /// <param name="sRangeNumber">Range number to find in NET</param>
        /// <param name="bTransferIsDisabled">True if transfer is disabled, False else</param>
        /// <param name="sMediaNameMaster">Name of media to use on master station</param>
        /// <param name="uiTransferID">The ID of transfer. Important to setup correct RIO transfer</param>
        /// <param name="iTransferRate">Rate of transfer should be read</param>
        /// <returns></returns>
        private bool GetMasterTransferParameters(string sStationName,
            string sStationNumber, string sModuleNumber, string sRangeNumber,
            ElveRo.PG5.SymbolDefinitionBuilder.SymbolType mediaType, ushort usNumberOfMedia,
            out bool bTransferIsDisabled, out string sMediaNameMaster, out uint uiTransferID, out int iTransferRate) {

            // Flag media are compared as SymbolType.Byte; "R" must pair with Word and "F" with
            // Byte.
            const SymbolType sdWORD = SymbolType.Word;
            const SymbolType sdFLAG = SymbolType.Byte;

            bTransferIsDisabled = false;
            sMediaNameMaster = string.Empty;
            uiTransferID = 0;
            iTransferRate = iDEFAULTTRANSFERRATE;

            //-------------------------------------------------------------------------
            // Verify first if transfer is disabled.
            //-------------------------------------------------------------------------
            if ((netIni.GetEntryValue(string.Format(sSECTION_MODULE, sStationNumber, sModuleNumber), sENTRY_TRANSFERDISABLED, "0")) != "0") {
                bTransferIsDisabled = true;
                Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceInfo, string.Format("Info : In station '{0}', the transfer '{1}' is disabled.", sStationName, string.Format(sSECTION_MODULE, sStationNumber, sModuleNumber)));
                // Returns true for a disabled transfer: it is not an error, and the caller just
                // leaves the mapping out.
                return true;
            }

            // Make sure the IN/OUTPUT media type is same in master and slave
            string sRioModuleType = netIni.GetEntryValue(string.Format(sSECTION_RANGE, sStationNumber, sModuleNumber, sRangeNumber), sENTRY_BASETYPE, "");
            if (!((sRioModuleType == "R" && mediaType == sdWORD) || (sRioModuleType == "F" && mediaType == sdFLAG))) {
                Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceError, string.Format("Error : In station '{0}', the transfer '{1}' has the wrong type.", sStationName, string.Format(sSECTION_RANGE, sStationNumber, sModuleNumber, sRangeNumber)));
                return false;
            }

            // Test if number of media is corresponding to the media type selected in drag and drop.
            // If not something is wrong with the cpt, or symbols files or the RIO configuration.
            ushort usCompareNumberOfMedia;

            // NumberOfMedia in the range must equal the count the mapping already holds, e.g. a
            // mapping of 8 flags needs NumberOfMedia=8.
            if (!ushort.TryParse(netIni.GetEntryValue(string.Format(sSECTION_RANGE, sStationNumber, sModuleNumber, sRangeNumber), sENTRY_NUMBERMEDIA, ""), out usCompareNumberOfMedia)) {
                Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceError, string.Format("Error : In station '{0}', unable to get the number of media transfered for '{1}'.", sStationName, string.Format(sSECTION_RANGE, sStationNumber, sModuleNumber, sRangeNumber)));
                return false;
            }
            if (usCompareNumberOfMedia != usNumberOfMedia) {
                Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceError, string.Format("Error : In station '{0}', media type for transfer '{1}' is not the type defined in device file.", sStationName, string.Format(sSECTION_RANGE, sStationNumber, sModuleNumber, sRangeNumber)));
                return false;
            }

            //-------------------------------------------------------------------------
            // Verify now if media, ID and rate have correct format (set default value)
            //-------------------------------------------------------------------------
            // Get media name on master station
            sMediaNameMaster = netIni.GetEntryValue(string.Format(sSECTION_RANGE, sStationNumber, sModuleNumber, sRangeNumber), sENTRY_BASENAME, "");
            if (string.IsNullOrEmpty(sMediaNameMaster)) {
                Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceError, string.Format("Error : In station '{0}', unable to get the master media name in '{1}'.", sStationName, string.Format(sSECTION_RANGE, sStationNumber, sModuleNumber, sRangeNumber)));
                return false;
            }
            // Get transfer ID
            if (!uint.TryParse(netIni.GetEntryValue(string.Format(sSECTION_RANGE, sStationNumber, sModuleNumber, sRangeNumber), sENTRY_TRANSFERID, "0"), out uiTransferID)) {
                Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceError, string.Format("Error : In station '{0}', unable to get the transfer ID in '{1}'.", sStationName, string.Format(sSECTION_RANGE, sStationNumber, sModuleNumber, sRangeNumber)));
                return false;
            }

            // Get transfer rate
            if (!int.TryParse(netIni.GetEntryValue(string.Format(sSECTION_RANGE, sStationNumber, sModuleNumber, sRangeNumber), sENTRY_TRANSFERRATE, "0"), out iTransferRate)) {
                Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceError, string.Format("Error : In station '{0}', unable to get the transfer rate in '{1}'.", sStationName, string.Format(sSECTION_RANGE, sStationNumber, sModuleNumber, sRangeNumber)));
                return false;
            }

            return true;
        }

        #endregion

        #region RIO IO Mapping

        private bool GetRIODataTransfer(RIOConfiguration rioConfig) {
            uint uiNumberTransfer;
            // A missing or non-numeric count is not an error: the station simply has no data
            // transfers.
            if (!uint.TryParse(netIni.GetEntryValue(string.Format(sSECTION_STATION, rioConfig.StationNumber), sENTRY_NUMBEROFDATATRANSFERS), out uiNumberTransfer)) {
                Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceInfo, string.Format("Info : No data transfer found for station '{0}'.", rioConfig.RIOName));
                return true;
            }
            if (uiNumberTransfer == 0) {
                Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceInfo, string.Format("Info : No data transfer found for station '{0}'.", rioConfig.RIOName));
                return true;
            }
            IOMapping ioMap;
            for (uint uiTransfer = 0; uiTransfer < uiNumberTransfer; uiTransfer++) {
                string sSectionMaster = string.Format(sSECTION_DATATRANSFERMASTER, rioConfig.StationNumber, uiTransfer.ToString());
                string sSectionSlave = string.Format(sSECTION_DATATRANSFERSLAVE, rioConfig.StationNumber, uiTransfer.ToString());
                string sEntry;

                // Verify if transfer is disabled, if yes , skip to next transfer.
                sEntry = netIni.GetEntryValue(sSectionMaster, sENTRY_TRANSFERDISABLED, "");
                // Only the exact text "1" disables a transfer here, unlike the module check, which
                // treats any value other than "0" as disabled.
                if (sEntry == "1") {
                    continue;
                }

                ioMap = new IOMapping();

                string sMasterMode = netIni.GetEntryValue(sSectionMaster, sENTRY_BASEMODE, "");
                // Type
                string sMasterType = netIni.GetEntryValue(sSectionMaster, sENTRY_BASETYPE, "");
                if (sMasterType == "R") {
                    ioMap.MediaType = SymbolDefinitionBuilder.SymbolType.Word;
                } else if (sMasterType == "F") {
                    ioMap.MediaType = SymbolDefinitionBuilder.SymbolType.Byte;
                } else {
                    Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceError, string.Format("Error : Data transfer type (master) not valid for station '{0}', transfer '{1}'.", rioConfig.RIOName, uiTransfer.ToString()));
                    return false;
                }
                string sMasterMediaName = netIni.GetEntryValue(sSectionMaster, sENTRY_BASENAME, "");
                if (string.IsNullOrEmpty(sMasterMediaName)) {
                    Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceError, string.Format("Error : Data transfer base media name (master) not valid for station '{0}', transfer '{1}'.", rioConfig.RIOName, uiTransfer.ToString()));
                    return false;
                }
                ioMap.MediaNameMaster = sMasterMediaName;
                ushort usNumberOfMedia;
                if (!ushort.TryParse(netIni.GetEntryValue(sSectionMaster, sENTRY_NUMBERMEDIA, "0"), out usNumberOfMedia)) {
                    Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceError, string.Format("Error : Data transfer number of media (master) not valid for station '{0}', transfer '{1}'.", rioConfig.RIOName, uiTransfer.ToString()));
                    return false;
                }
                ioMap.NumberOfMedia = usNumberOfMedia;

                // Master and slave must name the same mode; the mode itself is checked only later,
                // when the mapping is filed.
                if (sMasterMode != netIni.GetEntryValue(sSectionSlave, sENTRY_BASEMODE, "")) {
                    Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceError, string.Format("Error : Data transfer mode not valid for station '{0}', transfer '{1}'.", rioConfig.RIOName, uiTransfer.ToString()));
                    return false;
                }
                sMasterType = netIni.GetEntryValue(sSectionSlave, sENTRY_BASETYPE, "");
                // The slave type must match the type already set from the master.
                if (!((sMasterType == "R" && ioMap.MediaType == SymbolDefinitionBuilder.SymbolType.Word) ||
                    (sMasterType == "F" && ioMap.MediaType == SymbolDefinitionBuilder.SymbolType.Byte))) {
                    Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceError, string.Format("Error : Data transfer type not valid (master/slave) for station '{0}', transfer '{1}'.", rioConfig.RIOName, uiTransfer.ToString()));
                    return false;
                }
                if (!ushort.TryParse(netIni.GetEntryValue(sSectionSlave, sENTRY_NUMBERMEDIA, "0"), out usNumberOfMedia)) {
                    Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceError, string.Format("Error : Data transfer number of media (master) not valid for station '{0}', transfer '{1}'.", rioConfig.RIOName, uiTransfer.ToString()));
                    return false;
                }
                if (usNumberOfMedia != ioMap.NumberOfMedia) {
                    Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceError, string.Format("Error : Data transfer number of media (slave) not valid for station '{0}', transfer '{1}'.", rioConfig.RIOName, uiTransfer.ToString()));
                    return false;
                }
                string sSlaveMediaName = netIni.GetEntryValue(sSectionSlave, sENTRY_BASENAME);
                if (string.IsNullOrEmpty(sSlaveMediaName)) {
                    Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceError, string.Format("Error : Data transfer base symbol not valid (slave) for station '{0}', transfer '{1}'.", rioConfig.RIOName, uiTransfer.ToString()));
                    return false;
                }
                ioMap.MediaNameSlave = sSlaveMediaName;
                int iUpdateInterval;
                // A missing rate gives 0, not iDEFAULTTRANSFERRATE.
                if (!int.TryParse(netIni.GetEntryValue(sSectionSlave, sENTRY_TRANSFERRATE, "0"), out iUpdateInterval)) {
                    Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceError, string.Format("Error : Data transfer rate not valid for station '{0}', transfer '{1}'.", rioConfig.RIOName, uiTransfer.ToString()));
                    return false;
                }
                ioMap.UpdateInterval = iUpdateInterval;

                // Set Module ID for data transfer
                ioMap.ModuleID = sMODULEID_TRANSFER;

                // --- Create input mapping or output mapping
                uint uiTransferID;
                // The grouping key comes from the slave section; a missing one gives 0.
                if (!uint.TryParse(netIni.GetEntryValue(sSectionSlave, sENTRY_TRANSFERID, "0"), out uiTransferID)) {
                    Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceError, string.Format("Error : Unable to get the transfer ID in '{0}'.", sSectionSlave));
                    return false;
                }
                // Mappings that share a transfer ID are added to one DataTransfer; otherwise a new
                // one is appended in the order met.
                if ((sMasterMode == sMODE_ANALOGUEINPUT) || (sMasterMode == sMODE_DIGITALINPUT)) {
                    DataTransfer inputDataTransfer = rioConfig.GetInputDataTransfer(uiTransferID);
                    if (inputDataTransfer != null) {
                        inputDataTransfer.IOMappings.Add(ioMap);
                        Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceVerbose, string.Format("Verbose : Create new data transfer for input transfer mapping in '{0}'", rioConfig.RIOName));
                    } else {
                        inputDataTransfer = new DataTransfer();
                        inputDataTransfer.IOMappings.Add(ioMap);
                        inputDataTransfer.TransferID = uiTransferID;
                        rioConfig.InputTransfers.Add(inputDataTransfer);
                        Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceVerbose, string.Format("Verbose : Create new data transfer for input transfer mapping in '{0}'", rioConfig.RIOName));
                    }
                } else if ((sMasterMode == sMODE_ANALOGUEOUTPUT) || (sMasterMode == sMODE_DIGITALOUTPUT)) {
                    DataTransfer outputDataTransfer = rioConfig.GetOutputDataTransfer(uiTransferID);
                    if (outputDataTransfer != null) {
                        outputDataTransfer.IOMappings.Add(ioMap);
                        Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceVerbose, string.Format("Verbose : Create new data transfer for output transfer mapping in '{0}'", rioConfig.RIOName));
                    } else {
                        outputDataTransfer = new DataTransfer();
                        outputDataTransfer.IOMappings.Add(ioMap);
                        outputDataTransfer.TransferID = uiTransferID;
                        rioConfig.OutputTransfers.Add(outputDataTransfer);
                        Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceVerbose, string.Format("Verbose : Create new data transfer for output transfer mapping in '{0}'", rioConfig.RIOName));
                    }
                } else {
                    Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceError, string.Format("Error : Data transfer mode not valid for station '{0}', transfer '{1}'.", rioConfig.RIOName, uiTransfer.ToString()));
                    return false;
                }
            }
            return true;
        }
        #endregion
        
        /// <summary>
        /// Only to create the transfer we have to update the data transfer list to point correctly to the datatransfer object.
        /// </summary>
        /// <param name="sStationName"></param>
        /// <param name="sStationNumber"></param>
        /// <param name="moduleIDs"></param>
        /// <param name="ioMappings"></param>
        /// <param name="dataTransfers"></param>
        /// <returns></returns>
        private bool TryToUpdateDataTransferList(string sStationName, string sStationNumber, List<string> moduleIDs, List<IOMapping> ioMappings, out List<DataTransfer> dataTransfers) {
            dataTransfers = new List<DataTransfer>();
            // Each mapping keeps its original order within its group; groups are ordered by the
            // first mapping that has their transfer ID.
            foreach (IOMapping ioMapping in ioMappings) {
                // Discard DataTransfer mode
                if (ioMapping.SlotPath == ioMapping.sSLOTPATH_DATATRANSFER) {
                    continue;
                }

                // Master media name
                string sMasterMediaName;
                uint uiTransferID;
                int iUpdateInterval;
                bool bDisabled;

                // A module ID that is not in the list gives IndexOf -1, so the lookup goes to a
                // "Module-1" section.
                if (!GetMasterTransferParameters(sStationName, sStationNumber, moduleIDs.IndexOf(ioMapping.ModuleID).ToString(), ioMapping.Range.ToString(), ioMapping.MediaType, ioMapping.NumberOfMedia, out bDisabled, out sMasterMediaName, out uiTransferID, out iUpdateInterval)) {
                    Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceError, string.Format("Error : unable to get master address for module ID '{0}' in station '{1}'.", ioMapping.ModuleID, sStationName));
                    return false;
                }
                // Disabled mappings are dropped from the result and take no transfer slot.
                if (!bDisabled) {
                    ioMapping.MediaNameMaster = sMasterMediaName;
                    ioMapping.UpdateInterval = iUpdateInterval;

                    // Add in the list.
                    DataTransfer dataTransfer = GetDataTransferFromTransferID(dataTransfers, uiTransferID);
                    if (dataTransfer == null) {
                        dataTransfer = new DataTransfer();
                        dataTransfer.TransferID = uiTransferID;
                        dataTransfers.Add(dataTransfer);
                    }
                    dataTransfer.IOMappings.Add(ioMapping);
                }
            }

            return true;
        }

        /// <summary>
        /// Return the instance of Data Transfer from list for given transfer ID or null if not found.
        /// </summary>
        /// <param name="uiTransferID"></param>
        /// <returns></returns>
        private static DataTransfer GetDataTransferFromTransferID(IEnumerable<DataTransfer> dataTransfers, uint uiTransferID) {
            foreach (DataTransfer dataTransfer in dataTransfers) {
                if (dataTransfer.TransferID == uiTransferID) {
                    return dataTransfer;
                }
            }
            // Not finding an ID is the normal first-use case, so it is logged only as info.
            Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceInfo, string.Format("Info : unable to get data transfer for transfer ID '{0}'.", uiTransferID));
            return null;
        }
    }
}
