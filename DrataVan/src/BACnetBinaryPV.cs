/*
 * Maps the binary present-value names to numbers: inactive is 0 and active is 1.
 */
namespace DrataVan
{
    /// <summary>The values of BACnetBinaryPV.</summary>
    public class BACnetBinaryPV
    {
        public static ObjectPropertyType[] Binary = ObjectPropertyType.List(
            "inactive,active");
    }
}
