/*
 * Handler signature used by RemoteClass.Send, where a non-null return counts as a reply.
 */
namespace ElveRo.PG5.Remotable
{
	public delegate object MessageHandlerObject(string message);
}
