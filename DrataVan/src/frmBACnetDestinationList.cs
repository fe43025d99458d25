/*
 * Dialog that edits a list of BACnet destinations held in the inherited sProperty string, with one
 * list view row per destination. On Load, ScanPropertyString splits sProperty with
 * ParseToDestinations and fills the rows. Add and Edit open a frmBACnetDestination for a single
 * entry. On OK, BuildPropertyString joins every row's Tag back into one parenthesised list. Each
 * row's Tag holds the bracketed text of its destination, and the seven visible columns are derived
 * from it. Copy, cut and paste reach the form through a ListViewCopyPasteManager, and pasted text
 * goes through the same parser that Load uses.
 */
namespace DrataVan
{
	using System;
	using System.Drawing;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Windows.Forms;

	/// <summary>
	///    Summary description for frmBACnetDestinationList.
	/// </summary>
public class frmBACnetDestinationList : DatatypeBaseForm
{
	#region reference to controls
	
	private Button bu_Cancel;
	private Button bu_OK;
	private Panel pa_Seperator_001;
	/// <summary>
	/// Rows show the seven fields of one destination, and each row's Tag keeps the bracketed text
	/// that BuildPropertyString writes back.
	/// </summary>
	private ListView lv_List;
	private ColumnHeader ch_daysofweek;
	private Button bu_Edit;
	private Button bu_Add;
	private Button bu_Del;
	private ImageList ilButtonPic;
	private ColumnHeader ch_fromTime;
	private ColumnHeader ch_toTime;
	private ColumnHeader ch_recipient;
	private ColumnHeader ch_procID;
	private ColumnHeader ch_iConfNotif;
	private ColumnHeader ch_trans;
	/// <summary>
	/// Watches lv_List for copy, cut and paste requests and raises CopyPaste, which
	/// _copyPaster_CopyPaste answers.
	/// </summary>
	private ListViewCopyPasteManager _copyPaster;
		
	#endregion

	/// <summary>
	///    Required designer variable.
	/// </summary>
	private System.ComponentModel.IContainer components;

	#region Initialization

