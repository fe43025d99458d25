/*
 * Dialog for editing a date value, which hands the inherited sProperty text to a ctrlBACnetDate
 * control on load and reads it back on OK. Parsing and formatting of the date therefore live in
 * that control. The OK handler rebuilds sProperty before setting the OK result, and Cancel leaves
 * it unchanged.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DrataVan.Strings;

namespace DrataVan
{
	/// <summary>
	/// Summary description for frmBACnetDate.
	/// </summary>
	public class frmBACnetDate : DrataVan.DatatypeBaseForm
	{
		private System.Windows.Forms.Button bu_Cancel;
		private System.Windows.Forms.Button bu_OK;
		private System.Windows.Forms.Panel pa_Seperator_001;
		private DrataVan.ctrlBACnetDate ctrlValue;

		// Datatype based
		protected override bool ScanPropertyString()
		{
			// Unlike the other editors here, the no-value case does not return early, so an empty
			// string is still passed to the control.
			if (sProperty == null || sProperty == "" || sProperty == "---")
			{
				sProperty = "";
			}

			ctrlValue.PropertyString = sProperty;

			return true;
		}
		protected override bool BuildPropertyString()
		{
			// A null sProperty stays null and false is returned; the OK handler ignores that
			// result and closes with OK anyway.
			if (sProperty == null) return false;
		
			sProperty = ctrlValue.PropertyString;

			return true;
		}

		private System.ComponentModel.Container components = null;

		public frmBACnetDate()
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
			this.ctrlValue = new DrataVan.ctrlBACnetDate();
			this.SuspendLayout();
			// 
			// bu_Cancel
			// 
			this.bu_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bu_Cancel.Location = new System.Drawing.Point(232, 88);
			this.bu_Cancel.Name = "bu_Cancel";
			this.bu_Cancel.TabIndex = 2;
			this.bu_Cancel.Text = "Cancel";
			this.bu_Cancel.Click += new System.EventHandler(this.bu_Cancel_Click);
			// 
			// bu_OK
			// 
			this.bu_OK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bu_OK.Location = new System.Drawing.Point(152, 88);
			this.bu_OK.Name = "bu_OK";
			this.bu_OK.TabIndex = 1;
			this.bu_OK.Text = "OK";
			this.bu_OK.Click += new System.EventHandler(this.bu_OK_Click);
			// 
			// pa_Seperator_001
			// 
			this.pa_Seperator_001.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pa_Seperator_001.Location = new System.Drawing.Point(8, 72);
			this.pa_Seperator_001.Name = "pa_Seperator_001";
			this.pa_Seperator_001.Size = new System.Drawing.Size(304, 4);
			this.pa_Seperator_001.TabIndex = 24;
			// 
			// ctrlValue
			// 
			this.ctrlValue.Location = new System.Drawing.Point(8, 8);
			this.ctrlValue.Name = "ctrlValue";
			this.ctrlValue.PropertyString = "(?,?-?-?)";
			this.ctrlValue.Size = new System.Drawing.Size(296, 64);
			this.ctrlValue.TabIndex = 25;
			// 
			// frmBACnetDate
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.bu_Cancel;
			this.ClientSize = new System.Drawing.Size(314, 119);
			this.Controls.Add(this.ctrlValue);
			this.Controls.Add(this.bu_Cancel);
			this.Controls.Add(this.bu_OK);
			this.Controls.Add(this.pa_Seperator_001);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmBACnetDate";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Date";
			this.Load += new System.EventHandler(this.frmBACnetDate_Load);
			this.ResumeLayout(false);

		}
		#endregion

		#region Private Events

		private void frmBACnetDate_Load(object sender, System.EventArgs e)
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

		private void bu_Cancel_Click(object sender, System.EventArgs e)
		{
		
		}

		#endregion
	}
}
