using System.Windows.Forms;

namespace ElveRo.PG5.SRIO
{
	/// <summary>The columns of the media mapping to show: an unticked column is hidden (width 0), a ticked hidden one gets its width back.</summary>
	public class ColumnsForm : DialogForm
	{
		public ListView.ColumnHeaderCollection Columns;

		readonly CheckedListBox listColumns = new CheckedListBox { Height = 180, CheckOnClick = true };

		public ColumnsForm()
		{
			Text = "Columns";
			AddField("&Show:", listColumns);
			ClientSize = new System.Drawing.Size(380, 250);
			Load += (s, e) =>
			{
				foreach (ColumnHeader column in Columns)
					listColumns.Items.Add(column.Text, column.Width > 0);
			};
		}

		protected override bool OnOK()
		{
			for (int i = 0; i < Columns.Count; i++)
			{
				bool bShow = listColumns.GetItemChecked(i);
				if (!bShow)
					Columns[i].Width = 0;
				else if (Columns[i].Width == 0)
					Columns[i].Width = 80;
			}
			return true;
		}
	}
}
