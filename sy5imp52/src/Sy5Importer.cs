/*
 * Loads symbol text into a SymbolDataBase and writes the database's rows back out in the same text
 * form. OpenFile and OpenString hand a SymReader to ProcessSym, which pulls items one at a time,
 * tracks directive state ($IFINC, $SKIP, $HIDE and group-error blocks) and adds rows through
 * AddSymbolToDB. ManageDB and ManageText then attach DB and TEXT contents by finding their start
 * symbols in a name table built earlier in the same pass. SaveFile and SaveFileFromID choose rows
 * and pass them to SaveSymbols, which writes them through WriteEQULine and its helpers to a file
 * or to m_Stream for GetSavedSymbol. OptionFlag bits steer both directions, and errors collect in
 * m_Errors until ClearErrors.
 */
using System;
using System.Collections.Generic;
using ElveRo.PG5.Build;
using System.Text;
using System.Data;
using System.Diagnostics;
using System.IO;
using ElveRo.PG5.SymUtils;
using ElveRo.PG5.DBInterface;
using ElveRo.PG5.SymbolDB;
using ElveRo.PG5.Diagnostics;
using System.Collections;
using ItemType = ElveRo.PG5.Build.SymReader.ItemType;
using SymDecl = ElveRo.PG5.Build.SymReader.SymDecl;
using BlockDef = ElveRo.PG5.Build.SymReader.BlockDef;
using TextDef = ElveRo.PG5.Build.SymReader.TextDef;
using DBDef = ElveRo.PG5.Build.SymReader.DBDef;
using CharSet = ElveRo.PG5.Build.SymReader.CharSet;
using Group = ElveRo.PG5.Build.SymReader.Group;
using Directive = ElveRo.PG5.Build.SymReader.Directive;
namespace ElveRo.PG5.Importer
{
    /// <summary>
    /// Holds state between calls: the collected errors, the option bits and the last in-memory
    /// save. The result of one call can therefore show up in the next one, for example in the error
    /// count or in appended text.
    /// </summary>
    public class Sy5Importer : ISymbolDBHandler
    {
        const string sHeader = "SYMBOLNAME\tTYPE\tADDRESS\tCOMMENT";
        /// <summary>
        /// Holds StErrorMessage values added by AddError. It is never emptied by a load or a save,
        /// only by ClearErrors, so GetErrorCount also counts errors from earlier calls.
        /// </summary>
        ArrayList m_Errors = new ArrayList();
        // The directives kept on load are written back unless a caller sets other flags.
        int m_optionFlag = (int)eOptionFlag.SaveExtraLines;
        private SExTraceWinListener m_Trace = new SExTraceWinListener();
        /// <summary>
        /// Created again at the start of ProcessSym and of SaveSymbols, each time for the database
        /// being handled. ManageDB and WriteEQULine call it, so they only work after one of those
        /// two methods has set it.
        /// </summary>
        SymbolHelpers m_su;
        /// <summary>
        /// OpenFile sets this to the path and OpenString to the database owner. It names the module
        /// in most errors and goes to SetOwner in ProcessSym. SaveSymbols leaves it as it is, so
        /// errors raised while writing lines name the last loaded source, not the save target.
        /// </summary>
        string m_FileName = null;
        /// <summary>
        /// SaveSymbols creates this when it is given no file name. Its writer is only flushed,
        /// never closed, so the stream stays readable by GetSavedSymbol and can be written on again
        /// by an appending save.
        /// </summary>
        System.IO.MemoryStream m_Stream = null;
        #region ISymbolDBHandler Members

        public string Extension
        {
            get { return "*.sy5,*.sy$"; }
        }
        public string Description
        {
            get { return "Global Symbol Files"; }
        }
        public bool IsExportable
        {
            get { return true; }
        }
        /// <summary>
        /// A bit set of eOptionFlag values. IsSet reads it at each point of use, so a new value
        /// takes effect on the next load or save, and even partway through a call if it is changed
        /// then.
        /// </summary>
        public int OptionFlag
        {
            get
            {
                return m_optionFlag;
            }
            set
            {
                m_optionFlag = value;
            }
        }
        /// <summary>
        /// Decodes with Encoding.Default, the same encoding SaveSymbols writes with. ToArray copies
        /// the whole stream whatever its position. Before any in-memory save this returns an empty
        /// string.
        /// </summary>
        public string GetSavedSymbol()
        {
            if (m_Stream != null)
                return Encoding.Default.GetString(m_Stream.ToArray());
            return "";
        }
        public int GetErrorCount()
        {
            return m_Errors.Count;
        }
        /// <summary>
        /// Returns false and leaves st as it was when index is at or past the count; otherwise it
        /// copies the stored message into st.
        /// </summary>
        public bool GetErrorMessage(int index, ref StErrorMessage st)
        {
            if (m_Errors.Count > index)
            {
                st = (StErrorMessage)m_Errors[index];
                return true;
            }
            return false;
        }
        public void ClearErrors()
        {
            m_Errors.Clear();
        }

        /// <summary>
        /// True only when every bit of flag is set, so a flag made of several bits counts as set
        /// only if all of them are on.
        /// </summary>
        bool IsSet(eOptionFlag flag)
        {
            return (OptionFlag & (int)flag) == (int)flag;
        }

        /// <summary>
        /// Every entry is stored as type Error, whatever eType is. Module keeps only the file name
        /// without its folder, and pos goes into Source as text; 0 is passed where no line is
        /// known.
        /// </summary>
        void AddError(eErrorType eType, string sDesc, string module, int pos)
        {
            StErrorMessage st = new StErrorMessage();
            st.ErrorID = (int)eType;
            st.type = SymbolDB.eMsgType.Error;
            st.Description = sDesc;
            st.Module = Path.GetFileName(module);
            st.Source = pos.ToString();
            m_Errors.Add(st);
        }
        #endregion
        #region READ SYMBOL FILE

