/*
 * Edits a recipient given either as a device instance or as a network number plus MAC address,
 * kept in the inherited sPropertyString. ScanPropertyString reads a type digit and a
 * comma-separated pair from that string into the combo box, the numeric fields and the nested
 * ctrlMAC, and BuildPropertyString writes the same shape back from them. The combo box's change
 * handler shows only the fields that belong to the chosen type.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DrataVan.Strings;

namespace DrataVan
{
	public class ctrlBACnetRecipient : DataTypeBaseCtrl
	{
		private System.Windows.Forms.Label txtType;
		/// <summary>
		/// Network number for the address form; it shares its position with nudDevInst, and only
		/// one of the two is visible at a time.
		/// </summary>
		private ExtendedComponents.ExtNumericUpDown nudRecAddress;
		private System.Windows.Forms.Label txtNetNo;
		private System.Windows.Forms.Label txtMac;
		private ExtendedComponents.ExtNumericUpDown nudDevInst;
		private System.Windows.Forms.ComboBox cbbType;
		private System.Windows.Forms.Label txtInst;
		private DrataVan.ctrlMACAddress ctrlMAC;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public ctrlBACnetRecipient()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();

			// You have to worry about some views when just instantiate the control without parent form.
			cbbType.SelectedIndex = 1;
			// Stepping through index 1 makes SelectedIndexChanged fire for index 0 as well, so the
			// device fields are shown and the overlapping address fields hidden.
			cbbType.SelectedIndex = 0;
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

		#region Vom Komponenten-Designer generierter Code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.txtType = new System.Windows.Forms.Label();
			this.cbbType = new System.Windows.Forms.ComboBox();
			this.txtInst = new System.Windows.Forms.Label();
			this.nudRecAddress = new ExtendedComponents.ExtNumericUpDown();
			this.txtNetNo = new System.Windows.Forms.Label();
			this.txtMac = new System.Windows.Forms.Label();
			this.nudDevInst = new ExtendedComponents.ExtNumericUpDown();
			this.ctrlMAC = new DrataVan.ctrlMACAddress();
			((System.ComponentModel.ISupportInitialize)(this.nudRecAddress)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudDevInst)).BeginInit();
			this.SuspendLayout();
			// 
			// txtType
			// 
			this.txtType.Location = new System.Drawing.Point(8, 16);
			this.txtType.Name = "txtType";
			this.txtType.Size = new System.Drawing.Size(100, 23);
			this.txtType.TabIndex = 0;
			this.txtType.Text = "Recipient Type:";
			this.txtType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cbbType
			// 
			this.cbbType.Items.AddRange(new object[] {
                                                         "device",
                                                         "address"});
			this.cbbType.Location = new System.Drawing.Point(93, 18);
			this.cbbType.Name = "cbbType";
			this.cbbType.Size = new System.Drawing.Size(241, 21);
			this.cbbType.TabIndex = 1;
			this.cbbType.Text = "device";
			this.cbbType.SelectedIndexChanged += new System.EventHandler(this.cbbType_SelectedIndexChanged);
			// 
			// txtInst
			// 
			this.txtInst.Location = new System.Drawing.Point(8, 48);
			this.txtInst.Name = "txtInst";
			this.txtInst.Size = new System.Drawing.Size(100, 23);
			this.txtInst.TabIndex = 2;
			this.txtInst.Text = "Instance No.:";
			this.txtInst.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// nudRecAddress
			// 
			this.nudRecAddress.Location = new System.Drawing.Point(94, 48);
			this.nudRecAddress.Maximum = new System.Decimal(new int[] {
                                                                          2147483647,
                                                                          0,
                                                                          0,
                                                                          0});
			this.nudRecAddress.Name = "nudRecAddress";
			this.nudRecAddress.Size = new System.Drawing.Size(241, 20);
			this.nudRecAddress.TabIndex = 38;
			// 
			// txtNetNo
			// 
			this.txtNetNo.Location = new System.Drawing.Point(8, 48);
			this.txtNetNo.Name = "txtNetNo";
			this.txtNetNo.Size = new System.Drawing.Size(80, 23);
			this.txtNetNo.TabIndex = 2;
			this.txtNetNo.Text = "Network No.:";
			this.txtNetNo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtMac
			// 
			this.txtMac.Location = new System.Drawing.Point(8, 72);
			this.txtMac.Name = "txtMac";
			this.txtMac.Size = new System.Drawing.Size(100, 23);
			this.txtMac.TabIndex = 4;
			this.txtMac.Text = "MAC-Address:";
			this.txtMac.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// nudDevInst
			// 
			this.nudDevInst.Location = new System.Drawing.Point(94, 48);
			this.nudDevInst.Maximum = new System.Decimal(new int[] {
                                                                       4194302,
                                                                       0,
                                                                       0,
                                                                       0});
			this.nudDevInst.Name = "nudDevInst";
			this.nudDevInst.Size = new System.Drawing.Size(241, 20);
			this.nudDevInst.TabIndex = 3;
			// 
			// ctrlMAC
			// 
			this.ctrlMAC.Location = new System.Drawing.Point(94, 72);
			this.ctrlMAC.Name = "ctrlMAC";
			this.ctrlMAC.PropertyString = "";
			this.ctrlMAC.Size = new System.Drawing.Size(241, 53);
			this.ctrlMAC.TabIndex = 39;
			// 
			// ctrlBACnetRecipient
			// 
			this.Controls.Add(this.ctrlMAC);
			this.Controls.Add(this.nudDevInst);
			this.Controls.Add(this.txtMac);
			this.Controls.Add(this.txtNetNo);
			this.Controls.Add(this.nudRecAddress);
			this.Controls.Add(this.txtInst);
			this.Controls.Add(this.cbbType);
			this.Controls.Add(this.txtType);
			this.Name = "ctrlBACnetRecipient";
			this.Size = new System.Drawing.Size(343, 137);
			this.Load += new System.EventHandler(this.ctrlBACnetRecipient_Load);
			((System.ComponentModel.ISupportInitialize)(this.nudRecAddress)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudDevInst)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		protected override bool ScanPropertyString()
		{
			// Without a parent form nothing is parsed and the string becomes empty.
			if(sPropertyString==null || sPropertyString=="" || sPropertyString=="---" || this.ParentForm==null) 
			{
				sPropertyString = "";
				return true;
			}

			if(sPropertyString.IndexOf("(")==0)
			{
				sPropertyString = DeleteUnusedBrackets(sPropertyString);
				if(sPropertyString==null || sPropertyString=="" || sPropertyString=="---") 
				{
					sPropertyString = "";
					return true;
				}
			}

			// IndexOf with count 1 checks only the first character. For "[1] ..." this takes the
			// character after the bracket; without a leading bracket, -1+1 takes the first
			// character. Only one digit is ever read.
			string sType = sPropertyString.Substring(sPropertyString.IndexOf("[",0,1)+1,1);
			string sAddress = sPropertyString.Substring(sPropertyString.IndexOf("]",0)+1);
			sAddress = sAddress.Trim();
			int iType = 0;
			
			// A type that is not a digit falls back to 0, the device entry.
			if(IsNumeric(sType))
				iType = int.Parse(sType);
			cbbType.SelectedIndex = iType;
			
			sAddress = DeleteUnusedBrackets(sAddress);

			string[] strAddress = sAddress.Split(','); 
			if(strAddress != null) 
			{
				switch(iType)
				{
					// Address form: in a pair such as 5,0xC0A80001BAC0 the 5 becomes the network
					// number and the second value goes unchanged to ctrlMAC.
					case 1: 
						if(strAddress.Length == 2) 
						{
							if(IsNumeric(strAddress[0]))
								nudRecAddress.Value = int.Parse(strAddress[0]);
							ctrlMAC.PropertyString = strAddress[1];
						}
						break;
					// Device form such as device,42: only the second value is used. An element
					// count other than two leaves the fields as they were.
					default:
						if(strAddress.Length == 2) 
						{
							if(IsNumeric(strAddress[1]))
								nudDevInst.Value = int.Parse(strAddress[1]);
						}
						break;
				}
			}
			
			return true;
		}

		/// <summary>
		/// Produces for example "([0] (device,42))" or "([1] (5,0xC0A80001BAC0))".
		/// </summary>
		protected override bool BuildPropertyString()
		{
			sPropertyString  = "(";				
			sPropertyString += "[" + System.Convert.ToString(cbbType.SelectedIndex) + "] ";

			switch(cbbType.SelectedIndex)
			{
				case 1: 
					sPropertyString += "(" + System.Convert.ToString(nudRecAddress.Value) + ",";
					sPropertyString += ctrlMAC.PropertyString + ")";
					break;
				default:
					sPropertyString += "(device," + System.Convert.ToString(nudDevInst.Value) + ")";
					break;
			}
			sPropertyString += ")";
			return true;
		}

		private void tbRecAddress_TextChanged(object sender, System.EventArgs e)
		{
		}

		private void cbbType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			txtInst.Hide();
			nudDevInst.Hide();
			txtMac.Hide();
			txtNetNo.Hide();
			nudRecAddress.Hide();
			ctrlMAC.Hide();
			
			switch(cbbType.SelectedIndex)
			{
				case 1: 
					txtMac.Show();
					txtNetNo.Show();
					nudRecAddress.Show();
					ctrlMAC.Show();
					break;
				default:
					txtInst.Show();
					nudDevInst.Show();
					break;
			}
		}

		private void ctrlBACnetRecipient_Load(object sender, System.EventArgs e)
		{
		}
	}
}
