namespace ElveRo.PG5.SymbolManager
{
    partial class DBEditDlg
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DBEditDlg));
            this.gridDB = new Syncfusion.Windows.Forms.Grid.GridDataBoundGrid();
            this.cmnuGrid = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmnuDeleteItem = new System.Windows.Forms.ToolStripMenuItem();
            this.label2 = new System.Windows.Forms.Label();
            this.txSize = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btCancel = new System.Windows.Forms.Button();
            this.btOK = new System.Windows.Forms.Button();
            this.btCreate = new System.Windows.Forms.Button();
            this.btClearAll = new System.Windows.Forms.Button();
            this.cbDefinition = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btHelp = new System.Windows.Forms.Button();
            this.iconList = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.gridDB)).BeginInit();
            this.cmnuGrid.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // gridDB
            // 
            this.gridDB.AccessibleDescription = "Add\\edit db elements";
            this.gridDB.AccessibleName = "DB Edit Grid";
            this.gridDB.AllowDragSelectedCols = true;
            this.gridDB.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gridDB.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.gridDB.ContextMenuStrip = this.cmnuGrid;
            this.gridDB.Location = new System.Drawing.Point(19, 75);
            this.gridDB.Name = "gridDB";
            this.gridDB.OptimizeInsertRemoveCells = true;
            this.gridDB.ShowCurrentCellBorderBehavior = Syncfusion.Windows.Forms.Grid.GridShowCurrentCellBorder.BorderAndByMouse;
            this.gridDB.Size = new System.Drawing.Size(370, 139);
            this.gridDB.SmartSizeBox = false;
            this.gridDB.SortBehavior = Syncfusion.Windows.Forms.Grid.GridSortBehavior.DoubleClick;
            this.gridDB.TabIndex = 5;
            this.gridDB.Text = "gridDataBoundGrid1";
            this.gridDB.ThemesEnabled = true;
            this.gridDB.TransparentBackground = true;
            this.gridDB.UseListChangedEvent = true;
            // 
            // cmnuGrid
            // 
            this.cmnuGrid.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmnuDeleteItem});
            this.cmnuGrid.Name = "cmnuGrid";
            this.cmnuGrid.Size = new System.Drawing.Size(159, 48);
            this.cmnuGrid.Opening += new System.ComponentModel.CancelEventHandler(this.cmnuGrid_Opening);
            // 
            // cmnuDeleteItem
            // 
            this.cmnuDeleteItem.Name = "cmnuDeleteItem";
            this.cmnuDeleteItem.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.cmnuDeleteItem.Size = new System.Drawing.Size(158, 22);
            this.cmnuDeleteItem.Text = "Delete Item";
            this.cmnuDeleteItem.Click += new System.EventHandler(this.cmnuDeleteItem_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(18, 59);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(44, 13);
            this.label2.TabIndex = 10;
            this.label2.Text = "&Content";
            // 
            // txSize
            // 
            this.txSize.AccessibleDescription = "Number of DB elements";
            this.txSize.AccessibleName = "DB Size";
            this.txSize.Location = new System.Drawing.Point(19, 36);
            this.txSize.Name = "txSize";
            this.txSize.Size = new System.Drawing.Size(178, 20);
            this.txSize.TabIndex = 4;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(18, 19);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(83, 13);
            this.label1.TabIndex = 9;
            this.label1.Text = "&Size in elements";
            // 
            // btCancel
            // 
            this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancel.CausesValidation = false;
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Location = new System.Drawing.Point(345, 238);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(75, 23);
            this.btCancel.TabIndex = 1;
            this.btCancel.Text = "Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // btOK
            // 
            this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btOK.Location = new System.Drawing.Point(264, 238);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(75, 23);
            this.btOK.TabIndex = 0;
            this.btOK.Text = "OK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // btCreate
            // 
            this.btCreate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btCreate.Location = new System.Drawing.Point(93, 238);
            this.btCreate.Name = "btCreate";
            this.btCreate.Size = new System.Drawing.Size(75, 23);
            this.btCreate.TabIndex = 7;
            this.btCreate.Text = "Create";
            this.btCreate.UseVisualStyleBackColor = true;
            this.btCreate.Click += new System.EventHandler(this.btCreate_Click);
            // 
            // btClearAll
            // 
            this.btClearAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btClearAll.Location = new System.Drawing.Point(174, 238);
            this.btClearAll.Name = "btClearAll";
            this.btClearAll.Size = new System.Drawing.Size(75, 23);
            this.btClearAll.TabIndex = 8;
            this.btClearAll.Text = "Clear";
            this.btClearAll.UseVisualStyleBackColor = true;
            this.btClearAll.Click += new System.EventHandler(this.btClearAll_Click);
            // 
            // cbDefinition
            // 
            this.cbDefinition.AutoSize = true;
            this.cbDefinition.Location = new System.Drawing.Point(19, 0);
            this.cbDefinition.Name = "cbDefinition";
            this.cbDefinition.Size = new System.Drawing.Size(70, 17);
            this.cbDefinition.TabIndex = 2;
            this.cbDefinition.Text = "&Definition";
            this.cbDefinition.UseVisualStyleBackColor = true;
            this.cbDefinition.CheckStateChanged += new System.EventHandler(this.cbDefinition_CheckStateChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.cbDefinition);
            this.groupBox1.Controls.Add(this.gridDB);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.txSize);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(408, 220);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            // 
            // btHelp
            // 
            this.btHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btHelp.Location = new System.Drawing.Point(12, 238);
            this.btHelp.Name = "btHelp";
            this.btHelp.Size = new System.Drawing.Size(75, 23);
            this.btHelp.TabIndex = 6;
            this.btHelp.Text = "&Help";
            this.btHelp.UseVisualStyleBackColor = true;
            this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
            // 
            // iconList
            // 
            this.iconList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("iconList.ImageStream")));
            this.iconList.TransparentColor = System.Drawing.Color.Transparent;
            this.iconList.Images.SetKeyName(0, "");
            this.iconList.Images.SetKeyName(1, "");
            this.iconList.Images.SetKeyName(2, "");
            this.iconList.Images.SetKeyName(3, "");
            this.iconList.Images.SetKeyName(4, "");
            this.iconList.Images.SetKeyName(5, "");
            this.iconList.Images.SetKeyName(6, "");
            this.iconList.Images.SetKeyName(7, "");
            this.iconList.Images.SetKeyName(8, "");
            this.iconList.Images.SetKeyName(9, "");
            this.iconList.Images.SetKeyName(10, "");
            this.iconList.Images.SetKeyName(11, "warning.ICO");
            // 
            // DBEditDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(432, 273);
            this.Controls.Add(this.btHelp);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btCreate);
            this.Controls.Add(this.btClearAll);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btOK);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(440, 300);
            this.Name = "DBEditDlg";
            this.Text = "DBEditDlg";
            ((System.ComponentModel.ISupportInitialize)(this.gridDB)).EndInit();
            this.cmnuGrid.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private Syncfusion.Windows.Forms.Grid.GridDataBoundGrid gridDB;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txSize;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.Button btOK;
        private System.Windows.Forms.Button btCreate;
        private System.Windows.Forms.Button btClearAll;
        private System.Windows.Forms.CheckBox cbDefinition;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btHelp;
        private System.Windows.Forms.ImageList iconList;
        private System.Windows.Forms.ContextMenuStrip cmnuGrid;
        private System.Windows.Forms.ToolStripMenuItem cmnuDeleteItem;
    }
}
