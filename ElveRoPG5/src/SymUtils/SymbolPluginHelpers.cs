using System;
using System.Text;
using System.Collections;

namespace ElveRo.PG5.SymUtils
{
    /// <summary>
    /// Plugin files are found by the "*imp52*.dll" pattern. Only classes implementing
    /// ISymbolDBHandler are used.
    /// </summary>
    public class SymbolPluginHelpers
    {
        //Get a list of all plugins
        //The Code below (LoadPluginList) loads all .dlls matching "*imp52*.dll" which implement ISymbolDBHandler.
        //New plugins *HAVE* to follow this naming convention.

        //==========================================================
        public static ArrayList LoadPluginList(string searcpath)
        {
            //Load All Symbol Interface Plugin (extension) Modules
            ArrayList PlugIns = new ArrayList();
            // FindPlugins returns null when nothing is found, so the foreach throws. The catch
            // then returns the list as filled so far, which can be empty.
            try
            {
                ElveRo.PG5.PlugService.PluginService PlugServices = new ElveRo.PG5.PlugService.PluginService();
                ElveRo.PG5.PlugService.PluginService.AvailablePlugin[] Plugins = PlugServices.FindPlugins(searcpath, "ISymbolDBHandler","*imp52*.dll");//find database handler modules looking for a special defined interface name

                foreach (ElveRo.PG5.PlugService.PluginService.AvailablePlugin ipl in Plugins)
                {
                    ElveRo.PG5.PlugService.PluginService.AvailablePlugin ain = ipl;
                    DBInterface.ISymbolDBHandler IPlugins = (DBInterface.ISymbolDBHandler)PlugServices.CreateInstance(ref ain);
                    PlugIns.Add(IPlugins);
                }
            }catch
            {

            }
            return PlugIns;
        }

        //==========================================================
        //Create a file extension list from all available importers
        public static string CreateExtensionList(ArrayList Plugins, bool bOnlyExportable)
        {
            if (Plugins == null)
            {
                return "";
            }
            StringBuilder sExtn = new StringBuilder();
            foreach (DBInterface.ISymbolDBHandler ip in Plugins)
            {
                // With bOnlyExportable false, every plugin is listed.
                if ((bOnlyExportable && ip.IsExportable) || (!bOnlyExportable))
                {
                    if (sExtn.Length > 0)
                    {
                        sExtn.Append('|');
                    }
                    string extn = ip.Extension.Replace(',', ';');
                    // This builds a file dialog filter pair. Description "Sym" with Extension
                    // "*.a,*.b" gives "Sym (*.a,*.b)|*.a;*.b", and pairs are joined with '|'.
                    sExtn.Append(string.Format("{0} ({1})|{2}", ip.Description, ip.Extension, extn));
                }
            }
            return sExtn.ToString();
        }

        //Returns the module handling the extension of a file
        public static DBInterface.ISymbolDBHandler GetImporterFromFile(ArrayList Plugins, string filename)
        {
            if (Plugins == null)
            {
                return null;
            }
            //get the file extension
            string fext = System.IO.Path.GetExtension(filename).ToLower();

            foreach (DBInterface.ISymbolDBHandler ip in Plugins)
            {
                string[] extns = ip.Extension.Split(',');
                foreach (string extn in extns)
                {
                    // The extension must match exactly, ignoring a leading "*". A file without
                    // an extension gives an empty fext and matches no plugin.
                    if (fext.Length > 0 && extn.Trim().TrimStart('*') == fext)
                    {
                        return ip;
                    }
                }
            }
            return null;
        }
    }
}
