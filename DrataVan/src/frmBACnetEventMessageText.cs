namespace DrataVan
{
    /// <summary>
    /// BACnetEventMessageText: the texts of the to-offnormal, to-fault and to-normal events.
    /// </summary>
    public class frmBACnetEventMessageText : frmBACnetListDialog
    {
        public frmBACnetEventMessageText() : base("BACnetEventMessageText", "to-offnormal", "to-fault", "to-normal")
        {
        }

        protected override DatatypeBaseForm NewEditor()
        {
            return new frmBACnetCharacterString();
        }
    }
}
