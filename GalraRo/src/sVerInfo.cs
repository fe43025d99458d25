namespace GalraRo
{
    /// <summary>
    /// The program's name and version, the setup file format it reads, and what the setup file
    /// and the user-key check give at run time.
    /// </summary>
    internal static class sVerInfo
    {
        public static string cAppName = "GalraRo";
        public static string cVersion = "2.0";
        /// <summary>The ConfigFormat that the setup file must have.</summary>
        public static string cConfigFormat = "2.0";
        public static string cConfigFormatFound = "";
        public static string cConfigSubersion = "";
        public static string cUserVersion = "";
        public static string cUserName = "";
    }
}
