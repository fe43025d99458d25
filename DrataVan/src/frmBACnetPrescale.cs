/*
 * Dialog for editing a two-part value shown as a multiplier and a modulo divisor. On load the
 * inherited sProperty text, of the form (multiplier,modulo), is stripped of extra brackets, split
 * by ScanSequence and loaded into two numeric spin boxes. OK writes the boxes back in the same
 * form and closes with an OK result.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DrataVan.Strings;
using ExtendedComponents;

namespace DrataVan
{
	/// <summary>
	/// Summary description for frmBACnetPrescale.
	/// </summary>
	public class frmBACnetPrescale : DrataVan.DatatypeBaseForm
	{
		private System.Windows.Forms.Button bu_Cancel;
		private System.Windows.Forms.Button bu_OK;
		private System.Windows.Forms.Panel pa_Seperator_001;
		private ExtendedComponents.ExtNumericUpDown nudMulti;
		private ExtendedComponents.ExtNumericUpDown nudModulo;
		private System.Windows.Forms.Label txtMulti;
		private System.Windows.Forms.Label txtModulo;

		#region Private Events

		protected override bool ScanPropertyString()
		{
			if (sProperty == null || sProperty == "" || sProperty == "---")
			{
				sProperty = "";
				return true;
			}

			sProperty = DeleteUnusedBrackets(sProperty);

			// Stripping brackets can leave nothing, so the empty checks run again before
			// splitting.
			if (sProperty == null || sProperty == "" || sProperty == "---")
			{
				sProperty = "";
				return true;
			}	
			
			string[] arr = ScanSequence(sProperty);
			// Any element count other than two leaves both boxes at their defaults. A value that
			// uint.Parse rejects throws an exception, and the Load handler swallows it, so later
			// fields stay unset.
			if (arr != null && arr.Length == 2)
			{
				if (IsNumeric(arr[0])) nudMulti.Value = (uint)uint.Parse(arr[0]);
                if (IsNumeric(arr[1])) nudModulo.Value = (uint)uint.Parse(arr[1]);
			}

			return true;
		}
		protected override bool BuildPropertyString()
		{
			if (sProperty == null) return false;

			// The boxes' displayed text is used, so multiplier 3 and modulo 10 give "(3,10)".
			sProperty = "(" + nudMulti.Text + "," + nudModulo.Text + ")";

			return true;
		}

		#endregion

		private System.ComponentModel.Container components = null;

		public frmBACnetPrescale()
		{
			InitializeComponent();

			//
			// All GUI elements and Datatypes
			//
			ToFlatStyle(this.Controls);

		}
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

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.bu_Cancel = new System.Windows.Forms.Button();
			this.bu_OK = new System.Windows.Forms.Button();
			this.pa_Seperator_001 = new System.Windows.Forms.Panel();
			this.nudMulti = new ExtendedComponents.ExtNumericUpDown();
			this.nudModulo = new ExtendedComponents.ExtNumericUpDown();
			this.txtMulti = new System.Windows.Forms.Label();
			this.txtModulo = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.nudMulti)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudModulo)).BeginInit();
			this.SuspendLayout();
			// 
			// bu_Cancel
			// 
			this.bu_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bu_Cancel.Location = new System.Drawing.Point(152, 96);
			this.bu_Cancel.Name = "bu_Cancel";
			this.bu_Cancel.TabIndex = 2;
			this.bu_Cancel.Text = "Cancel";
			// 
			// bu_OK
			// 
			this.bu_OK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bu_OK.Location = new System.Drawing.Point(72, 96);
			this.bu_OK.Name = "bu_OK";
			this.bu_OK.TabIndex = 1;
			this.bu_OK.Text = "OK";
			this.bu_OK.Click += new System.EventHandler(this.bu_OK_Click);
			// 
			// pa_Seperator_001
			// 
			this.pa_Seperator_001.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pa_Seperator_001.Location = new System.Drawing.Point(8, 80);
			this.pa_Seperator_001.Name = "pa_Seperator_001";
			this.pa_Seperator_001.Size = new System.Drawing.Size(224, 4);
			this.pa_Seperator_001.TabIndex = 24;
			// 
			// nudMulti
			// 
			this.nudMulti.Location = new System.Drawing.Point(128, 16);
			this.nudMulti.Maximum = new System.Decimal(new int[] {
																	 -1,
																	 0,
																	 0,
																	 0});
			this.nudMulti.Name = "nudMulti";
			this.nudMulti.Size = new System.Drawing.Size(96, 20);
			this.nudMulti.TabIndex = 25;
			// 
			// nudModulo
			// 
			this.nudModulo.Location = new System.Drawing.Point(128, 48);
			this.nudModulo.Maximum = new System.Decimal(new int[] {
																	  -1,
																	  0,
																	  0,
																	  0});
			this.nudModulo.Name = "nudModulo";
			this.nudModulo.Size = new System.Drawing.Size(96, 20);
			this.nudModulo.TabIndex = 26;
			// 
			// txtMulti
			// 
			this.txtMulti.Location = new System.Drawing.Point(16, 15);
			this.txtMulti.Name = "txtMulti";
			this.txtMulti.TabIndex = 27;
			this.txtMulti.Text = "Multiplier:";
			this.txtMulti.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtModulo
			// 
			this.txtModulo.Location = new System.Drawing.Point(16, 47);
			this.txtModulo.Name = "txtModulo";
			this.txtModulo.TabIndex = 28;
			this.txtModulo.Text = "Modulo Divide:";
			this.txtModulo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// frmBACnetPrescale
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.bu_Cancel;
			this.ClientSize = new System.Drawing.Size(242, 127);
			this.Controls.Add(this.txtModulo);
			this.Controls.Add(this.txtMulti);
			this.Controls.Add(this.nudModulo);
			this.Controls.Add(this.nudMulti);
			this.Controls.Add(this.bu_Cancel);
			this.Controls.Add(this.bu_OK);
			this.Controls.Add(this.pa_Seperator_001);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmBACnetPrescale";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "BACnetPrescale";
			this.Load += new System.EventHandler(this.frmBACnetPrescale_Load);
			((System.ComponentModel.ISupportInitialize)(this.nudMulti)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudModulo)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		private void frmBACnetPrescale_Load(object sender, System.EventArgs e)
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
