/*
 * Gives typed access to the rows of a symbol dataset. Each row class wraps DataRow columns in
 * typed properties, null tests and null setters, and can move to related rows through named
 * relations. Each row keeps its owning typed table from construction and reads every column
 * through that table's column objects. The nested table class builds an XML schema type for its
 * table that points at the whole dataset schema, and adds that schema to the caller's set only
 * when no matching copy is already there. Null columns are read in three ways: many text columns
 * return an empty string, most other columns turn a failed cast into StrongTypingException, and a
 * few columns cast directly.
 */
namespace ElveRo.PG5.SymbolDB
{
  public partial class Symbols : global::System.Data.DataSet
  {
    
    public partial class BlockTableDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable
    {
    
      /// <summary>
      /// Builds the schema type that stands for this table in XML serialization. The type holds no
      /// column definitions of its own: it allows any XML Schema content plus one diffgram element,
      /// and it names the dataset namespace and the table type. As a side effect, the dataset
      /// schema is registered in xs unless an equal copy is already found there, so calling this
      /// for several tables that share one set registers the dataset schema only once.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public static global::System.Xml.Schema.XmlSchemaComplexType GetTypedTableSchema(global::System.Xml.Schema.XmlSchemaSet xs)
      {
          // The complex type and its sequence are filled below and returned from both exits, so
          // callers get the same shape whether or not the schema set changed.
          global::System.Xml.Schema.XmlSchemaComplexType type = new global::System.Xml.Schema.XmlSchemaComplexType();
          global::System.Xml.Schema.XmlSchemaSequence sequence = new global::System.Xml.Schema.XmlSchemaSequence();
          // A new dataset instance is used only to read its Namespace and its serializable schema.
          // No data from any existing dataset flows into the result.
          Symbols ds = new Symbols();
          // The first wildcard accepts zero or more elements from the XML Schema namespace.
          // MaxOccurs set to decimal.MaxValue is how XmlSchemaAny expresses "unbounded", and Lax
          // processing validates those elements only where a declaration is available.
          global::System.Xml.Schema.XmlSchemaAny any1 = new global::System.Xml.Schema.XmlSchemaAny();
          any1.Namespace = "http://www.w3.org/2001/XMLSchema";
          any1.MinOccurs = new decimal(0);
          any1.MaxOccurs = decimal.MaxValue;
          any1.ProcessContents = global::System.Xml.Schema.XmlSchemaContentProcessing.Lax;
          sequence.Items.Add(any1);
          // The second wildcard requires at least one diffgram element. MaxOccurs is left at its
          // XmlSchemaAny default of one, so exactly one diffgram element is expected after the
          // schema elements.
          global::System.Xml.Schema.XmlSchemaAny any2 = new global::System.Xml.Schema.XmlSchemaAny();
          any2.Namespace = "urn:schemas-microsoft-com:xml-diffgram-v1";
          any2.MinOccurs = new decimal(1);
          any2.ProcessContents = global::System.Xml.Schema.XmlSchemaContentProcessing.Lax;
          sequence.Items.Add(any2);
          // The fixed "namespace" attribute ties the type to the dataset's namespace, so a reader
          // can find the matching dataset schema in the set.
          global::System.Xml.Schema.XmlSchemaAttribute attribute1 = new global::System.Xml.Schema.XmlSchemaAttribute();
          attribute1.Name = "namespace";
          attribute1.FixedValue = ds.Namespace;
          type.Attributes.Add(attribute1);
          // The fixed "tableTypeName" attribute records the table type name as a literal string.
          // If the class is renamed, this text does not change with it.
          global::System.Xml.Schema.XmlSchemaAttribute attribute2 = new global::System.Xml.Schema.XmlSchemaAttribute();
          attribute2.Name = "tableTypeName";
          attribute2.FixedValue = "BlockTableDataTable";
          type.Attributes.Add(attribute2);
          type.Particle = sequence;
          // The dataset schema is only serialized and compared here. It is added to xs after the
          // check, and only when the check finds no match.
          global::System.Xml.Schema.XmlSchema dsSchema = ds.GetSchemaSerializable();
          // When xs has no schema for this target namespace, nothing can match, so the comparison
          // is skipped and the schema is added straight away.
          if (xs.Contains(dsSchema.TargetNamespace))
          {
              // Both schemas are written to memory streams and compared as bytes, because
              // XmlSchema objects do not offer a value comparison. s1 holds the dataset schema and
              // s2 is reused for each candidate.
              global::System.IO.MemoryStream s1 = new global::System.IO.MemoryStream();
              global::System.IO.MemoryStream s2 = new global::System.IO.MemoryStream();
              try
              {
                  global::System.Xml.Schema.XmlSchema schema = null;
                  // The dataset schema is written once before the loop. Each candidate from the
                  // same namespace is then written into s2 and compared against it.
                  dsSchema.Write(s1);
                  for (global::System.Collections.IEnumerator schemas = xs.Schemas(dsSchema.TargetNamespace).GetEnumerator(); schemas.MoveNext(); )
                  {
                      schema = ((global::System.Xml.Schema.XmlSchema)(schemas.Current));
                      // Truncating s2 clears the previous candidate's bytes. Without it a later,
                      // shorter schema would be compared with leftover data.
                      s2.SetLength(0);
                      schema.Write(s2);
                      // Streams of different lengths are skipped without reading any bytes. For
                      // example, a 10-byte s1 and a 12-byte s2 are never scanned.
                      if ((s1.Length == s2.Length))
                      {
                          s1.Position = 0;
                          s2.Position = 0;
                          // Both streams advance one byte at a time while their bytes agree. The
                          // loop stops when s1 reaches its end or when a byte pair differs, and
                          // the empty body is deliberate because all the work happens in the
                          // condition.
                          for (; ((s1.Position != s1.Length) 
                                      && (s1.ReadByte() == s2.ReadByte())); )
                          {
                              ;
                          }
                          // Reaching the end of s1 counts as finding the schema already present.
                          // The method then returns the type without adding a duplicate, and the
                          // finally block still runs.
                          if ((s1.Position == s1.Length))
                          {
                              return type;
                          }
                      }
                  }
              }
              finally
              {
                  // Both streams are closed on every path, including the early return and any
                  // exception thrown while writing a schema.
                  if ((s1 != null))
                  {
                      s1.Close();
                  }
                  if ((s2 != null))
                  {
                      s2.Close();
                  }
              }
          }
          // This line is reached when the namespace is absent, or when every candidate differed in
          // length or content. In the second case a further schema with the same target namespace
          // is added to xs.
          xs.Add(dsSchema);
          return type;
      }
    }
    
