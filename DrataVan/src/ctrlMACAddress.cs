/*
 * Edits a MAC value made of four address bytes and a port, or marks it as local.
 * ScanPropertyString reads a twelve-digit hex string into the five numeric fields, and
 * BuildPropertyString formats them back with a "0x" prefix; an empty string stands for local. The
 * local check box enables or disables the fields. One Enter handler, shared by all five fields,
 * selects their text.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DrataVan.Strings;

namespace DrataVan
{
	public class ctrlMACAddress : DataTypeBaseCtrl
	{
		private Label strPort;
		private ExtendedComponents.ExtNumericUpDown nudA0;
		private ExtendedComponents.ExtNumericUpDown nudA1;
		private ExtendedComponents.ExtNumericUpDown nudA2;
		private ExtendedComponents.ExtNumericUpDown nudA3;
		private CheckBox cbLocal;
		private ExtendedComponents.ExtNumericUpDown nudPort;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public ctrlMACAddress()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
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
			this.strPort = new System.Windows.Forms.Label();
			this.nudA0 = new ExtendedComponents.ExtNumericUpDown();
			this.nudA1 = new ExtendedComponents.ExtNumericUpDown();
			this.nudA2 = new ExtendedComponents.ExtNumericUpDown();
			this.nudA3 = new ExtendedComponents.ExtNumericUpDown();
			this.cbLocal = new System.Windows.Forms.CheckBox();
			this.nudPort = new ExtendedComponents.ExtNumericUpDown();
			((System.ComponentModel.ISupportInitialize)(this.nudA0)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudA1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudA2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudA3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudPort)).BeginInit();
			this.SuspendLayout();
			// 
			// strPort
			// 
			this.strPort.AutoSize = true;
			this.strPort.Location = new System.Drawing.Point(3, 30);
			this.strPort.Name = "strPort";
			this.strPort.Size = new System.Drawing.Size(32, 13);
			this.strPort.TabIndex = 6;
			this.strPort.Text = "Port: ";
			// 
			// nudA0
			// 
			this.nudA0.Location = new System.Drawing.Point(0, 3);
			this.nudA0.Maximum = new System.Decimal(new int[] {
                                                                  255,
                                                                  0,
                                                                  0,
                                                                  0});
			this.nudA0.Name = "nudA0";
			this.nudA0.Size = new System.Drawing.Size(56, 20);
			this.nudA0.TabIndex = 0;
			this.nudA0.Enter += new System.EventHandler(this.nudA0_Enter);
			// 
			// nudA1
			// 
			this.nudA1.Location = new System.Drawing.Point(60, 3);
			this.nudA1.Maximum = new System.Decimal(new int[] {
                                                                  255,
                                                                  0,
                                                                  0,
                                                                  0});
			this.nudA1.Name = "nudA1";
			this.nudA1.Size = new System.Drawing.Size(56, 20);
			this.nudA1.TabIndex = 1;
			this.nudA1.Enter += new System.EventHandler(this.nudA0_Enter);
			// 
			// nudA2
			// 
			this.nudA2.Location = new System.Drawing.Point(120, 3);
			this.nudA2.Maximum = new System.Decimal(new int[] {
                                                                  255,
                                                                  0,
                                                                  0,
                                                                  0});
			this.nudA2.Name = "nudA2";
			this.nudA2.Size = new System.Drawing.Size(56, 20);
			this.nudA2.TabIndex = 2;
			this.nudA2.Enter += new System.EventHandler(this.nudA0_Enter);
			// 
			// nudA3
			// 
			this.nudA3.Location = new System.Drawing.Point(180, 3);
			this.nudA3.Maximum = new System.Decimal(new int[] {
                                                                  255,
                                                                  0,
                                                                  0,
                                                                  0});
			this.nudA3.Name = "nudA3";
			this.nudA3.Size = new System.Drawing.Size(56, 20);
			this.nudA3.TabIndex = 3;
			this.nudA3.Enter += new System.EventHandler(this.nudA0_Enter);
			// 
			// cbLocal
			// 
			this.cbLocal.AutoSize = true;
			this.cbLocal.Location = new System.Drawing.Point(180, 30);
			this.cbLocal.Name = "cbLocal";
			this.cbLocal.Size = new System.Drawing.Size(48, 17);
			this.cbLocal.TabIndex = 5;
			this.cbLocal.Text = "local";
			this.cbLocal.UseVisualStyleBackColor = true;
			this.cbLocal.CheckedChanged += new System.EventHandler(this.cbLocal_CheckedChanged);
			// 
			// nudPort
			// 
			this.nudPort.Location = new System.Drawing.Point(60, 28);
			this.nudPort.Maximum = new System.Decimal(new int[] {
                                                                    65535,
                                                                    0,
                                                                    0,
                                                                    0});
			this.nudPort.Name = "nudPort";
			this.nudPort.Size = new System.Drawing.Size(56, 20);
			this.nudPort.TabIndex = 4;
			this.nudPort.Value = new System.Decimal(new int[] {
                                                                  47808,
                                                                  0,
                                                                  0,
                                                                  0});
			this.nudPort.Enter += new System.EventHandler(this.nudA0_Enter);
			// 
			// ctrlMACAddress
			// 
			this.Controls.Add(this.cbLocal);
			this.Controls.Add(this.nudA3);
			this.Controls.Add(this.nudA2);
			this.Controls.Add(this.nudPort);
			this.Controls.Add(this.nudA1);
			this.Controls.Add(this.nudA0);
			this.Controls.Add(this.strPort);
			this.Name = "ctrlMACAddress";
			this.Size = new System.Drawing.Size(236, 53);
			((System.ComponentModel.ISupportInitialize)(this.nudA0)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudA1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudA2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudA3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudPort)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		protected override bool ScanPropertyString()
		{
			if(sPropertyString==null || sPropertyString=="") 
			{
				cbLocal.Checked = true;
				return true;
			}

			// Every "0x" is removed, not only a leading one.
			sPropertyString = sPropertyString.Replace("0x","");

			// Example: "0xC0A80001BAC0" becomes "C0A80001BAC0". The first eight digits give 192,
			// 168, 0 and 1, and "BAC0" gives port 47808, which is also the field's default. Any
			// other length returns false and leaves the fields untouched.
			if(sPropertyString.Length==12)
			{
				string sHexAdr = sPropertyString.Substring(0,8);
				string sHexPort = sPropertyString.Substring(8,4);
				
				try 
				{
					string sDez = "";
					ArrayList alDez = new ArrayList();
						
					for(int i=0;i<sHexAdr.Length;i++)
					{	
						sDez = sDez + sHexAdr[i];

						// At each odd index two digits have been gathered, and together they form
						// one byte.
						if(i%2 !=0) 
						{
							alDez.Add(byte.Parse(sDez,NumberStyles.HexNumber));
							sDez = "";
						}
					}

					nudA0.Text = alDez[0].ToString();
					nudA1.Text = alDez[1].ToString();
					nudA2.Text = alDez[2].ToString();
					nudA3.Text = alDez[3].ToString();
					nudPort.Text = int.Parse(sHexPort,NumberStyles.HexNumber).ToString();
						
					cbLocal.Checked = false;

				} 
				catch
				{
					// A digit that is not hex makes the value count as local and reports failure.
					cbLocal.Checked = true;
					return false;
				}
			}
			else return false;

			return true;
		}

		protected override bool BuildPropertyString()
		{
			if(cbLocal.Checked) sPropertyString = ""; 
			else 
			{
				sPropertyString = "0x";

				// Each byte takes two hex digits and the port takes four (65535 at most), so the
				// result is 12 digits after "0x".
				string strFormat= "{0:X2}{1:X2}{2:X2}{3:X2}{4:X4}";
				string strValue = "";

				strValue = String.Format(strFormat, byte.Parse(nudA0.Text), byte.Parse(nudA1.Text), byte.Parse(nudA2.Text), byte.Parse(nudA3.Text), int.Parse(nudPort.Text));

				sPropertyString += strValue;
			}
			
			return true;
		}

		private void cbLocal_CheckedChanged(object sender, EventArgs e)
		{
			bool bChecked = !cbLocal.Checked;
			nudA0.Enabled = bChecked;
			nudA1.Enabled = bChecked;
			nudA2.Enabled = bChecked;
			nudA3.Enabled = bChecked;
			nudPort.Enabled = bChecked;
		}

		private void nudA0_Enter(object sender, System.EventArgs e)
		{
			NumericUpDown nudTemp = sender as NumericUpDown;
			nudTemp.Select(0,nudTemp.Text.Length);
		}
	}
}
