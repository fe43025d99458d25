/*
 * Edits a macro through fields for action, column, filter and parameters. Picking one of the
 * predefined macros copies its settings into those fields, and GetMacro builds a new MacroClass
 * from whatever the fields hold. The form neither counts nor changes symbols itself. It asks its
 * owner through GetItemCountEvent how many symbols a macro selects, and hands the macro to
 * StartMacroEvent when Start is pressed. The macro list stays empty until LoadDefMacros fills it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ElveRo.PG5.SymbolManager
{
	public delegate void StartMacroDelegate(MacroClass mac);
	public delegate int GetItemCountDelegate(MacroClass mac);

	/// <summary>
	/// Chooses a macro (action, column, filter and parameters), shows how many symbols its filter
	/// selects and runs it on them.
	/// </summary>
	public class MacroForm : Form
	{
		private ComboBox cbMacros;
		private ComboBox cbAction;
		private ComboBox cbColumn;
		private TextBox txtFilter;
		private TextBox txtParameters;
		private Label lblCount;
		private Button btnStart;
		private Button btnClose;

		public event StartMacroDelegate StartMacroEvent;
		public event GetItemCountDelegate GetItemCountEvent;

		public MacroForm()
		{
			cbMacros = new ComboBox();
			cbAction = new ComboBox();
			cbColumn = new ComboBox();
			txtFilter = new TextBox();
			txtParameters = new TextBox();
			lblCount = new Label();
			btnStart = new Button();
			btnClose = new Button();
			// DropDownList allows no typed text, so SelectedItem is either one of the added items
			// or null, which GetMacro relies on.
			cbMacros.DropDownStyle = cbAction.DropDownStyle = cbColumn.DropDownStyle = ComboBoxStyle.DropDownList;
			cbAction.Items.AddRange(new object[] { MacroClass.Actions.Clear, MacroClass.Actions.Replace, MacroClass.Actions.Set, MacroClass.Actions.SetIncrement });
			cbColumn.Items.AddRange(new object[] { MacroClass.Columns.Name, MacroClass.Columns.Value, MacroClass.Columns.Comment, MacroClass.Columns.Tag });
			AddRow("Macro", cbMacros, 0);
			AddRow("Action", cbAction, 1);
			AddRow("Column", cbColumn, 2);
			AddRow("Filter", txtFilter, 3);
			AddRow("Parameters", txtParameters, 4);
			lblCount.SetBounds(12, 140, 200, 20);
			btnStart.SetBounds(216, 166, 75, 23);
			btnStart.Text = "Start";
			btnClose.SetBounds(297, 166, 75, 23);
			btnClose.Text = "Close";
			btnClose.DialogResult = DialogResult.Cancel;
			Controls.AddRange(new Control[] { lblCount, btnStart, btnClose });
			cbMacros.SelectedIndexChanged += new EventHandler(cbMacros_SelectedIndexChanged);
			// Only filter text and action changes recount the symbols; editing the column or the
			// parameters leaves the shown count as it is.
			txtFilter.TextChanged += new EventHandler(Macro_Changed);
			cbAction.SelectedIndexChanged += new EventHandler(Macro_Changed);
			btnStart.Click += new EventHandler(btnStart_Click);
			CancelButton = btnClose;
			ClientSize = new Size(384, 200);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;
			Text = "Macros";
		}

		private void AddRow(string p_sLabel, Control p_ctrl, int p_iRow)
		{
			Label lbl = new Label();
			lbl.Text = p_sLabel;
			// Rows are 26 pixels apart, with the control 2 pixels above its label; for example,
			// row 4 puts its label at y 116 and its control at y 114, just above the count label
			// at 140.
			lbl.SetBounds(12, 12 + p_iRow * 26, 80, 20);
			p_ctrl.SetBounds(96, 10 + p_iRow * 26, 276, 20);
			Controls.Add(lbl);
			Controls.Add(p_ctrl);
		}

		/// <summary>
		/// The predefined macros.
		/// </summary>
		public void LoadDefMacros()
		{
			cbMacros.Items.Clear();
			cbMacros.Items.Add(new MacroClass { Name = "Clear comments", Action = MacroClass.Actions.Clear, Column = MacroClass.Columns.Comment });
			cbMacros.Items.Add(new MacroClass { Name = "Renumber addresses", Action = MacroClass.Actions.SetIncrement, Column = MacroClass.Columns.Value, Parameters = "0" });
			cbMacros.Items.Add(new MacroClass { Name = "Replace in names", Action = MacroClass.Actions.Replace, Column = MacroClass.Columns.Name, Parameters = ";" });
			// After Clear the selection is -1, so selecting index 0 raises SelectedIndexChanged
			// and the first macro's settings fill the fields.
			cbMacros.SelectedIndex = 0;
		}

		private MacroClass GetMacro()
		{
			MacroClass mac = new MacroClass();
			// With nothing selected, the action and column fall back to Set and Comment, the same
			// as MacroClass's defaults; Name is left empty, so ToString shows action, column and
			// parameters.
			mac.Action = cbAction.SelectedItem is MacroClass.Actions ? (MacroClass.Actions)cbAction.SelectedItem : MacroClass.Actions.Set;
			mac.Column = cbColumn.SelectedItem is MacroClass.Columns ? (MacroClass.Columns)cbColumn.SelectedItem : MacroClass.Columns.Comment;
			mac.Filter = txtFilter.Text;
			mac.Parameters = txtParameters.Text;
			return mac;
		}

		private void cbMacros_SelectedIndexChanged(object sender, EventArgs e)
		{
			MacroClass mac = cbMacros.SelectedItem as MacroClass;
			if (mac != null)
			{
				cbAction.SelectedItem = mac.Action;
				cbColumn.SelectedItem = mac.Column;
				txtFilter.Text = mac.Filter;
				txtParameters.Text = mac.Parameters;
			}
		}

		private void Macro_Changed(object sender, EventArgs e)
		{
			if (GetItemCountEvent != null)
				lblCount.Text = string.Format("{0} symbols", GetItemCountEvent(GetMacro()));
		}

		private void btnStart_Click(object sender, EventArgs e)
		{
			if (StartMacroEvent != null)
				StartMacroEvent(GetMacro());
			// The count is taken again after the run, because the macro may have changed which
			// symbols the filter selects.
			Macro_Changed(sender, e);
		}
	}
}
