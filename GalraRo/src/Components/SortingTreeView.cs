using System.Windows.Forms;

namespace GalraRo.Components
{
    /// <summary>
    /// The device tree: a tree view that Sort orders by its TreeViewNodeSorter and that keeps
    /// the selected node selected across a sort.
    /// </summary>
    public class SortingTreeView : TreeView
    {
        public new void Sort()
        {
            TreeNode selected = SelectedNode;
            base.Sort();
            if (selected != null && selected.TreeView == this)
                SelectedNode = selected;
        }
    }
}
