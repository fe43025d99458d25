using System;
using System.Data;
using System.IO;

namespace ElveRo.PG5.SymbolDB
{
    /// <summary>
    /// The address mode of the symbol editor: the address range of each media type (the address
    /// database, kept beside the symbol file as .adr), the addresses given to symbols from them,
    /// and the statistic of the symbols by type.
    /// </summary>
    public partial class SymbolDataBase
    {
        /// <summary>Table "Ranges": Type, Start, End and the number of symbols Used in the range.</summary>
        public DataSet AddressDB;
        /// <summary>Table "Statistic": Type, Count, the lowest and highest address (MinAddress, MaxAddress).</summary>
        public DataSet StatisticDB;
        /// <summary>The expressions of the symbols when address mode began, by ID.</summary>
        System.Collections.Hashtable m_SavedExpressions = new System.Collections.Hashtable();

        string AddressFile
        {
            get { return Path.ChangeExtension(m_ds.FOwner, ".adr"); }
        }

        /// <summary>
        /// Begins address mode: keeps the expressions, and reads the address ranges; without their
        /// file, a range per media type of the type table (false).
        /// </summary>
        public bool InitAddressRangeDefinition()
        {
            m_SavedExpressions.Clear();
            foreach (DataRow dr in m_ds.SymbolTable.Rows)
                m_SavedExpressions[dr["ID"]] = dr["Expression"];
            AddressDB = new DataSet("AddressDB");
            DataTable ranges = AddressDB.Tables.Add("Ranges");
            ranges.Columns.Add("Type", typeof(string));
            ranges.Columns.Add("Start", typeof(int));
            ranges.Columns.Add("End", typeof(int));
            ranges.Columns.Add("Used", typeof(int)).DefaultValue = 0;
            if (m_ds.FOwner.Length > 0 && File.Exists(AddressFile))
            {
                AddressDB.ReadXml(AddressFile);
                return true;
            }
            foreach (DataRow dr in m_ds.TypeTable.Select("BlockType = False AND MaxValue > 0 AND MinValue >= 0"))
            {
                if (dr["Name"].ToString().Length > 0)
                    ranges.Rows.Add(dr["Name"], dr["MinValue"], dr["MaxValue"]);
            }
            AddressDB.AcceptChanges();
            return false;
        }

        public void SaveAddressDB()
        {
            if (AddressDB != null && m_ds.FOwner.Length > 0)
                AddressDB.WriteXml(AddressFile);
        }

        /// <summary>Takes the ranges as edited.</summary>
        public void AssignChanges()
        {
            if (AddressDB != null)
                AddressDB.AcceptChanges();
        }

        DataRow Range(string sType)
        {
            if (AddressDB == null)
                InitAddressRangeDefinition();
            DataRow[] rows = AddressDB.Tables["Ranges"].Select(string.Format("Type = '{0}'", sType.Replace("'", "''")));
            return rows.Length > 0 ? rows[0] : null;
        }

        /// <summary>The first address of the type's range, 0 when it has none.</summary>
        public int GetDynamicRangeStart(string sType)
        {
            DataRow dr = Range(sType);
            return dr == null ? 0 : (int)dr["Start"];
        }

        /// <summary>The address that a symbol of the type holds, -1 when it has none.</summary>
        static int SymbolAddress(DataRow dr)
        {
            int iAddress;
            string sSize, sExpression, sInit;
            return Symbols.GetAddressSizeValue(dr["Expression"].ToString(), out iAddress, out sSize, out sExpression, out sInit) ? iAddress : -1;
        }

        /// <summary>Counts the symbols whose address lies in each range.</summary>
        public void UpdateAddressUsageFields()
        {
            if (AddressDB == null)
                InitAddressRangeDefinition();
            foreach (DataRow range in AddressDB.Tables["Ranges"].Rows)
            {
                int iUsed = 0;
                foreach (DataRow dr in m_ds.SymbolTable.Select(string.Format("Type = '{0}' AND Deleted = 0", range["Type"])))
                {
                    int iAddress = SymbolAddress(dr);
                    if (iAddress >= (int)range["Start"] && iAddress <= (int)range["End"])
                        iUsed++;
                }
                range["Used"] = iUsed;
            }
        }

