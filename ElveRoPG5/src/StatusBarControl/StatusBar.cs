using System.ComponentModel;
using System.Windows.Forms;

namespace ElveRo.PG5.StatusBarControl
{
	/// <summary>The status bar of a main window: its first panel shows the last message, marked when it is an error.</summary>
	public class StatusBar : System.Windows.Forms.StatusBar
	{
		readonly StatusBarPanel messagePanel = new StatusBarPanel();

		public StatusBar(IContainer container)
		{
			if (container != null)
				container.Add(this);
			messagePanel.AutoSize = StatusBarPanelAutoSize.Spring;
			Panels.Add(messagePanel);
		}

		public void SetMessage(string sMessage, bool bError)
		{
			messagePanel.Text = sMessage;
			messagePanel.Icon = bError ? System.Drawing.SystemIcons.Error : null;
		}
	}
}
