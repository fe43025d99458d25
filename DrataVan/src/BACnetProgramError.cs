/*
 * Numbers the program error names from 0 in list order: normal is 0 and other is 4.
 */
namespace DrataVan
{
    /// <summary>The values of BACnetProgramError.</summary>
    public class BACnetProgramError
    {
        public static ObjectPropertyType[] Error = ObjectPropertyType.List(
            "normal,load-failed,internal,program,other");
    }
}
