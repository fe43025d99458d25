/*
 * Builds a fixed-size dialog from the top down. Each AddRow call places a control at the running
 * offset nTop and widens nWidth when the control reaches further right. Only when the form loads
 * are OK and Cancel placed below the last row and the client size taken from those two values, so
 * every row must be added before Load, normally in a subclass constructor. OK runs the virtual
 * Accept. A false result, usually returned through Refuse, leaves DialogResult unset, so the modal
 * dialog stays open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GalraRo
{
    /// <summary>
    /// The layout of the short dialogs: rows of a label and a control, then OK and Cancel. OK
    /// closes only when Accept takes the values.
    /// </summary>
    public class RowsForm : CallHelpForm
    {
        protected Button bu_OK;
        protected Button bu_Cancel;
        /// <summary>
        /// Y position of the next row; each row moves it down by the control's height plus 6.
        /// </summary>
        private int nTop = 8;
        /// <summary>
        /// Client width, which starts at 360 and only grows, when a row reaches past it.
        /// </summary>
        private int nWidth = 360;

        public RowsForm(string sTitle)
        {
            Text = sTitle;
            bu_OK = new Button();
            bu_OK.Text = "OK";
            // Setting the form's DialogResult closes a modal dialog; when Accept returns false it
            // is not set, so the user can correct the entry.
            bu_OK.Click += delegate { if (Accept()) DialogResult = DialogResult.OK; };
            bu_Cancel = new Button();
            bu_Cancel.Text = "Cancel";
            bu_Cancel.DialogResult = DialogResult.Cancel;
            Controls.Add(bu_OK);
            Controls.Add(bu_Cancel);
            AcceptButton = bu_OK;
            CancelButton = bu_Cancel;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Load += delegate
            {
                // The buttons are right-aligned under the last row: at width 360, Cancel sits at x
                // 277 and OK at x 197.
                bu_Cancel.Location = new Point(nWidth - 83, nTop + 8);
                bu_OK.Location = new Point(nWidth - 163, nTop + 8);
                // The extra 40 pixels leave room for the button row and a bottom margin.
                ClientSize = new Size(nWidth, nTop + 40);
            };
        }

        /// <summary>Adds a row: the label (none when null) and the control beside it.</summary>
        protected T AddRow<T>(string sLabel, T ctrl) where T : Control
        {
            if (sLabel != null)
            {
                Label label = new Label();
                label.Text = sLabel;
                label.Location = new Point(8, nTop + 3);
                label.Size = new Size(130, 20);
                Controls.Add(label);
            }
            // A control with a label starts at x 140, after the 130-wide label; one without a
            // label starts at the left margin, x 8.
            ctrl.Location = new Point(sLabel != null ? 140 : 8, nTop);
            // Only entry controls stretch to the right margin: with a label and width 360 they get
            // 360 - 140 - 8 = 212.
            if (ctrl is TextBox || ctrl is ComboBox || ctrl is NumericUpDown)
                ctrl.Width = nWidth - ctrl.Left - 8;
            Controls.Add(ctrl);
            nTop += ctrl.Height + 6;
            // For example, a 300-wide check box without a label ends at x 308, and 308 + 8 = 316
            // leaves the width at 360.
            nWidth = Math.Max(nWidth, ctrl.Right + 8);
            return ctrl;
        }

        protected static ComboBox NewChoice(params object[] items)
        {
            ComboBox cbb = new ComboBox();
            cbb.DropDownStyle = ComboBoxStyle.DropDownList;
            cbb.Items.AddRange(items);
            // An empty item list would make index 0 invalid, so selection is skipped and stays at
            // -1.
            if (items.Length > 0)
                cbb.SelectedIndex = 0;
            return cbb;
        }

        protected static CheckBox NewCheck(string sText, bool bChecked)
        {
            CheckBox cb = new CheckBox();
            cb.Text = sText;
            cb.Checked = bChecked;
            cb.Width = 300;
            return cb;
        }

        /// <summary>Takes the values over; false (after a message) keeps the dialog open.</summary>
        protected virtual bool Accept()
        {
            return true;
        }

        protected bool Refuse(string sMessage)
        {
            MessageBox.Show(this, sMessage, Strings.PcdStrings.ERROR_HEAD, MessageBoxButtons.OK, MessageBoxIcon.Error);
            // Returning false lets Accept overrides write "return Refuse(...)" to show the reason
            // and keep the dialog open in one step.
            return false;
        }
    }
}
