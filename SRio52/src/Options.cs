namespace ElveRo.PG5.SRIO
{
	/// <summary>The program's options, kept in its options file.</summary>
	public class Options
	{
		public string FilePath;

		public void Load(string sPath)
		{
			FilePath = sPath;
		}
	}
}
