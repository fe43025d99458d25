/*
 * Defines named integer result codes, OK being zero.
 */
namespace ElveRo.PG5.SymbolManager
{
    public enum OpenResult
    {
        OK = 0,
        FileEdited = 2,
        FileReadOnly = 3,
        CantCreate = 4,
        NotExists = 5,
        NotPartOfDevice = 6,
        /// <summary>
        /// Value 1, though declared last.
        /// </summary>
        Failed = 1
    }
}
