/*
 * Contract RemoteClass implements: Send returns a reply object, and Update passes a file name and
 * payload.
 */
using System;

namespace ElveRo.PG5.Remotable
{
	public interface ISharedMessage
	{
		object Send(string message);

		void Update(string sFile, Object obj);
	}
}
