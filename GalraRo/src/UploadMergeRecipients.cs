using System.Windows.Forms;

namespace GalraRo
{
    /// <summary>
    /// Before a merge: which recipient lists the merged project keeps (0 the project's, 1 the
    /// uploaded one, 2 none).
    /// </summary>
    public class UploadMergeRecipients : RowsForm
    {
        private static string[] choices = { "keep the project's list", "take the uploaded list", "clear the list" };
        public ComboBox comboNotRec;
        public ComboBox comboDevRestRec;
        public ComboBox comboDevTimeRec;

        public UploadMergeRecipients() : base("Merge: recipients")
        {
            comboNotRec = AddRow("Notification:", NewChoice(choices));
            comboDevRestRec = AddRow("Restart:", NewChoice(choices));
            comboDevTimeRec = AddRow("Time synchronization:", NewChoice(choices));
        }
    }
}
