/*
 * Builds the typed Symbols DataSet. The constructor runs InitClass between BeginInit and EndInit;
 * InitClass makes fourteen tables, adds them to the DataSet, and then links four pairs of columns
 * by relations that create no constraints. Each nested table class declares its columns, their
 * types and defaults, and, where it has one, the ID primary key that its FindByID searches. The
 * tables that override NewRowFromBuilder and GetRowType hand out typed rows. The symbol table also
 * keeps the DataSet's m_LocalNames, the number of visible symbols of each FullName, current
 * through its row events; the schema methods write the DataSet's schema into memory and read it
 * back.
 */
namespace ElveRo.PG5.SymbolDB {
    using System;
    using System.Data;
    using System.IO;
    using System.Xml;
    using System.Xml.Schema;

    /// <summary>
    /// The generated half of the typed DataSet: its tables with their columns, keys and defaults,
    /// the relations between them, and the schema written from them.
    /// </summary>
    public partial class Symbols : DataSet {

        /// <summary>
        /// BeginInit and EndInit bracket InitClass, the one place where the table fields that the
        /// properties below return are set. After the constructor, every property gives a table
        /// that belongs to this DataSet.
        /// </summary>
        public Symbols() {
            this.BeginInit();
            this.InitClass();
            this.EndInit();
        }
        /// <summary>
        /// Each property returns the table that InitClass created and added. The typed classes give
        /// FindByID, typed indexers, and the internal column properties that InitClass reads for
        /// the relations.
        /// </summary>
        public SymbolTableDataTable SymbolTable { get { return this.tableSymbolTable; } }
        public TagTableDataTable TagTable { get { return this.tableTagTable; } }
        public TypeTableDataTable TypeTable { get { return this.tableTypeTable; } }
        public OverrideInfoTableDataTable OverrideInfoTable { get { return this.tableOverrideInfoTable; } }
        public TagListTableDataTable TagListTable { get { return this.tableTagListTable; } }
        public XRefTableDataTable XRefTable { get { return this.tableXRefTable; } }
        public ParameterTableDataTable ParameterTable { get { return this.tableParameterTable; } }
        public TemplateElementTableDataTable TemplateElementTable { get { return this.tableTemplateElementTable; } }
        public DBElementTableDataTable DBElementTable { get { return this.tableDBElementTable; } }
        public GroupTableDataTable GroupTable { get { return this.tableGroupTable; } }
        public UndoSymTableDataTable UndoSymTable { get { return this.tableUndoSymTable; } }
        public RedoSymTableDataTable RedoSymTable { get { return this.tableRedoSymTable; } }
        public SymbolErrorTableDataTable SymbolErrorTable { get { return this.tableSymbolErrorTable; } }
        public BlockTableDataTable BlockTable { get { return this.tableBlockTable; } }

        /// <summary>
        /// Tables are added before any relation, because a DataRelation can only be added to
        /// Relations once both its parent and child tables are in this DataSet's Tables. The last
        /// argument, false, of each DataRelation creates no unique or foreign key constraint, so a
        /// child value need not exist in the parent. A symbol with GroupID -1 or BlockID -1 simply
        /// has no parent row, and parent column values may repeat.
        /// </summary>
        private void InitClass() {
            this.DataSetName = "Symbols";
            // This namespace becomes the target namespace of the schema that GetSchemaSerializable
            // returns. GetTypedDataSetSchema uses it for its xs:any element and, through that
            // schema, to see whether a set already holds it.
            this.Namespace = "http://tempuri.org/Symbols.xsd";
            // The order of the Tables.Add calls sets each table's index in Tables and the order in
            // which the tables appear when the DataSet is written as XML or schema.
            this.tableSymbolTable = new SymbolTableDataTable();
            this.Tables.Add(this.tableSymbolTable);
            this.tableTagTable = new TagTableDataTable();
            this.Tables.Add(this.tableTagTable);
            this.tableTypeTable = new TypeTableDataTable();
            this.Tables.Add(this.tableTypeTable);
            this.tableOverrideInfoTable = new OverrideInfoTableDataTable();
            this.Tables.Add(this.tableOverrideInfoTable);
            this.tableTagListTable = new TagListTableDataTable();
            this.Tables.Add(this.tableTagListTable);
            this.tableXRefTable = new XRefTableDataTable();
            this.Tables.Add(this.tableXRefTable);
            this.tableParameterTable = new ParameterTableDataTable();
            this.Tables.Add(this.tableParameterTable);
            this.tableTemplateElementTable = new TemplateElementTableDataTable();
            this.Tables.Add(this.tableTemplateElementTable);
            this.tableDBElementTable = new DBElementTableDataTable();
            this.Tables.Add(this.tableDBElementTable);
            this.tableGroupTable = new GroupTableDataTable();
            this.Tables.Add(this.tableGroupTable);
            this.tableUndoSymTable = new UndoSymTableDataTable();
            this.Tables.Add(this.tableUndoSymTable);
            this.tableRedoSymTable = new RedoSymTableDataTable();
            this.Tables.Add(this.tableRedoSymTable);
            this.tableSymbolErrorTable = new SymbolErrorTableDataTable();
            this.Tables.Add(this.tableSymbolErrorTable);
            this.tableBlockTable = new BlockTableDataTable();
            this.Tables.Add(this.tableBlockTable);
            // The group is the parent, GroupTable.ID to SymbolTable.GroupID, so GetChildRows on a
            // group row gives the symbols whose GroupID is that group's ID.
            this.relationOwnerGroup = new DataRelation("OwnerGroup", this.tableGroupTable.IDColumn, this.tableSymbolTable.GroupIDColumn, false);
            this.Relations.Add(this.relationOwnerGroup);
            // Each symbol is the parent of its data block elements: DBElementTable.SymbolID holds
            // the ID of the symbol that the element belongs to.
            this.relationSymbolTable_DBElementTable = new DataRelation("SymbolTable_DBElementTable", this.tableSymbolTable.IDColumn, this.tableDBElementTable.SymbolIDColumn, false);
            this.Relations.Add(this.relationSymbolTable_DBElementTable);
            // The block table is the parent here, BlockTable.BlockID to SymbolTable.BlockID, so a
            // symbol's GetParentRow through this relation looks up the block row with its BlockID.
            this.relationSymbolTable_BlockTable = new DataRelation("SymbolTable_BlockTable", this.tableBlockTable.BlockIDColumn, this.tableSymbolTable.BlockIDColumn, false);
            this.Relations.Add(this.relationSymbolTable_BlockTable);
            // TemplateElementTable.TemplateID holds the ID of a type table row, so GetChildRows on
            // a type through this relation gives its template elements.
            this.relationTypeTable_TemplateElementTable = new DataRelation("TypeTable_TemplateElementTable", this.tableTypeTable.IDColumn, this.tableTemplateElementTable.TemplateIDColumn, false);
            this.Relations.Add(this.relationTypeTable_TemplateElementTable);
        }

