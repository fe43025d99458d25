// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
using System.Collections.Generic;

namespace Syncfusion.Windows.Forms.Grid
{
    public class GridCellModelCollection
    {
        GridModel m_Model;
        Dictionary<string, GridCellModelBase> m_Models = new Dictionary<string, GridCellModelBase>();
        public GridCellModelCollection(GridModel model)
        {
            m_Model = model;
            // This stub registers only two cell types; Syncfusion's grid has many built in.
            Add("TextBox", new GridTextBoxCellModel(model));
            Add("ComboBox", new GridComboBoxCellModel(model));
        }
        public void Add(string name, GridCellModelBase model) { m_Models[name] = model; m_Model.Grid.CellRenderers.Remove(name); }
        public GridCellModelBase this[string name] { get { GridCellModelBase m; return m_Models.TryGetValue(name ?? "", out m) ? m : m_Models["TextBox"]; } }
    }
}
