/*
 * Carries the message of the selected row to handlers of MWMessageSelected.
 */
using System;
using ElveRo.PG5.Messages;

namespace ElveRo.PG5.MessageWindow
{
	public class MessageSelectionEventArgs : EventArgs
	{
		public readonly MessageData Message;

		public MessageSelectionEventArgs(MessageData message)
		{
			Message = message;
		}
	}
}
