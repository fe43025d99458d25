// Stand-in for the Syncfusion Windows Forms tools (not served: paid licence), over plain Windows Forms.
using System.ComponentModel;

namespace Syncfusion.Windows.Forms.Tools
{
    public class SelectedIndexChangingEventArgs : CancelEventArgs
    {
        public int TabIndex;
        public SelectedIndexChangingEventArgs(int tabIndex) { TabIndex = tabIndex; }
    }
}
