/*
 * Maps the polarity names to numbers: normal is 0 and reverse is 1.
 */
namespace DrataVan
{
    /// <summary>The values of BACnetPolarity.</summary>
    public class BACnetPolarity
    {
        public static ObjectPropertyType[] Polarity = ObjectPropertyType.List(
            "normal,reverse");
    }
}
