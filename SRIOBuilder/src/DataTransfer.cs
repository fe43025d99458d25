using System;
using System.Diagnostics;
using System.Collections.Generic;

using ElveRo.PG5.IOMap;
using ElveRo.PG5.SymbolDefinitionBuilder;

namespace ElveRo.PG5.SRIOBuilder
{
	/// <summary>
	/// Groups the I/O mappings sent together in one telegram.
	/// </summary>
	internal class DataTransfer
	{
		private UInt32 _uiTelegramID;			// ID du telegram
		private UInt32 _uiTransferID;			// ID de transfert

		private List<IOMapping> _ioMappings;	// mappings d'IO associés

		// constructeur
		public DataTransfer()
		{
			_ioMappings			= new List<IOMapping>();
		}

		public UInt32 TelegramID
		{
			get { return _uiTelegramID; }
			set { _uiTelegramID = value; }
		}

		public UInt32 TransferID
		{
			get { return _uiTransferID; }
			set { _uiTransferID = value; }
		}

		public List<IOMapping> IOMappings
		{
			get { return _ioMappings; }
			set { _ioMappings = value; }
		}

		// retourne la fréquence de fonctionnement calculée pour tout le data transfer
		public int UpdateInterval
		{
			get
			{
				// The interval of the first mapping stands for the whole transfer, and an empty
				// transfer uses 100.
				if (this._ioMappings != null && this._ioMappings.Count > 0 )
				{
					return _ioMappings[0].UpdateInterval;
				}

				Trace.WriteLineIf(ConfigurationBuilder.rioBuilderSwitch.TraceInfo, string.Format("Info : Update interval not fount or transfer '{0}' => return default.", _uiTransferID));
				return 100;
			}
		}

		public int IOMappingsCount
		{
			get { return _ioMappings.Count; }
		}

		public void AddIOMappings(List<IOMapping> ioMappings)
		{
			// Throws if the list is null, which is why RIOReader replaces null lists first.
			this._ioMappings.AddRange(ioMappings);
		}

		//
		public UInt16 GetDataLength()
		{
			int iDataLength = 0;
			foreach (IOMapping ioMapping in _ioMappings)
			{
				// traitement discret
				if (ioMapping.MediaType == SymbolType.Byte)
				{
					// nombre d'entrées binaire sur un multiple entier de 1-octet
					iDataLength	= iDataLength + ioMapping.NumberOfMedia / 8;

					// compte partiellement pour un octet
					if ( (ioMapping.NumberOfMedia % 8) != 0 )
						iDataLength++;	// avec le résidu
				}
				else	// autres : word, timer, counter où  1 media = 4 bytes
				{
					// Each non-bit medium counts 4 bytes, for example 10 words give 40 bytes.
					iDataLength = iDataLength + ioMapping.NumberOfMedia * 4;
				}
			}
			// conversion int --> UInt16
			return (UInt16)iDataLength;
		}
	}
}
