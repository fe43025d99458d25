/*
 * Signature of the parameterless connect and disconnect notifications that RemoteClass raises.
 */
namespace ElveRo.PG5.Remotable
{
	public delegate void ConnectHandler();
}
