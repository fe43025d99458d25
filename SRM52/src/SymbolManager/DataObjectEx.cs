using System.Windows.Forms;

namespace ElveRo.PG5.SymbolManager
{
	/// <summary>
	/// Clipboard data that tells its source when a paste took its symbols (the first time a target
	/// reads one of its symbol formats), so that symbols cut from the source can be deleted.
	/// </summary>
	public class DataObjectEx : DataObject
	{
		public event ObjectPasted ObjectPastedEvent;
		bool m_bPasted;

		public override object GetData(string format, bool autoConvert)
		{
			object o = base.GetData(format, autoConvert);
			if (o != null && !m_bPasted && format.StartsWith("CF_PG5_") && format != "CF_PG5_SOURCE" && format != "CF_PG5_FILE")
			{
				m_bPasted = true;
				if (ObjectPastedEvent != null)
					ObjectPastedEvent();
			}
			return o;
		}
	}
}
