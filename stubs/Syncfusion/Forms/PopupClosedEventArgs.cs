// Stand-in for the Syncfusion Windows Forms controls (not served: paid licence), over plain Windows Forms.
using System;

namespace Syncfusion.Windows.Forms
{
    public class PopupClosedEventArgs : EventArgs
    {
        public PopupCloseType PopupCloseType;
        public PopupClosedEventArgs(PopupCloseType popupCloseType) { PopupCloseType = popupCloseType; }
    }
}
