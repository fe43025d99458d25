// Stand-in for the Excel-like mouse controllers of the Syncfusion grid samples (not served: paid licence), over the grid stand-in.
namespace ExcelLikeUI
{
    public delegate void FieldUpdatedDelegate(int p_iRow, int p_iCol, string p_sValue, bool p_bNewSession);
}