	/// <summary>
	/// This method is called by the designer. The Initializecomponent Method.
	/// </summary>
	private void InitializeComponent () 
	{
		this.components = new System.ComponentModel.Container();
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmBACnetDestinationList));
		this.lv_List = new System.Windows.Forms.ListView();
		this.ch_daysofweek = new System.Windows.Forms.ColumnHeader();
		this.ch_fromTime = new System.Windows.Forms.ColumnHeader();
		this.ch_toTime = new System.Windows.Forms.ColumnHeader();
		this.ch_recipient = new System.Windows.Forms.ColumnHeader();
		this.ch_procID = new System.Windows.Forms.ColumnHeader();
		this.ch_iConfNotif = new System.Windows.Forms.ColumnHeader();
		this.ch_trans = new System.Windows.Forms.ColumnHeader();
		this.bu_Cancel = new System.Windows.Forms.Button();
		this.bu_OK = new System.Windows.Forms.Button();
		this.pa_Seperator_001 = new System.Windows.Forms.Panel();
		this.bu_Edit = new System.Windows.Forms.Button();
		this.ilButtonPic = new System.Windows.Forms.ImageList(this.components);
		this.bu_Add = new System.Windows.Forms.Button();
		this.bu_Del = new System.Windows.Forms.Button();
		this.SuspendLayout();
		// 
		// lv_List
		// 
		this.lv_List.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																								this.ch_daysofweek,
																								this.ch_fromTime,
																								this.ch_toTime,
																								this.ch_recipient,
																								this.ch_procID,
																								this.ch_iConfNotif,
																								this.ch_trans});
		this.lv_List.FullRowSelect = true;
		this.lv_List.GridLines = true;
		this.lv_List.LabelWrap = false;
		this.lv_List.Location = new System.Drawing.Point(8, 8);
		this.lv_List.Name = "lv_List";
		this.lv_List.Size = new System.Drawing.Size(656, 176);
		this.lv_List.TabIndex = 0;
		this.lv_List.UseCompatibleStateImageBehavior = false;
		this.lv_List.View = System.Windows.Forms.View.Details;
		// Double-clicking a row runs the same code as the Edit button.
		this.lv_List.DoubleClick += new System.EventHandler(this.lv_List_DoubleClick);
		// 
		// ch_daysofweek
		// 
		this.ch_daysofweek.Text = "Days of Week";
		this.ch_daysofweek.Width = 102;
		// 
		// ch_fromTime
		// 
		this.ch_fromTime.Text = "from-Time";
		this.ch_fromTime.Width = 97;
		// 
		// ch_toTime
		// 
		this.ch_toTime.Text = "to-Time";
		this.ch_toTime.Width = 87;
		// 
		// ch_recipient
		// 
		this.ch_recipient.Text = "Recipient";
		this.ch_recipient.Width = 111;
		// 
		// ch_procID
		// 
		this.ch_procID.Text = "Process ID";
		this.ch_procID.Width = 68;
		// 
		// ch_iConfNotif
		// 
		this.ch_iConfNotif.Text = "Conf. Notifications";
		this.ch_iConfNotif.Width = 106;
		// 
		// ch_trans
		// 
		this.ch_trans.Text = "Transitions";
		this.ch_trans.Width = 69;
		// 
		// bu_Cancel
		// 
		this.bu_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
		this.bu_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.bu_Cancel.Location = new System.Drawing.Point(589, 248);
		this.bu_Cancel.Name = "bu_Cancel";
		this.bu_Cancel.Size = new System.Drawing.Size(75, 23);
		this.bu_Cancel.TabIndex = 35;
		this.bu_Cancel.Text = "Cancel";
		// 
		// bu_OK
		// 
		this.bu_OK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
		// bu_OK has no DialogResult of its own, so bu_OK_Click sets it after the property string
		// is rebuilt.
		this.bu_OK.Location = new System.Drawing.Point(509, 248);
		this.bu_OK.Name = "bu_OK";
		this.bu_OK.Size = new System.Drawing.Size(75, 23);
		this.bu_OK.TabIndex = 34;
		this.bu_OK.Text = "OK";
		this.bu_OK.Click += new System.EventHandler(this.bu_OK_Click);
		// 
		// pa_Seperator_001
		// 
		this.pa_Seperator_001.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)
			| System.Windows.Forms.AnchorStyles.Left));
		this.pa_Seperator_001.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
		this.pa_Seperator_001.Location = new System.Drawing.Point(8, 232);
		this.pa_Seperator_001.Name = "pa_Seperator_001";
		this.pa_Seperator_001.Size = new System.Drawing.Size(660, 4);
		this.pa_Seperator_001.TabIndex = 33;
		// 
		// bu_Edit
		// 
		this.bu_Edit.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
		// Image indexes 0, 1 and 2 of ilButtonPic give the Add, Edit and Delete buttons their
		// pictures.
		this.bu_Edit.ImageIndex = 1;
		this.bu_Edit.ImageList = this.ilButtonPic;
		this.bu_Edit.Location = new System.Drawing.Point(104, 193);
		this.bu_Edit.Name = "bu_Edit";
		this.bu_Edit.Size = new System.Drawing.Size(88, 25);
		this.bu_Edit.TabIndex = 37;
		this.bu_Edit.Text = "Edit";
		this.bu_Edit.Click += new System.EventHandler(this.bu_Edit_Click);
		// 
		// ilButtonPic
		// 
		this.ilButtonPic.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilButtonPic.ImageStream")));
		this.ilButtonPic.TransparentColor = System.Drawing.Color.Aqua;
		this.ilButtonPic.Images.SetKeyName(0, "");
		this.ilButtonPic.Images.SetKeyName(1, "");
		this.ilButtonPic.Images.SetKeyName(2, "");
		this.ilButtonPic.Images.SetKeyName(3, "");
		this.ilButtonPic.Images.SetKeyName(4, "");
		this.ilButtonPic.Images.SetKeyName(5, "");
		this.ilButtonPic.Images.SetKeyName(6, "");
		this.ilButtonPic.Images.SetKeyName(7, "");
		this.ilButtonPic.Images.SetKeyName(8, "");
		// 
		// bu_Add
		// 
		this.bu_Add.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
		this.bu_Add.ImageIndex = 0;
		this.bu_Add.ImageList = this.ilButtonPic;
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
		this.bu_Del.ImageList = this.ilButtonPic;
		this.bu_Del.Location = new System.Drawing.Point(200, 193);
		this.bu_Del.Name = "bu_Del";
		this.bu_Del.Size = new System.Drawing.Size(88, 25);
		this.bu_Del.TabIndex = 38;
		this.bu_Del.Text = "Delete";
		this.bu_Del.Click += new System.EventHandler(this.bu_Del_Click);
		// 
		// frmBACnetDestinationList
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		// Escape closes the dialog through bu_Cancel without rebuilding sProperty.
		this.CancelButton = this.bu_Cancel;
		this.ClientSize = new System.Drawing.Size(674, 278);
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
		this.Name = "frmBACnetDestinationList";
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		this.Text = "List of BACnetDestination";
		// Load fills the list from sProperty before the form is first shown, so a caller can set
		// the property after construction and before showing the dialog.
		this.Load += new System.EventHandler(this.frmBACnetDestinationList_Load);
		this.ResumeLayout(false);

	}

	public frmBACnetDestinationList()
	{
		//
		// Required for designer support
		//
		this.InitializeComponent();

		// Runs after InitializeComponent because lv_List and the other controls exist only from
		// that point on.
		ToFlatStyle (this.Controls);
		_copyPaster = new ListViewCopyPasteManager(lv_List);
		_copyPaster.CopyPaste += new EventHandler<CopyPasteEventArgs>(_copyPaster_CopyPaste);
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

	#region Events
	private void frmBACnetDestinationList_Load(object sender, System.EventArgs e)
	{
		try 
		{
			// An exception thrown while parsing is caught, so the dialog still opens with whatever
			// rows were added before it.
			ScanPropertyString();
		} 
		catch 
		{
		}
	}

	private void bu_OK_Click(object sender, System.EventArgs e)
	{
		// Rebuilds sProperty from the current rows before closing, so the caller reads the edited
		// list.
		BuildPropertyString();
		DialogResult = DialogResult.OK;
	}

	private void bu_Add_Click(object sender, System.EventArgs e)
	{
		frmBACnetDestination frm = new frmBACnetDestination();
		// The editor starts empty, and AddToList adds a row only when the returned text splits
		// into exactly seven fields.
		frm.SetPropertyString("");
		if (frm.ShowDialog(this) == DialogResult.OK)
		{
			AddToList(frm.GetPropertyString());
		}
	}

	private void bu_Edit_Click(object sender, System.EventArgs e) {
		if (lv_List.SelectedItems.Count == 0) return;
		
		frmBACnetDestination frm = new frmBACnetDestination();
		// The editor receives the row's stored Tag, not the visible column texts.
		frm.SetPropertyString ((string) lv_List.SelectedItems[0].Tag);
		if (frm.ShowDialog(this) == DialogResult.OK) {
			string fTagPropertyString = frm.GetPropertyString();
			// The row keeps the unreduced string returned by the editor as its Tag, while the
			// columns come from the reduced copy.
			string propertyStr = DeleteUnusedBrackets(fTagPropertyString);
			if (propertyStr != null && string.Compare(propertyStr, "") != 0) {
				string [] fTag = ScanSequence(propertyStr);
				if (fTag == null || fTag.Length < 2) return;
				ListViewItem lvItem = lv_List.SelectedItems[0];
				if (lvItem != null) {
				  lvItem.Text = fTag[0];
					lvItem.Tag = fTagPropertyString;
				  lvItem.SubItems[1].Text = fTag[1];
				  lvItem.SubItems[2].Text = fTag[2];
				  lvItem.SubItems[3].Text = fTag[3];
				  lvItem.SubItems[4].Text = fTag[4];
				  lvItem.SubItems[5].Text = fTag[5];
				  lvItem.SubItems[6].Text = fTag[6];
				}
			} else {
        // If the editor returns text that reduces to nothing, the selected destination is removed
        // from the list.
        ListViewItem lvItem = lv_List.SelectedItems[0];
        if (lvItem != null) lvItem.Remove();
			}
		}
	}

	private void bu_Del_Click(object sender, System.EventArgs e)
	{
		if (lv_List.SelectedItems.Count == 0) return;

		string strList = "";
		// The confirmation text lists the first-column text of each selected row, one per line.
		strList += Strings.DtStrings.DEL_ELEMENT;
		foreach (object lvItem in lv_List.SelectedItems)
		{
			ListViewItem item = (ListViewItem)lvItem;
			strList += item.Text + "\n";
		}
		
		DialogResult result = DialogResult.Yes;
		// A Yes/No confirmation is shown only when bSimple is set; otherwise result stays Yes and
		// the rows are deleted at once.
		if (bSimple) { 
			result = MessageBox.Show(this, strList, Strings.DtStrings.WARNING_HEAD,
				MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
		}
		if (result == DialogResult.Yes) {
			foreach (object lvItem in lv_List.SelectedItems) {
				ListViewItem item = (ListViewItem)lvItem;
				item.Remove();
			}
		}
	}
	#endregion
	
	#region Functions
	
	protected override bool ScanPropertyString()
	{
		// set default-values
		if (sProperty == null || sProperty == "" || sProperty == "---")
		{
			sProperty = "";
			return true;
		}

		sProperty = DeleteOuterBrackets(sProperty);
		if (sProperty == null || sProperty == "")
		{
			sProperty = "";
			return true;
		}

		// Each returned array holds the row's Tag at index 0 and the seven column texts at indexes
		// 1 to 7.
		List<string []> destinations = ParseToDestinations(sProperty, this, false);
		foreach (string [] dest in destinations) {
			ListViewItem lvItem = lv_List.Items.Add(dest[1]);
			lvItem.SubItems.Add(dest[2]);
			lvItem.SubItems.Add(dest[3]);
			lvItem.SubItems.Add(dest[4]);
			lvItem.SubItems.Add(dest[5]);
			lvItem.SubItems.Add(dest[6]);
			lvItem.SubItems.Add(dest[7]);
			lvItem.Tag = dest[0];
		}
		return true;
	}

	/// <summary>
	/// Returns null when sProperty is empty or its brackets are inconsistent; otherwise returns a
	/// list, possibly empty. A sequence becomes an entry only when it splits into exactly seven
	/// fields, and the entry stores the reduced sequence re-wrapped in parentheses followed by
	/// those seven fields.
	/// </summary>
	internal static List<string[]> ParseToDestinations(string sProperty, DatatypeBaseForm form, bool silent) {
		List<string[]> destinations = new List<string[]>();
		if (!string.IsNullOrEmpty(sProperty) && form.CheckBracketConsistency (sProperty)) {
			// Strips outer brackets while more than three open brackets lead the string; the loop
			// ends when a strip no longer shortens the text, so it cannot spin forever.
			while (form.GetNumberOfStartingOpenBrackets (sProperty) > 3) {
				string st = form.DeleteOuterBrackets(sProperty);
				if (sProperty.Length > st.Length) {
					sProperty = st;
				} else {
					break;
				}
			}
			if (destinations != null) {
				// The first split yields one part per destination; the second split, after bracket
				// cleanup, yields that destination's fields.
				string[] fSequences = form.ScanSequence(sProperty);
				if (fSequences != null) {
					foreach (string thisSequence in fSequences) {
						string fTagPropertyString = form.DeleteUnusedBrackets(thisSequence);
						if (!string.IsNullOrEmpty(fTagPropertyString)) {
							string[] fTag = form.ScanSequence(fTagPropertyString);
							if (fTag != null && fTag.Length == 7) {
								List<string> dest = new List<string>();
								dest.Add (string.Format ("({0})", fTagPropertyString));
								dest.Add (fTag[0]);
								dest.Add (fTag[1]);
								dest.Add (fTag[2]);
								dest.Add (fTag[3]);
								dest.Add (fTag[4]);
								dest.Add (fTag[5]);
								dest.Add (fTag[6]);
								destinations.Add(dest.ToArray());
							}
						}
					}
				}
			}
		} else destinations = null;
		return destinations;
	}

	private void AddToList(string str)
	{
		// Only the reduced copy is split into columns; the original str is kept as the Tag.
		string strNew = DeleteUnusedBrackets(str);
		// is String still valid?
		if (strNew == null || string.Compare(strNew, "") == 0) return;

		// scan string and split the seperate 'Elements'
		// wich are devided by a ','.
		string [] elements = ScanSequence(strNew);
		if (elements == null || elements.Length != 7) return;

		// new listItem
		ListViewItem lvItem = lv_List.Items.Add(elements[0]);
		if (lvItem != null)
		{
			lvItem.SubItems.Add(elements[1]);
			lvItem.SubItems.Add(elements[2]);
			lvItem.SubItems.Add(elements[3]);
			lvItem.SubItems.Add(elements[4]);
			lvItem.SubItems.Add(elements[5]);
			lvItem.SubItems.Add(elements[6]);
			lvItem.Tag = str;
		}
	}
	
	/// <summary>
	/// Returns false and leaves sProperty untouched when it is null. Otherwise it wraps the
	/// comma-joined tags in parentheses: tags "(a)" and "(b)" give "((a)," then "((a),(b)," and,
	/// after the trailing comma is dropped, "((a),(b))". An empty list gives "()".
	/// </summary>
	protected override bool BuildPropertyString()
	{
		if (sProperty == null) return false;
		
		// build sProperty
		sProperty = "(";
		foreach (ListViewItem element in lv_List.Items)
		{
			sProperty += (string)element.Tag + ",";
		}
		if (sProperty != "" && sProperty[sProperty.Length-1] == ',') sProperty = sProperty.Remove(sProperty.Length-1, 1);
		sProperty += ")";

		return true;
	}

	private void lv_List_DoubleClick(object sender, System.EventArgs e) {
		bu_Edit_Click(sender, e);
	}
	#endregion

	#region Copy&Paste functions

	private void _copyPaster_CopyPaste(object sender, CopyPasteEventArgs e) {
		// Only events raised by this form's own manager are handled; the handler fills e.Epics for
		// copy, reads it for paste and sets e.ReturnValue for canPaste.
		if (e != null && object.ReferenceEquals(sender, _copyPaster)) {
			switch (e.Event) {
				case CopyPasteEvents.copy:
					e.Epics = GetSelectedValuesString();
					break;
				case CopyPasteEvents.paste:
					SetInsertString(e.Epics);
					break;
				case CopyPasteEvents.cut:
					RemoveSelectedValues();
					break;
				case CopyPasteEvents.canPaste:
					e.ReturnValue = CheckInsertString(e.Epics);
					break;
				default:
					break;
			}
		}
	}

	/// <summary>
	/// Wraps each selected row's Tag in an extra pair of parentheses and joins them with commas;
	/// returns an empty string when no selected row has a Tag.
	/// </summary>
	private string GetSelectedValuesString() {
		string epics = "";

		List<string> dests = new List<string>();
		foreach (int idx in lv_List.SelectedIndices) {
			ListViewItem item = lv_List.Items[idx];
			if (item != null && item.Tag != null) {
				dests.Add(string.Format("({0})", item.Tag));
			}
		}
		if (dests.Count > 0) {
			epics = string.Join (",", dests.ToArray());
		}

		return epics;
	}

	private void SetInsertString(string epics) {
		List<string[]> dests;
		// Rows are appended only when the text parses into at least one destination; otherwise
		// nothing changes.
		if (CheckInsertString(epics, out dests)) {
			if (dests != null) {
				foreach (string[] dest in dests) {
					ListViewItem lvItem = lv_List.Items.Add(dest[1]);
					if (lvItem != null) {
						lvItem.Tag = dest[0];
						lvItem.SubItems.Add(dest[2]);
						lvItem.SubItems.Add(dest[3]);
						lvItem.SubItems.Add(dest[4]);
						lvItem.SubItems.Add(dest[5]);
						lvItem.SubItems.Add(dest[6]);
						lvItem.SubItems.Add(dest[7]);
					}
				}
			}
		}
	}

	private bool CheckInsertString(string epics) {
		List<string[]> dests;
		return CheckInsertString(epics, out dests);
	}

	/// <summary>
	/// Parses once and hands the result back through vals so that SetInsertString does not parse
	/// again; true means at least one destination was found.
	/// </summary>
	private bool CheckInsertString(string epics, out List<string[]> vals) {
		bool ok = false;
		if (!string.IsNullOrEmpty(epics)) {
			ok = CreateDestinations(epics, out vals);
			ok = (vals != null);
		} else vals = null;
		return ok;
	}

	private bool CreateDestinations(string epics, out List<string[]> stringList) {
		bool ok = false;
		if (!string.IsNullOrEmpty(epics)) {
			// Pasted text uses the same parser as Load, so a paste is accepted only when it would
			// load correctly as a property string.
			stringList = ParseToDestinations(epics, this, true);
			ok = (stringList != null && stringList.Count > 0);
			if (!ok) stringList = null;
		} else stringList = null;
		return ok;
	}

	private void RemoveSelectedValues() {
		// Selected rows are collected first, because removing items from lv_List.Items while
		// enumerating it would change the collection during the loop.
		List<ListViewItem> itemToRemove = new List<ListViewItem>();
		foreach (ListViewItem item in lv_List.Items) {
			if (item.Selected) {
				itemToRemove.Add(item);
			}
		}
		foreach (ListViewItem item in itemToRemove) {
			lv_List.Items.Remove(item);
		}
	}
	#endregion
}
}
