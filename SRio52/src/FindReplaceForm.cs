using System;
using System.Windows.Forms;

namespace ElveRo.PG5.SRIO
{
	/// <summary>
	/// The Find and Replace window of the media mapping: the find window with the new text, and
	/// Replace (the current match, then on to the next) and Replace All (from the start of the list
	/// or of the selection); Selection only can be
	/// chosen while editable rows are selected.
	/// </summary>
	public class FindReplaceForm : FindForm2
	{
		public delegate bool DoReplaceNextDelegate(bool bStart, string sText, string sNewText, FindOption findOptions);
		public delegate bool DoReplaceAllDelegate(bool bStart, string sText, string sNewText, FindOption findOptions);
		public delegate bool IsValidSelectionDelegate();

		public DoReplaceNextDelegate DoReplaceNextHandler;
		public DoReplaceAllDelegate DoReplaceAllHandler;
		public IsValidSelectionDelegate IsValidSelection;

		protected TextBox textReplace = new TextBox();

		public FindReplaceForm()
		{
			Text = "Find and Replace";
			AddField("Re&place with:", textReplace);
			fields.Controls.SetChildIndex(fields.Controls[fields.Controls.Count - 1], 2);
			fields.Controls.SetChildIndex(fields.Controls[fields.Controls.Count - 1], 2);
			Button close = (Button)buttons.Controls[1];
			buttons.Controls.Remove(close);
			AddButton("&Replace", (s, e) => Replace(false));
			AddButton("Replace &All", (s, e) => Replace(true));
			buttons.Controls.Add(close);
			ClientSize = new System.Drawing.Size(420, 180);
			Shown += (s, e) => checkSelection.Enabled = IsValidSelection == null || IsValidSelection();
		}

		void Replace(bool bAll)
		{
			if (textFind.Text.Length == 0)
				return;
			FindOption options = GetOptions() | FindOption.FindAndReplace;
			bool bFound = bAll ? DoReplaceAllHandler(true, textFind.Text, textReplace.Text, options)
				: DoReplaceNextHandler(bStart, textFind.Text, textReplace.Text, options);
			if (!bFound)
				MessageBox.Show(this, string.Format("'{0}' not found.", textFind.Text), Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
			bStart = false;
		}
	}
}
