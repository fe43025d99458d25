/*
 * Dialog that edits a BACnet object identifier as an object type from a combo box plus an instance
 * number. The first combo entry is a "---" placeholder, and the instance box is enabled only while
 * another entry is selected. On Load, ScanPropertyString reads a two-element sequence from
 * sProperty into the controls. OK writes "(object,instance)", or an empty string while the
 * placeholder is selected.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ExtendedComponents;
using DrataVan.Strings;

namespace DrataVan
{
	/// <summary>
	/// Summary description for frmBACnetObjectIdentifier.
	/// </summary>
	public class frmBACnetObjectIdentifier : DatatypeBaseForm
	{
		private System.Windows.Forms.Panel pa_Seperator_001;
		private System.Windows.Forms.Button bu_Cancel;
		private System.Windows.Forms.Button bu_OK;
		private ExtendedComponents.ExtNumericUpDown nudObjInst;
		private System.Windows.Forms.Label txtObject;
		private System.Windows.Forms.Label txtInstance;
		private System.Windows.Forms.ComboBox cbbObject;
		/// <summary>
		/// Placeholder entry at combo index 0. BuildPropertyString and the index-changed handler
		/// treat index 0 as no object.
		/// </summary>
		private ObjectPropertyType objEmpty;

		private System.ComponentModel.Container components = null;

		public frmBACnetObjectIdentifier()
		{
			InitializeComponent();
			ToFlatStyle(this.Controls);

			objEmpty = new ObjectPropertyType("---", -1);

			cbbObject.Items.Add(objEmpty);

			foreach(ObjectPropertyType o in BACnetObjects.objects)
				cbbObject.Items.Add(o);
			
			cbbObject.SelectedIndex=0;
			nudObjInst.Enabled=false;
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
			this.pa_Seperator_001 = new System.Windows.Forms.Panel();
			this.bu_Cancel = new System.Windows.Forms.Button();
			this.bu_OK = new System.Windows.Forms.Button();
			this.cbbObject = new System.Windows.Forms.ComboBox();
			this.nudObjInst = new ExtendedComponents.ExtNumericUpDown();
			this.txtObject = new System.Windows.Forms.Label();
			this.txtInstance = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.nudObjInst)).BeginInit();
			this.SuspendLayout();
			// 
			// pa_Seperator_001
			// 
			this.pa_Seperator_001.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pa_Seperator_001.Location = new System.Drawing.Point(8, 64);
			this.pa_Seperator_001.Name = "pa_Seperator_001";
			this.pa_Seperator_001.Size = new System.Drawing.Size(328, 4);
			this.pa_Seperator_001.TabIndex = 19;
			// 
			// bu_Cancel
			// 
			this.bu_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bu_Cancel.Location = new System.Drawing.Point(256, 80);
			this.bu_Cancel.Name = "bu_Cancel";
			this.bu_Cancel.TabIndex = 23;
			this.bu_Cancel.Text = "Cancel";
			// 
			// bu_OK
			// 
			this.bu_OK.Location = new System.Drawing.Point(176, 80);
			this.bu_OK.Name = "bu_OK";
			this.bu_OK.TabIndex = 22;
			this.bu_OK.Text = "OK";
			this.bu_OK.Click += new System.EventHandler(this.bu_OK_Click);
			// 
			// cbbObject
			// 
			this.cbbObject.Location = new System.Drawing.Point(16, 32);
			this.cbbObject.Name = "cbbObject";
			this.cbbObject.Size = new System.Drawing.Size(152, 21);
			this.cbbObject.TabIndex = 24;
			this.cbbObject.Text = "---";
			this.cbbObject.SelectedIndexChanged += new System.EventHandler(this.cbbObject_SelectedIndexChanged);
			// 
			// nudObjInst
			// 
			this.nudObjInst.Location = new System.Drawing.Point(200, 32);
			this.nudObjInst.Maximum = new decimal(new int[] {
																4194302,
																0,
																0,
																0});
			this.nudObjInst.Name = "nudObjInst";
			this.nudObjInst.TabIndex = 25;
			// 
			// txtObject
			// 
			this.txtObject.Location = new System.Drawing.Point(16, 8);
			this.txtObject.Name = "txtObject";
			this.txtObject.Size = new System.Drawing.Size(100, 16);
			this.txtObject.TabIndex = 26;
			this.txtObject.Text = "Object:";
			// 
			// txtInstance
			// 
			this.txtInstance.Location = new System.Drawing.Point(200, 8);
			this.txtInstance.Name = "txtInstance";
			this.txtInstance.Size = new System.Drawing.Size(100, 16);
			this.txtInstance.TabIndex = 27;
			this.txtInstance.Text = "Instance No.:";
			// 
			// frmBACnetObjectIdentifier
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.bu_Cancel;
			this.ClientSize = new System.Drawing.Size(346, 111);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.txtInstance,
																		  this.txtObject,
																		  this.nudObjInst,
																		  this.cbbObject,
																		  this.bu_Cancel,
																		  this.bu_OK,
																		  this.pa_Seperator_001});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmBACnetObjectIdentifier";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "BACnetObjectIdentifier";
			this.Load += new System.EventHandler(this.frmBACnetObjectIdentifier_Load);
			((System.ComponentModel.ISupportInitialize)(this.nudObjInst)).EndInit();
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
			if(sProperty==null || sProperty=="" || sProperty=="---")
			{
				sProperty="";
				return true;
			}

			string[] res = ScanSequence(sProperty);
			// Any count other than two is reported in a message box, and the controls keep their
			// values.
			if(res.Length!=2)
			{
				MessageBox.Show(this, DtStrings.ERR_PARSE_OBJ_ID, DtStrings.WARNING_HEAD, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;		
			}

			ObjectPropertyType op;
			// The object part may be a number or a name, and each form is looked up in
			// BACnetObjects. An unknown object returns false before the instance is read.
			if(IsNumeric(res[0]))
				op = BACnetObjects.GetObject(int.Parse(res[0]));
			else
				op = BACnetObjects.GetObject(res[0]);

			if(op==null)
				return false;
			else
				cbbObject.SelectedItem = op;

			// Non-numeric instance text becomes 0. A number above the box's Maximum of 4194302
			// makes the Value setter throw, and the Load handler swallows that exception.
			if(IsNumeric(res[1]))
				nudObjInst.Value = int.Parse(res[1]);
			else
				nudObjInst.Value = 0;
				
			return true;
		}

		protected override bool BuildPropertyString()
		{	
			if(sProperty==null) return false;

			sProperty="";
			
			if(cbbObject.SelectedIndex>0)
			{
				sProperty="(";
				// Example: an entry whose ToString gives X, with instance 7, yields "(X,7)". The
				// instance comes from the box's Text, not its Value.
				sProperty = sProperty + ((ObjectPropertyType)cbbObject.SelectedItem).ToString() + "," + this.nudObjInst.Text;
				sProperty += ")";
			}
			return true;
		}

		private void bu_OK_Click(object sender, System.EventArgs e)
		{
			BuildPropertyString();
			DialogResult = DialogResult.OK;
		}

		private void frmBACnetObjectIdentifier_Load(object sender, System.EventArgs e)
		{
			try
			{
				ScanPropertyString();
			}
			catch
			{
			}
		}

		private void cbbObject_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(cbbObject.SelectedIndex==0)
				nudObjInst.Enabled = false;
			else
				nudObjInst.Enabled = true;
		}


	}
}
