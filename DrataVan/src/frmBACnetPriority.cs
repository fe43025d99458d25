/*
 * Edits a three-number priority value in a dialog. On load, ScanPropertyString splits the
 * inherited sProperty text, such as "(5,3,200)", into three spinners limited to 0..255. On OK,
 * BuildPropertyString writes the text again in the same order and the dialog closes with
 * DialogResult.OK. Both methods use the order off-normal, fault, normal.
 */
using System; 
using System.Drawing; 
using System.ComponentModel; 
using System.Windows.Forms; 

using DrataVan.Strings;

namespace DrataVan
{
	/// <summary>
	/// Summary description for frmBACnetPriority
	/// </summary>
	public class frmBACnetPriority : DrataVan.DatatypeBaseForm 
	{ 
		private System.Windows.Forms.Button bu_Cancel;
		private System.Windows.Forms.Button bu_OK;
		private System.Windows.Forms.Panel pa_Seperator_001;
		private ExtendedComponents.ExtNumericUpDown ud_OffNormal;
		private ExtendedComponents.ExtNumericUpDown ud_Normal;
		private ExtendedComponents.ExtNumericUpDown ud_Fault;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;

		protected override bool ScanPropertyString()
		{
			// Empty property_list --> just do nothing.
			if(sProperty == null || sProperty == "" || sProperty == "---")
			{
				// A null, empty or "---" value counts as no value and is stored as "". It is
				// accepted, so the spinners keep their designer defaults.
				sProperty = "";
				return true;
			}
			char[] separators;
			string[] strTmps;

			char[] tmp =new char[1];
			tmp[0] = ',';
			separators = tmp;

			// delete braces from string.
			sProperty = sProperty.Replace('(', ' ');
			sProperty = sProperty.Replace(')', ' ');

			// The count of 3 keeps any extra commas in the last part. For example, "1,2,3,4"
			// yields "1", "2" and "3,4", so the third int.Parse fails and control lands in the
			// catch below.
			strTmps = sProperty.Split(separators, 3);

			if(strTmps == null || strTmps.Length != 3)
			{
				MessageBox.Show(this, DtStrings.ERR_PARSE_PRIORITY_VALUES, DtStrings.WARNING_HEAD, 
								MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			// Spinners set before a failing value keep their new value, since the catch only shows
			// the error and returns false.
			try
			{
				strTmps[0] = strTmps[0].Trim();
				ud_OffNormal.Value = int.Parse(strTmps[0]);

				strTmps[1] = strTmps[1].Trim();
				ud_Fault.Value = int.Parse(strTmps[1]);

				strTmps[2] = strTmps[2].Trim();
				ud_Normal.Value = int.Parse(strTmps[2]);
			}
			catch
			{
				MessageBox.Show(this, DtStrings.ERR_PARSE_PRIORITY_VALUES, DtStrings.WARNING_HEAD, 
								MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			
			return true;
		}
		

		protected override bool BuildPropertyString()
		{
			if(sProperty == null) return false;

			// Writes text such as "(5,3,200)". ScanPropertyString turns the parentheses back into
			// spaces, so the two methods round-trip.
			sProperty = "(" + ud_OffNormal.Value + "," + ud_Fault.Value
					  + "," + ud_Normal.Value + ")";

			return true;
		}

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null; 
	

		public frmBACnetPriority() 
		{
			// 
			// Required for Windows Form Designer support
			// 
			InitializeComponent(); 	
			ToFlatStyle(this.Controls);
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


		private void InitializeComponent()      
		{ 
			bu_Cancel = new System.Windows.Forms.Button();
			bu_OK = new System.Windows.Forms.Button();
			pa_Seperator_001 = new System.Windows.Forms.Panel();
			ud_OffNormal = new ExtendedComponents.ExtNumericUpDown();
			ud_Normal = new ExtendedComponents.ExtNumericUpDown();
			ud_Fault = new ExtendedComponents.ExtNumericUpDown();
			label1 = new System.Windows.Forms.Label();
			label2 = new System.Windows.Forms.Label();
			label3 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(ud_OffNormal)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(ud_Normal)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(ud_Fault)).BeginInit();
			SuspendLayout();
			// 
			// bu_Cancel
			// 
			bu_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			bu_Cancel.Location = new System.Drawing.Point(152, 104);
			bu_Cancel.Name = "bu_Cancel";
			bu_Cancel.TabIndex = 26;
			bu_Cancel.Text = "Cancel";
			// 
			// bu_OK
			// 
			bu_OK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			bu_OK.Location = new System.Drawing.Point(72, 104);
			bu_OK.Name = "bu_OK";
			bu_OK.TabIndex = 25;
			bu_OK.Text = "OK";
			bu_OK.Click += new System.EventHandler(bu_OK_Click);
			// 
			// pa_Seperator_001
			// 
			pa_Seperator_001.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			pa_Seperator_001.Location = new System.Drawing.Point(8, 88);
			pa_Seperator_001.Name = "pa_Seperator_001";
			pa_Seperator_001.Size = new System.Drawing.Size(216, 4);
			pa_Seperator_001.TabIndex = 24;
			// 
			// ud_OffNormal
			// 
			ud_OffNormal.Location = new System.Drawing.Point(104, 8);
			ud_OffNormal.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
			ud_OffNormal.Name = "ud_OffNormal";
			ud_OffNormal.TabIndex = 27;
			// 
			// ud_Normal
			// 
			ud_Normal.Location = new System.Drawing.Point(104, 56);
			ud_Normal.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
			ud_Normal.Name = "ud_Normal";
			ud_Normal.TabIndex = 28;
			// 
			// ud_Fault
			// 
			ud_Fault.Location = new System.Drawing.Point(104, 32);
			ud_Fault.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
			ud_Fault.Name = "ud_Fault";
			ud_Fault.TabIndex = 29;
			// 
			// label1
			// 
			label1.Location = new System.Drawing.Point(8, 8);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(80, 23);
			label1.TabIndex = 30;
			label1.Text = "Off-Normal:";
			label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label2
			// 
			label2.Location = new System.Drawing.Point(8, 32);
			label2.Name = "label2";
			label2.Size = new System.Drawing.Size(80, 23);
			label2.TabIndex = 31;
			label2.Text = "Fault:";
			label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label3
			// 
			label3.Location = new System.Drawing.Point(8, 56);
			label3.Name = "label3";
			label3.Size = new System.Drawing.Size(80, 23);
			label3.TabIndex = 32;
			label3.Text = "Normal:";
			label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// frmBACnetPriority
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			CancelButton = bu_Cancel;
			ClientSize = new System.Drawing.Size(234, 135);
			Controls.Add(label3);
			Controls.Add(label2);
			Controls.Add(label1);
			Controls.Add(ud_Fault);
			Controls.Add(ud_Normal);
			Controls.Add(ud_OffNormal);
			Controls.Add(bu_Cancel);
			Controls.Add(bu_OK);
			Controls.Add(pa_Seperator_001);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "frmBACnetPriority";
			ShowInTaskbar = false;
			StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			Text = "BACnetPriority";
			Load += new System.EventHandler(frmBACnetPriority_Load);
			((System.ComponentModel.ISupportInitialize)(ud_OffNormal)).EndInit();
			((System.ComponentModel.ISupportInitialize)(ud_Normal)).EndInit();
			((System.ComponentModel.ISupportInitialize)(ud_Fault)).EndInit();
			ResumeLayout(false);
		}


		/// <summary>
		/// Any exception escaping the scan is discarded so the dialog still opens.
		/// </summary>
		private void frmBACnetPriority_Load(object sender, System.EventArgs e)
		{
			try
			{
				ScanPropertyString();
			}
			catch
			{
			}
		}


		private void bu_OK_Click(object sender, System.EventArgs e)
		{
			BuildPropertyString();
			DialogResult = DialogResult.OK;
		}

	}
}