    /// <summary>
    /// Typed row for the symbol table. It can only be built through a DataRowBuilder, so instances
    /// come from the table's own row creation and not from outside code.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
    public class SymbolTableRow : global::System.Data.DataRow
    {
      
      /// <summary>
      /// The owning table, cast once in the constructor. Every accessor reads its column object
      /// from this field instead of looking the column up by name.
      /// </summary>
      private SymbolTableDataTable tableSymbolTable;
      
      /// <summary>
      /// The cast of Table to SymbolTableDataTable assumes the builder belongs to that table. If
      /// the builder came from a different table, the cast would fail here.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal SymbolTableRow(global::System.Data.DataRowBuilder rb) : 
              base(rb)
      {
          this.tableSymbolTable = ((SymbolTableDataTable)(this.Table));
      }
      
      /// <summary>
      /// A bare unboxing cast. A DBNull value makes it throw InvalidCastException directly, with no
      /// StrongTypingException wrapper.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public int ID
      {
          get
          {
              return ((int)(this[this.tableSymbolTable.IDColumn]));
          }
          set
          {
              this[this.tableSymbolTable.IDColumn] = value;
          }
      }

      /// <summary>
      /// Returns an empty string when the column is DBNull, so reading it cannot tell a null name
      /// from an empty one; use IsNameNull for that. The setter stores whatever string it is given.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public string Name
      {
          get
          {
              if (this.IsNameNull())
              {
                  return string.Empty;
              }
              return ((string)(this[this.tableSymbolTable.NameColumn]));
          }
          set
          {
              this[this.tableSymbolTable.NameColumn] = value;
          }
      }
      
      /// <summary>
      /// Same null handling as Name: DBNull reads as an empty string, and IsFullNameNull tells the
      /// two cases apart.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public string FullName
      {
          get
          {
              if (this.IsFullNameNull())
              {
                  return string.Empty;
              }
              return ((string)(this[this.tableSymbolTable.FullNameColumn]));
          }
          set
          {
              this[this.tableSymbolTable.FullNameColumn] = value;
          }
      }
      
      /// <summary>
      /// Any InvalidCastException from the unboxing cast, whether caused by DBNull or by a stored
      /// value of another type, is rethrown as StrongTypingException with the original as inner
      /// exception. Check IsGroupIDNull before reading to avoid the throw.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public int GroupID
      {
          get
          {
              try
              {
                  return ((int)(this[this.tableSymbolTable.GroupIDColumn]));
              }
              catch (global::System.InvalidCastException e)
              {
                  throw new global::System.Data.StrongTypingException("The value for column \'GroupID\' in table \'SymbolTable\' is DBNull.", e);
              }
          }
          set
          {
              this[this.tableSymbolTable.GroupIDColumn] = value;
          }
      }
      
