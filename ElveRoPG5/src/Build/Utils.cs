using System;
using System.Globalization;

namespace ElveRo.PG5.Build
{
    /// <summary>
    /// Helpers of the assembler for the symbol database: the type keyword of a data type and the
    /// check and format of an address value.
    /// </summary>
    public static class Utils
    {
        static readonly string[] sTypeStrings = { "", "I", "O", "F", "R", "T", "C", "K", "TEXT", "DB",
            "COB", "XOB", "PB", "FB", "SB", "ST", "TR", "MACRO" };

        /// <summary>The type keyword of a symbol file (see DataType); empty for a definition.</summary>
        public static string GetDataTypeString(DataType type)
        {
            return (int)type < sTypeStrings.Length ? sTypeStrings[(int)type] : "";
        }

        /// <summary>
        /// Checks the address part of a value (before any [size], (expression) or := init): a
        /// number must be a whole number, not negative but for constants, or a real for a float
        /// register. A symbol or expression is left to the assembler. Gives null or the error.
        /// </summary>
        public static string CheckAddressValue(DataType type, string sValue)
        {
            string sAddress = sValue.Split('[', '(', ':')[0].Trim();
            if (sAddress.Length == 0 || !(char.IsDigit(sAddress[0]) || sAddress[0] == '-' || sAddress[0] == '+'))
                return null;
            bool bConstant = type == DataType.DbfConstant || type == DataType.DbfConst;
            int iValue;
            double dValue;
            if (int.TryParse(sAddress, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out iValue) && (iValue >= 0 || bConstant))
                return null;
            if ((bConstant || type == DataType.DbfRFloat) && double.TryParse(sAddress, NumberStyles.Float, CultureInfo.InvariantCulture, out dValue))
                return null;
            return string.Format("{0}: not a valid address", sAddress);
        }

        /// <summary>Writes a whole-number address without leading zeros or blanks; false for any other value.</summary>
        public static bool FormatAddressValue(string sValue, out string sFormatted)
        {
            int iValue;
            bool bNumber = int.TryParse(sValue.Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out iValue);
            sFormatted = bNumber ? iValue.ToString(CultureInfo.InvariantCulture) : sValue;
            return bNumber;
        }

        /// <summary>True when the name is valid for a symbol that the user defines (Sasm52's check, groups allowed).</summary>
        public static bool IsValidUserSymbol(string sName)
        {
            return Sasm52.PcdIsSymbolValid(sName, true) == 0;
        }
    }
}
