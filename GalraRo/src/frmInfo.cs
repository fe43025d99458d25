/*
 * Shows the name, version, setup file format and user held in sVerInfo as fixed-width label lines.
 */
using System.Windows.Forms;

namespace GalraRo
{
    /// <summary>About the program: its name, version, the setup file's version and the user.</summary>
    public class frmInfo : RowsForm
    {
        public frmInfo() : base("About " + sVerInfo.cAppName)
        {
            AddLine(sVerInfo.cAppName + " " + sVerInfo.cVersion);
            // The three setup-file values are joined by spaces, so an empty one leaves a doubled
            // space.
            AddLine("Setup file format " + sVerInfo.cConfigFormatFound + " " + sVerInfo.cConfigSubersion + " " + sVerInfo.cUserVersion);
            AddLine("User: " + sVerInfo.cUserName);
            bu_Cancel.Visible = false;
        }

        private void AddLine(string sText)
        {
            Label label = AddRow(null, new Label());
            label.Text = sText;
            label.Width = 340;
        }
    }
}