        /// <summary>
        /// Writes the schema of this DataSet as XML into a memory stream and parses that text back
        /// into an XmlSchema object, so the returned schema always matches the tables and relations
        /// built by InitClass.
        /// </summary>
        protected override XmlSchema GetSchemaSerializable() {
            MemoryStream stream = new MemoryStream();
            this.WriteXmlSchema(new XmlTextWriter(stream, null));
            // The stream must be rewound after writing; otherwise the reader would start at the
            // end of what was written and find nothing to parse.
            stream.Position = 0;
            return XmlSchema.Read(new XmlTextReader(stream), null);
        }

        /// <summary>
        /// Returns a complex type whose sequence holds one xs:any element in the Symbols namespace,
        /// so any content of that namespace fits it, and adds the full schema to xs as a side
        /// effect. A new Symbols is built only to read its namespace and schema.
        /// </summary>
        public static XmlSchemaComplexType GetTypedDataSetSchema(XmlSchemaSet xs) {
            Symbols ds = new Symbols();
            XmlSchemaComplexType type = new XmlSchemaComplexType();
            XmlSchemaSequence sequence = new XmlSchemaSequence();
            XmlSchemaAny any = new XmlSchemaAny();
            any.Namespace = ds.Namespace;
            sequence.Items.Add(any);
            type.Particle = sequence;
            XmlSchema dsSchema = ds.GetSchemaSerializable();
            // The schema is added only when no schema with its target namespace is in the set yet,
            // so calling this twice with the same set leaves a single copy.
            if (!xs.Contains(dsSchema.TargetNamespace)) {
                xs.Add(dsSchema);
            }
            return type;
        }

