namespace DrataVan
{
    /// <summary>
    /// The debug messages of the editors, for the host's output log.
    /// </summary>
    public static class DebugMessage
    {
        public static event SendDebugMessageDel Message;
    }
}
