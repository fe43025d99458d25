using System;
using System.Diagnostics;

namespace ElveRo.PG5.CommunicationWithSPM
{

	/// <summary>
	/// Provides event information for a message received from SPM
	/// </summary>
	public class MessageFromSPMEventArg : EventArgs
	{
		#region MemberVariables

        private String sMessage;

		#endregion

		#region Constructor
        public MessageFromSPMEventArg()
		{
            // The default message is empty, never null.
            sMessage = String.Empty;
		}

		/// <summary> 
		/// This constructor accepts the property MessageFromSPM as a argument
		/// </summary>
		public MessageFromSPMEventArg(String sMessage)
		{
            this.sMessage = sMessage;
		}
		#endregion

		#region PublicProperties

        public String Message
		{
			get
			{
                return sMessage;
			}
			set
			{
                sMessage = value;
			}
		}


		#endregion
	}


	/// <summary>
	/// Constants shared with SPM; each value must match what SPM uses. The message strings must
	/// also match those registered in PG5Messaging, such as Lanverex52.Shutdown and
	/// Lanverex52.SaveIfModified.
	/// </summary>
	public sealed class CW_Global
	{
		/// <summary>
		/// Trace switch to protocol all messages received from SPM and sent to SPM.
		/// </summary>
		/// <remarks>If you want to use it, create a file named PG5.exe.config
		/// in the directory where PG5.exe and SPM.exe reside with following contents
		/// <example><code>
		/// &lt;configuration&gt;
		///     &lt;system.diagnostics&gt; 
		///		    &lt;switches&gt;
		///			    &lt;add name="ComSPMSwitch"   value="4" /&gt;
		///		    &lt;/switches&gt;
		/// 	        &lt;trace autoflush="true" indentsize="4"&gt; 
		/// 		        &lt;listeners&gt; 
		/// 			        &lt;add name="textWriterListener" 
		/// 				       type="System.Diagnostics.TextWriterTraceListener" 
		/// 				       initializeData="SOME_PATH_FOR_THE_LOGFILE\ComSPM.log"/&gt; 
		///                     &lt;remove name="Default" /&gt;
		/// 		        &lt;/listeners&gt; 
		/// 	        &lt;/trace&gt; 
		///     &lt;/system.diagnostics&gt;
		/// &lt;/configuration&gt;
		/// </code></example>
		/// Please note that the log file which is to be created must NOT have the same basename as the PG5 executable.
		/// </remarks>
		public static TraceSwitch ComSPMSwitch = new TraceSwitch("ComSPMSwitch", "Communication with PG5 SPM trace switch");


		/// <summary>
		/// Standard SetWindowPos values. NOSIZE together with NOMOVE raises and shows a window
		/// without moving or resizing it.
		/// </summary>
		public const int HWND_TOP = 0;
		public const uint SWP_NOSIZE = 0x0001;
		public const uint SWP_NOMOVE = 0x0002;
		public const uint SWP_SHOWWINDOW   = 0x0040;



		/// <summary>
		/// The standard Win32 WM_COPYDATA message number, used with COPYDATASTRUCT.
		/// </summary>
		public const int WM_COPYDATA		= 0x4a;

		/// <summary>
		/// Messages to be issued from PG5 to SPM 
		/// </summary>
		public const int iMSG_FILEMODIFIED	= 1;	//Informs SPM that user has edited a specified file in PG5.
		public const int iMSG_FILESAVED 	= 2;	//Informs SPM that PG5 has saved some files
		public const int iMSG_CANCELLED 	= 3;
		/// <summary>
		/// The values from 1000 up are requests to SPM, apart from the notification codes below
		/// them.
		/// </summary>
		public const int iMSG_CLOSE			= 1000;	//This message will be sent after the communication object has been created
													//by SPM. Only then SPM knows the unique PG5 application ID.
		public const int iMSG_ISDEVICEOPEN	= 1001;	//Get an information whether a device is open in SPM.
		public const int iMSG_SAVEDEVICE	= 1002;	//Save all modified files in the specified device.

		public const string sAPPLICATION_ID			= "CSHW";	// A constant ID passed to SPM to identify PG5
		public const string sSPMWINDOW				= "Lanverex52:SpmWClass";
		public const string sMESSAGE_SHUTDOWN		= "Lanverex52.Shutdown";//SPM broadcasts this message at shutdown
		public const int iMESSAGE_SHUTDOWNPARAM		= 123;
		public const string sMESSAGE_SAVE			= "Lanverex52.SaveIfModified";
		public const string sMESSAGE_CHANGED		= "Lanverex52.AnyChangedFiles";
		public const string sMESSAGE_BUILDEND		= "Lanverex52.BuildEnded";
		public const string sMESSAGE_BUILD			= "Lanverex52.Build";

		/// <summary>
		/// sIPCSERVER_URL is built from the server channel name and sIPCSERVER_OBJECTURI. Changing
		/// either name means changing the URL too.
		/// </summary>
		public const string sIPCSERVER_CHANNELNAME	= "IPCServerChannel";
		public const string sIPCCLIENT_CHANNELNAME	= "IPCClientChannel";
        public const string sIPCSERVER_URL          = "ipc://IPCServerChannel/RemoteCommServer";
        public const string sIPCSERVER_OBJECTURI	= "RemoteCommServer";
	}



}
