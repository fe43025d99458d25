/*
 * Numbers the terminal class names from 0 in list order and looks them up by number or by name.
 * For example, default-terminal is 0, dec-vt100 is 3 and ibm-3130 is 6.
 */
namespace DrataVan
{
    /// <summary>The values of BACnetVTClass.</summary>
    public class BACnetVTClass
    {
        public static ObjectPropertyType[] vtclass = ObjectPropertyType.List(
            "default-terminal,ansi-x3-64,dec-vt52,dec-vt100,dec-vt220,hp-700-94,ibm-3130");

        public static ObjectPropertyType GetClass(int type) { return ObjectPropertyType.Find(vtclass, type); }

        /// <summary>
        /// Case is ignored, and an unknown name gives null.
        /// </summary>
        public static ObjectPropertyType GetClass(string name) { return ObjectPropertyType.Find(vtclass, name); }
    }
}
