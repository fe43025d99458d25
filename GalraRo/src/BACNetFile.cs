/*
 * Moves a PCD3Config to and from a sectioned text file made of bracketed headers, name = value
 * lines with optional flags after "||", and '#' comments. Import reads code-page-1252 lines and
 * keeps a section state. Device and object headers hand the same reader to ReadDevice or
 * ReadObject, which consume property lines up to the next header and pass that header back, so the
 * main loop handles it without reading it again. Every line goes through ParseCommand and
 * ParseHeader. Export writes the header, the devices with their objects, then the data links, in
 * the shape Import reads. Preset files hold one device or object whose values may carry
 * {width+offset} placeholders.
 */
using System.Collections;
using System.IO;
using System.Drawing;
using System.Text;
using System;
using System.Windows.Forms;
using GalraRo.Strings;
using System.Globalization;

namespace GalraRo
{
    internal class BACNetFile
    {
        /// <summary>
        /// Written as mayor-version and minor-version into every exported header; CheckVersion
        /// compares an imported mayor-version against the major value.
        /// </summary>
        public static string actual_mayor_version = "4";
        public static string actual_minor_version = "0";

        /// <summary>
        /// Section state of Import's loop, deciding how a plain name = value line is handled. It
        /// starts at none, so data lines before any recognised header are reported as not
        /// understood. FD and BBMD are entered from headers, while IP, PTP and BBMD_Addr_Count are
        /// entered from data lines inside data_link and bbmd sections.
        /// </summary>
        internal enum EnumHeader { none, Device, Object, DataLink, IP, FD, BBMD, PTP, Virtual, BBMD_Addr_Count, Header };

        // error array
        internal ArrayList sError = new ArrayList();
        /// <summary>
        /// Target of Import and source of Export. When it is null, Import, Export and ExportPreset
        /// return false and the preset readers return null before touching the stream or file.
        /// </summary>
        private PCD3Config pcd3Config = null;

        /// <summary>
        /// The config is kept by reference, so devices and data-link settings read later are
        /// written straight into it.
        /// </summary>
        internal BACNetFile(PCD3Config conf)
        {
            this.pcd3Config = conf;
        }

        #region Import

