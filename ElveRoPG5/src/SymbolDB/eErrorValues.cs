namespace ElveRo.PG5.SymbolDB
{
    /// <summary>
    /// Results of the symbol database's text parser (SymbolDataBase.SetSymbolParser, Insert).
    /// </summary>
    public enum eErrorValues
    {
        NoError = 0,
        FormatError = -1,   // the parser format names an unknown column
        ParseError = -2     // a line does not match the parser format
    }
}
