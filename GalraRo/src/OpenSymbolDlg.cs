namespace GalraRo
{
    /// <summary>
    /// The symbol selection of a property value: which symbol types (PCDTYPEFLAG_F, _I, _O, _R,
    /// _T, _C, _K, _X, joined with '|') it offers, as the bit mask of the symbol list's types.
    /// </summary>
    internal static class OpenSymbolDlg
    {
        private const string sTypes = "FIORTCKX";

        public static int ParseSymbolFlags(string sFlags)
        {
            int nFlags = 0;
            foreach (string sFlag in sFlags.Split('|'))
            {
                string s = sFlag.Trim();
                if (s.StartsWith("PCDTYPEFLAG_") && s.Length == 13 && sTypes.IndexOf(s[12]) >= 0)
                    nFlags |= 1 << sTypes.IndexOf(s[12]);
            }
            return nFlags;
        }
    }
}
