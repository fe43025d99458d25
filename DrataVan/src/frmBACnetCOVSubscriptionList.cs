namespace DrataVan
{
    /// <summary>
    /// BACnetCOVSubscriptionList: a list of COV subscriptions.
    /// </summary>
    public class frmBACnetCOVSubscriptionList : frmBACnetListDialog
    {
        public frmBACnetCOVSubscriptionList() : base("BACnetCOVSubscriptionList")
        {
        }

        protected override DatatypeBaseForm NewEditor()
        {
            return new frmBACnetCOVSubscription();
        }
    }
}
