using System;
using System.Windows.Forms;
using ElveRo.PG5.AddOnTool;

namespace ElveRo.PG5.LonIP_Configurator
{
	static class Program
	{
		/// <summary>
		/// Name of the hidden PG5Messaging window; a second launch for the same device hands its
		/// arguments to the window with this name instead of starting its own form.
		/// </summary>
		public static string sPG5MessageWindowName = "Lanverex52:LonIPConfiguratorWnd";

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			string devicePath = Array.Find(args, a => a.EndsWith(".5pc", StringComparison.OrdinalIgnoreCase));
			if (!PG5Messaging.SingleInstance(args, devicePath, sPG5MessageWindowName))
				Application.Run(new MainDialogue(args));
		}
	}
}
