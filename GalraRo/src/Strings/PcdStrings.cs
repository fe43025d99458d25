/*
 * Maps each property to a lookup of the key with the same name in the embedded PcdStrings
 * resources. The key is fetched anew on every read, through one shared ResourceManager, in the
 * language set by Culture. Several of these texts are composite format strings that callers pass
 * to string.Format, so the placeholders in each resource entry must fit the arguments the call
 * sites supply. The properties keep no state of their own; the static manager and Culture are
 * shared by every caller in the process.
 */
using System.Globalization;
using System.Resources;

namespace GalraRo.Strings
{
    /// <summary>
    /// The string table of the program: a typed wrapper over the resource PcdStrings.resx beside it.
    /// </summary>
    internal class PcdStrings
    {
        /// <summary>
        /// The base name must equal the namespace-qualified name of the embedded resources;
        /// otherwise the first lookup throws MissingManifestResourceException. The field is
        /// initialized once, before the first property is read. ResourceManager caches the resource
        /// sets it has loaded, so repeated reads do not load them again.
        /// </summary>
        static ResourceManager resourceMan = new ResourceManager("GalraRo.Strings.PcdStrings", typeof(PcdStrings).Assembly);

        /// <summary>
        /// Null, the default, makes lookups use the current thread's CurrentUICulture. A culture
        /// without its own resources falls back through its parent cultures to the neutral
        /// resources. Setting this value changes every later read, on any thread.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        static string Get(string sName)
        {
            // GetString returns null when no culture in the fallback chain has the key, so a
            // mismatched key shows up as a missing text rather than an exception. Matching is
            // case-sensitive by default.
            return resourceMan.GetString(sName, Culture);
        }

