using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Xml.Serialization;
using ElveRo.PG5.SymbolManager;

namespace ElveRo.PG5.SymbolDB
{
    /// <summary>
    /// What the symbol editor asks of the database: its modes, options and messages, the module
    /// and global symbols beside the file's own, and the data block items.
    /// </summary>
    public partial class SymbolDataBase
    {
        SEOptions m_Options = new SEOptions();
        string m_sGridLayout = "";

        /// <summary>The symbols of the module and of the project beside the file's own (null when there are none).</summary>
        public Symbols ModuleDataSet;
        public Symbols GlobalDataSet;
        /// <summary>The connection to the controller, handed to the data editor.</summary>
        public object cPCDCONN;

        public bool AddressMode;
        public bool AddToGlobal;
        /// <summary>While set, SendToStatusBar and the error messages are not passed on.</summary>
        public bool IgnoreMessage;
        public bool CollectEvents;
        public bool CollectSyntaxChecking;
        public bool EnableCloseSymbolChanged = true;

        public event ShowStatusMsgDelegate ShowStatusMsgEvent;
        public event ShowErrorMsgDelegate ShowErrorMsgEvent;
        public event SelectSymbolDelegate SelectSymbolEvent;
        /// <summary>Shows the references of a symbol (the host's cross reference).</summary>
        public event SymbolSelectedDelegate ShowReferenceEvent;

        public bool ImportDB
        {
            get { return m_ds.m_bImportDB; }
            set { m_ds.m_bImportDB = value; }
        }

        public bool TemplateDB
        {
            get { return m_ds.m_bTemplateDB; }
            set { m_ds.m_bTemplateDB = value; }
        }

        public SEOptions Options
        {
            get { return m_Options; }
        }

        public void LoadOptions()
        {
            if (File.Exists(SEOptions.SEOptionFile))
            {
                using (Stream s = File.OpenRead(SEOptions.SEOptionFile))
                    m_Options = (SEOptions)new XmlSerializer(typeof(SEOptions)).Deserialize(s);
            }
        }

        public void SaveOptions()
        {
            using (Stream s = File.Create(SEOptions.SEOptionFile))
                new XmlSerializer(typeof(SEOptions)).Serialize(s, m_Options);
        }

        public void SetGridLayout(string sLayout)
        {
            m_sGridLayout = sLayout;
        }

        public void EnableSyntaxCheck(bool bEnable)
        {
            m_ds.SyntaxCheck = bEnable;
        }

        public void SetOverride(stOverride st, bool bUse)
        {
            m_ds.m_st = st;
            m_ds.m_bUseOverride = bUse;
        }

        /// <summary>Tells the listeners that the symbols changed, after an update that held the event back.</summary>
        public void FireModifiedEvent()
        {
            if (m_ds.HasChanges())
                SetModified(true);
        }

        public bool SetRowField(Symbols ds, DataTable dt, ref DataRow dr, string sValue, string sColumn)
        {
            return ds.SetRowField(dt, ref dr, sValue, sColumn);
        }

        public int AddSymbol(string sName, string sType, string sExpression, string sInit, string sComment, int iScope, int iBlock, bool bReadOnly)
        {
            return m_ds.AddSymbolI(sName, sType, sExpression, sInit, sComment, iScope, iBlock, bReadOnly, m_ds.FOwner, 0, -1);
        }

        public int GetSymbolCount()
        {
            return m_ds.SymbolTable.Select("Deleted = 0").Length;
        }

        /// <summary>Marks the group deleted when none of its symbols and groups is left, then its parent.</summary>
        public void DeleteEmptyGroup(int iGroup)
        {
            DataRow dr = m_ds.GroupTable.FindByID(iGroup);
            string sFilter = string.Format("GroupID = {0} AND Deleted = 0", iGroup);
            if (dr != null && m_ds.SymbolTable.Select(sFilter).Length == 0 && m_ds.GroupTable.Select(sFilter).Length == 0)
            {
                dr["Deleted"] = 1;
                if ((int)dr["GroupID"] != -1)
                    DeleteEmptyGroup((int)dr["GroupID"]);
            }
        }

        /// <summary>The symbols that no cross reference uses; null when no cross references were collected
        /// (only the assembler's cross reference of a built project, a host program, gives them).</summary>
        public List<int> GetDeleteUnusedSymbols()
        {
            if (m_ds.XRefTable.Rows.Count == 0)
                return null;
            List<int> unused = new List<int>();
            foreach (DataRow dr in m_ds.SymbolTable.Select("Deleted = 0 AND Hidden = 0"))
            {
                if (m_ds.XRefTable.Select(string.Format("SymbolID = {0}", dr["ID"])).Length == 0)
                    unused.Add((int)dr["ID"]);
            }
            return unused;
        }

