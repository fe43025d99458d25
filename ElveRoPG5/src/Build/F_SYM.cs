using System;

namespace ElveRo.PG5.Build
{
    /// <summary>
    /// The flags of a declared symbol (SymReader.SymDecl.Flags): its scope, from the declaring
    /// keyword, and what the type keyword and the $ATTR lines before it add.
    /// </summary>
    [Flags]
    public enum F_SYM
    {
        F_NONE = 0,
        F_PUBLIC = 0x0001,                  // PEQU
        F_EXTERN = 0x0002,                  // EXTN
        F_GLOBALPRIV = 0x0004,              // TEQU
        F_PRIVATE = 0x0008,                 // LEQU
        F_RAM = 0x0010,                     // DB RAM, TEXT RAM
        F_VOLATILE = 0x0020,                // F VOL
        F_USE_LOCAL_PRECISION = 0x0040,     // $ATTR INFO=K: a constant
        F_REAL_AS_FLOAT = 0x0080,           // $ATTR INFO=FLOAT: a register that holds a float
        F_TAGLIST = 0x0100                  // $ATTR TAGS=: sTagNames holds the tags
    }
}
