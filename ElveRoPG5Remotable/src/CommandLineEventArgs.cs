/*
 * Carries a command-line argument array to ReceiveCommandEvent subscribers; the array reference is
 * stored and returned without copying.
 */
using System;

namespace ElveRo.PG5.Remotable
{
	public class CommandLineEventArgs : EventArgs
	{
		string[] sCommandLineArguments;

		public CommandLineEventArgs(string[] sCommandLineArguments)
		{
			this.sCommandLineArguments=sCommandLineArguments;
		}

		public string[] CommandLineArguments
		{
			get { return sCommandLineArguments;	}
		}
	}
}
