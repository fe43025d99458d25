/*
 * Edits a list of time/value entries in a three-column list view and converts the list to and from
 * the inherited sProperty text. On load, ScanPropertyString parses sProperty with
 * ParseToTimeValues and appends one row per entry. Add and Edit open a frmBACnetTimeValue dialog
 * for a single entry and split its result with ScanTimeString into the row's columns, and OK
 * rebuilds sProperty from the visible columns. Each row's Tag keeps the entry text used to seed
 * the edit dialog. A ListViewCopyPasteManager on the list raises CopyPaste events, which this form
 * answers by serializing, parsing, checking or removing rows.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;

using DrataVan.Strings;

namespace DrataVan
{
	/// <summary>
	/// WindowsForm surface to enter a BACnetTimeValueList
	/// </summary>
	public class frmBACnetTimeValueList : DatatypeBaseForm
	{
		#region Window-Layout
		private System.Windows.Forms.Button bu_Cancel;
        private System.Windows.Forms.Button bu_OK;
        private System.Windows.Forms.Panel pa_Seperator_001;
		private System.Windows.Forms.Button bu_Edit;
        private System.Windows.Forms.ImageList il_ButtonPics;
        private System.Windows.Forms.Button bu_Add;
        private System.Windows.Forms.Button bu_Del;
		/// <summary>
		/// Owns il_ButtonPics, which is created with this container, so disposing it releases the
		/// button images.
		/// </summary>
		private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ListView lv_Day;
        private System.Windows.Forms.ColumnHeader ch_Time;
        private System.Windows.Forms.ColumnHeader ch_Type;
        private System.Windows.Forms.ColumnHeader ch_Value;
        /// <summary>
        /// Created in the constructor for lv_Day; its events are handled by _copyPaster_CopyPaste.
        /// </summary>
        private ListViewCopyPasteManager _copyPaster;

		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmBACnetTimeValueList));
            this.lv_Day = new System.Windows.Forms.ListView();
            this.ch_Time = new System.Windows.Forms.ColumnHeader();
            this.ch_Type = new System.Windows.Forms.ColumnHeader();
            this.ch_Value = new System.Windows.Forms.ColumnHeader();
            this.bu_Cancel = new System.Windows.Forms.Button();
            this.bu_OK = new System.Windows.Forms.Button();
            this.pa_Seperator_001 = new System.Windows.Forms.Panel();
            this.bu_Edit = new System.Windows.Forms.Button();
            this.il_ButtonPics = new System.Windows.Forms.ImageList(this.components);
            this.bu_Add = new System.Windows.Forms.Button();
            this.bu_Del = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lv_Day
            // 
            this.lv_Day.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ch_Time,
            this.ch_Type,
            this.ch_Value});
            this.lv_Day.FullRowSelect = true;
            this.lv_Day.GridLines = true;
            this.lv_Day.LabelWrap = false;
            this.lv_Day.Location = new System.Drawing.Point(8, 8);
            this.lv_Day.Name = "lv_Day";
            this.lv_Day.Size = new System.Drawing.Size(320, 176);
            this.lv_Day.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.lv_Day.TabIndex = 0;
            this.lv_Day.View = System.Windows.Forms.View.Details;
            this.lv_Day.DoubleClick += new System.EventHandler(this.lv_Day_DoubleClick);
            // 
            // ch_Time
            // 
            this.ch_Time.Text = "Time";
            this.ch_Time.Width = 143;
            // 
            // ch_Type
            // 
            this.ch_Type.Text = "Type";
            this.ch_Type.Width = 79;
            // 
            // ch_Value
            // 
            this.ch_Value.Text = "Value";
            this.ch_Value.Width = 87;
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
            // frmBACnetTimeValueList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bu_Cancel;
            this.ClientSize = new System.Drawing.Size(338, 278);
            this.Controls.Add(this.bu_Add);
            this.Controls.Add(this.bu_Del);
            this.Controls.Add(this.bu_Cancel);
            this.Controls.Add(this.bu_OK);
            this.Controls.Add(this.pa_Seperator_001);
            this.Controls.Add(this.lv_Day);
            this.Controls.Add(this.bu_Edit);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmBACnetTimeValueList";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "BACnetTimeValueList";
            this.Load += new System.EventHandler(this.frmBACnetDailySchedule_Load);
            this.ResumeLayout(false);
        }
		#endregion

        /// <summary>
        /// Rows are appended rather than replacing existing ones, and because Sorting is Ascending
        /// the list view orders them by their time text.
        /// </summary>
        protected override bool ScanPropertyString()
        {
            // null, empty-String and "---" are valid input-data and will be set to empty
            if (sProperty == null || sProperty == "" || sProperty == "---")
            {
                sProperty = "";
                return true;
            }

            // Checked again after bracket removal because that step may leave nothing to parse.
            sProperty = DeleteUnusedBrackets(sProperty);
            if (sProperty == null || sProperty == "" || sProperty == "---")
            {
                sProperty = "";
                return true;
            }

            // silent is false here, so problems found while parsing may be shown to the user; a
            // null result adds no rows but still counts as success.
            List<string[]> vals = ParseToTimeValues(sProperty, this, false);
            if (vals != null)
                foreach (string[] s in vals)
                {
                    // The column texts come from the scanned parts, while the Tag keeps the
                    // entry's own text so Edit can hand it back to the dialog.
                    ListViewItem lvi = lv_Day.Items.Add(s[1]);
                    if (lvi != null)
                    {
                        lvi.Tag = s[0];
                        lvi.SubItems.Add(s[2]);
                        lvi.SubItems.Add(s[3]);
                    }
                }

            return true;
        }
        /// <summary>
        /// Parse the string to a time value.
        /// </summary>
        /// <param name="str">string to parse</param>
        /// <param name="form">windows form</param>
        /// <param name="silent">true to suppress exceptions/messageboxes</param>
        /// <returns>a list of arrays of the form val[0] = (original)timestring, val[1] = tab1, val[2] = tab2, val[3] = (original)valuestring</returns>
        internal static List<string[]> ParseToTimeValues(string str, DatatypeBaseForm form, bool silent)
        {
            // Returns an empty list for empty or bracket-inconsistent input, and null only when
            // stripping outer brackets stops shortening the string.
            List<string[]> vals = new List<string[]>();
            if (!string.IsNullOrEmpty(str) && form.CheckBracketConsistency(str))
            {
                string temp = str;
                bool go = true;
                // delete max 2 outer brackets
                while (form.GetNumberOfStartingOpenBrackets(temp) > 2)
                {
                    // Each pass removes one outer layer until at most two opening brackets lead
                    // the string; a pass that gains nothing would loop forever, so parsing is
                    // abandoned instead.
                    string del = form.DeleteOuterBrackets(temp);
                    if (del.Length < temp.Length)
                        temp = del;
                    else
                    {
                        go = false;
                        vals = null;
                        break;
                    }
                }
                if (go)
                {
                    string[] str0 = new string[] { "", temp };
                    string[] s;
                    do
                    {
                        // The code uses str0[0] as the next element to scan and str0[1] as the
                        // rest of the text; the loop ends once the rest is null.
                        str0 = form.ParseBrackets(str0[1]);
                        if (str0[1] != null && str0[1].IndexOf("(", 0) == -1) // if remaining string has no more brackets, we do not need to parse it again!
                        {
                            // A tail with no brackets is joined to the current element and scanned
                            // as one, and clearing str0[1] stops the loop.
                            s = form.ScanTimeString(str0[0] + str0[1], silent);
                            str0[0] = str0[0] + str0[1];
                            str0[1] = null;
                        }
                        else
                            s = form.ScanTimeString(str0[0], silent);
                        // Elements that ScanTimeString rejects are skipped, so the list can hold
                        // fewer entries than the text had.
                        if (s != null)
                        {
                            List<string> str1 = new List<string>();
                            str1.Add(str0[0]);
                            str1.Add(s[0]);
                            str1.Add(s[1]);
                            str1.Add(s[2]);
                            vals.Add(str1.ToArray());
                        }
                    }
                    while (str0[1] != null);

                }
            }
            return vals;
        }

        /// <summary>
        /// Rebuilds from the column texts through BuildTimeString, not from the Tags, in the list's
        /// sorted order; rows A and B give "A,B", and an empty list gives an empty string. A null
        /// sProperty is left untouched and false is returned.
        /// </summary>
        protected override bool BuildPropertyString()
        {
            if (sProperty == null) return false;

            sProperty = "";

            foreach (ListViewItem lvi in lv_Day.Items)
            {
                // build time value string
                sProperty = sProperty + BuildTimeString(lvi.Text, lvi.SubItems[1].Text, lvi.SubItems[2].Text) + ",";
            }
            // Delete last comma if any	
            if (sProperty != "" && sProperty[sProperty.Length-1] == ',')
                sProperty = sProperty.Remove(sProperty.Length-1,1);
            
            return true;
        }

        public frmBACnetTimeValueList()
        {
            InitializeComponent();
            ToFlatStyle(this.Controls);//to Flatstyle for Win98/ME

            // The copy-paste manager is attached to lv_Day after InitializeComponent has created
            // it.
            _copyPaster = new ListViewCopyPasteManager(lv_Day);
            _copyPaster.CopyPaste += new EventHandler<CopyPasteEventArgs>(_copyPaster_CopyPaste);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Load ignores whether scanning succeeded, and any rows added before a failure stay in the
        /// list.
        /// </summary>
        private void frmBACnetDailySchedule_Load(object sender, System.EventArgs e)
        {
            TryScanPropertyString();
        }

        /// <summary>
        /// Turns any exception from ScanPropertyString into a false result.
        /// </summary>
        private bool TryScanPropertyString()
        {
            bool ret = false;
            try
            {
                ret = ScanPropertyString();
            }
            catch
            {
            }
            return ret;
        }

        #region user events
        private void bu_OK_Click(object sender, System.EventArgs e)
        {
            // DialogResult is set to OK whatever BuildPropertyString returns.
            BuildPropertyString();
            DialogResult = DialogResult.OK;
        }

        private void bu_Add_Click(object sender, System.EventArgs e)
        {
            frmBACnetTimeValue frmTimeValue= new frmBACnetTimeValue();
            
            frmTimeValue.TypeAny=TypeAny;
            // Seeds the child dialog with a placeholder entry, and TypeAny is passed on so both
            // forms hold the same value.
            frmTimeValue.SetPropertyString("((?:?:?.?),[0] NULL)");

            if (frmTimeValue.ShowDialog(this) == DialogResult.OK)
            {
                // get window String
                
                // Checking sucessfull entering of data
                string[] TimeValues;
                ListViewItem li = null;

                // The dialog's text is stripped of unused brackets before scanning, and nothing is
                // added if ScanTimeString returns null.
                TimeValues = ScanTimeString(DeleteUnusedBrackets(frmTimeValue.GetPropertyString()));
                if (TimeValues != null)
                {
                    li = lv_Day.Items.Add(TimeValues[0]);
                    if (li != null)
                    {
                        // The Tag gets the same stripped text so Edit can reopen the entry.
                        li.Tag = DeleteUnusedBrackets(frmTimeValue.GetPropertyString());
                        li.SubItems.Add(TimeValues[1]);
                        li.SubItems.Add(TimeValues[2]);
                    }
                }
            }
        }

        private void bu_Edit_Click(object sender, System.EventArgs e)
        {
            // Only the first selected row is edited, even when several are selected.
            if (lv_Day.SelectedItems.Count == 0) return;

            frmBACnetTimeValue frmTimeValue = new frmBACnetTimeValue();
            frmTimeValue.TypeAny = TypeAny;
            frmTimeValue.SetPropertyString((string)lv_Day.SelectedItems[0].Tag);

            if (frmTimeValue.ShowDialog(this) == DialogResult.OK)
            {
                // get window String
                string[] TimeValues = ScanTimeString(frmTimeValue.GetPropertyString());
                if (TimeValues != null)
                {
                    lv_Day.SelectedItems[0].Text = TimeValues[0];
                    // Here the dialog's text is stored as returned, without DeleteUnusedBrackets.
                    lv_Day.SelectedItems[0].Tag = frmTimeValue.GetPropertyString();
                    lv_Day.SelectedItems[0].SubItems[1].Text = TimeValues[1];
                    lv_Day.SelectedItems[0].SubItems[2].Text = TimeValues[2];
                }
            }
        }

        private void bu_Del_Click(object sender, System.EventArgs e)
        {
            if (lv_Day.SelectedItems.Count == 0) return;

            string str = DtStrings.DEL_ELEMENT;
            foreach (object obj in lv_Day.SelectedItems)
            {
                ListViewItem lvi = (ListViewItem)obj;
                str = str + lvi.Text + "\n";
            }

            DialogResult w = DialogResult.Yes;
            // A confirmation listing the selected times is asked for only when bSimple is set;
            // otherwise the rows are removed at once.
            if (bSimple) w = MessageBox.Show(this, str, DtStrings.WARNING_HEAD, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
            if (w == DialogResult.Yes)
            {
                foreach (object obj in lv_Day.SelectedItems)
                {
                    ListViewItem lvi = (ListViewItem)obj;
                    lvi.Remove();
                }
            }
        }

        private void lv_Day_DoubleClick(object sender, System.EventArgs e)
        {
            // A double-click edits the first selected row.
            bu_Edit_Click(sender, e);
        }
        #endregion

        private void _copyPaster_CopyPaste(object sender, CopyPasteEventArgs e)
        {
            // Only events raised by this form's own manager are handled; canPaste reports through
            // e.ReturnValue whether e.Epics parses to at least one entry.
            if (e != null && Object.ReferenceEquals(sender, _copyPaster))
                switch (e.Event)
                {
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
                }
        }

        /// <summary>
        /// Joins the selected rows with commas in the same format BuildPropertyString uses; rows
        /// with fewer than three columns are skipped, and an empty selection gives "".
        /// </summary>
        private string GetSelectedValuesString()
        {
            string result = "";
            List<string> vals = new List<string>();

            ListViewItem lvi;
            foreach (int index in lv_Day.SelectedIndices)
            {
                lvi = lv_Day.Items[index];
                if (lvi != null && lvi.SubItems.Count > 2)
                {
                    vals.Add(BuildTimeString(lvi.Text, lvi.SubItems[1].Text, lvi.SubItems[2].Text));
                }
            }

            if (vals.Count > 0)
            {
                result = string.Join(",", vals.ToArray());
            }
            return result;
        }

        /// <summary>
        /// Invalid text adds nothing, and valid entries are appended to the existing rows.
        /// </summary>
        private void SetInsertString(string epics)
        {
            List<string[]> tvals;

            if (CheckInsertString(epics, out tvals))
            {
                if (tvals != null)
                    foreach (string[] s in tvals)
                    {
                        ListViewItem lvi = lv_Day.Items.Add(s[1]);
                        if (lvi != null)
                        {
                            lvi.Tag = s[0];
                            lvi.SubItems.Add(s[2]);
                            lvi.SubItems.Add(s[3]);
                        }
                    }
            }
        }

        private bool CheckInsertString(string epics)
        {
            List<string[]> tvals;
            return CheckInsertString(epics, out tvals);
        }

        /// <summary>
        /// vals comes from CreateTimeValues, which sets it to null when no entry parses, so the
        /// result is true only for at least one entry; null or empty text gives false.
        /// </summary>
        private bool CheckInsertString(string epics, out List<string[]> vals)
        {
            bool result = false;
            if (!string.IsNullOrEmpty(epics))
            {
                result = CreateTimeValues(epics, out vals);
                result = vals != null;
            }
            else
                vals = null;

            return result;
        }

        private bool CreateTimeValues(string epics, out List<string[]> stringList)
        {
            bool result = false;
            if (!string.IsNullOrEmpty(epics))
            {
                // Parsing runs silent so that checking text for a paste shows no messages.
                stringList = ParseToTimeValues(epics, this, true);
                result = stringList != null && stringList.Count > 0;
                // An empty list is replaced by null, which CheckInsertString treats as failure.
                if (!result) stringList = null;
            }
            else
                stringList = null;

            return result;
        }

        /// <summary>
        /// Selected rows are collected first and removed afterwards, because removing while
        /// enumerating lv_Day.Items would change the collection being iterated.
        /// </summary>
        private void RemoveSelectedValues()
        {
            List<ListViewItem> items = new List<ListViewItem>();

            ListViewItem lvi;
            foreach (object obj in lv_Day.Items)
            {
                lvi = (ListViewItem)obj;
                if (lvi.Selected)
                {
                    items.Add(lvi);
                }
            }

            foreach (ListViewItem temp in items)
            {
                lvi = temp;
                lv_Day.Items.Remove(lvi);
            }
        }
    }
}
