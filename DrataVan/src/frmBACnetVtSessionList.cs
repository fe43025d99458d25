/*
 * Dialog that edits a list of VT session entries held in sProperty as a bracketed, comma-separated
 * sequence. On load, ScanPropertyString splits the list, and AddToList turns each entry into a row
 * showing its first three items while the row's Tag keeps the entry's full text. Add and Edit open
 * frmBACnetVtSession for one entry at a time. OK rebuilds sProperty by joining the Tags, so rows
 * are written back as they were received or edited.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DrataVan {
    public partial class frmBACnetVtSessionList : DatatypeBaseForm {
        #region private stuff

        #region form events
        private void frmBACnetVtSessionList_Load(object sender, EventArgs e) {
            // Parsing errors are discarded, and the dialog then opens with whatever rows were
            // added before the failure.
            try {
                ScanPropertyString();
            } catch {
            }
        }
        private void bu_OK_Click(object sender, EventArgs e) {
            // The string is rebuilt before DialogResult is set, because setting it closes the
            // modal dialog and the caller then reads the result.
            BuildPropertyString();
            this.DialogResult = DialogResult.OK;
        }

        private void bu_Add_Click(object sender, EventArgs e) {
            frmBACnetVtSession bac = new frmBACnetVtSession();
            // An empty string opens the entry dialog blank.
            bac.SetPropertyString("");
            if (bac.ShowDialog(this) == DialogResult.OK) {
                AddToList(bac.GetPropertyString());
            }
        }

        private void bu_Edit_Click(object sender, EventArgs e) {
            if (this.lv_List.SelectedItems.Count == 0)
                return;

            frmBACnetVtSession bac = new frmBACnetVtSession();
            // Edits the first selected row from its stored full text, not from the columns shown.
            bac.SetPropertyString((string)this.lv_List.SelectedItems[0].Tag);
            if (bac.ShowDialog(this) == DialogResult.OK) {
                string pStr = bac.GetPropertyString();

                string sPropString = DeleteUnusedBrackets(pStr);
                // An entry that splits into fewer than three items leaves the row unchanged, while
                // an empty result removes the row.
                if (sPropString != null && string.Compare(sPropString, "") != 0) {
                    string[] subItems = ScanSequence(sPropString);
                    if (subItems == null ||
                        subItems.Length < 3)
                        return;

                    ListViewItem lviTemp = this.lv_List.SelectedItems[0];
                    if (lviTemp != null) {
                        lviTemp.Text = subItems[0];
                        lviTemp.SubItems[1].Text = subItems[1];
                        lviTemp.SubItems[2].Text = DeleteUnusedBrackets(subItems[2]);
                        lviTemp.Tag = pStr;
                    }
                }
                else {
                    ListViewItem lviTemp = this.lv_List.SelectedItems[0];
                    if (lviTemp != null)
                        lviTemp.Remove();
                }
            }
        }
        private void bu_Del_Click(object sender, EventArgs e) {
            if (this.lv_List.SelectedItems.Count == 0)
                return;

            // The confirmation text appends the text of each selected row, one per line, after the
            // prompt string.
            string s = Strings.DtStrings.DEL_ELEMENT;
            foreach (object o in lv_List.SelectedItems) {
                ListViewItem lviTemp = (ListViewItem)o;
                s += lviTemp.Text + "\n";
            }
            DialogResult dr = DialogResult.Yes;

            // The user is asked only when bSimple is set; otherwise dr stays Yes and the rows are
            // removed directly.
            if (bSimple) {
                dr = MessageBox.Show(
                         this,
                         s,
                         Strings.DtStrings.WARNING_HEAD,
                         MessageBoxButtons.YesNo,
                         MessageBoxIcon.Warning);
            }


            if (dr == DialogResult.Yes) {
                foreach (object o in lv_List.SelectedItems) {
                    ListViewItem lviTemp = (ListViewItem)o;
                    lviTemp.Remove();
                }
            }
        }

        private void lv_List_DoubleClick(object sender, EventArgs e) {
            bu_Edit_Click(sender, e);
        }
        #endregion
        #region member functions
        /// <summary>
        /// Adds one row from an entry string, skipping entries that are empty or split into fewer
        /// than three items. The third item is shown without its brackets, but the Tag keeps str
        /// unchanged for BuildPropertyString.
        /// </summary>
        private void AddToList(string str) {
            string sPropString = DeleteUnusedBrackets(str);
            if ((sPropString != null) && (string.Compare(sPropString, "") != 0)) {
                string[] subItems = ScanSequence(sPropString);
                if (subItems == null ||
                    subItems.Length < 3)
                    return;

                ListViewItem lvItem = this.lv_List.Items.Add(subItems[0]);
                if (lvItem != null) {
                    lvItem.SubItems.Add(subItems[1]);
                    lvItem.SubItems.Add(DeleteUnusedBrackets(subItems[2]));
                    lvItem.Tag = str;
                }
            }
        }

        #endregion
        #endregion
        #region public members
        public frmBACnetVtSessionList() {
            InitializeComponent();
            ToFlatStyle(this.Controls);
        }
        #endregion
        #region overrides
        protected override bool ScanPropertyString() {
            if (sProperty == null ||
                sProperty == "" ||
                sProperty == "---") {
                sProperty = "";
                return true;
            }

            sProperty = DeleteOuterBrackets(sProperty);
            if (sProperty == null ||
                sProperty == "") {
                sProperty = "";
                return true;
            }

            // Each entry of the list is handed to AddToList; the method returns true even when no
            // row was added.
            string[] items = ScanSequence(sProperty);
            if (items != null) {
                foreach (string s in items)
                    AddToList(s);
            }

            return true;
        }

        /// <summary>
        /// Joins each row's Tag inside one pair of brackets. Example: Tags (1,2,a) and (3,4,b) give
        /// ((1,2,a),(3,4,b)), and an empty list gives (). A null sProperty returns false and is
        /// left null.
        /// </summary>
        protected override bool BuildPropertyString() {
            if (sProperty == null) return false;

            sProperty = "(";
            foreach (ListViewItem lviTemp in this.lv_List.Items) {
                sProperty += (string)lviTemp.Tag + ",";
            }
            if ((sProperty != "") &&
                (sProperty[sProperty.Length - 1] == ','))
                sProperty = sProperty.Remove(sProperty.Length - 1, 1);
            sProperty += ")";
            return true;
        }
        #endregion
        #region IDisposable Member

        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
