/*
 * Base dialog for editing one property string, which derived forms store with SetPropertyString
 * and read back after overriding ScanPropertyString and BuildPropertyString. The helpers take
 * apart and rebuild the bracketed text syntax: ParseBrackets finds the first bracket group, and
 * DeleteUnusedBrackets and DeleteOuterBrackets strip enclosing brackets with it. The date and time
 * scanners strip brackets first and then split on commas, and the Build methods produce the forms
 * "(?,DD-MM-YYYY)" and "((time),[type] value)". The constructor builds a
 * cut/copy/paste/paste-here/delete context menu and turns on KeyPreview. Menu clicks are relayed
 * as the form's own events, F1 opens help, and Delete and Ctrl+A raise events. On load the bSimple
 * flag is copied from an owning DatatypeBaseForm.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DrataVan.Strings;
using DrataVan.Properties;
using System.Globalization;

namespace DrataVan
{
    /// <summary>
    /// Basic dialog for datatype editing
    /// </summary>
    public class DatatypeBaseForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Decimal seperator for leafnodes, depending on culture
        /// </summary>
        public static string decimalSep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

        #region contextmenu events
        /// <summary>
        /// Raised by context menu clicks and, for Delete and SelectAll, by the form's key handler;
        /// with no subscriber nothing happens.
        /// </summary>
        internal event EventHandler Cut;
        internal event EventHandler Copy;
        internal event EventHandler Paste;
        internal event EventHandler PasteHere;
        internal event EventHandler Delete;
        /// <summary>
        /// Raised only by Ctrl+A in the key handler; the context menu has no item for it.
        /// </summary>
        internal event EventHandler SelectAll;
        #endregion

        #region Designer support
        /// <summary>
        /// Gives derived forms the menu built in InitializeContext so they can attach it to their
        /// own controls.
        /// </summary>
        internal System.Windows.Forms.ContextMenuStrip TheContextMenu { get { return ctxMenu; } }
        #endregion

        /// <summary>
        /// HelpFile keyname for datatype editing
        /// </summary>
        public string sHelpKey = null;
        /// <summary>
        /// Datatype is running in a simple environment
        /// </summary>
        public bool bSimple = false;                                        // no ComboBoxes
        /// <summary>
        /// PropertyReference like ANY
        /// </summary>
        public AnyType TypeAny = AnyType.Any;

        /// <summary>
        /// Text being edited, set and read through SetPropertyString and GetPropertyString; the
        /// Scan and Build hooks return false while it is null.
        /// </summary>
        protected string sProperty = null;                                  // Property

        /// <summary>
        /// KeyPreview lets the form's KeyDown handler see F1, Delete and Ctrl+A before the focused
        /// child control does.
        /// </summary>
        public DatatypeBaseForm()
        {
            InitializeContext();

            // Default help keyword, used by F1; derived forms can overwrite sHelpKey after this.
            sHelpKey = DtStrings.HELPKEY_EDIT_PROP;
            KeyPreview = true;
            this.KeyDown += new KeyEventHandler(DatatypeBaseForm_KeyDown);
            this.Load += new EventHandler(DatatypeBaseForm_Load);

            this.CancelButton = this.bu_Cancel;
        }

        /// <summary>
        /// Walks the whole control tree depth first so buttons and group boxes nested in panels or
        /// group boxes are reached too.
        /// </summary>
        protected void ToFlatStyle(Control.ControlCollection coll)
        {
            foreach (Control c in coll)
            {
                if (c is ButtonBase)
                {
                    // Buttons that draw from an ImageList keep their style, since FlatStyle.System
                    // does not draw button images.
                    if ((c as ButtonBase).ImageList == null)
                        (c as ButtonBase).FlatStyle = System.Windows.Forms.FlatStyle.System;
                }
                else if (c is GroupBox)
                {
                    (c as GroupBox).FlatStyle = System.Windows.Forms.FlatStyle.System;
                }

                ToFlatStyle(c.Controls);
            }
        }

        #region Windows Form Designer generated code
        private System.Windows.Forms.Button bu_Cancel;
        private System.Windows.Forms.Button bu_OK;
        private System.Windows.Forms.Panel pa_Seperator_001;
        private System.Windows.Forms.ContextMenuStrip ctxMenu;
        private System.Windows.Forms.ToolStripMenuItem cutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pasteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private HideableToolStripMenuItem pasteHereToolStripMenuItem;

        /// <summary>
        /// Builds only the context menu; each item gets the shared click handler, a Tag and a
        /// shortcut shown in the menu.
        /// </summary>
        private void InitializeContext()
        {   // Required method for CF-Designer support - do not modify
            // the contents of this method with the code editor
            this.components = new System.ComponentModel.Container();
            // Passing components registers the menu in the form's component container.
            this.ctxMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteHereToolStripMenuItem = new HideableToolStripMenuItem();
            this.ctxMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // ctxMenu
            // 
            this.ctxMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cutToolStripMenuItem,
            this.copyToolStripMenuItem,
            this.pasteToolStripMenuItem,
            this.pasteHereToolStripMenuItem,
            this.deleteToolStripMenuItem});
            this.ctxMenu.Name = "ctxMenu";
            this.ctxMenu.Size = new System.Drawing.Size(172, 136);
            // 
            // cutToolStripMenuItem
            // 
            this.cutToolStripMenuItem.Image = global::DrataVan.Properties.Resources.Cut;
            // Black pixels in the item bitmap are drawn transparent.
            this.cutToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Black;
            this.cutToolStripMenuItem.Name = "cutToolStripMenuItem";
            this.cutToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.X | System.Windows.Forms.Keys.Control)));
            this.cutToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
            this.cutToolStripMenuItem.Text = "Cut";
            this.cutToolStripMenuItem.Click += new System.EventHandler(this.contextStripMenuItem_Click);
            // The Tag is not read by contextStripMenuItem_Click, which tells items apart by
            // reference to the sender.
            this.cutToolStripMenuItem.Tag = CopyPasteEvents.cut;
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Image = global::DrataVan.Properties.Resources.Copy;
            this.copyToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Black;
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.C | System.Windows.Forms.Keys.Control)));
            this.copyToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
            this.copyToolStripMenuItem.Text = "Copy";
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.contextStripMenuItem_Click);
            this.copyToolStripMenuItem.Tag = CopyPasteEvents.copy;
            // 
            // pasteToolStripMenuItem
            // 
            this.pasteToolStripMenuItem.Image = global::DrataVan.Properties.Resources.Paste;
            this.pasteToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Black;
            this.pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
            this.pasteToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.V | System.Windows.Forms.Keys.Control)));
            this.pasteToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
            this.pasteToolStripMenuItem.Text = "Paste";
            this.pasteToolStripMenuItem.Click += new System.EventHandler(this.contextStripMenuItem_Click);
            this.pasteToolStripMenuItem.Tag = CopyPasteEvents.paste;
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Image = global::DrataVan.Properties.Resources.Delete;
            this.deleteToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Black;
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
            this.deleteToolStripMenuItem.Text = "Delete";
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.contextStripMenuItem_Click);
            this.deleteToolStripMenuItem.Tag = "delete";
            // 
            // pasteHereToolStripMenuItem
            // 
            this.pasteHereToolStripMenuItem.Enabled = true;
            this.pasteHereToolStripMenuItem.Name = "pasteHereToolStripMenuItem";
            this.pasteHereToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.B;
            this.pasteHereToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
            this.pasteHereToolStripMenuItem.Text = "Paste Here";
            this.pasteHereToolStripMenuItem.Click += new System.EventHandler(this.contextStripMenuItem_Click);
            this.pasteHereToolStripMenuItem.Tag = CopyPasteEvents.pastehere;
            this.pasteHereToolStripMenuItem.HideWhenDisabled = true;
            this.ctxMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Designer layout: OK and Cancel side by side under a sunken separator panel in a 234x272
        /// fixed dialog, plus the same context menu; Cancel carries DialogResult.Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DatatypeBaseForm));
            this.bu_Cancel = new System.Windows.Forms.Button();
            this.bu_OK = new System.Windows.Forms.Button();
            this.pa_Seperator_001 = new System.Windows.Forms.Panel();
            this.ctxMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteHereToolStripMenuItem = new HideableToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // bu_Cancel
            // 
            this.bu_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bu_Cancel.Location = new System.Drawing.Point(152, 240);
            this.bu_Cancel.Name = "bu_Cancel";
            this.bu_Cancel.Size = new System.Drawing.Size(75, 23);
            this.bu_Cancel.TabIndex = 29;
            this.bu_Cancel.Text = "Cancel";
            // 
            // bu_OK
            // 
            this.bu_OK.Location = new System.Drawing.Point(72, 240);
            this.bu_OK.Name = "bu_OK";
            this.bu_OK.Size = new System.Drawing.Size(75, 23);
            this.bu_OK.TabIndex = 28;
            this.bu_OK.Text = "OK";
            // 
            // pa_Seperator_001
            // 
            this.pa_Seperator_001.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pa_Seperator_001.Location = new System.Drawing.Point(8, 224);
            this.pa_Seperator_001.Name = "pa_Seperator_001";
            this.pa_Seperator_001.Size = new System.Drawing.Size(216, 4);
            this.pa_Seperator_001.TabIndex = 27;
            // 
            // ctxMenu
            // 
            this.ctxMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cutToolStripMenuItem,
            this.copyToolStripMenuItem,
            this.pasteToolStripMenuItem,
            this.pasteHereToolStripMenuItem,
            this.deleteToolStripMenuItem});
            this.ctxMenu.Name = "ctxMenu";
            this.ctxMenu.Size = new System.Drawing.Size(172, 136);
            // 
            // cutToolStripMenuItem
            // 
            this.cutToolStripMenuItem.Image = global::DrataVan.Properties.Resources.Cut;
            this.cutToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Black;
            this.cutToolStripMenuItem.Name = "cutToolStripMenuItem";
            this.cutToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.X | System.Windows.Forms.Keys.Control)));
            this.cutToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
            this.cutToolStripMenuItem.Text = "Cut";
            this.cutToolStripMenuItem.Click += new System.EventHandler(this.contextStripMenuItem_Click);
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Image = global::DrataVan.Properties.Resources.Copy;
            this.copyToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Black;
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.C | System.Windows.Forms.Keys.Control)));
            this.copyToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
            this.copyToolStripMenuItem.Text = "Copy";
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.contextStripMenuItem_Click);
            // 
            // pasteToolStripMenuItem
            // 
            this.pasteToolStripMenuItem.Image = global::DrataVan.Properties.Resources.Paste;
            this.pasteToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Black;
            this.pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
            this.pasteToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.V | System.Windows.Forms.Keys.Control)));
            this.pasteToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
            this.pasteToolStripMenuItem.Text = "Paste";
            this.pasteToolStripMenuItem.Click += new System.EventHandler(this.contextStripMenuItem_Click);
            // 
            // pasteHereToolStripMenuItem
            // 
            this.pasteHereToolStripMenuItem.Enabled = true;
            this.pasteHereToolStripMenuItem.Name = "pasteHereToolStripMenuItem";
            this.pasteHereToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.B;
            this.pasteHereToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
            this.pasteHereToolStripMenuItem.Text = "Paste Here";
            this.pasteHereToolStripMenuItem.HideWhenDisabled = true;
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Image = global::DrataVan.Properties.Resources.Delete;
            this.deleteToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Black;
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
            this.deleteToolStripMenuItem.Text = "Delete";
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.contextStripMenuItem_Click);
            // 
            // DatatypeBaseForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(234, 272);
            this.Controls.Add(this.bu_Cancel);
            this.Controls.Add(this.bu_OK);
            this.Controls.Add(this.pa_Seperator_001);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DatatypeBaseForm";
            this.ShowInTaskbar = false;
            this.ctxMenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        private System.ComponentModel.IContainer components;
        #endregion

        /// <summary>
        /// Stores the text for ScanPropertyString to read and BuildPropertyString to replace.
        /// </summary>
        public void SetPropertyString(string sProperty)
        {
            this.sProperty = sProperty;
        }

        public string GetPropertyString()
        {
            return this.sProperty;
        }

        /// <summary>
        /// sProperty must not be null, since it is trimmed first. Strings not starting with '('
        /// come back unchanged. Each pass strips one enclosing pair while nothing follows the
        /// closing bracket. For example, "((5))" becomes "(5)" and then "5". "()" yields null.
        /// </summary>
        public string DeleteUnusedBrackets(string sProperty)
        {
            if (sProperty.Trim().StartsWith("("))
            {   /* prevent removement of brackets in strings with brackets */
                // The second slot is only a placeholder; the first ParseBrackets call replaces
                // both entries.
                string[] parse = { sProperty, "" };
                do
                {
                    parse = ParseBrackets(parse[0]);

                    // A non-null rest means text follows the first group, as in "(1,2),(3,4)";
                    // stripping would drop that text, so the string is kept and the loop ends.
                    if (parse[1] == null)   /* don't crush 2dim string arrays */
                        sProperty = parse[0];

                    // Stops once the result no longer opens with a bracket. "(x (y))" becomes "x
                    // (y)", and another pass would return "y" and lose "x".
                    if (sProperty != null && sProperty.Length > 0) if (sProperty[0] != '(') break;  // for safety (minimization of while loop execution)
                }
                while (parse[1] == null && parse[0] != null && (parse[0].IndexOf("(", 0) >= 0));
            }
            return sProperty;
        }

        /// <summary>
        /// Strips at most one level, and only when nothing follows the matching close bracket; a
        /// string without '(' is returned as is.
        /// </summary>
        public string DeleteOuterBrackets(string property)
        {
            string[] parse = { property, "" };
            parse = ParseBrackets(parse[0]);

            if (parse[1] == null)   /* don't crush 2dim string arrays */
                property = parse[0];

            return property;
        }

        /// <summary>
        /// Converts a date into the datestring
        /// </summary>
        /// <param name="dtDate">Date</param>
        /// <returns>Converted datestring</returns>
        public string BuildDateString(DateTime dtDate)
        {
            // Day and month are padded to two digits and the year to four, so day 5 gives "05" and
            // year 987 gives "0987"; the leading '?' fills the slot ScanDateString does not
            // interpret.
            return string.Format("(?,{0:D2}-{1:D2}-{2:D4})", dtDate.Day, dtDate.Month, dtDate.Year);
        }

        /// <summary>
        /// Scans a datestring and returns the date
        /// </summary>
        /// <param name="sDate">Datestring</param>
        /// <returns>Date</returns>
        public DateTime ScanDateString(string sDate)
        {
            // Every rejected input, here and below, yields DateTime.Now including its time of day,
            // whereas parsed dates are at midnight.
            if (String.IsNullOrEmpty(sDate) || sDate == "---") return DateTime.Now;

            // Strips the outer brackets so "(?,DD-MM-YYYY)" becomes "?,DD-MM-YYYY", which must
            // split into exactly two parts.
            sDate = DeleteUnusedBrackets(sDate);
            char[] chc = { ',' };
            string[] arstr = sDate.Split(chc);

            if (arstr.GetLength(0) != 2) return DateTime.Now;
            arstr[0] = arstr[0].Trim();
            if (arstr[0][0] == '?') { }   // last day of month not possible readable
            arstr[1] = arstr[1].Trim();
            chc[0] = '-';
            // The second part must split on '-' into day, month and year, in that order.
            arstr = arstr[1].Split(chc);
            if (arstr.GetLength(0) != 3) return DateTime.Now;

            // A '?' in any of the three fields means no fixed date, so the current date is
            // returned without a message.
            if (0 == String.Compare(arstr[2], "?"))
                return DateTime.Now;
            if (0 == String.Compare(arstr[1], "?"))
                return DateTime.Now;
            if (0 == String.Compare(arstr[0], "?"))
                return DateTime.Now;

            try
            {
                // Parameters go in year, month, day order, the reverse of the text order.
                return new DateTime(int.Parse(arstr[2]), int.Parse(arstr[1]), int.Parse(arstr[0]), 0, 0, 0, 0);
            }
            catch
            {
                // Non-numeric fields and out-of-range values such as month 13 land here; only this
                // failure path shows a message.
                MessageBox.Show(this, DtStrings.ERR_PARSE_DATETIME, DtStrings.WARNING_HEAD,
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                return DateTime.Now;
            }
        }

        /// <summary>
        /// Shorthand that reports parse errors in a message box.
        /// </summary>
        internal string[] ScanTimeString(string sTime)
        {
            return ScanTimeString(sTime, false);
        }

        /// <summary>
        /// Scans a timestring and returns the different values in an array
        /// </summary>
        /// <param name="sTime">Timestring</param>
        /// <returns>Timestring array</returns>
        internal string[] ScanTimeString(string sTime, bool silent)
        {
            // Empty or "---" input returns this array of three nulls, not null, so callers can
            // tell "no time" from a parse failure.
            string[] str = new string[3];

            if (String.IsNullOrEmpty(sTime) || sTime == "---") return str;

            // "((t),[2] v)" becomes "(t),[2] v". The pass stops there because text follows the
            // "(t)" group.
            sTime = DeleteUnusedBrackets(sTime);
            // DeleteUnusedBrackets returns null for input such as "()".
            if (sTime == null) return null;

            char[] chc = { ',' };
            // Split ignores brackets, so any comma inside the time or the value gives more than
            // two parts and the string is rejected.
            string[] arstr = sTime.Split(chc);

            if (arstr.GetLength(0) != 2)
            {
                if (!silent)
                    MessageBox.Show(this, DtStrings.ERR_PARSE_TIME_STRING, DtStrings.WARNING_HEAD,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }

            try
            {
                // Time part with its own brackets removed, so "(t)" becomes "t".
                str[0] = DeleteUnusedBrackets(arstr[0]);
                // Takes the text between the first '[' and the first ']'; a missing ']' gives a
                // negative length and throws into the catch below.
                str[1] = arstr[1].Substring(arstr[1].IndexOf("[", 0) + 1, arstr[1].IndexOf("]", 0) - arstr[1].IndexOf("[", 0) - 1);
                // Everything after ']' is the value; with "[2] 1.5" this is " 1.5", trimmed to
                // "1.5" below.
                str[2] = arstr[1].Substring(arstr[1].IndexOf("]", 0) + 1);

                for (int i = 0; i < str.GetLength(0); i++)
                    str[i] = str[i].Trim();

                // ValueType is used as an enum by BuildTimeString. str[1] therefore becomes the
                // member name for a defined number and stays the digits otherwise. A non-integer
                // throws into the catch.
                ValueType v = (ValueType)Int32.Parse(str[1]);
                str[1] = v.ToString();  // To catch VALUE types
            }
            catch
            {
                // silent suppresses only the message; the null result is the same either way.
                if (!silent)
                    MessageBox.Show(this, DtStrings.ERR_PARSE_TIME_STRING, DtStrings.WARNING_HEAD,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }

            return str;
        }

        protected string BuildTimeString(string sTime, ValueType eType, string sValue)
        {
            // The type is written as its integer; sValue is inserted unchanged, with no decimal
            // separator conversion.
            return string.Format("(({0}),[{1}] {2})", sTime, (int)eType, sValue);
        }

        protected string BuildTimeString(string sTime, string sType, string sValue)
        {
            // Stored values always use '.', so under a culture whose separator is ',' the text
            // "1,5" is written as "1.5".
            string sVal = sValue.Replace(decimalSep, ".");
            // IsDefined matches the member name exactly, so an unknown name, wrong case or digits
            // return null even though Parse below would ignore case.
            if (Enum.IsDefined(typeof(ValueType), sType))
                return string.Format("(({0}),[{1}] {2})", sTime, (int)(ValueType)Enum.Parse(typeof(ValueType), sType, true), sVal);
            else return null;
        }

        /// <summary>
        /// The type number is written without checking it against ValueType.
        /// </summary>
        protected string BuildTimeString(string sTime, int nType, string sValue)
        {
            string sVal = sValue.Replace(decimalSep, ".");
            return string.Format("(({0}),[{1}] {2})", sTime, nType, sVal);
        }

        /// <summary>
        /// Derived forms override this to read sProperty into their controls; the base only reports
        /// whether there is anything to read.
        /// </summary>
        protected virtual bool ScanPropertyString()
        {
            if (sProperty == null) return false;

            /* Board specific datatypes will be scanned by their children */

            return true;
        }

        /// <summary>
        /// Derived forms override this to write their controls back into sProperty; false means no
        /// property string was set.
        /// </summary>
        protected virtual bool BuildPropertyString()
        {
            if (sProperty == null) return false;

            return true;
        }

        /// <summary>
        /// Scans a string for bracket consistency
        /// </summary>
        /// <param name="sToParse">String</param>
        /// <returns></returns>
        public bool CheckBracketConsistency(string sToParse)
        {
            bool b = true;
            if (!string.IsNullOrEmpty(sToParse))
            {
                Boolean bString = false;
                int openBrackets = 0;
                int closeBrackets = 0;

                for (int i = 0; i < sToParse.Length; i++)
                {
                    switch (sToParse[i])
                    {
                        case '(':
                            if (!bString) openBrackets++;
                            break;
                        case ')':
                            if (!bString) closeBrackets++;
                            break;
                        case '"':
                        case '\'':
                            // Either quote character toggles the same flag, so a ' inside "..."
                            // ends the quoted section here.
                            bString = !bString;
                            break;
                    }
                }
                b = openBrackets == closeBrackets;
            }
            return b;
        }

        /// <summary>
        /// Splits at commas outside brackets and quotes, so "a,(b,c),'d,e'" gives "a", "(b,c)" and
        /// "'d,e'"; pieces are not trimmed, and null input returns null.
        /// </summary>
        public string[] ScanSequence(string sToParse)
        {
            if (sToParse == null) return null;

            ArrayList arrList = new ArrayList();
            int brackets = 0;
            int lastKomma = -1;
            int index = 0;
            bool isString = false;
            char stringChar = (char)0x0;

            foreach (char c in sToParse)
            {
                switch (c)
                {
                    case '(':
                        brackets++;
                        break;
                    case ')':
                        brackets--;
                        break;
                    case '\"':
                    case '\'':
                        // Remembers which quote opened the string so the other quote character
                        // inside it does not close it.
                        if (!isString)
                        {
                            isString = true;
                            stringChar = c;
                        }
                        else
                            if (c == stringChar)
                        {
                            isString = false;
                            stringChar = (char)0x0;
                        }
                        break;
                    case ',':
                        // Only top-level commas split; the piece runs from just after the previous
                        // split comma to this one, and a leading comma yields an empty first
                        // piece.
                        if (!isString && brackets == 0)
                        {
                            int iKomma = index;
                            string substr = sToParse.Substring(lastKomma + 1, iKomma - (lastKomma + 1));
                            arrList.Add(substr);
                            lastKomma = iKomma;
                        }
                        break;
                    // '*' and '+' have no effect on splitting.
                    case '*':
                        break;
                    case '+':
                        break;
                }
                index++;
            }

            // Last string behind comma not catched in string array
            if (lastKomma < sToParse.Length - 1)
            {
                // A trailing comma adds no empty last piece, so "a," gives one element and ""
                // gives an empty array.
                string substr = sToParse.Substring(lastKomma + 1);
                arrList.Add(substr);
            }

            return (string[])arrList.ToArray(typeof(string));
        }

        /// <summary>
        /// Counts '(' before the first other non-blank character, so " ( (x" gives 2; null or empty
        /// gives 0.
        /// </summary>
        public int GetNumberOfStartingOpenBrackets(string str)
        {
            int i = 0;
            if (!string.IsNullOrEmpty(str))
            {
                foreach (char c in str)
                {
                    if (c == '(')
                        ++i;
                    else if (!char.IsWhiteSpace(c))
                        break;
                }
            }
            return i;
        }

        /// <summary>
        /// Matches open and close brackets
        /// </summary>
        /// <param name="sSrc">String with open and/or close brackets in</param>
        /// <returns>Besides abortions the result always contains 2 strings.
        /// In case of the 2nd string is null there is no outer bracket found,
        /// else result[1] contains to right remaining string.
        /// </returns>
        public string[] ParseBrackets(string sSrc)
        {
            string[] ParseResult = { null, null };

            if (sSrc == null) return ParseResult;

            // With no '(' the whole string is returned and the null rest tells callers there is
            // nothing to strip.
            if (sSrc.IndexOf("(") == -1) // if sSrc has no open brackets...
            {
                ParseResult[0] = (string)sSrc.Clone();
                ParseResult[1] = null;
                return ParseResult;
            }

            int depth = 0;
            int cnt = 0;
            int cntClosed = 0;
            int closedBracketFound = sSrc.Length;
            bool start = false;

            try
            {
                foreach (char c in sSrc)
                {
                    if (c == '(')
                    {
                        // cnt is the index of the first '(' only; later opening brackets do not
                        // move it.
                        if (!start) cnt = cntClosed;
                        ++depth;
                        start = true;
                    }
                    else if (c == ')')
                    {
                        // Each ')' met while inside the group is recorded, so the last one before
                        // depth returns to zero is the matching close.
                        if (depth != 0) closedBracketFound = cntClosed;
                        --depth;
                    }

                    // Stops at the matching close, leaving any later groups in the rest string.
                    if ((start == true) && (0 == depth)) break;
                    ++cntClosed;
                }

                ParseResult[0] = (string)sSrc.Clone();
                ParseResult[1] = (string)sSrc.Clone();

                // The rest is everything after the matching close bracket, trimmed.
                ParseResult[1] = ParseResult[1].Remove(0, closedBracketFound + 1);
                ParseResult[1] = ParseResult[1].Trim();
                // Cuts off the close bracket and what follows, then the first '(' and what
                // precedes it, leaving only the group's inside.
                ParseResult[0] = ParseResult[0].Remove(closedBracketFound, ParseResult[0].Length - closedBracketFound);
                ParseResult[0] = ParseResult[0].Remove(0, cnt + 1);
                ParseResult[0] = ParseResult[0].Trim();

                // Empty results become null, so "()" returns two nulls.
                if (ParseResult[0] == "") ParseResult[0] = null;
                if (ParseResult[1] == "") ParseResult[1] = null;
            }
            catch (Exception)
            {   // if syntax is not correct, especially for enums and operator precedence
                ParseResult[0] = (string)sSrc.Clone();
                ParseResult[1] = null;
                return ParseResult;
            }
            return ParseResult;
        }
       
        /// <summary>
        /// Checks if a string has an integer value
        /// </summary>
        /// <param name="s">String</param>
        /// <returns></returns>
        public bool IsNumeric(string s)
        {
            // Digits only after trimming; signs and decimal separators fail, so "-5" and "1.5"
            // give false, while all-blank input trims to nothing and gives true.
            if (s == null) return false;
            if (0 == string.Compare(s, "")) return false;
            string str = s.Trim();
            char[] arr = str.ToCharArray();
            foreach (char c in arr)
                if (!char.IsDigit(c))
                    return false;
            return true;
        }

        /// <summary>
        /// A null keyword opens the help file's table of contents, otherwise its keyword index at
        /// that word; nothing happens when no help file name is set.
        /// </summary>
        private void ShowHelp(string keyword)
        {
            if (DatatypeInterface.sHelpFile != "")
            {
                HelpNavigator Navigator = System.Windows.Forms.HelpNavigator.TableOfContents;
                if (keyword != null) Navigator = System.Windows.Forms.HelpNavigator.KeywordIndex;
                Help.ShowHelp(this, DatatypeInterface.sHelpFile, Navigator, keyword);
            }
        }

        private void DatatypeBaseForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.F1:
                    // Handled stops the F1 key from going on to the focused control; Delete and
                    // Ctrl+A are passed on as well as raising events.
                    e.Handled = true;
                    ShowHelp(sHelpKey);
                    break;
                case Keys.Delete:
                    if (null != Delete)
                    { Delete(this, e); }
                    break;
                case Keys.A:
                    {
                        if (e.Control)
                        {
                            if (null != SelectAll)
                            { SelectAll(this, e); }
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        void DatatypeBaseForm_Load(object sender, EventArgs e)
        {
            // Load runs after the owner is set, so a child dialog opened from another datatype
            // form takes over its simple mode.
            if (Owner is DatatypeBaseForm)
            {
                this.bSimple = (Owner as DatatypeBaseForm).bSimple;
            }
        }

        void contextStripMenuItem_Click(object sender, EventArgs e)
        {
            // The items are told apart by reference, so each menu field must hold the instance
            // that was added to ctxMenu.
            if (object.ReferenceEquals(cutToolStripMenuItem, sender))
            {
                if (null != Cut)
                {
                    Cut(this, e);
                }
            }
            else if (object.ReferenceEquals(copyToolStripMenuItem, sender))
            {
                if (null != Copy)
                {
                    Copy(this, e);
                }
            }
            else if (object.ReferenceEquals(pasteToolStripMenuItem, sender))
            {
                if (null != Paste)
                {
                    Paste(this, e);
                }
            }
            else if (object.ReferenceEquals(deleteToolStripMenuItem, sender))
            {
                if (null != Delete)
                {
                    Delete(this, e);
                }
            }
            else if (object.ReferenceEquals(pasteHereToolStripMenuItem, sender))
            {
                if (null != PasteHere)
                {
                    PasteHere(this, e);
                }
            }
        }

    } // public class DatatypeBaseForm
} // namespace DrataVan
