// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
using System;

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>A range of cells, rows, columns or the whole table (row and column indexes as in the grid).</summary>
    public class GridRangeInfo
    {
        public GridRangeInfoType RangeType;
        public int Top, Left, Bottom, Right;

        public GridRangeInfo(GridRangeInfoType type, int top, int left, int bottom, int right)
        {
            RangeType = type; Top = Math.Min(top, bottom); Bottom = Math.Max(top, bottom); Left = Math.Min(left, right); Right = Math.Max(left, right);
        }

        public static GridRangeInfo Empty { get { return new GridRangeInfo(GridRangeInfoType.Empty, 0, 0, -1, -1); } }
        public static GridRangeInfo Cell(int row, int col) { return new GridRangeInfo(GridRangeInfoType.Cells, row, col, row, col); }
        public static GridRangeInfo Cells(int top, int left, int bottom, int right) { return new GridRangeInfo(GridRangeInfoType.Cells, top, left, bottom, right); }
        public static GridRangeInfo Row(int row) { return Rows(row, row); }
        public static GridRangeInfo Rows(int top, int bottom) { return new GridRangeInfo(GridRangeInfoType.Rows, top, 0, bottom, int.MaxValue); }
        public static GridRangeInfo Col(int col) { return Cols(col, col); }
        public static GridRangeInfo Cols(int left, int right) { return new GridRangeInfo(GridRangeInfoType.Cols, 0, left, int.MaxValue, right); }
        public static GridRangeInfo Table() { return new GridRangeInfo(GridRangeInfoType.Table, 0, 0, int.MaxValue, int.MaxValue); }

        public bool IsEmpty { get { return RangeType == GridRangeInfoType.Empty; } }
        public bool IsRows { get { return RangeType == GridRangeInfoType.Rows; } }
        public bool IsCols { get { return RangeType == GridRangeInfoType.Cols; } }
        public bool IsCells { get { return RangeType == GridRangeInfoType.Cells; } }
        public bool IsTable { get { return RangeType == GridRangeInfoType.Table; } }
        public int Height { get { return Bottom - Top + 1; } }
        public int Width { get { return Right - Left + 1; } }

        public bool Contains(GridRangeInfo range) { return !IsEmpty && !range.IsEmpty && range.Top >= Top && range.Bottom <= Bottom && range.Left >= Left && range.Right <= Right; }
        public bool IntersectsWith(GridRangeInfo range) { return !IsEmpty && !range.IsEmpty && range.Top <= Bottom && range.Bottom >= Top && range.Left <= Right && range.Right >= Left; }

        /// <summary>The range with open row or column ends cut to the grid's size.</summary>
        public GridRangeInfo ExpandRange(int minRow, int minCol, int maxRow, int maxCol)
        {
            if (IsEmpty) return this;
            return Cells(Math.Max(Top, minRow), Math.Max(Left, minCol), Math.Min(Bottom, maxRow), Math.Min(Right, maxCol));
        }

        /// <summary>The first cell of the range (a row range starts in column 1).</summary>
        public bool GetFirstCell(out int row, out int col)
        {
            row = Top; col = IsRows || IsTable ? 1 : Left;
            return !IsEmpty;
        }

        /// <summary>The next cell after row, col: along the row, then the next row (for a row range, the next row).</summary>
        public bool GetNextCell(ref int row, ref int col)
        {
            if (IsEmpty) return false;
            if (IsRows || IsTable || ++col > Right) { col = IsRows || IsTable ? 1 : Left; row++; }
            return row <= Bottom;
        }

        public override bool Equals(object obj)
        {
            GridRangeInfo r = obj as GridRangeInfo;
            return r != null && r.RangeType == RangeType && r.Top == Top && r.Left == Left && r.Bottom == Bottom && r.Right == Right;
        }
        public override int GetHashCode() { return Top ^ (Left << 8) ^ (Bottom << 16) ^ Right; }
        public override string ToString() { return string.Format("{0} R{1}C{2}:R{3}C{4}", RangeType, Top, Left, Bottom, Right); }
    }
}
