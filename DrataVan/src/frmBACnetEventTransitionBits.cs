/*
 * Edits the three event transition bits through one bits control, passing the property string to
 * and from it unchanged.
 */
namespace DrataVan
{
    /// <summary>
    /// BACnetEventTransitionBits: "(to-offnormal,to-fault,to-normal)" as 0 or 1 each.
    /// </summary>
    public class frmBACnetEventTransitionBits : frmBACnetDialog
    {
        private ctrlBACnetEventTransitionsBits ctrlBits;

        public frmBACnetEventTransitionBits()
        {
            Text = "BACnetEventTransitionBits";
            ctrlBits = AddRow(null, new ctrlBACnetEventTransitionsBits());
        }

        protected override bool ScanPropertyString()
        {
            // An empty value or "---" starts with all three bits cleared, "(0,0,0)".
            ctrlBits.PropertyString = string.IsNullOrEmpty(sProperty) || sProperty == "---" ? "(0,0,0)" : sProperty;
            return true;
        }

        protected override bool BuildPropertyString()
        {
            sProperty = ctrlBits.PropertyString;
            return true;
        }
    }
}
