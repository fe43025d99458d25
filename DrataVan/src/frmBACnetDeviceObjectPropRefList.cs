/*
 * Edits a list of device object property references kept in sProperty as one bracketed sequence.
 * Load splits the string into entries and shows each as a list view row with object, property and
 * device columns. Each row's Tag stores the entry's own unsplit text. Add and Edit pass that text
 * to frmBACnetDevObjPropReference and refresh the row from what the dialog returns. OK joins the
 * Tags back into a single string, so the Tags drive the rebuild and the column text only serves
 * display.
 */
namespace DrataVan
{
	using System;
	using System.Drawing;
    using System.ComponentModel;
	using System.Windows.Forms;

	public class frmBACnetDeviceObjectPropRefList : DatatypeBaseForm
	{
        private System.Windows.Forms.Button bu_Cancel;
        private System.Windows.Forms.Button bu_OK;
        private System.Windows.Forms.Panel pa_Seperator_001;
        private System.Windows.Forms.Button bu_Edit;
        private System.Windows.Forms.Button bu_Add;
        private System.Windows.Forms.Button bu_Del;
        private System.Windows.Forms.ListView lv_List;
        private System.Windows.Forms.ColumnHeader ch_Object;
        private System.Windows.Forms.ColumnHeader ch_Property;
        private System.Windows.Forms.ImageList il_ButtonPics;
        private System.Windows.Forms.ColumnHeader ch_Device;
        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmBACnetDeviceObjectPropRefList));
            this.lv_List = new System.Windows.Forms.ListView();
            this.ch_Object = new System.Windows.Forms.ColumnHeader();
            this.ch_Property = new System.Windows.Forms.ColumnHeader();
            this.bu_Cancel = new System.Windows.Forms.Button();
            this.bu_OK = new System.Windows.Forms.Button();
            this.pa_Seperator_001 = new System.Windows.Forms.Panel();
            this.bu_Edit = new System.Windows.Forms.Button();
            this.il_ButtonPics = new System.Windows.Forms.ImageList(this.components);
            this.bu_Add = new System.Windows.Forms.Button();
            this.bu_Del = new System.Windows.Forms.Button();
            this.ch_Device = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // lv_List
            // 
            this.lv_List.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ch_Object,
            this.ch_Property,
            this.ch_Device});
            this.lv_List.FullRowSelect = true;
            this.lv_List.GridLines = true;
            this.lv_List.LabelWrap = false;
            this.lv_List.Location = new System.Drawing.Point(8, 8);
            this.lv_List.Name = "lv_List";
            this.lv_List.Size = new System.Drawing.Size(376, 176);
            this.lv_List.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.lv_List.TabIndex = 0;
            this.lv_List.View = System.Windows.Forms.View.Details;
            this.lv_List.DoubleClick += new System.EventHandler(this.lv_List_DoubleClick);
            // 
            // ch_Object
            // 
            this.ch_Object.Text = "ObjectIdentifier";
            this.ch_Object.Width = 139;
            // 
            // ch_Property
            // 
            this.ch_Property.Text = "Property";
            this.ch_Property.Width = 125;
            // 
            // bu_Cancel
            // 
            this.bu_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bu_Cancel.Location = new System.Drawing.Point(312, 248);
            this.bu_Cancel.Name = "bu_Cancel";
            this.bu_Cancel.TabIndex = 35;
            this.bu_Cancel.Text = "Cancel";
            // 
            // bu_OK
            // 
            this.bu_OK.Location = new System.Drawing.Point(232, 248);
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
            this.bu_Edit.ImageList = this.il_ButtonPics;
            this.bu_Edit.Location = new System.Drawing.Point(104, 193);
            this.bu_Edit.Name = "bu_Edit";
            this.bu_Edit.Size = new System.Drawing.Size(88, 25);
            this.bu_Edit.TabIndex = 37;
            this.bu_Edit.Text = "Edit";
            this.bu_Edit.Click += new System.EventHandler(this.bu_Edit_Click);
            // 
            // il_ButtonPics
            // 
            this.il_ButtonPics.ImageSize = new System.Drawing.Size(15, 15);
            this.il_ButtonPics.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("il_ButtonPics.ImageStream")));
            this.il_ButtonPics.TransparentColor = System.Drawing.Color.Aqua;
            // 
            // bu_Add
            // 
            this.bu_Add.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.bu_Add.ImageIndex = 0;
            this.bu_Add.ImageList = this.il_ButtonPics;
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
            this.bu_Del.ImageList = this.il_ButtonPics;
            this.bu_Del.Location = new System.Drawing.Point(200, 193);
            this.bu_Del.Name = "bu_Del";
            this.bu_Del.Size = new System.Drawing.Size(88, 25);
            this.bu_Del.TabIndex = 38;
            this.bu_Del.Text = "Delete";
            this.bu_Del.Click += new System.EventHandler(this.bu_Del_Click);
            // 
            // ch_Device
            // 
            this.ch_Device.Text = "Device";
            this.ch_Device.Width = 102;
            // 
            // frmBACnetDeviceObjectPropRefList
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
            this.Name = "frmBACnetDeviceObjectPropRefList";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "List of BACnetDeviceObjectPropertyReference";
            this.Load += new System.EventHandler(this.frmBACnetDeviceObjectPropRefList_Load);
            this.ResumeLayout(false);

        }

		/// <summary>
		/// Accepts either a list of references or a single bare reference. After the outer brackets
		/// are stripped, a "(" in the second field means every field is a bracketed reference, and
		/// each becomes one row. Otherwise the whole string is one reference and gives one row.
		/// Fewer than two fields adds nothing.
		/// </summary>
		override protected bool ScanPropertyString()
		{
            if(this.sProperty == null || this.sProperty == "" || this.sProperty == "---")
            {
                this.sProperty = "";
                return true;
            }

            this.sProperty = this.DeleteUnusedBrackets(this.sProperty);
            // Unlike the first check, "---" is not tested after stripping.
            if(this.sProperty == null || this.sProperty == "")
            {
                this.sProperty = "";
                return true;
            }

            string[] sSplit = this.ScanSequence(this.sProperty);
            if(sSplit != null && sSplit.Length > 1 && sSplit[1] != null)
            {
                // Liste der BACnetDeviceObjectPropertyReferences
                if(sSplit[1].IndexOf("(") > -1)
                {
                    foreach(string one in sSplit)
                    {
                        string help = this.DeleteUnusedBrackets(one);
                        this.SplitToListItem(help);
                    }
                }
                else
                {
                    this.AddListItem(sSplit, this.sProperty);
                }
            }
            return true;
		}
		
		/// <summary>
		/// Each row's Tag is wrapped in brackets and the results are joined with commas. For
		/// example, Tags "a" and "b" give "((a),(b))", and no rows give "()", because the
		/// trailing-comma removal sees '(' and skips. Rows follow the list view's ascending sort,
		/// not insertion order.
		/// </summary>
		override protected bool BuildPropertyString()
		{
            if(this.sProperty == null) return false;

            this.sProperty = "(";
            foreach(ListViewItem item in this.lv_List.Items)
            {
                this.sProperty = this.sProperty + "(" + item.Tag + "),";
            }

            if(this.sProperty != "" && this.sProperty[this.sProperty.Length-1] == ',') this.sProperty = this.sProperty.Remove(this.sProperty.Length-1, 1);

            this.sProperty += ")";
            return true;
		}

		public frmBACnetDeviceObjectPropRefList()
		{
			this.InitializeComponent();

			this.ToFlatStyle(this.Controls);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// A parse failure is swallowed, keeping any rows added before it.
		/// </summary>
		private void frmBACnetDeviceObjectPropRefList_Load(object sender, System.EventArgs e)
		{
			try
			{
				this.ScanPropertyString();
			}
			catch
			{
			}
		}

		private void bu_OK_Click(object sender, System.EventArgs e)
		{
			this.BuildPropertyString();
			this.DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// The dialog opens empty and inherits TypeAny. On OK the returned string is stripped of
		/// outer brackets and becomes a new row; Cancel adds nothing.
		/// </summary>
		private void bu_Add_Click(object sender, System.EventArgs e)
		{
            frmBACnetDevObjPropReference dlg = new frmBACnetDevObjPropReference();
            dlg.TypeAny = this.TypeAny;
            dlg.SetPropertyString("");
            if(dlg.ShowDialog(this) == DialogResult.OK)
            {
                string help = this.DeleteUnusedBrackets(dlg.GetPropertyString());
                this.SplitToListItem(help);
            }
		}

		/// <summary>
		/// Acts on the first selected row only. The dialog is prefilled from that row's Tag, and on
		/// OK the row's text, Tag and both sub-items are rewritten in place, using the same column
		/// rules as AddListItem. A null split leaves the row unchanged.
		/// </summary>
		private void bu_Edit_Click(object sender, System.EventArgs e)
		{
            if(this.lv_List.SelectedItems.Count == 0) return;

            frmBACnetDevObjPropReference dlg = new frmBACnetDevObjPropReference();
            dlg.TypeAny = this.TypeAny;
            dlg.SetPropertyString((string)this.lv_List.SelectedItems[0].Tag);
            if(dlg.ShowDialog(this) == DialogResult.OK)
            {
                string help = this.DeleteUnusedBrackets(dlg.GetPropertyString());
                string[] Split = this.ScanSequence(help);

                if(Split != null)
                {
                    this.lv_List.SelectedItems[0].Text = Split[0];
                    this.lv_List.SelectedItems[0].Tag = help;

                    if(Split.Length > 2)
                    {
                        if(Split[2].IndexOf("(") > -1)
                        {
                            this.lv_List.SelectedItems[0].SubItems[1].Text = Split[1];
                            this.lv_List.SelectedItems[0].SubItems[2].Text = Split[2];
                        }
                        else
                        {
                            string sAdd = Split[1];
                            sAdd += "," + Split[2];
                            this.lv_List.SelectedItems[0].SubItems[1].Text = sAdd;

                            if(Split.Length > 3) this.lv_List.SelectedItems[0].SubItems[2].Text = Split[3];
                            else this.lv_List.SelectedItems[0].SubItems[2].Text = "";
                        }
                    }
                    else
                    {
                        this.lv_List.SelectedItems[0].SubItems[1].Text = Split[1];
                        this.lv_List.SelectedItems[0].SubItems[2].Text = "";
                    }
                }
            }   
		}

        /// <summary>
        /// Null input is ignored and adds no row.
        /// </summary>
        private void SplitToListItem(string toSplit)
        {
            if(toSplit == null) return;

            // Scan the ObjRef
            string[] Split = this.ScanSequence(toSplit);
            // Create the entry
            this.AddListItem(Split, toSplit);
        }

        /// <summary>
        /// The Tag keeps the whole text so rebuilding never depends on column text. Column rules:
        /// if the third field contains "(", as in ["obj","prop","(device,1)"], it goes to the
        /// device column. If it has no bracket, as in ["obj","prop","3"], it is appended to the
        /// property ("prop,3"), and the device column takes the fourth field or "". With only two
        /// fields the device column is empty.
        /// </summary>
        private void AddListItem(string[] sSplit, string tag)
        {
            if(sSplit != null && sSplit.Length > 0)
            {
                ListViewItem newItem = this.lv_List.Items.Add(sSplit[0]);
                if(newItem != null)
                {
                    newItem.Tag = tag;
                    // Ist es ein Extended Device
                    if(sSplit.Length > 2)
                    {
                        if(sSplit[2].IndexOf("(") > -1)
                        {
                            newItem.SubItems.Add(sSplit[1]);
                            newItem.SubItems.Add(sSplit[2]);
                        }
                        else
                        {
                            string sAdd = sSplit[1];
                            sAdd += "," + sSplit[2];
                            newItem.SubItems.Add(sAdd);
                            if(sSplit.Length > 3) newItem.SubItems.Add(sSplit[3]);
                            else newItem.SubItems.Add("");
                        }
                    }
                    else
                    {
                        newItem.SubItems.Add(sSplit[1]);
                        newItem.SubItems.Add("");
                    }
                }
            }
        }

		/// <summary>
		/// The warning lists each selected row's text on its own line. Confirmation is asked only
		/// when bSimple is true; otherwise the rows are removed without a prompt.
		/// </summary>
		private void bu_Del_Click(object sender, System.EventArgs e)
		{
            if(this.lv_List.SelectedItems.Count == 0) return;

            string sWarning = DrataVan.Strings.DtStrings.DEL_ELEMENT;
            foreach(object oItem in this.lv_List.SelectedItems)
            {
                ListViewItem item = (ListViewItem) oItem;
                sWarning += item.Text + '\n';
            }
            DialogResult result = DialogResult.Yes;
            if(this.bSimple)
            {
                result = MessageBox.Show(this, 
                    sWarning, 
                    DrataVan.Strings.DtStrings.WARNING_HEAD,
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Warning);
            }

            if(result == DialogResult.Yes)
            {
                foreach(object oItem in this.lv_List.SelectedItems)
                {
                    ListViewItem item = (ListViewItem) oItem;
                    item.Remove();
                }
            }
		}

		/// <summary>
		/// A double-click runs the same path as the Edit button.
		/// </summary>
		private void lv_List_DoubleClick(object sender, System.EventArgs e)
		{
			this.bu_Edit_Click(sender, e);
		}
	}
}
