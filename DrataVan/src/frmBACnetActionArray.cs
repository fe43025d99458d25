namespace DrataVan
{
    /// <summary>
    /// BACnetActionArray: an array of action lists, each edited as text.
    /// </summary>
    public class frmBACnetActionArray : frmBACnetListDialog
    {
        public frmBACnetActionArray() : base("BACnetActionArray")
        {
        }
    }
}
