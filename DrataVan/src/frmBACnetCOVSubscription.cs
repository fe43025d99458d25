/*
 * Edits a change-of-value subscription held as a bracketed text string in sProperty. On load the
 * string is split into a recipient pair, a monitored property reference, a confirmed-notification
 * flag, a time remaining and an optional increment, and each part is pushed into its control. On
 * OK the controls are read back into a string of the same shape. Bracket stripping and splitting
 * come from the base form's DeleteUnusedBrackets and ScanSequence. The recipient and property
 * reference are handed to embedded controls as sub-strings.
 */
namespace DrataVan
{
	using System;
    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;

    using ExtendedComponents;

	public class frmBACnetCOVSubscription : DatatypeBaseForm
	{
        private System.Windows.Forms.Button bu_Cancel;
        private System.Windows.Forms.Button bu_OK;
        private System.Windows.Forms.Panel pa_Seperator_001;
        private System.Windows.Forms.GroupBox grpRecipient;
        private System.Windows.Forms.GroupBox grpPropRef;
        private System.Windows.Forms.Label txtRecProcess;
        private ExtendedComponents.ExtNumericUpDown nudRecProcess;
	    private ctrlBACnetRecipient ctrlRecipient;
        private ExtendedComponents.ExtNumericUpDown nudTime;
        private System.Windows.Forms.Label txtTime;
        private ExtendedComponents.ExtNumericUpDown nudCovIncr;
        private System.Windows.Forms.Label txtCovIncr;
	    private ctrlBACnetObjPropReference ctrPropRef;
        private System.Windows.Forms.CheckBox cbiConfNotif;

        /// <summary>
        /// Null, empty or "---" input becomes "" and counts as success. Input with fewer than four
        /// top-level fields leaves every control as it was and still returns true.
        /// </summary>
        override protected bool ScanPropertyString()
		{
            if(this.sProperty == null || this.sProperty == "" || this.sProperty == "---")
            {
                this.sProperty = "";
                return true;
            }

            // The stripped string is checked again because stripping can itself leave an empty
            // string or "---".
            this.sProperty = this.DeleteUnusedBrackets(this.sProperty);
            if(this.sProperty == null || this.sProperty == "" || this.sProperty == "---")
            {
                this.sProperty = "";
                return true;
            }

            string[] sSplit = this.ScanSequence(this.sProperty);
            if(sSplit != null && sSplit.Length >= 4)
            {
                string help = this.DeleteUnusedBrackets(sSplit[0]);
                if(help != null && help != "")
                {
                    string[] hsplit = this.ScanSequence(help);
                    // The first field must split into exactly two parts, the recipient text and
                    // the process number; any other count leaves both the recipient and the
                    // process untouched.
                    if(hsplit != null && hsplit.Length == 2)
                    {
                        this.ctrlRecipient.PropertyString = hsplit[0];
                
                        // A non-numeric process leaves nudRecProcess at its old value, while a
                        // non-numeric time below resets nudTime to 0. A number outside a control's
                        // Minimum/Maximum makes the Value setter throw, which ends the scan.
                        if(this.IsNumeric(hsplit[1]))
                        {
                            this.nudRecProcess.Value = Int32.Parse(hsplit[1]);
                        }
                    }
                }
    
                this.ctrPropRef.PropertyString = sSplit[1];
                // Only "T" or "1" checks the box; anything else, such as "F", clears it.
                this.cbiConfNotif.Checked = (sSplit[2] == "T" || sSplit[2] == "1");
        
                if(this.IsNumeric(sSplit[3]))
                {
                    this.nudTime.Value = Int32.Parse(sSplit[3]);
                }
                else
                {
                    this.nudTime.Value = 0;
                }

                // new issue R31-DSP-0040-2, only in version > 1
                if(sSplit.Length > 4)
                {
                    // The fifth field is optional. Its '.' is swapped for decimalSep before
                    // parsing, mirroring BuildPropertyString, which swaps decimalSep back to '.'.
                    // A FormatException leaves the increment unchanged.
                    try
                    {
                        decimal result = Convert.ToDecimal(sSplit[4].Replace(".", decimalSep));
                        this.nudCovIncr.Value = result;
                    }
                    catch(System.FormatException e)
                    {
                        string newErr = e.ToString();
                    }
                }
            }

            return true;
		}
		
