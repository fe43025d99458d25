/*
 * Reads the program's localised text from the DtStrings resource by key. Each property passes its
 * own name as the key to Get, which asks the shared ResourceManager for the string in Culture.
 * Nothing is cached here, so every read of a property looks its text up again.
 */
using System.Globalization;
using System.Resources;

namespace DrataVan.Strings
{
    /// <summary>
    /// The string table of the program: a typed wrapper over the resource DtStrings.resx beside it.
    /// </summary>
    internal class DtStrings
    {
        /// <summary>
        /// The base name must match the namespace and file name of the embedded resource; otherwise
        /// each lookup throws MissingManifestResourceException.
        /// </summary>
        static ResourceManager resourceMan = new ResourceManager("DrataVan.Strings.DtStrings", typeof(DtStrings).Assembly);

        /// <summary>
        /// While this is null, the ResourceManager uses the current UI culture. Setting it changes
        /// the language of every later read.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        static string Get(string sName)
        {
            // A key that is missing from the resource gives null rather than an exception.
            return resourceMan.GetString(sName, Culture);
        }

        /// <summary>
        /// Each key is the property's own name, so renaming a property means renaming its resource
        /// entry too.
        /// </summary>
        internal static string ASK_OBJ_CHANGE_DEL_LIST { get { return Get("ASK_OBJ_CHANGE_DEL_LIST"); } }
        internal static string DEL_ELEMENT { get { return Get("DEL_ELEMENT"); } }
        internal static string ERR_OBJTYPE_NOT_SUPPORTED { get { return Get("ERR_OBJTYPE_NOT_SUPPORTED"); } }
        internal static string ERR_PARSE_CAL_ENTRY { get { return Get("ERR_PARSE_CAL_ENTRY"); } }
        internal static string ERR_PARSE_DATETIME { get { return Get("ERR_PARSE_DATETIME"); } }
        internal static string ERR_PARSE_EVENT_TRANSITION_BITS { get { return Get("ERR_PARSE_EVENT_TRANSITION_BITS"); } }
        internal static string ERR_PARSE_LIMIT_ENABLE { get { return Get("ERR_PARSE_LIMIT_ENABLE"); } }
        internal static string ERR_PARSE_OBJPROPREF { get { return Get("ERR_PARSE_OBJPROPREF"); } }
        internal static string ERR_PARSE_OBJ_ID { get { return Get("ERR_PARSE_OBJ_ID"); } }
        internal static string ERR_PARSE_PRIORITY_ARRAY { get { return Get("ERR_PARSE_PRIORITY_ARRAY"); } }
        internal static string ERR_PARSE_PRIORITY_VALUES { get { return Get("ERR_PARSE_PRIORITY_VALUES"); } }
        internal static string ERR_PARSE_READ_ACC_SPEC { get { return Get("ERR_PARSE_READ_ACC_SPEC"); } }
        internal static string ERR_PARSE_SERV_SUPPORTED { get { return Get("ERR_PARSE_SERV_SUPPORTED"); } }
        internal static string ERR_PARSE_STATUS_FLAGS { get { return Get("ERR_PARSE_STATUS_FLAGS"); } }
        internal static string ERR_PARSE_TIMESTAMP { get { return Get("ERR_PARSE_TIMESTAMP"); } }
        internal static string ERR_PARSE_TIME_STRING { get { return Get("ERR_PARSE_TIME_STRING"); } }
        internal static string ERR_PROP_NOT_SUPP { get { return Get("ERR_PROP_NOT_SUPP"); } }
        internal static string ERR_PROP_NOT_SUPP_OBJ { get { return Get("ERR_PROP_NOT_SUPP_OBJ"); } }
        internal static string HELPKEY_EDIT_PROP { get { return Get("HELPKEY_EDIT_PROP"); } }
        internal static string OBJ_CHANGED_HEAD { get { return Get("OBJ_CHANGED_HEAD"); } }
        internal static string WARNING_HEAD { get { return Get("WARNING_HEAD"); } }
    }
}
