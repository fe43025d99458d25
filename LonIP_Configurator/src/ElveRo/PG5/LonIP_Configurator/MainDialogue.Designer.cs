namespace ElveRo.PG5.LonIP_Configurator
{
	partial class MainDialogue
	{
		/// <summary>
		/// Required method for Designer support: the source pane on the left, and in pnlRight the
		/// profile pane and the node (target) pane.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainDialogue));
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.treeIconList = new System.Windows.Forms.ImageList(this.components);
			this.LabelInputSel = new System.Windows.Forms.Label();
			this.lInput = new System.Windows.Forms.Label();
			this.OpenFrmButton = new System.Windows.Forms.Button();
			this.label10 = new System.Windows.Forms.Label();
			this.txFilter = new System.Windows.Forms.TextBox();
			this.btNext = new System.Windows.Forms.Button();
			this.treeViewInXML = new System.Windows.Forms.TreeView();
			this.FormCpyButton = new System.Windows.Forms.Button();
			this.pnlRight = new System.Windows.Forms.Panel();
			this.LabelProfileEdit = new System.Windows.Forms.Label();
			this.lProfile = new System.Windows.Forms.Label();
			this.CreateNewProfButton = new System.Windows.Forms.Button();
			this.GetProfileButton = new System.Windows.Forms.Button();
			this.StoreProfileButton = new System.Windows.Forms.Button();
			this.SwapNvDirButton = new System.Windows.Forms.Button();
			this.treeViewWork = new System.Windows.Forms.TreeView();
			this.SetTargetProfile = new System.Windows.Forms.Button();
			this.LabelMultilocator = new System.Windows.Forms.Label();
			this.NumProfileTxt = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.CreateNewNodeButton = new System.Windows.Forms.Button();
			this.GetNodeButton = new System.Windows.Forms.Button();
			this.StoreNodeButton = new System.Windows.Forms.Button();
			this.treeViewPCD = new System.Windows.Forms.TreeView();
			this.btRemove = new System.Windows.Forms.Button();
			this.LabelProgID = new System.Windows.Forms.Label();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.textBox2 = new System.Windows.Forms.TextBox();
			this.textBox3 = new System.Windows.Forms.TextBox();
			this.textBox4 = new System.Windows.Forms.TextBox();
			this.textBox5 = new System.Windows.Forms.TextBox();
			this.textBox6 = new System.Windows.Forms.TextBox();
			this.textBox7 = new System.Windows.Forms.TextBox();
			this.textBox8 = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.LabelName = new System.Windows.Forms.Label();
			this.Name_tBox = new System.Windows.Forms.TextBox();
			this.CreateTargetButton = new System.Windows.Forms.Button();
			this.cmSource = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.expandAllSource = new System.Windows.Forms.ToolStripMenuItem();
			this.collapseAllSource = new System.Windows.Forms.ToolStripMenuItem();
			this.sourceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.cmProfile = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.mnuiProperties = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuiAssignResource = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
			this.moveUpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.moveDownToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.alignIndexesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
			this.cutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.pasteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
			this.expandAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.collapseAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
			this.profileSourceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.lipSourceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.cmNode = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.propertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.cmnuDelete = new System.Windows.Forms.ToolStripMenuItem();
			this.restoreToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripSeparator();
			this.expandAllNode = new System.Windows.Forms.ToolStripMenuItem();
			this.collapseAllNode = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripSeparator();
			this.pnlRight.SuspendLayout();
			this.cmSource.SuspendLayout();
			this.cmProfile.SuspendLayout();
			this.cmNode.SuspendLayout();
			this.SuspendLayout();
			// 
			// treeIconList: the tree icons in the order of eISel
			// 
			this.treeIconList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.treeIconList.ImageSize = new System.Drawing.Size(16, 16);
			foreach (string sIcon in System.Enum.GetNames(typeof(eISel)))
				this.treeIconList.Images.Add(sIcon, (System.Drawing.Image)resources.GetObject(sIcon));
			// 
			// source pane
			// 
			this.LabelInputSel.Location = new System.Drawing.Point(8, 6);
			this.LabelInputSel.Size = new System.Drawing.Size(232, 16);
			this.LabelInputSel.Text = "Source (LonMark resource)";
			this.lInput.Location = new System.Drawing.Point(8, 22);
			this.lInput.Name = "lInput";
			this.lInput.Size = new System.Drawing.Size(232, 16);
			this.lInput.Text = "File:";
			this.OpenFrmButton.Location = new System.Drawing.Point(8, 40);
			this.OpenFrmButton.Name = "OpenFrmButton";
			this.OpenFrmButton.Size = new System.Drawing.Size(110, 23);
			this.OpenFrmButton.Text = "Load Resource...";
			this.toolTip1.SetToolTip(this.OpenFrmButton, "Load a LonMark resource file (fpt, nvt or cpt)");
			this.OpenFrmButton.Click += new System.EventHandler(this.OpenFrmButton_Click);
			this.label10.Location = new System.Drawing.Point(8, 72);
			this.label10.Size = new System.Drawing.Size(34, 16);
			this.label10.Text = "Filter";
			this.txFilter.Location = new System.Drawing.Point(44, 69);
			this.txFilter.Name = "txFilter";
			this.txFilter.Size = new System.Drawing.Size(140, 20);
			this.txFilter.TextChanged += new System.EventHandler(this.txFilter_TextChanged);
			this.btNext.Location = new System.Drawing.Point(188, 67);
			this.btNext.Name = "btNext";
			this.btNext.Size = new System.Drawing.Size(52, 23);
			this.btNext.Text = "Next";
			this.btNext.Click += new System.EventHandler(this.btNext_Click);
			this.treeViewInXML.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.treeViewInXML.ContextMenuStrip = this.cmSource;
			this.treeViewInXML.HideSelection = false;
			this.treeViewInXML.Location = new System.Drawing.Point(8, 96);
			this.treeViewInXML.Name = "treeViewInXML";
			this.treeViewInXML.Size = new System.Drawing.Size(232, 422);
			this.treeViewInXML.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeViewInXML_NodeMouseClick);
			this.FormCpyButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.FormCpyButton.Location = new System.Drawing.Point(130, 526);
			this.FormCpyButton.Name = "FormCpyButton";
			this.FormCpyButton.Size = new System.Drawing.Size(110, 23);
			this.FormCpyButton.Text = "Copy to profile >>";
			this.toolTip1.SetToolTip(this.FormCpyButton, "Copy the selected profile members into the profile");
			this.FormCpyButton.Click += new System.EventHandler(this.FormCpyButton_Click);
			// 
			// profile pane
			// 
			this.LabelProfileEdit.Location = new System.Drawing.Point(4, 6);
			this.LabelProfileEdit.Size = new System.Drawing.Size(262, 16);
			this.LabelProfileEdit.Text = "Profile";
			this.lProfile.Location = new System.Drawing.Point(4, 22);
			this.lProfile.Name = "lProfile";
			this.lProfile.Size = new System.Drawing.Size(262, 16);
			this.CreateNewProfButton.Location = new System.Drawing.Point(4, 40);
			this.CreateNewProfButton.Name = "CreateNewProfButton";
			this.CreateNewProfButton.Size = new System.Drawing.Size(50, 23);
			this.CreateNewProfButton.Text = "New";
			this.CreateNewProfButton.Click += new System.EventHandler(this.CreateNewProfButton_Click);
			this.GetProfileButton.Location = new System.Drawing.Point(56, 40);
			this.GetProfileButton.Name = "GetProfileButton";
			this.GetProfileButton.Size = new System.Drawing.Size(60, 23);
			this.GetProfileButton.Text = "Load...";
			this.GetProfileButton.Click += new System.EventHandler(this.GetProfileButton_Click);
			this.StoreProfileButton.Location = new System.Drawing.Point(118, 40);
			this.StoreProfileButton.Name = "StoreProfileButton";
			this.StoreProfileButton.Size = new System.Drawing.Size(60, 23);
			this.StoreProfileButton.Text = "Store...";
			this.StoreProfileButton.Click += new System.EventHandler(this.StoreProfileButton_Click);
			this.SwapNvDirButton.Location = new System.Drawing.Point(180, 40);
			this.SwapNvDirButton.Name = "SwapNvDirButton";
			this.SwapNvDirButton.Size = new System.Drawing.Size(86, 23);
			this.SwapNvDirButton.Text = "Swap nvi/nvo";
			this.SwapNvDirButton.Click += new System.EventHandler(this.SwapNvDirButton_Click);
			this.treeViewWork.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.treeViewWork.ContextMenuStrip = this.cmProfile;
			this.treeViewWork.HideSelection = false;
			this.treeViewWork.Location = new System.Drawing.Point(4, 70);
			this.treeViewWork.Name = "treeViewWork";
			this.treeViewWork.Size = new System.Drawing.Size(262, 449);
			this.treeViewWork.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeViewWork_NodeMouseClick);
			this.treeViewWork.KeyDown += new System.Windows.Forms.KeyEventHandler(this.treeViewWork_KeyDown);
			this.treeViewWork.DoubleClick += new System.EventHandler(this.treeViewWork_DoubleClick);
			this.LabelMultilocator.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.LabelMultilocator.Location = new System.Drawing.Point(4, 530);
			this.LabelMultilocator.Size = new System.Drawing.Size(50, 16);
			this.LabelMultilocator.Text = "Times";
			this.NumProfileTxt.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.NumProfileTxt.Location = new System.Drawing.Point(56, 527);
			this.NumProfileTxt.MaxLength = 3;
			this.NumProfileTxt.Name = "NumProfileTxt";
			this.NumProfileTxt.Size = new System.Drawing.Size(40, 20);
			this.NumProfileTxt.Text = "1";
			this.toolTip1.SetToolTip(this.NumProfileTxt, "How many times the profile is added to the node");
			this.SetTargetProfile.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.SetTargetProfile.Location = new System.Drawing.Point(156, 526);
			this.SetTargetProfile.Name = "SetTargetProfile";
			this.SetTargetProfile.Size = new System.Drawing.Size(110, 23);
			this.SetTargetProfile.Text = "Add to node >>";
			this.SetTargetProfile.Click += new System.EventHandler(this.SetTargetProfile_Click);
			// 
			// node pane
			// 
			this.label3.Location = new System.Drawing.Point(276, 6);
			this.label3.Size = new System.Drawing.Size(256, 16);
			this.label3.Text = "Node (target)";
			this.label9.Location = new System.Drawing.Point(276, 22);
			this.label9.Size = new System.Drawing.Size(256, 16);
			this.label9.Text = "Profiles of the node";
			this.CreateNewNodeButton.Location = new System.Drawing.Point(276, 40);
			this.CreateNewNodeButton.Name = "CreateNewNodeButton";
			this.CreateNewNodeButton.Size = new System.Drawing.Size(50, 23);
			this.CreateNewNodeButton.Text = "New";
			this.CreateNewNodeButton.Click += new System.EventHandler(this.CreateNewNodeButton_Click);
			this.GetNodeButton.Location = new System.Drawing.Point(328, 40);
			this.GetNodeButton.Name = "GetNodeButton";
			this.GetNodeButton.Size = new System.Drawing.Size(60, 23);
			this.GetNodeButton.Text = "Load...";
			this.GetNodeButton.Click += new System.EventHandler(this.GetNodeButton_Click);
			this.StoreNodeButton.Location = new System.Drawing.Point(390, 40);
			this.StoreNodeButton.Name = "StoreNodeButton";
			this.StoreNodeButton.Size = new System.Drawing.Size(60, 23);
			this.StoreNodeButton.Text = "Backup";
			this.StoreNodeButton.Click += new System.EventHandler(this.StoreNodeButton_Click);
			this.btRemove.Location = new System.Drawing.Point(452, 40);
			this.btRemove.Name = "btRemove";
			this.btRemove.Size = new System.Drawing.Size(80, 23);
			this.btRemove.Text = "Remove";
			this.btRemove.Click += new System.EventHandler(this.btRemove_Click);
			this.treeViewPCD.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.treeViewPCD.ContextMenuStrip = this.cmNode;
			this.treeViewPCD.HideSelection = false;
			this.treeViewPCD.Location = new System.Drawing.Point(276, 70);
			this.treeViewPCD.Name = "treeViewPCD";
			this.treeViewPCD.Size = new System.Drawing.Size(256, 391);
			this.treeViewPCD.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeViewPCD_NodeMouseClick);
			this.LabelProgID.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.LabelProgID.Location = new System.Drawing.Point(276, 468);
			this.LabelProgID.Size = new System.Drawing.Size(256, 16);
			this.LabelProgID.Text = "Program ID";
			System.Windows.Forms.TextBox[] idBoxes = { this.textBox1, this.textBox2, this.textBox3, this.textBox4, this.textBox5, this.textBox6, this.textBox7, this.textBox8 };
			System.Windows.Forms.Label[] idLabels = { this.label1, this.label2, this.label4, this.label5, this.label6, this.label7, this.label8 };
			for (int i = 0; i < idBoxes.Length; i++)
			{
				idBoxes[i].Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
				idBoxes[i].Location = new System.Drawing.Point(276 + i * 32, 486);
				idBoxes[i].MaxLength = 2;
				idBoxes[i].Name = "textBox" + (i + 1);
				idBoxes[i].Size = new System.Drawing.Size(24, 20);
				if (i < idLabels.Length)
				{
					idLabels[i].Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
					idLabels[i].Location = new System.Drawing.Point(300 + i * 32, 489);
					idLabels[i].Size = new System.Drawing.Size(8, 16);
					idLabels[i].Text = ":";
				}
			}
			this.LabelName.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.LabelName.Location = new System.Drawing.Point(276, 530);
			this.LabelName.Size = new System.Drawing.Size(40, 16);
			this.LabelName.Text = "Name";
			this.Name_tBox.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.Name_tBox.Location = new System.Drawing.Point(318, 527);
			this.Name_tBox.Name = "Name_tBox";
			this.Name_tBox.Size = new System.Drawing.Size(124, 20);
			this.CreateTargetButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.CreateTargetButton.Location = new System.Drawing.Point(452, 526);
			this.CreateTargetButton.Name = "CreateTargetButton";
			this.CreateTargetButton.Size = new System.Drawing.Size(80, 23);
			this.CreateTargetButton.Text = "Generate";
			this.toolTip1.SetToolTip(this.CreateTargetButton, "Generate the .lip file of the node");
			this.CreateTargetButton.Click += new System.EventHandler(this.CreateTargetButton_Click);
			// 
			// pnlRight
			// 
			this.pnlRight.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.pnlRight.Controls.AddRange(new System.Windows.Forms.Control[] { this.LabelProfileEdit, this.lProfile, this.CreateNewProfButton,
				this.GetProfileButton, this.StoreProfileButton, this.SwapNvDirButton, this.treeViewWork, this.LabelMultilocator, this.NumProfileTxt,
				this.SetTargetProfile, this.label3, this.label9, this.CreateNewNodeButton, this.GetNodeButton, this.StoreNodeButton, this.btRemove,
				this.treeViewPCD, this.LabelProgID, this.LabelName, this.Name_tBox, this.CreateTargetButton });
			this.pnlRight.Controls.AddRange(idBoxes);
			this.pnlRight.Controls.AddRange(idLabels);
			this.pnlRight.Location = new System.Drawing.Point(250, -1);
			this.pnlRight.Name = "pnlRight";
			this.pnlRight.Size = new System.Drawing.Size(540, 558);
			// 
			// cmSource
			// 
			this.cmSource.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.expandAllSource, this.collapseAllSource, this.sourceToolStripMenuItem });
			this.cmSource.Opening += new System.ComponentModel.CancelEventHandler(this.cmSource_Opening);
			this.expandAllSource.Text = "Expand all";
			this.expandAllSource.Click += new System.EventHandler(this.expandAllSource_Click);
			this.collapseAllSource.Text = "Collapse all";
			this.collapseAllSource.Click += new System.EventHandler(this.collapseAllSource_Click);
			this.sourceToolStripMenuItem.Text = "Source";
			this.sourceToolStripMenuItem.Click += new System.EventHandler(this.sourceToolStripMenuItem_Click);
			// 
			// cmProfile
			// 
			this.cmProfile.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.mnuiProperties, this.mnuiAssignResource, this.toolStripMenuItem1,
				this.moveUpToolStripMenuItem, this.moveDownToolStripMenuItem, this.alignIndexesToolStripMenuItem, this.toolStripMenuItem2,
				this.cutToolStripMenuItem, this.copyToolStripMenuItem, this.pasteToolStripMenuItem, this.deleteToolStripMenuItem, this.toolStripMenuItem3,
				this.expandAllToolStripMenuItem, this.collapseAllToolStripMenuItem, this.toolStripMenuItem4, this.profileSourceToolStripMenuItem, this.lipSourceToolStripMenuItem });
			this.cmProfile.Opening += new System.ComponentModel.CancelEventHandler(this.cmProfile_Opening);
			this.mnuiProperties.Text = "Properties...";
			this.mnuiProperties.Click += new System.EventHandler(this.mnuiProperties_Click);
			this.mnuiAssignResource.Text = "Assign resource";
			this.mnuiAssignResource.Click += new System.EventHandler(this.mnuiAssignResource_Click);
			this.moveUpToolStripMenuItem.Text = "Move up";
			this.moveUpToolStripMenuItem.Click += new System.EventHandler(this.moveUpToolStripMenuItem_Click);
			this.moveDownToolStripMenuItem.Text = "Move down";
			this.moveDownToolStripMenuItem.Click += new System.EventHandler(this.moveDownToolStripMenuItem_Click);
			this.alignIndexesToolStripMenuItem.Text = "Align indexes";
			this.alignIndexesToolStripMenuItem.Click += new System.EventHandler(this.alignIndexesToolStripMenuItem_Click);
			this.cutToolStripMenuItem.Text = "Cut";
			this.cutToolStripMenuItem.Click += new System.EventHandler(this.cutToolStripMenuItem_Click);
			this.copyToolStripMenuItem.Text = "Copy";
			this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
			this.pasteToolStripMenuItem.Text = "Paste";
			this.pasteToolStripMenuItem.Click += new System.EventHandler(this.pasteToolStripMenuItem_Click);
			this.deleteToolStripMenuItem.Text = "Delete";
			this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
			this.expandAllToolStripMenuItem.Text = "Expand all";
			this.expandAllToolStripMenuItem.Click += new System.EventHandler(this.expandAllToolStripMenuItem_Click);
			this.collapseAllToolStripMenuItem.Text = "Collapse all";
			this.collapseAllToolStripMenuItem.Click += new System.EventHandler(this.collapseAllToolStripMenuItem_Click);
			this.profileSourceToolStripMenuItem.Text = "Profile source";
			this.profileSourceToolStripMenuItem.Click += new System.EventHandler(this.profileSourceToolStripMenuItem_Click);
			this.lipSourceToolStripMenuItem.Text = ".lip source";
			this.lipSourceToolStripMenuItem.Click += new System.EventHandler(this.lipSourceToolStripMenuItem_Click);
			// 
			// cmNode
			// 
			this.cmNode.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.propertiesToolStripMenuItem, this.cmnuDelete, this.restoreToolStripMenuItem,
				this.toolStripMenuItem5, this.expandAllNode, this.collapseAllNode, this.toolStripMenuItem6 });
			this.cmNode.Opening += new System.ComponentModel.CancelEventHandler(this.cmNode_Opening);
			this.propertiesToolStripMenuItem.Text = "Properties...";
			this.propertiesToolStripMenuItem.Click += new System.EventHandler(this.propertiesToolStripMenuItem_Click);
			this.cmnuDelete.Text = "Delete";
			this.cmnuDelete.Click += new System.EventHandler(this.cmnuDelete_Click);
			this.restoreToolStripMenuItem.Text = "Restore";
			this.restoreToolStripMenuItem.Click += new System.EventHandler(this.restoreToolStripMenuItem_Click);
			this.expandAllNode.Text = "Expand all";
			this.expandAllNode.Click += new System.EventHandler(this.expandAllNode_Click);
			this.collapseAllNode.Text = "Collapse all";
			this.collapseAllNode.Click += new System.EventHandler(this.collapseAllNode_Click);
			// 
			// MainDialogue
			// 
			this.ClientSize = new System.Drawing.Size(784, 557);
			this.Controls.AddRange(new System.Windows.Forms.Control[] { this.LabelInputSel, this.lInput, this.OpenFrmButton, this.label10, this.txFilter,
				this.btNext, this.treeViewInXML, this.FormCpyButton, this.pnlRight });
			this.pnlRight.BringToFront(); // over the source controls when Hide Input moves it to the left
			this.MinimumSize = new System.Drawing.Size(800, 350);
			this.MaximumSize = new System.Drawing.Size(800, 1000);
			this.Name = "MainDialogue";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Lon Configuration Editor";
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.MainDialogue_HelpRequested);
			this.pnlRight.ResumeLayout(false);
			this.pnlRight.PerformLayout();
			this.cmSource.ResumeLayout(false);
			this.cmProfile.ResumeLayout(false);
			this.cmNode.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
