using System;
using System.Collections;
using System.Windows.Forms;

namespace GalraRo
{
    /// <summary>
    /// Orders the device tree by the nodes' texts, which lead with the name or with the address
    /// as the main window's sort order wants (BuildNodeName); by type, server devices before
    /// client devices, and the devices or objects of one type by their numbers.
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
            PCD3Device devX = ((TreeNode)x).Tag as PCD3Device, devY = ((TreeNode)y).Tag as PCD3Device;
            PCD3Object objX = ((TreeNode)x).Tag as PCD3Object, objY = ((TreeNode)y).Tag as PCD3Object;
            if (!main.SortByName && devX != null && devY != null)
            {
                if (devX.IsServer() != devY.IsServer())
                    return devX.IsServer() ? -1 : 1;
                if (devX.sShortcut == devY.sShortcut)
                    return devX.nID.CompareTo(devY.nID);
            }
            if (!main.SortByName && objX != null && objY != null && objX.ObjTypeShortCut == objY.ObjTypeShortCut)
                return objX.nID.CompareTo(objY.nID);
            return string.Compare(((TreeNode)x).Text, ((TreeNode)y).Text, StringComparison.OrdinalIgnoreCase);
        }
    }
}
