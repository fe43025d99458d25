// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
namespace Syncfusion.Windows.Forms.Grid
{
    [System.Flags] public enum GridSelectionFlags
    {
        None=0,
        Cell=1,
        Row=2,
        Column=4,
        Table=8,
        Multiple=16,
        Shift=32,
        Keyboard=64,
        AlphaBlend=128,
        MixRangeType=256,
        Any=511
    }
}
