using System;
using System.Collections;
using System.IO; //Directory Informations/Filters
using System.Reflection; //Load Assemblys here!

namespace ElveRo.PG5.PlugService
{
    /// <summary>
    /// Finds classes implementing a named interface in assemblies matched by a file pattern, and
    /// creates instances of them by name.
    /// </summary>
    public class PluginService
    {
        //Structure in which the AviableInterface are stored
        public struct AvailablePlugin
        {
            /// <summary>
            /// The type is later created from this path and this full class name, so no loaded type
            /// is held.
            /// </summary>
            public string AssemblyPath;
            public string ClassName;
            
        }

 	    public PluginService()
	    {
            
	    }

        //Description:
        //  () -> Examines available Types in Assembly objDLL and searches for
        //        Classes which suport Interface strInterface 
        //  Results are stored in ArrayList Plugins
        private void ExamineAssembly(ref Assembly objDLL, ref string strInterface, ref ArrayList Plugins)
        {
            //Get all Types (Classes, Interfaces, Enums, Structs, etc)
            foreach (Type objExportedType in objDLL.GetTypes())
            {
                //Check only public non-abstract Types
                if (objExportedType.IsPublic && (objExportedType.Attributes & TypeAttributes.Abstract) != TypeAttributes.Abstract)
                {
                    //Does Type supportes the requested Interface
                    Type objTypesInterface = objExportedType.GetInterface(strInterface, true);//,true is *VERY* important, make case insensitive comparison
                    // GetInterface is called with ignoreCase true, so the interface name matches
                    // regardless of case. Every matching public, non-abstract class in one
                    // assembly adds its own entry.
                    if (objTypesInterface != null)
                    {

                        AvailablePlugin objAvailablePIn = new AvailablePlugin();
                        objAvailablePIn.AssemblyPath = objDLL.Location;
                        objAvailablePIn.ClassName = objExportedType.FullName;
                        Plugins.Add(objAvailablePIn);
                    }
                }

            }//endofor found type
        }//endoffunction ExamineAssembly


        //Description: 
        // (String)strPath        -> Search Path like ".\" or "C:\"
        // (String)strInterface   -> Name of the interface which the (requested Class) should support!
        // (string)strFilter      -> Name Filter like "*" or "Test*.dll"
        public AvailablePlugin[] FindPlugins(string strPath, string strInterface, string strFilter)
        {
            //Every found plugin will be stored there
            ArrayList oObjects = new ArrayList();

            //Loop throu all avaiable files in Path which match the filter
            string[] strFiles = Directory.GetFileSystemEntries(Path.GetDirectoryName(strPath), strFilter);



            // Path.GetDirectoryName keeps only the directory part of strPath, so a folder path
            // without a trailing separator searches its parent.
            foreach (string strFileName in strFiles)
            {
                try
                {
                    // These two names match the "*imp52*.dll" pattern but are never loaded. A load
                    // or type-listing failure skips only that file.
                    if ((String.Compare(Path.GetFileName(strFileName), "simp52.dll", StringComparison.OrdinalIgnoreCase) != 0) &&
                        (String.Compare(Path.GetFileName(strFileName), "simp52d.dll", StringComparison.OrdinalIgnoreCase) != 0))
                    {
                        // this may cause exceptions if the dll file isn't .NET one (MS runtime system checks it somehow): 
                        Assembly objDLL = Assembly.LoadFrom(strFileName);
                        //Examine every Type in Assembly
                        ExamineAssembly(ref objDLL, ref strInterface, ref oObjects);
                    }                   
                }
                //Ignore if not .NET assembly  
                catch
                {
                }
            }//end of look throu all files (file_Name)

            //Prepare array and transform the ArrayList to our special Structure
            AvailablePlugin[] objPlugins = new AvailablePlugin[(int)oObjects.Count];
            //any plugins?
            if (oObjects.Count != 0)
            {
                // When nothing is found, null is returned rather than an empty array, so callers
                // must check for null.
                oObjects.CopyTo(objPlugins);
                return objPlugins;
            }
            else
                return null;
        }//endof FindPlugins

        //Description: 
        // (AvailablePlugin)Plugin  -> Takes a AvailablePlugin structure and tries to create an instance of it
        //                             with CreateInstance method. See struct AvailablePlugin.
        public object CreateInstance(ref AvailablePlugin Plugin)
        {


            //Load Assembly of the Plugin
            try
            {
                // Assembly.CreateInstance needs a public constructor without parameters. A missing
                // class gives null, and any exception also gives null.
                Assembly DLL = Assembly.LoadFrom(Plugin.AssemblyPath);

                //create instance of the interface and return to caller
                //No Constructor allowed that needs special parameters
                return DLL.CreateInstance(Plugin.ClassName);

            }
            catch
            {
                return null;
            }
        }//endof Function CreateInstance



    }//endof class


}