        /// <summary>
        /// Returns false on a missing config, an unreadable file or the first line that throws
        /// while being parsed; otherwise it returns true once the optional version check has run.
        /// Devices and objects are added to the config as their sections are read, so a failed
        /// import leaves everything read before the failing line in place. bIgnoreVersion skips
        /// CheckVersion entirely.
        /// </summary>
        internal bool Import(IWin32Window owner, string sPathName, bool bIgnoreVersion)
        {
            // Without a config nothing is read and no message is shown.
            if (this.pcd3Config == null) return false;

            EnumHeader pcdHeader = EnumHeader.none;

            // These stay empty when the file has no mayor-version or minor-version line, and
            // CheckVersion then has no version to compare.
            string mayor = "";
            string minor = "";
            try
            {
                // Code page 1252 matches the writer used by Export and ExportPreset, so non-ASCII
                // names survive a round trip.
                using (StreamReader sr = new StreamReader(sPathName, Encoding.GetEncoding(1252)))
                {
                    string sLine = "";

                    // These are the defaults for the server device. They are copied into the
                    // device when its header is reached, so only character_set and standard lines
                    // from a [header] section placed before the device header take effect.
                    string character = "ANSI";
                    string standard = "2004";

                    PCD3Device pcd3Dev = null;
                    PCD3Object pcd3Obj = null;
                    // The data link is replaced by a fresh instance before parsing, so IP and PTP
                    // settings of the previous configuration do not survive an import. Devices, by
                    // contrast, are added to the existing list.
                    this.pcd3Config.pcd3Datalink = new PCD3Datalink();
                    BACnet_BBMD_ListFormat bbmdTemp = null;

                    // Set when ReadDevice or ReadObject stopped at a header. The short-circuit ||
                    // in the loop condition then skips ReadLine, and sLine already holds that
                    // header, so it is processed next instead of being lost.
                    bool bNoReadNextLine = false;
                    while (bNoReadNextLine || ((sLine = sr.ReadLine()) != null))
                    {
                        // Cleared at once so the saved header is reused for exactly one pass.
                        bNoReadNextLine = false;
                        try
                        {
                            // parse the command--comment is deleted
                            string[] dataSet = ParseCommand(sLine);
                            // ParseCommand gives null for empty lines and for lines holding only a
                            // comment.
                            if (dataSet == null)
                            {
                                // nothing found
                                continue;
                            }

                            // check ist it a header 

                            // first pos is header if it is one---name is only for comment
                            string[] headLine = ParseHeader(dataSet[0]);
                            // ParseHeader returns null unless the first part starts with '['.
                            // Otherwise it returns the bracket text split at spaces and dots into
                            // at most three parts, e.g. "[3.<type> 7]" becomes ["3", "<type>",
                            // "7"].
                            if (headLine != null)
                            {
                                if (headLine[0] == "header")
                                {
                                    pcdHeader = EnumHeader.Header;
                                }
                                else if (headLine[0] == "data_link")
                                {
                                    pcdHeader = EnumHeader.DataLink;
                                }
                                else if (headLine[0] == "fd")
                                {
                                    pcdHeader = EnumHeader.FD;
                                    // Selecting [fd] or [bbmd] also sets the IP operating mode: 1
                                    // for foreign device and 2 for BBMD. ExportDataLink tests the
                                    // same two values to decide which section to write.
                                    this.pcd3Config.pcd3Datalink.ip.nOPMode = 1;
                                }
                                else if (headLine[0] == "bbmd")
                                {
                                    pcdHeader = EnumHeader.BBMD;
                                    this.pcd3Config.pcd3Datalink.ip.nOPMode = 2;
                                }
                                else if (headLine.GetLength(0) == 2 || headLine.GetLength(0) == 3)
                                {
                                    // Two header parts mean a server device or server object,
                                    // "[shortcut instance]". Three parts mean a client item whose
                                    // first part is the client device instance, since Export
                                    // writes "[device.shortcut instance]". A server device is
                                    // recognised only by the default server device shortcut. Its
                                    // instance must be numeric, because a FormatException from
                                    // Convert.ToInt32 reaches the per-line handler and ends the
                                    // whole import.
                                    if (headLine.GetLength(0) == 2 && headLine[0] == pcd3Config.DefaultServerDevice.sShortcut)
                                    {
                                        // its a device
                                        string nextline = null;
                                        pcd3Dev = ReadDevice(sr, ref nextline, Convert.ToInt32(headLine[1]), true);
                                        // The current header values go onto the device before it
                                        // is added to the config.
                                        pcd3Dev.CharacterSet = character;
                                        pcd3Dev.Standard = standard;
                                        this.pcd3Config.AddDevice(pcd3Dev);

                                        // A null nextline means the reader hit end of file inside
                                        // the device section, so there is nothing left to loop
                                        // over.
                                        if (nextline != null)
                                        {
                                            bNoReadNextLine = true;
                                            sLine = nextline;
                                        }
                                        else break;
                                    }
                                    else
                                    {
                                        if (headLine.GetLength(0) == 2)
                                        {
                                            // its a server object. if exisitng append them
                                            // find the server device
                                            pcd3Dev = this.pcd3Config.GetServerDevice();
                                            // Server objects attach to the server device already
                                            // in the config. When there is none yet, the object
                                            // header is skipped, and its property lines are then
                                            // met by this loop as ordinary data lines under the
                                            // current section.
                                            if (pcd3Dev == null)
                                            {
                                                // error
                                                this.sError.Add("Object has no Device: " + sLine);
                                                continue;
                                            }

                                            //find the object
                                            PCD3Object pcd3Nobj = this.pcd3Config.GetDefObjFromShortcut(headLine[0]);
                                            // The template found by shortcut supplies the property
                                            // list the new object is built from. An unknown type
                                            // skips the header, and its lines fall through the
                                            // same way.
                                            if (pcd3Nobj == null)
                                            {
                                                this.sError.Add("can't find Objecttype [Server]: " + headLine[0]);
                                                continue;
                                            }
                                            string nextline = null;
                                            // "Object: N" is only a starting name, which an
                                            // object-name line in the section replaces through
                                            // UpdateIdent. The object ID comes from the second
                                            // header part.
                                            pcd3Obj = ReadObject(sr, ref nextline, pcd3Nobj.PropList, pcd3Dev.GblObjPropList
                                                                                    , pcd3Nobj.sShortcut, pcd3Nobj.sType, "Object: " + headLine[1]
                                                , Convert.ToInt32(headLine[1]), "");
                                            if (pcd3Obj != null)
                                            {
                                                pcd3Obj.ShowPresentGroups();
                                                pcd3Dev.AddObject(pcd3Obj);
                                            }
                                            if (nextline != null)
                                            {
                                                bNoReadNextLine = true;
                                                sLine = nextline;
                                            }
                                            else break;
                                        }
                                        else if (headLine.GetLength(0) == 3)
                                        {
                                            // client - look if device exists
                                            pcd3Dev = this.pcd3Config.GetClientDevice(Convert.ToInt32(headLine[0]));

                                            // The client device is looked up by the instance in
                                            // the first header part and may be null. A middle part
                                            // equal to the default client device shortcut marks a
                                            // client device header; anything else is a client
                                            // object of that device.
                                            if (headLine[1] == pcd3Config.DefaultClientDevice.sShortcut)
                                            {
                                                string nextline = null;
                                                PCD3Device pcd3NDev = ReadDevice(sr, ref nextline, Convert.ToInt32(headLine[0]), false);
                                                if (pcd3NDev != null)
                                                {
                                                    // When the device already exists, for instance one
                                                    // created earlier for a client object whose device
                                                    // header came later, only its property list is
                                                    // replaced with clones of what was read, and its
                                                    // objects remain. Otherwise the device just read is
                                                    // added.
                                                    if (pcd3Dev != null)
                                                    {
                                                        pcd3Dev.PropList.Clear();
                                                        foreach (PCD3Property prop in pcd3NDev.PropList)
                                                        {
                                                            pcd3Dev.PropList.Add(prop.CloneProp());
                                                        }
                                                    }
                                                    else
                                                        pcd3Config.AddDevice(pcd3NDev);
                                                }
                                                else
                                                    this.sError.Add("Clientdevice header was found, but I could not read the device: " + sLine);

                                                if (nextline != null)
                                                {
                                                    bNoReadNextLine = true;
                                                    sLine = nextline;
                                                }
                                                else break;
                                            }
                                            else
                                            {
                                                // client object -- create default device 
                                                // maybe there are some wrong clientobjects without device

                                                if (pcd3Dev == null)
                                                {
                                                    // A client object may come before its device header
                                                    // or without one. A default client device with the
                                                    // instance from the first part is created so the
                                                    // object has an owner, and a later device header
                                                    // then only refreshes its properties.
                                                    pcd3Dev = new PCD3Device();
                                                    pcd3Dev.Init(pcd3Config.DefaultClientDevice, Convert.ToInt32(headLine[0]), false);
                                                    this.pcd3Config.AddDevice(pcd3Dev);
                                                }

                                                //find the object to get the propertylist
                                                PCD3Object pcd3NObj = this.pcd3Config.GetDefClObjFromShortcut(headLine[1] + "_" +
                                                                        this.pcd3Config.sClientObjShortcut);
                                                // Client object templates are registered under the
                                                // type part plus "_" and sClientObjShortcut. That
                                                // shortcut ending is also what makes ReadObject
                                                // treat the section as a client object. An unknown
                                                // type skips the header.
                                                if (pcd3NObj == null)
                                                {
                                                    this.sError.Add("can't find Objecttype [Client]: " + headLine[1]);
                                                    continue;
                                                }
                                                string nextline = null;
                                                // The object ID is the third header part; the first
                                                // part is the device instance.
                                                pcd3Obj = ReadObject(sr, ref nextline, pcd3NObj.PropList,
                                                    pcd3Dev.GblObjPropList, pcd3NObj.sShortcut, pcd3NObj.sType, "Object: " + headLine[1],
                                                           Convert.ToInt32(headLine[2]), "");
                                                if (pcd3Obj != null)
                                                {
                                                    pcd3Obj.ShowPresentGroups();
                                                    pcd3Dev.AddObject(pcd3Obj);
                                                }
                                                else
                                                    this.sError.Add("Clientobject header was found, but I could not read the object: " + sLine);

                                                if (nextline != null)
                                                {
                                                    bNoReadNextLine = true;
                                                    sLine = nextline;
                                                }
                                                else break;
                                            }
                                        }
                                        else
                                        {
                                            // unknown devicetype
                                            this.sError.Add("unknown Objecttype: " + dataSet[0]);
                                            continue;
                                        }
                                    }
                                }
                                else
                                {
                                    // One-part headers other than header, data_link, fd and bbmd
                                    // land here and are skipped. The data lines after them are
                                    // then handled under the previous section state.
                                    this.sError.Add("a Header is found but i don't understand it: " + headLine[0]);
                                    continue;
                                }
                            }
                            else
                            {
                                // else its a data line
                                string sName = dataSet[0].ToLower();
                                // Names were lowered for comparison; values keep their case.
                                string sValue = dataSet[1];

                                // if device has been defined before, data are properties or are for datalink
                                if (pcdHeader == EnumHeader.Header)
                                {
                                    // Only the four names below are kept. Other header lines, such
                                    // as name, date or modification-index, are ignored without an
                                    // error. mayor and minor are checked only after the whole file
                                    // has been read.
                                    if (sName == "mayor-version")
                                    {
                                        mayor = sValue;
                                    }
                                    else if (sName == "minor-version")
                                    {
                                        minor = sValue;
                                    }
                                    else if (sName == "character_set")
                                    {
                                        character = sValue;
                                    }
                                    else if (sName == "standard")
                                    {
                                        standard = sValue;
                                    }
                                }
                                else if (pcdHeader == EnumHeader.DataLink)
                                {
                                    // Only the type line changes anything in a data_link section.
                                    // It switches the state to IP or PTP and enables that link, so
                                    // port_id and any other line before it are ignored, and the
                                    // lines after it are read by the IP or PTP branch.
                                    if (dataSet.GetLength(0) == 2 && sName == "type" && sValue == "ip")
                                    {
                                        pcdHeader = EnumHeader.IP;
                                        this.pcd3Config.pcd3Datalink.ip.bEnable = true;
                                    }
                                    else if (dataSet.GetLength(0) == 2 && sName == "type" && sValue == "ptp")
                                    {
                                        pcdHeader = EnumHeader.PTP;
                                        this.pcd3Config.pcd3Datalink.ptp.bEnable = true;
                                    }
                                }
                                else if (pcdHeader == EnumHeader.IP)
                                {
                                    //datalink IP
                                    if (dataSet.GetLength(0) == 2)
                                    {
                                        // Only lines with exactly two parts are handled in this
                                        // section, so a line carrying flags is passed over
                                        // silently. A numeric value that does not parse throws and
                                        // ends the import.
                                        if (sName == "net_number")
                                        {
                                            this.pcd3Config.pcd3Datalink.ip.nNetworkNo = Convert.ToInt32(sValue);
                                        }
                                        else if (sName == "udp_port")
                                        {
                                            this.pcd3Config.pcd3Datalink.ip.nUDPPort = Convert.ToInt32(sValue);
                                        }
                                        else if (sName == "auto_connect")
                                        {
                                            this.pcd3Config.pcd3Datalink.ip.strEnableAutoCon = sValue.Trim();
                                        }
                                        else
                                        {
                                            this.sError.Add("don't understand Data in Header [IP Datalink]: " + sLine);
                                            continue;
                                        }
                                    }
                                }
                                else if (pcdHeader == EnumHeader.FD)
                                {
                                    if (dataSet.GetLength(0) == 2)
                                    {
                                        // foreign device
                                        if (sName == "addr")
                                        {
                                            // ParseAddr splits at the first ':' and turns a 0x
                                            // port into decimal, so "host:0xBAC0" gives ["host",
                                            // "47808"]. Without a port, only the address is set
                                            // and the previous port stays.
                                            string[] sAddr = ParseAddr(sValue);
                                            if (sAddr == null)
                                            {
                                                this.sError.Add("not a valid Address [FD]: " + sLine);
                                                continue;
                                            }
                                            if (sAddr.GetLength(0) >= 2)
                                            {
                                                this.pcd3Config.pcd3Datalink.ip.fd.sAddr = sAddr[0];
                                                this.pcd3Config.pcd3Datalink.ip.fd.nPort = Convert.ToInt32(sAddr[1]);
                                            }
                                            else
                                            {
                                                this.pcd3Config.pcd3Datalink.ip.fd.sAddr = sAddr[0];
                                            }

                                        }
                                        else
                                        {
                                            this.sError.Add("don't understand Data in Header [FD]: " + sLine);
                                            continue;
                                        }
                                    }
                                }
                                else if (pcdHeader == EnumHeader.BBMD)
                                {
                                    if (dataSet.GetLength(0) == 2)
                                    {
                                        // bbmd
                                        if (sName == "twohop")
                                        {
                                            sValue = sValue.ToLower();
                                            if (sValue == null)
                                            {
                                                this.sError.Add("twohop is not defined: " + sLine);
                                                continue;
                                            }
                                            // Only the first character counts: y, j or 1 mean
                                            // true, and anything else means false. The YES and NO
                                            // written by ExportDataLink therefore read back as
                                            // true and false.
                                            if (sValue[0] == 'y' || sValue[0] == 'j' || sValue[0] == '1')
                                            {
                                                this.pcd3Config.pcd3Datalink.ip.bbmd.bTwoHop = true;
                                            }
                                            else
                                            {
                                                this.pcd3Config.pcd3Datalink.ip.bbmd.bTwoHop = false;
                                            }
                                        }
                                        else if (sName == "cnt_bbmd")
                                        {
                                            // The count itself is not used. The line switches the
                                            // state to collecting addr_ and mask_ lines, and the
                                            // list grows by one entry per mask line that follows
                                            // an address.
                                            pcdHeader = EnumHeader.BBMD_Addr_Count;
                                        }
                                        else
                                        {
                                            this.sError.Add("don't understand Data in Header [BBMD]: " + sLine);
                                            continue;
                                        }
                                    }
                                }
                                else if (pcdHeader == EnumHeader.BBMD_Addr_Count)
                                {
                                    if (dataSet.GetLength(0) == 2)
                                    {
                                        // Entries are paired by order, not by the index in the
                                        // name. addr_ starts a new pending entry, and the next
                                        // mask_ completes it and adds it to the list, so an
                                        // address without a mask is not stored.
                                        if (sName.StartsWith("addr_"))
                                        {
                                            string[] sAddr = ParseAddr(sValue);
                                            if (sAddr == null)
                                            {
                                                this.sError.Add("not a valid Address [BBMD_Addr_]: " + sLine);
                                                continue;
                                            }
                                            bbmdTemp = new BACnet_BBMD_ListFormat();
                                            if (sAddr.GetLength(0) >= 2)
                                            {
                                                bbmdTemp.nPort = Convert.ToInt32(sAddr[1]);
                                                bbmdTemp.sAddr = sAddr[0];
                                            }
                                            else
                                            {
                                                bbmdTemp.sAddr = sAddr[0];
                                            }
                                        }
                                        else if (sName.StartsWith("mask_"))
                                        {
                                            if (bbmdTemp == null)
                                            {
                                                this.sError.Add("mask without addr [BBMD_Addr_]: " + sLine);
                                                continue;
                                            }
                                            bbmdTemp.sMask = sValue;
                                            this.pcd3Config.pcd3Datalink.ip.bbmd.alAddr.Add(bbmdTemp);
                                        }
                                    }
                                }
                                else if (pcdHeader == EnumHeader.PTP)
                                {
                                    // datalink PTP
                                    if (dataSet.GetLength(0) == 2)
                                    {
                                        if (sName == "net_number")
                                        {
                                            this.pcd3Config.pcd3Datalink.ptp.nNetworkNo = Convert.ToInt32(sValue);
                                        }
                                        else if (sName == "device")
                                        {
                                            this.pcd3Config.pcd3Datalink.ptp.port.nLanverexPort = Convert.ToInt32(sValue);
                                        }
                                        else if (sName == "baudrate")
                                        {
                                            this.pcd3Config.pcd3Datalink.ptp.port.nBaudRate = Convert.ToInt32(sValue);
                                        }
                                        else if (sName == "databits")
                                        {
                                            this.pcd3Config.pcd3Datalink.ptp.port.nDataBits = Convert.ToInt32(sValue);
                                        }
                                        else if (sName == "stopbits")
                                        {
                                            this.pcd3Config.pcd3Datalink.ptp.port.nStopBits = Convert.ToInt32(sValue);
                                        }
                                        else if (sName == "parity")
                                        {
                                            // Parity and handshake keep only the first character,
                                            // which is what ExportDataLink writes back.
                                            this.pcd3Config.pcd3Datalink.ptp.port.cParity = sValue[0];
                                        }
                                        else if (sName == "handshake")
                                        {
                                            this.pcd3Config.pcd3Datalink.ptp.port.cHandshake = sValue[0];
                                        }
                                        else if (sName == "connection")
                                        {
                                            this.pcd3Config.pcd3Datalink.ptp.port.nConType = Convert.ToInt32(sValue);
                                        }
                                        else if (sName == "mdm_init")
                                        {
                                            this.pcd3Config.pcd3Datalink.ptp.port.sModemInit = sValue;
                                        }
                                        else if (sName == "cnt_passwds" || sName == "cnt_remotes")
                                        {
                                            // The counts are not used; the lists are rebuilt from
                                            // the in_passwd and remote_net lines.
                                        }
                                        else if (sName == "auto_connect")
                                        {
                                            this.pcd3Config.pcd3Datalink.ptp.sAutoCon = sValue;
                                        }
                                        else if (sName == "idle_timeout")
                                        {
                                            this.pcd3Config.pcd3Datalink.ptp.nIdleTimeOut = Convert.ToInt32(sValue);
                                        }
                                        else if (sName == "connect_timeout")
                                        {
                                            this.pcd3Config.pcd3Datalink.ptp.nConTimeOut = Convert.ToInt32(sValue);
                                        }
                                        else if (sName.StartsWith("in_passwd"))
                                        {
                                            // At most two parts: password and identification; a
                                            // single part adds an entry with no password.
                                            string[] passwd = sValue.Split(new char[] { ',', ';' }, 2);
                                            // Tabs are turned into spaces and both parts are
                                            // trimmed, so "abc , id1" yields password abc and
                                            // identification id1.
                                            for (int i = 0; i < passwd.GetLength(0); i++)
                                            {
                                                passwd[i] = passwd[i].Replace("\t", " ");
                                                passwd[i] = passwd[i].Trim();
                                            }
                                            if (passwd.GetLength(0) == 2)
                                            {
                                                BACnet_PTP_ListPwd pwd = new BACnet_PTP_ListPwd();
                                                pwd.sPassword = passwd[0];
                                                pwd.sIdentification = passwd[1];
                                                this.pcd3Config.pcd3Datalink.ptp.alPwd.Add(pwd);
                                            }
                                            else if (passwd.GetLength(0) == 1)
                                            {
                                                BACnet_PTP_ListPwd pwd = new BACnet_PTP_ListPwd();
                                                this.pcd3Config.pcd3Datalink.ptp.alPwd.Add(pwd);
                                            }
                                        }
                                        else if (sName.StartsWith("remote_net"))
                                        {
                                            // Up to three parts, split at ',' or ';': network
                                            // number, remote number and password, matching
                                            // ExportDataLink's "n,remote;pw" form. For example,
                                            // "5,1234;pw" gives 5, "1234" and "pw". The network
                                            // number must be numeric or the import ends, and a
                                            // single part adds nothing.
                                            string[] remote = sValue.Split(new char[] { ',', ';' }, 3);
                                            for (int i = 0; i < remote.GetLength(0); i++)
                                            {
                                                remote[i] = remote[i].Replace("\t", " ");
                                                remote[i] = remote[i].Trim();
                                            }
                                            if (remote.GetLength(0) == 3)
                                            {
                                                BACnet_PTP_ListRemote rem = new BACnet_PTP_ListRemote();
                                                rem.nBACnetNo = Convert.ToInt32(remote[0]);
                                                rem.sRemoteNo = remote[1];
                                                rem.sPassword = remote[2];
                                                this.pcd3Config.pcd3Datalink.ptp.alRemote.Add(rem);
                                            }
                                            else if (remote.GetLength(0) == 2)
                                            {
                                                BACnet_PTP_ListRemote rem = new BACnet_PTP_ListRemote();
                                                rem.nBACnetNo = Convert.ToInt32(remote[0]);
                                                rem.sRemoteNo = remote[1];
                                                this.pcd3Config.pcd3Datalink.ptp.alRemote.Add(rem);
                                            }
                                        }
                                        else
                                        {
                                            this.sError.Add("don't understand Data in Header [PTP Datalink]: " + sLine);
                                            continue;
                                        }
                                    }
                                }
                                else if (pcdHeader == EnumHeader.Object || pcdHeader == EnumHeader.Device)
                                {
                                    // object data
                                    if (dataSet.GetLength(0) >= 2)
                                    {
                                        // These states only check that some device or object
                                        // exists. The values themselves are read by ReadDevice and
                                        // ReadObject.
                                        if (pcd3Obj == null && pcd3Dev == null)
                                        {
                                            this.sError.Add("no Object or Device is defined but Properties are found: " + sLine);
                                            continue;
                                        }
                                    }
                                }
                                else
                                {
                                    // Reached, for example, under the none state, so stray lines
                                    // before the first header are reported and skipped.
                                    this.sError.Add("Data is found but i don't understand them: " + sLine);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // Any exception from one line, such as a failed number conversion, is
                            // recorded with that line and shown as a format error. It ends the
                            // import with false, and whatever was added to the config before stays
                            // there.
                            this.sError.Add("Exception caught at: " + sLine + "Exception: " + e.Message);
                            MessageBox.Show(owner, PcdStrings.ERR_BNT_FILE_FORMAT, PcdStrings.ERR_IO_HEAD, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return false;
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                // Failures outside the per-line handler, such as opening or reading the file, are
                // reported as a file-in-use message whatever the actual cause.
                string exText = e.Message;
                string meldung = string.Format(PcdStrings.ERR_FILE_IN_USE, sPathName);
                meldung += PcdStrings.ERR_FILE_IN_USE_NO_IMPORT;
                MessageBox.Show(owner, meldung, PcdStrings.ERR_IO_HEAD, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            // The version check runs only after the file was parsed without a fatal error.
            if (bIgnoreVersion)
                return true;
            return this.CheckVersion(owner, mayor, minor);
        }

        /// <summary>
        /// Always returns true; it only warns. A warning appears when a mayor-version was read,
        /// differs from the current one and parses as an integer below 3. "2" adds the version-2
        /// note, "1" adds the version-1 and then the version-2 note, and "0" gets the
        /// unknown-version text. Other differing values, including non-numeric ones and versions 3
        /// or higher, pass silently.
        /// </summary>
        private bool CheckVersion(IWin32Window owner, string mayor, string minor)
        {
            // Check version
            int iValue;
            if (mayor != "" && mayor != actual_mayor_version)
            {
                if (int.TryParse(mayor, out iValue) && iValue < 3)
                {
                    //deprecated
                    string strMsg = "";
                    strMsg += string.Format(PcdStrings.BNT_DEPRECATED_KNOWN, mayor, actual_mayor_version);
                    switch (mayor)
                    {
                        case "2":
                            strMsg += this.MessageVersion2to3();
                            break;
                        case "1":
                            strMsg += this.MessageVersion1to2();
                            strMsg += this.MessageVersion2to3();
                            break;
                        default:
                            strMsg += PcdStrings.BNT_DEPRECATED_UNKNOWN;
                            break;
                    }

                    MessageBox.Show(owner, strMsg, PcdStrings.WARNING_HEAD);
                }
            }
            return true;
        }
        /// <summary>
        /// Returns the fixed note for version-1 files; CheckVersion appends the version-2 note
        /// after it.
        /// </summary>
        private string MessageVersion1to2()
        {
            #region Already finished
            string strMsg = PcdStrings.BNT_DEPRECATED_V1;
            #endregion

            return strMsg;
        }
        private string MessageVersion2to3()
        {
            #region Already finished
            string strMsg = PcdStrings.BNT_DEPRECATED_V2;
            #endregion

            return strMsg;
        }

        #endregion Import

        #region Stuff

        /// <summary>
        /// Callers pass parts that ParseCommand has already trimmed, so a header is recognised by
        /// its first character being '['.
        /// </summary>
        internal static bool IsHeader(string sCmd)
        {
            sCmd.Trim();
            if (sCmd[0] == '[') return true;
            return false;
        }

        /// <summary>
        /// Brackets are removed wherever they are, and tabs and dots become spaces. The text is
        /// then split at spaces into at most three parts, with the third part keeping any further
        /// spaces. Turning dots into separators is what lets the client form "device.shortcut
        /// instance" become three parts. Returns null for anything IsHeader rejects.
        /// </summary>
        internal static string[] ParseHeader(string sCmd)
        {
            if (!IsHeader(sCmd)) return null;
            string ret = sCmd.Replace("[", "");
            ret = ret.Replace("]", "");
            ret = ret.Replace("\t", " ");
            ret = ret.Replace(".", " ");
            ret = ret.Trim();
            char[] delimiterSign = { ' ' };

            string[] data = ret.Split(delimiterSign, 3);
            // delete blank
            for (int i = 0; i < data.GetLength(0); i++)
            {
                data[i] = data[i].Trim();
            }

            return data;
        }

        /// <summary>
        /// Builds a device from the default server or client template with the given instance, then
        /// fills it from the following lines. It stops at the first header and returns that line in
        /// nextline for Import to process; at end of file, nextline stays as passed in, which
        /// callers set to null. Lines naming no known property are recorded in sError and skipped.
        /// </summary>
        internal PCD3Device ReadDevice(StreamReader sr, ref string nextline, int iInst, bool bServer)
        {
            PCD3Device pcd3Dev = new PCD3Device();
            if (bServer) pcd3Dev.Init(this.pcd3Config.DefaultServerDevice, iInst, bServer);
            else pcd3Dev.Init(this.pcd3Config.DefaultClientDevice, iInst, bServer);
            string sLine = null;
            while ((sLine = sr.ReadLine()) != null)
            {
                try
                {
                    // parse the command--comment is deleted
                    string[] dataSet = ParseCommand(sLine);
                    if (dataSet == null)
                    {
                        // nothing found
                        continue;
                    }
                    // if it is a header  break
                    if (IsHeader(dataSet[0]))
                    {
                        // The header belongs to the next section, so it is handed back instead of
                        // being parsed here.
                        nextline = (string)sLine.Clone();
                        return pcd3Dev;
                    }
                    else if (dataSet.GetLength(0) >= 2)
                    {
                        // only server devices have this property
                        if (dataSet[0] == "object-name" || dataSet[0] == "clobject-name")
                        {
                            // Both object-name and clobject-name set the identity. Client names
                            // are written as "#@clobject-name" lines, which DeleteComments turns
                            // back into plain data.
                            pcd3Dev.UpdateIdent(-1, dataSet[1]);
                        }
                        else if (dataSet[0] == "cl-description")
                        {
                            // Comes from the "#@cl-description" line that Export writes for client
                            // devices.
                            pcd3Dev._clDevDescription = dataSet[1];
                        }
                        else
                        {
                            // get this property form devicelist
                            PCD3Property prop = pcd3Dev.GetProperty(dataSet[0]);
                            // Names not in the device's property list are reported and skipped. A
                            // property that is found gets the raw value string.
                            if (prop == null)
                            {
                                this.sError.Add("Property is not found in Device: " + dataSet[0]);
                                continue;
                            }
                            // set value
                            prop.oValue = dataSet[1];

                            // A third part exists only when the line had flags after "||", which
                            // ParseCommand turns into a second separator.
                            if (dataSet.GetLength(0) == 3)
                            {
                                this.SetPropFlags(prop, dataSet[2]);

                            }
                        }
                    }
                }
                catch (Exception ex) { throw ex; }
            }

            return pcd3Dev;
        }

        /// <summary>
        /// Builds an object from the given template list and global list, then reads property lines
        /// until the next header, which it returns through nextline just as ReadDevice does. The
        /// shortcut decides the kind: an ending of "_" plus sClientObjShortcut selects client
        /// naming, and any '_' in it selects client flag parsing.
        /// </summary>
        internal PCD3Object ReadObject(StreamReader sr, ref string nextline, ArrayList PropList, ArrayList GblPropList,
            string sShortcut, string sType, string sName, int nID, string sDesc)
        {
            PCD3Object pcd3Obj = new PCD3Object();
            pcd3Obj.Init(PropList, GblPropList, sShortcut, sType, sName, nID, sDesc);
            string sLine = null;
            while ((sLine = sr.ReadLine()) != null)
            {
                try
                {
                    // parse the command--comment is deleted
                    string[] dataSet = ParseCommand(sLine);
                    if (dataSet == null)
                    {
                        // nothing found
                        continue;
                    }
                    // if it is a header  break
                    if (IsHeader(dataSet[0]))
                    {
                        nextline = (string)sLine.Clone();
                        return pcd3Obj;
                    }
                    else if (dataSet.GetLength(0) >= 2)
                    {
                        // Server objects take their name from object-name; client objects take
                        // their name from clobject-name and their description from
                        // clobject-description. A name line of the other kind falls through to the
                        // property lookup.
                        if (!sShortcut.EndsWith("_" + this.pcd3Config.sClientObjShortcut)
                            && dataSet[0] == "object-name")
                        {
                            pcd3Obj.UpdateIdent(-1, dataSet[1]);
                        }
                        else if (sShortcut.EndsWith("_" + this.pcd3Config.sClientObjShortcut)
                                && dataSet[0] == "clobject-name")
                        {
                            pcd3Obj.UpdateIdent(-1, dataSet[1]);
                        }
                        else if (sShortcut.EndsWith("_" + this.pcd3Config.sClientObjShortcut)
                                && dataSet[0] == "clobject-description")
                        {
                            pcd3Obj.UpdateDescr(dataSet[1]);
                        }
                        else
                        {
                            // get this property form propertylist
                            PCD3Property prop = pcd3Obj.GetProperty(dataSet[0]);
                            if (prop == null)
                            {
                                this.sError.Add("Property is not found in Object: " + pcd3Obj.sShortcut + " " + pcd3Obj.nID + "|" + dataSet[0]);
                                continue;
                            }
                            // set value
                            prop.oValue = dataSet[1];

                            if (dataSet.GetLength(0) == 3)
                            {
                                if (sShortcut.IndexOf("_") > -1) // Client Object
                                {
                                    this.SetClPropFlags(prop, dataSet[2]);
                                }
                                else
                                {
                                    this.SetPropFlags(prop, dataSet[2]);
                                }
                                // When the property's flag list holds a Scale entry but the flag
                                // text contains no 'S', a scale of 1 is added as the default. This
                                // step is reached only for lines that carry flag text.
                                if (prop.FlagList.Contains("Scale"))
                                {
                                    // no scale given in the flags -> default scale
                                    bool bNoScale = true;
                                    for (int i = 0; i < dataSet[2].Length; i++)
                                    {
                                        if (dataSet[2][i] == 'S')
                                        {
                                            bNoScale = false;
                                            break;
                                        }
                                    }
                                    if (bNoScale)
                                    {
                                        prop.AddFlag(EnumFlag.Scale.ToString(), 1);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex) { throw ex; }
            }

            return pcd3Obj;
        }

        /// <summary>
        /// Reads a preset file written by ExportPreset for a device. The first non-comment line
        /// must be a one-part header equal to the server shortcut, or for a client the client
        /// shortcut plus "_" and sClientObjShortcut; any other first line ends the read with null.
        /// If nId is not -1, {..} placeholders in the device and global property values are then
        /// replaced, and failures are collected in bError and sMessage instead of being thrown.
        /// </summary>
        internal PCD3Device GetPresetDevice(StreamReader sr, int nId, bool bServer)
        {
            if (this.pcd3Config == null) return null;

            PCD3Device pcd3Dev = null;
            string dHeader;
            if (bServer)
                dHeader = this.pcd3Config.DefaultServerDevice.sShortcut;
            else
                dHeader = this.pcd3Config.DefaultClientDevice.sShortcut + "_" + this.pcd3Config.sClientObjShortcut;
            try
            {
                string sLine = "";
                // read device
                while ((sLine = sr.ReadLine()) != null)
                {
                    // parse the command--comment is deleted
                    string[] dataSet = ParseCommand(sLine);
                    if (dataSet == null)
                    {
                        // nothing found
                        continue;
                    }

                    string[] headLine = ParseHeader(dataSet[0]);
                    // Only the first header is looked at; a data line before it stops the search.
                    if (headLine == null)
                    {
                        break;
                    }
                    // if it is a device header
                    if (headLine.GetLength(0) == 1 && headLine[0] == dHeader)
                    {
                        // its a device
                        string nextline = null;
                        pcd3Dev = ReadDevice(sr, ref nextline, nId, bServer);
                        // Each property is substituted inside its own try, so one failing value
                        // does not stop the rest.
                        if (nId != -1 && pcd3Dev != null)
                        {
                            foreach (PCD3Property prop in pcd3Dev.PropList)
                            {
                                try
                                {
                                    this.ReplaceVars(prop, nId);
                                }
                                catch (Exception ex)
                                {
                                    pcd3Dev.bError = true;
                                    pcd3Dev.sMessage += ex.Message + "\r\n";
                                }
                            }
                            foreach (PCD3Property prop in pcd3Dev.GblObjPropList)
                            {
                                try
                                {
                                    this.ReplaceVars(prop, nId);
                                }
                                catch (Exception ex)
                                {
                                    pcd3Dev.bError = true;
                                    pcd3Dev.sMessage += ex.Message + "\r\n";
                                }
                            }
                        }

                        break;
                    }
                    // A header of another kind also ends the search, leaving the result null.
                    break;
                }
            }
            catch (Exception ex) { throw ex; }
            return pcd3Dev;
        }
        /// <summary>
        /// Reads an object preset written by ExportPreset. A one-part header containing '_' that
        /// splits into exactly two pieces is looked up as a client object template by the whole
        /// header, using the default client device's global list. Any other header is read as a
        /// server object of the configured server device. Placeholders are then replaced as in
        /// GetPresetDevice.
        /// </summary>
        internal PCD3Object GetPresetObject(StreamReader sr, int nId)
        {
            if (this.pcd3Config == null) return null;

            PCD3Object ret = null;
            try
            {
                string sLine = "";
                // read line
                while ((sLine = sr.ReadLine()) != null)
                {
                    // parse the command--comment is deleted
                    string[] dataSet = ParseCommand(sLine);
                    if (dataSet == null)
                    {
                        // nothing found
                        continue;
                    }

                    string[] headLine = ParseHeader(dataSet[0]);
                    if (headLine == null)
                    {
                        break;
                    }
                    if (headLine.GetLength(0) == 1 && headLine[0].IndexOf("_") > -1)
                    {
                        // u_xx_..._cl
                        string[] ch = headLine[0].Split(new char[] { '_' });
                        // A client-style header with more or fewer '_' pieces is left unread, and
                        // the result stays null.
                        if (ch != null && ch.Length == 2)
                        {
                            PCD3Device pcd3Dev = this.pcd3Config.DefaultClientDevice;
                            //find the object
                            PCD3Object pcd3Obj = this.pcd3Config.GetDefClObjFromShortcut(headLine[0]);
                            if (pcd3Obj == null)
                            {
                                this.sError.Add("can't find Objecttype [Server]: " + headLine[0]);
                                break;
                            }
                            string nextline = null;
                            ret = ReadObject(sr, ref nextline, pcd3Obj.PropList, pcd3Dev.GblObjPropList
                                                                    , pcd3Obj.sShortcut, pcd3Obj.sType, "Preset-Cl",
                                                    nId, "");
                        }
                        break;
                    }
                    else
                    {

                        // if it is not a object header
                        PCD3Device pcd3Dev = this.pcd3Config.GetServerDevice();
                        // The server device is needed here only for its global object property
                        // list.
                        if (pcd3Dev == null)
                        {
                            // error
                            this.sError.Add("Object has no Device: " + sLine);
                            break;
                        }

                        //find the object
                        PCD3Object pcd3Obj = this.pcd3Config.GetDefObjFromShortcut(headLine[0]);
                        if (pcd3Obj == null)
                        {
                            this.sError.Add("can't find Objecttype [Server]: " + headLine[0]);
                            break;
                        }
                        string nextline = null;
                        ret = ReadObject(sr, ref nextline, pcd3Obj.PropList, pcd3Dev.GblObjPropList
                                                                , pcd3Obj.sShortcut, pcd3Obj.sType, "Preset-Obj", nId, "");
                        break;
                    }
                }
            }
            catch (Exception ex) { throw ex; }

            // An nId of -1 keeps the placeholders as written. Substitution errors mark the object
            // instead of aborting.
            if (nId != -1 && ret != null)
            {
                foreach (PCD3Property prop in ret.PropList)
                {
                    try
                    {
                        this.ReplaceVars(prop, nId);
                    }
                    catch (Exception ex)
                    {
                        ret.bError = true;
                        ret.sMessage += ex.Message + "\r\n";
                    }
                }
                foreach (PCD3Property prop in ret.GblPropList)
                {
                    try
                    {
                        this.ReplaceVars(prop, nId);
                    }
                    catch (Exception ex)
                    {
                        ret.bError = true;
                        ret.sMessage += ex.Message + "\r\n";
                    }
                }

            }
            return ret;
        }

        /// <summary>
        /// Replaces the first {..} placeholder in the value with the instance number plus an
        /// offset, zero-padded to a width. For id 5, "{3+10}" becomes "015" and "{2-1}" becomes
        /// "04"; a bare width uses offset 0, so "{4}" gives "0005". Content that is not numeric
        /// leaves the value unchanged. Every occurrence of the same placeholder text is replaced.
        /// </summary>
        private void ReplaceVars(PCD3Property prop, int nId)
        {
            Int32 iPosOpen = prop.oValue.ToString().IndexOf("{");
            Int32 iPosClose = prop.oValue.ToString().IndexOf("}");
            // Only the first '{' and the first '}' are used, and at least one character must lie
            // between them.
            if (iPosOpen > -1 && iPosClose > (iPosOpen + 1))
            {
                // substring
                string subString = prop.oValue.ToString().Substring(iPosOpen + 1, iPosClose - iPosOpen - 1);

                Int32 nLength = -1;
                Int32 nOffset = 0;
                try
                {
                    // umrechnen
                    string[] splitted = subString.Split(new char[] { '+', '-' });
                    // A width with '+' or '-' and an offset splits into exactly two parts;
                    // anything else must be a bare width.
                    if (splitted != null && splitted.Length == 2)
                    {
                        nLength = Int32.Parse(splitted[0].Trim());
                        nOffset = Int32.Parse(splitted[1].Trim());
                        // The split drops the sign, so a '-' anywhere in the text makes the offset
                        // negative.
                        if (subString.IndexOf("-") > -1) nOffset *= -1;
                    }
                    else
                        nLength = Int32.Parse(subString);
                }
                catch
                {
                    // if something went wrong -- not numeric
                    return;
                }

                Int32 nRetValue = nOffset + nId;

                // The format "D" plus the width pads with leading zeros but never cuts digits, so
                // id 123 with width 2 gives "123".
                prop.oValue = prop.oValue.ToString().Replace("{" + subString + "}", nRetValue.ToString("D" + nLength.ToString()));

                // The value has already been replaced when a negative result raises this
                // exception, which the preset readers record in sMessage.
                if (nRetValue < 0)
                {
                    // error
                    string strMsg = string.Format(PcdStrings.EXC_PARSEOFFSET, prop.sName, subString, nOffset);
                    throw new System.Exception(strMsg);
                }
            }

        }

        /// <summary>
        /// Reads server flag letters one by one: R for read-only, W for read-write, P for
        /// persistent with an optional "(n)" value defaulting to "0", and S for scale with a "(v)"
        /// value. Other letters, and the characters inside the parentheses, add nothing. For
        /// "RP(2)" the flags are ReadOnly and Persistent "2".
        /// </summary>
        internal void SetPropFlags(PCD3Property prop, string sData)
        {
            for (int ch = 0; ch < sData.Length; ch++)
            {
                char chaar = sData[ch];
                if (chaar == 'R') prop.AddFlag(EnumFlag.ReadOnly.ToString(), null); // value
                else if (chaar == 'W') prop.AddFlag(EnumFlag.ReadWrite.ToString(), null); // value
                else if (chaar == 'P')
                {
                    // The distance from the letter to the next ')' is the length of the "(...)"
                    // text right after it. For "P(2)" at position 0 it is 3, so Substring gives
                    // "(2)", and trimming the parentheses leaves "2".
                    int index = sData.IndexOf(")", ch) - ch;
                    if ((ch + 1) < sData.Length && sData[ch + 1] == '(' && index > 0)// value
                    {
                        string s = sData.Substring(ch + 1, index);
                        prop.AddFlag(EnumFlag.Persistent.ToString(), s.Trim(new char[] { '(', ')' }));
                    }
                    else
                    {
                        // A bare P is stored as "0", which BuildPropFlagsString writes back as a
                        // bare P.
                        string s = "0";
                        prop.AddFlag(EnumFlag.Persistent.ToString(), s);
                    }
                }
                else if (chaar == 'S')
                {
                    int index = sData.IndexOf(")", ch) - ch;
                    if (sData[ch + 1] == '(' && index > 0)
                    {
                        string s = sData.Substring(ch + 1, index);
                        prop.AddFlag(EnumFlag.Scale.ToString(), s.Trim(new char[] { '(', ')' }));
                    }
                }

            }
        }

        /// <summary>
        /// Client flag letters: R and W set client read and write; I (poll), C (COV) and T
        /// (threshold) take a "(v)" value; S sets the scale. U, V and any other letters are
        /// ignored. "RI(10)" sets ClientRead and ClientPoll "10", while I, C or T without a value
        /// add nothing.
        /// </summary>
        internal void SetClPropFlags(PCD3Property prop, string sData)
        {
            for (int ch = 0; ch < sData.Length; ch++)
            {
                char chaar = sData[ch];
                switch (chaar)
                {
                    case 'R':  // value ??
                        prop.AddFlag(EnumFlag.ClientRead.ToString(), null);
                        break;
                    case 'W': // value ??
                        prop.AddFlag(EnumFlag.ClientWrite.ToString(), null);
                        break;
                    case 'C':
                    case 'I':
                    case 'T':
                        int index = sData.IndexOf(")", ch) - ch;
                        if ((ch + 1) < sData.Length && sData[ch + 1] == '(' && index > 0) // value
                        {
                            string s = sData.Substring(ch + 1, index);
                            if (chaar == 'I')
                            {
                                prop.AddFlag(EnumFlag.ClientPoll.ToString(), s.Trim(new char[] { '(', ')' }));
                            }
                            else if (chaar == 'C')
                            {
                                prop.AddFlag(EnumFlag.ClientCOV.ToString(), s.Trim(new char[] { '(', ')' }));
                            }
                            else if (chaar == 'T')
                            {
                                prop.AddFlag(EnumFlag.ClientThreshold.ToString(), s.Trim(new char[] { '(', ')' }));
                            }

                        }
                        break;
                    case 'S': // value
                        index = sData.IndexOf(")", ch) - ch;
                        if (sData[ch + 1] == '(' && index > 0)
                        {
                            string s = sData.Substring(ch + 1, index);
                            prop.AddFlag(EnumFlag.Scale.ToString(), s.Trim(new char[] { '(', ')' }));
                        }
                        break;
                    case 'U': // not supported ?
                        break;
                    case 'V': // not supported BinVal?
                        break;
                }
            }
        }

        /// <summary>
        /// Lines starting with "#@" are data hidden behind a comment sign and come back without it,
        /// which is how the client name and description lines written by Export are read;
        /// "object_name" is renamed to "clobject_name". Other lines are cut at the first '#' or
        /// backslash and trimmed, so "udp_port = 47808 # x" gives "udp_port = 47808", and a full
        /// comment line gives "".
        /// </summary>
        internal string DeleteComments(string sLine)
        {
            if (sLine.StartsWith("#@"))
            {
                String dummy = sLine.Substring(2).Trim();
                if (dummy == "object_name") dummy = "clobject_name";
                return dummy;
            }
            else if (sLine == "")
                return sLine;
            else
            {
                // Quotes are not considered here, so a '#' or backslash inside a quoted value also
                // ends the line.
                char[] delimiterSigns = { '#', '\\' };
                string[] arrCom = sLine.Split(delimiterSigns, 2);
                if (arrCom.Length <= 0) return "";
                arrCom[0] = arrCom[0].Trim();
                return arrCom[0];
            }
        }

        /// <summary>
        /// Returns the comment text after the first '#' or backslash, trimmed; an empty line is
        /// returned as it is. Any other line must contain one of those signs.
        /// </summary>
        internal string ParseComments(string sLine)
        {
            if (sLine == "")
                return sLine;

            char[] delimiterSigns = { '#', '\\' };

            string[] arrCom = sLine.Split(delimiterSigns, 2);
            arrCom[1] = arrCom[1].Trim();
            return arrCom[1];
        }

        /// <summary>
        /// Returns null when nothing is left after comments are removed. Otherwise it returns the
        /// address and, if a ':' is present, the port, both trimmed. A port beginning with "0x" is
        /// turned into decimal, since ExportDataLink writes ports in hex; a decimal port is kept as
        /// written.
        /// </summary>
        internal string[] ParseAddr(string sAddr)
        {
            string str1 = DeleteComments(sAddr);
            if (str1 == "") return null;

            char[] delimiterSign = { ':' };

            // \t durch Space bzw. IndexOf
            string[] data = str1.Split(delimiterSign, 2);
            // delete blank
            for (int i = 0; i < data.GetLength(0); i++)
            {
                data[i] = data[i].Replace("\t", " ");
                data[i] = data[i].Trim();
            }

            if (data.GetLength(0) == 2)
            {
                // hex--port
                string powerAl = data[1].ToLower();
                // The prefix is compared after ToLower, so "0XBAC0" is recognised as well.
                if (powerAl[0] == '0' && powerAl[1] == 'x')
                {
                    powerAl = powerAl.Remove(0, 2);
                    Int32 d = System.Convert.ToInt32(powerAl, 16);
                    data[1] = d.ToString();
                }
            }

            return data;
        }

        /// <summary>
        /// Splits a line into name, value and flags. Comments are removed first. Quotes are then
        /// tracked so that an '=' inside quotes, and any '=' after the first, is hidden behind a
        /// marker. "||" becomes '=', so splitting at '=' into at most three parts yields the flags
        /// as the third part, and the marker turns back into '='. For 'name = "a=b" || RP(1)' the
        /// result is name, '"a=b"' with its quotes, and RP(1); "a = b = c" gives a and "b = c".
        /// </summary>
        internal string[] ParseCommand(string sLine)
        {
            string s1 = DeleteComments(sLine);
            if (s1 == "") return null;

            char[] delimiterSign = { '=' };

            bool bEqual = false;
            string s2 = "";
            bool bString = false;
            char quote = '\0';
            foreach (char ch in s1)
            {
                switch (ch)
                {
                    case '"':
                    case '\'':
                        // Quotes stay in the value, and only a quote of the same kind closes the
                        // string, so an apostrophe inside double quotes is kept as text.
                        if (!bString)
                        {
                            bString = true;
                            quote = ch;
                        }
                        else if (ch == quote)
                        {
                            bString = false;
                            quote = '\0';
                        }
                        s2 = s2 + ch;
                        break;
                    case '=':
                        // Inside quotes every '=' is masked, and outside quotes only the first one
                        // stays real, so a value containing '=' is not cut by the split.
                        if (bString || bEqual == true)
                        {
                            s2 = s2 + "~_~INSIGNEQUAL~_~";
                        }
                        else if (bEqual == false)
                        {
                            bEqual = true;
                            s2 = s2 + ch;
                        }
                        break;
                    default:
                        s2 = s2 + ch;
                        break;
                }
            }
            // Export writes the flags after "||"; turning it into an unmasked '=' makes it the
            // second split point.
            s2 = s2.Replace("||", "=");

            string[] data = s2.Split(delimiterSign, 3);
            // replace space
            for (int i = 0; i < data.GetLength(0); i++)
            {
                // Tabs become spaces before trimming, so tab-aligned files parse like
                // space-aligned ones.
                data[i] = data[i].Replace("\t", " ").Replace("~_~INSIGNEQUAL~_~", "=");
                data[i] = data[i].Trim();
            }

            return data;
        }
        #endregion Stuff

        #region Export

        /// <summary>
        /// Writes the whole configuration: a [header] section with character set, standard, file
        /// name, date and versions, then each device with its properties and objects, then the data
        /// links. Returns true on success. In-use and read-only errors are shown and return false,
        /// and any other exception propagates to the caller.
        /// </summary>
        internal bool Export(IWin32Window owner, string sPathName)
        {
            if (this.pcd3Config == null) return false;
            string fileHeader;
            try
            {
                // standard
                PCD3Device svDevice = this.pcd3Config.GetServerDevice();
                // Character set and standard come from the server device only, falling back to the
                // same ANSI and 2004 defaults that Import uses.
                string strCharacterArt = (svDevice != null && !String.IsNullOrEmpty(svDevice.CharacterSet))
                                                ? svDevice.CharacterSet : "ANSI";
                string strStandard = (svDevice != null && !String.IsNullOrEmpty(svDevice.Standard))
                                                ? svDevice.Standard : "2004";

                // existing .bak file will be overwritten
                if (File.Exists(sPathName))
                {
                    string sNewPathName = sPathName + ".bak";
                    // A failed backup copy is ignored, so the export still goes ahead.
                    try
                    {
                        File.Copy(sPathName, sNewPathName, true);
                    }
                    catch { }
                }

                // Passing false truncates an existing file, so the .bak copy is the only place its
                // old content remains.
                using (StreamWriter sw = new StreamWriter(sPathName, false, Encoding.GetEncoding(1252)))
                {
                    sw.WriteLine("# Attention:                         #");
                    sw.WriteLine("# PCD3 Configurator generated file   #");
                    sw.WriteLine("# manual changing is not recommended #");
                    sw.WriteLine("");
                    sw.WriteLine("");

                    sw.WriteLine("[header]");
                    sw.WriteLine(String.Format("character_set = {0}", strCharacterArt));
                    sw.WriteLine(String.Format("standard = {0}", strStandard));
                    sw.WriteLine("name = " + sPathName);
                    DateTime dt = DateTime.Now;
                    // The date is written as day.month.year hour:minute:second, and Import ignores
                    // it.
                    sw.WriteLine(String.Format("date = {0:D2}.{1:D2}.{2:D2} {3:D2}:{4:D2}:{5:D2}", dt.Day, dt.Month, dt.Year, dt.Hour, dt.Minute, dt.Second));
                    sw.WriteLine("mayor-version = " + actual_mayor_version);
                    sw.WriteLine("minor-version = " + actual_minor_version);
                    // Modification-Index gets incremented whenever software version of Config generating
                    // the file changes to ensure all files are recreated
                    sw.WriteLine("modification-index = 0");
                    sw.WriteLine("");
                    // export all devices
                    foreach (PCD3Device dev in this.pcd3Config.DeviceList)
                    {
                        if (dev == null) return true;
                        // first the devices
                        sw.WriteLine("");
                        // Server headers are "[shortcut id]" with a plain object-name line, the
                        // two-part form Import expects. Client headers repeat the device id in
                        // front, "[id.shortcut id]", and their name and description go into "#@"
                        // lines that DeleteComments restores on import.
                        if (dev.IsServer())
                        {
                            sw.WriteLine("[" + dev.sShortcut + " " + dev.nID + "]");
                            sw.WriteLine("object-name = " + dev.sName);
                        }
                        else
                        {
                            sw.WriteLine("[" + dev.nID + "." + dev.sShortcut + " " + dev.nID + "]");
                            sw.WriteLine("#@clobject-name = " + dev.sName);
                            sw.WriteLine(String.Format("#@cl-description = {0}", dev._clDevDescription));
                        }
                        // write properties
                        this.ExportDeviceProperties(sw, dev);

                        // write the objects
                        foreach (PCD3Object obj in dev.ObjList)
                        {
                            sw.WriteLine("");
                            // Objects follow their device's kind. Client objects carry the device
                            // id as the first header part, so Import can attach them to the right
                            // device.
                            if (dev.IsServer())
                            {
                                sw.WriteLine("[" + obj.ObjTypeShortCut + " " + obj.nID + "]");
                                sw.WriteLine("object-name = " + obj.sName);
                            }
                            else
                            {
                                sw.WriteLine("[" + dev.nID + "." + obj.ObjTypeShortCut + " " + obj.nID + "]");
                                sw.WriteLine("#@clobject-name = " + obj.sName);
                                sw.WriteLine("#@clobject-description = " + obj.sDescription);
                            }
                            // write properties
                            this.ExportObjectProperties(sw, obj);
                        }
                    }

                    // Export the Datalinks
                    BACNetFile.ExportDataLink(sw, this.pcd3Config);
                    return true;
                }
            }
            catch (IOException)
            {
                fileHeader = String.Format(PcdStrings.ERR_FILE_IN_USE, sPathName);
                fileHeader += PcdStrings.ERR_FILE_IN_USE_NO_EXPORT;
                MessageBox.Show(owner, fileHeader, PcdStrings.ERR_IO_HEAD, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                fileHeader = String.Format(PcdStrings.ERR_FILE_IS_READONLY, sPathName);
                MessageBox.Show(owner, fileHeader, PcdStrings.ERR_IO_HEAD, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Writes one numbered data_link section per enabled link, IP first and then PTP, so the
        /// index is 1 or 2 and port_id repeats it; Import ignores both. For IP, an fd or bbmd
        /// section follows according to nOPMode. Ports are written in hex, which ParseAddr turns
        /// back into decimal.
        /// </summary>
        internal static void ExportDataLink(StreamWriter sw, PCD3Config pcd3Config)
        {
            int iIndex = 0;

            if (pcd3Config.pcd3Datalink.ip.bEnable)
            {
                iIndex++;
                sw.WriteLine("");
                // These WriteLine overloads take a composite format string, as String.Format does.
                sw.WriteLine("[data_link {0}]", iIndex);
                sw.WriteLine("port_id = {0}", iIndex);
                sw.WriteLine("type = ip");
                sw.WriteLine("net_number = {0}", pcd3Config.pcd3Datalink.ip.nNetworkNo);
                sw.WriteLine("udp_port = {0}", pcd3Config.pcd3Datalink.ip.nUDPPort);
                sw.WriteLine("auto_connect = {0}", pcd3Config.pcd3Datalink.ip.strEnableAutoCon);
                // now the foreign device
                if (pcd3Config.pcd3Datalink.ip.nOPMode == 1)
                {
                    sw.WriteLine("");
                    sw.WriteLine("[fd]");
                    // "{1:X}" writes the port in upper-case hex behind the literal 0x, so 47808
                    // becomes "0xBAC0".
                    sw.WriteLine("addr = {0}:0x{1:X}", pcd3Config.pcd3Datalink.ip.fd.sAddr.Trim(), pcd3Config.pcd3Datalink.ip.fd.nPort);
                }
                else if (pcd3Config.pcd3Datalink.ip.nOPMode == 2)
                {
                    // bbmd
                    sw.WriteLine("");
                    sw.WriteLine("[bbmd]");
                    if (pcd3Config.pcd3Datalink.ip.bbmd.bTwoHop)
                        sw.WriteLine("twohop = YES");
                    else
                        sw.WriteLine("twohop = NO");
                    // Addresses and masks are numbered from 0, and Import pairs them by order
                    // rather than by that number.
                    sw.WriteLine("cnt_bbmd = {0}", pcd3Config.pcd3Datalink.ip.bbmd.alAddr.Count);
                    int Index = 0;
                    foreach (BACnet_BBMD_ListFormat bbmd in pcd3Config.pcd3Datalink.ip.bbmd.alAddr)
                    {
                        sw.WriteLine("addr_{0} = {1}:0x{2:X}", Index, bbmd.sAddr.Trim(), bbmd.nPort);
                        sw.WriteLine("mask_{0} = {1}", Index, bbmd.sMask.Trim());
                        Index++;
                    }
                }
            }

            if (pcd3Config.pcd3Datalink.ptp.bEnable)
            {
                iIndex++;
                sw.WriteLine("");
                sw.WriteLine("[data_link {0}]", iIndex);
                sw.WriteLine("port_id = {0}", iIndex);
                sw.WriteLine("type = ptp");
                sw.WriteLine("net_number = {0}", pcd3Config.pcd3Datalink.ptp.nNetworkNo);
                sw.WriteLine("device = {0}", pcd3Config.pcd3Datalink.ptp.port.nLanverexPort);
                sw.WriteLine("baudrate = {0}", pcd3Config.pcd3Datalink.ptp.port.nBaudRate);
                sw.WriteLine("databits = {0}", pcd3Config.pcd3Datalink.ptp.port.nDataBits);
                sw.WriteLine("stopbits = {0}", pcd3Config.pcd3Datalink.ptp.port.nStopBits);
                sw.WriteLine("parity = {0}", pcd3Config.pcd3Datalink.ptp.port.cParity);
                sw.WriteLine("handshake = {0}", pcd3Config.pcd3Datalink.ptp.port.cHandshake);
                sw.WriteLine("connection = {0}", pcd3Config.pcd3Datalink.ptp.port.nConType);
                sw.WriteLine("mdm_init = {0}", pcd3Config.pcd3Datalink.ptp.port.sModemInit);
                sw.WriteLine("auto_connect = {0}", pcd3Config.pcd3Datalink.ptp.sAutoCon);
                sw.WriteLine("idle_timeout = {0}", pcd3Config.pcd3Datalink.ptp.nIdleTimeOut);
                sw.WriteLine("connect_timeout = {0}", pcd3Config.pcd3Datalink.ptp.nConTimeOut);
                sw.WriteLine("cnt_passwds = {0}", pcd3Config.pcd3Datalink.ptp.alPwd.Count);
                // Password and remote entries are numbered from 1, and Import only checks the name
                // prefix.
                Int32 s = 0;
                foreach (BACnet_PTP_ListPwd passwd in pcd3Config.pcd3Datalink.ptp.alPwd)
                {
                    s++;
                    // Import splits at the comma into password and identification.
                    sw.WriteLine(  "in_passwd{0} = {1},{2}", s, passwd.sPassword, passwd.sIdentification);
                }
                sw.WriteLine("cnt_remotes = {0}", pcd3Config.pcd3Datalink.ptp.alRemote.Count);
                s = 0;
                foreach (BACnet_PTP_ListRemote remote in pcd3Config.pcd3Datalink.ptp.alRemote)
                {
                    s++;
                    // The ';' and the password are written only when a password is set, giving the
                    // three-part or two-part forms Import accepts.
                    if (remote.sPassword.Length > 0)
                        sw.WriteLine("remote_net{0} = {1},{2};{3}", s, remote.nBACnetNo, remote.sRemoteNo, remote.sPassword);
                    else
                        sw.WriteLine("remote_net{0} = {1},{2}", s, remote.nBACnetNo, remote.sRemoteNo);
                }
            }
        }

        /// <summary>
        /// Builds the flag suffix written after a property value: "|| " plus letters, or an empty
        /// string when no letter applies. A server property gets R or W (R wins when both are set),
        /// P with "(n)" only when n is not "0", and S(v) when it is a symbol or an address. A
        /// client property gets R, W, I(v), C(v), T(v) and S(v) in that order. ReadOnly plus
        /// Persistent 2 gives "|| RP(2)".
        /// </summary>
        internal static string BuildPropFlagsString(PCD3Property prop, bool bServer, bool bDisplayOnly)
        {
            string ret = "|| ";
            if (bServer)
            {
                if (prop.CheckFlag(EnumFlag.ReadOnly))
                {
                    ret += "R";
                }
                else if (prop.CheckFlag(EnumFlag.ReadWrite))
                {
                    ret += "W";
                }
                if (prop.CheckFlag(EnumFlag.Persistent))
                {
                    ret += "P";
                    if (prop.GetFlagValue(EnumFlag.Persistent).ToString() != "0")
                    {
                        ret += "(" + prop.GetFlagValue(EnumFlag.Persistent).ToString() + ")";
                    }
                }
                if (prop.CheckFlag(EnumFlag.Scale) && (prop.IsSymbol || prop.IsAddress))
                {
                    ret += "S(" + prop.GetFlagValue(EnumFlag.Scale).ToString() + ")";
                }
                else if (bDisplayOnly && prop.CheckFlag(EnumFlag.Scale) && (!prop.IsSymbol && !prop.IsAddress))
                {
                    // With bDisplayOnly, the scale of a server property that is neither symbol nor
                    // address is shown only when it is not 1. Export passes false, so such scales
                    // are not written.
                    string strVal = prop.GetFlagValue(EnumFlag.Scale) as string;
                    if (!string.IsNullOrEmpty(strVal))
                    {
                        double iScale = 0;

                        // The value is parsed first in the current culture, then in the invariant
                        // culture. A value neither can parse is logged and leaves iScale at 0, so
                        // it is still shown.
                        try
                        {
                            iScale = Convert.ToDouble(strVal);
                        }
                        catch
                        {
                            try
                            {
                                CultureInfo ci = new CultureInfo("");
                                iScale = Convert.ToDouble(strVal, ci);
                            }
                            catch
                            {
                                frmPCD3Main.OutputLog.Add(String.Format("Found invalid scaling factor: {0}\n", strVal), Color.Red);
                            }
                        }
                        if (iScale != 1.0)
                        {
                            ret += "S(" + prop.GetFlagValue(EnumFlag.Scale).ToString() + ")";
                        }

                    }
                }
            }
            else
            {
                if (prop.CheckFlag(EnumFlag.ClientRead))
                {
                    ret += "R";
                }
                if (prop.CheckFlag(EnumFlag.ClientWrite))
                {
                    ret += "W";
                }
                if (prop.CheckFlag(EnumFlag.ClientPoll))
                {
                    ret += "I(" + prop.GetFlagValue(EnumFlag.ClientPoll).ToString() + ")";
                }
                if (prop.CheckFlag(EnumFlag.ClientCOV))
                {
                    ret += "C(" + prop.GetFlagValue(EnumFlag.ClientCOV).ToString() + ")";
                }
                if (prop.CheckFlag(EnumFlag.ClientThreshold))
                {
                    ret += "T(" + prop.GetFlagValue(EnumFlag.ClientThreshold).ToString() + ")";
                }
                if (prop.CheckFlag(EnumFlag.Scale))
                {
                    ret += "S(" + prop.GetFlagValue(EnumFlag.Scale).ToString() + ")";
                }
            }

            // When no letters were added, there is no suffix at all.
            if (String.Compare(ret, "|| ") == 0)
            {
                ret = "";
            }
            return ret;
        }

        #region private

        /// <summary>
        /// Writes the global property-group properties first, then the object's own. Each line uses
        /// the first name in the property's DefinitionList, its value and its flags. A value of
        /// "---" is written behind "# ", and a property the device's standard does not support is
        /// written behind "# (!standard) ", so Import reads both as comments.
        /// </summary>
        private void ExportObjectProperties(StreamWriter sw, PCD3Object obj)
        {
            // first propgroups properties to have them at the front
            foreach (PCD3Property prop in obj.GblPropList)
            {
                if (prop.oValue.ToString() != "---" && prop.DefinitionList.Count > 0)
                {
                    sw.WriteLine(prop.DefinitionList[0] + " = " + prop.oValue + " " + BuildPropFlagsString(prop, obj.Device.IsServer(), false));
                }
                if (prop.oValue.ToString() == "---" && prop.DefinitionList.Count > 0)
                {
                    sw.WriteLine("# " + prop.DefinitionList[0] + " = " + prop.oValue + " " + BuildPropFlagsString(prop, obj.Device.IsServer(), false));
                }
            }
            foreach (PCD3Property prop in obj.PropList)
            {
                if (prop.isStdNotSupported(obj.Device.Standard))
                {
                    sw.WriteLine("# (!" + obj.Device.Standard + ") " + prop.DefinitionList[0] + " = " + prop.oValue + " " + BuildPropFlagsString(prop, obj.Device.IsServer(), false));
                }
                else
                {
                    if (prop.oValue.ToString() != "---" && prop.DefinitionList.Count > 0)
                    {
                        sw.WriteLine(prop.DefinitionList[0] + " = " + prop.oValue + " " + BuildPropFlagsString(prop, obj.Device.IsServer(), false));
                    }
                    if (prop.oValue.ToString() == "---" && prop.DefinitionList.Count > 0)
                    {
                        sw.WriteLine("# " + prop.DefinitionList[0] + " = " + prop.oValue + " " + BuildPropFlagsString(prop, obj.Device.IsServer(), false));
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same line format as for objects, but only for the device's own property list; a
        /// device has no global list here.
        /// </summary>
        private void ExportDeviceProperties(StreamWriter sw, PCD3Device dev)
        {

            foreach (PCD3Property prop in dev.PropList)
            {
                if (prop.isStdNotSupported(dev.Standard))
                {
                    sw.WriteLine("# (!" + dev.Standard + ") " + prop.DefinitionList[0] + " = " + prop.oValue + " " + BuildPropFlagsString(prop, dev.IsServer(), false));
                }
                else
                {
                    if (prop.oValue.ToString() != "---" && prop.DefinitionList.Count > 0)
                    {
                        sw.WriteLine(prop.DefinitionList[0] + " = " + prop.oValue + " " + BuildPropFlagsString(prop, dev.IsServer(), false));
                    }
                    if (prop.oValue.ToString() == "---" && prop.DefinitionList.Count > 0)
                    {
                        sw.WriteLine("# " + prop.DefinitionList[0] + " = " + prop.oValue + " " + BuildPropFlagsString(prop, dev.IsServer(), false));
                    }
                }

            }
        }

        #endregion private

        #region Preset

        /// <summary>
        /// Writes a preset file for one device or one object, chosen by the runtime type of
        /// expItem; anything else returns false. The header carries no instance number:
        /// "[shortcut]" for a server device or an object, and the shortcut plus "_" and
        /// sClientObjShortcut for a client device, the forms GetPresetDevice and GetPresetObject
        /// look for. No backup, [header] section or data link is written, and only IOException is
        /// caught.
        /// </summary>
        internal bool ExportPreset(IWin32Window owner, string sPathName, object expItem)
        {
            if (this.pcd3Config == null) return false;

            PCD3Device dev = null;
            PCD3Object obj = null;

            // see what type it is
            if (expItem is PCD3Device) dev = expItem as PCD3Device;
            else if (expItem is PCD3Object) obj = expItem as PCD3Object;

            // must be one of them
            if (dev == null && obj == null) return false;

            try
            {
                // export all devices
                using (StreamWriter sw = new StreamWriter(sPathName, false, Encoding.GetEncoding(1252)))
                {
                    sw.WriteLine("# Attention:                         #");
                    sw.WriteLine("# PCD3 Configurator generated file   #");
                    sw.WriteLine("# manual changing is not recommended #");
                    sw.WriteLine("");
                    sw.WriteLine("");
                    if (dev != null)
                    {
                        // first the device
                        if (dev.IsServer())
                        {
                            // nid and device changeable ??
                            sw.WriteLine("[" + dev.sShortcut + "]");
                        }
                        else
                        {
                            sw.WriteLine("[" + dev.sShortcut + "_" + this.pcd3Config.sClientObjShortcut + "]");
                        }
                        // write properties
                        this.ExportDeviceProperties(sw, dev);
                    }
                    else
                    {
                        // nid and device changeable ??
                        sw.WriteLine("[" + obj.sShortcut + "]");
                        this.ExportObjectProperties(sw, obj);
                    }
                }
            }
            catch (IOException)
            {
                string fileHeader = String.Format(PcdStrings.ERR_FILE_IN_USE, sPathName);
                fileHeader += PcdStrings.ERR_FILE_IN_USE_NO_EXPORT;
                MessageBox.Show(owner, fileHeader, PcdStrings.ERR_IO_HEAD, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }
        #endregion Preset
        #endregion Export
    }
}
