/*
 * Base class that writes transfer configuration records (type 4) and IO transfer records (type 5)
 * into a DBSourceBuilder, and keeps the rebuild flag for derived builders. A caller writes one
 * transfer configuration per data transfer, then an IO transfer whose entries map each IO mapping
 * to a byte offset inside the telegram. The size constants here are shared with derived classes
 * for their own header and version records.
 */
using System;
using System.Net;
using ElveRo.PG5.DBBuilder;
using ElveRo.PG5.IOMap;
using ElveRo.PG5.SymbolDefinitionBuilder;

namespace ElveRo.PG5.SRIOBuilder
{
	internal class TransferConfigurationAndIOTransferBuilder
	{
		protected const ushort usSIZE_HEADER = 22;
		protected const ushort usSIZE_VERSION = 12;
		protected const ushort usSIZE_TRANSFERCONFIGURATIONWITHIPADDRESS = 31;	// Header(10) + RecordType(2) + TelegramID(4) + TransferID(4) + ToStationID(4) + Flags(4) + UT Interval(4) + TransferVirtAddr(2) + Length(2) + Port(2) + IPAddress
        protected const ushort usSIZE_TRANSFERCONFIGURATIONWITHOUTIPADDRESS = 30;    // Header(10) + RecordType(2) + TelegramID(4) + TransferID(4) + ToStationID(4) + Flags(4) + UT Interval(4) + TransferVirtAddr(2) + Length(2) + Port(2)
		protected const ushort usSIZE_HEADERIOTRANSFER = 10;			// Header(10) + RecordType(2) + #transfer(2) + TransferId(4)
		protected const ushort usSIZE_ONEIOTRANSFER = 10;				// Function(1) + Elements(1) + Source(4) + Destination(4)
		/// <summary>
		/// Set through RebuildAll; derived builders read it to decide whether to overwrite output
		/// files unconditionally.
		/// </summary>
		protected bool bRebuildAll;

		/// <summary>
		/// Only unicast outgoing telegrams carry an IP address: they get size 31 plus the aligned
		/// IP string length and end with that string, while every other combination gets size 30.
		/// The two tests must stay identical or the size word will not match the written data.
		/// </summary>
		protected void CreateTransferConfiguration(DBSourceBuilder dbBuilder, string sComments, DataTransfer dataTransfer, uint uiStationID, bool bOutputTelegram, MasterConfiguration.CommsType commsType, ushort usPort, IPAddress ipAddress)
		{
			// Transfer Configuration data
			dbBuilder.AddComment(string.Format("Transfer Configuration data ({0})", sComments));
			if (bOutputTelegram && (commsType == MasterConfiguration.CommsType.Unicast))
			{
                dbBuilder.AddWord((ushort)(usSIZE_TRANSFERCONFIGURATIONWITHIPADDRESS + IPAddressExtended.IPAddressStringAlignedLength(ipAddress)), "Record size");
            }
            else
            {
                dbBuilder.AddWord(usSIZE_TRANSFERCONFIGURATIONWITHOUTIPADDRESS, "Record size");
            }
			dbBuilder.AddWord(4, "Record type");
			dbBuilder.AddDWord(dataTransfer.TelegramID, "Telegram ID");
			dbBuilder.AddDWord(dataTransfer.TransferID, "Transfer ID");
			dbBuilder.AddDWord(uiStationID, "Destination station ID");
			// Bit 1 marks broadcast and bit 0 an outgoing telegram: broadcast out gives 1, shifted
			// to 2, plus 1 = 3; unicast in gives 0.
			uint uiflags = 0;
			if (commsType == MasterConfiguration.CommsType.Broadcast)
			{
				uiflags ++;
			}
			uiflags <<= 1;
			if (bOutputTelegram)
			{
				uiflags ++;
			}
			dbBuilder.AddDWord(uiflags, "Flags (Bit 0: telegram direction : 0 = IN; 1 = OUT; Bit 1 : broadcast)");
            dbBuilder.AddDWord((uint)dataTransfer.UpdateInterval, "Transfer interval");
            dbBuilder.AddWord(0xFFFF, "Transfer virtual address");
            dbBuilder.AddWord(dataTransfer.GetDataLength(), "Transfer total length");
            dbBuilder.AddWord(usPort, "Port");
			if (bOutputTelegram && (commsType == MasterConfiguration.CommsType.Unicast))
			{
				dbBuilder.AddString(IPAddressExtended.IPAddressToAlignedString(ipAddress), "IP address");
			}
            // End of Transfer Configuration data
            dbBuilder.AddComment("End of Transfer Configuration data");
			dbBuilder.AddComment(string.Empty);
		}
		
