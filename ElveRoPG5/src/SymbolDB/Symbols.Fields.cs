namespace ElveRo.PG5.SymbolDB {
    using System;
    using System.Collections;
    using System.Data;
    using ElveRo.PG5.Build;

    /// <summary>
    /// The state of Symbols that its other parts use: scopes and media, the lookup tables, the
    /// undo, change and mark lists, and the owner file.
    /// </summary>
    public partial class Symbols : DataSet {

        /// <summary>Symbol scope, the ScopeID column (see GetScopeTable).</summary>
        public enum Scopes {
            Text_Private = 0,
            Public = 1,
            External = 2,
            Local = 3,
            Private = 3,
            Module = 3,
            Local_Private = 4,
            Imported = 5
        }

        /// <summary>Media of the type table, its ID column.</summary>
        public enum Medias {
            Undefined = 0,
            Register, Flag, Input, Output, Timer, Counter, Constant, DB, Text, K,
            COB, PB, FB, SB, XOB, MACRO, TR, ST,
            RAMDB, RAMText, RF, VOLF
        }

        /// <summary>Groups share the error table with symbols, their IDs moved up by this offset.</summary>
        public const int GROUP_OFFSET = 1000000;

        /// <summary>The file that the symbols were read from, its project and device.</summary>
        public string FOwner = "";
        public string m_sProject = "";
        public string m_sDevice = "";
        public bool FUserSymbol = true;
        public bool FLocal = false;
        /// <summary>Media type names (upper case) to type names; block type names to type IDs.</summary>
        public Hashtable FMediaTypes = new Hashtable();
        public Hashtable FBlockTypes = new Hashtable();
        /// <summary>Override information (stOverride) by symbol ID.</summary>
        public Hashtable FOverride = new Hashtable();
        bool FUpdate;
        bool m_AutoUpdated;
        static Scanner m_scanner;
        /// <summary>Number of symbols with the same FullName, for the fast duplicate check.</summary>
        internal Hashtable m_LocalNames = new Hashtable();
        Hashtable m_grCache = new Hashtable();
        Hashtable m_UndoSteps = new Hashtable();
        Hashtable m_Changes = new Hashtable();
        Hashtable m_Edited = new Hashtable();
        ArrayList m_Marked = new ArrayList();
        ArrayList m_MarkedGr = new ArrayList();
        bool m_bEnableClearMarked = true;
        string m_LastGroupName = "";
        int m_LastGroupID = -1;
        string m_sOldGroupName;
        string m_sOldValue;
        string m_sOldName;
        string m_sColumn;

        /// <summary>
        /// True when the symbol's column has an undo step (as IsGroupChanged for groups).
        /// </summary>
        public bool IsSymbolChanged(int p_ID, string p_sColumn, bool p_bParentGroup) {
            DataRow dr = SymbolTable.FindByID(p_ID);
            if (UndoSymTable.Select(string.Format("SourceTable = 'SymbolTable' AND ClientID = {0} AND ColName = '{1}'", p_ID, p_sColumn)).Length > 0)
                return true;
            return p_bParentGroup && dr != null && (int)dr["GroupID"] != -1 && p_sColumn == "FullName" && IsGroupChanged((int)dr["GroupID"], p_sColumn, p_bParentGroup);
        }

        /// <summary>The column of the symbol's last undo (or redo) step, null when it has none.</summary>
        public string GetSymbolChangeColumn(int p_ID, bool p_bUndo) {
            DataRow[] rows = (p_bUndo ? (DataTable)UndoSymTable : RedoSymTable).Select(string.Format("SourceTable = 'SymbolTable' AND ClientID = {0}", p_ID), "timestamp DESC");
            return rows.Length > 0 ? rows[0]["ColName"].ToString() : null;
        }

        /// <summary>
        /// The sort index that follows the last symbol of the group; -2 takes all symbols.
        /// </summary>
        public int GetLastSortIndex(int p_iGroup) {
            object o = SymbolTable.Compute("MAX(SortIndex)", p_iGroup == -2 ? "" : string.Format("GroupID = {0}", p_iGroup));
            return o == DBNull.Value ? 0 : (int)o + 1;
        }
    }
}
