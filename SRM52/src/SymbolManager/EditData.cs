using System.Windows.Forms;

namespace ElveRo.PG5.SymbolManager
{
	/// <summary>
	/// Edits the data of a register, flag or DB of the connected device. Online access goes
	/// through the device connection of the project manager, which is not part of this program:
	/// the window tells that no device is connected.
	/// </summary>
	public class EditData : Form
	{
		public void ShowEditData(string p_sProject, string p_sType, int p_iAddress, object p_Connection)
		{
			MessageBox.Show(string.Format("{0} {1}: no device connected ({2}).", p_sType, p_iAddress, p_Connection), "Edit data");
		}
	}
}