        /// <summary>Gives the symbol the first free address of its type's range: the address and its expression.</summary>
        public bool CreateAddressDefinition(DataRow dr, out int iAddress, out string sExpression)
        {
            iAddress = 0;
            sExpression = dr["Expression"].ToString();
            DataRow range = Range(dr["Type"].ToString());
            if (range == null)
                return false;
            System.Collections.Generic.List<int> used = new System.Collections.Generic.List<int>();
            foreach (DataRow other in m_ds.SymbolTable.Select(string.Format("Type = '{0}' AND Deleted = 0 AND ID <> {1}", range["Type"], dr["ID"])))
                used.Add(SymbolAddress(other));
            for (iAddress = (int)range["Start"]; iAddress <= (int)range["End"]; iAddress++)
            {
                if (!used.Contains(iAddress))
                {
                    sExpression = iAddress.ToString();
                    return true;
                }
            }
            return false;
        }

        /// <summary>The symbol's expression without its address (its size and init value stay).</summary>
        public string RemoveAddressDefinition(DataRow dr)
        {
            string sValue = dr["Expression"].ToString();
            int iAddress;
            string sSize, sExpression, sInit;
            Symbols.GetAddressSizeValue(sValue, out iAddress, out sSize, out sExpression, out sInit);
            return (sSize.Length > 0 ? "[" + sSize + "]" : "") + (sExpression.Length > 0 && sExpression != sValue.Trim() ? "(" + sExpression + ")" : "") + sInit;
        }

        /// <summary>Sets LastAddress of every symbol to its address, or to its type's range start.</summary>
        public void DisplayRanges()
        {
            foreach (DataRow dr in m_ds.SymbolTable.Select("Deleted = 0"))
            {
                int iAddress = SymbolAddress(dr);
                dr["LastAddress"] = iAddress >= 0 ? iAddress : GetDynamicRangeStart(dr["Type"].ToString());
            }
        }

        /// <summary>Checks the addresses of all symbols (address mode of CheckSymbol).</summary>
        public void CheckSymbolRanges()
        {
            foreach (DataRow dr in m_ds.SymbolTable.Select("Deleted = 0"))
                m_ds.CheckSymbol((int)dr["ID"], true);
        }

        /// <summary>Gives each symbol without one a unique ID text.</summary>
        public void CreateUIDValues()
        {
            foreach (DataRow dr in m_ds.SymbolTable.Select("UID IS NULL OR UID = ''"))
                dr["UID"] = Guid.NewGuid().ToString();
        }

        /// <summary>Leaving address mode: the expressions changed there go back to what they were.</summary>
        public void RestoreExpression()
        {
            foreach (DataRow dr in m_ds.SymbolTable.Rows)
            {
                if (m_SavedExpressions.ContainsKey(dr["ID"]) && !Equals(m_SavedExpressions[dr["ID"]], dr["Expression"]))
                    dr["Expression"] = m_SavedExpressions[dr["ID"]];
            }
        }

        /// <summary>Counts the symbols of each type, with their lowest and highest address.</summary>
        public void GenerateStatisticDB()
        {
            StatisticDB = new DataSet("StatisticDB");
            DataTable stat = StatisticDB.Tables.Add("Statistic");
            stat.Columns.Add("Type", typeof(string));
            stat.Columns.Add("Count", typeof(int));
            stat.Columns.Add("MinAddress", typeof(int));
            stat.Columns.Add("MaxAddress", typeof(int));
            foreach (DataRow dr in m_ds.SymbolTable.Select("Deleted = 0 AND Type <> ''", "Type"))
            {
                DataRow[] rows = stat.Select(string.Format("Type = '{0}'", dr["Type"].ToString().Replace("'", "''")));
                DataRow row = rows.Length > 0 ? rows[0] : stat.Rows.Add(dr["Type"], 0, DBNull.Value, DBNull.Value);
                row["Count"] = (int)row["Count"] + 1;
                int iAddress = SymbolAddress(dr);
                if (iAddress >= 0 && (row["MinAddress"] == DBNull.Value || iAddress < (int)row["MinAddress"]))
                    row["MinAddress"] = iAddress;
                if (iAddress >= 0 && (row["MaxAddress"] == DBNull.Value || iAddress > (int)row["MaxAddress"]))
                    row["MaxAddress"] = iAddress;
            }
        }
    }
}
