using System;

namespace DrataVan
{
    /// <summary>
    /// What the list's copy-paste manager asks of its form: the entries to copy or paste as text
    /// (Epics), and the answer to canPaste (ReturnValue).
    /// </summary>
    internal class CopyPasteEventArgs : EventArgs
    {
        public CopyPasteEvents Event;
        public string Epics;
        public bool ReturnValue;

        public CopyPasteEventArgs(CopyPasteEvents ev, string epics)
        {
            Event = ev;
            Epics = epics;
        }
    }
}
