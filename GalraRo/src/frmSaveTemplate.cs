using System.Windows.Forms;

namespace GalraRo
{
    /// <summary>
    /// Saves the selected device or object as a preset (.bnv): into the presets of all projects
    /// (index 0) or of this project (index 1).
    /// </summary>
    public class frmSaveTemplate : RowsForm
    {
        private PCD3Config pcd3Config;
        public TextBox tb_Name;
        public ComboBox cb_Type;
        public object objToSave;

        public frmSaveTemplate(PCD3Config config) : base("Save as preset")
        {
            pcd3Config = config;
            tb_Name = AddRow("File name:", new TextBox());
            cb_Type = AddRow("Preset of:", NewChoice("all projects", "this project"));
        }

        protected override bool Accept()
        {
            string sName = tb_Name.Text.Trim();
            if (sName == "" || sName == ".bnv")
                return Refuse(Strings.PcdStrings.ERR_ENTER_DEV_NAME);
            if (!sName.ToLower().EndsWith(".bnv"))
                sName += ".bnv";
            return pcd3Config.SavePresetFile(this, objToSave, sName, cb_Type.SelectedIndex == 0);
        }
    }
}
