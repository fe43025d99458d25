namespace DrataVan
{
    /// <summary>
    /// BACnetEventTimeStamps: the time stamps of the last to-offnormal, to-fault and to-normal transitions.
    /// </summary>
    public class frmBACnetEventTimeStamps : frmBACnetListDialog
    {
        public frmBACnetEventTimeStamps() : base("BACnetEventTimeStamps", "to-offnormal", "to-fault", "to-normal")
        {
        }

        protected override DatatypeBaseForm NewEditor()
        {
            return new frmBACnetTimeStamp();
        }
    }
}
