using System.Windows.Forms;

namespace ElveRo.PG5.SRIO
{
	/// <summary>The columns of the media mapping to show (the button column, without a title, is not listed): an unticked column is hidden (width 0), a ticked hidden one gets its width back.</summary>
	public class ColumnsForm : DialogForm
	{
		public ListView.ColumnHeaderCollection Columns;

		readonly System.Collections.Generic.List<ColumnHeader> listed = new System.Collections.Generic.List<ColumnHeader>();
		readonly CheckedListBox listColumns = new CheckedListBox { Height = 180, CheckOnClick = true };

		public ColumnsForm()
		{
			Text = "Columns";
			AddField("&Show:", listColumns);
			ClientSize = new System.Drawing.Size(380, 250);
			Load += (s, e) =>
			{
				foreach (ColumnHeader column in Columns)
					if (column.Text.Length > 0)
					{
						listed.Add(column);
						listColumns.Items.Add(column.Text, column.Width > 0);
					}
			};
		}

		protected override bool OnOK()
		{
			for (int i = 0; i < listed.Count; i++)
			{
				bool bShow = listColumns.GetItemChecked(i);
				if (!bShow)
					listed[i].Width = 0;
				else if (listed[i].Width == 0)
					listed[i].Width = 80;
			}
			return true;
		}
	}
}
