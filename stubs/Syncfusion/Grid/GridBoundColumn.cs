// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
using System.ComponentModel;

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>A grid column bound to a field of the data source.</summary>
    public class GridBoundColumn
    {
        public string MappingName;
        public string HeaderText;
        public int Width = 100;
        public GridStyleInfo StyleInfo = new GridStyleInfo();
        public PropertyDescriptor PropertyDescriptor;

        public GridBoundColumn() { }
        public GridBoundColumn(PropertyDescriptor pd) { PropertyDescriptor = pd; MappingName = pd.Name; HeaderText = pd.Name; }
    }
}
