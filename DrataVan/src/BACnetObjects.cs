/*
 * Holds the object type table, numbered from 0 in list order, and looks its entries up by number
 * or by name. For example, analog-input is 0, device is 8 and access-door is 30.
 */
namespace DrataVan
{
    /// <summary>The BACnet object types.</summary>
    public class BACnetObjects
    {
        public static ObjectPropertyType[] objects = ObjectPropertyType.List(
            "analog-input,analog-output,analog-value,binary-input,binary-output,binary-value,calendar,command,device," +
            "event-enrollment,file,group,loop,multi-state-input,multi-state-output,notification-class,program,schedule," +
            "averaging,multi-state-value,trend-log,life-safety-point,life-safety-zone,accumulator,pulse-converter," +
            "event-log,global-group,trend-log-multiple,load-control,structured-view,access-door");

        /// <summary>
        /// Array.Find gives the first entry with this number, and null for any number outside 0 to
        /// 30.
        /// </summary>
        public static ObjectPropertyType GetObject(int type) { return ObjectPropertyType.Find(objects, type); }

        /// <summary>
        /// The name comparison ignores case, and an unknown name gives null.
        /// </summary>
        public static ObjectPropertyType GetObject(string name) { return ObjectPropertyType.Find(objects, name); }
    }
}
