/*
 * Shows a list of special events, one row each, and lets the user add, edit, delete, copy, cut and
 * paste them, each through an frmBACnetSpecialEvent dialog or clipboard text. On load,
 * ScanPropertyString splits the inherited sProperty into events with ParseToSpecialEvents and
 * fills lv_Day. OK calls BuildPropertyString to rebuild sProperty from the rows' Tag strings. Each
 * row's Tag holds that event's full property text and is the only data written back; the three
 * visible columns are parsed from it for display.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using DrataVan.Strings;

namespace DrataVan
{
    public class frmBACnetExceptionSchedule : DatatypeBaseForm
    {
        /// <summary>
        /// Created after InitializeComponent in the constructor because it binds to lv_Day, which
        /// must already exist; its CopyPaste event is routed to _copyPaster_CopyPaste.
        /// </summary>
        private ListViewCopyPasteManager _copyPaster;

        private ImageList il_ButtonPics;         // for the graphical management buttons

        private Button bu_Add;
        private Button bu_Del;
        private Button bu_Cancel;
        private Button bu_OK;
        private Panel pa_Seperator_001;
        /// <summary>
        /// Each row has the period as its text, the time definition and the priority as sub-items 1
        /// and 2, and the event's property text in Tag.
        /// </summary>
        private ListView lv_Day;
        private Button bu_Edit;
        private ColumnHeader ch_Period;
        private ColumnHeader ch_TimeValue;
        private ColumnHeader ch_Priority;
        private System.ComponentModel.IContainer components;

        public frmBACnetExceptionSchedule()
        {
            InitializeComponent();
            ToFlatStyle(this.Controls);

            _copyPaster = new ListViewCopyPasteManager(lv_Day);
            _copyPaster.CopyPaste += new EventHandler<CopyPasteEventArgs>(_copyPaster_CopyPaste);
        }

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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmBACnetExceptionSchedule));
            this.il_ButtonPics = new System.Windows.Forms.ImageList(this.components);
            this.bu_Add = new System.Windows.Forms.Button();
            this.bu_Del = new System.Windows.Forms.Button();
            this.bu_Cancel = new System.Windows.Forms.Button();
            this.bu_OK = new System.Windows.Forms.Button();
            this.pa_Seperator_001 = new System.Windows.Forms.Panel();
            this.lv_Day = new System.Windows.Forms.ListView();
            this.ch_Period = new System.Windows.Forms.ColumnHeader();
            this.ch_TimeValue = new System.Windows.Forms.ColumnHeader();
            this.ch_Priority = new System.Windows.Forms.ColumnHeader();
            this.bu_Edit = new System.Windows.Forms.Button();
            this.SuspendLayout();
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
            this.bu_Add.Location = new System.Drawing.Point(8, 280);
            this.bu_Add.Name = "bu_Add";
            this.bu_Add.Size = new System.Drawing.Size(89, 25);
            this.bu_Add.TabIndex = 43;
            this.bu_Add.Text = "Add";
            this.bu_Add.Click += new System.EventHandler(this.bu_Add_Click);
            // 
            // bu_Del
            // 
            this.bu_Del.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.bu_Del.ImageIndex = 2;
            this.bu_Del.ImageList = this.il_ButtonPics;
            this.bu_Del.Location = new System.Drawing.Point(200, 280);
            this.bu_Del.Name = "bu_Del";
            this.bu_Del.Size = new System.Drawing.Size(88, 25);
            this.bu_Del.TabIndex = 45;
            this.bu_Del.Text = "Delete";
            this.bu_Del.Click += new System.EventHandler(this.bu_Del_Click);
            // 
            // bu_Cancel
            // 
            this.bu_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bu_Cancel.Location = new System.Drawing.Point(328, 328);
            this.bu_Cancel.Name = "bu_Cancel";
            this.bu_Cancel.TabIndex = 42;
            this.bu_Cancel.Text = "Cancel";
            // 
            // bu_OK
            // 
            this.bu_OK.Location = new System.Drawing.Point(248, 328);
            this.bu_OK.Name = "bu_OK";
            this.bu_OK.TabIndex = 41;
            this.bu_OK.Text = "OK";
            this.bu_OK.Click += new System.EventHandler(this.bu_OK_Click);
            // 
            // pa_Seperator_001
            // 
            this.pa_Seperator_001.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pa_Seperator_001.Location = new System.Drawing.Point(8, 312);
            this.pa_Seperator_001.Name = "pa_Seperator_001";
            this.pa_Seperator_001.Size = new System.Drawing.Size(392, 4);
            this.pa_Seperator_001.TabIndex = 40;
            // 
            // lv_Day
            // 
            this.lv_Day.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ch_Period,
            this.ch_TimeValue,
            this.ch_Priority});
            this.lv_Day.FullRowSelect = true;
            this.lv_Day.GridLines = true;
            this.lv_Day.LabelWrap = false;
            this.lv_Day.Location = new System.Drawing.Point(8, 8);
            this.lv_Day.Name = "lv_Day";
            this.lv_Day.Size = new System.Drawing.Size(392, 264);
            this.lv_Day.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.lv_Day.TabIndex = 39;
            this.lv_Day.View = System.Windows.Forms.View.Details;
            this.lv_Day.DoubleClick += new System.EventHandler(this.bu_Edit_Click);
            // 
            // ch_Period
            // 
            this.ch_Period.Text = "Period";
            this.ch_Period.Width = 143;
            // 
            // ch_TimeValue
            // 
            this.ch_TimeValue.Text = "Time Definition";
            this.ch_TimeValue.Width = 156;
            // 
            // ch_Priority
            // 
            this.ch_Priority.Text = "Priority";
            this.ch_Priority.Width = 87;
            // 
            // bu_Edit
            // 
            this.bu_Edit.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.bu_Edit.ImageIndex = 1;
            this.bu_Edit.ImageList = this.il_ButtonPics;
            this.bu_Edit.Location = new System.Drawing.Point(104, 280);
            this.bu_Edit.Name = "bu_Edit";
            this.bu_Edit.Size = new System.Drawing.Size(88, 25);
            this.bu_Edit.TabIndex = 44;
            this.bu_Edit.Text = "Edit";
            this.bu_Edit.Click += new System.EventHandler(this.bu_Edit_Click);
            // 
            // frmBACnetExceptionSchedule
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(410, 358);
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
            this.Name = "frmBACnetExceptionSchedule";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "BACnetExceptionSchedule";
            this.Load += new System.EventHandler(this.frmBACnetExceptionSchedule_Load);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Opens an empty special-event dialog seeded with a fixed starting string and appends a
        /// row if the result splits into exactly three parts; any other result is dropped without a
        /// message.
        /// </summary>
        private void bu_Add_Click(object sender, EventArgs e)
        {
            frmBACnetSpecialEvent frm = new frmBACnetSpecialEvent();
            frm.TypeAny = this.TypeAny;
            frm.SetPropertyString("([0] ([0] (?,?-?-?)),(),1)");
            if (frm.ShowDialog(this) == DialogResult.OK)
            {
                string[] prop;
                ListViewItem item = null;
                prop = base.ScanSequence(frm.GetPropertyString());
                if (prop != null && prop.Length == 3)
                {
                    item = lv_Day.Items.Add(prop[0]);
                    if (item != null)
                    {
                        // The Tag stores the dialog's whole string, not the split parts, so
                        // BuildPropertyString and later edits can reuse it unchanged.
                        item.Tag = base.DeleteUnusedBrackets(frm.GetPropertyString());
                        item.SubItems.Add(prop[1]);
                        item.SubItems.Add(prop[2]);
                    }
                }
            }
        }

        /// <summary>
        /// Also wired to the list's DoubleClick; it acts only on the first selected row and does
        /// nothing when no row is selected.
        /// </summary>
        private void bu_Edit_Click(object sender, EventArgs e)
        {
            if (lv_Day.SelectedItems.Count == 0)
                return;
            frmBACnetSpecialEvent frm = new frmBACnetSpecialEvent();
            frm.TypeAny = this.TypeAny;
            frm.SetPropertyString((string)lv_Day.SelectedItems[0].Tag);
            if (frm.ShowDialog(this) == DialogResult.OK)
            {
                string[] prop = base.ScanSequence(frm.GetPropertyString());
                if (prop != null && prop.Length == 3)
                {
                    lv_Day.SelectedItems[0].Text = prop[0];
                    lv_Day.SelectedItems[0].Tag = base.DeleteUnusedBrackets(frm.GetPropertyString());
                    // SubItems[1] and [2] exist because every code path that adds a row adds
                    // exactly two sub-items.
                    lv_Day.SelectedItems[0].SubItems[1].Text = prop[1];
                    lv_Day.SelectedItems[0].SubItems[2].Text = prop[2];
                }
            }
        }
        /// <summary>
        /// convert the property string to list view items
        /// </summary>
        protected override bool ScanPropertyString()
        {
            // Null, empty and "---" all mean no events, and sProperty is normalised to "" so the
            // list stays empty.
            if (sProperty == null || (sProperty == "") || sProperty == "---")
            {
                sProperty = "";
                return true;
            }

            // After the outer brackets are removed, what remains is the comma-separated list of
            // events handed to ParseToSpecialEvents.
            sProperty = base.DeleteOuterBrackets(sProperty);
            if (sProperty == null || sProperty == "")
            {
                sProperty = "";
                return true;
            }

            List<string[]> specItemList = ParseToSpecialEvents(sProperty, this, false);

            if (specItemList != null && specItemList.Count > 0)
            {
                ListViewItem item;
                foreach (string[] stringList in specItemList)
                {
                    item = lv_Day.Items.Add(stringList[1]);
                    if (item != null)
                    {
                        item.Tag = DeleteUnusedBrackets(stringList[0]);
                        item.SubItems.Add(stringList[2]);
                        item.SubItems.Add(stringList[3]);
                    }
                }
            }
            else sProperty = "";

            return true;
        }

        /// <summary>
        /// Returns one array per accepted event: [0] is the event text with unused brackets
        /// removed, and [1] to [3] are its three top-level parts. Events whose inner sequence does
        /// not have exactly three parts are skipped, so the result may be empty but is never null.
        /// The silent flag is not read here.
        /// </summary>
        internal static List<string[]> ParseToSpecialEvents(string sProperty, DatatypeBaseForm form, bool silent)
        {
            List<string[]> stringList = new List<string[]>();
            if (!string.IsNullOrEmpty(sProperty))
            {
                int indexBracket = -1;
                int indexSquareBracket = -1;
                indexBracket = sProperty.IndexOf("(");
                indexSquareBracket = sProperty.IndexOf("[");

                string[] specs = new string[] { sProperty };
                // The text is split into separate events only when a '(' appears before the first
                // '['. For "([0] …),(…)" the '(' is at 0 and the '[' at 1, so it is split. If the
                // text has no '[' at all, indexSquareBracket stays -1 and the whole text is
                // treated as a single event.
                if (indexBracket > -1 && indexBracket < indexSquareBracket)
                {
                    specs = form.ScanSequence(sProperty);
                }
                string item;
                string allweektext;
                string[] weekPropertySequence;
                List<string> stringInnerList;
                foreach (string spec in specs)
                {
                    item = spec;
                    allweektext = form.DeleteUnusedBrackets(item);
                    weekPropertySequence = form.ScanSequence(allweektext);
                    if (weekPropertySequence != null && weekPropertySequence.Length == 3)
                    {
                        stringInnerList = new List<string>();
                        stringInnerList.Add(form.DeleteUnusedBrackets(item));
                        stringInnerList.Add(weekPropertySequence[0]);
                        stringInnerList.Add(weekPropertySequence[1]);
                        stringInnerList.Add(weekPropertySequence[2]);
                        stringList.Add(stringInnerList.ToArray());
                    }
                }
            }
            return stringList;
        }

        /// <summary>
        /// convert the list view items to a property string
        /// </summary>
        protected override bool BuildPropertyString()
        {
            // Rows are visited in display order, which the Ascending sorting set on lv_Day keeps
            // by period text, so the output order can differ from the order in which rows were
            // added.
            List<string> stringList = new List<string>();
            foreach (ListViewItem item in lv_Day.Items)
            {
                if (item.Tag != null)
                {
                    stringList.Add(string.Format("({0})", item.Tag));
                }
            }

            string elements = "";
            if (stringList.Count > 0)
            {
                elements = string.Join(",", stringList.ToArray());
            }
            // With tags A and B the result is "((A),(B))"; with no rows it is "()".
            sProperty = string.Format("({0})", elements);
            return true;
        }

        /// <summary>
        /// A confirmation listing the selected periods is shown only when bSimple is set; otherwise
        /// the selected rows are removed at once.
        /// </summary>
        private void bu_Del_Click(object sender, EventArgs e)
        {
            if (lv_Day.SelectedItems.Count == 0)
                return;

            string delText = DtStrings.DEL_ELEMENT;
            foreach (ListViewItem item in lv_Day.SelectedItems)
            {
                delText = delText + item.Text + "\n";
            }

            DialogResult delResult = DialogResult.Yes;
            if (bSimple)
            {
                delResult = MessageBox.Show(this, delText, DtStrings.WARNING_HEAD, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
            }
            if (delResult == DialogResult.Yes)
            {
                foreach (ListViewItem item in lv_Day.SelectedItems)
                {
                    item.Remove();
                }
            }
        }

        /// <summary>
        /// sProperty is rebuilt before DialogResult is set, so a caller reading the property after
        /// the dialog closes sees the current rows.
        /// </summary>
        private void bu_OK_Click(object sender, EventArgs e)
        {
            BuildPropertyString();
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Any exception from parsing is discarded, so the form still opens with whatever rows were
        /// added before the failure.
        /// </summary>
        private void frmBACnetExceptionSchedule_Load(object sender, EventArgs e)
        {
            try
            {
                ScanPropertyString();
            }
            catch
            { }
        }
        private void _copyPaster_CopyPaste(object sender, CopyPasteEventArgs e)
        {
            // Only events raised by this form's own manager are handled; a null argument is
            // ignored.
            if (e != null && object.ReferenceEquals(sender, _copyPaster))
            {
                switch (e.Event)
                {
                    case CopyPasteEvents.copy:
                        e.Epics = GetSelectedValuesString();
                        break;
                    case CopyPasteEvents.paste:
                        this.SetInsertString(e.Epics);
                        break;
                    case CopyPasteEvents.cut:
                        this.RemoveSelectedValues();
                        break;
                    case CopyPasteEvents.canPaste:
                        // Reports whether the offered text would yield at least one event, without
                        // adding any rows.
                        e.ReturnValue = this.CheckInsertString(e.Epics);
                        break;
                }
            }
        }
        /// <summary>
        /// Uses the same "(tag)" comma-joined format that BuildPropertyString writes inside its
        /// outer brackets, so copied text can be pasted back through ParseToSpecialEvents. Returns
        /// "" when no selected row has a Tag.
        /// </summary>
        private string GetSelectedValuesString()
        {
            string elements = "";
            List<string> stringlist = new List<string>();
            foreach (int index in lv_Day.SelectedIndices)
            {
                ListViewItem item = lv_Day.Items[index];
                if (item != null && item.Tag != null)
                {
                    stringlist.Add(string.Format("({0})", item.Tag));
                }
            }

            if (stringlist.Count > 0)
            {
                elements = string.Join(",", stringlist.ToArray());
            }
            return elements;
        }
        /// <summary>
        /// Pasted events are appended after the existing rows and never replace them. The Tag is
        /// used exactly as ParseToSpecialEvents returns it, with unused brackets already removed.
        /// </summary>
        private void SetInsertString(string epics)
        {
            List<string[]> specItemList;
            if (CheckInsertString(epics, out specItemList))
            {
                if (specItemList != null)
                {
                    ListViewItem item;
                    foreach (string[] stringList in specItemList)
                    {
                        item = lv_Day.Items.Add(stringList[1]);
                        if (item != null)
                        {
                            item.Tag = stringList[0];
                            item.SubItems.Add(stringList[2]);
                            item.SubItems.Add(stringList[3]);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Overload for the canPaste check, which discards the parsed rows.
        /// </summary>
        private bool CheckInsertString(string epics)
        {
            List<string[]> specItemList;
            return CheckInsertString(epics, out specItemList);
        }
        /// <summary>
        /// Null or empty text gives false with vals set to null; otherwise the result follows
        /// whether CreateSpecialEvents produced a list.
        /// </summary>
        private bool CheckInsertString(string epics, out List<string[]> vals)
        {
            bool success = false;
            if (!string.IsNullOrEmpty(epics))
            {
                success = CreateSpecialEvents(epics, out vals);
                success = (vals != null);
            }
            else vals = null;
            return success;
        }
        /// <summary>
        /// An empty parse result is turned into null, so callers can test for null alone.
        /// </summary>
        private bool CreateSpecialEvents(string epics, out List<string[]> stringList)
        {
            bool success = false;
            if (!string.IsNullOrEmpty(epics))
            {
                stringList = ParseToSpecialEvents(epics, this, true);
                success = (stringList != null && stringList.Count > 0);
                if (!success) stringList = null;
            }
            else stringList = null;
            return success;
        }
        /// <summary>
        /// Selected rows are collected first and removed in a second loop, because removing items
        /// from lv_Day.Items while enumerating it would change the collection during the
        /// enumeration.
        /// </summary>
        private void RemoveSelectedValues()
        {
            List<ListViewItem> selectedValues = new List<ListViewItem>();
            ListViewItem item;
            foreach (object obj in lv_Day.Items)
            {
                item = (ListViewItem)obj;
                if (item.Selected)
                {
                    selectedValues.Add(item);
                }
            }
            foreach (ListViewItem selecteditem in selectedValues)
            {
                item = selecteditem;
                lv_Day.Items.Remove(item);
            }
        }
    }
}