        public void SendToStatusBar(string sID, bool bError)
        {
            if (IgnoreMessage)
                return;
            string sMsg = m_ds.m_languageManager.GetMessage("@" + sID);
            if (bError && ShowErrorMsgEvent != null)
                ShowErrorMsgEvent(sID, sMsg);
            else if (!bError && ShowStatusMsgEvent != null)
                ShowStatusMsgEvent(sID, sMsg);
        }

        /// <summary>Shows the text of an error number with its parameter, and selects the symbol when given.</summary>
        public void SendErrorMessage(int iError, string sParam, int iSymbol)
        {
            SendErrorMessageString(iError, string.Format(m_ds.m_languageManager.GetMessage("@" + iError), sParam), true);
            if (iSymbol != 0 && SelectSymbolEvent != null)
                SelectSymbolEvent(iSymbol, 0);
        }

        public void SendErrorMessageString(int iError, string sMsg, bool bError)
        {
            if (IgnoreMessage)
                return;
            if (bError && ShowErrorMsgEvent != null)
                ShowErrorMsgEvent(iError.ToString(), sMsg);
            else if (!bError && ShowStatusMsgEvent != null)
                ShowStatusMsgEvent(iError.ToString(), sMsg);
        }

        /// <summary>Lists an error of a file or symbol in the error table.</summary>
        public void AddSymbolError(int iSymbol, string sModule, string sDescription, int iError)
        {
            m_ds.FillSymErrorTable(iSymbol, sModule, sDescription, iError, false);
        }

        public bool HasReferenceHandler()
        {
            return ShowReferenceEvent != null;
        }

        public void ShowReference(int iSymbol)
        {
            if (ShowReferenceEvent != null)
                ShowReferenceEvent(iSymbol, 0);
        }

        public Symbols GetModuleDataSet()
        {
            return ModuleDataSet;
        }

        public Symbols GetGlobalDataSet()
        {
            return GlobalDataSet;
        }

        static int FindSameName(Symbols ds, Symbols other, int iSymbol)
        {
            DataRow dr = ds.SymbolTable.FindByID(iSymbol);
            if (dr == null || other == null)
                return 0;
            DataRow[] rows = other.SymbolTable.Select(string.Format("FullName LIKE '{0}' AND Deleted = 0", dr["FullName"].ToString().Replace("'", "''")));
            return rows.Length > 0 ? (int)rows[0]["ID"] : 0;
        }

        /// <summary>The ID of the module's symbol of the same name, 0 when there is none.</summary>
        public int GetModuleSymbol(int iSymbol)
        {
            return FindSameName(m_ds, ModuleDataSet, iSymbol);
        }

        public int GetGlobalSymbol(int iSymbol)
        {
            return FindSameName(m_ds, GlobalDataSet, iSymbol);
        }

        /// <summary>Select on the project's symbols; empty when there are none.</summary>
        public string GlobalSelect(string sFilter, string sSort)
        {
            return GlobalDataSet == null ? "" : Format(GlobalDataSet.SymbolTable.Select(sFilter, sSort), m_sToStringFormat);
        }

        /// <summary>The module of a symbol's source file; bGlobal when it is the project's symbol file.</summary>
        public string GetModuleName(string sSource, out bool bGlobal)
        {
            bGlobal = GlobalDataSet != null && string.Compare(sSource, GlobalDataSet.FOwner, StringComparison.OrdinalIgnoreCase) == 0;
            return Path.GetFileName(sSource);
        }

        /// <summary>Reads the data by the format ("{Column}" and separators) and writes it again by the format; throws when it does not match.</summary>
        public static string SCreateFormattedString(string sFormat, string sData)
        {
            List<string> fields = new List<string>(), separators = new List<string>();
            ParseFormat(sFormat, fields, separators);
            string sResult = sFormat;
            int iPos = 0;
            for (int i = 0; i < fields.Count; i++)
            {
                int iEnd = sData.IndexOf(separators[i], iPos);
                if (iEnd < 0)
                    throw new FormatException(string.Format("{0}: {1} missing", sData.Trim(), fields[i]));
                sResult = sResult.Replace("{" + fields[i] + "}", sData.Substring(iPos, iEnd - iPos));
                iPos = iEnd + separators[i].Length;
            }
            return sResult;
        }

        /// <summary>Adds a data block element from a line of GetDBItemsFormatString (its ID is given anew).</summary>
        public int AddDBItem(string sLine)
        {
            string[] parts = sLine.TrimEnd('\n').Split('\t');
            int iIndex;
            int.TryParse(parts[3], out iIndex);
            return m_ds.AddDBElementI(int.Parse(parts[1]), parts[2], iIndex, parts[4], parts[5], parts[6]);
        }

        public void DeleteDBItem(string sFilter)
        {
            foreach (DataRow dr in m_ds.DBElementTable.Select(sFilter))
                m_ds.DBElementTable.Rows.Remove(dr);
        }
    }
}
