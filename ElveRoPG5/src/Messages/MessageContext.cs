namespace ElveRo.PG5.Messages
{
	/// <summary>Where a message was found, for the message window's help.</summary>
	public enum MessageContext
	{
		None
	}
}
