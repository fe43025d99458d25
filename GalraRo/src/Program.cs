using System;
using System.Windows.Forms;

namespace GalraRo
{
	internal static class Program
	{

		/// <summary>
		/// Der Haupteinstiegspunkt für die Anwendung.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
            // force loading SAIA assembly SAIALib52
            AppDomain	currentDomain = AppDomain.CurrentDomain;;
            // Registered before any form is created, so the first lookup of SAIALib52 already goes
            // through the resolver.
            currentDomain.AssemblyResolve += currentDomain_AssemblyResolve;


            Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
            try
            {
				// An exception escaping the main form is only shown as a message, and the
				// application then ends.
				Application.Run(new frmPCD3Main(args));
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private static System.Reflection.Assembly currentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            System.Reflection.Assembly assemblyFound = null;
            string sPath = "";

            //
            // NOTE: it is not important to call base.Assembly Resolve; the return value is null

            // Get the Assembly name
            string sName = args.Name.Substring(0, args.Name.IndexOf(","));  // remove specialized references to prevent assembly not found

            // we are looking for the SAIALib52.dll only
            if (!sName.ToLower().StartsWith("saialib52"))
                return assemblyFound;

            // Get the path that contains the executing assembly
            System.Reflection.Assembly ExecutingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            sPath = System.IO.Path.GetDirectoryName(ExecutingAssembly.Location);

            // Build the full path/file name
            sPath = System.IO.Path.Combine(sPath, "..");
            // The DLL is looked up one folder above the executable, as "<exe
            // dir>\..\SAIALib52.dll".
            sPath = System.IO.Path.Combine(sPath, sName) + ".dll";

            // Open file and return it as an assembly
            assemblyFound = null;
            try
            {
                assemblyFound = System.Reflection.Assembly.LoadFrom(sPath);
            }
            catch (Exception ex)
            {
                MessageBox.Show(String.Format("Unable to load '{0}' assembly ({1})", sPath, ex.Message));
            }

            return assemblyFound;
        }

    }
}
