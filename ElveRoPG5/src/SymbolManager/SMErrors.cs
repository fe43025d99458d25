using System;
using System.Data;

namespace ElveRo.PG5.SymbolManager
{
	/// <summary>
	/// errors returned from PG5 functions and DBS052. all &lt; 16000
	/// </summary>
	public enum SymbolErrors
	{
        /// <summary>
        /// First and Last are sentinels one outside the real codes (6000 to 6043), used for range
        /// checks.
        /// </summary>
        First = 5999,
		GroupNameError = 6000,      // group name missing
		MissingName = 6001,         // symbol name is missing
		NameExists = 6002,          // name already in linkfile
		NameContainsDot = 6003,     // name with dot
		/// <summary>
		/// Base for name check results: CheckName adds the checker code to this value.
		/// </summary>
		NameInvalid = 6004,         // name not valid
		NameInvalidFirstChar = 6005,// first char not valid
		NameContainsInvalidChars = 6006,    // other char not valid
		NameContainsReservedWord = 6007,    // reserved or internal name
		NameLong = 6008,            // symbol name too long.
		NameShort = 6009,           // symbol name short
        TypeError = 6010,           // unknown type selected
		ValueOutOfRange = 6011,     // value or address does not fit to type
		TypeOutOfRange = 6012,      // value does not fit type
		InitOutOfRange = 6013,      // init value does not fit
		DBSize = 6014,              // table to small 
		InternalError = 6015,       // panic
		TagNameError = 6016,        // tag name wrong
		ExpressionCheck = 6017,     // expression syntax wrong
		AddressUsed = 6018,         // address already in use - duplicate Write
		InvalidScope = 6019,        // scope not valid
		/// <summary>
		/// The limit is in bytes, not characters.
		/// </summary>
		CommentLong = 6020,         // comment more than 256 bytes
		SymbolUsed = 6021,          // symbol has address.
        BuildError = 6022,          // general build error 
        GroupNameExists = 6023,         // group name exists
        GroupNameLong = 6024,           // group name too long
        GroupNameShort = 6025,          // group name too short
        InvalidNameScope = 6026,        // scope in name not valid
        InvalidRange = 6027,            // in import string
        MissingNameOrExpression = 6028, // missing name
        MissingType = 6029,             // type is required
        EmptySymbol = 6030,             // empty name in table
        FileError = 6031,               // file handling error
        OutOfRange = 6032,              // os idx is out of range
        InWrongRange = 6033,            // os address is not assigned to correct range
        RangeNotDefined = 6034,         // range is not defined in hw
        SmallRange = 6035,
        AddressCannotAssigned = 6036,
        InDynRange = 6037,
        IndexOverflow = 6038,
        GroupNesting = 6039,
        MissingValue= 6040,
        DBItem= 6041,
        Subitems= 6042,
        NoArraySize = 6043,
        Last = 6044 
	}
	/// <summary>
	/// warnings. no error
	/// </summary>
	public enum SymbolWarning 
	{
        /// <summary>
        /// Warnings use 6500 to 6507, a separate band from errors and editor errors.
        /// </summary>
        First = 6499,
        NameExists = 6500,
		MissingSymbol = 6501,		// symbol name is missing
		ValueUsed = 6502,			// value already in use by another symbol
		InternalSymbol = 6503,      // internal symbol
        MissingType = 6504,
        HasExpression = 6505,   // symbol has expression
        HasAddress = 6506,      // symbol has address
        ShortGroupName= 6507,   // short group
        Last = 6508
	}
    /// <summary>
    /// errors related to symbol Editor and SE842
    /// </summary>
    public enum EditorErrors
	{
        /// <summary>
        /// Editor codes live in 6300 to 6314, between the symbol error and warning bands.
        /// </summary>
        First = 6299,
        Action = 6300,		            // action failed
        MoveGlobals = 6301,
        Editing = 6302,		            // cannot edit symbol
        FileNotSaved = 6303,
        NoDevice = 6304,		        // device not selected
        PcdSymOpenError = 6305,
        SPMNotRunning = 6306,
        DeviceNotOpen = 6307,
        FileNotLinked = 6308,
        BuildRequired = 6309,
        MemoryError = 6310,
        PcdSymError = 6311,
        ParameterError = 6312,
        NoAddressConfig = 6313, // no address config
        ConfFileMissing = 6314, // no PG5 symbols
        Last = 6315		
	}
    /// <summary>
    /// symbol mgmt errors in build.
    /// </summary>
    public enum BuildErrors
    {
        /// <summary>
        /// Bounds of the band kept for build errors.
        /// </summary>
        First = 999,
        Last = 1999 // codes >= 1000 are special errors internal Sasm as well.
    }
    /// <summary>
    /// Undo step kinds.
    /// </summary>
    public enum UndoStep
    {
        /// <summary>
        /// Values start at zero and follow declaration order; inserting a member in the middle
        /// renumbers the rest.
        /// </summary>
        Delete = 0, Insert, Update,
        Paste, Drop, Cut,
        Indexing, Replace, Renumber,
        DeleteUnused,
        MoveToGlobals,
        PreGroup,
        MoveUp, MoveDown
    }
    /// <summary>
    /// function occurs when symbol id is located. used by bookmark
    /// </summary>
    public delegate void SymbolSelectedDelegate(int id, int itype);
    public delegate void SelectSymbolDelegate(int id, int itype);
    public delegate void StoreCurrentState(bool bSave);
    /// <summary>
    /// function for displaying undo in syse
    /// </summary>
    public delegate void DisplayUndoRow(DataRow dr, string UpdatedCol, int session);

}
