/*
 * Numbers the six device status names from 0 in list order, so operational is 0 and
 * backup-in-progress is 5.
 */
namespace DrataVan
{
    /// <summary>The values of BACnetDeviceStatus.</summary>
    public class BACnetDeviceStatus
    {
        public static ObjectPropertyType[] Status = ObjectPropertyType.List(
            "operational,operational-read-only,download-required,download-in-progress,non-operational,backup-in-progress");
    }
}
