using System;
using System.Threading;

namespace ElveRo.PG5.SRMServer
{
	/// <summary>
	/// The symbol server: it offers the shared RemoteClass to the symbol editors and ends when
	/// the last of them has disconnected.
	/// </summary>
	static class Program
	{
		static ManualResetEvent m_Released = new ManualResetEvent(false);

		[STAThread]
		static void Main()
		{
			CommObject comm = new CommObject();
			comm.ReleasedEvent += new ReleasedDelegate(comm_ReleasedEvent);
			comm.OpenFileDelegate += delegate(string sArgs) { comm.remoteClass.SendVoid(sArgs); };
			comm.Start();
			// Without its channel (another server has it) this one has nothing to serve.
			if (comm.remoteClass != null)
				m_Released.WaitOne();
		}

		static void comm_ReleasedEvent(int iRef)
		{
			if (iRef <= 0)
				m_Released.Set();
		}
	}
}
