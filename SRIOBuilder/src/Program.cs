/*
 * Runs the configuration job and returns its error code as the exit code.
 */
using System;

namespace ElveRo.PG5.SRIOBuilder
{
	internal static class Program
	{
		[STAThread]
		private static int Main(string[] args)
		{
			Int32 iRetValue = ConfigurationBuilder.DoJob(args);

			return iRetValue;
		}
	}
}
