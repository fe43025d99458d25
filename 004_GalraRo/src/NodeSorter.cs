using System;
using System.Collections;
using System.Windows.Forms;

namespace GalraRo
{
    /// <summary>
    /// Orders the device tree by the nodes' texts, which lead with the name or with the address
    /// as the main window's sort order wants (BuildNodeName).
    /// </summary>
    internal class NodeSorter : IComparer
    {
        private frmPCD3Main main;

        public NodeSorter(frmPCD3Main main)
        {
            this.main = main;
        }

        public int Compare(object x, object y)
        {
            return string.Compare(((TreeNode)x).Text, ((TreeNode)y).Text, StringComparison.OrdinalIgnoreCase);
        }
    }
}
