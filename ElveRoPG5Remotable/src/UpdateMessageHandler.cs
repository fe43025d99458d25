/*
 * Handler for RemoteClass.UpdateMessageReceived, invoked by Update with the file name and payload
 * unchanged.
 */
using System;

namespace ElveRo.PG5.Remotable
{
	public delegate void UpdateMessageHandler(string sFile, Object obj);
}
