using System.Windows.Forms;

namespace ElveRo.PG5.SRIO
{
	/// <summary>Asks before RIOs are deleted; DontDelete only removes them from the network and keeps their files.</summary>
	public class DeleteRIOForm : DialogForm
	{
		public Label label1;
		readonly CheckBox checkDontDelete = new CheckBox { Text = "&Only remove from the network, keep the RIO files", AutoSize = true };

		public DeleteRIOForm()
		{
			Text = "Delete RIOs";
			AddField("Are you sure you want to delete the selected RIOs?", (Control)null);
			label1 = (Label)fields.Controls[0];
			AddField("", checkDontDelete);
			ClientSize = new System.Drawing.Size(380, 120);
		}

		public bool DontDelete
		{
			get { return checkDontDelete.Checked; }
			set { checkDontDelete.Checked = value; }
		}
	}
}
