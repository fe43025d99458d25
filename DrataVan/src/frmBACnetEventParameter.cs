/*
 * Edits an event parameter as an event type number and a parameter text, written as "([type]
 * (parameters))". The chosen type decides whether the Values button opens a list editor. The
 * parameter text is passed to that editor and replaced by its result on OK.
 */
using System;
using System.Windows.Forms;

namespace DrataVan
{
    /// <summary>
    /// BACnetEventParameter: "([event-type] (parameters))"; the values of a change-of-state and
    /// the parameters of an extended event are edited in their list dialogs.
    /// </summary>
    public class frmBACnetEventParameter : frmBACnetDialog
    {
        private ComboBox cbbType;
        private TextBox tbParameters;
        private Button buList;

        public frmBACnetEventParameter()
        {
            Text = "BACnetEventParameter";
            cbbType = AddRow("Event type:", NewChoice(BACnetEventTypes.EventTypes));
            tbParameters = AddRow("Parameters:", new TextBox());
            buList = AddRow(null, new Button());
            buList.Text = "Values...";
            buList.Click += new EventHandler(buList_Click);
            // Enabled only for change-of-state and extended, the two types ListEditor has a dialog
            // for, so buList_Click does not get null.
            cbbType.SelectedIndexChanged += delegate { buList.Enabled = ListEditor() != null; };
        }

        private DatatypeBaseForm ListEditor()
        {
            switch (((ObjectPropertyType)cbbType.SelectedItem).name)
            {
                case "change-of-state": return new frmEVPPropertyStateList();
                case "extended": return new frmEVPExtendedParamList();
            }
            return null;
        }

        protected override bool ScanPropertyString()
        {
            // Switching to 1 and back to 0 forces SelectedIndexChanged, so the Values button state
            // matches the first type even if index 0 was already selected.
            cbbType.SelectedIndex = 1;
            cbbType.SelectedIndex = 0;
            string s = DeleteUnusedBrackets(sProperty ?? "") ?? "";
            if (!s.StartsWith("["))
                return true;
            // The type number is the text between the leading "[" and the first "]", so "[3]
            // (...)" gives 3. A non-number throws and the load handler ignores it.
            ObjectPropertyType type = ObjectPropertyType.Find(BACnetEventTypes.EventTypes, int.Parse(s.Substring(1, s.IndexOf(']') - 1)));
            if (type == null)
                return Refuse(Strings.DtStrings.ERR_PARSE_EVENT_TRANSITION_BITS);
            cbbType.SelectedItem = type;
            // The rest after "]" loses its outer brackets, so "[3] (a,b)" shows "a,b" in the box.
            tbParameters.Text = DeleteOuterBrackets(s.Substring(s.IndexOf(']') + 1).Trim()) ?? "";
            return true;
        }

        protected override bool BuildPropertyString()
        {
            // Unbalanced brackets would corrupt the "(...)" wrapping below, so they are refused
            // before building.
            if (!CheckBracketConsistency(tbParameters.Text))
                return Refuse(Strings.DtStrings.ERR_PARSE_EVENT_TRANSITION_BITS);
            // Uses the type's number, not its name. Type 3 with "a,b" gives "([3] (a,b))".
            sProperty = "([" + ((ObjectPropertyType)cbbType.SelectedItem).type + "] (" + tbParameters.Text + "))";
            return true;
        }

        private void buList_Click(object sender, EventArgs e)
        {
            DatatypeBaseForm frm = ListEditor();
            frm.SetPropertyString(tbParameters.Text);
            if (frm.ShowDialog(this) == DialogResult.OK)
                tbParameters.Text = frm.GetPropertyString();
        }
    }
}
