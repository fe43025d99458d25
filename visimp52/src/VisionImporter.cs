using ElveRo.PG5.DBInterface;
using ElveRo.PG5.SymbolDB;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;

namespace ElveRo.PG5.Importer
{
    /// <summary>
    /// Handler for *.vis tab-separated symbol files. Errors and warnings are collected in FErrors
    /// until ClearErrors is called. Calls do not clear them, so the list grows across imports and
    /// exports.
    /// </summary>
    public class VisionImporter : ISymbolDBHandler
    {
        private ArrayList FErrors = new ArrayList();
        private const string sHeader = "SYMBOLNAME\tTYPE\tADDRESS\tTAGS\tCOMMENT";
        private int m_optionFlag = 0;

        public VisionImporter()
        {
        }

        #region ISymbolDBHandler Members

        /// <summary>
        /// The extension the type has, such as *.sfs, *.vis, *.pgp
        /// </summary>
        public string Extension
        {
            get { return "*.vis"; }
        }

        /// <summary>
        /// The description of the file type, such as "Lanverex PCD Symbol Files"
        /// </summary>
        public string Description
        {
            get { return "Vision Symbol Files"; }
        }

        /// <summary>
        /// Is a format which the importer can also export
        /// </summary>
        public bool IsExportable
        {
            get { return true; }
        }

        public int OptionFlag
        {
            get { return m_optionFlag; }
            set { m_optionFlag = value; }
        }

        public int GetErrorCount()
        {
            return FErrors.Count;
        }

