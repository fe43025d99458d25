/*
 * Edits the time synchronisation mode as a choice whose index is the number written to the
 * property.
 */
using System.Windows.Forms;

namespace DrataVan
{
    /// <summary>
    /// The device's time synchronisation mode, written as its number.
    /// </summary>
    public class frmTimeSyncMode : frmBACnetDialog
    {
        private ComboBox cbbMode;

        public frmTimeSyncMode()
        {
            Text = "Time synchronization";
            cbbMode = AddRow("Mode:", NewChoice("none", "time-synchronization", "utc-time-synchronization"));
        }

        protected override bool ScanPropertyString()
        {
            int nMode;
            // Only 0, 1 or 2 selects a mode. Anything else keeps the first entry, "none", so OK
            // then writes "0".
            if (int.TryParse((sProperty ?? "").Trim(), out nMode) && nMode >= 0 && nMode < cbbMode.Items.Count)
                cbbMode.SelectedIndex = nMode;
            return true;
        }

        protected override bool BuildPropertyString()
        {
            sProperty = cbbMode.SelectedIndex.ToString();
            return true;
        }
    }
}
