/*
 * Keeps a value and an identifier, both private and set once by the constructor.
 */
namespace LonIP_Configurator
{
	public class RefClass
	{
		private string sID;
		private string sValue;

		public RefClass(string pValue, string pID)
		{
			this.sID = pID;
			this.sValue = pValue;
		}
	}
}
