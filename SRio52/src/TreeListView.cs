using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ElveRo.PG5.SRIO
{
	/// <summary>
	/// A list view that shows a tree of nodes in its rows, each node with a cell per column: cell 0
	/// is the button cell (the tree's +/- button, drawn at the left of the first column), cell 1
	/// the node's own text in the first column, cell n the text of column n-1. Editable cells are
	/// edited in place (F2, double click or a typed key) through a text box or a combo box; each
	/// key and the finished text go through the cell's ValidateMethod, whose error text is shown
	/// on the status bar.
	/// </summary>
	public class TreeListView : ListView
	{
		public enum Editor { None, TextBox, ComboBox }

		public delegate void StatusBarMessageDelegate(string sMsg, bool bError);
		public delegate void BugHandlerDelegate(string sMsg);

		const int Indent = 16;

		public StatusBarMessageDelegate StatusBarMessageMethod;
		public BugHandlerDelegate BugHandlerMethod;
		public ImageList CellImageList;
		public Color DropHighlightBackBrush = Color.PowderBlue;
		public Color FocusRectangleColor = Color.Black;
		public Color GridColor = Color.Silver;
		public Color SelectedCellFocusedBackColor = Color.White;
		public Color SelectedCellNotFocusedBackColor = Color.LightBlue;
		public Color SelectedEditableCellBackColor = Color.White;
		public Color SelectionBackColor = Color.DodgerBlue;
		public Color SelectionForeColor = Color.White;
		public Color TreeColor = Color.Black;
		public Font TextFont;
		public bool ListMode, NoButtonColumn, SelectableButtonColumn, SelectAllEnabled, TabExits;
		public int SelectedCellIndex = 1;

		public readonly NodeCollection Nodes;
		Node.Cell _dropHighlightCell;
		Control _editControl;
		Node.Cell _editCell;
		string _sEditStartText;
		int _updateCount;
		readonly List<Node> _ensureVisibleNodes = new List<Node>();

		public TreeListView()
		{
			Nodes = new NodeCollection(this, null);
			View = View.Details;
			OwnerDraw = true;
			FullRowSelect = true;
			HideSelection = false;
		}

		#region Nodes

		public class NodeCollection : List<Node>
		{
			readonly TreeListView _treeListView;
			readonly Node _parent;

			internal NodeCollection(TreeListView treeListView, Node parent)
			{
				_treeListView = treeListView;
				_parent = parent;
			}

			public Node Add(string sText)
			{
				Node node = new Node(sText);
				Add(node);
				return node;
			}

			public new void Add(Node node)
			{
				Insert(Count, node);
			}

			public Node Insert(int index, string sText)
			{
				Node node = new Node(sText);
				Insert(index, node);
				return node;
			}

			public new void Insert(int index, Node node)
			{
				node.ParentNode = _parent;
				node.TreeListView = TreeView;
				base.Insert(index, node);
				if (TreeView != null)
					TreeView.Refill();
			}

			public new bool Remove(Node node)
			{
				bool bRemoved = base.Remove(node);
				if (TreeView != null)
					TreeView.Refill();
				return bRemoved;
			}

			public void RemoveAll()
			{
				Clear();
				if (TreeView != null)
					TreeView.Refill();
			}

			TreeListView TreeView
			{
				get { return _treeListView ?? (_parent == null ? null : _parent.TreeListView); }
			}
		}

		public class Node : ListViewItem
		{
			public class Cell
			{
				public delegate string ValidateDelegate(ref object data, object tag, int index, bool bModified);

				public Node OwnerNode;
				public int Index;
				public string Text = "";
				public Brush ForeBrush = Brushes.Black;
				public Brush BackBrush;
				public Editor Editor;
				public ValidateDelegate ValidateMethod;
				public string ComboBoxText;

				/// <summary>Setting it makes the cell the focused cell of its row, and its row the focused row.</summary>
				public bool Focused
				{
					get { return OwnerNode.Focused && OwnerNode.TreeListView != null && OwnerNode.TreeListView.SelectedCellIndex == Index; }
					set
					{
						TreeListView tree = OwnerNode.TreeListView;
						if (!value || tree == null)
							return;
						tree.SelectedCellIndex = Index;
						if (OwnerNode.ListView == tree)
							tree.FocusedItem = OwnerNode;
						tree.Invalidate();
					}
				}
			}

			public class CellCollection : List<Cell>
			{
				readonly Node _node;

				internal CellCollection(Node node)
				{
					_node = node;
				}

				public Cell Add(object value)
				{
					Cell cell = new Cell();
					cell.OwnerNode = _node;
					cell.Index = Count;
					cell.Text = value == null ? "" : value.ToString();
					base.Add(cell);
					return cell;
				}
			}

			public readonly CellCollection Cells;
			public readonly NodeCollection ChildNodes;
			public Node ParentNode;
			public bool Expandable = true;
			internal TreeListView TreeListView;
			bool _bExpanded;

			/// <summary>The row's data. The item's own Tag (as a ListViewItem) gives the node, as the view reads its selected items.</summary>
			public new object Tag;

			public Node(string sText)
			{
				base.Tag = this;
				Cells = new CellCollection(this);
				Cells.Add("");
				Cells.Add(sText);
				ChildNodes = new NodeCollection(null, this);
			}

			/// <summary>The node's own cell, in the first column.</summary>
			public new string Text
			{
				get { return Cells[1].Text; }
				set { Cells[1].Text = value; }
			}

			public Editor Editor
			{
				get { return Cells[1].Editor; }
				set { Cells[1].Editor = value; }
			}

			public Cell.ValidateDelegate ValidateMethod
			{
				get { return Cells[1].ValidateMethod; }
				set { Cells[1].ValidateMethod = value; }
			}

			public Brush ForeBrush
			{
				get { return Cells[1].ForeBrush; }
				set { Cells[1].ForeBrush = value; }
			}

			public Brush BackBrush
			{
				get { return Cells[1].BackBrush; }
				set { Cells[1].BackBrush = value; }
			}

			public Node Item
			{
				get { return this; }
			}

			public int Level
			{
				get { return ParentNode == null ? 0 : ParentNode.Level + 1; }
			}

			public bool Expanded
			{
				get { return _bExpanded; }
				set
				{
					_bExpanded = value;
					if (TreeListView != null)
						TreeListView.Refill();
				}
			}

			public Node AddChildNode(string sText)
			{
				return ChildNodes.Add(sText);
			}

			/// <summary>Scrolls the row into view; asked while the tree updates, at its EndUpdate.</summary>
			public new void EnsureVisible()
			{
				if (TreeListView != null && TreeListView._updateCount > 0)
					TreeListView._ensureVisibleNodes.Add(this);
				else
					base.EnsureVisible();
			}
		}

		#endregion

		#region Updating the rows

		public new void BeginUpdate()
		{
			_updateCount++;
			base.BeginUpdate();
		}

		public new void EndUpdate()
		{
			if (_updateCount > 0 && --_updateCount == 0)
				Refill();
			base.EndUpdate();
			if (_updateCount > 0)
				return;
			// The list view does nothing to EnsureVisible while it updates: the rows asked for are shown now, in turn.
			foreach (Node node in _ensureVisibleNodes)
				if (node.ListView == this)
					base.EnsureVisible(node.Index);
			_ensureVisibleNodes.Clear();
		}

		public new void EnsureVisible(int index)
		{
			if (_updateCount > 0 && index >= 0 && index < Items.Count)
				_ensureVisibleNodes.Add((Node)Items[index]);
			else
				base.EnsureVisible(index);
		}

		/// <summary>Puts the nodes whose parents are all expanded into the rows, keeping the selection and the scroll position.</summary>
		internal void Refill()
		{
			if (_updateCount > 0)
				return;
			if (!NoButtonColumn && (Columns.Count == 0 || Columns[0].Name != "Button"))
				Columns.Insert(0, new ColumnHeader { Name = "Button", Text = "", Width = Indent });
			List<Node> selected = new List<Node>();
			foreach (ListViewItem item in SelectedItems)
				selected.Add((Node)item);
			Node focused = FocusedNode;
			List<ListViewItem> rows = new List<ListViewItem>();
			AddRows(Nodes, rows);
			// Only the rows between those that stay at the start and at the end are taken out and put in:
			// clearing the items would scroll the list back to its top.
			int start = 0, end = 0;
			while (start < Items.Count && start < rows.Count && Items[start] == rows[start])
				start++;
			while (end < Items.Count - start && end < rows.Count - start && Items[Items.Count - 1 - end] == rows[rows.Count - 1 - end])
				end++;
			base.BeginUpdate();
			for (int i = Items.Count - 1 - end; i >= start; i--)
				Items.RemoveAt(i);
			for (int i = start; i < rows.Count - end; i++)
				Items.Insert(i, rows[i]);
			base.EndUpdate();
			// Mono leaves the rows scrolled when they come to fit and its scroll bar goes (the last row then ends above
			// the bottom, or above the horizontal scroll bar): they are shown from the first (not all fitting, up to the last).
			int width = 0;
			foreach (ColumnHeader column in Columns)
				width += column.Width;
			if (Items.Count > 0 && Items[Items.Count - 1].Bounds.Bottom < ClientSize.Height - (width > ClientSize.Width ? SystemInformation.HorizontalScrollBarHeight : 0))
			{
				base.EnsureVisible(0);
				base.EnsureVisible(Items.Count - 1);
			}
			foreach (Node node in selected)
				if (node.ListView == this)
					node.Selected = true;
			if (focused != null && focused.ListView == this)
				FocusedItem = focused;
		}

		void AddRows(List<Node> nodes, List<ListViewItem> rows)
		{
			foreach (Node node in nodes)
			{
				node.TreeListView = this;
				while (node.SubItems.Count < Math.Max(Columns.Count, 1))
					node.SubItems.Add("");
				rows.Add(node);
				if (node.Expanded)
					AddRows(node.ChildNodes, rows);
			}
		}

		public Node FocusedNode
		{
			get { return FocusedItem as Node; }
		}

		public Node.Cell FocusedCell
		{
			get
			{
				Node node = FocusedNode;
				if (node == null)
					return null;
				return node.Cells.Count > SelectedCellIndex ? node.Cells[SelectedCellIndex] : node.Cells[1];
			}
		}

		public Node.Cell DropHighlightCell
		{
			get { return _dropHighlightCell; }
			set { _dropHighlightCell = value; Invalidate(); }
		}

		public void ClearSelectedNodes()
		{
			ListViewItem[] items = new ListViewItem[SelectedItems.Count];
			SelectedItems.CopyTo(items, 0);
			foreach (ListViewItem item in items)
				item.Selected = false;
		}

		public void ExpandAll()
		{
			SetExpanded(Nodes, true);
		}

		/// <summary>Collapses every node below the top level; the top-level nodes stay open.</summary>
		public void CollapseAll()
		{
			BeginUpdate();
			SetExpanded(Nodes, false);
			foreach (Node node in Nodes)
				node.Expanded = true;
			EndUpdate();
		}

		void SetExpanded(List<Node> nodes, bool bExpanded)
		{
			BeginUpdate();
			foreach (Node node in nodes)
			{
				node.Expanded = bExpanded && node.ChildNodes.Count > 0;
				SetExpanded(node.ChildNodes, bExpanded);
			}
			EndUpdate();
		}

		/// <summary>Expands the node's parents and scrolls the node into view.</summary>
		public void EnsureNodeVisible(Node node)
		{
			BeginUpdate();
			for (Node parent = node.ParentNode; parent != null; parent = parent.ParentNode)
				parent.Expanded = true;
			EndUpdate();
			if (node.ListView == this)
				EnsureVisible(node.Index);
		}

		/// <summary>Shows the cell's node, and focuses and selects it with the cell.</summary>
		public void EnsureCellVisible(Node.Cell cell)
		{
			EnsureNodeVisible(cell.OwnerNode);
			SelectedCellIndex = cell.Index;
			cell.OwnerNode.Selected = true;
			FocusedItem = cell.OwnerNode;
			Invalidate();
		}

		public bool IsCellVisible(Node.Cell cell)
		{
			return cell != null && cell.OwnerNode.ListView == this;
		}

		public Node GetNextVisibleSiblingNode(Node node)
		{
			List<Node> siblings = node.ParentNode == null ? Nodes : node.ParentNode.ChildNodes;
			int index = siblings.IndexOf(node);
			return index >= 0 && index + 1 < siblings.Count ? siblings[index + 1] : null;
		}

		/// <summary>The next cell of the tree, row by row in tree order (collapsed rows too); null after the last.</summary>
		public Node.Cell GetNextCell(Node.Cell cell)
		{
			if (cell.Index + 1 < cell.OwnerNode.Cells.Count)
				return cell.OwnerNode.Cells[cell.Index + 1];
			Node next = NextNode(cell.OwnerNode);
			return next == null ? null : next.Cells[1];
		}

		Node NextNode(Node node)
		{
			if (node.ChildNodes.Count > 0)
				return node.ChildNodes[0];
			for (; node != null; node = node.ParentNode)
			{
				List<Node> siblings = node.ParentNode == null ? Nodes : node.ParentNode.ChildNodes;
				int index = siblings.IndexOf(node);
				if (index + 1 < siblings.Count)
					return siblings[index + 1];
			}
			return null;
		}

		#endregion

		#region Drawing

		protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
		{
			e.DrawDefault = true;
		}

		protected override void OnDrawItem(DrawListViewItemEventArgs e)
		{
		}

		protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
		{
			Node node = e.Item as Node;
			int cellIndex = e.ColumnIndex + ButtonColumnOffset;
			if (node == null || cellIndex == 0 || cellIndex >= node.Cells.Count && cellIndex > 1)
			{
				e.Graphics.FillRectangle(cellIndex == 0 ? SystemBrushes.Control : SystemBrushes.Window, e.Bounds);
				return;
			}
			Node.Cell cell = node.Cells[cellIndex];
			Rectangle r = e.Bounds;
			if (cellIndex == 1)
			{
				int x = r.X + node.Level * Indent;
				e.Graphics.FillRectangle(SystemBrushes.Window, r.X, r.Y, x + Indent - r.X, r.Height);
				if (node.ChildNodes.Count > 0 && node.Expandable)
				{
					Rectangle box = new Rectangle(x + 3, r.Y + (r.Height - 9) / 2, 8, 8);
					using (Pen pen = new Pen(TreeColor))
					{
						e.Graphics.DrawRectangle(pen, box);
						e.Graphics.DrawLine(pen, box.X + 2, box.Y + 4, box.Right - 2, box.Y + 4);
						if (!node.Expanded)
							e.Graphics.DrawLine(pen, box.X + 4, box.Y + 2, box.X + 4, box.Bottom - 2);
					}
				}
				r = new Rectangle(x + Indent, r.Y, Math.Max(0, r.Right - x - Indent), r.Height);
			}
			bool bSelected = node.Selected && (FullRowSelect || cell.Index == SelectedCellIndex);
			Brush back = cell.BackBrush ?? node.BackBrush ?? SystemBrushes.Window;
			Brush fore = cell.ForeBrush;
			using (SolidBrush selectedBack = new SolidBrush(cell.Index == SelectedCellIndex ? (Focused ? SelectedCellFocusedBackColor : SelectedCellNotFocusedBackColor) : SelectionBackColor))
			using (SolidBrush selectedFore = new SolidBrush(SelectionForeColor))
			using (SolidBrush dropBack = new SolidBrush(DropHighlightBackBrush))
			{
				if (cell == _dropHighlightCell)
					back = dropBack;
				else if (bSelected)
				{
					back = selectedBack;
					if (cell.Index != SelectedCellIndex)
						fore = selectedFore;
				}
				e.Graphics.FillRectangle(back, r);
				e.Graphics.DrawString(cell.Text, TextFont ?? Font, fore, r, new StringFormat(StringFormatFlags.NoWrap));
			}
			using (Pen grid = new Pen(GridColor))
				e.Graphics.DrawRectangle(grid, r.X, r.Y, r.Width - 1, r.Height - 1);
			if (node.Focused && cell.Index == SelectedCellIndex)
				using (Pen focus = new Pen(FocusRectangleColor))
					e.Graphics.DrawRectangle(focus, r.X + 1, r.Y + 1, r.Width - 3, r.Height - 3);
		}

		#endregion

		#region Mouse and keys

		/// <summary>The button column (cell 0) is the first column, so a column's index is its cell's; without it the columns start at cell 1.</summary>
		int ButtonColumnOffset
		{
			get { return NoButtonColumn ? 1 : 0; }
		}

		int CellIndexAt(Point pt)
		{
			int x = 0;
			for (int i = 0; i < Columns.Count; i++)
			{
				x += Columns[i].Width;
				if (pt.X < x)
					return Math.Max(1, i + ButtonColumnOffset);
			}
			return 1;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			EndEditing(true);
			Node node = GetItemAt(e.X, e.Y) as Node;
			if (node != null)
			{
				SelectedCellIndex = CellIndexAt(e.Location);
				int x = node.SubItems[1 - ButtonColumnOffset].Bounds.X + node.Level * Indent;
				if (SelectedCellIndex == 1 && e.X >= x && e.X < x + Indent && node.ChildNodes.Count > 0)
				{
					// The list view then selects the row under the pointer: the node opens or closes after that,
					// so that the rows that it moves do not put another row there.
					BeginInvoke((MethodInvoker)delegate { node.Expanded = !node.Expanded; });
					return;
				}
			}
			base.OnMouseDown(e);
			Invalidate();
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			Node node = GetItemAt(e.X, e.Y) as Node;
			if (node != null && !BeginEditing(null) && node.ChildNodes.Count > 0)
				node.Expanded = !node.Expanded;
			base.OnMouseDoubleClick(e);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			Node node = FocusedNode;
			if (node != null && !e.Control && !e.Alt)
			{
				switch (e.KeyCode)
				{
					case Keys.Left:
						if (SelectedCellIndex > 1) SelectedCellIndex--;
						else if (node.Expanded) node.Expanded = false;
						e.Handled = true;
						break;
					case Keys.Right:
						if (SelectedCellIndex < node.Cells.Count - 1) SelectedCellIndex++;
						e.Handled = true;
						break;
					case Keys.Add:
						node.Expanded = true;
						e.Handled = true;
						break;
					case Keys.Subtract:
						node.Expanded = false;
						e.Handled = true;
						break;
					case Keys.F2:
						BeginEditing(null);
						e.Handled = true;
						break;
				}
				Invalidate();
			}
			if (!e.Handled)
				base.OnKeyDown(e);
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			if (!char.IsControl(e.KeyChar) && BeginEditing(e.KeyChar.ToString()))
				e.Handled = true;
			base.OnKeyPress(e);
		}

		#endregion

		#region Editing

		public bool IsEditing()
		{
			return _editControl != null;
		}

		public Control GetEditControl()
		{
			return _editControl;
		}

		public string GetEditText()
		{
			TextBox textBox = _editControl as TextBox;
			if (textBox != null)
				return textBox.SelectedText;
			return _editControl == null ? null : _editControl.Text;
		}

		public bool SetEditText(string sText)
		{
			if (_editControl == null)
				return false;
			foreach (char c in sText)
				if (Validate(c) != null)
					return false;
			TextBox textBox = _editControl as TextBox;
			if (textBox != null)
				textBox.SelectedText = sText;
			else
				_editControl.Text = sText;
			return true;
		}

		/// <summary>Opens the editor of the focused cell; false when the cell can't be edited.</summary>
		bool BeginEditing(string sFirstKey)
		{
			Node.Cell cell = FocusedCell;
			if (cell == null || cell.Editor == Editor.None || cell.OwnerNode.ListView != this)
				return false;
			if (sFirstKey != null && Validate(sFirstKey[0]) != null)
				return true;
			Rectangle r = cell.OwnerNode.SubItems[Math.Min(cell.Index - ButtonColumnOffset, cell.OwnerNode.SubItems.Count - 1)].Bounds;
			if (cell.Index == 1)
			{
				int x = r.X + (cell.OwnerNode.Level + 1) * Indent;
				r = new Rectangle(x, r.Y, r.Right - x, r.Height);
			}
			if (cell.Editor == Editor.ComboBox)
			{
				ComboBox comboBox = new ComboBox();
				comboBox.Items.AddRange((cell.ComboBoxText ?? "").Split(';'));
				comboBox.SelectedIndexChanged += (s, e) => { if (_editControl == comboBox) EndEditing(true); };
				_editControl = comboBox;
			}
			else
			{
				TextBox textBox = new TextBox();
				textBox.BorderStyle = BorderStyle.FixedSingle;
				textBox.KeyPress += (s, e) =>
				{
					if (!char.IsControl(e.KeyChar) && Validate(e.KeyChar) != null)
						e.Handled = true;
				};
				_editControl = textBox;
			}
			_editCell = cell;
			_sEditStartText = cell.Text;
			_editControl.Font = TextFont ?? Font;
			_editControl.Bounds = r;
			_editControl.Text = sFirstKey ?? cell.Text;
			_editControl.KeyDown += (s, e) =>
			{
				if (e.KeyCode == Keys.Enter) { EndEditing(true); e.Handled = true; }
				else if (e.KeyCode == Keys.Escape) { EndEditing(false); e.Handled = true; }
			};
			_editControl.Leave += (s, e) => EndEditing(true);
			Controls.Add(_editControl);
			_editControl.Focus();
			if (_editControl is TextBox)
				((TextBox)_editControl).Select(_editControl.Text.Length, 0);
			return true;
		}

		string Validate(char c)
		{
			Node.Cell cell = _editCell ?? FocusedCell;
			if (cell == null || cell.ValidateMethod == null)
				return null;
			object data = c;
			string sError = cell.ValidateMethod(ref data, cell.OwnerNode.Tag, cell.Index, false);
			if (sError != null && StatusBarMessageMethod != null)
				StatusBarMessageMethod(sError, true);
			return sError;
		}

		/// <summary>
		/// Closes the editor. Accepted text goes through the cell's ValidateMethod; when it gives
		/// an error the editor stays open and false is returned.
		/// </summary>
		public bool EndEditing(bool bAcceptChanges)
		{
			if (_editControl == null)
				return true;
			Control editControl = _editControl;
			Node.Cell cell = _editCell;
			// While the cell validates (and the view, taking the change, focuses the tree) the
			// editor counts as closed, so its Leave does not take the change a second time.
			_editControl = null;
			if (bAcceptChanges)
			{
				object data = editControl.Text;
				bool bModified = editControl.Text != _sEditStartText;
				string sError = cell.ValidateMethod == null ? null : cell.ValidateMethod(ref data, cell.OwnerNode.Tag, cell.Index, bModified);
				if (sError != null)
				{
					_editControl = editControl;
					if (StatusBarMessageMethod != null)
						StatusBarMessageMethod(sError, true);
					return false;
				}
				if (bModified && cell.ValidateMethod == null)
					cell.Text = data.ToString();
			}
			_editCell = null;
			Controls.Remove(editControl);
			editControl.Dispose();
			Focus();
			Invalidate();
			return true;
		}

		#endregion
	}
}
