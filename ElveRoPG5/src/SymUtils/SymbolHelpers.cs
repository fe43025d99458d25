using System;
using System.Text;
using System.Data;
using ElveRo.PG5.SymbolDB;

namespace ElveRo.PG5.SymUtils
{
    /// <summary>
    /// Wraps a SymbolDataBase. Each Select call first sets the output format, because Select
    /// returns the matched symbols rendered as text in that format.
    /// </summary>
    public class SymbolHelpers
    {
        SymbolDataBase m_DB = null;

        public SymbolHelpers(SymbolDataBase db)
        {
            m_DB = db;
        }

        //double single quotes so a value can be used inside a quoted filter literal
        private static string EscapeQuotes(string value)
        {
            // Null passes through unchanged. "it's" becomes "it''s", so the quote stays inside the
            // literal instead of ending it.
            return value == null ? value : value.Replace("'", "''");
        }

        //get the symbol id from symbol name
        public int GetSymId(string symname)
        {
            string select = string.Format("FullName LIKE '{0}'", EscapeQuotes(symname));
            // Select now returns only the ID text of the match.
            m_DB.SetSymbolToStringFormat("{ID}");
            string symid = m_DB.Select(select, "");
            int symID;
            // An empty result or text that does not parse as a whole int both give 0, so 0 means
            // "no usable ID".
            if (symid.Length > 0 )
            {
                if (int.TryParse(symid, out symID))
                {
                    return symID;
                }
            }
            return 0;
        }

        //get the symbol id from symbol expression and type
        public int GetSymId(string symtype, string symexpression)
        {
            // Both values are escaped because each sits inside its own quoted literal.
            string filter = string.Format("Type LIKE '{0}' AND Expression LIKE '{1}'", EscapeQuotes(symtype), EscapeQuotes(symexpression));
            m_DB.SetSymbolToStringFormat("{ID}");
            string symids = m_DB.Select(filter, "");
            int symID;
            if (symids.Length > 0)
            {
                if (int.TryParse(symids, out symID))
                {
                    return symID;
                }
            }
            return 0;
        }

        //check if a string is a DB Symbol
        public bool IsDBSymbol(string symname)
        {
            string select = string.Format("FullName LIKE '{0}'", EscapeQuotes(symname));
            // This format makes Select return only the Type text of the match.
            m_DB.SetSymbolToStringFormat("{Type}");
            string symid = m_DB.Select(select, "");
            // Only an exact, case-sensitive "DB" counts. An unknown name gives an empty string and
            // so false.
            if (symid.CompareTo("DB") == 0)
            {
                return true;
            }
            return false;
        }

        //update a db symbol's size
        public bool SetArraySize(int hSym, string sSize)
        {
            string filter = string.Format("ID = {0}", hSym.ToString());
            // sSize is inserted without quotes or escaping, so the caller must pass text that the
            // update parser accepts as a value.
            string update = string.Format("Size = {0}", sSize);
            int ires = m_DB.Update(filter, update);
            // Only a negative result from Update counts as failure. A result of 0 still returns
            // true.
            if (ires < 0)
            {
                return false;
            }
            return true;
        }

        //get the array size for an array-symbol
        public string GetArraySize(int hSym)
        {
            string select = string.Format("ID = {0}", hSym.ToString());
            m_DB.SetSymbolToStringFormat("{Size}");
            return m_DB.Select(select, "");
        }

        //set the init (power on) value of a symbol
        public void SetInitValue(int hSym, string svalue)
        {
            string filter = string.Format("ID = {0}", hSym.ToString());
            // svalue is inserted unquoted, like sSize in SetArraySize. The Update result is not
            // checked.
            string update = string.Format("InitValue = {0}", svalue);
            int ires = m_DB.Update(filter, update);
        }

        

        //get the init (power on) value for a db-symbol
        public string GetInitValue(int hSym)
        {
            string select = string.Format("ID = {0}", hSym.ToString());
            m_DB.SetSymbolToStringFormat("{InitValue}");
            return m_DB.Select(select, "");
        }

        //add a RM symbol to a database
        public int AddRM(string symline)
        {
            // symline must hold these seven fields in this order, separated by tabs. The format
            // ends with a newline, so one is appended to the line below.
            m_DB.SetSymbolParser("{FullName}\t{Type}\t{Expression}\t{Tags}\t{ScopeID}\t{SortIndex}\t{Comment}\n");
            int idx = m_DB.Insert(string.Format("{0}\n", symline));
            // A negative index is mapped to 0, so 0 means "not added", as in GetSymId.
            if (idx < 0)
            {
                return 0;
            }
            return idx;
        }

