/*
 * Raises ClipboardChanged when a snapshot of the clipboard's format names and text differs from
 * the previous one, polled on each Application.Idle between Install and Uninstall.
 */
using System;
using System.Windows.Forms;

namespace ElveRo.PG5.SymbolManager.ClipboardView
{
	/// <summary>
	/// Tells when the clipboard changes, by the text it holds, checked while the application is idle.
	/// </summary>
	public class ClipboardChangeNotifier : NativeWindow
	{
		public event EventHandler ClipboardChanged;
		string m_sLast;

		public void Install()
		{
			// Taking the snapshot before hooking Idle keeps content already present at Install
			// from raising the event.
			m_sLast = Current();
			Application.Idle += Application_Idle;
		}

		public void Uninstall()
		{
			Application.Idle -= Application_Idle;
		}

		static string Current()
		{
			try
			{
				IDataObject data = Clipboard.GetDataObject();
				return data == null ? "" : string.Join("|", data.GetFormats()) + (Clipboard.ContainsText() ? Clipboard.GetText() : "");
			}
			catch (Exception)
			{
				// A failed read gives an empty snapshot, so the next successful read counts as a
				// change.
				return "";
			}
		}

		void Application_Idle(object sender, EventArgs e)
		{
			string s = Current();
			if (s != m_sLast)
			{
				m_sLast = s;
				if (ClipboardChanged != null)
					ClipboardChanged(this, EventArgs.Empty);
			}
		}
	}
}
