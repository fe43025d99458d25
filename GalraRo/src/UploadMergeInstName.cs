/*
 * Lets the user resolve one clash: a server device gets a new numeric instance, or an object gets
 * a new name. Accept checks the entry against the other members of list and writes it straight
 * into item. Ignore closes with DialogResult.Ignore and leaves item unchanged.
 */
using System.Collections;
using System.Windows.Forms;

namespace GalraRo
{
    /// <summary>
    /// During a merge, a project's item clashes with an uploaded one: the server device gets
    /// another instance, or the object another name. Ignore leaves the item out.
    /// </summary>
    public class UploadMergeInstName : RowsForm
    {
        public enum InfType { ServerInst, ObjName }

        private PCD3Config pcd3Config;
        private InfType type;
        private object item;
        private ArrayList list;
        private TextBox tb_Value;

        public UploadMergeInstName(PCD3Config config, InfType type, object item, ArrayList list) : base("Merge")
        {
            pcd3Config = config;
            this.type = type;
            this.item = item;
            this.list = list;
            if (type == InfType.ServerInst)
            {
                tb_Value = AddRow("Server instance:", new TextBox());
                tb_Value.Text = ((PCD3Device)item).nID.ToString();
            }
            else
            {
                tb_Value = AddRow("Object name:", new TextBox());
                tb_Value.Text = ((PCD3Object)item).sName;
            }
            bu_Cancel.Text = "Ignore";
            // With Ignore as the Cancel button, Escape also yields Ignore, so the caller can tell
            // "leave out" from OK.
            bu_Cancel.DialogResult = DialogResult.Ignore;
        }

        protected override bool Accept()
        {
            if (type == InfType.ServerInst)
            {
                int nID;
                // Accepts 0 to 4194302; for example "-1", "4194303" and "abc" are all refused with
                // the range message.
                if (!int.TryParse(tb_Value.Text, out nID) || nID < 0 || nID > 4194302)
                    return Refuse(string.Format(Strings.PcdStrings.ERR_VALUE_RANGE, 0, 4194302));
                // In this case list must hold only PCD3Device entries. item itself is skipped, so
                // keeping its current instance passes.
                foreach (PCD3Device dev in list)
                    if (dev != item && dev.nID == nID)
                        return Refuse(Strings.PcdStrings.ERR_DEV_ID_EXIST);
                ((PCD3Device)item).nID = nID;
                return true;
            }
            PCD3Object obj = (PCD3Object)item;
            // The comparison is exact and case-sensitive, so "Obj" and "obj" count as different.
            // An empty name is not refused here.
            foreach (PCD3Object other in list)
                if (other != obj && other.sName == tb_Value.Text)
                    return Refuse(string.Format(Strings.PcdStrings.ERR_DUPLICATE_NAME, tb_Value.Text));
            // The name is stored exactly as typed, without trimming.
            obj.sName = tb_Value.Text;
            return true;
        }
    }
}
