using System;
using System.Threading;

namespace ElveRo.PG5.SRMServer
{
	/// <summary>
	/// The start of the symbol server: it offers the shared RemoteClass to the symbol editors and
	/// ends when the last of them has disconnected. A start while another server has the channel
	/// hands its command line (a file to open) to that server, whose editors open it.
	/// </summary>
	partial class CommObject
	{
		static ManualResetEvent m_Released = new ManualResetEvent(false);

		[STAThread]
		static void Main(string[] args)
		{
			CommObject comm = new CommObject();
			comm.ReleasedEvent += delegate(int iRef) { if (iRef <= 0) m_Released.Set(); };
			comm.OpenFileDelegate += delegate(string sArgs) { comm.remoteClass.SendVoid(sArgs); };
			comm.Start();
			if (comm.remoteClass != null)
				m_Released.WaitOne();
			else if (comm.ConnectToServer(null))
				comm.SendCommandLineArguments(args);
		}
	}
}