      /// <summary>
      /// DBNull reads as an empty string. A caller that evaluates the text must check
      /// IsExpressionNull to tell an unset expression from an empty one.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public string Expression
      {
          get
          {
              if (this.IsExpressionNull())
              {
                  return string.Empty;
              }
              return ((string)(this[this.tableSymbolTable.ExpressionColumn]));
          }
          set
          {
              this[this.tableSymbolTable.ExpressionColumn] = value;
          }
      }
      
      /// <summary>
      /// Reading a null Address throws StrongTypingException instead of returning a default value
      /// such as 0; IsAddressNull is the non-throwing test.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public int Address
      {
          get
          {
              try
              {
                  return ((int)(this[this.tableSymbolTable.AddressColumn]));
              }
              catch (global::System.InvalidCastException e)
              {
                  throw new global::System.Data.StrongTypingException("The value for column \'Address\' in table \'SymbolTable\' is DBNull.", e);
              }
          }
          set
          {
              this[this.tableSymbolTable.AddressColumn] = value;
          }
      }
      
      /// <summary>
      /// Size is held as text, not as a number. DBNull reads as an empty string, so any numeric
      /// parsing by a caller must handle "".
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public string Size
      {
          get
          {
              if (this.IsSizeNull())
              {
                  return string.Empty;
              }
              return ((string)(this[this.tableSymbolTable.SizeColumn]));
          }
          set
          {
              this[this.tableSymbolTable.SizeColumn] = value;
          }
      }
      
      /// <summary>
      /// DBNull reads as an empty string, unlike StartupValue, which throws on DBNull.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public string InitValue
      {
          get
          {
              if (this.IsInitValueNull())
              {
                  return string.Empty;
              }
              return ((string)(this[this.tableSymbolTable.InitValueColumn]));
          }
          set
          {
              this[this.tableSymbolTable.InitValueColumn] = value;
          }
      }
      
      /// <summary>
      /// Although this is a text column, it follows the throwing pattern, not the empty-string
      /// pattern used by Name or InitValue. Reading it while null raises StrongTypingException.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public string StartupValue
      {
          get
          {
              try
              {
                  return ((string)(this[this.tableSymbolTable.StartupValueColumn]));
              }
              catch (global::System.InvalidCastException e)
              {
                  throw new global::System.Data.StrongTypingException("The value for column \'StartupValue\' in table \'SymbolTable\' is DBNull.", e);
              }
          }
          set
          {
              this[this.tableSymbolTable.StartupValueColumn] = value;
          }
      }
      
      /// <summary>
      /// DBNull reads as an empty string. Any splitting of the text into separate tags happens
      /// outside this class.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public string Tags
      {
          get
          {
              if (this.IsTagsNull())
              {
                  return string.Empty;
              }
              return ((string)(this[this.tableSymbolTable.TagsColumn]));
          }
          set
          {
              this[this.tableSymbolTable.TagsColumn] = value;
          }
      }
      
      /// <summary>
      /// Like ID and SortIndex, this is a bare cast with no null test; DBNull surfaces as
      /// InvalidCastException.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public int ScopeID
      {
          get
          {
              return ((int)(this[this.tableSymbolTable.ScopeIDColumn]));
          }
          set
          {
              this[this.tableSymbolTable.ScopeIDColumn] = value;
          }
      }
      
      /// <summary>
      /// DBNull reads as an empty string; SetCommentNull stores a real DBNull.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public string Comment
      {
          get
          {
              if (this.IsCommentNull())
              {
                  return string.Empty;
              }
              return ((string)(this[this.tableSymbolTable.CommentColumn]));
          }
          set
          {
              this[this.tableSymbolTable.CommentColumn] = value;
          }
      }
      
      /// <summary>
      /// Throws StrongTypingException when null. The BlockTableRow property reaches a related row
      /// through a relation, while this property returns only the stored integer.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public int BlockID
      {
          get
          {
              try
              {
                  return ((int)(this[this.tableSymbolTable.BlockIDColumn]));
              }
              catch (global::System.InvalidCastException e)
              {
                  throw new global::System.Data.StrongTypingException("The value for column \'BlockID\' in table \'SymbolTable\' is DBNull.", e);
              }
          }
          set
          {
              this[this.tableSymbolTable.BlockIDColumn] = value;
          }
      }
      
      /// <summary>
      /// A text column that throws on DBNull instead of returning an empty string.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public string Override
      {
          get
          {
              try
              {
                  return ((string)(this[this.tableSymbolTable.OverrideColumn]));
              }
              catch (global::System.InvalidCastException e)
              {
                  throw new global::System.Data.StrongTypingException("The value for column \'Override\' in table \'SymbolTable\' is DBNull.", e);
              }
          }
          set
          {
              this[this.tableSymbolTable.OverrideColumn] = value;
          }
      }
      
