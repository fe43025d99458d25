/*
 * Shows a 16-row priority array as a list view, with one row per priority 1 to 16 and a Value
 * column. On load every row gets "NULL", then the incoming property string is split with
 * ScanSequence and written into the rows. Double-clicking a row opens a frmBACnetPriorityValue
 * editor for that row's value. OK rebuilds the property string from the rows before closing.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace DrataVan
{
	public class frmBACnetPriorityArray : DatatypeBaseForm
	{
		private System.Windows.Forms.Button bu_Cancel;
		private System.Windows.Forms.Button bu_OK;
		private System.Windows.Forms.Panel pa_Seperator_001;
		private System.Windows.Forms.ColumnHeader ch_Priority;
		private System.Windows.Forms.ColumnHeader ch_Value;
		private System.Windows.Forms.ListView lv_Prio;

		#region private Attributes
		/// <summary>
		/// Passed as Type to each frmBACnetPriorityValue opened from a row; the constructor sets it
		/// to 0.
		/// </summary>
		private uint nType;
		#endregion

		#region public Properties
		public uint Type
		{
			get
			{ return nType; }
			set
			{ nType = value; }
		}
		#endregion

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public frmBACnetPriorityArray()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			ToFlatStyle(Controls);
			nType=0;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows-Designer generated code
		private void InitializeComponent()
		{
			System.Windows.Forms.ListViewItem lviNewLV_Prio_0 = new System.Windows.Forms.ListViewItem(new string[] {
			"1"}, -1);
			System.Windows.Forms.ListViewItem lviNewLV_Prio_1 = new System.Windows.Forms.ListViewItem(new string[] {
			"2"}, -1);
			System.Windows.Forms.ListViewItem lviNewLV_Prio_2 = new System.Windows.Forms.ListViewItem(new string[] {
			"3"}, -1);
			System.Windows.Forms.ListViewItem lviNewLV_Prio_3 = new System.Windows.Forms.ListViewItem(new string[] {
			"4"}, -1);
			System.Windows.Forms.ListViewItem lviNewLV_Prio_4 = new System.Windows.Forms.ListViewItem(new string[] {
			"5"}, -1);
			System.Windows.Forms.ListViewItem lviNewLV_Prio_5 = new System.Windows.Forms.ListViewItem(new string[] {
			"6"}, -1);
			System.Windows.Forms.ListViewItem lviNewLV_Prio_6 = new System.Windows.Forms.ListViewItem(new string[] {
			"7"}, -1);
			System.Windows.Forms.ListViewItem lviNewLV_Prio_7 = new System.Windows.Forms.ListViewItem(new string[] {
			"8"}, -1);
			System.Windows.Forms.ListViewItem lviNewLV_Prio_8 = new System.Windows.Forms.ListViewItem(new string[] {
			"9"}, -1);
			System.Windows.Forms.ListViewItem lviNewLV_Prio_9 = new System.Windows.Forms.ListViewItem(new string[] {
			"10"}, -1);
			System.Windows.Forms.ListViewItem lviNewLV_Prio_10 = new System.Windows.Forms.ListViewItem(new string[] {
			"11"}, -1);
			System.Windows.Forms.ListViewItem lviNewLV_Prio_11 = new System.Windows.Forms.ListViewItem(new string[] {
			"12"}, -1);
			System.Windows.Forms.ListViewItem lviNewLV_Prio_12 = new System.Windows.Forms.ListViewItem(new string[] {
			"13"}, -1);
			System.Windows.Forms.ListViewItem lviNewLV_Prio_13 = new System.Windows.Forms.ListViewItem(new string[] {
			"14"}, -1);
			System.Windows.Forms.ListViewItem lviNewLV_Prio_14 = new System.Windows.Forms.ListViewItem(new string[] {
			"15"}, -1);
			System.Windows.Forms.ListViewItem lviNewLV_Prio_15 = new System.Windows.Forms.ListViewItem(new string[] {
			"16"}, -1);
			bu_Cancel = new System.Windows.Forms.Button();
			bu_OK = new System.Windows.Forms.Button();
			pa_Seperator_001 = new System.Windows.Forms.Panel();
			lv_Prio = new System.Windows.Forms.ListView();
			ch_Priority = new System.Windows.Forms.ColumnHeader();
			ch_Value = new System.Windows.Forms.ColumnHeader();
			SuspendLayout();
			// 
			// bu_Cancel
			// 
			bu_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			bu_Cancel.Location = new System.Drawing.Point(416, 288);
			bu_Cancel.Name = "bu_Cancel";
			bu_Cancel.TabIndex = 32;
			bu_Cancel.Text = "Cancel";
			// 
			// bu_OK
			// 
			bu_OK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			bu_OK.Location = new System.Drawing.Point(336, 288);
			bu_OK.Name = "bu_OK";
			bu_OK.TabIndex = 31;
			bu_OK.Text = "OK";
			bu_OK.Click += new System.EventHandler(bu_OK_Click);
			// 
			// pa_Seperator_001
			// 
			pa_Seperator_001.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			pa_Seperator_001.Location = new System.Drawing.Point(8, 272);
			pa_Seperator_001.Name = "pa_Seperator_001";
			pa_Seperator_001.Size = new System.Drawing.Size(480, 4);
			pa_Seperator_001.TabIndex = 30;
			// 
			// lv_Prio
			// 
			lv_Prio.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			ch_Priority, ch_Value});
			lv_Prio.FullRowSelect = true;
			lv_Prio.GridLines = true;
			lv_Prio.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			lv_Prio.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
			lviNewLV_Prio_0, lviNewLV_Prio_1, lviNewLV_Prio_2, lviNewLV_Prio_3, lviNewLV_Prio_4, lviNewLV_Prio_5, lviNewLV_Prio_6, lviNewLV_Prio_7, lviNewLV_Prio_8, lviNewLV_Prio_9, lviNewLV_Prio_10, lviNewLV_Prio_11, lviNewLV_Prio_12, lviNewLV_Prio_13, lviNewLV_Prio_14, lviNewLV_Prio_15});
			lv_Prio.Location = new System.Drawing.Point(8, 8);
			lv_Prio.MultiSelect = false;
			lv_Prio.Name = "lv_Prio";
			lv_Prio.Size = new System.Drawing.Size(480, 248);
			lv_Prio.TabIndex = 33;
			lv_Prio.View = System.Windows.Forms.View.Details;
			lv_Prio.DoubleClick += new System.EventHandler(lv_Prio_DoubleClick);
			// 
			// ch_Priority
			// 
			ch_Priority.Text = "Priority";
			ch_Priority.Width = 78;
			// 
			// ch_Value
			// 
			ch_Value.Text = "Value";
			ch_Value.Width = 394;
			// 
			// frmBACnetPriorityArray
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			CancelButton = bu_Cancel;
			ClientSize = new System.Drawing.Size(498, 319);
			Controls.Add(lv_Prio);
			Controls.Add(bu_Cancel);
			Controls.Add(bu_OK);
			Controls.Add(pa_Seperator_001);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "frmBACnetPriorityArray";
			ShowInTaskbar = false;
			StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			Text = "BACnetPriorityArray";
			Load += new System.EventHandler(frmBACnetPriorityArray_Load);
			ResumeLayout(false);
		}
		#endregion

		#region protected Overrided Methods
		/// <summary>
		/// Null, empty or "---" input, checked both before and after bracket removal, becomes ""
		/// and is accepted, so the rows keep the "NULL" values set on load. Otherwise the sequence
		/// must have exactly 16 elements, and element i fills row i's Value column with its
		/// brackets stripped.
		/// </summary>
		protected override bool ScanPropertyString()
		{
			if ((sProperty==null)||(sProperty=="")||(sProperty=="---"))
			{
				sProperty="";
				return true;
			}
			sProperty = DeleteUnusedBrackets(sProperty);
			if ((sProperty==null)||(sProperty=="")||(sProperty=="---"))
			{
				sProperty="";
				return true;
			}

			if (lv_Prio.Items.Count<16)
			{
				MessageBox.Show(
					this,
					Strings.DtStrings.ERR_PARSE_PRIORITY_ARRAY,
					Strings.DtStrings.WARNING_HEAD,MessageBoxButtons.OK,MessageBoxIcon.Error);
				return false;
			}
			string[] sPrioValues;
			sPrioValues = ScanSequence(sProperty);
			if (sPrioValues.Length!=16)
			{
				MessageBox.Show(
					this,
					Strings.DtStrings.ERR_PARSE_PRIORITY_ARRAY,
					Strings.DtStrings.WARNING_HEAD,MessageBoxButtons.OK,MessageBoxIcon.Error);
				return false;
			}
			int i=0;
			foreach (string s in sPrioValues)
			{
				lv_Prio.Items[i].SubItems[1].Text = DeleteUnusedBrackets(s);
				i++;
			}
			return true;
		}
		/// <summary>
		/// Produces "(" plus 16 comma-separated entries plus ")". Each value that is neither empty
		/// nor "NULL" is wrapped in its own parentheses, and every other row becomes NULL. For
		/// example, 5 at priority 1 and nothing else gives "((5),NULL,...,NULL)".
		/// </summary>
		protected override bool BuildPropertyString()
		{
			if (sProperty == null) return false;
			if (lv_Prio.Items.Count<16)
			{
				MessageBox.Show(
					this,
					Strings.DtStrings.ERR_PARSE_PRIORITY_ARRAY,
					Strings.DtStrings.WARNING_HEAD,MessageBoxButtons.OK,MessageBoxIcon.Error);
				return false;
			}
			sProperty = "(";
			for (int i=0;i<16;i++)
			{
				if ((lv_Prio.Items[i].SubItems.Count==2)
					&&(lv_Prio.Items[i].SubItems[1].Text!="")
					&&(lv_Prio.Items[i].SubItems[1].Text!="NULL"))
					sProperty += "("+lv_Prio.Items[i].SubItems[1].Text+"),";
				else
					sProperty += "NULL,";
			}
			// remove last "," if any exist
			if ((sProperty!="")&&(sProperty[sProperty.Length-1]==','))
				sProperty = sProperty.Remove(sProperty.Length-1,1);
			sProperty += ")";
			return true;
		}
		#endregion

		#region privateMethods
		private void lv_Prio_DoubleClick(object sender, System.EventArgs e)
		{
			if (lv_Prio.SelectedItems.Count==0) return;
			frmBACnetPriorityValue frm = new frmBACnetPriorityValue();
			frm.Type = nType;
			if (lv_Prio.SelectedItems[0].SubItems.Count==2)
				frm.SetPropertyString(lv_Prio.SelectedItems[0].SubItems[1].Text);
			else
				frm.SetPropertyString("");
			if (frm.ShowDialog(this)==DialogResult.OK)
			{
				string sValue = frm.GetPropertyString();
				// An empty result from the editor is stored as "NULL", so BuildPropertyString
				// writes NULL for that row.
				if (sValue=="")
					sValue="NULL";
				if (lv_Prio.SelectedItems[0].SubItems.Count==2)
					lv_Prio.SelectedItems[0].SubItems[1].Text	= sValue;
				else
					lv_Prio.SelectedItems[0].SubItems.Add(sValue);
			}
		}
		#endregion

		private void frmBACnetPriorityArray_Load(object sender, System.EventArgs e)
		{
			// Adding the Value subitem first gives each row the SubItems[1] that
			// ScanPropertyString and BuildPropertyString index, so this loop must run before
			// scanning.
			foreach (ListViewItem l in lv_Prio.Items)
			{
				l.SubItems.Add("NULL");
			}
			try
			{
				ScanPropertyString();
			}
			catch (Exception ex)
			{
				MessageBox.Show(
					this,
					Strings.DtStrings.ERR_PARSE_PRIORITY_ARRAY+ex.Message,
					Strings.DtStrings.WARNING_HEAD,MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// The designer gives bu_OK a DialogResult of Cancel, so the OK result is set here, after
		/// the string is rebuilt.
		/// </summary>
		private void bu_OK_Click(object sender, System.EventArgs e)
		{
			BuildPropertyString();
			DialogResult = DialogResult.OK;
		}
	}
}