        public partial class SymbolTableDataTable : DataTable, System.Collections.IEnumerable {
            public SymbolTableDataTable() {
                this.TableName = "SymbolTable";
                // IDs are given by the table, starting at 1 and going up by one for each added
                // row. The column is read-only once a row is in the table, so callers read the new
                // ID back after adding, as ParseSymbol does through FindByID.
                this.Columns.Add("ID", typeof(int)).AutoIncrement = true;
                this.Columns["ID"].AutoIncrementSeed = 1;
                this.Columns["ID"].ReadOnly = true;
                this.Columns.Add("Name", typeof(string)).DefaultValue = "";
                this.Columns.Add("FullName", typeof(string)).DefaultValue = "";
                // -1 means the symbol is in no group. IsSymbolChanged tests GroupID against -1
                // before it looks at a parent group, and GetLastSortIndex filters on this column.
                this.Columns.Add("GroupID", typeof(int)).DefaultValue = -1;
                this.Columns.Add("Expression", typeof(string)).DefaultValue = "";
                this.Columns.Add("Address", typeof(int)).DefaultValue = 0;
                this.Columns.Add("Size", typeof(string)).DefaultValue = "";
                this.Columns.Add("InitValue", typeof(string)).DefaultValue = "";
                // StartupValue has no default, so a new row holds DBNull here until it is set; the
                // same holds for Override, UID, Attributes, PreviousName and SortValue. Reading
                // such a value with ToString gives an empty string.
                this.Columns.Add("StartupValue", typeof(string));
                this.Columns.Add("Tags", typeof(string)).DefaultValue = "";
                // The default 1 is Scopes.Public, the same scope that ParseSymbol takes when a
                // line gives no ScopeID.
                this.Columns.Add("ScopeID", typeof(int)).DefaultValue = 1;
                this.Columns.Add("Comment", typeof(string)).DefaultValue = "";
                this.Columns.Add("BlockID", typeof(int)).DefaultValue = -1;
                this.Columns.Add("Override", typeof(string));
                this.Columns.Add("ReadOnly", typeof(int)).DefaultValue = 0;
                // GetLastSortIndex reads the MAX of this column within a group and returns one
                // more. With all rows at the default 0, the next index is 1; with no rows in the
                // group, it is 0.
                this.Columns.Add("SortIndex", typeof(int)).DefaultValue = 0;
                // Deleted and Hidden are ints here, 0 meaning no. A row counts in m_LocalNames
                // only while both are 0, as OnRowChanged tests.
                this.Columns.Add("Deleted", typeof(int)).DefaultValue = 0;
                this.Columns.Add("Type", typeof(string)).DefaultValue = "";
                this.Columns.Add("TextFormat", typeof(int)).DefaultValue = 0;
                this.Columns.Add("Hidden", typeof(int)).DefaultValue = 0;
                this.Columns.Add("IsBlock", typeof(int)).DefaultValue = 0;
                this.Columns.Add("Source", typeof(string)).DefaultValue = "";
                this.Columns.Add("LastAddress", typeof(int)).DefaultValue = 0;
                this.Columns.Add("BlockEdited", typeof(int)).DefaultValue = 0;
                this.Columns.Add("SortID", typeof(int)).DefaultValue = 0;
                this.Columns.Add("UID", typeof(string));
                this.Columns.Add("Attributes", typeof(string));
                this.Columns.Add("OriginalName", typeof(string)).DefaultValue = "";
                this.Columns.Add("UseLocalDecl", typeof(int)).DefaultValue = 0;
                this.Columns.Add("PreviousName", typeof(string));
                this.Columns.Add("SortValue", typeof(string));
                // NewSym is the only Int16 column of this table, so its value is boxed as a short:
                // unboxing it with (int)row["NewSym"] throws InvalidCastException, while (short)
                // works.
                this.Columns.Add("NewSym", typeof(short)).DefaultValue = 0;
                // The primary key makes ID unique and non-null, and it is what Rows.Find, and so
                // FindByID, searches.
                this.PrimaryKey = new DataColumn[] { this.Columns["ID"] };
            }
            internal DataColumn IDColumn { get { return this.Columns["ID"]; } }
            internal DataColumn NameColumn { get { return this.Columns["Name"]; } }
            internal DataColumn FullNameColumn { get { return this.Columns["FullName"]; } }
            internal DataColumn GroupIDColumn { get { return this.Columns["GroupID"]; } }
            internal DataColumn ExpressionColumn { get { return this.Columns["Expression"]; } }
            internal DataColumn AddressColumn { get { return this.Columns["Address"]; } }
            internal DataColumn SizeColumn { get { return this.Columns["Size"]; } }
            internal DataColumn InitValueColumn { get { return this.Columns["InitValue"]; } }
            internal DataColumn StartupValueColumn { get { return this.Columns["StartupValue"]; } }
            internal DataColumn TagsColumn { get { return this.Columns["Tags"]; } }
            internal DataColumn ScopeIDColumn { get { return this.Columns["ScopeID"]; } }
            internal DataColumn CommentColumn { get { return this.Columns["Comment"]; } }
            internal DataColumn BlockIDColumn { get { return this.Columns["BlockID"]; } }
            internal DataColumn OverrideColumn { get { return this.Columns["Override"]; } }
            internal DataColumn ReadOnlyColumn { get { return this.Columns["ReadOnly"]; } }
            internal DataColumn SortIndexColumn { get { return this.Columns["SortIndex"]; } }
            internal DataColumn DeletedColumn { get { return this.Columns["Deleted"]; } }
            internal DataColumn TypeColumn { get { return this.Columns["Type"]; } }
            internal DataColumn TextFormatColumn { get { return this.Columns["TextFormat"]; } }
            internal DataColumn HiddenColumn { get { return this.Columns["Hidden"]; } }
            internal DataColumn IsBlockColumn { get { return this.Columns["IsBlock"]; } }
            internal DataColumn SourceColumn { get { return this.Columns["Source"]; } }
            internal DataColumn LastAddressColumn { get { return this.Columns["LastAddress"]; } }
            internal DataColumn BlockEditedColumn { get { return this.Columns["BlockEdited"]; } }
            internal DataColumn SortIDColumn { get { return this.Columns["SortID"]; } }
            internal DataColumn UIDColumn { get { return this.Columns["UID"]; } }
            internal DataColumn AttributesColumn { get { return this.Columns["Attributes"]; } }
            internal DataColumn OriginalNameColumn { get { return this.Columns["OriginalName"]; } }
            internal DataColumn UseLocalDeclColumn { get { return this.Columns["UseLocalDecl"]; } }
            internal DataColumn PreviousNameColumn { get { return this.Columns["PreviousName"]; } }
            internal DataColumn SortValueColumn { get { return this.Columns["SortValue"]; } }
            internal DataColumn NewSymColumn { get { return this.Columns["NewSym"]; } }
            /// <summary>
            /// This is Rows.Count, which includes rows whose Deleted column is set. It also
            /// includes rows removed with DataRow.Delete until AcceptChanges drops them.
            /// </summary>
            public int Count { get { return this.Rows.Count; } }
            /// <summary>
            /// Enumerates the rows as untyped objects; callers cast each one to DataRow or
            /// SymbolTableRow.
            /// </summary>
            public System.Collections.IEnumerator GetEnumerator() { return this.Rows.GetEnumerator(); }
            /// <summary>
            /// The cast holds because NewRowFromBuilder makes every row of this table a
            /// SymbolTableRow.
            /// </summary>
            public SymbolTableRow this[int index] { get { return ((SymbolTableRow)(this.Rows[index])); } }
            /// <summary>
            /// NewRow and the other ways the table builds rows go through this override, which is
            /// why the typed indexer and FindByID can cast their results.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new SymbolTableRow(builder); }
            protected override Type GetRowType() { return typeof(SymbolTableRow); }
            /// <summary>
            /// Returns null when no row has that ID, as Rows.Find does, so callers such as
            /// SymbolDataBase.AddGroup check for null before use.
            /// </summary>
            public SymbolTableRow FindByID(int ID) { return ((SymbolTableRow)(this.Rows.Find(new object[] { ID }))); }
            // the name that each symbol counts for in the number of symbols of each FullName, which the
            // fast name check reads: a symbol counts while it is neither deleted nor hidden, for the
            // FullName that it has after each change (FullName is an expression of Name and group)
            System.Collections.Hashtable m_Counted = new System.Collections.Hashtable();
            /// <summary>
            /// Only Add and Change update the count, each time using the row's current Deleted and
            /// Hidden state; Commit, Rollback and other actions leave the counts as they are. The
            /// count changes before base.OnRowChanged raises RowChanged, so handlers already see
            /// it. Example: adding two rows with FullName "G.x" makes m_LocalNames["G.x"] 2, and
            /// setting Hidden to 1 on one of them is a Change that brings it back to 1.
            /// </summary>
            protected override void OnRowChanged(DataRowChangeEventArgs e) {
                if (e.Action == DataRowAction.Add || e.Action == DataRowAction.Change) CountName(e.Row, (int)e.Row["Deleted"] == 0 && (int)e.Row["Hidden"] == 0);
                base.OnRowChanged(e);
            }
            /// <summary>
            /// A row being deleted stops counting: CountName with false takes one off the name the
            /// row was counted under and records no name for it. Because bCount is false, the row's
            /// FullName is not read here.
            /// </summary>
            protected override void OnRowDeleting(DataRowChangeEventArgs e) {
                CountName(e.Row, false);
                base.OnRowDeleting(e);
            }
            /// <summary>
            /// Only this table's row map is emptied. m_LocalNames keeps its counts;
            /// SymbolDataBase.Clear empties them itself after ClearTables.
            /// </summary>
            protected override void OnTableCleared(DataTableClearEventArgs e) {
                m_Counted.Clear();
                base.OnTableCleared(e);
            }
            /// <summary>
            /// Moves a row's count from the name it was last counted under to its current name. The
            /// old name first loses one; then the new name gains one, where the new name is null
            /// when the row is not counted or its FullName is empty or DBNull. Renaming a visible
            /// row from "G.a" to "G.b" turns counts 1 and 0 into 0 and 1, and a name missing from
            /// the map starts at 0. The table must belong to a Symbols DataSet, because the counts
            /// live in its m_LocalNames.
            /// </summary>
            void CountName(DataRow row, bool bCount) {
                System.Collections.Hashtable names = ((Symbols)this.DataSet).m_LocalNames;
                string s = (string)m_Counted[row];
                if (s != null) names[s] = (names[s] == null ? 0 : (int)names[s]) - 1;
                // A count of 0 keeps its key in m_LocalNames, so a name no visible row uses may
                // still be present with 0.
                s = bCount && row["FullName"].ToString().Length > 0 ? row["FullName"].ToString() : null;
                m_Counted[row] = s;
                if (s != null) names[s] = (names[s] == null ? 0 : (int)names[s]) + 1;
            }
        }

