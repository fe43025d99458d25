namespace ElveRo.PG5.Messages
{
	/// <summary>An error message: its ID (e.g. "ER_0006"), the item it is about, its text and the data that locates it.</summary>
	public class MessageData
	{
		public string MessageIDString;
		public string Item;
		public object Tag;
		public string Description;
		public MessageContext Context;
	}
}
