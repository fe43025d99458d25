namespace DrataVan
{
    /// <summary>
    /// BACnetWeeklySchedule: one row a day, each a list of time values.
    /// </summary>
    public class frmBACnetWeeklySchedule : frmBACnetListDialog
    {
        public frmBACnetWeeklySchedule() : base("BACnetWeeklySchedule", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday", "Sunday")
        {
        }

        protected override DatatypeBaseForm NewEditor()
        {
            return new frmBACnetTimeValueList();
        }
    }
}