        public partial class TagTableDataTable : DataTable, System.Collections.IEnumerable {
            /// <summary>
            /// Tags by name, linked to symbols by TagListTable. Name has no default, so a new tag
            /// row holds DBNull as its name until set. ReadOnly here is a bool, while SymbolTable's
            /// ReadOnly is an int, so code reading it must unbox the matching type.
            /// </summary>
            public TagTableDataTable() {
                this.TableName = "TagTable";
                this.Columns.Add("ID", typeof(int)).AutoIncrement = true;
                this.Columns["ID"].AutoIncrementSeed = 1;
                this.Columns["ID"].ReadOnly = true;
                this.Columns.Add("Name", typeof(string));
                this.Columns.Add("Description", typeof(string)).DefaultValue = "";
                this.Columns.Add("ReadOnly", typeof(bool)).DefaultValue = false;
                this.PrimaryKey = new DataColumn[] { this.Columns["ID"] };
            }
            internal DataColumn IDColumn { get { return this.Columns["ID"]; } }
            internal DataColumn NameColumn { get { return this.Columns["Name"]; } }
            internal DataColumn DescriptionColumn { get { return this.Columns["Description"]; } }
            internal DataColumn ReadOnlyColumn { get { return this.Columns["ReadOnly"]; } }
            public int Count { get { return this.Rows.Count; } }
            public System.Collections.IEnumerator GetEnumerator() { return this.Rows.GetEnumerator(); }
            public TagTableRow this[int index] { get { return ((TagTableRow)(this.Rows[index])); } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new TagTableRow(builder); }
            protected override Type GetRowType() { return typeof(TagTableRow); }
            public TagTableRow FindByID(int ID) { return ((TagTableRow)(this.Rows.Find(new object[] { ID }))); }
        }

