/*
 * Edits a device object property reference by reusing the object property reference control for
 * the leading part and adding an optional device instance as a trailing bracketed item. Scanning
 * strips that last item off before handing the rest to the control. Building puts it back inside
 * the closing bracket, but only when the box is checked.
 */
using System.Windows.Forms;

namespace DrataVan
{
    /// <summary>
    /// BACnetDeviceObjectPropertyReference: "((object,instance),property[,index][,(device,instance)])";
    /// the device is written only when it is checked.
    /// </summary>
    public class frmBACnetDevObjPropReference : frmBACnetDialog
    {
        private ctrlBACnetObjPropReference ctrlReference;
        private CheckBox cbDevice;
        private NumericUpDown nudDevice;

        public frmBACnetDevObjPropReference()
        {
            Text = "BACnetDeviceObjectPropertyReference";
            ctrlReference = AddRow(null, new ctrlBACnetObjPropReference());
            cbDevice = AddRow(null, new CheckBox());
            cbDevice.Text = "Device";
            nudDevice = AddRow("Device instance:", NewNumber(0, 4194303));
        }

        protected override bool ScanPropertyString()
        {
            string s = DeleteUnusedBrackets(sProperty ?? "");
            string[] items = ScanSequence(s ?? "");
            // Only a sequence of more than two items whose last item starts with "(" is read as
            // carrying a device. The instance comes from the last of that item's own items, and
            // the remaining items are joined back with commas for the control.
            if (items != null && items.Length > 2 && items[items.Length - 1].Trim().StartsWith("("))
            {
                string[] dev = ScanSequence(DeleteUnusedBrackets(items[items.Length - 1]));
                cbDevice.Checked = true;
                // A non-numeric instance throws here. The Load handler ignores it, leaving the
                // reference control unscanned.
                nudDevice.Value = decimal.Parse(dev[dev.Length - 1].Trim());
                s = string.Join(",", items, 0, items.Length - 1);
            }
            ctrlReference.PropertyString = s;
            return true;
        }

        protected override bool BuildPropertyString()
        {
            sProperty = ctrlReference.PropertyString;
            // Drops the control's last character, its closing bracket, and appends ",(device,N))".
            // For example, "((analog-input,3),present-value)" with 7 becomes
            // "((analog-input,3),present-value,(device,7))". An empty reference stays empty, so no
            // lone device part is written.
            if (sProperty != "" && cbDevice.Checked)
                sProperty = sProperty.Substring(0, sProperty.Length - 1) + ",(device," + nudDevice.Value + "))";
            return true;
        }
    }
}
