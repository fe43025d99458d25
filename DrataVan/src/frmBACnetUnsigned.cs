/*
 * Edits one unsigned value in a number box limited to 0 through uint.MaxValue.
 */
namespace DrataVan
{
    /// <summary>
    /// One Unsigned value of an array.
    /// </summary>
    public class frmBACnetUnsigned : frmBACnetDialog
    {
        private ExtendedComponents.ExtNumericUpDown nudValue;

        public frmBACnetUnsigned()
        {
            Text = "Unsigned";
            nudValue = (ExtendedComponents.ExtNumericUpDown)AddRow("Value:", NewNumber(0, uint.MaxValue));
        }

        protected override bool ScanPropertyString()
        {
            // A string that IsNumeric rejects leaves the box at its starting value, and OK then
            // writes that value.
            if (IsNumeric(sProperty))
                nudValue.Value = decimal.Parse(sProperty.Trim());
            return true;
        }

        protected override bool BuildPropertyString()
        {
            sProperty = nudValue.Value.ToString();
            return true;
        }
    }
}
