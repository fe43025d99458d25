/*
 * Holds the settings of one master station: its network address and mask, name, ID, communication
 * mode, device file path and diagnostic address ranges. Each property simply reads or writes its
 * private field, so the object is a mutable bag that other code fills and reads in any order.
 */
using System.Net;

namespace ElveRo.PG5.SRIOBuilder {
    public class MasterConfiguration {
        /// <summary>
        /// Setters store the value as given with no check, so a null address or empty name is kept
        /// unchanged.
        /// </summary>
        public IPAddress IPAddress {
            get { return _ipAddress; }
            set { _ipAddress = value; }
        }

        public IPAddress SubnetMask {
            get { return _subnetMask; }
            set { _subnetMask = value; }
        }

        public string MasterName {
            get { return _sMasterName; }
            set { _sMasterName = value; }
        }

        public uint MasterID {
            get { return _uiMasterID; }
            set { _uiMasterID = value; }
        }

        /// <summary>
        /// The network reader picks Broadcast only when the network CommsType entry is exactly "1";
        /// any other or missing value gives Unicast, which is also the field's default as the first
        /// member.
        /// </summary>
        public enum CommsType { Unicast, Broadcast };
        public CommsType CommunicationType {
            get { return _commsType; }
            set { _commsType = value; }
        }

        public string MasterDeviceFilePath {
            get { return _sMasterDeviceFilePath; }
            set { _sMasterDeviceFilePath = value; }
        }

        public ushort StationDiagnosticBaseAddress {
            get { return _usStationDiagnosticBaseAddress; }
            set { _usStationDiagnosticBaseAddress = value; }
        }

        public ushort MasterStationDiagnosticBaseAddress {
            get { return _usMasterStationDiagnosticBaseAddress; }
            set { _usMasterStationDiagnosticBaseAddress = value; }
        }

        public uint DiagnosticFlagBaseAddress {
            get { return _uiDiagnosticFlagBaseAddress; }
            set { _uiDiagnosticFlagBaseAddress = value; }
        }

        public uint DiagnosticFlagCount {
            get { return _uiDiagnosticFlagCount; }
            set { _uiDiagnosticFlagCount = value; }
        } 

        private string _sMasterName;
        private uint _uiMasterID;
        private CommsType _commsType;
        private string _sMasterDeviceFilePath;
        private IPAddress _ipAddress;
        private IPAddress _subnetMask;
        /// <summary>
        /// Both diagnostic base addresses start at 65500 unless set; the other numeric fields start
        /// at zero, and the strings and addresses at null.
        /// </summary>
        private ushort _usStationDiagnosticBaseAddress = 65500;
        private ushort _usMasterStationDiagnosticBaseAddress = 65500;
        private uint _uiDiagnosticFlagBaseAddress;
        private uint _uiDiagnosticFlagCount;

        public MasterConfiguration() { }
    }
}
