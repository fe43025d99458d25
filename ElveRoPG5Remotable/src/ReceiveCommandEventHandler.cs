/*
 * Handler for RemoteClass.ReceiveCommandEvent, receiving the argument array wrapped in
 * CommandLineEventArgs.
 */
namespace ElveRo.PG5.Remotable
{
	public delegate void ReceiveCommandEventHandler(object sender, CommandLineEventArgs e);
}
