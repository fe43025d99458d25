using System.Windows.Forms;

namespace GalraRo
{
    /// <summary>Edits one line of text, such as a client device's description.</summary>
    public class EditSimpleText : RowsForm
    {
        private TextBox tb_Text;

        public EditSimpleText(string sTitle, string sText) : base(sTitle)
        {
            tb_Text = AddRow(sTitle + ":", new TextBox());
            tb_Text.Text = sText;
        }

        public string NewText
        {
            get { return tb_Text.Text; }
        }
    }
}
