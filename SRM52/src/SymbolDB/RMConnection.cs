using System;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Diagnostics;
using System.Threading;
using System.Reflection;
using System.IO;

using ElveRo.PG5.Remotable;

namespace ElveRo.PG5.SymbolDB
{
	/// <summary>
	/// The RMConnection class is the main entry point for
	/// client applications to the SRMSvr application.
	/// To use SRMSvr this class must be instantiated and then
	/// the remoteClass member should be referenced.
	/// </summary>
	/// <remarks>When a client is created the class will search for a
	/// running copy of SRMSvr52.  If one is not found the class
	/// will start SRMSvr52.EXE from the directory of the executing
	/// assembly.  On successful connection the remoteClass object
	/// will be set.</remarks>
	/// 
	// mark rmconnection class as serializable
	[Serializable]
	public class RMConnection
	{
		/// <summary>
		/// Clients find the server object at this base address plus "RemoteMethods"; the server
		/// side must publish under the same name.
		/// </summary>
		static string url = "ipc://LanverexPG5SRMServer/";
		
		/// <summary>
		/// Set only after Connect succeeds on the server; guards CreateClient and CloseClient
		/// against repeating.
		/// </summary>
		bool bInited;
		[NonSerialized]
		IpcChannel channel;
		public RemoteClass remoteClass;
		
		public RMConnection()
		{
		}
		
		static bool ServerAlreadyRunning()
		{
			try {
				string bs = "SRMSvr52";
				if (Process.GetProcessesByName(bs ).Length>0){
					return true;
				}
				else{
					return false;
				}
			}
			catch {
				// Any failure to list processes counts as not running, so CreateServer will try to
				// start one.
				return false;
			}
		}
		
		bool CreateServer()
		{
			if (ServerAlreadyRunning()==true)
				return true;
			
			try {
				string dir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
				Process sreditor = Process.Start(Path.Combine(dir,"SRMSvr52.EXE"));
				// Waits up to 20000 ms for the server's message loop; a timeout or start failure
				// makes this return false.
				if (sreditor.WaitForInputIdle(20000)==true){
					// SRMSvr found and started.  Wait some
					// more for the server process to set
					// up.
					Thread.Sleep(500);
					return true;
				}
			}
			catch {
			}
			return false;
		}
		
		void StopServer()
		{
			string bs = "SRMSvr52";
			if (Process.GetProcessesByName(bs).Length>0){
				Process sreditor = Process.GetProcessesByName(bs)[0];
				sreditor.Kill();
			}
		}
		
		public bool ConnectTo(string sname)
		{
			bool rv = true;
			try {
				if (channel != null) {
					IpcChannel old = channel;
					channel = null;
					ChannelServices.UnregisterChannel(old);
				}
				IpcChannel ch = new IpcChannel(sname);
				try {
					//Register the channel.
					ChannelServices.RegisterChannel(ch,false);	
					channel = ch;
				}
				catch {
				}
				remoteClass = (RemoteClass) Activator.GetObject(typeof(RemoteClass),url+"RemoteMethods");

				if (remoteClass == null)
					throw new Exception("Cannot connect to the server");
			}
			catch (Exception ){
				rv = false;
			}
			
			return rv ;
		}
		
		public bool CreateClient(string sname)
		{
			bool rv = false;
			if (bInited==false){
				// The result is ignored; if no server starts, ConnectTo or Connect fails instead.
				CreateServer();
				if (ConnectTo (sname)==true){
					try {
						remoteClass.Connect();
						bInited = true;
						rv = true;
					}
					catch  {
						// Kills the first process with the server's name, even one this client did
						// not start.
						StopServer();
					}
				}
			}
			// True only for the call that connected.
			return rv;
		}
		
		public bool CloseClient()
		{
			bool rv = false;
			
			if (bInited==true){
				try {
					if (remoteClass!=null) {
						remoteClass.Disconnect();
					}
					bInited = false;
					// On a Disconnect failure bInited stays true and false is returned.
					return true;
				}
				catch {
				}
			}
			
			return rv;
		}
	}
}
