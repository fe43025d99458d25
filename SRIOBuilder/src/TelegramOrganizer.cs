/*
 * Groups data transfers into numbered telegrams and answers questions about them later.
 * GetTelegramID is called once per transfer; it adds the transfer to the first suitable telegram
 * with room, or creates a new one. GetNumberOfTelegramAndTransfer and GetPort read the same list,
 * so their answers reflect only the transfers placed so far.
 */
using System.Collections.Generic;

namespace ElveRo.PG5.SRIOBuilder
{
	public class TelegramOrganizer
	{
		/// <summary>
		/// A telegram may hold up to 1460 bytes per slave; each transfer joining an existing slave
		/// entry costs its data length plus a 12-byte header.
		/// </summary>
		private const ushort usMAX_TELEGRAM_LENGTH = 1460;
		private const ushort usDATATRANFERHEADER_LENGTH = 12;
		private ushort _usLastTelegramID;
		private readonly List<TelegramParameters> _telegramParameterList;
	
		public TelegramOrganizer()
		{
			_telegramParameterList = new List<TelegramParameters>();
		}

		public ushort GetTelegramID(MasterConfiguration.CommsType commsType, TelegramDirection direction, string sMaster, string sSlave, int iInterval, ushort usDataLength)
		{
			// The first telegram that matches and has room wins. For a broadcast master-to-slave
			// transfer, any telegram with the same master and interval matches, and a slave not
			// yet in it is added without a size check. For unicast master-to-slave and for
			// slave-to-master, the slave must already be in the telegram.
			foreach (TelegramParameters telegramParams in _telegramParameterList)
			{
				if (direction == TelegramDirection.MasterToSlave)
				{
					if (commsType == MasterConfiguration.CommsType.Broadcast)
					{
						if ((telegramParams.Direction == TelegramDirection.MasterToSlave) && (telegramParams.Master == sMaster) && (telegramParams.Interval == iInterval))
						{
							if (!telegramParams.ContainsSlave(sSlave))
							{
							    telegramParams.Slaves.Add(new TelegramParameters.SlaveInfo(sSlave, usDataLength));
								return (telegramParams.Id);
							}

							// Example: a slave entry holding 1000 bytes accepts a 400-byte
							// transfer, since 1000 + 400 + 12 = 1412 <= 1460, and becomes 1412; a
							// further 60-byte transfer gives 1484 and moves on to the next
							// telegram.
							if ((telegramParams[sSlave].usDataLength + usDataLength + usDATATRANFERHEADER_LENGTH) <= usMAX_TELEGRAM_LENGTH)
							{
								telegramParams[sSlave].usDataLength += (ushort)(usDataLength + usDATATRANFERHEADER_LENGTH);
								telegramParams[sSlave].usNumberOfDataTransfer += 1;
								return (telegramParams.Id);
							}
						}
					}
					else if ((telegramParams.Direction == TelegramDirection.MasterToSlave) && (telegramParams.Master == sMaster) && (telegramParams.ContainsSlave(sSlave)) && (telegramParams.Interval == iInterval))
					{
						if ((telegramParams[sSlave].usDataLength + usDataLength + usDATATRANFERHEADER_LENGTH) <= usMAX_TELEGRAM_LENGTH)
						{
							telegramParams[sSlave].usDataLength += (ushort)(usDataLength + usDATATRANFERHEADER_LENGTH);
							telegramParams[sSlave].usNumberOfDataTransfer += 1;
							return (telegramParams.Id);
						}
					}
				}
				else
				{
					if ((telegramParams.Direction == TelegramDirection.SlaveToMaster) && (telegramParams.Master == sMaster) && (telegramParams.ContainsSlave(sSlave)) && (telegramParams.Interval == iInterval))
					{
						if ((telegramParams[sSlave].usDataLength + usDataLength + usDATATRANFERHEADER_LENGTH) <= usMAX_TELEGRAM_LENGTH)
						{
							telegramParams[sSlave].usDataLength += (ushort)(usDataLength + usDATATRANFERHEADER_LENGTH);
							telegramParams[sSlave].usNumberOfDataTransfer += 1;
							return (telegramParams.Id);
						}
					}
				}
			}

		    // Ids start at 1 because the counter is incremented before use; every new telegram
		    // gets port 6060 and holds the one slave with just its data length.
		    _usLastTelegramID ++;
			TelegramParameters newTelegramParams = new TelegramParameters();
            newTelegramParams.Id = _usLastTelegramID;
			newTelegramParams.IPPort = 6060;
            newTelegramParams.Direction = direction;
			newTelegramParams.Master = sMaster;
            newTelegramParams.Slaves.Add(new TelegramParameters.SlaveInfo(sSlave, usDataLength));
			newTelegramParams.Interval = (uint) iInterval;
			_telegramParameterList.Add(newTelegramParams);

			return (newTelegramParams.Id);
		}

        /// <summary>
        /// Outputs are zeroed first, so an unknown slave yields all zeros. Master-to-slave
        /// telegrams are counted as input and slave-to-master as output, and the transfer counts
        /// sum this slave's entries only.
        /// </summary>
        public void GetNumberOfTelegramAndTransfer(string sSlave, out uint iNumberOfInputTelegram, out uint iNumberOfDataTransferForInput, out uint iNumberOfOutputTelegram, out uint iNumberOfDataTransferForOutput)
        {
            iNumberOfInputTelegram = 0;
            iNumberOfDataTransferForInput = 0;
            iNumberOfOutputTelegram = 0;
            iNumberOfDataTransferForOutput = 0;

            foreach (TelegramParameters telegramParams in _telegramParameterList)
            {
                if (telegramParams.ContainsSlave(sSlave))
                {
                    if (telegramParams.Direction == TelegramDirection.MasterToSlave)
                    {
                        iNumberOfInputTelegram ++;
                        iNumberOfDataTransferForInput += telegramParams[sSlave].usNumberOfDataTransfer;
                    }
                    else
                    {
                        iNumberOfOutputTelegram ++;
                        iNumberOfDataTransferForOutput += telegramParams[sSlave].usNumberOfDataTransfer;
                    }
                }
            }
        }

	    /// <summary>
	    /// Returns the port of the first telegram with this direction and id, or 0 when none
	    /// matches.
	    /// </summary>
	    public ushort GetPort(uint uiTelegramID, TelegramDirection telegramDirection)
		{
	        foreach (TelegramParameters telegramParams in _telegramParameterList)
	        {
				if ((telegramParams.Direction == telegramDirection  ) && (telegramParams.Id == uiTelegramID))
	            {
	                return (telegramParams.IPPort);
	            }
	        }

	        return (0);
		}

	    public enum TelegramDirection
		{
			MasterToSlave,
			SlaveToMaster
		}
	}
}
