/*
 * Numbers the program state names from 0 in list order: idle is 0 and unloading is 5.
 */
namespace DrataVan
{
    /// <summary>The values of BACnetProgramState.</summary>
    public class BACnetProgramState
    {
        public static ObjectPropertyType[] State = ObjectPropertyType.List(
            "idle,loading,running,waiting,halted,unloading");
    }
}
