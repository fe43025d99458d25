#pragma warning disable 1591

namespace ElveRo.PG5.SymbolDB {

    using System;
    using System.Data;
    using System.Runtime.InteropServices;
    using DataType = ElveRo.PG5.Build.DataType;

    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    public partial class Symbols : global::System.Data.DataSet
    {
        /// <summary>
        /// Checks the name of the symbol
        /// </summary>
        public bool CheckSymbolName(System.Data.DataRow p_dr, bool bAddError)
        {
            String sErrString;
            bool bRet = false;
            if (p_dr != null)
            {
                // if it's a comment symbol
                if(p_dr["Name"].ToString().Length > 0 && p_dr["Name"].ToString().ToCharArray()[0] == ';')
                {
                    return true;
                }

                String strFieldValue = p_dr["Name"].ToString();

                if(m_bImportDB || m_bTemplateDB)
                {
                    strFieldValue = EvaluateField(strFieldValue, 0);
                }

                if (strFieldValue.Length > 0)
                {
                    #region symbol length checks

                    if(strFieldValue.Contains(".."))
                    {
                        var index = strFieldValue.IndexOf("..");
                        var second = strFieldValue.Substring(index + 2);
                        var first = strFieldValue.Substring(0, index);
                        int nType = ElveRo.PG5.Build.Sasm52.PcdIsSymbolValid(first, false);
                        if(nType == 0)
                        {
                            sErrString = strFieldValue;
                            if (bAddError)
                            {
                                FillSymErrorTable((int)p_dr["ID"], "Name", sErrString, (int)ElveRo.PG5.SymbolManager.SymbolErrors.InvalidRange, true);
                            }
                            return false;
                        }
                    }

                    if (p_dr["FullName"].ToString().Length > 80)
                    {
                        sErrString = p_dr["FullName"].ToString();
                        if (bAddError)
                        {
                            FillSymErrorTable((int)p_dr["ID"], "Name", sErrString, (int)ElveRo.PG5.SymbolManager.SymbolErrors.NameLong, true); //symbol too long Large Error
                        }
                        return false;
                    }
                    int nType2 = ElveRo.PG5.Build.Sasm52.PcdIsSymbolValid(strFieldValue, false);
                    if (nType2 != 0)
                    {
                        if (ElveRo.PG5.Build.Sasm52.PcdIsInternalSymbolValid(strFieldValue, false) != 0)
                        {
                            sErrString = p_dr["FullName"].ToString();
                            if (bAddError)
                            {
                                FillSymErrorTable((int)p_dr["ID"], "Name", sErrString, (int)ElveRo.PG5.SymbolManager.SymbolErrors.NameInvalidFirstChar + nType2 - 1, true);
                            }
                            return false;
                        }
                        else if ((int)p_dr["ScopeID"] != (int)ElveRo.PG5.Build.SymbolEntry.DB_SCOPE_EXTERN && 
                                 !strFieldValue.StartsWith("__ABS_", 
                                 StringComparison.OrdinalIgnoreCase))
                        {
                            bRet = true;
                            sErrString = p_dr["FullName"].ToString();
                            if (bAddError)
                            {
                                FillSymErrorTable((int)p_dr["ID"], "Name", sErrString, (int)ElveRo.PG5.SymbolManager.SymbolWarning.InternalSymbol, true);
                            }
                        }
                    }
                    strFieldValue = p_dr["FullName"].ToString();
                    if (strFieldValue.Length > 2 && strFieldValue[1] == '.' && 
                        (int)p_dr["ScopeID"] != (int)ElveRo.PG5.Build.SymbolEntry.DB_SCOPE_EXTERN)
                    {
                        bRet = true;
                        if (bAddError)
                        {
                            FillSymErrorTable((int)p_dr["ID"], "Name", strFieldValue, (int)ElveRo.PG5.SymbolManager.SymbolWarning.ShortGroupName, true);
                        }
                    }
                    if (!m_bImportDB && !m_bTemplateDB)
                    {
                        nType2 = ElveRo.PG5.Build.Sasm52.PcdIsSymbolValid(strFieldValue, true);
                        if (nType2 != 0 && ElveRo.PG5.Build.Sasm52.PcdIsInternalSymbolValid(strFieldValue, false) != 0)
                        {
                            return false;
                        }
                    }
                    if (m_bImportDB || m_bTemplateDB)
                    {
                        strFieldValue = EvaluateField(strFieldValue, 0);
                        nType2 = ElveRo.PG5.Build.Sasm52.PcdIsSymbolValid(strFieldValue, true);
                        if (nType2 != 0 && ElveRo.PG5.Build.Sasm52.PcdIsInternalSymbolValid(strFieldValue, false) == 0 &&
                            (int)p_dr["ScopeID"] != (int)ElveRo.PG5.Build.SymbolEntry.DB_SCOPE_EXTERN &&
                            !strFieldValue.StartsWith("__ABS_", StringComparison.OrdinalIgnoreCase))
                        {
                            bRet = true;
                            sErrString = string.Format("{0} {1}", p_dr["Type"].ToString(), p_dr["Expression"].ToString());
                            if (bAddError)
                            {
                                FillSymErrorTable((int)p_dr["ID"], "Scope", sErrString, (int)ElveRo.PG5.SymbolManager.SymbolErrors.InvalidScope, true);
                            }
                        }
                    }
                #endregion
                }
                else
                {
                    if (p_dr["Type"].ToString().Length != 0 || p_dr["Expression"].ToString().Length != 0 || p_dr["Comment"].ToString().Length != 0)
                    {
                        strFieldValue = p_dr["FullName"].ToString();
                        if ((int)p_dr["GroupID"] != -1 && p_dr["Type"].ToString().Length > 0)
                        {
                            sErrString = strFieldValue;
                            if (bAddError)
                            {
                                FillSymErrorTable((int)p_dr["ID"], "Name", sErrString, (int)ElveRo.PG5.SymbolManager.SymbolErrors.MissingName, true);
                            }
                            return false;
                        }

                        // wenn kein Name angegeben wird, muss mindestens ein Eintrag im Expression Feld vorhanden sein

                        int iAddress = 0;

                        string sAdr;
                        string sSize;
                        string sFlags;
                        bool bIsAddress = GetAddressSizeValue(p_dr["Expression"].ToString(), out iAddress, out sAdr, out sSize, out sFlags);

                        if (!bIsAddress && sSize.Length == 0 && p_dr["Type"].ToString().Length > 0)
                        {
                            sErrString = "";
                            if (bAddError)
                            {
                                FillSymErrorTable((int)p_dr["ID"], "Name", sErrString, (int)ElveRo.PG5.SymbolManager.SymbolErrors.MissingNameOrExpression, true);
                            }
                            return false;
                        }
                        if (p_dr["ScopeID"] != System.DBNull.Value)
                        {
                            if ((int)p_dr["ScopeID"] == 2 || (int)p_dr["ScopeID"] == 1)
                            {
                                sErrString = string.Format("{0} {1}", p_dr["Type"].ToString(), p_dr["Expression"].ToString());
                                if (bAddError)
                                {
                                    FillSymErrorTable((int)p_dr["ID"], "Name", sErrString, (int)ElveRo.PG5.SymbolManager.SymbolErrors.InvalidNameScope, true);
                                }
                                return false;
                            }
                        }

                        if (p_dr["Type"].ToString().Length == 0)
                        {
                            sErrString = string.Format("{0}", p_dr["Expression"].ToString());
                            if (bAddError)
                            {
                                FillSymErrorTable((int)p_dr["ID"], "Name", sErrString, (int)ElveRo.PG5.SymbolManager.SymbolErrors.MissingType, true);
                            }
                            return false;
                        }
                    }
                }
                //check ob der vollständige Name bereits vergeben ist
                if (p_dr["Name"].ToString().Length > 0 && p_dr["FullName"].ToString().Length != 0)
                {
                    if (m_bFastNameCheck)
                    {
                        if (m_LocalNames.ContainsKey(p_dr["FullName"].ToString()))
                        {
                            if ((int)m_LocalNames[p_dr["FullName"].ToString()] > 1)
                            {
                                sErrString = p_dr["FullName"].ToString();
                                if (bAddError)
                                {
                                    FillSymErrorTable((int)p_dr["ID"], "Name", sErrString, (int)ElveRo.PG5.SymbolManager.SymbolErrors.NameExists, true);
                                }
                                return false;
                            }
                        }
                    }
                    else
                    {
                        //slow version
                        string sfName = (string)p_dr["FullName"];
                        if (sfName.IndexOfAny(new char[] { '*', '?' }) < 0)
                        {
                            string strExprFull = string.Format("FullName LIKE '{0}' AND Deleted = 0 AND Hidden = 0", sfName);
                            DataRow[] drFound = SymbolTable.Select(strExprFull);
                            if (drFound.Length > 1)
                            {
                                foreach (DataRow dr in drFound)
                                {
                                    sErrString = p_dr["FullName"].ToString();
                                    if (bAddError)
                                    {
                                        FillSymErrorTable((int)dr["ID"], "Name", sErrString, (int)ElveRo.PG5.SymbolManager.SymbolErrors.NameExists, true);
                                    }
                                }
                                return false;
                            }
                        }
                    }
                }
                if (!bRet)
                {
                    ClearSymErrorTableforID((int)p_dr["ID"], "Name");
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks whether the symbol is an array element
        /// </summary>
        public bool IsArrayElementSymbol(System.Data.DataRow p_dr)
        {
            if (p_dr != null && (int)p_dr["Hidden"] == 1)
            {
                string name = p_dr["FullName"].ToString();
                if (name.Contains("+") || (name.Contains("[") && name.Contains("]")))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the base symbol of an array
        /// </summary>
        public int GetArraySymbol(int ID)
        {
            DataRow drSymbol = SymbolTable.FindByID(ID);
            if (drSymbol != null && IsArrayElementSymbol(drSymbol))
            {
                string name = drSymbol["FullName"].ToString();
                int nIndex = name.IndexOfAny(new char[] { '+', '[' });
                if (nIndex > 0)
                {
                    name = name.Remove(nIndex);
                    DataRow[] drSymbols = SymbolTable.Select(string.Format("FullName LIKE '{0}' AND Deleted = 0", name));
                    if (drSymbols != null && drSymbols.Length == 1)
                    {
                        return (int)drSymbols[0]["ID"];
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Checks whether the address is out of range
        /// </summary>
        public bool CheckSymbolAddressIsOutOfRange(int p_Address, string p_sSize, string p_sType, out string p_sError)
        {
            int iSize = 1;
            p_sError = "";

            if (p_sSize.Length > 0)
            {
                int.TryParse(p_sSize.Trim(), out iSize);
            }
            if (p_sType.Length == 0)
            {
                p_sType = "CONST";
            }

            DataRow[] drFound = TypeTable.Select(string.Format("Name = '{0}'", p_sType));
            if (drFound.Length != 1)
            {
                if (p_sType == "DBX")
                {
                    return false;
                }
                else
                {
                    p_sError = string.Format(m_languageManager.GetMessage(string.Format("@{0}", ElveRo.PG5.SymbolManager.SymbolErrors.TypeError)), p_sType);
                    return true;
                }

            }
            if ((int)drFound[0]["MinValue"] > p_Address || (p_Address + iSize - 1) > (int)drFound[0]["MaxValue"])
            {
                p_sError = string.Format("{2} [{0}..{1}]", drFound[0]["MinValue"], drFound[0]["MaxValue"], p_Address);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks the address overlapping
        /// </summary>
        public int CheckAdressOverlapping(string fullAddress, int Id)
        {
            string strExprFull = "Address < " + fullAddress + " AND LastAddress > " + fullAddress + 
                " AND ID <> " + Id;

            return 0;
        }

        bool CheckExpression(System.Data.DataRow p_dr, bool bAddressMode)
        {
            string sErrString;
            string strValue;

            if (p_dr != null)
            {
                strValue = p_dr["Expression"].ToString();

                int Addr = 0;

                if (m_bImportDB || m_bTemplateDB)
                {
                    strValue = EvaluateField(strValue, 0);
                }

                string type = p_dr["Type"].ToString();
                if (strValue.Length > 0 && type.Length > 0)
                {
                    if (!CheckTypeValue(type, strValue, out sErrString))
                    {
                        FillSymErrorTable((int)p_dr["ID"], "Expression", sErrString, (int)ElveRo.PG5.SymbolManager.SymbolErrors.ExpressionCheck, true);
                        return false;
                    }

                    string sSize, sFlags, sAddress;

                    bool bIsAddress = GetAddressSizeValue(strValue, out Addr, out sSize, out sAddress, out sFlags);

                    if ((bIsAddress && CheckSymbolAddressIsOutOfRange(Addr, sSize, type, out sErrString)))
                    {
                        FillSymErrorTable((int)p_dr["ID"], "Expression", sErrString, (int)ElveRo.PG5.SymbolManager.SymbolErrors.ValueOutOfRange, true);
                        return false;
                    }

                    else if ((bIsAddress) && bAddressMode)
                    {
                        int iTempAdr = 0;
                        foreach (DataRow dr in SymbolTable.Rows)
                        {
                            if (dr != p_dr && object.Equals(p_dr["Type"], dr["Type"]))
                            {
                                if (FOverride.ContainsKey((int)dr["ID"]))
                                {

                                    string sTS, sTZ, sTA;

                                    bool bOverIsAddress = GetAddressSizeValue((string)dr["Expression"], out iTempAdr, out sTS, out sTA, out sTZ);

                                    if (bOverIsAddress && iTempAdr == Addr)
                                    {
                                        FillSymErrorTable((int)p_dr["ID"], "Expression", string.Format("{0} {1}", type, Addr.ToString()), (int)ElveRo.PG5.SymbolManager.SymbolErrors.AddressUsed, true);
                                        return false;
                                    }
                                }
                                else
                                {
                                    //Overlapping
                                    if ((int)dr["Address"] == Addr)
                                    {
                                        FillSymErrorTable((int)p_dr["ID"], "Expression", string.Format("{0} {1}", type, Addr.ToString()), (int)ElveRo.PG5.SymbolManager.SymbolErrors.AddressUsed, true);
                                        return false;
                                    }
                                }
                            }
                        }
                    }

                }
                ClearSymErrorTableforID((int)p_dr["ID"], "Expression");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Converts the block to a display string
        /// </summary>
        public string BlockToDisplayString(DataRow p_dr)
        {
            if (p_dr != null)
            {
                if (p_dr["Expression"].ToString().Length > 0)
                {
                    if (p_dr["FullName"].ToString().Length > 0)
                    {
                        return String.Format("{0} {1} [{2}]", p_dr["Type"].ToString(), p_dr["Expression"].ToString(), p_dr["FullName"].ToString());
                    }
                    return string.Format("{0} {1}", p_dr["Type"].ToString(), p_dr["Expression"].ToString());
                }
                return string.Format("{0} {1} ", p_dr["Type"].ToString(), p_dr["FullName"].ToString());
            }
            return "";
        }

        /// <summary>
        /// Checks the name of the tag
        /// </summary>
        public bool CheckTagName(string p_sName)
        {
            return p_sName.Length > 0 && ElveRo.PG5.Build.Sasm52.PcdIsSymbolValid(p_sName.Trim(), false) == 0;
        }

        bool CheckSymbolTags(DataRow p_dr)
        {
            string[] words;
            if (p_dr != null)
            {
                if (p_dr["Tags"].ToString().Length > 0)
                {
                    words = p_dr["Tags"].ToString().Split(new char[] { ',' });
                    foreach (string entry in words)
                    {
                        if (!CheckTagName(entry.Trim()))
                        {
                            FillSymErrorTable((int)p_dr["ID"], "Tags", entry, (int)ElveRo.PG5.SymbolManager.SymbolErrors.TagNameError, true);
                            return false;
                        }
                    }
                }
                ClearSymErrorTableforID((int)p_dr["ID"], "Tags");
            }
            return true;
        }

        /// <summary>
        /// Checks the value of the type
        /// </summary>
        public bool CheckTypeValue(string p_sType, string p_sValue, out string p_sError)
        {
            p_sError = "";
            try
            {
                DataType dt = GetDataType(p_sType);
                if (dt != DataType.AddressError)
                {
                    p_sError = ElveRo.PG5.Build.Utils.CheckAddressValue(dt, p_sValue);
                    if (p_sError != null)
                    {
                        return false;
                    }
                }
            }
            catch (Exception e)
            {
                if (e.GetType().Name != "NullReferenceException")
                {
                    p_sError = e.Message;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Gets the type of the data
        /// </summary>
        public DataType GetDataType(string p)
        {
            if (p == "F")
                return DataType.DbfFlag;
            if (p == "R")
                return DataType.DbfRFloat;
            if (p == "I")
                return DataType.DbfIreg;
            if (p == "O")
                return DataType.DbfOreg;
            if (p == "T")
                return DataType.DbfTimers;
            if (p == "C")
                return DataType.DbfCounters;
            if (p == "TEXT")
                return DataType.DbfText;
            if (p == "CONST")
                return DataType.DbfConstant;
            if (p == "K")
                return DataType.DbfConst;
            if (p == "COB")
                return DataType.DbfCOB;
            if (p == "PB")
                return DataType.DbfProgByte;
            if (p == "FB")
                return DataType.DbfFlagByte;
            if (p == "ST")
                return DataType.DbfSysText;
            if (p == "SB")
                return DataType.DbfSysFlagByte;
            if (p == "XOB")
                return DataType.DbfxOB;
            if (p == "TR")
                return DataType.DbfTextReg;
            if (p == "RAM DB" || p == "DB RAM")
                return DataType.DbfRamBytes;
            if (p == "DB")
                return DataType.DbfRamBytes;
            if (p == "RAM TEXT" || p == "TEXT RAM")
                return DataType.DbfText;
            if (p == "RF" || p == "R FLOAT")
                return DataType.DbfRFloat;
            if (p == "VOL F" || p == "VOLF" || p == "F VOL")
                return DataType.DbfFlag;
            if (p == "DBX")
                return DataType.DbfDBX;
            if (p == "")
                return DataType.DbfConstant;

            return DataType.AddressError;
        }

        /// <summary>
        /// Gets a table with all block types
        /// </summary>
        public System.Data.DataView GetBlockTable()
        {
            System.Data.DataTable table;
            System.Data.DataRow[] types;
            table = new DataTable("BlockTypeTable");
            table.Columns.Add("Name");
            table.Columns.Add("TypeString");
            types = TypeTable.Select();

            foreach (DataRow dr in types)
            {
                if ((bool)dr["BlockType"])
                {
                    table.Rows.Add(new object[] { dr["Name"].ToString(), dr["Name"].ToString() });
                }
            }
            return table.DefaultView;
        }

        /// <summary>
        /// Gets a table with all scopes
        /// </summary>
        [ComVisible(false)]
        public System.Data.DataView GetScopeTable(bool p_bBlock)
        {
            System.Data.DataTable table;
            table = new DataTable("ScopeTable");
            table.Columns.Add("Scope");
            table.Columns.Add("ScopeID");
            table.Rows.Add(new object[] {"Local", 3});
            table.Rows.Add(new object[] { "Public", 1 });
            table.Rows.Add(new object[] { "External", 2 });
            if (p_bBlock)
            {
                table.Rows.Add(new object[] { "Internal", 0 });
                table.Rows.Add(new object[] { "Temporary", 4 });
            }
            return table.DefaultView;            
        }

        public System.Data.DataView GetTypeTable(bool bBlocks)
        {
            System.Data.DataTable table;
            System.Data.DataRow[] types;

            table = new DataTable("TypesTable");
            table.Columns.Add("Name");
            string strExpression = "";
            if (bBlocks)
            {
                strExpression = "BlockType = False";
            }
            types = TypeTable.Select(strExpression);

            foreach (DataRow dr in types)
            {
                table.Rows.Add(new object[] {dr["Name"].ToString()});
            }
            return table.DefaultView;
        }

        /// <summary>
        /// Creates a group and copies its content to the selected target
        /// </summary>
        public bool CreateGroupFrom(int p_ID, int p_iOwner)
        {
            bool bRet = false;
            DataRow drSource = GroupTable.FindByID(p_ID);
            DataRow drTarget = GroupTable.FindByID(p_iOwner);
            if (drSource != null && drTarget != null)
            {
                int iNewGroup = AddGroupFrom(p_ID, p_iOwner);
                bRet = CopyContent(p_ID, iNewGroup);
            }
            return bRet;
        }

        /// <summary>
        /// Copies the content to a target
        /// </summary>
        public bool CopyContent(int p_Source, int p_Target)
        {
            bool bRet = true;
            string strExpression = string.Format("GroupID = {0} AND Deleted = 0 AND Hidden = 0", p_Source.ToString());
            try
            {
                DataRow[] drFound = SymbolTable.Select(strExpression);
                foreach (DataRow dr in drFound)
                {
                    AddSymbolFrom((int)dr["ID"], p_Target);
                }

                drFound = GroupTable.Select(strExpression);
                foreach (DataRow dr in drFound)
                {
                    int iNewParent = AddGroupFrom((int)dr["ID"], p_Target);
                    CopyContent((int)dr["ID"], iNewParent);
                }
            }
            catch
            {
                bRet = false;
            }
            return bRet;
        }

        /// <summary>
        /// Adds a group with specified ID
        /// </summary>
        public int AddGroupFrom(int p_ID, int p_iOwner)
        {
            int iNewID = 0;

            DataRow drSource = GroupTable.FindByID(p_ID);
            DataRow drTarget = GroupTable.FindByID(p_iOwner);
            if (drSource != null && drTarget != null)
            {
                FUserSymbol = false;

                DataRow drNew = GroupTable.NewRow();
                drNew["Name"] = drSource["Name"];
                drNew["GroupID"] = p_iOwner;
                drNew["BlockID"] = drSource["BlockID"];
                drNew["Source"] = drSource["Source"];
                drNew["Deleted"] = 0;
                drNew["Hidden"] = 0;
                GroupTable.Rows.Add(drNew);
                FUserSymbol = true;
                iNewID = (int)drNew["ID"];
            }
            return iNewID;
        }

        /// <summary>
        /// Adds a symbol with specified id
        /// </summary>
        public int AddSymbolFrom(int p_ID, int p_iGroup)
        {
            int iNewID = 0;

            DataRow drSource = SymbolTable.FindByID(p_ID);
            if (drSource != null)
            {
                FUserSymbol = false;

                DataRow drNew = SymbolTable.NewRow();
                drNew["Name"] = drSource["Name"] + "_copy";
                drNew["Comment"] = drSource["Comment"];
                drNew["Expression"] = drSource["Expression"];
                drNew["Type"] = drSource["Type"];
                drNew["ScopeID"] = drSource["ScopeID"];
                drNew["GroupID"] = p_iGroup;
                drNew["BlockID"] = drSource["BlockID"];
                drNew["ReadOnly"] = false;
                drNew["Size"] = drSource["Size"];
                drNew["SortIndex"] = (int)drSource["SortIndex"] + 1;
                drNew["Source"] = drSource["Source"];
                drNew["Deleted"] = 0;

                SymbolTable.Rows.Add(drNew);
                FUserSymbol = true;
                iNewID = (int)drNew["ID"];
            }

            return iNewID;
        }

        /// <summary>
        /// Adds a symbol
        /// </summary>
        public int AddSymbolI(string p_sName, string p_sType, string p_sExpr, string p_sInit, string p_sCmt, int p_iScope, int p_iBlock, bool p_bReadOnly, string p_Module, int p_Address, int p_Size)
        {
            int iGroup = -1;
            string sSymbol = p_sName;

            FUserSymbol = false;

            DataRow newRow = SymbolTable.NewRow();

            if (FBlockTypes.ContainsKey(p_sType))
            {
                newRow["IsBlock"] = 1;
            }

            //check for group in name
            if (p_sName.StartsWith("__lequ"))
            {
                iGroup = -1;
            }
            else if (!p_sName.StartsWith(";") && p_sName.Contains("."))
            {
                int index = p_sName.LastIndexOf('.');
                string sGroup = p_sName.Substring(0, index);
                if (!FInited && String.Compare(sGroup, m_LastGroupName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    iGroup = m_LastGroupID;
                }
                else
                {
                    iGroup = AddGroupI(sGroup, "", p_iBlock, false, false, false, true);
                    if (iGroup > -1)
                    {
                        m_LastGroupName = sGroup;
                        m_LastGroupID = iGroup;
                    }
                }

                if (iGroup != -1)
                {
                    sSymbol = p_sName.Substring(index + 1);
                }
                else
                {
                    sSymbol = p_sName;
                }
            }
            else
            {
                sSymbol = p_sName;
            }

            newRow["Name"] = sSymbol;
            
            if (!SymbolTable.Columns["FullName"].ReadOnly)
            {
                if (SymbolTable.Columns["FullName"].Expression == null || SymbolTable.Columns["FullName"].Expression.Length == 0)
                {
                    newRow["FullName"] = p_sName;
                }
            }

            newRow["OriginalName"] = p_sName;
            newRow["Comment"] = p_sCmt;
            newRow["Expression"] = p_sExpr;
            newRow["Type"] = p_sType.ToUpper();
            newRow["ScopeID"] = p_iScope;
            newRow["GroupID"] = iGroup;
            newRow["BlockID"] = p_iBlock;
            newRow["ReadOnly"] = p_bReadOnly; // System symbols

            newRow["Address"] = p_Address;
            newRow["Size"] = p_Size.ToString();
            newRow["SortIndex"] = 0;
            newRow["Source"] = p_Module;
            newRow["Deleted"] = 0;
            newRow["UseLocalDecl"] = 0;
            SymbolTable.Rows.Add(newRow);

            FUserSymbol = true;

            int id = (int)newRow["ID"];
            if (m_bUseOverride)
            {
                AddOverrideInfoI(id, m_st);
            }
            newRow["SortIndex"] = id;
            return id;
        }

        /// <summary>
        /// Creates the block table
        /// </summary>
        public void CreateBlockTable()
        {
            BlockTable.Clear();
            DataRow[] drFound = SymbolTable.Select("IsBlock = 1");
            DataRow drNew = BlockTable.NewRow();
            drNew["BlockID"] = -1;
            drNew["FullName"] = "";
            BlockTable.Rows.Add(drNew);
            foreach (DataRow dr in drFound)
            {
                drNew = BlockTable.NewRow();
                drNew["BlockID"] = (int)dr["ID"];
                if (dr["FullName"].ToString().Length > 0)
                {
                    drNew["FullName"] = dr["FullName"];
                }
                else
                {
                    drNew["FullName"] = string.Format("{0} {1}", dr["Type"].ToString(), dr["Expression"].ToString());
                }
                BlockTable.Rows.Add(drNew);
            }
        }

        /// <summary>
        /// Clears the groupnames list
        /// </summary>
        public void ClearGroupNameList()
        {
            if (m_sGroupReplace != null)
            {
                m_sGroupReplace.Clear();
            }
        }

        /// <summary>
        /// Adds a group to the specified parent
        /// </summary>
        public int AddGroupTo(string p_sName, int p_Parent, bool p_bIndexing)
        {
            string sFullName;
            string[] parts;
            if(m_sGroupReplace == null)
            {
                m_sGroupReplace = new System.Collections.Hashtable();
            }
            DataRow drFound = GroupTable.FindByID(p_Parent);
            if (drFound != null || p_Parent == -1)
            {
                if(p_sName.EndsWith("."))
                {
                    p_sName = p_sName.Remove(p_sName.Length - 1);
                }
                parts = p_sName.Split(new char[] {'.'});
                if (p_Parent == -1)
                {
                    sFullName = parts[0];
                }
                else
                {
                    sFullName = string.Format("{0}.{1}", drFound["FullName"].ToString(), parts[0]);
                }
                string strExpression = string.Format("FullName = '{0}'", sFullName);
                DataRow[] drFounds = GroupTable.Select(strExpression);
                if (drFounds.Length > 0)
                {
                    if (p_bIndexing)
                    {
                        //Check if there is an existing Level Name not equal orginal name (postfixed)
                        string topLevelName = parts[0];
                        if (m_sGroupReplace.ContainsKey(topLevelName))
                        {
                            System.Text.StringBuilder sbFullName = new System.Text.StringBuilder();
                            sbFullName.Append((p_Parent == -1 ? m_sGroupReplace[topLevelName].ToString() :
                                                                string.Format("{0}.{1}", drFound["FullName"].ToString(), m_sGroupReplace[topLevelName].ToString())));
                            for (int i = 1; i < parts.Length; i++)
                            {
                                sbFullName.Append(String.Format(".{0}", parts[i]));
                            }
                            sFullName = sbFullName.ToString();
                        }
                        else
                        {
                            //Index suchen
                            int iIndex = 0;
                            int iStart = -1;
                            for (int i = topLevelName.Length - 1; i > 0; i--)
                            {
                                if (!Char.IsDigit(topLevelName[i]))
                                {
                                    break;
                                }
                                iStart = i;
                            }
                            if (iStart > -1)
                            {
                                if (Int32.TryParse(topLevelName.Substring(iStart), out iIndex))
                                {
                                    iIndex++;
                                }
                                topLevelName = topLevelName.Remove(iStart);
                            }
                            string sParentTree = p_Parent == -1 ? "" : string.Format("{0}.", drFound["FullName"].ToString());
                            while (true)
                            {
                                sFullName = string.Format("{0}{1}{2}", sParentTree, topLevelName, iIndex.ToString());
                                strExpression = string.Format("FullName = '{0}'", sFullName);
                                drFounds = GroupTable.Select(strExpression);
                                if (drFounds.Length == 0)
                                {
                                    break;
                                }
                                iIndex++;
                            }

                            m_sGroupReplace.Add(parts[0], string.Format("{0}{1}", topLevelName, iIndex.ToString()));
                            System.Text.StringBuilder sbFullName = new System.Text.StringBuilder();
                            sbFullName.Append(sFullName);
                            for (int i = 1; i < parts.Length; i++)
                            {
                                sbFullName.Append(String.Format(".{0}", parts[i]));
                            }
                            sFullName = sbFullName.ToString();
                        }
                    }
                    else
                    {
                        sFullName = p_Parent == -1 ? p_sName : string.Format("{0}.{1}", drFound["FullName"].ToString(), p_sName);
                    }

                    int foundIndex = AddGroupI(sFullName, "", -1, false, false, true, false);
                    ResetGroupDeleted(foundIndex);
                    return foundIndex;
                }
                else
                {
                    if (!m_sGroupReplace.ContainsKey(parts[0]))
                    {
                        m_sGroupReplace.Add(parts[0], parts[0]);
                    }
                    sFullName = p_Parent == -1 ? p_sName : string.Format("{0}.{1}", drFound["FullName"].ToString(), p_sName);
                    int id = AddGroupI(sFullName, "", -1, false, false, true, false);
                    ResetGroupDeleted(id);
                    return id;
                }
            }
            return -1;
        }


        /// <summary>
        /// Adds the group
        /// </summary>
        public int AddGroupI(string p_sName, string p_sComment, int p_iBlock, bool p_bReadOnly, bool p_bHidden, bool p_bDeleted, bool p_bSetState)
        {
            if (p_sName.EndsWith("."))
            {
                p_sName = p_sName.Remove(p_sName.Length - 1);
            }

            int iGroup = GetGroupI(p_sName, "", p_iBlock, p_bHidden);
            try
            {
                if (iGroup == -1)
                {
                    string[] sNames = p_sName.Split(new char[] { '.' });

                    if (p_sName.EndsWith("."))
                    {
                        return -1;
                    }

                    foreach (string s in sNames)
                    {
                        if (string.IsNullOrEmpty(s))
                        {
                            return -1;
                        }
                    }

                    string sFull = "";
                    int nPID = -1;

                    foreach (string sName in sNames)
                    {
                        if (sName.Length > 0)
                        {
                            if (sFull.Length > 0)
                            {
                                sFull = sFull + "." + sName;
                            }
                            else
                            {
                                sFull = sName;
                            }
                            if (sNames.Length > 1)
                            {
                                iGroup = GetGroupI(sFull, "", p_iBlock, p_bHidden);
                            }

                            if (iGroup == -1)
                            {
                                DataRow drNew = GroupTable.NewRow();
                                drNew["Name"] = sName;
                                drNew["BlockID"] = p_iBlock;
                                drNew["Source"] = "";
                                drNew["Description"] = p_sComment;
                                drNew["GroupID"] = nPID;
                                drNew["ReadOnly"] = p_bReadOnly;
                                if (m_bLockSystemGroups && nPID == -1 && sName.Length == 1)
                                {
                                    drNew["ReadOnly"] = true;
                                }
                                drNew["FullName"] = sFull;
                                if (p_bSetState)
                                {
                                    drNew["Deleted"] = p_bDeleted == true ? 0 : 1;
                                }
                                else
                                {
                                    drNew["Deleted"] = p_bDeleted == true ? 1 : 0;
                                }
                                drNew["Hidden"] = p_bHidden;

                                GroupTable.Rows.Add(drNew);
                                if (p_bSetState)
                                {
                                    drNew["Deleted"] = p_bDeleted == true ? 1 : 0;
                                }
                                iGroup = (int)drNew["ID"];

                                if(!FInited)
                                {
                                    string key = string.Format("FullName='{0}' AND Hidden={1}", sFull, p_bHidden.ToString()).ToLower();
                                    if(!m_grCache.ContainsKey(key))
                                        m_grCache.Add(key, iGroup);
                                }
                            }
                            nPID = iGroup;
                        }
                    }
                }
            }
            catch
            {
            }
            return iGroup;
        }

        /// <summary>
        /// Gets the group
        /// </summary>
        public int GetGroupI(string p_sName, string p_sSource, int p_iBlock, bool p_bHidden)
        {
            string strExpression = string.Format("FullName='{0}' AND Hidden={1}", p_sName, p_bHidden.ToString());
            if(!FInited && m_grCache.ContainsKey(strExpression.ToLower()))
            {
                return (int)m_grCache[strExpression.ToLower()];
            }

            if (!Inited)
            {
                return -1;
            }

            try
            {
                DataRow[] drGroups = GroupTable.Select(strExpression);
                if (drGroups.Length > 0)
                {
                    return (int)drGroups[0]["ID"];
                }
                return -1;
            }
            catch
            {
                return -1;
            }
        }

    }
}

#pragma warning restore 1591