      /// <summary>
      /// Stored as an int here. In TagTableRow the column of the same name is a bool, so the two
      /// cannot be assigned to each other without conversion.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public int ReadOnly
      {
          get
          {
              try
              {
                  return ((int)(this[this.tableSymbolTable.ReadOnlyColumn]));
              }
              catch (global::System.InvalidCastException e)
              {
                  throw new global::System.Data.StrongTypingException("The value for column \'ReadOnly\' in table \'SymbolTable\' is DBNull.", e);
              }
          }
          set
          {
              this[this.tableSymbolTable.ReadOnlyColumn] = value;
          }
      }
      
      /// <summary>
      /// A bare cast with no null test or null setter here; callers should keep a value in this
      /// column before reading it.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public int SortIndex
      {
          get
          {
              return ((int)(this[this.tableSymbolTable.SortIndexColumn]));
          }
          set
          {
              this[this.tableSymbolTable.SortIndexColumn] = value;
          }
      }
      
      /// <summary>
      /// An integer flag read with the throwing pattern. Marking a symbol deleted through this
      /// column does not remove the DataRow from the table.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public int Deleted
      {
          get
          {
              try
              {
                  return ((int)(this[this.tableSymbolTable.DeletedColumn]));
              }
              catch (global::System.InvalidCastException e)
              {
                  throw new global::System.Data.StrongTypingException("The value for column \'Deleted\' in table \'SymbolTable\' is DBNull.", e);
              }
          }
          set
          {
              this[this.tableSymbolTable.DeletedColumn] = value;
          }
      }
      
      /// <summary>
      /// DBNull reads as an empty string.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public string Type
      {
          get
          {
              if (this.IsTypeNull())
              {
                  return string.Empty;
              }
              return ((string)(this[this.tableSymbolTable.TypeColumn]));
          }
          set
          {
              this[this.tableSymbolTable.TypeColumn] = value;
          }
      }
      
      /// <summary>
      /// An integer that throws StrongTypingException when null; IsTextFormatNull is the
      /// non-throwing test.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public int TextFormat
      {
          get
          {
              try
              {
                  return ((int)(this[this.tableSymbolTable.TextFormatColumn]));
              }
              catch (global::System.InvalidCastException e)
              {
                  throw new global::System.Data.StrongTypingException("The value for column \'TextFormat\' in table \'SymbolTable\' is DBNull.", e);
              }
          }
          set
          {
              this[this.tableSymbolTable.TextFormatColumn] = value;
          }
      }
      
      /// <summary>
      /// An integer flag that throws when null.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public int Hidden
      {
          get
          {
              try
              {
                  return ((int)(this[this.tableSymbolTable.HiddenColumn]));
              }
              catch (global::System.InvalidCastException e)
              {
                  throw new global::System.Data.StrongTypingException("The value for column \'Hidden\' in table \'SymbolTable\' is DBNull.", e);
              }
          }
          set
          {
              this[this.tableSymbolTable.HiddenColumn] = value;
          }
      }
      
      /// <summary>
      /// An integer flag that throws when null. Its null test is named IsIsBlockNull because the
      /// "Is" prefix is added to the property name.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public int IsBlock
      {
          get
          {
              try
              {
                  return ((int)(this[this.tableSymbolTable.IsBlockColumn]));
              }
              catch (global::System.InvalidCastException e)
              {
                  throw new global::System.Data.StrongTypingException("The value for column \'IsBlock\' in table \'SymbolTable\' is DBNull.", e);
              }
          }
          set
          {
              this[this.tableSymbolTable.IsBlockColumn] = value;
          }
      }
      
      /// <summary>
      /// DBNull reads as an empty string.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public string Source
      {
          get
          {
              if (this.IsSourceNull())
              {
                  return string.Empty;
              }
              return ((string)(this[this.tableSymbolTable.SourceColumn]));
          }
          set
          {
              this[this.tableSymbolTable.SourceColumn] = value;
          }
      }
      
      /// <summary>
      /// Throws StrongTypingException when null, like Address.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public int LastAddress
      {
          get
          {
              try
              {
                  return ((int)(this[this.tableSymbolTable.LastAddressColumn]));
              }
              catch (global::System.InvalidCastException e)
              {
                  throw new global::System.Data.StrongTypingException("The value for column \'LastAddress\' in table \'SymbolTable\' is DBNull.", e);
              }
          }
          set
          {
              this[this.tableSymbolTable.LastAddressColumn] = value;
          }
      }
      