        /// <summary>
        /// Returns false only for a null definition. An id of 0 or less is accepted but changes
        /// nothing, and the method still returns true. An empty size is stored as "0", which
        /// WriteEQULine writes back as empty brackets.
        /// </summary>
        bool ManageDB(int id, DBDef dbdef, SymbolDataBase db)
        {
            if (dbdef == null)
                return false;
            if (id > 0)
            {
                if (dbdef.sSize.Length > 0)
                {
                    m_su.SetArraySize(id, dbdef.sSize);
                }
                else
                {
                    m_su.SetArraySize(id, "0");
                }
                int index = 0;
                if (dbdef.sInitValues != null)
                {
                    // Example: entries {"5;first", "", "''", "7"} give element 0 with value 5 and
                    // "first" in the last argument, nothing at 1, element 2 with an empty value
                    // and element 3 with value 7.
                    foreach (string s in dbdef.sInitValues)
                    {
                        if (s.Length > 0)
                        {
                            // Only the text before the first ';' and the text between the first
                            // and second ';' are passed on; any later ';' parts are dropped.
                            if (s.IndexOf(';') >-1)
                            {
                                string[] values = s.Split(';');
                                // "''" is the form WriteEQULine uses for an empty value, so it is
                                // turned back into an empty string here.
                                if (values[0] == "''")
                                {
                                    db.AddDBElement(id, "", index, "", "", values[1]);
                                }
                                else
                                {
                                    db.AddDBElement(id, "", index, "", values[0], values[1]);
                                }
                            }
                            else
                            {
                                if (s == "''")
                                {
                                    db.AddDBElement(id, "", index, "", "", "");
                                }
                                else
                                {
                                    db.AddDBElement(id, "", index, "", s, "");
                                }
                            }
                        }
                        // Runs for empty entries as well, so the elements keep the positions they
                        // had in the file. WriteEQULine writes extra commas for index gaps to
                        // produce these empty entries.
                        index++;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Writes Size, InitValue and TextFormat onto the symbol row found by id. If no row has
        /// that id, nothing changes and the method still returns true. Only null input returns
        /// false.
        /// </summary>
        bool ManageText(int id, TextDef textdef, SymbolDataBase db)
        {
            if (textdef == null)
                return false;
            if (id > 0)
            {
                // The row comes from the Symbols dataset behind db. This cast fails at run time if
                // the dataset is of another type, and ProcessSym then records the exception as an
                // internal error.
                DataRow r = (db.GetDataSet() as Symbols).SymbolTable.FindByID(id);
                if (r != null)
                {
                    // An empty or missing size becomes "0"; on save, "0" is written as empty
                    // brackets.
                    if (textdef.sSize != null && textdef.sSize.Length > 0)
                    {
                        r["Size"] = textdef.sSize;
                    }
                    else
                    {
                        r["Size"] = "0";
                    }
                    r["InitValue"] = textdef.sText;
                    // 0, 1 and 2 match the cases in WriteEQULine: 1 writes "$CHARSET OEM", 2
                    // writes "$CHARSET GSM", and 0 writes no directive. Any other charset leaves
                    // TextFormat as it was.
                    if (textdef.CharSet == CharSet.CHAR_ASCII)
                        r["TextFormat"] = 0;
                    else if (textdef.CharSet == CharSet.CHAR_OEM)
                        r["TextFormat"] = 1;
                    else if (textdef.CharSet == CharSet.CHAR_GSM)
                        r["TextFormat"] = 2;
                }
            }
            return true;
        }

        /// <summary>
        /// Reads symbol text from memory into db. Unlike OpenFile, it does not touch
        /// DisableModifyEvent or the modified state. Whether db is cleared first depends on the
        /// Append flag checked in ProcessSym.
        /// </summary>
        public bool OpenString(string symbols, SymbolDataBase db)
        {
            bool bRet = false;
            SymReader rd = new SymReader();
            try
            {
                // The database's current owner is used as the file name, so errors name that owner
                // and a full load passes the same owner back to SetOwner.
                m_FileName = db.GetOwner();
                rd.OpenString(symbols);
                bRet = ProcessSym(rd, db);
            }
            catch (Exception e)
            {
                AddError(eErrorType.FileError, e.Message, m_FileName, 0);
                bRet = false;
            }
            finally
            {
                // This sits in finally, so it also runs after an exception: any error the reader
                // counted makes the result false even when ProcessSym returned true, and the
                // reader is closed either way.
                if (rd.ErrorCount > 0)
                {
                    bRet = false;
                }
                rd.Close();
            }
            return bRet;
        }

        /// <summary>
        /// Fails with a "File does not exist" error before touching db if the path is missing.
        /// Otherwise it loads through ProcessSym and marks db read-only when the file has the
        /// read-only attribute.
        /// </summary>
        public bool OpenFile(string sFile, SymbolDataBase db)
        {
            bool bRet = false;
            if (System.IO.File.Exists(sFile))
            {
                m_FileName = sFile;
                // DisableModifyEvent stays true for the whole load, and SetModified(false) follows
                // it, so the loaded rows leave the database marked as unmodified.
                db.DisableModifyEvent = true;
                SymReader rd = new SymReader();
                if (rd.Open(m_FileName))
                {
                    try
                    {
                        bRet = ProcessSym(rd, db);
                        // The read-only state is taken from the file attribute, and only after
                        // ProcessSym has returned without throwing.
                        if ((System.IO.File.GetAttributes(sFile) & System.IO.FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                            db.SetReadOnly(true);
                    }
                    catch (Exception e)
                    {
                        AddError(eErrorType.FileError, e.Message, m_FileName, 0);
                        bRet = false;
                    }
                    if (rd.ErrorCount > 0)
                    {
                        bRet = false;
                    }
                    rd.Close();
                }
                else
                {
                    AddError(eErrorType.FileError, rd.sErrorMessage, m_FileName, 0);
                }
                // Runs whether the reader opened or not, so even a failed open resets db to
                // unmodified and turns modify events back on.
                db.SetModified(false);
                db.DisableModifyEvent = false;
            }
            else
            {
                // db is not touched on this path; the error names the path exactly as it was
                // passed in.
                AddError(eErrorType.FileError, "File does not exist", sFile, 0);
                bRet = false;
            }
            return bRet;
        }

        /// <summary>
        /// Adds one declared symbol and returns its ID. The result is 0 when CheckExistSymbols finds
        /// it already there. gid is set to the new row's group, and start and block symbols are
        /// registered by name so later content and blocks can find them.
        /// </summary>
        private int AddSymbolToDB(
            SymbolDataBase db,
            Symbols pDataSet, 
            int iLineNum, SymDecl sym, 
            ItemType itemtype, 
            Hashtable htSym, 
            Hashtable htblock, 
            StringBuilder currentline, 
            string sModule, 
            int iBlockID, ref int nextSymbolID, 
            ref int gid,bool bLocalDecl)
        {
            // The first matching flag wins, in the order extern, public, global-private, private.
            // A symbol with both F_EXTERN and F_PUBLIC becomes External, and one with no scope
            // flag stays Private.
            Symbols.Scopes ns = Symbols.Scopes.Private;
            if ((sym.Flags & F_SYM.F_EXTERN) != 0)
            {
                ns = Symbols.Scopes.External;
            }
            else if ((sym.Flags & F_SYM.F_PUBLIC) != 0)
            {
                ns = Symbols.Scopes.Public;
            }
            else if ((sym.Flags & F_SYM.F_GLOBALPRIV) != 0)
            {
                ns = Symbols.Scopes.Text_Private;
            }
            else if ((sym.Flags & F_SYM.F_PRIVATE) != 0)
            {
                ns = Symbols.Scopes.Local_Private;
            }
            // Declarations taken from an $IFINC block (bLocalDecl) that carry no scope flag become
            // Public. The UseLocalDecl mark set further down lets SaveSymbols write them back into
            // the $IFINC section as EQU lines.
            if (bLocalDecl && ns==Symbols.Scopes.Private)
                ns = Symbols.Scopes.Public;
            // Definitions get an empty type; the special types below replace the plain type name
            // only for the flag and type pairs they test.
            string sType = Utils.GetDataTypeString(sym.Type);
            if (sym.Type == DataType.DEFINITION)
                sType = "";
            // The RAM flag only changes DB and TEXT; for any other type it has no effect.
            if ((sym.Flags & F_SYM.F_RAM) != 0)//RAM DB or RAM TEXT
            {
                if (sType == "DB")
                    sType = "DB RAM";
                else if (sType == "TEXT")
                    sType = "TEXT RAM";
            }
            // The names "F VOL", "CONST" and "R FLOAT" are the ones GetAsmType handles on save: "F
            // VOL" is written as is, "CONST" becomes an INFO attribute K, and "R FLOAT" becomes
            // type R with INFO FLOAT.
            if ((sym.Flags & F_SYM.F_VOLATILE) != 0 && sym.Type == DataType.BIT)
            {
                sType = "F VOL";
            }

            // The later test wins when more than one applies, but these three need different types
            // (BIT, DEFINITION, REAL), so only one can match.
            if ((sym.Flags & F_SYM.F_USE_LOCAL_PRECISION) != 0 && sym.Type == DataType.DEFINITION)
            {
                sType = "CONST";
            }

            if ((sym.Flags & F_SYM.F_REAL_AS_FLOAT) != 0 && sym.Type == DataType.REAL)
            {
                sType = "R FLOAT";
            }

            // A comment longer than 80 characters is cut to 80 and a FormatError with the line
            // number is recorded, but the symbol is still added. The first character is removed
            // afterwards, so a 100-character comment is stored with 79.
            string sCmt = sym.sComment;
            if (sCmt != null && sCmt.Length > 80)
            {
                sCmt = sCmt.Remove(80);
                AddError(eErrorType.FormatError, string.Format("Symbol comment is limited to 80 chars: {0}", sym.sName), m_FileName, iLineNum);
            }
            if (sCmt != null)
            {
                // Tabs are replaced because the Insert path below builds a tab-separated line. The
                // first character is dropped; the writer puts ';' before each comment it writes.
                sCmt = sCmt.Replace('\t', ' ');
                sCmt = sCmt.Remove(0, 1);
                currentline.Append(sCmt);
            }

            // With CheckExistSymbols, a symbol already present among non-deleted rows is not
            // added, and the method returns 0 with gid unchanged. Named symbols are matched by
            // FullName; unnamed ones by type and expression.
            if (IsSet(eOptionFlag.CheckExistSymbols) == true)
            {
                if (sym.sName != null && sym.sName.Length > 0)
                {
                    // Single quotes are doubled because the name is placed inside a quoted
                    // DataTable filter string.
                    DataRow[] drs = pDataSet.SymbolTable.Select(string.Format("Deleted = 0 AND FullName LIKE '{0}'", sym.sName.Replace("'", "''")));
                    if (drs.Length > 0)
                        return 0;
                }
                else
                {
                    // Unnamed symbols are matched on the type string computed above and on the
                    // expression, with a null expression treated as empty.
                    DataRow[] drs = pDataSet.SymbolTable.Select(string.Format(
                        "Deleted = 0 AND Type LIKE '{0}' AND Expression LIKE '{1}'", sType, (sym.sExpression ?? "").Replace("'", "''")));
                    if (drs.Length > 0)
                        return 0;
                }
            }

            string name = sym.sName;
            int id = 0;
            // This path is taken only when a preceding "$ATTR ID=" line set nextSymbolID to a
            // positive value. The row is inserted through a parser template that includes the ID
            // column, so the file's ID is kept.
            if (IsSet(eOptionFlag.UseSymbolID) == true && nextSymbolID > 0)
            {
                db.SetSymbolParser("{FullName}\t{Type}\t{Expression}\t{Comment}\t{ScopeID}\t{ID}\r\n");
                db.Insert(string.Format("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\r\n", 
                    (itemtype != ItemType.EXT_BYTE_SYMBOL_DEF ? name : ""),
                    sType, sym.sExpression, sCmt, (int)ns, nextSymbolID));
                id = nextSymbolID;
                // Reset after one use, so an ID line applies only to the next symbol added,
                // whichever that is.
                nextSymbolID = -1;
            }
            else
            {
				// Without a kept ID, AddSymbolI picks the ID and records the current block and
				// module. EXT_BYTE_SYMBOL_DEF entries are added without a name on both paths.
				id = pDataSet.AddSymbolI((itemtype != ItemType.EXT_BYTE_SYMBOL_DEF ? name : ""), sType, sym.sExpression, "", sCmt ?? "", (int)ns, iBlockID, false,sModule,0,-1);
			}

			// gid is a ref to the caller's group variable, so after each added symbol the current
			// group in ProcessSym follows the group of the new row. When no row is found, gid
			// keeps its value.
			DataRow r = pDataSet.SymbolTable.FindByID (id);
			if (r != null) {
				gid = (int)r["GroupID"];
			}

			// Attributes and tags are applied with Update calls keyed on the new ID, after the row
			// exists.
			if (sym.nAttributes>0)
            {
                db.Update(string.Format("ID = {0}", id),
                    string.Format("Attributes = {0}",sym.sAttributes));
            }
            // Tag names come from the reader separated by tabs. They are stored comma-separated in
            // Tags, and each one is created or looked up through AddTag and linked to the symbol.
            if ((sym.Flags & F_SYM.F_TAGLIST) == F_SYM.F_TAGLIST)
            {
				db.Update(string.Format("ID = {0}", id),
                    string.Format("Tags = {0}",sym.sTagNames.Replace('\t', ',')));
                string[] tags = sym.sTagNames.Split('\t');
                int tagid = 0;
                foreach(string s in tags)
                {
                    tagid = db.AddTag(s, "", false);
                    db.AddSymbolToTagGroup(id, tagid);
                }
            }
            // UseLocalDecl is read by SaveSymbols: such public symbols are written as EQU in the
            // $IFINC section and left out of the main definitions.
            if (bLocalDecl && id != 0)
            {
                db.Update(string.Format("ID = {0}", id),
                    string.Format("UseLocalDecl = 1"));
            }

            // DB and TEXT start symbols are registered so the RM_DB and RM_TEXT items later in the
            // file can find the row that receives their contents. The first registration of a key
            // wins.
            if (sym.Type == DataType.DBSTART || sym.Type == DataType.TEXTSTART)
            {
                if (!string.IsNullOrEmpty(name))
                {
                    if (!htSym.ContainsKey(sym.sName))
                    {
                        htSym.Add(sym.sName, id);
                    }
                }
                else
                {
                    // Unnamed starts are keyed by type string and expression. ProcessSym looks up
                    // numbered RM_TEXT and RM_DB items as "__abs__TEXT_" or "__abs__DB_" plus the
                    // number.
                    string s = string.Format("__abs__{0}_{1}", Utils.GetDataTypeString(sym.Type), sym.sExpression);
                    if (!htSym.ContainsKey(s))
                        htSym.Add(s, id);
                }
            }
            // Block-type symbols are registered so a later RM_BLOCK with the same name reuses this
            // row as the current block instead of creating a new one.
            if (sym.Type == DataType.PCODE || sym.Type == DataType.SUBROUTINE || sym.Type == DataType.CSUB || sym.Type == DataType.FUNCTION || sym.Type == DataType.CSUBEND || sym.Type == DataType.SUBEND || sym.Type == DataType.FUNCEND)
            {
                if (string.IsNullOrEmpty(name))
                {
                    name = string.Format("{0} {1}", sym.Type.ToString(), sym.sExpression);
                }
                // Unnamed blocks use "<Type> <expression>", the same form ProcessSym builds for
                // numbered RM_BLOCK items. A duplicate records a FormatError and the first ID
                // stays registered.
                if (htblock.ContainsKey(name))
                {
                    AddError(eErrorType.FormatError, string.Format("Block already defined : {0}", name), sModule, iLineNum);
                }
                else
                    htblock.Add(name, id);
            }
            return id;
        }
        /// <summary>
        /// Reads every item from rd into db and returns false if any item or reader error occurred.
        /// Per-item exceptions are caught inside the loop, so loading goes on after them. db must
        /// be backed by a Symbols dataset.
        /// </summary>
        public bool ProcessSym(SymReader rd, SymbolDataBase db)
        {
            bool bRet = true;
            // Paired with EnableUpdate(true) after the loop. Because exceptions inside the loop
            // are caught per item, that call is reached even after internal errors.
            db.EnableUpdate(false);

            Symbols pDataSet = db.GetDataSet() as Symbols;
            // Without Append, the database and extra lines are cleared first and the default
            // tags added again, so the file replaces the old content.
            if (IsSet(eOptionFlag.Append) == false)
            {
                db.Clear();
                db.ExtraLines.Clear();
                pDataSet.AddTags();
            }
            db.SetDefaultValue("");
            // Partial loads that only skip or only take the sequential blocks keep the database's
            // existing owner.
            if (IsSet(eOptionFlag.SkipSBSTTRs) == false &&
                IsSet(eOptionFlag.OnlySBSTTRs) == false)
            {
                db.SetOwner(m_FileName,false);
            }

            Stopwatch sw = new Stopwatch();
            sw.Start();
            string fileName = Path.GetFileName(m_FileName);
            // -1 means no current block. RM_BLOCK sets it, RM_ENDBLOCK resets it, and each added
            // symbol is attached to it.
            int iblock = -1;
            // -1 means no current group. RM_GROUP sets it, and AddSymbolToDB updates it through
            // its ref parameter after each symbol.
            int groupID = -1;
            
            m_su = new SymbolHelpers(db);
            // exdHT maps DB and TEXT start names to IDs for the content items that follow. blockHT
            // maps block names to IDs so RM_BLOCK can reuse an existing row.
            Hashtable exdHT = new Hashtable();
            Hashtable blockHT = new Hashtable();
            ItemType itemtype = ItemType.UNKNOW_ITEM;
            object obj = null;
            StringBuilder currentline = new StringBuilder();
            // bSkipMode is true between $IFINC and its $ENDIF, skip is non-zero between $SKIP and
            // $ENDSKIP, ignoreGroup is true inside "$IFDEF __GROUP_ERROR__", and hideSection is
            // true inside $HIDE.
            bool bProcess = true;
            bool bSkipMode = false;
            bool ignoreGroup = false;
            int skip = 0;
            bool hideSection = false;
            
            // The value from GetLastSortIndex(-2) goes in the sixth column of each new block line
            // passed to AddRM.
            int GID = ((Symbols)db.GetDataSet()).GetLastSortIndex(-2);
            // Set by an "$ATTR ID=" item and used up by the next AddSymbolToDB call.
            int symbolID = -1;
            string sGroupName = "";
            string gname = "";
            // Inside $IFINC, named declarations that follow an EXT_WORD entry are parked here,
            // each keyed by the name before it, which forms a chain. definedSymbolL lists names
            // already added from $IFINC so their later word definitions are skipped.
            Hashtable localSymbolH = new Hashtable();
            List<string> definedSymbolL = new List<string>();
            string localStruct = string.Empty;
            // Each pass handles one item. The loop ends only on END_OF_FILE, whether that comes as
            // a normal item or after a reader error.
            while (bProcess)
            {
                try
                {
                    // When GetNextItem fails, the reader's message and error line are recorded,
                    // and reading goes on unless the failing item was the end of the file.
                    if (rd.GetNextItem(out itemtype, out obj) == true)
                    {
                        if (itemtype == ItemType.END_OF_FILE)
                        {
                            bProcess = false;
                            break;
                        }
                        // Cleared for each item, because RM_BLOCK builds its line here and
                        // AddSymbolToDB appends comments to the same builder.
                        currentline.Length = 0;
                        // In $IFINC mode items still go through the switch below; only this $ENDIF
                        // is consumed here. Symbol definitions check bSkipMode themselves.
                        if (bSkipMode == true)
                        {
                            if (obj != null && itemtype == ItemType.DIRECTIVE && (obj as Directive).sDirective == "$ENDIF")
                            {
                                bSkipMode = false;
                                continue;
                            }
                        }
                        else
                        {
                            // After $SKIP, every item is dropped until an $ENDSKIP. Because $SKIP
                            // items are dropped as well in this state, the first $ENDSKIP resumes
                            // processing.
                            if (skip > 0)
                            {
                                if (obj != null && itemtype == ItemType.DIRECTIVE && (obj as Directive).sDirective == "$ENDSKIP")
                                {
                                    skip--;
                                }

                                continue;
                            }
                        }
                        switch (itemtype)
                        {
                            // End markers and parameters need no action here; the current block is
                            // closed by RM_ENDBLOCK.
                            case ItemType.RM_ENDGROUP:
                            case ItemType.RM_ENDTEXT:
                            case ItemType.RM_ENDDB:
                            case ItemType.RM_PARAMETER:
                                break;

                            // The item's text becomes the error message, the load is marked as
                            // failed, and reading continues.
                            case ItemType.UNKNOW_ITEM:
                                {
                                    if (obj != null)
                                        AddError(eErrorType.FileError, obj.ToString(), m_FileName, rd.LineNumber);
                                    bRet = false;
                                }
                                break;

                            case ItemType.RM_BLOCK:
                                // The test IsSet(HideSection) == hideSection means items are
                                // loaded when HideSection is set and inside $HIDE, or when it is
                                // not set and outside $HIDE. This matches what SaveSymbols writes.
                                if (IsSet(eOptionFlag.HideSection) == hideSection)
                                {
                                    BlockDef o = (BlockDef)obj;
                                    bool bLI = false;
                                    int index = 0;
                                    string sTemp = "";
                                    // A numeric block name gets the key "<Type> <number>", the
                                    // same form AddSymbolToDB uses for unnamed blocks, so a block
                                    // declared earlier is reused.
                                    if (int.TryParse(o.sName, out index))
                                    {
                                        sTemp = string.Format("{0} {1}", o.Type.ToString(), o.sName);
                                        bLI = true;
                                    }
                                    else
                                    {
                                        sTemp = o.sName;
                                    }
                                    // A new block line has the columns name, type, expression, an
                                    // empty column, Private scope, GID and comment. A numbered
                                    // block puts its number in the expression column and leaves
                                    // the name empty. Example: numbered block 5 gives
                                    // "\t<type>\t5\t\t<Private>\t<GID>\t".
                                    if (blockHT.ContainsKey(sTemp))
                                    {
                                        iblock = (int)blockHT[sTemp];
                                    }
                                    else
                                    {
                                        // The new block is not added to blockHT, so a later
                                        // RM_BLOCK with the same name builds another row.
                                        if (!bLI)
                                            currentline.Append(o.sName);
                                        currentline.Append('\t');
                                        currentline.Append(Utils.GetDataTypeString(o.Type));
                                        currentline.Append('\t');
                                        if (bLI)
                                        {
                                            currentline.Append(o.sName);
                                        }
                                        currentline.Append('\t');
                                        currentline.Append('\t');
                                        currentline.Append((short)Symbols.Scopes.Private);
                                        currentline.Append('\t');
                                        currentline.Append(GID);
                                        currentline.Append('\t');
                                        if (o.sComment != null)
                                        {
                                            currentline.Append(o.sComment.Replace('\t', ' ').Remove(0, 1));
                                        }
                                        iblock = m_su.AddRM(currentline.ToString());
                                    }
                                }
                                break;
                            // Symbols after this point get block -1, as long as the item is in the
                            // section being loaded.
                            case ItemType.RM_ENDBLOCK:
                                if (IsSet(eOptionFlag.HideSection) == hideSection)
                                {
                                    iblock = -1;
                                }
                                break;

                            // "$ATTR ID=" lines arrive as this item type. The number after the
                            // 9-character prefix becomes the ID for the next symbol; if it does
                            // not parse, TryParse leaves 0, which AddSymbolToDB ignores because it
                            // needs a value above 0.
                            case ItemType.EOF_SYMBOL:
                                {
                                    if (obj != null && IsSet(eOptionFlag.HideSection) == hideSection)
                                    {
                                        string str = obj.ToString();
                                        if (string.Compare(str, 0, "$ATTR ID=", 0, 9, StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            symbolID = -1;
                                            int.TryParse(str.Substring(9).Trim(), out symbolID);
                                        }
                                        else
                                        {
                                            AddError(eErrorType.FileError, obj.ToString(), m_FileName, rd.LineNumber);
                                        }
                                    }
                                    // The load result is set to false for every EOF_SYMBOL item,
                                    // whether or not it carried an ID and whichever section it
                                    // belongs to.
                                    bRet = false;
                                }
                                break;
                            case ItemType.COMMENT:
                                {
                                    if (IsSet(eOptionFlag.HideSection) != hideSection)
                                    {
                                        continue;
                                    }
                                    if (IsSet(eOptionFlag.OnlySBSTTRs))
                                    {
                                        continue;
                                    }
                                    // Special comments written by SaveSymbols come back as rows:
                                    // ";;" as an empty placeholder, ";." as a comment row, and
                                    // ";!" as a symbol with a fatal error. Each new row is moved
                                    // into the current group.
                                    string s = (string)obj;
                                    // SaveSymbols writes ";;" for rows that CanSymbolSaved
                                    // rejects, so these reload as empty public rows.
                                    if (s == ";;")
                                    {
                                        int i=pDataSet.AddSymbolI("", "", "", "", "",
                                            (int)Symbols.Scopes.Public, 
                                            -1,
                                            false, fileName,0,-1);
                                        if (groupID != -1)
                                        {
                                            db.Update(string.Format("ID = {0}",i), string.Format("GroupID = {0}",groupID));
                                        }
                                    }
                                    else if (s.StartsWith(";."))
                                    {
                                        // Only the dot is removed, so ";.Motor section" becomes
                                        // the name ";Motor section". This is the form WriteEQULine
                                        // recognises when it writes comment rows back.
                                        s = s.Remove(1, 1);
                                        int i = pDataSet.AddSymbolI(s, "", "", "", "",
                                            (int)Symbols.Scopes.Public, -1, false, 
                                            fileName,0,-1);
                                        if (groupID != -1)
                                        {
                                            db.Update(string.Format("ID = {0}",i),
                                                string.Format("GroupID = {0}",groupID));
                                        }
                                    }
                                    else if (s.StartsWith(";!"))
                                    {
                                        // Fields after ";!" are name, scope, type, expression,
                                        // tags and comment, in the order WriteEQULine builds them.
                                        // At least three fields are needed; otherwise the line is
                                        // reported as an error.
                                        s = s.Remove(0, 2);
                                        string[] names = s.Split('\t');
                                        if (names.Length > 2)
                                        {
                                            // Only "publ" and "extn" are recognised,
                                            // case-insensitively; anything else, including the
                                            // empty scope written for private symbols, gives
                                            // Private.
                                            Symbols.Scopes ns = Symbols.Scopes.Private;
                                            if (string.Compare(names[1].Trim(), "publ", StringComparison.OrdinalIgnoreCase) == 0)
                                                ns = Symbols.Scopes.Public;
                                            else if (string.Compare(names[1].Trim(), "extn", StringComparison.OrdinalIgnoreCase) == 0)
                                                ns = Symbols.Scopes.External;

                                            int i = pDataSet.AddSymbolI(names[0], names.Length > 2 ? names[2] : "",
                                                names.Length > 3 ? names[3] : "", "", names.Length > 5 ? names[5] : "",
                                                (int)ns, -1, false, fileName,0,-1);
                                            if (groupID != -1)
                                            {
                                                db.Update(string.Format("ID = {0}", i),
                                                    string.Format("GroupID = {0}", groupID));
                                            }
                                            // Tags in this record are comma-separated; each one is
                                            // created or looked up and linked to the new row.
                                            if (names.Length > 4 && names[4].Trim().Length > 0)
                                            {
                                                db.Update(string.Format("ID = {0}", i),
                                                    string.Format("Tags = {0}", names[4]));
                                                string[] tags = names[4].Trim().Split(','); int IDT=0;
                                                foreach (string st in tags)
                                                {
                                                    IDT = db.AddTag(st, "", false);
                                                    db.AddSymbolToTagGroup(i, IDT);
                                                }
                                            }
                                            // Runs after the row, group and tags are set, so the
                                            // check sees the finished row.
                                            pDataSet.CheckSymbol(i, false);
                                        }
                                        else
                                        {
                                            AddError(eErrorType.FileError, obj.ToString(), m_FileName, rd.LineNumber);
                                        }
                                    }
                                    else if (hideSection)
                                    {
                                        // Other comments, such as ";;EXTN" lines, are kept as
                                        // extra lines only inside $HIDE; elsewhere they are
                                        // dropped.
                                        db.ExtraLines.Add(rd.sLine.Trim());
                                    }
                                }
                                break;
                            case ItemType.RM_GROUP:
                                {
                                    // Groups are ignored outside the loaded section and in both
                                    // partial loads, so symbols then keep the group -1 or whatever
                                    // group was set last.
                                    if (IsSet(eOptionFlag.HideSection) != hideSection ||
                                        IsSet(eOptionFlag.OnlySBSTTRs) == true ||
                                        IsSet(eOptionFlag.SkipSBSTTRs) == true)
                                    {
                                        continue;
                                    }
                                    // Inside "$IFDEF __GROUP_ERROR__" the line is "$GROUP
                                    // GR1;<real name>", as SaveSymbols writes it for names that
                                    // fail validation. The real name comes from the comment
                                    // without its first character. gname keeps the written name,
                                    // and each member name has every occurrence of it replaced by
                                    // the real name plus a dot.
                                    if (ignoreGroup == true)
                                    {
                                        Group g = (Group)obj;
                                        sGroupName = g.sComment.Remove(0, 1).Trim();
                                        groupID = db.AddGroup(sGroupName, "", fileName, -1, false);
                                        gname = g.sName;
                                        sGroupName += ".";
                                        pDataSet.FillSymErrorTable(ElveRo.PG5.SymbolDB.Symbols.GROUP_OFFSET + groupID, "Name", sGroupName, 6000, true);
                                    }
                                    else
                                    {
                                        // A normal group is added under its written name, with its
                                        // comment kept.
                                        Group g = (Group)obj;
                                        groupID = db.AddGroup(g.sName, g.sComment, fileName, -1, false);
                                    }
                                }
                                break;

                            case ItemType.EXT_BIT_SYMBOL_DEF:
                            case ItemType.EXT_BYTE_SYMBOL_DEF:
                            case ItemType.EXT_WORD_SYMBOL_DEF:
                                {
                                    if (IsSet(eOptionFlag.HideSection) != hideSection)
                                    {
                                        continue;
                                    }
                                    // Definitions from $IFINC are handled first. An EXT_WORD entry
                                    // only sets localStruct; named declarations after it are
                                    // parked in the chain. Named declarations with no struct
                                    // before them are added right away as local declarations.
                                    // Outside $IFINC, a word definition already added from $IFINC
                                    // is skipped.
                                    SymDecl sym = (SymDecl)obj;
                                    if (bSkipMode)
                                    {
                                        // The next named declaration is parked under this word's
                                        // name instead of being added.
                                        if (itemtype == ItemType.EXT_WORD_SYMBOL_DEF)
                                        {
                                            localStruct = sym.sName;
                                            continue;
                                        }
                                        // Unnamed declarations and names already parked fall
                                        // through and are added as normal, non-local symbols
                                        // below.
                                        if (!string.IsNullOrEmpty(sym.sName) && !localSymbolH.ContainsKey(sym.sName))
                                        {
                                            if (sym.sName.StartsWith("_ArraySize_."))//case of DB
                                                continue;
                                            else if (string.IsNullOrEmpty(localStruct))
                                            {
                                                AddSymbolToDB(db, pDataSet, rd.LineNumber, sym, itemtype, exdHT, blockHT, currentline, fileName, iblock, ref symbolID, ref groupID, true);
                                                definedSymbolL.Add(sym.sName);
                                            }
                                            else
                                            {
                                                localSymbolH.Add(localStruct, new LocalSymObject(sym, rd.LineNumber, itemtype));
                                                localStruct = sym.sName;
                                                definedSymbolL.Add(sym.sName);
                                            }
                                            continue;
                                        }
                                    }
                                    else if (itemtype == ItemType.EXT_WORD_SYMBOL_DEF && definedSymbolL.Contains(sym.sName))
                                        continue;
                                    if (IsSet(eOptionFlag.SkipSBSTTRs))
                                    {
                                        // Library builds leave out the sequential blocks (SB, ST,
                                        // TR); external-only imports load only those.
                                        if (sym.Type == DataType.CSUBEND ||
                                            sym.Type == DataType.CSUB ||
                                            sym.Type == DataType.FUNCTION)
                                            continue;
                                    }
                                    if (IsSet(eOptionFlag.OnlySBSTTRs))
                                    {
                                        if (sym.Type != DataType.CSUBEND &&
                                           sym.Type != DataType.CSUB &&
                                           sym.Type != DataType.FUNCTION)
                                            continue;
                                    }
                                    // The name as written is kept before any group rename, because
                                    // the parked chain is keyed by the names as they appear in
                                    // $IFINC.
                                    string name = sym.sName;
									// Only the symbol added here is renamed; the chain lookup
									// below still uses the name as written.
									if (ignoreGroup == true) {
										sym.sName = name.Replace(gname, sGroupName);
									}
									AddSymbolToDB(db, pDataSet, rd.LineNumber, sym, itemtype, exdHT, blockHT, currentline, fileName, iblock, ref symbolID, ref groupID, false);

                                    // Drains the chain: each parked declaration is added as a
                                    // local declaration right after the symbol it followed, then
                                    // its own name is looked up for the next link. With W followed
                                    // by A and B in $IFINC, defining W adds A, then B. A throwaway
                                    // group variable keeps groupID unchanged.
                                    while (name != null && localSymbolH.ContainsKey(name))
                                    {
                                        LocalSymObject localSym = (LocalSymObject)localSymbolH[name];
                                        int localGroupID = 0;
                                        AddSymbolToDB(db, pDataSet, localSym.m_iLineNumber, localSym.m_sym, localSym.m_itemtype, exdHT, blockHT, currentline, fileName, iblock, ref symbolID, ref localGroupID, true);
                                        string temp = name;
                                        name = localSym.m_sym.sName;
                                        localSymbolH.Remove(temp);
                                    }

                                }
                                break;

                            case ItemType.RM_TEXT:
                                if (IsSet(eOptionFlag.HideSection) != hideSection)
                                    continue;

                                // The text is attached only if its start symbol was added earlier
                                // in this load; if not, the item is dropped without an error.
                                TextDef text = (TextDef)obj;
                                string txtName = text.sName;
                                int txtIndex;
                                // A numeric name means an unnamed start and is looked up by the
                                // key AddSymbolToDB built: "__abs__TEXT_" plus the number.
                                if (int.TryParse(txtName, out txtIndex))
                                {
                                    txtName = string.Format("__abs__TEXT_{0}", txtName);
                                }
                                // ManageText writes size, text and character set onto the start
                                // symbol's row.
                                if (exdHT.ContainsKey(txtName))
                                {
                                    int symbolId = (int)exdHT[txtName];
                                    ManageText(symbolId, (TextDef)obj, db);
                                }
                                break;

                            case ItemType.RM_DB:
                                if (IsSet(eOptionFlag.HideSection) != hideSection)
                                    continue;

                                // Same pattern as RM_TEXT: numeric names become "__abs__DB_" plus
                                // the number, and DB contents with no registered start are
                                // dropped.
                                DBDef db_def = (DBDef)obj;
                                string dbName = db_def.sName;
                                int dbIndex;
                                if (int.TryParse(dbName, out dbIndex))
                                {
                                    dbName = string.Format("__abs__DB_{0}", dbName);
                                }
                                if (exdHT.ContainsKey(dbName))
                                {
                                    int symbolId = (int)exdHT[dbName];
                                    ManageDB(symbolId, (DBDef)obj, db);
                                }
                                break;

                            case ItemType.DIRECTIVE:
                                // Only $IFINC, $SKIP, $HIDE, $ENDHIDE, $IFDEF and $ENDIF change
                                // the loader's state. $IFNINC is dropped. Every other directive is
                                // kept as an extra line so the save can write it back.
                                switch ((obj as Directive).sDirective)
                                {
                                    // Sets the mode that parks or marks $IFINC declarations. Its
                                    // $ENDIF is handled before this switch.
                                    case "$IFINC":
                                        bSkipMode = true;
                                        break;

                                    // From here on, items are dropped before this switch until
                                    // $ENDSKIP.
                                    case "$SKIP":
                                        skip++;
                                        break;

                                    case "$IFNINC":
                                        // The save writes this line itself, so it is not kept.
                                        break;

                                    case "$HIDE":
                                        hideSection = true;
                                        break;

                                    case "$ENDHIDE":
                                        hideSection = false;
                                        break;

                                    // Only "__GROUP_ERROR__" is recognised; any other $IFDEF line
                                    // is neither acted on nor kept.
                                    case "$IFDEF":
                                        if (string.Compare((obj as Directive).sParams.Trim(), "__GROUP_ERROR__") == 0)
                                            ignoreGroup = true;
                                        break;

                                    // An $ENDIF reaching this point is never the end of $IFINC,
                                    // which was handled above. It only ends group-error mode, and
                                    // is otherwise dropped.
                                    case "$ENDIF":
                                        if (ignoreGroup == false)
                                            break;
                                        ignoreGroup = false;
                                        break;
                                    // In an OnlySBSTTRs load, directives outside $HIDE are not
                                    // kept.
                                    default:
                                        if (IsSet(eOptionFlag.OnlySBSTTRs) && hideSection == false)
                                            continue;
                                        db.ExtraLines.Add(rd.sLine.Trim());
                                        break;
                                }
                                break;

                            default:
                                // Item types with no case of their own are kept as raw lines only
                                // inside $HIDE.
                                if (hideSection == false)
                                    continue;
                                db.ExtraLines.Add(rd.sLine.Trim());
                                break;
                        }
                    }
                    else
                    {
                        // ErrorLine rather than LineNumber is used, so the error points at the
                        // line where the reader failed.
                        AddError(eErrorType.FileError, string.Format("File Error : {0}", rd.sErrorMessage), m_FileName, rd.ErrorLine);
                        bRet = false;
                        if (itemtype == ItemType.END_OF_FILE)
                        {
                            bProcess = false;
                            break;
                        }
                        continue;
                    }
                }
                catch (Exception e)
                {
                    // The exception is recorded with the current line and the loop goes on to the
                    // next item, but the load result is not changed by it.
                    AddError(eErrorType.FileError, string.Format("Internal Error : {0}", e.Message), m_FileName, rd.LineNumber);
                }
            }
            db.EnableUpdate(true);
            // Parked declarations left over are those whose preceding name never got a definition
            // outside $IFINC. One error is recorded per key, naming that preceding name; the
            // result stays as it was.
            if (localSymbolH.Count > 0)
            {
                foreach (string key in localSymbolH.Keys)
                {
                    AddError(eErrorType.FormatError, string.Format("Missing external definition for symbol '{0}'", key), m_FileName,0);
                }
            }
            return bRet;
        }
        #endregion

        #region WRITE SYMBOL FILE
 
        /// <summary>
        /// Writes the rows in p_dr to sFile, or to m_Stream when sFile is empty. p_dr is enumerated
        /// twice, once for the $IFINC section and once for the definitions, so it must be
        /// enumerable more than once.
        /// </summary>
        public bool SaveSymbols(string sFile, SymbolDataBase db, IEnumerable<DataRow> p_dr)
        {
            // WriteEQULine reads array sizes through m_su, so it must point to this database
            // before any line is written.
            m_su = new SymbolHelpers(db);
            // Groups that received at least one row; the remaining groups are written as empty
            // group pairs afterwards.
            List<int> savedGroupList = new List<int>();
            bool bRet = true;
            // A read-only target stops the save before anything is written. Without Append,
            // the old file is deleted so the new content replaces it instead of being appended.
            if (string.IsNullOrEmpty(sFile) == false)
            {
                // A read-only file or a failed delete sets bRet to false, and then nothing at all
                // is written.
                if (System.IO.File.Exists(sFile))
                {
                    if ((System.IO.File.GetAttributes(sFile) & System.IO.FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    {
                        AddError(eErrorType.FileError, "File is read-only", sFile, 0);
                        bRet = false;
                    }
                    else
                        if (IsSet(eOptionFlag.Append) == false)
                    {
                        try
                        {
                            System.IO.File.Delete(sFile);
                        }
                        catch (Exception e)
                        {
                            AddError(eErrorType.FileError, e.Message, sFile, 0);
                            bRet = false;
                        }
                    }
                }
            }
            // A missing file needs no deletion, so writing starts directly.
            if (bRet)
            {
                try
                {
                    TextWriter wr = null;
                    if (string.IsNullOrEmpty(sFile))
                    {
                        // With Append, the existing memory stream is kept and written on, so
                        // several saves build up one text.
                        if (m_Stream == null || IsSet(eOptionFlag.Append) == false)
                            m_Stream = new System.IO.MemoryStream();
                        // The memory stream uses "\n" line endings, while file writers keep the
                        // writer's default.
                        wr = new StreamWriter(m_Stream, Encoding.Default);
                        wr.NewLine = "\n";
                    }
                    else
                    {
                        if (IsSet(eOptionFlag.Append) == true)
                        {
                            wr = new StreamWriter(sFile, true, Encoding.Default);
                        }
                        else
                        {
                            wr = new StreamWriter(sFile, false, Encoding.Default);
                        }
                    }
                    // Layout: an $IFINC section with the external declarations, then an $IFNINC
                    // section with the full definitions, closed by the $ENDIF written at the end.
                    // Without NoIfInc, these directives must stay in pairs.
                    try
                    {
                        //Write external defintion
                        if (IsSet(eOptionFlag.NoIfInc) == false)
                        {
                            // The $IFINC section holds only declarations: EQU lines for
                            // local-declaration public symbols, EXTN lines for the rest, and array
                            // sizes.
                            wr.WriteLine("$IFINC ;if $included");                         
                            foreach (DataRow dr in p_dr)
                            {
                                if (CanSymbolSaved(dr, false))
                                {
                                    // bSaveTextDB is false here, so no DB or TEXT contents are
                                    // written into this section.
                                    if ((int)dr["UseLocalDecl"] == 1 && (int)dr["ScopeID"] == (int)Symbols.Scopes.Public)
                                         WriteEQULine(dr, wr, db, false, true,false);
                                    else
                                        WriteEXTNLine(dr, wr, db);
                                    // Writes "_ArraySize_.<name> EQU <size>" for public arrays;
                                    // the loader skips these names inside $IFINC.
                                    WriteArraySymbol(dr, wr, db);
                                }
                            }
                            wr.WriteLine("$ENDIF");
                            wr.WriteLine("$IFNINC ;if assembled and linked");
                        }

                        // With HideSection, the definitions are wrapped in $HIDE/$ENDHIDE. This
                        // matches the hideSection test on load.
                        if (IsSet(eOptionFlag.HideSection) == true)
                        {
                            wr.WriteLine("$HIDE");
                        }

                        // Extra lines kept from the last load come before the definitions, inside
                        // $HIDE when that flag is set.
                        if (db.ExtraLines.Count != 0 && IsSet(eOptionFlag.SaveExtraLines))
                        {
                            foreach (string s in db.ExtraLines)
                            {
                                wr.WriteLine(s);
                            }
                        }

                        // SaveOnlyExtraLines leaves out the definitions and groups and writes only
                        // the framing directives and extra lines.
                        if (IsSet(eOptionFlag.SaveOnlyExtraLines) == false)
                        {
                            // nowGroup -2 means nothing has been written yet, and -1 means outside
                            // any group. err records whether the open group was started inside
                            // "$IFDEF __GROUP_ERROR__", which needs an $ENDIF after its $ENDGROUP.
                            int nowGroup = -2; bool err = false;
                            foreach (DataRow dr in p_dr)
                            {
                                // A rejected row becomes ";;", which the loader turns back into an
                                // empty row, so the row count is kept.
                                if (CanSymbolSaved(dr, false) == false)
                                {
                                    wr.WriteLine(";;");
                                    continue;
                                }
                                //Write groups
                                int theGroup = (int)dr["GroupID"];
                                // Added even without UseGroups; it is only read when UseGroups is
                                // set.
                                savedGroupList.Add(theGroup);
                                if (IsSet(eOptionFlag.UseGroups))
                                {
                                    // With UnGroupedExtn, an external symbol closes any open group
                                    // and is written outside groups with its full name. The next
                                    // grouped row then opens its group again.
                                    if (IsSet(eOptionFlag.UnGroupedExtn) && (int)dr["ScopeID"] == (int)Symbols.Scopes.External)
                                    {
                                        if (nowGroup > -1)
                                        {
                                            wr.WriteLine("$ENDGROUP");
                                            if (err)
                                            {
                                                wr.WriteLine("$ENDIF");
                                                err = false;
                                            }
                                            nowGroup = -1;
                                        }
                                    }
                                    else if(theGroup!=nowGroup)
                                    {
                                        // A change of group closes the open one first, together
                                        // with its $ENDIF when it was an error group.
                                        if (nowGroup > -1)
                                        {
                                            wr.WriteLine("$ENDGROUP");
                                            if (err)
                                            {
                                                wr.WriteLine("$ENDIF");
                                                err = false;
                                            }
                                        }
                                        // Rows with group -1 are written with no $GROUP line. The
                                        // group name is cut from FullName: FullName "Pump.Speed"
                                        // with Name "Speed" removes 5 + 1 characters and leaves
                                        // "Pump".
                                        if (theGroup != -1)
                                        {
                                            string grn = dr["FullName"].ToString();
                                            string vn = dr["Name"].ToString();
                                            // This assumes FullName ends with a dot and Name; the
                                            // rows are grouped, so the full name carries the group
                                            // prefix.
                                            grn = grn.Remove(grn.Length - vn.Length - 1);
                                            // The group name is tested by appending ".AA" and
                                            // validating the result. A failing name is written as
                                            // "GR1" with the real name after ';' inside "$IFDEF
                                            // __GROUP_ERROR__", which the loader reads back in its
                                            // group-error mode.
                                            if (Sasm52.PcdIsSymbolValid(grn + ".AA", true) != 0)
                                            {
                                                wr.WriteLine("$IFDEF __GROUP_ERROR__");
                                                wr.WriteLine(string.Format("$GROUP GR1;{0}", grn));
                                                err = true;
                                            }
                                            else
                                            {
                                                wr.WriteLine(string.Format("$GROUP {0}", grn));
                                            }
                                        }
                                        // Set even for group -1, so a run of ungrouped rows does
                                        // not write repeated close lines.
                                        nowGroup = theGroup;
                                    }
                                }

                                //Write the definition
                                if (IsSet(eOptionFlag.UnGroupedExtn) && (int)dr["ScopeID"] == (int)Symbols.Scopes.External)
                                {
                                    WriteEQULine(dr, wr, db, false, true, false);
                                }
                                else
                                {
                                    // Local-declaration public symbols were already written as EQU
                                    // lines in the $IFINC section, so they are skipped here.
                                    bool bUseLocalDecl = ((int)dr["UseLocalDecl"] == 1 && 
                                        (int)dr["ScopeID"] == (int)Symbols.Scopes.Public);
                                    if (bUseLocalDecl == false)
                                        WriteEQULine(dr, wr, db, IsSet(eOptionFlag.UseGroups), true, true);
                                }
                            }
                            // Closes the group left open by the last row, with its $ENDIF when
                            // needed.
                            if (IsSet(eOptionFlag.UseGroups) && nowGroup > -1)
                            {
                                wr.WriteLine("$ENDGROUP");
                                if (err)
                                {
                                    wr.WriteLine("$ENDIF");
                                    err = false;
                                }
                            }
                            // Groups that received no row and are not deleted are written as empty
                            // $GROUP/$ENDGROUP pairs, so they are recreated on the next load.
                            if (IsSet(eOptionFlag.UseGroups))
                            {
                                foreach (DataRow dr in (db.GetDataSet() as Symbols).GroupTable.Rows)
                                {
                                    // The GroupTable is scanned in full, so this includes any
                                    // non-deleted group the rows did not reach, whichever rows
                                    // were passed in.
                                    if ((savedGroupList.Contains((int)dr["ID"]) == false) && ((int)dr["Deleted"] == 0))
                                    {
                                        string grn = dr["FullName"].ToString();
                                        if (Sasm52.PcdIsSymbolValid(grn + ".AA", true) != 0)
                                        {
                                            wr.WriteLine("$IFDEF __GROUP_ERROR__");
                                            wr.WriteLine(string.Format("$GROUP GR1;{0}", grn));
                                            err = true;
                                        }
                                        else
                                        {
                                            wr.WriteLine(string.Format("$GROUP {0}", grn));
                                        }
                                        wr.WriteLine("$ENDGROUP");
                                        if (err)
                                        {
                                            wr.WriteLine("$ENDIF");
                                            err = false;
                                        }
                                    }
                                }
                            }
                        }

                        if (IsSet(eOptionFlag.HideSection) == true)
                        {
                            wr.WriteLine("$ENDHIDE");
                        }

                        if (IsSet(eOptionFlag.NoIfInc) == false)
                        {
                            wr.WriteLine("$ENDIF");
                        }
                    }
                    finally
                    {
                        // Runs even when writing fails, so the memory stream holds whatever was
                        // written. Only a file writer is closed; an exception still reaches the
                        // outer catch.
                        wr.Flush();
                        if (sFile != null && sFile.Length > 0)
                        {
                            wr.Close();
                        }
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
        /// Rejects only rows that lack a name (FullName or Name empty) and also lack a type or an
        /// expression. A row with Name "", type "DB" and expression "100" is kept and written as a
        /// DOC line; with expression "" it is rejected.
        /// </summary>
        bool CanSymbolSaved(DataRow dr, bool bReportError)
        {
            if (dr == null)
                return false;
            // A row with a name is always accepted, whatever its type and expression hold.
            if (((string)dr["FullName"]).Length == 0 ||
                        ((string)dr["Name"]).Length == 0)
            {
                if (((string)dr["Type"]).Length == 0 ||
                    ((string)dr["Expression"]).Length == 0)
                {
                    if (bReportError)
                        AddError(eErrorType.FormatError, "This format cannot save symbols without name and without type or expression", "", 0);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// With no filter, every non-deleted symbol is saved. Rows are sorted by group, so each
        /// group opens once when UseGroups is set.
        /// </summary>
        public bool SaveFile(string sFile, SymbolDataBase db, string filter)
        {
            // SaveToString passes a null filter, which saves every non-deleted row.
            string sSort = "";
            if (filter == null || filter.Length == 0)
                filter = "Deleted = 0";
            sSort = "GroupID ASC, SortIndex ASC";
            // The filter uses DataTable expression syntax, so callers must quote values as that
            // syntax requires.
            DataRow[] drs = (db.GetDataSet() as Symbols).SymbolTable.Select(filter, sSort);
            return SaveSymbols(sFile, db, drs);
        }

        /// <summary>
        /// Saves the rows for the given IDs in list order. IDs with no row are dropped silently.
        /// Because the rows are not sorted by group, IDs that alternate between groups make
        /// UseGroups open the same group more than once.
        /// </summary>
        public bool SaveFileFromID(string p_sFile, SymbolDataBase db, 
            Symbols symTable, List<int> p_IDList)
        {
            List<DataRow> savedList = new List<DataRow>();
            DataRow row;
            // Looks up IDs in symTable, which may be a different dataset from db's. Lines are
            // still written using db for errors and DB items.
            foreach (int id in p_IDList)
            {
                row = symTable.SymbolTable.FindByID(id);
                if (row != null)
                {
                    savedList.Add(row);
                }
            }
            return SaveSymbols(p_sFile, db, savedList);
        }

        #region WRITE LINE

        /// <summary>
        /// Writes the $IFINC declaration for a row. Comment rows (names starting with ';') and rows
        /// with a fatal error write nothing. An invalid name is written as a ";;EXTN" comment, and
        /// a valid name only gets an EXTN line when the symbol is public. The method always returns
        /// true.
        /// </summary>
        bool WriteEXTNLine(DataRow dr, TextWriter wr, SymbolDataBase db)
        {
            string sName = dr["FullName"].ToString();
            // Comment rows only appear in the definition section, where WriteEQULine writes them
            // as ";." lines.
            if (dr["Name"].ToString().StartsWith(";") == false)
            {
                if (db.SymbolHasFatalError((int)dr["ID"]))
                {
                    return true;
                }
                // The loader keeps ";;EXTN" lines only inside $HIDE, so outside it they are
                // dropped when the file is read back.
                if (sName.Length > 0 && Sasm52.PcdIsSymbolValid(sName, true) != 0)
                {
                    wr.WriteLine(string.Format(";;EXTN {0}\t", sName));
                }
                else
                {
                    string sType, sCmt;
                    GetAsmType(dr["Type"].ToString(), out sType, out sCmt);
                    Symbols.Scopes id = (Symbols.Scopes)dr["ScopeID"];

                    // Private and external symbols get no line here; external ones are written
                    // with EXTN in the definition section.
                    if (sName.Length > 0 && id == Symbols.Scopes.Public)
                    {
                        wr.WriteLine(string.Format("EXTN {0}\t{1}", sName, sType));
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Splits the expression with GetAddressSizeValue and writes an "_ArraySize_" EQU line only
        /// for public symbols whose size part is non-empty. Returns whether a line was written;
        /// callers ignore the result.
        /// </summary>
        bool WriteArraySymbol(DataRow dr, TextWriter wr, SymbolDataBase db)
        {
            bool bRet = false;
            string sName = dr["FullName"].ToString();
            if (sName.Length > 0)
            {
                string sDrv = dr["Expression"].ToString();
                int id;
                string sArraySize, sOffset, sBit;
                // Only the size part is used; the address, offset and bit parts are ignored.
                Symbols.GetAddressSizeValue(sDrv, out id, out sArraySize, out sOffset, out sBit);
                Symbols.Scopes scopeType = (Symbols.Scopes)dr["ScopeID"];
                if (string.IsNullOrEmpty(sArraySize) == false && sArraySize.Length > 0 && (scopeType == Symbols.Scopes.Public))
                {
                    wr.WriteLine(string.Format("_ArraySize_.{0}\tEQU\t{1}",
                    sName, sArraySize));
                    bRet = true;
                }
            }
            return bRet;
        }

        /// <summary>
        /// Writes one row. bUseGroups picks the short Name for use inside $GROUP, bSaveDefinition
        /// writes the attributes and the defining line, and bSaveTextDB adds DB or TEXT contents.
        /// Any exception is recorded as a FormatError and the method returns false; callers ignore
        /// this and go on with the next row.
        /// </summary>
        bool WriteEQULine(DataRow dr, TextWriter wr, SymbolDataBase db, bool bUseGroups, bool bSaveDefinition, bool bSaveTextDB)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                string sName;
                // Comment rows below always use Name, so a ';' prefix is tested on Name whatever
                // is chosen here.
                if (bUseGroups == true)
                {
                     sName = dr["Name"].ToString();
                }
                else
                     sName = dr["FullName"].ToString();
                string sExpression = dr["Expression"].ToString();
                string sType, sIndex;
                int symID = (int)dr["ID"];
                // Name ";Motor section" is written as ";.Motor section", which the loader turns
                // back into the same name.
                if (dr["Name"].ToString().StartsWith(";"))
                {
                    wr.WriteLine(string.Format(";.{0}", dr["Name"].ToString().Substring(1)));
                    return true;
                }

                // A symbol with a fatal error is written as a ";!" comment record in the field
                // order the loader splits, and nothing else is written for it, not even an ID
                // attribute or contents.
                if (bSaveDefinition==true)
                {
                    if (db.SymbolHasFatalError((int)dr["ID"]))
                    {
                        string sBuild = string.Format(";!{0}\t{5}\t{1}\t{2}\t{3}\t{4}",
                            sName,
                            dr["Type"].ToString(),
                            dr["Expression"].ToString(),
                            dr["Tags"].ToString(),
                            dr["Comment"].ToString(),
                            ((Symbols.Scopes)dr["ScopeID"] == Symbols.Scopes.External ? "extn" :
                            ((Symbols.Scopes)dr["ScopeID"] == Symbols.Scopes.Public ? "publ" :
                            "")));
                        
                        wr.WriteLine(sBuild);
                        return true;
                    }
                }
                // The command follows scope: DOC without a name, EQU for local-declaration public
                // symbols, PEQU for other public ones, TEQU for Text_Private, EXTN for external,
                // and EQU for everything else.
                string sCommand = "EQU";
                Symbols.Scopes eType = (Symbols.Scopes)dr["ScopeID"];
                if (sName.Length == 0)
                {
                    sCommand = "DOC";
                }
                else if (eType == Symbols.Scopes.Public)
                {
                    if ((int)dr["UseLocalDecl"] == 1)
                    {
                        sCommand = "EQU";
                    }
                    else
                        sCommand = "PEQU";
                }
                else if (eType == Symbols.Scopes.Text_Private)
                {
                    sCommand = "TEQU";
                }
                else if (eType == Symbols.Scopes.External)
                {
                    sCommand = "EXTN";
                }

                string sLine = "";
                string sCmt = "";
                // An empty comment adds nothing; otherwise it is appended after a tab and ';', the
                // character the loader strips from comments.
                if (dr["Comment"].ToString().Length > 0)
                {
                    sCmt = string.Format("\t;{0}", dr["Comment"].ToString());
                }

                string sInfo;
                GetAsmType(dr["Type"].ToString(), out sType, out sInfo);

                // Example: Name "Start", public, type "F", expression "100", comment "go" gives
                // "Start\tPEQU\tF\t100\t;go". External lines leave out the expression, and DOC
                // lines leave out the name.
                if (eType == Symbols.Scopes.External)
                {
                    sLine = string.Format("{0}\t{1}\t{2}{3}", sCommand, sName, sType, sCmt);
                }
                else if (sName.Length == 0)
                    sLine = string.Format("{0}\t{1}\t{2}{3}", sCommand, sType, sExpression, sCmt);
                else
                    sLine = string.Format("{0}\t{1}\t{2}\t{3}{4}", sName, sCommand, sType, sExpression, sCmt);

                bool bCharSet = false;
                // With UseSymbolID, each symbol's ID is written first. On load, the "$ATTR ID="
                // line sets symbolID, and that ID is given to the next symbol.
                if (IsSet(eOptionFlag.UseSymbolID))
                {
                    wr.WriteLine(string.Format("$ATTR ID={0}", dr["ID"].ToString()));
                }
                if (bSaveDefinition == true)
                {
                    if (dr["Tags"].ToString().Length > 0 && eType != Symbols.Scopes.External)
                    {
                        wr.WriteLine(string.Format("$ATTR TAGS={0}", dr["Tags"].ToString()));
                    }
                    if (dr["Attributes"].ToString().Length > 0)
                    {
                        wr.WriteLine(string.Format("$ATTR {0}", dr["Attributes"].ToString()));
                    }
                    if (sInfo.Length > 0)
                    {
                        wr.WriteLine(string.Format("$ATTR INFO={0}", sInfo));
                    }
                }

                // sType here comes from GetAsmType, which passes "TEXT" and "TEXT RAM" through
                // unchanged. TextFormat 1 or 2 writes a $CHARSET line before the definition, and
                // "$CHARSET ANSI" after the text restores the default.
                if (bSaveTextDB == true && IsSet(eOptionFlag.IgnoreTextDBData) == false &&
                    (sType.CompareTo("TEXT") == 0 || sType.CompareTo("TEXT RAM") == 0))
                {
                    string sSize = m_su.GetArraySize(symID);
                    // A size of "-1" from GetArraySize means no contents are written, so no
                    // $CHARSET line either.
                    if (sSize != "-1" && dr["TextFormat"] != DBNull.Value)
                    {
                        switch ((int)dr["TextFormat"])
                        {
                            case 1:
                                wr.WriteLine("$CHARSET OEM");
                                bCharSet = true;
                                break;
                            case 2:
                                wr.WriteLine("$CHARSET GSM");
                                bCharSet = true;
                                break;
                        }
                    }
                }

                if (bSaveDefinition == true)
                {
                    wr.WriteLine(sLine);
                }

                // The raw Type column is tested here, not the assembler type, so it is compared
                // with the stored names "DB", "DB RAM", "TEXT" and "TEXT RAM".
                if (bSaveTextDB == true && IsSet(eOptionFlag.IgnoreTextDBData) == false)
                {
                    string t = dr["Type"].ToString();

                    if (t.CompareTo("DB") == 0 ||
                        t.CompareTo("DB RAM") == 0)
                    {
                        string s = m_su.GetArraySize(symID);
                        if (s != "-1")
                        {
                            string szFilter, szResult;
                            szFilter = string.Format("SymbolID={0}", symID.ToString());
                            // Items come back as one string sorted by index, each row ending with
                            // the last character of the DB item format string.
                            szResult = db.GetDBItems(szFilter, "Index ASC");

                            // "0" is written as empty brackets; the loaders turn an empty size
                            // back into "0".
                            if (s == "0") s = "";
                            string[] values;
                            bool newLine = false;
                            int lastIndex = -1;
                            // Each item row is tab-separated; field 3 holds the index, field 5 the
                            // value and field 6 the comment.
                            string strFormat = SymbolDataBase.GetDBItemsFormatString();

                            if (sName.Length > 0)
                                sb.Append(string.Format("DB\t{0}\t[{1}]\t", sName, s));
                            else
                                sb.Append(string.Format("DB\t{0}\t[{1}]\t",
                                    dr["Expression"].ToString(), s));
                            char last = strFormat[strFormat.Length - 1];

                            // The final row terminator is removed first, so splitting does not
                            // yield an empty last entry.
                            if (szResult.Length > 0)
                                szResult = szResult.Remove(szResult.Length - 1);
                            values = szResult.Split(last);
                            newLine = false;
                            lastIndex = -1;
                            StringBuilder temp = new StringBuilder();
                            StringBuilder output = new StringBuilder();
                            for (int i = 0; i < values.Length; i++)
                            {
                                if (values[i].Length > 0)
                                {
                                    string[] line = values[i].Split('\t');
                                    int index = 0;
                                    // A row whose index does not parse is reported as "Invalid
                                    // index" and skipped, with no comma written for it.
                                    if (int.TryParse(line[3], out index))
                                    {
                                        // Gaps get one extra comma per missing index. Items 0 =
                                        // "1" and 3 = "4" give "1,,,4", and ManageDB then places
                                        // the values at 0 and 3, with empty entries at 1 and 2
                                        // left out.
                                        if (index > lastIndex + 1)
                                        {
                                            if (lastIndex > -1 && newLine == false)
                                                temp.Append(',');
                                            // The leading comma for this item is added only when
                                            // an earlier value exists and no comment line has just
                                            // ended, because a comment line already ends with its
                                            // comma.
                                            for (int j = lastIndex + 1; j < index; j++)
                                            {
                                                temp.Append(",");
                                            }
                                            // An empty value is written as "''", which ManageDB
                                            // turns back into an empty value.
                                            if (line[5].Trim().Length > 0)
                                            {
                                                sb.Append(temp.ToString()); temp.Length = 0;
                                                sb.Append(line[5]);
                                            }
                                            else
                                            {
                                                sb.Append(temp.ToString()); temp.Length = 0;
                                                sb.Append("''");
                                            }
                                            lastIndex = index;
                                            newLine = false;
                                        }
                                        else
                                        {
                                            // Without a gap, one comma separates the values and
                                            // lastIndex moves on by one.
                                            if (lastIndex > -1 && newLine == false)
                                                temp.Append(',');
                                            if (line[5].Trim().Length > 0)
                                            {
                                                sb.Append(temp.ToString()); temp.Length = 0;
                                                sb.Append(line[5]);
                                            }
                                            else
                                            {
                                                sb.Append(temp.ToString()); temp.Length = 0;
                                                sb.Append("''");
                                            }
                                            newLine = false;
                                            lastIndex++;
                                        }
                                        // A comment ends the line as ",;comment". The comma is
                                        // left out after the last item, and newLine stops the next
                                        // item from adding another comma.
                                        if (line[6].Trim().Length > 0)
                                        {
                                            sb.Append(temp.ToString()); temp.Length = 0;
                                            // The comma is decided by position in the item list,
                                            // not by whether the next item will pass the index
                                            // check.
                                            if (i < values.Length - 1)
                                                sb.Append(',');
                                            sb.AppendFormat(";{0}", line[6]);
                                            sb.Append("\r\n");
                                            output.Append(sb.ToString());
                                            sb.Length = 0;
                                            newLine = true;
                                        }
                                        else if (sb.Length > 90)
                                        {
                                            // A buffer longer than 90 characters is cut after the
                                            // first comma at or after position 80, and the cut
                                            // repeats while more than 90 remain.
                                            bool bFirst;
                                            do
                                            {
                                                bFirst = false;
                                                // The comma stays at the end of the emitted line, so
                                                // the next line starts with the next value.
                                                for (int j = 80; j < sb.Length; j++)
                                                    if (sb[j] == ',')
                                                    {
                                                        output.Append(sb.ToString().Substring(0, j + 1)); output.Append("\r\n");
                                                        sb.Remove(0, j + 1);
                                                        bFirst = true;
                                                        break;
                                                    }
                                                // With no comma from position 80 on, the whole
                                                // buffer becomes one line, with a comma added unless
                                                // this is the last item.
                                                if (bFirst == false)
                                                {
                                                    if (i < values.Length - 1)
                                                        sb.Append(",");

                                                    output.Append(sb.ToString()); output.Append("\r\n");
                                                    sb.Length = 0;
                                                }
                                            } while (sb.Length > 90);
                                            // An empty buffer means the last line ended with a
                                            // comma, so the next value must not add one.
                                            if (sb.Length == 0)
                                                newLine = true;
                                        }
                                    }
                                    else
                                    {
                                        AddError(eErrorType.FormatError, "Invalid index", m_FileName, 0);
                                    }
                                }
                            }
                            // Whatever is left, at least the "DB\tname\t[size]\t" header when
                            // there were no items, is flushed before the closing marker.
                            output.Append(sb.ToString()); sb.Length = 0;
                            if (output.Length > 0)
                            {
                                wr.WriteLine(output.ToString());
                                output.Length = 0;
                            }
                            // ";ENDDB" closes the contents; it is written even when there are no
                            // items.
                            wr.WriteLine(";ENDDB");
                        }
                    }
                    else if (t.CompareTo("TEXT") == 0 || t.CompareTo("TEXT RAM") == 0)
                    {
                        string s = m_su.GetArraySize(symID);
                        if (s != "-1")
                        {
                            if (s == "0") s = "";
                            if (sName.Length > 0)
                            {
                                sb.Append(string.Format("TEXT\t{0}\t[{1}]\t", sName, s));
                            }
                            else
                            {
                                sb.Append(string.Format("TEXT\t{0}\t[{1}]\t",
                                    dr["Expression"].ToString(), s));
                            }
                            // A non-empty text ends the header with "\"\"," and goes on its own
                            // line with trailing white space trimmed. An empty text writes "\"\""
                            // and no text line.
                            sIndex = dr["InitValue"].ToString();
                            if (sIndex.Length == 0)
                            {
                                sb.Append("\"\"");
                            }
                            else
                            {
                                sb.Append("\"\",");
                            }
                            wr.WriteLine(sb.ToString());
                            sb.Length = 0;
                            // TrimEnd(null) removes all trailing white space, including line
                            // breaks, before the line is written.
                            if (sIndex.Length != 0)
                            {
                                wr.WriteLine(sIndex.TrimEnd(null));
                            }
                            wr.WriteLine(";ENDTEXT");
                            // Set only when a $CHARSET line was written before the definition, so
                            // ANSI is restored only after OEM or GSM text.
                            if (bCharSet)
                            {
                                wr.WriteLine("$CHARSET ANSI");
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                // The error names m_FileName, the last loaded source, rather than the file being
                // saved.
                AddError(eErrorType.FormatError, e.Message, m_FileName, 0);
                return false;
            }
        }

        /// <summary>
        /// Maps a stored type to the type written in the line (o_sType) and the text for "$ATTR
        /// INFO=" (o_sCmt). An empty type gives two empty strings, and any unlisted type is passed
        /// through unchanged.
        /// </summary>
        void GetAsmType(string p_sType, out string o_sType, out string o_sCmt)
        {
            o_sCmt = ""; o_sType = "";
            if (p_sType == "")
                return;
            // "CONST" writes an empty type and INFO K.
            if (p_sType == "CONST")
            {
                o_sCmt = "K";
                return;
            }
            if (p_sType == "VOLF" || p_sType == "VOL F"||p_sType=="F VOL")
            {
                o_sType = "F VOL";
                return;
            }
            // "RF" and "R FLOAT" are both written as type R with INFO FLOAT.
            if (p_sType == "RF" || p_sType == "R FLOAT")
            {
                o_sType = "R";
                o_sCmt = "FLOAT";
                return;
            }
            o_sType = p_sType;
        }
        #endregion

        #endregion

        #region ISymbolDBHandler Members

        /// <summary>
        /// Delegates to OpenString, so the Append flag decides whether db is cleared before the
        /// text is read.
        /// </summary>
        public bool AddSymbolsFromString(string sLines, SymbolDataBase db)
        {
            return OpenString(sLines, db);
        }

        /// <summary>
        /// Saves the non-deleted rows to the in-memory stream and reads the text back. With Append
        /// set, the text also holds the earlier in-memory saves.
        /// </summary>
        public bool SaveToString(ref string sLines, SymbolDataBase db, string sFilter)
        {
            bool bRet = SaveFile(null, db, sFilter);
            sLines = GetSavedSymbol();
            return bRet;
        }

        public bool FilterSymbols(string sTags, SymbolDataBase db)
        {
            bool bRet = true;

            DataRow[] ds = (db.GetDataSet() as Symbols).SymbolTable.Select();
            try
            {
                foreach (DataRow dr in ds)
                {
                }
            }
            catch (Exception e)
            {
                AddError(eErrorType.FileError, e.Message, "filtering", 0);
                bRet = false;
            }
            return bRet;
        }

        #endregion
    }
}
