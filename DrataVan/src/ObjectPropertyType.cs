using System;

namespace DrataVan
{
    /// <summary>
    /// An entry of the BACnet tables: a name and its number (an object type, a property, an
    /// enumerated value); isArray marks properties that take an array index.
    /// </summary>
    public class ObjectPropertyType
    {
        public string name;
        public int type;
        public bool isArray;

        public ObjectPropertyType(string name, int type)
        {
            this.name = name;
            this.type = type;
        }

        public ObjectPropertyType(string name, int type, bool isArray) : this(name, type)
        {
            this.isArray = isArray;
        }

        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// Builds a table from comma-separated names numbered from 0; "n=name" starts again at n,
        /// and a name ending in "[]" is an array.
        /// </summary>
        internal static ObjectPropertyType[] List(string sNames)
        {
            string[] names = sNames.Split(',');
            ObjectPropertyType[] list = new ObjectPropertyType[names.Length];
            int n = 0;
            for (int i = 0; i < names.Length; i++, n++)
            {
                string s = names[i].Trim();
                int eq = s.IndexOf('=');
                if (eq > 0)
                {
                    n = int.Parse(s.Substring(0, eq));
                    s = s.Substring(eq + 1);
                }
                bool bArray = s.EndsWith("[]");
                list[i] = new ObjectPropertyType(bArray ? s.Substring(0, s.Length - 2) : s, n, bArray);
            }
            return list;
        }

        /// <summary>The entry of the table with this number, or null.</summary>
        internal static ObjectPropertyType Find(ObjectPropertyType[] list, int type)
        {
            return Array.Find(list, o => o.type == type);
        }

        /// <summary>The entry of the table with this name (case ignored), or null.</summary>
        internal static ObjectPropertyType Find(ObjectPropertyType[] list, string name)
        {
            return Array.Find(list, o => string.Compare(o.name, name, StringComparison.OrdinalIgnoreCase) == 0);
        }
    }
}
