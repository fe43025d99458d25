namespace ElveRo.PG5.Build
{
    /// <summary>
    /// The tokens of an expression that the Scanner tells apart.
    /// </summary>
    public enum ScannerToken
    {
        EOF,            // end of the text
        INVALID,        // a character that begins no token
        IDENTIFIER,
        CONSTANT,       // an integer: decimal, 0x hex, or with a radix suffix
        LiteralReal,    // a number with a decimal point or an exponent
        STRING,         // text in double or single quotes
        L_PAREN,
        R_PAREN,
        COMMA,
        ASSIGN,         // =
        ASSIGN_ASSOC,   // :=
        MINUS,
        T_EXOR,         // ^
        T_ASEXOR        // ^=
    }
}
