/*
 * Finds plugin classes by scanning the folder of a given path for assemblies whose names contain
 * imp52 and recording each public, concrete type that implements an interface of a given name.
 * FindPlugins returns these as assembly path and class name pairs, and CreateInstance later loads
 * the recorded assembly again and builds an object of that class. Assemblies that fail to load or
 * to list their types are skipped silently.
 */
using System;
using System.Reflection;
using System.Collections;
using System.IO;

namespace ElveRo.PG5.PlugService
{
    public class PluginService
    {
        public struct AvailablePlugin
        {
            public string AssemblyPath;
            public string ClassName;
        }

        public PluginService()
        {
        }

        /// <summary>
        /// Interfaces carry the Abstract attribute, so they are skipped too; GetInterface matches
        /// the interface name ignoring case.
        /// </summary>
        private void ExamineAssembly(ref Assembly objDLL,ref string strInterface,ref ArrayList Plugins)
        {
            foreach (Type objType in objDLL.GetTypes())
            {
                if (objType.IsPublic)
                {
                    if((objType.Attributes & TypeAttributes.Abstract ) != TypeAttributes.Abstract)
                    {
                        Type objInterface = objType.GetInterface(strInterface,true);
                        if(objInterface != null)
                        {
                            AvailablePlugin newPlugin = new AvailablePlugin();
                            newPlugin.AssemblyPath  = objDLL.Location;
                            newPlugin.ClassName     = objType.FullName;
                            Plugins.Add(newPlugin);
                        }
                    }
                }
            }
        }

        public AvailablePlugin[] FindPlugins(string strPath,string strInterface)
        {
            ArrayList Plugins = new ArrayList();

            // Only the directory part of strPath is used, so a file path and any file in that
            // folder give the same search.
            String[] filenames = Directory.GetFileSystemEntries(Path.GetDirectoryName(strPath), "*imp52*.dll" );

            // load any assembly dll that implement PG5.Plugins
            foreach ( String filename in filenames)        
            {
                try 
                {
                    Assembly objDLL = Assembly.LoadFrom(filename);
                    ExamineAssembly(ref objDLL,ref strInterface,ref Plugins);
                } 
                catch 
                {
                    // ignore errors as plugin will not appear
                }
            }
            // Returns null rather than an empty array when nothing matched.
            AvailablePlugin[] PluginReturn = new AvailablePlugin[Plugins.Count];
            if (Plugins.Count != 0)
            {
                Plugins.CopyTo(PluginReturn);
                return PluginReturn;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns null if loading fails or, as Assembly.CreateInstance does, if the class name is
        /// not found in the assembly.
        /// </summary>
        public Object CreateInstance(ref AvailablePlugin Plugin)
        {
            try 
            {
                Assembly objDLL = Assembly.LoadFrom(Plugin.AssemblyPath);
                return(objDLL.CreateInstance(Plugin.ClassName));
            }
            catch
            {
                return null;
            }
        }
    }
}
