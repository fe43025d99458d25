using System;
using System.Windows.Forms;
using DrataVan;

namespace GalraRo
{
    /// <summary>
    /// Edits a server property together with the partner property that its format names
    /// (sDialogParam): both values go into DrataVan's editor of its data type and come back.
    /// </summary>
    public class frmEditCombinedProperty : frmEditProperty
    {
        private PCD3Property propBase;
        private TextBox tb_Base;

        public frmEditCombinedProperty(PCD3Config config, PCD3Property prop, PCD3Property propBase, string shortcut, bool bClient)
            : base(config, prop, shortcut, bClient)
        {
            this.propBase = propBase;
            tb_Base = AddRow(propBase.sName + ":", new TextBox());
            tb_Base.Text = propBase.oValue.ToString();
        }

        protected override void EditInDialog()
        {
            DatatypeInterface dti = new DatatypeInterface(pcd3Config.HelpFile);
            dti.SetCombinedPropertyValues(tb_Value.Text, tb_Base.Text);
            if (dti.Edit(prop.DialogType, this, pcd3Config.SimpleMode))
            {
                tb_Value.Text = dti.GetPropertyValue();
                tb_Base.Text = dti.GetPropertyValue2();
            }
        }

        protected override bool Accept()
        {
            if (!base.Accept())
                return false;
            propBase.oValue = tb_Base.Text.Trim() == "" ? "---" : tb_Base.Text.Trim();
            return true;
        }
    }
}
