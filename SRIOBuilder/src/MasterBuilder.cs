using System;
using System.IO;
using System.Diagnostics;
using System.Text;
using System.Collections.Generic;
using ElveRo.PG5.DBBuilder;

namespace ElveRo.PG5.SRIOBuilder
{
    /// <summary>
    /// Builder for the 'Ether-S-I/O' master.
    /// </summary>
    internal class MasterBuilder : TransferConfigurationAndIOTransferBuilder
    {
        #region Definitions

        /// <summary>
        /// Size of the Master configuration structure.
        /// </summary>
        protected const UInt16 usSIZE_MASTERCONFIGURATION = 18;

        /// <summary>
        /// Size of the Slave configuration structure minus the "String" RIO IPAddress size.
        /// </summary>
        protected const UInt16 usSIZE_SLAVECONFIG = 17;

        /// <summary>
        /// Size of the Diagnostic transfer configuration structure.
        /// </summary>
        protected const UInt16 usSIZE_DIAGNOSTICTRANSFER = 18;

        /// <summary>
        /// Name of the media that holds the diagnostic.
        /// </summary>
        protected const string sDIAGNOSTIC_MEDIA_NAME = "S.RIO.DiagFlagBase";

        /// <summary>
        /// File header that will presented before the master configuration structure.
        /// </summary>
        protected const string sFILE_HEADER = "; Ethernet RIO master configuration structure for '{0}'\r\n\r\n";

        #endregion

        #region Fields

        /// <summary>
        /// Contains the master configuration.
        /// </summary>
        private MasterConfiguration _masterConfig;

        /// <summary>
        /// Contains the telegram organizer.
        /// </summary>
        private TelegramOrganizer _telegramOrganizer;

        /// <summary>
        /// Contains the list of the RIO configuration.
        /// </summary>
        private List<RIOConfiguration> _rioConfigs;

        #endregion

        #region Methods

        /// <summary>
        /// Generates the master configuration.
        /// </summary>
        public void Generates()
        {
            Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceVerbose, "Verbose : Begin of generation of the master configuration structure.");

            // If any of the three inputs has not been set, the method returns without creating,
            // replacing or deleting any file.
            if (_masterConfig == null)
            {
                return;
            }
            if (_telegramOrganizer == null)
            {
                return;
            }
            if (_rioConfigs == null)
            {
                return;
            }

            // The records are emitted in the order of the calls below, so reordering them changes
            // the layout of the generated file.
            DBSourceBuilder dbBuilder = new DBSourceBuilder(usSIZE_MASTERCONFIGURATION,true);

            CreateHeader(dbBuilder);
            CreateVersion(dbBuilder);
            CreateMasterConfiguration(dbBuilder, _masterConfig, _rioConfigs);
            CreateSlaveConfiguration(dbBuilder, _rioConfigs);
            CreateTransferConfigurationAndIOTransfer(dbBuilder, _rioConfigs);
            CreateDiagnosticTransfer(dbBuilder,_masterConfig);

            // The destination and the temporary file share the device file's path and differ only
            // in extension, so both end up in the same folder.
            string sFilePathDest = LanverexLib.ChangeFileExtension(_masterConfig.MasterDeviceFilePath, ".srcrio");
            string sFilePathTemp = LanverexLib.ChangeFileExtension(_masterConfig.MasterDeviceFilePath, ".srcri$");

            // The temporary file is always overwritten, never appended to, and is written in the
            // system's default ANSI code page.
            StreamWriter sw = new StreamWriter(sFilePathTemp,false,Encoding.Default);
            // The text header is written even when there are no RIOs, so the file is never empty.
            sw.Write(String.Format(sFILE_HEADER,_masterConfig.MasterName));
            // With no RIO defined, only the header line reaches the file and the DB records built
            // above are discarded.
            if (_rioConfigs.Count > 0)
            {
                sw.Write(dbBuilder.GetDb());
            }
            else
            {
                Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceInfo, string.Format("Info : DBx has no been writen in '{0}' because there is no RIO defined.", sFilePathDest));
            }
            // The writer must be closed before the compare and the copy, so the temporary file
            // holds all its content and is no longer locked.
            sw.Close();

