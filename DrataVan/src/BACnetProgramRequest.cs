/*
 * Numbers the program request names from 0 in list order: ready is 0 and unload is 5.
 */
namespace DrataVan
{
    /// <summary>The values of BACnetProgramRequest.</summary>
    public class BACnetProgramRequest
    {
        public static ObjectPropertyType[] Request = ObjectPropertyType.List(
            "ready,load,run,halt,restart,unload");
    }
}