        public partial class TypeTableDataTable : DataTable, System.Collections.IEnumerable {
            /// <summary>
            /// Unlike most tables here, ID is not auto-incremented: each row needs an ID from its
            /// caller, and the primary key rejects a missing or repeated one. TemplateElementTable
            /// rows refer to these IDs through TemplateID.
            /// </summary>
            public TypeTableDataTable() {
                this.TableName = "TypeTable";
                this.Columns.Add("ID", typeof(int));
                this.Columns.Add("Name", typeof(string));
                this.Columns.Add("Description", typeof(string)).DefaultValue = "";
                this.Columns.Add("TypeString", typeof(string)).DefaultValue = "";
                this.Columns.Add("ReadOnly", typeof(bool)).DefaultValue = false;
                this.Columns.Add("BlockType", typeof(bool)).DefaultValue = false;
                this.Columns.Add("MinValue", typeof(int)).DefaultValue = 0;
                this.Columns.Add("MaxValue", typeof(int)).DefaultValue = 0;
                this.PrimaryKey = new DataColumn[] { this.Columns["ID"] };
            }
            internal DataColumn IDColumn { get { return this.Columns["ID"]; } }
            internal DataColumn NameColumn { get { return this.Columns["Name"]; } }
            internal DataColumn DescriptionColumn { get { return this.Columns["Description"]; } }
            internal DataColumn TypeStringColumn { get { return this.Columns["TypeString"]; } }
            internal DataColumn ReadOnlyColumn { get { return this.Columns["ReadOnly"]; } }
            internal DataColumn BlockTypeColumn { get { return this.Columns["BlockType"]; } }
            internal DataColumn MinValueColumn { get { return this.Columns["MinValue"]; } }
            internal DataColumn MaxValueColumn { get { return this.Columns["MaxValue"]; } }
            public int Count { get { return this.Rows.Count; } }
            public System.Collections.IEnumerator GetEnumerator() { return this.Rows.GetEnumerator(); }
            public TypeTableRow this[int index] { get { return ((TypeTableRow)(this.Rows[index])); } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new TypeTableRow(builder); }
            protected override Type GetRowType() { return typeof(TypeTableRow); }
            public TypeTableRow FindByID(int ID) { return ((TypeTableRow)(this.Rows.Find(new object[] { ID }))); }
        }

        public partial class OverrideInfoTableDataTable : DataTable, System.Collections.IEnumerable {
            /// <summary>
            /// Holds only an auto-incremented ID and the SymbolID of a symbol. This constructor
            /// sets no primary key, so Rows.Find cannot search the table; rows are found with
            /// Select, for example on SymbolID.
            /// </summary>
            public OverrideInfoTableDataTable() {
                this.TableName = "OverrideInfoTable";
                this.Columns.Add("ID", typeof(int)).AutoIncrement = true;
                this.Columns["ID"].AutoIncrementSeed = 1;
                this.Columns["ID"].ReadOnly = true;
                this.Columns.Add("SymbolID", typeof(int));
            }
            internal DataColumn IDColumn { get { return this.Columns["ID"]; } }
            internal DataColumn SymbolIDColumn { get { return this.Columns["SymbolID"]; } }
            public int Count { get { return this.Rows.Count; } }
            public System.Collections.IEnumerator GetEnumerator() { return this.Rows.GetEnumerator(); }
        }

        public partial class TagListTableDataTable : DataTable, System.Collections.IEnumerable {
            /// <summary>
            /// Each row links one symbol (SymbolID) to one tag (TagID), so a symbol with three tags
            /// has three rows. No primary key or unique constraint is set on the pair, so the table
            /// itself does not stop a repeated pair.
            /// </summary>
            public TagListTableDataTable() {
                this.TableName = "TagListTable";
                this.Columns.Add("ID", typeof(int)).AutoIncrement = true;
                this.Columns["ID"].AutoIncrementSeed = 1;
                this.Columns["ID"].ReadOnly = true;
                this.Columns.Add("SymbolID", typeof(int));
                this.Columns.Add("TagID", typeof(int));
            }
            internal DataColumn IDColumn { get { return this.Columns["ID"]; } }
            internal DataColumn SymbolIDColumn { get { return this.Columns["SymbolID"]; } }
            internal DataColumn TagIDColumn { get { return this.Columns["TagID"]; } }
            public int Count { get { return this.Rows.Count; } }
            public System.Collections.IEnumerator GetEnumerator() { return this.Rows.GetEnumerator(); }
        }

        public partial class XRefTableDataTable : DataTable, System.Collections.IEnumerable {
            /// <summary>
            /// An auto-incremented ID plus the SymbolID of the symbol each row belongs to; with no
            /// primary key set, rows are found with Select.
            /// </summary>
            public XRefTableDataTable() {
                this.TableName = "XRefTable";
                this.Columns.Add("ID", typeof(int)).AutoIncrement = true;
                this.Columns["ID"].AutoIncrementSeed = 1;
                this.Columns["ID"].ReadOnly = true;
                this.Columns.Add("SymbolID", typeof(int));
            }
            internal DataColumn IDColumn { get { return this.Columns["ID"]; } }
            internal DataColumn SymbolIDColumn { get { return this.Columns["SymbolID"]; } }
            public int Count { get { return this.Rows.Count; } }
            public System.Collections.IEnumerator GetEnumerator() { return this.Rows.GetEnumerator(); }
        }

        public partial class ParameterTableDataTable : DataTable, System.Collections.IEnumerable {
            /// <summary>
            /// Same layout as XRefTable: an auto-incremented ID and a SymbolID, with no primary key
            /// set.
            /// </summary>
            public ParameterTableDataTable() {
                this.TableName = "ParameterTable";
                this.Columns.Add("ID", typeof(int)).AutoIncrement = true;
                this.Columns["ID"].AutoIncrementSeed = 1;
                this.Columns["ID"].ReadOnly = true;
                this.Columns.Add("SymbolID", typeof(int));
            }
            internal DataColumn IDColumn { get { return this.Columns["ID"]; } }
            internal DataColumn SymbolIDColumn { get { return this.Columns["SymbolID"]; } }
            public int Count { get { return this.Rows.Count; } }
            public System.Collections.IEnumerator GetEnumerator() { return this.Rows.GetEnumerator(); }
        }

