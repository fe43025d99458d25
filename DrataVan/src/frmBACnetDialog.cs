/*
 * Base dialog for the short BACnet value editors. Each subclass stacks its controls with AddRow in
 * its constructor, and the running top and width that AddRow keeps decide where OK and Cancel go
 * and how large the window is when it loads. On load the subclass's ScanPropertyString fills the
 * controls, and any exception it throws is ignored. OK calls BuildPropertyString and sets
 * DialogResult.OK only when it returns true, so a subclass that refuses input through Refuse keeps
 * the dialog open. Cancel closes through its DialogResult and the Escape key.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DrataVan
{
    /// <summary>
    /// The layout of the short editors: rows of a label and a control, then OK and Cancel. The
    /// property string is scanned on load; OK builds it and closes only when that succeeds.
    /// </summary>
    public class frmBACnetDialog : DatatypeBaseForm
    {
        protected Button bu_OK;
        protected Button bu_Cancel;
        /// <summary>
        /// Top of the next row. It grows by each control's height plus 6 and decides where the
        /// buttons sit on load.
        /// </summary>
        private int nTop = 8;
        /// <summary>
        /// Client width, starting at 330. Subclasses may raise it before adding rows, and AddRow
        /// widens it to fit any control's right edge plus 8.
        /// </summary>
        protected int nWidth = 330;

        public frmBACnetDialog()
        {
            bu_OK = new Button();
            bu_OK.Text = "OK";
            bu_OK.Click += new EventHandler(bu_OK_Click);
            bu_Cancel = new Button();
            bu_Cancel.Text = "Cancel";
            bu_Cancel.DialogResult = DialogResult.Cancel;
            Controls.Add(bu_OK);
            Controls.Add(bu_Cancel);
            CancelButton = bu_Cancel;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Load += new EventHandler(frmBACnetDialog_Load);
        }

        /// <summary>Adds a row: the label (none when null) and the control beside or under it.</summary>
        protected T AddRow<T>(string sLabel, T ctrl) where T : Control
        {
            int nLeft = 8;
            if (sLabel != null)
            {
                Label label = new Label();
                label.Text = sLabel;
                label.Location = new Point(8, nTop + 3);
                label.Size = new Size(110, 20);
                Controls.Add(label);
                nLeft = 120;
            }
            ctrl.Location = new Point(nLeft, nTop);
            // Only input boxes are stretched to the dialog's right edge, so they line up. Other
            // controls keep their own size.
            if (ctrl is NumericUpDown || ctrl is ComboBox || ctrl is TextBox)
                ctrl.Width = nWidth - nLeft;
            Controls.Add(ctrl);
            nTop += ctrl.Height + 6;
            // The width must be final before the Load handler places the buttons, which happens
            // after every constructor has added its rows.
            nWidth = Math.Max(nWidth, ctrl.Right + 8);
            return ctrl;
        }

        private void frmBACnetDialog_Load(object sender, EventArgs e)
        {
            // Buttons are right-aligned, Cancel 83 and OK 163 from the right edge, 8 below the
            // last row.
            bu_Cancel.Location = new Point(nWidth - 83, nTop + 8);
            bu_OK.Location = new Point(nWidth - 163, nTop + 8);
            ClientSize = new Size(nWidth, nTop + 40);
            ToFlatStyle(Controls);
            // Scan errors such as an unparsable number are ignored so the dialog still opens, with
            // whatever controls were filled before the failure.
            try
            {
                ScanPropertyString();
            }
            catch
            {
            }
        }

        private void bu_OK_Click(object sender, EventArgs e)
        {
            if (BuildPropertyString())
                DialogResult = DialogResult.OK;
        }

        /// <summary>Shows a value that cannot be taken and returns false.</summary>
        protected bool Refuse(string sMessage)
        {
            MessageBox.Show(this, sMessage, Strings.DtStrings.WARNING_HEAD, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
        }

        protected static NumericUpDown NewNumber(decimal min, decimal max)
        {
            NumericUpDown nud = new ExtendedComponents.ExtNumericUpDown();
            nud.Minimum = min;
            nud.Maximum = max;
            return nud;
        }

        protected static ComboBox NewChoice(params object[] items)
        {
            ComboBox cbb = new ComboBox();
            cbb.DropDownStyle = ComboBoxStyle.DropDownList;
            cbb.Items.AddRange(items);
            if (items.Length > 0)
                cbb.SelectedIndex = 0;
            return cbb;
        }
    }
}
