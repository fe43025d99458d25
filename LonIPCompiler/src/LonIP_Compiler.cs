/*
 * Turns a LonIP XML interface description into a big-endian .5lp binary, filling address fields
 * from the controller's symbol file and a network block from arguments or a settings file. Main
 * sorts the arguments and builds one LonIP_Compiler, whose constructor checks the input files and
 * loads the network values. Compile then loads and checks the XML, reads the symbols into the
 * mediaPtr table and calls WriteBinary. WriteBinary appends the NodeDesc header and thirteen
 * further sections in a fixed order; each writer seeks back into the header to record where it
 * starts, and the total file size is patched in last. Counters set by the FpDesc and NvTableMap
 * writers feed later checks, so the order of the writers matters, and all messages go through
 * PG5_Print, which numbers errors and warnings and sends each text piece to a message window with
 * WM_COPYDATA.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections;
using System.Net;
using System.Xml.Schema;
using System.Runtime.InteropServices;
using ElveRo.PG5;
using ElveRo.PG5.Build;

namespace LonIP.Compiler
{
    /// <summary>
    /// Compiles a LonIP XML interface description, the controller's symbol file and the network
    /// settings into one big-endian .5lp binary. The binary is a NodeDesc header followed by 13
    /// sections, and the header holds a back-patched offset for each section.
    /// </summary>
    class LonIP_Compiler
    {

        /// <summary>
        /// These counters are static, so they add up across every instance in the process. The
        /// final RESULT summary reads them, and they also count messages that could not be
        /// delivered to the message window.
        /// </summary>
        static Int32 CompilerWarnings = 0;
        static Int32 CompilerErrors = 0;


        #region LonIP_Compiler Constants

        /// <summary>
        /// Section tags. Each one is written big-endian as the first word of its section, followed
        /// by the header version word and a UInt32 body length.
        /// </summary>
        const UInt16 eCF_NodeDesc = 0x7700;
        const UInt16 eCF_FpDesc = 0x7701;
        const UInt16 eCF_NvDesc = 0x7702;
        const UInt16 eCF_CpDesc = 0x7703;
        const UInt16 eCF_LmType = 0x7704;
        const UInt16 eCF_LmUnion = 0x7705;
        const UInt16 eCF_LmElement = 0x7706;
        const UInt16 eCF_NvTableMap = 0x7707;
        const UInt16 eCF_NvMapping = 0x7708;
        const UInt16 eCF_CpMapping = 0x7709;
        const UInt16 eCF_NvDefaults = 0x770A;
        const UInt16 eCF_CpValDef = 0x770B;
        const UInt16 eCF_CpRoDef = 0x770C;
        /// <summary>
        /// The tags run without gaps from 0x7700 to 0x770D, fourteen values in all, one per section
        /// writer called by WriteBinary. NodeDesc is the only one without an offset slot, because
        /// it always sits at the start of the file.
        /// </summary>
        const UInt16 eCF_NetSettings = 0x770D;
        /// <summary>
        /// Must equal the number of tags above and the number of write_*_section calls in
        /// WriteBinary.
        /// </summary>
        const Int32  NumberOfSections = 14;             // Number of sections (the above list)
        /// <summary>
        /// HeaderVersionNodeDesc is 2 while every other section uses version 1. Each writer puts
        /// its version word straight after its tag, so a reader can tell the header layouts apart
        /// by this word.
        /// </summary>
        const UInt16 HeaderVersionNodeDesc = 2;
        const UInt16 HeaderVersionFpDesc = 1;
        const UInt16 HeaderVersionNvDesc = 1;
        const UInt16 HeaderVersionCpDesc = 1;
        const UInt16 HeaderVersionLmType = 1;
        const UInt16 HeaderVersionLmUnion = 1;
        const UInt16 HeaderVersionLmElement = 1;
        const UInt16 HeaderVersionNvTableMap = 1;
        const UInt16 HeaderVersionNvMapping = 1;
        const UInt16 HeaderVersionCpMapping = 1;
        const UInt16 HeaderVersionNvDefaults = 1;
        const UInt16 HeaderVersionCpValDef = 1;
        const UInt16 HeaderVersionCpRoDef = 1;
        const UInt16 HeaderVersionNetSettings = 1;

        // These are offsets into the LonIP binary file for writing FileSize, oFpDesc, ...
        const int FileOffset_FileSize = 18;
        /// <summary>
        /// Thirteen UInt32 slots at 36, 40, ... 84, one per section after NodeDesc. They are
        /// written as placeholders 0..12 and then overwritten by each section writer with its start
        /// position.
        /// </summary>
        const int FileOffset_oFpDesc = 36;
        /// <summary>
        /// The slot positions follow from the NodeDesc header layout. Tag 2 + version 2 + length 4
        /// + FileVersion 8 + XifVersion 2 puts the file size at 18. That 4-byte size plus NodeID 6
        /// and ProgramID 8 brings the first slot to 36, and each further slot is four bytes on, so
        /// the thirteenth lands at 36 + 12 * 4 = 84.
        /// </summary>
        const int FileOffset_oNvDesc = 40;
        const int FileOffset_oCpDesc = 44;
        const int FileOffset_oLmType = 48;
        const int FileOffset_oLmUnion = 52;
        const int FileOffset_oLmElement = 56;
        const int FileOffset_oNvTableMap = 60;
        const int FileOffset_oNvMapping = 64;
        const int FileOffset_oCpMapping = 68;
        const int FileOffset_oNvDefaults = 72;
        const int FileOffset_oCpValDef = 76;
        const int FileOffset_oCpRoDef = 80;
        /// <summary>
        /// The last slot ends at byte 88, which is 80 bytes after the 8-byte tag, version and
        /// length header. write_NodeDesc_section uses that 80 as the fixed part of its body length
        /// before adding the node name.
        /// </summary>
        const int FileOffset_oNetSettings = 84;

        // List member size for each list

        // Each list member starts on a long word boundry
        // to re-align in case of 16 bit access only. 

        const UInt32 ListMemberSize_NodeDesc = 80;
        /// <summary>
        /// 46 = 34-byte padded name + 4 capability + 2 each for nNvDesc, nCpDesc, nFb and key. This
        /// only holds when those XML children are all present.
        /// </summary>
        const UInt32 ListMemberSize_FpDesc = 2 * ((46 + 1) / 2);            // rounded up to nearest 2 byte word
        /// <summary>
        /// 24 = 18-byte padded id + flags(1) + data size(1) + type ref(2) + table ref(2).
        /// </summary>
        const UInt32 ListMemberSize_NvDesc = 6 * 4;
        /// <summary>
        /// 28 = 18-byte padded id + flags(1) + restrictions(1) + four UInt16 fields.
        /// </summary>
        const UInt32 ListMemberSize_CpDesc = 2 * ((28 + 1) / 2);            // rounded up to nearest 2 byte word
        /// <summary>
        /// The body length for this section is counted in 2-byte words: one count word per LmType
        /// plus one word per child.
        /// </summary>
        const UInt32 ListMemberSize_LmType = 2;
        /// <summary>
        /// Counted in words: one count word per union plus two words per element, because each
        /// element is written as byte, byte, UInt16.
        /// </summary>
        const UInt32 ListMemberSize_LmUnion = 2;
        /// <summary>
        /// 8 = data type(1) + array size(1) + three Int16 scaling fields.
        /// </summary>
        const UInt32 ListMemberSize_LmElement = 2 * ((8 + 1) / 2);          // rounded up to nearest 2 byte word
        /// <summary>
        /// Each nv-table-index entry is written as one big-endian UInt16, so the body length is two
        /// bytes per entry. For example, 5 entries give a length of 10.
        /// </summary>
        const UInt32 ListMemberSize_NvTableMap = 2;
        /// <summary>
        /// 12 = Index(2) + Element(2) + ArrayIndex(1) + ElementCount(1) + DataType(1) + Scaling(1)
        /// + media pointer(4).
        /// </summary>
        const UInt32 ListMemberSize_NvMapping = 2 * ((12 + 1) / 2);         // rounded up to nearest 2 byte word
        /// <summary>
        /// CpMapping records use the same 12-byte layout and field order as NvMapping records, and
        /// write_CpMapping_section writes them with the same sequence of calls.
        /// </summary>
        const UInt32 ListMemberSize_CpMapping = 2 * ((12 + 1) / 2);         // rounded up to nearest 2 byte word
        const UInt32 ListMemberSize_NvDefaults = 1;                         // Data size is one byte
        const UInt32 ListMemberSize_CpValDef = 1;                           // Data size is one byte
        const UInt32 ListMemberSize_CpRoDef = 1;                            // Data size is one byte
        /// <summary>
        /// CSIP(4) + CSPORT(2) + CCPORT(2) + NATIP(4) + NATPORT(2).
        /// </summary>
        const UInt32 ListMemberSize_NetSettings = 4 + 2 + 2 + 4 + 2;        // 14 byte

        // This are the special Nv numbers for index given in NvMapping <Index> to map PcdMediaPtr 
        const UInt16 SPECIAL_NV_INDEX_START = 0xFF00;	    //	first of special NV indexes

        /// <summary>
        /// The three named special indexes sit at the top of the range that starts at
        /// SPECIAL_NV_INDEX_START. NvMapping entries with any index from 0xFF00 upward bypass the
        /// used[] table and the LonMark element checks, and only these three get an INFO line
        /// naming what was mapped.
        /// </summary>
        const UInt16 SPECIAL_NV_INDEX_ServicePin = 0xFFFd; //	of LONIP nmLONIP.cs

        const UInt16 SPECIAL_NV_INDEX_ServiceLed = 0xFFFe; //  of LONIP nmLONIP.cs

        const UInt16 SPECIAL_NV_INDEX_WinkActive = 0xFFFf; //  of LONIP nmLONIP.cs

        #endregion

        #region LonIP_Compiler Type Definitions

        /// <summary>
        /// Values are written as one byte into LmElement records. Unsigned bitfields are 81..87 and
        /// signed bitfields are 91..97. A width of 8 maps to the 8-bit integer types instead.
        /// </summary>
        enum CF_LonMarkDataType_t
        {
            eLMDT_invalid               = 0,
            eLMDT_sint_8bit             = 1,
            eLMDT_uint_8bit             = 2,
            eLMDT_sint_16bit            = 3,
            eLMDT_uint_16bit            = 4,
            eLMDT_sint_32bit            = 5,
            eLMDT_uint_32bit            = 6,
            eLMDT_float_32bit           = 7,
            eLMDT_float_64bit           = 8,
            eLMDT_enum                  = 9,
            /// <summary>
            /// eLMDT_union is the type an LmElement gets when it has a union-id child. For such
            /// elements write_LmElement_section puts the byte offset of the union inside the
            /// LmUnion section body into the scaling factor field.
            /// </summary>
            eLMDT_union                 = 10,
            eLMDT_bitfield_1bit         = 81,
            eLMDT_bitfield_2bit         = 82,
            eLMDT_bitfield_3bit         = 83,
            eLMDT_bitfield_4bit         = 84,
            eLMDT_bitfield_5bit         = 85,
            eLMDT_bitfield_6bit         = 86,
            eLMDT_bitfield_7bit         = 87,
            eLMDT_signed_bitfield_1bit  = 91,
            eLMDT_signed_bitfield_2bit  = 92,
            eLMDT_signed_bitfield_3bit  = 93,
            eLMDT_signed_bitfield_4bit  = 94,
            eLMDT_signed_bitfield_5bit  = 95,
            eLMDT_signed_bitfield_6bit  = 96,
            eLMDT_signed_bitfield_7bit  = 97
        }

        /// <summary>
        /// Written as the DataType byte of Nv/Cp mappings when &lt;PcdDataType&gt; is given. 0xFF
        /// is written when it is not given.
        /// </summary>
        enum CF_PCD_DataType_t
        {
            /// <summary>
            /// The mapping writers only ever store one of the five named values from 1 to 5, or the
            /// 0xFF default when no PcdDataType element is given. None of them produces
            /// ePCD_Invalid.
            /// </summary>
            ePCD_Invalid   = 0,
	        ePCD_Flag      = 1,
	        ePCD_sint32    = 2,
	        ePCD_float32   = 3,
	        ePCD_float64   = 4,
	        ePCD_uint8     = 5
        }

        // Struct for CopyData WindowMessage to SPM
        struct COPYDATASTRUCT_SPM
        {
            /// <summary>
            /// An instance is passed by reference to SendMessageSPM as the WM_COPYDATA data block.
            /// dwData carries a fixed marker value, cbData the text length and lpData the message
            /// text itself.
            /// </summary>
            public int dwData;
            public int cbData;
            /// <summary>
            /// LPStr marshals lpData as a null-terminated ANSI buffer for the duration of the call.
            /// That is why SendMessageToSPM appends a terminator and counts it in cbData.
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }

        // Color enumeration for Messages to SPM
        enum MSG_COLOUR
        {
            /// <summary>
            /// Passed as the wParam of WM_COPYDATA and used by the message window as the text
            /// colour.
            /// </summary>
            BLACK   = (0),
            /// <summary>
            /// PG5_Print picks the colour from the message type: RED for ERROR, BLUE for WARNING,
            /// GREEN for INFO and for the success summary, BLACK for TEXT. The value travels as
            /// wParam and is not otherwise interpreted here.
            /// </summary>
            GREEN   = (1),
            RED     = (2),
            BLUE    = (4)
        }

        // PG5 Message Type
        enum PG5_MsgType
        {
            /// <summary>
            /// RESULT is handled only by the one-argument PG5_Print overload, which prints the
            /// closing summary. The formatting overload has no case for RESULT and sends nothing
            /// when given it.
            /// </summary>
            INFO,
            WARNING,
            ERROR,
            RESULT,
            TEXT
        }                            

        #endregion

        // A very generic CopyData-Message-Sender
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern int FindWindow(string classname, string text);

        /// <summary>
        /// SendMessage blocks until the target window has handled the message.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        static extern Int64 SendMessageSPM(int hwnd, uint msg, int wParam, ref COPYDATASTRUCT_SPM cd);


        #region LonIP_Compiler Constants and Variables

        /// <summary>
        /// 74 is 0x4A, the Win32 WM_COPYDATA message number. With that message the receiving window
        /// gets a pointer to the COPYDATASTRUCT_SPM data for the duration of the SendMessage call.
        /// </summary>
        const UInt32 WM_COPYDATA = 74;
        /// <summary>
        /// FindWindow is called with this class name and a null title, so a top-level window of
        /// that class receives every message whatever its caption.
        /// </summary>
        const string sSPMWndClassName = ElveRo.PG5.CommunicationWithSPM.CW_Global.sSPMWINDOW;



        #endregion

        // Main
        public static int Main(string[] args)
        {
            // Stays 0 when no PG5= argument is given.
            int PG5Version = 0;     // as in PG5 <$Version>

            // Empty strings mean "not given". The constructor refuses an empty .lip path and fails
            // an empty .pcd path on its File.Exists check. An empty .xsd path is passed through,
            // and Compile treats it as no schema.
            string sLipFile = "";
            string s5lpFile = "";
            string sPcdFile = "";
            string sXsdFile = "";
            bool bVerbose = false;
            bool bUsageMessage = false;
            string sNetSettings = "";

            string sCSIP = "255.255.255.255";
            // Ports given as arguments reach the fields only when CSIP is also given. Otherwise
            // the constructor reads the settings file, and the field defaults or the file's values
            // are used instead of these.
            UInt16 CSPORT = 1629;
            UInt16 CCPORT = 1628;
            string sNATIP = "0.0.0.0";
            UInt16 NATPORT = 0;

            // Arguments are classified by suffix or prefix, so their order is free. A later
            // argument of the same kind replaces an earlier one, and unrecognised arguments are
            // ignored.
            foreach (string arg in args)
            {
                // Flag matching is exact and case-sensitive, so "-V" or "-verbose" match none of
                // the tests below and are ignored like any other unknown argument.
                if (arg == "-v")
                {
                    bVerbose = true;
                    continue;
                }
                else if ((arg == "-?") || (arg == "-h") || (arg == "--help"))
                {
                    bUsageMessage = true;
                    continue;
                }
                else if (arg.EndsWith(".lip") || arg.EndsWith(".LIP") || arg.EndsWith(".xml") || arg.EndsWith(".XML"))
                {
                    // Only the listed spellings match, so a mixed-case extension such as ".Lip" is
                    // not recognised. The input then stays empty, and the constructor reports that
                    // with the usage text.
                    sLipFile = arg;
                    continue;
                }
                else if (arg.EndsWith(".pcd") || arg.EndsWith(".PCD")) 
                {
                    // The .pcd path names the symbol file. The constructor checks that it exists,
                    // and pg5_read_symbols opens it after the XML has been checked.
                    sPcdFile = arg;
                    continue;
                }
                else if (arg.EndsWith(".xsd") || arg.EndsWith(".XSD")) 
                {
                    // The .xsd file is optional. Without one Compile only reports that no schema
                    // was given and goes straight to the structural check.
                    sXsdFile = arg;
                    continue;
                }
                else if (arg.StartsWith("PG5="))
                {
                    // A PG5= value that is not an integer falls back to 14200.
                    if (!Int32.TryParse(arg.Substring(4), out PG5Version))
                        PG5Version = 14200;
                    continue;
                }
                else if (arg.StartsWith("CSIP="))
                {
                    // The value is taken after the last '=', so "CSIP=a=b" yields "b".
                    string[] s = arg.Split('=');
                    sCSIP = s[s.Length - 1];
                    continue;
                }
                else if (arg.StartsWith("NATIP="))
                {
                    string[] s = arg.Split('=');
                    // NATIP text is checked only when the constructor parses it, which happens
                    // only when CSIP is also given. A malformed value then throws out of the
                    // constructor and Main returns 1.
                    sNATIP = s[s.Length - 1];
                    continue;
                }
                else if (arg.StartsWith("CSPORT="))
                {
                    string[] s = arg.Split('=');
                    // Convert.ToUInt16 throws on text that is not a number or is above 65535. That
                    // exception is not caught here and ends the program.
                    CSPORT = Convert.ToUInt16(s[s.Length - 1]);
                    continue;
                }
                else if (arg.StartsWith("CCPORT="))
                {
                    string[] s = arg.Split('=');
                    CCPORT = Convert.ToUInt16(s[s.Length - 1]);
                    continue;
                }
                else if (arg.StartsWith("NATPORT="))
                {
                    string[] s = arg.Split('=');
                    NATPORT = Convert.ToUInt16(s[s.Length - 1]);
                    continue;
                }
                else if (arg.StartsWith("-f"))
                {
                    // TrimStart removes every leading '-' and 'f' character, not only the "-f"
                    // prefix.
                    sNetSettings = (arg.TrimStart('-', 'f'));
                    continue;
                }
            }

            // The output is written next to the input with a .5lp extension. An empty input name
            // gives an empty output path.
            s5lpFile = Path.ChangeExtension(sLipFile, ".5lp");

            // test is assigned only when the constructor returns. On the catch path the method
            // returns before test is read.
            LonIP_Compiler test;
            
            try
            {
                // Any exception thrown by the constructor, such as a missing file or bad settings,
                // becomes exit code 1. The error text has already been sent by then.
                test = new LonIP_Compiler(sLipFile, s5lpFile, sPcdFile, sXsdFile, PG5Version, bVerbose,
                                          bUsageMessage, sCSIP, CSPORT, CCPORT, sNATIP, NATPORT, sNetSettings);
            } 
            catch 
            {
                return 1;
            }

            // The value Compile returns is passed on unchanged as the process exit code.
            return (test.Compile());
        }

        /// <summary>
        /// Printed once as it stands by the constructor, then replaced with the assembly version
        /// "Major.Minor.Build".
        /// </summary>
        string Compiler_Version = "1.13 2009-09-30 ";

        /// <summary>
        /// A settings line is skipped if it starts with any of these after leading spaces are
        /// removed.
        /// </summary>
        readonly string[] comment_strings = { "#", "@", "//", "/*", ";" };

        int PG5Version = 0;

        string sLipFile = "";
        string sPcdFile = "";
        string sXsdFile = "";
        string s5lpFile = "";
        /// <summary>
        /// bVerbose gates INFO messages and the success line of the summary. The constructor copies
        /// the argument here only after every file check has passed, so its INFO lines come after
        /// that point.
        /// </summary>
        bool bVerbose = false;

        /// <summary>
        /// This array is filled from the arguments or the settings file. NetSettings writes its
        /// length in bytes, so an IPv6 address would produce more than the 4 bytes counted in
        /// ListMemberSize_NetSettings.
        /// </summary>
        byte[] CSIP = new byte[4];
	    /// <summary>
	    /// These field defaults match Main's defaults. If the settings file has no CSIP line, CSIP
	    /// keeps its fresh all-zero bytes rather than 255.255.255.255. The same holds for NATIP,
	    /// which then reads as 0.0.0.0.
	    /// </summary>
	    UInt16 CSPORT = 1629;
	    UInt16 CCPORT = 1628;
	    byte[] NATIP = new byte[4];
	    UInt16 NATPORT = 0;

        /// <summary>
        /// NV instances summed over all FPs as nNvDesc * nFb. The FpDesc section fills this value,
        /// and NvMapping uses it to size its used[] array, so FpDesc must be written first.
        /// </summary>
        int NumNv_FpDesc = 0;
        /// <summary>
        /// Same as above for CP instances, which size CpMapping's used[] array.
        /// </summary>
        int NumCp_FpDesc = 0;
        /// <summary>
        /// Set by the NvTableMap section to its entry count.
        /// </summary>
        int NumNv_Table = 0;

        /// <summary>
        /// pg5_read_symbols passes sbType, sbValue, sbScope, sbComment and sbFileName to
        /// Sasm52.PcdSym2ToStr. It then reads sbType and sbValue back to build media pointers, and
        /// sbComment also appears in the INFO line for each symbol.
        /// </summary>
        protected StringBuilder sbName = new StringBuilder(100);
        protected StringBuilder sbType = new StringBuilder(16);
        protected StringBuilder sbValue = new StringBuilder(100);
        protected StringBuilder sbComment = new StringBuilder(100);
        protected StringBuilder sbScope = new StringBuilder(20);
        protected StringBuilder sbSubtype = new StringBuilder(20);
        protected StringBuilder sbFileName = new StringBuilder(300);

        /// <summary>
        /// Maps a symbol name to its media pointer (UInt32). pg5_read_symbols fills it, and the
        /// mapping sections read it.
        /// </summary>
        private Hashtable mediaPtr = new Hashtable();


        // Constructor
        public LonIP_Compiler(string sLipFile,
                              string s5lpFile,
                              string sPcdFile,
                              string sXsdFile,
                              int PG5Version,
                              bool bVerbose,
                              bool bUsage,
                              string sCSIP,
                              UInt16 CSPORT,
                              UInt16 CCPORT,
                              string sNATIP,
                              UInt16 NATPORT,
                              string sNetSettings)
        {

            // Printed before Compiler_Version is reassigned below, so this line shows the literal
            // string.
            PG5_Print(PG5_MsgType.TEXT, "\nLonIP Compiler Version {0}",Compiler_Version);


            // Compiler_Version is rebuilt from the executing assembly's version. D3 pads the build
            // number to three digits, so an assembly version 1.13.7 prints as "1.13.007" in the
            // later lines.
            System.Reflection.Assembly assemblyInfo = System.Reflection.Assembly.GetExecutingAssembly();
            System.Reflection.AssemblyName assemblyName = assemblyInfo.GetName();
            Compiler_Version = String.Format("{0:D}.{1:D}.{2:D3}", assemblyName.Version.Major, assemblyName.Version.Minor, assemblyName.Version.Build);

            if (bUsage)
            {
                // In usage mode the text goes out as TEXT, so it is neither numbered nor counted.
                // The same text is sent as ERROR below when the .lip path is empty.
                PG5_Print(PG5_MsgType.TEXT, "Version {0}\n" +
                                            "usage: LonIP_Compiler [-v] <LonIP-XML file> <PG5 .pcd file> [<PG5-Version> <NetSettings>]\n" +
                                            "  <LonIP-XML file>: in PG5 <$FileName>\n" +
                                            " <PG5 .pcd file>:  in PG5 <$PcdName>\n" +
                                            " <PG5-Version>: in PG5 <$Version> (default: 14301 which stands for 1.4.301)\n" +
                                            " -f<NetSettings>: Text file describing the CNIP settings. The " +
                                            "parameters contained therein can also be passed directly " +
                                            "e.g. \"CSIP=xxx.xxx.xxx.xxx\". If neither of these " +
                                            "parameters is passed, the compiler looks for a " +
                                            "file named \"NetSettings.txt\" at the same location " +
                                            "where the .lip file is. " +
                                            "-v:  Verbose info outputs\n" +
                                            "Example: -v <$Version> <$FileName> <$PcdName>\n", Compiler_Version);
            }
            else
            {
                // In usage mode none of the file checks run and the fields keep their defaults.
                // Compile would then be called with an empty .lip path.
                if (String.IsNullOrEmpty(sLipFile))
                {
                    // Sent as ERROR, this text gets an "Error n:" prefix and raises
                    // CompilerErrors. The exception that follows ends construction and Main
                    // returns 1.
                    PG5_Print(PG5_MsgType.ERROR, "Version {0}\n" +
                                                "usage: LonIP_Compiler [-v] <LonIP-XML file> <PG5 .pcd file> [<PG5-Version> <NetSettings>]\n" +
                                                "  <LonIP-XML file>: in PG5 <$FileName>\n" +
                                                " <PG5 .pcd file>:  in PG5 <$PcdName>\n " +
                                                "<PG5-Version>: in PG5 <$Version> (default: 14301 which stands for 1.4.301)\n" +
                                                " -f<NetSettings>: Text file describing the CNIP settings. The " +
                                                "parameters contained therein can also be passed directly " +
                                                "e.g. \"CSIP=xxx.xxx.xxx.xxx\". If neither of these " +
                                                "parameters is passed, the compiler looks for a " +
                                                "file named \"NetSettings.txt\" at the same location " +
                                                "where the .lip file is. " +
                                                "-v:  Verbose info outputs\n" +
                                                "Example: -v <$Version> <$FileName> <$PcdName>\n", Compiler_Version);

                    throw new FileNotFoundException("LonIP-XML file doesn't exist.");
                }

                // The version line is printed a second time here, now carrying the assembly
                // version built above rather than the literal initial string.
                PG5_Print(PG5_MsgType.TEXT, "LonIP Compiler Version {0}", Compiler_Version);

                // The .lip and .pcd files must both exist. The .xsd path is not checked here; a
                // missing schema file is only noticed inside validate_xml_file, where
                // doc.Schemas.Add throws and the catch reports it.
                if (!File.Exists(sLipFile))
                {
                    PG5_Print(PG5_MsgType.ERROR, "LonIP XML file {0} doesn't exist.", sLipFile);
                    throw new System.IO.FileNotFoundException("LonIP XML file doesn't exist.");
                }

                if (!File.Exists(sPcdFile))
                {
                    PG5_Print(PG5_MsgType.ERROR, "LonIP PCD file {0} doesn't exist.", sPcdFile);
                    throw new System.IO.FileNotFoundException("LonIP PCD file doesn't exist.");
                }

                // if NetSettings are not passed with parameters
                if (string.Equals(sCSIP, "255.255.255.255"))
                {
                    // and an existing NetSettings file is not deliberately passed with the "-f"
                    // parameter
                    if (!string.Equals(sNetSettings, ""))
                    {

                        // A -f path is checked exactly as given. A relative path is resolved
                        // against the process's current directory, not against the folder of the
                        // .lip file.
                        if (!File.Exists(sNetSettings))
                        {
                            PG5_Print(PG5_MsgType.ERROR, "LonIP NetSettings file {0} doesn't exist. Wrong \"-f\" argument.", sNetSettings);
                            throw new System.IO.FileNotFoundException("LonIP NetSettings file doesn't exist.");
                        }
                    }
                    else
                    {
                        // Without -f, the file is expected in the .lip file's folder under this
                        // fixed name.
                        sNetSettings = Path.Combine(Path.GetDirectoryName(sLipFile), "LonIP_NetSettings.txt");
                        if (!File.Exists(sNetSettings))
                        {
                            PG5_Print(PG5_MsgType.ERROR, "Cannot find file {0}.", sNetSettings);
                            throw new System.IO.FileNotFoundException("LonIP LonIP_NetSettings.txt file doesn't exist.");
                        }

                    }
                   
                    // read_NetSettings has already reported the cause. This exception only carries
                    // the failure out of the constructor so that Main can return 1.
                    if(read_NetSettings(sNetSettings) < 0) 
                        throw new System.Exception("Invalid NetSettings");
                }
                else //parsing the arguments
                {
                    // IP address formatted in ipv4
                    IPAddress tmp = IPAddress.Parse(sCSIP);
                    // IPAddress.Parse throws on text that is not an address. That exception leaves
                    // the constructor, and Main returns 1 without building an instance.
                    CSIP = tmp.GetAddressBytes();
                    this.CSPORT = CSPORT;
                    this.CCPORT = CCPORT;
                    tmp = IPAddress.Parse(sNATIP);
		            NATIP = tmp.GetAddressBytes();
		            this.NATPORT = NATPORT;
                }

                // The fields are set only once every check above has passed. Compile reads them:
                // s5lpFile for the output, sLipFile and sXsdFile for the XML, and sPcdFile for the
                // symbol read.
                this.sLipFile = sLipFile;
                this.s5lpFile = s5lpFile;
                this.sPcdFile = sPcdFile;
                this.sXsdFile = sXsdFile;
                this.PG5Version = PG5Version;
                this.bVerbose = bVerbose;

                // These INFO lines are shown only with -v, because bVerbose was stored just above
                // and PG5_Print reads the field, not the constructor argument.
                PG5_Print(PG5_MsgType.INFO, "LipFile: {0}", sLipFile);
                PG5_Print(PG5_MsgType.INFO, "5lpFile: {0}", s5lpFile);
                PG5_Print(PG5_MsgType.INFO, "PcdFile: {0}", sPcdFile);
                PG5_Print(PG5_MsgType.INFO, "XsdFile: {0}", sXsdFile);
                PG5_Print(PG5_MsgType.INFO, "PG5Version: {0}", PG5Version);
                PG5_Print(PG5_MsgType.INFO, "Verbose: {0}", bVerbose);

                
            }


        } // end constructor

        /// <summary>
        /// Reads key lines of a settings file. A key that is not present keeps its current value.
        /// Returns -1 after reporting any exception, including a parse failure or an unreadable
        /// file, and 0 otherwise.
        /// </summary>
        int read_NetSettings(string file)
        {
            string read_line = null;
            bool comment = false;
            
            try{
                // StreamReader built from a path detects a byte order mark by default, so a mark
                // at the start of the file is consumed and not read as part of the first key.
                StreamReader netSettings = new StreamReader(file);

                bool flg = false;
                // The loop ends only when ReadLine returns null at end of file. A blank line or a
                // comment line just moves on to the next one.
                while (flg == false) 
                {
                    comment = false;
                    read_line = netSettings.ReadLine();
                    if (read_line == null)
                        break;

                    // Only spaces are trimmed from the start, so a line indented with a tab
                    // matches neither a comment prefix nor a key and is silently ignored.
                    read_line = read_line.TrimStart(' ');
                    if (read_line.Length == 0)
                        continue;

                    foreach (string s in comment_strings)
                    {
                        if (read_line.StartsWith(s))
                            comment = true;
                    }
                    if (comment)
                        continue;

                    // Keys are matched by case-sensitive prefix, so "csip=..." is ignored. A later
                    // line with the same key overwrites the value from an earlier one.
                    if (read_line.StartsWith("CSIP"))
                    {
                        // TrimStart and TrimEnd remove any run of the listed characters, not the
                        // literal "CSIP=" text. For "CSIP = <address>;" the key letters, spaces,
                        // '=' and ';' are stripped, leaving only the address; a trailing '.' would
                        // be stripped too.
                        char[] trimChars = { 'C', 'S', 'I', 'P', '=', ' ', ';', '.' };
                        read_line = read_line.TrimStart(trimChars);
                        read_line = read_line.TrimEnd(trimChars);
                        // Parse throws on malformed text. The catch below turns that into one
                        // ERROR and a -1 return, and values already taken from earlier lines stay
                        // in the fields.
                        IPAddress tmp = IPAddress.Parse(read_line);
                        CSIP = tmp.GetAddressBytes();
                    }
                    else if (read_line.StartsWith("NATIP"))
                    {
                        char[] trimChars = { 'N', 'A', 'T', 'I', 'P', '=', ' ', ';', '.' };
                        read_line = read_line.TrimStart(trimChars);
                        read_line = read_line.TrimEnd(trimChars);
                        IPAddress tmp = IPAddress.Parse(read_line);
                        NATIP = tmp.GetAddressBytes();
                    }
                    else if (read_line.StartsWith("CSPORT"))
                    {
                        // Only the start is trimmed for ports, so a trailing ';' or comment makes
                        // Convert.ToUInt16 throw.
                        char[] trimChars = { 'C', 'S', 'P', 'O', 'R', 'T', '=', ' ' };
                        read_line = read_line.TrimStart(trimChars);
                        // Convert.ToUInt16 takes decimal text from 0 to 65535. For example,
                        // "CSPORT=1629" becomes 1629 once the key letters, '=' and spaces are
                        // trimmed.
                        CSPORT = Convert.ToUInt16(read_line);
                    }
                    else if (read_line.StartsWith("CCPORT"))
                    {
                        // TrimStart treats the array as a set of characters, so the repeated 'C'
                        // changes nothing.
                        char[] trimChars = { 'C', 'C', 'P', 'O', 'R', 'T', '=', ' ' };
                        read_line = read_line.TrimStart(trimChars);
                        CCPORT = Convert.ToUInt16(read_line);
                    }
                    else if (read_line.StartsWith("NATPORT"))
                    {
                        char[] trimChars = { 'N', 'A', 'T', 'P', 'O', 'R', 'T', '=', ' ' };
                        read_line = read_line.TrimStart(trimChars);
                        NATPORT = Convert.ToUInt16(read_line);
                    }
                }

            }
            catch(Exception z)
            {
                // The message gives the file name followed by the exception text, such as a
                // FormatException from a port or address value.
                PG5_Print(PG5_MsgType.ERROR, "{0} {1}", file, z.Message);
                return -1;
            }
            return 0;
        }


        // Write File
        public Int32 Compile()
        {
            FileStream outputSaiaBinaryFileStream;
            BinaryWriter sbf;

            try
            {
                // The output file is created before the input is loaded. A later load failure
                // leaves an empty or partial .5lp behind.
                outputSaiaBinaryFileStream = File.Create(s5lpFile);
            }
            catch (Exception e)
            {
                PG5_Print(PG5_MsgType.ERROR, "{0}", e.Message);
                return (1);
            }
            // The writer needs a seekable stream because every section writer seeks back into the
            // header. A FileStream returned by File.Create supports seeking.
            sbf = new BinaryWriter(outputSaiaBinaryFileStream);

            PG5_Print(PG5_MsgType.INFO, "Loading {0}.", sLipFile);

            XmlDocument doc = new XmlDocument();
            // Setting a null resolver stops external DTDs and entities from being fetched while
            // loading.
            doc.XmlResolver = null;
            try
            {
                // Load reports malformed XML as XmlException and read failures as I/O exceptions.
                // Both end up in the single ERROR below and a return of 1.
                doc.Load(sLipFile);
            }
            catch (Exception e)
            {
                PG5_Print(PG5_MsgType.ERROR, "in .lip XML file: {0}", e.Message);
                return (1);
            }

            // An empty .xsd path skips validation entirely. Any other value, whether the file
            // exists or not, goes to validate_xml_file, and its -1 stops the run before anything
            // is written.
            if (sXsdFile != "") 
            {
                if (validate_xml_file(doc, sXsdFile) < 0)
                    return (1);
            } 
            else 
            {
                // Without a schema only check_xml_file guards the structure. Missing or malformed
                // elements then surface as warnings, errors or exceptions inside the section
                // writers.
                PG5_Print(PG5_MsgType.INFO, "No LonIP schema file (.xsd) specified.");
            };


            // The structural check runs whether or not schema validation ran. It needs exactly one
            // ConfigFile element whose xmlVersion is 0, and a -1 ends the run before any section
            // is written.
            if (check_xml_file(doc) < 0)
                return (1);

            // The return value of the symbol read is not checked. Compilation goes on and only the
            // reported errors show the failure.
            pg5_read_symbols(sPcdFile);

            // The symbols must be read before WriteBinary, because the mapping sections look up
            // names in mediaPtr.
            WriteBinary(sbf, doc);

            // BinaryWriter.Close flushes and closes the underlying stream, so the stream's own
            // Close afterwards has nothing left to do.
            sbf.Close();
            outputSaiaBinaryFileStream.Close();

            // Reached even when errors were reported, so the exit code is 0 unless the output or
            // the .lip file could not be opened or the .lip file was refused.
            PG5_Print(PG5_MsgType.TEXT, "LonIP Compilation finished", "");
            PG5_Print(PG5_MsgType.RESULT);

            return (0);
        } // Write


        #region private functions

        /// <summary>
        /// The order is fixed. Each section records its own start in the NodeDesc slot, and later
        /// sections depend on counters set by earlier ones: FpDesc sets the NV and CP instance
        /// totals and NvTableMap sets NumNv_Table.
        /// </summary>
        void WriteBinary(BinaryWriter bw, XmlDocument doc)
        {
            // NodeDesc must come first. It writes the header whose slots the later writers seek
            // back to, at fixed offsets from the start of the file.
            write_NodeDesc_section(bw, doc);
            write_FpDesc_section(bw, doc);
            // NvDesc and CpDesc turn type-id values into LmType byte offsets by reading the XML
            // directly, so they do not need the LmType section to be written before them.
            write_NvDesc_section(bw, doc);
            write_CpDesc_section(bw, doc);
            write_LmType_section(bw, doc);
            write_LmUnion_section(bw, doc);
            write_LmElement_section(bw, doc);
            write_NvTableMap_section(bw, doc);
            write_NvMapping_section(bw, doc);
            write_CpMapping_section(bw, doc);
            // The three default-value sections write raw bytes parsed from hex text. Each pads an
            // odd byte count with one zero, so the sections that follow start on 2-byte
            // boundaries.
            write_NvDefaults_section(bw, doc);
            write_CpValDef_section(bw, doc);
            write_CpRoDef_section(bw, doc);
            // NetSettings uses the address and port fields filled by the constructor, not anything
            // from the XML document.
            write_NetSettings_section(bw, doc);

            // Write Filesize is valid only after last section
            write_NodeDesc_FileSize(bw, doc);

        } // WriteBinary

        /// <summary>
        /// Validates XML-file up to derived XSD
        /// </summary>
        int validate_xml_file(XmlDocument doc, string XmlSchemaName)
        {

            // Throwing from the handler stops validation at the first schema error. The catch
            // below turns that into one extra "Exception!" error line.
            ValidationEventHandler eventHandler = (sender, e) =>
            {
                PG5_Print(PG5_MsgType.ERROR, "Error: Invalid .lip XML file; {0}", e.Message);
                throw (new Exception());
            };

            try
            {
                // A document whose root is not ConfigFile makes docNode null. The attribute lookup
                // on the next line then throws, and the catch reports it as a failed validation.
                XmlNode docNode = doc.SelectSingleNode("ConfigFile");

                XmlNode schemaNode = docNode.Attributes.GetNamedItem("xsi:noNamespaceSchemaLocation");

                // The schema is registered with no target namespace, so the document's root must
                // not be namespaced.
                doc.Schemas.Add(string.Empty, XmlSchemaName);
				doc.Validate(eventHandler);


            }
            catch (System.Exception e)
            {
                PG5_Print(PG5_MsgType.ERROR, "Exception! {0}", e.Message);
                return -1;
            }

            // Reached only when Validate raised no event, because the handler throws on the first
            // one.
            PG5_Print(PG5_MsgType.INFO, "File valid!");

            return 0;

        } // validate_xml_file

        /// <summary>
        /// Checks that the XML-object is a single ConfigFile
        /// with the xml version supported by this compiler.
        /// </summary>
        int check_xml_file(XmlDocument doc)
        {
            // GetElementsByTagName searches the whole tree, so a ConfigFile element nested
            // anywhere inside the document also counts towards the total.
            XmlNodeList list = doc.GetElementsByTagName("ConfigFile");
            // Returns -1 without any message when there is not exactly one ConfigFile element.
            if (list.Count != 1)
            {
                return (-1);
            }
            XmlNode node = list[0];
            if (node == null)
            {
                return (-1);
            }

            XmlAttributeCollection collection = node.Attributes;
            // The xmlVersion attribute is required. If it is missing, node becomes null and the
            // next line throws out of Compile.
            node = collection.GetNamedItem("xmlVersion");
            
            // xmlVersion must convert to 0. A value such as "1" gives the error below, and text
            // that is not a number makes Convert throw out of Compile.
            if (Convert.ToUInt32(node.InnerText) != 0)
            {
                PG5_Print(PG5_MsgType.ERROR, "Wrong xml version for this compiler");
                return -1;
            }

            return 0;
        } // end function

        /// <summary>
        /// Reads the main data for the NodeDescriptor from XML-object
        /// and writes this information into Byte-Data blocks. Then writes
        /// this data blocks into the LonIP-S5LP-File.
        /// </summary>
        Int32 write_NodeDesc_section(BinaryWriter bw, XmlDocument doc)
        {
            XmlNodeList nodes;

            // Returns -1 before writing anything when NodeDescriptor has no Name child.
            // WriteBinary goes on with the next section either way.
            XmlNode node = doc.SelectSingleNode("/ConfigFile/NodeDescriptor/Name");
            if (node == null)
            {
                return (-1);
            }

            // sName is used only to size the body. The name actually written comes from the Name
            // child found in the loop below, which is this node when there is only one Name child.
            string sName = node.InnerText;

            // FileOffset_oCpRoDef (80) is used here as the size of the fixed body part, not as an
            // offset.
            UInt32 length = (UInt32)(FileOffset_oCpRoDef + sName.Length + 1);
            bool odd = false;
            // Pads the body to an even length. For example, name "Node1" gives 80 + 5 + 1 = 86,
            // already even, so there is no pad. "Node12" gives 87, so the length becomes 88 and
            // one extra zero byte follows the terminator.
            if ((length & 0x1) == 0x1)
            {
                length++;
                odd = true;
            }

            // Write NodeDesc block
            bw.Write(toBigEndian((ushort)eCF_NodeDesc));
            bw.Write(toBigEndian((ushort)HeaderVersionNodeDesc));
            // The length counts the body after this 8-byte header: the 80 fixed bytes, the name,
            // its terminating zero and any pad byte.
            bw.Write(toBigEndian(length));

            // Children are read in document order, and a repeated child overwrites the value taken
            // from an earlier one. Unknown children are ignored.
            nodes = doc.SelectNodes("/ConfigFile/NodeDescriptor/*");

            UInt64 fileVersion = 0;
            UInt16 xifVersion = 0;

            // NodeID bytes that fail to parse stay 0. ProgramID bytes after the first stay 0
            // unless the text supplies them.
            byte[] nodeId = new byte[6];
            byte[] progId = new byte[8];
            // Default first ProgramID byte used when <ProgramID> is missing or its first part
            // fails to parse.
            progId[0] = 90;

            string name = "No Name";

            foreach (XmlNode n in nodes)
            {
                switch (n.Name)
                {
                    case ("FileVersion"):
                        {
                            // The FileVersion and XifVersion conversions have no try/catch, so
                            // non-numeric or out-of-range text throws out of the section writer.
                            fileVersion = Convert.ToUInt64(n.InnerText);
                        }
                        break;
                    case ("XifVersion"):
                        {
                            xifVersion = Convert.ToUInt16(n.InnerText);
                        }
                        break;
                    case ("NodeID"):
                        {
                            // Each part is read as hex, so "00:11:22:33:44:55" gives six bytes.
                            // Parts beyond the sixth are ignored, and a part that is not hex or is
                            // above FF leaves its byte at 0.
                            string[] id = n.InnerText.Split(':');
                            // Fewer than 6 colon-separated parts makes id[i] throw. That is caught
                            // per byte and warned, and the byte keeps 0.
                            for (int i = 0; i < 6; i++)
                            {
                                try
                                {
                                    nodeId[i] = byte.Parse(id[i], System.Globalization.NumberStyles.HexNumber);
                                }
                                catch (Exception e)
                                {
                                    PG5_Print(PG5_MsgType.WARNING, "Bad <NodeID>: {0}", e.Message);
                                }
                            }
                        }
                        break;
                    case ("ProgramID"):
                        {
                            string[] id = n.InnerText.Split(':');
                            for (int i = 0; i < 8; i++)
                            {
                                try
                                {
                                    // Parts beyond the eighth are ignored. Each failing part
                                    // raises its own warning, so one bad ProgramID can add up to
                                    // eight warnings.
                                    progId[i] = byte.Parse(id[i], System.Globalization.NumberStyles.HexNumber);
                                }
                                catch (Exception e)
                                {
                                    PG5_Print(PG5_MsgType.WARNING, "Bad <ProgramID>: {0}", e.Message);
                                }
                            }
                        }
                        break;
                    case ("Name"):
                        {
                            name = n.InnerText;
                        }
                        break;
                    default:
                        {
                        }
                        break;
                }
            }

            // Field order matches the header offsets: FileVersion at 8, XifVersion at 16, the file
            // size placeholder at 18, NodeID at 22, ProgramID at 28 and the offset slots from 36.
            bw.Write(toBigEndian(fileVersion));
            bw.Write(toBigEndian(xifVersion));
            // Writes an Int32 0 at byte 18 as the file size placeholder, which
            // write_NodeDesc_FileSize fills in.
            bw.Write(0);
            // toBigEndian on a byte returns it unchanged, so the ID bytes go out in the order they
            // appeared in the text.
            for (int i = 0; i < 6; i++)
                bw.Write(toBigEndian(nodeId[i]));
            for (int i = 0; i < 8; i++)
                bw.Write(toBigEndian(progId[i]));
            // Placeholders 0..12 for the section offset slots at 36..84, each overwritten as its
            // section is written.
            for (int i = 0; i < 13; i++)
                bw.Write(toBigEndian((UInt32)i));

            char[] charBuffer = name.ToCharArray(0, name.Length);
            // BinaryWriter's default UTF-8 encoding writes one byte per ASCII character. Any
            // non-ASCII character takes more bytes than the length computed above allows for.
            bw.Write(charBuffer);
            bw.Write((byte)0);  // ZeroByte at end of string 

            if (odd)            // Write even end to next block
                bw.Write((byte)0);

            return 0;
        } // end function

        /// <summary>
        /// Writes the total filesize of the S5LP-file into the binary data
        /// block which has been formerly written.
        /// </summary>
        void write_NodeDesc_FileSize(BinaryWriter bw, XmlDocument doc)
        {
            // Must run after the last section so the position equals the full file length. The
            // writer is then returned to the end.
            Int32 length = (Int32)bw.BaseStream.Position; // keep position
            bw.Seek(FileOffset_FileSize, SeekOrigin.Begin);
            // The size is the total byte count. For example, a file ending at position 412 stores
            // 00 00 01 9C in bytes 18 to 21.
            bw.Write(toBigEndian(length));
            bw.Seek(0, SeekOrigin.End);     // set back to endposition
        } // end function

        /// <summary>
        /// Writes the fp descriptors section to the byte data block. 
        /// </summary>
        void write_FpDesc_section(BinaryWriter bw, XmlDocument doc)
        {
            // Every section writer starts this way: store the current end position, big-endian, in
            // its slot in the NodeDesc header, then go back to the end and append.
            Int32 position = (Int32)bw.BaseStream.Position;
            bw.Seek(FileOffset_oFpDesc, SeekOrigin.Begin);
            bw.Write(toBigEndian(position));
            bw.Seek(0, SeekOrigin.End);     // set back to endposition

            // Write FpDesc header
            bw.Write(toBigEndian((ushort)eCF_FpDesc));
            bw.Write(toBigEndian((ushort)HeaderVersionFpDesc));
            XmlNodeList nodes = doc.SelectNodes("/ConfigFile/FunctionalProfileDescriptors/FpDesc");
            // The length assumes 46 bytes per FpDesc. The bytes actually written depend on which
            // children the XML contains, since fields are written in document order as they are
            // met.
            bw.Write(toBigEndian((UInt32)(ListMemberSize_FpDesc * nodes.Count)));

            // Write each Fp
            for (int i = 0; i < nodes.Count; i++)
            {
                // XPath positions are 1-based, hence i + 1. The '*' selects all element children
                // of that FpDesc in document order, which is also the order their fields are
                // written.
                string path = string.Format("/ConfigFile/FunctionalProfileDescriptors/FpDesc[{0}]/*", i + 1);
                XmlNodeList innernodes = doc.SelectNodes(path);
                Int32 nFb = 0;
                Int32 nNvDesc = 0;
                Int32 nCpDesc = 0;

                foreach (XmlNode n in innernodes)
                {
                    switch (n.Name)
                    {
                        case ("Name"):
                            {
                                string inner = n.InnerText;

                                // Valid characters a..z, A..Z, 0..9, and _; 
                                // Name max 16 characters; can't start with a digit or a spce;
                                // can't end with a space; 
                                char[] charArray = new char[] { 'n','o','_','f','p','_','n','a','m','e','_','g','i','v','e','n' };

                                // Names are clipped to 16 characters, with a warning, before the
                                // character checks run.
                                int length = inner.Length;
                                // A name is written as its first length characters followed by
                                // zero bytes up to 34 in total. For example, a 5-character name
                                // gets 29 zero bytes and the 16-character placeholder gets 18.
                                if (length > 16)
                                {
                                    // The warning shows the full original text, while only its
                                    // first 16 characters are checked and written.
                                    PG5_Print(PG5_MsgType.WARNING, "FpDesc[{0}]: Name \"{1}\" was truncated to 16 characters.",i,n.InnerText);
                                    length = 16;
                                }
                                if (length == 0)
                                {
                                    PG5_Print(PG5_MsgType.WARNING, "FpDesc[{0}]: Name string is missing. Replaced by {1}", i, charArray);
                                    // An empty name is replaced by the 16-character placeholder
                                    // above.
                                    length = 16;
                                }
                                else 
                                {
                                    // Convert this string to a array of chars
                                    charArray = inner.ToCharArray(0, length);
                                }

                                // Check for invalid characters in string and replace them
                                bool trailing_space = false;
                                // The checks run over the first length characters only, so text
                                // beyond 16 characters is neither checked nor written.
                                for (int k = 0; k < length; k++)
                                {
                                    if(k==0)
                                    {
                                        // Only the first character is checked for a leading space
                                        // or digit.
                                        if (charArray[k] == ' ' || (charArray[k] >= '0' && charArray[k] <= '9'))
                                        {
                                            PG5_Print(PG5_MsgType.WARNING, "FpDesc[{0}]: Name \"{1}\" Must not start with a '{2}' character. Replaced by '_'.", i, n.InnerText, charArray[k]);
                                            charArray[k] = '_';
                                        }
                                    }

                                    // These eight characters are replaced wherever they appear.
                                    // Any other character, including a space inside the name, is
                                    // kept as it is.
                                    if (charArray[k] == '\\' || charArray[k] == '/' || charArray[k] == '[' || charArray[k] == ']'
                                                  || charArray[k] == ':' || charArray[k] == ';' || charArray[k] == ',' || charArray[k] == '.')
                                    {
                                        PG5_Print(PG5_MsgType.WARNING, "FpDesc[{0}]: Name \"{1}\" contains illegal character '{2}'. Replaced by '_'.", i,n.InnerText, charArray[k] );
                                        charArray[k] = '_';
                                    }

                                    // Tracks whether the last checked character was a space. After
                                    // the loop, only a run of trailing spaces is turned into '_'.
                                    if (charArray[k] == ' ')
                                        trailing_space = true;
                                    else
                                        trailing_space = false;

                                }
                                if (trailing_space)
                                {
                                    PG5_Print(PG5_MsgType.WARNING, "FpDesc[{0}]: Name \"{1}\" must not end with a space character. Replaced by '_'.",i,n.InnerText);

                                    // Walks back from the end and stops at the first non-space, so
                                    // spaces inside the name remain. For example, "ab  " becomes
                                    // "ab__".
                                    for (int k = length - 1; k >= 0; k--)
                                    {
                                        if (charArray[k] == ' ')
                                            charArray[k] = '_';
                                        else
                                            break;
                                    }
                                }


                                // Write this string as a array of chars
                                bw.Write(charArray);
                                // and fill remaining space with zeros
                                while (length++ < 34) bw.Write((byte)0);
                            }
                            break;
                        case ("Capability"):
                            {
                                // An empty Capability writes a plain 0, which has the same four
                                // bytes in either byte order.
                                if (n.InnerText.Length > 0)
                                    bw.Write(toBigEndian(Convert.ToUInt32(n.InnerText)));
                                else
                                    bw.Write((UInt32)0);
                            }
                            break;
                        case ("nNvDesc"):
                            {
                                // nNvDesc is converted twice: as Int32 for the instance total and
                                // as UInt16 for the file. Both conversions throw on text that is
                                // not a number, and nothing in this writer catches it.
                                nNvDesc = Convert.ToInt32(n.InnerText);
                                bw.Write(toBigEndian(Convert.ToUInt16(n.InnerText)));
                            }
                            break;
                        case ("nCpDesc"):
                            {
                                nCpDesc = Convert.ToInt32(n.InnerText);
                                bw.Write(toBigEndian(Convert.ToUInt16(n.InnerText)));
                            }
                            break;
                        case ("nFb"):
                            {
                                nFb = Convert.ToInt32(n.InnerText);
                                // Relies on <nNvDesc> and <nCpDesc> appearing before <nFb> within
                                // the FpDesc. If they come later, their zero defaults are used in
                                // these products.
                                NumNv_FpDesc += nNvDesc * nFb;
                                // For example, nNvDesc 3, nCpDesc 2 and nFb 4 add 12 NV instances
                                // and 8 CP instances to the running totals over all FPs.
                                NumCp_FpDesc += nCpDesc * nFb;
                                bw.Write(toBigEndian(Convert.ToUInt16(n.InnerText)));
                            }
                            break;
                        case ("key"):
                            {
                                bw.Write(toBigEndian(Convert.ToUInt16(n.InnerText)));
                            }
                            break;
                        default:
                            {
                            }
                            break;
                    }
                }
            }
        } // end function

        /// <summary>
        /// Writes the NvDesc section to the byte data block.
        /// </summary>
        void write_NvDesc_section(BinaryWriter bw, XmlDocument doc)
        {
            Int32 position = (Int32)bw.BaseStream.Position;
            bw.Seek(FileOffset_oNvDesc, SeekOrigin.Begin);
            bw.Write(toBigEndian(position));
            bw.Seek(0, SeekOrigin.End);     // set back to end position

            // Write NvDesc header
            bw.Write(toBigEndian((ushort)eCF_NvDesc));
            bw.Write(toBigEndian((ushort)HeaderVersionNvDesc));
            XmlNodeList nodes = doc.SelectNodes("/ConfigFile/NetworkVariableDescriptors/NvDesc");
            bw.Write(toBigEndian((UInt32)(ListMemberSize_NvDesc * nodes.Count)));

            // Write each Nv

            string std = "missing";
            string polled = "no";

            for (int i = 0; i < nodes.Count; i++)
            {
                string path = string.Format("/ConfigFile/NetworkVariableDescriptors/NvDesc[{0}]/*", i + 1);
                XmlNodeList innernodes = doc.SelectNodes(path);

                // Flag bits: 0x80 output, 0x40 non-standard type, 0x02 polled. Unknown text only
                // warns and leaves the bit clear.
                byte aFlags = 0;		// direction, out
                // Defaults written when a child is missing: data size 255, and 0xFFFF for the type
                // and table refs.
                byte aDataSize = 255;
                UInt16 aTypeRef = 0xFFFF;
                UInt16 aTableRef = 0xFFFF;

                // Each child is handled in its own try, so a bad value costs only that field. The
                // record is still written afterwards, with defaults for anything that failed.
                foreach (XmlNode n in innernodes)
                {
                    try
                    {
                        switch (n.Name)
                        {
                            case ("id"):
                                {
                                    string inner = n.InnerText;

                                    // The id is clipped to 16 characters and zero-padded to 18
                                    // bytes. For example, a 7-character id writes 7 characters and
                                    // 11 zero bytes.
                                    int length = inner.Length;
                                    if (length > 16) length = 16;
                                    char[] charBuffer = inner.ToCharArray(0, length);
                                    bw.Write(charBuffer);
                                    while (length++ < 18) bw.Write((byte)0);
                                }
                                break;
                            case ("dir"):
                                {
                                    // Comparisons are exact and case-sensitive, so "Output"
                                    // produces the warning and leaves the NV marked as an input.
                                    if (string.Equals(n.InnerText, "output"))
                                    {
                                        aFlags |= (0x80);	// out: set bit
                                    }
                                    else if (!string.Equals(n.InnerText, "input"))
                                    {
                                        PG5_Print(PG5_MsgType.WARNING, "NvDesc[{0}]: <dir> must be either \"input\" or \"output\"", i);
                                    }
                                }
                                break;
                            case ("std"):
                                {
                                    string inner = n.InnerText;
                                    std = inner;
                                    // The comparison is case-sensitive, so "No" gives the warning
                                    // and leaves the NV flagged as standard, with bit 0x40 clear.
                                    if (string.Equals(std, "no"))
                                    {
                                        aFlags |= (0x40);	// nonstd
                                    }
                                    else if (!string.Equals(std, "yes"))
                                    {
                                        PG5_Print(PG5_MsgType.WARNING, "NvDesc[{0}]: <std> must be either \"yes\" or \"no\"", i);
                                    }
                                }
                                break;
                            case ("polled"):
                                {
                                    string inner = n.InnerText;
                                    polled = inner;
                                    if (string.Equals(polled, "yes"))
                                    {
                                        aFlags |= 0x02;
                                    }
                                    else if (!string.Equals(polled, "no"))
                                    {
                                        PG5_Print(PG5_MsgType.WARNING, "NvDesc[{0}]: <polled> must be either \"yes\" or \"no\"", i);
                                    }
                                }
                                break;
                            case ("member"):
                                {
                                    // Values above 255 make Convert.ToByte throw. The catch warns
                                    // and the size keeps its default of 255.
                                    if (n.InnerText.Length > 0)
                                        aDataSize = Convert.ToByte(n.InnerText);
                                    else
                                        PG5_Print(PG5_MsgType.WARNING, "NvDesc[{0}]: <{1}> is missing a value", i, n.Name);
                                }
                                break;
                            case ("type-id"):
                                {
                                    // type-id is an LmType index and is stored as that type's byte
                                    // offset in the LmType section body. An index past the last
                                    // LmType yields 0xFFFF after a warning.
                                    if (n.InnerText.Length > 0)
                                        aTypeRef = get_oLmType_from_iLmType(Convert.ToUInt16(n.InnerText), doc);
                                    else
                                        PG5_Print(PG5_MsgType.WARNING, "NvDesc[{0}]: <{1}> is missing a value", i, n.Name);
                                }
                                break;
                            case ("idx"):
                                {
                                    if (n.InnerText.Length > 0)
                                    {
                                        aTableRef = Convert.ToUInt16(n.InnerText);
                                        // A non-standard NV gets table ref 0. This only takes
                                        // effect if <std> comes before <idx> in the XML, because
                                        // std keeps the previous value until then.
                                        if (string.Equals(std, "no")) aTableRef = 0;
                                    }
                                    else
                                        PG5_Print(PG5_MsgType.WARNING, "NvDesc[{0}]: <{1}> is missing a value", i, n.Name);
                                }
                                break;
                            default:
                                {
                                }
                                // std and polled are declared outside the loop, so their values
                                // carry over from one NvDesc to the next.
                                break;
                        }
                    }
                    catch (Exception e)
                    {
                        PG5_Print(PG5_MsgType.WARNING, "Exception in NvDesc[{0}]: {1}", i, e.Message);
                    }
                }

                // Flags combine as bits. An output, non-standard, polled NV writes 0x80 | 0x40 |
                // 0x02 = 0xC2, while a standard, unpolled input writes 0.
                bw.Write(aFlags);
                bw.Write(aDataSize);
                bw.Write(toBigEndian(aTypeRef));
                bw.Write(toBigEndian(aTableRef));

            }
        } // end function

        /// <summary>
        /// Writes the CpDesc section to the byte data block.
        /// </summary>
        void write_CpDesc_section(BinaryWriter bw, XmlDocument doc)
        {

            Int32 position = (Int32)bw.BaseStream.Position;
            bw.Seek(FileOffset_oCpDesc, SeekOrigin.Begin);
            bw.Write(toBigEndian(position));
            bw.Seek(0, SeekOrigin.End);     // set back to endposition

            // Write CpDesc header
            bw.Write(toBigEndian((ushort)eCF_CpDesc));
            bw.Write(toBigEndian((ushort)HeaderVersionCpDesc));
            XmlNodeList nodes = doc.SelectNodes("/ConfigFile/ConfigurationPropertyDescriptors/CpDesc");
            bw.Write(toBigEndian((UInt32)(ListMemberSize_CpDesc * nodes.Count)));

            // Write each Cp
            for (int i = 0; i < nodes.Count; i++)
            {
                string path = string.Format("/ConfigFile/ConfigurationPropertyDescriptors/CpDesc[{0}]/*", i + 1);
                XmlNodeList innernodes = doc.SelectNodes(path);

                // Defaults used when a child is missing: flags 0, restrictions 0x80, self-document
                // 0, array 0, scope 0xFF, index 0xFFFF and type ref 0.
                byte aFlags = 0x00;
                byte aRestrictions = 0x80;
                UInt16 aSelfDocument = 0;
                UInt16 aDefaultValue = 0;
                byte aScope = 0xFF;
                UInt16 aIndex = 0xFFFF;
                UInt16 aTypeRef = 0x0000; // always NvType
                String sApplies = String.Empty;

                foreach (XmlNode n in innernodes)
                {
                    try
                    {
                        switch (n.Name)
                        {
                            case ("id"):
                                {
                                    string inner = n.InnerText;
                                    // The id text is kept in sApplies only for the warning about
                                    // an unrecognised applies value, so the id appears there only
                                    // if it comes before applies.
                                    sApplies = inner;
                                    int length = inner.Length;
                                    if (length > 16) length = 16;
                                    char[] charBuffer = inner.ToCharArray(0, length);
                                    bw.Write(charBuffer);
                                    while (length++ < 18) bw.Write((byte)0);
                                }
                                break;
                            case ("applies"):
                                {

                                    // Prefixes naming a functional block or object set flag 0x40.
                                    // "nv…" sets 0x00 and looks up the NV index. "dev…"/"node…"
                                    // set 0x80. Anything else falls back to 0x40, with a warning
                                    // unless the text is empty.
                                    if (n.InnerText.StartsWith("SFPT") ||
                                        n.InnerText.StartsWith("UFPT") ||
                                        n.InnerText.StartsWith("fp") || 
                                        n.InnerText.StartsWith("FP") ||
                                        n.InnerText.StartsWith("Fp") ||
                                        n.InnerText.StartsWith("fb") ||
                                        n.InnerText.StartsWith("FB") ||
                                        n.InnerText.StartsWith("Fb") ||
                                        n.InnerText.StartsWith("func") ||
                                        n.InnerText.StartsWith("FUNC") ||
                                        n.InnerText.StartsWith("Func") ||
                                        n.InnerText.StartsWith("obj") ||
                                        n.InnerText.StartsWith("OBJ") ||
                                        n.InnerText.StartsWith("Obj"))
                                    {
                                        aFlags = 0x40;
                                    }
                                    else
                                    {
                                        // Only lowercase "nv" selects an NV. "NV..." or "Nv..."
                                        // falls through to the last branch, which warns and
                                        // assigns the property to the object.
                                        if (n.InnerText.StartsWith("nv"))
                                        {
                                            aFlags = 0x00;
                                            // Passes this CpDesc's index and the applies text. The
                                            // result is the NvDesc index with that id in the FP
                                            // holding this CpDesc, or 0 when it is not found.
                                            aSelfDocument = get_iNvDesc_named_NvName_in_Fb_containing_iCpDesc(i, n.InnerText, doc);
                                        }
                                        else if (n.InnerText.StartsWith("dev") ||
                                                 n.InnerText.StartsWith("DEV") ||
                                                 n.InnerText.StartsWith("Dev") ||
                                                 n.InnerText.StartsWith("node") ||
                                                 n.InnerText.StartsWith("NODE") ||
                                                 n.InnerText.StartsWith("Node"))
                                        {
                                            aFlags = 0x80;
                                        }
                                        else
                                        {
                                            if (n.InnerText.Length > 0)
                                                PG5_Print(PG5_MsgType.WARNING, "CpDesc[{0}]: Applies to '{1}' from '{2}' is invalid. Property assigned to the object.", 
                                                    i, n.InnerText, sApplies);
                                            aFlags = 0x40;
                                        }
                                    }
                                }
                                break;
                            case ("scope"):
                                {
                                    // Convert.ToByte throws above 255, and the catch leaves scope
                                    // at its previous value.
                                    aScope = Convert.ToByte(n.InnerText);
                                    // The value is warned about but still used. It is later
                                    // shifted left by 2 into the flags byte.
                                    if (aScope >= 7)
                                    {
                                        PG5_Print(PG5_MsgType.WARNING, "CpDesc[{0}]: <scope> must be in the range of 0..6", i);
                                    }
                                }
                                break;
                            case ("restrictions"):
                                {
                                    // The longer phrase must be tested first, because it also
                                    // contains "constant".
                                    if (n.InnerText.Contains("device specific, constant"))
                                    {
                                        // Bit 0x80 is kept in every case; 0x04 marks constant and
                                        // 0x20 marks device specific. Other non-empty text leaves
                                        // the previous value, which is 0x80 unless an earlier
                                        // child changed it.
                                        aRestrictions = 0xA4;
                                    }
                                    else if (n.InnerText.Contains("constant"))
                                    {
                                        aRestrictions = 0x84;
                                    }
                                    else if (n.InnerText.Length == 0)	// Not defined (config is read/write!)
                                    {
                                        aRestrictions = 0x80;
                                    }
                                }
                                break;
                            case ("array"):
                                {
                                    // The array count goes into the two bytes after self-document
                                    // in the record. Empty text keeps 0, and non-numeric text is
                                    // caught and warned about.
                                    if (n.InnerText.Length > 0) aDefaultValue = Convert.ToUInt16(n.InnerText);
                                }
                                break;
                            case ("type-id"):
                                {
                                    if (n.InnerText.Length > 0)
                                        aTypeRef = get_oLmType_from_iLmType(Convert.ToUInt16(n.InnerText), doc);
                                    else
                                        PG5_Print(PG5_MsgType.WARNING, "Error in CpDesc[{0}]: <{1}> is missing a value", i, n.Name);
                                }
                                break;
                            case ("idx"):
                                {
                                    if (n.InnerText.Length > 0)
                                        aIndex = Convert.ToUInt16(n.InnerText);
                                    else
                                        PG5_Print(PG5_MsgType.WARNING, "Error in CpDesc[{0}]: <{1}> is missing a value", i, n.Name);
                                }
                                break;
                            default:
                                {
                                }
                                break;
                        }
                    }
                    catch (Exception e)
                    {
                        PG5_Print(PG5_MsgType.WARNING, "Exception in CpDesc[{0}]: {1}", i, e.Message);
                    }
               
                } // end of innernodes cycle

                // Scope is kept only when <idx> is 0. With the default index 0xFFFF, scope becomes
                // 0.
                if (aIndex != 0) aScope = 0;
                // Scope occupies bits 2..4 of the flags byte. Example: scope 3 with applies "dev"
                // gives 0x80 | 0x0C = 0x8C.
                aFlags |= (byte)(aScope << 2);

                bw.Write(aFlags);
                bw.Write(aRestrictions);
                bw.Write(toBigEndian(aSelfDocument));
                bw.Write(toBigEndian(aDefaultValue));
                bw.Write(toBigEndian(aTypeRef));
                bw.Write(toBigEndian(aIndex));

            }
        } // end function

        /// <summary>
        /// Writes the write_LmType section to the byte data block.
        /// </summary>
        void write_LmType_section(BinaryWriter bw, XmlDocument doc)
        {
            Int32 position = (Int32)bw.BaseStream.Position;
            bw.Seek(FileOffset_oLmType, SeekOrigin.Begin);
            bw.Write(toBigEndian(position));
            bw.Seek(0, SeekOrigin.End);     // set back to endposition

            // Write LMType header
            bw.Write(toBigEndian((ushort)eCF_LmType));
            bw.Write(toBigEndian((ushort)HeaderVersionLmType));
            XmlNodeList fbElements = doc.SelectNodes("/ConfigFile/LonMarkTypes/LmType");
            Int32 size = fbElements.Count;

            for (int i = 0; i < fbElements.Count; i++)
            {
                string path = string.Format("/ConfigFile/LonMarkTypes/LmType[{0}]/*", i + 1);
                XmlNodeList elements = doc.SelectNodes(path);
                // Each LmType contributes one count word plus one word per child. Example: two
                // types with 3 and 1 children give 2 + 4 = 6 words, which is 12 bytes.
                size += elements.Count;
            }
            bw.Write(toBigEndian((UInt32)(ListMemberSize_LmType * size)));

            for (int i = 0; i < fbElements.Count; i++)
            {
                try
                {
                    string path = string.Format("/ConfigFile/LonMarkTypes/LmType[{0}]/element-id", i + 1);
                    XmlNodeList fbType = doc.SelectNodes(path);

                    // Only <element-id> children are written. Other children are counted in the
                    // length above but not written.
                    bw.Write(toBigEndian(Convert.ToUInt16(fbType.Count)));
                    foreach (XmlNode member in fbType)
                    {
                        // Each id is converted to UInt16. A failure throws to the catch, which
                        // warns, and the rest of that LmType's ids are not written.
                        bw.Write(toBigEndian(Convert.ToUInt16(member.InnerText)));
                    }
                }
                catch (Exception e)
                {
                    PG5_Print(PG5_MsgType.WARNING, "Exception in LmType[{0}]: {1}", i, e.Message);
                }
            }
        } // end function

        /// <summary>
        /// Writes the write_LmUnion section to the byte data block.
        /// </summary>
        void write_LmUnion_section(BinaryWriter bw, XmlDocument doc)
        {
            Int32 position = (Int32)bw.BaseStream.Position;
            bw.Seek(FileOffset_oLmUnion, SeekOrigin.Begin);
            bw.Write(toBigEndian(position));
            bw.Seek(0, SeekOrigin.End);     // set back to endposition

            // Write LmUnion header
            bw.Write(toBigEndian((ushort)eCF_LmUnion));
            bw.Write(toBigEndian((ushort)HeaderVersionLmUnion));
            XmlNodeList unions = doc.SelectNodes("/ConfigFile/LonMarkUnions/LmUnion");
            Int32 size = unions.Count;

            for (int i = 0; i < unions.Count; i++)
            {
                string path = string.Format("/ConfigFile/LonMarkUnions/LmUnion[{0}]/*", i + 1);
                XmlNodeList elements = doc.SelectNodes(path);
                // Each union contributes one count word plus two words per child. Example: two
                // unions with 2 and 3 children give 2 + 10 = 12 words, which is 24 bytes.
                size += elements.Count * 2;			// count union-id and LmType references
            }
            bw.Write(toBigEndian((UInt32)(ListMemberSize_LmUnion * size)));

            for (int i = 0; i < unions.Count; i++)
            {
                try
                {
                    string path = string.Format("/ConfigFile/LonMarkUnions/LmUnion[{0}]/*", i + 1);
                    XmlNodeList elements = doc.SelectNodes(path);
                    // The count word is the number of all children, including any that are skipped
                    // below because they do not parse as Int16.
                    bw.Write(toBigEndian((UInt16)elements.Count));
                    for (int j = 0; j < elements.Count; j++)
                    {
                        short lmType = -1;

                        // A child whose text is not an Int16 is skipped with a warning, leaving
                        // its 4 bytes out of the section.
                        if (Int16.TryParse(elements[j].InnerText, out lmType))
                        {
                            // The child text is an LmType index, converted here to that type's
                            // byte offset in the LmType section body.
                            UInt16 oLmType = get_oLmType_from_iLmType(lmType, doc);
                            // UnionInterpretation[j + 1] is matched by position among
                            // UnionInterpretation children, while j counts all children. The two
                            // line up when every child is a UnionInterpretation.
                            path = string.Format("/ConfigFile/LonMarkUnions/LmUnion[{0}]/UnionInterpretation[{1}]/@value", i + 1, j + 1);
                            XmlNode interpretation = doc.SelectSingleNode(path);
                            // The interpretation value comes from the @value attribute of the
                            // matching UnionInterpretation. 0 is used if there is none, and a zero
                            // pad byte follows.
                            if (interpretation != null)
                                bw.Write(toBigEndian(Convert.ToByte(interpretation.InnerText)));
                            else
                                bw.Write(toBigEndian((byte)0));
                            bw.Write(toBigEndian((byte)0));
                            // For example, interpretation value 3 and type offset 12 give the four
                            // bytes 03 00 00 0C.
                            bw.Write(toBigEndian(oLmType));
                        }
                        else
                        {
                            PG5_Print(PG5_MsgType.WARNING, "Invalid value in LmUnion[{0}], element[{1}]: {2}", i, j, elements[j].InnerText);
                        }
                    }

                }
                catch (Exception e)
                {
                    PG5_Print(PG5_MsgType.WARNING, "Exception in LmUnion[{0}]: {1}", i, e.Message);
                }
            }
        } // end function

        /// <summary>
        /// Writes one 8-byte record per LmElement. The type byte comes from a scalar's nc-type, a
        /// bitfield's width and sign, or the presence of an enum or union-id child; the scaling
        /// values come from the a, b and c children of scaling.
        /// </summary>
        void write_LmElement_section(BinaryWriter bw, XmlDocument doc)
        {
            Int32 position = (Int32)bw.BaseStream.Position;
            bw.Seek(FileOffset_oLmElement, SeekOrigin.Begin);
            bw.Write(toBigEndian(position));
            bw.Seek(0, SeekOrigin.End);     // set back to endposition

            // Write LmElement header
            bw.Write(toBigEndian((ushort)eCF_LmElement));
            bw.Write(toBigEndian((ushort)HeaderVersionLmElement));
            XmlNodeList elements = doc.SelectNodes("/ConfigFile/LonMarkElements/LmElement");
            bw.Write(toBigEndian((UInt32)(elements.Count * ListMemberSize_LmElement)));

            for (int i = 0; i < elements.Count; i++)
            {
                string path = string.Format("/ConfigFile/LonMarkElements/LmElement[{0}]/*", i + 1);
                XmlNodeList innernodes = doc.SelectNodes(path);

                // Type and array size default to 0, so an element with none of the recognised
                // children is written as eLMDT_invalid with array size 0.
                byte aDataType = (byte)0;
                byte aArraySize = (byte)0;
                Int16 aScalingFactor = (Int16)1;
                Int16 aScalingOffset = (Int16)0;
                // Defaults written for any part the element does not set: factor 1, offset 0, base
                // 0.
                Int16 aScalingBase = (Int16)0;

                // If an element has several type-setting children, the last one read decides the
                // type byte that is written.
                foreach (XmlNode n in innernodes)
                {
                    try
                    {
                        switch (n.Name)
                        {
                            case ("scalar"):
                                {
                                    path = string.Format("/ConfigFile/LonMarkElements/LmElement[{0}]/scalar/*", i + 1);
                                    XmlNodeList e = doc.SelectNodes(path);
                                    foreach (XmlNode m in e)
                                    {
                                        switch (m.Name)
                                        {
                                            case ("nc-type"):
                                                {
                                                    switch (m.InnerText)
                                                    {
                                                        // "short" maps to 8 bits and "long" maps to 16 bits
                                                        // here. The same table is repeated in
                                                        // get_LmDataType_for_iLmElement and must be kept in
                                                        // step with it.
                                                        case ("unsigned short"): aDataType = (byte)CF_LonMarkDataType_t.eLMDT_uint_8bit; break;
                                                        // For example, nc-type "unsigned long" is written as
                                                        // 4 (eLMDT_uint_16bit) and "float" as 7. An unlisted
                                                        // name warns and leaves the type byte unchanged.
                                                        case ("unsigned char"): aDataType = (byte)CF_LonMarkDataType_t.eLMDT_uint_8bit; break;
                                                        case ("signed short"): aDataType = (byte)CF_LonMarkDataType_t.eLMDT_sint_8bit; break;
                                                        case ("signed char"): aDataType = (byte)CF_LonMarkDataType_t.eLMDT_sint_8bit; break;
                                                        case ("unsigned long"): aDataType = (byte)CF_LonMarkDataType_t.eLMDT_uint_16bit; break;
                                                        case ("signed long"): aDataType = (byte)CF_LonMarkDataType_t.eLMDT_sint_16bit; break;
                                                        case ("s32_type"): aDataType = (byte)CF_LonMarkDataType_t.eLMDT_sint_32bit; break;
                                                        case ("unsigned quad"): aDataType = (byte)CF_LonMarkDataType_t.eLMDT_uint_32bit; break;
                                                        case ("float"): aDataType = (byte)CF_LonMarkDataType_t.eLMDT_float_32bit; break;
                                                        case ("double float"): aDataType = (byte)CF_LonMarkDataType_t.eLMDT_float_64bit; break;
                                                        default: PG5_Print(PG5_MsgType.WARNING, "LmElement[{0}]/nc-type: {1} is not a supported data type", i, m.InnerText); break;
                                                    }
                                                }
                                                break;
                                            case ("array-size"):
                                                {
                                                    // array-size must fit in a byte. An element without
                                                    // it is written with array size 0.
                                                    aArraySize = Convert.ToByte(m.InnerText);
                                                }
                                                break;
                                            case ("scaling"):
                                                {
                                                    path = string.Format("/ConfigFile/LonMarkElements/LmElement[{0}]/scalar/scaling/*", i + 1);
                                                    XmlNodeList sc = doc.SelectNodes(path);
                                                    foreach (XmlNode o in sc)
                                                    {
                                                        switch (o.Name)
                                                        {
                                                            // Each of a, b and c sets one Int16 field, and other
                                                            // names are ignored. For example, a 1, b 0, c -1
                                                            // writes factor 1, offset 0 and base -1.
                                                            case ("a"): aScalingFactor = Convert.ToInt16(o.InnerText); break;
                                                            case ("b"): aScalingOffset = Convert.ToInt16(o.InnerText); break;
                                                            case ("c"): aScalingBase = Convert.ToInt16(o.InnerText); break;
                                                            default: break;
                                                        }
                                                    }
                                                }
                                                break;
                                            default: break;
                                        }
                                    }
                                }
                                break;
                            case ("bitfield"):
                                {
                                    path = string.Format("/ConfigFile/LonMarkElements/LmElement[{0}]/bitfield/*", i + 1);
                                    XmlNodeList e = doc.SelectNodes(path);
                                    // Signedness is applied when <width> is read, so <signed> must
                                    // come before <width> to take effect.
                                    bool signed = false;
                                    foreach (XmlNode m in e)
                                    {
                                        switch (m.Name)
                                        {
                                            case ("signed"):
                                                {
                                                    switch (m.InnerText)
                                                    {
                                                        case ("yes"): signed = true; break;
                                                        case ("no"): signed = false; break;
                                                        default:
                                                            {
                                                                PG5_Print(PG5_MsgType.WARNING, "LmElement[{0}]/bitfield/signed: {1} is invalid. It's got to be \"yes\" or \"no\"...", i, m.InnerText);
                                                            }
                                                            break;
                                                    }
                                                }
                                                break;
                                            case ("width"):
                                                {
                                                    switch (m.InnerText)
                                                    {
                                                        // For example, signed "yes" and width 3 write 93.
                                                        // Width 8 uses the 8-bit integer codes instead: 1
                                                        // when signed and 2 when not.
                                                        case ("1"): aDataType = (signed ? (byte)(CF_LonMarkDataType_t.eLMDT_signed_bitfield_1bit) : (byte)(CF_LonMarkDataType_t.eLMDT_bitfield_1bit)); break;
                                                        case ("2"): aDataType = (signed ? (byte)(CF_LonMarkDataType_t.eLMDT_signed_bitfield_2bit) : (byte)(CF_LonMarkDataType_t.eLMDT_bitfield_2bit)); break;
                                                        case ("3"): aDataType = (signed ? (byte)(CF_LonMarkDataType_t.eLMDT_signed_bitfield_3bit) : (byte)(CF_LonMarkDataType_t.eLMDT_bitfield_3bit)); break;
                                                        case ("4"): aDataType = (signed ? (byte)(CF_LonMarkDataType_t.eLMDT_signed_bitfield_4bit) : (byte)(CF_LonMarkDataType_t.eLMDT_bitfield_4bit)); break;
                                                        case ("5"): aDataType = (signed ? (byte)(CF_LonMarkDataType_t.eLMDT_signed_bitfield_5bit) : (byte)(CF_LonMarkDataType_t.eLMDT_bitfield_5bit)); break;
                                                        case ("6"): aDataType = (signed ? (byte)(CF_LonMarkDataType_t.eLMDT_signed_bitfield_6bit) : (byte)(CF_LonMarkDataType_t.eLMDT_bitfield_6bit)); break;
                                                        case ("7"): aDataType = (signed ? (byte)(CF_LonMarkDataType_t.eLMDT_signed_bitfield_7bit) : (byte)(CF_LonMarkDataType_t.eLMDT_bitfield_7bit)); break;
                                                        case ("8"): aDataType = (signed ? (byte)(CF_LonMarkDataType_t.eLMDT_sint_8bit) : (byte)(CF_LonMarkDataType_t.eLMDT_uint_8bit)); break;
                                                        default:
                                                            {
                                                                PG5_Print(PG5_MsgType.WARNING, "LmElement[{0}]/bitfield/width {1} is too much. maximum is 8.", i, m.InnerText);
                                                            }
                                                            break;
                                                    }
                                                }
                                                break;
                                            case ("array-size"):
                                                {
                                                    aArraySize = Convert.ToByte(m.InnerText);
                                                }
                                                break;
                                            case ("scaling"):
                                                {
                                                    path = string.Format("/ConfigFile/LonMarkElements/LmElement[{0}]/bitfield/scaling/*", i + 1);
                                                    XmlNodeList sc = doc.SelectNodes(path);
                                                    foreach (XmlNode o in sc)
                                                    {
                                                        switch (o.Name)
                                                        {
                                                            case ("a"): aScalingFactor = Convert.ToInt16(o.InnerText); break;
                                                            case ("b"): aScalingOffset = Convert.ToInt16(o.InnerText); break;
                                                            case ("c"): aScalingBase = Convert.ToInt16(o.InnerText); break;
                                                            default: break;
                                                        }
                                                    }
                                                }
                                                break;
                                            default:
                                                break;
                                        }
                                    }
                                }
                                break;
                            case ("enum"):
                                {
                                    // Enum elements reset array size and scaling to their
                                    // defaults, even if other children set them earlier.
                                    aDataType = (byte)CF_LonMarkDataType_t.eLMDT_enum;
                                    aArraySize = 0;
                                    aScalingFactor = 1;
                                    aScalingOffset = 0;
                                    aScalingBase = 0;
                                }
                                break;
                            case ("union-id"):
                                {
                                    // union_id is a 0-based index into the LonMarkUnions list.
                                    int union_id = Convert.ToInt32(n.InnerText);
                                    XmlNodeList unions = doc.SelectNodes("/ConfigFile/LonMarkUnions/LmUnion");

                                    if (union_id >= elements.Count)
                                    {
                                        PG5_Print(PG5_MsgType.ERROR, " Invalid LmUnion union reference in LmElement[{0}]/union-id", i);
                                    }
                                    else
                                    {
                                        // For a union, the scaling factor field holds the byte
                                        // offset of the union inside the LmUnion section body.
                                        // Each earlier union uses 1 + 2*children words. Example:
                                        // unions with 2 and 3 children, union_id 2: 2 + 4 + 6 = 12
                                        // words, giving 24 bytes.
                                        int elemRef = union_id, l1;
                                        for (l1 = 0; l1 < union_id; l1++)
                                        {
                                            path = string.Format("/ConfigFile/LonMarkUnions/LmUnion[{0}]/*", l1 + 1);
                                            XmlNodeList interpretations = doc.SelectNodes(path);
                                            elemRef += (interpretations.Count * 2);
                                        }
                                        aScalingFactor = (Int16)(elemRef * 2);
                                    }
                                    // The union type is set even when the reference was rejected
                                    // above. That record still says union, with the factor it
                                    // already had, 1 by default.
                                    aDataType = (byte)CF_LonMarkDataType_t.eLMDT_union;
                                    aArraySize = 0;
                                }
                                break;
                            default:
                                {
                                }
                                break;
                        }
                    }
                    catch (Exception e)
                    {
                        PG5_Print(PG5_MsgType.WARNING, "Exception in LmElement[{0}]: {1}", i, e.Message);
                    }
                    
                }
                bw.Write(aDataType);
                bw.Write(aArraySize);
                bw.Write(toBigEndian(aScalingFactor));
                bw.Write(toBigEndian(aScalingOffset));
                bw.Write(toBigEndian(aScalingBase));
            }
        } // end function

        /// <summary>
        /// Writes the NV table map: one big-endian UInt16 per nv-table-index entry, taken either
        /// from an index child or from the entry's own text.
        /// </summary>
        void write_NvTableMap_section(BinaryWriter bw, XmlDocument doc)
        {
            Int32 position = (Int32)bw.BaseStream.Position;
            bw.Seek(FileOffset_oNvTableMap, SeekOrigin.Begin);
            bw.Write(toBigEndian(position));
            bw.Seek(0, SeekOrigin.End);     // set back to endposition

            // Write NvTableMap header
            bw.Write(toBigEndian((ushort)eCF_NvTableMap));
            bw.Write(toBigEndian((ushort)HeaderVersionNvTableMap));
            XmlNodeList nodes = doc.SelectNodes("/ConfigFile/NetworkVariableTableMap/nv-table-index");
            bw.Write(toBigEndian((UInt32)(ListMemberSize_NvTableMap * nodes.Count)));
            // NumNv_Table is set here and read later by do_some_debug_checks.
            NumNv_Table = nodes.Count;

            for (int i = 0; i < nodes.Count; i++)
            {
                string path = string.Format("/ConfigFile/NetworkVariableTableMap/nv-table-index[{0}]/*", i + 1);
                XmlNodeList innernodes = doc.SelectNodes(path);
                foreach (XmlNode n in innernodes)
                {
                    try
                    {
                        switch (n.Name)
                        {
                            // Each index child writes one word. An entry holding several index
                            // children therefore writes several words, while the length counts
                            // only one per entry.
                            case ("index"):
                                {
                                    bw.Write(toBigEndian(Convert.ToUInt16(n.InnerText)));
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    catch (Exception e)
                    {
                        PG5_Print(PG5_MsgType.WARNING, "Exception in nv-table-index[{0}]: {1}", i, e.Message);
                    }
                }
                // An entry may give its value as an <index> child or as its own text.
                if (innernodes.Count == 0)
                {
                    // The text of an entry without element children is its own value. For example,
                    // an entry whose text is 7 writes 00 07.
                    try
                    {
                        bw.Write(toBigEndian(Convert.ToUInt16(nodes[i].InnerText)));
                    }
                    catch (Exception e)
                    {
                        PG5_Print(PG5_MsgType.WARNING, "Exception2 in nv-table-index[{0}]: {1}", i, e.Message);
                    }
                }
            }
        } // end function

        /// <summary>
        /// Writes one 12-byte record per NvMapping. Each record joins the NV side (index, element,
        /// array start and count) with a controller address from a symbol or a hex pointer, and the
        /// element and array range are checked against the LonMark type tables.
        /// </summary>
        void write_NvMapping_section(BinaryWriter bw, XmlDocument doc)
        {
            Int32 position = (Int32)bw.BaseStream.Position;
            bw.Seek(FileOffset_oNvMapping, SeekOrigin.Begin);
            bw.Write(toBigEndian(position));
            bw.Seek(0, SeekOrigin.End);     // set back to endposition

            // Write NvMapping header
            bw.Write(toBigEndian((ushort)eCF_NvMapping));
            bw.Write(toBigEndian((ushort)HeaderVersionNvMapping));
            XmlNodeList nodes = doc.SelectNodes("/ConfigFile/NetworkVariablePcdMappings/NvMapping");
            bw.Write(toBigEndian((UInt32)(ListMemberSize_NvMapping * nodes.Count)));

            // used[] has one slot per NV instance from the FpDesc totals. An Index at or beyond
            // that total throws inside the try and is warned about.
            bool[] used = new bool[NumNv_FpDesc];
            uint u = 0;
            foreach (bool b in used) used[u++] = false;
            // lastIndex and lastElement carry over between entries. A new Index starts a fresh
            // ascending ElementIndex run.
            ushort lastIndex = 0xFFFF;
            short lastElement = -1;

            for (int i = 0; i < nodes.Count; i++)
            {
                UInt16 Nv_Index;
                UInt16 Nv_Element;
                byte Nv_ArrayIndex;
                byte Nv_ElementCount;
                byte Nv_DataType;
                sbyte Nv_Scaling;
                UInt32 Nv_MediaIndex;

                // Per-entry defaults: 0xFFFF for Index and Element means not given, ElementCount
                // 1, DataType 0xFF, Scaling 0 and media pointer 0.
                Nv_Index = 0xFFFF;
                Nv_Element = 0xFFFF;
                Nv_ArrayIndex = 0;
                Nv_ElementCount = 1;
                Nv_DataType = 0xFF;
                Nv_Scaling = 0;
                Nv_MediaIndex = 0;

                string path = string.Format("/ConfigFile/NetworkVariablePcdMappings/NvMapping[{0}]/*", i + 1);
                XmlNodeList innernodes = doc.SelectNodes(path);
                foreach (XmlNode n in innernodes)
                {
                    try
                    {
                        switch (n.Name)
                        {
                            case ("NvPart"):
                                {
                                    path = string.Format("/ConfigFile/NetworkVariablePcdMappings/NvMapping[{0}]/NvPart/*", i + 1);
                                    XmlNodeList part = doc.SelectNodes(path);
                                    foreach (XmlNode m in part)
                                    {
                                        switch (m.Name)
                                        {
                                            case ("Index"):
                                                {
                                                    if (m.InnerText.Length > 0)
                                                    {
                                                        Nv_Index = Convert.ToUInt16(m.InnerText);
                                                        if (Nv_Index < SPECIAL_NV_INDEX_START)
                                                        {
                                                            // For example, Index 3 followed by Index 5 marks
                                                            // used[3] and used[5]. An entry that returns to
                                                            // Index 3 finds used[3] already set and ends the
                                                            // section.
                                                            if (Nv_Index != lastIndex)
                                                            {
                                                                lastIndex = Nv_Index;
                                                                lastElement = -1;
                                                                // Seeing an Index again after another Index came
                                                                // between them is an error. The return stops the
                                                                // section, so no further entries are written.
                                                                if (used[Nv_Index] == false)
                                                                {
                                                                    used[Nv_Index] = true;
                                                                }
                                                                else
                                                                {
                                                                    PG5_Print(PG5_MsgType.ERROR, "In NvMapping[{0}] All <NvMapping> entries with the "
                                                                                               + "same <Index> in <NvPart> must be declared contiguously!",
                                                                                                i);
                                                                    return;
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // Special indexes are not tracked in used[]. Only
                                                            // the ElementIndex run is reset.
                                                            lastElement = -1;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        PG5_Print(PG5_MsgType.WARNING, "NvMapping[{0}]/{1} is missing a value", i, m.Name);
                                                    }
                                                }
                                                break;
                                            case ("ElementIndex"):
                                                {
                                                    if (m.InnerText.Length > 0)
                                                    {
                                                        // For example, Index 4 with ElementIndex 0, 2, 3
                                                        // across three entries passes, while 0, 2, 2 stops
                                                        // at the third entry.
                                                        Nv_Element = Convert.ToUInt16(m.InnerText);
                                                        // ElementIndex values must rise strictly within a
                                                        // run of the same Index. A repeat or a decrease ends
                                                        // the section here.
                                                        if (Nv_Element <= lastElement)
                                                        {
                                                            PG5_Print(PG5_MsgType.ERROR, "In NvMapping[{0}] <ElementIndex> must be in strictly ascending order for a given <Index>!",
                                                                                        i);
                                                            return;
                                                        }
                                                        else
                                                        {
                                                            lastElement = (Int16)Nv_Element;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        PG5_Print(PG5_MsgType.WARNING, "NvMapping[{0}]/{1} is missing a value", i, m.Name);
                                                    }
                                                }
                                                break;
                                            case ("ArrayIndex"):
                                                {
                                                    if (m.InnerText.Length > 0)
                                                    {
                                                        Nv_ArrayIndex = Convert.ToByte(m.InnerText);
                                                    }
                                                    else
                                                    {
                                                        PG5_Print(PG5_MsgType.WARNING, "NvMapping[{0}]/{1} is missing a value", i, m.Name);
                                                    }
                                                }
                                                break;
                                            case ("ElementCount"):
                                                {
                                                    if (m.InnerText.Length > 0)
                                                    {
                                                        Nv_ElementCount = Convert.ToByte(m.InnerText);
                                                    }
                                                    else
                                                    {
                                                        PG5_Print(PG5_MsgType.WARNING, "NvMapping[{0}]/{1} is missing a value", i, m.Name);
                                                    }
                                                }
                                                break;
                                            default:
                                                break;
                                        }
                                    }
                                }
                                break;
                            case ("PcdPart"):
                                {
                                    path = string.Format("/ConfigFile/NetworkVariablePcdMappings/NvMapping[{0}]/PcdPart/*", i + 1);
                                    XmlNodeList part = doc.SelectNodes(path);
                                    foreach (XmlNode m in part)
                                    {
                                        bool hasSymbol = false;
                                        switch (m.Name)
                                        {
                                            case ("Symbol"):
                                                {
                                                    // An empty Symbol is ignored, so a PcdMediaPointer
                                                    // in the same PcdPart can still supply the address.
                                                    if (m.InnerText.Length == 0) break;
                                                    hasSymbol = true;
                                                    // The lookup uses the symbol text exactly, so case
                                                    // and spelling must match what pg5_read_symbols
                                                    // stored.
                                                    if (mediaPtr.ContainsKey(m.InnerText))
                                                    {
                                                        // Media pointers from symbols are already full
                                                        // addresses. See pg5_read_symbols.
                                                        Nv_MediaIndex = (UInt32)mediaPtr[m.InnerText];
                                                        PG5_Print(PG5_MsgType.INFO, "NvMapping[{0}]/{1}: \"{2}\" has MediaPtr {3:X} iElement: {4}", 
                                                                                     i, m.Name, m.InnerText, Nv_MediaIndex, Nv_Element);
                                                    } else
                                                    {
                                                        PG5_Print(PG5_MsgType.WARNING, "NvMapping[{0}]/{1}: \"{2}\" doesn't exist in {3}", i, m.Name, m.InnerText, sPcdFile);
                                                    }
                                                }
                                                break;
                                            case ("PcdScaling"):
                                                {
                                                    if (m.InnerText.Length > 0)
                                                    {
                                                        // PcdScaling is signed and must lie in -128..127.
                                                        // Anything else throws, is caught and warned about,
                                                        // and leaves the scaling at 0.
                                                        Nv_Scaling = Convert.ToSByte(m.InnerText);
                                                    }
                                                    else
                                                    {
                                                        PG5_Print(PG5_MsgType.WARNING, "NvMapping[{0}]/{1} is missing a value", i, m.Name);
                                                    }
                                                }
                                                break;
                                            case ("PcdDataType"):
                                                {
                                                    if (hasSymbol)
                                                    {
                                                        PG5_Print(PG5_MsgType.WARNING, "NvMapping[{0}]/PcdPart: define either <symbol> or <PcdDataType> and <PcdMediaPointer>", i);
                                                        break;
                                                    }
                                                    switch (m.InnerText)
                                                    {
                                                        // The text must be the enum member name itself. For
                                                        // example, "ePCD_float32" writes 3.
                                                        case ("ePCD_Flag"): Nv_DataType = (byte)CF_PCD_DataType_t.ePCD_Flag; break;
                                                        case ("ePCD_sint32"): Nv_DataType = (byte)CF_PCD_DataType_t.ePCD_sint32; break;
                                                        case ("ePCD_float32"): Nv_DataType = (byte)CF_PCD_DataType_t.ePCD_float32; break;
                                                        case ("ePCD_float64"): Nv_DataType = (byte)CF_PCD_DataType_t.ePCD_float64; break;
                                                        case ("ePCD_uint8"): Nv_DataType = (byte)CF_PCD_DataType_t.ePCD_uint8; break;
                                                        default: PG5_Print(PG5_MsgType.WARNING, "NvMapping[{0}]/PcdPart: unknown <PcdDataType>", i); break;
                                                    }
                                                }
                                                break;
                                            case ("PcdMediaPointer"):
                                                {
                                                    if (hasSymbol)
                                                    {
                                                        PG5_Print(PG5_MsgType.WARNING, "NvMapping[{0}]/PcdPart: define either <symbol> or <PcdDataType> and <PcdMediaPointer>", i);
                                                        break;
                                                    }
                                                    try
                                                    {
                                                        // A direct media pointer is hex text, for example
                                                        // "4000028".
                                                        Nv_MediaIndex = UInt32.Parse(m.InnerText, System.Globalization.NumberStyles.HexNumber);
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        PG5_Print(PG5_MsgType.WARNING, "NvMapping[{0}]/{1} converting {2} to hex throws an exception:",
                                                                                        i, m.Name, e.Message);
                                                    }
                                                }
                                                break;
                                            default:
                                                break;
                                        }
                                    }
                                }
                                break;
                            default:
                                {
                                }
                                break;
                        }
                    }
                    catch (Exception e)
                    {
                        PG5_Print(PG5_MsgType.WARNING, "Exception in NvMapping[{0}]: {1}", i, e.Message);
                    }
                }
                // An ElementCount of 0 is treated as 1.
                if (Nv_ElementCount == 0) Nv_ElementCount = 1;
                // A media pointer of 0 is used as the "not set" value. The record is still
                // written.
                if (Nv_MediaIndex == 0)
                {
                    PG5_Print(PG5_MsgType.ERROR, "NvMapping[{0}] has insufficient PCD information", i);
                }
                if (Nv_Index < SPECIAL_NV_INDEX_START)
                {
                    // Without an ElementIndex the array checks are skipped, but the record is
                    // still written with 0xFFFF in the Element field.
                    if (Nv_Element == 0xFFFF)
                    {
                        PG5_Print(PG5_MsgType.ERROR, "NvMapping[{0}]/ElementIndex is missing a value", i);
                    } 
                    else
                    {
                        // A negative size means the element could not be resolved. continue leaves
                        // this record out of the section.
                        Int32 nElements = get_ArraySize_for_iNv(Nv_Index, Nv_Element, doc);
                        if(nElements < 0)
                        {
                            PG5_Print(PG5_MsgType.ERROR, "In NvMapping[{0}]", i);
                            continue;
                        }
                        // get_ArraySize_for_iNv reports anything above 255 as -1, which skipped
                        // the record just above, so the byte cast keeps the value.
                        byte elementCount = (byte)nElements;
                        // ArrayIndex is 0-based. With size 4 the values 0..3 pass, and 4 is
                        // reported and reset to 0.
                        if (Nv_ArrayIndex >= elementCount)
                        {
                            PG5_Print(PG5_MsgType.ERROR, "NvMapping[{0}] ElementIndex is out of range", i);
                            Nv_ArrayIndex = 0;
                        }
                        // Multi-element mapping needs the element to be declared as an array.
                        // ElementCount 1, including a 0 already turned into 1, skips all the
                        // checks below.
                        if (Nv_ElementCount > 1)
                        {
                            if (elementCount <= 1)
                            {
                                PG5_Print(PG5_MsgType.ERROR, "NvMapping[{0}] is only supported for elements which are " 
                                                             + "declared as arrays. Only one element is mapped.", i);
                                Nv_ElementCount = 1;
                            }
                            // Clamps the run so it ends at the array's end. Example: array size
                            // 10, ArrayIndex 8, ElementCount 5 gives 2 elements mapped.
                            if (elementCount < (Nv_ArrayIndex + Nv_ElementCount))
                            {
                                Nv_ElementCount = (byte)(elementCount - Nv_ArrayIndex);
                                if (Nv_ElementCount == 1)
                                {
                                    PG5_Print(PG5_MsgType.ERROR, "NvMapping[{0}] array mapping out of range. Only 1 element is mapped", i);
                                }
                                else
                                {
                                    PG5_Print(PG5_MsgType.ERROR, "NvMapping[{0}] array mapping out of range. Only {1} elements are mapped", i, Nv_ElementCount);
                                }
                            }
                            CF_LonMarkDataType_t type = get_LmDataType_for_iNv(Nv_Index, Nv_Element, doc);
                            string datatypestr = get_String_for_LonMarkDataType(type);
                            // Multi-element mapping is accepted only for whole-byte scalars, enums
                            // and 1-bit bitfields. The other types are reported but the record is
                            // still written.
                            switch (type)
                            {
                                case (CF_LonMarkDataType_t.eLMDT_sint_8bit):
                                case (CF_LonMarkDataType_t.eLMDT_uint_8bit):
                                case (CF_LonMarkDataType_t.eLMDT_sint_16bit):
                                case (CF_LonMarkDataType_t.eLMDT_uint_16bit):
                                case (CF_LonMarkDataType_t.eLMDT_sint_32bit):
                                case (CF_LonMarkDataType_t.eLMDT_uint_32bit):
                                case (CF_LonMarkDataType_t.eLMDT_float_32bit):
                                case (CF_LonMarkDataType_t.eLMDT_float_64bit):
                                case (CF_LonMarkDataType_t.eLMDT_enum):
                                case (CF_LonMarkDataType_t.eLMDT_bitfield_1bit):
                                    break;
                                case (CF_LonMarkDataType_t.eLMDT_union):
                                case (CF_LonMarkDataType_t.eLMDT_bitfield_2bit):
                                case (CF_LonMarkDataType_t.eLMDT_bitfield_3bit):
                                case (CF_LonMarkDataType_t.eLMDT_bitfield_4bit):
                                case (CF_LonMarkDataType_t.eLMDT_bitfield_5bit):
                                case (CF_LonMarkDataType_t.eLMDT_bitfield_6bit):
                                case (CF_LonMarkDataType_t.eLMDT_bitfield_7bit):
                                case (CF_LonMarkDataType_t.eLMDT_signed_bitfield_1bit):
                                case (CF_LonMarkDataType_t.eLMDT_signed_bitfield_2bit):
                                case (CF_LonMarkDataType_t.eLMDT_signed_bitfield_3bit):
                                case (CF_LonMarkDataType_t.eLMDT_signed_bitfield_4bit):
                                case (CF_LonMarkDataType_t.eLMDT_signed_bitfield_5bit):
                                case (CF_LonMarkDataType_t.eLMDT_signed_bitfield_6bit):
                                case (CF_LonMarkDataType_t.eLMDT_signed_bitfield_7bit):
                                    {
                                        PG5_Print(PG5_MsgType.ERROR, "NvMapping[{0}] array mapping is not supported for {1}", i, datatypestr);
                                    }
                                    break;
                                case (CF_LonMarkDataType_t.eLMDT_invalid):
                                default:
                                    {
                                        PG5_Print(PG5_MsgType.ERROR, "NvMapping[{0}] has invalid type", i);
                                    }
                                    break;
                            }
                            // This INFO line follows the type check whatever its outcome, so it
                            // gives the type name even for rejected types.
                            PG5_Print(PG5_MsgType.INFO, "NvMapping[{0}] has type {1}", i, datatypestr);
                        }
                    }
                }
                else
                {	                            // special indexes of Nv
                    // Only these three special indexes are named. Other values from 0xFF00 to
                    // 0xFFFC are written without any message.
                    switch (Nv_Index)
                    {
                        case (SPECIAL_NV_INDEX_ServiceLed):
                            PG5_Print(PG5_MsgType.INFO, "Mapping ServiceLed on PcdMediaPtr 0x{0:X}", Nv_MediaIndex);
                            break;
                        case (SPECIAL_NV_INDEX_ServicePin):
                            PG5_Print(PG5_MsgType.INFO, "Mapping ServicePin on PcdMediaPtr 0x{0:X}", Nv_MediaIndex);
                            break;
                        case (SPECIAL_NV_INDEX_WinkActive):
                            PG5_Print(PG5_MsgType.INFO, "Mapping WinkActive on PcdMediaPtr 0x{0:X}", Nv_MediaIndex);
                            break;
                    }
                }
                // Fields are written in the order of the 12-byte record.
                bw.Write(toBigEndian(Nv_Index));
                bw.Write(toBigEndian(Nv_Element));
                bw.Write(toBigEndian(Nv_ArrayIndex));
                bw.Write(toBigEndian(Nv_ElementCount));
                bw.Write(toBigEndian(Nv_DataType));
                bw.Write(toBigEndian(Nv_Scaling));
                // Example record: Index 2, Element 1, ArrayIndex 0, ElementCount 1, DataType 0xFF,
                // Scaling 0 and pointer 0x04000028 give 00 02 00 01 00 01 FF 00 04 00 00 28.
                bw.Write(toBigEndian(Nv_MediaIndex));
            }
        } // end function

        /// <summary>
        /// Writes one 12-byte record per CpMapping. It follows the same steps as
        /// write_NvMapping_section but resolves elements through the CP instance tables.
        /// </summary>
        void write_CpMapping_section(BinaryWriter bw, XmlDocument doc)
        {
            Int32 position = (Int32)bw.BaseStream.Position;
            bw.Seek(FileOffset_oCpMapping, SeekOrigin.Begin);
            bw.Write(toBigEndian(position));
            bw.Seek(0, SeekOrigin.End);     // set back to endposition

            // Write CpMapping header
            bw.Write(toBigEndian((ushort)eCF_CpMapping));
            bw.Write(toBigEndian((ushort)HeaderVersionCpMapping));
            XmlNodeList nodes = doc.SelectNodes("/ConfigFile/ConfigurationPropertyPcdMappings/CpMapping");
            bw.Write(toBigEndian((UInt32)(ListMemberSize_CpMapping * nodes.Count)));

            // Same rules as NvMapping, except that there are no special indexes: every Index is
            // checked against used[].
            bool[] used = new bool[NumCp_FpDesc];
            uint u = 0;
            foreach (bool b in used) used[u++] = false;
            ushort lastIndex = 0xFFFF;
            short lastElement = -1;

            for (int i = 0; i < nodes.Count; i++)
            {
                UInt16 Cp_Index;
                UInt16 Cp_Element;
                byte Cp_ArrayIndex;
                byte Cp_ElementCount;
                byte Cp_DataType;
                sbyte Cp_Scaling;
                UInt32 Cp_MediaIndex;

                Cp_Index = 0xFFFF;
                Cp_Element = 0xFFFF;
                Cp_ArrayIndex = 0;
                Cp_ElementCount = 1;
                Cp_DataType = 0xFF;
                Cp_Scaling = 0;
                Cp_MediaIndex = 0;

                string path = string.Format("/ConfigFile/ConfigurationPropertyPcdMappings/CpMapping[{0}]/*", i + 1);
                XmlNodeList innernodes = doc.SelectNodes(path);
                foreach (XmlNode n in innernodes)
                {
                    try
                    {
                        switch (n.Name)
                        {
                            case ("CpPart"):
                                {
                                    path = string.Format("/ConfigFile/ConfigurationPropertyPcdMappings/CpMapping[{0}]/CpPart/*", i + 1);
                                    XmlNodeList part = doc.SelectNodes(path);
                                    foreach (XmlNode m in part)
                                    {
                                        switch (m.Name)
                                        {
                                            case ("Index"):
                                                {
                                                    if (m.InnerText.Length > 0)
                                                    {
                                                        Cp_Index = Convert.ToUInt16(m.InnerText);
                                                        if (Cp_Index != lastIndex)
                                                        {
                                                            lastIndex = Cp_Index;
                                                            lastElement = -1;
                                                            // An Index at or beyond NumCp_FpDesc indexes past
                                                            // used[] and throws. The outer catch warns for this
                                                            // child, and processing goes on with the next one.
                                                            if (used[Cp_Index] == false)
                                                            {
                                                                used[Cp_Index] = true;
                                                            }
                                                            else
                                                            {
                                                                PG5_Print(PG5_MsgType.ERROR, "In CpMapping[{0}] All <CpMapping> entries with the " +
                                                                                           "same <Index> in <CpPart> must be declared contiguously!",
                                                                                            i);
                                                                return;
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        PG5_Print(PG5_MsgType.WARNING, "CpMapping[{0}]/{1} is missing a value", i, m.Name);
                                                    }
                                                }
                                                break;
                                            case ("ElementIndex"):
                                                {
                                                    if (m.InnerText.Length > 0)
                                                    {
                                                        Cp_Element = Convert.ToUInt16(m.InnerText);
                                                        if (Cp_Element <= lastElement)
                                                        {
                                                            PG5_Print(PG5_MsgType.ERROR, "In CpMapping[{0}] <ElementIndex> must be in strictly ascending order for a given <Index>!",
                                                                                        i);
                                                            return;
                                                        }
                                                        else
                                                        {
                                                            lastElement = (Int16)Cp_Element;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        PG5_Print(PG5_MsgType.WARNING, "CpMapping[{0}]/{1} is missing a value", i, m.Name);
                                                    }
                                                }
                                                break;
                                            case ("ArrayIndex"):
                                                {
                                                    if (m.InnerText.Length > 0)
                                                    {
                                                        Cp_ArrayIndex = Convert.ToByte(m.InnerText);
                                                    }
                                                    else
                                                    {
                                                        PG5_Print(PG5_MsgType.WARNING, "CpMapping[{0}]/{1} is missing a value", i, m.Name);
                                                    }
                                                }
                                                break;
                                            case ("ElementCount"):
                                                {
                                                    if (m.InnerText.Length > 0)
                                                    {
                                                        Cp_ElementCount = Convert.ToByte(m.InnerText);
                                                    }
                                                    else
                                                    {
                                                        PG5_Print(PG5_MsgType.WARNING, "CpMapping[{0}]/{1} is missing a value", i, m.Name);
                                                    }
                                                }
                                                break;
                                            default:
                                                break;
                                        }
                                    }
                                }
                                break;
                            case ("PcdPart"):
                                {
                                    path = string.Format("/ConfigFile/ConfigurationPropertyPcdMappings/CpMapping[{0}]/PcdPart/*", i + 1);
                                    XmlNodeList part = doc.SelectNodes(path);
                                    foreach (XmlNode m in part)
                                    {
                                        bool hasSymbol = false;
                                        switch (m.Name)
                                        {
                                            case ("Symbol"):
                                                {
                                                    if (m.InnerText.Length == 0) break;
                                                    hasSymbol = true;
                                                    if (mediaPtr.ContainsKey(m.InnerText))
                                                    {
                                                        Cp_MediaIndex = (UInt32)mediaPtr[m.InnerText];
                                                        PG5_Print(PG5_MsgType.INFO, "CpMapping[{0}]/{1}: \"{2}\" has MediaPtr {3:X}",
                                                                                     i, m.Name, m.InnerText, Cp_MediaIndex);
                                                    }
                                                    else
                                                    {
                                                        PG5_Print(PG5_MsgType.WARNING, "CpMapping[{0}]/{1}: \"{2}\" doesn't exist in {3}",
                                                                                        i, m.Name, m.InnerText, sPcdFile);
                                                    }
                                                }
                                                break;
                                            case ("PcdScaling"):
                                                {
                                                    if (m.InnerText.Length > 0)
                                                    {
                                                        Cp_Scaling = Convert.ToSByte(m.InnerText);
                                                    }
                                                    else
                                                    {
                                                        PG5_Print(PG5_MsgType.WARNING, "CpMapping[{0}]/{1} is missing a value", i, m.Name);
                                                    }
                                                }
                                                break;
                                            case ("PcdDataType"):
                                                {
                                                    if (hasSymbol)
                                                    {
                                                        PG5_Print(PG5_MsgType.WARNING, "CpMapping[{0}]/PcdPart: define either <symbol> or <PcdDataType> and <PcdMediaPointer>", i);
                                                        break;
                                                    }
                                                    switch (m.InnerText)
                                                    {
                                                        case ("ePCD_Flag"): Cp_DataType = (byte)CF_PCD_DataType_t.ePCD_Flag; break;
                                                        case ("ePCD_sint32"): Cp_DataType = (byte)CF_PCD_DataType_t.ePCD_sint32; break;
                                                        case ("ePCD_float32"): Cp_DataType = (byte)CF_PCD_DataType_t.ePCD_float32; break;
                                                        case ("ePCD_float64"): Cp_DataType = (byte)CF_PCD_DataType_t.ePCD_float64; break;
                                                        case ("ePCD_uint8"): Cp_DataType = (byte)CF_PCD_DataType_t.ePCD_uint8; break;
                                                        default: PG5_Print(PG5_MsgType.WARNING, "CpMapping[{0}]/PcdPart: unknown <PcdDataType>", i); break;
                                                    }
                                                }
                                                break;
                                            case ("PcdMediaPointer"):
                                                {
                                                    if (hasSymbol)
                                                    {
                                                        PG5_Print(PG5_MsgType.WARNING, "CpMapping[{0}]/PcdPart: define either <symbol> or <PcdDataType> and <PcdMediaPointer>", i);
                                                        break;
                                                    }
                                                    try
                                                    {
                                                        Cp_MediaIndex = UInt32.Parse(m.InnerText, System.Globalization.NumberStyles.HexNumber);
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        PG5_Print(PG5_MsgType.WARNING, "CpMapping[{0}]/{1} converting {2} to hex throws an exception:",
                                                                                        i, m.Name, e.Message);
                                                    }
                                                }
                                                break;
                                            default:
                                                break;
                                        }
                                    }
                                }
                                break;
                            default:
                                {
                                }
                                break;
                        }
                    }
                    catch (Exception e)
                    {
                        PG5_Print(PG5_MsgType.WARNING, "Exception in CpMapping[{0}]: {1}", i, e.Message);
                    }
                }
                if (Cp_ElementCount == 0) Cp_ElementCount = 1;
                // A missing ElementIndex is reported, but the array checks below still run with
                // 0xFFFF. get_ArraySize_for_iCp cannot resolve that value and answers with 1.
                if (Cp_Element == 0xFFFF)
                {
                    PG5_Print(PG5_MsgType.ERROR, "CpMapping[{0}]/ElementIndex is missing", i);
                }
                if (Cp_MediaIndex == 0)
                {
                    PG5_Print(PG5_MsgType.ERROR, "CpMapping[{0}] has insufficient PCD information", i);
                }
                
                // get_ArraySize_for_iCp returns 1 on any lookup failure, so a failed lookup acts
                // like a scalar.
                byte elementCount = get_ArraySize_for_iCp(Cp_Index, Cp_Element, doc, i);
                // ArrayIndex is 0-based as in NvMapping. It must be below the resolved array size,
                // or it is reported and reset to 0.
                if (Cp_ArrayIndex >= elementCount)
                {
                    PG5_Print(PG5_MsgType.ERROR, "CpMapping[{0}] ElementIndex is out of range", i);
                    Cp_ArrayIndex = 0;
                }
                if (Cp_ElementCount > 1)
                {
                    if (elementCount <= 1)
                    {
                        PG5_Print(PG5_MsgType.ERROR, "CpMapping[{0}] is only supported for elements which are " +
                                                        "declared as arrays. Only one element is mapped.", i);
                        Cp_ElementCount = 1;
                    }
                    // Same clamp as NvMapping. For example, size 6, ArrayIndex 2 and ElementCount
                    // 6 is cut to 4 elements.
                    if (elementCount < (Cp_ArrayIndex + Cp_ElementCount))
                    {
                        Cp_ElementCount = (byte)(elementCount - Cp_ArrayIndex);
                        if (Cp_ElementCount == 1)
                        {
                            PG5_Print(PG5_MsgType.ERROR, "CpMapping[{0}] array mapping out of range. Only 1 element is mapped", i);
                        }
                        else
                        {
                            PG5_Print(PG5_MsgType.ERROR, "CpMapping[{0}] array mapping out of range. Only {1} elements are mapped", i, Cp_ElementCount);
                        }
                    }
                    CF_LonMarkDataType_t type = get_LmDataType_for_iCp(Cp_Index, Cp_Element, doc);
                    string datatypestr = get_String_for_LonMarkDataType(type);
                    switch (type)
                    {
                        case (CF_LonMarkDataType_t.eLMDT_sint_8bit):
                        case (CF_LonMarkDataType_t.eLMDT_uint_8bit):
                        case (CF_LonMarkDataType_t.eLMDT_sint_16bit):
                        case (CF_LonMarkDataType_t.eLMDT_uint_16bit):
                        case (CF_LonMarkDataType_t.eLMDT_sint_32bit):
                        case (CF_LonMarkDataType_t.eLMDT_uint_32bit):
                        case (CF_LonMarkDataType_t.eLMDT_float_32bit):
                        case (CF_LonMarkDataType_t.eLMDT_float_64bit):
                        case (CF_LonMarkDataType_t.eLMDT_enum):
                        case (CF_LonMarkDataType_t.eLMDT_bitfield_1bit):
                            break;
                        case (CF_LonMarkDataType_t.eLMDT_union):
                        case (CF_LonMarkDataType_t.eLMDT_bitfield_2bit):
                        case (CF_LonMarkDataType_t.eLMDT_bitfield_3bit):
                        case (CF_LonMarkDataType_t.eLMDT_bitfield_4bit):
                        case (CF_LonMarkDataType_t.eLMDT_bitfield_5bit):
                        case (CF_LonMarkDataType_t.eLMDT_bitfield_6bit):
                        case (CF_LonMarkDataType_t.eLMDT_bitfield_7bit):
                        case (CF_LonMarkDataType_t.eLMDT_signed_bitfield_1bit):
                        case (CF_LonMarkDataType_t.eLMDT_signed_bitfield_2bit):
                        case (CF_LonMarkDataType_t.eLMDT_signed_bitfield_3bit):
                        case (CF_LonMarkDataType_t.eLMDT_signed_bitfield_4bit):
                        case (CF_LonMarkDataType_t.eLMDT_signed_bitfield_5bit):
                        case (CF_LonMarkDataType_t.eLMDT_signed_bitfield_6bit):
                        case (CF_LonMarkDataType_t.eLMDT_signed_bitfield_7bit):
                            {
                                PG5_Print(PG5_MsgType.ERROR, "CpMapping[{0}] array mapping is not supported for {1}", i, datatypestr);
                            }
                            break;
                        case (CF_LonMarkDataType_t.eLMDT_invalid):
                        default:
                            {
                                PG5_Print(PG5_MsgType.ERROR, "CpMapping[{0}] has invalid type", i);
                            }
                            break;
                    }
                    PG5_Print(PG5_MsgType.INFO, "CpMapping[{0}] has type {1}", i, datatypestr);
                }
                // Written in the same field order and sizes as the NvMapping record.
                bw.Write(toBigEndian(Cp_Index));
                bw.Write(toBigEndian(Cp_Element));
                bw.Write(toBigEndian(Cp_ArrayIndex));
                bw.Write(toBigEndian(Cp_ElementCount));
                bw.Write(toBigEndian(Cp_DataType));
                bw.Write(toBigEndian(Cp_Scaling));
                bw.Write(toBigEndian(Cp_MediaIndex));
            }
        } // end of function

        /// <summary>
        /// Writes the NV default values: a count word patched after parsing, then one byte per hex
        /// pair from the first NetworkVariableDefaults node, then a pad byte if the count is odd.
        /// </summary>
        void write_NvDefaults_section(BinaryWriter bw, XmlDocument doc)
        {
            Int32 position = (Int32)bw.BaseStream.Position;
            bw.Seek(FileOffset_oNvDefaults, SeekOrigin.Begin);
            bw.Write(toBigEndian(position));
            bw.Seek(0, SeekOrigin.End);     // set back to endposition

            // Write NvDefaults header
            bw.Write(toBigEndian((ushort)eCF_NvDefaults));
            bw.Write(toBigEndian((ushort)HeaderVersionNvDefaults));
            // Only the first NetworkVariableDefaults node is read.
            XmlNodeList defaults = doc.SelectNodes("/ConfigFile/NetworkVariableDefaults");

            position = (Int32)bw.BaseStream.Position;
            // This count is a placeholder, patched with the number of bytes written once parsing
            // is done.
            bw.Write((UInt32)0);

            Int32 nDefaults = 0;
            if (defaults.Count > 0)
            {
                // InnerText joins all text under the node, so the hex bytes may be spread across
                // child elements or lines.
                string ict = defaults[0].InnerText;
                int length = ict.Length;
                char[] charBuffer = ict.ToCharArray(0, length);

                // Reads hex bytes from pairs of adjacent letters or digits. Pairs containing 'x'
                // are skipped, so "0x12 0xAB" writes 12 and AB. A pair that is not hex is warned
                // about and the scan moves on by one character.
                for (int i = 0; i + 1 < length; i++)
                {
                    // Spaces are not needed between bytes. "A1FF" writes A1 and then FF, because a
                    // successful pair advances i past both of its characters.
                    if (Char.IsLetter(charBuffer[i]) || Char.IsDigit(charBuffer[i]))
                    {
                        if (Char.IsLetter(charBuffer[i + 1]) || Char.IsDigit(charBuffer[i + 1]))
                        {
                            // A pair containing a lowercase 'x' is skipped one character at a
                            // time. An uppercase 'X' is not skipped, so "0X12" warns twice before
                            // writing 12.
                            if (charBuffer[i] == 'x' || charBuffer[i + 1] == 'x') continue;
                            ict = string.Format("{0}{1}", charBuffer[i], charBuffer[i + 1]);
                            try
                            {
                                // HexNumber accepts both letter cases, so "ab" and "AB" give the
                                // same byte 0xAB.
                                bw.Write(byte.Parse(ict, System.Globalization.NumberStyles.HexNumber));
                                nDefaults++;
                                i++;
                            }
                            catch (Exception e)
                            {
                                PG5_Print(PG5_MsgType.WARNING, "Error in NetworkVariableDefaults: {0}{1} is not hex ({2})",
                                                    charBuffer[i], charBuffer[i + 1], e.Message);
                            }
                        }
                    }
                }
                bw.Seek(position, SeekOrigin.Begin);
                // The count is patched big-endian. With no NetworkVariableDefaults node the 0
                // placeholder stays, which reads the same in either byte order.
                bw.Write(toBigEndian((UInt32)nDefaults));
                bw.Seek(0, SeekOrigin.End);     // set back to endposition
                // Pads to an even length so the next section starts on a 2-byte boundary. The
                // count written does not include the pad.
                if (nDefaults % 2 == 1)
                {
                    bw.Write((byte)0);
                }
            }
        } // end function

        /// <summary>
        /// Writes the network block: CSIP bytes, CSPORT, CCPORT, NATIP bytes and NATPORT, in that
        /// order, with the ports big-endian.
        /// </summary>
        void write_NetSettings_section(BinaryWriter bw, XmlDocument doc)
        {
            Int32 position = (Int32)bw.BaseStream.Position;
            bw.Seek(FileOffset_oNetSettings, SeekOrigin.Begin);
            bw.Write(toBigEndian(position));
            bw.Seek(0, SeekOrigin.End);     // set back to endposition

            // Write Net Settings Header
            bw.Write(toBigEndian((ushort)eCF_NetSettings));
            bw.Write(toBigEndian((ushort)HeaderVersionNetSettings));
            // The length is fixed at 14 bytes.
            bw.Write(toBigEndian((UInt32)(ListMemberSize_NetSettings)));

            byte tmp;

            // Write CSIP member
            foreach(byte a in CSIP)
		        bw.Write(toBigEndian(tmp = a));
	
	        // Write CSPORT member
	        bw.Write(toBigEndian(CSPORT));
	
	        // Write CCPORT member
	        bw.Write(toBigEndian(CCPORT));

	        // Write NATIP
	        foreach(byte b in NATIP)
		        bw.Write(toBigEndian(tmp = b));

	        // Write NATPORT
	        bw.Write(toBigEndian(NATPORT));

        } // end function

        /// <summary>
        /// Returns the enum member's name, and "eLMDT_invalid" for unlisted values.
        /// </summary>
        string get_String_for_LonMarkDataType(CF_LonMarkDataType_t type)
        {
            // Puts a readable type name into the mapping and debug messages. It does not affect
            // what is written to the file.
            string dataTypeString;

            switch (type)
            {
                case CF_LonMarkDataType_t.eLMDT_invalid:                dataTypeString = "eLMDT_invalid"; break;
                case CF_LonMarkDataType_t.eLMDT_sint_8bit:              dataTypeString = "eLMDT_sint_8bit";  break;
                case CF_LonMarkDataType_t.eLMDT_uint_8bit:              dataTypeString = "eLMDT_uint_8bit";  break;
                case CF_LonMarkDataType_t.eLMDT_sint_16bit:             dataTypeString = "eLMDT_sint_16bit"; break;
                case CF_LonMarkDataType_t.eLMDT_uint_16bit:             dataTypeString = "eLMDT_uint_16bit"; break;
	            case CF_LonMarkDataType_t.eLMDT_sint_32bit:		        dataTypeString = "eLMDT_sint_32bit"; break;
	            case CF_LonMarkDataType_t.eLMDT_uint_32bit:		        dataTypeString = "eLMDT_uint_32bit"; break;
	            case CF_LonMarkDataType_t.eLMDT_float_32bit:		    dataTypeString = "eLMDT_float_32bit"; break;
	            case CF_LonMarkDataType_t.eLMDT_float_64bit:		    dataTypeString = "eLMDT_float_64bit"; break;
	            case CF_LonMarkDataType_t.eLMDT_enum:		            dataTypeString = "eLMDT_enum"; break;
	            case CF_LonMarkDataType_t.eLMDT_union:		            dataTypeString = "eLMDT_union"; break;
	            case CF_LonMarkDataType_t.eLMDT_bitfield_1bit:	        dataTypeString = "eLMDT_bitfield_1bit"; break;
	            case CF_LonMarkDataType_t.eLMDT_bitfield_2bit:	        dataTypeString = "eLMDT_bitfield_2bit"; break;
	            case CF_LonMarkDataType_t.eLMDT_bitfield_3bit:	        dataTypeString = "eLMDT_bitfield_3bit"; break;
	            case CF_LonMarkDataType_t.eLMDT_bitfield_4bit:	        dataTypeString = "eLMDT_bitfield_4bit"; break;
	            case CF_LonMarkDataType_t.eLMDT_bitfield_5bit:	        dataTypeString = "eLMDT_bitfield_5bit"; break;
	            case CF_LonMarkDataType_t.eLMDT_bitfield_6bit:	        dataTypeString = "eLMDT_bitfield_6bit"; break;
	            case CF_LonMarkDataType_t.eLMDT_bitfield_7bit:	        dataTypeString = "eLMDT_bitfield_7bit"; break;
	            case CF_LonMarkDataType_t.eLMDT_signed_bitfield_1bit:	dataTypeString = "eLMDT_signed_bitfield_1bit"; break;
	            case CF_LonMarkDataType_t.eLMDT_signed_bitfield_2bit:	dataTypeString = "eLMDT_signed_bitfield_2bit"; break;
	            case CF_LonMarkDataType_t.eLMDT_signed_bitfield_3bit:	dataTypeString = "eLMDT_signed_bitfield_3bit"; break;
	            case CF_LonMarkDataType_t.eLMDT_signed_bitfield_4bit:	dataTypeString = "eLMDT_signed_bitfield_4bit"; break;
	            case CF_LonMarkDataType_t.eLMDT_signed_bitfield_5bit:	dataTypeString = "eLMDT_signed_bitfield_5bit"; break;
	            case CF_LonMarkDataType_t.eLMDT_signed_bitfield_6bit:	dataTypeString = "eLMDT_signed_bitfield_6bit"; break;
	            case CF_LonMarkDataType_t.eLMDT_signed_bitfield_7bit:	dataTypeString = "eLMDT_signed_bitfield_7bit"; break;
                default:                                                dataTypeString = "eLMDT_invalid"; break;
            }

            return dataTypeString;
       } // end function

        /// <summary>
        /// Same byte-string format and padding as write_NvDefaults_section, read from
        /// ConfigurationPropertyValueFile.
        /// </summary>
        void write_CpValDef_section(BinaryWriter bw, XmlDocument doc)
        {
            Int32 position = (Int32)bw.BaseStream.Position;
            bw.Seek(FileOffset_oCpValDef, SeekOrigin.Begin);
            bw.Write(toBigEndian(position));
            bw.Seek(0, SeekOrigin.End);     // set back to endposition

            // Write CpValDef header
            bw.Write(toBigEndian((ushort)eCF_CpValDef));
            bw.Write(toBigEndian((ushort)HeaderVersionCpValDef));
            // Only the first ConfigurationPropertyValueFile node is read. The count placeholder
            // below is written even when there is no such node.
            XmlNodeList values = doc.SelectNodes("/ConfigFile/ConfigurationPropertyValueFile");

            position = (Int32)bw.BaseStream.Position;
            bw.Write((UInt32)0);

            Int32 nValues = 0;
            if (values.Count > 0)
            {
                string ict = values[0].InnerText;
                int length = ict.Length;
                char[] charBuffer = ict.ToCharArray(0, length);

                for (int i = 0; i + 1 < length; i++)
                {
                    if (Char.IsLetter(charBuffer[i]) || Char.IsDigit(charBuffer[i]))
                    {
                        if (Char.IsLetter(charBuffer[i + 1]) || Char.IsDigit(charBuffer[i + 1]))
                        {
                            if (charBuffer[i] == 'x' || charBuffer[i + 1] == 'x') continue;
                            ict = string.Format("{0}{1}", charBuffer[i], charBuffer[i + 1]);
                            try
                            {
                                bw.Write(byte.Parse(ict, System.Globalization.NumberStyles.HexNumber));
                                nValues++;
                                i++;
                            }
                            catch (Exception e)
                            {
                                PG5_Print(PG5_MsgType.WARNING, "Exception in ConfigurationPropertyValueFile: {0}{1} is not hex ({2})",
                                                    charBuffer[i], charBuffer[i + 1], e.Message);
                            }
                        }
                    }
                }
                bw.Seek(position, SeekOrigin.Begin);
                // As in NvDefaults, the count is patched and the pad byte written only when the
                // node exists.
                bw.Write(toBigEndian((UInt32)nValues));
                bw.Seek(0, SeekOrigin.End);     // set back to endposition
                if (nValues % 2 == 1)
                {
                    bw.Write((byte)0);
                }
            }
        } // end function

        /// <summary>
        /// Same byte-string format and padding as write_NvDefaults_section, read from
        /// ConfigurationPropertyReadOnlyFile.
        /// </summary>
        void write_CpRoDef_section(BinaryWriter bw, XmlDocument doc)
        {
            Int32 position = (Int32)bw.BaseStream.Position;
            bw.Seek(FileOffset_oCpRoDef, SeekOrigin.Begin);
            bw.Write(toBigEndian(position));
            bw.Seek(0, SeekOrigin.End);     // set back to endposition

            // Write CpRoDef header
            bw.Write(toBigEndian((ushort)eCF_CpRoDef));
            bw.Write(toBigEndian((ushort)HeaderVersionCpRoDef));
            // Only the first ConfigurationPropertyReadOnlyFile node is read.
            XmlNodeList values = doc.SelectNodes("/ConfigFile/ConfigurationPropertyReadOnlyFile");

            position = (Int32)bw.BaseStream.Position;
            bw.Write((UInt32)0);

            Int32 nValues = 0;
            if (values.Count > 0)
            {
                string ict = values[0].InnerText;
                int length = ict.Length;
                char[] charBuffer = ict.ToCharArray(0, length);

                for (int i = 0; i + 1 < length; i++)
                {
                    if (Char.IsLetter(charBuffer[i]) || Char.IsDigit(charBuffer[i]))
                    {
                        if (Char.IsLetter(charBuffer[i + 1]) || Char.IsDigit(charBuffer[i + 1]))
                        {
                            if (charBuffer[i] == 'x' || charBuffer[i + 1] == 'x') continue;
                            ict = string.Format("{0}{1}", charBuffer[i], charBuffer[i + 1]);
                            try
                            {
                                bw.Write(byte.Parse(ict, System.Globalization.NumberStyles.HexNumber));
                                nValues++;
                                i++;
                            }
                            catch (Exception e)
                            {
                                PG5_Print(PG5_MsgType.WARNING, "Exception in ConfigurationPropertyReadOnlyFile: {0}{1} is not hex ({2})",
                                                    charBuffer[i], charBuffer[i + 1], e.Message);
                            }
                        }
                    }
                }
                bw.Seek(position, SeekOrigin.Begin);
                bw.Write(toBigEndian((UInt32)nValues));
                bw.Seek(0, SeekOrigin.End);     // set back to endposition
                // An odd byte count gets one pad byte that the count does not include. For
                // example, 5 bytes of data take 6 bytes in the file.
                if (nValues % 2 == 1)
                {
                    bw.Write((byte)0);
                }
            }
        } // end function

        /*
         * get_LmDataType_for_LmElementType_in_LmType
         * Find LonMarkDataType for CpMapping[Type][Element]
         */
        CF_LonMarkDataType_t get_LmDataType_for_iCp(Int32 iCp, UInt16 iElement, XmlDocument doc)
        {
            // Resolves the CP instance to its LmType, then finds the LmType's element-id at
            // iElement, then that element's data type. A missing node throws to the caller.
            Int32 iLmType = get_iLmType_for_iCp(iCp, doc);
            // iElement indexes the element-id children directly, without the union expansion done
            // by get_iLmElement. For example, LmType index 2 and iElement 0 select
            // LmType[3]/element-id[1].
            string path = string.Format("/ConfigFile/LonMarkTypes/LmType[{0}]/element-id[{1}]", iLmType + 1, iElement + 1);
            XmlNode node = doc.SelectSingleNode(path);
            Int32 iLmElement = Convert.ToInt32(node.InnerText);
            CF_LonMarkDataType_t type = get_LmDataType_for_iLmElement(iLmElement, doc);

            return type;
        } // end function

        /// <summary>
        /// Returns eLMDT_invalid when the element-id is missing or not numeric.
        /// </summary>
        CF_LonMarkDataType_t get_LmDataType_for_iNv(Int32 iNv, UInt16 iElement, XmlDocument doc)
        {
            CF_LonMarkDataType_t type = CF_LonMarkDataType_t.eLMDT_invalid;
            // Like the CP variant, iElement indexes element-id children directly, with no union
            // expansion.
            Int32 iLmType = get_iLmType_for_iNv(iNv, doc);
            string path = string.Format("/ConfigFile/LonMarkTypes/LmType[{0}]/element-id[{1}]", iLmType + 1, iElement + 1);
            if (path != null)
            {
                // A missing element-id or non-numeric text leaves the result at eLMDT_invalid,
                // which the mapping writers report as an invalid type.
                XmlNode node = doc.SelectSingleNode(path);
                if (node != null)
                {
                    Int32 iLmElement = 0;
                    if (Int32.TryParse(node.InnerText, out iLmElement))
                        type = get_LmDataType_for_iLmElement(iLmElement, doc);
                }
            }

            return type;
        } // end function

        /// <summary>
        /// Counts all children of the NV's LmType without expanding unions.
        /// </summary>
        Int32 get_nElements_for_iNv(Int32 iNv, XmlDocument doc)
        {
            Int32 iLmType = get_iLmType_for_iNv(iNv, doc);
            string path = string.Format("/ConfigFile/LonMarkTypes/LmType[{0}]/*", iLmType + 1);
            XmlNodeList nodelist = doc.SelectNodes(path);

            // A union element counts as one child here. This count can therefore be smaller than
            // the flattened count that get_iLmElement works with.
            return (nodelist.Count);
        } // end function

        /// <summary>
        /// Returns 1 when the element cannot be resolved or its size is above 255, after reporting
        /// an error. iCpMapping is used only in the message.
        /// </summary>
        byte get_ArraySize_for_iCp(Int32 iCp, UInt16 iElement, XmlDocument doc, Int32 iCpMapping)
        {
            Int32 iLmType = get_iLmType_for_iCp(iCp, doc);
            string path = string.Format("/ConfigFile/LonMarkTypes/LmType[{0}]/element-id[{1}]", iLmType + 1, iElement + 1);
            // node is null when iElement is past the last element-id. Reading InnerText then
            // throws inside the try and ends in the error below.
            XmlNode node = doc.SelectSingleNode(path);
            Int32 iLmElement;
            Int32 arraySize;
            try
            {
                iLmElement = Convert.ToInt32(node.InnerText);
                arraySize = get_ArraySize_for_iLmElement(iLmElement, doc);
                if (arraySize > 255)
                {
                    PG5_Print(PG5_MsgType.ERROR, "Array size of LmType[{0}] is out of range (255).", iLmType);
                    return (1);
                }
            }
            catch (Exception e)
            {
                PG5_Print(PG5_MsgType.ERROR, "CpMapping[{4}] Cannot convert LmType[{0}]/element-id[{1}] to Int32 iCp={2} ({3})", 
                                              iLmType, iElement, iCp, e.Message, iCpMapping);
                return (1);
            }

            return ((byte)arraySize);
        } // end function

        // get iLmElement from LmType & iElement index
        int get_iLmElement(int iLmType, int iElement, XmlDocument doc)
        {
            int iLmElement = get_iLmElement_R(iLmType, iElement, doc);
            // Results of 1000000 and above come from get_iLmElement_R and mean "not found".
            if (iLmElement >= 1000000 || iLmElement < 0)
            {
                // The message names the LmType and the element index that could not be resolved.
                // -1 is then returned for the caller to test.
                PG5_Print(PG5_MsgType.ERROR, "/ConfigFile/LonMarkTypes/LmType[{0}] doesn't contain an element with index {1}.", iLmType, iElement);
                return (-1);
            }
            return iLmElement;
        } // end of function

        // get iLmElement from LmType & iElement index -- helper.
        int get_iLmElement_R(Int32 iLmType, Int32 iElement, XmlDocument doc)
        {
            // n counts the flattened elements passed so far. A union element is replaced by the
            // elements of each distinct LmType it can hold, and a plain element counts as one.
            int n = 0;
            string path = string.Format("/ConfigFile/LonMarkTypes/LmType[{0}]/*", iLmType + 1);
            XmlNodeList nodelist = doc.SelectNodes(path);
            if (nodelist == null)
            {
                PG5_Print(PG5_MsgType.ERROR, "No nodes inside /ConfigFile/LonMarkTypes/LmType[{0}]", iLmType);
                return (-1);
            }
            // The loop bound is the number of all children, while each lookup is by element-id
            // position. A missing element-id ends the search with -1.
            int size = nodelist.Count;
            for (int i = 0; i < size; i++)
            {
                path = string.Format("/ConfigFile/LonMarkTypes/LmType[{0}]/element-id[{1}]", iLmType + 1, i + 1);
                XmlNode node = doc.SelectSingleNode(path);
                if (node == null)
                {
                    PG5_Print(PG5_MsgType.ERROR, "LmType[{0}]/element-id[{1}] doesn't exist!", iLmType, iElement);
                    return (-1);
                }
                Int32 LmElementRef = Convert.ToInt32(node.InnerText);
                path = string.Format("/ConfigFile/LonMarkElements/LmElement[{0}]/union-id", LmElementRef + 1);
                node = doc.SelectSingleNode(path);
                if (node == null)
                {			// no union
                    // For example, take children e0, a union U and e5, where U's two types flatten
                    // to 2 and 1 elements. iElement 0 gives e0, 1 to 3 resolve inside U, and 4
                    // gives e5.
                    if (n == iElement)
                    {
                        return (LmElementRef);
                    }
                    else
                    {
                        n++;
                    }
                }
                else
                {			                    // type is union
                    // The union-id is an index into LonMarkUnions, and each child of that union
                    // holds an LmType index.
                    Int32 iLmUnion = Convert.ToInt32(node.InnerText);
                    path = string.Format("/ConfigFile/LonMarkUnions/LmUnion[{0}]/*", iLmUnion + 1);
                    nodelist = doc.SelectNodes(path);
                    if (nodelist == null)
                    {
                        PG5_Print(PG5_MsgType.ERROR, "Missing /ConfigFile/LonMarkUnions/LmUnion[{0}]", iLmUnion);
                        return (-1);
                    }
                    int count = 0;
                    int iRef = 0;
                    foreach (XmlNode unionInterpretation in nodelist)
                    {
                        int value = -1;
                        if (Int32.TryParse(unionInterpretation.InnerText, out value))
                        {
                            iRef = Convert.ToInt32(unionInterpretation.InnerText);
                            int k = 0;
                            bool dupe = false;
                            foreach (XmlNode unionIp in nodelist)
                            {
                                // Only interpretations before the current one (k < count) are
                                // compared, so a type listed more than once in a union is expanded
                                // only once.
                                if (iRef == Convert.ToInt32(unionIp.InnerText) && k < count)
                                {
                                    dupe = true;
                                    break;
                                }
                                k++;
                            }
                            count++;
                            if (dupe)
                            {
                                continue;
                            }
                            // The recursion has no depth limit. A union whose interpretations lead
                            // back to the same LmType recurses until the stack overflows.
                            int rc = get_iLmElement_R(iRef, iElement - n, doc);
                            // A result below 1000000 is the found LmElement and is passed straight
                            // up. Otherwise the excess is how many flattened elements the nested
                            // type had, and it is added to n.
                            if (rc < 1000000) return (rc);
                            n += rc - 1000000;
                        }
                        else
                        {
                            PG5_Print(PG5_MsgType.ERROR, "Invalid value in  /ConfigFile/LonMarkUnions/LmUnion[{0}] : '{1}'", iLmUnion, unionInterpretation.InnerText);
                            return (-1);
                        }
                    }
                }

            }
            // 1000000 + n tells the caller that iElement was not reached and that this type
            // flattens to n elements. get_iLmElement turns any such value into -1.
            return (1000000 + n);
        } // end of function

        /// <summary>
        /// Returns the array size of the NV element at iElement, or -1 when it is above 255.
        /// </summary>
        int get_ArraySize_for_iNv(Int32 iNv, UInt16 iElement, XmlDocument doc)
        {
            Int32 iLmType = get_iLmType_for_iNv(iNv, doc);
            Int32 iLmElement = get_iLmElement(iLmType, iElement, doc);
            Int32 arraySize = get_ArraySize_for_iLmElement(iLmElement, doc);
            if (arraySize > 255)
            {
                PG5_Print(PG5_MsgType.ERROR, "Array size of LmType[{0}] is out of range (255).", iLmType);
                return (-1);
            }
            else
            {
                // The value is at most 255 here, so the byte cast leaves it unchanged.
                return ((byte)arraySize);
            }
        } // end function

        /*
         * get_LmDataType_for_iLmElement
         * Return data type for LmElement
         */
        CF_LonMarkDataType_t get_LmDataType_for_iLmElement(Int32 i, XmlDocument doc)
        {
            CF_LonMarkDataType_t type = CF_LonMarkDataType_t.eLMDT_invalid;
            string path = string.Format("/ConfigFile/LonMarkElements/LmElement[{0}]/*", i + 1);
            XmlNodeList elementMembers = doc.SelectNodes(path);
            byte arraySize = 1;
            foreach (XmlNode member in elementMembers)
            {
                try
                {
                    switch (member.Name)
                    {
                        case ("scalar"):
                            {
                                path = string.Format("/ConfigFile/LonMarkElements/LmElement[{0}]/scalar/*", i + 1);
                                XmlNodeList scalars = doc.SelectNodes(path);
                                foreach (XmlNode scalarMember in scalars)
                                {
                                    switch (scalarMember.Name)
                                    {
                                        case ("nc-type"):
                                            {
                                                switch (scalarMember.InnerText)
                                                {
                                                    case ("unsigned short"): type = CF_LonMarkDataType_t.eLMDT_uint_8bit; break;
                                                    case ("unsigned char"): type = CF_LonMarkDataType_t.eLMDT_uint_8bit; break;
                                                    case ("signed short"): type = CF_LonMarkDataType_t.eLMDT_sint_8bit; break;
                                                    case ("signed char"): type = CF_LonMarkDataType_t.eLMDT_sint_8bit; break;
                                                    case ("unsigned long"): type = CF_LonMarkDataType_t.eLMDT_uint_16bit; break;
                                                    case ("signed long"): type = CF_LonMarkDataType_t.eLMDT_sint_16bit; break;
                                                    case ("s32_type"): type = CF_LonMarkDataType_t.eLMDT_sint_32bit; break;
                                                    case ("unsigned quad"): type = CF_LonMarkDataType_t.eLMDT_uint_32bit; break;
                                                    case ("float"): type = CF_LonMarkDataType_t.eLMDT_float_32bit; break;
                                                    case ("double float"): type = CF_LonMarkDataType_t.eLMDT_float_64bit; break;
                                                    default: PG5_Print(PG5_MsgType.WARNING, "LmElement[{0}]/nc-type: {1} is not a supported data type", i, scalarMember.InnerText); break;
                                                }
                                            }
                                            break;
                                        case ("array-size"):
                                            {
                                                arraySize = Convert.ToByte(scalarMember.InnerText);
                                            }
                                            break;
                                        default:
                                            {
                                            }
                                            break;
                                    }
                                }
                            }
                            break;
                        case ("bitfield"):
                            {
                                path = string.Format("/ConfigFile/LonMarkElements/LmElement[{0}]/bitfield/*", i + 1);
                                XmlNodeList bitfields = doc.SelectNodes(path);
                                bool signed = false;
                                foreach (XmlNode bitfieldMember in bitfields)
                                {
                                    switch (bitfieldMember.Name)
                                    {
                                        case ("signed"):
                                            {
                                                switch (bitfieldMember.InnerText)
                                                {
                                                    case ("yes"): signed = true; break;
                                                    case ("no"): signed = false; break;
                                                    default:
                                                        {
                                                            PG5_Print(PG5_MsgType.WARNING, "LmElement[{0}]/bitfield/signed: {1} is invalid. It's got to be \"yes\" or \"no\"...", i, bitfieldMember.InnerText);
                                                        }
                                                        break;
                                                }
                                            }
                                            break;
                                        case ("width"):
                                            {
                                                switch (bitfieldMember.InnerText)
                                                {
                                                    case ("1"): type = (signed ? CF_LonMarkDataType_t.eLMDT_signed_bitfield_1bit : CF_LonMarkDataType_t.eLMDT_bitfield_1bit); break;
                                                    case ("2"): type = (signed ? CF_LonMarkDataType_t.eLMDT_signed_bitfield_2bit : CF_LonMarkDataType_t.eLMDT_bitfield_2bit); break;
                                                    case ("3"): type = (signed ? CF_LonMarkDataType_t.eLMDT_signed_bitfield_3bit : CF_LonMarkDataType_t.eLMDT_bitfield_3bit); break;
                                                    case ("4"): type = (signed ? CF_LonMarkDataType_t.eLMDT_signed_bitfield_4bit : CF_LonMarkDataType_t.eLMDT_bitfield_4bit); break;
                                                    case ("5"): type = (signed ? CF_LonMarkDataType_t.eLMDT_signed_bitfield_5bit : CF_LonMarkDataType_t.eLMDT_bitfield_5bit); break;
                                                    case ("6"): type = (signed ? CF_LonMarkDataType_t.eLMDT_signed_bitfield_6bit : CF_LonMarkDataType_t.eLMDT_bitfield_6bit); break;
                                                    case ("7"): type = (signed ? CF_LonMarkDataType_t.eLMDT_signed_bitfield_7bit : CF_LonMarkDataType_t.eLMDT_bitfield_7bit); break;
                                                    case ("8"): type = (signed ? CF_LonMarkDataType_t.eLMDT_sint_8bit : CF_LonMarkDataType_t.eLMDT_uint_8bit); break;
                                                    default:
                                                        {
                                                            PG5_Print(PG5_MsgType.WARNING, "LmElement[{0}]/bitfield/width {1} is too much. maximum is 8.", i, bitfieldMember.InnerText);
                                                        }
                                                        break;
                                                }
                                            }
                                            break;
                                        case ("array-size"):
                                            {
                                                arraySize = Convert.ToByte(bitfieldMember.InnerText);
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            }
                            break;
                        case ("enum"):
                            {
                                // Enum and union-id are recognised by the child's presence alone.
                                // Their content is not read here.
                                type = CF_LonMarkDataType_t.eLMDT_enum;
                            }
                            break;
                        case ("union-id"):
                            {
                                type = CF_LonMarkDataType_t.eLMDT_union;
                            }
                            break;
                        default:
                            {
                            }
                            break;
                    }
                }
                catch (Exception e)
                {
                    PG5_Print(PG5_MsgType.WARNING, "Exception in LmElement[{0}]: {1}", i, e.Message);
                }

            }
            return type;
        } // end function

        /// <summary>
        /// Array size defaults to 1. Enums and unions always give 1.
        /// </summary>
        int get_ArraySize_for_iLmElement(Int32 i, XmlDocument doc)
        {
            int arraySize = 1;
            string path = string.Format("/ConfigFile/LonMarkElements/LmElement[{0}]/*", i + 1);
            XmlNodeList elementMembers = doc.SelectNodes(path);
            foreach (XmlNode member in elementMembers)
            {
                try
                {
                    switch (member.Name)
                    {
                        case ("scalar"):
                            {
                                path = string.Format("/ConfigFile/LonMarkElements/LmElement[{0}]/scalar/*", i + 1);
                                XmlNodeList scalars = doc.SelectNodes(path);
                                foreach (XmlNode scalarMember in scalars)
                                {
                                    switch (scalarMember.Name)
                                    {
                                        case ("array-size"):
                                            {
                                                // A scalar's array-size is converted even when
                                                // empty, which throws, is warned about and keeps 1.
                                                // The bitfield branch below checks for empty text
                                                // first.
                                                arraySize = Convert.ToByte(scalarMember.InnerText);
                                            }
                                            break;
                                        default:
                                            {
                                            }
                                            break;
                                    }
                                }
                            }
                            break;
                        case ("bitfield"):
                            {
                                path = string.Format("/ConfigFile/LonMarkElements/LmElement[{0}]/bitfield/*", i + 1);
                                XmlNodeList bitfields = doc.SelectNodes(path);
                                foreach (XmlNode bitfieldMember in bitfields)
                                {
                                    switch (bitfieldMember.Name)
                                    {
                                        case ("array-size"):
                                            {
                                                if (bitfieldMember.InnerText.Length > 0)
                                                {
                                                    arraySize = Convert.ToByte(bitfieldMember.InnerText);
                                                }
                                            }
                                            break;
                                        default:
                                            {
                                            }
                                            break;
                                    }
                                }
                            }
                            break;
                        case ("enum"):
                            {
                                // Enumeration must never have array-size attribute
                            }
                            break;
                        case ("union-id"):
                            {
                                // Union must never have array-size attribute
                            }
                            break;
                        default:
                            {
                            }
                            break;
                    }
                }
                catch (Exception e)
                {
                    PG5_Print(PG5_MsgType.WARNING, "Exception in LmElement[{0}]: {1}", i, e.Message);
                }
            }
            return arraySize;
        } // end function

        /// <summary>
        /// CP instances are numbered across FPs in blocks of nCpDesc * nFb. Within an FP, every
        /// block's instance of one descriptor comes before the next descriptor's, so the descriptor
        /// is the offset divided by nFb. Example: FP with nCpDesc 2, nFb 3, iCp 4 gives CpDesc 1.
        /// Returns 0 with an error when iCp is past the end.
        /// </summary>
        Int32 get_iLmType_for_iCp(Int32 iCp, XmlDocument doc)
        {
            // returns iLmType

            // iCp refers to FP descriptor list

            // Transform in iCpDesc
            XmlNodeList fpList = doc.SelectNodes("/ConfigFile/FunctionalProfileDescriptors/FpDesc");
            int total = fpList.Count;
            bool found = false;
            int iCpDesc = 0;
            string path;

            for (int i = 0; i < total && !found; i++)
            {
                Int32 nFb = 0;
                Int32 nCpDesc = 0;

                path = string.Format("/ConfigFile/FunctionalProfileDescriptors/FpDesc[{0}]/nFb", i + 1);
                XmlNode node = doc.SelectSingleNode(path);
                // nFb and nCpDesc must exist in every FpDesc that is scanned. A missing node
                // throws to the caller.
                if (node.InnerText.Length > 0)
                {
                    nFb = Convert.ToInt32(node.InnerText);
                }
                path = string.Format("/ConfigFile/FunctionalProfileDescriptors/FpDesc[{0}]/nCpDesc", i + 1);
                node = doc.SelectSingleNode(path);
                if (node.InnerText.Length > 0)
                {
                    nCpDesc = Convert.ToInt32(node.InnerText);
                }
               
                // For example, FP0 with nCpDesc 2 and nFb 3 covers iCp 0..5, so iCp 8 leaves 2 for
                // FP1. With FP1's nFb 1 the result is CpDesc 2 + 2 = 4.
                if ((nCpDesc * nFb) <= iCp)
                {
                    iCp -= nCpDesc * nFb;
                    iCpDesc += nCpDesc;
                }
                else
                {
                    // This loop computes iCp / nFb. An nFb of 0 makes the product above 0, so that
                    // FP always takes the first branch and this loop is not reached.
                    while (iCp >= nFb)
                    {
                        iCpDesc++;
                        iCp -= nFb;
                    }
                    found = true;
                }
            }
            if (!found)
            {
                // On failure iCp has been reduced by every FP's total, so the printed value is the
                // remainder, not the argument.
                PG5_Print(PG5_MsgType.ERROR, "INTERNAL: Can't find iCpDesc for iCp={0}", iCp);
                return (0);
            }
            // The CpDesc's type-id gives the LmType index. A missing node or non-numeric text
            // throws to the caller.
            path = string.Format("/ConfigFile/ConfigurationPropertyDescriptors/CpDesc[{0}]/type-id", iCpDesc + 1);
            XmlNode xmlNode = doc.SelectSingleNode(path);
            Int32 iLmType = Convert.ToInt32(xmlNode.InnerText);

            return iLmType;
        } // end function

        /// <summary>
        /// Same numbering as get_iLmType_for_iCp. Example: FP0 with nNvDesc 3 and nFb 2 covers
        /// instances 0..5, so iNv 7 with FP1 nFb 1 gives NvDesc 3 + 1 = 4.
        /// </summary>
        Int32 get_iLmType_for_iNv(Int32 iNv, XmlDocument doc)
        {
            // returns iLmType

            // iNv refers to FP descriptor list

            // Transform in iNvDesc
            XmlNodeList fpList = doc.SelectNodes("/ConfigFile/FunctionalProfileDescriptors/FpDesc");
            int total = fpList.Count;
            bool found = false;
            int iNvDesc = 0;
            string path;

            for (int i = 0; i < total && !found; i++)
            {
                Int32 nFb = 0;
                Int32 nNvDesc = 0;

                path = string.Format("/ConfigFile/FunctionalProfileDescriptors/FpDesc[{0}]/nFb", i + 1);
                XmlNode node = doc.SelectSingleNode(path);
                if (node.InnerText.Length > 0)
                {
                    nFb = Convert.ToInt32(node.InnerText);
                }
                path = string.Format("/ConfigFile/FunctionalProfileDescriptors/FpDesc[{0}]/nNvDesc", i + 1);
                node = doc.SelectSingleNode(path);
                if (node.InnerText.Length > 0)
                {
                    nNvDesc = Convert.ToInt32(node.InnerText);
                }
               
                if ((nNvDesc * nFb) <= iNv)
                {
                    iNv -= nNvDesc * nFb;
                    iNvDesc += nNvDesc;
                }
                else
                {
                    // nFb of 0 here divides by zero. That can only happen when this FP contributes
                    // instances (nNvDesc * nFb > iNv), which needs nFb > 0.
                    iNvDesc += iNv / nFb;
                    found = true;
                }
            }
            if (!found)
            {
                PG5_Print(PG5_MsgType.ERROR, "Can't find iNvDesc for iNv={0}", iNv);
                return (0);
            }
            // The NvDesc's type-id gives the LmType index. A missing node or non-numeric text
            // throws to the caller.
            path = string.Format("/ConfigFile/NetworkVariableDescriptors/NvDesc[{0}]/type-id", iNvDesc + 1);
            XmlNode xmlNode = doc.SelectSingleNode(path);
            Int32 iLmType = Convert.ToInt32(xmlNode.InnerText);

            return iLmType;
        } // end function

        /// <summary>
        /// Converts an LmType index to its byte offset in the LmType section body. Each earlier
        /// type takes 2*(children+1) bytes. Example: types with 3 and 1 children put type 2 at 8 +
        /// 4 = 12. Returns 0xFFFF with a warning when the index is out of range.
        /// </summary>
        UInt16 get_oLmType_from_iLmType(Int32 iLmType, XmlDocument doc)
        {
            // Compute data offset from item index

            XmlNodeList nodes = doc.SelectNodes("/ConfigFile/LonMarkTypes/LmType");
            UInt16 offset = 0;
            // The loop stops one short of the last type, and the test after it handles the last
            // index. With no LmType at all, any non-negative index gets 0xFFFF.
            for (int i = 0; i < (nodes.Count - 1); i++)
            {
                if (iLmType == i) return (offset);
                string path = string.Format("/ConfigFile/LonMarkTypes/LmType[{0}]/*", i + 1);
                XmlNodeList innernodes = doc.SelectNodes(path);
                // 2 * (children + 1) is the count word plus one word per child. The offset is
                // measured from the start of the section body, after its 8-byte header.
                offset += (ushort)(2 * (innernodes.Count + 1));
            }
            // If property is located in last FB descriptor -> iFb is wrong
            if (iLmType == (nodes.Count - 1)) return (offset);
            // The warning is raised for any index past the last LmType, and the callers write the
            // 0xFFFF result as the type reference.
            PG5_Print(PG5_MsgType.WARNING, "Not enough LmType entries!)");
            return (0xFFFF);
        } // end function

        /// <summary>
        /// Finds the FP whose cumulative nCpDesc first passes iCpDesc, then searches that FP's
        /// NvDesc ids for NvName. Returns the NvDesc index found, or 0 when it is not found or on
        /// an exception.
        /// </summary>
        UInt16 get_iNvDesc_named_NvName_in_Fb_containing_iCpDesc(Int32 iCpDesc, string NvName, XmlDocument doc)
        {
            try
            {
                // Get Functional Block containing this IndexDesc
                Int32 sum = 0;
                Int32 iNvDesc = 0;
                Int32 nNvDescPerFb = 0;
                string path;

                XmlNodeList fpList = doc.SelectNodes("/ConfigFile/FunctionalProfileDescriptors/FpDesc");

                for (int i = 0; i < fpList.Count; i++)
                {
                    path = string.Format("/ConfigFile/FunctionalProfileDescriptors/FpDesc[{0}]/nCpDesc", i + 1);
                    XmlNode node = doc.SelectSingleNode(path);
                    // sum is the number of CpDesc in FPs 0..i. The first FP for which iCpDesc <
                    // sum is the one holding the CpDesc.
                    sum += Convert.ToInt32(node.InnerText);
                    if (iCpDesc >= sum) continue;		// search FB containing 
                    // The NvDesc of earlier FPs are skipped by adding up their nNvDesc counts.
                    for (int j = 0; j < i; j++)
                    {
                        path = string.Format("/ConfigFile/FunctionalProfileDescriptors/FpDesc[{0}]/nNvDesc", j + 1);
                        node = doc.SelectSingleNode(path);
                        iNvDesc += Convert.ToInt32(node.InnerText);
                    }
                    path = string.Format("/ConfigFile/FunctionalProfileDescriptors/FpDesc[{0}]/nNvDesc", i + 1);
                    node = doc.SelectSingleNode(path);
                    nNvDescPerFb = Convert.ToInt32(node.InnerText);
                    // For example, with FP0 having nNvDesc 3 and the CpDesc in FP1 having nNvDesc
                    // 2, NvDesc 3 and 4 are compared by id, and a match returns that index.
                    for (int j = iNvDesc; j < (iNvDesc + nNvDescPerFb); j++)
                    {
                        path = string.Format("/ConfigFile/NetworkVariableDescriptors/NvDesc[{0}]/id", j + 1);
                        node = doc.SelectSingleNode(path);
                        if (string.Equals(node.InnerText, NvName))
                        {
                            PG5_Print(PG5_MsgType.INFO, "{0} has index {1}", node.InnerText, j);
                            return ((UInt16)j);
                        }
                    }
                    PG5_Print(PG5_MsgType.ERROR, "Can't find referenced NV {0} for CpDesc[{1}]", NvName, iCpDesc);
                }
            }
            catch (Exception e)
            {
                // A missing FpDesc count or NvDesc id makes a conversion or InnerText access
                // throw, and the result falls back to 0.
                PG5_Print(PG5_MsgType.WARNING, "Exception in get_iNvDesc_named_NvName_in_Fb_containing_iCpDesc: {0}", e.Message);
            }
            return (0);
        } // end function

        /// <summary>
        /// Prints, as INFO, the type and array size of each element of each NV in the table map. It
        /// writes nothing to the output file and relies on NumNv_Table having been set.
        /// </summary>
        void do_some_debug_checks(XmlDocument doc)
        {
            for (int i = 0; i < NumNv_Table; i++)
            {
                int total = get_nElements_for_iNv(i, doc);
                for (UInt16 n = 0; n < total; n++)
                {
                    int rc = get_ArraySize_for_iNv(i, n, doc);
                    if (rc < 0)
                    {
                        PG5_Print(PG5_MsgType.ERROR, "in NV[{0}] Element", i, n);
                        continue;
                    }
                    byte arraySize = (byte)rc;
                    if (arraySize > 1)
                    {
                        PG5_Print(PG5_MsgType.INFO, "NV[{0}] Element[{1}] Type: {2} Array: {3}", i, n, get_String_for_LonMarkDataType(get_LmDataType_for_iNv(i, n, doc)), arraySize);
                    }
                    else
                    {
                        PG5_Print(PG5_MsgType.INFO, "NV[{0}] Element[{1}] Type: {2}", i, n, get_String_for_LonMarkDataType(get_LmDataType_for_iNv(i, n, doc)));
                    }
                }
            }
        } // end function

        /// <summary>
        /// The toBigEndian overloads reverse byte order. BinaryWriter writes little-endian, so
        /// writing the swapped value puts the bytes in big-endian order. Example: 0x11223344
        /// becomes 0x44332211, which is written as 11 22 33 44.
        /// </summary>
        static Int64 toBigEndian(Int64 long_value)
        {
            // Each line shifts one byte to its mirrored position and masks it. For example,
            // 0x0102030405060708 becomes 0x0807060504030201.
            ulong tmp = (ulong)long_value;
            ulong ITel = (tmp >> 56) & 0x00000000000000FF;
            ulong ZeroAndOne = (tmp >> 40) & 0x000000000000FF00;
            ulong IIandIII = (tmp >> 24) & 0x0000000000FF0000;
            ulong ZweiEins = (tmp >> 8) & 0x00000000FF000000;
            ulong IVandV = (tmp << 8) & 0x000000FF00000000;
            ulong ZweiZeroUndEins = (tmp << 24) & 0x0000FF0000000000;
            ulong VIandVII = (tmp << 40) & 0x00FF000000000000;
            ulong ZweiVierUndDrei = (tmp << 56) & 0xFF00000000000000;

            ulong result = ZweiVierUndDrei | VIandVII | ZweiZeroUndEins | IVandV | ZweiEins | IIandIII | ZeroAndOne | ITel;

            return (Int64)result;
        } // end function

        /// <summary>
        /// Same byte reversal as the Int64 overload, without the sign cast. It is used for the
        /// 8-byte FileVersion field.
        /// </summary>
        static UInt64 toBigEndian(UInt64 ulong_value)
        {
            ulong ITel = (ulong_value >> 56) & 0x00000000000000FF;
            ulong ZeroAndOne = (ulong_value >> 40) & 0x000000000000FF00;
            ulong IIandIII = (ulong_value >> 24) & 0x0000000000FF0000;
            ulong ZweiEins = (ulong_value >> 8) & 0x00000000FF000000;
            ulong IVandV = (ulong_value << 8) & 0x000000FF00000000;
            ulong ZweiZeroUndEins = (ulong_value << 24) & 0x0000FF0000000000;
            ulong VIandVII = (ulong_value << 40) & 0x00FF000000000000;
            ulong ZweiVierUndDrei = (ulong_value << 56) & 0xFF00000000000000;

            ulong result = ZweiVierUndDrei | VIandVII | ZweiZeroUndEins | IVandV | ZweiEins | IIandIII | ZeroAndOne | ITel;

            return result;
        } // end function

        /// <summary>
        /// Used for the header offset slots and the file size, which are computed as Int32 stream
        /// positions.
        /// </summary>
        static Int32 toBigEndian(Int32 int_value)
        {
            // Casting to uint first makes the right shifts logical, so a negative value's sign
            // bits never reach the result.
            uint tmp = (uint)int_value;
            uint ITel = (tmp >> 24) & 0x000000FF;
            uint IIandIII = (tmp >> 8) & 0x0000FF00;
            uint ZweiEins = (tmp << 8) & 0x00FF0000;
            uint IVandV = (tmp << 24) & 0xFF000000;

            uint result = IVandV | ZweiEins | IIandIII | ITel;

            return (int)result;
        } // end function

        /// <summary>
        /// Used for section lengths, default-byte counts and media pointers. For example,
        /// 0x04000028 becomes 0x28000004, which is written as 04 00 00 28.
        /// </summary>
        static UInt32 toBigEndian(UInt32 uint_value)
        {
            uint ITel = (uint_value >> 24) & 0x000000FF;
            uint IIandIII = (uint_value >> 8) & 0x0000FF00;
            uint ZweiEins = (uint_value << 8) & 0x00FF0000;
            uint IVandV = (uint_value << 24) & 0xFF000000;

            uint result = IVandV | ZweiEins | IIandIII | ITel;

            return result;
        } // end function

        /// <summary>
        /// Used for the three LmElement scaling fields.
        /// </summary>
        static Int16 toBigEndian(Int16 short_value)
        {
            // The uint cast sign-extends a negative value, but the masks keep only the low 16
            // bits. For example, -2 (0xFFFE) becomes 0xFEFF, written as FF FE.
            uint tmp = (uint)short_value;
            uint ITel = (tmp >> 8) & 0x000000FF;
            uint IIandIII = (tmp << 8) & 0x0000FF00;

            uint result = IIandIII | ITel;

            return (Int16)result;
        } // end function

        /// <summary>
        /// Used for every section tag and version word and for the 2-byte record fields.
        /// </summary>
        static UInt16 toBigEndian(UInt16 ushort_value)
        {
            // For example, 1629 (0x065D) becomes 0x5D06, which BinaryWriter writes as 06 5D.
            uint uint_value = ushort_value;
            uint ITel = (uint_value >> 8) & 0x000000FF;
            uint IIandIII = (uint_value << 8) & 0x0000FF00;

            uint result = IIandIII | ITel;

            return (UInt16)result;
        } // end function

        /// <summary>
        /// Single bytes have no order. These overloads exist so every field can be written through
        /// toBigEndian.
        /// </summary>
        static byte toBigEndian(byte byte_value)
        {
            return byte_value;
        } // end function

        /// <summary>
        /// Used for the signed scaling byte of the mapping records.
        /// </summary>
        static sbyte toBigEndian(sbyte sbyte_value)
        {
            return sbyte_value;
        } // end function

        /// <summary>
        /// ERROR and WARNING increment the counters and are numbered. INFO is shown only with -v.
        /// Each message is sent as prefix, body and newline, in that order.
        /// </summary>
        void PG5_Print(PG5_MsgType type, string format, params object[] args)
        {
            string sPrefix;

            // String.Format runs for every type, even INFO that is then dropped without -v, so a
            // literal brace in format must be doubled.
            string sBodyString = String.Format(format, args);
            const string sSuffString = "\n";

            switch (type)
            {
                case (PG5_MsgType.ERROR):    // red
                    // The counter is raised before formatting, so the first error reads "Error 1:
                    // ".
                    sPrefix = String.Format("Error {0}: ", ++CompilerErrors);
                    SendMessageToSPM(sPrefix, MSG_COLOUR.RED);
                    SendMessageToSPM(sBodyString, MSG_COLOUR.RED);
                    SendMessageToSPM(sSuffString, MSG_COLOUR.RED);
                    break;

                // TEXT is neither numbered nor counted and has no prefix.
                case (PG5_MsgType.TEXT):     // black
                    SendMessageToSPM(sBodyString, MSG_COLOUR.BLACK);
                    SendMessageToSPM(sSuffString, MSG_COLOUR.BLACK);
                    break;

                case (PG5_MsgType.INFO):     // green
                    if (bVerbose)
                    {
                        SendMessageToSPM(sBodyString, MSG_COLOUR.GREEN);
                        SendMessageToSPM(sSuffString, MSG_COLOUR.GREEN);
                    }
                    break;

                case (PG5_MsgType.WARNING):  // blue
                    // Warnings are numbered separately from errors, starting at "Warning 1: ".
                    sPrefix = String.Format("Warning {0}: ", ++CompilerWarnings);
                    SendMessageToSPM(sPrefix, MSG_COLOUR.BLUE);
                    SendMessageToSPM(sBodyString, MSG_COLOUR.BLUE);
                    SendMessageToSPM(sSuffString, MSG_COLOUR.BLUE);
                    break;
            }
        } // end function



        /// <summary>
        /// Prints the final summary. Errors take priority over warnings, and the success line
        /// appears only with -v.
        /// </summary>
        void PG5_Print(PG5_MsgType type)
        {
            const string sHeaderString = "--\n";
            // Only the error count picks the wording. For example, 1 error and 3 warnings give "1
            // Error and 3 Warnings while compiling" followed by the .lip path.
            string sBodyString1Er = String.Format("{0} Error and {1} Warnings while compiling {2}",CompilerErrors,CompilerWarnings,sLipFile);
            string sBodyString2Er = String.Format("{0} Errors and {1} Warnings while compiling {2}",CompilerErrors,CompilerWarnings,sLipFile);
            string sBodyString1Wa = String.Format("{0} Warning while compiling {1}", CompilerWarnings, sLipFile);
            string sBodyString2Wa = String.Format("{0} Warnings while compiling {1}", CompilerWarnings, sLipFile);

            string sBodyStr = String.Format("{0} was successfully compiled into {1}.", sLipFile, s5lpFile);
            const string sSuffString = "\n";

            switch (type)
            {
                case (PG5_MsgType.RESULT):
                    if(CompilerErrors > 0)
                    {
                        SendMessageToSPM(sHeaderString, MSG_COLOUR.RED);
                        if (CompilerErrors == 1)
                            SendMessageToSPM(sBodyString1Er, MSG_COLOUR.RED);
                        else
                            SendMessageToSPM(sBodyString2Er, MSG_COLOUR.RED);
                        SendMessageToSPM(sSuffString, MSG_COLOUR.RED);
                    }
                    else if (CompilerWarnings > 0)
                    {
                        SendMessageToSPM(sHeaderString, MSG_COLOUR.BLUE);
                        if (CompilerWarnings == 1)
                            SendMessageToSPM(sBodyString1Wa, MSG_COLOUR.BLUE);
                        else
                            SendMessageToSPM(sBodyString2Wa, MSG_COLOUR.BLUE);
                        SendMessageToSPM(sSuffString, MSG_COLOUR.BLUE);
                    } else if(bVerbose)
                    {
                        SendMessageToSPM(sHeaderString, MSG_COLOUR.GREEN);
                        SendMessageToSPM(sBodyStr, MSG_COLOUR.GREEN);
                        SendMessageToSPM(sSuffString, MSG_COLOUR.GREEN);
                    }
                    break;
            }

        } // end function

        /// <summary>
        /// Sends one piece of text to the message window as WM_COPYDATA, with the colour in wParam.
        /// It returns false only when no window of the class is found.
        /// </summary>
        static bool SendMessageToSPM(string sMessage, LonIP_Compiler.MSG_COLOUR colour)
        {

            // Appends a terminator when none is present, so cbData below includes it.
            if (sMessage.IndexOf('\0') < 0)
                sMessage = sMessage + '\0';

            // The window is looked up on every call, so messages are delivered whenever the window
            // exists and dropped while it does not.
            int hwnd = FindWindow(sSPMWndClassName, null);
            // Returns false without an error when the message window is not open, so the message
            // is lost.
            if (hwnd == 0)
                return false;

            COPYDATASTRUCT_SPM cds;
            // Marks the data as coming from this tool. The window's side of this value is not
            // shown here.
            cds.dwData = 0x5341534D;   // make "Key" unique for SPM
            // cbData is the character count including the terminator, which for ASCII text equals
            // the byte count of the marshalled ANSI buffer.
            cds.cbData = sMessage.Length;
            cds.lpData = sMessage;
            // The result of SendMessage is not checked, so true only means that a window was
            // found.
            SendMessageSPM(hwnd, WM_COPYDATA, (int)colour, ref cds);	// no sync

            return true;
        } // end function

        // retrieve the pp address and type of all symbols used in the symbol file
        bool pg5_read_symbols(string sPcdFile)
        {
            // Sasm52.dll must be present in the PG5 application folder before the symbol file can
            // be opened.
            string applicationsPath = LanverexLib.GetLanverexPG5ApplicationDirectory();
            string dllPath = Path.Combine(applicationsPath, "Sasm52.dll");
            if (!File.Exists(dllPath))
            {
                PG5_Print(PG5_MsgType.ERROR, "Can't find file '{0}'.", dllPath);
                return false;
            }

            int iError;
            // A nonzero iError stops here before any symbol is added, so every Symbol lookup in
            // the mapping sections then warns.
            Sasm52.HPCDDATALIST list = Sasm52.PcdDataListOpen(sPcdFile, out iError);
            if (iError != (0))
            {
                PG5_Print(PG5_MsgType.ERROR, "Can't find .pcd file ({0}).",sPcdFile);
                return false;
            }
            Sasm52.PCDDATAFILTER filter = new Sasm52.PCDDATAFILTER();
            int nSymbols = 0, retVal;
            Sasm52.PCDSYM2 data = new Sasm52.PCDSYM2();

            // Only Flag ('F') and registers ('R')
            filter.scopeFlags = 0x20;
            filter.typeFlags = 0x09;
            filter.symbolName = "";
            filter.moduleName = "";

            // The filter selects flags and registers only, with no name or module restriction.
            nSymbols = (int)Sasm52.PcdDataListBuild(list, ref filter, Sasm52.PCDSORTBY.TYPE);
            if (nSymbols > 0)
            {
                uint ppAddress = 0;

                for (int i = (0); i < nSymbols; i++)
                {
                    // A failed get stops the loop, but symbols already added remain in mediaPtr
                    // and stay usable.
                    retVal = Sasm52.PcdDataListGet(list, ref data, i);
                    if(retVal != 0)
                    {
                        PG5_Print(PG5_MsgType.ERROR, "Sasm52.PcdDataListGet returns {0}.",retVal);
                        break;
                    }
                    Sasm52.PcdSym2ToStr(list, ref data, sbType, sbValue, sbScope, sbComment, sbFileName);
                    PG5_Print(PG5_MsgType.INFO, "Symbol[{0}]: {1} -- {2} -- {3} -- {4}", i, data.SymbolName, sbType.ToString(), sbValue.ToString(), sbComment.ToString());

                    // For R and F symbols, Convert.ToUInt32 throws on text that is not a decimal
                    // number. Nothing in this method catches it, so the exception leaves Compile.
                    string pp = sbValue.ToString();
                    switch (sbType.ToString())
                    {
                        case ("R"):
                            // Register media pointer = 0x04000000 + 4 * number, so R 10 gives
                            // 0x04000028. Flag media pointer = 0x01000000 + number, so F 100 gives
                            // 0x01000064.
                            ppAddress = 0x04000000u + (Convert.ToUInt32(pp) * 4);
                            break;
                        case ("F"):
                            ppAddress = 0x01000000u + Convert.ToUInt32(pp);
                            break;
                        default:
                            // Any other type gives 0, which the test below uses to leave the
                            // symbol out of mediaPtr.
                            ppAddress = 0;
                            break;
                    }

                    // Add to hash table <Symbolname, address>
                    if (ppAddress != 0)
                    {
                        // When a symbol name occurs more than once, the first address found is
                        // kept.
                        if (!mediaPtr.ContainsKey(data.SymbolName))
                        {
                            // Names are stored exactly as returned in data.SymbolName, so mapping
                            // lookups must use the same spelling and case.
                            mediaPtr.Add(data.SymbolName, ppAddress);
                        }
                    }
                }
                // The list is closed only when symbols were found.
                Sasm52.PcdDataListClose(list);
            }
            // true is returned even when no symbols matched the filter or the loop stopped early.
            return true;
        } // end function

        #endregion
    } // class LonIP_Compiler
}
