/*
 * Dialog for editing a list of unsigned values. On load the inherited sProperty text, such as
 * (1,2,3), is split by ScanSequence into list rows, and each row keeps its text in Tag. Add and
 * Edit open a frmBACnetUnsigned dialog for one element, Delete removes the selected rows, and OK
 * joins the Tags back into a bracketed list and closes with an OK result. BuildPropertyString
 * reads Tag, not the row's displayed text, so any code that changes a row must set both.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DrataVan.Strings;

namespace DrataVan
{
	/// <summary>
	/// Summary description for frmBACnetUIntArray.
	/// </summary>
	public class frmBACnetUIntArray : DrataVan.DatatypeBaseForm
	{
		private System.Windows.Forms.Button bu_Cancel;
		private System.Windows.Forms.Button bu_OK;
		private System.Windows.Forms.Panel pa_Seperator_001;
		private System.Windows.Forms.Button bu_Edit;
		private System.Windows.Forms.Button bu_Add;
		private System.Windows.Forms.Button bu_Del;
		private System.Windows.Forms.ListView lv_List;
		private System.Windows.Forms.ColumnHeader ch_String;
		private System.Windows.Forms.ImageList ilButtonPics;
		private System.ComponentModel.IContainer components;

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmBACnetUIntArray));
			this.lv_List = new System.Windows.Forms.ListView();
			this.ch_String = new System.Windows.Forms.ColumnHeader();
			this.bu_Cancel = new System.Windows.Forms.Button();
			this.bu_OK = new System.Windows.Forms.Button();
			this.pa_Seperator_001 = new System.Windows.Forms.Panel();
			this.bu_Edit = new System.Windows.Forms.Button();
			this.bu_Add = new System.Windows.Forms.Button();
			this.bu_Del = new System.Windows.Forms.Button();
			this.ilButtonPics = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// lv_List
			// 
			this.lv_List.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					  this.ch_String});
			this.lv_List.FullRowSelect = true;
			this.lv_List.GridLines = true;
			this.lv_List.LabelWrap = false;
			this.lv_List.Location = new System.Drawing.Point(8, 8);
			this.lv_List.Name = "lv_List";
			this.lv_List.Size = new System.Drawing.Size(280, 176);
			this.lv_List.TabIndex = 0;
			this.lv_List.View = System.Windows.Forms.View.Details;
			this.lv_List.DoubleClick += new System.EventHandler(this.lv_List_DoubleClick);
			// 
			// ch_String
			// 
			this.ch_String.Text = "Unsigned";
			this.ch_String.Width = 259;
			// 
			// bu_Cancel
			// 
			this.bu_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bu_Cancel.Location = new System.Drawing.Point(208, 248);
			this.bu_Cancel.Name = "bu_Cancel";
			this.bu_Cancel.TabIndex = 35;
			this.bu_Cancel.Text = "Cancel";
			// 
			// bu_OK
			// 
			this.bu_OK.Location = new System.Drawing.Point(128, 248);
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
			this.pa_Seperator_001.Size = new System.Drawing.Size(288, 4);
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
			// frmBACnetUIntArray
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.bu_Cancel;
			this.ClientSize = new System.Drawing.Size(306, 278);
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
			this.Name = "frmBACnetUIntArray";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Array of Unsigned";
			this.Load += new System.EventHandler(this.frmBACnetUIntArray_Load);
			this.ResumeLayout(false);
		}
		#endregion

		// Datatype based
		protected override bool ScanPropertyString()
		{
			if (sProperty == null || sProperty == "" || sProperty == "---")
			{
				sProperty = "";
				return true;
			}

			sProperty = DeleteUnusedBrackets(sProperty);

			if (sProperty == null || sProperty == "" || sProperty == "---")
			{
				sProperty = "";
				return true;
			}

			// Rows are appended to whatever the list already holds. After construction the list is
			// empty, so one call per load gives one row per element.
			string[] arr = ScanSequence(sProperty);
			if (arr != null)
			{
				foreach (string t in arr)
				{
					string tag = t;
					ListViewItem item = lv_List.Items.Add(tag);
					item.Tag = tag;
				}
			}
			return true;
		}
		protected override bool BuildPropertyString()
		{
			if (sProperty == null) return false;

			sProperty = "(";
			// Each Tag is followed by a comma and the last comma is then removed, so rows 1 and 2
			// give (1,2). With no rows the last character is the opening bracket, and the result
			// is ().
			foreach(ListViewItem item in lv_List.Items)
			{
				sProperty += (string)item.Tag + ",";
			}
			if (sProperty != "" && sProperty[sProperty.Length-1] == ',') sProperty = sProperty.Remove(sProperty.Length-1,1);

			sProperty +=  ")";




			return true;
		}

		public frmBACnetUIntArray()
		{
			InitializeComponent();

			//
			// All GUI elements and Datatypes
			//
			ToFlatStyle(this.Controls);
		}
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		#region private Events

		private void frmBACnetUIntArray_Load(object sender, System.EventArgs e)
		{
			try
			{
				ScanPropertyString();
			}
			catch
			{
			}
		}

		private void bu_OK_Click(object sender, System.EventArgs e)
		{
			BuildPropertyString();
			DialogResult = DialogResult.OK;
		}

		private void bu_Add_Click(object sender, System.EventArgs e)
		{
			frmBACnetUnsigned d = new frmBACnetUnsigned();

			// An empty string starts the element dialog with no value, and nothing is added unless
			// that dialog returns OK.
			d.SetPropertyString("");

			if (d.ShowDialog(this) == DialogResult.OK)
			{
				string res = d.GetPropertyString();

				ListViewItem t = lv_List.Items.Add(res);
				if (t != null)
				{
					t.Tag = res;
				}
			}
		}
		
		private void bu_Edit_Click(object sender, System.EventArgs e)
		{
			// Only the first selected row is edited.
			if (lv_List.SelectedItems.Count == 0) return;

			frmBACnetUnsigned d = new frmBACnetUnsigned();
			d.SetPropertyString((string)lv_List.SelectedItems[0].Tag);

			if (d.ShowDialog(this) == DialogResult.OK)
			{
				string res = d.GetPropertyString();
				lv_List.SelectedItems[0].Text = res;
				lv_List.SelectedItems[0].Tag = res;
			}
		}

		private void bu_Del_Click(object sender, System.EventArgs e)
		{
			if (lv_List.SelectedItems.Count == 0) return;

			string q = DtStrings.DEL_ELEMENT;
			foreach(ListViewItem t in lv_List.SelectedItems)
			{
				q += t.Text + "\n";
			}

			DialogResult r = DialogResult.Yes;
			// The confirmation, which lists each selected row's text, is shown only when bSimple
			// is true; otherwise the rows are removed without asking.
			if (bSimple)
			{
				r = MessageBox.Show(this, q , DtStrings.WARNING_HEAD, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
			}
			if (r == DialogResult.Yes)
			{
				foreach(ListViewItem t in lv_List.SelectedItems)
				{
					t.Remove();
				}
			}
		}

		private void lv_List_DoubleClick(object sender, System.EventArgs e)
		{
			// Double-clicking a row edits it the same way as the Edit button.
			bu_Edit_Click(sender,e);
		}


		#endregion
	}
}
