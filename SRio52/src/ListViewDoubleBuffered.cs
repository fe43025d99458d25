using System.Windows.Forms;

namespace ElveRo.PG5.SRIO
{
	/// <summary>A list view drawn through a buffer, so that it does not flicker.</summary>
	public class ListViewDoubleBuffered : ListView
	{
		public ListViewDoubleBuffered()
		{
			DoubleBuffered = true;
		}
	}
}
