/* Stand-in for the project manager's (SPM's) registration of a file with a device, which the LonIP
   configurator asks for after generating (clsSaiaCode.SPMAddOrDeleteFile). The project manager is
   a host program that does not run beside this suite: no file is registered, and the request
   answers false, so the configurator says that the file could not be registered. */
namespace ElveRo.PG5.LonIP_Configurator.nsSaiaCode
{
	public static class clsSaiaCode
	{
		public static bool SPMAddOrDeleteFile(bool bAdd, bool bBuild, bool bShowError, string s5pcFile, string sFile)
		{
			return false;
		}
	}
}
