/*
 * Numbers the choices of a property state from 0 in list order and looks them up by number or by
 * name. For example, boolean-value is 0, units is 10 and life-safety-state is 13.
 */
namespace DrataVan
{
    /// <summary>The choices of BACnetPropertyStates.</summary>
    public class BACnetPropertyStates
    {
        public static ObjectPropertyType[] states = ObjectPropertyType.List(
            "boolean-value,binary-value,event-type,polarity,program-change,program-state,reason-for-halt,reliability,state,system-status,units,unsigned-value,life-safety-mode,life-safety-state");

        /// <summary>
        /// A number below 0 or above 13 gives null.
        /// </summary>
        public static ObjectPropertyType GetState(int type) { return ObjectPropertyType.Find(states, type); }

        public static ObjectPropertyType GetState(string name) { return ObjectPropertyType.Find(states, name); }
    }
}
