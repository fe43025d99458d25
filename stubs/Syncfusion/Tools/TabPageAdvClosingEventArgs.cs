// Stand-in for the Syncfusion Windows Forms tools (not served: paid licence), over plain Windows Forms.
using System.ComponentModel;

namespace Syncfusion.Windows.Forms.Tools
{
    public class TabPageAdvClosingEventArgs : CancelEventArgs
    {
        public TabPageAdv TabPageAdv;
        public TabPageAdvClosingEventArgs(TabPageAdv page) { TabPageAdv = page; }
    }
}
