/*
 * Moves PG5 symbols between a worksheet named "symbol" in an Excel workbook and a SymbolDataBase,
 * using the Excel ODBC driver. OpenFile reads each row. Bracketed names such as "X[size]" or
 * "X[3]" are routed by ManageDB into the array size, DB elements or initial value of a root symbol
 * read earlier. Every other row is turned into a tab-separated record for SymbolHelpers.AddRM.
 * SaveFile creates the table, or, when it already exists, uses ClearCells to number the old rows
 * so SaveDataRow can overwrite them by row number and insert anything beyond them. Errors are
 * collected in a list instead of thrown and are read back through GetErrorCount and
 * GetErrorMessage; the reader and helper are held in fields and reset per call, so one instance
 * should run one operation at a time.
 */
using System;
using System.Text;
using System.IO;
using System.Data.Odbc;
using System.Collections;
using System.Collections.Generic;
using System.Data;

using ElveRo.PG5.SymbolDB;
using ElveRo.PG5.DBInterface;
using ElveRo.PG5.SymUtils;

namespace ElveRo.PG5.Importer
{
	/// <summary>
	/// Symbol Import/Export to Excel Files
	/// </summary>
	public class XlsImporter : ISymbolDBHandler
	{
        /// <summary>
        /// Holds StErrorMessage entries added by AddError; only ClearErrors empties it, so errors
        /// from several loads and saves pile up until the caller clears them.
        /// </summary>
        private ArrayList m_Errors = new ArrayList();

        const string sHeader = "SYMBOLNAME\tTYPE\tADDRESS\tCOMMENT\tSCOPE\tTAGS";

        /// <summary>
        /// A parenthesised values tuple is appended after this prefix to add one six-column row;
        /// the short form below fills only the first four columns and is used for the extra size
        /// and element rows, whose scope and tags stay empty.
        /// </summary>
        const string INSERTSTRING = "INSERT INTO [symbol$] (SYMBOLNAME,TYPE,ADDRESS,COMMENT,SCOPE,TAGS) VALUES ";
        const string INSERTSTRINGSHORT = "INSERT INTO [symbol$] (SYMBOLNAME,TYPE,ADDRESS,COMMENT) VALUES ";
        /// <summary>
        /// {0} matches the row-number text that ClearCells writes into SYMBOLNAME, so each
        /// statement overwrites exactly the row reserved for that position; {1} to {6} are the new
        /// cell values, already quote-escaped by the caller.
        /// </summary>
        const string UPDATESTRINGLONG = "UPDATE [symbol$] SET SYMBOLNAME = '{1}' ,TYPE = '{2}', ADDRESS = '{3}', COMMENT = '{4}', SCOPE = '{5}', TAGS = '{6}' WHERE SYMBOLNAME LIKE '{0}'";
        const string UPDATESTRINGSHORT = "UPDATE [symbol$] SET SYMBOLNAME = '{1}' ,TYPE = '{2}', ADDRESS = '{3}', COMMENT = '{4}' WHERE SYMBOLNAME LIKE '{0}'";
        /// <summary>
        /// The file path is appended straight after CREATE_DB=, and SaveFile then adds a DBQ entry
        /// with the same path, so the driver opens or creates that workbook for writing with the
        /// first row read as column names.
        /// </summary>
        const string CONNSTRING = "DRIVER={Microsoft Excel Driver (*.xls)};DSN='';FIRSTROWHASNAMES=1;READONLY=FALSE;CREATE_DB=";
        /// <summary>
        /// Run at the start of every save; when the workbook already has this table the driver
        /// fails with SQLSTATE 42S01, which SaveFile uses to switch to reusing the existing rows.
        /// </summary>
        const string SQLSTRING = "CREATE TABLE symbol (SYMBOLNAME TEXT,TYPE TEXT, ADDRESS TEXT,COMMENT TEXT, SCOPE TEXT, TAGS TEXT)";
        //For Updating Old format Tables
        const string UPDATESTRING = "UPDATE [symbol$] SET SYMBOLNAME='{3}', TYPE='', ADDRESS='', COMMENT='', SCOPE='', TAGS='' WHERE (SYMBOLNAME LIKE '{0}' AND TYPE LIKE '{1}' AND ADDRESS LIKE '{2}')";


        /// <summary>
        /// Six-column read for sheets that have scope and tags; if it throws, callers retry with
        /// the four-column form below and treat scope as Public and tags as empty.
        /// </summary>
        const string SELECTSTRING = "SELECT symbolname, type, address, comment, scope, tags FROM [symbol$]";
        const string OLDSELECTSTRING = "SELECT symbolname, type, address, comment FROM [symbol$]";

        int m_optionFlag = 0;

        /// <summary>
        /// Shared with GetCellString, so a reader must be assigned here before any cell is fetched;
        /// OpenFile and IsNewTable close it and set it back to null when done.
        /// </summary>
        OdbcDataReader m_Reader = null;

