namespace DrataVan
{
    /// <summary>
    /// BACnetLogRecordList: a list of log records.
    /// </summary>
    public class frmBACnetLogRecordList : frmBACnetListDialog
    {
        public frmBACnetLogRecordList() : base("BACnetLogRecordList")
        {
        }

        protected override DatatypeBaseForm NewEditor()
        {
            return new frmBACnetLogRecord();
        }
    }
}
