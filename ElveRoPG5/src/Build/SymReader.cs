/*
 * GetNextItem reads one trimmed line at a time, splits off its comment and dispatches on the first
 * word. It returns one item with its object, or false with an error message for a line it cannot
 * parse. State carries over between calls: the stack of open groups prefixes each later name, the
 * last $CHARSET applies to every later TEXT, and flags, tags and attributes from $ATTR lines wait
 * for the next declaration, which takes and clears them. TEXT and DB items may read further lines
 * within the same call. Open or OpenString must come first; then GetNextItem is called until
 * END_OF_FILE, and then Close.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ElveRo.PG5.Build
{
    /// <summary>
    /// Reads the symbols of a symbol file (.sy5, .sy$) or of a text, one item at a time. A line
    /// is a declaration ("name EQU|PEQU|TEQU|LEQU [type] expression", "EXTN name type" or
    /// "name EXTN type", "DOC type expression"), a comment (";..."), a directive ("$..."), a group ("$GROUP name"
    /// to "$ENDGROUP"), a data block ("DB name [size] values", "TEXT name [size] text", both
    /// continued on the next line after a trailing comma) or a program block ("COB name" to
    /// "ECOB"). A ';' outside quotes begins the comment of a line. "$ATTR" and "$CHARSET" lines
    /// give no item of their own: they add to the declaration or text after them.
    /// </summary>
    public class SymReader
    {
        /// <summary>
        /// The obj of GetNextItem follows the type: a string for COMMENT and EOF_SYMBOL; a
        /// Directive, Group, TextDef, DBDef or BlockDef for DIRECTIVE, RM_GROUP, RM_TEXT, RM_DB and
        /// RM_BLOCK; a SymDecl for the three declaration kinds; and null otherwise.
        /// </summary>
        public enum ItemType
        {
            UNKNOW_ITEM,
            END_OF_FILE,
            EOF_SYMBOL,             // "$ATTR ID=n", or attributes left at the end of the file
            COMMENT,
            DIRECTIVE,
            EXT_BIT_SYMBOL_DEF,     // name EQU, PEQU, TEQU, LEQU
            EXT_BYTE_SYMBOL_DEF,    // DOC: a declaration without a name
            EXT_WORD_SYMBOL_DEF,    // EXTN
            RM_GROUP,
            RM_ENDGROUP,
            RM_BLOCK,
            RM_ENDBLOCK,
            RM_TEXT,
            RM_ENDTEXT,
            RM_DB,
            RM_ENDDB,
            RM_PARAMETER
        }

        /// <summary>
        /// Set by the last $CHARSET line; a word other than OEM or GSM selects CHAR_ASCII.
        /// </summary>
        public enum CharSet
        {
            CHAR_ASCII,
            CHAR_OEM,
            CHAR_GSM
        }

        public class SymDecl
        {
            /// <summary>
            /// Prefixed with the innermost open group's path; empty for DOC.
            /// </summary>
            public string sName;
            /// <summary>
            /// DEFINITION when the declaration has no type keyword.
            /// </summary>
            public DataType Type;
            public F_SYM Flags;
            public string sExpression;
            /// <summary>The comment with its ';', null when there is none.</summary>
            public string sComment;
            /// <summary>
            /// Counts the $ATTR lines that were not TAGS=, INFO=FLOAT or INFO=K; sAttributes joins
            /// them with spaces.
            /// </summary>
            public int nAttributes;
            public string sAttributes;
            /// <summary>The tags of "$ATTR TAGS=", separated by tabs.</summary>
            public string sTagNames;
        }

        public class BlockDef
        {
            public string sName;
            public DataType Type;
            public string sComment;
        }

        public class TextDef
        {
            public string sName;
            public string sSize;
            public string sText;
            public CharSet CharSet;
        }

        public class DBDef
        {
            public string sName;
            /// <summary>
            /// The text between '[' and ']', or empty when there are no brackets; TextDef.sSize is
            /// filled the same way.
            /// </summary>
            public string sSize;
            /// <summary>One entry per element, "value" or "value;comment"; empty where the list
            /// leaves an element out.</summary>
            public List<string> sInitValues = new List<string>();
        }

        public class Group
        {
            public string sName;
            public string sComment;
        }

        public class Directive
        {
            public string sDirective;
            public string sParams;
        }

        /// <summary>
        /// A keyword here opens a block; with an 'E' before it, as in ECOB, it closes one.
        /// </summary>
        static readonly string[] Blocks = { "COB", "XOB", "PB", "FB", "SB", "ST", "TR" };

        /// <summary>
        /// Null until Open or OpenString succeeds; GetNextItem needs it set.
        /// </summary>
        TextReader m_Reader;
        /// <summary>
        /// Counts every line read, continuation lines of TEXT and DB included, so the line number
        /// of the next item stays right.
        /// </summary>
        int m_iLine;
        CharSet m_CharSet = CharSet.CHAR_ASCII;
        /// <summary>
        /// Stack of open groups, each held as its full dotted path, innermost last.
        /// </summary>
        List<string> m_Groups = new List<string>();
        /// <summary>
        /// Pending from $ATTR lines until the next declaration takes them.
        /// </summary>
        F_SYM m_Flags;
        string m_sTags;
        List<string> m_Attributes = new List<string>();

        /// <summary>The line of the last item.</summary>
        public int LineNumber;
        public int ErrorLine;
        public int ErrorCount;
        public string sErrorMessage = "";
        /// <summary>The text of the last item's line.</summary>
        public string sLine = "";

        public bool Open(string sFile)
        {
            try
            {
                m_Reader = new StreamReader(sFile, Encoding.Default);
                return true;
            }
            catch (Exception e)
            {
                sErrorMessage = e.Message;
                ErrorCount++;
                return false;
            }
        }

        public bool OpenString(string s)
        {
            m_Reader = new StringReader(s ?? "");
            return true;
        }

        public void Close()
        {
            if (m_Reader != null)
                m_Reader.Close();
            m_Reader = null;
        }

        /// <summary>
        /// Gives the next item. False for a line that is no item: sErrorMessage and ErrorLine
        /// tell it, and the next call goes on after it.
        /// </summary>
        public bool GetNextItem(out ItemType type, out object obj)
        {
            type = ItemType.UNKNOW_ITEM;
            obj = null;
            string s;
            while ((s = m_Reader.ReadLine()) != null)
            {
                m_iLine++;
                // For a TEXT or DB spread over several lines, this stays the first line of the
                // item.
                LineNumber = m_iLine;
                sLine = s;
                s = s.Trim();
                if (s.Length == 0)
                    continue;
                string sComment;
                // The comment is split off before the first word is read, so a ';' inside quotes
                // stays in the code.
                string code = SplitComment(s, out sComment);
                int pos = 0;
                string word = NextWord(code, ref pos);
                string key = word.ToUpperInvariant();
                // This is tested on the whole line, so only a line that is exactly ;ENDTEXT or
                // ;ENDDB, in any case, gives an end item. Any other line starting with ';' is a
                // COMMENT holding its text.
                if (s[0] == ';')
                {
                    if (string.Compare(s, ";ENDTEXT", true) == 0)
                        type = ItemType.RM_ENDTEXT;
                    else if (string.Compare(s, ";ENDDB", true) == 0)
                        type = ItemType.RM_ENDDB;
                    else
                    {
                        type = ItemType.COMMENT;
                        obj = s;
                    }
                    return true;
                }
                if (key == "$ATTR")
                {
                    string attr = code.Substring(pos).Trim();
                    // An ID attribute is an item of its own and leaves the pending attributes as
                    // they are.
                    if (attr.StartsWith("ID=", StringComparison.OrdinalIgnoreCase))
                    {
                        type = ItemType.EOF_SYMBOL;
                        obj = "$ATTR " + attr;
                        return true;
                    }
                    if (attr.StartsWith("TAGS=", StringComparison.OrdinalIgnoreCase))
                    {
                        m_Flags |= F_SYM.F_TAGLIST;
                        // Commas become tabs, so "TAGS= a,b" gives a and b separated by a tab; a
                        // later TAGS line replaces the tags.
                        m_sTags = attr.Substring(5).Trim().Replace(',', '\t');
                    }
                    else if (string.Compare(attr, "INFO=FLOAT", true) == 0)
                        m_Flags |= F_SYM.F_REAL_AS_FLOAT;
                    else if (string.Compare(attr, "INFO=K", true) == 0)
                        m_Flags |= F_SYM.F_USE_LOCAL_PRECISION;
                    else
                        m_Attributes.Add(attr);
                    continue;
                }
                if (key == "$CHARSET")
                {
                    string cs = NextWord(code, ref pos).ToUpperInvariant();
                    m_CharSet = cs == "OEM" ? CharSet.CHAR_OEM : cs == "GSM" ? CharSet.CHAR_GSM : CharSet.CHAR_ASCII;
                    continue;
                }
                if (key == "$GROUP")
                {
                    Group g = new Group();
                    // The name is prefixed before it is pushed, so "$GROUP A" followed by "$GROUP
                    // B" gives the path "A.B".
                    g.sName = FullName(NextWord(code, ref pos));
                    g.sComment = sComment;
                    m_Groups.Add(g.sName);
                    type = ItemType.RM_GROUP;
                    obj = g;
                    return true;
                }
                if (key == "$ENDGROUP")
                {
                    // An $ENDGROUP with no open group still gives RM_ENDGROUP.
                    if (m_Groups.Count > 0)
                        m_Groups.RemoveAt(m_Groups.Count - 1);
                    type = ItemType.RM_ENDGROUP;
                    return true;
                }
                if (key.StartsWith("$"))
                {
                    Directive d = new Directive();
                    d.sDirective = key;
                    // The parameters are the rest of the code, without the comment.
                    d.sParams = code.Substring(pos).Trim();
                    type = ItemType.DIRECTIVE;
                    obj = d;
                    return true;
                }
                if (key == "TEXT" || key == "DB")
                {
                    string name = NextWord(code, ref pos);
                    string rest = code.Substring(pos).Trim();
                    string size = "";
                    // A size needs '[' at the start of the rest: "[3] 1,2" gives the size "3" and
                    // the values "1,2".
                    if (rest.StartsWith("[") && rest.IndexOf(']') > 0)
                    {
                        size = rest.Substring(1, rest.IndexOf(']') - 1).Trim();
                        rest = rest.Substring(rest.IndexOf(']') + 1).Trim();
                    }
                    // Without a name, the line falls through to the syntax error below.
                    if (name.Length > 0)
                    {
                        name = FullName(name);
                        if (key == "TEXT")
                        {
                            TextDef t = new TextDef();
                            t.sName = name;
                            t.sSize = size;
                            t.CharSet = m_CharSet;
                            // The text goes on over the lines that a trailing comma joins; a
                            // leading empty string only opens the list.
                            StringBuilder text = new StringBuilder(rest.StartsWith("\"\",") ? "" : (rest == "\"\"" ? "" : rest + sComment));
                            bool more = rest.EndsWith(",");
                            while (more && (s = m_Reader.ReadLine()) != null)
                            {
                                m_iLine++;
                                // Lines are joined by CRLF, but no CRLF goes before the first
                                // piece of text.
                                if (text.Length > 0)
                                    text.Append("\r\n");
                                // Continuation lines keep their leading blanks and their comments.
                                text.Append(s.TrimEnd());
                                // Only the code part decides, so a comma inside a comment does not
                                // continue the text.
                                more = SplitComment(s.Trim(), out sComment).EndsWith(",");
                            }
                            t.sText = text.ToString();
                            type = ItemType.RM_TEXT;
                            obj = t;
                            return true;
                        }
                        DBDef db = new DBDef();
                        db.sName = name;
                        db.sSize = size;
                        // Each line adds its elements; its comment goes to its last element.
                        while (true)
                        {
                            // The trailing comma is dropped so that SplitValues adds no empty last
                            // element: "1,2," gives "1" and "2".
                            bool more = rest.EndsWith(",");
                            if (more)
                                rest = rest.Remove(rest.Length - 1);
                            // A line with only a comment adds one empty element that carries the
                            // comment. An empty continuation line adds nothing and, having no
                            // comma, ends the list. Example: "DB D [3] 1,,3 ;x" gives "1", "" and
                            // "3;x".
                            if (rest.Length > 0 || sComment != null)
                            {
                                db.sInitValues.AddRange(SplitValues(rest));
                                if (sComment != null)
                                    db.sInitValues[db.sInitValues.Count - 1] += sComment;
                            }
                            if (!more || (s = m_Reader.ReadLine()) == null)
                                break;
                            m_iLine++;
                            rest = SplitComment(s.Trim(), out sComment).Trim();
                        }
                        type = ItemType.RM_DB;
                        obj = db;
                        return true;
                    }
                }
                else if (Array.IndexOf(Blocks, key) >= 0 || (key.Length > 1 && key[0] == 'E' && Array.IndexOf(Blocks, key.Substring(1)) >= 0))
                {
                    string name = NextWord(code, ref pos);
                    if (Array.IndexOf(Blocks, key) < 0)
                    {
                        type = ItemType.RM_ENDBLOCK;
                        return true;
                    }
                    if (name.Length > 0)
                    {
                        BlockDef b = new BlockDef();
                        b.sName = name;
                        GetType(key, out b.Type);
                        b.sComment = sComment;
                        type = ItemType.RM_BLOCK;
                        obj = b;
                        return true;
                    }
                }
                else
                {
                    SymDecl sym = new SymDecl();
                    string name = word;
                    if (key == "EXTN")
                    {
                        // This handles the "EXTN name type" form, where the name comes second.
                        name = NextWord(code, ref pos);
                        sym.Flags = F_SYM.F_EXTERN;
                        type = ItemType.EXT_WORD_SYMBOL_DEF;
                    }
                    else if (key == "DOC")
                    {
                        name = "";
                        type = ItemType.EXT_BYTE_SYMBOL_DEF;
                    }
                    else
                    {
                        // In the "name command" form, an unknown command turns the line into a
                        // syntax error.
                        string cmd = NextWord(code, ref pos).ToUpperInvariant();
                        type = ItemType.EXT_BIT_SYMBOL_DEF;
                        if (cmd == "PEQU")
                            sym.Flags = F_SYM.F_PUBLIC;
                        else if (cmd == "TEQU")
                            sym.Flags = F_SYM.F_GLOBALPRIV;
                        else if (cmd == "LEQU")
                            sym.Flags = F_SYM.F_PRIVATE;
                        else if (cmd == "EXTN")
                        {
                            sym.Flags = F_SYM.F_EXTERN;
                            type = ItemType.EXT_WORD_SYMBOL_DEF;
                        }
                        else if (cmd != "EQU")
                            type = ItemType.UNKNOW_ITEM;
                    }
                    // Any declaration but DOC needs a name, so "EXTN" alone is a syntax error.
                    if (type != ItemType.UNKNOW_ITEM && (name.Length > 0 || key == "DOC"))
                    {
                        sym.sName = name.Length > 0 ? FullName(name) : name;
                        // A type keyword may follow, with RAM after DB or TEXT and VOL after F.
                        int after = pos;
                        DataType dt;
                        if (GetType(NextWord(code, ref after).ToUpperInvariant(), out dt))
                        {
                            pos = after;
                            // A second look-ahead reads the modifier. When the modifier does not
                            // fit the type, pos goes back to just after the type keyword, so that
                            // word stays in the expression.
                            string mod = NextWord(code, ref after).ToUpperInvariant();
                            if (mod == "RAM" && (dt == DataType.DBSTART || dt == DataType.TEXTSTART))
                                sym.Flags |= F_SYM.F_RAM;
                            else if (mod == "VOL" && dt == DataType.BIT)
                                sym.Flags |= F_SYM.F_VOLATILE;
                            else
                                after = pos;
                            pos = after;
                        }
                        sym.Type = dt;
                        sym.sExpression = code.Substring(pos).Trim();
                        sym.sComment = sComment;
                        // The pending attribute state is merged in and then cleared, so it applies
                        // to this one declaration only; comments and directives in between do not
                        // clear it.
                        sym.Flags |= m_Flags;
                        sym.sTagNames = m_sTags;
                        sym.nAttributes = m_Attributes.Count;
                        sym.sAttributes = string.Join(" ", m_Attributes.ToArray());
                        m_Flags = F_SYM.F_NONE;
                        m_sTags = null;
                        m_Attributes.Clear();
                        obj = sym;
                        return true;
                    }
                }
                type = ItemType.UNKNOW_ITEM;
                // The line is already consumed, so the next call goes on with the following line;
                // pending attributes are kept.
                sErrorMessage = string.Format("Line {0}: syntax error: {1}", LineNumber, s);
                ErrorLine = LineNumber;
                ErrorCount++;
                return false;
            }
            type = ItemType.END_OF_FILE;
            // Pending attributes give one EOF_SYMBOL in place of END_OF_FILE; since they are
            // cleared here, the next call gives END_OF_FILE.
            if (m_Flags != F_SYM.F_NONE || m_Attributes.Count > 0)
            {
                // Attributes with no declaration after them.
                type = ItemType.EOF_SYMBOL;
                obj = "Attributes without a symbol at the end of the file";
                m_Flags = F_SYM.F_NONE;
                m_Attributes.Clear();
            }
            return true;
        }

        /// <summary>The data type of a type keyword; DEFINITION and false for none.</summary>
        static bool GetType(string key, out DataType dt)
        {
            // Walks the DataType values from INPUT to MACRO and compares each one's keyword from
            // Utils; "X" has no entry there and maps to TEXTSTART.
            for (dt = DataType.INPUT; dt <= DataType.MACRO; dt++)
                if (Utils.GetDataTypeString(dt) == key)
                    return true;
            dt = key == "X" ? DataType.TEXTSTART : DataType.DEFINITION;
            return key == "X";
        }

        /// <summary>The name inside the open groups.</summary>
        string FullName(string name)
        {
            int i;
            // A number is not prefixed. Only the innermost group is used, since it already holds
            // the full path.
            if (m_Groups.Count == 0 || int.TryParse(name, out i))
                return name;
            return m_Groups[m_Groups.Count - 1] + "." + name;
        }

        /// <summary>The code of a line, and its comment from the first ';' outside quotes (null
        /// when there is none).</summary>
        static string SplitComment(string s, out string sComment)
        {
            // Either quote opens a quoted part that only the same quote closes, and with an
            // unclosed quote the line has no comment. Example: TEXT T "a;b" ;x gives the code TEXT
            // T "a;b" and the comment ;x.
            char quote = '\0';
            for (int i = 0; i < s.Length; i++)
            {
                if (quote != '\0')
                {
                    if (s[i] == quote)
                        quote = '\0';
                }
                else if (s[i] == '"' || s[i] == '\'')
                    quote = s[i];
                else if (s[i] == ';')
                {
                    sComment = s.Substring(i);
                    return s.Substring(0, i).TrimEnd();
                }
            }
            sComment = null;
            return s;
        }

        static string NextWord(string s, ref int pos)
        {
            while (pos < s.Length && char.IsWhiteSpace(s[pos]))
                pos++;
            int start = pos;
            // Leaves pos at the whitespace or end after the word, and gives an empty string at the
            // end of the text.
            while (pos < s.Length && !char.IsWhiteSpace(s[pos]))
                pos++;
            return s.Substring(start, pos - start);
        }

        /// <summary>The comma-separated values of a line, commas in quotes kept.</summary>
        static List<string> SplitValues(string s)
        {
            List<string> values = new List<string>();
            char quote = '\0';
            int start = 0;
            // Runs one step past the end to add the last value. "1, 'a,b' ,3" gives "1", "'a,b'"
            // and "3", and an empty string gives one empty value.
            for (int i = 0; i <= s.Length; i++)
            {
                if (i == s.Length || (quote == '\0' && s[i] == ','))
                {
                    values.Add(s.Substring(start, i - start).Trim());
                    start = i + 1;
                }
                else if (quote != '\0')
                {
                    if (s[i] == quote)
                        quote = '\0';
                }
                else if (s[i] == '"' || s[i] == '\'')
                    quote = s[i];
            }
            return values;
        }
    }
}
