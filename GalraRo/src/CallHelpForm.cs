using System.Windows.Forms;

namespace GalraRo
{
    /// <summary>
    /// A dialog whose F1 opens the program's help at the dialog's keyword (sHelpKey), through the
    /// main window that owns it.
    /// </summary>
    public class CallHelpForm : Form
    {
        public string sHelpKey = null;

        public CallHelpForm()
        {
            KeyPreview = true;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode != Keys.F1)
                return;
            e.Handled = true;
            Form owner = Owner;
            while (owner != null && !(owner is frmPCD3Main))
                owner = owner.Owner;
            if (owner != null)
                ((frmPCD3Main)owner).ShowHelp(sHelpKey);
        }
    }
}
