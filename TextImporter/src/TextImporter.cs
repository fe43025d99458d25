/*
 * Reads and writes tab-separated symbol text files for a symbol database. OpenFile reads every
 * line first, drops a matching header, reshapes each line into four tab fields plus a fixed scope
 * value, and inserts it through the parser template set just before. SaveFile and SaveFileFromID
 * build the header and one line per row with SaveDataRow in memory, then write the text in a
 * single call. All problems, including plain warnings, pile up in FErrors until ClearErrors is
 * called; the file methods never clear it themselves.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using ElveRo.PG5.SymbolDB;
using ElveRo.PG5.DBInterface;

namespace ElveRo.PG5.Importer
{
    public class TextImporter : ISymbolDBHandler
    {
        /// <summary>
        /// Saves write this first, and OpenFile skips the first line only when it compares equal to
        /// this text.
        /// </summary>
        private const string sHeader = "SYMBOLNAME\tTYPE\tADDRESS\tCOMMENT";
        /// <summary>
        /// Holds StErrorMessage entries from AddError; the entries stay across calls, so counts
        /// include earlier operations.
        /// </summary>
        private ArrayList FErrors = new ArrayList();
        private int m_optionFlag;

        public TextImporter()
        {
        }

        #region ISymbolDBHandler Members
        #region Properties
        public string Extension
        {
            get { return "*.txt"; }
        }

        public string Description
        {
            get { return "Symbol Text Files"; }
        }

        public bool IsExportable
        {
            get { return true; }
        }

        public int OptionFlag
        {
            set { m_optionFlag = value; }
            get { return m_optionFlag; }
        }
        #endregion

        #region FileHandling
        #region ErrorMessage
        public int GetErrorCount()
        {
            return FErrors.Count;
        }

        /// <summary>
        /// When index is not below the count, returns false and leaves st as it was.
        /// </summary>
        public bool GetErrorMessage(int index, ref StErrorMessage st)
        {
            if (FErrors.Count > index)
            {
                st = (StErrorMessage)FErrors[index];
                return true;
            }
            return false;
        }

        public void ClearErrors()
        {
            FErrors.Clear();
        }

        /// <summary>
        /// Every entry is marked eMsgType.Error, even the save warnings. pos is stored as text: 0
        /// for file-level problems, a line number otherwise.
        /// </summary>
        private void AddError(eErrorType eType, string sDesc, string module, int pos)
        {
            StErrorMessage stError = new StErrorMessage();
            stError.ErrorID = (int)eType;
            stError.type = eMsgType.Error;
            stError.Description = sDesc;
            stError.Module = module;
            stError.Source = pos.ToString();
            FErrors.Add(stError);
        }
        #endregion

        /// <summary>
        /// Returns false only when the file is missing or cannot be read. Format and database
        /// problems on single lines are recorded, but the result stays true.
        /// </summary>
        public bool OpenFile(string sFile, SymbolDataBase db)
        {
            bool bRet = true;
            if (File.Exists(sFile))
            {
                db.SetOwner(sFile, false);
                ArrayList aLines = new ArrayList();
                try
                {
                    // The true argument lets a byte order mark in the file override
                    // Encoding.Default.
                    using (TextReader tr = new StreamReader(sFile, 
                        Encoding.Default, true, 8192))
                    {
                        string s = null;
                        while ((s = tr.ReadLine()) != null)
                        {
                            aLines.Add(s);
                        }
                    }
                }
                catch (Exception e)
                {
                    // Dropping the lines read so far means a failed read inserts nothing, but the
                    // read-only check below still runs.
                    AddError(eErrorType.FileError, e.Message, sFile, 0);
                    aLines.Clear();
                    bRet = false;
                }
                if (aLines.Count > 0)
                {
                    // Without an exact match the first line is treated as a symbol and inserted.
                    if (aLines[0].ToString().CompareTo(sHeader) == 0)
                    {
                        // remove headerline		
                        aLines.RemoveAt(0);
                    }
                    // Each line built below must follow this five-field layout, with the scope
                    // last and a newline at the end.
                    db.SetSymbolParser("{FullName}\t{Type}\t{Expression}\t{Comment}\t{ScopeID}\n");
                    int nLine = 0;

                    foreach (string sLine in aLines)
                    {
                        ++nLine;
                        if (sLine.Length > 0)
                        {
                            string[] sToks = sLine.Split('\t');
                            // The line is reported but still inserted, using only its first four
                            // fields.
                            if (sToks.Length > 4)
                            {
                                AddError(eErrorType.FormatError,
                                    "Too many part of symbol definition", sFile, nLine);
                            }
                            StringBuilder sb = new StringBuilder();
                            // Missing fields become empty: "Motor\tF\t100" becomes
                            // "Motor\tF\t100\t\t1\n".
                            for (int j = 0; j < 4; ++j)
                            {
                                if (j < sToks.Length)
                                {
                                    sb.Append(sToks[j]);
                                }
                                sb.Append("\t");
                            }
                            sb.Append("1\n");	// added as Local Symbol
                            int nRes = db.Insert(sb.ToString());
                            // A negative result means the database rejected the line, and its own
                            // description is logged.
                            if (nRes < 0)
                            {
                                AddError(eErrorType.DataBaseError,
                                    db.GetErrorDesc(nRes), sFile, nLine);
                            }
                        }
                    }
                }
                // A read-only file makes the database read-only even if some lines failed.
                FileAttributes att = File.GetAttributes(sFile);
                if ((att & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    db.SetReadOnly(true);
                }
            }
            else
            {
                AddError(eErrorType.FileError, "File does not exist", sFile, 0);
                bRet = false;
            }
            return bRet;
        }

        /// <summary>
        /// Saves one DataRow into StringBuilder
        /// </summary>
        /// <param name="dr">DataRow to be saved</param>
        /// <param name="sb">StringBuilder as destination</param>
        /// <param name="db">SymbolDataBase</param>
        private void SaveDataRow(DataRow dr, StringBuilder sb, SymbolDataBase db)
        {
            string sFullName = dr["FullName"].ToString();
            string sExpr = dr["Expression"].ToString();
            // A row with no name gets one made from its type and expression. For example, Type F
            // and Expression 100 give "__abs__F_100".
            if (sFullName.Length == 0)
            {
                sFullName = string.Format("__abs__{0}_{1}",
                    dr["Type"].ToString(),
                    dr["Expression"].ToString());
            }
            // Each row ends with \r\n, which ReadLine splits on when the file is read back.
            sb.Append(string.Format("{0}\t{1}\t{2}\t{3}\r\n",
                sFullName,
                dr["Type"].ToString(),
                sExpr,
                dr["Comment"].ToString()));
        }

        /// <summary>
        /// filter is a DataTable.Select expression. When it is null or empty, only rows with
        /// Deleted = 0 are written.
        /// </summary>
        public bool SaveFile(string sFile, SymbolDataBase db, string filter)
        {
            bool bRet = true;
            // An existing read-only file stops the save; a missing file is created by the writer.
            if (File.Exists(sFile))
            {
                FileAttributes att = File.GetAttributes(sFile);
                if ((att & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    AddError(eErrorType.FileError, "File is read-only", sFile, 0);
                    bRet = false;
                }
            }
            if (bRet)
            {
                // This warning is added whenever the save proceeds, so the error count is at least
                // one even after a successful save.
                AddError(eErrorType.FormatError,
                    "This format saves only Symbol Name, Type, Expression and Comment, all other values are lost",
                    sFile, 0);
                StringBuilder content = new StringBuilder();

                content.Append(sHeader);
                content.Append("\r\n");
                if (filter == null || filter.Length == 0)
					filter = "Deleted = 0";	// filter out deleted symbols
                // Rows come in the order Select returns them.
                DataRow[] symRows = ((Symbols)db.GetDataSet()).SymbolTable.Select(filter);
                foreach (DataRow dr in symRows)
                {
                    SaveDataRow(dr, content, db);
                }
                try
                {
                    // The header makes the content non-empty, so the buffer size passed here is
                    // always positive.
                    using (TextWriter tr = new StreamWriter(sFile, false,
                        Encoding.Default, content.ToString().Length))
                    {
                        // WriteLine adds one more line break, which leaves a blank last line;
                        // OpenFile ignores it because empty lines are skipped.
                        tr.WriteLine(content.ToString());
                        tr.Flush();
                    }
                }
                catch (Exception e)
                {
                    AddError(eErrorType.FileError, e.Message, sFile, 0);
                    bRet = false;
                }

            }
            return bRet;
        }

        /// <summary>
        /// Writes one line per entry of p_IDList in list order, looking each up in symTable rather
        /// than in db. An ID listed twice is written twice.
        /// </summary>
        public bool SaveFileFromID(string sFile, SymbolDataBase db, Symbols symTable, List<int> p_IDList)
        {
            bool bRet = true;
            if (File.Exists(sFile))
            {
                FileAttributes att = File.GetAttributes(sFile);
                if ((att & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    AddError(eErrorType.FileError, "File is read-only", sFile, 0);
                    bRet = false;
                }
            }
            if (bRet)
            {
                // Like SaveFile, this warning is recorded whenever the save proceeds.
                AddError(eErrorType.FormatError,
                    "This format saves only Symbol Name, Type, Expression and Comment, all other values are lost",
                    sFile, 0);
                StringBuilder content = new StringBuilder();

                content.Append(sHeader);
                content.Append("\r\n");
                foreach (int id in p_IDList)
                {
                    DataRow symRow = symTable.SymbolTable.FindByID(id);
                    SaveDataRow(symRow, content, db);
                }
                try
                {
                    using (TextWriter tr = new StreamWriter(sFile, false,
                        Encoding.Default, content.ToString().Length))
                    {
                        tr.WriteLine(content.ToString());
                        tr.Flush();
                    }
                }
                catch (Exception e)
                {
                    AddError(eErrorType.FileError, e.Message, sFile, 0);
                    bRet = false;
                }

            }
            return bRet;
        }

        #endregion

        public bool AddSymbolsFromString(string sLines, SymbolDataBase db)
        {
            return false;   // not implemented
        }

        public bool SaveToString(ref string sLines, SymbolDataBase db, string sFilter)
        {
            return false;   // not implemented
        }

        public bool FilterSymbols(string sTags, SymbolDataBase db)
        {
            return false;   // not implemented
        }
        #endregion

    }
}