        /// <summary>
        /// Recreated for the given database at the start of OpenFile, SaveFile and SaveFileFromID,
        /// and used by ManageDB and SaveDataRow, so those helpers only work inside one of these
        /// calls.
        /// </summary>
        SymbolHelpers m_su = null;

        /// <summary>
        /// Current sheet row and file, kept in fields so ManageDB can say where an invalid index
        /// was found without being passed them.
        /// </summary>
        int m_LineNumber = 0;
        string m_FileName = null;

        /// <summary>
        /// File Extension filter for Excel files.
        /// </summary>
        public string Extension
        {
            get { return "*.xls"; }
        }

        /// <summary>
        /// Description for Excel Symbol File Type
        /// </summary>
        public string Description 
        { 
            get { return "Excel Symbol Files"; }
        }

        /// <summary>
        /// Flag if saving is supported.
        /// </summary>
        public bool IsExportable
        {
            get { return true; }
        }

        /// <summary>
        /// Property for setting/retrieving optional flags for reading/writing the file.
        /// </summary>
        public int OptionFlag
        {
            get { return m_optionFlag; }
            set { m_optionFlag = value; }
        }

        /// <summary>
        /// Retrieves the number of errors logged since last clear.
        /// </summary>
        /// <returns>Number of errors logged</returns>
        public int GetErrorCount()
        {
            return m_Errors.Count;
        }