        /// <summary>
        /// Each property passes a key string identical to its own name; renaming one without the
        /// other makes that property return null.
        /// </summary>
        internal static string ATTENTION_HEAD { get { return Get("ATTENTION_HEAD"); } }
        internal static string BNT_DEPRECATED_KNOWN { get { return Get("BNT_DEPRECATED_KNOWN"); } }
        internal static string BNT_DEPRECATED_UNKNOWN { get { return Get("BNT_DEPRECATED_UNKNOWN"); } }
        internal static string BNT_DEPRECATED_V1 { get { return Get("BNT_DEPRECATED_V1"); } }
        internal static string BNT_DEPRECATED_V2 { get { return Get("BNT_DEPRECATED_V2"); } }
        internal static string COMP_MESS_DATALINK { get { return Get("COMP_MESS_DATALINK"); } }
        internal static string COMP_MESS_DEVICE { get { return Get("COMP_MESS_DEVICE"); } }
        internal static string COMP_MESS_FILECHANGED { get { return Get("COMP_MESS_FILECHANGED"); } }
        internal static string COMP_MESS_OBJECT { get { return Get("COMP_MESS_OBJECT"); } }
        internal static string COMP_MESS_PROPERTY { get { return Get("COMP_MESS_PROPERTY"); } }
        internal static string COMP_MESS_UNKNOWNREF { get { return Get("COMP_MESS_UNKNOWNREF"); } }
        internal static string CSV_IMP_ERROR { get { return Get("CSV_IMP_ERROR"); } }
        internal static string CSV_IMP_NOTFOUND { get { return Get("CSV_IMP_NOTFOUND"); } }
        internal static string DELETE_ELEMENT { get { return Get("DELETE_ELEMENT"); } }
        internal static string EDE_ERR_COLUMN_INCONSIST { get { return Get("EDE_ERR_COLUMN_INCONSIST"); } }
        internal static string EDE_ERR_EDE_UNKNOWN_FORMAT { get { return Get("EDE_ERR_EDE_UNKNOWN_FORMAT"); } }
        internal static string EDE_ERR_INVAL_DEVID_OBJ { get { return Get("EDE_ERR_INVAL_DEVID_OBJ"); } }
        internal static string EDE_ERR_INVAL_ID_CLIENT_DEV { get { return Get("EDE_ERR_INVAL_ID_CLIENT_DEV"); } }
        internal static string EDE_ERR_INVAL_ID_OBJ { get { return Get("EDE_ERR_INVAL_ID_OBJ"); } }
        internal static string EDE_ERR_MANDATORY_INCONSIST { get { return Get("EDE_ERR_MANDATORY_INCONSIST"); } }
        internal static string EDE_ERR_MAND_MISS_CLIENT_DEV { get { return Get("EDE_ERR_MAND_MISS_CLIENT_DEV"); } }
        internal static string EDE_ERR_MAND_MISS_OBJ { get { return Get("EDE_ERR_MAND_MISS_OBJ"); } }
        internal static string EDE_ERR_NO_DEFAULT_OBJ { get { return Get("EDE_ERR_NO_DEFAULT_OBJ"); } }
        internal static string EDE_ERR_OBJCET_INCONSIST { get { return Get("EDE_ERR_OBJCET_INCONSIST"); } }
        internal static string EDE_ERR_REPORT { get { return Get("EDE_ERR_REPORT"); } }
        internal static string EDE_ERR_UNKNOWN_TYPE { get { return Get("EDE_ERR_UNKNOWN_TYPE"); } }
        internal static string EDE_ERR_VERSION { get { return Get("EDE_ERR_VERSION"); } }
        internal static string EDE_ERR_VERSION_INCONSIST { get { return Get("EDE_ERR_VERSION_INCONSIST"); } }
        internal static string EDE_ERR_VERSION_NOT_SUPPORTED { get { return Get("EDE_ERR_VERSION_NOT_SUPPORTED"); } }
        /// <summary>
        /// Caption that RowsForm.Refuse gives to every error message box.
        /// </summary>
        internal static string ERROR_HEAD { get { return Get("ERROR_HEAD"); } }
        internal static string ERR_ADDRESS_FORMAT { get { return Get("ERR_ADDRESS_FORMAT"); } }
        internal static string ERR_ADDRESS_HEAD { get { return Get("ERR_ADDRESS_HEAD"); } }
        internal static string ERR_ADDRESS_INSTANCE { get { return Get("ERR_ADDRESS_INSTANCE"); } }
        internal static string ERR_BNT_FILE_FORMAT { get { return Get("ERR_BNT_FILE_FORMAT"); } }
        internal static string ERR_COMBINED_PROPMISS { get { return Get("ERR_COMBINED_PROPMISS"); } }
        /// <summary>
        /// Passed to Refuse without formatting, so this entry needs no placeholders.
        /// </summary>
        internal static string ERR_DEV_ID_EXIST { get { return Get("ERR_DEV_ID_EXIST"); } }
        /// <summary>
        /// Formatted with one argument, the rejected object name, available to the entry as {0}.
        /// </summary>
        internal static string ERR_DUPLICATE_NAME { get { return Get("ERR_DUPLICATE_NAME"); } }
        internal static string ERR_EDE_IMPORT_EDE { get { return Get("ERR_EDE_IMPORT_EDE"); } }
        internal static string ERR_ENTER_DEV_NAME { get { return Get("ERR_ENTER_DEV_NAME"); } }
        internal static string ERR_FILE_IN_USE { get { return Get("ERR_FILE_IN_USE"); } }
        internal static string ERR_FILE_IN_USE_NO_EXPORT { get { return Get("ERR_FILE_IN_USE_NO_EXPORT"); } }
        internal static string ERR_FILE_IN_USE_NO_IMPORT { get { return Get("ERR_FILE_IN_USE_NO_IMPORT"); } }
        internal static string ERR_FILE_IS_READONLY { get { return Get("ERR_FILE_IS_READONLY"); } }
        internal static string ERR_FILE_SAVE_HEAD { get { return Get("ERR_FILE_SAVE_HEAD"); } }
        internal static string ERR_IO_HEAD { get { return Get("ERR_IO_HEAD"); } }
        internal static string ERR_MAIN_DEVPRESET { get { return Get("ERR_MAIN_DEVPRESET"); } }
        internal static string ERR_MAIN_OBJGROUPPRESET { get { return Get("ERR_MAIN_OBJGROUPPRESET"); } }
        internal static string ERR_MAIN_OBJPRESET { get { return Get("ERR_MAIN_OBJPRESET"); } }
        internal static string ERR_MERGE_NOFILE { get { return Get("ERR_MERGE_NOFILE"); } }
        internal static string ERR_MERGE_READ { get { return Get("ERR_MERGE_READ"); } }
        internal static string ERR_NEW_OBJ_NO_INDEXER { get { return Get("ERR_NEW_OBJ_NO_INDEXER"); } }
        internal static string ERR_NO_DEV_SELECTED { get { return Get("ERR_NO_DEV_SELECTED"); } }
        internal static string ERR_NO_OBJ_TYPE_FOUND { get { return Get("ERR_NO_OBJ_TYPE_FOUND"); } }
        internal static string ERR_TEMPLATE_SAVE { get { return Get("ERR_TEMPLATE_SAVE"); } }
        /// <summary>
        /// Formatted with two arguments: the text the user entered as {0} and a description of the
        /// expected kind of value as {1}, for example "IP address" or a client flag name.
        /// </summary>
        internal static string ERR_VALUE_FORMAT { get { return Get("ERR_VALUE_FORMAT"); } }
        /// <summary>
        /// Formatted with the lowest and highest allowed values as {0} and {1}: for example 0 and
        /// 4194302 for a server instance, or 1 and 65535 for a port. string.Format ignores any
        /// argument the entry does not use.
        /// </summary>
        internal static string ERR_VALUE_RANGE { get { return Get("ERR_VALUE_RANGE"); } }
        internal static string ERR_WRONG_CONFIG_VERSION { get { return Get("ERR_WRONG_CONFIG_VERSION"); } }
        internal static string EXC_PARSEOFFSET { get { return Get("EXC_PARSEOFFSET"); } }
        internal static string HELPKEY_NEW_DEVICE { get { return Get("HELPKEY_NEW_DEVICE"); } }
        internal static string HELPKEY_NEW_OBJECT { get { return Get("HELPKEY_NEW_OBJECT"); } }
        internal static string MERGE_ERR_CALL { get { return Get("MERGE_ERR_CALL"); } }
        internal static string MERGE_HEAD { get { return Get("MERGE_HEAD"); } }
        internal static string MERGE_SRVINST_DIFFER { get { return Get("MERGE_SRVINST_DIFFER"); } }
        internal static string MESS_MAX_APDU { get { return Get("MESS_MAX_APDU"); } }
        internal static string NO_CONFIG_READ { get { return Get("NO_CONFIG_READ"); } }
        internal static string NO_EDIT_PROP { get { return Get("NO_EDIT_PROP"); } }
        internal static string NO_SIMPLE_EDIT_PROP { get { return Get("NO_SIMPLE_EDIT_PROP"); } }
        internal static string NO_USER_KEY { get { return Get("NO_USER_KEY"); } }
        internal static string OBJ_DESCR { get { return Get("OBJ_DESCR"); } }
        internal static string OVERWRITE_PRESET { get { return Get("OVERWRITE_PRESET"); } }
        internal static string SAVE_PROJ { get { return Get("SAVE_PROJ"); } }
        internal static string SAVE_PROJ_HEAD { get { return Get("SAVE_PROJ_HEAD"); } }
        internal static string UNKNOWN_ERROR { get { return Get("UNKNOWN_ERROR"); } }
        internal static string WARNING_2008_2004 { get { return Get("WARNING_2008_2004"); } }
        internal static string WARNING_2008_2004_TITLE { get { return Get("WARNING_2008_2004_TITLE"); } }
        internal static string WARNING_HEAD { get { return Get("WARNING_HEAD"); } }
    }
}