		/// <summary>
		/// Returns false only when sProperty is null, and leaves it null. Otherwise it writes
		/// "((recipient,process),reference,T|F,time)", with ",increment" added before the closing
		/// bracket. Numbers are taken from the controls' Text, not from Value.
		/// </summary>
		override protected bool BuildPropertyString()
		{
            if(this.sProperty == null) return false;
            
            this.sProperty = "(";

            this.sProperty = this.sProperty + "(" + this.ctrlRecipient.PropertyString + ",";
            this.sProperty = this.sProperty + this.nudRecProcess.Text + "),";
           
            this.sProperty = this.sProperty + this.ctrPropRef.PropertyString + ",";
            this.sProperty += this.cbiConfNotif.Checked ? "T," : "F,";
            this.sProperty += this.nudTime.Text;

            // new issue R31-DSP-0040-2, only in version > 1
            if(this.nudCovIncr.Value != 0)
            {
                // A zero increment writes no fifth field, so scanning the result later leaves the
                // increment control unchanged.
                this.sProperty = this.sProperty + "," +
                    this.nudCovIncr.Text.Replace(decimalSep, ".");
            }

            this.sProperty += ")";

            return true;
		}
        
		private System.ComponentModel.Container components = null;


		public frmBACnetCOVSubscription()
		{
			this.InitializeComponent();

			this.ToFlatStyle(this.Controls);
		}


		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		private void InitializeComponent()
		{
            this.bu_Cancel = new System.Windows.Forms.Button();
            this.bu_OK = new System.Windows.Forms.Button();
            this.pa_Seperator_001 = new System.Windows.Forms.Panel();
            this.grpRecipient = new System.Windows.Forms.GroupBox();
            this.nudRecProcess = new ExtendedComponents.ExtNumericUpDown();
            this.txtRecProcess = new System.Windows.Forms.Label();
            this.ctrlRecipient = new DrataVan.ctrlBACnetRecipient();
            this.grpPropRef = new System.Windows.Forms.GroupBox();
            this.ctrPropRef = new DrataVan.ctrlBACnetObjPropReference();
            this.nudTime = new ExtendedComponents.ExtNumericUpDown();
            this.txtTime = new System.Windows.Forms.Label();
            this.cbiConfNotif = new System.Windows.Forms.CheckBox();
            this.nudCovIncr = new ExtendedComponents.ExtNumericUpDown();
            this.txtCovIncr = new System.Windows.Forms.Label();
            this.grpRecipient.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudRecProcess)).BeginInit();
            this.grpPropRef.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudCovIncr)).BeginInit();
            this.SuspendLayout();
            // 
            // bu_Cancel
            // 
            this.bu_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bu_Cancel.Location = new System.Drawing.Point(264, 504);
            this.bu_Cancel.Name = "bu_Cancel";
            this.bu_Cancel.Size = new System.Drawing.Size(72, 23);
            this.bu_Cancel.TabIndex = 1;
            this.bu_Cancel.Text = "Cancel";
            // 
            // bu_OK
            // 
            this.bu_OK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bu_OK.Location = new System.Drawing.Point(184, 504);
            this.bu_OK.Name = "bu_OK";
            this.bu_OK.Size = new System.Drawing.Size(72, 23);
            this.bu_OK.TabIndex = 0;
            this.bu_OK.Text = "OK";
            this.bu_OK.Click += new System.EventHandler(this.bu_OK_Click);
            // 
            // pa_Seperator_001
            // 
            this.pa_Seperator_001.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pa_Seperator_001.Location = new System.Drawing.Point(8, 488);
            this.pa_Seperator_001.Name = "pa_Seperator_001";
            this.pa_Seperator_001.Size = new System.Drawing.Size(336, 4);
            this.pa_Seperator_001.TabIndex = 24;
            // 
            // grpRecipient
            // 
            this.grpRecipient.Controls.Add(this.nudRecProcess);
            this.grpRecipient.Controls.Add(this.txtRecProcess);
            this.grpRecipient.Controls.Add(this.ctrlRecipient);
            this.grpRecipient.Location = new System.Drawing.Point(8, 8);
            this.grpRecipient.Name = "grpRecipient";
            this.grpRecipient.Size = new System.Drawing.Size(328, 184);
            this.grpRecipient.TabIndex = 2;
            this.grpRecipient.TabStop = false;
            this.grpRecipient.Text = "Recipient";
            // 
            // nudRecProcess
            // 
            this.nudRecProcess.Location = new System.Drawing.Point(152, 145);
            this.nudRecProcess.Maximum = new decimal(new int[] {
            4194302,
            0,
            0,
            0});
            this.nudRecProcess.Name = "nudRecProcess";
            this.nudRecProcess.TabIndex = 42;
            // 
            // txtRecProcess
            // 
            this.txtRecProcess.Location = new System.Drawing.Point(16, 144);
            this.txtRecProcess.Name = "txtRecProcess";
            this.txtRecProcess.TabIndex = 1;
            this.txtRecProcess.Text = "Recipient Process:";
            this.txtRecProcess.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ctrlRecipient
            // 
            this.ctrlRecipient.Location = new System.Drawing.Point(16, 24);
            this.ctrlRecipient.Name = "ctrlRecipient";
            this.ctrlRecipient.PropertyString = "([0] (device,0))";
            this.ctrlRecipient.Size = new System.Drawing.Size(264, 112);
            this.ctrlRecipient.TabIndex = 0;
            // 
            // grpPropRef
            // 
            this.grpPropRef.Controls.Add(this.ctrPropRef);
            this.grpPropRef.Location = new System.Drawing.Point(8, 200);
            this.grpPropRef.Name = "grpPropRef";
            this.grpPropRef.Size = new System.Drawing.Size(328, 192);
            this.grpPropRef.TabIndex = 3;
            this.grpPropRef.TabStop = false;
            this.grpPropRef.Text = "Monitored Property Reference";
            // 
            // ctrPropRef
            // 
            this.ctrPropRef.Location = new System.Drawing.Point(16, 24);
            this.ctrPropRef.Name = "ctrPropRef";
            this.ctrPropRef.PropertyString = "";
            this.ctrPropRef.Size = new System.Drawing.Size(296, 160);
            this.ctrPropRef.TabIndex = 0;
            // 
            // nudTime
            // 
            this.nudTime.Location = new System.Drawing.Point(200, 424);
            this.nudTime.Maximum = new decimal(new int[] {
            4194302,
            0,
            0,
            0});
            this.nudTime.Name = "nudTime";
            this.nudTime.TabIndex = 6;
            // 
            // txtTime
            // 
            this.txtTime.Location = new System.Drawing.Point(16, 424);
            this.txtTime.Name = "txtTime";
            this.txtTime.TabIndex = 5;
            this.txtTime.Text = "Time remaining:";
            this.txtTime.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cbiConfNotif
            // 
            this.cbiConfNotif.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbiConfNotif.Location = new System.Drawing.Point(16, 400);
            this.cbiConfNotif.Name = "cbiConfNotif";
            this.cbiConfNotif.Size = new System.Drawing.Size(296, 24);
            this.cbiConfNotif.TabIndex = 4;
            this.cbiConfNotif.Text = "Issue confirmed Notifications:";
            // 
            // nudCovIncr
            // 
            this.nudCovIncr.DecimalPlaces = 4;
            this.nudCovIncr.Location = new System.Drawing.Point(200, 448);
            this.nudCovIncr.Maximum = new decimal(new int[] {
            4194302,
            0,
            0,
            0});
            this.nudCovIncr.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.nudCovIncr.Name = "nudCovIncr";
            this.nudCovIncr.TabIndex = 44;
            // 
            // txtCovIncr
            // 
            this.txtCovIncr.Location = new System.Drawing.Point(16, 448);
            this.txtCovIncr.Name = "txtCovIncr";
            this.txtCovIncr.TabIndex = 45;
            this.txtCovIncr.Text = "COV-Increment:";
            this.txtCovIncr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // frmBACnetCOVSubscription
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bu_Cancel;
            this.ClientSize = new System.Drawing.Size(346, 536);
            this.Controls.Add(this.txtCovIncr);
            this.Controls.Add(this.nudCovIncr);
            this.Controls.Add(this.cbiConfNotif);
            this.Controls.Add(this.nudTime);
            this.Controls.Add(this.txtTime);
            this.Controls.Add(this.grpPropRef);
            this.Controls.Add(this.grpRecipient);
            this.Controls.Add(this.bu_Cancel);
            this.Controls.Add(this.bu_OK);
            this.Controls.Add(this.pa_Seperator_001);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmBACnetCOVSubscription";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "BACnetCOVSubscription";
            this.Load += new System.EventHandler(this.frmBACnetCOVSubscription_Load);
            this.grpRecipient.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.nudRecProcess)).EndInit();
            this.grpPropRef.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.nudTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudCovIncr)).EndInit();
            this.ResumeLayout(false);

        }

		/// <summary>
		/// Exceptions from parsing are swallowed, so a malformed string leaves filled whatever
		/// controls were set before the failure.
		/// </summary>
		private void frmBACnetCOVSubscription_Load(object sender, System.EventArgs e)
		{
			try
			{
				this.ScanPropertyString();
			}
			catch
			{
			}
		}

		/// <summary>
		/// The designer gives this button DialogResult.Cancel, so the OK result comes from this
		/// assignment, made after the string is built.
		/// </summary>
		private void bu_OK_Click(object sender, System.EventArgs e)
		{
			this.BuildPropertyString();
            this.DialogResult = DialogResult.OK;
		}
	}
}