      /// <summary>
      /// An integer flag that throws when null.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public int BlockEdited
      {
          get
          {
              try
              {
                  return ((int)(this[this.tableSymbolTable.BlockEditedColumn]));
              }
              catch (global::System.InvalidCastException e)
              {
                  throw new global::System.Data.StrongTypingException("The value for column \'BlockEdited\' in table \'SymbolTable\' is DBNull.", e);
              }
          }
          set
          {
              this[this.tableSymbolTable.BlockEditedColumn] = value;
          }
      }
      
      /// <summary>
      /// Throws when null. It is a separate column from SortIndex, which has no null handling, and
      /// from SortValue, which is text.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public int SortID
      {
          get
          {
              try
              {
                  return ((int)(this[this.tableSymbolTable.SortIDColumn]));
              }
              catch (global::System.InvalidCastException e)
              {
                  throw new global::System.Data.StrongTypingException("The value for column \'SortID\' in table \'SymbolTable\' is DBNull.", e);
              }
          }
          set
          {
              this[this.tableSymbolTable.SortIDColumn] = value;
          }
      }
      
      /// <summary>
      /// A text column read with the throwing pattern, so a row with no UID raises
      /// StrongTypingException when read.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public string UID
      {
          get
          {
              try
              {
                  return ((string)(this[this.tableSymbolTable.UIDColumn]));
              }
              catch (global::System.InvalidCastException e)
              {
                  throw new global::System.Data.StrongTypingException("The value for column \'UID\' in table \'SymbolTable\' is DBNull.", e);
              }
          }
          set
          {
              this[this.tableSymbolTable.UIDColumn] = value;
          }
      }

      /// <summary>
      /// DBNull reads as an empty string.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public string Attributes
      {
          get
          {
              if (this.IsAttributesNull())
              {
                  return string.Empty;
              }
              return ((string)(this[this.tableSymbolTable.AttributesColumn]));
          }
          set
          {
              this[this.tableSymbolTable.AttributesColumn] = value;
          }
      }
      
      /// <summary>
      /// DBNull reads as an empty string.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public string OriginalName
      {
          get
          {
              if (this.IsOriginalNameNull())
              {
                  return string.Empty;
              }
              return ((string)(this[this.tableSymbolTable.OriginalNameColumn]));
          }
          set
          {
              this[this.tableSymbolTable.OriginalNameColumn] = value;
          }
      }
      
      /// <summary>
      /// An integer flag that throws when null.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public int UseLocalDecl
      {
          get
          {
              try
              {
                  return ((int)(this[this.tableSymbolTable.UseLocalDeclColumn]));
              }
              catch (global::System.InvalidCastException e)
              {
                  throw new global::System.Data.StrongTypingException("The value for column \'UseLocalDecl\' in table \'SymbolTable\' is DBNull.", e);
              }
          }
          set
          {
              this[this.tableSymbolTable.UseLocalDeclColumn] = value;
          }
      }
      
      /// <summary>
      /// DBNull reads as an empty string.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public string PreviousName
      {
          get
          {
              if (this.IsPreviousNameNull())
              {
                  return string.Empty;
              }
              return ((string)(this[this.tableSymbolTable.PreviousNameColumn]));
          }
          set
          {
              this[this.tableSymbolTable.PreviousNameColumn] = value;
          }
      }
      
      /// <summary>
      /// A text column that throws when null, unlike most text columns in this row.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public string SortValue
      {
          get
          {
              try
              {
                  return ((string)(this[this.tableSymbolTable.SortValueColumn]));
              }
              catch (global::System.InvalidCastException e)
              {
                  throw new global::System.Data.StrongTypingException("The value for column \'SortValue\' in table \'SymbolTable\' is DBNull.", e);
              }
          }
          set
          {
              this[this.tableSymbolTable.SortValueColumn] = value;
          }
      }
      
      /// <summary>
      /// The unboxing cast needs the stored object to be a boxed short. A value of any other boxed
      /// type also raises InvalidCastException and is reported with the same DBNull message.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public short NewSym
      {
          get
          {
              try
              {
                  return ((short)(this[this.tableSymbolTable.NewSymColumn]));
              }
              catch (global::System.InvalidCastException e)
              {
                  throw new global::System.Data.StrongTypingException("The value for column \'NewSym\' in table \'SymbolTable\' is DBNull.", e);
              }
          }
          set
          {
              this[this.tableSymbolTable.NewSymColumn] = value;
          }
      }
      
      /// <summary>
      /// Goes through the "OwnerGroup" parent relation. GetParentRow returns the matching group
      /// row, or null when the row's key matches no parent. The setter copies the parent's key into
      /// this row's foreign key columns.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public GroupTableRow GroupTableRow
      {
          get
          {
              return ((GroupTableRow)(this.GetParentRow(this.Table.ParentRelations["OwnerGroup"])));
          }
          set
          {
              this.SetParentRow(value, this.Table.ParentRelations["OwnerGroup"]);
          }
      }
      
