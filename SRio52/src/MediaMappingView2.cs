/*
 * Shows the I/O network as a tree list. The root holds a master node with its diagnostic flag
 * rows, then one node per station, with that station's modules, data transfers and symbol rows
 * beneath it. InitializeView wires the tree to the main window, adds the columns and menu images,
 * and then calls DisplayView, which clears and rebuilds the whole tree. Station rows are built by
 * AddStationNode or InsertStationNode; both hand off to FillStationNode, which calls AddModule for
 * each module. Each row's Tag holds a TagData, where -1 and null mark rows that belong to no
 * station or module.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace ElveRo.PG5.SRIO
{
    public partial class MediaMappingView2 : System.Windows.Forms.UserControl, ISRIOView
	{
		#region member variables

		#region Designer

		/// <summary>
		/// This container owns both image lists and the context menu created in
		/// InitializeComponent, so disposing it releases them together.
		/// </summary>
		private System.ComponentModel.IContainer components;
		protected System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
		private System.Windows.Forms.ToolStripMenuItem idCrossReferenceList;
		private System.Windows.Forms.ToolStripMenuItem idDelete;
		private System.Windows.Forms.ToolStripMenuItem idNewDataTransferArray;
		private System.Windows.Forms.ToolStripMenuItem idColumns;
		private System.Windows.Forms.ToolStripMenuItem idExpandAll;
		private System.Windows.Forms.ToolStripMenuItem idShowRIOs;
		private System.Windows.Forms.ToolStripMenuItem idShowModules;
		private System.Windows.Forms.ToolStripMenuItem idDeviceConfigurator;
		private System.Windows.Forms.ToolStripMenuItem idTransferDisabled;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripMenuItem idEditDataTransferArray;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
		private System.Windows.Forms.ToolStripMenuItem idRIOProperties;
		private System.Windows.Forms.ToolStripMenuItem idTransferRate;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
		private System.Windows.Forms.ToolStripMenuItem idCopy;
		private System.Windows.Forms.ToolStripMenuItem idPaste;
		private System.Windows.Forms.ToolStripMenuItem idCut;
		private System.Windows.Forms.ImageList imageList2;
		/// <summary>
		/// The tree list is the view's only child control and fills it; the drag, key and selection
		/// events all come from it.
		/// </summary>
		private TreeListView treeListView1;
		private System.Windows.Forms.ToolStripMenuItem idSymbolTagNames;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripMenuItem idAddToWatchWindow;

		#endregion

		/// <summary>
		/// The top node of the tree, replaced on every DisplayView; InsertStationNode places new
		/// stations under whatever node this field holds.
		/// </summary>
		protected TreeListView.Node rootNode;

		#region Brushes

        /// <summary>
        /// Background brushes by row kind: read-only flag rows, the root, master and station rows,
        /// I/O modules, the diagnostic base row, data transfers (slot -1), and editable cells.
        /// </summary>
        protected Brush readOnlyBackBrush  = Brushes.Gainsboro;
        protected Brush rootBackBrush      = Brushes.Tan;
        protected Brush rioBackBrush       = Brushes.Wheat;
        protected Brush moduleBackBrush    = Brushes.AntiqueWhite;
        protected Brush baseAddsBackBrush  = Brushes.Gold;
        protected Brush dataTransferBackBrush = Brushes.PaleGoldenrod;
        protected Brush symbolBackBrush    = Brushes.White;
        
        /// <summary>
        /// Used as the foreground of disabled station captions, not as a background.
        /// </summary>
        protected Brush disabledRIOBrush   = Brushes.Red;

        protected bool ignoreColumnWidthChanged;
		#endregion

		protected StringBuilder sb = new StringBuilder();
		/// <summary>
		/// Used as the caption of the diagnostic base row, and also as the base in flag addresses
		/// when no base address is set.
		/// </summary>
		private string sDiagFlagBaseSymbol = "S.RIO.DiagFlagBase";
		private StringBuilder sb2 = new StringBuilder();
		protected string sSEClipboardFormat = "CF_PG5_INTERNAL";
		protected string sSRIOClipboardData = "SRIOClipboardData";

		#region find

		private FindForm2 findForm;

		private FindReplaceForm findReplaceForm;

		private bool bSelectionChanged;

		private bool findWrapped;

		private List<Action> replaceAllActions;

		#endregion

		#region drag

		private long DragOverTimer;
		protected TreeListView.Node hoverNode;
		protected long hoverTime;

		#endregion

		#endregion


		#region Constructors

		/// <summary>
		/// Only the designer controls are created here; the tree has no columns or rows until
		/// InitializeView runs.
		/// </summary>
		public MediaMappingView2()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}
		#endregion

		#region Dispose

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only when disposing is true; the base class call
			// runs in both cases.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MediaMappingView2));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.idDeviceConfigurator = new System.Windows.Forms.ToolStripMenuItem();
            this.idCrossReferenceList = new System.Windows.Forms.ToolStripMenuItem();
            this.idAddToWatchWindow = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.idTransferRate = new System.Windows.Forms.ToolStripMenuItem();
            this.idTransferDisabled = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.idCut = new System.Windows.Forms.ToolStripMenuItem();
            this.idCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.idPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.idDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.idNewDataTransferArray = new System.Windows.Forms.ToolStripMenuItem();
            this.idEditDataTransferArray = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.idExpandAll = new System.Windows.Forms.ToolStripMenuItem();
            this.idShowRIOs = new System.Windows.Forms.ToolStripMenuItem();
            this.idShowModules = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.idColumns = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.idSymbolTagNames = new System.Windows.Forms.ToolStripMenuItem();
            this.idRIOProperties = new System.Windows.Forms.ToolStripMenuItem();
            this.imageList2 = new System.Windows.Forms.ImageList(this.components);
            this.treeListView1 = new ElveRo.PG5.SRIO.TreeListView();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "new");
            this.imageList1.Images.SetKeyName(1, "open");
            this.imageList1.Images.SetKeyName(2, "save");
            this.imageList1.Images.SetKeyName(3, "saveAll");
            this.imageList1.Images.SetKeyName(4, "cut");
            this.imageList1.Images.SetKeyName(5, "copy");
            this.imageList1.Images.SetKeyName(6, "paste");
            this.imageList1.Images.SetKeyName(7, "");
            this.imageList1.Images.SetKeyName(8, "");
            this.imageList1.Images.SetKeyName(9, "");
            this.imageList1.Images.SetKeyName(10, "");
            this.imageList1.Images.SetKeyName(11, "undo");
            this.imageList1.Images.SetKeyName(12, "redo");
            this.imageList1.Images.SetKeyName(13, "");
            this.imageList1.Images.SetKeyName(14, "exclamation");
            this.imageList1.Images.SetKeyName(15, "");
            this.imageList1.Images.SetKeyName(16, "");
            this.imageList1.Images.SetKeyName(17, "");
            this.imageList1.Images.SetKeyName(18, "");
            this.imageList1.Images.SetKeyName(19, "deviceConfigurator");
            this.imageList1.Images.SetKeyName(20, "properties");
            this.imageList1.Images.SetKeyName(21, "messages");
            this.imageList1.Images.SetKeyName(22, "ButtonMinus.bmp");
            this.imageList1.Images.SetKeyName(23, "ButtonPlus.bmp");
            this.imageList1.Images.SetKeyName(24, "projectManager");
            this.imageList1.Images.SetKeyName(25, "Icon1.ico");
            this.imageList1.Images.SetKeyName(26, "Icon2.ico");
            this.imageList1.Images.SetKeyName(27, "Icon3.ico");
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.idDeviceConfigurator,
            this.idCrossReferenceList,
            this.idAddToWatchWindow,
            this.toolStripSeparator7,
            this.idTransferRate,
            this.idTransferDisabled,
            this.toolStripSeparator4,
            this.idCut,
            this.idCopy,
            this.idPaste,
            this.idDelete,
            this.toolStripSeparator3,
            this.idNewDataTransferArray,
            this.idEditDataTransferArray,
            this.toolStripSeparator1,
            this.idExpandAll,
            this.idShowRIOs,
            this.idShowModules,
            this.toolStripSeparator2,
            this.idColumns,
            this.toolStripSeparator6,
            this.idSymbolTagNames,
            this.idRIOProperties});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(253, 436);
            this.contextMenuStrip1.Opened += new System.EventHandler(this.OnContextMenuOpened);
            // 
            // idDeviceConfigurator
            // 
            this.idDeviceConfigurator.Name = "idDeviceConfigurator";
            this.idDeviceConfigurator.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.D)));
            this.idDeviceConfigurator.Size = new System.Drawing.Size(252, 22);
            this.idDeviceConfigurator.Text = "&Device Configurator";
            this.idDeviceConfigurator.Click += new System.EventHandler(this.OnDeviceConfigurator);
            // 
            // idCrossReferenceList
            // 
            this.idCrossReferenceList.Name = "idCrossReferenceList";
            this.idCrossReferenceList.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.L)));
            this.idCrossReferenceList.Size = new System.Drawing.Size(252, 22);
            this.idCrossReferenceList.Text = "Cross-Reference &List";
            this.idCrossReferenceList.Click += new System.EventHandler(this.OnCrossReferenceList);
            // 
            // idAddToWatchWindow
            // 
            this.idAddToWatchWindow.Name = "idAddToWatchWindow";
            this.idAddToWatchWindow.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.W)));
            this.idAddToWatchWindow.Size = new System.Drawing.Size(252, 22);
            this.idAddToWatchWindow.Text = "Add To Watch Window";
            this.idAddToWatchWindow.Click += new System.EventHandler(this.OnAddToWatchWindow);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(249, 6);
            // 
            // idTransferRate
            // 
            this.idTransferRate.Name = "idTransferRate";
            this.idTransferRate.Size = new System.Drawing.Size(252, 22);
            this.idTransferRate.Text = "&Transfer Rate...";
            this.idTransferRate.Click += new System.EventHandler(this.OnTransferRate);
            // 
            // idTransferDisabled
            // 
            this.idTransferDisabled.Name = "idTransferDisabled";
            this.idTransferDisabled.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.B)));
            this.idTransferDisabled.Size = new System.Drawing.Size(252, 22);
            this.idTransferDisabled.Text = "Disa&ble Transfer";
            this.idTransferDisabled.Click += new System.EventHandler(this.OnTransferDisabled);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(249, 6);
            // 
            // idCut
            // 
            this.idCut.Name = "idCut";
            this.idCut.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.X)));
            this.idCut.Size = new System.Drawing.Size(252, 22);
            this.idCut.Text = "Cu&t";
            this.idCut.Click += new System.EventHandler(this.OnCut);
            // 
            // idCopy
            // 
            this.idCopy.Name = "idCopy";
            this.idCopy.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
            this.idCopy.Size = new System.Drawing.Size(252, 22);
            this.idCopy.Text = "&Copy";
            this.idCopy.Click += new System.EventHandler(this.OnCopy);
            // 
            // idPaste
            // 
            this.idPaste.Name = "idPaste";
            this.idPaste.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
            this.idPaste.Size = new System.Drawing.Size(252, 22);
            this.idPaste.Text = "&Paste";
            this.idPaste.Click += new System.EventHandler(this.OnPaste);
            // 
            // idDelete
            // 
            this.idDelete.Name = "idDelete";
            this.idDelete.ShortcutKeyDisplayString = "Del";
            this.idDelete.Size = new System.Drawing.Size(252, 22);
            this.idDelete.Text = "D&elete";
            this.idDelete.Click += new System.EventHandler(this.OnDelete);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(249, 6);
            // 
            // idNewDataTransferArray
            // 
            this.idNewDataTransferArray.Name = "idNewDataTransferArray";
            this.idNewDataTransferArray.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.T)));
            this.idNewDataTransferArray.Size = new System.Drawing.Size(252, 22);
            this.idNewDataTransferArray.Text = "New Data Transfer Array...";
            this.idNewDataTransferArray.Click += new System.EventHandler(this.OnNewDataTransferArray);
            // 
            // idEditDataTransferArray
            // 
            this.idEditDataTransferArray.Name = "idEditDataTransferArray";
            this.idEditDataTransferArray.Size = new System.Drawing.Size(252, 22);
            this.idEditDataTransferArray.Text = "Edit Data Transfer Array...";
            this.idEditDataTransferArray.Click += new System.EventHandler(this.OnEditDataTransferArray);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(249, 6);
            // 
            // idExpandAll
            // 
            this.idExpandAll.Name = "idExpandAll";
            this.idExpandAll.ShortcutKeyDisplayString = "Ctrl +";
            this.idExpandAll.Size = new System.Drawing.Size(252, 22);
            this.idExpandAll.Text = "E&xpand All";
            this.idExpandAll.Click += new System.EventHandler(this.OnExpandAll);
            // 
            // idShowRIOs
            // 
            this.idShowRIOs.Name = "idShowRIOs";
            this.idShowRIOs.ShortcutKeyDisplayString = "Ctrl -";
            this.idShowRIOs.Size = new System.Drawing.Size(252, 22);
            this.idShowRIOs.Text = "S&how RIOs";
            this.idShowRIOs.Click += new System.EventHandler(this.OnCollapseAll);
            // 
            // idShowModules
            // 
            this.idShowModules.Name = "idShowModules";
            this.idShowModules.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.M)));
            this.idShowModules.Size = new System.Drawing.Size(252, 22);
            this.idShowModules.Text = "Show &Modules";
            this.idShowModules.Click += new System.EventHandler(this.OnShowModules);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(249, 6);
            // 
            // idColumns
            // 
            this.idColumns.Name = "idColumns";
            this.idColumns.Size = new System.Drawing.Size(252, 22);
            this.idColumns.Text = "Sho&w/Hide Columns...";
            this.idColumns.Click += new System.EventHandler(this.OnColumns);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(249, 6);
            // 
            // idSymbolTagNames
            // 
            this.idSymbolTagNames.Name = "idSymbolTagNames";
            this.idSymbolTagNames.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.E)));
            this.idSymbolTagNames.Size = new System.Drawing.Size(252, 22);
            this.idSymbolTagNames.Text = "Symbol Tag Names...";
            this.idSymbolTagNames.Click += new System.EventHandler(this.OnSymbolTagNames);
            // 
            // idRIOProperties
            // 
            this.idRIOProperties.Name = "idRIOProperties";
            this.idRIOProperties.ShortcutKeys = ((System.Windows.Forms.Keys)((((System.Windows.Forms.Keys.LButton | System.Windows.Forms.Keys.MButton) 
            | System.Windows.Forms.Keys.Back) 
            | System.Windows.Forms.Keys.Alt)));
            this.idRIOProperties.Size = new System.Drawing.Size(252, 22);
            this.idRIOProperties.Text = "&RIO Properties...";
            this.idRIOProperties.Click += new System.EventHandler(this.OnStationProperties);
            // 
            // imageList2
            // 
            this.imageList2.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList2.ImageStream")));
            this.imageList2.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList2.Images.SetKeyName(0, "Icon1.ico");
            this.imageList2.Images.SetKeyName(1, "Icon2.ico");
            this.imageList2.Images.SetKeyName(2, "Icon3.ico");
            // 
            // treeListView1
            // 
            this.treeListView1.AllowDrop = true;
            this.treeListView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeListView1.DropHighlightBackBrush = System.Drawing.Color.PowderBlue;
            this.treeListView1.DropHighlightCell = null;
            this.treeListView1.FocusRectangleColor = System.Drawing.Color.Black;
            this.treeListView1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.treeListView1.FullRowSelect = true;
            this.treeListView1.GridColor = System.Drawing.Color.Silver;
            this.treeListView1.ListMode = false;
            this.treeListView1.Location = new System.Drawing.Point(0, 0);
            this.treeListView1.Name = "treeListView1";
            this.treeListView1.NoButtonColumn = false;
            this.treeListView1.OwnerDraw = true;
            this.treeListView1.SelectableButtonColumn = true;
            this.treeListView1.SelectAllEnabled = false;
            this.treeListView1.SelectedCellFocusedBackColor = System.Drawing.Color.White;
            this.treeListView1.SelectedCellNotFocusedBackColor = System.Drawing.Color.LightBlue;
            this.treeListView1.SelectedEditableCellBackColor = System.Drawing.Color.White;
            this.treeListView1.SelectionBackColor = System.Drawing.Color.DodgerBlue;
            this.treeListView1.SelectionForeColor = System.Drawing.Color.White;
            this.treeListView1.ShowItemToolTips = true;
            this.treeListView1.Size = new System.Drawing.Size(150, 150);
            this.treeListView1.TabExits = false;
            this.treeListView1.TabIndex = 1;
            this.treeListView1.TextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.treeListView1.TreeColor = System.Drawing.Color.Black;
            this.treeListView1.UseCompatibleStateImageBehavior = false;
            this.treeListView1.View = System.Windows.Forms.View.Details;
            this.treeListView1.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnDragDrop);
            this.treeListView1.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.OnItemSelectionChanged);
            this.treeListView1.DragEnter += new System.Windows.Forms.DragEventHandler(this.OnDragEnter);
            this.treeListView1.DragLeave += new System.EventHandler(this.OnDragLeave);
            this.treeListView1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.treeListView1.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.OnItemDrag);
            this.treeListView1.DragOver += new System.Windows.Forms.DragEventHandler(this.OnDragOver);
            // 
            // MediaMappingView2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.treeListView1);
            this.Name = "MediaMappingView2";
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.OnHelpRequested);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		#region methods

		/// <summary>
		/// The view is instantiated by the view factory and then initialized by the main window.
		/// </summary>
		public void InitializeView()
		{
            // These delegates point at the main window, so Program.MainForm must exist before this
            // method runs.
            treeListView1.StatusBarMessageMethod = new TreeListView.StatusBarMessageDelegate(Program.MainForm.StatusBarMessage);
            treeListView1.BugHandlerMethod = new TreeListView.BugHandlerDelegate(Program.Bug);

			// Right-clicking the tree opens this menu; cell images come from the three-icon list,
			// and menu images come from the larger list.
			treeListView1.ContextMenuStrip = contextMenuStrip1;
			treeListView1.CellImageList = imageList2;

			// Cells are added to each row in this column order, with the node text as the first
			// column. The Rate column starts with zero width.
			treeListView1.Columns.Add("Manager Symbol", 200);
			treeListView1.Columns.Add("Type", 40);
			treeListView1.Columns.Add("Manager Adds", 80);
			treeListView1.Columns.Add("Manager Comment", 200);
			treeListView1.Columns.Add("Rate", 0);
			treeListView1.Columns.Add("Dir", 40);
			treeListView1.Columns.Add("RIO Symbol", 200);
			treeListView1.Columns.Add("Type", 30);
			treeListView1.Columns.Add("RIO Adds", 80);
			treeListView1.Columns.Add("RIO Comment", 200);

			// Images are looked up by the key names set in InitializeComponent; a key that is not
			// in the list gives no image.
			contextMenuStrip1.ImageList = imageList1;
			contextMenuStrip1.Items["idDeviceConfigurator"].Image = imageList1.Images["deviceConfigurator"];
			contextMenuStrip1.Items["idCut"].Image = imageList1.Images["cut"];
			contextMenuStrip1.Items["idCopy"].Image = imageList1.Images["copy"];
			contextMenuStrip1.Items["idPaste"].Image = imageList1.Images["paste"];
			contextMenuStrip1.Items["idRIOProperties"].Image = imageList1.Images["properties"];

			// The tree is filled only after the columns exist, so each row's cells line up with
			// the headers.
			DisplayView();

			// Each call adds another handler to the main window's update event.
			Program.MainForm.m_OnUpdateEventHandler +=new MainForm.UpdateEventHandler(OnUpdateEvent);
		}

		public void DisplayView()
		{
			// BeginUpdate and EndUpdate bracket the rebuild, so the tree repaints once rather than
			// for every added node.
			treeListView1.BeginUpdate();
			treeListView1.Cursor           = Cursors.WaitCursor;

			// Both the nodes and the underlying list items are cleared, so a rebuild starts from
			// an empty view.
			treeListView1.Nodes.RemoveAll();
			treeListView1.Items.Clear();

			// add master

			rootNode = treeListView1.Nodes.Add("Ether-S-IO Network");
			rootNode.BackBrush = rootBackBrush;
            // The root carries no TagData; the master node added below gets none either.
            rootNode.Tag = null;
        
			// The master branch is added before any station, so it is always the root's first
			// child.
			AddMaster(rootNode, Program.sMasterPath);

            // add RIOs
            foreach (Network.Station stn in Program.Network.Stations)
            {
                // Stations are appended in Network.Stations order, the same order that gives each
                // station its pair of diagnostic flag offsets.
                AddStationNode(this.rootNode, stn);
            }

			// This calls the Show Modules handler directly, as if the menu item had been clicked,
			// after the tree is filled.
			OnShowModules(this, EventArgs.Empty);

			treeListView1.EndUpdate();
			treeListView1.Cursor           = Cursors.Default;
		}

		/// <summary>
		/// The caption uses the master file name without folder or extension, so a path ending in
		/// Plant.cfg shows "Master: Plant".
		/// </summary>
		protected void AddMaster(TreeListView.Node rootNode, string  sMasterPath)
		{
			TreeListView.Node masterNode = rootNode.AddChildNode("Master: " + Path.GetFileNameWithoutExtension(sMasterPath));
			masterNode.BackBrush = rioBackBrush;

			AddMasterDiagnosticFlags(masterNode, Program.Network.sDiagFlagAdds, Program.Network.DiagFlagCount);
		}

		/// <summary>
		/// Builds the diagnostic flag subtree: a base row with the flag count and base address,
		/// eight master slots, two slots per station, then unused rows up to nFlags. With three
		/// stations and nFlags 20, rows 0–7 are master slots, 8–13 belong to stations and 14–19 are
		/// unused. If nFlags is smaller than 8 plus twice the station count, all master and station
		/// rows are still added and no unused rows follow.
		/// </summary>
		public void AddMasterDiagnosticFlags(TreeListView.Node masterNode, string sFlagBase, int nFlags)
		{
			// add diagnostic flags

			TreeListView.Node diagFlagsNode = masterNode.AddChildNode("Diagnostic Flags");
			diagFlagsNode.ForeBrush = Brushes.Black;
			diagFlagsNode.BackBrush = moduleBackBrush;
			// Rows that belong to no station or module carry -1 and null in their tag.
			diagFlagsNode.Tag = new MediaMappingView2.TagData(-1, null, -1, -1);
            
			TreeListView.Node baseNode = diagFlagsNode.AddChildNode(sDiagFlagBaseSymbol);
			baseNode.ForeBrush = Brushes.Blue;
			baseNode.BackBrush = baseAddsBackBrush;
			baseNode.Tag = new MediaMappingView2.TagData(-1, null, -1, -1);
            
			TreeListView.Node.Cell cell;

			// The count cell reads like "F [20]" for twenty flags.
			string sQuantity = String.Format("F [{0}]", nFlags);
			cell = baseNode.Cells.Add(sQuantity);
			cell.ForeBrush = Brushes.Black;

			// Only this address cell gets an editor, and only while the network is writable.
			cell	= baseNode.Cells.Add(sFlagBase);
			cell.ForeBrush = Brushes.Black;

			if (!Program.Network.IsReadOnly)
			{
				cell.Editor = TreeListView.Editor.TextBox;
				cell.ValidateMethod = new TreeListView.Node.Cell.ValidateDelegate(ValidateDiagFlagAddress);
				cell.BackBrush = symbolBackBrush;
			}

			// The comment cell fills the Manager Comment column; the Rate column follows.
			cell	= baseNode.Cells.Add("Base address of RIO diagnostic flags");
			cell.ForeBrush = Brushes.Green;

			// An empty cell fills the Rate column so later columns stay aligned.
			cell	= baseNode.Cells.Add(String.Empty);

			// With no base address entered, rows show symbolic addresses such as
			// "S.RIO.DiagFlagBase + 9" instead of numbers.
			string sBaseReference = sFlagBase.Length == 0 ? sDiagFlagBaseSymbol : sFlagBase;

			// default flags for master
			AddDiagFlag(diagFlagsNode, "S.RIO.GlobalDiagnostic", sBaseReference, 0, "Another RIO diagnostic flag is set");
			AddDiagFlag(diagFlagsNode, "S.RIO.TelegramLost", sBaseReference, 1, "One or more telegrams lost");
			AddDiagFlag(diagFlagsNode, "S.RIO.SendError",    sBaseReference, 2, "Transmit failed");

			// reserved
			for (int iFlag = 3; iFlag < 8; iFlag++)
			{
				AddDiagFlag(diagFlagsNode, String.Empty,         sBaseReference, iFlag, "(not used)");
			}

			int iStation;
			for (iStation = 0; iStation < Program.Network.Stations.Count; iStation++)
			{
				Network.Station stn = Program.Network.Stations[iStation];

				// The station name is turned into a symbol part, giving names such as
				// "S.RIO.<part>.DataExchange".
				string sStationSymbol = Utils.GetSymbolFromName(stn.StationName);

				// Each station owns two flags after the eight master slots: DataExchange at 8 + 2i
				// and Diagnostic at 9 + 2i, so the station at index 2 gets offsets 12 and 13.
				int iOffset = 8 + iStation * 2;
				string sSymbol = String.Format("S.RIO.{0}.DataExchange", sStationSymbol);
				AddDiagFlag(diagFlagsNode, sSymbol, sBaseReference, iOffset, stn.StationName + " data exchange Flag");

				sSymbol = String.Format("S.RIO.{0}.Diagnostic", sStationSymbol);
				AddDiagFlag(diagFlagsNode, sSymbol, sBaseReference, iOffset + 1, stn.StationName + " diagnostic flag");
			}

			// reserved
			iStation = 8 + iStation * 2;
			// When the station loop ends, iStation equals the station count, so this continues
			// from the first offset after the last station's pair.
			for (; iStation < nFlags; iStation++)
			{
				AddDiagFlag(diagFlagsNode, String.Empty, sBaseReference, iStation, "(not used)");
			}

		}

		/// <summary>
		/// Adds one read-only flag row with cells for type "F", address, comment and an empty Rate
		/// value. Reserved slots pass an empty name, so their first column is blank.
		/// </summary>
		protected TreeListView.Node AddDiagFlag(TreeListView.Node baseNode, string sName, string sFlagBase, int iOffset, string sComment)
		{
			TreeListView.Node diagFlag = baseNode.AddChildNode(sName);
			diagFlag.BackBrush = readOnlyBackBrush;
			diagFlag.ForeBrush = Brushes.Blue;

			TreeListView.Node.Cell cell = diagFlag.Cells.Add("F");
			cell.ForeBrush = Brushes.Black;

			int ix; 

			// A numeric base gives absolute addresses, so base "1000" with offset 9 shows "1009";
			// any other text is kept as a "base + offset" expression.
			if (int.TryParse(sFlagBase, out ix))
			{
				// A symbolic base such as "S.RIO.DiagFlagBase" fails this parse and takes the
				// expression branch.
				cell = diagFlag.Cells.Add( (ix + iOffset).ToString() );
			}
			else
			{
				string sAdds = String.Format("{0} + {1}", sFlagBase, iOffset);
				cell = diagFlag.Cells.Add(sAdds);
			}
            
			cell.ForeBrush = Brushes.Black;
            
			cell = diagFlag.Cells.Add(sComment);
			cell.ForeBrush = Brushes.Green;

			// An empty cell fills the Rate column so the row matches the column layout.
			cell = diagFlag.Cells.Add(String.Empty);

			// Flag rows carry the same placeholder tag as the diagnostic group and base rows.
			diagFlag.Tag = new MediaMappingView2.TagData(-1, null, -1, -1);

			return diagFlag;
		}

		/// <summary>
		/// Appends a station under the given node. A read-only, disabled station named RIO1 of type
		/// TypeA whose description starts with "Pump room" reads "RIO1, TypeA [Read-Only]
		/// [Disabled], Pump room".
		/// </summary>
		protected TreeListView.Node AddStationNode(TreeListView.Node rootNode, Network.Station stn)
		{
			// sb is a shared member, so it is cleared before each station caption is built.
			sb.Length = 0;
			sb.AppendFormat("{0}, {1}", stn.StationName, stn.DeviceType);

			if (stn.IsReadOnly)
			{
				sb.Append(" [Read-Only]");
			}
			if (!stn.IsEnabled)
			{
				sb.Append(" [Disabled]");
			}

			if (!String.IsNullOrEmpty(stn.Description))
			{
				// Only the first line of a multi-line description is shown; if that line is empty,
				// nothing is appended.
				string description = Utils.GetFirstLineOfDescription(stn.Description);
				if (!String.IsNullOrEmpty(description))
				{
					sb.AppendFormat(", {0}", description);
				}
			}

			TreeListView.Node stationNode = rootNode.AddChildNode(sb.ToString());


			if (!stn.IsEnabled)
			{
				stationNode.ForeBrush = disabledRIOBrush;
			}

			FillStationNode(stationNode, stn);
            
			return stationNode;
		}

		/// <summary>
		/// Builds the same caption as AddStationNode, but inserts at a given position among the
		/// root's children. The master node is child 0, so the station at list index 2 belongs at
		/// position 3.
		/// </summary>
		protected TreeListView.Node InsertStationNode(int index, Network.Station stn)
		{
			sb.Length = 0;
			sb.AppendFormat("{0}, {1}", stn.StationName, stn.DeviceType);

			if (stn.IsReadOnly)
			{
				sb.Append(" [Read-Only]");
			}
			if (!stn.IsEnabled)
			{
				sb.Append(" [Disabled]");
			}

			if (!String.IsNullOrEmpty(stn.Description))
			{
				string description = Utils.GetFirstLineOfDescription(stn.Description);
				if (!String.IsNullOrEmpty(description))
				{
					sb.AppendFormat(", {0}", description);
				}
			}

			// The station is inserted under the rootNode field, so DisplayView must have built the
			// tree first.
			TreeListView.Node stationNode = rootNode.ChildNodes.Insert(index, sb.ToString());

			if (!stn.IsEnabled)
			{
				stationNode.ForeBrush = disabledRIOBrush;
			}

			FillStationNode(stationNode, stn);
            
			return stationNode;
		}

		/// <summary>
		/// Tags the station row with its ID, then appends each I/O module and, for stations with a
		/// program, each data transfer, all in list order. Modules come before data transfers
		/// because of the order of the two loops.
		/// </summary>
		protected void FillStationNode(TreeListView.Node stnNode, Network.Station stn)
		{
			stnNode.Tag = new MediaMappingView2.TagData(stn.StationID, null, -1, -1);
			stnNode.BackBrush = rioBackBrush;

			// I/O modules
			for (int iModule = 0; iModule < stn.Modules.Count; iModule++)
			{
				Network.Module module = stn.Modules[iModule];
				AddModule(stnNode, stn, module, -1);
			}

			// data transfers
			if (stn.HasProgram && stn.DataTransfers != null)
			{
				// Data transfers use the same AddModule path as modules and differ only by slot
				// -1, which gives them their own colour.
				for (int iModule = 0; iModule < stn.DataTransfers.Count; iModule++)
				{
					Network.Module module = stn.DataTransfers[iModule];
					AddModule(stnNode, stn, module, -1);
				}
			}
		}

		/// <summary>
		/// Adds one module or data transfer row and its symbol rows. Marking the station as
		/// expandable lets any station that gets a module row be expanded.
		/// </summary>
		protected TreeListView.Node AddModule(TreeListView.Node stnNode, Network.Station stn, Network.Module module, int ixModule)
		{
			string sText = GetModuleText(module);

			stnNode.Expandable = true;
			TreeListView.Node moduleNode;
			// A non-negative index inserts the module at that position. -1 appends it after the
			// existing children.
			if (ixModule >= 0 && stnNode.ChildNodes != null)
			{
				moduleNode = stnNode.ChildNodes.Insert(ixModule, sText);
			}
			else
			{
				moduleNode = stnNode.AddChildNode(sText);
			}

			// A slot number of -1 gets the data transfer colour; any other slot gets the module
			// colour.
			if (module.SlotNumber == -1)
			{
				moduleNode.BackBrush = dataTransferBackBrush;
			}
			else
			{
				moduleNode.BackBrush = moduleBackBrush;
			}

			// A disabled station greys its modules but still lists their symbols.
			if (module.TransferDisabled || !stn.IsEnabled)
			{
				// disabled module
				moduleNode.ForeBrush = Brushes.Gray;
			}

			// The tag is set before the early return below, so rows with transfer disabled still
			// carry their station and module IDs.
			moduleNode.Tag = new MediaMappingView2.TagData(stn.StationID, module.ModuleID, -1, -1);

			// Modules with transfer disabled keep their row but list no symbols.
			if (module.TransferDisabled)
			{
				return moduleNode;
			}

			int ix;
			int iOffset = 0;
			int iSubOffset = 0;

			// A base symbol restarts the numbering: the symbols that follow it get sub-offsets 0,
			// 1, 2… against its index. For [base, s, s, base, s], the subs are (0,0), (0,1) and
			// (3,0). Symbols before the first base use offset 0.
			for (ix = 0; ix < module.Symbols.Count; ix++)
			{
				Network.Symbol symbol = module.Symbols[ix];

				if (symbol.IsBaseSymbol)
				{
					iOffset = ix;
					iSubOffset = 0;
					AddBaseSymbol(moduleNode, stn, module, iOffset);
				}
				else
				{
					AddSymbol(moduleNode, stn, module, iOffset, iSubOffset);
					iSubOffset++;
				}
			}

			// Base and plain symbol rows sit directly under the module row, in the module's symbol
			// order.
			return moduleNode;
		}

		#endregion
	}
}