		/// <summary>
		/// The size is 10 bytes plus 10 per mapping counted by IOMappingsCount, e.g. 3 mappings
		/// give 40; the entries themselves are written by the four-argument
		/// CreateTransferConfiguration overload.
		/// </summary>
		protected void CreateIOTransfer(DBSourceBuilder dbBuilder, string sComment, bool bTransferFromTelegramToMedia, bool bMasterTransfer, DataTransfer dataTransfer)
		{
			// IO Transfer
            dbBuilder.AddComment(string.Format("IO Transfer ({0})", sComment));
			dbBuilder.AddWord((ushort)(usSIZE_HEADERIOTRANSFER + dataTransfer.IOMappingsCount * usSIZE_ONEIOTRANSFER), "Record size");
			dbBuilder.AddWord(5, "Record type");
			dbBuilder.AddWord((ushort) dataTransfer.IOMappings.Count, "Number of transfers");
			dbBuilder.AddDWord(dataTransfer.TransferID, "Transfer ID");
            CreateTransferConfiguration(dbBuilder, bTransferFromTelegramToMedia, bMasterTransfer, dataTransfer);
			// End of IO Transfer
            dbBuilder.AddComment("End of IO Transfer");
            dbBuilder.AddComment(string.Empty);
		}

        /// <summary>
        /// Writes one 10-byte entry per IO mapping: function byte, element count, source,
        /// destination. When copying from telegram to media the source is the running offset and
        /// the destination a symbol; the other way round the symbol is the source and the offset
        /// the destination. bMasterTransfer chooses the master or slave symbol name.
        /// </summary>
        protected void CreateTransferConfiguration(DBSourceBuilder dbBuilder, bool bTransferFromTelegramToMedia, bool bMasterTransfer, DataTransfer dataTransfer)
        {
            // Running position inside the telegram data, advanced after each mapping so entries
            // follow one another without gaps.
            int iBitOffset = 0;
            foreach (IOMapping ioMapping in dataTransfer.IOMappings)
            {
                string sSymbolComment;
                // Mappings with module id DATA_TRANSFER get a fixed label; others are labelled
                // with the module's short name and slot path.
                if(ioMapping.ModuleID == "DATA_TRANSFER")
                {
                    sSymbolComment = "Data transfer";
                }
                else
                {
                    sSymbolComment = string.Format("'{0}' in '{1}'", GetObjectShortName(ioMapping.ModuleName), ioMapping.SlotPath);
                }
                if (bTransferFromTelegramToMedia)
                {
                    if (ioMapping.MediaType == ElveRo.PG5.SymbolDefinitionBuilder.SymbolType.Word)
                    {
                        dbBuilder.AddByte(143, string.Format("IO transfer function ({0})", sSymbolComment));
                        dbBuilder.AddByte((byte)ioMapping.NumberOfMedia, "Nb of elements");
                        dbBuilder.AddDWord((uint)iBitOffset, "Source");
                        if (bMasterTransfer)
                        {
                            dbBuilder.AddSymbol(ioMapping.MediaNameMaster, "Destination");
                        }
                        else
                        {
                            dbBuilder.AddSymbol(ioMapping.MediaNameSlave, "Destination");
                        }
                        // Word media take 4 bytes each, so 5 words advance the offset by 20.
                        iBitOffset += ioMapping.NumberOfMedia * 4;
                    }
                    else
                    {
                        dbBuilder.AddByte(128, string.Format("IO transfer function ({0})", sSymbolComment));
                        // Bit media are packed eight to a byte and rounded up: 10 bits give 10 / 8
                        // = 1 plus 1 for the remainder, so 2 bytes, and the element count and
                        // offset advance are both in bytes.
                        int iNumberOfMediaForMakingBytes = ioMapping.NumberOfMedia / 8;
                        if((ioMapping.NumberOfMedia % 8) != 0)
                        {
                            iNumberOfMediaForMakingBytes ++;
                        }
                        dbBuilder.AddByte((byte)iNumberOfMediaForMakingBytes, "Nb of elements");
                        dbBuilder.AddDWord((uint)iBitOffset, "Source");
                        if (bMasterTransfer)
                        {
                            dbBuilder.AddSymbol(ioMapping.MediaNameMaster, "Destination");
                        }
                        else
                        {
                            dbBuilder.AddSymbol(ioMapping.MediaNameSlave, "Destination");
                        }
                        iBitOffset += iNumberOfMediaForMakingBytes;
                    }
                }
                else
                {
                    if (ioMapping.MediaType == ElveRo.PG5.SymbolDefinitionBuilder.SymbolType.Word)
                    {
                        dbBuilder.AddByte(15, string.Format("IO transfer function ({0})", sSymbolComment));
                        dbBuilder.AddByte((byte)ioMapping.NumberOfMedia, "Nb of elements");
                        if (bMasterTransfer)
                        {
                            dbBuilder.AddSymbol(ioMapping.MediaNameMaster, "Source");
                        }
                        else
                        {
                            dbBuilder.AddSymbol(ioMapping.MediaNameSlave, "Source");
                        }
                        dbBuilder.AddDWord((uint)iBitOffset, "Destination");
                        iBitOffset += ioMapping.NumberOfMedia * 4;
                    }
                    else
                    {
                        dbBuilder.AddByte(0, string.Format("IO transfer function ({0})", sSymbolComment));
                        // Same rounding up to whole bytes as in the telegram-to-media direction.
                        int iNumberOfMediaForMakingBytes = ioMapping.NumberOfMedia / 8;
                        if ((ioMapping.NumberOfMedia % 8) != 0)
                        {
                            iNumberOfMediaForMakingBytes++;
                        }
                        dbBuilder.AddByte((byte)iNumberOfMediaForMakingBytes, "Nb of elements");
                        if (bMasterTransfer)
                        {
                            dbBuilder.AddSymbol(ioMapping.MediaNameMaster, "Source");
                        }
                        else
                        {
                            dbBuilder.AddSymbol(ioMapping.MediaNameSlave, "Source");
                        }
                        dbBuilder.AddDWord((uint)iBitOffset, "Destination");
                        iBitOffset += iNumberOfMediaForMakingBytes;
                    }

                }
            }
        }
        
        /// <summary>
        /// Sets the protected flag that derived builders read when deciding to overwrite their
        /// output.
        /// </summary>
        public bool RebuildAll
        {
            set { bRebuildAll = value; }
        }

        /// <summary>
        /// Returns the third part when the name splits into exactly three dot-separated parts, so
        /// A.B.C gives C; null, empty and names with any other number of parts come back unchanged.
        /// </summary>
        private static string GetObjectShortName(string sObjectName)
        {
            if(string.IsNullOrEmpty(sObjectName))
            {
                return(sObjectName);
            }
            string[] sParts = sObjectName.Split('.');
            if(sParts.Length == 3)
            {
                return(sParts[2]);
            }
            else
            {
                return(sObjectName);
            }
        }
	}
}
