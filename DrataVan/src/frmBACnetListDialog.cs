/*
 * Base dialog for sequence values. ScanPropertyString turns the property into one list row per
 * entry, with each row's Tag holding the entry text, and BuildPropertyString brackets every Tag
 * and joins them. Subclasses choose the entry editor through NewEditor. Add and Edit open that
 * editor and store its result with one bracket pair removed. Without an editor, the row label is
 * edited in place and AfterLabelEdit copies it to the Tag. Given row names, the list is padded to
 * their count and Add and Delete are hidden and blocked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DrataVan
{
    /// <summary>
    /// The layout of the list editors: a sequence "((entry),(entry),...)" shown one entry a row,
    /// with Add, Edit and Delete; an entry is edited in the dialog that NewEditor gives, or in
    /// place where there is none. With fixed row names (an array of fixed size, such as the seven
    /// days of a week) the rows can only be edited.
    /// </summary>
    public class frmBACnetListDialog : frmBACnetDialog
    {
        protected ListView lv_List;
        private Button bu_Add;
        private Button bu_Edit;
        private Button bu_Del;
        /// <summary>
        /// Null when no names were given. Otherwise its length fixes the row count and column 0
        /// shows the names.
        /// </summary>
        private string[] rowNames;

        public frmBACnetListDialog(string sTitle, params string[] rowNames)
        {
            Text = sTitle;
            // An empty params array means a free-length list.
            this.rowNames = rowNames.Length > 0 ? rowNames : null;
            nWidth = 480;
            lv_List = new ListView();
            lv_List.View = View.Details;
            lv_List.FullRowSelect = true;
            lv_List.HideSelection = false;
            lv_List.Size = new Size(370, 200);
            if (this.rowNames != null)
                lv_List.Columns.Add("", 100);
            lv_List.Columns.Add("Value", this.rowNames != null ? 260 : 360);
            lv_List.DoubleClick += new EventHandler(bu_Edit_Click);
            lv_List.AfterLabelEdit += new LabelEditEventHandler(lv_List_AfterLabelEdit);
            AddRow(null, lv_List);
            bu_Add = NewButton("Add", 8, bu_Add_Click);
            bu_Edit = NewButton("Edit", 40, bu_Edit_Click);
            bu_Del = NewButton("Delete", 72, bu_Del_Click);
            bu_Add.Visible = bu_Del.Visible = this.rowNames == null;
            // Hooks the base form's Delete event to the same handler as the Delete button.
            Delete += new EventHandler(bu_Del_Click);
        }

        private Button NewButton(string sText, int nTop, EventHandler click)
        {
            Button bu = new Button();
            bu.Text = sText;
            bu.Location = new Point(388, nTop);
            bu.Click += click;
            Controls.Add(bu);
            return bu;
        }

        /// <summary>The dialog that edits one entry; null: the entry is edited as text.</summary>
        protected virtual DatatypeBaseForm NewEditor()
        {
            return null;
        }

        /// <summary>The entries as the rows hold them.</summary>
        protected string[] Entries
        {
            get
            {
                // Reads Tags rather than the shown text, because with row names column 0 holds the
                // name.
                string[] entries = new string[lv_List.Items.Count];
                for (int i = 0; i < entries.Length; i++)
                    entries[i] = (string)lv_List.Items[i].Tag;
                return entries;
            }
        }

        private void AddEntry(string sEntry)
        {
            // With row names the item text is the name at the row's index, so named rows take
            // entries in order.
            ListViewItem item = new ListViewItem(rowNames != null ? rowNames[lv_List.Items.Count] : sEntry);
            if (rowNames != null)
                item.SubItems.Add(sEntry);
            item.Tag = sEntry;
            lv_List.Items.Add(item);
        }

        private void SetEntry(ListViewItem item, string sEntry)
        {
            item.Tag = sEntry;
            // Subitem 1 is the Value column when names occupy column 0.
            item.SubItems[rowNames != null ? 1 : 0].Text = sEntry;
        }

        protected override bool ScanPropertyString()
        {
            lv_List.Items.Clear();
            string sList = sProperty;
            // Null, "---" or text not starting with "(" adds no entries. Named rows are still
            // padded below.
            if (sList != null && sList.Trim().StartsWith("(") && sList != "---")
            {
                string[] parse = ParseBrackets(sList);
                foreach (string sEntry in ScanSequence(parse[0] ?? ""))
                {
                    string s = sEntry.Trim();
                    string[] inner = ParseBrackets(s);
                    // An entry starting with "(" for which ParseBrackets gives no second part is
                    // stored as its first part, without those brackets. BuildPropertyString puts
                    // one pair back around every entry.
                    AddEntry(s.StartsWith("(") && inner[1] == null ? (inner[0] ?? "") : s);
                }
            }
            // Named rows always end with one row per name, with empty ones for missing entries.
            while (rowNames != null && lv_List.Items.Count < rowNames.Length)
                AddEntry("");
            return true;
        }

        protected override bool BuildPropertyString()
        {
            string[] entries = Entries;
            for (int i = 0; i < entries.Length; i++)
                entries[i] = "(" + entries[i] + ")";
            sProperty = "(" + string.Join(",", entries) + ")";
            return true;
        }

        private string EditEntry(DatatypeBaseForm dlg, string sEntry)
        {
            dlg.TypeAny = TypeAny;
            dlg.SetPropertyString(sEntry);
            // Null tells the callers to leave the list unchanged.
            if (dlg.ShowDialog(this) != DialogResult.OK)
                return null;
            string s = dlg.GetPropertyString() ?? "";
            string[] inner = ParseBrackets(s.Trim());
            // Removes one bracket pair as ScanPropertyString does, so a re-edited entry is not
            // wrapped twice on build. A time value list's result is kept as it is.
            return s.Trim().StartsWith("(") && inner[1] == null && !(dlg is frmBACnetTimeValueList) ? (inner[0] ?? "") : s.Trim();
        }

        private void bu_Add_Click(object sender, EventArgs e)
        {
            DatatypeBaseForm dlg = NewEditor();
            if (dlg == null)
            {
                // Without an editor, an empty row is added and its label opened for typing. Its
                // Tag stays "" until AfterLabelEdit stores the text.
                AddEntry("");
                lv_List.LabelEdit = true;
                lv_List.Items[lv_List.Items.Count - 1].BeginEdit();
                return;
            }
            string s = EditEntry(dlg, "");
            if (s != null)
                AddEntry(s);
        }

        private void bu_Edit_Click(object sender, EventArgs e)
        {
            if (lv_List.SelectedItems.Count == 0)
                return;
            ListViewItem item = lv_List.SelectedItems[0];
            DatatypeBaseForm dlg = NewEditor();
            if (dlg == null)
            {
                // Named rows are not label-edited, because their label is the row name rather than
                // the value.
                lv_List.LabelEdit = rowNames == null;
                if (lv_List.LabelEdit)
                    item.BeginEdit();
                return;
            }
            string s = EditEntry(dlg, (string)item.Tag);
            if (s != null)
                SetEntry(item, s);
        }

        private void lv_List_AfterLabelEdit(object sender, LabelEditEventArgs e)
        {
            // A null Label means the edit was cancelled, so the Tag keeps its value.
            if (e.Label != null)
                lv_List.Items[e.Item].Tag = e.Label;
        }

        private void bu_Del_Click(object sender, EventArgs e)
        {
            // Fixed rows cannot be removed. The check sits here because the handler also serves
            // the base form's Delete event.
            if (rowNames != null || lv_List.SelectedItems.Count == 0)
                return;
            // The question lists the text of every selected row, one per line.
            string sQuestion = Strings.DtStrings.DEL_ELEMENT;
            foreach (ListViewItem item in lv_List.SelectedItems)
                sQuestion += item.Text + "\n";
            if (MessageBox.Show(this, sQuestion, Strings.DtStrings.WARNING_HEAD, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            foreach (ListViewItem item in lv_List.SelectedItems)
                lv_List.Items.Remove(item);
        }
    }
}
