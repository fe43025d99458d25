using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ElveRo.PG5.SymbolManager
{
	/// <summary>
	/// Sets the order in which the symbols are sorted: the first three columns of the list, each
	/// ascending or descending ("Name ASC, Type DESC, ScopeID ASC").
	/// </summary>
	public class SortForm : SimpleDialog
	{
		private ListView lvColumns;
		private Button btnUp, btnDown;

		private static readonly string[] Fields = { "Name", "Type", "Expression", "Comment", "Tags", "ScopeID" };

		public SortForm()
		{
			lvColumns = new ListView();
			lvColumns.View = View.List;
			lvColumns.CheckBoxes = true;
			SetBody(lvColumns);
			btnUp = new Button();
			btnDown = new Button();
			btnUp.Text = "Up";
			btnDown.Text = "Down";
			btnUp.SetBounds(8, 6, 60, 23);
			btnDown.SetBounds(72, 6, 60, 23);
			btnUp.Click += delegate { Move(-1); };
			btnDown.Click += delegate { Move(1); };
			panelButtons.Controls.AddRange(new Control[] { btnUp, btnDown });
			Text = "Sort symbols";
		}

		/// <summary>
		/// Shows the columns by their names in the order given; a checked column sorts ascending.
		/// </summary>
		public void InitColumnList(string[] p_Columns, string p_sOrder)
		{
			lvColumns.Items.Clear();
			foreach (string sPart in p_sOrder.Split(','))
			{
				string[] parts = sPart.Trim().Split(' ');
				int i = Array.IndexOf(Fields, parts[0]);
				if (i < 0)
					continue;
				ListViewItem item = lvColumns.Items.Add(p_Columns[Math.Min(i, p_Columns.Length - 1)]);
				item.Tag = parts[0];
				item.Checked = parts.Length < 2 || parts[1] == "ASC";
			}
			for (int i = 0; i < Fields.Length && i < p_Columns.Length; i++)
			{
				bool bFound = false;
				foreach (ListViewItem item in lvColumns.Items)
					bFound |= (string)item.Tag == Fields[i];
				if (!bFound)
				{
					ListViewItem item = lvColumns.Items.Add(p_Columns[i]);
					item.Tag = Fields[i];
					item.Checked = true;
				}
			}
		}

		private void Move(int p_iStep)
		{
			if (lvColumns.SelectedItems.Count == 0)
				return;
			ListViewItem item = lvColumns.SelectedItems[0];
			int i = item.Index + p_iStep;
			if (i < 0 || i >= lvColumns.Items.Count)
				return;
			lvColumns.Items.Remove(item);
			lvColumns.Items.Insert(i, item);
			item.Selected = true;
		}

		/// <summary>
		/// The first three columns of the list, as many as the sort takes.
		/// </summary>
		public string GetSortOrder()
		{
			List<string> parts = new List<string>();
			for (int i = 0; i < lvColumns.Items.Count && i < 3; i++)
				parts.Add(string.Format("{0} {1}", lvColumns.Items[i].Tag, lvColumns.Items[i].Checked ? "ASC" : "DESC"));
			return string.Join(", ", parts.ToArray());
		}
	}
}
