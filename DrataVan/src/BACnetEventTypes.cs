/*
 * Numbers the event type names from 0 in list order; the "8=" prefix makes change-of-life-safety
 * 8, so no entry has 7 and the rest continue 9, 10, 11.
 */
namespace DrataVan
{
    /// <summary>The values of BACnetEventType.</summary>
    public class BACnetEventTypes
    {
        public static ObjectPropertyType[] EventTypes = ObjectPropertyType.List(
            "change-of-bitstring,change-of-state,change-of-value,command-failure,floating-limit,out-of-range,complex-event-type,8=change-of-life-safety,extended,buffer-ready,unsigned-range");
    }
}
