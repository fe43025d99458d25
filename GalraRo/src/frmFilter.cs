/*
 * Lets the user choose which object types stay in the device tree: one checkbox per shortcut in
 * DefObjList, pre-checked from FilterContains, and written back to the config on Accept.
 */
using System.Windows.Forms;

namespace GalraRo
{
    /// <summary>The object types that the device tree shows.</summary>
    public class frmFilter : RowsForm
    {
        private PCD3Config pcd3Config;
        private CheckedListBox clb_Types;

        public frmFilter(PCD3Config config) : base("Filter")
        {
            pcd3Config = config;
            clb_Types = AddRow(null, new CheckedListBox());
            clb_Types.CheckOnClick = true;
            clb_Types.Size = new System.Drawing.Size(340, 300);
            foreach (PCD3Object obj in config.DefObjList)
                clb_Types.Items.Add(obj.sShortcut, config.FilterContains(obj.sShortcut));
        }

        /// <summary>True while some object types are left out.</summary>
        public bool Filter
        {
            // False only when every item is checked, meaning nothing is filtered out.
            get { return clb_Types.CheckedItems.Count < clb_Types.Items.Count; }
        }

        protected override bool Accept()
        {
            // Clearing first makes the filter hold exactly the checked shortcuts, so unchecked
            // ones drop out.
            pcd3Config.FilterNone();
            foreach (object sShortcut in clb_Types.CheckedItems)
                pcd3Config.FilterAdd(sShortcut);
            return true;
        }
    }
}
