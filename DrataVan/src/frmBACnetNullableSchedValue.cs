/*
 * Edits a single scheduled value kept as text in sProperty, and uses a different input control
 * depending on TypeAny. The Load handler sets the numeric range and hides the controls that don't
 * fit. It then calls ScanPropertyString, which splits an optional "[tag]" prefix from the value
 * and fills the visible control and the radios. On OK, BuildPropertyString writes the visible
 * control's text back into sProperty, or "[0] NULL" when the NULL radio is set. The state of
 * rbNull decides whether the inputs are enabled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DrataVan
{
    /// <summary>
    /// Edits one nullable scheduled value held in sProperty. The number box, text box and combo box
    /// share one position, so the Load handler must leave only the one that fits TypeAny visible.
    /// </summary>
    public class frmBACnetNullableSchedValue : DatatypeBaseForm
    {
        private System.Windows.Forms.Button bu_Cancel;
        private System.Windows.Forms.Button bu_OK;
        private System.Windows.Forms.Panel pa_Seperator_001;
        private System.Windows.Forms.RadioButton rbNull;
        private System.Windows.Forms.RadioButton rbVal;
        private ExtendedComponents.ExtNumericUpDown nudValue;

        /// <summary>
        /// Free-text input for any TypeAny outside the four typed cases. It can hold the tag
        /// prefix, which is then written back exactly as shown.
        /// </summary>
        private System.Windows.Forms.TextBox tbValue;
        private System.Windows.Forms.ComboBox cbValue;


        /// <summary>
        /// Returns true on every path. A value that fails to parse produces no error: the numeric
        /// control keeps its previous value and the combo keeps "inactive".
        /// </summary>
        protected override bool ScanPropertyString()
        {

            // Both radios share the form as container, so checking one unchecks the other.
            // Starting from rbVal means a later switch to rbNull is a real change.
            rbVal.Checked = true;

            // Null, empty and "---" all become "", so the IndexOf, Trim and Substring calls below
            // always work on a string.
            if (sProperty == null || sProperty == "" || sProperty == "---")
            {
                sProperty = "";
            }

            //default
            cbValue.SelectedItem = "inactive";


            String sPropTemp = sProperty;

            // A ']' counts as the end of a tag only if it comes before any quote, so a bracket
            // inside quoted text stays part of the value.
            int nIndexQuote = sPropTemp.IndexOfAny(new char[] { '\'', '\"' });
            int nIndexClosingBracket = -1;
            nIndexClosingBracket = sProperty.IndexOf(']');

            // For "[2] 21.5" the bracket is at index 2, so sTag is "2" and sValue is "21.5". With
            // no bracket, or a bracket at index 0, sTag stays empty and sValue is the whole
            // trimmed text.
            String sTag = "";
            String sValue = sProperty.Trim();
            //[<Tag>] <Value>
            if ((nIndexClosingBracket > 0) && ((nIndexQuote < 0) || (nIndexClosingBracket < nIndexQuote)))
            {
                sTag = sProperty.Substring(0, nIndexClosingBracket).TrimStart(new char[] { '[' }).Trim();
                sValue = sProperty.Substring(nIndexClosingBracket + 1).Trim();

            }

            //Assume null
            ValueType TagVal = ValueType.Null;

            // Only the default branch uses sTag. The typed branches parse sValue alone, so a tag
            // in front of a number is dropped here and is not written back by BuildPropertyString.
            switch (TypeAny)
            {

                case AnyType.Unsigned:
                    TagVal = ValueType.Unsigned;
                    uint nValU;
                    // Parsing fails for negatives, fractions such as "1.5" and anything above
                    // uint.MaxValue. Any value that parses fits the 0..uint.MaxValue range the
                    // Load handler sets.
                    if (UInt32.TryParse(sValue, out nValU))
                        nudValue.Value = Convert.ToDecimal(nValU);
                    else TagVal = ValueType.Null;
                    break;
                case AnyType.Signed:
                    TagVal = ValueType.Signed;
                    int nValS;
                    // The int range set in Load matches Int32, so any parsed value fits the
                    // control.
                    if (Int32.TryParse(sValue, out nValS))
                        nudValue.Value = Convert.ToDecimal(nValS);
                    else TagVal = ValueType.Null;
                    break;
                case AnyType.Real:
                    TagVal = ValueType.Real;
                    // The value text always uses '.', but float.TryParse reads the current
                    // culture. With a ',' separator, "21.5" becomes "21,5" before parsing.
                    string valZ = sValue.Replace(".", decimalSep);

                    float nValR;
                    // Convert.ToDecimal(float) keeps about seven significant digits, so
                    // "123456.789" is shown as 123456.8.
                    if (float.TryParse(valZ, out nValR))
                        nudValue.Value = Convert.ToDecimal(nValR);
                    else TagVal = ValueType.Null;
                    break;
                // Text that matches neither the active nor the inactive forms keeps the "inactive"
                // default chosen before the switch.
                case AnyType.BinaryPV:
                    TagVal = ValueType.Enumerated;
                    // Accepts "active", "1" or any text starting with T or t, such as "true". The
                    // inactive branch accepts "inactive", "0" or text starting with F or f.
                    if (sValue == "active" || sValue == "1" || (sValue.Length > 0 && sValue.ToUpper()[0] == 'T'))
                    {
                        cbValue.SelectedItem = "active";
                    }
                    else
                        if (sValue == "inactive" || sValue == "0" || (sValue.Length > 0 && sValue.ToUpper()[0] == 'F'))
                        {
                            cbValue.SelectedItem = "inactive";
                        }
                        else TagVal = ValueType.Null;
                    break;

                default: //Assume null
                    // Enum.IsDefined matches names case-sensitively, so a tag is parsed only when
                    // its case matches exactly, even though Parse ignores case.
                    if (Enum.IsDefined(typeof(ValueType), sTag) == true) TagVal = (ValueType)Enum.Parse(typeof(ValueType), sTag, true);

                    // Puts the tag back in front of the value so the free text shows it as it was
                    // read.
                    if (string.IsNullOrEmpty(sTag)) 
                        tbValue.Text = sValue;
                    else
                        tbValue.Text = string.Format("[{0}] {1}", sTag,sValue);

                    break;
                    
            }


            // NULL is chosen from the value text for every type, ignoring case, so "[0] NULL" and
            // "null" both select it.
            if (sValue.ToUpper() == "NULL")
            {
                // For the typed fields "NULL" fails to parse, so the input keeps its earlier value
                // and is then disabled by the call below.
                rbNull.Checked = true;
            }
            else
            {
                rbVal.Checked = true;
            }

            // Syncs the enabled state of the inputs even when neither radio change raised the
            // event.
            rbNull_CheckedChanged(null, null);

            return true;
        }
        
        /// <summary>
        /// Returns false without writing anything when sProperty is null. ScanPropertyString turns
        /// a null into "", so after a scan this only happens if sProperty was reset to null.
        /// </summary>
        protected override bool BuildPropertyString()
        {

            if (sProperty == null) return false;

            if (rbNull.Checked)
            {
                // Only the null case is written with a bracketed tag. The other branches write the
                // bare value text.
                sProperty = "[0] NULL";
            }
            else
            {
                //Assume something weird
                string sTempVal = "";
                ValueType TagVal = ValueType.Null;

                switch (TypeAny)
                {

                    case AnyType.Unsigned:
                        TagVal = ValueType.Unsigned;
                        sTempVal = nudValue.Text;
                        break;
                    case AnyType.Signed:
                        TagVal = ValueType.Signed;
                        sTempVal = nudValue.Text;
                        break;
                    // Mapping decimalSep back to '.' undoes the replacement done in
                    // ScanPropertyString. With a ',' culture, "21,5" is stored with '.'.
                    case AnyType.Real:
                        TagVal = ValueType.Real;

                        //Use '.' as decimal separator
                        sTempVal = nudValue.Text.Replace(decimalSep, ".");
                        break;
                    case AnyType.BinaryPV:
                        TagVal = ValueType.Enumerated;
                        // The combo is editable, so text the user types that is neither item is
                        // written as it is.
                        sTempVal = cbValue.Text;
                        break;
                    default: //Assume null
                        // Free text equal to "null" in any case is stored in the same form as the
                        // NULL radio.
                        sTempVal = ((string)tbValue.Text.ToUpper().Trim() == "NULL") ? "[0] NULL" : tbValue.Text;
                        break;

                }

                sProperty = sTempVal;

            }
            return true;

        }

        /// <summary>
        /// Stays null because InitializeComponent creates no container, and Dispose checks for
        /// that.
        /// </summary>
        private System.ComponentModel.Container components = null;

        #region prop
        public frmBACnetNullableSchedValue()
        {
            InitializeComponent();
            ToFlatStyle(Controls);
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

        #region Designer - Generated Code
        private void InitializeComponent()
        {
            this.bu_Cancel = new System.Windows.Forms.Button();
            this.bu_OK = new System.Windows.Forms.Button();
            this.pa_Seperator_001 = new System.Windows.Forms.Panel();
            this.rbNull = new System.Windows.Forms.RadioButton();
            this.rbVal = new System.Windows.Forms.RadioButton();
            this.nudValue = new ExtendedComponents.ExtNumericUpDown();
            this.tbValue = new System.Windows.Forms.TextBox();
            this.cbValue = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.nudValue)).BeginInit();
            this.SuspendLayout();
            // 
            // bu_Cancel
            // 
            this.bu_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bu_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bu_Cancel.Location = new System.Drawing.Point(106, 100);
            this.bu_Cancel.Name = "bu_Cancel";
            this.bu_Cancel.Size = new System.Drawing.Size(75, 23);
            this.bu_Cancel.TabIndex = 1;
            this.bu_Cancel.Text = "Cancel";
            this.bu_Cancel.Click += new System.EventHandler(this.bu_Cancel_Click);
            // 
            // bu_OK
            // 
            this.bu_OK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bu_OK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bu_OK.Location = new System.Drawing.Point(26, 100);
            this.bu_OK.Name = "bu_OK";
            this.bu_OK.Size = new System.Drawing.Size(75, 23);
            this.bu_OK.TabIndex = 0;
            this.bu_OK.Text = "OK";
            this.bu_OK.Click += new System.EventHandler(this.bu_OK_Click);
            // 
            // pa_Seperator_001
            // 
            this.pa_Seperator_001.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pa_Seperator_001.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pa_Seperator_001.Location = new System.Drawing.Point(8, 84);
            this.pa_Seperator_001.Name = "pa_Seperator_001";
            this.pa_Seperator_001.Size = new System.Drawing.Size(178, 4);
            this.pa_Seperator_001.TabIndex = 24;
            // 
            // rbNull
            // 
            this.rbNull.AutoSize = true;
            this.rbNull.Location = new System.Drawing.Point(25, 52);
            this.rbNull.Name = "rbNull";
            this.rbNull.Size = new System.Drawing.Size(53, 17);
            this.rbNull.TabIndex = 3;
            this.rbNull.TabStop = true;
            this.rbNull.Text = "NULL";
            this.rbNull.UseVisualStyleBackColor = true;
            this.rbNull.CheckedChanged += new System.EventHandler(this.rbNull_CheckedChanged);
            // 
            // rbVal
            // 
            this.rbVal.AutoSize = true;
            this.rbVal.Location = new System.Drawing.Point(25, 13);
            this.rbVal.Name = "rbVal";
            this.rbVal.Size = new System.Drawing.Size(28, 17);
            this.rbVal.TabIndex = 2;
            this.rbVal.TabStop = true;
            this.rbVal.Text = " ";
            this.rbVal.UseVisualStyleBackColor = true;
            // 
            // nudValue
            // 
            this.nudValue.Location = new System.Drawing.Point(47, 13);
            this.nudValue.Name = "nudValue";
            this.nudValue.Size = new System.Drawing.Size(120, 20);
            this.nudValue.TabIndex = 25;
            // 
            // tbValue
            // 
            this.tbValue.Location = new System.Drawing.Point(47, 13);
            this.tbValue.Name = "tbValue";
            this.tbValue.Size = new System.Drawing.Size(100, 20);
            this.tbValue.TabIndex = 26;
            // 
            // cbValue
            // 
            this.cbValue.FormattingEnabled = true;
            this.cbValue.Items.AddRange(new object[] {
            "inactive",
            "active"});
            this.cbValue.Location = new System.Drawing.Point(47, 13);
            this.cbValue.Name = "cbValue";
            this.cbValue.Size = new System.Drawing.Size(121, 21);
            this.cbValue.TabIndex = 27;
            // 
            // frmBACnetNullableSchedValue
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bu_Cancel;
            this.ClientSize = new System.Drawing.Size(188, 135);
            this.Controls.Add(this.cbValue);
            this.Controls.Add(this.tbValue);
            this.Controls.Add(this.nudValue);
            this.Controls.Add(this.rbNull);
            this.Controls.Add(this.bu_Cancel);
            this.Controls.Add(this.bu_OK);
            this.Controls.Add(this.pa_Seperator_001);
            this.Controls.Add(this.rbVal);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmBACnetNullableSchedValue";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Value";
            this.Load += new System.EventHandler(this.frmBACnetNullableSchedValue_Load);
            ((System.ComponentModel.ISupportInitialize)(this.nudValue)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion


        /// <summary>
        /// Ranges are set before ScanPropertyString so that parsed values land inside them. The
        /// catch discards any exception from either step, and the dialog opens with whatever had
        /// been filled by then.
        /// </summary>
        private void frmBACnetNullableSchedValue_Load(object sender, EventArgs e)
        {
            try
            {
                switch (TypeAny)
                {
                    case AnyType.Real:
                        // All 96 bits set with scale 0 give the full decimal range,
                        // ±79228162514264337593543950335.
                        nudValue.Minimum = new decimal(-1, -1, -1, true, 0);
                        nudValue.Maximum = new decimal(-1, -1, -1, false, 0);

                        nudValue.DecimalPlaces = 4;
                        cbValue.Hide();
                        tbValue.Hide();
                        break;

                    // Only the combo is shown here, so nudValue's range is left untouched.
                    case AnyType.BinaryPV:
                        nudValue.Hide();
                        tbValue.Hide();
                        break;


                    case AnyType.Unsigned:
                        // The minimum is 0, so the full unsigned range can be entered.
                        nudValue.Minimum = 0;
                        nudValue.Maximum = Convert.ToDecimal(uint.MaxValue);

                        nudValue.DecimalPlaces = 0;
                        cbValue.Hide();
                        tbValue.Hide();
                        break;

                    case AnyType.Signed:
                        nudValue.Minimum = Convert.ToDecimal(int.MinValue);
                        nudValue.Maximum = Convert.ToDecimal(int.MaxValue);

                        nudValue.DecimalPlaces = 0;
                        cbValue.Hide();
                        tbValue.Hide();
                        break;

                    // Any other TypeAny shows only the free-text box.
                    default:
                        cbValue.Hide();
                        nudValue.Hide();
                        break;

                }
                ScanPropertyString();

            }
            catch
            {

            }
        }

        private void bu_OK_Click(object sender, EventArgs e)
        {
            // The dialog result becomes OK whatever BuildPropertyString returns.
            BuildPropertyString();

            // The designer gives bu_OK a DialogResult of Cancel. Setting OK here is what makes the
            // caller see the edit as accepted.
            DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        /// <summary>
        /// Closing with Cancel comes from the button's DialogResult and the form's CancelButton, so
        /// nothing here needs to run. sProperty keeps whatever ScanPropertyString left in it.
        /// </summary>
        private void bu_Cancel_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// ScanPropertyString calls this with null arguments. It reads only rbNull, so the
        /// arguments are unused. All three inputs are toggled, including the ones hidden by Load.
        /// </summary>
        private void rbNull_CheckedChanged(object sender, EventArgs e)
        {
            tbValue.Enabled = !rbNull.Checked;
            cbValue.Enabled = !rbNull.Checked;
            nudValue.Enabled = !rbNull.Checked;
        }

    }
}
