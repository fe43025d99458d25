namespace DrataVan
{
    /// <summary>
    /// BACnetCalendarList: a list of date ranges.
    /// </summary>
    public class frmBACnetCalendarList : frmBACnetListDialog
    {
        public frmBACnetCalendarList() : base("BACnetCalendarList")
        {
        }

        protected override DatatypeBaseForm NewEditor()
        {
            return new frmBACnetDateRange();
        }
    }
}
