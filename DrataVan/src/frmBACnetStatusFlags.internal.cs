/*
 * Shows four status flags as check boxes and converts them to and from the text kept in the
 * inherited sProperty field. On load, ScanPropertyString reads sProperty into the boxes and any
 * exception it throws is swallowed. The OK button rebuilds sProperty with BuildPropertyString and
 * closes the dialog with DialogResult.OK, while Cancel closes it without touching sProperty.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using DrataVan.Strings;

namespace DrataVan
{
	/// <summary>
	/// WindowsForm surface to enter a BACnetStatusFlags
	/// </summary>
	public class frmBACnetStatusFlags : DatatypeBaseForm
	{
		#region Window-Layout
		private System.Windows.Forms.Panel pa_Seperator_001;
		private System.Windows.Forms.Button bu_Cancel;
		private System.Windows.Forms.Button bu_OK;
		private System.Windows.Forms.CheckBox cbInAlarm;
		private System.Windows.Forms.CheckBox cbFault;
		private System.Windows.Forms.CheckBox cbOverridden;
		private System.Windows.Forms.CheckBox cbOutOfService;
		private System.ComponentModel.Container components = null;
		#endregion
		public frmBACnetStatusFlags()
		{
			InitializeComponent();
			ToFlatStyle(this.Controls);	//to Flatstyle for Win98/ME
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

		#region WindowsFormsDesigner
		private void InitializeComponent()
		{
			this.pa_Seperator_001 = new System.Windows.Forms.Panel();
			this.bu_Cancel = new System.Windows.Forms.Button();
			this.bu_OK = new System.Windows.Forms.Button();
			this.cbInAlarm = new System.Windows.Forms.CheckBox();
			this.cbFault = new System.Windows.Forms.CheckBox();
			this.cbOverridden = new System.Windows.Forms.CheckBox();
			this.cbOutOfService = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// pa_Seperator_001
			// 
			this.pa_Seperator_001.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pa_Seperator_001.Location = new System.Drawing.Point(8, 128);
			this.pa_Seperator_001.Name = "pa_Seperator_001";
			this.pa_Seperator_001.Size = new System.Drawing.Size(192, 4);
			this.pa_Seperator_001.TabIndex = 19;
			// 
			// bu_Cancel
			// 
			this.bu_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bu_Cancel.Location = new System.Drawing.Point(120, 144);
			this.bu_Cancel.Name = "bu_Cancel";
			this.bu_Cancel.TabIndex = 23;
			this.bu_Cancel.Text = "Cancel";
			// 
			// bu_OK
			// 
			this.bu_OK.Location = new System.Drawing.Point(40, 144);
			this.bu_OK.Name = "bu_OK";
			this.bu_OK.TabIndex = 22;
			this.bu_OK.Text = "OK";
			this.bu_OK.Click += new System.EventHandler(this.bu_OK_Click);
			// 
			// cbInAlarm
			// 
			this.cbInAlarm.Location = new System.Drawing.Point(8, 8);
			this.cbInAlarm.Name = "cbInAlarm";
			this.cbInAlarm.Size = new System.Drawing.Size(160, 24);
			this.cbInAlarm.TabIndex = 24;
			this.cbInAlarm.Text = "In Alarm";
			// 
			// cbFault
			// 
			this.cbFault.Location = new System.Drawing.Point(8, 34);
			this.cbFault.Name = "cbFault";
			this.cbFault.Size = new System.Drawing.Size(160, 24);
			this.cbFault.TabIndex = 25;
			this.cbFault.Text = "Fault";
			// 
			// cbOverridden
			// 
			this.cbOverridden.Location = new System.Drawing.Point(8, 60);
			this.cbOverridden.Name = "cbOverridden";
			this.cbOverridden.Size = new System.Drawing.Size(160, 24);
			this.cbOverridden.TabIndex = 26;
			this.cbOverridden.Text = "Overridden";
			// 
			// cbOutOfService
			// 
			this.cbOutOfService.Location = new System.Drawing.Point(8, 86);
			this.cbOutOfService.Name = "cbOutOfService";
			this.cbOutOfService.Size = new System.Drawing.Size(160, 24);
			this.cbOutOfService.TabIndex = 27;
			this.cbOutOfService.Text = "Out of Service";
			// 
			// frmBACnetStatusFlags
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6, 13);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.bu_Cancel;
			this.ClientSize = new System.Drawing.Size(208, 173);
			this.Controls.Add(this.cbOutOfService);
			this.Controls.Add(this.cbOverridden);
			this.Controls.Add(this.cbFault);
			this.Controls.Add(this.cbInAlarm);
			this.Controls.Add(this.bu_Cancel);
			this.Controls.Add(this.bu_OK);
			this.Controls.Add(this.pa_Seperator_001);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmBACnetStatusFlags";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "BACnetStatusFlags";
			this.Load += new System.EventHandler(this.frmBACnetStatusFlags_Load);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Accepts a comma list of four tokens, with or without parentheses, and only t, T and 1
		/// count as set; for example "(T, 0, 1, f)" checks In Alarm and Overridden and clears Fault
		/// and Out of Service.
		/// </summary>
		protected override bool ScanPropertyString()
		{
			// null, empty-String and "---" are valid input-data and will be set to empty
			if (sProperty == null || sProperty == "" || sProperty == "---")
			{
				sProperty = "";
				return true;
			}
			
			char[] cTrim = new char[]{',' };
			string[] sTemp;
			
			// Delete Bracket chars
			sProperty = sProperty.Replace('(',' ');
			sProperty = sProperty.Replace(')',' ');

			// split into appropriate amount of elements		
			sTemp = sProperty.Split(cTrim, 4);
			// Split keeps at most four parts, so extra commas stay inside the last part, which
			// then matches no set token and clears Out of Service; fewer than three commas fails
			// here.
			if (sTemp==null || sTemp.Length != 4 )
			{
				MessageBox.Show(this, DtStrings.ERR_PARSE_STATUS_FLAGS, DtStrings.WARNING_HEAD, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			try
			{
				// Chg 0	
				sTemp[0] = sTemp[0].Trim();
				if (sTemp[0]=="t" || sTemp[0]=="T" || sTemp[0]=="1")
					cbInAlarm.Checked=true;
				else cbInAlarm.Checked=false;
			
				// Chg 1			
				sTemp[1] = sTemp[1].Trim();
				if (sTemp[1]=="t" || sTemp[1]=="T" || sTemp[1]=="1")
					cbFault.Checked=true;
				else cbFault.Checked=false;

				// Chg 2			
				sTemp[2] = sTemp[2].Trim();
				if (sTemp[2]=="t" || sTemp[2]=="T" || sTemp[2]=="1")
					cbOverridden.Checked=true;
				else cbOverridden.Checked=false;

				// Chg 3			
				sTemp[3] = sTemp[3].Trim();
				if (sTemp[3]=="t" || sTemp[3]=="T" || sTemp[3]=="1")
					cbOutOfService.Checked=true;
				else cbOutOfService.Checked=false;			
			}
			catch
			{
				MessageBox.Show(this, DtStrings.ERR_PARSE_STATUS_FLAGS, DtStrings.WARNING_HEAD, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Writes the boxes back in the same order as 0 or 1, so only Fault checked gives
		/// "(0,1,0,0)"; a null sProperty is left as it is and false is returned.
		/// </summary>
		protected override bool BuildPropertyString()
		{
			if (sProperty == null) return false;

			sProperty = "(";
			if (cbInAlarm.Checked)
				sProperty += "1,";
			else
				sProperty += "0,";

			if (cbFault.Checked)
				sProperty += "1,";
			else
				sProperty += "0,";
			
			if (cbOverridden.Checked)
				sProperty += "1,";
			else
				sProperty += "0,";
			
			if (cbOutOfService.Checked)
				sProperty += "1";
			else
				sProperty += "0";
			
			sProperty += ")";

			return true;
		}

		#region user events
		private void bu_OK_Click(object sender, System.EventArgs e)
		{
			BuildPropertyString();
			DialogResult= DialogResult.OK;
		}

		private void frmBACnetStatusFlags_Load(object sender, System.EventArgs e)
		{
			// Parse errors are already shown by a message box inside ScanPropertyString, so
			// exceptions reaching this point are dropped and the form still opens.
			try{ScanPropertyString();}catch{}
		}
		#endregion
	}
}