        public partial class TemplateElementTableDataTable : DataTable, System.Collections.IEnumerable {
            /// <summary>
            /// Elements of a template type, tied to their TypeTable row through TemplateID by the
            /// relation TypeTable_TemplateElementTable. No primary key is set, so elements are
            /// reached through that relation or Select; the table hands out TemplateElementTableRow
            /// objects.
            /// </summary>
            public TemplateElementTableDataTable() {
                this.TableName = "TemplateElementTable";
                this.Columns.Add("ID", typeof(int)).AutoIncrement = true;
                this.Columns["ID"].AutoIncrementSeed = 1;
                this.Columns["ID"].ReadOnly = true;
                this.Columns.Add("TemplateID", typeof(int));
                this.Columns.Add("Name", typeof(string));
                this.Columns.Add("Index", typeof(int));
                this.Columns.Add("FormatID", typeof(int));
                this.Columns.Add("InitValue", typeof(string));
                this.Columns.Add("Comment", typeof(string));
                this.Columns.Add("DirectionID", typeof(int));
            }
            internal DataColumn IDColumn { get { return this.Columns["ID"]; } }
            internal DataColumn TemplateIDColumn { get { return this.Columns["TemplateID"]; } }
            internal DataColumn NameColumn { get { return this.Columns["Name"]; } }
            internal DataColumn IndexColumn { get { return this.Columns["Index"]; } }
            internal DataColumn FormatIDColumn { get { return this.Columns["FormatID"]; } }
            internal DataColumn InitValueColumn { get { return this.Columns["InitValue"]; } }
            internal DataColumn CommentColumn { get { return this.Columns["Comment"]; } }
            internal DataColumn DirectionIDColumn { get { return this.Columns["DirectionID"]; } }
            public int Count { get { return this.Rows.Count; } }
            public System.Collections.IEnumerator GetEnumerator() { return this.Rows.GetEnumerator(); }
            public TemplateElementTableRow this[int index] { get { return ((TemplateElementTableRow)(this.Rows[index])); } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new TemplateElementTableRow(builder); }
            protected override Type GetRowType() { return typeof(TemplateElementTableRow); }
        }

        public partial class DBElementTableDataTable : DataTable, System.Collections.IEnumerable {
            /// <summary>
            /// Elements of a data block symbol, child rows of SymbolTable through SymbolID. Its
            /// columns are those named in SymbolDataBase.GetDBItemsFormatString, whose {Column}
            /// placeholders Format fills, so a renamed column would stay as a literal placeholder
            /// in GetDBItems output. No value column has a default: unset ones stay DBNull, and
            /// Format writes them as empty text.
            /// </summary>
            public DBElementTableDataTable() {
                this.TableName = "DBElementTable";
                this.Columns.Add("ID", typeof(int)).AutoIncrement = true;
                this.Columns["ID"].AutoIncrementSeed = 1;
                this.Columns["ID"].ReadOnly = true;
                this.Columns.Add("SymbolID", typeof(int));
                this.Columns.Add("Name", typeof(string));
                this.Columns.Add("Index", typeof(int));
                this.Columns.Add("Format", typeof(string));
                this.Columns.Add("InitValue", typeof(string));
                this.Columns.Add("Comment", typeof(string));
                this.PrimaryKey = new DataColumn[] { this.Columns["ID"] };
            }
            internal DataColumn IDColumn { get { return this.Columns["ID"]; } }
            internal DataColumn SymbolIDColumn { get { return this.Columns["SymbolID"]; } }
            internal DataColumn NameColumn { get { return this.Columns["Name"]; } }
            internal DataColumn IndexColumn { get { return this.Columns["Index"]; } }
            internal DataColumn FormatColumn { get { return this.Columns["Format"]; } }
            internal DataColumn InitValueColumn { get { return this.Columns["InitValue"]; } }
            internal DataColumn CommentColumn { get { return this.Columns["Comment"]; } }
            public int Count { get { return this.Rows.Count; } }
            public System.Collections.IEnumerator GetEnumerator() { return this.Rows.GetEnumerator(); }
            public DBElementTableRow this[int index] { get { return ((DBElementTableRow)(this.Rows[index])); } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new DBElementTableRow(builder); }
            protected override Type GetRowType() { return typeof(DBElementTableRow); }
            public DBElementTableRow FindByID(int ID) { return ((DBElementTableRow)(this.Rows.Find(new object[] { ID }))); }
        }