        //set the tag list of a single symbol
        public void SetSymbolTag(int hSym, string svalue)
        {
            string update;
            string filter;
            filter = string.Format("ID = {0}", hSym.ToString());
            // Tabs become commas, so "a\tb" is stored as "a,b". A null svalue throws here.
            update = string.Format("Tags = {0}", svalue.Replace('\t', ','));
            int ires = m_DB.Update(filter, update);
        }

        //convert a string with text or number-scope designation to an internal symbol scope
        public static int GetSymbolScope(string sScope)
        {
            // TryParse sets iScope to 0 when it fails, so text that matches none of the names
            // below returns 0, not 1.
            int iScope = 1;
            // Internal, First checkl if the text is a number
            if (int.TryParse(sScope, out iScope) == false)
            {
                //if not try to find the text in the list
                if ( string.Compare(sScope, "Public",StringComparison.OrdinalIgnoreCase ) == 0 ||
                     string.Compare(sScope, "Global", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    iScope = 1;//global or public                            
                }
                else if (string.Compare(sScope, "File", StringComparison.OrdinalIgnoreCase) == 0 ||
                        string.Compare(sScope, "Local", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    iScope = 3;//local or file                            
                }
                else if (string.Compare(sScope, "External", StringComparison.OrdinalIgnoreCase) == 0 ||
                          string.Compare(sScope, "Extn", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    iScope = 2;//external                            
                }
            }
            // Numbers of 5 or more fall back to 1, so "7" gives 1 while "4" gives 4. Negative
            // numbers pass unchanged.
            if (iScope >= 5)
            {
                iScope = 1;//default is Global
            }
            return iScope;
        }

        //Get the list of all database tags
        public string GetTagList()
        {
            StringBuilder sTags = new StringBuilder();
            // Select() without a filter returns every tag row.
            DataRow[] drTags = m_DB.GetDataSet().TagTable.Select();
            foreach (DataRow dr in drTags)
            {
                // Every name is followed by a comma, so two tags give "a,b," and an empty table
                // gives "".
                sTags.AppendFormat("{0},", dr["Name"]);
            }
            return sTags.ToString();
        }

        //get the list of symbols matching a tag-filter
        public DataRow[] GetDataRow(string tagfilter)
        {
            // Maps tag names to tag IDs, tag IDs to TagList rows, and those rows to symbol rows.
            // Names are matched with LIKE, so each entry may be a pattern.
            DataRow[] drTags = null;
            if (tagfilter != null)
            {
                string[] sTags = tagfilter.Split(',');
                StringBuilder sSelect = new StringBuilder();
                //create the select statement
                int jj = 0;
                foreach (string s in sTags)
                {
                    if (jj == 0)
                    {
                        sSelect.AppendFormat("Name LIKE '{0}'", EscapeQuotes(s));
                    }
                    else
                    {
                        sSelect.AppendFormat(" OR Name LIKE '{0}'", EscapeQuotes(s));
                    }
                    jj++;
                }
                //get the tag records
                drTags = m_DB.GetDataSet().TagTable.Select(sSelect.ToString());

                // The builder is reused, so it is cleared before each new statement.
                sSelect.Length = 0;
                jj = 0;
                foreach(DataRow dr in drTags)
                {
                    if(jj == 0)
                    {
                        sSelect.AppendFormat( "TagID={0}", dr["ID"].ToString());
                    }
                    else
                    {
                        sSelect.AppendFormat(" OR TagID={0}", dr["ID"].ToString());
                    }
                    jj++;
                }
                if (sSelect.Length == 0)
                    sSelect.Append("0=1");
                drTags = m_DB.GetDataSet().TagListTable.Select(sSelect.ToString());
                //now create the symbol select statement
                sSelect.Length = 0;
                jj = 0;
                foreach (DataRow dr in drTags)
                {
                    if (jj == 0)
                    {
                        sSelect.AppendFormat("ID={0}", dr["SymbolID"].ToString());
                    }
                    else
                    {
                        sSelect.AppendFormat(" OR ID={0}", dr["SymbolID"].ToString());
                    }
                    jj++;
                }
                // A symbol listed under several matching tags is still returned once, because the
                // rows are selected by ID.
                if (sSelect.Length == 0)
                    sSelect.Append("0=1");
                drTags = m_DB.GetDataSet().SymbolTable.Select(sSelect.ToString());
            }
            else
            {
                //no tag filter so all symbols
                drTags = m_DB.GetDataSet().SymbolTable.Select("Deleted = 0");
            }
            return drTags;

        }


        //create a filter statement from a supplied filter string which can contain
        //plain text or Tag=tag1,tag2,... statemens. The final filter can be used
        //for a simple sql select query

        public string ResolveFilter(string filter)
        {
            StringBuilder sFilter = new StringBuilder();
            if (filter != null)
            {
                bool bIsTag = false;
                // Double quotes are removed before splitting, so a quoted phrase breaks into
                // separate words at its spaces.
                filter = filter.Replace("\"", "");
                // Words are split on single spaces, so each extra space leaves an empty word. That
                // empty word is kept as a space in the rebuilt filter.
                string[] sPhases = filter.Split(' ');
                int Iloc = 0; //Location in string where the Tags=s. was found
                string sTags = null;
                foreach (string s in sPhases)
                {
                    //extract and remove the tag phase which contains the taggroup filter
                    if (s.ToLower().IndexOf("tag=") == 0)
                    {
                        // The symbol clause is later inserted at this offset, where the phrase
                        // stood. No AND is added, so the surrounding text must join it. For
                        // example, "Tag=io Deleted = 0" becomes "(ID=3 OR ID=7) Deleted = 0 ".
                        Iloc = sFilter.Length;//remember where we found it initially
                        sTags = s.Substring(4);
                        bIsTag = true;
                    }
                    else
                    {//recreate the filter, omitting Tags=s.s;s.s; ...
                        sFilter.AppendFormat("{0} ", s);
                    }
                }
                //if multi taggroups are found
                if (sTags != null)
                {
                    string[] sTags2 = sTags.Split(',');

                    StringBuilder sSelect = new StringBuilder();
                    //create the select statement
                    int jj = 0;
                    foreach (string s in sTags2)
                    {
                        if (jj == 0)
                        {
                            sSelect.AppendFormat("Name LIKE '{0}'", EscapeQuotes(s));
                        }
                        else
                        {
                            sSelect.AppendFormat(" OR Name LIKE '{0}'", EscapeQuotes(s));
                        }
                        jj++;
                    }
                    DataRow[] drTags;
                    //get tag ID object for the tag(Convert from taglocation to tagID)
                    drTags = m_DB.GetDataSet().TagTable.Select(sSelect.ToString());
                    sSelect.Length = 0;
                    //compose a select statement to find all tag locations with the same
                    //ID so we can get a list of symbols
                    jj = 0;
                    foreach (DataRow dr in drTags)
                    {
                        if (jj == 0)
                        {
                            sSelect.AppendFormat("TagID={0}", dr["ID"].ToString());
                        }
                        else
                        {
                            sSelect.AppendFormat(" OR TagID={0}", dr["ID"].ToString());
                        }
                        jj++;
                    }
                    //Convert from tagID to symbolID
                    if (sSelect.Length > 0)
                    {
                        drTags = m_DB.GetDataSet().TagListTable.Select(sSelect.ToString());
                        sSelect.Length = 0;
                        jj = 0;
                        foreach (DataRow dr in drTags)
                        {
                            if (jj == 0)
                            {
                                // This opening parenthesis is closed after the loop, so the whole
                                // OR chain groups as one term.
                                sSelect.AppendFormat("(ID={0}", dr["SymbolID"].ToString());
                            }
                            else
                            {
                                sSelect.AppendFormat(" OR ID={0}", dr["SymbolID"].ToString());
                            }
                            jj++;
                        }
                    }
                    if (sSelect.Length > 0)
                    {
                        sSelect.Append(") ");
                    }
                    else if (bIsTag)
                    {
                        // 0=1 matches no row, so a tag group with no symbols filters out
                        // everything instead of letting all symbols through.
                        sSelect.Append(" 0=1 ");// No symbols found so dummy statement
                    }
                    sFilter.Insert(Iloc, sSelect);
                }
                //sFilter is now the final filter statement
            }
            // Only a null filter reaches this point empty. Any other text leaves at least a space,
            // and a tag phrase always inserts a clause.
            if (sFilter.Length == 0)
                sFilter.Append("Deleted = 0");
            return sFilter.ToString(); //the final filter statement for a simple select
        }
    }
}
