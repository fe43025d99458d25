/*
 * Edits the supported object types as one checkbox per entry of BACnetObjects.objects. Each bit's
 * position in the string matches the entry's position in the list.
 */
using System.Windows.Forms;

namespace DrataVan
{
    /// <summary>
    /// BACnetObjectTypesSupported: a bit string "(1,0,...)", one bit an object type.
    /// </summary>
    public class frmBACnetObjectTypesSupported : frmBACnetDialog
    {
        private CheckedListBox clbTypes;

        public frmBACnetObjectTypesSupported()
        {
            Text = "BACnetObjectTypesSupported";
            clbTypes = AddRow(null, new CheckedListBox());
            clbTypes.Items.AddRange(BACnetObjects.objects);
            clbTypes.CheckOnClick = true;
            clbTypes.Size = new System.Drawing.Size(300, 300);
        }

        protected override bool ScanPropertyString()
        {
            // Drops all brackets and splits on commas, so "(1,0,1)" checks items 0 and 2. Bits
            // past the list's end are ignored, and missing bits leave their boxes as they are.
            string[] bits = (sProperty ?? "").Replace("(", "").Replace(")", "").Split(',');
            for (int i = 0; i < bits.Length && i < clbTypes.Items.Count; i++)
                clbTypes.SetItemChecked(i, bits[i].Trim() == "1");
            return true;
        }

        protected override bool BuildPropertyString()
        {
            // Writes one bit for every list entry, so the result always has as many bits as there
            // are types.
            string[] bits = new string[clbTypes.Items.Count];
            for (int i = 0; i < bits.Length; i++)
                bits[i] = clbTypes.GetItemChecked(i) ? "1" : "0";
            sProperty = "(" + string.Join(",", bits) + ")";
            return true;
        }
    }
}
