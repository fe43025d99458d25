/*
 * Dialog that edits a BACnet time through a single time control. sProperty is passed to the
 * control on Load and read back on OK. The string is handed over whole, with no bracket stripping
 * or parsing here.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DrataVan
{
	/// <summary>
	/// Summary description for frmBACnetTime.
	/// </summary>
	public class frmBACnetTime : DatatypeBaseForm
	{
		private System.Windows.Forms.Button bu_Cancel;
		private System.Windows.Forms.Button bu_OK;
		private System.Windows.Forms.Panel pa_Seperator_001;
		private ctrlBACnetTime ctrlValue;

		protected override bool ScanPropertyString()
		{
			if(sProperty==null || sProperty=="" || sProperty=="---")
			{
				sProperty="";
				return true;
			}

			ctrlValue.PropertyString = sProperty;

			return true;
		}

		protected override bool BuildPropertyString()
		{
			if(sProperty==null) return false;

			// Returns the control's string as it is, so the format is set by ctrlBACnetTime.
			sProperty = ctrlValue.PropertyString;
			return true;
		}

		private System.ComponentModel.Container components = null;

		public frmBACnetTime()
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
			this.bu_Cancel = new System.Windows.Forms.Button();
			this.bu_OK = new System.Windows.Forms.Button();
			this.pa_Seperator_001 = new System.Windows.Forms.Panel();
			this.ctrlValue = new DrataVan.ctrlBACnetTime();
			this.SuspendLayout();
			// 
			// bu_Cancel
			// 
			this.bu_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bu_Cancel.Location = new System.Drawing.Point(200, 128);
			this.bu_Cancel.Name = "bu_Cancel";
			this.bu_Cancel.TabIndex = 2;
			this.bu_Cancel.Text = "Cancel";
			// 
			// bu_OK
			// 
			this.bu_OK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bu_OK.Location = new System.Drawing.Point(120, 128);
			this.bu_OK.Name = "bu_OK";
			this.bu_OK.TabIndex = 1;
			this.bu_OK.Text = "OK";
			this.bu_OK.Click += new System.EventHandler(this.bu_OK_Click);
			// 
			// pa_Seperator_001
			// 
			this.pa_Seperator_001.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pa_Seperator_001.Location = new System.Drawing.Point(8, 112);
			this.pa_Seperator_001.Name = "pa_Seperator_001";
			this.pa_Seperator_001.Size = new System.Drawing.Size(272, 4);
			this.pa_Seperator_001.TabIndex = 24;
			// 
			// ctrlValue
			// 
			this.ctrlValue.Location = new System.Drawing.Point(8, 8);
			this.ctrlValue.Name = "ctrlValue";
			this.ctrlValue.PropertyString = "(?:?:?.?)";
			this.ctrlValue.Size = new System.Drawing.Size(264, 96);
			this.ctrlValue.TabIndex = 0;
			// 
			// frmBACnetTime
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.bu_Cancel;
			this.ClientSize = new System.Drawing.Size(290, 159);
			this.Controls.Add(this.ctrlValue);
			this.Controls.Add(this.bu_Cancel);
			this.Controls.Add(this.bu_OK);
			this.Controls.Add(this.pa_Seperator_001);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmBACnetTime";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Time";
			this.Load += new System.EventHandler(this.frmBACnetTime_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void frmBACnetTime_Load(object sender, System.EventArgs e)
		{
			try
			{
				ScanPropertyString();
			}
			catch
			{
			}
		}


		/// <summary>
		/// The designer gives bu_OK a DialogResult of Cancel, and the button applies that before
		/// raising Click. Setting OK here replaces it, so the dialog closes as accepted.
		/// </summary>
		private void bu_OK_Click(object sender, System.EventArgs e)
		{
			BuildPropertyString();
			DialogResult = DialogResult.OK;
		}
	}
}
