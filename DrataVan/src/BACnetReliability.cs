/*
 * Numbers the reliability names from 0 in list order: no-fault-detected is 0, unreliable-other 7
 * and configuration-error 10.
 */
namespace DrataVan
{
    /// <summary>The values of BACnetReliability.</summary>
    public class BACnetReliability
    {
        public static ObjectPropertyType[] Reliability = ObjectPropertyType.List(
            "no-fault-detected,no-sensor,over-range,under-range,open-loop,shorted-loop,no-output,unreliable-other,process-error,multi-state-fault,configuration-error");
    }
}
