/*
 * A modal dialog for editing a time paired with a typed value, read from and written back to the
 * property string held by the base form. On Load, the type list and value editors are set up for
 * the current TypeAny, and then the stored string is split into time, type name and value to fill
 * the controls. OK rebuilds the string from the time control, the selected type and the visible
 * editor. Choosing Null as the type disables the value editors and writes "NULL" as the value.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace DrataVan
{
	public class frmBACnetTimeValue : DatatypeBaseForm
    {
		private System.Windows.Forms.Button bu_Cancel;
		private System.Windows.Forms.Button bu_OK;
		private System.Windows.Forms.Panel pa_Seperator_001;
		private System.Windows.Forms.ComboBox cb_Type;
		/// <summary>
		/// tb_Value, cb_Value and nud_Value sit at the same spot; the Fill methods hide the editors
		/// the current TypeAny does not use.
		/// </summary>
		private System.Windows.Forms.TextBox tb_Value;
		private System.Windows.Forms.Label txtType;
		private System.Windows.Forms.Label txtValue;
		private ctrlBACnetTime ctrlTime;
		private System.Windows.Forms.GroupBox grpTime;
		private System.Windows.Forms.ComboBox cb_Value;
        private ExtendedComponents.ExtNumericUpDown nud_Value;
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public frmBACnetTimeValue()
		{
			//
			// Erforderlich fr die Windows Form-Designeruntersttzung
			//
			InitializeComponent();
			// This runs after InitializeComponent, so the flat styling reaches every control the
			// designer created.
			ToFlatStyle(this.Controls);
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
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

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode fr die Designeruntersttzung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor gendert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.bu_Cancel = new System.Windows.Forms.Button();
			this.bu_OK = new System.Windows.Forms.Button();
			this.pa_Seperator_001 = new System.Windows.Forms.Panel();
			this.cb_Type = new System.Windows.Forms.ComboBox();
			this.txtType = new System.Windows.Forms.Label();
			this.txtValue = new System.Windows.Forms.Label();
			this.tb_Value = new System.Windows.Forms.TextBox();
			this.ctrlTime = new DrataVan.ctrlBACnetTime();
			this.grpTime = new System.Windows.Forms.GroupBox();
			this.cb_Value = new System.Windows.Forms.ComboBox();
            this.nud_Value = new ExtendedComponents.ExtNumericUpDown();
			this.grpTime.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nud_Value)).BeginInit();
			this.SuspendLayout();
			// 
			// bu_Cancel
			// 
			this.bu_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bu_Cancel.Location = new System.Drawing.Point(200, 216);
			this.bu_Cancel.Name = "bu_Cancel";
			this.bu_Cancel.Size = new System.Drawing.Size(75, 23);
			this.bu_Cancel.TabIndex = 38;
			this.bu_Cancel.Text = "Cancel";
			// 
			// bu_OK
			// 
			this.bu_OK.Location = new System.Drawing.Point(120, 216);
			this.bu_OK.Name = "bu_OK";
			this.bu_OK.Size = new System.Drawing.Size(75, 23);
			this.bu_OK.TabIndex = 37;
			this.bu_OK.Text = "OK";
			this.bu_OK.Click += new System.EventHandler(this.bu_OK_Click);
			// 
			// pa_Seperator_001
			// 
			this.pa_Seperator_001.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pa_Seperator_001.Location = new System.Drawing.Point(8, 200);
			this.pa_Seperator_001.Name = "pa_Seperator_001";
			this.pa_Seperator_001.Size = new System.Drawing.Size(272, 4);
			this.pa_Seperator_001.TabIndex = 36;
			// 
			// cb_Type
			// 
			this.cb_Type.DisplayMember = "534534";
			this.cb_Type.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cb_Type.Location = new System.Drawing.Point(96, 136);
			this.cb_Type.Name = "cb_Type";
			this.cb_Type.Size = new System.Drawing.Size(168, 21);
			this.cb_Type.TabIndex = 41;
			this.cb_Type.SelectedValueChanged += new System.EventHandler(this.cb_Type_SelectedValueChanged);
			// 
			// txtType
			// 
			this.txtType.Location = new System.Drawing.Point(8, 136);
			this.txtType.Name = "txtType";
			this.txtType.Size = new System.Drawing.Size(88, 23);
			this.txtType.TabIndex = 42;
			this.txtType.Text = "Type:";
			this.txtType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtValue
			// 
			this.txtValue.Location = new System.Drawing.Point(8, 168);
			this.txtValue.Name = "txtValue";
			this.txtValue.Size = new System.Drawing.Size(88, 23);
			this.txtValue.TabIndex = 43;
			this.txtValue.Text = "Value:";
			this.txtValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tb_Value
			// 
			this.tb_Value.Location = new System.Drawing.Point(96, 168);
			this.tb_Value.Name = "tb_Value";
			this.tb_Value.Size = new System.Drawing.Size(168, 20);
			this.tb_Value.TabIndex = 44;
			// 
			// ctrlTime
			// 
			this.ctrlTime.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ctrlTime.Location = new System.Drawing.Point(3, 16);
			this.ctrlTime.Name = "ctrlTime";
			this.ctrlTime.PropertyString = "?:?:?.?";
			this.ctrlTime.Size = new System.Drawing.Size(258, 101);
			this.ctrlTime.TabIndex = 45;
			// 
			// grpTime
			// 
			this.grpTime.Controls.Add(this.ctrlTime);
			this.grpTime.Location = new System.Drawing.Point(8, 8);
			this.grpTime.Name = "grpTime";
			this.grpTime.Size = new System.Drawing.Size(264, 120);
			this.grpTime.TabIndex = 46;
			this.grpTime.TabStop = false;
			this.grpTime.Text = "Time";
			// 
			// cb_Value
			// 
			this.cb_Value.Items.AddRange(new object[] {
														  "inactive",
														  "active"});
			this.cb_Value.Location = new System.Drawing.Point(96, 168);
			this.cb_Value.Name = "cb_Value";
			this.cb_Value.Size = new System.Drawing.Size(168, 21);
			this.cb_Value.TabIndex = 47;
			this.cb_Value.Text = "inactive";
			// 
			// nud_Value
			// 
			this.nud_Value.Location = new System.Drawing.Point(96, 168);
			this.nud_Value.Name = "nud_Value";
			this.nud_Value.Size = new System.Drawing.Size(168, 20);
			this.nud_Value.TabIndex = 48;
			// 
			// frmBACnetTimeValue
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.bu_Cancel;
			this.ClientSize = new System.Drawing.Size(282, 248);
			this.Controls.Add(this.nud_Value);
			this.Controls.Add(this.cb_Value);
			this.Controls.Add(this.grpTime);
			this.Controls.Add(this.tb_Value);
			this.Controls.Add(this.txtValue);
			this.Controls.Add(this.txtType);
			this.Controls.Add(this.cb_Type);
			this.Controls.Add(this.bu_Cancel);
			this.Controls.Add(this.bu_OK);
			this.Controls.Add(this.pa_Seperator_001);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmBACnetTimeValue";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "BACnetTimeValue";
			this.Load += new System.EventHandler(this.frmBACnetDailySchedule_Load);
			this.grpTime.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.nud_Value)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		protected override bool ScanPropertyString()
		{
			if(this.sProperty == null || this.sProperty == "" || this.sProperty == "---")
			{
				this.sProperty = "";
				return true;
			}

			// s[0] holds the time, s[1] the type name and s[2] the value; any other shape leaves
			// the controls at their defaults.
			string[] s = ScanTimeString(this.sProperty);
			if(s == null || s.Length != 3) return true;

			ctrlTime.PropertyString = s[0];

			ValueType vType = ValueType.Null;
			switch(this.TypeAny)
			{
				case AnyType.Unsigned:
					vType = ValueType.Unsigned;
					this.cb_Type.SelectedItem = vType;
					uint u;
					if(uint.TryParse(s[2], out u)) 
						this.nud_Value.Value = Convert.ToDecimal(u);
					else
						vType = ValueType.Null;
					break;
				case AnyType.Signed:
					vType = ValueType.Signed;
					this.cb_Type.SelectedItem = vType;		
					int i;
					if(int.TryParse(s[2], out i))
						this.nud_Value.Value = Convert.ToDecimal(i);
					else
						vType = ValueType.Null;
					break;
				case AnyType.Real:
					vType = ValueType.Real;
					this.cb_Type.SelectedItem = vType;
					// The value is stored with "." as its decimal point, so it is swapped for the
					// local separator before parsing; with "," as the separator, "21.5" becomes
					// "21,5".
					string sTemp = s[2].Replace(".", decimalSep);
					float f;
					if(float.TryParse(sTemp, out f))
						this.nud_Value.Value = Convert.ToDecimal(f);
					else
						vType = ValueType.Null;
					break;
				case AnyType.BinaryPV:
					vType = ValueType.Enumerated;
					this.cb_Type.SelectedItem = vType;
					// Besides "active" and "1", any value starting with T or t counts as active.
					// An empty value makes the [0] index throw, and the catch in
					// TryScanPropertyString absorbs it.
					if(s[2] == "active" || s[2] == "1" || s[2].ToUpper()[0] == 'T')
					{
						this.cb_Value.SelectedItem = "active";
					}
					else if(s[2] == "inactive" || s[2] == "0" || s[2].ToUpper()[0] == 'F')
					{
						this.cb_Value.SelectedItem = "inactive";
					}
					else
						vType = ValueType.Null;
					break;
				default:
					// Enum.IsDefined with a string matches only the exact case, so a name that
					// differs in case stays Null even though Parse ignores case.
					if(Enum.IsDefined(typeof(ValueType), s[1])) vType = (ValueType)Enum.Parse(typeof(ValueType), s[1], true);
					this.tb_Value.Text = s[2];
					break;
			}
			this.cb_Type.SelectedItem = vType; 
			return true;
		}

		protected override bool BuildPropertyString()
		{
			// A null string returns false before anything is written.
			if(this.sProperty == null) return false;

			ValueType vType = ValueType.Null;
			if(this.cb_Type.SelectedItem is ValueType)
				vType = (ValueType)this.cb_Type.SelectedItem;

			string sValue = "";
			if(vType != ValueType.Null)
				switch(this.TypeAny)
				{
					case AnyType.BinaryPV:
						sValue = this.cb_Value.Text;						
						break;
					case AnyType.Real:
					case AnyType.Unsigned:
					case AnyType.Signed:
						sValue = this.nud_Value.Text.Replace(decimalSep, ".");						
						if(this.TypeAny == AnyType.Real)
						{
							//delete double of zeros at end
							char[] c = '0'.ToString().ToCharArray();
							string s = sValue;
							if(s.IndexOf(".") == -1) s += ".";
							s = s.TrimEnd(c);

							if(s.IndexOf(".") == s.Length -1) s += "0";
							sValue = s;
						}
						break;					
					default:
						sValue = this.tb_Value.Text;
						break;
				}
			else
				sValue = "NULL";

			// Bracket cleanup is applied to the time string before the three parts are joined.
			this.sProperty = this.BuildTimeString(this.DeleteUnusedBrackets(ctrlTime.PropertyString), vType, sValue);
			return true;
		}

		private void frmBACnetDailySchedule_Load(object sender, System.EventArgs e)
		{
			this.TryScanPropertyString();
		}
		#region eigene Methoden
		private void TryScanPropertyString()
		{
			bool b = false;

			// The type list is filled before ScanPropertyString runs, so the SelectedItem
			// assignments there can find matching entries.
			this.cb_Type.Items.Clear();
			switch(this.TypeAny)
			{
				case AnyType.Real:
					this.FillCbValueAnalog();
					break;
				case AnyType.BinaryPV:
					this.FillCbValueBinary();
					break;
				case AnyType.Unsigned:
					this.FillCbValueUnsigned();
					break;
				case AnyType.Signed:
					this.FillCbValueSigned();
					break;
				default:
					this.FillCbValueAny();
					break;
			}

			// Any exception during scanning is swallowed, which leaves the dialog partly filled.
			try{ b = this.ScanPropertyString();}			
			catch{}
		}
		#endregion

		private void FillCbValueAny()
		{
			ValueType c = ValueType.Null;
			int i = 0;
			// The loop starts at Null and then casts 1, 2 and so on, stopping at the first integer
			// that is not defined, so values after a gap are never listed.
			while(Enum.IsDefined(typeof(ValueType), c))
			{
				this.cb_Type.Items.Add(c);
				i++;
				c = (ValueType)i;
			}

			this.cb_Value.Hide();
			this.nud_Value.Hide();
		}
		private void FillCbValueAnalog()
		{
			ValueType n = ValueType.Null;
			ValueType f = ValueType.Real;
			this.cb_Type.Items.Add(n);
			this.cb_Type.Items.Add(f);

			this.cb_Value.Hide();
			this.tb_Value.Hide();

			// nud_Value gets the full decimal range and four decimal places, so converted float
			// values fit.
			this.nud_Value.Minimum = decimal.MinValue;
			this.nud_Value.Maximum = decimal.MaxValue;
			this.nud_Value.DecimalPlaces = 4;
		}
		private void FillCbValueBinary()
		{
			ValueType n = ValueType.Null;
			ValueType e = ValueType.Enumerated;
			this.cb_Type.Items.Add(n);
			this.cb_Type.Items.Add(e);

			this.tb_Value.Hide();
			this.nud_Value.Hide();
		}
		private void FillCbValueUnsigned()
		{
			ValueType n = ValueType.Null;
			ValueType u = ValueType.Unsigned;
			this.cb_Type.Items.Add(n);
			this.cb_Type.Items.Add(u);

			this.cb_Value.Hide();
			this.tb_Value.Hide();

			// The minimum is 0, the smallest unsigned value, so a stored 0 can be assigned to nud_Value.
			this.nud_Value.Minimum = 0;
			// The upper limit lets a uint parsed in ScanPropertyString be assigned without going
			// out of range.
			this.nud_Value.Maximum = Convert.ToDecimal(uint.MaxValue);
			this.nud_Value.DecimalPlaces = 0;
		}
		private void FillCbValueSigned()
		{
			ValueType n = ValueType.Null;
			ValueType s = ValueType.Signed;
			this.cb_Type.Items.Add(n);
			this.cb_Type.Items.Add(s);

			this.cb_Value.Hide();
			this.tb_Value.Hide();

			this.nud_Value.Minimum = Convert.ToDecimal(int.MinValue);
			this.nud_Value.Maximum = Convert.ToDecimal(int.MaxValue);
			this.nud_Value.DecimalPlaces = 0;
		}		
		// BuildPropertyValue
		private void bu_OK_Click(object sender, System.EventArgs e)
		{
			// The return value is ignored; setting DialogResult closes the dialog when it is shown
			// modally.
			this.BuildPropertyString();
			this.DialogResult = DialogResult.OK;
			this.cb_Value.Hide();
			this.tb_Value.Hide();
		}
		// Type-Select
		private void cb_Type_SelectedValueChanged(object sender, System.EventArgs e)
		{
			ValueType td = ValueType.Null;
			if(this.cb_Type.SelectedItem is ValueType)
				td = (ValueType)this.cb_Type.SelectedItem;
		
			// This also fires when ScanPropertyString sets SelectedItem, so a loaded Null value
			// starts out disabled.
			this.cb_Value.Enabled = (td != ValueType.Null);
			this.tb_Value.Enabled = (td != ValueType.Null);
            this.nud_Value.Enabled = (td != ValueType.Null);
		}
	}
}
