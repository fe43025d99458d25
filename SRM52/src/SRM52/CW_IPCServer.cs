/*
 * Declares the handler type that receives an SPM message's text and answers with a
 * WindowMessageResult.
 */
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Windows.Forms;

namespace ElveRo.PG5.SRM52
{
	#region Delegates

	public delegate ElveRo.PG5.CommunicationWithSPM.WindowMessageResult OnMessageFromSPM(object sender, ElveRo.PG5.CommunicationWithSPM.MessageFromSPMEventArg args);

	#endregion
}
