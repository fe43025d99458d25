namespace DrataVan
{
    /// <summary>The values of BACnet's BOOLEAN.</summary>
    public class BACnetBoolean
    {
        public static ObjectPropertyType[] Boolean = ObjectPropertyType.List(
            "false,true");
    }
}
