using System;
using System.Runtime.InteropServices;

namespace ElveRo.PG5.Build
{
    public static partial class Sasm52
    {
        /// <summary>The answers of PcdIsSymbolValid.</summary>
        public enum SYMVALID
        {
            SYMBOL_VALID = 0,
            FIRST_CHAR_INVALID = 1,
            INVALID_CHARACTERS = 2,
            RESERVED_WORD = 3,
            SYMBOL_TOO_LONG = 4,
            SYMBOL_TOO_SHORT = 5
        }

        /// <summary>Checks a symbol name (with '.' between group names when bGroups); 0 when valid, else a SYMVALID.</summary>
        [DllImport(sDll, CharSet = CharSet.Ansi)]
        public static extern int PcdIsSymbolValid(string sSymbol, bool bGroups);
    }
}
