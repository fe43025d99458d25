using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Channels;
using ElveRo.PG5.Remotable;


namespace ElveRo.PG5.SymbolDB
{
	// Summary:
	//     This class represents the PG5's client connection to remote server (SRMSvr52.exe).
	//     Processes with this object can connect to, and exit from, the server easily.
	[Serializable]
	public class RMConnection
	{
		// flag to indicate whether the server connection initiated
		private bool bInited=false;

		// private contant string in this class that is used to locate remote server object
		private static string url = "ipc://LanverexPG5SRMServer/";

		// class object located in SRMSvr52, to handle all client's service.
		public RemoteClass remoteClass;

		// Summary:
		//     constructor of class RMConnection, does nothing in the constructor
		public RMConnection(){}
			
		#region Methods to start and stop SRMSvr52.exe

		// Summary:
		//     Method to check whether the remoting server (SRMSvr52.exe) is already running or not.
		// Returns:
		//     true, if SRMSvr52.exe is already running; false, if not.
		private static bool ServerAlreadyRunning() 
		{
			// Any process with this image name counts, whoever started it. A failed lookup reports
			// "not running", so the caller tries to launch the server.
			try 
			{
				string ExeName = "SRMSvr52";
				Process[] cp = Process.GetProcessesByName(ExeName);
				if(cp.Length>0) 
				{
					return true;
				}
				return false;
			}//on any error, server should be launched
			catch 
			{
				return false;
			}
		}

		// Summary:
		//     Create a remoting server program (SRMSvr52.exe) if a server program is not already running.
		// Returns:
		//     true, if server SRMSvr52.exe is loaded successfully or is already running; false otherwise.
		private bool CreateServer() 
		{
			// Returns at once when the server already runs, without checking that its remote
			// object is registered yet.
			if(ServerAlreadyRunning()) 
				return true;
			try 
			{

				string dir = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

				// start server and wait until it created the remote object
				Process p = Process.Start(System.IO.Path.Combine(dir,"SRMSvr52.exe"));
				// Waits at most 20 s for the server's message loop to go idle. WaitForInputIdle
				// throws for a process without a GUI; the catch turns that into false.
				if(p.WaitForInputIdle(20000))
				{
					// Idle alone does not prove the remote object exists, so a short extra pause
					// follows before the first remote call.
					System.Threading.Thread.Sleep(200);
					return true;
				}
			} 
			catch 
			{}
			return false;
		}

		// Summary:
		//     Kill the server (SRMSvr52.exe) because PG5 does not need the server any more.
		private void StopServer() 
		{
			string ExeName = "SRMSvr52";
			// Only the first process found by that name is killed, even if this process did not
			// start it.
			if(Process.GetProcessesByName(ExeName).Length>0)
			{
				Process[] cp = Process.GetProcessesByName(ExeName);
				Process serverProcess = cp[0];
				serverProcess.Kill();
			}
		}
		#endregion


		#region Methods for PG5's connection to server: SRMSvr52.exe

		// Summary:
		//     This message will use a registered communication channel with name sname to locate
		//     the remote server object named RemoteMethods.
		// Parameters:
		//   [in] sname
		//     UNIQUE channel name to locate the remote server object.
		// Returns:
		//     true, if the connection is established; false otherwise
		public bool ConnectTo(string sname) 
		{
			bool bSuccess = true;
			try 
			{
				// Use IPC channel
				// The full type filter lets the server call back the editor's event handlers.
				System.Collections.IDictionary props = new System.Collections.Hashtable();
				props["portName"] = sname;
				props["typeFilterLevel"] = "Full";
				IpcChannel channel = new IpcChannel(props, null, new BinaryServerFormatterSinkProvider { TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full });
				try 
				{
					// Registering a second channel with the same name throws, so repeated
					// ConnectTo calls ignore the error and reuse the channel already registered.
					ChannelServices.RegisterChannel(channel, false);
				}
				catch 
				{}

				//remote class will open (detect) server 
				remoteClass = (RemoteClass)Activator.GetObject(typeof(RemoteClass),url + "RemoteMethods");
             
				//test connection -> this have to be server connection 
				if(remoteClass == null)
					throw new Exception("Cannot connect to the server");             
			}//on any error - return false
			catch(Exception)
			{
				bSuccess = false;
			}

			// Activator.GetObject only builds a proxy and does not contact the server. True here
			// does not prove the server answers; the Connect call in CreateClient does that.
			return bSuccess;
		}

		// Summary:
		//     The method is called by symbol manager PG5, before PG5 accesses(read or save) symbol definitions,
		//     to create a SYMBOL MANAGER SERVER (SRMSvr52.exe) if it is not running yet. Only ONE server at same time.
		//     Then use a remoting channel with name sname to connect to remote server object, if that is found,
		//     do something lightweight call to ensure its existence.
		// Parameters:
		//   [in] sname
		//     UNIQUE channel name to locate remote server object.
		// Returns:
		//     true, if the server object located by channel successfully; false otherwise.
		public bool CreateClient(string sname) 
		{
			bool result = false; 
			// Once connected, further calls return false, not true. The result of CreateServer is
			// ignored; if the server is missing, Connect fails and StopServer runs.
			if(!bInited) 
			{
				// start the server
				this.CreateServer();
				// once the server is created remoting channel access possible... 
				if(this.ConnectTo(sname)) 
				{
					// A server that was just started takes a moment to offer its object (under Mono,
					// WaitForInputIdle does not wait for it), so the first call is tried for up to 10 s.
					for (int iTry = 0; !bInited && iTry < 50; iTry++)
					{
						try 
						{
							// do something 'lighweigth'
							remoteClass.Connect();
							bInited=true; 
							result=true;
						}
						catch 
						{
							System.Threading.Thread.Sleep(200);
						}
					}
					//on any error StopServer
					if (!bInited)
						StopServer();
				}
			}
			return result;
		}

		// Summary:
		//     Method to close the connection to server SRMSvr52.exe when PG5/PG5.exe and SRMSvr52.exe exits.
		// Returns:
		//     true, if the connection is cancellled successfully; false otherwise.
		public bool CloseClient() 
		{
			var result = false;
			// Returns false when not connected. If Disconnect throws, bInited stays true so a
			// later call can retry. The server process keeps running.
			if(bInited) 
			{		
				try 
				{
					if(remoteClass!=null)
					{
						remoteClass.Disconnect();
					}
					bInited=false;
					result=true;
				}
				catch 
				{
				}
			}
			return result;
		}
		#endregion
	}
}
