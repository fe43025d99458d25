/*
 * Dialog that edits a trend log buffer setting stored in the inherited sProperty string: either
 * the exact word "SRAM" or free text taken as a path. On Load, ScanPropertyString selects the
 * matching radio button and fills the text box; on OK, BuildPropertyString writes the chosen value
 * back. The path box is enabled only while "Path:" is selected.
 */
namespace DrataVan
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	/// <summary>
	/// Summary description for frmTrendlogBuffer.
	/// </summary>
	public class frmTrendlogBuffer : DatatypeBaseForm
	{
		private Button bu_Cancel;
		private Button bu_OK;
		private Panel pa_Seperator_001;
		private TextBox tbPath;
		private RadioButton rbSRAM;
		private RadioButton rbPath;

		/// <summary>
		/// Empty, null and "---" leave SRAM selected as the constructor set it. The comparison is
		/// exact and case-sensitive after trimming, so " SRAM " selects SRAM, but "sram" is shown
		/// as a path.
		/// </summary>
		protected override bool ScanPropertyString()
		{
			// set default-values
			if (sProperty == null || sProperty == "" || sProperty == "---")
			{
				sProperty = "";
				return true;
			}

			sProperty = sProperty.Trim();
			if (string.Compare(sProperty, "SRAM") == 0) {
				rbSRAM.Checked = true;
			} else {
				// Checking rbPath clears rbSRAM, which raises rbSRAM_CheckedChanged and enables
				// tbPath before the text is filled in.
				rbPath.Checked = true;
				tbPath.Text = sProperty;
			}
			return true;
		}

		/// <summary>
		/// Returns false and leaves sProperty unchanged when it is null; otherwise it stores "SRAM"
		/// or the text box content as typed, untrimmed, so an empty path gives an empty string.
		/// </summary>
		protected override bool BuildPropertyString()
		{
			// create a string for 'this'
			if (sProperty == null) return false;
			
			// build sProperty
			if (rbSRAM.Checked) {
				sProperty = "SRAM"; 
			} else {
				sProperty = tbPath.Text;
			}
			return true;
		}

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public frmTrendlogBuffer()
		{
			//
			// Required for designer support
			//
			this.InitializeComponent();

			ToFlatStyle (this.Controls);
			// Checking SRAM here raises rbSRAM_CheckedChanged, so the path box starts disabled;
			// this is the value kept when the property is empty.
			rbSRAM.Checked = true;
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

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent () 
		{
			this.bu_Cancel = new System.Windows.Forms.Button();
			this.bu_OK = new System.Windows.Forms.Button();
			this.pa_Seperator_001 = new System.Windows.Forms.Panel();
			this.tbPath = new System.Windows.Forms.TextBox();
			this.rbSRAM = new System.Windows.Forms.RadioButton();
			this.rbPath = new System.Windows.Forms.RadioButton();
			this.SuspendLayout();
			// 
			// bu_Cancel
			// 
			this.bu_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.bu_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bu_Cancel.Location = new System.Drawing.Point(272, 128);
			this.bu_Cancel.Name = "bu_Cancel";
			this.bu_Cancel.TabIndex = 2;
			this.bu_Cancel.Text = "Cancel";
			// 
			// bu_OK
			// 
			this.bu_OK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.bu_OK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bu_OK.Location = new System.Drawing.Point(192, 128);
			this.bu_OK.Name = "bu_OK";
			this.bu_OK.TabIndex = 1;
			this.bu_OK.Text = "OK";
			this.bu_OK.Click += new System.EventHandler(this.bu_OK_Click);
			// 
			// pa_Seperator_001
			// 
			this.pa_Seperator_001.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)
				| System.Windows.Forms.AnchorStyles.Left));
			this.pa_Seperator_001.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pa_Seperator_001.Location = new System.Drawing.Point(8, 112);
			this.pa_Seperator_001.Name = "pa_Seperator_001";
			this.pa_Seperator_001.Size = new System.Drawing.Size(336, 4);
			this.pa_Seperator_001.TabIndex = 24;
			// 
			// tbPath
			// 
			this.tbPath.Location = new System.Drawing.Point(48, 72);
			this.tbPath.Name = "tbPath";
			this.tbPath.Size = new System.Drawing.Size(288, 20);
			this.tbPath.TabIndex = 0;
			this.tbPath.Text = "";
			// 
			// rbSRAM
			// 
			this.rbSRAM.Location = new System.Drawing.Point(32, 24);
			this.rbSRAM.Name = "rbSRAM";
			this.rbSRAM.TabIndex = 25;
			this.rbSRAM.Text = "SRAM";
			this.rbSRAM.CheckedChanged += new System.EventHandler(this.rbSRAM_CheckedChanged);
			// 
			// rbPath
			// 
			this.rbPath.Location = new System.Drawing.Point(32, 48);
			this.rbPath.Name = "rbPath";
			this.rbPath.TabIndex = 26;
			this.rbPath.Text = "Path:";
			// 
			// frmTrendlogBuffer
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.bu_Cancel;
			this.ClientSize = new System.Drawing.Size(354, 160);
			this.Controls.Add(this.rbPath);
			this.Controls.Add(this.rbSRAM);
			this.Controls.Add(this.tbPath);
			this.Controls.Add(this.bu_Cancel);
			this.Controls.Add(this.bu_OK);
			this.Controls.Add(this.pa_Seperator_001);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmTrendlogBuffer";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Trendlog - Buffer";
			// Load reads sProperty into the controls before the dialog is first shown.
			this.Load += new System.EventHandler(this.frmTrendlogBuffer_Load);
			this.ResumeLayout(false);

		}
		#endregion
		
		private void frmTrendlogBuffer_Load(object sender, System.EventArgs e)
		{
			try 
			{
				// An exception thrown while reading the property is caught, so the dialog still
				// opens.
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

		/// <summary>
		/// Selecting SRAM disables and clears the path box, so a stale path cannot be written back
		/// by a later switch to Path.
		/// </summary>
		private void rbSRAM_CheckedChanged(object sender, System.EventArgs e) {
			if (rbSRAM.Checked) {
				tbPath.Enabled = false;
				tbPath.Text = "";
			} else {
				tbPath.Enabled = true;
			}
		}
	}
}
