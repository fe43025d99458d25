/*
 * Numbers the event state names from 0 in list order: normal is 0, fault 1 and life-safety-alarm
 * 5.
 */
namespace DrataVan
{
    /// <summary>The values of BACnetEventState.</summary>
    public class BACnetEventState
    {
        public static ObjectPropertyType[] State = ObjectPropertyType.List(
            "normal,fault,offnormal,high-limit,low-limit,life-safety-alarm");
    }
}
