using System;
using System.Windows.Forms;

namespace DrataVan
{
    /// <summary>
    /// Copy, cut and paste of a list's entries through the clipboard, with Ctrl+C, Ctrl+X and
    /// Ctrl+V on the list and the edit menu of its DatatypeBaseForm. The form turns the selected
    /// entries into text and text back into entries in its CopyPaste handler.
    /// </summary>
    internal class ListViewCopyPasteManager
    {
        public event EventHandler<CopyPasteEventArgs> CopyPaste;
        private ListView list;

        public ListViewCopyPasteManager(ListView list)
        {
            this.list = list;
            list.KeyDown += new KeyEventHandler(list_KeyDown);
            list.HandleCreated += delegate
            {
                DatatypeBaseForm form = list.FindForm() as DatatypeBaseForm;
                if (form == null)
                    return;
                form.Copy += delegate { DoCopy(); };
                form.Cut += delegate { DoCut(); };
                form.Paste += delegate { DoPaste(); };
                form.PasteHere += delegate { DoPaste(); };
                if (list.ContextMenuStrip == null)
                    list.ContextMenuStrip = form.TheContextMenu;
            };
        }

        private CopyPasteEventArgs Raise(CopyPasteEvents ev, string epics)
        {
            CopyPasteEventArgs e = new CopyPasteEventArgs(ev, epics);
            if (CopyPaste != null)
                CopyPaste(this, e);
            return e;
        }

        public void DoCopy()
        {
            string s = Raise(CopyPasteEvents.copy, null).Epics;
            if (!string.IsNullOrEmpty(s))
                Clipboard.SetText(s);
        }

        public void DoCut()
        {
            DoCopy();
            Raise(CopyPasteEvents.cut, null);
        }

        public void DoPaste()
        {
            string s = Clipboard.ContainsText() ? Clipboard.GetText() : null;
            if (!string.IsNullOrEmpty(s) && Raise(CopyPasteEvents.canPaste, s).ReturnValue)
                Raise(CopyPasteEvents.paste, s);
        }

        private void list_KeyDown(object sender, KeyEventArgs e)
        {
            if (!e.Control)
                return;
            if (e.KeyCode == Keys.C) DoCopy();
            else if (e.KeyCode == Keys.X) DoCut();
            else if (e.KeyCode == Keys.V) DoPaste();
        }
    }
}
