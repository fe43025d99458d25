/*
 * Edits a date and a time together: each half of the text goes to its own control, and building
 * joins the two controls' text back inside brackets.
 */
namespace DrataVan
{
    /// <summary>
    /// BACnetDateTime: "((weekday,DD-MM-YYYY),HH:MM:SS.hh)".
    /// </summary>
    public class frmBACnetDateTime : frmBACnetDialog
    {
        private ctrlBACnetDate ctrlDate;
        private ctrlBACnetTime ctrlTime;

        public frmBACnetDateTime()
        {
            Text = "BACnetDateTime";
            ctrlDate = AddRow("Date:", new ctrlBACnetDate());
            ctrlTime = AddRow("Time:", new ctrlBACnetTime());
        }

        protected override bool ScanPropertyString()
        {
            string[] parts = ScanSequence(DeleteUnusedBrackets(sProperty ?? "") ?? "");
            // Text that does not give two parts leaves both controls unchanged, and the method
            // still reports success.
            if (parts == null || parts.Length != 2)
                return true;
            ctrlDate.PropertyString = parts[0].Trim();
            ctrlTime.PropertyString = parts[1].Trim();
            return true;
        }

        protected override bool BuildPropertyString()
        {
            // Each control supplies its own text, so the result is "(" + date + "," + time + ")".
            sProperty = "(" + ctrlDate.PropertyString + "," + ctrlTime.PropertyString + ")";
            return true;
        }
    }
}
