/*
 * Keeps MessageData records in an untyped ArrayList, so readers cast each item back, as
 * MessageWindow does with each row's Tag.
 */
using System.Collections;

namespace ElveRo.PG5.Messages
{
	/// <summary>The messages of a check, in the order found.</summary>
	public class MessageList
	{
		public readonly ArrayList Messages = new ArrayList();

		public int Count
		{
			get { return Messages.Count; }
		}

		/// <summary>
		/// Duplicates are kept as separate entries; nothing compares IDs or texts.
		/// </summary>
		public void AddMessage(string sMessageID, string sItem, object tag, string sDescription, MessageContext context)
		{
			MessageData data = new MessageData();
			data.MessageIDString = sMessageID;
			data.Item = sItem;
			data.Tag = tag;
			data.Description = sDescription;
			data.Context = context;
			Messages.Add(data);
		}
	}
}
