/*
 * Hosts an IPC remoting server and passes events from the shared RemoteClass on to this object's
 * subscribers. Start attaches instance handlers to RemoteClass's static events, then registers an
 * IPC channel and a singleton RemoteClass service and stores a proxy to it in remoteClass. Connect
 * and disconnect events adjust a reference count that is handed to ConnectedEvent and
 * ReleasedEvent subscribers. Received commands and global table openings reach OpenFileDelegate
 * subscribers as a single string.
 */
using System;
using System.Windows.Forms;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using System.Collections; 
using System.Diagnostics; 

using ElveRo.PG5.Remotable;

namespace ElveRo.PG5.SRMServer
{
	/// <summary>
	/// Common object for SRMServer <-> SPM52.exe
	/// </summary>
	[Serializable]
	partial class CommObject
	{
		#region FIELDS
		/// <summary>
		/// Joined with "RemoteMethods" this gives the proxy address, and its host part equals the
		/// portName that StartServer registers.
		/// </summary>
		static string url = "ipc://LanverexPG5SRMServer/"; 
		public RemoteClass remoteClass; 		
		private ReleasedDelegate d;
		private ReleasedDelegate f;
		private OpenFileHandlerDelegate g;
		/// <summary>
		/// Connects minus disconnects, with no lower bound, so a disconnect before any connect
		/// drives it to -1.
		/// </summary>
		private int iRefCount;
		#endregion FIELDS
		/// <summary>
		/// Any process named SPM52 counts, and an exception from the process query gives false.
		/// </summary>
		static public bool IsSPMRunning()
		{
			try
			{
				string strProcessName = "SPM52";
				Process[] localByName = System.Diagnostics.Process.GetProcessesByName(strProcessName);
				if (localByName.Length > 0)
				{
					return true;
				}
				return false;
			}
			catch
			{
				return false;
			}

		}
		public void Start()
		{
			// These are static events, so each Start call adds the handlers again and a second
			// call makes every event fire twice here.
			RemoteClass.ReceiveCommandEvent += new ReceiveCommandEventHandler(this.OnReceiveCommandEvent);
			RemoteClass.OpenGlobalTableEvent += new MessageHandlerVoid(this.OnOpenGlobalTableEvent);
			RemoteClass.ConnectEvent += new ConnectHandler(this.RemoteClass_ConnectEvent);
			RemoteClass.DisConnectEvent += new ConnectHandler(this.RemoteClass_DisConnectEvent);
			StartServer();

		}


		public void RemoteClass_DisConnectEvent()
		{
			// The count changes before subscribers are called, so with two clients connected one
			// disconnect passes them 1.
			iRefCount--;
			if (f != null)
			{
				f(iRefCount);
			}
		}

		public void RemoteClass_ConnectEvent()
		{
			iRefCount++;
			if (d != null)
			{
				d(iRefCount);
			}
		}

		public event ReleasedDelegate ConnectedEvent
		{ add { d += value; } 
			remove { d -= value; }
		}
		public event ReleasedDelegate ReleasedEvent
		{ add { f += value; }
			remove { f -= value; }
		}

		
		/// <summary>
		/// Global table openings go to the same subscribers as received commands.
		/// </summary>
		public void OnOpenGlobalTableEvent(string message)
		{
			if (g != null)
			{
				g(message);
			}
		}
		public object CheckSendList()
		{
			// Returns null while the proxy is busy, so callers must treat null as nothing sent. It
			// needs Start to have run, because remoteClass is only set once the server starts.
			if (!remoteClass.Busy) return remoteClass.Send("ID=");
			return null;
		}
		private bool StartServer()
		{
			bool serverStarted = false;
			BinaryClientFormatterSinkProvider clientProvider = new BinaryClientFormatterSinkProvider();
			BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();

			serverProvider.TypeFilterLevel = TypeFilterLevel.Full;
			IDictionary props = new Hashtable();
			props["portName"] = "LanverexPG5SRMServer";
			props["typeFilterLevel"] = TypeFilterLevel.Full;
			try
			{
				IpcChannel serverChannel = new IpcChannel(props, clientProvider, serverProvider);
				ChannelServices.RegisterChannel(serverChannel, false);
				// As a Singleton, every client shares one RemoteClass instance, and the next
				// line's proxy also points to it.
				RemotingConfiguration.RegisterWellKnownServiceType(typeof(RemoteClass), "RemoteMethods", WellKnownObjectMode.Singleton);
				remoteClass = (RemoteClass)Activator.GetObject(typeof(RemoteClass), url + "RemoteMethods");

				serverStarted = true;
			}
			catch (Exception)
			{
			}
			// Any failure in registration is swallowed, so this returns false and remoteClass
			// stays null.
			return serverStarted;
		}
		// not used 
		private bool ConnectToServer(IpcChannel registeredChannel)
		{
			bool connectedToServer = true;
			try
			{
				IpcChannel temp = new IpcChannel(Guid.NewGuid().ToString());
				if (ChannelServices.GetChannel(temp.ToString()) == null)
				{
					ChannelServices.RegisterChannel(temp, false);
				}
				registeredChannel = temp; 
				//This is the URL of the remote object.
				remoteClass = (RemoteClass)Activator.GetObject(typeof(RemoteClass), url + "RemoteMethods"); 
			}
			catch
			{
				connectedToServer = false;
			}
			return connectedToServer;
		}
		private void DisconnectServer(IpcChannel registeredChannel)
		{
			if (registeredChannel == null) return; 
			try
			{
				ChannelServices.UnregisterChannel(registeredChannel);
			}
			catch { }
			remoteClass = null; 
		}

		private bool SendCommandLineArguments(string[] sCommandLineArg)
		{
			// Returns false both when there is no proxy and when the remote call throws.
			if (remoteClass == null) return false;

			bool ok = false;
			try 
			{
				if (sCommandLineArg.Length > 0)
				{
					remoteClass.SendCommandLineArguments(sCommandLineArg, out ok);
				}
				ok = true; 

			}
			catch
			{
				return false;
			}
			return ok; 
		}
		private void OnReceiveCommandEvent(object sender, CommandLineEventArgs e)
		{
			string[] commands = e.CommandLineArguments;
			// Only the first two arguments are traced, however many arrive.
			if (commands.Length > 1)
			{
				Trace.WriteLineIf(CommunicationWithSPM.CW_Global.ComSPMSwitch.TraceVerbose, String.Format("Verbose: Receive command event: \'{0}; {1}\')", commands[0], commands[1]));
			}
			else if (commands.Length > 0)
			{
				Trace.WriteLineIf(CommunicationWithSPM.CW_Global.ComSPMSwitch.TraceVerbose, String.Format("Verbose: Receive command event: \'{0}\')", commands[0]));
			}
			else
			{
				Trace.WriteLineIf(CommunicationWithSPM.CW_Global.ComSPMSwitch.TraceVerbose, String.Format("Verbose: Receive command event: no argument"));
			}
			// Only the first argument is passed on, and an empty array calls no subscriber.
			if (g!=null && commands.Length > 0)
			{
				g(commands[0]);
				Trace.WriteLineIf(CommunicationWithSPM.CW_Global.ComSPMSwitch.TraceVerbose, String.Format("Verbose: Calls the Open file delegate."));
			}
		}

		public event OpenFileHandlerDelegate OpenFileDelegate
		{ add { g += value; } 
			remove { g -= value; }
		}
	}

}
