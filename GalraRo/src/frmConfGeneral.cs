/*
 * Two check boxes start from the current configuration. Accept writes both back and saves the
 * general settings, so Cancel changes nothing.
 */
using System.Windows.Forms;

namespace GalraRo
{
    /// <summary>The general settings: simple mode and ports shown in hex; saved in GalraRo.ini.</summary>
    public class frmConfGeneral : RowsForm
    {
        private PCD3Config pcd3Config;
        private CheckBox cb_Simple;
        private CheckBox cb_Hex;

        public frmConfGeneral(PCD3Config config) : base("General")
        {
            pcd3Config = config;
            cb_Simple = AddRow(null, NewCheck("Simple mode", config.SimpleMode));
            cb_Hex = AddRow(null, NewCheck("Ports in hexadecimal", config.ConfigGeneral.bHexPorts));
        }

        protected override bool Accept()
        {
            pcd3Config.SimpleMode = cb_Simple.Checked;
            pcd3Config.ConfigGeneral.bHexPorts = cb_Hex.Checked;
            // Saved at once; dialogs that read bHexPorts when they are built, such as
            // frmBACNetDataLink, show the new setting from their next opening.
            pcd3Config.ConfigGeneral.Save();
            return true;
        }
    }
}
