using System;
using System.ComponentModel;
using System.Data;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Diagnostics;
using System.Collections;
using System.ComponentModel.Design;
using System.Xml.Serialization;
using System.CodeDom.Compiler;

namespace ElveRo.PG5.SymbolManager {
    
    
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    [Serializable()]
    [DesignerCategoryAttribute("code")]
    [ToolboxItem(true)]
    [XmlSchemaProvider("GetTypedDataSetSchema")]
    [XmlRootAttribute("ViewDataSet")]
    [HelpKeywordAttribute("vs.data.DataSet")]
    [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
    public class ViewDataSet : DataSet {
        
        private LevelDataTableDataTable tableLevelDataTable;

        private SchemaSerializationMode _schemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;

		/// <summary>
		///Initializes a new instance of the ViewDataSet class.
		///</summary>
		[DebuggerNonUserCode()]
        public ViewDataSet() {
			this.BeginInit();
			this.InitClass();
			CollectionChangeEventHandler schemaChangedHandler1 = new CollectionChangeEventHandler(this.SchemaChanged);
			base.Tables.CollectionChanged += schemaChangedHandler1;
			base.Relations.CollectionChanged += schemaChangedHandler1;
			this.EndInit();
		}

        /// <summary>
        ///Initializes a new instance of ViewDataSet class with the specified values.
        ///</summary>
		[DebuggerNonUserCode()]
		protected ViewDataSet(SerializationInfo info, StreamingContext context) : 
				base(info, context, false) {
			if ((this.IsBinarySerialized(info, context) == true)) {
				this.InitVars(false);
				CollectionChangeEventHandler schemaChangedHandler1 = new CollectionChangeEventHandler(this.SchemaChanged);
				this.Tables.CollectionChanged += schemaChangedHandler1;
				this.Relations.CollectionChanged += schemaChangedHandler1;
				return;
			}
			string strSchema = ((string)(info.GetValue("XmlSchema", typeof(string))));
			if ((this.DetermineSchemaSerializationMode(info, context) == System.Data.SchemaSerializationMode.IncludeSchema)) {
				DataSet ds = new DataSet();
				ds.ReadXmlSchema(new XmlTextReader(new System.IO.StringReader(strSchema)));
				if ((ds.Tables["LevelDataTable"] != null)) {
					base.Tables.Add(new LevelDataTableDataTable(ds.Tables["LevelDataTable"]));
				}
				this.DataSetName = ds.DataSetName;
				this.Prefix = ds.Prefix;
				this.Namespace = ds.Namespace;
				this.Locale = ds.Locale;
				this.CaseSensitive = ds.CaseSensitive;
				this.EnforceConstraints = ds.EnforceConstraints;
				this.Merge(ds, false, System.Data.MissingSchemaAction.Add);
				this.InitVars();
			}
			else {
				this.ReadXmlSchema(new XmlTextReader(new System.IO.StringReader(strSchema)));
			}
			this.GetSerializationData(info, context);
			CollectionChangeEventHandler schemaChangedHandler = new CollectionChangeEventHandler(this.SchemaChanged);
			base.Tables.CollectionChanged += schemaChangedHandler;
			this.Relations.CollectionChanged += schemaChangedHandler;
		}
		
        [DebuggerNonUserCode()]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public LevelDataTableDataTable LevelDataTable {
            get {
                return this.tableLevelDataTable;
            }
        }

		[DebuggerNonUserCode()]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		public override SchemaSerializationMode SchemaSerializationMode {
			get {
				return this._schemaSerializationMode;
			}
			set {
				this._schemaSerializationMode = value;
			}
		}
		
        [DebuggerNonUserCode()]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new DataTableCollection Tables {
            get {
                return base.Tables;
            }
        }
		
        [DebuggerNonUserCode()]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new DataRelationCollection Relations {
            get {
                return base.Relations;
            }
        }

        /// <summary>
        ///Initializes the DataSet.
        ///</summary>
		[DebuggerNonUserCode()]
		protected override void InitializeDerivedDataSet() {
			this.BeginInit();
			this.InitClass();
			this.EndInit();
		}

        /// <summary>
        ///Create an exact copy of current DataSet.
        ///</summary>
		[DebuggerNonUserCode()]
		public override DataSet Clone() {
			ViewDataSet cln = ((ViewDataSet)(base.Clone()));
			cln.InitVars();
			cln.SchemaSerializationMode = this.SchemaSerializationMode;
			return cln;
		}

		[DebuggerNonUserCode()]
		protected override bool ShouldSerializeTables() {
			return false;
		}
		
		[DebuggerNonUserCode()]
		protected override bool ShouldSerializeRelations() {
			return false;
		}
		
		[DebuggerNonUserCode()]
		protected override void ReadXmlSerializable(XmlReader reader) {
			if ((this.DetermineSchemaSerializationMode(reader) == System.Data.SchemaSerializationMode.IncludeSchema)) {
				this.Reset();
				DataSet ds = new DataSet();
				ds.ReadXml(reader);
				if ((ds.Tables["LevelDataTable"] != null)) {
					base.Tables.Add(new LevelDataTableDataTable(ds.Tables["LevelDataTable"]));
				}
				this.DataSetName = ds.DataSetName;
				this.Prefix = ds.Prefix;
				this.Namespace = ds.Namespace;
				this.Locale = ds.Locale;
				this.CaseSensitive = ds.CaseSensitive;
				this.EnforceConstraints = ds.EnforceConstraints;
				this.Merge(ds, false, System.Data.MissingSchemaAction.Add);
				this.InitVars();
			}
			else {
				this.ReadXml(reader);
				this.InitVars();
			}
		}

		[DebuggerNonUserCode()]
		protected override XmlSchema GetSchemaSerializable() {
			System.IO.MemoryStream stream = new System.IO.MemoryStream();
			this.WriteXmlSchema(new XmlTextWriter(stream, null));
			stream.Position = 0;
			return XmlSchema.Read(new XmlTextReader(stream), null);
		}
		
		[DebuggerNonUserCode()]
		internal void InitVars() {
			this.InitVars(true);
		}
		
		[DebuggerNonUserCode()]
		internal void InitVars(bool initTable) {
            this.tableLevelDataTable = ((LevelDataTableDataTable)(base.Tables["LevelDataTable"]));
            if ((initTable == true)) {
                if ((this.tableLevelDataTable != null)) {
                    this.tableLevelDataTable.InitVars();
                }
            }
        }
		
		[DebuggerNonUserCode()]
		private void InitClass() {
            this.DataSetName = "ViewDataSet";
            this.Prefix = "";
            this.Namespace = "http://tempuri.org/ViewDataSet.xsd";
            this.EnforceConstraints = true;
            this.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            this.tableLevelDataTable = new LevelDataTableDataTable();
            base.Tables.Add(this.tableLevelDataTable);
        }
		
		[DebuggerNonUserCode()]
		private bool ShouldSerializeLevelDataTable() {
			return false;
		}

		[DebuggerNonUserCode()]
		private void SchemaChanged(object sender, System.ComponentModel.CollectionChangeEventArgs e) {
			if ((e.Action == System.ComponentModel.CollectionChangeAction.Remove)) {
				this.InitVars();
			}
		}
		
		[DebuggerNonUserCode()]
		public static XmlSchemaComplexType GetTypedDataSetSchema(XmlSchemaSet xs) {
			ViewDataSet ds = new ViewDataSet();
			XmlSchemaComplexType type = new XmlSchemaComplexType();
			XmlSchemaSequence sequence = new XmlSchemaSequence();
			XmlSchemaAny any = new XmlSchemaAny();
			any.Namespace = ds.Namespace;
			sequence.Items.Add(any);
			type.Particle = sequence;
			XmlSchema dsSchema = ds.GetSchemaSerializable();
			if (xs.Contains(dsSchema.TargetNamespace)) {
				System.IO.MemoryStream s1 = new System.IO.MemoryStream();
				System.IO.MemoryStream s2 = new System.IO.MemoryStream();
				try {
					XmlSchema schema = null;
					dsSchema.Write(s1);
					for (System.Collections.IEnumerator schemas = xs.Schemas(dsSchema.TargetNamespace).GetEnumerator(); schemas.MoveNext(); ) {
						schema = ((XmlSchema)(schemas.Current));
						s2.SetLength(0);
						schema.Write(s2);
						if ((s1.Length == s2.Length)) {
							s1.Position = 0;
							s2.Position = 0;
							for (; ((s1.Position != s1.Length) 
										&& (s1.ReadByte() == s2.ReadByte())); ) {
								;
							}
							if ((s1.Position == s1.Length)) {
								return type;
							}
						}
					}
				}
				finally {
					if ((s1 != null)) {
						s1.Close();
					}
					if ((s2 != null)) {
						s2.Close();
					}
				}
			}
			xs.Add(dsSchema);
			return type;
		}
		
		public delegate void LevelDataTableRowChangeEventHandler(object sender, LevelDataTableRowChangeEvent e);
		
		/// <summary>
		///Represents the strongly named DataTable class.
		///</summary>
		[Serializable()]
		[GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
		[XmlSchemaProvider("GetTypedTableSchema")]
		public class LevelDataTableDataTable : DataTable, System.Collections.IEnumerable {
			
			private DataColumn columnID;
			
			private DataColumn columnName;
			
			private DataColumn columnFullName;
			
			private DataColumn columnType;
			
			private DataColumn columnExpression;
			
			private DataColumn columnComment;
			
			private DataColumn columnGroupID;
			
			private DataColumn columnTags;
			
			private DataColumn columnSource;
			
			private DataColumn columnAddress;
			
			private DataColumn columnScopeID;
			
			private DataColumn columnGrID;
			
			private DataColumn columnNew;
			
			private DataColumn columnSortIndex;
			
			private DataColumn columnGroup;
			
			private DataColumn columnOverride;
			
			private DataColumn columnBlockID;
			
			private DataColumn columnSortID;
			
			private DataColumn columnUID;
			
			[DebuggerNonUserCode()]
			public LevelDataTableDataTable() {
				this.TableName = "LevelDataTable";
				this.BeginInit();
				this.InitClass();
				this.EndInit();
			}
			
			[DebuggerNonUserCode()]
			internal LevelDataTableDataTable(DataTable table) {
				this.TableName = table.TableName;
				if ((table.CaseSensitive != table.DataSet.CaseSensitive)) {
					this.CaseSensitive = table.CaseSensitive;
				}
				if ((table.Locale.ToString() != table.DataSet.Locale.ToString())) {
					this.Locale = table.Locale;
				}
				if ((table.Namespace != table.DataSet.Namespace)) {
					this.Namespace = table.Namespace;
				}
				this.Prefix = table.Prefix;
				this.MinimumCapacity = table.MinimumCapacity;
			}
			
			[DebuggerNonUserCode()]
			protected LevelDataTableDataTable(SerializationInfo info, StreamingContext context) : 
					base(info, context) {
				this.InitVars();
			}
			
			[DebuggerNonUserCode()]
			public DataColumn IDColumn {
				get {
					return this.columnID;
				}
			}
			
			[DebuggerNonUserCode()]
			public DataColumn NameColumn {
				get {
					return this.columnName;
				}
			}
			
			[DebuggerNonUserCode()]
			public DataColumn FullNameColumn {
				get {
					return this.columnFullName;
				}
			}
			
			[DebuggerNonUserCode()]
			public DataColumn TypeColumn {
				get {
					return this.columnType;
				}
			}
			
			[DebuggerNonUserCode()]
			public DataColumn ExpressionColumn {
				get {
					return this.columnExpression;
				}
			}
			
			[DebuggerNonUserCode()]
			public DataColumn CommentColumn {
				get {
					return this.columnComment;
				}
			}
			
			[DebuggerNonUserCode()]
			public DataColumn GroupIDColumn {
				get {
					return this.columnGroupID;
				}
			}
			
			[DebuggerNonUserCode()]
			public DataColumn TagsColumn {
				get {
					return this.columnTags;
				}
			}
			
			[DebuggerNonUserCode()]
			public DataColumn SourceColumn {
				get {
					return this.columnSource;
				}
			}
			
			[DebuggerNonUserCode()]
			public DataColumn AddressColumn {
				get {
					return this.columnAddress;
				}
			}
			
			[DebuggerNonUserCode()]
			public DataColumn ScopeIDColumn {
				get {
					return this.columnScopeID;
				}
			}
			
			[DebuggerNonUserCode()]
			public DataColumn GrIDColumn {
				get {
					return this.columnGrID;
				}
			}
			
			[DebuggerNonUserCode()]
			public DataColumn NewColumn {
				get {
					return this.columnNew;
				}
			}
			
			[DebuggerNonUserCode()]
			public DataColumn SortIndexColumn {
				get {
					return this.columnSortIndex;
				}
			}
			
			[DebuggerNonUserCode()]
			public DataColumn GroupColumn {
				get {
					return this.columnGroup;
				}
			}
			
			[DebuggerNonUserCode()]
			public DataColumn OverrideColumn {
				get {
					return this.columnOverride;
				}
			}
			
			[DebuggerNonUserCode()]
			public DataColumn BlockIDColumn {
				get {
					return this.columnBlockID;
				}
			}
			
			[DebuggerNonUserCode()]
			public DataColumn SortIDColumn {
				get {
					return this.columnSortID;
				}
			}
			
			[DebuggerNonUserCode()]
			public DataColumn UIDColumn {
				get {
					return this.columnUID;
				}
			}
			
			[DebuggerNonUserCode()]
			[Browsable(false)]
			public int Count {
				get {
					return this.Rows.Count;
				}
			}
			
			[DebuggerNonUserCode()]
			public LevelDataTableRow this[int index] {
				get {
					return ((LevelDataTableRow)(this.Rows[index]));
				}
			}
			
			public event LevelDataTableRowChangeEventHandler LevelDataTableRowChanging;
			
			public event LevelDataTableRowChangeEventHandler LevelDataTableRowChanged;
			
			public event LevelDataTableRowChangeEventHandler LevelDataTableRowDeleting;
			
			public event LevelDataTableRowChangeEventHandler LevelDataTableRowDeleted;
			
			[DebuggerNonUserCode()]
			public void AddLevelDataTableRow(LevelDataTableRow row) {
				this.Rows.Add(row);
			}
			
			[DebuggerNonUserCode()]
			public LevelDataTableRow AddLevelDataTableRow(string Name, string FullName, string Type, string Expression, string Comment, int GroupID, string Tags, string Source, string Address, int ScopeID, int New, int SortIndex, int Group, string Override, int BlockID, int SortID, string UID) {
				LevelDataTableRow rowLevelDataTableRow = ((LevelDataTableRow)(this.NewRow()));
				object[] columnValuesArray = new object[] {
						null,
						Name,
						FullName,
						Type,
						Expression,
						Comment,
						GroupID,
						Tags,
						Source,
						Address,
						ScopeID,
						null,
						New,
						SortIndex,
						Group,
						Override,
						BlockID,
						SortID,
						UID};
				rowLevelDataTableRow.ItemArray = columnValuesArray;
				this.Rows.Add(rowLevelDataTableRow);
				return rowLevelDataTableRow;
			}
			
			[DebuggerNonUserCode()]
			public virtual System.Collections.IEnumerator GetEnumerator() {
				return this.Rows.GetEnumerator();
			}
			
			[DebuggerNonUserCode()]
			public override DataTable Clone() {
				LevelDataTableDataTable cln = ((LevelDataTableDataTable)(base.Clone()));
				cln.InitVars();
				return cln;
			}
			
			[DebuggerNonUserCode()]
			protected override DataTable CreateInstance() {
				return new LevelDataTableDataTable();
			}
			
			[DebuggerNonUserCode()]
			internal void InitVars() {
				this.columnID = base.Columns["ID"];
				this.columnName = base.Columns["Name"];
				this.columnFullName = base.Columns["FullName"];
				this.columnType = base.Columns["Type"];
				this.columnExpression = base.Columns["Expression"];
				this.columnComment = base.Columns["Comment"];
				this.columnGroupID = base.Columns["GroupID"];
				this.columnTags = base.Columns["Tags"];
				this.columnSource = base.Columns["Source"];
				this.columnAddress = base.Columns["Address"];
				this.columnScopeID = base.Columns["ScopeID"];
				this.columnGrID = base.Columns["GrID"];
				this.columnNew = base.Columns["New"];
				this.columnSortIndex = base.Columns["SortIndex"];
				this.columnGroup = base.Columns["Group"];
				this.columnOverride = base.Columns["Override"];
				this.columnBlockID = base.Columns["BlockID"];
				this.columnSortID = base.Columns["SortID"];
				this.columnUID = base.Columns["UID"];
			}
			
			[DebuggerNonUserCode()]
			private void InitClass() {
				this.columnID = new DataColumn("ID", typeof(int), null, System.Data.MappingType.Element);
				base.Columns.Add(this.columnID);
				this.columnName = new DataColumn("Name", typeof(string), null, System.Data.MappingType.Element);
				base.Columns.Add(this.columnName);
				this.columnFullName = new DataColumn("FullName", typeof(string), null, System.Data.MappingType.Element);
				base.Columns.Add(this.columnFullName);
				this.columnType = new DataColumn("Type", typeof(string), null, System.Data.MappingType.Element);
				base.Columns.Add(this.columnType);
				this.columnExpression = new DataColumn("Expression", typeof(string), null, System.Data.MappingType.Element);
				base.Columns.Add(this.columnExpression);
				this.columnComment = new DataColumn("Comment", typeof(string), null, System.Data.MappingType.Element);
				base.Columns.Add(this.columnComment);
				this.columnGroupID = new DataColumn("GroupID", typeof(int), null, System.Data.MappingType.Element);
				base.Columns.Add(this.columnGroupID);
				this.columnTags = new DataColumn("Tags", typeof(string), null, System.Data.MappingType.Element);
				base.Columns.Add(this.columnTags);
				this.columnSource = new DataColumn("Source", typeof(string), null, System.Data.MappingType.Element);
				base.Columns.Add(this.columnSource);
				this.columnAddress = new DataColumn("Address", typeof(string), null, System.Data.MappingType.Element);
				base.Columns.Add(this.columnAddress);
				this.columnScopeID = new DataColumn("ScopeID", typeof(int), null, System.Data.MappingType.Element);
				base.Columns.Add(this.columnScopeID);
				this.columnGrID = new DataColumn("GrID", typeof(int), null, System.Data.MappingType.Element);
				base.Columns.Add(this.columnGrID);
				this.columnNew = new DataColumn("New", typeof(int), null, System.Data.MappingType.Element);
				base.Columns.Add(this.columnNew);
				this.columnSortIndex = new DataColumn("SortIndex", typeof(int), null, System.Data.MappingType.Element);
				base.Columns.Add(this.columnSortIndex);
				this.columnGroup = new DataColumn("Group", typeof(int), null, System.Data.MappingType.Element);
				base.Columns.Add(this.columnGroup);
				this.columnOverride = new DataColumn("Override", typeof(string), null, System.Data.MappingType.Element);
				base.Columns.Add(this.columnOverride);
				this.columnBlockID = new DataColumn("BlockID", typeof(int), null, System.Data.MappingType.Element);
				base.Columns.Add(this.columnBlockID);
				this.columnSortID = new DataColumn("SortID", typeof(int), null, System.Data.MappingType.Element);
				base.Columns.Add(this.columnSortID);
				this.columnUID = new DataColumn("UID", typeof(string), null, System.Data.MappingType.Element);
				base.Columns.Add(this.columnUID);
				this.Constraints.Add(new UniqueConstraint("Constraint1", new DataColumn[] {
								this.columnID}, false));
				this.Constraints.Add(new UniqueConstraint("Constraint2", new DataColumn[] {
								this.columnGrID}, false));
				this.columnID.AutoIncrement = true;
				this.columnID.AutoIncrementSeed = 1000000;
				this.columnID.Unique = true;
				this.columnType.MaxLength = 20;
				this.columnGrID.AutoIncrement = true;
				this.columnGrID.AutoIncrementSeed = 1000000;
				this.columnGrID.Unique = true;
				this.columnNew.DefaultValue = 1;
				this.columnSortIndex.AllowDBNull = false;
				this.columnSortIndex.DefaultValue = 0;
				this.columnGroup.DefaultValue = 0;
				this.columnBlockID.DefaultValue = 0;
				this.columnSortID.DefaultValue = 0;
				this.columnUID.DefaultValue = "\"99\"";
			}
			
			[DebuggerNonUserCode()]
			public LevelDataTableRow NewLevelDataTableRow() {
				return ((LevelDataTableRow)(this.NewRow()));
			}
			
			[DebuggerNonUserCode()]
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
				return new LevelDataTableRow(builder);
			}
			
			[DebuggerNonUserCode()]
			protected override System.Type GetRowType() {
				return typeof(LevelDataTableRow);
			}
			
			[DebuggerNonUserCode()]
			protected override void OnRowChanged(DataRowChangeEventArgs e) {
				base.OnRowChanged(e);
				if ((this.LevelDataTableRowChanged != null)) {
					this.LevelDataTableRowChanged(this, new LevelDataTableRowChangeEvent(((LevelDataTableRow)(e.Row)), e.Action));
				}
			}
			
			[DebuggerNonUserCode()]
			protected override void OnRowChanging(DataRowChangeEventArgs e) {
				base.OnRowChanging(e);
				if ((this.LevelDataTableRowChanging != null)) {
					this.LevelDataTableRowChanging(this, new LevelDataTableRowChangeEvent(((LevelDataTableRow)(e.Row)), e.Action));
				}
			}
			
			[DebuggerNonUserCode()]
			protected override void OnRowDeleted(DataRowChangeEventArgs e) {
				base.OnRowDeleted(e);
				if ((this.LevelDataTableRowDeleted != null)) {
					this.LevelDataTableRowDeleted(this, new LevelDataTableRowChangeEvent(((LevelDataTableRow)(e.Row)), e.Action));
				}
			}
			
			[DebuggerNonUserCode()]
			protected override void OnRowDeleting(DataRowChangeEventArgs e) {
				base.OnRowDeleting(e);
				if ((this.LevelDataTableRowDeleting != null)) {
					this.LevelDataTableRowDeleting(this, new LevelDataTableRowChangeEvent(((LevelDataTableRow)(e.Row)), e.Action));
				}
			}
			
			[DebuggerNonUserCode()]
			public void RemoveLevelDataTableRow(LevelDataTableRow row) {
				this.Rows.Remove(row);
			}
			
			[DebuggerNonUserCode()]
			public static XmlSchemaComplexType GetTypedTableSchema(XmlSchemaSet xs) {
				XmlSchemaComplexType type = new XmlSchemaComplexType();
				XmlSchemaSequence sequence = new XmlSchemaSequence();
				ViewDataSet ds = new ViewDataSet();
				XmlSchemaAny any1 = new XmlSchemaAny();
				any1.Namespace = "http://www.w3.org/2001/XMLSchema";
				any1.MinOccurs = new decimal(0);
				any1.MaxOccurs = decimal.MaxValue;
				any1.ProcessContents = XmlSchemaContentProcessing.Lax;
				sequence.Items.Add(any1);
				XmlSchemaAny any2 = new XmlSchemaAny();
				any2.Namespace = "urn:schemas-microsoft-com:xml-diffgram-v1";
				any2.MinOccurs = new decimal(1);
				any2.ProcessContents = XmlSchemaContentProcessing.Lax;
				sequence.Items.Add(any2);
				XmlSchemaAttribute attribute1 = new XmlSchemaAttribute();
				attribute1.Name = "namespace";
				attribute1.FixedValue = ds.Namespace;
				type.Attributes.Add(attribute1);
				XmlSchemaAttribute attribute2 = new XmlSchemaAttribute();
				attribute2.Name = "tableTypeName";
				attribute2.FixedValue = "LevelDataTableDataTable";
				type.Attributes.Add(attribute2);
				type.Particle = sequence;
				XmlSchema dsSchema = ds.GetSchemaSerializable();
				if (xs.Contains(dsSchema.TargetNamespace)) {
					System.IO.MemoryStream s1 = new System.IO.MemoryStream();
					System.IO.MemoryStream s2 = new System.IO.MemoryStream();
					try {
						XmlSchema schema = null;
						dsSchema.Write(s1);
						for (System.Collections.IEnumerator schemas = xs.Schemas(dsSchema.TargetNamespace).GetEnumerator(); schemas.MoveNext(); ) {
							schema = ((XmlSchema)(schemas.Current));
							s2.SetLength(0);
							schema.Write(s2);
							if ((s1.Length == s2.Length)) {
								s1.Position = 0;
								s2.Position = 0;
								for (; ((s1.Position != s1.Length) 
											&& (s1.ReadByte() == s2.ReadByte())); ) {
									;
								}
								if ((s1.Position == s1.Length)) {
									return type;
								}
							}
						}
					}
					finally {
						if ((s1 != null)) {
							s1.Close();
						}
						if ((s2 != null)) {
							s2.Close();
						}
					}
				}
				xs.Add(dsSchema);
				return type;
			}
		}
		
		/// <summary>
		///Represents strongly named DataRow class.
		///</summary>
		[GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
		public class LevelDataTableRow : DataRow {
			
			private LevelDataTableDataTable tableLevelDataTable;
			
			[DebuggerNonUserCode()]
			internal LevelDataTableRow(DataRowBuilder rb) : 
					base(rb) {
				this.tableLevelDataTable = ((LevelDataTableDataTable)(this.Table));
			}
			
			[DebuggerNonUserCode()]
			public int ID {
				get {
					try {
						return ((int)(this[this.tableLevelDataTable.IDColumn]));
					}
					catch (InvalidCastException e) {
						throw new StrongTypingException("The value for column \'ID\' in table \'LevelDataTable\' is DBNull.", e);
					}
				}
				set {
					this[this.tableLevelDataTable.IDColumn] = value;
				}
			}
			
			[DebuggerNonUserCode()]
			public string Name {
				get {
					if (this.IsNameNull()) {
						return "";
					}
					else {
						return ((string)(this[this.tableLevelDataTable.NameColumn]));
					}
				}
				set {
					this[this.tableLevelDataTable.NameColumn] = value;
				}
			}
			
			[DebuggerNonUserCode()]
			public string FullName {
				get {
					if (this.IsFullNameNull()) {
						return "";
					}
					else {
						return ((string)(this[this.tableLevelDataTable.FullNameColumn]));
					}
				}
				set {
					this[this.tableLevelDataTable.FullNameColumn] = value;
				}
			}
			
			[DebuggerNonUserCode()]
			public string Type {
				get {
					try {
						return ((string)(this[this.tableLevelDataTable.TypeColumn]));
					}
					catch (InvalidCastException e) {
						throw new StrongTypingException("The value for column \'Type\' in table \'LevelDataTable\' is DBNull.", e);
					}
				}
				set {
					this[this.tableLevelDataTable.TypeColumn] = value;
				}
			}
			
			[DebuggerNonUserCode()]
			public string Expression {
				get {
					if (this.IsExpressionNull()) {
						return "";
					}
					else {
						return ((string)(this[this.tableLevelDataTable.ExpressionColumn]));
					}
				}
				set {
					this[this.tableLevelDataTable.ExpressionColumn] = value;
				}
			}
			
			[DebuggerNonUserCode()]
			public string Comment {
				get {
					if (this.IsCommentNull()) {
						return "";
					}
					else {
						return ((string)(this[this.tableLevelDataTable.CommentColumn]));
					}
				}
				set {
					this[this.tableLevelDataTable.CommentColumn] = value;
				}
			}
			
			[DebuggerNonUserCode()]
			public int GroupID {
				get {
					try {
						return ((int)(this[this.tableLevelDataTable.GroupIDColumn]));
					}
					catch (InvalidCastException e) {
						throw new StrongTypingException("The value for column \'GroupID\' in table \'LevelDataTable\' is DBNull.", e);
					}
				}
				set {
					this[this.tableLevelDataTable.GroupIDColumn] = value;
				}
			}
			
			[DebuggerNonUserCode()]
			public string Tags {
				get {
					if (this.IsTagsNull()) {
						return "";
					}
					else {
						return ((string)(this[this.tableLevelDataTable.TagsColumn]));
					}
				}
				set {
					this[this.tableLevelDataTable.TagsColumn] = value;
				}
			}
			
			[DebuggerNonUserCode()]
			public string Source {
				get {
					if (this.IsSourceNull()) {
						return "";
					}
					else {
						return ((string)(this[this.tableLevelDataTable.SourceColumn]));
					}
				}
				set {
					this[this.tableLevelDataTable.SourceColumn] = value;
				}
			}
			
			[DebuggerNonUserCode()]
			public string Address {
				get {
					if (this.IsAddressNull()) {
						return "";
					}
					else {
						return ((string)(this[this.tableLevelDataTable.AddressColumn]));
					}
				}
				set {
					this[this.tableLevelDataTable.AddressColumn] = value;
				}
			}
			
			[DebuggerNonUserCode()]
			public int ScopeID {
				get {
					try {
						return ((int)(this[this.tableLevelDataTable.ScopeIDColumn]));
					}
					catch (InvalidCastException e) {
						throw new StrongTypingException("The value for column \'ScopeID\' in table \'LevelDataTable\' is DBNull.", e);
					}
				}
				set {
					this[this.tableLevelDataTable.ScopeIDColumn] = value;
				}
			}
			
			[DebuggerNonUserCode()]
			public int GrID {
				get {
					try {
						return ((int)(this[this.tableLevelDataTable.GrIDColumn]));
					}
					catch (InvalidCastException e) {
						throw new StrongTypingException("The value for column \'GrID\' in table \'LevelDataTable\' is DBNull.", e);
					}
				}
				set {
					this[this.tableLevelDataTable.GrIDColumn] = value;
				}
			}
			
			[DebuggerNonUserCode()]
			public int New {
				get {
					try {
						return ((int)(this[this.tableLevelDataTable.NewColumn]));
					}
					catch (InvalidCastException e) {
						throw new StrongTypingException("The value for column \'New\' in table \'LevelDataTable\' is DBNull.", e);
					}
				}
				set {
					this[this.tableLevelDataTable.NewColumn] = value;
				}
			}
			
			[DebuggerNonUserCode()]
			public int SortIndex {
				get {
					return ((int)(this[this.tableLevelDataTable.SortIndexColumn]));
				}
				set {
					this[this.tableLevelDataTable.SortIndexColumn] = value;
				}
			}
			
			[DebuggerNonUserCode()]
			public int Group {
				get {
					try {
						return ((int)(this[this.tableLevelDataTable.GroupColumn]));
					}
					catch (InvalidCastException e) {
						throw new StrongTypingException("The value for column \'Group\' in table \'LevelDataTable\' is DBNull.", e);
					}
				}
				set {
					this[this.tableLevelDataTable.GroupColumn] = value;
				}
			}
			
			[DebuggerNonUserCode()]
			public string Override {
				get {
					if (this.IsOverrideNull()) {
						return "";
					}
					else {
						return ((string)(this[this.tableLevelDataTable.OverrideColumn]));
					}
				}
				set {
					this[this.tableLevelDataTable.OverrideColumn] = value;
				}
			}
			
			[DebuggerNonUserCode()]
			public int BlockID {
				get {
					try {
						return ((int)(this[this.tableLevelDataTable.BlockIDColumn]));
					}
					catch (InvalidCastException e) {
						throw new StrongTypingException("The value for column \'BlockID\' in table \'LevelDataTable\' is DBNull.", e);
					}
				}
				set {
					this[this.tableLevelDataTable.BlockIDColumn] = value;
				}
			}
			
			[DebuggerNonUserCode()]
			public int SortID {
				get {
					try {
						return ((int)(this[this.tableLevelDataTable.SortIDColumn]));
					}
					catch (InvalidCastException e) {
						throw new StrongTypingException("The value for column \'SortID\' in table \'LevelDataTable\' is DBNull.", e);
					}
				}
				set {
					this[this.tableLevelDataTable.SortIDColumn] = value;
				}
			}
			
			[DebuggerNonUserCode()]
			public string UID {
				get {
					try {
						return ((string)(this[this.tableLevelDataTable.UIDColumn]));
					}
					catch (InvalidCastException e) {
						throw new StrongTypingException("The value for column \'UID\' in table \'LevelDataTable\' is DBNull.", e);
					}
				}
				set {
					this[this.tableLevelDataTable.UIDColumn] = value;
				}
			}
			
			[DebuggerNonUserCode()]
			public bool IsIDNull() {
				return this.IsNull(this.tableLevelDataTable.IDColumn);
			}
			
			[DebuggerNonUserCode()]
			public void SetIDNull() {
				this[this.tableLevelDataTable.IDColumn] = System.Convert.DBNull;
			}
			
			[DebuggerNonUserCode()]
			public bool IsNameNull() {
				return this.IsNull(this.tableLevelDataTable.NameColumn);
			}
			
			[DebuggerNonUserCode()]
			public void SetNameNull() {
				this[this.tableLevelDataTable.NameColumn] = System.Convert.DBNull;
			}
			
			[DebuggerNonUserCode()]
			public bool IsFullNameNull() {
				return this.IsNull(this.tableLevelDataTable.FullNameColumn);
			}
			
			[DebuggerNonUserCode()]
			public void SetFullNameNull() {
				this[this.tableLevelDataTable.FullNameColumn] = System.Convert.DBNull;
			}
			
			[DebuggerNonUserCode()]
			public bool IsTypeNull() {
				return this.IsNull(this.tableLevelDataTable.TypeColumn);
			}
			
			[DebuggerNonUserCode()]
			public void SetTypeNull() {
				this[this.tableLevelDataTable.TypeColumn] = System.Convert.DBNull;
			}
			
			[DebuggerNonUserCode()]
			public bool IsExpressionNull() {
				return this.IsNull(this.tableLevelDataTable.ExpressionColumn);
			}
			
			[DebuggerNonUserCode()]
			public void SetExpressionNull() {
				this[this.tableLevelDataTable.ExpressionColumn] = System.Convert.DBNull;
			}
			
			[DebuggerNonUserCode()]
			public bool IsCommentNull() {
				return this.IsNull(this.tableLevelDataTable.CommentColumn);
			}
			
			[DebuggerNonUserCode()]
			public void SetCommentNull() {
				this[this.tableLevelDataTable.CommentColumn] = System.Convert.DBNull;
			}
			
			[DebuggerNonUserCode()]
			public bool IsGroupIDNull() {
				return this.IsNull(this.tableLevelDataTable.GroupIDColumn);
			}
			
			[DebuggerNonUserCode()]
			public void SetGroupIDNull() {
				this[this.tableLevelDataTable.GroupIDColumn] = System.Convert.DBNull;
			}
			
			[DebuggerNonUserCode()]
			public bool IsTagsNull() {
				return this.IsNull(this.tableLevelDataTable.TagsColumn);
			}
			
			[DebuggerNonUserCode()]
			public void SetTagsNull() {
				this[this.tableLevelDataTable.TagsColumn] = System.Convert.DBNull;
			}
			
			[DebuggerNonUserCode()]
			public bool IsSourceNull() {
				return this.IsNull(this.tableLevelDataTable.SourceColumn);
			}
			
			[DebuggerNonUserCode()]
			public void SetSourceNull() {
				this[this.tableLevelDataTable.SourceColumn] = System.Convert.DBNull;
			}
			
			[DebuggerNonUserCode()]
			public bool IsAddressNull() {
				return this.IsNull(this.tableLevelDataTable.AddressColumn);
			}
			
			[DebuggerNonUserCode()]
			public void SetAddressNull() {
				this[this.tableLevelDataTable.AddressColumn] = System.Convert.DBNull;
			}
			
			[DebuggerNonUserCode()]
			public bool IsScopeIDNull() {
				return this.IsNull(this.tableLevelDataTable.ScopeIDColumn);
			}
			
			[DebuggerNonUserCode()]
			public void SetScopeIDNull() {
				this[this.tableLevelDataTable.ScopeIDColumn] = System.Convert.DBNull;
			}
			
			[DebuggerNonUserCode()]
			public bool IsGrIDNull() {
				return this.IsNull(this.tableLevelDataTable.GrIDColumn);
			}
			
			[DebuggerNonUserCode()]
			public void SetGrIDNull() {
				this[this.tableLevelDataTable.GrIDColumn] = System.Convert.DBNull;
			}
			
			[DebuggerNonUserCode()]
			public bool IsNewNull() {
				return this.IsNull(this.tableLevelDataTable.NewColumn);
			}
			
			[DebuggerNonUserCode()]
			public void SetNewNull() {
				this[this.tableLevelDataTable.NewColumn] = System.Convert.DBNull;
			}
			
			[DebuggerNonUserCode()]
			public bool IsGroupNull() {
				return this.IsNull(this.tableLevelDataTable.GroupColumn);
			}
			
			[DebuggerNonUserCode()]
			public void SetGroupNull() {
				this[this.tableLevelDataTable.GroupColumn] = System.Convert.DBNull;
			}
			
			[DebuggerNonUserCode()]
			public bool IsOverrideNull() {
				return this.IsNull(this.tableLevelDataTable.OverrideColumn);
			}
			
			[DebuggerNonUserCode()]
			public void SetOverrideNull() {
				this[this.tableLevelDataTable.OverrideColumn] = System.Convert.DBNull;
			}
			
			[DebuggerNonUserCode()]
			public bool IsBlockIDNull() {
				return this.IsNull(this.tableLevelDataTable.BlockIDColumn);
			}
			
			[DebuggerNonUserCode()]
			public void SetBlockIDNull() {
				this[this.tableLevelDataTable.BlockIDColumn] = System.Convert.DBNull;
			}
			
			[DebuggerNonUserCode()]
			public bool IsSortIDNull() {
				return this.IsNull(this.tableLevelDataTable.SortIDColumn);
			}
			
			[DebuggerNonUserCode()]
			public void SetSortIDNull() {
				this[this.tableLevelDataTable.SortIDColumn] = System.Convert.DBNull;
			}
			
			[DebuggerNonUserCode()]
			public bool IsUIDNull() {
				return this.IsNull(this.tableLevelDataTable.UIDColumn);
			}
			
			[DebuggerNonUserCode()]
			public void SetUIDNull() {
				this[this.tableLevelDataTable.UIDColumn] = System.Convert.DBNull;
			}
		}
		
		/// <summary>
		///Row event argument class
		///</summary>
		[GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
		public class LevelDataTableRowChangeEvent : EventArgs {
			
			private LevelDataTableRow eventRow;
			
			private DataRowAction eventAction;
			
			[DebuggerNonUserCode()]
			public LevelDataTableRowChangeEvent(LevelDataTableRow row, DataRowAction action) {
				this.eventRow = row;
				this.eventAction = action;
			}
			
			[DebuggerNonUserCode()]
			public LevelDataTableRow Row {
				get {
					return this.eventRow;
				}
			}
			
			[DebuggerNonUserCode()]
			public DataRowAction Action {
				get {
					return this.eventAction;
				}
			}
		}
    }
}
