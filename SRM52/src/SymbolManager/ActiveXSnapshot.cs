/*
 * Delivers a left-button down then up message directly to a control's protected WndProc through
 * reflection, clicking at a client point without moving the mouse.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ElveRo.PG5.SymbolManager
{
	/// <summary>
	/// Plays a left mouse click on a control at a point of its client area.
	/// </summary>
	public static class ActiveXSnapshot
	{
		const int WM_LBUTTONDOWN = 0x0201;
		const int WM_LBUTTONUP = 0x0202;

		public static void FakeLeftMouseClick(Control p_ctrl, Point p_pt)
		{
			if (p_ctrl == null || !p_ctrl.IsHandleCreated)
				return;
			// lParam holds Y in the high and X in the low 16 bits, so point (5, 3) gives
			// 0x00030005; wParam 1 flags the held left button.
			Message down = Message.Create(p_ctrl.Handle, WM_LBUTTONDOWN, (System.IntPtr)1, (System.IntPtr)((p_pt.Y << 16) | (p_pt.X & 0xFFFF)));
			Message up = Message.Create(p_ctrl.Handle, WM_LBUTTONUP, System.IntPtr.Zero, down.LParam);
			typeof(Control).GetMethod("WndProc", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(p_ctrl, new object[] { down });
			typeof(Control).GetMethod("WndProc", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(p_ctrl, new object[] { up });
		}
	}
}