      /// <summary>
      /// Goes through the "SymbolTable_BlockTable" relation, in which this table is the child. The
      /// cast assumes the parent table produces BlockTableRow instances.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public BlockTableRow BlockTableRow
      {
          get
          {
              return ((BlockTableRow)(this.GetParentRow(this.Table.ParentRelations["SymbolTable_BlockTable"])));
          }
          set
          {
              this.SetParentRow(value, this.Table.ParentRelations["SymbolTable_BlockTable"]);
          }
      }
      
      /// <summary>
      /// IsNull is true only for DBNull. This is the only way to tell a null Name from a stored
      /// empty string, since the getter returns "" for both.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public bool IsNameNull()
      {
          return this.IsNull(this.tableSymbolTable.NameColumn);
      }
      
      /// <summary>
      /// Stores Convert.DBNull, which is what IsNameNull tests for. Assigning "" through the
      /// property would not make the column null.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public void SetNameNull()
      {
          this[this.tableSymbolTable.NameColumn] = global::System.Convert.DBNull;
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public bool IsFullNameNull()
      {
          return this.IsNull(this.tableSymbolTable.FullNameColumn);
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public void SetFullNameNull()
      {
          this[this.tableSymbolTable.FullNameColumn] = global::System.Convert.DBNull;
      }
      
      /// <summary>
      /// Call this before reading GroupID to avoid the StrongTypingException thrown for a null
      /// value.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public bool IsGroupIDNull()
      {
          return this.IsNull(this.tableSymbolTable.GroupIDColumn);
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public void SetGroupIDNull()
      {
          this[this.tableSymbolTable.GroupIDColumn] = global::System.Convert.DBNull;
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public bool IsExpressionNull()
      {
          return this.IsNull(this.tableSymbolTable.ExpressionColumn);
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public void SetExpressionNull()
      {
          this[this.tableSymbolTable.ExpressionColumn] = global::System.Convert.DBNull;
      }
      
      /// <summary>
      /// The non-throwing test to use before reading Address.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public bool IsAddressNull()
      {
          return this.IsNull(this.tableSymbolTable.AddressColumn);
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public void SetAddressNull()
      {
          this[this.tableSymbolTable.AddressColumn] = global::System.Convert.DBNull;
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public bool IsSizeNull()
      {
          return this.IsNull(this.tableSymbolTable.SizeColumn);
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public void SetSizeNull()
      {
          this[this.tableSymbolTable.SizeColumn] = global::System.Convert.DBNull;
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public bool IsInitValueNull()
      {
          return this.IsNull(this.tableSymbolTable.InitValueColumn);
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public void SetInitValueNull()
      {
          this[this.tableSymbolTable.InitValueColumn] = global::System.Convert.DBNull;
      }
      
      /// <summary>
      /// StartupValue has no empty-string fallback, so this test is needed before reading it.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public bool IsStartupValueNull()
      {
          return this.IsNull(this.tableSymbolTable.StartupValueColumn);
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public void SetStartupValueNull()
      {
          this[this.tableSymbolTable.StartupValueColumn] = global::System.Convert.DBNull;
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public bool IsTagsNull()
      {
          return this.IsNull(this.tableSymbolTable.TagsColumn);
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public void SetTagsNull()
      {
          this[this.tableSymbolTable.TagsColumn] = global::System.Convert.DBNull;
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public bool IsCommentNull()
      {
          return this.IsNull(this.tableSymbolTable.CommentColumn);
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public void SetCommentNull()
      {
          this[this.tableSymbolTable.CommentColumn] = global::System.Convert.DBNull;
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public bool IsBlockIDNull()
      {
          return this.IsNull(this.tableSymbolTable.BlockIDColumn);
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public void SetBlockIDNull()
      {
          this[this.tableSymbolTable.BlockIDColumn] = global::System.Convert.DBNull;
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public bool IsOverrideNull()
      {
          return this.IsNull(this.tableSymbolTable.OverrideColumn);
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public void SetOverrideNull()
      {
          this[this.tableSymbolTable.OverrideColumn] = global::System.Convert.DBNull;
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public bool IsReadOnlyNull()
      {
          return this.IsNull(this.tableSymbolTable.ReadOnlyColumn);
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public void SetReadOnlyNull()
      {
          this[this.tableSymbolTable.ReadOnlyColumn] = global::System.Convert.DBNull;
      }

      /// <summary>
      /// Call before reading Deleted to avoid its StrongTypingException.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public bool IsDeletedNull()
      {
          return this.IsNull(this.tableSymbolTable.DeletedColumn);
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public void SetDeletedNull()
      {
          this[this.tableSymbolTable.DeletedColumn] = global::System.Convert.DBNull;
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public bool IsTypeNull()
      {
          return this.IsNull(this.tableSymbolTable.TypeColumn);
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public void SetTypeNull()
      {
          this[this.tableSymbolTable.TypeColumn] = global::System.Convert.DBNull;
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public bool IsTextFormatNull()
      {
          return this.IsNull(this.tableSymbolTable.TextFormatColumn);
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public void SetTextFormatNull()
      {
          this[this.tableSymbolTable.TextFormatColumn] = global::System.Convert.DBNull;
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public bool IsHiddenNull()
      {
          return this.IsNull(this.tableSymbolTable.HiddenColumn);
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public void SetHiddenNull()
      {
          this[this.tableSymbolTable.HiddenColumn] = global::System.Convert.DBNull;
      }
      
      /// <summary>
      /// The doubled "Is" comes from putting the null-test prefix before the column name IsBlock.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public bool IsIsBlockNull()
      {
          return this.IsNull(this.tableSymbolTable.IsBlockColumn);
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public void SetIsBlockNull()
      {
          this[this.tableSymbolTable.IsBlockColumn] = global::System.Convert.DBNull;
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public bool IsSourceNull()
      {
          return this.IsNull(this.tableSymbolTable.SourceColumn);
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public void SetSourceNull()
      {
          this[this.tableSymbolTable.SourceColumn] = global::System.Convert.DBNull;
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public bool IsLastAddressNull()
      {
          return this.IsNull(this.tableSymbolTable.LastAddressColumn);
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public void SetLastAddressNull()
      {
          this[this.tableSymbolTable.LastAddressColumn] = global::System.Convert.DBNull;
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public bool IsBlockEditedNull()
      {
          return this.IsNull(this.tableSymbolTable.BlockEditedColumn);
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public void SetBlockEditedNull()
      {
          this[this.tableSymbolTable.BlockEditedColumn] = global::System.Convert.DBNull;
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public bool IsSortIDNull()
      {
          return this.IsNull(this.tableSymbolTable.SortIDColumn);
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public void SetSortIDNull()
      {
          this[this.tableSymbolTable.SortIDColumn] = global::System.Convert.DBNull;
      }
      
      /// <summary>
      /// UID throws when null, so test with this before reading it.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public bool IsUIDNull()
      {
          return this.IsNull(this.tableSymbolTable.UIDColumn);
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public void SetUIDNull()
      {
          this[this.tableSymbolTable.UIDColumn] = global::System.Convert.DBNull;
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public bool IsAttributesNull()
      {
          return this.IsNull(this.tableSymbolTable.AttributesColumn);
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public void SetAttributesNull()
      {
          this[this.tableSymbolTable.AttributesColumn] = global::System.Convert.DBNull;
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public bool IsOriginalNameNull()
      {
          return this.IsNull(this.tableSymbolTable.OriginalNameColumn);
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public void SetOriginalNameNull()
      {
          this[this.tableSymbolTable.OriginalNameColumn] = global::System.Convert.DBNull;
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public bool IsUseLocalDeclNull()
      {
          return this.IsNull(this.tableSymbolTable.UseLocalDeclColumn);
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public void SetUseLocalDeclNull()
      {
          this[this.tableSymbolTable.UseLocalDeclColumn] = global::System.Convert.DBNull;
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public bool IsPreviousNameNull()
      {
          return this.IsNull(this.tableSymbolTable.PreviousNameColumn);
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public void SetPreviousNameNull()
      {
          this[this.tableSymbolTable.PreviousNameColumn] = global::System.Convert.DBNull;
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public bool IsSortValueNull()
      {
          return this.IsNull(this.tableSymbolTable.SortValueColumn);
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public void SetSortValueNull()
      {
          this[this.tableSymbolTable.SortValueColumn] = global::System.Convert.DBNull;
      }
      
      /// <summary>
      /// Only a DBNull value makes this true. A non-short value still fails the NewSym getter even
      /// when this returns false.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public bool IsNewSymNull()
      {
          return this.IsNull(this.tableSymbolTable.NewSymColumn);
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public void SetNewSymNull()
      {
          this[this.tableSymbolTable.NewSymColumn] = global::System.Convert.DBNull;
      }

      /// <summary>
      /// Returns the DBElementTable rows that point to this symbol through the
      /// "SymbolTable_DBElementTable" relation. When no such relation is set up on the table, it
      /// returns an empty array instead of throwing, so callers can loop over the result either
      /// way.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public DBElementTableRow[] GetDBElementTableRows()
      {
          // The null check relies on the named relation indexer returning null for an unknown
          // name. It covers datasets where the DBElementTable relation was never added.
          if ((this.Table.ChildRelations["SymbolTable_DBElementTable"] == null))
          {
              return new DBElementTableRow[0];
          }
          else
          {
              // The array cast works because the child table produces arrays of its own typed
              // rows. The result is empty when no child rows match.
              return ((DBElementTableRow[])(this.GetChildRows(this.Table.ChildRelations["SymbolTable_DBElementTable"])));
          }
      }
    }
    
    /// <summary>
    /// Typed row for the tag table: an integer ID, a name and description that throw when null, and
    /// a bool ReadOnly flag.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
    public class TagTableRow : global::System.Data.DataRow
    {
      
      /// <summary>
      /// The owning table, set once in the constructor; all column access in this row goes through
      /// it.
      /// </summary>
      private TagTableDataTable tableTagTable;
      
      /// <summary>
      /// As with SymbolTableRow, the cast assumes the builder belongs to a TagTableDataTable.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal TagTableRow(global::System.Data.DataRowBuilder rb) : 
              base(rb)
      {
          this.tableTagTable = ((TagTableDataTable)(this.Table));
      }
      
      /// <summary>
      /// A bare cast with no null handling; DBNull raises InvalidCastException.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public int ID
      {
          get
          {
              return ((int)(this[this.tableTagTable.IDColumn]));
          }
          set
          {
              this[this.tableTagTable.IDColumn] = value;
          }
      }
      
      /// <summary>
      /// Unlike SymbolTableRow.Name, a null tag name throws StrongTypingException instead of
      /// reading as an empty string.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public string Name
      {
          get
          {
              try
              {
                  return ((string)(this[this.tableTagTable.NameColumn]));
              }
              catch (global::System.InvalidCastException e)
              {
                  throw new global::System.Data.StrongTypingException("The value for column \'Name\' in table \'TagTable\' is DBNull.", e);
              }
          }
          set
          {
              this[this.tableTagTable.NameColumn] = value;
          }
      }
      
      /// <summary>
      /// Throws StrongTypingException when null; IsDescriptionNull is the non-throwing test.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public string Description
      {
          get
          {
              try
              {
                  return ((string)(this[this.tableTagTable.DescriptionColumn]));
              }
              catch (global::System.InvalidCastException e)
              {
                  throw new global::System.Data.StrongTypingException("The value for column \'Description\' in table \'TagTable\' is DBNull.", e);
              }
          }
          set
          {
              this[this.tableTagTable.DescriptionColumn] = value;
          }
      }
      
      /// <summary>
      /// Stored as a bool, unlike the integer ReadOnly column of the symbol table. A null value
      /// throws StrongTypingException.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public bool ReadOnly
      {
          get
          {
              try
              {
                  return ((bool)(this[this.tableTagTable.ReadOnlyColumn]));
              }
              catch (global::System.InvalidCastException e)
              {
                  throw new global::System.Data.StrongTypingException("The value for column \'ReadOnly\' in table \'TagTable\' is DBNull.", e);
              }
          }
          set
          {
              this[this.tableTagTable.ReadOnlyColumn] = value;
          }
      }
      
      /// <summary>
      /// The test to use before reading Name, whose getter throws on DBNull.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public bool IsNameNull()
      {
          return this.IsNull(this.tableTagTable.NameColumn);
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public void SetNameNull()
      {
          this[this.tableTagTable.NameColumn] = global::System.Convert.DBNull;
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public bool IsDescriptionNull()
      {
          return this.IsNull(this.tableTagTable.DescriptionColumn);
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public void SetDescriptionNull()
      {
          this[this.tableTagTable.DescriptionColumn] = global::System.Convert.DBNull;
      }
      
      /// <summary>
      /// The test to use before reading ReadOnly, so a null flag is not mistaken for an error.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public bool IsReadOnlyNull()
      {
          return this.IsNull(this.tableTagTable.ReadOnlyColumn);
      }
      
      /// <summary>
      /// Stores DBNull, so a later read of ReadOnly throws unless a bool is assigned first.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public void SetReadOnlyNull()
      {
          this[this.tableTagTable.ReadOnlyColumn] = global::System.Convert.DBNull;
      }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
    public partial class TypeTableRow : global::System.Data.DataRow
    {
      
      /// <summary>
      /// The owning typed table, cast once in the constructor and used for column access.
      /// </summary>
      private TypeTableDataTable tableTypeTable;
      
      /// <summary>
      /// The cast assumes the row is built for a TypeTableDataTable.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal TypeTableRow(global::System.Data.DataRowBuilder rb) : 
              base(rb)
      {
          this.tableTypeTable = ((TypeTableDataTable)(this.Table));
      }
      
      /// <summary>
      /// A bare cast with no null handling, like the ID of the other row classes.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public int ID
      {
          get
          {
              return ((int)(this[this.tableTypeTable.IDColumn]));
          }
          set
          {
              this[this.tableTypeTable.IDColumn] = value;
          }
      }
    }
  }
}
