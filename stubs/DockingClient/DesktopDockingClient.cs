using System;
using System.Windows.Forms;

namespace LanverexDockingClient
{
    /// <summary>
    /// Stand-in for the desktop docking client: a tool window subscribes under its name and hands
    /// on its window messages. Where no docking manager runs (as here), nothing docks: the
    /// handlers leave the window as it is and the hit test stands.
    /// </summary>
    public class DesktopDockingClient
    {
        private Form client;
        private string sName;

        /// <summary>
        /// The message that the docking manager sends to its clients; with no manager, no message
        /// is one (-1).
        /// </summary>
        public int DesktopDockingMsg { get { return -1; } }

        public void Subscribe(Form client, string sName)
        {
            this.client = client;
            this.sName = sName;
        }

        public void Unsubscribe()
        {
            client = null;
        }

        public void OnWindowPosChanging(IntPtr wParam, IntPtr lParam) { }

        public void OnWindowPosChanged(IntPtr wParam, IntPtr lParam) { }

        public void OnMoving(IntPtr wParam, IntPtr lParam) { }

        public uint OnNcHitTest(uint nHitTest)
        {
            return nHitTest;
        }

        public void OnMsgFromManager(ref Message m) { }

        /// <summary>True when the command was handled for the docked windows (never, undocked).</summary>
        public bool OnSysCommand(IntPtr wParam, IntPtr lParam)
        {
            return false;
        }
    }
}
