/*
 * Keeps the symbol database's tag lists, fixed lookup views, default type rows and group comments,
 * and records and replays undo/redo history for SymbolTable edits. Change handlers on SymbolTable
 * write entries into UndoSymTable while FUserSymbol is set, tagging each with m_SessionID.
 * UndoRedo takes the newest entries for the current FUserSymbol value and replays one batch of the
 * same action and session through the three Restore methods. Each consumed entry is copied into
 * the opposite table by UR_RUTransfer and then removed. EnableEvents attaches and detaches the
 * handlers and tracks the result in FInited, so restore writes are not recorded again as new
 * history.
 */
namespace ElveRo.PG5.SymbolDB {
    using System;
    using System.Data;
    using System.IO;
    using System.Xml.Serialization;
    using System.Runtime.InteropServices;
    using System.Data.SqlTypes;
    using System.ComponentModel;
    using System.Collections.Generic;
    using ElveRo.PG5.SymbolManager;

    public partial class Symbols : DataSet {

        /// <summary>
        /// Walks from the given group up through each parent's GroupID until it reaches -1,
        /// collecting every group whose Deleted flag is non-zero. If any group in the chain is
        /// missing, it returns false before clearing anything, so the flags are reset on a complete
        /// chain or not at all.
        /// </summary>
        public bool ResetGroupDeleted(int p_GrID) {
            List<DataRow> l = new List<DataRow>();
            int ID = p_GrID;
            // first get all groups
            while (ID != -1) {
                DataRow dr = this.GroupTable.FindByID(ID);
                if (dr == null)
                    return false;

                // The cast needs Deleted to hold an int; any non-zero value counts as deleted.
                if ((int)dr["Deleted"] != 0) {
                    l.Add(dr);
                }
                ID = (int)dr["GroupID"];
            }

            // then reset
            for (int i = l.Count - 1; i >= 0; i--) { 
                l[i]["Deleted"] = 0;
            }

            return true;
        }

        /// <summary>
        /// Returns the ID of the tag with the trimmed name, adding the tag first if none exists. A
        /// blank or whitespace-only name, or any exception during the lookup or insert, returns -1.
        /// </summary>
        public int AddTagI(string p_sName, string p_sCmt, bool p_bReadOnly) {
            int returnID = -1;
            string sName = p_sName.Trim();
            if (sName.Length > 0) {
                try {
                    // Single quotes are doubled for the filter syntax, so the name A'B becomes the
                    // literal 'A''B'. The comparison follows the table's CaseSensitive setting.
                    DataRow[] tagfound = this.TagTable.Select(string.Format("Name = '{0}'", sName.Replace("'", "''")));

                    if (tagfound.Length == 0) {
                        DataRow newTagRow = this.TagTable.NewRow();
                        newTagRow["Name"] = sName;
                        newTagRow["Description"] = p_sCmt;
                        newTagRow["ReadOnly"] = p_bReadOnly;
                        this.TagTable.Rows.Add(newTagRow);
                        // The ID is read after Rows.Add, so it is whatever value the ID column
                        // holds once the row is in the table.
                        returnID = (int)newTagRow["ID"];
                    } else {
                        returnID = (int)tagfound[0]["ID"];
                    }
                } catch { }
            }
            return returnID;
        }

        /// <summary>
        /// Adds one SymbolID/TagID link row unless that pair already exists, and returns false for
        /// a duplicate. The symbol's Tags text column is not touched here. BuildTagString rebuilds
        /// it from these link rows.
        /// </summary>
        public bool AddSymbolToTagGroupI(int p_iSymbol, int p_iTag) {
            if (!this.IsSymbolPartOfTagGroup(p_iSymbol, p_iTag)) {
                DataRow newRow = this.TagListTable.NewRow();
                newRow["SymbolID"] = p_iSymbol;
                newRow["TagID"] = p_iTag;
                TagListTable.Rows.Add(newRow);
                return true;
            }
            return false;
        }

        public bool RemoveSymbolFromTagGroupI(int p_iSymbol, int p_iTag) {
            if (this.IsSymbolPartOfTagGroup(p_iSymbol, p_iTag)) {
                // Every row matching the pair is removed, so duplicate link rows that were added
                // by other means are cleared as well.
                DataRow[] drr = this.TagListTable.Select(string.Format("SymbolID = {0} AND TagID = {1}", p_iSymbol, p_iTag));
                foreach (DataRow dr in drr)
                    this.TagListTable.Rows.Remove(dr);
                return true;
            }
            return false;
        }