            // The destination is only rewritten on a full rebuild or when its content differs, so
            // an unchanged build leaves the existing file and its timestamp untouched.
            if ((bRebuildAll) || (!LanverexLib.FileCompare(sFilePathDest, sFilePathTemp)))
            {
                try
                {
                    File.Copy(sFilePathTemp, sFilePathDest, true);
                }
                catch (Exception ex)
                {
                    Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceError, string.Format("Error : unable to copy the file '{0}' into '{1}' ('{2}').", sFilePathTemp, sFilePathDest, ex.Message));
                    throw;
                }
            }

            try
            {
                // The temporary file is removed whether or not the copy happened.
                File.Delete(sFilePathTemp);
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceError, string.Format("Error : unable to delete the temp file '{0}' ('{1}').", sFilePathTemp,ex.Message));
            }

            Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceVerbose, "Verbose : End of generation of the master configuration structure.");
        }

        /// <summary>
        /// Creates the DBx Header
        /// </summary>
        /// <param name="dbBuilder">Where to put the DBx.</param>
        private static void CreateHeader(DBSourceBuilder dbBuilder)
        {
            dbBuilder.AddComment("DBx Header");
            // The record size is a fixed value and is not computed from the string that follows,
            // so changing that text requires updating this size too.
            dbBuilder.AddWord((UInt16)22, "Record size");
            dbBuilder.AddWord((UInt16)DBSourceBuilder.DBRecordType.DBxHeader, "Record type");
            dbBuilder.AddString("ETHER-S-IO.CONFIG");
            dbBuilder.AddComment("End of DBx Header");
            dbBuilder.AddComment(string.Empty);
        }

        /// <summary>
        /// Create the DBx version definition.
        /// </summary>
        /// <param name="dbBuilder">Where to put the version definition.</param>
        private static void CreateVersion(DBSourceBuilder dbBuilder)
        {
            dbBuilder.AddComment("Master Version");
            dbBuilder.AddWord((UInt16)12, "Record size");
            dbBuilder.AddWord((UInt16)DBSourceBuilder.DBRecordType.Version, "Record type");
            dbBuilder.AddWord((UInt16)DBSourceBuilder.DBxType.EtherMasterConfig, "Ether Master Config DBx Version");
            dbBuilder.AddWord((UInt16)0, "Configuration utility version");
            dbBuilder.AddDWord((UInt32)DBSourceBuilder.DBxReserved.DBxReserved, "Reserved");
            dbBuilder.AddComment("End of RIO Version");
            dbBuilder.AddComment(string.Empty);
        }

        /// <summary>
        /// Creates the master configuration structure.
        /// </summary>
        /// <param name="dbBuilder">Where to put the configuration.</param>
        /// <param name="masterConfiguration">Informations from project's file.</param>
        /// <param name="rioConfigList">Informations from config tool down load on the master device.</param>
        private void CreateMasterConfiguration(DBSourceBuilder dbBuilder, MasterConfiguration masterConfiguration, List<RIOConfiguration> rioConfigList)
        {
            //DWord		ID			// Station ID of this master
            //DWord		Timeout		// Ether sync time ms
            //Word		N Stations	// Total of remote IO stations
            //Word		StatDiag	// First base address for RIO station health status flags
            //Word		MasterStatDiag	// First base address for master station health status flags
            dbBuilder.AddComment("Master Configuration");
            // The record size uses the same constant that was given to the DBSourceBuilder
            // constructor.
            dbBuilder.AddWord((UInt16)usSIZE_MASTERCONFIGURATION, "Record size");
            dbBuilder.AddWord((UInt16)DBSourceBuilder.DBRecordType.MasterConfig, "Record type");
            dbBuilder.AddDWord((UInt32)_masterConfig.MasterID, "Ether Master ID");
            dbBuilder.AddDWord((UInt32)0, "Sync time (ms)");
            // The count is truncated to 16 bits, and it must match the number of slave records
            // written by CreateSlaveConfiguration.
            dbBuilder.AddWord((UInt16)rioConfigList.Count, "Number of remote stations");
            dbBuilder.AddWord((UInt16)_masterConfig.StationDiagnosticBaseAddress, "Station diagnostic");
            dbBuilder.AddWord((UInt16)_masterConfig.MasterStationDiagnosticBaseAddress, "Master station diagnostic");
            dbBuilder.AddComment("End of Master Configuration");
            dbBuilder.AddComment(string.Empty);
        }

        /// <summary>
        /// Creates the slave configuration structure.
        /// </summary>
        /// <param name="dbBuilder">Where to put the configuration.</param>
        /// <param name="rioConfigs">Informations from config tool down load on the master device.</param>
        private static void CreateSlaveConfiguration(DBSourceBuilder dbBuilder, List<RIOConfiguration> rioConfigs)
        {
            foreach (RIOConfiguration rioConfig in rioConfigs)
            {
                // a slave configuration structure per RIO configuration

                //// SLAVE CONFIGURATION STRUCTURE		// * String variable length
                //Word		SlaveNumber	// 0...(N-1) slave link index
                //DWord		SlaveID		// Station ID of slave node
                //Word		Flags		// Bit 0: Is RIO
                //DWord		Timeout		// Slave timeout ms
                //String		IP		// of master
                dbBuilder.AddComment(string.Format("Slave Configuration for '{0}'", rioConfig.RIOName));
                dbBuilder.AddWord((UInt16)(usSIZE_SLAVECONFIG + rioConfig.IPAddress.ToString().Length), "Record size");
                dbBuilder.AddWord((UInt16)DBSourceBuilder.DBRecordType.SlaveConfig, "Record type");
                dbBuilder.AddWord((UInt16)rioConfig.SlaveNumber, "Slave number");
                dbBuilder.AddDWord((UInt32)rioConfig.StationID, "Slave ID");
                dbBuilder.AddWord((UInt16)1, "Slave flags: Bit 0: Is RIO");
                dbBuilder.AddDWord((UInt32)rioConfig.Timeout, "Slave timeout (ms)");
                // The string written here is the same unpadded ToString() text that was used for
                // the record size above.
                dbBuilder.AddString(rioConfig.IPAddress.ToString(), "Slave IP address");
                dbBuilder.AddComment("End of RIO Configuration data");
                dbBuilder.AddComment(string.Empty);
            }
        }

        /// <summary>
        /// Creates the transfer configuration and the IO transfer structures.
        /// </summary>
        /// <param name="dbBuilder">Where to put the configuration.</param>
        /// <param name="rioConfigs">Informations from config tool down load on the master device.</param>
        private void CreateTransferConfigurationAndIOTransfer(DBSourceBuilder dbBuilder, List<RIOConfiguration> rioConfigs)
        {
            //// TRANSFER CONFIGURATION STRUCTURE
            //Word		size		// * String variable length
            //Word		DBxType		// 1 = transfer config
            //Word		Port		// Ether port for this transfer
            //DWord		StationID	// Station ID from/to this transfer applies
            //Byte		IOTF		// IO transfer function code 128 - 130
            //Byte		Dir			// Bit 0: 0 = receive 1 = transmit; Bit 6: 0 = byte data 1 = word data; Bit 7: 0 = no swap 1 = swap
            //DWord		Timeout		// Process timeout ms
            //Byte		Type		// Transfer type (see constants TCPX = 23, UDPP = 27 ) is false in all cases
            //Byte		Slave		// Specifies the slave for Ether ESIO (A0h, A1h or A2h ) is false in all cases
            //String		IP			// Dynamic for Ether Multicast or TCP listen is false in all cases

            // Input transfers.
            foreach (RIOConfiguration rioConfig in rioConfigs)
            {
                // All input transfer configurations for every slave are written before any output
                // configuration, and all configurations come before any IO transfer record.
                foreach (DataTransfer dataTransfer in rioConfig.InputTransfers)
                {
                    // Input transfers are written as receive (false) and always unicast, whatever
                    // the master's communication type is.
                    CreateTransferConfiguration(dbBuilder,
                        string.Format("from slave '{0}'", rioConfig.RIOName),
                        dataTransfer,
                        rioConfig.StationID,
                        false,
                        MasterConfiguration.CommsType.Unicast,
                        _telegramOrganizer.GetPort(dataTransfer.TelegramID, TelegramOrganizer.TelegramDirection.SlaveToMaster),
                        rioConfig.IPAddress);
                }
            }

            // Output transfers.
            foreach (RIOConfiguration rioConfig in rioConfigs)
            {
                foreach (DataTransfer dataTransfer in rioConfig.OutputTransfers)
                {
                    // Output transfers are written as transmit (true) and use the master's
                    // configured communication type.
                    CreateTransferConfiguration(dbBuilder,
                        string.Format("to slave '{0}'", rioConfig.RIOName),
                        dataTransfer,
                        rioConfig.StationID,
                        true,
                        _masterConfig.CommunicationType,
                        _telegramOrganizer.GetPort(dataTransfer.TelegramID, TelegramOrganizer.TelegramDirection.MasterToSlave),
                        rioConfig.IPAddress);
                }
            }

            //// IO TRANSFER
            //Word		size		// Variable size, including all of the following bytes and all of the mappings data
            //Word		DBxType		// 2 = IO transfer
            //Word		MasterAddress	// Virtual address; normally in 65500 area
            //BYTE		PG5symbol	// variable length, null terminated
            //Word		SlaveAddress	// Remote bit address that results from PLC R bit address
            //Word		Size		// R bit extent

            // Input transfers.
            foreach (RIOConfiguration rioConfig in rioConfigs)
            {
                foreach (DataTransfer dataTransfer in rioConfig.InputTransfers)
                {
                    // Input and output IO transfer records differ only in the first flag and in
                    // the comment text.
                    CreateIOTransfer(dbBuilder, string.Format("from slave '{0}'", rioConfig.RIOName), true, true, dataTransfer);
                }
            }

            // Output transfers.
            foreach (RIOConfiguration rioConfig in rioConfigs)
            {
                foreach (DataTransfer dataTransfer in rioConfig.OutputTransfers)
                {
                    CreateIOTransfer(dbBuilder, string.Format("to slave '{0}'", rioConfig.RIOName), false, true, dataTransfer);
                }
            }

        }

        /// <summary>
        /// Create the structure for the diagnostic transfert.
        /// </summary>
        /// <param name="dbBuilder">Where to put the configuration.</param>
        /// <param name="masterConfig">Informations about the master.</param>
        private static void CreateDiagnosticTransfer(DBSourceBuilder dbBuilder, MasterConfiguration masterConfig)
        {
            // Diagnostic transfer configuration

            //Word		Size		// Variable size, including all of the following bytes and all of the mappings data
            //Word		Type		// 6 = Diagnostic transfer
            //Word		Nmappings	// One perhaps may have more diagnostic mappings later
            //Word		VirtualAddress	// Virtual address from which Master health status is taken	65500 + station
            //Byte		RTF		// 2 = Write	10001010b = 138
            //Byte		Nbytes	// number of diagnostic flags / 8
            //Word		GAaddress	// 1...1999
            //Byte		S.RIO	// "S.RIO.DiagFlagBase"	10001010b = 138
            //Word		RBitAddress	// Usually 400	01111101b
            // Note : This is a "normal" PG5-symbol not aggregated like "S.RIO.ID115.R0"!

            dbBuilder.AddComment("Diagnostic Transfer Configuration");
            // The size is a fixed constant and is not derived from the symbol name, so changing
            // the diagnostic media name may require updating this size.
            dbBuilder.AddWord((UInt16)usSIZE_DIAGNOSTICTRANSFER, "Record size");
            dbBuilder.AddWord((UInt16)DBSourceBuilder.DBRecordType.DiagTransfert, "Record type");
            dbBuilder.AddWord((UInt16)1, "Number of transfer");
            // The virtual address is hard-coded and does not depend on the master configuration.
            dbBuilder.AddWord((UInt16)65500, "Virtual address from diagnostic");
            dbBuilder.AddByte((byte)DBSourceBuilder.DBTransferType.IOWriteWord, "IO transfer function");
            // Integer division drops any remainder; for example, 20 flags become 2 elements. The
            // byte cast wraps once the quotient exceeds 255.
            dbBuilder.AddByte((byte)(masterConfig.DiagnosticFlagCount / 8), "Nb of elements");
            dbBuilder.AddDWord((UInt32)0, "Source");
            dbBuilder.AddSymbol(sDIAGNOSTIC_MEDIA_NAME, "Destination");
            dbBuilder.AddComment("End of Diagnostic Transfer Configuration");
            dbBuilder.AddComment(string.Empty);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Sets the Master Configuration Object.
        /// </summary>
        public MasterConfiguration MasterConfiguration
        {
            set
            {
                _masterConfig = value;
            }
        }

        /// <summary>
        /// Sets the RIO Configuration Objects.
        /// </summary>
        public List<RIOConfiguration> RIOConfigurations
        {
            set
            {
                _rioConfigs = value;
            }
        }

        /// <summary>
        /// Sets the Telegram organizer.
        /// </summary>
        public TelegramOrganizer TelegramOrganizer
        {
            set
            {
                _telegramOrganizer = value; 
            }
        }

        #endregion
    }
}
