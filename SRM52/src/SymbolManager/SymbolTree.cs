/*
 * Builds a tree of view nodes from a symbol database and turns node actions into events for the
 * host. SetDataSet clears and refills the tree: a file node with one child per group, nested by
 * each group's parent GroupID, then a blocks node and, unless only local filters are wanted, a
 * globals node. Each node's key is its filter's TreeNodeName, so lookups by name (GetViewFilter,
 * OpenView, SelectTreeItem) find nodes at any depth. Opening a view by name raises OpenModuleEvent
 * with option 0, while a selection made outside SelectTreeItem raises SelectModuleEvent with
 * option 1.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using ElveRo.PG5.SymbolDB;

namespace ElveRo.PG5.SymbolManager
{
	public delegate void OpenModule(ViewFilter p_view, int p_iOption);
	public delegate void SelectModule(ViewFilter p_view, int p_iOption);

	/// <summary>
	/// The tree of the views of a symbol file: the file with its groups, the blocks and, when a
	/// global symbol file is loaded, the global symbols. Each node holds the ViewFilter of its view;
	/// selecting a node shows its view in the unlocked grid (SelectModuleEvent), a double click opens
	/// it in a grid of its own (OpenModuleEvent).
	/// </summary>
	public class SymbolTree : UserControl
	{
		private TreeView tvViews;
		private SymbolDataBase m_SymDataBase;
		private int m_BlockID;
		private bool m_bOnlyLocalFilters;

		public SymbolDataBase GlobalDB;
		public SymbolDataBase LocalDB;
		public SymbolDataBase ModuleDB;

		public event OpenModule OpenModuleEvent;
		public event SelectModule SelectModuleEvent;

		public SymbolTree()
		{
			tvViews = new TreeView();
			tvViews.Dock = DockStyle.Fill;
			tvViews.HideSelection = false;
			tvViews.AfterSelect += new TreeViewEventHandler(tvViews_AfterSelect);
			tvViews.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(tvViews_NodeMouseDoubleClick);
			Controls.Add(tvViews);
		}

		public SymbolDataBase SymDataBase
		{
			get { return m_SymDataBase; }
			set { m_SymDataBase = value; }
		}

		public int BlockID
		{
			get { return m_BlockID; }
			set { m_BlockID = value; }
		}

		/// <summary>
		/// With only local filters the global symbols are left out of the tree.
		/// </summary>
		public bool OnlyLocalFilters
		{
			get { return m_bOnlyLocalFilters; }
			// Setting this rebuilds the tree from scratch from the current database, so every node
			// and its expanded state is dropped and made again.
			set { m_bOnlyLocalFilters = value; SetDataSet(m_SymDataBase); }
		}

		public void SetDataSet(SymbolDataBase p_db)
		{
			m_SymDataBase = p_db;
			LocalDB = p_db;
			tvViews.BeginUpdate();
			tvViews.Nodes.Clear();
			if (p_db != null)
			{
				string sOwner = p_db.GetOwner();
				// An empty owner string gives the label File; otherwise the label is the file name
				// of the owner path. The key ndModule is what OpenModuleView looks up.
				ViewFilter module = NewFilter("ndModule", sOwner.Length > 0 ? Path.GetFileName(sOwner) : "File", UsedDataSource.local, ViewType.symbol);
				TreeNode ndModule = AddNode(tvViews.Nodes, module);
				Symbols ds = p_db.GetDataSet();
				if (ds != null)
				{
					// Only groups with GroupID -1 are top level; AddGroupNode descends from each,
					// and children are sorted by name at every depth.
					foreach (DataRow dr in ds.GroupTable.Select("GroupID = -1", "Name ASC"))
					{
						AddGroupNode(ndModule.Nodes, ds, dr);
					}
				}
				ViewFilter blocks = NewFilter("ndBlocks", "Blocks", UsedDataSource.local, ViewType.block);
				blocks.EditOverrides = true;
				AddNode(tvViews.Nodes, blocks);
				// The globals node exists only when local-only mode is off and the database has a
				// global data set; otherwise OpenGlobalView finds no node and returns false.
				if (!m_bOnlyLocalFilters && p_db.GetGlobalDataSet() != null)
				{
					ViewFilter globals = NewFilter("ndGlobals", "Global symbols", UsedDataSource.global, ViewType.symbol);
					globals.Editable = false;
					AddNode(tvViews.Nodes, globals);
				}
				ndModule.Expand();
			}
			tvViews.EndUpdate();
		}

		private ViewFilter NewFilter(string p_sNode, string p_sName, UsedDataSource p_source, ViewType p_type)
		{
			ViewFilter filter = new ViewFilter();
			filter.TreeNodeName = p_sNode;
			filter.Name = p_sName;
			filter.DataSource = p_source;
			filter.BlockView = p_type;
			// Every filter keeps the database that was current when it was made, not a later one.
			filter.DB = m_SymDataBase;
			return filter;
		}

		private TreeNode AddNode(TreeNodeCollection p_nodes, ViewFilter p_filter)
		{
			TreeNode node = p_nodes.Add(p_filter.TreeNodeName, p_filter.Name);
			node.Tag = p_filter;
			return node;
		}

		private void AddGroupNode(TreeNodeCollection p_nodes, Symbols p_ds, DataRow p_group)
		{
			int iGroup = (int)p_group["ID"];
			ViewFilter filter = NewFilter(string.Format("ndGroup{0}", iGroup), p_group["Name"].ToString(), UsedDataSource.local, ViewType.symbol);
			// The filter text selects rows whose GroupID equals this group's ID.
			filter.FreeFilter = string.Format("GroupID = {0}", iGroup);
			TreeNode node = AddNode(p_nodes, filter);
			foreach (DataRow dr in p_ds.GroupTable.Select(string.Format("GroupID = {0}", iGroup), "Name ASC"))
			{
				AddGroupNode(node.Nodes, p_ds, dr);
			}
		}

		public void ClearDataSet()
		{
			tvViews.Nodes.Clear();
			m_SymDataBase = null;
			LocalDB = null;
		}

		public ViewFilter GetViewFilter(string p_sNodeName)
		{
			// With searchAllChildren true, Find matches keys at any depth; the first match wins,
			// and a node whose Tag is not a ViewFilter yields null.
			TreeNode[] nodes = tvViews.Nodes.Find(p_sNodeName, true);
			return nodes.Length > 0 ? nodes[0].Tag as ViewFilter : null;
		}

		public void SelectTreeItem(ViewFilter p_filter)
		{
			if (p_filter == null)
				return;
			TreeNode[] nodes = tvViews.Nodes.Find(p_filter.TreeNodeName, true);
			if (nodes.Length > 0 && tvViews.SelectedNode != nodes[0])
			{
				// The handler is detached while the node is set in code, so this selection raises
				// no SelectModuleEvent.
				tvViews.AfterSelect -= new TreeViewEventHandler(tvViews_AfterSelect);
				tvViews.SelectedNode = nodes[0];
				tvViews.AfterSelect += new TreeViewEventHandler(tvViews_AfterSelect);
			}
		}

		public void OpenDefaultViews()
		{
			OpenModuleView();
		}

		public bool OpenModuleView()
		{
			return OpenView("ndModule");
		}

		public bool OpenGlobalView()
		{
			return OpenView("ndGlobals");
		}

		public bool OpenBlockView(int p_BlockID)
		{
			// The block number is kept on the tree because the one blocks filter is shared by all
			// blocks and carries no block number.
			m_BlockID = p_BlockID;
			return OpenView("ndBlocks");
		}

		private bool OpenView(string p_sNode)
		{
			ViewFilter filter = GetViewFilter(p_sNode);
			// With no node of that key or no subscriber, nothing opens, false is returned and the
			// tree selection is left as it was.
			if (filter == null || OpenModuleEvent == null)
				return false;
			OpenModuleEvent(filter, 0);
			SelectTreeItem(filter);
			return true;
		}

		/// <summary>
		/// The path of a symbol file named by a view (a .sy5 file beside the open file), or "".
		/// </summary>
		public string IsSymbolFile(string p_sFile)
		{
			// The extension test ignores case, so a name ending in .SY5 passes too; the file is
			// then looked for in the directory of the owner path, and a missing file gives "".
			if (string.Compare(Path.GetExtension(p_sFile), ".sy5", StringComparison.OrdinalIgnoreCase) != 0 || m_SymDataBase == null)
				return "";
			string sPath = Path.Combine(Path.GetDirectoryName(m_SymDataBase.GetOwner()), p_sFile);
			return File.Exists(sPath) ? sPath : "";
		}

		public bool IsFocused()
		{
			return tvViews.Focused;
		}

		/// <summary>
		/// The views of the tree are made from the file; none can be deleted from here.
		/// </summary>
		public bool CanDelete()
		{
			return false;
		}

		public void Delete()
		{
		}

		private void tvViews_AfterSelect(object sender, TreeViewEventArgs e)
		{
			ViewFilter filter = e.Node.Tag as ViewFilter;
			// Option 1 marks a selection; the double click and OpenView pass 0 to open a view.
			if (filter != null && SelectModuleEvent != null)
				SelectModuleEvent(filter, 1);
		}

		private void tvViews_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			ViewFilter filter = e.Node.Tag as ViewFilter;
			if (filter != null && OpenModuleEvent != null)
				OpenModuleEvent(filter, 0);
		}
	}
}
