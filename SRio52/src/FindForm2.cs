/*
 * Collects find criteria for the media mapping and passes each search to DoFindNextHandler, which
 * searches and reports whether it found a match. GetOptions builds the FindOption flags from the
 * chosen column and the three check boxes. bStart stays true until the first search, and becomes
 * true again when the text or the column changes, so the handler is then told to begin anew.
 * FindReplaceForm reuses the fields, the buttons and these helpers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ElveRo.PG5.SRIO
{
	/// <summary>
	/// The Find window of the media mapping: the text, match case and whole word, the columns to
	/// look in (or all) and the selection only. Find Next asks the view for the next match, the
	/// first time from the start.
	/// </summary>
	public class FindForm2 : Form
	{
		/// <summary>
		/// One column bit, or All, comes from the Look in list and is combined with MatchCase,
		/// MatchWord and Selection. FindReplaceForm adds FindAndReplace.
		/// </summary>
		[Flags]
		public enum FindOption
		{
			None = 0,
			MasterSymbol = 1, MasterAddress = 2, MasterComment = 4,
			SlaveSymbol = 8, SlaveAddress = 16, SlaveComment = 32,
			All = 64, MatchCase = 128, MatchWord = 256, Selection = 512, FindAndReplace = 1024
		}

		public delegate bool DoFindNextDelegate(bool bStart, string sText, FindOption findOptions);

		public DoFindNextDelegate DoFindNextHandler;
		public bool bSelection;

		protected TextBox textFind = new TextBox();
		protected CheckBox checkMatchCase = new CheckBox { Text = "Match &case", AutoSize = true };
		protected CheckBox checkMatchWord = new CheckBox { Text = "Match &whole word", AutoSize = true };
		protected CheckBox checkSelection = new CheckBox { Text = "&Selection only", AutoSize = true };
		protected ComboBox comboColumns = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
		protected FlowLayoutPanel buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, Dock = DockStyle.Right, Width = 100 };
		protected TableLayoutPanel fields = new TableLayoutPanel { ColumnCount = 2, Dock = DockStyle.Fill, AutoSize = true };
		protected bool bStart = true;

		/// <summary>
		/// This array is indexed by comboColumns.SelectedIndex, so its order must match the list's
		/// items: index 0, "All columns", gives All, and index 4, "RIO symbol", gives SlaveSymbol.
		/// </summary>
		static readonly FindOption[] columnOptions = { FindOption.All, FindOption.MasterSymbol, FindOption.MasterAddress, FindOption.MasterComment,
			FindOption.SlaveSymbol, FindOption.SlaveAddress, FindOption.SlaveComment };

		public FindForm2()
		{
			Text = "Find";
			comboColumns.Items.AddRange(new object[] { "All columns", "Manager symbol", "Manager address", "Manager comment", "RIO symbol", "RIO address", "RIO comment" });
			comboColumns.SelectedIndex = 0;
			AddField("Fi&nd what:", textFind);
			AddField("&Look in:", comboColumns);
			// Column 1 with row -1 places each check box in the next free cell of the value
			// column, below the text fields, and leaves the label column empty.
			fields.Controls.Add(checkMatchCase, 1, -1);
			fields.Controls.Add(checkMatchWord, 1, -1);
			fields.Controls.Add(checkSelection, 1, -1);
			AddButton("&Find Next", (s, e) => FindNext());
			AddButton("Close", (s, e) => Close());
			Controls.Add(fields);
			Controls.Add(buttons);
			textFind.TextChanged += (s, e) => bStart = true;
			comboColumns.SelectedIndexChanged += (s, e) => bStart = true;
			FormBorderStyle = FormBorderStyle.FixedToolWindow;
			ClientSize = new Size(420, 150);
			ShowInTaskbar = false;
			// The Selection box is copied from bSelection only when the window appears, so the
			// caller sets bSelection before showing the window.
			Shown += (s, e) => { checkSelection.Checked = bSelection; textFind.Focus(); };
		}

		protected void AddField(string sLabel, Control control)
		{
			control.Width = 220;
			fields.Controls.Add(new Label { Text = sLabel, AutoSize = true, Anchor = AnchorStyles.Left });
			fields.Controls.Add(control);
		}

		protected Button AddButton(string sText, EventHandler click)
		{
			Button button = new Button { Text = sText, Width = 90 };
			button.Click += click;
			buttons.Controls.Add(button);
			return button;
		}

		/// <summary>
		/// Example: "Manager address" with Match case ticked gives MasterAddress | MatchCase, that
		/// is 2 + 128 = 130.
		/// </summary>
		protected FindOption GetOptions()
		{
			FindOption options = columnOptions[comboColumns.SelectedIndex];
			if (checkMatchCase.Checked) options |= FindOption.MatchCase;
			if (checkMatchWord.Checked) options |= FindOption.MatchWord;
			if (checkSelection.Checked) options |= FindOption.Selection;
			return options;
		}

		protected void FindNext()
		{
			// Empty text or a missing handler ends the search quietly with no message.
			if (textFind.Text.Length == 0 || DoFindNextHandler == null)
				return;
			if (!DoFindNextHandler(bStart, textFind.Text, GetOptions()))
				MessageBox.Show(this, string.Format("'{0}' not found.", textFind.Text), Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
			// This is cleared after every search, whether or not a match was found, so the next
			// Find Next is no longer a fresh start unless the text or column changes.
			bStart = false;
		}
	}
}
