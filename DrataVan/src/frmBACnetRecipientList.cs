namespace DrataVan
{
    /// <summary>
    /// BACnetRecipientList: a list of recipients (devices or addresses).
    /// </summary>
    public class frmBACnetRecipientList : frmBACnetListDialog
    {
        public frmBACnetRecipientList() : base("BACnetRecipientList")
        {
        }

        protected override DatatypeBaseForm NewEditor()
        {
            return new frmBACnetRecipient();
        }
    }
}
