using System;
using System.Windows.Forms;
using ElveRo.PG5.Messages;

namespace ElveRo.PG5.MessageWindow
{
	/// <summary>
	/// The list of error messages: ID, item and description a row. Double-clicking a row (or Enter)
	/// selects its message: MWMessageSelected goes out with it.
	/// </summary>
	public class MessageWindow : UserControl
	{
		readonly ListView listView = new ListView();

		public event EventHandler<MessageSelectionEventArgs> MWMessageSelected;

		public MessageWindow()
		{
			listView.Dock = DockStyle.Fill;
			listView.View = View.Details;
			listView.FullRowSelect = true;
			listView.Columns.Add("Error", 70);
			listView.Columns.Add("Item", 220);
			listView.Columns.Add("Description", 500);
			listView.ItemActivate += (s, e) =>
			{
				if (listView.FocusedItem != null && MWMessageSelected != null)
					MWMessageSelected(this, new MessageSelectionEventArgs((MessageData)listView.FocusedItem.Tag));
			};
			Controls.Add(listView);
		}

		public void SetLanguage()
		{
		}

		public void ClearList()
		{
			listView.Items.Clear();
		}

		public void SetMessages(MessageList messages)
		{
			listView.BeginUpdate();
			foreach (MessageData data in messages.Messages)
			{
				ListViewItem item = new ListViewItem(new string[] { data.MessageIDString, data.Item, data.Description });
				item.Tag = data;
				listView.Items.Add(item);
			}
			listView.EndUpdate();
		}
	}
}