        /// <summary>
        /// Returns the error at the specified index.
        /// </summary>
        /// <param name="index">Error index 0 to Count-1.</param>
        /// <param name="st">StErrorMessage structure of error.</param>
        /// <returns>true if st has been successfully filled with the specified error</returns>
        public bool GetErrorMessage(int index, ref StErrorMessage st)
        {
            // An index at or beyond the count returns false and leaves st as it was.
            if (m_Errors.Count > index)
            {
                st = (StErrorMessage)m_Errors[index];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clears log of errors.
        /// </summary>
        public void ClearErrors()
        {
            m_Errors.Clear();
        }

        /// <summary>
        /// Adds error to log
        /// </summary>
        /// <param name="eType">Error ID</param>
        /// <param name="sDesc">Error Description</param>
        /// <param name="module">File the error refers to</param>
        /// <param name="pos">Line number where error happened.</param>
        private void AddError(eErrorType eType, string sDesc, string module, int pos)
        {
            // Source carries the sheet row as text; 0 is used for errors not tied to a row, such
            // as connection or file failures.
            StErrorMessage stError = new StErrorMessage();

            stError.ErrorID = (int)eType;
            stError.type = eMsgType.Error;
            stError.Description = sDesc;
            stError.Module = module;
            stError.Source = pos.ToString();
            m_Errors.Add(stError);
        }

        /// <summary>
        /// Doubles single quotes so a value can be placed inside a quoted SQL literal.
        /// </summary>
        /// <param name="value">value to escape</param>
        /// <returns>escaped value</returns>
        private static string EscapeSql(string value)
        {
            // For example O'Neil becomes O''Neil, which SQL reads back as one quote inside a
            // quoted literal; null is returned unchanged.
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Gets a cell as a string backreference the ordinal list.
        /// </summary>
        /// <param name="cellname">Name of cell to be retrieved.</param>
        /// <returns>Retruns the value or null if no matching cell.</returns>
        private string GetCellString(string cellname)
        {
            string strRef = "";

            int iName = m_Reader.GetOrdinal(cellname);
            if (iName > -1)
            {
                object o = m_Reader.GetValue(iName);
                if (o != null)
                {
                    // An empty cell comes back as DBNull, whose ToString is empty, so callers get
                    // "" rather than null and can safely test Length.
                    strRef = o.ToString();
                    strRef.Trim();
                }
            }

            return strRef;
        }

        /// <summary>
        /// Manage buried db symbols.
        /// TagName to support integration with PGU2 buried DB symbol facility.
        /// Ensure TagName is correctly formatted as part of DB symbol.
        /// Opimises the TagName and sets the DB size of the symbol by 0
        /// </summary>
        /// <param name="symname">Variable name.</param>
        /// <param name="symexpression">Variable value.</param>
        /// <param name="symcomment">Variable comment.</param>
        /// <param name="db">Symbol database being imported into.</param>
        /// <returns></returns>
        private bool ManageDB(string symname, string symexpression, string symcomment, SymbolDataBase db)
        {
            // Returns true for every name containing '[', so such rows never become ordinary
            // symbols, even when the root is unknown and nothing gets stored. The root has to be
            // loaded already, which holds for files written by SaveDataRow because it writes these
            // rows directly after their parent symbol.
            bool bRet = false;

            int startInd = symname.IndexOf('[');
            if (startInd != -1)
            {
                bRet = true;
                string root = symname.Substring(0, startInd);

                // "Tab.[size]" and "Tab[size]" both resolve to the root "Tab".
                if (root.EndsWith("."))
                    root = root.Remove(root.Length-1);

                // Only a positive id counts as found; a bracket row whose root was never loaded is
                // dropped without an error.
                int iRoot = m_su.GetSymId(root);
                if (iRoot > 0) //has index and already set up as DB
                {
                    int endInd = symname.IndexOf(']');
                    if (endInd > startInd)
                    {
                        startInd++; //move to character after open bracket
                        string sIndex = symname.Substring(startInd, endInd - startInd);

                        // A "[size]" row carries the array size in its address cell; an empty
                        // address is stored as "0", which SaveDataRow turns back into an empty
                        // cell, so the value survives a save and load.
                        if (sIndex.CompareTo("size") == 0)
                        {
                            if (symexpression.Length != 0)
                            {
                                m_su.SetArraySize(iRoot, symexpression);
                            }
                            else 
                            {
                                m_su.SetArraySize(iRoot, "0");
                            }
                        }
                        else
                        {
                            int iIndex = 0;
                            // For DB roots the bracket holds an element index: "Tab[3]" with
                            // address 17 adds element 3 with value 17 and the row's comment, while
                            // a non-numeric index such as "Tab[x]" is logged with the current row.
                            if (m_su.IsDBSymbol(root))//string type is caught by size tag so no need
                            {
                                if (int.TryParse(sIndex, out iIndex))
                                {
                                    db.AddDBElement(iRoot, "", iIndex, "", symexpression, symcomment);
                                }
                                else
                                {
                                    //probably should not happen.
                                    AddError(eErrorType.FormatError, String.Format("Invalid index : {0}",symname), m_FileName, m_LineNumber);
                                }
                            }
                            else //store as init value
                            {
                                // For any other root, such as a text symbol, the bracket content
                                // is not used and the address becomes the initial value;
                                // SaveDataRow writes text values as "Msg[20]", where 20 is the
                                // size, so that row ends up here.
                                m_su.SetInitValue(iRoot, symexpression);
                            }
                        }
                    }
                }
            }
            
            return bRet;
        }

        /// <summary>
        /// Checks first symbol only to see if its an old style table.  If the new colums exist its a new style table
        /// </summary>
        /// <returns>true if the first symbol does not have scope or tags</returns>
        private bool IsNewTable(string sFile)
        {

            // Builds the same connection as OpenFile and probes the sheet with the six-column
            // select; a failure to run the query or to connect sets bNew to false, and connection
            // errors are also logged.
            StringBuilder connstring = new StringBuilder();

            connstring.Append("Driver={Microsoft Excel Driver (*.xls)};DriverId=790;Dbq=");
            connstring.Append(sFile);
            connstring.Append(";DefaultDir=");
            string fileName = Path.GetDirectoryName(sFile);
            connstring.Append(fileName);

            string sqlstring = SELECTSTRING;

            OdbcConnection conn = new OdbcConnection(connstring.ToString());

            bool bNew = true;

            try
            {

                OdbcCommand cmd0 = new OdbcCommand(sqlstring, conn);

                conn.Open();

                try
                {
                    m_Reader = cmd0.ExecuteReader();
                }
                catch
                {
                    bNew = false;
                }
            }
            catch (Exception e)
            {
                AddError(eErrorType.FileError, e.Message, sFile, 0);
                bNew = false;
            }
            finally 
            {
                if (m_Reader != null)
                {
                    (m_Reader as IDataReader).Close();
                    m_Reader = null;
                }
                conn.Close();
                bNew = false;
            }

            return bNew;
        }

        /// <summary>
        /// Creates backup file for duration of load.
        /// </summary>
        /// <param name="sFile"></param>
        private bool BackupFile(string sFile)
        {
            // Copies the file into a Backup folder beside it, replacing an earlier backup of the
            // same name; the result is true only when the copy succeeded.
            bool bRet = false;

            string strDir = Path.GetDirectoryName(sFile);
            string strBackupDir = Path.Combine(strDir, "Backup");

            if (!Directory.Exists(strBackupDir))
            {
                try
                {
                    Directory.CreateDirectory(strBackupDir);
                }
                catch (Exception e)
                {
                    // A failure here is logged but the copy is still attempted, which then fails
                    // and logs its own error.
                    AddError(eErrorType.FileError, e.Message, sFile, 0);
                }
            }

            try
            {
                File.Copy(sFile, Path.Combine(strBackupDir, Path.GetFileName(sFile)), true);
                bRet = true;
            }
            catch (Exception e)
            {
                AddError(eErrorType.FileError, e.Message, sFile, 0);
            }

            return bRet;
        }

        /// <summary>
        /// Opens the specified Microsoft Excel file and loads its contents into the symbol database object
        /// db. The database object can have people register with it to find out when its content changes.
        /// </summary>
        /// <param name="sFile">path of the file to open for loading</param>
        /// <param name="db">object to load symbols into</param>
        /// <returns>True if file loaded sucessfully, otherwise false</returns>
        public bool OpenFile(string sFile, SymbolDataBase db)
		{
            // Replaces the database contents with the sheet's symbols. Modify events stay off
            // until the end. The method returns false only when the file is missing or the
            // connection or reading fails, and rows read before a failure stay in db.
            m_su = new SymbolHelpers(db);

			m_FileName = sFile;
			bool bRet = true;

            if (File.Exists(sFile))
            {
                // The database is cleared before reading, so the loaded symbols replace earlier
                // contents instead of merging with them.
                db.SetOwner(sFile, false);
                db.DisableModifyEvent = true;
                db.Clear();

                string fileName = Path.GetDirectoryName(sFile);

                StringBuilder connstring = new StringBuilder();

                connstring.Append("Driver={Microsoft Excel Driver (*.xls)};DriverId=790;Dbq=");
                connstring.Append(sFile);
                connstring.Append(";DefaultDir=");
                connstring.Append(fileName);

                string sqlstring = SELECTSTRING;
                ArrayList lines = new ArrayList();
                
                OdbcConnection conn = new OdbcConnection(connstring.ToString());

                try
                {
                    // For example, the first data row under the header is reported as row 2.
                    m_LineNumber = 1; //incremented before each row is read so it matches the sheet row
                    OdbcCommand cmd0 = new OdbcCommand(sqlstring, conn);

                    conn.Open();

                    // Older sheets have no SCOPE and TAGS columns, so the six-column query throws;
                    // the four-column query is then run on the same open connection, and if it
                    // fails too the outer catch ends the load.
                    bool bOld = false;
                    try
                    {
                        m_Reader = cmd0.ExecuteReader();
                    }
                    catch
                    {
                        bOld = true;
                    }

                    if (bOld)
                    {
                        sqlstring = OLDSELECTSTRING;
                        cmd0 = new OdbcCommand(sqlstring, conn);
                        m_Reader = cmd0.ExecuteReader();
                    }

                    try
                    {
                        // Sort indexes continue after those already in the database and rise by
                        // one per imported symbol, so the symbols keep their sheet order.
                        int nextIndex = ((Symbols)db.GetDataSet()).GetLastSortIndex(-2);

                        while (m_Reader.Read())
                        {
                            m_LineNumber++;

                            if (m_Reader.FieldCount > 1)
                            {
                                string symname = GetCellString("symbolname");
                                string symtype = GetCellString("type");
                                symtype.Replace('`', '\'');
                                string symexpression = GetCellString("address");
                                string symcomment = GetCellString("comment");
                                // Old-format rows get the Public scope and no tags, the same
                                // defaults GetScopeString falls back to when saving.
                                string scope = bOld ? "Public" : GetCellString("scope");
                                string tags = bOld ? "" :GetCellString("tags");
                                StringBuilder sb = new StringBuilder();

                                // Rows with an empty name are skipped; these include rows a
                                // previous save blanked out instead of removing, so leftover rows
                                // never come back as symbols.
                                if (symname.Length != 0 && !ManageDB(symname, symexpression,symcomment,db))//do not insert buried DBitems
                                {
                                    if (m_Reader.FieldCount > 2)
                                    {
                                        // Record fields are name, type, address, tags, numeric
                                        // scope id, sort index and comment, tab-separated; for
                                        // example Motor, R, 100, no tags, Public, index 12,
                                        // "speed" gives "Motor\tR\t100\t\t<Public id>\t12\tspeed".
                                        sb.Append(symname);
                                        sb.Append("\t");
                                        sb.Append(symtype);
                                        sb.Append("\t");
                                        sb.Append(symexpression);
                                        sb.Append("\t");
                                        sb.Append(tags);
                                        sb.Append("\t");
                                        sb.Append(SymbolHelpers.GetSymbolScope(scope).ToString());
                                        sb.Append("\t");
                                        sb.Append(nextIndex++);
                                        sb.Append("\t");
                                        sb.Append(symcomment);
                                    }

                                    m_su.AddRM(sb.ToString());
                                }
                            }
                        }
                    }
                    finally
                    {
                        // Closes the reader and connection even when a row throws; the exception
                        // then goes on to the outer catch, which logs it and makes the result
                        // false.
                        m_Reader.Close();
                        m_Reader = null;
                        conn.Close();
                    }
                }
                catch (Exception e)
                {
                    // Catching here lets control reach the read-only and modified-flag steps
                    // below, so modify events are switched back on even after a failed read.
                    AddError(eErrorType.FileError, e.Message, sFile, 0);
                    lines.Clear();
                    conn.Close();
                    bRet = false;
                }

                if (lines.Count > 0)
                {
                    if (lines[0].ToString().CompareTo(XlsImporter.sHeader) != 0)
                    {
                        db.SetSymbolParser("{FullName}\t{Type}\t{Expression}\t{Tags}\t{ScopeID}\t{Comment}\n");

                        int iRow = 0;
                        lines.RemoveAt(0); // to remove the headers

                        foreach (string line in lines)
                        {
                            iRow++;
                            int ret = db.Insert(string.Format("{0}\n", (string)line));
                            if (ret < 0)
                            {
                                AddError(eErrorType.DataBaseError, db.GetErrorDesc(ret), sFile, iRow);
                            }
                        }
                    }
                }
                // A read-only workbook marks the database read-only, matching CheckFile, which
                // refuses to save over such a file.
                if ((File.GetAttributes(sFile) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    db.SetReadOnly(true);
                }

                // Freshly loaded contents count as unmodified, and events are restored only after
                // this so the load itself raises no modify notifications.
                db.SetModified(false);
                db.DisableModifyEvent = false;
            }
            else
            {
                // The database is left untouched when the file is missing: it is neither cleared
                // nor re-owned.
                AddError(eErrorType.FileError, "File does not exist", sFile, 0);
                bRet = false;
            }

			return bRet;
		}

		/// <summary>
		/// Converts a string to Excel Cell format.
        /// Escape ' character.
		/// </summary>
		/// <param name="strValue">string to convert</param>
		/// <returns>converted string</returns>
        private string GetXlsCellFormat(string strValue)
        {
            strValue.Replace('\'', ' ');
            return strValue;
        }

        /// <summary>
        /// Checks whether file is read/write able.
        /// Required as Excel accepts new file even if file is R-O
        /// </summary>
        /// <param name="p_sFile">File to check</param>
        /// <returns>True if file is R/W</returns>
        public bool CheckFile(string p_sFile)
        {
            // A missing file passes, because saving will create it; only an existing read-only
            // file is refused and logged.
            bool bRet = true;

            //report any errors (read only) check separately since excel will carry on even if read-only
            if ((File.Exists(p_sFile)) && (File.GetAttributes(p_sFile) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                AddError(eErrorType.FileError, "File is read-only", p_sFile, 0);
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// Helper function to insert, update or delete a symbol from Excel file
        /// </summary>
        /// <param name="dr">datarow of symbol</param>
        /// <param name="cmd">Odbc command</param>
        /// <param name="sb">StringBuilder</param>
        /// <param name="db">Symbol Database</param>
        private void SaveDataRow(DataRow dr, OdbcCommand cmd, StringBuilder sb, SymbolDataBase db, ref int iRow, int iMax)
        {
            // Writes one symbol row, then extra rows for DB and TEXT symbols that have a size.
            // Each statement either updates reserved row iRow, while iRow is below iMax, or
            // inserts after the existing rows. iRow is shared by ref, so the extra rows also use
            // up reserved rows: with iMax 3, a DB symbol with two elements updates rows 0, 1 and 2
            // for the symbol, its size and its first element, and inserts the second element.
            string name = string.Empty;
            string expression = string.Empty;
            string type = string.Empty;
            string comment = string.Empty;
            string scope = string.Empty;
            string tags = string.Empty;


            // Columns holding DBNull stay as empty strings, so the format calls below never get
            // null.
            if (dr["FullName"] != System.DBNull.Value)
                name = ((string)dr["FullName"]);
            if (dr["Expression"] != System.DBNull.Value)
                expression = ((string)dr["Expression"]);
            if (dr["Type"] != System.DBNull.Value)
                type = ((string)dr["Type"]);
            if (dr["Comment"] != System.DBNull.Value)
                comment = ((string)dr["Comment"]);
            // Scope is written as a word, which OpenFile turns back into an id through
            // GetSymbolScope.
            if (dr["ScopeID"] != System.DBNull.Value)
                scope = GetScopeString((int)dr["ScopeID"]);
            if (dr["Tags"] != System.DBNull.Value)
                tags = ((string)dr["Tags"]);

            int iSymID = (int)dr["ID"];

            // Every text cell is quote-escaped before formatting; scope is not, since
            // GetScopeString returns only fixed words.
            if (comment.Contains("'"))
            {
                comment = comment.Replace("'", "''");
            }
            name = EscapeSql(name);
            expression = EscapeSql(expression);
            type = EscapeSql(type);
            tags = EscapeSql(tags);

            if (iRow < iMax)
            {
                sb.Append(string.Format(UPDATESTRINGLONG,iRow,name, type, expression, comment, scope, tags));
                iRow++;
            }
            else
            {
                sb.Append(INSERTSTRING);
                sb.Append(String.Format("('{0}','{1}','{2}','{3}','{4}','{5}')", name, type, expression, comment, scope, tags));
            }

            cmd.CommandText = sb.ToString();

            // A failure on the main row is logged and the extra rows are still written; the extra
            // statements are not caught here, so their exceptions go up to SaveFile and end the
            // whole save.
            try
            {
                cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                AddError(eErrorType.FileError, e.Message, m_FileName, 0);
            }
            sb.Length = 0;

            //Split DB symbol to elements
            if (type.CompareTo("DB") == 0)
            {
                if (iSymID > 0)
                {
                    string sSize = m_su.GetArraySize(iSymID);
                    // A size of "-1" means no extra rows are written; "0" is written as an empty
                    // address.
                    if (sSize != "-1")
                    {
                        if (sSize == "0")
                        {
                            sSize = "";
                        }
                        sSize = EscapeSql(sSize);

                        string sFilter = string.Format("SymbolID={0}", iSymID.ToString());
                        string strRows = db.GetDBItems(sFilter, "");
                        // If no elements are found, the size row is not written either, so the
                        // symbol keeps only its main row.
                        if (strRows.Length > 0)
                        {
                            string endLine = SymbolDataBase.GetDBItemsFormatString();

                            if (iRow < iMax)
                            {
                                sb.Append(string.Format(UPDATESTRINGSHORT, iRow, string.Format("{0}[size]",name), "", sSize, "DB size"));
                                iRow++;
                            }
                            else
                            {
                                sb.Append(INSERTSTRINGSHORT);
                                sb.Append(String.Format("('{0}[size]','{1}','{2}','{3}')", name , "", sSize, "DB size"));
                            }

                            cmd.CommandText = sb.ToString();

                            cmd.ExecuteNonQuery();
                            sb.Length = 0;

                            // Splits on the last character of the element format string, which
                            // ends each element line; the empty piece after the final terminator
                            // is skipped below.
                            string[] strLines = strRows.Split(endLine[endLine.Length - 1]);

                            foreach (string sLine in strLines)
                            {
                                if (sLine.Length > 0)
                                {
                                    // Field 3 goes inside the brackets and field 5 into the
                                    // address cell, the same places ManageDB reads as the index
                                    // and value passed to AddDBElement.
                                    string[] args = sLine.Split('\t');

                                    if (iRow < iMax)
                                    {
                                        sb.Append(string.Format(UPDATESTRINGSHORT, iRow, string.Format("{0}[{1}]",name,EscapeSql(args[3].ToString())), "", EscapeSql(args[5]), ""));
                                        iRow++;
                                    }
                                    else
                                    {
                                        sb.Append(INSERTSTRINGSHORT);
                                        sb.Append(String.Format("('{0}[{1}]','','{2}','')", name, EscapeSql(args[3].ToString()), EscapeSql(args[5])));
                                    }
                                    cmd.CommandText = sb.ToString();

                                    cmd.ExecuteNonQuery();
                                    sb.Length = 0;
                                }
                            }
                            return;
                        }
                    }
                }
            }//end split DB symbol to elements

            //Split Text symbol to elements
            else if (type.CompareTo("TEXT") == 0)
            {
                    // Text symbols get a size row and then one row holding the initial value,
                    // named with the size as index: size 20 and value Hello give "Msg[size]" with
                    // address 20 and "Msg[20]" with address Hello, and on load the second row
                    // reaches SetInitValue because Msg is not a DB symbol.
                    if (iSymID > 0)
                    {
                        string sSize = m_su.GetArraySize(iSymID);
                        if (sSize != "-1")
                        {
                            if (sSize == "0")
                            {
                                sSize = "";
                            }
                            sSize = EscapeSql(sSize);
                            if (iRow < iMax)
                            {
                                sb.Append(string.Format(UPDATESTRINGSHORT, iRow, string.Format("{0}[size]",name), "", sSize, "Text size"));
                                iRow++;
                            }
                            else
                            {
                                sb.Append(INSERTSTRINGSHORT);
                                sb.Append(String.Format("('{0}[size]','{1}','{2}','{3}')", name, "", sSize, "Text size"));
                            }

                            cmd.CommandText = sb.ToString();

                            cmd.ExecuteNonQuery();
                            sb.Length = 0;

                            string strValue = EscapeSql(m_su.GetInitValue(iSymID));

                            if (iRow < iMax)
                            {
                                sb.Append(string.Format(UPDATESTRINGSHORT, iRow, string.Format("{0}[{1}]",name,sSize), "", strValue, ""));
                                iRow++;
                            }
                            else
                            {
                                sb.Append(INSERTSTRINGSHORT);
                                sb.Append(String.Format("('{0}[{1}]','','", name, sSize) + strValue + "','')");
                            }
                            cmd.CommandText = sb.ToString();

                            cmd.ExecuteNonQuery();
                            sb.Length = 0;
                        }
                    }
            }//end split Text symbol to elements
        }

        private int ClearCells(OdbcConnection conn)
        {
            // Prepares an existing sheet for overwriting. Each distinct name, type and address row
            // gets the text "0", "1" and so on in SYMBOLNAME, and its other cells are blanked, so
            // SaveDataRow can find the row by number. The method returns how many rows were
            // numbered, which becomes iMax in SaveFile.
            int iRow = 0;
            try
            {
                List<string> arl = new List<string>();
                List<string> arlDup = new List<string>();

                OdbcCommand cmd0 = new OdbcCommand(SELECTSTRING, conn);
                bool bFail = false;

                try
                {
                    m_Reader = cmd0.ExecuteReader();
                }
                catch
                {
                    bFail = true;
                }

                if (bFail)
                {
                    cmd0 = new OdbcCommand(OLDSELECTSTRING, conn);
                    m_Reader = cmd0.ExecuteReader();
                }

                try
                {
                    while (m_Reader.Read())
                    {
                        if (m_Reader.FieldCount > 1)
                        {
                            string sFormat = string.Format("{0}\t{1}\t{2}", GetCellString("symbolname"), GetCellString("type"), GetCellString("address"));
                            // Example: rows A, B, A give arl [B] and arlDup [A], and a third A is
                            // ignored. Duplicates cannot be numbered one by one because a single
                            // UPDATE matches all copies, so they are blanked instead and never
                            // reused.
                            if (!(arlDup.Contains(sFormat)))
                            {
                                if (arl.Contains(sFormat))
                                {
                                    arl.Remove(sFormat);
                                    arlDup.Add(sFormat);
                                }
                                else
                                {
                                    arl.Add(sFormat);
                                }
                            }
                        }
                    }
                }
                catch
                {
                }

                //Create new entries from dups.
                //--
                string strSQLStatement;
                // An empty new name blanks every copy of the duplicate, and OpenFile skips rows
                // with empty names.
                foreach(string line in arlDup)
                {
                    string[] args = line.Split(new char[] { '\t' });
                    try
                    {
                        strSQLStatement = string.Format(UPDATESTRING, EscapeSql(args[0]), EscapeSql(args[1]), EscapeSql(args[2]), "");
                        cmd0 = new OdbcCommand(strSQLStatement, conn);
                        cmd0.ExecuteNonQuery();
                    }
                    catch (Exception e)
                    {
                        AddError(eErrorType.FileError, e.Message, m_FileName, 0);
                    }
                }

                //--
                foreach(string line in arl)
                {
                    string[] args = line.Split(new char[] { '\t' });
                    try
                    {
                        // Numbers follow the order of first appearance without the duplicates; in
                        // the example above B becomes "0" and the method returns 1.
                        strSQLStatement = string.Format(UPDATESTRING, EscapeSql(args[0]), EscapeSql(args[1]), EscapeSql(args[2]), (iRow++).ToString());
                        cmd0 = new OdbcCommand(strSQLStatement, conn);
                        cmd0.ExecuteNonQuery();
                    }
                    catch (Exception e)
                    {
                        AddError(eErrorType.FileError, e.Message, m_FileName, 0);
                    }
                }
            }
            catch
            { 
            }

            // When reading fails before any update, 0 is returned and SaveFile inserts every row
            // after the existing ones.
            return iRow;
        }

        /// <summary>
        /// Saves Symbols into Excel File
        /// </summary>
        /// <param name="p_sFile">Name of file to Save Symbols into.</param>
        /// <param name="db">Symbol Database to retrive symbols from</param>
        /// <returns>True if successful, False if failed</returns>
        public bool SaveFile(string p_sFile, SymbolDataBase db, string filter)
        {
            // Checks the file is writable, creates the symbol table or numbers the existing rows,
            // writes the matching symbols in SortIndex order, and blanks any reserved rows left
            // unused. Errors are logged; the result is false when CheckFile refuses the file or a
            // failure after opening stops the save.
            m_su = new SymbolHelpers(db);

            m_FileName = p_sFile;
            bool bRet = CheckFile(p_sFile);  

            if (bRet)
            {
                //Remove current file if exists. overwrite uses previous cell selection, so invalid symbols can remain.
                if (File.Exists(p_sFile) && !IsNewTable(p_sFile))//must back up before validation
                {
                    // The backup is taken before deleting, so the previous contents survive in the
                    // Backup folder if the rewrite fails.
                    BackupFile(p_sFile);

                    try
                    {
                        File.Delete(p_sFile);
                    }
                    catch (Exception e)
                    {
                        AddError(eErrorType.FileError, e.Message, p_sFile, 0);
                    }
                }

                string filename = Path.GetDirectoryName(p_sFile);

                string components = string.Format("{0}{1};DBQ={1}", XlsImporter.CONNSTRING, p_sFile);

                try
                {
                    OdbcConnection conn = new OdbcConnection(components);
                    try
                    {

                        int iMax = 0;//overwrite existing file
                        string sqlstring = SQLSTRING;
                        OdbcCommand cmd = new OdbcCommand(sqlstring, conn);

                        conn.Open();

                        try
                        {
                            cmd.ExecuteNonQuery(); //creates symbol table
                        }
                        catch (Exception e)//table already exists as per old format
                        {
                            // Only the "table already exists" error switches to overwriting; any
                            // other creation error leaves iMax at 0, and the inserts that follow
                            // report their own failures.
                            if (e.Message.Contains("[42S01]"))
                            {
                                iMax = ClearCells(conn);//sets all cell for overwrite
                            }
                        }

                        StringBuilder sb = new StringBuilder();

                        // Uses DataTable.Select expression syntax; the default skips symbols
                        // flagged as deleted, and a caller's filter replaces it completely.
                        if (filter == null || filter.Length == 0)
                        {
                            filter = "Deleted = 0";
                        }

                        // Writing in SortIndex order matches the order OpenFile assigns indexes,
                        // so a save followed by a load keeps symbol order.
                        string sortOrder = "SortIndex ASC";
                        DataRow[] drs = ((Symbols)db.GetDataSet()).SymbolTable.Select(filter, sortOrder);


                        int iRow = 0;
                        foreach (DataRow dr in drs)
                        {
                            SaveDataRow(dr, cmd, sb, db, ref iRow, iMax);
                        }

                        //Delete remaining lines
                        for (; iRow < iMax; iRow++)
                        {
                            // Reserved rows that were not used get SYMBOLNAME and the other three
                            // cells emptied; with 10 reserved and 7 used, rows 7 to 9 are blanked
                            // and skipped on the next load.
                            cmd.CommandText = string.Format(UPDATESTRINGSHORT, iRow, "", "", "","");
                            cmd.ExecuteNonQuery();
                        }

                        conn.Close();
                    }
                    catch(Exception e)
                    {
                        // Rows written before the failure stay in the file; the connection is
                        // closed and the result is false.
                        AddError(eErrorType.FileError, e.Message, p_sFile, 0);
                        conn.Close();
                        bRet = false;
                    }
                }
                catch (Exception e)
                {
                    AddError(eErrorType.FileError, e.Message, p_sFile, 0);
                    bRet = false;
                }
            }

            return bRet;
        }

        /// <summary>
        /// Saves the specified symbol IDs to the specified file.
        /// </summary>
        /// <param name="p_sFile">file path to save contents into</param>
        /// <param name="db">symbol database for symbol parsing information used during save operations</param>
        /// <param name="symTable">symbol to datarow lookup.</param>
        /// <param name="p_IDList">List of symbol IDs to save to file</param>
        /// <returns>true if saved succesfully otherwise false</returns>
        public bool SaveFileFromID(string p_sFile, SymbolDataBase db, Symbols symTable, List<int> p_IDList)
        {
            // Writes only the listed IDs, in list order, and always inserts because iMax is 0.
            // Table creation is not caught here, so a workbook that already has a symbol table
            // ends the call with a logged error and false. IDs not found in symTable are skipped.
            m_su = new SymbolHelpers(db);

            m_FileName = p_sFile;
            bool bRet = CheckFile(p_sFile);  

            if (bRet)
            {
                string filename = Path.GetDirectoryName(p_sFile);

                string components = string.Format("{0}{1};DBQ={1}", XlsImporter.CONNSTRING, p_sFile);

                try
                {
                    OdbcConnection conn = new OdbcConnection(components);
                    try
                    {

                        string sqlstring = SQLSTRING;
                        OdbcCommand cmd = new OdbcCommand(sqlstring, conn);

                        conn.Open();

                        cmd.ExecuteNonQuery(); //creates symbol table


                        StringBuilder sb = new StringBuilder();

                        int iRow = 0;
                        foreach (int symID in p_IDList)
                        {
                            DataRow dr = symTable.SymbolTable.FindByID(symID);
                            if (dr != null)
                            {
                                SaveDataRow(dr, cmd, sb, db, ref iRow,0);
                            }
                        }

                        cmd.Connection.Close();
                    }
                    catch(Exception e)
                    {
                        AddError(eErrorType.FileError, e.Message, p_sFile, 0);
                        conn.Close();
                        bRet = false;
                    }
                }
                catch (Exception e)
                {
                    AddError(eErrorType.FileError, e.Message, p_sFile, 0);
                    bRet = false;
                }
            }

            return bRet;
        }

        /// <summary>
        /// Retrieves the string associated with the ScopeID.
        /// </summary>
        /// <param name="p">ScopeID</param>
        /// <returns>String description of the ScopeID</returns>
        private string GetScopeString(int p)
        {
            // Any unknown id falls back to Public, the same scope OpenFile gives rows from old
            // sheets.
            if(p == (int)Symbols.Scopes.Public)
                return "Public";
            else if(p == (int)Symbols.Scopes.Local)
                return "Local";
            else if(p == (int)Symbols.Scopes.External)
                return "External";

            return "Public";
        }

        #region ISymbolDBHandler Members


        public bool AddSymbolsFromString(string sLines, SymbolDataBase db)
        {
            // String-based import, export and tag filtering are not handled by this importer: each
            // returns false without reading or changing db.
            return false;
        }

        public bool SaveToString(ref string sLines, SymbolDataBase db, string sFilter)
        {
            return false;
        }

        public bool FilterSymbols(string sTags, SymbolDataBase db)
        {
            return false;
        }

        #endregion
    }
}
