using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using ElveRo.PG5.SymbolManager;
using ElveRo.PG5.SymUtils;

namespace ElveRo.PG5.SymbolDB
{
    /// <summary>
    /// The symbol database of a file: a Symbols DataSet, with the text parser through which the
    /// importers insert symbols ("{FullName}\t{Type}\n" formats naming the columns), and the
    /// text selects and updates that the helpers and the symbol editor use.
    /// </summary>
    public partial class SymbolDataBase
    {
        Symbols m_ds;
        /// <summary>Column names and the separator that follows each, of the parser and of the output format.</summary>
        List<string> m_ParserFields = new List<string>();
        List<string> m_ParserSeparators = new List<string>();
        string m_sToStringFormat = "{FullName}\t{Type}\t{Expression}\t{Comment}\n";
        string m_sDefaultValue = "";
        string m_sErrorText = "";
        /// <summary>Lines of a symbol file that are no symbols (directives), kept to be written back.</summary>
        public List<string> ExtraLines = new List<string>();
        /// <summary>While set, changes do not mark the database modified.</summary>
        public bool DisableModifyEvent = false;

        /// <summary>Makes the DataSet and its types; with bInited the tables are ready for editing.</summary>
        public void Init(bool bInited)
        {
            m_ds = new Symbols();
            m_ds.Init();
            m_ds.SetInited(bInited);
        }

        public Symbols GetDataSet()
        {
            return m_ds;
        }

        public void Clear()
        {
            m_ds.ClearTables();
            m_ds.m_LocalNames.Clear();
        }

        /// <summary>Holds the update of the views back while many rows change (loading, a drop), and asks for it again; the editing events (undo, group names) stay on.</summary>
        public void EnableUpdate(bool bEnable)
        {
            m_ds.SetUpdate(bEnable);
        }

        public void SetOwner(string sFile, bool bModified)
        {
            m_ds.FOwner = sFile;
            SetModified(bModified);
        }

        public string GetOwner()
        {
            return m_ds.FOwner;
        }

        public void SetReadOnly(bool bState)
        {
            m_ds.SetReadOnly(bState);
        }

        public void SetModified(bool bState)
        {
            if (!DisableModifyEvent || !bState)
                m_ds.Modified = bState;
        }

        /// <summary>The value of the parser's columns that a line leaves empty.</summary>
        public void SetDefaultValue(string sValue)
        {
            m_sDefaultValue = sValue;
        }

        static eErrorValues ParseFormat(string sFormat, List<string> fields, List<string> separators)
        {
            fields.Clear();
            separators.Clear();
            int iPos = sFormat.IndexOf('{');
            while (iPos >= 0)
            {
                int iEnd = sFormat.IndexOf('}', iPos);
                if (iEnd < 0)
                    return eErrorValues.FormatError;
                fields.Add(sFormat.Substring(iPos + 1, iEnd - iPos - 1));
                iPos = sFormat.IndexOf('{', iEnd);
                separators.Add(iPos < 0 ? sFormat.Substring(iEnd + 1) : sFormat.Substring(iEnd + 1, iPos - iEnd - 1));
            }
            return fields.Count > 0 ? eErrorValues.NoError : eErrorValues.FormatError;
        }

        /// <summary>Sets the format of the lines that Insert reads.</summary>
        public eErrorValues SetSymbolParser(string sFormat)
        {
            eErrorValues e = ParseFormat(sFormat, m_ParserFields, m_ParserSeparators);
            foreach (string sField in m_ParserFields)
            {
                if (!m_ds.SymbolTable.Columns.Contains(sField))
                    e = eErrorValues.FormatError;
            }
            return e;
        }

        /// <summary>Sets the format in which Select gives the symbols back.</summary>
        public void SetSymbolToStringFormat(string sFormat)
        {
            m_sToStringFormat = sFormat;
        }

