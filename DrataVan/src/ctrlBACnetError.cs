/*
 * Edits an error class and an error code as two numbers, read from and written back to the text
 * "(class,code)".
 */
using System;
using System.Windows.Forms;

namespace DrataVan
{
    /// <summary>
    /// A BACnetError, "(error-class,error-code)" as numbers, e.g. "(2,31)".
    /// </summary>
    public class ctrlBACnetError : DataTypeBaseCtrl
    {
        private Label lbClass;
        private Label lbCode;
        private NumericUpDown nudClass;
        private NumericUpDown nudCode;

        public ctrlBACnetError()
        {
            InitializeComponent();
        }

        protected override bool ScanPropertyString()
        {
            // The brackets are removed before splitting, so "(2,31)" gives "2" and "31". Any text
            // that does not give exactly two parts is refused.
            string[] parts = (sPropertyString ?? "").Replace("(", "").Replace(")", "").Split(',');
            if (parts.Length != 2)
                return false;
            // int.Parse throws on text that is not a number, and the up-down throws on a value
            // above its maximum of 65535.
            nudClass.Value = int.Parse(parts[0].Trim());
            nudCode.Value = int.Parse(parts[1].Trim());
            return true;
        }

        protected override bool BuildPropertyString()
        {
            sPropertyString = "(" + nudClass.Value + "," + nudCode.Value + ")";
            return true;
        }

        private void InitializeComponent()
        {
            this.lbClass = new Label();
            this.lbCode = new Label();
            this.nudClass = new NumericUpDown();
            this.nudCode = new NumericUpDown();
            this.lbClass.Location = new System.Drawing.Point(0, 4);
            this.lbClass.Size = new System.Drawing.Size(80, 20);
            this.lbClass.Text = "Error class:";
            this.lbCode.Location = new System.Drawing.Point(0, 32);
            this.lbCode.Size = new System.Drawing.Size(80, 20);
            this.lbCode.Text = "Error code:";
            this.nudClass.Location = new System.Drawing.Point(88, 0);
            this.nudClass.Maximum = 65535;
            this.nudClass.Size = new System.Drawing.Size(80, 20);
            this.nudCode.Location = new System.Drawing.Point(88, 28);
            this.nudCode.Maximum = 65535;
            this.nudCode.Size = new System.Drawing.Size(80, 20);
            this.Controls.AddRange(new Control[] { lbClass, lbCode, nudClass, nudCode });
            this.Name = "ctrlBACnetError";
        }
    }
}
