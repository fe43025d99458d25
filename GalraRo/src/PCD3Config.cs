/*
 * Holds the configurator's model: default server and client device templates and paired default
 * object lists parsed from an XML configuration, the project's device list, a shortcut filter, and
 * helpers for loading and saving .bnv preset files through BACNetFile. ReadConfigXML is the entry
 * point. It records the XML path, which ReadValueListXML later parses again for choice lists, and
 * fills DefaultServerDevice, DefaultClientDevice, DefObjList and DefClObjList, which the lookup
 * and preset methods then read. User settings live in a ConfigGeneral that the constructor creates
 * and Close writes back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using ElveRo.PG5;
using GalraRo.Strings;
using System.Xml.Serialization;

namespace GalraRo
{ 
    public class PCD3Config
    {
        /// <summary>
        /// Records which section the reader is inside, so Property elements and Type or Shortcut
        /// text go to the server template, the client template, the current object pair or the
        /// global object property list; it is set when a section starts and is never set back to
        /// None.
        /// </summary>
        private enum EnumXmlPos
        {
            None,
            ServerDev,
            ClientDev,
            Obj,
            GblObj
        };
        /// <summary>
        /// Created by the constructor, which reads the ini file at once; Close writes it back.
        /// </summary>
        private ConfigGeneral cgConfig = null;             //General Config Setup

        private decimal dScaleDefault = 10;
        /// <summary>
        /// Replaced by the text of a HelpFile element when the XML is read; HelpFile puts the
        /// executable's folder in front of it.
        /// </summary>
        private string sHelpfile = "GalraRo.chm";
        /// <summary>
        /// Used by the preset lookups whenever they get an empty path, and as the target folder for
        /// server templates; file names are appended by plain concatenation, so it must end with a
        /// separator.
        /// </summary>
        internal string sServerPresetPath = "";
        internal string sPrjFile = "";
        internal string sCPUPath = "";
        /// <summary>
        /// Set by ReadConfigXML and parsed again by ReadValueListXML, so choice lists can only be
        /// read after the main configuration.
        /// </summary>
        internal string sXmlConfigFile;
        // DLL import helper
        internal static Dictionary<string, string> DllImports;
        //flag wich indicates the selection wheter the client description of the server object
        //can be changed within the configurator or not
        internal bool allowEditClientDescription = false;

        /// <summary>
        /// Constructing reads the ini file straight away, so the PG5 local directory lookup runs
        /// here.
        /// </summary>
        internal PCD3Config()
        {
            cgConfig = new ConfigGeneral(this);
        }

        /// <summary>
        /// Persists the ini settings; nothing else is saved or released here.
        /// </summary>
        internal void Close()
        {
            if (cgConfig != null)
            {
                cgConfig.Save();
            }
        }

        /// <summary>
        /// Returns the last segment after splitting on either slash, e.g. C:\Proj\Dev\a.bnv gives
        /// a.bnv; an empty sPrjFile gives an empty string.
        /// </summary>
        internal string FileName { get { string[] sTempArray = sPrjFile.Split('\\', '/'); if (sTempArray.GetLength(0) == 0) return ""; else return sTempArray[sTempArray.GetLength(0) - 1]; } }
        /// <summary>
        /// Second-to-last segment, the folder holding the file: C:\Proj\Dev\a.bnv gives Dev; a path
        /// without any separator gives an empty string.
        /// </summary>
        internal string PrjName { get { string[] sTempArray = sPrjFile.Split('\\', '/'); if (sTempArray.GetLength(0) < 2) return ""; else return sTempArray[sTempArray.Length - 2]; } }
        /// <summary>
        /// Joins all segments except the last two, dropping the file and its folder, and appends
        /// the platform separator: C:\Proj\Dev\a.bnv splits into four parts, the first two are
        /// joined, giving C:\Proj\ on Windows. With exactly two segments the join is empty and the
        /// result is the separator alone; empty or single-segment paths give an empty string.
        /// </summary>
        internal string PrjPath
        {
            get
            {
                string s = sPrjFile;
                if (s == "") return "";
                string[] arr = s.Split('\\', '/');
                if (arr.Length == 0 || arr.Length == 1) return "";
                return String.Join(Path.DirectorySeparatorChar.ToString(), arr, 0, arr.Length - 2) + Path.DirectorySeparatorChar;
            }
        }

        /// <summary>
        /// Preset folder beside the project folder, e.g. C:\Proj\Preset\ for the path above; when
        /// PrjPath is empty this is the relative path Preset\.
        /// </summary>
        internal string sProjectPresetPath { get { return String.Format("{0}Preset\\", PrjPath); } }
        /// <summary>
        /// Each of these passes through MakePath, which drops the final segment: for ExecutablePath
        /// that is the executable name, leaving its folder, while for the two app-data paths it is
        /// their last folder, leaving its parent.
        /// </summary>
        internal string CommonAppDataPath { get { return MakePath(Application.CommonAppDataPath); } }
        internal string LocalUserAppDataPath { get { return MakePath(Application.LocalUserAppDataPath); } }
        internal string AppPath { get { return MakePath(Application.ExecutablePath); } }

        internal decimal ScaleDefault { get { return dScaleDefault; } }

        /// <summary>
        /// Cuts a path after its last separator and ends it with the platform separator:
        /// C:\App\GalraRo.exe gives C:\App\. Null or empty input gives an empty string, and input
        /// without any separator gives just the separator.
        /// </summary>
        private string MakePath(string str)
        {
            string sTempPath = "";
            if ((str != null) && (str != String.Empty))
            {
                String[] sTempArray = str.Split('\\', '/');
                if (sTempArray.GetLength(0) == 0) return "";
                sTempPath = String.Join(Path.DirectorySeparatorChar.ToString(), sTempArray, 0, sTempArray.Length - 1) + Path.DirectorySeparatorChar;
            }
            return sTempPath;
        }

        /// <summary>
        /// Forwards to the ini-backed setting; changes reach disk only when Close saves.
        /// </summary>
        internal bool SimpleMode
        {
            get { return cgConfig.bSimpleMode; }
            set { cgConfig.bSimpleMode = value; }
        }

        internal ConfigGeneral ConfigGeneral { get { return cgConfig; } }
        /// <summary>
        /// Relies on AppPath ending with a separator, which MakePath ensures for a non-empty
        /// executable path.
        /// </summary>
        internal string HelpFile { get { return AppPath + sHelpfile; } }

        /// <summary>
        /// Loads the named file both as a device and as an object and accepts it when the parsed
        /// type and shortcut both equal the arguments exactly; a parsed device wins over a parsed
        /// object. Whether the device is read as a server depends on DefaultServerDevice, so
        /// ReadConfigXML must have run first, and an empty sPath falls back to sServerPresetPath
        /// inside the helpers.
        /// </summary>
        internal bool CheckIfPresetIsType(string sPath, string sFilename, string sType, string sShortcut)
        {
            PCD3Device presetDevice = this.GetPresetDevice(sPath, sFilename, -1, sType==DefaultServerDevice.sType);
            PCD3Object presetObject = this.GetPresetObject(sPath, sFilename, -1);
            if (presetDevice == null && presetObject == null) return false;
            string sPresetType = "";
            string sPresetShortcut = "";
            if (presetDevice != null)
            { sPresetType = presetDevice.sType; sPresetShortcut = presetDevice.sShortcut; }
            else
            { sPresetType = presetObject.sType; sPresetShortcut = presetObject.sShortcut; }
            if (sPresetType == sType && sPresetShortcut == sShortcut) return true;
            return false;
        }

        /// <summary>
        /// Opens the file only when a *.bnv file of exactly that name, compared case-sensitively,
        /// lies in the folder, and returns after the first such match. It reads with code page
        /// 1252, and any failure while opening or parsing is swallowed and gives null. The folder
        /// listing happens outside the try, so a missing folder throws to the caller.
        /// </summary>
        internal PCD3Device GetPresetDevice(string sPath, string sFilename, int nId, bool bServer)
        {
            PCD3Device pResult = null;
            // An empty path means the server preset folder; if that is also empty the method
            // returns null without touching the disk.
            if (sPath == "") sPath = sServerPresetPath;
            if (sPath != "")
            {
                DirectoryInfo di = new DirectoryInfo(sPath);
                FileInfo[] rgFiles = di.GetFiles("*.bnv");
                foreach (FileInfo originalFile in rgFiles)
                {
                    if (sFilename == originalFile.Name)
                    {
                        StreamReader streamReader = null;
                        try
                        {
                            // The path is built by concatenation, so sPath must end with a
                            // separator.
                            streamReader = new StreamReader(sPath + sFilename, System.Text.Encoding.GetEncoding(1252));
                            BACNetFile bnf = new BACNetFile(this);
                            pResult = bnf.GetPresetDevice(streamReader, nId, bServer);
                        }
                        catch (Exception)
                        {
                        }
                        finally
                        {
                            // Closing in finally releases the file even when parsing throws.
                            if (streamReader != null) streamReader.Close();
                        }
                        return pResult;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same search as GetPresetDevice, but the file is parsed as an object, with no server
        /// flag.
        /// </summary>
        internal PCD3Object GetPresetObject(string sPath, string sFilename, int nId)
        {
            PCD3Object pResult = null;
            if (sPath == "") sPath = sServerPresetPath;
            if (sPath != "")
            {
                DirectoryInfo di = new DirectoryInfo(sPath);
                FileInfo[] rgFiles = di.GetFiles("*.bnv");
                foreach (FileInfo originalFile in rgFiles)
                {
                    if (sFilename == originalFile.Name)
                    {
                        StreamReader streamReader = null;
                        try
                        {
                            streamReader = new StreamReader(sPath + sFilename, System.Text.Encoding.GetEncoding(1252));
                            BACNetFile bnf = new BACNetFile(this);
                            pResult = bnf.GetPresetObject(streamReader, nId);
                        }
                        catch (Exception)
                        {
                        }
                        finally
                        {
                            if (streamReader != null) streamReader.Close();
                        }
                        return pResult;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Server templates go to sServerPresetPath and all others to the project's Preset folder,
        /// which is created when missing. An existing file is overwritten only after the user
        /// answers OK; Cancel returns false without writing. Any exception, including one from the
        /// export, is shown in a message box and also gives false.
        /// </summary>
        internal bool SavePresetFile(IWin32Window owner, object expItem, string sFilename, bool bServerTemplate)
        {
            bool bResult = true;
            try
            {
                string sDir = "";
                if (bServerTemplate) sDir = sServerPresetPath;
                else sDir = sProjectPresetPath;

                if (!Directory.Exists(sDir))
                {
                    DirectoryInfo di = Directory.CreateDirectory(sDir);
                }

                // From here on sDir holds the full file path, not the folder.
                sDir += sFilename;
                if (File.Exists(sDir))
                {
                    string sQContext = string.Format(PcdStrings.OVERWRITE_PRESET, sFilename);
                    if (MessageBox.Show(owner, sQContext, "", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK) return false;
                }

                BACNetFile bnf = new BACNetFile(this);
                bnf.ExportPreset(owner, sDir, expItem);
            }
            catch (Exception ex)
            {
                string sMessage = string.Format(PcdStrings.ERR_TEMPLATE_SAVE, ex.Message);
                MessageBox.Show(sMessage, PcdStrings.ERR_FILE_SAVE_HEAD, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                bResult = false;
            }


            return bResult;
        }

        /// <summary>
        /// Streams the XML once as a small state machine: an element start sets the section (nPos),
        /// creates the current object pair or property, or remembers its name in sType, and the
        /// next text node is dispatched on that name, which then clears it. Default objects are
        /// appended without clearing the lists, so reading twice accumulates them. Any exception
        /// ends the parse with false but keeps what was read; a declined version warning returns
        /// false at once.
        /// </summary>
        internal bool ReadConfigXML(string sFile)
        {
            bool bResult = true;
            // Recorded before parsing, even if parsing later fails, because ReadValueListXML reads
            // this path.
            sXmlConfigFile = sFile;
            try
            {
                XmlTextReader reader = new XmlTextReader(sXmlConfigFile);
                // With no resolver, external DTDs and entities are not fetched.
                reader.XmlResolver = null;
                PCD3Object defObj = null;
                PCD3Object defClObj = null;
                PCD3Property defProp = null;
                EnumXmlPos nPos = EnumXmlPos.None;
                string sType = "";

                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            switch (reader.Name)
                            {
                                case "PropertySetup":
                                case "Version":
                                case "Plugin":
                                    break;
                                // DllImports is static and so shared by all instances; every
                                // DllImport element creates or empties it, so only Dll entries
                                // after the last DllImport survive.
                                case "DllImport":
                                    {
                                        if (DllImports == null)
                                        {
                                            DllImports = new Dictionary<string, string>();
                                        }
                                        else
                                        {
                                            DllImports.Clear();
                                        }
                                        break;
                                    }
                                case "ServerDevice":
                                    // Replaces any earlier server template; Property and
                                    // GblPropList content that follows attaches to this instance.
                                    DefaultServerDevice = new PCD3Device();
                                    nPos = EnumXmlPos.ServerDev;
                                    break;
                                case "ClientDevice":
                                    {
                                        DefaultClientDevice = new PCD3Device();
                                        if(reader.HasAttributes)
                                        {

                                            // Reads the first attribute whatever its name; only a
                                            // value that bool.TryParse accepts, such as true or
                                            // False, changes allowEditClientDescription, otherwise
                                            // the flag keeps its previous value.
                                            var attrValue = reader.GetAttribute(0);
                                            bool edit = false;
                                            if (!string.IsNullOrEmpty(attrValue) && bool.TryParse(attrValue, out edit))
                                            {
                                                //set the flag to the value found in the xml-config-file
                                                allowEditClientDescription = edit;
                                            }
                                        }

                                        nPos = EnumXmlPos.ClientDev;
                                    }
                                    break;
                                case "ObjList":
                                    break;
                                case "Object":
                                    // Each Object creates a server default and a client default
                                    // sharing the standard attribute and adds both together, so
                                    // within this method the two lists stay index-aligned. When
                                    // attributes exist but none is named standard, GetAttribute
                                    // returns null.
                                    defObj = new PCD3Object();
                                    defObj.Standard = (reader.HasAttributes ? reader.GetAttribute("standard") : string.Empty);
                                    defClObj = new PCD3Object();
                                    defClObj.Standard = defObj.Standard;
                                    DefObjList.Add(defObj);
                                    DefClObjList.Add(defClObj);
                                    nPos = EnumXmlPos.Obj;
                                    break;
                                case "GblPropList":
                                    nPos = EnumXmlPos.GblObj;
                                    break;
                                case "Property":
                                    defProp = new PCD3Property();
                                    defProp.Standard = (reader.HasAttributes ? reader.GetAttribute("standard") : string.Empty);
                                    // The container comes from nPos: the server or client
                                    // template, the current object, or the server template's
                                    // global list. In GblObj this needs a ServerDevice read
                                    // earlier, otherwise the null reference ends the parse; with
                                    // nPos None the property is attached nowhere.
                                    if (nPos == EnumXmlPos.ServerDev) DefaultServerDevice.AddProperty(defProp);
                                    else if (nPos == EnumXmlPos.ClientDev) DefaultClientDevice.AddProperty(defProp);
                                    else if (nPos == EnumXmlPos.Obj) defObj.AddProperty(defProp);
                                    else if (nPos == EnumXmlPos.GblObj) DefaultServerDevice.AddGblObjProp(defProp);
                                    break;
                                case "ClientProperty":
                                    defProp = new PCD3Property();
                                    defProp.Standard = (reader.HasAttributes ? reader.GetAttribute("standard") : string.Empty);
                                    // ClientProperty elements count only inside an Object and go
                                    // to its client default alone; elsewhere they are created but
                                    // attached nowhere.
                                    if (nPos == EnumXmlPos.Obj) defClObj.AddProperty(defProp);
                                    break;
                                case "Name":
                                case "Type":
                                case "Flags":
                                case "Definition":
                                case "Shortcut":
                                case "Format":
                                case "Info":
                                case "ConfigFormat":
                                case "ConfigSubversion":
                                case "UserVersion":
                                case "EDEKey":
                                case "NoFormatFlags":
                                case "NoClientFormatFlags":
                                case "PostEdit":
                                case "Client":
                                case "Group":
                                case "HelpFile":
                                case "Upload":
                                case "Disassembler":
                                    // These elements carry their value as text, so only the name
                                    // is noted here for the text node that follows.
                                    sType = reader.Name;
                                    break;
                                case "SymbolType":
                                    sType = reader.Name;
                                    if (reader.AttributeCount > 0)
                                    {
                                        // A non-numeric array attribute makes Int32.Parse throw,
                                        // which ends the whole read with false; this also assumes
                                        // a current property.
                                        string sArrSize = reader.GetAttribute("array");
                                        if (!String.IsNullOrEmpty(sArrSize)) defProp.arraySize = Int32.Parse(sArrSize);
                                    }
                                    break;
                                case "Dll":
                                    if (reader.HasAttributes)
                                    {
                                        try
                                        {
                                            // A missing name attribute throws on ToUpperInvariant
                                            // and the empty catch skips that entry; entries before
                                            // any DllImport are dropped because the map is still
                                            // null.
                                            string name = reader.GetAttribute("name").ToUpperInvariant();
                                            string path = reader.GetAttribute("path");
                                            if (DllImports != null)
                                            {
                                                DllImports[name] = path;
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    break;
                                default:
                                    break;
                            }
                            break;
                        case XmlNodeType.Text:
                            switch (sType)
                            {
                                case "Name":
                                    // Name text always goes to the current property, so it relies
                                    // on sitting inside a Property or ClientProperty.
                                    defProp.sName = reader.Value;
                                    break;
                                case "Type":
                                    // Object types are copied to both defaults; a Type inside the
                                    // global list or outside any section is ignored.
                                    if (nPos == EnumXmlPos.ServerDev) DefaultServerDevice.sType = reader.Value;
                                    else if (nPos == EnumXmlPos.ClientDev) DefaultClientDevice.sType = reader.Value;
                                    else if (nPos == EnumXmlPos.Obj) { defObj.sType = reader.Value; defClObj.sType = reader.Value; };
                                    break;
                                case "Flags":
                                    defProp.AddFlag(reader.Value, null);
                                    break;
                                case "Definition":
                                    defProp.DefinitionList.Add(reader.Value);
                                    break;
                                case "Shortcut":
                                    // The client default gets the server shortcut plus an
                                    // underscore and sClientObjShortcut, e.g. AI becomes AI_CL
                                    // with the default suffix, which is why client lookups need
                                    // the suffixed form.
                                    if (nPos == EnumXmlPos.ServerDev) DefaultServerDevice.sShortcut = reader.Value;
                                    else if (nPos == EnumXmlPos.ClientDev) DefaultClientDevice.sShortcut = reader.Value;
                                    else if (nPos == EnumXmlPos.Obj) { defObj.sShortcut = reader.Value; defClObj.sShortcut = reader.Value + "_" + sClientObjShortcut; };
                                    break;
                                case "Format":
                                    // Splits at the first of |, ; or , into at most two parts; the
                                    // first is the format name, e.g. INT|Min:0:Max:100 gives INT
                                    // and Min:0:Max:100. With two parts the name must be an
                                    // EnumFormat member, ignoring case, or Enum.Parse throws and
                                    // the read fails.
                                    char[] rgCTmp = { '|', ';', ',' };
                                    string[] rgSTmp = reader.Value.Split(rgCTmp, 2);
                                    defProp.sFormat = rgSTmp[0];
                                    if (rgSTmp.Length == 2)
                                    {
                                        switch ((EnumFormat)Enum.Parse(typeof(EnumFormat), rgSTmp[0], true))
                                        {
                                            case EnumFormat.CHOICE_XML:
                                                // For CHOICE_XML the second part names the XML
                                                // choice list.
                                                defProp.sXmlList = rgSTmp[1];
                                                break;
                                            case EnumFormat.DIALOG:
                                                {
                                                    // The dialog type starts at the enum's zero value
                                                    // and changes only if the second part is an exact
                                                    // DataType name, case-sensitive because of
                                                    // Enum.IsDefined, or has the form Name(param).
                                                    defProp.DialogType = (DrataVan.DataType)(0);
                                                    if (Enum.IsDefined(typeof(DrataVan.DataType), rgSTmp[1]))
                                                        defProp.DialogType = (DrataVan.DataType)Enum.Parse(typeof(DrataVan.DataType), rgSTmp[1], true);
                                                    else
                                                    {
                                                        // For Date(xyz) the text before the parenthesis,
                                                        // Date, becomes the type and xyz the parameter;
                                                        // Replace removes every occurrence of the type name,
                                                        // and Trim strips parentheses only at the ends.
                                                        int iStart = rgSTmp[1].IndexOf("(");
                                                        if (iStart > -1)
                                                        {
                                                            string sType1 = rgSTmp[1].Substring(0, iStart);
                                                            string sParam = rgSTmp[1].Replace(sType1, "").Trim(new char[] { '(', ')' });

                                                            if (Enum.IsDefined(typeof(DrataVan.DataType), sType1))
                                                            {
                                                                defProp.DialogType = (DrataVan.DataType)Enum.Parse(typeof(DrataVan.DataType), sType1, true);
                                                                defProp.sDialogParam = sParam;
                                                            }
                                                        }
                                                    }
                                                    break;
                                                }
                                            default:
                                                //Read value limits, e.g. "Min:0:Max:100"
                                                defProp.DialogType = (DrataVan.DataType)(0);
                                                // Limits apply only when the value type is one of
                                                // these numeric formats; other formats ignore the
                                                // second part.
                                                switch (defProp.ValueType(false))
                                                {
                                                    case EnumFormat.INT:
                                                    case EnumFormat.UINT:
                                                    case EnumFormat.UINTNN:
                                                    case EnumFormat.REAL:
                                                    case EnumFormat.UREAL:
                                                        string[] rgLimits = rgSTmp[1].Split(':');
                                                        if (rgLimits != null && rgLimits.Length > 0)
                                                        {
                                                            bool bMin = false;
                                                            bool bMax = false;
                                                            // Tokens alternate keyword and number: Min:0:Max:100
                                                            // sets bMin, stores 0 as minval and resets, then
                                                            // sets bMax and stores 100 as maxval. A number with
                                                            // no keyword before it is dropped, a number after
                                                            // both keywords becomes the minimum, and any
                                                            // non-keyword token resets both flags.
                                                            foreach (string sLimit in rgLimits)
                                                            {
                                                                if (sLimit.Trim() == "Max")
                                                                {
                                                                    bMax = true;
                                                                }
                                                                else if (sLimit.Trim() == "Min")
                                                                {
                                                                    bMin = true;
                                                                }
                                                                else
                                                                {
                                                                    double dLimit;
                                                                    // TryParse uses the current culture, so the decimal
                                                                    // separator in the file must match it.
                                                                    if (double.TryParse(sLimit.Trim(), out dLimit))
                                                                    {
                                                                        if (bMax && !bMin) defProp.maxval = dLimit;
                                                                        else if (bMin) defProp.minval = dLimit;
                                                                    }
                                                                    bMin = bMax = false;
                                                                }
                                                            }
                                                        }
                                                        break;
                                                }
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        //Set dialog format, if not set before
                                        defProp.DialogType = (DrataVan.DataType)(0);
                                        // Without a second part, DATE and TIME values get the
                                        // matching dialog and everything else the zero value.
                                        switch (defProp.ValueType(false))
                                        {
                                            case EnumFormat.DATE:
                                                if (Enum.IsDefined(typeof(DrataVan.DataType), "Date")) defProp.DialogType = DrataVan.DataType.Date;
                                                break;
                                            case EnumFormat.TIME:
                                                if (Enum.IsDefined(typeof(DrataVan.DataType), "Time")) defProp.DialogType = DrataVan.DataType.Time;
                                                break;
                                            default:
                                                defProp.DialogType = (DrataVan.DataType)(0);
                                                break;
                                        }
                                    }
                                    break;
                                case "Info":
                                    defProp.sInfo = reader.Value;
                                    break;
                                case "EDEKey":
                                    defProp.edeField = reader.Value;
                                    break;
                                case "NoFormatFlags":
                                    defProp.sNoFormatFlags = reader.Value;
                                    break;
                                case "NoClientFormatFlags":
                                    defProp.sNoClientFormatFlags = reader.Value;
                                    break;
                                case "PostEdit":
                                    defProp.sPostEdit = reader.Value;
                                    break;
                                case "ConfigFormat":
                                    // The trimmed value is stored as found, then compared exactly
                                    // with the expected format in sVerInfo. On a mismatch the user
                                    // may continue with Yes, while No returns false at once,
                                    // skipping the Scale pass and the filter setup.
                                    sVerInfo.cConfigFormatFound = reader.Value.Trim();
                                    if (String.Compare(reader.Value.Trim(), sVerInfo.cConfigFormat.Trim()) != 0)
                                    {
                                        string sMessage = string.Format(PcdStrings.ERR_WRONG_CONFIG_VERSION, reader.Value, sVerInfo.cConfigFormat);
                                        if (MessageBox.Show(sMessage, PcdStrings.WARNING_HEAD, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                                            return false;
                                    }
                                    break;
                                case "ConfigSubversion":
                                    sVerInfo.cConfigSubersion = reader.Value.Trim();
                                    break;
                                case "UserVersion":
                                    sVerInfo.cUserVersion = reader.Value.Trim();
                                    break;
                                case "HelpFile":
                                    sHelpfile = reader.Value;
                                    break;
                                case "Client":
                                    // Besides setting the client mode, the current property is
                                    // also added to the client default, so inside an Object it
                                    // ends up in both the server and the client object; outside
                                    // the global list this needs an open Object.
                                    defProp.sClientMode = reader.Value.Trim();
                                    if (nPos != EnumXmlPos.GblObj) defClObj.AddProperty(defProp);
                                    break;
                                case "SymbolType":
                                    defProp.nSymbolFilter = OpenSymbolDlg.ParseSymbolFlags(reader.Value);
                                    break;
                                case "Group":
                                    defProp.GroupList.Add(reader.Value);
                                    break;
                                case "Upload":
                                    // Upload and Disassembler are global settings, kept as plain
                                    // strings.
                                    sUpload = reader.Value;
                                    break;
                                case "Disassembler":
                                    sDisassembler = reader.Value;
                                    break;
                                default :
                                    break;
                            }
                            // Clearing after every text node means only the first text node after
                            // a remembered element is used.
                            sType = "";
                            break;
                        case XmlNodeType.CDATA:
                        case XmlNodeType.EntityReference:
                        case XmlNodeType.ProcessingInstruction:
                        case XmlNodeType.Comment:
                        case XmlNodeType.Document:
                        case XmlNodeType.DocumentType:
                        case XmlNodeType.XmlDeclaration:
                            break;
                        case XmlNodeType.EndElement:
                            {
                                // Dropping the current property and object pair on their end tags
                                // keeps later text from attaching to them; nPos is left unchanged.
                                if (reader.Name == "Property")
                                {
                                    defProp = null;
                                }
                                else if (reader.Name == "ClientProperty")
                                {
                                    defProp = null;
                                }
                                else if (reader.Name == "Object")
                                {
                                    defObj = null;
                                    defClObj = null;
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception)
            {
                // A parse error still keeps every object and property read so far in the lists.
                bResult = false;
            }

            // Runs even after a failed parse: each property of every server default object that
            // does not hide the Scale flag gets a Scale flag of 1.0; client defaults are not
            // touched.
            foreach (PCD3Object obj in DefObjList)
            {
                if (obj.PropList != null)
                {
                    foreach (PCD3Property prop in obj.PropList)
                    {
                        if (!prop.HideFlag(HideFlags.Scale))
                        {
                            prop.AddFlag("Scale", "1.0");
                        }
                    }
                }
            }
            
            // The filter is filled with every default object's shortcut only on success; since
            // FilterAll appends, a second read adds duplicates.
            if (bResult) FilterAll();
            return bResult;
        }

        /// <summary>
        /// One entry of a choice list: sDispVal is shown, through ToString in list controls, and
        /// sWriteVal is the value written.
        /// </summary>
        internal class ChoiceValueType
        {
            public ChoiceValueType() { }
            internal string sDispVal = "";
            internal string sWriteVal = "";
            internal bool useWriteVal = false; //Use different value for writing selected item in choice list
            public override string ToString()
            {
                return sDispVal;
            }
        }

        /// <summary>
        /// Parses the file recorded in sXmlConfigFile, so ReadConfigXML must have run first. Ident
        /// texts of the form shortcut|name build a group of keys, and each Value text in the group
        /// becomes one entry per key whose name equals sName and whose shortcut equals sObjShortCut
        /// or is *. Errors are swallowed, and the entries collected so far are returned.
        /// </summary>
        internal ArrayList ReadValueListXML(string sFile, string sObjShortCut, string sName)
        {
            ArrayList valueList = new ArrayList();
            try
            {
                //  data files
                XmlTextReader reader = new XmlTextReader(sXmlConfigFile);
                reader.XmlResolver = null;
                ArrayList valueListObjShortcut = new ArrayList();
                ArrayList valueListPropName = new ArrayList();
                // Each of the three element flags is set by its element and consumed by the next
                // text node; bIdentNon_ASCII marks an open group of Ident keys, and bNon_ASCII
                // records a matching WriteValue of true.
                bool bIdentXML = false;
                bool bIdentValues = false;
                bool bIdentNon_ASCII = false;
                bool bIdentWriteVal = false;
                bool bNon_ASCII = false;
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            switch (reader.Name)
                            {
                                case "Ident":
                                    bIdentXML = true;
                                    break;
                                case "Value":
                                    bIdentValues = true;
                                    break;
                                case "WriteValue":
                                    bIdentWriteVal = true;
                                    break;
                                default:
                                    break;
                            }
                            break;
                        case XmlNodeType.Text:
                            if (bIdentXML == true)
                            {
                                // The first Ident after a Value starts a new group; consecutive
                                // Ident texts add to the current one.
                                if (bIdentNon_ASCII == false)
                                {
                                    valueListObjShortcut.Clear();
                                    valueListPropName.Clear();
                                }
                                bIdentNon_ASCII = true;
                                char[] cSep = { '|' };
                                string[] sTemp = reader.Value.Split(cSep);
                                // Ident text without a | is skipped, and anything after the second
                                // part is ignored.
                                if (sTemp.GetLength(0) >= 2)
                                {
                                    valueListObjShortcut.Add(sTemp[0]);
                                    valueListPropName.Add(sTemp[1]);
                                }
                                bIdentXML = false;
                            }
                            else if (bIdentValues == true)
                            {
                                // A Value closes the Ident group, so the next Ident clears the
                                // keys.
                                bIdentNon_ASCII = false;
                                for (int i = 0; i < valueListPropName.Count; i++)
                                {
                                    // A Value matching two keys of the group, e.g. both shortcut *
                                    // and the exact shortcut, is added twice.
                                    if ((sName == valueListPropName[i].ToString()) && ((sObjShortCut == valueListObjShortcut[i].ToString()) || (valueListObjShortcut[i].ToString() == "*")))
                                    {
                                        PCD3Config.ChoiceValueType cVal = new PCD3Config.ChoiceValueType();
                                        char[] cSep = { ',' };
                                        string[] sTemp = reader.Value.Split(cSep);
                                        // Display and write value are split at the first comma,
                                        // with @@ standing for a literal comma: Off@@low,0 gives
                                        // display Off,low and write value 0; a text without a
                                        // comma uses itself for both.
                                        if (sTemp.GetLength(0) >= 2)
                                        {
                                            cVal.sDispVal = sTemp[0].Replace("@@", ",");
                                            cVal.sWriteVal = sTemp[1].Replace("@@", ",");
                                        }
                                        else if (sTemp.GetLength(0) == 1)
                                        {
                                            cVal.sDispVal = sTemp[0].Replace("@@", ",");
                                            cVal.sWriteVal = sTemp[0].Replace("@@", ",");
                                        }
                                        else
                                        {
                                            cVal.sDispVal = "";
                                            cVal.sWriteVal = "";
                                        }
                                        // bNon_ASCII is never reset, so once a matching WriteValue
                                        // of true is seen, this entry and every later one uses the
                                        // write value.
                                        cVal.useWriteVal = bNon_ASCII;
                                        valueList.Add(cVal);
                                    }
                                }
                                bIdentValues = false;
                            }
                            else if (bIdentWriteVal == true)
                            {
                                bIdentWriteVal = false;
                                for (int i = 0; i < valueListPropName.Count; i++)
                                {
                                    if ((sName == valueListPropName[i].ToString()) && ((sObjShortCut == valueListObjShortcut[i].ToString()) || (valueListObjShortcut[i].ToString() == "*")))
                                    {
                                        // Only the exact spellings true and TRUE count; True does
                                        // not.
                                        if (reader.Value == "true" || reader.Value == "TRUE")
                                        {
                                            bNon_ASCII = true;
                                        }
                                    }
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception)
            {
            }
            return valueList;
        }

        /// <summary>
        /// Returns the first server in the device list, or null if there is none.
        /// </summary>
        internal PCD3Device GetServerDevice()
        {
            foreach (PCD3Device dev in DeviceList)
            {
                if (dev.IsServer())
                {
                    return dev;
                }
            }
            return null;
        }

        /// <summary>
        /// Same scan as GetServerDevice, reduced to whether one was found.
        /// </summary>
        internal bool CheckIfServerExist()
        {
            foreach (PCD3Device dev in DeviceList)
            {
                if (dev.IsServer())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Matches by device ID among non-server devices only, so a server with the same ID is
        /// skipped.
        /// </summary>
        internal PCD3Device GetClientDevice(int nID)
        {
            foreach (PCD3Device dev in DeviceList)
            {
                if (dev.nID == nID && !dev.IsServer())
                {
                    return dev;
                }
            }
            return null;
        }

        /// <summary>
        /// Shortcut, a space, then the ID: shortcut AI and ID 3 give AI 3; addresses passed to the
        /// existence checks must use this form to match.
        /// </summary>
        internal string BuildObjAddr(int nID, string sShortcut)
        {
            return String.Format("{0} {1}", sShortcut, nID);
        }

        /// <summary>
        /// devSelf is excluded by reference, so a device keeps its own ID when edited; pass null to
        /// test a new device against every entry.
        /// </summary>
        internal bool CheckIfDevExist(PCD3Device devSelf, int nID)
        {
            foreach (PCD3Device dev in DeviceList)
            {
                if (dev.nID == nID && devSelf!=dev)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// objSelf is skipped by reference, and null checks every object. Because &amp;&amp; binds
        /// tighter than ||, an object conflicts when its built address equals sAddr, or, on a
        /// server device only, when its name equals sName.
        /// </summary>
        internal bool CheckIfObjExist(PCD3Device dev, PCD3Object objSelf, string sAddr, string sName)
        {
            foreach (PCD3Object obj in dev.ObjList)
            {
                if (objSelf==null || objSelf!=obj)
                {
                    if (sAddr == BuildObjAddr(obj.nID, obj.sShortcut) || dev.IsServer() && obj.sName == sName)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same test as CheckIfObjExist, but returns the first conflicting object instead of a
        /// flag.
        /// </summary>
        internal PCD3Object GetIfObjExist(PCD3Device dev, PCD3Object objSelf, string sAddr, string sName)
        {
            foreach (PCD3Object obj in dev.ObjList)
            {
                if (objSelf==null || objSelf!=obj)
                {
                    if (sAddr == BuildObjAddr(obj.nID, obj.sShortcut) || dev.IsServer() && obj.sName == sName) 
                        return obj;
                }
            }
            return null;
        }
        /// <summary>
        /// Both templates stay null until ReadConfigXML meets a ServerDevice or ClientDevice
        /// element, and each new element replaces the previous template.
        /// </summary>
        internal PCD3Device DefaultServerDevice = null;
        internal PCD3Device DefaultClientDevice = null;

        internal void AddDevice(PCD3Device aDevice)
        {
            if (aDevice != null) DeviceList.Add(aDevice);
        }
        /// <summary>
        /// Removes by position in DeviceList, not by device ID; an index out of range makes
        /// ArrayList throw.
        /// </summary>
        internal void DelDevice(int nID)
        {
            DeviceList.RemoveAt(nID);
        }
        /// <summary>
        /// ArrayList.Contains and Remove compare with Equals; a device not in the list is ignored.
        /// </summary>
        internal void DelDevice(PCD3Device rdevice)
        {
            if (DeviceList.Contains(rdevice))
            {
                DeviceList.Remove(rdevice);
            }
        }

        /// <summary>
        /// Exact, case-sensitive match on the server default's shortcut; the first match wins.
        /// </summary>
        internal PCD3Object GetDefObjFromShortcut(string sShortcut)
        {
            int itemsCount = DefObjList.Count;
            for (int count = 0; count < itemsCount; count++)
            {
                string obj = ((PCD3Object)DefObjList[count]).sShortcut;
                if (obj == sShortcut)
                {
                    return (PCD3Object)DefObjList[count];
                }
            }
            return null;
        }

        /// <summary>
        /// Index into DefObjList, or -1; because ReadConfigXML adds object pairs together, the same
        /// index finds the matching client default in DefClObjList.
        /// </summary>
        internal int GetDefObjIndexFromShortcut(string sShortcut)
        {
            int itemsCount = DefObjList.Count;
            for (int count = 0; count < itemsCount; count++)
            {
                string obj = ((PCD3Object)DefObjList[count]).sShortcut;
                if (obj == sShortcut)
                {
                    return count;
                }
            }
            return -1;
        }
        /// <summary>
        /// Client shortcuts carry the suffix added during reading, so search with e.g. AI_CL rather
        /// than AI.
        /// </summary>
        internal PCD3Object GetDefClObjFromShortcut(string sShortcut)
        {
            int itemsCount = DefClObjList.Count;
            for (int count = 0; count < itemsCount; count++)
            {
                string obj = ((PCD3Object)DefClObjList[count]).sShortcut;
                if (obj == sShortcut)
                {
                    return (PCD3Object)DefClObjList[count];
                }
            }
            return null;
        }

        /// <summary>
        /// Server and client defaults share their type text, so GetDefClObjFromType can be called
        /// with the same value.
        /// </summary>
        internal PCD3Object GetDefObjFromType(string sType)
        {
            int itemsCount = DefObjList.Count;
            for (int count = 0; count < itemsCount; count++)
            {
                string obj = ((PCD3Object)DefObjList[count]).sType;
                if (obj == sType)
                {
                    return (PCD3Object)DefObjList[count];
                }
            }
            return null;
        }

        internal PCD3Object GetDefClObjFromType(string sType)
        {
            int itemsCount = DefClObjList.Count;
            for (int count = 0; count < itemsCount; count++)
            {
                string obj = ((PCD3Object)DefClObjList[count]).sType;
                if (obj == sType)
                {
                    return (PCD3Object)DefClObjList[count];
                }
            }
            return null;
        }

        /// <summary>
        /// Adds every server default's shortcut without clearing first; call FilterNone beforehand
        /// to avoid duplicates.
        /// </summary>
        internal void FilterAll()
        {
            foreach (PCD3Object prop in DefObjList)
            {
                FilterAdd(prop.sShortcut);
            }
        }

        internal void FilterNone()
        {
            FilterList.Clear();
        }

        /// <summary>
        /// Duplicates are allowed, and FilterContains uses Equals, so shortcut strings match by
        /// value.
        /// </summary>
        internal void FilterAdd(object sShort)
        {
            FilterList.Add(sShort);
        }

        internal int FilterCount()
        {
            return FilterList.Count;
        }

        internal bool FilterContains(object sShort)
        {
            return FilterList.Contains(sShort);
        }

        /// <summary>
        /// Server defaults, filled by ReadConfigXML in the same order as DefClObjList.
        /// </summary>
        internal ArrayList DefObjList = new ArrayList();
        internal ArrayList DefClObjList = new ArrayList();
        /// <summary>
        /// The project's devices; the server is found through IsServer, clients by ID.
        /// </summary>
        internal ArrayList DeviceList = new ArrayList();
        /// <summary>
        /// Shortcuts currently included, managed by the filter methods above.
        /// </summary>
        protected ArrayList FilterList = new ArrayList();
        internal PCD3Datalink pcd3Datalink = new PCD3Datalink();
        internal string sClientObjType = "Client";
        /// <summary>
        /// Applied to client shortcuts while reading, so changing it afterwards does not rename
        /// defaults already read.
        /// </summary>
        internal string sClientObjShortcut = "CL";
        internal string sUpload = "";
        internal string sDisassembler = "";
    }
}
