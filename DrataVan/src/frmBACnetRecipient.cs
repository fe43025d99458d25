/*
 * Dialog that hands the inherited sProperty text to a ctrlBACnetRecipient control on load and
 * reads the control's PropertyString back when OK is pressed. All parsing and formatting of the
 * value therefore lives in that control.
 */
using System; 
using System.Drawing; 
using System.ComponentModel; 
using System.Windows.Forms; 

namespace DrataVan
{
	/// <summary>
	/// Summary description for frmBACnetRecipient
	/// </summary>
	public class frmBACnetRecipient : DrataVan.DatatypeBaseForm 
	{ 
		private System.Windows.Forms.Button bu_Cancel;
		private System.Windows.Forms.Button bu_OK;
		private System.Windows.Forms.Panel pa_Seperator_001;
		private DrataVan.ctrlBACnetRecipient ctrlRecipient;

		protected override bool ScanPropertyString()
		{
			// Empty property_list --> just do nothing.
			if(sProperty == null || sProperty == "" || sProperty == "---")
			{
				// Null, empty or "---" is stored as "" and not passed on, so the control keeps its
				// designer default "([0] (device,0))".
				sProperty = "";
				return true;
			}

			ctrlRecipient.PropertyString = sProperty;

			return true;
		}
		


		protected override bool BuildPropertyString()
		{
			if(sProperty == null) return false;

			// Returns false only when sProperty is null. Once ScanPropertyString has run it is at
			// least "", so the control's text is copied back.
			sProperty = ctrlRecipient.PropertyString;

			return true;
		}

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null; 
	

		public frmBACnetRecipient() 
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
			ctrlRecipient = new DrataVan.ctrlBACnetRecipient();
			SuspendLayout();
			// 
			// bu_Cancel
			// 
			bu_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			bu_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			bu_Cancel.Location = new System.Drawing.Point(263, 164);
			bu_Cancel.Name = "bu_Cancel";
			bu_Cancel.Size = new System.Drawing.Size(75, 23);
			bu_Cancel.TabIndex = 2;
			bu_Cancel.Text = "Cancel";
			// 
			// bu_OK
			// 
			bu_OK.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			bu_OK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			bu_OK.Location = new System.Drawing.Point(183, 164);
			bu_OK.Name = "bu_OK";
			bu_OK.Size = new System.Drawing.Size(75, 23);
			bu_OK.TabIndex = 1;
			bu_OK.Text = "OK";
			bu_OK.Click += new System.EventHandler(bu_OK_Click);
			// 
			// pa_Seperator_001
			// 
			pa_Seperator_001.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
			pa_Seperator_001.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			pa_Seperator_001.Location = new System.Drawing.Point(8, 148);
			pa_Seperator_001.Name = "pa_Seperator_001";
			pa_Seperator_001.Size = new System.Drawing.Size(335, 4);
			pa_Seperator_001.TabIndex = 24;
			// 
			// ctrlRecipient
			// 
			ctrlRecipient.Location = new System.Drawing.Point(8, 8);
			ctrlRecipient.Name = "ctrlRecipient";
			ctrlRecipient.PropertyString = "([0] (device,0))";
			ctrlRecipient.Size = new System.Drawing.Size(347, 130);
			ctrlRecipient.TabIndex = 25;
			// 
			// frmBACnetRecipient
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			CancelButton = bu_Cancel;
			ClientSize = new System.Drawing.Size(356, 195);
			Controls.Add(ctrlRecipient);
			Controls.Add(bu_Cancel);
			Controls.Add(bu_OK);
			Controls.Add(pa_Seperator_001);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "frmBACnetRecipient";
			ShowInTaskbar = false;
			StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			Text = "BACnetRecipient";
			Load += new System.EventHandler(frmBACnetRecipient_Load);
			ResumeLayout(false);
		}


		private void frmBACnetRecipient_Load(object sender, System.EventArgs e)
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