        /// <summary>
        /// Return error message for index.
        /// </summary>
        /// <param name="index">index into error list</param>
        /// <param name="st">the error return structure</param>
        /// <returns>true if error found for index, false otherwise</returns>
        public bool GetErrorMessage(int index, ref StErrorMessage st)
        {
            // A negative index is not caught here, and ArrayList throws for it.
            if (FErrors.Count > index)
            {
                st = (StErrorMessage)FErrors[index];
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Clears any accumulated errors.
        /// </summary>
        public void ClearErrors()
        {
            FErrors.Clear();
        }

        /// <summary>
        /// Every entry is stored with type Error, including warnings, and eType is kept only
        /// as ErrorID. Source holds the line position as text, where 0 means the whole file.
        /// </summary>
        private void AddError(eErrorType eType, string sDesc, string module, int pos)
        {
            StErrorMessage st = new StErrorMessage();
            st.ErrorID = (int)eType;
            st.type = eMsgType.Error;
            st.Description = sDesc;
            st.Module = module;
            st.Source = pos.ToString();
            FErrors.Add(st);
        }

        /// <summary>
        /// Opens a file and returns the symbols as symbol structures
        /// </summary>
        /// <param name="sFile">The filename to open</param>
        /// <param name="db">The symbol database to fill or update.</param>
        /// <returns>true if file was imported, false if there was a serious error
        /// during the import or if the module was not recognized.</returns>
        public bool OpenFile(string sFile, SymbolDataBase db)
        {
            bool bResult = true;
            if (File.Exists(sFile))
            {
                // The owner is set before the file is read, so the database is tagged with this
                // file even when reading fails.
                db.SetOwner(sFile, false);
                ArrayList a = new ArrayList();
                try
                {
                    // UTF8Encoding.Default resolves to Encoding.Default, the system ANSI code
                    // page, not UTF-8. This matches the encoding SaveFile and SaveFileFromID write
                    // with.
                    using (TextReader rd = new StreamReader(sFile, UTF8Encoding.Default))
                    {
                        string s;
                        while ((s = rd.ReadLine()) != null)
                        {
                            a.Add(s);
                        }
                    }
                }
                catch (Exception excp)
                {
                    AddError(eErrorType.FileError, excp.Message, sFile, 0);
                    // After a read failure nothing is inserted, even if some lines were read
                    // before the exception.
                    a.Clear();
                    bResult = false;
                }

                if (a.Count > 0)
                {
                    // A header line is dropped only when it matches sHeader exactly, so a line
                    // that differs in case or spacing is parsed as a symbol.
                    if (a[0].ToString().CompareTo(sHeader) == 0)
                        a.RemoveAt(0);

                    db.SetSymbolParser("{FullName}\t{Type}\t{Expression}\t{Tags}\t{Comment}\n");
                    int pos = 0;
                    foreach (string sym in a)
                    {
                        // The position counts every line after the header, including empty lines,
                        // so a warning's Source gives the line number in the file minus one when a
                        // header was present.
                        pos++;
                        if (sym.Length > 0)
                        {
                            // Each non-empty line gets a trailing tab field "1" and a newline
                            // before parsing. Example: "Motor\tFlag\tF 10\t\tStart" becomes
                            // "Motor\tFlag\tF 10\t\tStart\t1\n". Negative results are logged as
                            // warnings and the import goes on.
                            int r = db.Insert(string.Format("{0}\t1\n", sym));
                            if (r < 0)
                            {
                                AddError(eErrorType.DataBaseError, db.GetErrorDesc(r), sFile, pos);
                            }
                        }
                    }
                }
                // A read-only file makes the database read-only, so an import can't be saved back
                // over it.
                if ((File.GetAttributes(sFile) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    db.SetReadOnly(true);
                }

            }
            else
            {
                AddError(eErrorType.FileError, "File does not exist", sFile, 0);
                bResult = false;
            }
            return bResult;
        }

        private void SaveDataRow(DataRow dr, StringBuilder sb, SymbolDataBase db)
        {
            // Every row ends in CRLF, with the five columns in the same order as sHeader. A tab or
            // line break inside a field would shift or split the columns when the file is read
            // again.
            sb.Append(string.Format("{0}\t{1}\t{2}\t{3}\t{4}\r\n",
                       dr["FullName"].ToString(),
                       dr["Type"].ToString(),
                       dr["Expression"].ToString(),
                       dr["Tags"].ToString(),
                       dr["Comment"].ToString()))
              ;
        }

        /// <summary>
        /// Saves the symbol database symbols to a external format.
        /// </summary>
        /// <param name="sFile">The file name</param>
        /// <param name="db">The internal database</param>
        /// <returns>true if succeded, false if serious error occured during export</returns>
        public bool SaveFile(string sFile, SymbolDataBase db, string filter)
        {
            bool bResult = true;
            // A read-only file is rejected before anything is built, so it is left unchanged.
            if (File.Exists(sFile) && ((File.GetAttributes(sFile) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly))
            {
                AddError(eErrorType.FileError, "File is read-only", sFile, 0);
                bResult = false;
            }
            if (bResult == true)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.Append(sHeader);
                sb.Append("\r\n");

                // Only symbols that are not deleted, have ScopeID 1 and a non-empty FullName are
                // exported. A caller's filter is put in parentheses so an OR inside it can't
                // bypass these conditions.
                if ((filter==null) || (filter.Length==0))
                    filter = "Deleted = 0 AND ScopeID = 1 AND FullName NOT LIKE ''";
                else 
                    filter = "(" + filter + ") AND Deleted = 0 AND ScopeID = 1 AND FullName NOT LIKE ''";

                // The cast requires GetDataSet to return a Symbols dataset, or an
                // InvalidCastException is thrown and not caught.
                DataRow[] drArr = ((Symbols)db.GetDataSet()).SymbolTable.Select(filter);
                foreach (DataRow dr in drArr)
                {
                    SaveDataRow(dr, sb, db);
                }

                try
                {
                    // The buffer size is set to the text length. An empty export still has the
                    // header, so the size is never zero. WriteLine adds one more CRLF after the
                    // last row's CRLF.
                    using (TextWriter tw = new StreamWriter(sFile, false, Encoding.Default, sb.ToString().Length))
                    {
                        tw.WriteLine(sb.ToString());
                        tw.Flush();
						tw.Close();
                    }
                }
                catch (Exception excp)
                {
                    AddError(eErrorType.FileError, excp.Message, sFile, 0);
                    bResult = false;
                }
            }
            return bResult;
        }

        /// <summary>
        /// Saves the specified symbols from the symbol database.
        /// </summary>
        /// <param name="sFile">The file name</param>
        /// <param name="db">The internal database</param>
        /// <param name="symTable">The dataset which hold the symbols</param>
        /// <param name="p_IDList">The list of symbol ids which need to be exported</param>
        /// <returns>ture if succeded, false if serious error occured during export</returns>
        public bool SaveFileFromID(string sFile, SymbolDataBase db, Symbols symTable, List<int> p_IDList)
        {
            bool bResult = true;
            if (File.Exists(sFile) && ((File.GetAttributes(sFile) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly))
            {
                AddError(eErrorType.FileError, "File is read-only", sFile, 0);
                bResult = false;
            }
            if (bResult == true)
            {
                // The warning is added before writing, so it is reported even when the write fails
                // afterwards.
                AddError(eErrorType.FormatError, "This format saves only Symbol Name, Type, Address, Tags and Comment, all other values are lost", sFile, 0);
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.Append(sHeader);
                sb.Append("\r\n");

                DataRow dr;
                foreach(int id in p_IDList)
                {
                    // The rows are written in the order of p_IDList, and duplicate ids are written
                    // more than once.
                    dr = symTable.SymbolTable.FindByID(id);
                    SaveDataRow(dr, sb, db);
                }

                try
                {
                    using (StreamWriter sw = new StreamWriter(sFile, false, Encoding.Default, sb.ToString().Length))
                    {
                        sw.WriteLine(sb.ToString());
                        sw.Flush();
						sw.Close();
                    }
                }
                catch (Exception excp)
                {
                    AddError(eErrorType.FileError, excp.Message, sFile, 0);
                    bResult = false;
                }
            }
            return bResult;
        }

        /// <summary>
        /// Adds or replaces the symbols in the string to the respective symbol database
        /// </summary>
        /// <param name="sLines">The string containing the symbol definitions in the file format</param>
        /// <param name="db">The internal database</param>
        /// <returns>False, if format does not support this mode</returns>
        public bool AddSymbolsFromString(string sLines, SymbolDataBase db)
        {
            return false;
        }

        /// <summary>
        /// Saves the symbols of the respective symbol database to a string in the file format
        /// </summary>
        /// <param name="sLines">The string receiving the symbol definitions in the file format</param>
        /// <param name="db">The internal database</param>
        /// <returns>False, if format does not support this mode</returns>
        public bool SaveToString(ref string sLines, SymbolDataBase db, string sFilter)
        {
            return false;
        }

        /// <summary>
        /// Filters the symbols to only return the ones with the supplied tags
        /// </summary>
        /// <param name="sTags">The tags to compare against</param>
        /// <param name="db">The internal database</param>
        /// <returns>False, if format does not support this mode</returns>
        public bool FilterSymbols(string sTags, SymbolDataBase db)
        {
            return false;
        }

        #endregion
    }
}
