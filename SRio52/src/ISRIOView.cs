namespace ElveRo.PG5.SRIO
{
	/// <summary>
	/// A view of the main window: it enables and names the menu commands it handles and runs them.
	/// </summary>
	public interface ISRIOView
	{
		bool OnUpdateUI(string sID, ref string sText, ref bool bEnabled, ref bool bChecked);
		bool DoCommand(string sID);
	}
}
