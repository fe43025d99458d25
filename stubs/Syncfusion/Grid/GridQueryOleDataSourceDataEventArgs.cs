// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
    public class GridQueryOleDataSourceDataEventArgs : EventArgs
    {
        public DataObject DataObject;
        public GridRangeInfoList RangeList;
        public bool Handled;
        public int ColCount, RowCount;
        public bool Result;
        public GridQueryOleDataSourceDataEventArgs(DataObject dataObject, GridRangeInfoList rangeList)
        {
            DataObject = dataObject;
            RangeList = rangeList;
        }
    }
}
