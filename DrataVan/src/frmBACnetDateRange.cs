/*
 * Dialog that edits a date range with two date controls and the base form's property string in
 * sProperty. On Load, ScanPropertyString splits that string and passes its parts to the From and
 * To controls. OK runs BuildPropertyString, which writes the pair back to sProperty, and then
 * closes with DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DrataVan
{
	/// <summary>
	/// Summary description for frmBACnetDateRange.
	/// </summary>
	public class frmBACnetDateRange : DatatypeBaseForm
	{
		private System.Windows.Forms.Label la_Static_001;
		private System.Windows.Forms.Button bu_Cancel;
		private System.Windows.Forms.Button bu_OK;
		private System.Windows.Forms.Panel pa_Seperator_001;
		private ctrlBACnetDate ctrlDateFrom;
		private ctrlBACnetDate ctrlDateTo;

		private System.ComponentModel.Container components = null;

		public frmBACnetDateRange()
		{
			InitializeComponent();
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

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.la_Static_001 = new System.Windows.Forms.Label();
			this.bu_Cancel = new System.Windows.Forms.Button();
			this.bu_OK = new System.Windows.Forms.Button();
			this.pa_Seperator_001 = new System.Windows.Forms.Panel();
			this.ctrlDateFrom = new DrataVan.ctrlBACnetDate();
			this.ctrlDateTo = new DrataVan.ctrlBACnetDate();
			this.SuspendLayout();
			// 
			// la_Static_001
			// 
			this.la_Static_001.Location = new System.Drawing.Point(144, 64);
			this.la_Static_001.Name = "la_Static_001";
			this.la_Static_001.Size = new System.Drawing.Size(24, 24);
			this.la_Static_001.TabIndex = 1;
			this.la_Static_001.Text = "to";
			this.la_Static_001.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// bu_Cancel
			// 
			this.bu_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bu_Cancel.Location = new System.Drawing.Point(248, 176);
			this.bu_Cancel.Name = "bu_Cancel";
			this.bu_Cancel.TabIndex = 23;
			this.bu_Cancel.Text = "Cancel";
			// 
			// bu_OK
			// 
			this.bu_OK.Location = new System.Drawing.Point(168, 176);
			this.bu_OK.Name = "bu_OK";
			this.bu_OK.TabIndex = 22;
			this.bu_OK.Text = "OK";
			this.bu_OK.Click += new System.EventHandler(this.bu_OK_Click);
			// 
			// pa_Seperator_001
			// 
			this.pa_Seperator_001.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pa_Seperator_001.Location = new System.Drawing.Point(8, 160);
			this.pa_Seperator_001.Name = "pa_Seperator_001";
			this.pa_Seperator_001.Size = new System.Drawing.Size(320, 4);
			this.pa_Seperator_001.TabIndex = 21;
			// 
			// ctrlDateFrom
			// 
			this.ctrlDateFrom.Location = new System.Drawing.Point(16, 0);
			this.ctrlDateFrom.Name = "ctrlDateFrom";
			this.ctrlDateFrom.PropertyString = "(?,?-?-?)";
			this.ctrlDateFrom.Size = new System.Drawing.Size(320, 64);
			this.ctrlDateFrom.TabIndex = 24;
			// 
			// ctrlDateTo
			// 
			this.ctrlDateTo.Location = new System.Drawing.Point(16, 88);
			this.ctrlDateTo.Name = "ctrlDateTo";
			this.ctrlDateTo.PropertyString = "(?,?-?-?)";
			this.ctrlDateTo.Size = new System.Drawing.Size(320, 56);
			this.ctrlDateTo.TabIndex = 25;
			// 
			// frmBACnetDateRange
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.bu_Cancel;
			this.ClientSize = new System.Drawing.Size(338, 207);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.ctrlDateTo,
																		  this.ctrlDateFrom,
																		  this.bu_Cancel,
																		  this.bu_OK,
																		  this.pa_Seperator_001,
																		  this.la_Static_001});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmBACnetDateRange";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "BACnetDateRange";
			this.Load += new System.EventHandler(this.frmBACnetDateRange_Load);
			this.ResumeLayout(false);

		}
		#endregion

		protected override bool ScanPropertyString()
		{
			if(sProperty==null || sProperty=="" || sProperty=="---")
			{
				sProperty="";
				return true;
			}
			sProperty = DeleteUnusedBrackets(sProperty);
			if(sProperty==null || sProperty=="")
			{
				sProperty="";
				return true;
			}

			// The first part from ParseBrackets goes to the From control. The second part is
			// parsed again, and only its first part goes to the To control. A part that comes back
			// null leaves that control at its designer default.
			string[] res = ParseBrackets(sProperty);
			if(res!=null && res[0]!=null)
				ctrlDateFrom.PropertyString = res[0];
			
			if(res!=null && res[1]!=null)
			{
				res = ParseBrackets(res[1]);
				if(res!=null && res[0]!=null)
					ctrlDateTo.PropertyString = res[0];
			}

			return true;
		}

		protected override bool BuildPropertyString()
		{
			if(sProperty==null) return false;

			// Example: From text A and To text B give "(A,B)". Each control's string is inserted
			// unchanged.
			sProperty = String.Format("({0},{1})", ctrlDateFrom.PropertyString, ctrlDateTo.PropertyString);

			return true;
		}

		private void frmBACnetDateRange_Load(object sender, System.EventArgs e)
		{
			// Any exception from parsing is swallowed, so the dialog still opens, keeping the
			// values set before the failure.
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
