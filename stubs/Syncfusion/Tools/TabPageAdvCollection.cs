// Stand-in for the Syncfusion Windows Forms tools (not served: paid licence), over plain Windows Forms.
using System.Collections.ObjectModel;

namespace Syncfusion.Windows.Forms.Tools
{
    public class TabPageAdvCollection : Collection<TabPageAdv>
    {
        TabControlAdv m_Owner;
        public TabPageAdvCollection(TabControlAdv owner) { m_Owner = owner; }
        protected override void InsertItem(int index, TabPageAdv item) { base.InsertItem(index, item); m_Owner.PageAdded(item); }
        protected override void RemoveItem(int index) { TabPageAdv page = this[index]; base.RemoveItem(index); m_Owner.PageRemoved(page); }
    }
}
