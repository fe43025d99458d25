/*
 * Dialog for editing a character-string value held in the inherited sProperty text. On load the
 * text loses its surrounding double quotes and goes into the text box; OK wraps the box's text in
 * double quotes again and closes with an OK result, while Cancel leaves sProperty as it was.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DrataVan.Strings;

namespace DrataVan
{
	/// <summary>
	/// Summary description for frmBACnetCharacterString.
	/// </summary>
	public class frmBACnetCharacterString : DrataVan.DatatypeBaseForm
	{
		private System.Windows.Forms.Button bu_Cancel;
		private System.Windows.Forms.Button bu_OK;
		private System.Windows.Forms.Panel pa_Seperator_001;
		private System.Windows.Forms.TextBox tbString;

		#region Private Events

		protected override bool ScanPropertyString()
		{
			// Null, empty and "---" all count as no value, so sProperty becomes empty and the box
			// keeps the empty text set by the constructor.
			if (sProperty == null || sProperty == "" || sProperty == "---")
			{
				sProperty = "";
				return true;
			}
			
			char[] c = {'"'};

			// Trim removes every quote at either end, so ""ab"" becomes ab, while quotes inside
			// the text stay.
			sProperty = sProperty.Trim(c);

			tbString.Text = sProperty;

			return true;
		}
		protected override bool BuildPropertyString()
		{
			// A null sProperty means no value was set, so it stays null and false is returned;
			// otherwise the box text ab becomes "ab".
			if (sProperty == null) return false;

			sProperty = "\"";
			sProperty = sProperty + tbString.Text;
			sProperty = sProperty + "\"";

			return true;
		}

		#endregion

		private System.ComponentModel.Container components = null;

		public frmBACnetCharacterString()
		{
			InitializeComponent();

			//
			// All GUI elements and Datatypes
			//
			ToFlatStyle(this.Controls);
			tbString.Text = "";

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
			this.tbString = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// bu_Cancel
			// 
			this.bu_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bu_Cancel.Location = new System.Drawing.Point(184, 72);
			this.bu_Cancel.Name = "bu_Cancel";
			this.bu_Cancel.TabIndex = 2;
			this.bu_Cancel.Text = "Cancel";
			// 
			// bu_OK
			// 
			this.bu_OK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bu_OK.Location = new System.Drawing.Point(104, 72);
			this.bu_OK.Name = "bu_OK";
			this.bu_OK.TabIndex = 1;
			this.bu_OK.Text = "OK";
			this.bu_OK.Click += new System.EventHandler(this.bu_OK_Click);
			// 
			// pa_Seperator_001
			// 
			this.pa_Seperator_001.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pa_Seperator_001.Location = new System.Drawing.Point(8, 56);
			this.pa_Seperator_001.Name = "pa_Seperator_001";
			this.pa_Seperator_001.Size = new System.Drawing.Size(248, 4);
			this.pa_Seperator_001.TabIndex = 24;
			// 
			// tbString
			// 
			this.tbString.Location = new System.Drawing.Point(16, 24);
			this.tbString.Name = "tbString";
			this.tbString.Size = new System.Drawing.Size(240, 20);
			this.tbString.TabIndex = 0;
			this.tbString.Text = "";
			// 
			// frmBACnetCharacterString
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.bu_Cancel;
			this.ClientSize = new System.Drawing.Size(266, 111);
			this.Controls.Add(this.tbString);
			this.Controls.Add(this.bu_Cancel);
			this.Controls.Add(this.bu_OK);
			this.Controls.Add(this.pa_Seperator_001);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmBACnetCharacterString";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "BACnetCharacterString";
			this.Load += new System.EventHandler(this.frmBACnetCharacterString_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void frmBACnetCharacterString_Load(object sender, System.EventArgs e)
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
			// The designer gives this button a Cancel result; this line replaces it with OK only
			// after sProperty has been rebuilt.
			DialogResult = DialogResult.OK;
		}

	}
}