        public partial class GroupTableDataTable : DataTable, System.Collections.IEnumerable {
            /// <summary>
            /// Groups of symbols. GroupID names the parent group, -1 at the top, so groups can
            /// nest. Deleted is an int here but Hidden and ReadOnly are bools, unlike SymbolTable,
            /// where those columns are ints. SymbolDataBase.AddGroup fills Source after the row is
            /// created.
            /// </summary>
            public GroupTableDataTable() {
                this.TableName = "GroupTable";
                this.Columns.Add("ID", typeof(int)).AutoIncrement = true;
                this.Columns["ID"].AutoIncrementSeed = 1;
                this.Columns["ID"].ReadOnly = true;
                this.Columns.Add("Name", typeof(string)).DefaultValue = "";
                this.Columns.Add("Description", typeof(string)).DefaultValue = "";
                this.Columns.Add("BlockID", typeof(int)).DefaultValue = -1;
                this.Columns.Add("Source", typeof(string)).DefaultValue = "";
                this.Columns.Add("ReadOnly", typeof(bool)).DefaultValue = false;
                this.Columns.Add("FullName", typeof(string)).DefaultValue = "";
                this.Columns.Add("GroupID", typeof(int)).DefaultValue = -1;
                this.Columns.Add("Deleted", typeof(int)).DefaultValue = 0;
                this.Columns.Add("Hidden", typeof(bool)).DefaultValue = false;
                this.PrimaryKey = new DataColumn[] { this.Columns["ID"] };
            }
            internal DataColumn IDColumn { get { return this.Columns["ID"]; } }
            internal DataColumn NameColumn { get { return this.Columns["Name"]; } }
            internal DataColumn DescriptionColumn { get { return this.Columns["Description"]; } }
            internal DataColumn BlockIDColumn { get { return this.Columns["BlockID"]; } }
            internal DataColumn SourceColumn { get { return this.Columns["Source"]; } }
            internal DataColumn ReadOnlyColumn { get { return this.Columns["ReadOnly"]; } }
            internal DataColumn FullNameColumn { get { return this.Columns["FullName"]; } }
            internal DataColumn GroupIDColumn { get { return this.Columns["GroupID"]; } }
            internal DataColumn DeletedColumn { get { return this.Columns["Deleted"]; } }
            internal DataColumn HiddenColumn { get { return this.Columns["Hidden"]; } }
            public int Count { get { return this.Rows.Count; } }
            public System.Collections.IEnumerator GetEnumerator() { return this.Rows.GetEnumerator(); }
            public GroupTableRow this[int index] { get { return ((GroupTableRow)(this.Rows[index])); } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new GroupTableRow(builder); }
            protected override Type GetRowType() { return typeof(GroupTableRow); }
            public GroupTableRow FindByID(int ID) { return ((GroupTableRow)(this.Rows.Find(new object[] { ID }))); }
        }

        public partial class UndoSymTableDataTable : DataTable, System.Collections.IEnumerable {
            /// <summary>
            /// One row per recorded edit: SourceTable names the table, ClientID the row's ID and
            /// ColName the column, as IsSymbolChanged's filter reads them. ID is not
            /// auto-incremented and no key is set, so the code adding steps chooses the IDs.
            /// timestamp is a string column, so the sort "timestamp DESC" in GetSymbolChangeColumn
            /// orders the values as text.
            /// </summary>
            public UndoSymTableDataTable() {
                this.TableName = "UndoSymTable";
                this.Columns.Add("ID", typeof(int));
                this.Columns.Add("timestamp", typeof(string));
                this.Columns.Add("ClientID", typeof(int));
                this.Columns.Add("ColName", typeof(string));
                this.Columns.Add("OldValue", typeof(string));
                this.Columns.Add("NewValue", typeof(string));
                this.Columns.Add("Action", typeof(string));
                this.Columns.Add("User", typeof(bool));
                this.Columns.Add("SourceTable", typeof(string));
                this.Columns.Add("SessionID", typeof(int));
            }
            internal DataColumn IDColumn { get { return this.Columns["ID"]; } }
            internal DataColumn timestampColumn { get { return this.Columns["timestamp"]; } }
            internal DataColumn ClientIDColumn { get { return this.Columns["ClientID"]; } }
            internal DataColumn ColNameColumn { get { return this.Columns["ColName"]; } }
            internal DataColumn OldValueColumn { get { return this.Columns["OldValue"]; } }
            internal DataColumn NewValueColumn { get { return this.Columns["NewValue"]; } }
            internal DataColumn ActionColumn { get { return this.Columns["Action"]; } }
            internal DataColumn UserColumn { get { return this.Columns["User"]; } }
            internal DataColumn SourceTableColumn { get { return this.Columns["SourceTable"]; } }
            internal DataColumn SessionIDColumn { get { return this.Columns["SessionID"]; } }
            public int Count { get { return this.Rows.Count; } }
            public System.Collections.IEnumerator GetEnumerator() { return this.Rows.GetEnumerator(); }
            public UndoSymTableRow this[int index] { get { return ((UndoSymTableRow)(this.Rows[index])); } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new UndoSymTableRow(builder); }
            protected override Type GetRowType() { return typeof(UndoSymTableRow); }
        }

