using System;
using System.Drawing;
using System.Windows.Forms;

namespace ElveRo.PG5.SRIO
{
	/// <summary>
	/// The frame of S-RIO's small dialogs: a column of labelled fields above OK and Cancel. OK
	/// closes the dialog only when OnOK accepts the fields (it tells the user what is wrong).
	/// </summary>
	public class DialogForm : Form
	{
		protected TableLayoutPanel fields = new TableLayoutPanel { ColumnCount = 2, Dock = DockStyle.Fill, AutoScroll = true, Padding = new Padding(8) };
		protected FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
		protected Button buttonOK = new Button { Text = "OK" };
		protected Button buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };

		public DialogForm()
		{
			buttonOK.Click += (s, e) =>
			{
				if (OnOK())
				{
					DialogResult = DialogResult.OK;
					Close();
				}
			};
			buttons.Controls.Add(buttonCancel);
			buttons.Controls.Add(buttonOK);
			Controls.Add(fields);
			Controls.Add(buttons);
			AcceptButton = buttonOK;
			CancelButton = buttonCancel;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(380, 200);
		}

		/// <summary>Adds a field under a label (a label alone when control is null); gives the control.</summary>
		protected T AddField<T>(string sLabel, T control) where T : Control
		{
			fields.Controls.Add(new Label { Text = sLabel, AutoSize = true, Anchor = AnchorStyles.Left });
			if (control != null)
			{
				if (!(control is CheckBox))
					control.Width = 200;
				control.Anchor = AnchorStyles.Left;
				fields.Controls.Add(control);
			}
			else
				fields.SetColumnSpan(fields.Controls[fields.Controls.Count - 1], 2);
			return control;
		}

		/// <summary>Checks and takes the fields; false (after telling why) keeps the dialog open.</summary>
		protected virtual bool OnOK()
		{
			return true;
		}

		protected bool Refuse(string sMessage)
		{
			MessageBox.Show(this, sMessage, Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			return false;
		}

		/// <summary>Reads a whole number from a text box; refuses it (with a message) when it is not one.</summary>
		protected bool GetNumber(TextBox textBox, string sName, out int value)
		{
			if (int.TryParse(textBox.Text.Trim(), out value) && value >= 0)
				return true;
			textBox.Focus();
			return Refuse(string.Format("{0}: '{1}' is not a valid number.", sName, textBox.Text));
		}
	}
}
