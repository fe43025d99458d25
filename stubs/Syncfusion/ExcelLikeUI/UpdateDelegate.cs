// Stand-in for the Excel-like mouse controllers of the Syncfusion grid samples (not served: paid licence), over the grid stand-in.
namespace ExcelLikeUI
{
    public delegate void UpdateDelegate(bool p_bEnable);
}
