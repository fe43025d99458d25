namespace ElveRo.PG5.Printing
{
	/// <summary>What the headers and footers of a print tell: project, CPU, file and user.</summary>
	public class PrintInfo
	{
		public string ProjectName = "";
		public string CPUName = "";
		public string FileName = "";
		public string UserName = "";
	}
}