        #region Filling initial tables

        [System.Runtime.InteropServices.ComVisible(false)]
        public DataView GetFormatTable() {
            // A new detached table is built on each call. Columns.Add with only a name creates
            // string columns, so the IDs 0 to 6 are stored as the strings "0" to "6".
            DataTable t = new DataTable("FormatTable");
            t.Columns.Add("Format");
            t.Columns.Add("FormatID");
            t.Rows.Add(new object[] { "INT", 0 });
            t.Rows.Add(new object[] { "FLOAT", 1 });
            t.Rows.Add(new object[] { "BOOL", 2 });
            t.Rows.Add(new object[] { "DB", 3 });
            t.Rows.Add(new object[] { "Text", 4 });
            t.Rows.Add(new object[] { "Timer", 5 });
            t.Rows.Add(new object[] { "Counter", 6 });
            return t.DefaultView;
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        public DataView GetDirectionTable() {
            // Same pattern as GetFormatTable: a fresh string-typed table with IDs 0 to 2.
            DataTable t = new DataTable("DirectionTable");
            t.Columns.Add("Dir");
            t.Columns.Add("DirID");
            t.Rows.Add(new object[] { "IN", 0 });
            t.Rows.Add(new object[] { "OUT", 1 });
            t.Rows.Add(new object[] { "INOUT", 2 });
            return t.DefaultView;
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        public DataView GetReferenceTable() {
            // Same pattern again, with REF as "0" and VAL as "1".
            DataTable t = new DataTable("ReferenceTable");
            t.Columns.Add("Ref");
            t.Columns.Add("RefID");
            t.Rows.Add(new object[] { "REF", 0 });
            t.Rows.Add(new object[] { "VAL", 1 });
            return t.DefaultView;
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        public void FillDefaultTypes() {
            // Each array is positional and must match TypeTable's column order. The fourth field
            // holds comma-separated spellings, such as "X,TEXT" for the TEXT entry. The rows are
            // appended, not merged, so a second call adds them again unless the table's
            // constraints reject them.
            this.TypeTable.Rows.Add(new object[] {Medias.Register,	"R",	"",			"R",	false,false,0,	16383});
            this.TypeTable.Rows.Add(new object[] {Medias.Flag,	    "F",	"",			"F",	false,false,0,	14335});
            this.TypeTable.Rows.Add(new object[] {Medias.Input,	    "I",	"",			"I",	false,false,0,	8191});
            this.TypeTable.Rows.Add(new object[] {Medias.Output,	"O",	"",			"O",	false,false,0,	8191});
            this.TypeTable.Rows.Add(new object[] {Medias.Timer,	    "T",	"",			"T",	false,false,0,	1599});
            this.TypeTable.Rows.Add(new object[] {Medias.Counter,	"C",	"",			"C",	false,false,0,	1599});
            // The constant type is the only row spanning the full int range, from int.MinValue to
            // int.MaxValue.
            this.TypeTable.Rows.Add(new object[] {Medias.Constant,	"CONST","",         "CONST",false,false,int.MinValue, int.MaxValue});
            this.TypeTable.Rows.Add(new object[] {Medias.DB,		"DB",	"",         "DB",   false,false,0,  7999 });
            this.TypeTable.Rows.Add(new object[] {Medias.Text,		"TEXT",	"",			"X,TEXT",		false,false,0,	7999});
            this.TypeTable.Rows.Add(new object[] {Medias.K,		    "K",	"",			"K",	false,false,0,   32767});
            this.TypeTable.Rows.Add(new object[] {Medias.COB,		"COB",	"",			"COB",			false,true,0,15});
            this.TypeTable.Rows.Add(new object[] {Medias.PB,		"PB",	"",			"PB",			false,true,0,299});
            this.TypeTable.Rows.Add(new object[] {Medias.FB,		"FB",	"",			"FB",			false,true,0,999});
            this.TypeTable.Rows.Add(new object[] {Medias.SB,		"SB",	"",			"SB",		    false,true,0,95 });
            this.TypeTable.Rows.Add(new object[] {Medias.XOB,		"XOB",	"",			"XOB",			false,true,0,31 });
            this.TypeTable.Rows.Add(new object[] {Medias.MACRO,		"MACRO","",			"MACRO",		false,true,0,16384 });
            this.TypeTable.Rows.Add(new object[] {Medias.TR,		"TR",	"",			"TR",		    false,true,0,5999 });
            this.TypeTable.Rows.Add(new object[] {Medias.ST,		"ST",	"",			"ST",			false,true,0,5999 });
            this.TypeTable.Rows.Add(new object[] { Medias.Undefined,"",     "",         "",             false, false, 0,32767 });
            this.TypeTable.Rows.Add(new object[] { Medias.RAMDB,	"DB RAM",   "",     "RAM DB,DB RAM, DBRAM,RAMDB,RDB",   false, false, 0, 7999 });
            this.TypeTable.Rows.Add(new object[] { Medias.RAMText,  "TEXT RAM", "",     "RAM TEXT,TEXT RAM,RAMTEXT,TEXTRAM,RAMX,RTEXT",      false, false, 0, 7999});
            this.TypeTable.Rows.Add(new object[] { Medias.RF,	    "R FLOAT",  "",     "RF, R FLOAT, FLOAT R",     false, false, 0, 16383});
            this.TypeTable.Rows.Add(new object[] { Medias.VOLF,	    "F VOL",    "",     "VOL F, VOLF,F VOL,F VOLATILE", false, false, 0, 14335 });

        }
        
        [System.Runtime.InteropServices.ComVisible(false)]
        public void AddTags() {
            //Check if the tag list file exists
            string sTags = Path.Combine(LanverexLib.GetLanverexPG5ApplicationDirectory(), sTagCfg);
            // If the file is absent, TagTable keeps whatever it already holds. Otherwise ReadXml
            // loads the file's rows into the existing table.
            if (File.Exists(sTags))
                this.tableTagTable.ReadXml(sTags);
        }
        #endregion

        [System.Runtime.InteropServices.ComVisible(false)]
		public bool BuildTagString(int ID) {
			// FInited is saved so SetInited(false) is called only if it was set, and
			// SetInited(true) restores it only in that same case.
			bool bWasInited = FInited;
			if (bWasInited) SetInited(false);
			bool found = false;
			DataRow symbolRow = this.SymbolTable.FindByID(ID);
			if(symbolRow != null) {
				int TagID;
                System.Text.StringBuilder sbTagString = new System.Text.StringBuilder();
				// Tag names are joined in the order the link rows come back. For example, links to
				// tags "Pump" and "Alarm" give "Pump,Alarm".
				DataRow[] drrForTagId = TagListTable.Select(string.Format("SymbolID={0}", ID));
				foreach(DataRow drrTagForId in drrForTagId) {
					TagID = (int) drrTagForId["TagId"];
					DataRow[] tagForId = TagTable.Select(string.Format("ID={0}", TagID));
					foreach(DataRow tagrow in tagForId) {
						if(sbTagString.Length > 0) sbTagString.Append(",");
						sbTagString.Append(tagrow["Name"]);
					}
				}
				string sTagstring = sbTagString.ToString();
				// The row is written only when the text differs ignoring case. A stored "pump"
				// therefore stays as it is when the rebuilt string is "PUMP".
				if(String.Compare(sTagstring, symbolRow["Tags"].ToString(), StringComparison.OrdinalIgnoreCase) != 0) 
					symbolRow["Tags"]=sTagstring;
				// True means the symbol exists, whether or not its Tags value changed. A missing
				// symbol returns false.
				found = true;
			} 
			if(bWasInited) SetInited(true);
			return found;
		}

        /// <summary>
        /// The first info stored for a symbol wins. Later calls for the same ID are refused with
        /// false and leave the stored value unchanged.
        /// </summary>
        public bool AddOverrideInfoI(int p_sSymbol, stOverride p_stInfo) {
            if (!this.FOverride.ContainsKey(p_sSymbol)) {
                this.FOverride.Add(p_sSymbol, p_stInfo);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The return type is object so that null can signal that no info was stored for the ID.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        public object GetOverrideInfo(int p_ID) {
            if (this.FOverride.ContainsKey(p_ID)) {
                return this.FOverride[p_ID];
            } else return null;
        }

        /// <summary>
        /// Looks in two places for a group's comment, considering only non-deleted symbols of that
        /// group. It first checks for a symbol named ";G text" and then for a symbol named
        /// GrComment. If neither is found it returns an empty string.
        /// </summary>
        public string GetGroupComment(int p_ID) {
            string s = String.Format("Name LIKE ';G *' AND GroupID = {0} AND Deleted = 0", p_ID);
            DataRow[] drrFound = this.SymbolTable.Select(s);
            if (drrFound.Length > 0) {
                string val = drrFound[0]["Name"].ToString();
                // The first three characters ";G " are dropped, so ";G Pumps" gives "Pumps". A
                // name of exactly ";G " has nothing after the marker and falls through to the
                // GrComment lookup.
                if (val.Length > 3)
                    return drrFound[0]["Name"].ToString().Substring(3);
            }
            s = String.Format("Name LIKE 'GrComment' AND GroupID = {0} AND Deleted = 0", p_ID);

            drrFound = this.SymbolTable.Select(s);
            if (drrFound.Length > 0) {
                // In this form the text comes from the Comment column, not the Name column.
                return drrFound[0]["Comment"].ToString();
            }
            return String.Empty;
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        public bool IsExternal(string p_sFullName){
			// Quotes are doubled, but LIKE wildcards such as * or % in the name still act as
			// wildcards. A null name formats as an empty pattern, which matches only empty full
			// names.
			string s = String.Format("FullName LIKE '{0}'", p_sFullName == null ? null : p_sFullName.Replace("'", "''"));
            DataRow[] resultRows = this.SymbolTable.Select(s);
            // Only the first matching row is checked, and the result is true only when its ScopeID
            // equals 2.
            return (resultRows.Length > 0 && (int)resultRows[0]["ScopeID"] == 2);
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        public bool IsSymbolPartOfTagGroup(int p_iSymbol, int p_iTag) {
            string s = String.Format("SymbolID = {0} AND TagID = {1}", p_iSymbol, p_iTag);
            DataRow[] resultRows = this.TagListTable.Select(s);
            return (resultRows.Length > 0);
        }
        #region Undo-Redo functions

        /// <summary>
        /// Counts every entry in the undo table regardless of its User value, although UndoRedo
        /// replays only entries whose User matches FUserSymbol.
        /// </summary>
        public bool HasUndo() {
            return this.UndoSymTable.Rows.Count > 0;
        }

        public bool HasRedo() {
            return this.RedoSymTable.Rows.Count > 0;
        }

        /// <summary>
        /// Replays one batch. The newest entry for the current FUserSymbol value sets the action
        /// and session, and the loop stops at the first entry whose action or session differs.
        /// m_bUndoRedo stays true throughout so that SymbolTable_ColumnChanging does not record the
        /// restore writes as new undo entries.
        /// </summary>
        public void UndoRedo(bool p_bUndo) {
            if (this.m_bDisableUndo) return;
            m_bUndoRedo = true;
            DataTable dtTable;
            if (p_bUndo)
                dtTable = this.UndoSymTable;
            else
                dtTable = this.RedoSymTable;
            // FUserSymbol is compared as the text "True" or "False" against the User column.
            string sFilter = "User = '" + this.FUserSymbol.ToString() + "'";
            DataRow[] Datarows = dtTable.Select(sFilter, "timestamp DESC");
            if (Datarows.Length > 0) {

                string sAction = Datarows[0]["Action"].ToString();
                int SessionID = (int)Datarows[0]["SessionID"];
                string sTable = Datarows[0]["SourceTable"].ToString();
                m_bEnableSyntaxCheck = true;
                foreach (DataRow dr in Datarows) {
                    // Entries already consumed by an earlier restore in this step are skipped.
                    if (dr.RowState == DataRowState.Detached) continue;
                    sTable = dr["SourceTable"].ToString();
                    if (sAction.CompareTo(dr["Action"].ToString()) != 0 || SessionID != (int)dr["SessionID"])
                        break;
                    // The restore methods run their own filtered queries for DELETE and INSERT and
                    // are not limited to the row dr. For UPDATE, exactly the current entry is
                    // restored.
                    if (sAction == "DELETE") this.RestoreLastDeletedRow(ref dtTable);
                    if (sAction == "INSERT") this.RestoreLastInsertedRow(ref dtTable);
                    if (sAction == "UPDATE") this.RestoreLastUpdate(ref dtTable, sTable, dr);
                }
                m_bEnableSyntaxCheck = false;
            }
            m_bUndoRedo = false;
        }

        /// <summary>
        /// Adds iValue to the SortIndex of every row in the group whose SortIndex is greater than
        /// iStart. With iStart 4 and iValue 1, indices 5 and 6 become 6 and 7 and index 4 is
        /// unchanged, which opens up slot 5. Returns whether any row moved.
        /// </summary>
        public bool OffsetSortIndex(int iStart, int iValue, int iGroup) {
            string s = String.Format("SortIndex > {0} AND GroupID = {1}", iStart, iGroup);
            DataRow[] drrFound = this.SymbolTable.Select(s);
            this.SetUpdate(false);
            this.SetInited(false);
            foreach (DataRow dr in drrFound) {
                // FUserSymbol is cleared around each write so that SymbolTable_ColumnChanging
                // takes its non-recording branch, keeping the shift out of undo history. It is
                // then set back to true.
                if (this.FUserSymbol) {
                    this.FUserSymbol = false;
                    dr["SortIndex"] = (int)dr["SortIndex"] + iValue;
                    this.FUserSymbol = true;
                } else {
                    dr["SortIndex"] = (int)dr["SortIndex"] + iValue;
                }
            }
            this.SetInited(true);
            this.SetUpdate(true);
            return drrFound.Length > 0;
        }

        /// <summary>
        /// Raises undoevent only when a handler is attached.
        /// </summary>
        private void DisplayUNDORow(DataRow dr, string UpdatedCol, int session) {
            if (undoevent != null) undoevent(dr, UpdatedCol, session);
        }

        /// <summary>
        /// Runs before a SymbolTable cell changes. For user edits it captures the old value, the
        /// column and an identifying name, then marks the set Modified. If the row is outside
        /// undo/redo, undo is enabled and the row is not detached, it also announces and records
        /// the change. For non-user edits it clears the captured fields.
        /// </summary>
        public void SymbolTable_ColumnChanging(object sender, DataColumnChangeEventArgs e) {
            if (this.FUserSymbol) {
                this.m_sOldValue = e.Row[e.Column.ColumnName].ToString();
                this.m_sOldName = e.Row["FullName"].ToString();
                // When FullName is empty, the name becomes Type and Expression joined by a space,
                // such as "R 100".
                if (this.m_sOldName.Length == 0 && ((String)e.Row["Type"]).Length > 0 && ((String)e.Row["Expression"]).Length > 0) {
                    this.m_sOldName = String.Format("{0} {1}", e.Row["Type"], e.Row["Expression"]);
                }
                this.m_sColumn = e.Column.ColumnName;
                this.Modified = true;
                if (!this.m_bUndoRedo) {
                    // Modified is already set at this point, so an edit still counts as a change
                    // even when undo recording is disabled.
                    if (this.m_bDisableUndo) return;
                    DataRowState rowstate = e.Row.RowState;
                    // A row that has not yet been added to the table has no undo entry.
                    if (rowstate == DataRowState.Detached) return;
                    DisplayUNDORow(e.Row, e.Column.ColumnName, m_SessionID);
                    // The current cell value becomes OldValue and the proposed value becomes
                    // NewValue. RestoreLastUpdate later writes one of these back depending on the
                    // direction.
                    AddUndoRow(e.Row, e.Column.ColumnName, e.Row[e.Column], e.ProposedValue);
                }

            } else {
                this.m_sOldValue = String.Empty;
                this.m_sOldName = String.Empty;
                this.m_sColumn = String.Empty;
            }
        }

        /// <summary>
        /// Appends one UPDATE entry for a SymbolTable cell under the current session, and clears
        /// any pending insertion marker first. ID is the current row count plus one, so after three
        /// entries the next one is given ID 4.
        /// </summary>
        public void AddUndoRow(DataRow p_dr, string sColumn, object sOldValue, object sNewValue) {
            rowunderInsertion = false;
            long lpDate;
            // QueryPerformanceCounter returns a high-resolution tick count. Its text form is used
            // as the timestamp that UndoRedo sorts by.
            QueryPerformanceCounter(out lpDate);
            DataRow dr = UndoSymTable.NewRow();
            dr["ID"] = this.UndoSymTable.Rows.Count + 1;
            dr["timestamp"] = lpDate.ToString();
            dr["ClientID"] = p_dr["ID"];
            dr["ColName"] = sColumn;
            dr["OldValue"] = sOldValue;
            dr["NewValue"] = sNewValue;
            dr["Action"] = "UPDATE";
            // User is set to true even though this is a public method that does not check
            // FUserSymbol.
            dr["User"] = true;
            dr["SourceTable"] = "SymbolTable";
            dr["SessionID"] = this.m_SessionID;
            UndoSymTable.Rows.Add(dr);
            // A new edit to this symbol discards redo entries that could no longer be applied in
            // order.
            ClearRedo(p_dr["ID"].ToString());
        }

        /// <summary>
        /// Right after an insertion (rowunderInsertion set), the first user row change records a
        /// Deleted update from 1 to 0. Undoing it writes Deleted = 1, which hides the inserted row
        /// instead of removing it.
        /// </summary>
        private void SymbolTable_RowChanging(object sender, DataRowChangeEventArgs e) {
            if (this.FUserSymbol) {
                this.Modified = true;
                if (this.FUserSymbol && rowunderInsertion) {
                    if (this.m_bDisableUndo) return;
                    DisplayUNDORow(e.Row, "Entire row", m_SessionID);
                    long lpDate;
                    QueryPerformanceCounter(out lpDate);
                    int size = this.UndoSymTable.Rows.Count;
                    DataRow dr = UndoSymTable.NewRow();
                    dr["ID"] = size + 1;
                    dr["timestamp"] = lpDate.ToString();
                    dr["ClientID"] = e.Row["ID"];
                    dr["ColName"] = "Deleted";
                    dr["OldValue"] = 1;
                    dr["NewValue"] = 0;
                    dr["Action"] = "UPDATE";
                    dr["User"] = this.FUserSymbol;
                    dr["SourceTable"] = "SymbolTable";
                    dr["SessionID"] = this.m_SessionID;
                    UndoSymTable.Rows.Add(dr);
                    ClearRedo(e.Row["ID"].ToString());
                    // The flag is cleared so that only the first change after an insertion is
                    // recorded this way.
                    rowunderInsertion = false;
                }
            }
        }

        private void ClearRedo(string p_id) {
            if (this.m_bDisableUndo) return;
            // The filter is "ClientID = 'id' OR User = 'True'" or 'False'. Because of the OR,
            // every redo entry whose User matches the current flag is removed, as well as any
            // entry for this client.
            string filterString = string.Concat(new string[]{
                                                        "ClientID = '",
                                                        p_id,
                                                        "' OR User = '",
                                                        this.FUserSymbol.ToString(),
                                                        "'"});
            DataRow[] rows = this.RedoSymTable.Select(filterString);
            foreach (DataRow row in rows) {
                this.RedoSymTable.Rows.Remove(row);
            }
        }

        /// <summary>
        /// Handles an INSERT batch. On undo it marks the newest entry's client row as deleted. On
        /// redo it rebuilds a row from the NewValue of the first N entries, one per SymbolTable
        /// column, in newest-first order. There must be at least as many INSERT entries as
        /// SymbolTable has columns, or the indexing below throws.
        /// </summary>
        private void RestoreLastInsertedRow(ref DataTable UndoRedotable) {
            if (this.m_bDisableUndo) return;
            EnableEvents(false);
            DataRow newRow;
            int clientID;
            int index;
            DataRow[] dr;

            string sFilter = "Action = 'INSERT' AND User = '" + this.FUserSymbol.ToString() + "'";
            DataRow[] UndoRow = UndoRedotable.Select(sFilter, "timestamp DESC");
            if (UndoRedotable == this.UndoSymTable) {
                clientID = (int)(UndoRow[0]["ClientID"]);
                sFilter = "ID = '" + clientID.ToString() + "'";
                dr = SymbolTable.Select(sFilter);
                // The row is flagged Deleted rather than removed, so a later redo can find and
                // reuse it.
                if (dr.Length != 1) return;
                dr[0]["Deleted"] = 1;
            } else {
                newRow = this.SymbolTable.NewRow();
                for (index = 0; index < this.SymbolTable.Columns.Count; index++) {
                    newRow[index] = UndoRow[index]["NewValue"];
                }
                this.SymbolTable.Rows.Add(newRow);
            }
            long lpDate;
            QueryPerformanceCounter(out lpDate);
            // The first N entries get a new timestamp, are copied to the opposite table and are
            // then removed. The removal is what detaches them so that the loop in UndoRedo skips
            // them.
            for (int i = 0; i < this.SymbolTable.Columns.Count; i++) {
                UndoRow[i]["timestamp"] = lpDate.ToString();
                UR_RUTransfer(ref UndoRedotable, UndoRow[i]);
                UndoRedotable.Rows.Remove(UndoRow[i]);
            }
            EnableEvents(true);
        }

        /// <summary>
        /// Undo writes the entry's OldValue and redo writes its NewValue, both as strings. For
        /// example, an entry for Comment with OldValue "Pump A" and NewValue "Pump B" writes "Pump
        /// A" on undo and "Pump B" on redo.
        /// </summary>
        private void RestoreLastUpdate(ref DataTable UndoRedotable, string sourcetbl, DataRow dr) {
            if (this.m_bDisableUndo) return;
            EnableEvents(false);
            String colname = dr["ColName"].ToString();
            string oldvalue;
            if (UndoRedotable == this.UndoSymTable)
                oldvalue = dr["OldValue"].ToString();
            else
                oldvalue = dr["NewValue"].ToString();
            long lpDate;
            QueryPerformanceCounter(out lpDate);
            string sFilter = string.Format("ID = {0}", dr["ClientID"].ToString());
            // Any source name other than SymbolTable or GroupTable leaves an empty table, so
            // nothing is found and nothing changes.
            DataTable dtSource = new DataTable();
            if (sourcetbl.CompareTo("SymbolTable") == 0)
                dtSource = this.SymbolTable;
            if (sourcetbl.CompareTo("GroupTable") == 0)
                dtSource = this.GroupTable;
            DataRow[] dr1;
            dr1 = dtSource.Select(sFilter);
            if (dr1.Length > 0) {
                // The entry is moved to the opposite table before the value is written, so it
                // moves even if the write below fails.
                dr["timestamp"] = lpDate.ToString();
                UR_RUTransfer(ref UndoRedotable, dr);
                UndoRedotable.Rows.Remove(dr);
                dr1[0].BeginEdit();
                // An empty stored value restores the column's DefaultValue, which is looked up in
                // SymbolTable's columns even when the target is GroupTable.
                if (oldvalue.Length == 0) {
                    foreach (DataColumn dc in this.SymbolTable.Columns) {
                        if (dc.ColumnName == colname) {
                            dr1[0][colname] = dc.DefaultValue;
                            if (String.Compare(colname, "Tags", StringComparison.OrdinalIgnoreCase) == 0) {
                                // When Tags is restored, UpdateTagAssignment is called on the row.
                                UpdateTagAssignment(dr1[0]);
                            }
                        }
                    }
                } else {
                    try {
                        dr1[0][colname] = oldvalue;
                        if (String.Compare(colname, "Tags", StringComparison.OrdinalIgnoreCase) == 0) {
                            UpdateTagAssignment(dr1[0]);
                        }
                    } catch { }
                }
                dr1[0].EndEdit();
            }
            EnableEvents(true);
        }

        /// <summary>
        /// disables listing undo/redo and applying the changes
        /// </summary>
        public void EnableEvents(bool bEnable) {
			// Acts only when FInited differs from the requested state, so repeated calls never
			// attach a handler twice. While m_bUndoRedo is true, both ColumnChanging handlers and
			// RowChanged are left as they are and only the other three handlers are toggled. This
			// is why UndoRedo relies on that flag to silence recording.
			if(FInited != bEnable) {
                if (bEnable) {
                    if (!this.m_bUndoRedo) {
                        this.SymbolTable.ColumnChanging += new DataColumnChangeEventHandler(this.SymbolTable_ColumnChanging);
                        this.GroupTable.ColumnChanging += new DataColumnChangeEventHandler(this.GroupTable_ColumnChanging);
                        this.SymbolTable.RowChanged += new DataRowChangeEventHandler(this.SymbolTable_RowChanged);
                    }
                    this.SymbolTable.RowChanging += new DataRowChangeEventHandler(this.SymbolTable_RowChanging);
                    this.SymbolTable.TableNewRow += new DataTableNewRowEventHandler(this.SymbolTable_TableNewRow);
                    this.SymbolTable.ColumnChanged += new DataColumnChangeEventHandler(this.SymbolTable_ColumnChanged);
                    FInited = true;
				}  else {
                    if (!this.m_bUndoRedo) {
                        this.SymbolTable.ColumnChanging -= new DataColumnChangeEventHandler(this.SymbolTable_ColumnChanging);
                        this.GroupTable.ColumnChanging -= new DataColumnChangeEventHandler(this.GroupTable_ColumnChanging);
                        this.SymbolTable.RowChanged -= new DataRowChangeEventHandler(this.SymbolTable_RowChanged);
                    }
                    this.SymbolTable.RowChanging -= new DataRowChangeEventHandler(this.SymbolTable_RowChanging);
                    this.SymbolTable.TableNewRow -= new DataTableNewRowEventHandler(this.SymbolTable_TableNewRow);
                    this.SymbolTable.ColumnChanged -= new DataColumnChangeEventHandler(this.SymbolTable_ColumnChanged);

                    FInited = false;
				}
			}
        }

        /// <summary>
        /// Handles a DELETE batch. The newest DELETE entries supply the OldValue of successive
        /// columns of one row, stopping after the column count. Undo adds that row back. Redo
        /// removes the existing row whose ID equals the first restored value.
        /// </summary>
        private void RestoreLastDeletedRow(ref DataTable UndoRedotable) {
            if (this.m_bDisableUndo) return;
            EnableEvents(false);
            string sFilter = "Action = 'DELETE' AND User = '" + this.FUserSymbol.ToString() + "'";
            string sSort = "timestamp DESC";
            DataRow[] UndoRow = UndoRedotable.Select(sFilter, sSort);
            int index = 0;

            long lpDate;
            QueryPerformanceCounter(out lpDate);
            DataRow newRow = this.SymbolTable.NewRow();
            int cols = SymbolTable.Columns.Count;
            foreach (DataRow dr in UndoRow) {
                //Insert the old value in the correct column
                newRow[index] = dr["OldValue"];
                // Update the timestamp of the dataset to display the changes
                dr["timestamp"] = lpDate;
                // add to the redo column
                UR_RUTransfer(ref UndoRedotable, dr);
                // remove from undo column
                UndoRedotable.Rows.Remove(dr);
                index++;
                if (index == cols)
                    break;
            }

            // Restore the row
            if (UndoRedotable == this.UndoSymTable) {
                this.SymbolTable.Rows.Add(newRow);
            } else {
                // The first column's value is used as the row ID. On this path newRow is never
                // added and only carries the values.
                DataRow[] rows = SymbolTable.Select("ID = '" + newRow[0] + "'");
                SymbolTable.Rows.Remove(rows[0]);
            }

            EnableEvents(true);
        }

        /// <summary>
        /// Copies every column of an entry by position into a new row of the opposite table: undo
        /// to redo, or redo to undo. Both tables therefore need the same column layout. The caller
        /// removes the source entry afterwards.
        /// </summary>
        private void UR_RUTransfer(ref DataTable dt, DataRow p_dr) {
            if (this.m_bDisableUndo) return;
            DataRow drRowTransferred;
            if (dt == this.UndoSymTable) {
                drRowTransferred = RedoSymTable.NewRow();
            } else { // now from redo to undo table
                drRowTransferred = UndoSymTable.NewRow();
            }
            int cols = dt.Columns.Count;
            for (int i = 0; i < cols; ++i) {
                drRowTransferred[i] = p_dr[i];
            }
            if (dt == this.UndoSymTable)
                this.RedoSymTable.Rows.Add(drRowTransferred);
            else
                this.UndoSymTable.Rows.Add(drRowTransferred);
        }

        /// <summary>
        /// Joins the InitValue of every DBElementTable row that shares p_row's SymbolID, in
        /// ascending Index order, and pads gaps with 0. When skip is true, p_row itself is left
        /// out. Any exception returns an empty string.
        /// </summary>
        public String CalculatesymbolInitVal(ref DataRow p_row, bool skip) {
            try {
                int ref_index_current = -1, ref_count = 0, ref_index_prev = 0;
                System.Text.StringBuilder sbInitValue = new System.Text.StringBuilder();
                string s = string.Format("SymbolID = '{0}'", p_row["SymbolID"].ToString());
                DataRow[] elementrows = this.DBElementTable.Select(s, "Index ASC");
                foreach (DataRow element in elementrows) {
                    if (!skip || element != p_row) {
                        // prev is the index expected next. With indices 0, 1 and 3 holding values
                        // 5, 6 and 8, the third element has prev 2 and current 3, so one ",0" is
                        // added before ",8", giving "5,6,0,8".
                        ref_index_prev = ref_index_current + 1;
                        // A non-numeric Index makes TryParse set current to 0. The value is then
                        // appended with no padding, and the next expected index becomes 1.
                        if (int.TryParse(element["Index"].ToString(), out ref_index_current)
                            && (ref_index_current != ref_index_prev)) { //Non concecutive index values
                            for (int index = 0; index < (ref_index_current - ref_index_prev); index++) {
                                sbInitValue.Append(",0");
                            }
                            sbInitValue.Append(',');
                            sbInitValue.Append(element["InitValue"].ToString());
                        } else {
                            sbInitValue.Append(',');
                            sbInitValue.Append(element["InitValue"].ToString());
                        }
                        if (ref_count == 0)
                            sbInitValue.Remove(0, 1); //Trim the leading ',' if it is the first reference in the array
                        ref_count++;
                    }
                }
                return sbInitValue.ToString();
            } catch {
            }
            return "";
        }
        #endregion
    }
}
