namespace DrataVan
{
    /// <summary>
    /// ReadAccessSpecificationList: a list of read access specifications.
    /// </summary>
    public class frmReadAccessSpecificationList : frmBACnetListDialog
    {
        public frmReadAccessSpecificationList() : base("ReadAccessSpecificationList")
        {
        }

        protected override DatatypeBaseForm NewEditor()
        {
            return new frmReadAccessSpecification();
        }
    }
}
