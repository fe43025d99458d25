using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ElveRo.PG5.SymbolDB;

//this is the common interface for all symbol handler modules 
//it includes also the error type definitions

namespace ElveRo.PG5.DBInterface
{
    // this parameters are passed into the option-flag var to slect different reading/writing options
    public enum eOptionFlag
    {
        /// <summary>
        /// These values are single bits, so they can be combined. For example, Append | UseGroups
        /// is 0x0030.
        /// </summary>
        HideSection     =0x0001,//do not show the section in the PG5-File-Header in PG5 symbol ib
        NoIfInc         =0x0002,//ignore #If/#Includes
        SkipSBSTTRs     =0x0004,//do not import sbstr declarations explicit
        OnlySBSTTRs     =0x0008,//import only sbstr declarations
        Append		    =0x0010,//Append data
        UseGroups		=0x0020,//Do write #Symbol Group: Always used in RM-Symbol Format
        CheckExistSymbols=0x0040,//Look if symbols are allready existing
        OnlyGlobals		=0x0080,//Save only globals
        /// <summary>
        /// 0x100 is the same bit as 0x0100.
        /// </summary>
        SaveOnlyExtraLines=0x100,//Save only extra lines
        SaveExtraLines  =0x0200,// Save with specified extra lines

        UseSymbolID     =0x0400,// Save Columns with the unnique ID's instead of the Fullnames
        UnGroupedExtn   =0x0800,// Ihnore: "#Symbol 1" & save symbols without group 
        IgnoreTextDBData=0x1000 // Ignore the data base data recovered in textlines and syncronize totaly with DataBase
    }
    
    /*
     * eErrorType : error type for the symbol library
     * 
     */
    public enum eErrorType
    {
      /// <summary>
      /// Error codes are consecutive, starting at 6400.
      /// </summary>
      FileError = 6400,             //catched file system error
      DataBaseError=6401,           //catched error in data base access
      FormatError=6402,             //file has a bad syntax
      SystemError=6403              //catched error from callback module
    }


    //This is the error structure passed to the application
    //the strings are marshalled as fixed size unmanaged strings here 
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct StErrorMessage
    {
        /// <summary>
        /// The layout is sequential with Pack = 1, so field order and string sizes fix the
        /// unmanaged layout. Changing them breaks code that reads this structure.
        /// </summary>
        public eMsgType type;//for now only error and warning is supported
        public int ErrorID;
        /// <summary>
        /// ByValTStr allots 1024 characters including the terminator, so at most 1023 are kept and
        /// longer text is cut.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4*256)]
        public string Description;  
        /// <summary>
        /// The buffer holds 260 characters including the terminator.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string Module;        
        /// <summary>
        /// The buffer holds 48 characters including the terminator.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 48)]
        public string Source;
        
    }

    /// <summary>
    /// Each DCC handler implements this interface
    /// </summary>
    //Interface name to load (reflection loads the plugin dlls and searches for classes that support this interface)
    //note: This interfaces does not suport the symbol comment currently (column #6)
    public interface ISymbolDBHandler
    {
        /// <summary>
        /// A comma-separated list. GetImporterFromFile splits it on commas and looks for an entry
        /// that equals the lowercase ".ext" after a leading "*".
        /// </summary>
        string Extension {get;}//Get extension of the DCC-file which will be handled (including)
        string Description { get;}
        /// <summary>
        /// When false, CreateExtensionList leaves this handler out of export lists.
        /// </summary>
        bool IsExportable { get;}

        //Open or import a file
        bool OpenFile(string sFile, SymbolDataBase db);
        //Convert a string to a (symbol) database
        bool AddSymbolsFromString(string sLines, SymbolDataBase db);
        //save a database
        bool SaveFile(string sFile, SymbolDataBase db, string filter);//interface fromSDB42
        
        //p_IDList is a parameter deciding wether the ids or fullnames are stored in the file-column
        //note: with the last parameter it is possible to select the ids of the symbol
        bool SaveFileFromID(string sFile, SymbolDataBase db, Symbols symTable, System.Collections.Generic.List<int> p_IDList);
        
        //Convert a databse to a string
        bool SaveToString(ref string sLines, SymbolDataBase db, string sFilter);//interface for SDB42

        //get the number of errors that have occured this far(during a transmission)
        int GetErrorCount();
        //get a message for a certain index of the internally created error message buffer
        bool GetErrorMessage(int index, ref StErrorMessage st);
        //clear the read-internal messages before importing a new file or saving a symboldatabase
        void ClearErrors();

        //SET/get specific functions of the import
        int OptionFlag{get;set;}//used to set various import specific switches (settable from the property window)
    }
}
