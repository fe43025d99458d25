/*
 * Edits an object property reference by passing the property string unchanged to and from one
 * reference control. That control does all the parsing and formatting, and a null string reaches
 * it as it is.
 */
namespace DrataVan
{
    /// <summary>
    /// BACnetObjectPropertyReference: "((object,instance),property[,index])".
    /// </summary>
    public class frmBACnetObjPropReference : frmBACnetDialog
    {
        private ctrlBACnetObjPropReference ctrlReference;

        public frmBACnetObjPropReference()
        {
            Text = "BACnetObjectPropertyReference";
            ctrlReference = AddRow(null, new ctrlBACnetObjPropReference());
        }

        protected override bool ScanPropertyString()
        {
            ctrlReference.PropertyString = sProperty;
            return true;
        }

        protected override bool BuildPropertyString()
        {
            sProperty = ctrlReference.PropertyString;
            return true;
        }
    }
}
