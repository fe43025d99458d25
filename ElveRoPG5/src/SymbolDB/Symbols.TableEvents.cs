namespace ElveRo.PG5.SymbolDB {
    using System;
    
    
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    public partial class Symbols : global::System.Data.DataSet {

        private void DBElementTable_RowDeleting(object sender, global::System.Data.DataRowChangeEventArgs e) {
            global::System.Data.DataRow rowu = e.Row;
        }

        private void DBElementTable_RowChanged(object sender, global::System.Data.DataRowChangeEventArgs e) {
            global::System.Data.DataRow rowu = e.Row;
        }

        private void CheckTypeIntegrity(global::System.Data.DataRow rowu) {
        }

        /// <summary>
        /// Checked for DB types only: Size must be at least the highest Index in the whole
        /// DBElementTable, else an error is set on Size. Example: Size 10 with highest Index 12
        /// gives the message "10&lt;12". A non-numeric Size or an empty element table is not
        /// checked.
        /// </summary>
        private void CheckDBSizeIntegrity(global::System.Data.DataRow rowu) {
            if (!(rowu["Type"].ToString().Contains("DB"))) {
                return;
            }
            int liSize;
            if (int.TryParse(rowu["Size"].ToString(), out liSize)) {
                // Sorted by Index descending, so the first row holds the highest index.
                System.Data.DataRow[] luRows = this.DBElementTable.Select("", "Index DESC");
                if ((luRows.Length == 0)) {
                    return;
                }
                int liMaxIndex = ((int)(luRows[0]["Index"]));
                if ((liSize < liMaxIndex)) {
                    string lsMsg = string.Format("{0}<{1}", liSize, liMaxIndex);
                    this.FillSymErrorTable(((int)(rowu["ID"])), "Size", lsMsg, 6014, true);
                }
            }
        }

        /// <summary>
        /// Applies the limits in FOverride for this row's ID. Each check runs only when its Edit
        /// flag is set and its list is non-empty. Expression and InitValue must lie in their
        /// ranges; values that are not integers are not range-checked. Type must be one of
        /// AcceptedTypes.
        /// </summary>
        private void CheckOverrideValue(global::System.Data.DataRow rowu) {
            if (this.FOverride.ContainsKey(((int)(rowu["ID"])))) {
                ElveRo.PG5.SymbolDB.stOverride o = ((ElveRo.PG5.SymbolDB.stOverride)(this.FOverride[((int)(rowu["ID"]))]));
                if ((o.EditAddress && ((o.AddressRange != null) && (o.AddressRange.Length > 0)))) {
                    try {
                        int liAdr;
                        if ((int.TryParse(rowu["Expression"].ToString(), out liAdr) && !this.CheckRangeInValue(o.AddressRange, liAdr))) {
                            string lsMsg = string.Format("{0}", o.AddressRange);
                            this.FillSymErrorTable(((int)(rowu["ID"])), "Expression", lsMsg, 6011, true);
                        }
                    }
                    catch {
                    }
                }
                if ((o.EditType && ((o.AcceptedTypes != null) && ((o.AcceptedTypes.Length > 0) && !o.AcceptedTypes.Contains(rowu["Type"].ToString()))))) {
                    string lsMsg = string.Format("{0}", o.AcceptedTypes);
                    this.FillSymErrorTable(((int)(rowu["ID"])), "Type", lsMsg, 6012, true);
                }
                if ((o.EditInit && ((o.InitRange != null) && (o.InitRange.Length > 0)))) {
                    try {
                        int liInit;
                        if ((int.TryParse(rowu["InitValue"].ToString(), out liInit) && !this.CheckRangeInValue(o.InitRange, liInit))) {
                            string lsMsg = string.Format("{0}", o.InitRange);
                            this.FillSymErrorTable(((int)(rowu["ID"])), "InitValue", lsMsg, 6013, true);
                        }
                    }
                    catch {
                    }
                }
            }
        }

        /// <summary>
        /// sRange is a ':'-separated list of single values and "a..b" ranges, both ends inclusive.
        /// Example: "1:5..10" accepts 1 and 5 to 10 but not 3. A part that does not parse is
        /// ignored. Single values compare as text, so "05" never matches 5.
        /// </summary>
        private bool CheckRangeInValue(string sRange, int iValue) {
            string[] luParts = sRange.Split(':');
            foreach (string l in luParts) {
                if (l.Contains("..")) {
                    // ".." becomes ';' so that Split yields both ends. "5..10" gives "5" and "10";
                    // "5..10..12" gives three parts and is ignored.
                    string lsBuf = l.Replace("..", ";");
                    string[] lu = lsBuf.Split(';');
                    if ((lu.Length == 2)) {
                        try {
                            int a;
                            int b;
                            if (((int.TryParse(lu[0], out a) && int.TryParse(lu[1], out b)) 
                                        && ((iValue >= a) 
                                        && (iValue <= b)))) {
                                return true;
                            }
                        }
                        catch {
                        }
                    }
                }
                else {
                    if ((l == iValue.ToString())) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Writes a text value into a column, converted for its type. Returns false only for a
        /// read-only column or a string longer than MaxLength. Every other path returns true,
        /// whether or not the value changed.
        /// </summary>
        public bool SetValue(System.Data.DataRow p_dr, string p_sColumn, string p_sValue) {
            if (p_dr.Table.Columns[p_sColumn].ReadOnly) {
                return false;
            }
            if ((p_dr.Table.Columns[p_sColumn].DataType == typeof(int))) {
                if ((p_sValue.Length > 0)) {
                    string lsValue = p_sValue;
                    int li;
                    if ((int.TryParse(lsValue, out li) == false)) {
                        // A non-number may be a relative edit "<column> + n" or "<column> - n"
                        // that names this same column. Example: "Index + 4" on a row with Index 10
                        // gives 14; a DBNull value counts as 0.
                        string[] luStrings = lsValue.Split(' ');
                        if (((luStrings.Length == 3) 
                                    && (luStrings[0] == p_sColumn))) {
                            int liValue = 0;
                            if ((p_dr[p_sColumn] != System.DBNull.Value)) {
                                liValue = ((int)(p_dr[p_sColumn]));
                            }
                            int liIndexInc = 1;
                            // If the step is not a number, TryParse leaves it 0 and the value
                            // stays as it is.
                            int.TryParse(luStrings[2], out liIndexInc);
                            if ((luStrings[1] == "+")) {
                                liValue = (liValue + liIndexInc);
                            }
                            else {
                                if ((luStrings[1] == "-")) {
                                    liValue = (liValue - liIndexInc);
                                }
                            }
                            lsValue = liValue.ToString();
                        }
                    }
                    int liV = -1;
                    // Written only when it differs, so an unchanged value raises no change events.
                    if ((int.TryParse(lsValue, out liV) && ((p_dr[p_sColumn] == System.DBNull.Value) 
                                || ((int)(p_dr[p_sColumn]) != liV)))) {
                        p_dr[p_sColumn] = liV;
                        return true;
                    }
                    // ScopeID also takes the names Public, External and Local, in any case, as 1,
                    // 2 and 3.
                    if ((p_sColumn == "ScopeID")) {
                        if ((string.Compare(lsValue, "Public", System.StringComparison.OrdinalIgnoreCase) == 0)) {
                            liV = 1;
                        }
                        else {
                            if ((string.Compare(lsValue, "External", System.StringComparison.OrdinalIgnoreCase) == 0)) {
                                liV = 2;
                            }
                            else {
                                if ((string.Compare(lsValue, "Local", System.StringComparison.OrdinalIgnoreCase) == 0)) {
                                    liV = 3;
                                }
                            }
                        }
                        if ((liV > -1)) {
                            p_dr[p_sColumn] = liV;
                        }
                    }
                }
                else {
                    // Empty input sets ScopeID to 3 only when FLocal is set, otherwise ScopeID is
                    // kept. Any other int column is cleared to DBNull.
                    if ((p_sColumn == "ScopeID")) {
                        if (this.FLocal) {
                            p_dr[p_sColumn] = 3;
                        }
                    }
                    else {
                        if ((p_dr[p_sColumn] != System.DBNull.Value)) {
                            p_dr[p_sColumn] = System.DBNull.Value;
                        }
                    }
                }
            }
            else {
                if ((p_dr.Table.Columns[p_sColumn].DataType == typeof(string))) {
                    // A MaxLength of -1, the DataColumn default, means no limit.
                    if (((p_dr.Table.Columns[p_sColumn].MaxLength > 0) 
                                && (p_dr.Table.Columns[p_sColumn].MaxLength < p_sValue.Length))) {
                        return false;
                    }
                    if ((p_dr[p_sColumn].ToString() != p_sValue)) {
                        if ((p_sColumn == "Type")) {
                            // Type is stored upper-cased, and only when FMediaTypes knows it; an
                            // unknown type leaves the column as it was.
                            if (this.FMediaTypes.ContainsKey(p_sValue.ToUpper())) {
                                p_dr[p_sColumn] = p_sValue.ToUpper();
                            }
                        }
                        else {
                            p_dr[p_sColumn] = p_sValue;
                        }
                        return true;
                    }
                }
                else {
                    if ((p_dr[p_sColumn].ToString() != p_sValue)) {
                        p_dr[p_sColumn] = p_sValue;
                        return true;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Removes a symbol's error rows for one column, or for all its columns when p_sColumn is
        /// empty. The column goes into a LIKE filter, so '*' and '%' in it act as wildcards.
        /// </summary>
        internal void ClearSymErrorTableforID(int p_ID, string p_sColumn) {
            string lsfilter = string.Format("SymbolID = {0} AND ColName LIKE \'{1}\'", p_ID.ToString(), p_sColumn);
            if ((p_sColumn.Length == 0)) {
                lsfilter = string.Format("SymbolID = {0}", p_ID.ToString());
            }
            System.Data.DataRow[] luRows = this.SymbolErrorTable.Select(lsfilter);
            foreach (System.Data.DataRow l in luRows) {
                this.SymbolErrorTable.Rows.Remove(l);
            }
        }

        /// <summary>
        /// Like ClearSymErrorTableforID with sFilter as a further condition; with an empty column
        /// sFilter is ignored and every error of the symbol goes.
        /// </summary>
        internal void ClearSymErrorTableforIDAndError(int p_ID, string p_sColumn, string sFilter) {
            string lsfilter = string.Format("SymbolID = {0}  AND ColName LIKE \'{1}\' AND {2}", p_ID.ToString(), p_sColumn, sFilter);
            if ((p_sColumn.Length == 0)) {
                lsfilter = string.Format("SymbolID = {0}", p_ID.ToString());
            }
            System.Data.DataRow[] luRows = this.SymbolErrorTable.Select(lsfilter);
            foreach (System.Data.DataRow l in luRows) {
                this.SymbolErrorTable.Rows.Remove(l);
            }
        }

        /// <summary>
        /// True when the symbol has an error on that column, or on any column when p_sColumn is
        /// empty.
        /// </summary>
        internal bool HasFieldError(int p_ID, string p_sColumn) {
            string lsfilter = string.Format("SymbolID = {0} AND ColName LIKE \'{1}\'", p_ID.ToString(), p_sColumn);
            if ((p_sColumn.Length == 0)) {
                lsfilter = string.Format("SymbolID = {0}", p_ID.ToString());
            }
            System.Data.DataRow[] luRows = this.SymbolErrorTable.Select(lsfilter);
            return (luRows.Length > 0);
        }

        /// <summary>
        /// Keeps one error per symbol and column. An existing row gets the new ID and message, and
        /// its Internal flag is left as it was. Otherwise a row is added, and an exception from
        /// adding it is ignored.
        /// </summary>
        public void FillSymErrorTable(int p_ID, string p_column, string p_msg, int p_ErrorID, bool p_bInternal) {
            string lsFilter = string.Format("SymbolID = {0} AND ColName LIKE \'{1}\'", p_ID.ToString(), p_column);
            System.Data.DataRow[] luErrors = this.SymbolErrorTable.Select(lsFilter);
            bool bNew = true;
            foreach (System.Data.DataRow l in luErrors) {
                bNew = false;
                // Assigned only when different, so no needless change events are raised.
                if ((((int)(l["ErrorID"])) != p_ErrorID)) {
                    l["ErrorID"] = p_ErrorID;
                }
                if ((l["ErrorMessage"].ToString() != p_msg)) {
                    l["ErrorMessage"] = p_msg;
                }
            }
            if (bNew) {
                try {
                    System.Data.DataRow lu;
                    lu = SymbolErrorTable.NewRow();
                    lu["SymbolID"] = p_ID;
                    lu["ColName"] = p_column;
                    lu["ErrorMessage"] = p_msg;
                    lu["ErrorID"] = p_ErrorID;
                    lu["Internal"] = p_bInternal;
                    SymbolErrorTable.Rows.Add(lu);
                }
                catch (Exception) {
                }
            }
        }

        /// <summary>
        /// Symbols created by the user get Source "local" and a SortIndex equal to their ID;
        /// rowunderInsertion is set for every new row.
        /// </summary>
        private void SymbolTable_TableNewRow(object sender, global::System.Data.DataTableNewRowEventArgs e) {
            if ((FUserSymbol == true)) {
                EnableEvents(false);
                e.Row["Source"] = "local";
                e.Row["SortIndex"] = e.Row["ID"];
                EnableEvents(true);
            }
            rowunderInsertion = true;
        }

        public bool DisableUpdateCheck {
            get {
                return m_bDisableUpdateCheck;
            }
            set {
                m_bDisableUpdateCheck = value;
            }
        }

        /// <summary>
        /// After a rename, hidden rows whose FullName is the old name followed by "[" or "+" get
        /// the new name with the same suffix. Example: renaming "Motor" to "Pump" turns hidden
        /// "Motor[2]" into "Pump[2]" and leaves "MotorSpeed" alone.
        /// </summary>
        private void SymbolTable_RowChanged(object sender, global::System.Data.DataRowChangeEventArgs e) {
            if (DisableUpdateCheck)
                return;
            if ((m_sColumn != "Name") && (m_sColumn != "FullName"))
                return;
            if (((m_sOldName != null) 
                        && ((m_sOldName.Length > 0) 
                        && (m_sOldName != e.Row["FullName"].ToString())))) {
                try {
                    // Old names that contain a space are not carried over to hidden rows.
                    if (!m_sOldName.Contains(" ")) {
                        string lsOldName = m_sOldName;
                        // Set while renaming, so the row changes made here return at once from
                        // this handler instead of recursing.
                        DisableUpdateCheck = true;
                        string lsFilter = String.Format("Hidden = 1 AND FullName LIKE \'{0}*\'",
                        lsOldName.Replace("\'", "\'\'"));
                        foreach (System.Data.DataRow lrow in SymbolTable.Select(lsFilter)) {
                            System.Data.DataRow r = lrow;
                            if (r["FullName"].ToString().Substring(lsOldName.Length).StartsWith("[") || 
                                         r["FullName"].ToString().Substring(lsOldName.Length).StartsWith("+"))
                            {
                                string name = string.Format("{0}{1}",
                                    e.Row["FullName"].ToString(),
                                    r["FullName"].ToString().Substring(lsOldName.Length));
                                SetRowField(SymbolTable, ref r, name, "FullName");
                            }
                        }
                        DisableUpdateCheck = false;
                    }
                }
                catch (Exception) {
                }
            }
        }

        /// <summary>
        /// Converts between comment rows and declaration lines. A Name starting with ';' is folded
        /// into one comment line in Name, with ScopeID 5 and the other fields emptied. A Name
        /// holding an EQU, PEQU or EXTN line is parsed back into the fields.
        /// </summary>
        public void UpdateCommentSymbol(System.Data.DataRow p_Row) {
            if (p_Row["Name"].ToString().StartsWith(";")) {
                // A row with all other fields empty and ScopeID 5 is already folded and is left
                // alone.
                if ((p_Row["Type"].ToString().Length > 0) 
                            || ((p_Row["Expression"].ToString().Length > 0) 
                            || ((p_Row["Comment"].ToString().Length > 0) 
                            || ((int)(p_Row["ScopeID"]) != 5)))) {
                    string lsComment = p_Row["Name"].ToString();
                    if ((((int)(p_Row["ScopeID"])) == 2)) {
                        if ((p_Row["Name"].ToString().Length > 1)) {
                            // Example: Name ";Count", ScopeID 2, Type "W", Comment "total" gives
                            // ";EXTN Count W ;total".
                            lsComment = string.Format(";EXTN {0} {1} {2}{3}", p_Row["Name"].ToString().Substring(1), p_Row["Type"].ToString(), ((p_Row["Comment"].ToString().Length > 0) ? ";" : ""), p_Row["Comment"].ToString());
                        }
                    }
                    else {
                        if ((p_Row["Name"].ToString().Length > 1)) {
                            // ScopeID 1 writes PEQU, any other scope EQU. Example: ";Speed",
                            // ScopeID 3, Type "R", Expression "100" gives ";Speed EQU R 100 ".
                            lsComment = string.Format(";{0} {1} {2} {3} {4}{5}", p_Row["Name"].ToString().Substring(1), ((((int)(p_Row["ScopeID"])) == 1) ? "PEQU" : "EQU"), p_Row["Type"].ToString(), p_Row["Expression"].ToString(), ((p_Row["Comment"].ToString().Length > 0) ? ";" : ""), p_Row["Comment"].ToString());
                        }
                        else {
                            // A bare ";" with no name becomes a DOC line.
                            lsComment = string.Format(";DOC {0} {1} {2}{3}", p_Row["Type"].ToString(), p_Row["Expression"].ToString(), ((p_Row["Comment"].ToString().Length > 0) ? ";" : ""), p_Row["Comment"].ToString());
                        }
                    }
                    p_Row["ScopeID"] = 5;
                    p_Row["Type"] = string.Empty;
                    p_Row["Expression"] = string.Empty;
                    p_Row["Comment"] = string.Empty;
                    p_Row["Name"] = lsComment;
                }
            }
            else {
                if ((p_Row["Name"].ToString().Length > 0)) {
                    string lsName = p_Row["Name"].ToString().ToUpper();
                    // Matched on the upper-cased name with a space either side of the keyword, so
                    // lower-case keywords are found too.
                    if ((lsName.Contains(" EQU ") 
                                || (lsName.Contains(" PEQU ") || lsName.Contains(" EXTN ")))) {
                        ElveRo.PG5.Build.SymReader lsr = new ElveRo.PG5.Build.SymReader();
                        ElveRo.PG5.Build.SymReader.ItemType lItem;
                        object lval;
                        if ((lsr.OpenString(p_Row["Name"].ToString()) 
                                    && lsr.GetNextItem(out lItem, out lval))) {
                            // Only bit and word symbol definitions are taken; any other item
                            // leaves the row unchanged.
                            switch (lItem) {
                                case ElveRo.PG5.Build.SymReader.ItemType.EXT_BIT_SYMBOL_DEF:
                                case ElveRo.PG5.Build.SymReader.ItemType.EXT_WORD_SYMBOL_DEF:
                                    {
                                        ElveRo.PG5.Build.SymReader.SymDecl lsymdecl = ((ElveRo.PG5.Build.SymReader.SymDecl)(lval));
                                        // Module by default; extern wins over public when both
                                        // flags are set.
                                        ElveRo.PG5.SymbolDB.Symbols.Scopes lscope = ElveRo.PG5.SymbolDB.Symbols.Scopes.Module;
                                        if (((lsymdecl.Flags & ElveRo.PG5.Build.F_SYM.F_EXTERN) 
                                                    == ElveRo.PG5.Build.F_SYM.F_EXTERN)) {
                                            lscope = ElveRo.PG5.SymbolDB.Symbols.Scopes.External;
                                        }
                                        else {
                                            if (((lsymdecl.Flags & ElveRo.PG5.Build.F_SYM.F_PUBLIC) 
                                                        == ElveRo.PG5.Build.F_SYM.F_PUBLIC)) {
                                                lscope = ElveRo.PG5.SymbolDB.Symbols.Scopes.Public;
                                            }
                                        }
                                        string lsType = ((lsymdecl.Type == ElveRo.PG5.Build.DataType.DEFINITION) ? "" : ElveRo.PG5.Build.Utils.GetDataTypeString(lsymdecl.Type));
                                        // RAM only qualifies DB and TEXT. Without RAM, a volatile
                                        // bit, a local-precision definition or a float real is
                                        // tested, in that order.
                                        if (((lsymdecl.Flags & ElveRo.PG5.Build.F_SYM.F_RAM) 
                                                    == ElveRo.PG5.Build.F_SYM.F_RAM)) {
                                            if ((lsType == "DB")) {
                                                lsType = "DB RAM";
                                            }
                                            else {
                                                if ((lsType == "TEXT")) {
                                                    lsType = "TEXT RAM";
                                                }
                                            }
                                        }
                                        else {
                                            if ((((lsymdecl.Flags & ElveRo.PG5.Build.F_SYM.F_VOLATILE) 
                                                        == ElveRo.PG5.Build.F_SYM.F_VOLATILE) 
                                                        && (lsymdecl.Type == ElveRo.PG5.Build.DataType.BIT))) {
                                                lsType = "F VOL";
                                            }
                                            else {
                                                if ((((lsymdecl.Flags & ElveRo.PG5.Build.F_SYM.F_USE_LOCAL_PRECISION) 
                                                            == ElveRo.PG5.Build.F_SYM.F_USE_LOCAL_PRECISION) 
                                                            && (lsymdecl.Type == ElveRo.PG5.Build.DataType.DEFINITION))) {
                                                    lsType = "CONST";
                                                }
                                                else {
                                                    if ((((lsymdecl.Flags & ElveRo.PG5.Build.F_SYM.F_REAL_AS_FLOAT) 
                                                                == ElveRo.PG5.Build.F_SYM.F_REAL_AS_FLOAT) 
                                                                && (lsymdecl.Type == ElveRo.PG5.Build.DataType.REAL))) {
                                                        lsType = "R FLOAT";
                                                    }
                                                }
                                            }
                                        }
                                        p_Row["ScopeID"] = ((int)(lscope));
                                        p_Row["Type"] = lsType;
                                        p_Row["Comment"] = lsymdecl.sComment == null ? "" : lsymdecl.sComment.Substring(1);
                                        p_Row["Expression"] = lsymdecl.sExpression;
                                        p_Row["Name"] = lsymdecl.sName;
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the symbol's tag links from its comma-separated Tags text: every TagList row of
        /// the symbol is removed, then each non-blank tag is added and linked. When FInited is set,
        /// the tag table handlers are detached so these removals and additions do not run them, and
        /// they are reattached afterwards.
        /// </summary>
        private bool UpdateTagAssignment(System.Data.DataRow p_dr) {
            int liTagID = -1;
            bool bInited = this.FInited;
            if (bInited) {
                this.TagListTable.RowChanged -= new System.Data.DataRowChangeEventHandler(this.TagListTable_RowChanged);
                this.TagListTable.RowDeleted -= new System.Data.DataRowChangeEventHandler(this.TagListTable_RowDeleted);
                this.TagListTable.RowDeleting -= new System.Data.DataRowChangeEventHandler(this.TagListTable_RowDeleting);
                this.TagTable.RowChanged -= new System.Data.DataRowChangeEventHandler(this.TagTable_RowChanged);
                this.TagTable.RowDeleted -= new System.Data.DataRowChangeEventHandler(this.TagTable_RowDeleted);
                this.TagTable.RowDeleting -= new System.Data.DataRowChangeEventHandler(this.TagTable_RowDeleting);
            }
            string lsTags = p_dr["Tags"].ToString().Trim();
            string lsfilter = String.Format("SymbolID = {0}", p_dr["ID"].ToString());
            System.Data.DataRow[] luRows = TagListTable.Select(lsfilter);
            foreach (System.Data.DataRow l in luRows) {
                TagListTable.Rows.Remove(l);
            }
            if ((lsTags.Length > 0)) {
                string[] luTags = lsTags.Split(',');
                foreach (string l in luTags) {
                    if ((l.Trim().Length > 0)) {
                        liTagID = AddTagI(l, "", false);
                        // A tag for which AddTagI returns -1 is not linked.
                        if ((liTagID > -1)) {
                            AddSymbolToTagGroupI(((int)(p_dr["ID"])), liTagID);
                        }
                    }
                }
            }
            if (bInited) {
                this.TagListTable.RowChanged += new System.Data.DataRowChangeEventHandler(this.TagListTable_RowChanged);
                this.TagListTable.RowDeleted += new System.Data.DataRowChangeEventHandler(this.TagListTable_RowDeleted);
                this.TagListTable.RowDeleting += new System.Data.DataRowChangeEventHandler(this.TagListTable_RowDeleting);
                this.TagTable.RowChanged += new System.Data.DataRowChangeEventHandler(this.TagTable_RowChanged);
                this.TagTable.RowDeleted += new System.Data.DataRowChangeEventHandler(this.TagTable_RowDeleted);
                this.TagTable.RowDeleting += new System.Data.DataRowChangeEventHandler(this.TagTable_RowDeleting);
            }
            return true;
        }

        /// <summary>
        /// Keeps IsBlock in step with Type: 1 when the type is in FBlockTypes, else 0. A Tags
        /// change rebuilds the tag links.
        /// </summary>
        private void SymbolTable_ColumnChanged(object sender, global::System.Data.DataColumnChangeEventArgs e) {
            if ((e.Column.ColumnName == "Type")) {
                string lsType = e.Row["Type"].ToString();
                if (FBlockTypes.ContainsKey(lsType)) {
                    if (((int)(e.Row["IsBlock"])) != 1) {
                        e.Row["IsBlock"] = 1;
                    }
                }
                else {
                    if (((int)(e.Row["IsBlock"])) != 0) {
                        e.Row["IsBlock"] = 0;
                    }
                }
            }
            else {
                if ((e.Column.ColumnName == "Tags")) {
                    UpdateTagAssignment(e.Row);
                }
            }
            // Records the first proposed value per "ID:Column" key, such as "12:Type"; later edits
            // of the same cell keep that first entry.
            string lsChange = string.Format("{0}:{1}", e.Row["ID"].ToString(), e.Column.ColumnName);
            if (m_Changes.ContainsKey(lsChange) == false) {
                if (e.ProposedValue != null)
                    m_Changes.Add(lsChange, e.ProposedValue.ToString());
            }
        }

        /// <summary>
        /// Sets one field of a row with column-specific handling for SymbolTable and for GroupTable
        /// FullName; anything else goes through SetValue.
        /// </summary>
        internal bool SetRowField(System.Data.DataTable p_dt, ref System.Data.DataRow p_dr, string p_sValue, string p_sColumn) {
            bool bRes = true;
            if ((((System.Data.DataTable)(this.SymbolTable)) == p_dt)) {
                if ((p_sColumn == "FullName")) {
                    if ((p_dr[p_sColumn].ToString() != p_sValue)) {
                        int liNewID = -1;
                        // FullName is dotted: the text after the last dot becomes Name, and the
                        // rest is passed to AddGroupI, whose result becomes GroupID. Example:
                        // "Plant.Pump.Speed" gives group "Plant.Pump" and Name "Speed"; without a
                        // dot GroupID becomes -1.
                        string[] luStrings = p_sValue.Split('.');
                        string sGroup = "";
                        if ((luStrings.Length > 1)) {
                            sGroup = p_sValue.Remove((p_sValue.Length - luStrings[(luStrings.Length - 1)].Length - 1));
                            liNewID = this.AddGroupI(sGroup, "", ((int)(p_dr["BlockID"])), false, false, false, true);
                        }
                        p_dr["Name"] = luStrings[(luStrings.Length - 1)];
                        try {
                            // OriginalName is written only when empty, so it keeps the first full
                            // name.
                            if (((p_dr["OriginalName"] == System.DBNull.Value) 
                                        || (p_dr["OriginalName"].ToString().Length == 0))) {
                                p_dr["OriginalName"] = p_sValue;
                                this.Modified = true;
                            }
                            // A column with an Expression is computed and read-only, so FullName
                            // is written only when it has none.
                            if (((this.SymbolTable.Columns["FullName"].Expression == null) 
                                        || (this.SymbolTable.Columns["FullName"].Expression.Length == 0))) {
                                p_dr["FullName"] = p_sValue;
                                this.Modified = true;
                            }
                            bRes = true;
                        }
                        catch {
                        }
                        try {
                            p_dr["GroupID"] = liNewID;
                            this.Modified = true;
                        }
                        catch {
                        }
                    }
                    return bRes;
                }
                else {
                    if ((p_sColumn == "Type")) {
                        if ((p_dr[p_sColumn].ToString() != p_sValue)) {
                            if ((this.FMediaTypes.ContainsKey(p_sValue.ToUpper()) == true)) {
                                p_dr["Type"] = FMediaTypes[p_sValue.ToUpper()];
                                bRes = true;
                            }
                            else {
                                bRes = SetValue(p_dr, p_sColumn, p_sValue);
                            }
                            this.Modified = true;
                        }
                        return bRes;
                    }
                    else {
                        if ((p_sColumn == "Comment")) {
                            // Longer comments are cut to 80 characters rather than rejected.
                            if (((p_sValue != null) 
                                        && (p_sValue.Length > 80))) {
                                p_sValue = p_sValue.Remove(80);
                            }
                            bRes = SetValue(p_dr, p_sColumn, p_sValue);
                            this.Modified = true;
                        }
                        else {
                            if ((p_sColumn == "Deleted")) {
                                if ((p_dr[p_sColumn].ToString() != p_sValue)) {
                                    // Only undeleting ("0") is handled here. The deleted ancestor
                                    // groups are restored first, so the symbol is not left inside
                                    // a deleted group. Other values go to the generic path below.
                                    if ((p_sValue.Trim() == "0")) {
                                        RestoreGroup(((int)(p_dr["GroupID"])));
                                        bRes = SetValue(p_dr, p_sColumn, p_sValue);
                                        this.Modified = true;
                                        return bRes;
                                    }
                                }
                            }
                            else {
                                if ((p_sColumn == "Tags")) {
                                    if ((p_dr[p_sColumn].ToString() != p_sValue)) {
                                        // Each tag is registered before the Tags text itself is
                                        // stored.
                                        string[] luStrings = p_sValue.Split(',');
                                        foreach (string l in luStrings) {
                                            AddTagI(l.Trim(), "", false);
                                        }
                                        p_dr["Tags"] = p_sValue;
                                        this.Modified = true;
                                    }
                                    return true;
                                }
                                else {
                                    if ((p_sColumn == "ID")) {
                                        if ((p_dr[p_sColumn].ToString() != p_sValue)) {
                                            int liVal;
                                            if ((int.TryParse(p_sValue, out liVal) && (liVal > 0))) {
                                                // ID is a read-only column and is unlocked only for
                                                // this write; only positive numbers are taken.
                                                p_dr.Table.Columns["ID"].ReadOnly = false;
                                                p_dr[p_sColumn] = liVal;
                                                this.Modified = true;
                                                p_dr.Table.Columns["ID"].ReadOnly = true;
                                            }
                                        }
                                        return true;
                                    }
                                    else {
                                        if ((p_sColumn == "Expression")) {
                                            string lsFormat;
                                            // An expression that FormatAddressValue accepts is
                                            // stored in its formatted form, otherwise as typed.
                                            if (ElveRo.PG5.Build.Utils.FormatAddressValue(p_sValue, out lsFormat)) {
                                                bRes = this.SetValue(p_dr, p_sColumn, lsFormat);
                                                this.Modified = true;
                                            }
                                            else {
                                                bRes = this.SetValue(p_dr, p_sColumn, p_sValue);
                                                this.Modified = true;
                                            }
                                            return bRes;
                                        }
                                        else {
                                            if ((p_sColumn == "ScopeID")) {
                                                if ((p_dr[p_sColumn].ToString() != p_sValue)) {
                                                    int liScope;
                                                    if ((int.TryParse(p_sValue, out liScope) && (liScope > 0))) {
                                                        p_dr[p_sColumn] = liScope;
                                                        this.Modified = true;
                                                    }
                                                    else {
                                                        // Names map Public to 1 and External to 2; any other
                                                        // text, and zero or negative numbers, become 3.
                                                        liScope = 3;
                                                        if ((string.Compare(p_sValue, "Public", System.StringComparison.OrdinalIgnoreCase) == 0)) {
                                                            liScope = 1;
                                                        }
                                                        else {
                                                            if ((string.Compare(p_sValue, "External", System.StringComparison.OrdinalIgnoreCase) == 0)) {
                                                                liScope = 2;
                                                            }
                                                            else {
                                                                if ((string.Compare(p_sValue, "Local", System.StringComparison.OrdinalIgnoreCase) == 0)) {
                                                                    liScope = 3;
                                                                }
                                                            }
                                                        }
                                                        p_dr[p_sColumn] = liScope;
                                                        this.Modified = true;
                                                    }
                                                }
                                                return true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // An unknown column changes nothing and returns true.
            if ((p_dt.Columns.IndexOf(p_sColumn) > -1)) {
                if (((((System.Data.DataTable)(this.GroupTable)) == p_dt) && p_sColumn == "FullName")) {
                    if ((p_dr[p_sColumn].ToString() != p_sValue)) {
                        try {
                            int liNewID = -1;
                            string[] luStrings;
                            luStrings = p_sValue.Split('.');
                            string sGroup = "";
                            if ((luStrings.Length > 1)) {
                                sGroup = p_sValue.Remove((p_sValue.Length - luStrings[(luStrings.Length - 1)].Length - 1));
                                liNewID = this.AddGroupI(sGroup, "", -1, false, false, false, true);
                            }
                            // Setting FUserSymbol means SymbolTable rows created later get Source
                            // "local" in SymbolTable_TableNewRow.
                            this.FUserSymbol = true;
                            p_dr["Name"] = luStrings[(luStrings.Length - 1)];
                            p_dr["GroupID"] = liNewID;
                            this.Modified = true;
                            bRes = true;
                        }
                        catch {
                        }
                    }
                }
                else {
                    bRes = this.SetValue(p_dr, p_sColumn, p_sValue);
                    this.Modified = true;
                }
            }
            return bRes;
        }

        /// <summary>
        /// Walks from the group up to the root (GroupID -1) and clears Deleted on each deleted
        /// ancestor, topmost first. A group that is not found ends the walk.
        /// </summary>
        private void RestoreGroup(int p_ParentID) {
            if ((p_ParentID != -1)) {
                System.Collections.Generic.List<System.Data.DataRow> lrows = new System.Collections.Generic.List<System.Data.DataRow>();
                int iID = p_ParentID;
                while ((iID != -1)) {
                    System.Data.DataRow lr = this.GroupTable.FindByID(iID);
                    if ((lr == null)) {
                        break;
                    }
                    if ((((int)(lr["Deleted"])) == 1)) {
                        lrows.Add(lr);
                    }
                    iID = ((int)(lr["GroupID"]));
                }
                for (int i = (lrows.Count - 1); (i > -1); i--) {
                    lrows[i]["Deleted"] = 0;
                }
            }
        }

        public bool LoadSettings(string p_sFile) {
            Settings.XmlResolver = null;
            Settings.Load(p_sFile);
            return true;
        }

        public bool SaveSettings(string p_sFile) {
            // A null encoding writes UTF-8.
            System.Xml.XmlTextWriter vXmlTextWriter = new System.Xml.XmlTextWriter(p_sFile, null);
            vXmlTextWriter.Formatting = System.Xml.Formatting.Indented;
            Settings.Save(vXmlTextWriter);
            vXmlTextWriter.Close();
            return true;
        }

        /// <summary>
        /// Clears the change list, then replaces every table's rows with copies of the rows of the
        /// same-named table in p_db. Columns are copied by position, so both sets need the same
        /// tables with columns in the same order. BeginLoadData defers constraint checks and index
        /// upkeep until EndLoadData.
        /// </summary>
        internal void SetDBFrom(Symbols p_db) {
            ClearChangeList();
            foreach (System.Data.DataTable ldt in this.Tables) {
                ldt.BeginLoadData();
                ldt.Clear();
                foreach (System.Data.DataRow lr in p_db.Tables[ldt.TableName].Rows) {
                    System.Data.DataRow lri = ldt.NewRow();
                    for (int i = 0; (i < ldt.Columns.Count); i++) {
                        lri[i] = lr[i];
                    }
                    ldt.Rows.Add(lri);
                }
                ldt.EndLoadData();
            }
        }

        /// <summary>
        /// Refused when the group is locked. Otherwise the group and everything below it are marked
        /// deleted, and then RecheckSymbols runs.
        /// </summary>
        public bool DeleteGroup(int p_ID) {
            if (GroupIsLocked(p_ID) == false) {
                DeleteGroupSymbols(p_ID);
                RecheckSymbols();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Deletion only sets the Deleted flag: first on the symbols, then recursively on the
        /// subgroups, then on the group itself before CheckGroup runs.
        /// </summary>
        private void DeleteGroupSymbols(int p_ID) {
            System.Data.DataRow lr = this.GroupTable.FindByID(p_ID);
            if ((lr != null)) {
                string lsfilter = string.Format("GroupID = {0}", p_ID);
                System.Data.DataRow[] luRows = this.SymbolTable.Select(lsfilter);
                foreach (System.Data.DataRow l in luRows) {
                    if ((((int)(l["Deleted"])) != 1)) {
                        l["Deleted"] = 1;
                    }
                }
                luRows = this.GroupTable.Select(lsfilter);
                foreach (System.Data.DataRow l in luRows) {
                    DeleteGroupSymbols(((int)(l["ID"])));
                }
                if ((((int)(lr["Deleted"])) != 1)) {
                    lr["Deleted"] = 1;
                }
                CheckGroup(((int)(lr["ID"])));
            }
        }

        /// <summary>
        /// Sets the Deleted flag only; returns false when the symbol is read-only, missing or
        /// already deleted.
        /// </summary>
        public bool DeleteSymbol(int p_ID) {
            if ((SymbolIsReadOnly(p_ID, false, true) == false)) {
                System.Data.DataRow lr = this.SymbolTable.FindByID(p_ID);
                if (((lr != null) 
                            && (((int)(lr["Deleted"])) != 1))) {
                    lr["Deleted"] = 1;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A symbol is read-only when the set is, when it is being edited, when its own flag is 1,
        /// or when a group above it is read-only. A missing row or a DBNull ReadOnly also counts as
        /// read-only.
        /// </summary>
        public bool SymbolIsReadOnly(int p_ID, bool p_bEnableOverride, bool bCheckUsage) {
            if (ReadOnly) {
                return true;
            }
            if (IsEdited(p_ID)) {
                return true;
            }
            System.Data.DataRow lr = this.SymbolTable.FindByID(p_ID);
            if (((lr != null) 
                        && (lr["ReadOnly"] != System.DBNull.Value))) {
                if ((((int)(lr["ReadOnly"])) == 1)) {
                    return true;
                }
                else {
                    if ((((int)(lr["GroupID"])) != -1)) {
                        return GroupIsReadOnly(((int)(lr["GroupID"])));
                    }
                }
            }
            else {
                return true;
            }
            return false;
        }

        public bool GroupIsReadOnly(int p_ID) {
            // While importing, a read-only set does not by itself make groups read-only.
            if ((ReadOnly && !m_bImportDB)) {
                return true;
            }
            System.Data.DataRow lr = this.GroupTable.FindByID(p_ID);
            if ((lr != null)) {
                // Group ReadOnly is a bool column, while the symbol's is an int.
                if (((bool)(lr["ReadOnly"]))) {
                    return true;
                }
                else {
                    if ((((int)(lr["GroupID"])) != -1)) {
                        return GroupIsReadOnly(((int)(lr["GroupID"])));
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// A group is locked when it, any symbol directly in it or any subgroup at any depth is
        /// read-only; a group that is not found counts as locked.
        /// </summary>
        public bool GroupIsLocked(int p_ID) {
            if (ReadOnly) {
                return true;
            }
            System.Data.DataRow lr = this.GroupTable.FindByID(p_ID);
            if ((lr != null)) {
                if (((bool)(lr["ReadOnly"]))) {
                    return true;
                }
                else {
                    string lsfilter = string.Format("GroupID = {0}", p_ID);
                    System.Data.DataRow[] luRows = this.SymbolTable.Select(lsfilter);
                    foreach (System.Data.DataRow l in luRows) {
                        if (SymbolIsReadOnly(((int)(l["ID"])), false, true)) {
                            return true;
                        }
                    }
                    luRows = this.GroupTable.Select(lsfilter);
                    foreach (System.Data.DataRow l in luRows) {
                        if (GroupIsLocked(((int)(l["ID"])))) {
                            return true;
                        }
                    }
                }
            }
            else {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when UndoSymTable holds a change of this column of the group. With p_bParentGroup,
        /// a Name or FullName also counts as changed when the group was moved or an ancestor was
        /// renamed or moved.
        /// </summary>
        public bool IsGroupChanged(int p_ID, string p_sColumn, bool p_bParentGroup) {
            string lsFilter = string.Format("SourceTable = \'GroupTable\' AND ClientID = {0} AND ColName = \'{1}\'", p_ID, p_sColumn);
            System.Data.DataRow[] luRows = UndoSymTable.Select(lsFilter);
            if ((luRows.Length > 0)) {
                return true;
            }
            if (p_bParentGroup) {
                if (((string.Compare(p_sColumn, "Name", System.StringComparison.OrdinalIgnoreCase) == 0) || (string.Compare(p_sColumn, "FullName", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                    if ((IsGroupChanged(p_ID, "GroupID", p_bParentGroup) == true)) {
                        return true;
                    }
                    System.Data.DataRow lr = GroupTable.FindByID(p_ID);
                    if ((lr != null)) {
                        if ((((int)(lr["GroupID"])) != -1)) {
                            return ((IsGroupChanged(((int)(lr["GroupID"])), p_sColumn, p_bParentGroup) || IsGroupChanged(((int)(lr["GroupID"])), "GroupID", p_bParentGroup)));
                        }
                    }
                }
            }
            return false;
        }
    }
}

#pragma warning restore 1591
