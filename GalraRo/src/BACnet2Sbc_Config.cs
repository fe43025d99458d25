/*
 * Holds the settings and data model for the BACnet side: IP and serial (PTP) datalink options,
 * plus a tree of devices, objects and properties. PCD3Datalink turns the stored serial settings
 * into zero-based selector indexes and back. A PCD3Device owns its PCD3Object instances in
 * ObjList, and AddObject sets each object's Device back-reference, which the object's
 * UpdatePropValues and BuildNodeName need. Both Init methods fill their property lists with
 * CloneProp copies taken from a template, so editing an instance's flag, definition or group lists
 * leaves the template alone. The UpdatePropValues methods replace each same-named property with a
 * clone taken from another instance.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml.Serialization;

namespace GalraRo
{
    /// <summary>
    /// One address-table entry of plain public fields; the public parameterless constructor lets
    /// XmlSerializer create and fill it.
    /// </summary>
    public class BACnet_BBMD_ListFormat
    {
        public string sAddr = "192.168.191.1";
        public string sMask = "255.255.255.255";
        public int nPort = 47808;
        public BACnet_BBMD_ListFormat( )
        {

        }
    }

    public class BACnet_PTP_ListPwd
    {
        // password
        public string sPassword = "";
        public string sIdentification = "";
        public BACnet_PTP_ListPwd( )
        {

        }
    }

    /// <summary>
    /// One remote entry; nBACnetNo starts at 1, and the remote number and password start empty.
    /// </summary>
    public class BACnet_PTP_ListRemote
    {
        // ptp remote
        public int nBACnetNo = 1;
        public string sRemoteNo = "";
        public string sPassword = "";
        public BACnet_PTP_ListRemote( )
        {

        }
    }

    /// <summary>
    /// Nests the IP and serial settings. Every Get/Set method below reads or writes ptp.port,
    /// turning a stored value into a zero-based selector index or back. Most Get methods return -1
    /// for a stored value they do not list.
    /// </summary>
    public class PCD3Datalink
    {
        public class IP
        {
            /// <summary>
            /// bTwoHop defaults to true and alAddr starts empty. alAddr is an untyped ArrayList, so
            /// this code does not fix what kind of item it holds.
            /// </summary>
            public class BBMD
            {
                public bool bTwoHop = true;
                public ArrayList alAddr = new ArrayList( );
                public BBMD( )
                {

                }
            }

            public class FD
            {
                public string sAddr = "192.168.191.1";
                public int nPort = 47808;
                public FD( )
                {

                }
            }
            /// <summary>
            /// IP starts enabled on network number 1, while PTP starts disabled on network number
            /// 2.
            /// </summary>
            public bool bEnable = true;
            public int nNetworkNo = 1;
            public int nUDPPort = 47808;
            /// <summary>
            /// A comma-separated token list. PTP.sAutoCon has its own copy with the same default,
            /// so changing one leaves the other as it is.
            /// </summary>
            public string strEnableAutoCon = "C2,C12,C14,C15,C16,U3";
            // IP Operation mode
            public int nOPMode = 0;
            /// <summary>
            /// bbmd and fd are created with the IP instance, so they are never null after
            /// construction unless reassigned.
            /// </summary>
            public BBMD bbmd = new BBMD( );
            public FD fd = new FD( );
            public IP( )
            {

            }
        }

        public class PTP
        {
            public class PortParameter
            {
                /// <summary>
                /// A baud rate of 0 matches no case in GetBaudRate, so a fresh instance reads back
                /// -1 there until SetBaudRate is called.
                /// </summary>
                public int nLanverexPort = 0;
                public int nBaudRate = 0;
                /// <summary>
                /// With the default of 8, GetDataBits returns 3.
                /// </summary>
                public int nDataBits = 8;
                public int nStopBits = 1;
                /// <summary>
                /// Parity and handshake are stored as lowercase letters, and the Get methods
                /// compare them case-sensitively, so an uppercase 'N' would read back as -1.
                /// </summary>
                public char cParity = 'n';
                public char cHandshake = 'n';
                /// <summary>
                /// ConType
                /// </summary>
                public int nConType = 3;
                /// <summary>
                /// string External Modem Init
                /// </summary>
                public string sModemInit = "";

                public PortParameter( )
                {

                }
            }
            // enable
            public bool bEnable = false;
            public int nNetworkNo = 2;
            public PortParameter port = new PortParameter( );
            public string sAutoCon = "C2,C12,C14,C15,C16,U3";
            public int nIdleTimeOut = 60;
            public int nConTimeOut = 60;
            /// <summary>
            /// array of pwd-list
            /// </summary>
            public ArrayList alPwd = new ArrayList( );               
            public ArrayList alRemote = new ArrayList();
            public PTP( )
            {
               
            }
        }


        // Ethernet IP
        public IP ip = new IP( );
        // Serial Connection
        public PTP ptp = new PTP( );
        public PCD3Datalink( )
        {
          
        }
        // "5 bits", "6 bits", "7 bits", "8 bits"
        // 0: 5 bits
        // 1: 6 bits
        // 2: 7 bits
        // 3: 8 bits
        // -1: error
        public int GetDataBits()
        {
            switch (ptp.port.nDataBits)
            {
                case 5:
                    return 0;
                case 6:
                    return 1;
                case 7:
                    return 2;
                case 8:
                    return 3;
                default:
                    return -1;
            }
        }
        /// <summary>
        /// An unknown index falls back to 8 bits. So SetDataBits(-1) followed by GetDataBits
        /// returns 3, not -1.
        /// </summary>
        public void SetDataBits(int nIndex)
        {
            switch (nIndex)
            {
                case 0:
                    ptp.port.nDataBits = 5;
                    break;
                case 1:
                    ptp.port.nDataBits = 6;
                    break;
                case 2:
                    ptp.port.nDataBits = 7;
                    break;
                case 3:
                    ptp.port.nDataBits = 8;
                    break;
                default:
                    ptp.port.nDataBits = 8;
                    break;
            }
        }
        // 1: Use always external modem
        // 2: Use external modem on pending calls
        // 3: Normal direct connection
        public void SetConType(int nIndex)
        {
            ptp.port.nConType = 3;
        }
        /// <summary>
        /// Reverses the list above: stored 1, 2 and 3 become indexes 0, 1 and 2, and any other
        /// stored value gives -1.
        /// </summary>
        public int GetConType()
        {
            switch (ptp.port.nConType)
            {
                case 1:
                    return 0;
                case 2:
                    return 1;
                case 3:
                    return 2;
                default:
                    return -1;
            }
        }
        /// <summary>
        /// Index 0 stores 1 stop bit and index 1 stores 2. Any other index falls back to 1.
        /// </summary>
        public void SetStopBits(int nIndex)
        {
            switch (nIndex)
            {
                case 0:
                    ptp.port.nStopBits = 1;
                    break;
                case 1:
                    ptp.port.nStopBits = 2;
                    break;
                default:
                    ptp.port.nStopBits = 1;
                    break;
            }
        }
        /// <summary>
        /// Only stored values 1 and 2 have an index; anything else gives -1.
        /// </summary>
        public int GetStopBits()
        {
            switch (ptp.port.nStopBits)
            {
                case 1:
                    return 0;
                case 2:
                    return 1;
                default:
                    return -1;
            }
        }
        /// <summary>
        /// Indexes rise with the rate: 300 is 0, 9600 is 3 and 115200 is 7. A rate not listed, such
        /// as the default 0, gives -1.
        /// </summary>
        public int GetBaudRate()
        {
            switch (ptp.port.nBaudRate)
            {
                case 115200:
                    return 7;
                case 57600:
                    return 6;
                case 38400:
                    return 5;
                case 19200:
                    return 4;
                case 9600:
                    return 3;
                case 2400:
                    return 2;
                case 1200:
                    return 1;
                case 300:
                    return 0;
            }
            return -1;
        }
        /// <summary>
        /// Reverses GetBaudRate. An unknown index stores 38400, which is index 5, not the lowest
        /// rate.
        /// </summary>
        public void SetBaudRate(int nIndex)
        {
            switch (nIndex)
            {
                case 7:
                    ptp.port.nBaudRate = 115200;
                    break;
                case 6:
                    ptp.port.nBaudRate = 57600;
                    break;
                case 5:
                    ptp.port.nBaudRate = 38400;
                    break;
                case 4:
                    ptp.port.nBaudRate = 19200;
                    break;
                case 3:
                    ptp.port.nBaudRate = 9600;
                    break;
                case 2:
                    ptp.port.nBaudRate = 2400;
                    break;
                case 1:
                    ptp.port.nBaudRate = 1200;
                    break;
                case 0:
                    ptp.port.nBaudRate = 300;
                    break;
                default:
                    ptp.port.nBaudRate = 38400;
                    break;
            }
        }
        /// <summary>
        /// Indexes 0, 1 and 2 store 'n', 'e' and 'o'; any other index stores 'n'.
        /// </summary>
        public void SetParity(int nIndex)
        {
            switch (nIndex)
            {
                case 0:
                    ptp.port.cParity = 'n';
                    break;
                case 1:
                    ptp.port.cParity = 'e';
                    break;
                case 2:
                    ptp.port.cParity = 'o';
                    break;
                default:
                    ptp.port.cParity = 'n';
                    break;
            }
        }
        /// <summary>
        /// Gives -1 for any character other than lowercase 'n', 'e' or 'o'.
        /// </summary>
        public int GetParity()
        {
            switch (ptp.port.cParity)
            {
                case 'n':
                    return 0;
                case 'e':
                    return 1;
                case 'o':
                    return 2;
            }
            return -1;
        }
        /// <summary>
        /// Indexes 0, 1 and 2 store 'n', 's' and 'h'; any other index falls back to 'n'.
        /// </summary>
        public void SetHandshake(int nIndex)
        {
            switch (nIndex)
            {
                case 0:
                    ptp.port.cHandshake = 'n';
                    break;
                case 1:
                    ptp.port.cHandshake = 's';
                    break;
                case 2:
                    ptp.port.cHandshake = 'h';
                    break;
                default:
                    ptp.port.cHandshake = 'n';
                    break;
            }
        }
        /// <summary>
        /// Reverses SetHandshake; any character other than lowercase 'n', 's' or 'h' gives -1.
        /// </summary>
        public int GetHandshake()
        {
            switch (ptp.port.cHandshake)
            {
                case 'n':
                    return 0;
                case 's':
                    return 1;
                case 'h':
                    return 2;
            }
            return -1;
        }
    }
    /// <summary>
    /// Base of the device, object and property classes. It carries a Standard tag that only code in
    /// the same assembly can set.
    /// </summary>
    public class Base_D_O_P
    {
        private string m_standard = string.Empty;

        public Base_D_O_P()
        {
            m_standard = string.Empty;
        }

        /// <summary>
        /// Gets / sets the Standard of the Property.
        /// If the Server does not match the supported standard it will not be used.
        /// </summary>
        public string Standard
        {
            get { return m_standard; }
            internal set { m_standard = value; }
        }

        /// <summary>
        /// An empty Standard matches every standard and gives false. Otherwise the result is true
        /// when the tags differ: with Standard "X", passing "Y" gives true and passing "X" gives
        /// false.
        /// </summary>
        public bool isStdNotSupported(string standard)
        {
            return (Standard.Length > 0 && Standard != standard);
        }
    }    

    public class PCD3Device: Base_D_O_P
    {
        public int nID = 0;
        public string sType = "";
        public string sShortcut = "";
        public string sName = "";
        // array of object
        [XmlIgnore]
        public ArrayList ObjList = new ArrayList( );
        // array of device property
        [XmlArrayItem(typeof(PCD3Property))]
        public ArrayList GblObjPropList = new ArrayList( );

        [XmlArrayItem(typeof(PCD3Property))]
        public ArrayList PropList = new ArrayList( );
        public string sMessage = "";
        public bool bError = false;

        private string charSet = "ANSI";
        /// <summary>
        /// This is private, so XmlSerializer does not write it. It stays true unless Init passes
        /// false, and it controls the "Client:" prefix in BuildNodeName and the shortcut check in
        /// PCD3Object.UpdatePropValues.
        /// </summary>
        private bool bServer = true;

        private string _cldevdescription = "";

        public string CharacterSet
        {
            get
            {
                return charSet;
            }
            internal set
            {
                charSet = value;
            }
        }

        internal string _clDevDescription
        {
            get
            {
                return this._cldevdescription;
            }
            set
            {
                this._cldevdescription = value;
            }
        }

        /// <summary>
        /// Searches only PropList, not GblObjPropList. It returns the first property whose
        /// DefinitionList holds the exact string, or null if none does.
        /// </summary>
        public PCD3Property GetProperty( string sDefinition )
        {
			// iterate over defininition list
			foreach (PCD3Property prop in PropList)
			{
				foreach ( string sDef in prop.DefinitionList )
				{
					if (sDef == sDefinition)
						return prop;
				}
			}
            return null;
        }
        /// <summary>
        /// An object matches only when both the number and the type string are equal; otherwise the
        /// result is null.
        /// </summary>
        public PCD3Object GetObject( int nIdent, string type )
        {
            foreach ( PCD3Object obj in ObjList )
            {
                if ( obj.nID == nIdent && obj.sType == type )
                    return obj;
            }
            return null;
        }
        public bool IsServer()
        {
            return bServer;
        }
        /// <summary>
        /// A null name keeps the current name and a negative number keeps the current id. So
        /// UpdateIdent(-1, null) changes nothing, while 0 is accepted as an id.
        /// </summary>
        public void UpdateIdent(int nID, string sName)
        {
            if (sName != null)
                this.sName = sName;
            if (nID >= 0)
                this.nID = nID;
        }
        /// <summary>
        /// The shortcut and the id are joined by one space: shortcut "X" with nID 4 gives "X 4".
        /// </summary>
        public string GetAddr()
        {
            return sShortcut + " " + nID;
        }

        public void AddProperty(PCD3Property Property)
        {
            PropList.Add( Property );
        }
        /// <summary>
        /// Takes a list index, not a property id; negative indexes are ignored.
        /// </summary>
        public void DelProperty(int nID)
        {
            if (nID > PropList.Count || nID < 0)
                return;
            PropList.RemoveAt(nID);
        }
        /// <summary>
        /// With sName "P", address "X 4" and byName true, a server gives "P [X 4]" and a client
        /// gives "Client:P [X 4]". With byName false they give "[X 4] P" and "[X 4] Client:P".
        /// </summary>
        public string BuildNodeName(bool byName)
        {
            if ( bServer )
            {
                if ( byName )
                    return sName + " [" + GetAddr( ) + "]";
                else
                    return "[" + GetAddr( ) + "] " + sName;
            }
            else
            {
                if ( byName )
                    return "Client:" + sName + " [" + GetAddr() + "]";
                else
                    return "[" + GetAddr() + "] Client:" + sName;
            }
        }
        public void AddGblObjProp( PCD3Property Property )
        {
            GblObjPropList.Add( Property );
        }
        public void DelGblObjProp(int nID)
        {
            if (nID > GblObjPropList.Count || nID < 0)
                return;
            GblObjPropList.RemoveAt(nID);
        }

        /// <summary>
        /// Copies type and shortcut from the template DefDev and rebuilds both property lists from
        /// clones, so later edits do not reach the template. bServer is set before the server check
        /// that decides whether global object properties are copied. sName, ObjList and
        /// CharacterSet are left as they are.
        /// </summary>
        public void Init(PCD3Device DefDev, int nID, bool bServer)
        {
            sType = DefDev.sType;
            sShortcut = DefDev.sShortcut;

            PropList.Clear();
            GblObjPropList.Clear();
            this.bServer = bServer;
            for (int i = 0; i < DefDev.PropList.Count; ++i)
            {
                PCD3Property prop = (PCD3Property)DefDev.PropList[i];
                PropList.Add(prop.CloneProp());
            }
            if (bServer)
            {
                for (int i = 0; i < DefDev.GblObjPropList.Count; ++i)
                {
                    PCD3Property prop = (PCD3Property)DefDev.GblObjPropList[i];
                    GblObjPropList.Add(prop.CloneProp());
                }
            }
            this.nID = nID;
        }

        /// <summary>
        /// Returns false and changes nothing when the shortcuts differ. Otherwise each property in
        /// PropList is replaced by a clone of the first same-named property in dev. Properties
        /// without a match stay, properties only in dev are not added, and GblObjPropList is not
        /// touched. The result is true even when nothing matched.
        /// </summary>
        public bool UpdatePropValues( PCD3Device dev )
        {
            if (dev.sShortcut != sShortcut)
                return false;

            for (int i = 0; i < PropList.Count; ++i)
            {
                PCD3Property newProp = null;
                PCD3Property currProp = null;

                newProp = (PCD3Property)PropList[i];
                for (int j = 0; j < dev.PropList.Count; ++j)
                {
                    currProp = (PCD3Property)dev.PropList[j];
                    if (newProp.sName == currProp.sName)
                    {
                        // Removing and reinserting at i keeps the property's position, so the loop
                        // index still points at the same slot.
                        PropList.RemoveAt(i);
                        newProp = currProp.CloneProp();
                        PropList.Insert(i, newProp);
                        break;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// A null object is ignored. The back-reference is set before the object is added, and the
        /// same object can be added more than once.
        /// </summary>
        public void AddObject( PCD3Object aObject )
        {
			if (aObject != null)
			{
				aObject.Device = this;
				ObjList.Add(aObject);
			}

        }
        /// <summary>
        /// Takes a list index; ArrayList.RemoveAt throws for an index out of range. The removed
        /// object keeps its Device reference.
        /// </summary>
        public void DelObject( int nID )
        {
            ObjList.RemoveAt( nID );
        }
        /// <summary>
        /// Removes the first entry equal to rObject. PCD3Object does not override Equals, so this
        /// compares references.
        /// </summary>
        public void DelObject( PCD3Object rObject )
        {
            if ( ObjList.Contains( rObject ) )
            {
                ObjList.Remove( rObject );
            }
        }
    }

    public class PCD3Object: Base_D_O_P
    {
        public int nID;
        /// <summary>
        /// sType, sShortcut and sname start as null until Init or a direct assignment. While
        /// sShortcut is null, ObjTypeShortCut and GetAddr throw.
        /// </summary>
        public string sType;
        private string sname;
        /// <summary>
        /// Set by PCD3Device.AddObject. While it is null, UpdatePropValues returns false and
        /// BuildNodeName returns "error".
        /// </summary>
        [XmlIgnore]
        public PCD3Device Device = null;
        // array of property
        [XmlArrayItem(typeof(PCD3Property))]
        public ArrayList PropList = new ArrayList();
        [XmlArrayItem(typeof(PCD3Property))]
        public ArrayList GblPropList = new ArrayList();
        //field for caching groups
        private ArrayList ShowGroups = new ArrayList();
        public string sShortcut;
        private string _sdescription = "";
        public string sMessage = "";
        public bool bError = false;

        
        /// <summary>
        /// The same instance is not added twice. A clone carrying the same name is a different
        /// reference, so it is still added.
        /// </summary>
        public void AddProperty(PCD3Property property)
        {
            if (!PropList.Contains(property)) PropList.Add(property);
        }
        public void DelProperty(int nID)
        {
            if (nID > PropList.Count || nID < 0)
                return;
            PropList.RemoveAt(nID);
        }
        public void AddGblProperty( PCD3Property Property )
        {
            GblPropList.Add( Property );
        }
        public void DelGblProperty(int nID)
        {
            if (nID > GblPropList.Count || nID < 0)
                return;
            GblPropList.RemoveAt(nID);
        }
        /// <summary>
        /// Searches GblPropList first, then PropList, and stops each list at its first match. A
        /// match in PropList overwrites one from GblPropList, so the local list wins. Any
        /// exception, such as an item that is not a PCD3Property, ends the search and returns
        /// whatever was found so far.
        /// </summary>
        public PCD3Property GetProperty( string sDefinition )
        {
            PCD3Property Property = null;
            try
            {
                for ( int i = 0; i < GblPropList.Count; i++ )
                {
                    PCD3Property tmp = ( PCD3Property ) GblPropList[i];
                    for ( int j = 0; j < tmp.DefinitionList.Count; j++ )
                    {
                        if ( tmp.DefinitionList[ j ].ToString() == sDefinition )
                        {
                            Property = tmp;
                            // Setting i to Count ends the outer loop once the inner break runs.
                            i = GblPropList.Count;
                            break;
                        }
                    }
                }
                for ( int i = 0; i < PropList.Count; i++ )
                {
                    PCD3Property tmp = ( PCD3Property ) PropList[i];
                    for ( int j = 0; j < tmp.DefinitionList.Count; j++ )
                    {
                        if ( tmp.DefinitionList[ j ].ToString() == sDefinition )
                        {
                            Property = tmp;
                            i = PropList.Count;
                            break;
                        }
                    }
                }
            }
            catch ( Exception )
            {
            }
            return Property;
        }
        /// <summary>
        /// Needs Device to be set. Different shortcuts are rejected only when the owning device is
        /// a server, so objects of client devices accept them. Each list is then matched by name
        /// only against the same list in obj, global against global and local against local.
        /// </summary>
        public bool UpdatePropValues( PCD3Object obj )
        {
            if ( Device == null )
                return false;
            else
                if ( obj.sShortcut != sShortcut && Device.IsServer() )
                return false;
            for ( int i = 0; i < GblPropList.Count; ++i )
            {
                PCD3Property newProp = null;
                PCD3Property currProp = null;

                newProp = ( PCD3Property ) GblPropList[i];
                for ( int j = 0; j < obj.GblPropList.Count; ++j )
                {
                    currProp = ( PCD3Property ) obj.GblPropList[j];
                    if ( newProp.sName == currProp.sName )
                    {
                        GblPropList.RemoveAt( i );
                        newProp = currProp.CloneProp();
                        GblPropList.Insert( i, newProp );
                        break;
                    }
                }
            }
            for ( int i = 0; i < PropList.Count; ++i )
            {
                PCD3Property newProp = null;
                PCD3Property currProp = null;

                newProp = ( PCD3Property ) PropList[i];
                for ( int j = 0; j < obj.PropList.Count; ++j )
                {
                    currProp = ( PCD3Property ) obj.PropList[j];
                    if ( newProp.sName == currProp.sName )
                    {
                        PropList.RemoveAt( i );
                        newProp = currProp.CloneProp();
                        PropList.Insert( i, newProp );
                        break;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Works like UpdatePropValues, but only properties whose own GroupList holds grp are
        /// replaced. The group of the source property in obj is not checked.
        /// </summary>
        public bool UpdatePropValuesOfGroup( PCD3Object obj, string grp )
        {
            if ( Device == null )
                return false;
            else
                if ( obj.sShortcut != sShortcut && Device.IsServer() )
                return false;
            for ( int i = 0; i < GblPropList.Count; ++i )
            {
                PCD3Property newProp = null;
                PCD3Property currProp = null;

                newProp = ( PCD3Property ) GblPropList[i];
                if ( newProp.GroupList.Contains( grp ) )
                {
                    for ( int j = 0; j < obj.GblPropList.Count; ++j )
                    {
                        currProp = ( PCD3Property ) obj.GblPropList[j];
                        if ( newProp.sName == currProp.sName )
                        {
                            GblPropList.RemoveAt( i );
                            newProp = currProp.CloneProp();
                            GblPropList.Insert( i, newProp );
                            break;
                        }
                    }
                }
            }
            for ( int i = 0; i < PropList.Count; ++i )
            {
                PCD3Property newProp = null;
                PCD3Property currProp = null;

                newProp = ( PCD3Property ) PropList[i];
                if ( newProp.GroupList.Contains( grp ) )
                {
                    for ( int j = 0; j < obj.PropList.Count; ++j )
                    {
                        currProp = ( PCD3Property ) obj.PropList[j];
                        if ( newProp.sName == currProp.sName )
                        {
                            PropList.RemoveAt( i );
                            newProp = currProp.CloneProp();
                            PropList.Insert( i, newProp );
                            break;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Uses the same rules as PCD3Device.UpdateIdent: a null name or a negative id leaves that
        /// field unchanged.
        /// </summary>
        public void UpdateIdent(int nID, string sName)
        {
            if (sName != null)
                this.sName = sName;
            if (nID >= 0)
            {
                this.nID = nID;
                
            }          
        }
        /// <summary>
        /// Null is ignored. An empty string is stored, and sDescription then reads "---".
        /// </summary>
        public void UpdateDescr(string sDesc)
        {
            if (sDesc != null)
                sDescription = sDesc;
        }
        public string BuildNodeName(bool byName)
        {
            if ( Device == null )
                return "error";
            if ( byName )
                return sName + " [" + GetAddr() + "]";
            else
                return "[" + GetAddr() + "] " + sName;
        }

        /// <summary>
        /// The parameters have the same names as the fields, so "this." marks the fields. Both
        /// lists are rebuilt from clones of the given lists. Device and ShowGroups are left as they
        /// are.
        /// </summary>
        public void Init(ArrayList PropList,
            ArrayList GblPropList,
            string sShortcut,
            string sType,
            string sName,
            int nID,
            string sDesc)
        {
            this.PropList.Clear();
            for ( int i = 0; i < PropList.Count; ++i )
            {
                PCD3Property prop = ( PCD3Property ) PropList[i];
                this.PropList.Add( prop.CloneProp() );
            }
            this.GblPropList.Clear();
            for ( int i = 0; i < GblPropList.Count; ++i )
            {
                PCD3Property prop = ( PCD3Property ) GblPropList[i];
                this.GblPropList.Add( prop.CloneProp() );
            }
            this.nID = nID;
            this.sType = sType;
            this.sName = sName;
            this.sShortcut = sShortcut;
            sDescription = sDesc;
        }
        /// <summary>
        /// Uses only the part of the shortcut before its first underscore: "AB_CD" with nID 2 gives
        /// "AB 2".
        /// </summary>
        public string GetAddr()
        {
            return ObjTypeShortCut + " " + nID;
        }
        public override string ToString()
        {
            return sType;
        }

        /// <summary>
        /// Collects group names from PropList and then GblPropList, in the order first seen and
        /// without duplicates. Unlike IsOfGroup, it also includes groups whose properties hold
        /// "---" or no value.
        /// </summary>
        public ArrayList GetGroups()
        {
            ArrayList groups = new ArrayList();

            foreach ( PCD3Property curProp in PropList )
            {
                foreach ( string s in curProp.GroupList )
                {
                    if ( !groups.Contains( s ) )
                    {
                        groups.Add( s );
                    }
                }
            }
            foreach ( PCD3Property curProp in GblPropList )
            {
                foreach ( string s in curProp.GroupList )
                {
                    if ( !groups.Contains( s ) )
                    {
                        groups.Add( s );
                    }
                }
            }
            return groups;
        }
        /// <summary>
        /// Returns true only if some property in grp has a value that is not null, empty or "---".
        /// </summary>
        public bool IsOfGroup( string grp )
        {
            PCD3Property p;
            foreach ( PCD3Property curProp in PropList )
            {
                p = ( PCD3Property ) curProp;
                if ( p.IsGroupPresent( grp ) )
                    return true;
            }
            foreach ( PCD3Property curProp in GblPropList )
            {
                p = ( PCD3Property ) curProp;
                if ( p.IsGroupPresent( grp ) )
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Checks the property found by GetProperty("present-value"), where a local match wins over
        /// a global one. The object is settable if that property has the ReadWrite or ClientWrite
        /// flag, and false when no such property exists.
        /// </summary>
        public bool IsSettable
        {
            get
            {
                bool isSettable = false;
                PCD3Property p = GetProperty("present-value");
                if (p != null)
                {
                    isSettable = p.CheckFlag(EnumFlag.ReadWrite) || p.CheckFlag(EnumFlag.ClientWrite);
                }
                return isSettable;
            }
        }
        /// <summary>
        /// Accepts only names that GetGroups currently returns, and never adds one twice. GetGroups
        /// is recomputed on every call.
        /// </summary>
        public void ShowGroup( string grp )
		{
			if ( GetGroups().Contains(grp) && !ShowGroups.Contains( grp ) )
				ShowGroups.Add( grp );
        }
        /// <summary>
        /// ArrayList.Remove does nothing when the name is not present.
        /// </summary>
        public void HideGroup( string grp )
        {
			ShowGroups.Remove( grp );
        }
        /// <summary>
        /// Adds every group that has at least one property with a real value. It never removes
        /// groups that are already shown.
        /// </summary>
        public void ShowPresentGroups()
        {
            foreach ( string s in GetGroups() )
            {
                if ( IsOfGroup( s ) )
                    ShowGroup( s );
            }
        }
        public bool IsShowGroup( string grp )
		{
			return ShowGroups.Contains ( grp );
        }
        /// <summary>
        /// Resets every property in grp that holds a real value to the "---" placeholder.
        /// Afterwards IsOfGroup(grp) returns false, while the ShowGroups entry stays.
        /// </summary>
        public void DeleteGroup( string grp )
        {
            foreach ( PCD3Property curProp in PropList)
            {
                if ( curProp.IsGroupPresent( grp ) )
                {
                    curProp.oValue = "---";
                }
            }
            foreach ( PCD3Property curProp in GblPropList )
            {
                if ( curProp.IsGroupPresent( grp ) )
                {
                    curProp.oValue = "---";
                }
            }
        }

        /// <summary>
        /// Returns the text before the first underscore: "AB_CD_E" gives "AB", and a shortcut with
        /// no underscore is returned unchanged.
        /// </summary>
        public string ObjTypeShortCut
        {
            get
            {
                string strRet = sShortcut;
                int nLocation = strRet.IndexOf( "_" );
                if ( nLocation > -1 )
                    strRet = strRet.Substring( 0, nLocation );
                return strRet;
            }
        }
        public string sName
        {
            get
            {
                return sname;
            }
            set
            {
                sname = value;
            }
        }
        /// <summary>
        /// Reads of a null or empty description return "---", so this never returns an empty
        /// string.
        /// </summary>
        public string sDescription
        {
            get
            {
                return ( ( _sdescription == null || _sdescription.Length == 0 ) ? "---" : _sdescription );
            }
            set
            {
                _sdescription = value;
            }
        }
        /// <summary>
        /// Only PropList is scanned. For each property whose sFormat is exactly the name REAL
        /// (IsDefined is case-sensitive), the Scale flag is removed and added again with value 10.
        /// That puts it at the end of both flag lists.
        /// </summary>
        public void CalculateScales()
        {
            foreach (PCD3Property p in PropList)
            {
                if (Enum.IsDefined(typeof(EnumFormat), p.sFormat))
                {
                    if ((EnumFormat)Enum.Parse(typeof(EnumFormat), p.sFormat, true) == EnumFormat.REAL)
                    {
                        p.DelFlag(EnumFlag.Scale);
                        p.AddFlag(EnumFlag.Scale, 10);
                    }
                }

            }
        }
    }
    
    public class PCD3Property: Base_D_O_P
    {
        /// <summary>
        /// FlagList and FlagValueList are parallel: the value at index i belongs to the flag at
        /// index i. AddFlag and DelFlag keep them aligned. Changing only one of them shifts the
        /// values that GetFlagValue returns.
        /// </summary>
        public ArrayList FlagList = new ArrayList();
        public ArrayList FlagValueList = new ArrayList();
        /// <summary>
        /// Holds strings that GetProperty and IsDefinition match exactly and case-sensitively.
        /// </summary>
        public ArrayList DefinitionList = new ArrayList();
        public ArrayList GroupList = new ArrayList();
        public string sInfo = "";
        public string sName = "";
        public string sXmlList = "";
        /// <summary>
        /// "---" is the placeholder for "no value". IsSymbol, IsAddress, IsGroupPresent and
        /// FilterString treat it like an empty value.
        /// </summary>
        public object oValue = "---";
        /// <summary>
        /// Read as an EnumFormat name by ValueType and CalculateScales; it must match a name
        /// exactly, or it counts as UNKNOWN.
        /// </summary>
        public string sFormat = "";
        public string edeField = "";
        /// <summary>
        /// A '|'-separated list of names that HideFlag and HideClientFlag compare
        /// case-insensitively.
        /// </summary>
        public string sNoFormatFlags = "";
        public string sNoClientFormatFlags = "";
        public string sPostEdit = "";
        public DrataVan.DataType DialogType = default(DrataVan.DataType);
        public string sDialogParam = "";
        public int nSymbolFilter = 1;
        public string sMessage = "";
        public bool bGlbFlag; //true: Global property
        public string sClientMode = ""; // true: R|W, false: R only - if empty not displayed
        public double maxval = Double.NaN; // expression as maximal value, applies only for edited properties
		public double minval = Double.NaN; // expression as minimal value, applies only for edited properties
        public int arraySize = 0; // negative is unlimited, zero is for arrays, positive is array with valid indexes in range of arraySize
        public PCD3Property()
        {
            
        }

        /// <summary>
        /// True when the value's text starts with '%'. Null, empty and "---" give false, and those
        /// checks keep ValueStringType from being called on an empty string.
        /// </summary>
        internal bool IsSymbol
        {
            get
            {
                bool isSymbol = false;
                if (oValue != null)
                {
                    string sValue = oValue.ToString();
                    if (!string.IsNullOrEmpty(sValue) && sValue != "---")
                    {
                        isSymbol = ValueStringType(sValue) == EnumFormat.SYMBOL;
                    }
                }
                return isSymbol;
            }
        }

        /// <summary>
        /// The same as IsSymbol, but for a leading '$'.
        /// </summary>
        internal bool IsAddress
        {
            get
            {
                bool isAddress = false;
                if (oValue != null)
                {
                    string sValue = oValue.ToString();
                    if (!string.IsNullOrEmpty(sValue) && sValue != "---")
                    {
                        isAddress = ValueStringType(sValue) == EnumFormat.ADDRESS;
                    }
                }
                return isAddress;
            }
        }

        #region Public Methods

        /// <summary>
        /// MemberwiseClone copies every field, and then the four ArrayLists are cloned. The copy
        /// can add or remove flags, definitions and groups without changing the original. List
        /// items and oValue are still shared references.
        /// </summary>
        public PCD3Property CloneProp()
        {
            PCD3Property pr = null;
            pr = (PCD3Property)base.MemberwiseClone();

            pr.FlagList = (ArrayList)FlagList.Clone();
            pr.FlagValueList = (ArrayList)FlagValueList.Clone();
            pr.DefinitionList = (ArrayList)DefinitionList.Clone();
            pr.GroupList = (ArrayList)GroupList.Clone();
            
            return pr;
        }
        /// <summary>
        /// For SYMBOL, each comma-separated part is wrapped as "%(...)"; for ADDRESS, as "$(...)".
        /// So "A,B" becomes "%(A),%(B)" and "A" becomes "%(A)". Any other format returns the input
        /// unchanged.
        /// </summary>
        public string ExpandString( string sValue, EnumFormat fe )
        {
            string rValue = "";
            if ( fe == EnumFormat.SYMBOL )
            {
                char[] sep = { ',' };
                string[] parts = sValue.Split( sep );
                if ( parts != null && parts.Length > 1 )
                {
                    foreach ( string part in parts )
                    {
                        rValue += "%(" + part + "),";
                    }
                    rValue = rValue.TrimEnd( sep );
                }
                else
                    rValue = "%(" + sValue + ")";
            }
            else
                if ( fe == EnumFormat.ADDRESS )
            {
                char[] sep = { ',' };
                string[] parts = sValue.Split( sep );
                if ( parts != null && parts.Length > 1 )
                {
                    foreach ( string part in parts )
                    {
                        rValue += "$(" + part + "),";
                    }
                    rValue = rValue.TrimEnd( sep );
                }
                else
                    rValue = "$(" + sValue + ")";
            }
            else
                return sValue;
            return rValue;
        }
        /// <summary>
        /// Uses oValue's text; a null oValue throws.
        /// </summary>
        public string ExpandString( EnumFormat fe )
        {
            return ExpandString( oValue.ToString(), fe );
        }
        /// <summary>
        /// Roughly reverses ExpandString. If the value starts with '%' or '$', every '%', '$', '('
        /// and ')' is removed, so "%(A),%(B)" becomes "A,B". Otherwise "---" becomes "" and other
        /// text is returned unchanged. An empty string throws inside ValueStringType.
        /// </summary>
        public string FilterString( string sValue )
        {
            string sRetValue = ( string ) sValue.Clone();

            if ( ValueStringType( sValue ) == EnumFormat.SYMBOL || ValueStringType( sValue ) == EnumFormat.ADDRESS )
            {
                sRetValue = sRetValue.Replace( "%", "" );
                sRetValue = sRetValue.Replace( "$", "" );
                sRetValue = sRetValue.Replace( "(", "" );
                sRetValue = sRetValue.Replace( ")", "" );
            }
            else
            {
				if (sValue == "---")
					return "";
				return sValue;
            }
            return sRetValue;
        }
        public string FilterString( )
        {
            return FilterString( oValue.ToString( ) );
        }
        /// <summary>
        /// Looks only at the first character. An empty string throws IndexOutOfRangeException and
        /// null throws NullReferenceException.
        /// </summary>
        public EnumFormat ValueStringType( string sValue )
        {
            switch ( sValue[ 0 ] )
            {
                case '%':
                    return EnumFormat.SYMBOL;
                case '$':
                    return EnumFormat.ADDRESS;
                default:
                    return EnumFormat.UNKNOWN;
            }
        }
        /// <summary>
        /// When bAddrSymb is true and oValue is a string starting with '%' or '$', the prefix
        /// decides the type. Otherwise sFormat does. For oValue "%(X)" and sFormat "REAL", true
        /// gives SYMBOL and false gives REAL. A null oValue throws at GetType.
        /// </summary>
        public EnumFormat ValueType(bool bAddrSymb)
        {
            // test value type - SYMBOL or ADDRESS
            if (oValue.GetType() == typeof(string) && bAddrSymb)
            {
                string tmp = oValue.ToString();
                if ( tmp != "" )
                    if ( ValueStringType( tmp ) != EnumFormat.UNKNOWN )
                        return ValueStringType( tmp );
            }
            // test value type - standard
            if ( Enum.IsDefined( typeof( EnumFormat ), sFormat ) )
                return ( EnumFormat ) Enum.Parse( typeof( EnumFormat ), sFormat, true );
            else
                return EnumFormat.UNKNOWN;
        }
        /// <summary>
        /// Returns true on an exact, case-sensitive match, and false for a null list.
        /// </summary>
        internal bool IsDefinition(string def)
        {
            bool rv = false;
            if (DefinitionList != null)
            {
                foreach (string s in DefinitionList)
                {
                    if (s == def)
                    {
                        rv = true;
                        break;
                    }
                }
            }
            return rv;
        }
        /// <summary>
        /// Needs both group membership and a real value. A property in grp holding "---" counts as
        /// absent.
        /// </summary>
        public bool IsGroupPresent( string grp )
        {
            return  oValue != null && 
                oValue.ToString() != "" && 
                oValue.ToString() != "---" && 
                GroupList.Contains( grp );
        }
        /// <summary>
        /// Compares the text of each stored entry, so a flag stored as an enum or as a string
        /// matches by name.
        /// </summary>
        public bool CheckFlag( string Flag )
        {
            for ( int i = 0; i < FlagList.Count; i++ )
                if ( FlagList[i].ToString() == Flag )
                    return true;
            return false;
        }
        public bool CheckFlag( EnumFlag Flag )
        {
            return CheckFlag( Flag.ToString() );
        }
        /// <summary>
        /// Returns the value at the same index as the flag. When the flag is absent, the result is
        /// a boxed false, not null.
        /// </summary>
        public object GetFlagValue( EnumFlag Flag )
        {
            for ( int i = 0; i < FlagList.Count; i++ )
                if ( FlagList[ i ].ToString() == Flag.ToString() )
                    return FlagValueList[ i ];
            return false;
        }
        public void AddFlag( object Flag, object Value )
        {
            AddFlag( Flag.ToString(), Value );
        }
        /// <summary>
        /// An existing flag of that name is deleted first and then appended at the end, so flags
        /// added only through this method stay unique by name.
        /// </summary>
        public void AddFlag( string Flag, object Value )
        {
            if ( CheckFlag( Flag ) )
            {
                DelFlag( Flag );
            }
            FlagList.Add( Flag );
            FlagValueList.Add( Value );
        }
        /// <summary>
        /// Removes the same index from both lists so flags and values stay paired.
        /// </summary>
        public void DelFlag( string Flag )
        {
            for ( int i = 0; i < FlagList.Count; i++ )
            {
                if ( FlagList[ i ].ToString() == Flag )
                {
                    FlagList.RemoveAt( i );
                    FlagValueList.RemoveAt( i );
                }
            }
        }
        public void DelFlag( EnumFlag Flag )
        {
            DelFlag( Flag.ToString() );
        }
        /// <summary>
        /// An empty list gives false. Otherwise each '|'-separated part is compared with the enum
        /// name, ignoring case: with "a|B", a flag named "b" gives true.
        /// </summary>
        public bool HideFlag(HideFlags flag)
		{
			if (sNoFormatFlags == "")
				return false;

			char[] seps = { '|' };
            string[] parts = sNoFormatFlags.Split(seps);
			if(parts != null && parts.Length > 0)
				foreach (string s in parts)
				{
                    if(string.Compare(s, flag.ToString(), StringComparison.OrdinalIgnoreCase) == 0)
						return true;
				}
			return false;
		}
        /// <summary>
        /// Works like HideFlag, but reads sNoClientFormatFlags.
        /// </summary>
        public bool HideClientFlag(HideClientFlags flag)
        {
            if (sNoClientFormatFlags == "")
                return false;

            char[] seps = { '|' };
            string[] parts = sNoClientFormatFlags.Split(seps);
            if (parts != null && parts.Length > 0)
                foreach (string s in parts)
                {
                    if (string.Compare(s, flag.ToString(), StringComparison.OrdinalIgnoreCase) == 0)
                        return true;
                }
            return false;
        }

		#endregion Public Methods
	}
}
