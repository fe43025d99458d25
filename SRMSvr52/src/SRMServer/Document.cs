namespace ElveRo.PG5.SRMServer
{
	/// <summary>
	/// A symbol file that the server's clients share, by its path.
	/// </summary>
	public class Document
	{
		public string FileName;
	}
}
