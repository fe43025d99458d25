namespace ElveRo.PG5.Build
{
    /// <summary>
    /// A symbol entry of the assembler's symbol data: the scope numbers that the symbol database
    /// stores in its ScopeID column.
    /// </summary>
    public class SymbolEntry
    {
        public const int DB_SCOPE_EXTERN = 2;
    }
}
