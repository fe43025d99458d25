/*
 * Tokenizing keeps its place in StartIndex and TokenLength. Each NextToken resumes right after the
 * previous token, skips whitespace and picks the token kind from the first character.
 * StartStringScan must come first, and GetTokenString then copies out whatever token the last
 * NextToken found.
 */
namespace ElveRo.PG5.Build
{
    /// <summary>
    /// Splits an expression into tokens. StartStringScan sets the text; each NextToken moves on to
    /// the next token, whose place in sLine is StartIndex and TokenLength.
    /// </summary>
    public class Scanner
    {
        public string sLine = "";
        public int StartIndex;
        public int TokenLength;

        public void StartStringScan(string s)
        {
            // Null is taken as empty text, so the first NextToken gives EOF.
            sLine = s ?? "";
            StartIndex = 0;
            TokenLength = 0;
        }

        public void GetTokenString(ref string s)
        {
            // Before any NextToken, and after EOF, TokenLength is 0 and this gives an empty
            // string.
            s = sLine.Substring(StartIndex, TokenLength);
        }

        public ScannerToken NextToken()
        {
            int i = StartIndex + TokenLength;
            while (i < sLine.Length && char.IsWhiteSpace(sLine[i]))
                i++;
            StartIndex = i;
            TokenLength = 0;
            if (i >= sLine.Length)
                return ScannerToken.EOF;
            char c = sLine[i];
            ScannerToken token = ScannerToken.INVALID;
            // Any character not matched below keeps this one-character length and INVALID, so the
            // next call moves past it.
            int end = i + 1;
            if (char.IsLetter(c) || c == '_')
            {
                // Dots stay inside an identifier, so "Grp.Motor_1" is one IDENTIFIER.
                while (end < sLine.Length && (char.IsLetterOrDigit(sLine[end]) || sLine[end] == '_' || sLine[end] == '.'))
                    end++;
                token = ScannerToken.IDENTIFIER;
            }
            else if (char.IsDigit(c))
            {
                token = ScannerToken.CONSTANT;
                // Letters run into the constant, so a hex number or a radix suffix stays in one
                // token. An 'E' after a "0x" start is a hex digit, so "0x1E" stays CONSTANT while
                // "1.5e3" turns LiteralReal.
                while (end < sLine.Length && (char.IsLetterOrDigit(sLine[end]) || sLine[end] == '.'))
                {
                    // A point or an exponent of a decimal number makes it a real.
                    if (sLine[end] == '.' || ((sLine[end] == 'E' || sLine[end] == 'e') && !sLine.Substring(i, end - i).StartsWith("0x")))
                        token = ScannerToken.LiteralReal;
                    end++;
                }
            }
            else if (c == '"' || c == '\'')
            {
                // There are no escapes: the next quote of the same kind closes the string, so
                // 'a"b' is one STRING. If the string is unclosed, the INVALID token runs to the
                // end and the next call gives EOF.
                end = sLine.IndexOf(c, i + 1);
                // An unclosed string is no token.
                if (end < 0)
                    end = sLine.Length;
                else
                {
                    end++;
                    token = ScannerToken.STRING;
                }
            }
            else if (c == '(')
                token = ScannerToken.L_PAREN;
            else if (c == ')')
                token = ScannerToken.R_PAREN;
            else if (c == ',')
                token = ScannerToken.COMMA;
            else if (c == '=')
                token = ScannerToken.ASSIGN;
            else if (c == '-')
                token = ScannerToken.MINUS;
            else if (c == ':' && end < sLine.Length && sLine[end] == '=')
            {
                end++;
                token = ScannerToken.ASSIGN_ASSOC;
            }
            else if (c == '^')
            {
                token = ScannerToken.T_EXOR;
                if (end < sLine.Length && sLine[end] == '=')
                {
                    end++;
                    token = ScannerToken.T_ASEXOR;
                }
            }
            TokenLength = end - i;
            return token;
        }
    }
}
