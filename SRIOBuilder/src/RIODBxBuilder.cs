/*
 * Writes the DBX source file describing one Ethernet RIO station. Generates gets telegram and
 * transfer counts from the organizer, then appends records to a DBSourceBuilder in a fixed order:
 * header, version, RIO configuration, transfer configurations with their IO transfers, and the
 * diagnostic transfer. The text goes to a temporary file first and is copied over the real file
 * only when the rebuild flag is set or FileCompare returns false for the pair, so an unchanged
 * station keeps its existing file. The RIO, organizer and master configuration must be set through
 * the write-only properties before Generates is called.
 */
using System;
using System.Diagnostics;
using System.IO;
using ElveRo.PG5.DBBuilder;

namespace ElveRo.PG5.SRIOBuilder
{
    internal class RIODBxBuilder : TransferConfigurationAndIOTransferBuilder
    {
        /// <summary>
        /// Fixed part of the RIO configuration record; the aligned master IP string length is added
        /// to it when the record size is written.
        /// </summary>
        protected const ushort usSIZE_RIOCONFIGURATION = 25;    // Header(10) + RecordType(2) + EtherMasterID(4) + RioID(4) + Timeout(4) + Flags(2) + StartDelay(2) + StationDiagAddr(2) + MasterDiagAddr(2) + MasterIPAddress
        protected const uint uiSIZE_TELEGRAMCONFIG = 28;		// Header(10) + TelegramID(4) + MaxTelegramSize(2) + MaxIn(2) + MaxOut(2) + IPPort(2) + TelegramDiagAddr(2) + TelegramDiagFlagBase(2) + DynMode(2) + DynAddr(2)
        protected const uint uiSIZE_TRANSFERCONFIGHEADER = 8;	// Header(10) + flags(4) + maxIN(2) + maxOUT(2)
        protected const uint uiSIZE_TRANSFERCONFIG = 10;		// Header(10) + TransferId(4) + FuncMap(1) + TransferType(1)
        protected const ushort usSIZE_DIAGNOSTICTRANSFER = 18;	// Header(10) + RecordType(2) + #transfer(2) + Virtual address(2) + Function byte(1) + Nb of elements(1) + Source(4) + destination(4)

        /// <summary>
        /// Format string taking the RIO name as its single argument.
        /// </summary>
        protected const string sFILE_HEADER = "; Ethernet RIO station configuration structure for '{0}'\r\n\r\n";
        protected const string sDBX_DECLARATION = "DBX 17\r\n\r\n";
	    protected const string sDBX_END_DECLARATION = "EDBX\r\n";

        private RIOConfiguration _rioConfig;
        private MasterConfiguration _masterConfig;
        private TelegramOrganizer _telegramOrganizer;
        private uint _uiNumberOfInputTelegram;
        private uint _uiNumberOfTransferForInput;
        private uint _uiNumberOfOutputTelegram;
        private uint _uiNumberOfTransferForOutput;
        private ushort _usInputTelegramLenght;

        public void Generates()
        {
            Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceVerbose, string.Format("Verbose : Begin of generation of the RIO '{0}' configuration structure.", _rioConfig.RIOName));

            if (_rioConfig == null)
            {
				return;
			}

			// A missing organizer or master configuration ends generation before any file is
			// touched.
			if (_telegramOrganizer == null)
			{
				return;
			}

			if (_masterConfig == null)
			{
				return;
			}
			
            // The organizer's first pair counts master-to-slave telegrams for this station and the
            // second pair slave-to-master telegrams; here the first pair lands in the output
            // fields and the second in the input fields.
            _telegramOrganizer.GetNumberOfTelegramAndTransfer(_rioConfig.RIOName, out _uiNumberOfOutputTelegram, out _uiNumberOfTransferForOutput, out _uiNumberOfInputTelegram, out _uiNumberOfTransferForInput);

            DBSourceBuilder bl5RIODBSourceBuilder = new DBSourceBuilder();

            // Header
            CreateHeader(bl5RIODBSourceBuilder);

            // BL5 RIO version
            CreateVersion(bl5RIODBSourceBuilder);

            // RIO Configuration
            CreateRIOConfiguration(bl5RIODBSourceBuilder, _rioConfig, _masterConfig);

            // Transfer Configuration(s) and IO Transfer(s)
            CreateTransferConfigurationAndIOTransfer(bl5RIODBSourceBuilder, _masterConfig);

            // Diagnostic Transfer
            CreateDiagnosticTransfer(bl5RIODBSourceBuilder, _rioConfig);

