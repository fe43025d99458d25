/*
 * Asks one keep-or-replace question during a merge and offers four answer buttons in a row. The
 * clicked button's position becomes Answer and closes the dialog with OK; closing it with Cancel
 * leaves Answer at NO_ONCE.
 */
using System.Windows.Forms;

namespace GalraRo
{
    /// <summary>
    /// During a merge: keep a client device, an object or a symbol of the project that the
    /// uploaded one lacks or changes? Yes or No, once or for all that follow.
    /// </summary>
    internal class UploadMergeDecideProgress : RowsForm
    {
        public enum InfType { ClientDev, Object, Symbol }

        /// <summary>
        /// The caller reads this after ShowDialog; NO_ONCE is the value left when no answer button
        /// was clicked.
        /// </summary>
        public UploadMerge.KeepAnswer Answer = UploadMerge.KeepAnswer.NO_ONCE;

        public UploadMergeDecideProgress(object orgItem, object newItem, InfType type) : base("Merge")
        {
            Label question = AddRow(null, new Label());
            question.Size = new System.Drawing.Size(400, 40);
            question.Text = Describe(type, orgItem, newItem);
            FlowLayoutPanel buttons = AddRow(null, new FlowLayoutPanel());
            buttons.Size = new System.Drawing.Size(400, 32);
            string[] texts = { "Yes", "No", "Yes to all", "No to all" };
            for (int i = 0; i < texts.Length; i++)
            {
                Button bu = new Button();
                bu.Text = texts[i];
                // The cast relies on KeepAnswer's values 0 to 3 being in the same order as texts.
                // The copy is declared inside the loop so each handler keeps its own value;
                // capturing i would give every handler the final value, 4.
                UploadMerge.KeepAnswer answer = (UploadMerge.KeepAnswer)i;
                bu.Click += delegate { Answer = answer; DialogResult = DialogResult.OK; };
                buttons.Controls.Add(bu);
            }
            // Only the four answer buttons close with an answer, so OK, which would run Accept, is
            // hidden.
            bu_OK.Visible = false;
        }

        private static string Describe(InfType type, object orgItem, object newItem)
        {
            switch (type)
            {
                case InfType.ClientDev:
                    return "Keep the client device '" + ((PCD3Device)orgItem).sName + "' of the project?";
                case InfType.Object:
                    return "Keep the object '" + ((PCD3Object)orgItem).sName + "' of the project?";
                default:
                    // Only the symbol case names both values, so only here is newItem cast and
                    // must be a PCD3Property.
                    return "Keep the symbol '" + ((PCD3Property)orgItem).oValue + "' of the project instead of '" + ((PCD3Property)newItem).oValue + "'?";
            }
        }
    }
}
