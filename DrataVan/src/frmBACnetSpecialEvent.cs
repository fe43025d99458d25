/*
 * Edits a special event as a period, a time value list and a priority, written as three
 * comma-separated items. The period choice switches between the calendar entry control and the
 * calendar instance number. Time values are edited only through a nested time value list dialog,
 * whose result fills the read-only box. A missing or malformed string leaves the defaults:
 * calendar entry and priority 16.
 */
using System;
using System.Windows.Forms;

namespace DrataVan
{
    /// <summary>
    /// BACnetSpecialEvent: "period,(time values),priority", the period either "[0] (calendar
    /// entry)" or "[1] (calendar,instance)"; the priority is 1 to 16.
    /// </summary>
    public class frmBACnetSpecialEvent : frmBACnetDialog
    {
        private ComboBox cbbPeriod;
        private ctrlBACnetCalendarEntry ctrlEntry;
        private NumericUpDown nudCalendar;
        private TextBox tbTimeValues;
        private Button buTimeValues;
        private TextBox tbPriority;

        public frmBACnetSpecialEvent()
        {
            Text = "BACnetSpecialEvent";
            cbbPeriod = AddRow("Period:", NewChoice("calendar entry", "calendar reference"));
            ctrlEntry = AddRow(null, new ctrlBACnetCalendarEntry());
            nudCalendar = AddRow("Calendar instance:", NewNumber(0, 4194303));
            tbTimeValues = AddRow("Time values:", new TextBox());
            tbTimeValues.ReadOnly = true;
            buTimeValues = AddRow(null, new Button());
            buTimeValues.Text = "Time values...";
            buTimeValues.Width = 100;
            buTimeValues.Click += new EventHandler(buTimeValues_Click);
            tbPriority = AddRow("Priority (1-16):", new TextBox());
            // Only the control for the chosen period is enabled, and only that one is read when
            // building.
            cbbPeriod.SelectedIndexChanged += delegate
            {
                ctrlEntry.Enabled = cbbPeriod.SelectedIndex == 0;
                nudCalendar.Enabled = cbbPeriod.SelectedIndex == 1;
            };
        }

        protected override bool ScanPropertyString()
        {
            // Switching to 1 and back to 0 forces the handler, so the enabled controls match the
            // default period.
            cbbPeriod.SelectedIndex = 1;
            cbbPeriod.SelectedIndex = 0;
            tbPriority.Text = "16";
            string[] parts = ScanSequence(DeleteUnusedBrackets(sProperty ?? "") ?? "");
            // Anything other than exactly three items keeps these defaults.
            if (parts == null || parts.Length != 3)
                return true;
            string sPeriod = parts[0].Trim();
            // The period's value is the text after its "]" without outer brackets. For example,
            // "[1] (calendar,5)" gives "calendar,5", whose last item 5 sets the instance.
            string sValue = DeleteOuterBrackets(sPeriod.Substring(sPeriod.IndexOf(']') + 1).Trim()) ?? "";
            if (sPeriod.StartsWith("[1]"))
            {
                cbbPeriod.SelectedIndex = 1;
                string[] obj = ScanSequence(sValue);
                nudCalendar.Value = decimal.Parse(obj[obj.Length - 1].Trim());
            }
            else
                ctrlEntry.PropertyString = sValue;
            tbTimeValues.Text = DeleteOuterBrackets(parts[1].Trim()) ?? "";
            tbPriority.Text = parts[2].Trim();
            return true;
        }

        protected override bool BuildPropertyString()
        {
            int nPriority;
            // Priority must be a whole number from 1 to 16. A refusal keeps the dialog open.
            if (!int.TryParse(tbPriority.Text, out nPriority) || nPriority < 1 || nPriority > 16)
                return Refuse(Strings.DtStrings.ERR_PARSE_PRIORITY_VALUES);
            string sPeriod = cbbPeriod.SelectedIndex == 1 ? "[1] (calendar," + nudCalendar.Value + ")"
                                                          : "[0] (" + ctrlEntry.PropertyString + ")";
            // For example, calendar 5, time values "x" and priority 10 give "[1]
            // (calendar,5),(x),10".
            sProperty = sPeriod + ",(" + tbTimeValues.Text + ")," + nPriority;
            return true;
        }

        private void buTimeValues_Click(object sender, EventArgs e)
        {
            frmBACnetTimeValueList frm = new frmBACnetTimeValueList();
            frm.TypeAny = TypeAny;
            frm.SetPropertyString(tbTimeValues.Text);
            if (frm.ShowDialog(this) == DialogResult.OK)
                tbTimeValues.Text = frm.GetPropertyString();
        }
    }
}