			// The target and temporary paths differ only in extension, both in the station's
			// folder and named after the RIO.
			string sFilePath5 = string.Format("{0}\\{1}.srcrio", _rioConfig.Folder, _rioConfig.RIOName);
            string sTempFilePath5 = string.Format("{0}\\{1}.srcri$", _rioConfig.Folder, _rioConfig.RIOName);
			StreamWriter sw5 = new StreamWriter(sTempFilePath5);
			// File header
			sw5.Write(string.Format(sFILE_HEADER, _rioConfig.RIOName));
			// DBX declaration
			sw5.Write(sDBX_DECLARATION);
			sw5.Write(bl5RIODBSourceBuilder.GetDb());
			// EDBX declaration
			sw5.Write(sDBX_END_DECLARATION);
			// The writer is closed before the comparison so the temporary file is fully flushed
			// when it is read back.
			sw5.Close();
		    // Copy failures are traced and then rethrown to the caller; a failed copy leaves the
		    // old file in place.
		    if ((bRebuildAll) || (!LanverexLib.FileCompare(sFilePath5, sTempFilePath5)))
		    {
		        try
		        {
		            // Overwrite is allowed, so an existing station file is replaced.
		            File.Copy(sTempFilePath5, sFilePath5, true);
		        }
		        catch (Exception e)
		        {
                    Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceError, string.Format("Error : unable to copy the file '{0}' into '{1}' ('{2}').", sTempFilePath5, sFilePath5, e.Message));
                    throw;
                }
		    }
            // A failed delete is only traced, leaving the temporary file behind without failing
            // generation; when the copy above throws, this step is never reached.
            try
            {
                File.Delete(sTempFilePath5);
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceError, string.Format("Error : unable to delete the temp file '{0}' ('{1}').", sTempFilePath5, e.Message));
            }
            Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceVerbose, string.Format("Verbose : End of generation of the RIO '{0}' configuration structure.", _rioConfig.RIOName));
        }
		
		public RIOConfiguration RIOConfig
		{
			set { _rioConfig = value;}
		}

		public TelegramOrganizer TelegramOrganizer
		{
			set { _telegramOrganizer = value;}
		}

		public MasterConfiguration MasterConfig
		{
			set { _masterConfig = value;}
		}

		public ushort InputTelegramLenght
		{
			set { _usInputTelegramLenght = value;}
		}

        /// <summary>
        /// Sets the same protected bRebuildAll field as the base class property, which Generates
        /// reads to force the copy.
        /// </summary>
        public bool RebuildAll
        {
            set { bRebuildAll = value; }
        }

        /// <summary>
        /// Record type 0 with the base class header size, followed by the identifying string.
        /// </summary>
        private static void CreateHeader(DBSourceBuilder dbBuilder)
        {
            // DBx Header
            dbBuilder.AddComment("DBx Header");
            dbBuilder.AddWord(usSIZE_HEADER, "Record size");
            dbBuilder.AddWord(0, "Record type");
            dbBuilder.AddString("ETHER-S-IO.CONFIG");
            // End of DBx Header
            dbBuilder.AddComment("End of DBx Header");
            dbBuilder.AddComment(string.Empty);
        }

        /// <summary>
        /// Record type 1; every version and reserved word is written as zero.
        /// </summary>
        private static void CreateVersion(DBSourceBuilder dbBuilder)
        {
            // RIO Version Header
            dbBuilder.AddComment("RIO Version");
            dbBuilder.AddWord(usSIZE_VERSION, "Record size");
            dbBuilder.AddWord(1, "Record type");
            dbBuilder.AddWord(0, "RIO config DBx Version");
            dbBuilder.AddWord(0, "Configuration utility version");
            dbBuilder.AddWord(0, "Reserved");
            dbBuilder.AddWord(0, "Reserved");
            // End of RIO Version Header
            dbBuilder.AddComment("End of RIO Version");
            dbBuilder.AddComment(string.Empty);
        }

        /// <summary>
        /// Record type 9. The size grows with the master IP text: if the aligned string takes 16
        /// bytes, the record size is 25 + 16 = 41. The flags word is 1 only when reset outputs is
        /// enabled, the start delay word is 1 only when StartWithoutManager is set, and the master
        /// diagnostic address is always 0xFFFF.
        /// </summary>
        private static void CreateRIOConfiguration(DBSourceBuilder dbBuilder, RIOConfiguration rioConfig, MasterConfiguration masterConfig)
        {
            // RIO Configuration
            dbBuilder.AddComment("RIO Configuration data");
            dbBuilder.AddWord((ushort)(usSIZE_RIOCONFIGURATION + IPAddressExtended.IPAddressStringAlignedLength(masterConfig.IPAddress)), "Record size");
            dbBuilder.AddWord(9, "Record type");
            dbBuilder.AddDWord(masterConfig.MasterID, "Ether Master ID");
            dbBuilder.AddDWord(rioConfig.StationID, "RIO ID");
            dbBuilder.AddDWord(rioConfig.Timeout, "Timeout");
            dbBuilder.AddWord(rioConfig.ResetOutputEnable ? (ushort)1 : (ushort)0, "Flags : Bit 0 : reset outputs enable; Bit 1..15 : not used");
            dbBuilder.AddWord(rioConfig.StartWithoutManager ? (ushort)1 : (ushort)0, "Start delay");
            dbBuilder.AddWord(rioConfig.StationDiagnosticAddress, "Station diagnostic virtual address");
            dbBuilder.AddWord(0xFFFF, "Master diagnostic virtual address");
            dbBuilder.AddString(IPAddressExtended.IPAddressToAlignedString(masterConfig.IPAddress), "Master IP address");
            // End of RIO Configuration
            dbBuilder.AddComment("End of RIO Configuration data");
            dbBuilder.AddComment(string.Empty);
        }

        /// <summary>
        /// All transfer configuration records are written first, inputs before outputs, then all IO
        /// transfer records in the same order. Input transfers are written as outgoing unicast
        /// telegrams carrying the master's IP address, with the port of their slave-to-master
        /// telegram; output transfers use the master's communication type and the port of their
        /// master-to-slave telegram. GetPort yields 0 when no telegram matches.
        /// </summary>
        private void CreateTransferConfigurationAndIOTransfer(DBSourceBuilder dbBuilder, MasterConfiguration masterCfg)
        {
            foreach (DataTransfer dataTransfer in _rioConfig.InputTransfers)
            {
                CreateTransferConfiguration(dbBuilder, "to master", dataTransfer, _masterConfig.MasterID, true, MasterConfiguration.CommsType.Unicast, _telegramOrganizer.GetPort(dataTransfer.TelegramID, TelegramOrganizer.TelegramDirection.SlaveToMaster), masterCfg.IPAddress);
            }

            foreach (DataTransfer dataTransfer in _rioConfig.OutputTransfers)
            {
                CreateTransferConfiguration(dbBuilder, "from master", dataTransfer, _masterConfig.MasterID, false, _masterConfig.CommunicationType, _telegramOrganizer.GetPort(dataTransfer.TelegramID, TelegramOrganizer.TelegramDirection.MasterToSlave), masterCfg.IPAddress);
            }

            // Inputs copy from media into the telegram and outputs from the telegram into media;
            // both use the slave-side symbol names.
            foreach (DataTransfer dataTransfer in _rioConfig.InputTransfers)
            {
                CreateIOTransfer(dbBuilder, "to master", false, false, dataTransfer);
            }

            foreach (DataTransfer dataTransfer in _rioConfig.OutputTransfers)
            {
                CreateIOTransfer(dbBuilder, "from master", true, false, dataTransfer);
            }
        }

	    /// <summary>
	    /// Record type 6 with a single transfer of one element from source 0 into the diagnostic
	    /// flag base. A configured flag base name is used only when it starts with RIO; any other
	    /// name is replaced by the fixed symbol RIO.DiagFlagBase.
	    /// </summary>
	    private static void CreateDiagnosticTransfer(DBSourceBuilder dbBuilder, RIOConfiguration rioCfg)
		{
			// Diagnostic Transfer Configuration
            dbBuilder.AddComment("Diagnostic Transfer Configuration");
			dbBuilder.AddWord(usSIZE_DIAGNOSTICTRANSFER, "Record size");
			dbBuilder.AddWord(6, "Record type");
			dbBuilder.AddWord(1, "Number of transfer");
			dbBuilder.AddWord(rioCfg.StationDiagnosticAddress, "Virtual address from diagnostic");
            dbBuilder.AddByte(138, "IO transfer function");
			dbBuilder.AddByte(1, "Nb of elements");
			dbBuilder.AddDWord(0, "Source");
            if (rioCfg.DiagnosticFlagBaseName.StartsWith("RIO"))
            {
                dbBuilder.AddSymbol(rioCfg.DiagnosticFlagBaseName, "Destination");
            }
            else
            {
                dbBuilder.AddSymbol("RIO.DiagFlagBase", "Destination");
            }
			// End of Diagnostic Transfer
            dbBuilder.AddComment("End of Diagnostic Transfer Configuration");
            dbBuilder.AddComment(string.Empty);
		}
    }
}
