/*
 * Edits an accumulator record in a dialog: a date and time, two counts and a status. Scanning
 * takes the four parts of the text and passes the timestamp pair on to the date and time controls.
 * Building writes the same layout back, with the status written as its list index.
 */
using System.Windows.Forms;

namespace DrataVan
{
    /// <summary>
    /// BACnetAccumulatorRecord: "((date,time),present-value,accumulated-value,accumulator-status)".
    /// </summary>
    public class frmBACnetAccumulatorRecord : frmBACnetDialog
    {
        private ctrlBACnetDate ctrlDate;
        private ctrlBACnetTime ctrlTime;
        private NumericUpDown nudPresent;
        private NumericUpDown nudAccumulated;
        private ComboBox cbbStatus;

        public frmBACnetAccumulatorRecord()
        {
            Text = "BACnetAccumulatorRecord";
            ctrlDate = AddRow("Date:", new ctrlBACnetDate());
            ctrlTime = AddRow("Time:", new ctrlBACnetTime());
            nudPresent = AddRow("Present value:", NewNumber(0, uint.MaxValue));
            nudAccumulated = AddRow("Accumulated value:", NewNumber(0, uint.MaxValue));
            cbbStatus = AddRow("Status:", NewChoice("normal", "starting", "recovered", "abnormal", "failed"));
        }

        protected override bool ScanPropertyString()
        {
            string[] parts = ScanSequence(DeleteUnusedBrackets(sProperty ?? "") ?? "");
            // Text that does not give four parts leaves the controls as they were, and the method
            // still reports success.
            if (parts == null || parts.Length != 4)
                return true;
            // The first part is itself "(date,time)", so its brackets are removed and it is split
            // again.
            string[] stamp = ScanSequence(DeleteOuterBrackets(parts[0].Trim()));
            ctrlDate.PropertyString = stamp[0].Trim();
            ctrlTime.PropertyString = stamp[1].Trim();
            nudPresent.Value = decimal.Parse(parts[1].Trim());
            nudAccumulated.Value = decimal.Parse(parts[2].Trim());
            int nStatus;
            // The status may be a number, which is used as the index, or a name such as
            // "recovered", which is matched to index 2. An unknown name gives -1, which clears the
            // selection.
            cbbStatus.SelectedIndex = int.TryParse(parts[3].Trim(), out nStatus) ? nStatus : cbbStatus.FindStringExact(parts[3].Trim());
            return true;
        }

        protected override bool BuildPropertyString()
        {
            // The status is written as its index, so "failed" becomes 4.
            sProperty = "((" + ctrlDate.PropertyString + "," + ctrlTime.PropertyString + ")," + nudPresent.Value + "," +
                nudAccumulated.Value + "," + cbbStatus.SelectedIndex + ")";
            return true;
        }
    }
}
