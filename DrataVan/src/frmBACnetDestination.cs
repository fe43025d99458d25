/*
 * Edits a notification destination: the days of the week it is valid, a time window, a recipient,
 * a process number, whether notifications are confirmed and which transitions are sent. Scanning
 * expects seven parts and fills in defaults otherwise. Building writes the days as seven 0/1 flags
 * starting with Monday, puts each time in its own brackets and writes the confirmed flag as 1 or
 * 0.
 */
using System.Windows.Forms;

namespace DrataVan
{
    /// <summary>
    /// BACnetDestination: "(valid-days,from-time,to-time,recipient,process-identifier,
    /// issue-confirmed-notifications,transitions)", the days and transitions as bit strings.
    /// </summary>
    public class frmBACnetDestination : frmBACnetDialog
    {
        /// <summary>
        /// This order is the bit order of the valid-days text: Mon is the first flag and Sun the
        /// seventh.
        /// </summary>
        private static string[] days = { "Mon", "Tue", "Wed", "Thu", "Fri", "Sat", "Sun" };
        private CheckedListBox clbDays;
        private ctrlBACnetTime ctrlFrom;
        private ctrlBACnetTime ctrlTo;
        private ctrlBACnetRecipient ctrlRecipient;
        private NumericUpDown nudProcess;
        private CheckBox cbConfirmed;
        private ctrlBACnetEventTransitionsBits ctrlTransitions;

        public frmBACnetDestination()
        {
            Text = "BACnetDestination";
            clbDays = AddRow("Valid days:", new CheckedListBox());
            clbDays.Items.AddRange(days);
            clbDays.MultiColumn = true;
            clbDays.CheckOnClick = true;
            clbDays.Size = new System.Drawing.Size(300, 40);
            ctrlFrom = AddRow("From time:", new ctrlBACnetTime());
            ctrlTo = AddRow("To time:", new ctrlBACnetTime());
            ctrlRecipient = AddRow("Recipient:", new ctrlBACnetRecipient());
            nudProcess = AddRow("Process ID:", NewNumber(0, uint.MaxValue));
            cbConfirmed = AddRow(null, new CheckBox());
            cbConfirmed.Text = "Issue confirmed notifications";
            cbConfirmed.Width = 250;
            ctrlTransitions = AddRow("Transitions:", new ctrlBACnetEventTransitionsBits());
        }

        protected override bool ScanPropertyString()
        {
            string[] parts = ScanSequence(DeleteUnusedBrackets(sProperty ?? "") ?? "");
            // Text that is missing or does not give seven parts checks every day and sets the
            // whole day, 00:00:00.00 to 23:59:59.99. It also sets device 0 as recipient and turns
            // on all three transitions. The process number and the confirmed box keep their
            // current values.
            if (parts == null || parts.Length != 7)
            {
                for (int i = 0; i < days.Length; i++)
                    clbDays.SetItemChecked(i, true);
                ctrlFrom.PropertyString = "00:00:00.00";
                ctrlTo.PropertyString = "23:59:59.99";
                ctrlRecipient.PropertyString = "([0] (device,0))";
                ctrlTransitions.PropertyString = "(1,1,1)";
                return true;
            }
            string[] bits = DeleteUnusedBrackets(parts[0]).Split(',');
            // Extra flags are ignored, and days without a flag keep their current check. Only "1"
            // checks a day, so "(1,1,1,1,1,0,0)" checks Monday to Friday.
            for (int i = 0; i < days.Length && i < bits.Length; i++)
                clbDays.SetItemChecked(i, bits[i].Trim() == "1");
            ctrlFrom.PropertyString = DeleteUnusedBrackets(parts[1]);
            ctrlTo.PropertyString = DeleteUnusedBrackets(parts[2]);
            ctrlRecipient.PropertyString = parts[3].Trim();
            nudProcess.Value = decimal.Parse(parts[4].Trim());
            // Both "1" and "true", in any case, count as confirmed.
            cbConfirmed.Checked = parts[5].Trim() == "1" || parts[5].Trim().ToLower() == "true";
            ctrlTransitions.PropertyString = parts[6].Trim();
            return true;
        }

        protected override bool BuildPropertyString()
        {
            string sDays = "";
            // For example, Monday to Friday checked gives "1,1,1,1,1,0,0".
            for (int i = 0; i < days.Length; i++)
                sDays += (i > 0 ? "," : "") + (clbDays.GetItemChecked(i) ? "1" : "0");
            // The times are put back in brackets here because scanning removed the brackets before
            // handing the text to the time controls.
            sProperty = "((" + sDays + "),(" + ctrlFrom.PropertyString + "),(" + ctrlTo.PropertyString + ")," +
                ctrlRecipient.PropertyString + "," + nudProcess.Value + "," + (cbConfirmed.Checked ? "1" : "0") + "," +
                ctrlTransitions.PropertyString + ")";
            return true;
        }
    }
}
