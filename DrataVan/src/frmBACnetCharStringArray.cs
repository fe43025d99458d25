/*
 * Dialog that edits a list of character strings held in the inherited sProperty. On load,
 * ScanPropertyString splits the bracketed sequence into list rows. Each row shows its element
 * without surrounding quotes, while the row's Tag keeps the raw element. Add, Edit and
 * double-click use frmBACnetCharacterString to create or change one element. OK rebuilds sProperty
 * from the Tags in list order and closes with DialogResult.OK, so the raw text, not the displayed
 * text, is what gets written back.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DrataVan.Strings;

namespace DrataVan
{
	/// <summary>
	/// Summary description for frmBACnetCharStringArray.
	/// </summary>
	public class frmBACnetCharStringArray : DatatypeBaseForm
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
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		#region Initialisierung

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmBACnetCharStringArray));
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
			this.lv_List.Size = new System.Drawing.Size(320, 176);
			this.lv_List.TabIndex = 0;
			this.lv_List.View = System.Windows.Forms.View.Details;
			this.lv_List.DoubleClick += new System.EventHandler(this.lv_List_DoubleClick);
			// 
			// ch_String
			// 
			this.ch_String.Text = "Character String";
			this.ch_String.Width = 303;
			// 
			// bu_Cancel
			// 
			this.bu_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bu_Cancel.Location = new System.Drawing.Point(256, 248);
			this.bu_Cancel.Name = "bu_Cancel";
			this.bu_Cancel.TabIndex = 35;
			this.bu_Cancel.Text = "Cancel";
			// 
			// bu_OK
			// 
			this.bu_OK.Location = new System.Drawing.Point(176, 248);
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
			this.pa_Seperator_001.Size = new System.Drawing.Size(320, 4);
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
			// frmBACnetCharStringArray
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6, 13);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.bu_Cancel;
			this.ClientSize = new System.Drawing.Size(338, 278);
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
			this.Name = "frmBACnetCharStringArray";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Array of BACnetCharacterString";
			this.Load += new System.EventHandler(this.frmBACnetCharStringArray_Load);
			this.ResumeLayout(false);

		}
		#endregion

		#region Programmcode
		protected override bool ScanPropertyString()
		{
			// An empty, null or "---" value leaves an empty list and an empty string.
			if(sProperty==null || sProperty=="" || sProperty=="---") 
			{
				sProperty = "";
				return true;
			}

			sProperty = DeleteOuterBrackets(sProperty);
			if(sProperty==null || sProperty=="") 
			{
				sProperty = "";
				return true;
			}

			//Data ins ListView einlesen
			string[] strTyp = ScanSequence(sProperty);

			if(strTyp != null) 
			{
				foreach(string sAddress in strTyp)
				{
					// Trim removes every quote at either end, but only from the display text; the
					// Tag keeps the element as parsed.
					string sTemp = sAddress.Trim(new char[1]{'"'});
					ListViewItem lvi = lv_List.Items.Add(sTemp);
					lvi.Tag = sAddress;
				}
			}
			
			return true;
		}

		/// <summary>
		/// Joins the Tags with commas inside one pair of brackets. For example, Tags "a" and "b"
		/// with their quotes give ("a","b"), and an empty list gives "()". A null sProperty returns
		/// false and stays null.
		/// </summary>
		protected override bool BuildPropertyString()
		{
			if(sProperty == null) return false;

			//Add Start
			sProperty = "(";

			foreach(System.Windows.Forms.ListViewItem lvi in lv_List.Items)
			{
				sProperty += (string)lvi.Tag + ",";
			}

			//Remove last Comma
			if(sProperty!="" && sProperty[sProperty.Length-1]==',') sProperty = sProperty.Remove(sProperty.Length-1, 1); 

			//End
			sProperty += ")";
			return true;
		}
		#endregion

		#region **************** CTOR & DTOR ****************

		public frmBACnetCharStringArray()
		{
			InitializeComponent();
			ToFlatStyle(this.Controls);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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

		#endregion

		#region **************** Event-Handling ****************

		private void frmBACnetCharStringArray_Load(object sender, System.EventArgs e)
		{
			try 
			{
				// Errors while parsing are swallowed, which leaves whatever rows were added before
				// the failure.
				ScanPropertyString();
			} 
			catch {}
		}

		#endregion

		#region **************** bu_OK_Click ****************
		private void bu_OK_Click(object sender, System.EventArgs e)
		{
			BuildPropertyString();
			DialogResult = DialogResult.OK;
		}
		#endregion

		#region **************** bu_Add_Click ****************
		private void bu_Add_Click(object sender, System.EventArgs e)
		{
			DrataVan.frmBACnetCharacterString dlg = new DrataVan.frmBACnetCharacterString();
			// The new element starts empty, and Cancel adds nothing.
			dlg.SetPropertyString("");
			if(dlg.ShowDialog(this) == DialogResult.OK) 
			{
				//Anzeigetext
				string sTemp = dlg.GetPropertyString().Trim(new char[1]{'"'});
				ListViewItem lvi = lv_List.Items.Add(sTemp);
				//PropertyString
				if(lvi != null) 
				{
					lvi.Tag = dlg.GetPropertyString();
				}
			}
		}
		#endregion

		#region **************** bu_Edit_Click ****************
		private void bu_Edit_Click(object sender, System.EventArgs e)
		{
			// Only the first selected row is edited.
			if(lv_List.SelectedItems.Count == 0) return;

			DrataVan.frmBACnetCharacterString dlg = new DrataVan.frmBACnetCharacterString();
			dlg.SetPropertyString((string)lv_List.SelectedItems[0].Tag);	
			if(dlg.ShowDialog(this) == DialogResult.OK) 
			{
				//Anzeigetext
				string sTemp = dlg.GetPropertyString().Trim(new char[1]{'"'});
				lv_List.SelectedItems[0].Text = sTemp;
				//PropertyString
				lv_List.SelectedItems[0].Tag = dlg.GetPropertyString();
			}
		}
		#endregion

		#region **************** bu_Del_Click ****************
		private void bu_Del_Click(object sender, System.EventArgs e)
		{
			if(lv_List.SelectedItems.Count == 0) return;
			DialogResult ret = DialogResult.Yes;

			//Alle entfernen ?
			string sTemp = DtStrings.DEL_ELEMENT;
			foreach(object lvi in lv_List.SelectedItems)
			{
				System.Windows.Forms.ListViewItem tempLVI = (ListViewItem)lvi;
				// The warning text lists the display text of each selected row, one per line.
				sTemp += tempLVI.Text + "\n";
			}

			// Confirmation is asked only when bSimple is set; otherwise the selected rows are
			// removed at once.
			if (bSimple) 
			{
				ret = MessageBox.Show(this, sTemp, DtStrings.WARNING_HEAD, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
			}
			
			if (ret == DialogResult.Yes)
			{
				foreach(object lvi in lv_List.SelectedItems)
				{
					System.Windows.Forms.ListViewItem tempLVI = (ListViewItem)lvi;
					tempLVI.Remove();
				}
			}
		}
		#endregion	

		#region **************** lv_List_DoubleClick ****************
		private void lv_List_DoubleClick(object sender, System.EventArgs e)
		{
			// Double-click behaves like the Edit button, so it does nothing when no row is
			// selected.
			bu_Edit_Click(sender, e);
		}
		#endregion	
	}
}
