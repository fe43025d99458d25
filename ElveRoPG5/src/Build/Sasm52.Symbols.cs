using System;
using System.Globalization;

namespace ElveRo.PG5.Build
{
    /// <summary>
    /// The assembler library's symbol-name check and evaluation of constant expressions.
    /// </summary>
    public static partial class Sasm52
    {
        /// <summary>Results of PcdIsSymbolValid.</summary>
        public enum SYMVALID
        {
            NO_ERROR = 0,
            ERR_FIRST_CHAR = 1,     // first character is not a letter
            ERR_INVALID_CHAR = 2,   // character other than letter, digit or '_'
            ERR_RESERVED = 3,       // reserved word
            ERR_BIG_LEN = 4,        // longer than 80 characters
            ERR_SMALL_LEN = 5       // shorter than 2 characters
        }

        /// <summary>Media, types and directives of the assembler, which no symbol may be named.</summary>
        static readonly string[] sReserved = { "R", "F", "I", "O", "T", "C", "K", "X", "DB", "TEXT", "COB", "PB", "FB", "SB",
            "XOB", "ST", "TR", "EQU", "PEQU", "TEQU", "EXTN", "DOC", "DEF", "LEQU" };

        /// <summary>
        /// Checks a symbol name: a letter, then letters, digits and '_', 2 to 80 characters, not a
        /// reserved word. With bGroups the name may be a path of such names joined by '.'.
        /// Gives 0 or a SYMVALID error.
        /// </summary>
        public static int PcdIsSymbolValid(string sName, bool bGroups)
        {
            return CheckName(sName, bGroups, false);
        }

        /// <summary>As PcdIsSymbolValid for the internal names of the assembler, which may begin with '_'.</summary>
        public static int PcdIsInternalSymbolValid(string sName, bool bGroups)
        {
            return CheckName(sName, bGroups, true);
        }

        static int CheckName(string sName, bool bGroups, bool bInternal)
        {
            if (sName.Length > 80)
                return (int)SYMVALID.ERR_BIG_LEN;
            if (sName.Length < 2)
                return (int)SYMVALID.ERR_SMALL_LEN;
            foreach (string sPart in bGroups ? sName.Split('.') : new string[] { sName })
            {
                if (sPart.Length == 0)
                    return (int)SYMVALID.ERR_INVALID_CHAR;
                if (!char.IsLetter(sPart[0]) && !(bInternal && sPart[0] == '_'))
                    return (int)SYMVALID.ERR_FIRST_CHAR;
                foreach (char ch in sPart)
                {
                    if (!char.IsLetterOrDigit(ch) && ch != '_')
                        return (int)SYMVALID.ERR_INVALID_CHAR;
                }
                if (Array.IndexOf(sReserved, sPart.ToUpperInvariant()) >= 0)
                    return (int)SYMVALID.ERR_RESERVED;
            }
            return (int)SYMVALID.NO_ERROR;
        }

        /// <summary>
        /// Evaluates an integer expression of decimal and hexadecimal (0x) numbers with + - * / %
        /// and parentheses. Gives 0, or 1 when the expression is not valid.
        /// </summary>
        public static int EvaluateExpression(string sExpression, out int iValue)
        {
            int iPos = 0;
            iValue = 0;
            try
            {
                iValue = Sum(sExpression.Replace(" ", ""), ref iPos);
                return iPos == sExpression.Replace(" ", "").Length ? 0 : 1;
            }
            catch (Exception)
            {
                return 1;
            }
        }

        static int Sum(string s, ref int iPos)
        {
            int iValue = Product(s, ref iPos);
            while (iPos < s.Length && (s[iPos] == '+' || s[iPos] == '-'))
                iValue = s[iPos++] == '+' ? iValue + Product(s, ref iPos) : iValue - Product(s, ref iPos);
            return iValue;
        }

        static int Product(string s, ref int iPos)
        {
            int iValue = Factor(s, ref iPos);
            while (iPos < s.Length && (s[iPos] == '*' || s[iPos] == '/' || s[iPos] == '%'))
            {
                char op = s[iPos++];
                int iRight = Factor(s, ref iPos);
                iValue = op == '*' ? iValue * iRight : op == '/' ? iValue / iRight : iValue % iRight;
            }
            return iValue;
        }

        static int Factor(string s, ref int iPos)
        {
            if (s[iPos] == '-')
            {
                iPos++;
                return -Factor(s, ref iPos);
            }
            if (s[iPos] == '(')
            {
                iPos++;
                int iValue = Sum(s, ref iPos);
                if (s[iPos++] != ')')
                    throw new FormatException();
                return iValue;
            }
            int iStart = iPos;
            while (iPos < s.Length && char.IsLetterOrDigit(s[iPos]))
                iPos++;
            string sNumber = s.Substring(iStart, iPos - iStart);
            if (sNumber.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                return int.Parse(sNumber.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return int.Parse(sNumber, NumberStyles.None, CultureInfo.InvariantCulture);
        }
    }
}
