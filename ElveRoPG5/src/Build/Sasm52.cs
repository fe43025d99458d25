using System;
using System.Runtime.InteropServices;
using System.Text;

namespace ElveRo.PG5.Build
{
    /// <summary>
    /// The assembler library Sasm52.dll: the symbol data of a compiled program (.pcd).
    /// </summary>
    public static partial class Sasm52
    {
        const string sDll = "Sasm52.dll";

        public enum PCDSORTBY
        {
            NAME = 0,
            TYPE = 1,
            VALUE = 2
        }

        /// <summary>Handle of an open list of a .pcd file's symbols.</summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct HPCDDATALIST
        {
            public IntPtr handle;
        }

        /// <summary>Selects symbols: a bit per type (F 0x01, I 0x02, O 0x04, R 0x08, T 0x10,
        /// C 0x20, K 0x40, X 0x80), a bit per scope, and a name and module when not empty.</summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct PCDDATAFILTER
        {
            public uint scopeFlags;
            public uint typeFlags;
            public string symbolName;
            public string moduleName;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct PCDSYM2
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string SymbolName;
            public int Type;
            public uint Value;
            public int Scope;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string FileName;
            // The cross-reference window's part: the symbol's expression and comment.
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string sExpression;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string Comment;

            /// <summary>The scope field as the flags that the symbol editor sets (bit 1: global).</summary>
            public uint Flags
            {
                get { return (uint)Scope; }
                set { Scope = (int)value; }
            }
        }

        [DllImport(sDll, CharSet = CharSet.Ansi)]
        public static extern HPCDDATALIST PcdDataListOpen(string sPcdFile, out int iError);

        /// <summary>Builds the list of the symbols that the filter selects; gives their number.</summary>
        [DllImport(sDll)]
        public static extern int PcdDataListBuild(HPCDDATALIST list, ref PCDDATAFILTER filter, PCDSORTBY sortBy);

        [DllImport(sDll)]
        public static extern int PcdDataListGet(HPCDDATALIST list, ref PCDSYM2 data, int index);

        [DllImport(sDll, CharSet = CharSet.Ansi)]
        public static extern int PcdSym2ToStr(HPCDDATALIST list, ref PCDSYM2 data, StringBuilder sbType,
            StringBuilder sbValue, StringBuilder sbScope, StringBuilder sbComment, StringBuilder sbFileName);

        [DllImport(sDll)]
        public static extern void PcdDataListClose(HPCDDATALIST list);

        /// <summary>The library's cross-reference window of a symbol in a project.</summary>
        [DllImport(sDll, CharSet = CharSet.Ansi)]
        public static extern int PcdCreateXrefDlg(IntPtr hWnd, string sProject, ref PCDSYM2 sym, string sSource);
    }
}
