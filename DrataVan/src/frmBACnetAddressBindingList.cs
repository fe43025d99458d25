namespace DrataVan
{
    /// <summary>
    /// BACnetAddressBindingList: a list of address bindings, each "(device,instance),(network,address)", edited as text.
    /// </summary>
    public class frmBACnetAddressBindingList : frmBACnetListDialog
    {
        public frmBACnetAddressBindingList() : base("BACnetAddressBindingList")
        {
        }
    }
}