        /// <summary>
        /// Reads the first line of sLine by the parser format into column values; with bInsert the
        /// symbol is added (its ID is given as "ID"), with bCheck its name is checked. Null when the
        /// line does not match the format.
        /// </summary>
        public Hashtable ParseSymbol(Symbols ds, string sLine, bool bInsert, bool bCheck)
        {
            Hashtable values = new Hashtable();
            int iPos = 0;
            for (int i = 0; i < m_ParserFields.Count; i++)
            {
                string sSep = m_ParserSeparators[i];
                int iEnd = sSep.Length == 0 ? sLine.Length : sLine.IndexOf(sSep, iPos);
                if (iEnd < 0)
                {
                    // a line that ends early leaves the last columns empty
                    if (sSep.TrimEnd('\r', '\n').Length > 0 || i < m_ParserFields.Count - 1)
                        return null;
                    iEnd = sLine.Length;
                }
                string sValue = sLine.Substring(iPos, iEnd - iPos).TrimEnd('\r');
                // fields past the last one of the format are left out
                if (i == m_ParserFields.Count - 1 && i > 0 && m_ParserSeparators[0].Length > 0 && sValue.Contains(m_ParserSeparators[0]))
                    sValue = sValue.Remove(sValue.IndexOf(m_ParserSeparators[0]));
                values[m_ParserFields[i]] = sValue.Length > 0 ? sValue : m_sDefaultValue;
                iPos = Math.Min(sLine.Length, iEnd + sSep.Length);
            }
            if (bInsert)
            {
                int iScope = values["ScopeID"] == null ? (int)Symbols.Scopes.Public : SymbolHelpers.GetSymbolScope((string)values["ScopeID"]);
                string sName = Value(values, "FullName");
                int id = ds.AddSymbolI(sName, Value(values, "Type"), Value(values, "Expression"), Value(values, "InitValue"),
                    Value(values, "Comment"), iScope, -1, false, ds.FOwner, 0, -1);
                DataRow dr = ds.SymbolTable.FindByID(id);
                foreach (string sField in m_ParserFields)
                {
                    if (sField != "FullName" && sField != "Type" && sField != "Expression" && sField != "Comment" && sField != "ScopeID" && Value(values, sField).Length > 0)
                        ds.SetRowField(ds.SymbolTable, ref dr, Value(values, sField), sField);
                }
                foreach (string sTag in Value(values, "Tags").Split(','))
                {
                    int iTag = ds.AddTagI(sTag, "", false);
                    if (iTag > -1)
                        ds.AddSymbolToTagGroupI((int)dr["ID"], iTag);
                }
                values["ID"] = dr["ID"];
                if (bCheck && !ds.CheckSymbolName(dr, true))
                {
                    DataRow[] errors = ds.SymbolErrorTable.Select(string.Format("SymbolID = {0}", dr["ID"]));
                    m_sErrorText = sName;
                    values["Error"] = errors.Length > 0 ? (int)errors[0]["ErrorID"] : (int)SymbolErrors.NameInvalid;
                }
            }
            values["Rest"] = sLine.Substring(iPos);
            return values;
        }

        static string Value(Hashtable values, string sField)
        {
            return values[sField] == null ? "" : values[sField].ToString();
        }

        /// <summary>
        /// Adds the symbols of the lines (parser format). Gives the ID of the last one, or a
        /// negative error (see GetErrorDesc) when a line does not match or a name is not valid.
        /// </summary>
        public int Insert(string sLines)
        {
            int iRet = (int)eErrorValues.ParseError;
            while (sLines.Length > 0)
            {
                Hashtable values = ParseSymbol(m_ds, sLines, true, true);
                if (values == null)
                {
                    m_sErrorText = sLines.TrimEnd('\r', '\n');
                    return (int)eErrorValues.ParseError;
                }
                iRet = values["Error"] != null ? -(int)values["Error"] : (int)values["ID"];
                sLines = (string)values["Rest"];
            }
            return iRet;
        }

