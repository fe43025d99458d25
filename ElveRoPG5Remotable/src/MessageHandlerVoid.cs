/*
 * Handler signature for the one-way messages that RemoteClass.SendVoid dispatches to its
 * subscribers.
 */
namespace ElveRo.PG5.Remotable
{
	public delegate void MessageHandlerVoid(string message);
}
