/*
 * Dialog that edits a BACnet VT session: local and remote session ids, a network number and a MAC
 * address. On Load, ScanPropertyString reads a three-element sequence from sProperty. The third
 * element holds the network number and MAC together. OK runs BuildPropertyString, which writes the
 * values back in the same nested form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ExtendedComponents;

namespace DrataVan
{
	/// <summary>
	/// Summary description for frmBACnetVtSession.
	/// </summary>
	public class frmBACnetVtSession : DatatypeBaseForm
	{
		private System.Windows.Forms.Button bu_Cancel;
		private System.Windows.Forms.Button bu_OK;
		private System.Windows.Forms.Panel pa_Seperator_001;
		private System.Windows.Forms.Label txtMac;
		private System.Windows.Forms.Label txtNetNo;
		private ExtendedComponents.ExtNumericUpDown nudRecAddress;
		private System.Windows.Forms.Label txtLocalId;
		/// <summary>
		/// The local and remote boxes allow values up to 4294967295, because the designer's low
		/// word -1 is read as unsigned. Values scanned from text are still limited to the int range
		/// by int.Parse, and larger text throws into the Load handler.
		/// </summary>
		private ExtendedComponents.ExtNumericUpDown nudLocal;
		private System.Windows.Forms.Label txtRemoteId;
		private ExtendedComponents.ExtNumericUpDown nudRemote;
		private ctrlMACAddress ctrlMAC;

		protected override bool ScanPropertyString()
		{
			if(sProperty==null || sProperty=="" || sProperty=="---")
			{
				sProperty="";
				return true;
			}
			sProperty = DeleteUnusedBrackets(sProperty);
			if(sProperty==null || sProperty=="" || sProperty=="---")
			{
				sProperty="";
				return true;
			}

			string[] res = ScanSequence(sProperty);
			// Any other element count leaves every control unchanged and still returns true.
			if(res!=null && res.Length==3)
			{
				//local
				if(IsNumeric(res[0]))
					this.nudLocal.Value = int.Parse(res[0]);
				else
					this.nudLocal.Value = 0;

				// remote
				if(IsNumeric(res[1]))
					this.nudRemote.Value = int.Parse(res[1]);
				else
					this.nudRemote.Value = 0;

				// BuildPropertyString writes this element as "(network,MAC)", so it goes through
				// DeleteUnusedBrackets before the split.
				String s = DeleteUnusedBrackets(res[2]);
				// The network number and MAC are split at the first ',' and both are set only when there are
				// exactly two parts; otherwise they keep their current values.
				string[] ma = s.Split(new char[] {','}, 2);
				if(ma!=null &&ma.Length==2)
				{
					// Netzwerknummer
					if(IsNumeric(ma[0]))
						this.nudRecAddress.Value = int.Parse(ma[0]);
					else
						this.nudRecAddress.Value = 0;
		
					// MAC
					ctrlMAC.PropertyString = ma[1];
				}
			}
			return true;
		}

		protected override bool BuildPropertyString()
		{
			if(sProperty==null) return false;
			// Example: local 1, remote 2, network 5 and MAC text M yield "(1,2,(5,M))".
			sProperty="(";

			// local
			sProperty = sProperty + this.nudLocal.Value.ToString().Replace(decimalSep,".") + ",";
			
			// remote
			sProperty = sProperty + this.nudRemote.Value.ToString().Replace(decimalSep,".") + ",";

			// Netzwerknummer
			sProperty = sProperty + "(" + this.nudRecAddress.Value.ToString().Replace(decimalSep,".") + ",";
			
			// MAC
			sProperty = sProperty + ctrlMAC.PropertyString + ")";

			sProperty += ")";
			return true;
		}


		private System.ComponentModel.Container components = null;

		public frmBACnetVtSession()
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
			this.txtLocalId = new System.Windows.Forms.Label();
			this.nudLocal = new ExtendedComponents.ExtNumericUpDown();
			this.txtMac = new System.Windows.Forms.Label();
			this.txtNetNo = new System.Windows.Forms.Label();
			this.nudRecAddress = new ExtendedComponents.ExtNumericUpDown();
			this.txtRemoteId = new System.Windows.Forms.Label();
			this.nudRemote = new ExtendedComponents.ExtNumericUpDown();
			this.ctrlMAC = new DrataVan.ctrlMACAddress();
			((System.ComponentModel.ISupportInitialize)(this.nudLocal)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudRecAddress)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudRemote)).BeginInit();
			this.SuspendLayout();
			// 
			// bu_Cancel
			// 
			this.bu_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.bu_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bu_Cancel.Location = new System.Drawing.Point(280, 182);
			this.bu_Cancel.Name = "bu_Cancel";
			this.bu_Cancel.Size = new System.Drawing.Size(75, 23);
			this.bu_Cancel.TabIndex = 2;
			this.bu_Cancel.Text = "Cancel";
			// 
			// bu_OK
			// 
			this.bu_OK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.bu_OK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bu_OK.Location = new System.Drawing.Point(200, 182);
			this.bu_OK.Name = "bu_OK";
			this.bu_OK.Size = new System.Drawing.Size(75, 23);
			this.bu_OK.TabIndex = 1;
			this.bu_OK.Text = "OK";
			this.bu_OK.Click += new System.EventHandler(this.bu_OK_Click);
			// 
			// pa_Seperator_001
			// 
			this.pa_Seperator_001.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.pa_Seperator_001.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pa_Seperator_001.Location = new System.Drawing.Point(8, 166);
			this.pa_Seperator_001.Name = "pa_Seperator_001";
			this.pa_Seperator_001.Size = new System.Drawing.Size(352, 4);
			this.pa_Seperator_001.TabIndex = 24;
			// 
			// txtLocalId
			// 
			this.txtLocalId.Location = new System.Drawing.Point(16, 8);
			this.txtLocalId.Name = "txtLocalId";
			this.txtLocalId.Size = new System.Drawing.Size(120, 24);
			this.txtLocalId.TabIndex = 25;
			this.txtLocalId.Text = "Local Session-Id.:";
			this.txtLocalId.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// nudLocal
			// 
			this.nudLocal.Location = new System.Drawing.Point(119, 11);
			this.nudLocal.Maximum = new decimal(new int[] {
															  -1,
															  0,
															  0,
															  0});
			this.nudLocal.Name = "nudLocal";
			this.nudLocal.Size = new System.Drawing.Size(236, 20);
			this.nudLocal.TabIndex = 26;
			// 
			// txtMac
			// 
			this.txtMac.Location = new System.Drawing.Point(16, 88);
			this.txtMac.Name = "txtMac";
			this.txtMac.Size = new System.Drawing.Size(100, 23);
			this.txtMac.TabIndex = 40;
			this.txtMac.Text = "MAC-Address:";
			this.txtMac.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtNetNo
			// 
			this.txtNetNo.Location = new System.Drawing.Point(16, 64);
			this.txtNetNo.Name = "txtNetNo";
			this.txtNetNo.Size = new System.Drawing.Size(100, 23);
			this.txtNetNo.TabIndex = 39;
			this.txtNetNo.Text = "Network No.:";
			this.txtNetNo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// nudRecAddress
			// 
			this.nudRecAddress.Location = new System.Drawing.Point(119, 65);
			this.nudRecAddress.Maximum = new decimal(new int[] {
																   65535,
																   0,
																   0,
																   0});
			this.nudRecAddress.Name = "nudRecAddress";
			this.nudRecAddress.Size = new System.Drawing.Size(236, 20);
			this.nudRecAddress.TabIndex = 42;
			// 
			// txtRemoteId
			// 
			this.txtRemoteId.Location = new System.Drawing.Point(16, 32);
			this.txtRemoteId.Name = "txtRemoteId";
			this.txtRemoteId.Size = new System.Drawing.Size(120, 24);
			this.txtRemoteId.TabIndex = 43;
			this.txtRemoteId.Text = "Remote Session-Id.:";
			this.txtRemoteId.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// nudRemote
			// 
			this.nudRemote.Location = new System.Drawing.Point(119, 35);
			this.nudRemote.Maximum = new decimal(new int[] {
															   -1,
															   0,
															   0,
															   0});
			this.nudRemote.Name = "nudRemote";
			this.nudRemote.Size = new System.Drawing.Size(236, 20);
			this.nudRemote.TabIndex = 44;
			// 
			// ctrlMAC
			// 
			this.ctrlMAC.Location = new System.Drawing.Point(119, 91);
			this.ctrlMAC.Name = "ctrlMAC";
			this.ctrlMAC.PropertyString = "0x000000000";
			this.ctrlMAC.Size = new System.Drawing.Size(236, 53);
			this.ctrlMAC.TabIndex = 45;
			this.ctrlMAC.Load += new System.EventHandler(this.ctrlMAC_Load);
			// 
			// frmBACnetVtSession
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.bu_Cancel;
			this.ClientSize = new System.Drawing.Size(362, 213);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.ctrlMAC,
																		  this.nudRemote,
																		  this.txtRemoteId,
																		  this.txtMac,
																		  this.txtNetNo,
																		  this.nudRecAddress,
																		  this.nudLocal,
																		  this.txtLocalId,
																		  this.bu_Cancel,
																		  this.bu_OK,
																		  this.pa_Seperator_001});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmBACnetVtSession";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "BACnetVTSession";
			this.Load += new System.EventHandler(this.frmBACnetVtSession_Load);
			((System.ComponentModel.ISupportInitialize)(this.nudLocal)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudRecAddress)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudRemote)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void frmBACnetVtSession_Load(object sender, System.EventArgs e)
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
		/// The designer also gives bu_OK a DialogResult of Cancel. The assignment below runs after
		/// the button applies that value, so the caller sees OK.
		/// </summary>
		private void bu_OK_Click(object sender, System.EventArgs e)
		{
			BuildPropertyString();
			DialogResult = DialogResult.OK;
		}

		private void tbRecAddress_TextChanged(object sender, System.EventArgs e)
		{
		
		}

		private void ctrlMAC_Load(object sender, System.EventArgs e)
		{
		
		}
	}
}
