/*
 * Holds one telegram's id, port, interval, direction and master, plus a SlaveInfo entry per slave
 * recording how many bytes and transfers that slave has in the telegram. TelegramOrganizer changes
 * the SlaveInfo fields directly while packing transfers.
 */
using System.Collections.Generic;

namespace ElveRo.PG5.SRIOBuilder
{
    public class TelegramParameters
    {
        private ushort _usId;
        private ushort _usIPPort;
        private uint _iInterval;
        private TelegramOrganizer.TelegramDirection _direction;
		private string _sMaster;
		private List<SlaveInfo> _slaves;

        public class SlaveInfo
        {
            public string sName;
			public ushort usDataLength;
			public ushort usNumberOfDataTransfer;
            /// <summary>
            /// A new entry counts its first transfer, so the transfer count starts at 1.
            /// </summary>
            public SlaveInfo(string sName, ushort usDataLength)
            {
                this.sName = sName;
                this.usDataLength = usDataLength;
				usNumberOfDataTransfer = 1;
            }
        }

        public TelegramParameters()
        {
			_slaves = new List<SlaveInfo>();
        }

        public ushort Id
        {
            get { return _usId; }
            set { _usId = value; }
        }

        public ushort IPPort
        {
            get { return _usIPPort; }
            set { _usIPPort = value; }
        }

        public uint Interval
        {
            get { return _iInterval; }
            set { _iInterval = value; }
        }

        public TelegramOrganizer.TelegramDirection Direction
        {
            get { return _direction; }
            set { _direction = value; }
        }

        public string Master
        {
            get { return _sMaster; }
            set { _sMaster = value; }
        }

        public List<SlaveInfo> Slaves
		{
			get { return _slaves; }
			set { _slaves = value; }
		}

		/// <summary>
		/// Linear search by exact name; the first match is returned, and null when the slave is
		/// absent, so callers in TelegramOrganizer test ContainsSlave before indexing.
		/// </summary>
		public SlaveInfo this[string sSlave]
		{
			get
			{
				foreach (SlaveInfo slaveInfo in _slaves)
				{
					if (slaveInfo.sName == sSlave)
					{
						return (slaveInfo);
					}
				}
				return (null);
			}
		}
        /// <summary>
        /// Same exact-name comparison as the indexer, so the two agree on which slaves are present.
        /// </summary>
        internal bool ContainsSlave(string sSlave)
        {
            foreach (SlaveInfo slaveInfo in Slaves)
            {
                if (slaveInfo.sName == sSlave)
                {
                    return (true);
                }
            }
            return (false);
        }
    }
}
