namespace ElveRo.PG5.Build
{
    /// <summary>
    /// The data type of a declared symbol, as the symbol reader gives it. The comment of each
    /// member names its type keyword in a symbol file; CSUB, CSUBEND and FUNCTION are the
    /// sequential blocks, which a library leaves out. The Dbf members are the kinds of address
    /// that a value of a type is checked against (Utils.CheckAddressValue).
    /// </summary>
    public enum DataType
    {
        DEFINITION,     // no type keyword: the symbol stands for its value
        INPUT,          // I
        OUTPUT,         // O
        BIT,            // F
        REAL,           // R
        TIMER,          // T
        COUNTER,        // C
        CONSTANT,       // K
        TEXTSTART,      // TEXT, X
        DBSTART,        // DB
        PCODE,          // COB
        SUBEND,         // XOB
        SUBROUTINE,     // PB
        FUNCEND,        // FB
        CSUB,           // SB
        CSUBEND,        // ST
        FUNCTION,       // TR
        MACRO,          // MACRO

        DbfFlag,
        DbfRFloat,
        DbfIreg,
        DbfOreg,
        DbfTimers,
        DbfCounters,
        DbfText,
        DbfConstant,
        DbfConst,
        DbfCOB,
        DbfProgByte,
        DbfFlagByte,
        DbfSysText,
        DbfSysFlagByte,
        DbfxOB,
        DbfTextReg,
        DbfRamBytes,
        DbfDBX,
        AddressError
    }
}