        /// <summary>The text of a negative result of Insert or SetSymbolParser.</summary>
        public string GetErrorDesc(int iError)
        {
            string sError = -iError > (int)SymbolErrors.First && -iError < (int)SymbolErrors.Last ?
                ((SymbolErrors)(-iError)).ToString() : ((eErrorValues)iError).ToString();
            return string.Format("{0} ({1}): {2}", sError, -iError, m_sErrorText);
        }

        static string Format(DataRow[] rows, string sFormat)
        {
            StringBuilder sb = new StringBuilder();
            foreach (DataRow dr in rows)
            {
                string sLine = sFormat;
                foreach (DataColumn dc in dr.Table.Columns)
                    sLine = sLine.Replace("{" + dc.ColumnName + "}", dr[dc].ToString());
                sb.Append(sLine);
            }
            return sb.ToString();
        }

        /// <summary>The symbols that the filter selects, in the format of SetSymbolToStringFormat.</summary>
        public string Select(string sFilter, string sSort)
        {
            return Format(m_ds.SymbolTable.Select(sFilter, sSort), m_sToStringFormat);
        }

        /// <summary>Sets "Column = value" on the symbols that the filter selects; gives their number, -1 on error.</summary>
        public int Update(string sFilter, string sUpdate)
        {
            int iPos = sUpdate.IndexOf('=');
            if (iPos < 0)
                return -1;
            string sColumn = sUpdate.Substring(0, iPos).Trim();
            string sValue = sUpdate.Substring(iPos + 1).Trim();
            try
            {
                DataRow[] rows = m_ds.SymbolTable.Select(sFilter);
                foreach (DataRow row in rows)
                {
                    DataRow dr = row;
                    m_ds.SetRowField(m_ds.SymbolTable, ref dr, sValue, sColumn);
                }
                return rows.Length;
            }
            catch (Exception e)
            {
                m_sErrorText = e.Message;
                return -1;
            }
        }

        public int AddTag(string sName, string sComment, bool bReadOnly)
        {
            return m_ds.AddTagI(sName, sComment, bReadOnly);
        }

        public bool AddSymbolToTagGroup(int iSymbol, int iTag)
        {
            return m_ds.AddSymbolToTagGroupI(iSymbol, iTag);
        }

        public int AddGroup(string sName, string sComment, string sSource, int iBlock, bool bReadOnly)
        {
            int id = m_ds.AddGroupI(sName, sComment, iBlock, bReadOnly, false, false, false);
            DataRow dr = m_ds.GroupTable.FindByID(id);
            if (dr != null)
                dr["Source"] = sSource;
            return id;
        }

        public int AddDBElement(int iSymbol, string sName, int iIndex, string sFormat, string sValue, string sComment)
        {
            return m_ds.AddDBElementI(iSymbol, sName, iIndex, sFormat, sValue, sComment);
        }

        /// <summary>The format of the lines that GetDBItems gives: the DBElementTable columns.</summary>
        public static string GetDBItemsFormatString()
        {
            return "{ID}\t{SymbolID}\t{Name}\t{Index}\t{Format}\t{InitValue}\t{Comment}\n";
        }

        /// <summary>The data block elements that the filter selects, one line each (GetDBItemsFormatString).</summary>
        public string GetDBItems(string sFilter, string sSort)
        {
            return Format(m_ds.DBElementTable.Select(sFilter, sSort), GetDBItemsFormatString());
        }

        /// <summary>True when the symbol has an error (not only a warning) in the error table.</summary>
        public bool SymbolHasFatalError(int iSymbol)
        {
            return m_ds.SymbolErrorTable.Select(string.Format("SymbolID = {0} AND ErrorID > {1} AND ErrorID < {2}",
                iSymbol, (int)SymbolErrors.First, (int)SymbolErrors.Last)).Length > 0;
        }
    }
}