        public partial class RedoSymTableDataTable : DataTable, System.Collections.IEnumerable {
            /// <summary>
            /// Has the same columns as UndoSymTable, so GetSymbolChangeColumn runs the same filter
            /// and sort on either table, choosing between them by p_bUndo.
            /// </summary>
            public RedoSymTableDataTable() {
                this.TableName = "RedoSymTable";
                this.Columns.Add("ID", typeof(int));
                this.Columns.Add("timestamp", typeof(string));
                this.Columns.Add("ClientID", typeof(int));
                this.Columns.Add("ColName", typeof(string));
                this.Columns.Add("OldValue", typeof(string));
                this.Columns.Add("NewValue", typeof(string));
                this.Columns.Add("Action", typeof(string));
                this.Columns.Add("User", typeof(bool));
                this.Columns.Add("SourceTable", typeof(string));
                this.Columns.Add("SessionID", typeof(int));
            }
            internal DataColumn IDColumn { get { return this.Columns["ID"]; } }
            internal DataColumn timestampColumn { get { return this.Columns["timestamp"]; } }
            internal DataColumn ClientIDColumn { get { return this.Columns["ClientID"]; } }
            internal DataColumn ColNameColumn { get { return this.Columns["ColName"]; } }
            internal DataColumn OldValueColumn { get { return this.Columns["OldValue"]; } }
            internal DataColumn NewValueColumn { get { return this.Columns["NewValue"]; } }
            internal DataColumn ActionColumn { get { return this.Columns["Action"]; } }
            internal DataColumn UserColumn { get { return this.Columns["User"]; } }
            internal DataColumn SourceTableColumn { get { return this.Columns["SourceTable"]; } }
            internal DataColumn SessionIDColumn { get { return this.Columns["SessionID"]; } }
            public int Count { get { return this.Rows.Count; } }
            public System.Collections.IEnumerator GetEnumerator() { return this.Rows.GetEnumerator(); }
            public RedoSymTableRow this[int index] { get { return ((RedoSymTableRow)(this.Rows[index])); } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new RedoSymTableRow(builder); }
            protected override Type GetRowType() { return typeof(RedoSymTableRow); }
        }

        public partial class SymbolErrorTableDataTable : DataTable, System.Collections.IEnumerable {
            /// <summary>
            /// Errors and warnings per symbol. SymbolHasFatalError treats as fatal only ErrorIDs
            /// strictly between SymbolErrors.First and SymbolErrors.Last, and ParseSymbol reports
            /// the ErrorID of the first row it finds for a symbol. Internal defaults to false, and
            /// no primary key is set.
            /// </summary>
            public SymbolErrorTableDataTable() {
                this.TableName = "SymbolErrorTable";
                this.Columns.Add("ID", typeof(int)).AutoIncrement = true;
                this.Columns["ID"].AutoIncrementSeed = 1;
                this.Columns["ID"].ReadOnly = true;
                this.Columns.Add("SymbolID", typeof(int));
                this.Columns.Add("ColName", typeof(string));
                this.Columns.Add("ErrorMessage", typeof(string));
                this.Columns.Add("ErrorID", typeof(int));
                this.Columns.Add("Internal", typeof(bool)).DefaultValue = false;
            }
            internal DataColumn IDColumn { get { return this.Columns["ID"]; } }
            internal DataColumn SymbolIDColumn { get { return this.Columns["SymbolID"]; } }
            internal DataColumn ColNameColumn { get { return this.Columns["ColName"]; } }
            internal DataColumn ErrorMessageColumn { get { return this.Columns["ErrorMessage"]; } }
            internal DataColumn ErrorIDColumn { get { return this.Columns["ErrorID"]; } }
            internal DataColumn InternalColumn { get { return this.Columns["Internal"]; } }
            public int Count { get { return this.Rows.Count; } }
            public System.Collections.IEnumerator GetEnumerator() { return this.Rows.GetEnumerator(); }
        }

        public partial class BlockTableDataTable {
            /// <summary>
            /// BlockID is filled in by the caller: there is no auto-increment and no primary key.
            /// As the parent column of SymbolTable_BlockTable it is matched against each symbol's
            /// BlockID, and since that relation makes no constraints, the same BlockID may appear
            /// in more than one row.
            /// </summary>
            public BlockTableDataTable() {
                this.TableName = "BlockTable";
                this.Columns.Add("BlockID", typeof(int));
                this.Columns.Add("FullName", typeof(string));
            }
            internal DataColumn BlockIDColumn { get { return this.Columns["BlockID"]; } }
            internal DataColumn FullNameColumn { get { return this.Columns["FullName"]; } }
            public int Count { get { return this.Rows.Count; } }
            public System.Collections.IEnumerator GetEnumerator() { return this.Rows.GetEnumerator(); }
            public BlockTableRow this[int index] { get { return ((BlockTableRow)(this.Rows[index])); } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new BlockTableRow(builder); }
            protected override Type GetRowType() { return typeof(BlockTableRow); }
        }

        public partial class TemplateElementTableRow : DataRow {
            private TemplateElementTableDataTable tableTemplateElementTable;
            /// <summary>
            /// Keeps its table already cast to the typed class, done once when the row is built.
            /// </summary>
            internal TemplateElementTableRow(DataRowBuilder rb) : base(rb) {
                this.tableTemplateElementTable = ((TemplateElementTableDataTable)(this.Table));
            }
        }

        /// <summary>
        /// A typed BlockTable row whose properties read and write its two columns through the
        /// table's column properties.
        /// </summary>
        public class BlockTableRow : DataRow {
            private BlockTableDataTable tableBlockTable;
            internal BlockTableRow(DataRowBuilder rb) : base(rb) {
                this.tableBlockTable = ((BlockTableDataTable)(this.Table));
            }
            public int BlockID {
                // Unboxes the value as int, so reading it throws InvalidCastException while
                // BlockID is still DBNull; set the value before reading it.
                get { return ((int)(this[this.tableBlockTable.BlockIDColumn])); }
                set { this[this.tableBlockTable.BlockIDColumn] = value; }
            }
            public string FullName {
                // Unlike BlockID, this getter does not fail on DBNull, since ToString turns it
                // into an empty string.
                get { return this[this.tableBlockTable.FullNameColumn].ToString(); }
                set { this[this.tableBlockTable.FullNameColumn] = value; }
            }
        }
    }
}
