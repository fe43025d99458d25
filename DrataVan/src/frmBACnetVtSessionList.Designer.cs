namespace DrataVan {
    partial class frmBACnetVtSessionList {
        private System.Windows.Forms.Button bu_Cancel;
        private System.Windows.Forms.Button bu_OK;
        private System.Windows.Forms.Panel pa_Seperator_001;
        private System.Windows.Forms.Button bu_Edit;
        private System.Windows.Forms.Button bu_Add;
        private System.Windows.Forms.Button bu_Del;
        private System.Windows.Forms.ListView lv_List;
        private System.Windows.Forms.ColumnHeader ch_LocalId;
        private System.Windows.Forms.ColumnHeader ch_RemoteId;
        private System.Windows.Forms.ImageList ilButtonPics;
        private System.Windows.Forms.ColumnHeader ch_Address;
        private System.ComponentModel.IContainer components;

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmBACnetVtSessionList));
            this.lv_List = new System.Windows.Forms.ListView();
            this.ch_LocalId = new System.Windows.Forms.ColumnHeader();
            this.ch_RemoteId = new System.Windows.Forms.ColumnHeader();
            this.bu_Cancel = new System.Windows.Forms.Button();
            this.bu_OK = new System.Windows.Forms.Button();
            this.pa_Seperator_001 = new System.Windows.Forms.Panel();
            this.bu_Edit = new System.Windows.Forms.Button();
            this.bu_Add = new System.Windows.Forms.Button();
            this.bu_Del = new System.Windows.Forms.Button();
            this.ilButtonPics = new System.Windows.Forms.ImageList(this.components);
            this.ch_Address = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // lv_List
            // 
            this.lv_List.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ch_LocalId,
            this.ch_RemoteId,
            this.ch_Address});
            this.lv_List.FullRowSelect = true;
            this.lv_List.GridLines = true;
            this.lv_List.LabelWrap = false;
            this.lv_List.Location = new System.Drawing.Point(8, 8);
            this.lv_List.Name = "lv_List";
            this.lv_List.Size = new System.Drawing.Size(376, 176);
            this.lv_List.TabIndex = 0;
            this.lv_List.View = System.Windows.Forms.View.Details;
            this.lv_List.DoubleClick += new System.EventHandler(this.lv_List_DoubleClick);
            // 
            // ch_LocalId
            // 
            this.ch_LocalId.Text = "Local VT-Session Id.";
            this.ch_LocalId.Width = 113;
            // 
            // ch_RemoteId
            // 
            this.ch_RemoteId.Text = "Remote VT-Session Id.";
            this.ch_RemoteId.Width = 122;
            // 
            // bu_Cancel
            // 
            this.bu_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bu_Cancel.Location = new System.Drawing.Point(304, 248);
            this.bu_Cancel.Name = "bu_Cancel";
            this.bu_Cancel.TabIndex = 35;
            this.bu_Cancel.Text = "Cancel";
            // 
            // bu_OK
            // 
            this.bu_OK.Location = new System.Drawing.Point(224, 248);
            this.bu_OK.Name = "bu_OK";
            this.bu_OK.TabIndex = 34;
            this.bu_OK.Text = "OK";
            this.bu_OK.Click += new System.EventHandler(this.bu_OK_Click);
            // 
            // pa_Seperator_001
            // 
            this.pa_Seperator_001.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pa_Seperator_001.Location = new System.Drawing.Point(8, 232);
            this.pa_Seperator_001.Name = "pa_Seperator_001";
            this.pa_Seperator_001.Size = new System.Drawing.Size(376, 4);
            this.pa_Seperator_001.TabIndex = 33;
            // 
            // bu_Edit
            // 
            this.bu_Edit.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.bu_Edit.ImageIndex = 1;
            this.bu_Edit.ImageList = this.ilButtonPics;
            this.bu_Edit.Location = new System.Drawing.Point(104, 193);
            this.bu_Edit.Name = "bu_Edit";
            this.bu_Edit.Size = new System.Drawing.Size(88, 25);
            this.bu_Edit.TabIndex = 37;
            this.bu_Edit.Text = "Edit";
            this.bu_Edit.Click += new System.EventHandler(this.bu_Edit_Click);
            // 
            // bu_Add
            // 
            this.bu_Add.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.bu_Add.ImageIndex = 0;
            this.bu_Add.ImageList = this.ilButtonPics;
            this.bu_Add.Location = new System.Drawing.Point(8, 193);
            this.bu_Add.Name = "bu_Add";
            this.bu_Add.Size = new System.Drawing.Size(89, 25);
            this.bu_Add.TabIndex = 36;
            this.bu_Add.Text = "Add";
            this.bu_Add.Click += new System.EventHandler(this.bu_Add_Click);
            // 
            // bu_Del
            // 
            this.bu_Del.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.bu_Del.ImageIndex = 2;
            this.bu_Del.ImageList = this.ilButtonPics;
            this.bu_Del.Location = new System.Drawing.Point(200, 193);
            this.bu_Del.Name = "bu_Del";
            this.bu_Del.Size = new System.Drawing.Size(88, 25);
            this.bu_Del.TabIndex = 38;
            this.bu_Del.Text = "Delete";
            this.bu_Del.Click += new System.EventHandler(this.bu_Del_Click);
            // 
            // ilButtonPics
            // 
            this.ilButtonPics.ImageSize = new System.Drawing.Size(15, 15);
            this.ilButtonPics.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilButtonPics.ImageStream")));
            this.ilButtonPics.TransparentColor = System.Drawing.Color.Aqua;
            // 
            // ch_Address
            // 
            this.ch_Address.Text = "Remote VT-Address";
            this.ch_Address.Width = 116;
            // 
            // frmBACnetVtSessionList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bu_Cancel;
            this.ClientSize = new System.Drawing.Size(394, 278);
            this.Controls.Add(this.bu_Add);
            this.Controls.Add(this.bu_Del);
            this.Controls.Add(this.bu_Cancel);
            this.Controls.Add(this.bu_OK);
            this.Controls.Add(this.pa_Seperator_001);
            this.Controls.Add(this.lv_List);
            this.Controls.Add(this.bu_Edit);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmBACnetVtSessionList";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "List of BACnetVTSession";
            this.Load += new System.EventHandler(this.frmBACnetVtSessionList_Load);
            this.ResumeLayout(false);

        }
    }
}
