/*
 * Edits one priority array level whose kind is set by Type before the dialog loads. Type 1 shows
 * the binary choice, and any other value shows the text box. Scanning reads NULL or an empty
 * string as a checked NULL box. Building returns an empty string for NULL, the binary text, or a
 * validated number.
 */
using System.Globalization;
using System.Windows.Forms;

namespace DrataVan
{
    /// <summary>
    /// One level of a priority array: a real (Type 0), a BACnetBinaryPV (Type 1) or a multi-state
    /// Unsigned (Type 2); NULL (relinquished) gives an empty string.
    /// </summary>
    public class frmBACnetPriorityValue : frmBACnetDialog
    {
        private CheckBox cbNull;
        private TextBox tbValue;
        private ComboBox cbbBinary;
        /// <summary>
        /// Read on load and on OK, so it must be set before ShowDialog.
        /// </summary>
        private uint nType;

        public uint Type
        {
            get { return nType; }
            set { nType = value; }
        }

        public frmBACnetPriorityValue()
        {
            Text = "Priority value";
            cbNull = AddRow(null, new CheckBox());
            cbNull.Text = "NULL";
            tbValue = AddRow("Value:", new TextBox());
            cbbBinary = AddRow("Value:", NewChoice(BACnetBinaryPV.Binary));
        }

        protected override bool ScanPropertyString()
        {
            tbValue.Visible = nType != 1;
            cbbBinary.Visible = nType == 1;
            cbNull.Checked = string.IsNullOrEmpty(sProperty) || sProperty.ToUpper() == "NULL";
            if (cbNull.Checked)
                return true;
            ObjectPropertyType pv = ObjectPropertyType.Find(BACnetBinaryPV.Binary, sProperty.Trim());
            if (nType == 1)
                cbbBinary.SelectedItem = pv ?? BACnetBinaryPV.Binary[sProperty.Trim() == "1" ? 1 : 0];
            else
                tbValue.Text = sProperty.Trim();
            return true;
        }

        protected override bool BuildPropertyString()
        {
            double dValue;
            uint nValue;
            if (cbNull.Checked)
                sProperty = "";
            else if (nType == 1)
                sProperty = cbbBinary.Text;
            else if (nType == 0 && double.TryParse(tbValue.Text.Replace(decimalSep, "."), NumberStyles.Float, CultureInfo.InvariantCulture, out dValue))
                sProperty = tbValue.Text.Replace(decimalSep, ".");
            else if (nType == 2 && uint.TryParse(tbValue.Text, out nValue) && nValue > 0)
                sProperty = tbValue.Text;
            else
                return Refuse(Strings.DtStrings.ERR_PARSE_PRIORITY_VALUES);
            return true;
        }
    }
}
