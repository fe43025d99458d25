/*
 * Edits one log record through a dialog of timestamp, typed log-datum and status-flag controls;
 * the record is held as text in sProperty. On load the form fills the type and boolean combo
 * boxes, then ScanPropertyString splits the text and pushes each section into its controls. OK
 * runs BuildPropertyString, which reads the same controls back into text of the form
 * "((date,time),([type] value),(flags))". The datum type chosen in cbbLdType decides which value
 * control is visible and which one is read or written, so scanning, building and the visibility
 * switch all key on the same numeric codes from LogTypes. Status flags are edited in a separate
 * dialog and kept as text in a textbox that is shown only when it holds something.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace DrataVan
{
	/// <summary>
	/// Summary description for frmBACnetLogRecord.
	/// </summary>
	public class frmBACnetLogRecord : DatatypeBaseForm
	{
		/// <summary>
		/// These numbers must match the types in LogTypes and the number written inside the datum
		/// brackets.
		/// </summary>
		private const int LOG_STATUS       = 0;
		private const int BOOLEAN_VALUE    = 1;
		private const int REAL_VALUE       = 2;
		private const int ENUMERATED_VALUE = 3;
		private const int UNSIGNED_VALUE   = 4;
		private const int INTEGER_VALUE    = 5;
		private const int BITSTRING_VALUE  = 6;
		private const int NULL_VALUE       = 7;
		private const int FAILURE          = 8;
		/// <summary>
		/// TIME_CHANGE shares the decimal control and its separator conversion with REAL_VALUE.
		/// </summary>
		private const int TIME_CHANGE      = 9;
		private const int ANY_VALUE        = 10;

		private System.Windows.Forms.Button bu_Cancel;
		private System.Windows.Forms.Button bu_OK;
		private System.Windows.Forms.Panel pa_Seperator_001;
		private System.Windows.Forms.GroupBox grpTimstamp;
		private DrataVan.ctrlBACnetDate ctrlTsDate;
		private DrataVan.ctrlBACnetTime ctrlTsTime;
		private System.Windows.Forms.GroupBox grpLogDatum;
		private System.Windows.Forms.Label txtLdType;
		private System.Windows.Forms.ComboBox cbbLdType;
		private System.Windows.Forms.ComboBox cbbValue;
		private ExtendedComponents.ExtNumericUpDown nudFloatValue;
		private ExtendedComponents.ExtNumericUpDown nudUnsValue;
		private ExtendedComponents.ExtNumericUpDown nudSignValue;
		private System.Windows.Forms.TextBox tbValue;
		private System.Windows.Forms.GroupBox grpStatusFlags;
		private System.Windows.Forms.Button buStatusFlags;
		private System.Windows.Forms.TextBox tbSfFlags;
		private System.Windows.Forms.CheckBox cbLsLogDisabled;
		private System.Windows.Forms.CheckBox cbLsBuffPurged;
		private System.Windows.Forms.Label txtNullValue;
		private ctrlBACnetError ctrlError;
		private System.Windows.Forms.Label txtValue;
		/// <summary>
		/// Each entry's position equals its type number, so index 0 is log-status. The load handler
		/// relies on this when it selects index 0, while scanning looks entries up by type.
		/// </summary>
		private static ObjectPropertyType[] LogTypes = new ObjectPropertyType[] {
																					new ObjectPropertyType("log-status", 0),
																					new ObjectPropertyType("boolean-value", 1),
																					new ObjectPropertyType("real-value", 2),
																					new ObjectPropertyType("enum-value", 3),
																					new ObjectPropertyType("unsigned-value", 4),
																					new ObjectPropertyType("signed-value", 5),
																					new ObjectPropertyType("bitstring-value", 6),
																					new ObjectPropertyType("null-value", 7),
																					new ObjectPropertyType("failure", 8),
																					new ObjectPropertyType("time-change", 9),
																					new ObjectPropertyType("any-value", 10)
																				};
		protected override bool ScanPropertyString()
		{
			// Empty text and "---" both mean no value. sProperty becomes "" and the controls keep
			// their defaults, so a later build still writes a full record from them.
			if ( sProperty==null || sProperty=="" || sProperty=="---")
			{
				sProperty="";
				return true;
			}

			// Checked again because stripping brackets can leave an empty or "---" string.
			sProperty = DeleteUnusedBrackets(sProperty);
		
			if (sProperty==null || sProperty=="" || sProperty=="---")
			{
				sProperty="";
				return true;
			}
		
			// (?,?-?-?),(?:?:?.?),LD,(?)
			string[] words = ScanSequence(sProperty);
			// With fewer than two sections every control keeps its default, and the scan still
			// reports success.
			if (words==null || words.Length<2) return true;

			// Timestamp
			string strTs = DeleteUnusedBrackets(words[0]);
			if (strTs!=null && strTs!="")
			{
				string[] dattim = ScanSequence(strTs);
				// Only an exact date/time pair is accepted; otherwise the controls keep their
				// designer defaults "(?,?-?-?)" and "(?:?:?.?)".
				if (dattim != null && dattim.Length == 2)
				{
					ctrlTsDate.PropertyString = dattim[0];
					ctrlTsTime.PropertyString = dattim[1];
				}
			}

			// Log-Datum
			string strLd = DeleteUnusedBrackets(words[1]);
			if (strLd!=null && strLd!="")
			{
				// IMPORTANT: This method doesn't support nested brackets ([1](1,1,1,1,1))!!!
				// get the type and extract it from property
				string strPropType = strLd.Substring(strLd.IndexOf("[", 0, 1)+1, 2);
				// The value is everything after the first ']', so a bracket inside the type part
				// would cut it short.
				string strValue    = strLd.Substring(strLd.IndexOf("]", 0)+1);  // clips the type at start of string
				// For "[4] 7" the remainder " 7" trims to "7".
				strValue = strValue.Trim();
				strPropType = strPropType.TrimEnd(new char[] {']'});
				int nLogType = 0;
				// A type that is not numeric falls back to 0, which is log-status.
				if (IsNumeric(strPropType)==true)  nLogType = int.Parse(strPropType);
				int n = 0;
				// A type missing from LogTypes leaves the combo selection as it was, and the
				// switch below then fills no value control.
				for ( ; n<LogTypes.Length; ++n)
				{
					if (LogTypes[n].type == nLogType) 
					{
						cbbLdType.SelectedItem = LogTypes[n];
						break;
					}
				}
				switch (nLogType)
				{
					case LOG_STATUS:
						// The surrounding brackets are removed so the flag pair can be split by
						// ScanSequence.
						strValue = DeleteUnusedBrackets(strValue);
						if (strValue!=null && strValue!="")
						{
							string[] al = ScanSequence(strValue);
							if (al!=null && al.Length==2)
							{
								// If data comes from VtsTools, we have set
								// log-disabled/buffer-purged to 0/1 (not T/F or 0/1).
								// Therefore, we will move data on property field.
								cbLsLogDisabled.Checked = (al[0]=="1" || al[0]==BACnetBoolean.Boolean[1].name);
								// Both "1" and the name of BACnetBoolean.Boolean[1] mean set;
								// anything else clears the box.
								cbLsBuffPurged.Checked  = (al[1]=="1" || al[1]==BACnetBoolean.Boolean[1].name);
							}
						}
						break;
					case BOOLEAN_VALUE:
						// Anything other than "1" or the true name, an empty value included,
						// selects Boolean[0].
						if (strValue=="1" || strValue==BACnetBoolean.Boolean[1].name) 
							cbbValue.SelectedItem = BACnetBoolean.Boolean[1];
						else
							cbbValue.SelectedItem = BACnetBoolean.Boolean[0];
						break;
					case REAL_VALUE:
					case TIME_CHANGE:
						if (strValue!="")
						{
							try
							{
								// Stored text always uses '.', but Convert.ToDecimal follows the
								// current culture, so "21.5" becomes "21,5" where the separator is
								// a comma. A value that cannot be converted or is out of range gives 0.
								nudFloatValue.Value = Convert.ToDecimal(strValue.Replace(".", decimalSep));
							}
							catch (Exception)
							{
								nudFloatValue.Value = 0;
							}
						}
						break;
					case UNSIGNED_VALUE:
					case ENUMERATED_VALUE:
						// Enumerated values use the same unsigned control; non-numeric text gives
						// 0.
						if (IsNumeric(strValue)==true)	nudUnsValue.Value = int.Parse(strValue);
						else							nudUnsValue.Value = 0;
						break;
					case INTEGER_VALUE:
						int nSignValue;
						// TryParse gives 0 for text that is not a number or lies outside the int
						// range, for example "abc" or "3000000000".
						if (int.TryParse(strValue, out nSignValue))	nudSignValue.Value = nSignValue;
						else										nudSignValue.Value = 0;
						break;
					case BITSTRING_VALUE:
					case ANY_VALUE:
						// The brackets removed here are put back as parentheses by
						// BuildPropertyString.
						tbValue.Text = DeleteUnusedBrackets(strValue);
						break;
					case NULL_VALUE:
						// nothing to scan
						break;
					case FAILURE:
						// The value is handed over as text, and the error control's own
						// PropertyString is read back when building.
						ctrlError.PropertyString = strValue;
						break;
				}
			}

			// Status-Flags
			if (words.Length>2) 
			{
				// Setting the text fires tbSfFlags_TextChanged, which shows the box when the flags
				// are not empty.
				tbSfFlags.Text = words[2];
			}

			return true;
		}

		protected override bool BuildPropertyString()
		{
			// With sProperty null nothing is written, yet bu_OK_Click still closes with OK.
			if (sProperty==null) return false;

			// ((?,?-?-?),(?:?:?.?),LD (choice)BitString)
			// LD [<ChoiceType>(<value>)]
			// BitString (3,2) (status-flags parameter)
			sProperty = "(";
			sProperty += "("+ctrlTsDate.PropertyString+","+ctrlTsTime.PropertyString+"),";
			// The cast needs a selected item; the load handler selects index 0 before OK can be
			// pressed.
			int q = ((ObjectPropertyType)cbbLdType.SelectedItem).type;
			// The log datum is written as "([type] value)", so unsigned 7 gives "([4] 7)".
			sProperty += "(["+Convert.ToString(q)+"] ";
			switch (q)
			{
				case LOG_STATUS:
					sProperty += "(";
					// Flags are always written as 0/1, whatever form they were read in.
					sProperty += cbLsLogDisabled.Checked ? "1," : "0,";
					sProperty += cbLsBuffPurged.Checked  ? "1" : "0";
					sProperty += ")";
					break;
				case BOOLEAN_VALUE:
					// The boolean is written by name, not as 0/1; scanning accepts either form.
					sProperty += ((ObjectPropertyType)cbbValue.SelectedItem).name;
					break;
				case REAL_VALUE:
				case TIME_CHANGE:
					// Reverses the conversion made when scanning, so the stored text uses '.'
					// whatever the culture.
					sProperty += Convert.ToString(nudFloatValue.Value).Replace(decimalSep, ".");
					break;
				case UNSIGNED_VALUE:
				case ENUMERATED_VALUE:
					// Enumerated and unsigned values share one control, so both write the same
					// decimal text.
					sProperty += Convert.ToString(nudUnsValue.Value);
					break;
				case INTEGER_VALUE:
					sProperty += Convert.ToString(nudSignValue.Value);
					break;
				case BITSTRING_VALUE:
				case ANY_VALUE:
					// Wraps the text in parentheses again, since scanning removed them.
					sProperty += ("("+tbValue.Text+")");
					break;
				case NULL_VALUE:
					sProperty += "NULL";
					break;
				case FAILURE:
					sProperty += ctrlError.PropertyString;
					break;
			}
			// Closes the datum section that was opened with "([".
			sProperty += ")";
			
			// Status flags are written only when present; a record with two sections is still
			// accepted by the scan.
			if (tbSfFlags.Text!="")
			{
				// Brackets are stripped before one pair of parentheses is added, so flags that are
				// already bracketed are not nested.
				sProperty += ",(" + DeleteUnusedBrackets(tbSfFlags.Text)  + ")";
			}
			// Closes the outer parenthesis opened at the start, giving a record with two or three
			// sections.
			sProperty += ")";
			
			return true;
		}

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public frmBACnetLogRecord()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Runs after InitializeComponent so that the controls it walks already exist.
			ToFlatStyle(this.Controls);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The designer container is released only on a managed dispose; base.Dispose runs in
			// both cases.
			if( disposing )
			{
				if (components != null) 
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
		private void InitializeComponent()
		{
			this.bu_Cancel = new System.Windows.Forms.Button();
			this.bu_OK = new System.Windows.Forms.Button();
			this.pa_Seperator_001 = new System.Windows.Forms.Panel();
			this.grpTimstamp = new System.Windows.Forms.GroupBox();
			this.ctrlTsTime = new DrataVan.ctrlBACnetTime();
			this.ctrlTsDate = new DrataVan.ctrlBACnetDate();
			this.grpLogDatum = new System.Windows.Forms.GroupBox();
			this.ctrlError = new DrataVan.ctrlBACnetError();
			this.txtNullValue = new System.Windows.Forms.Label();
			this.cbLsBuffPurged = new System.Windows.Forms.CheckBox();
			this.cbLsLogDisabled = new System.Windows.Forms.CheckBox();
			this.tbValue = new System.Windows.Forms.TextBox();
			this.nudSignValue = new ExtendedComponents.ExtNumericUpDown();
			this.nudUnsValue = new ExtendedComponents.ExtNumericUpDown();
			this.nudFloatValue = new ExtendedComponents.ExtNumericUpDown();
			this.cbbValue = new System.Windows.Forms.ComboBox();
			this.txtValue = new System.Windows.Forms.Label();
			this.cbbLdType = new System.Windows.Forms.ComboBox();
			this.txtLdType = new System.Windows.Forms.Label();
			this.grpStatusFlags = new System.Windows.Forms.GroupBox();
			this.buStatusFlags = new System.Windows.Forms.Button();
			this.tbSfFlags = new System.Windows.Forms.TextBox();
			this.grpTimstamp.SuspendLayout();
			this.grpLogDatum.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudSignValue)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudUnsValue)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudFloatValue)).BeginInit();
			this.grpStatusFlags.SuspendLayout();
			this.SuspendLayout();
			// 
			// bu_Cancel
			// 
			this.bu_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bu_Cancel.Location = new System.Drawing.Point(256, 480);
			this.bu_Cancel.Name = "bu_Cancel";
			this.bu_Cancel.TabIndex = 2;
			this.bu_Cancel.Text = "Cancel";
			// 
			// bu_OK
			// 
			this.bu_OK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bu_OK.Location = new System.Drawing.Point(176, 480);
			this.bu_OK.Name = "bu_OK";
			this.bu_OK.TabIndex = 1;
			this.bu_OK.Text = "OK";
			this.bu_OK.Click += new System.EventHandler(this.bu_OK_Click);
			// 
			// pa_Seperator_001
			// 
			this.pa_Seperator_001.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pa_Seperator_001.Location = new System.Drawing.Point(8, 472);
			this.pa_Seperator_001.Name = "pa_Seperator_001";
			this.pa_Seperator_001.Size = new System.Drawing.Size(328, 4);
			this.pa_Seperator_001.TabIndex = 24;
			// 
			// grpTimstamp
			// 
			this.grpTimstamp.Controls.Add(this.ctrlTsTime);
			this.grpTimstamp.Controls.Add(this.ctrlTsDate);
			this.grpTimstamp.Location = new System.Drawing.Point(8, 16);
			this.grpTimstamp.Name = "grpTimstamp";
			this.grpTimstamp.Size = new System.Drawing.Size(328, 192);
			this.grpTimstamp.TabIndex = 25;
			this.grpTimstamp.TabStop = false;
			this.grpTimstamp.Text = "Timestamp";
			// 
			// ctrlTsTime
			// 
			this.ctrlTsTime.Location = new System.Drawing.Point(8, 88);
			this.ctrlTsTime.Name = "ctrlTsTime";
			this.ctrlTsTime.PropertyString = "(?:?:?.?)";
			this.ctrlTsTime.Size = new System.Drawing.Size(264, 96);
			this.ctrlTsTime.TabIndex = 1;
			// 
			// ctrlTsDate
			// 
			this.ctrlTsDate.Location = new System.Drawing.Point(8, 24);
			this.ctrlTsDate.Name = "ctrlTsDate";
			this.ctrlTsDate.PropertyString = "(?,?-?-?)";
			this.ctrlTsDate.Size = new System.Drawing.Size(304, 64);
			this.ctrlTsDate.TabIndex = 0;
			// 
			// grpLogDatum
			// 
			this.grpLogDatum.Controls.Add(this.ctrlError);
			this.grpLogDatum.Controls.Add(this.txtNullValue);
			this.grpLogDatum.Controls.Add(this.cbLsBuffPurged);
			this.grpLogDatum.Controls.Add(this.cbLsLogDisabled);
			this.grpLogDatum.Controls.Add(this.tbValue);
			this.grpLogDatum.Controls.Add(this.nudSignValue);
			this.grpLogDatum.Controls.Add(this.nudUnsValue);
			this.grpLogDatum.Controls.Add(this.nudFloatValue);
			this.grpLogDatum.Controls.Add(this.cbbValue);
			this.grpLogDatum.Controls.Add(this.txtValue);
			this.grpLogDatum.Controls.Add(this.cbbLdType);
			this.grpLogDatum.Controls.Add(this.txtLdType);
			this.grpLogDatum.Location = new System.Drawing.Point(8, 216);
			this.grpLogDatum.Name = "grpLogDatum";
			this.grpLogDatum.Size = new System.Drawing.Size(328, 176);
			this.grpLogDatum.TabIndex = 26;
			this.grpLogDatum.TabStop = false;
			this.grpLogDatum.Text = "Log-Datum";
			// 
			// ctrlError
			// 
			this.ctrlError.Location = new System.Drawing.Point(112, 48);
			this.ctrlError.Name = "ctrlError";
			this.ctrlError.PropertyString = "(0,0)";
			this.ctrlError.Size = new System.Drawing.Size(200, 120);
			this.ctrlError.TabIndex = 11;
			// 
			// txtNullValue
			// 
			this.txtNullValue.Location = new System.Drawing.Point(120, 56);
			this.txtNullValue.Name = "txtNullValue";
			this.txtNullValue.TabIndex = 10;
			this.txtNullValue.Text = "NULL";
			this.txtNullValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cbLsBuffPurged
			// 
			this.cbLsBuffPurged.Location = new System.Drawing.Point(120, 80);
			this.cbLsBuffPurged.Name = "cbLsBuffPurged";
			this.cbLsBuffPurged.TabIndex = 9;
			this.cbLsBuffPurged.Text = "Buffer purged";
			// 
			// cbLsLogDisabled
			// 
			this.cbLsLogDisabled.Location = new System.Drawing.Point(120, 56);
			this.cbLsLogDisabled.Name = "cbLsLogDisabled";
			this.cbLsLogDisabled.TabIndex = 8;
			this.cbLsLogDisabled.Text = "Log disabled";
			// 
			// tbValue
			// 
			this.tbValue.Location = new System.Drawing.Point(120, 56);
			this.tbValue.Name = "tbValue";
			this.tbValue.Size = new System.Drawing.Size(184, 20);
			this.tbValue.TabIndex = 7;
			this.tbValue.Text = "";
			// 
			// nudSignValue
			// 
			this.nudSignValue.Location = new System.Drawing.Point(120, 56);
			this.nudSignValue.Maximum = new System.Decimal(new int[] {
																		 2147483647,
																		 0,
																		 0,
																		 0});
			this.nudSignValue.Minimum = new System.Decimal(new int[] {
																		 -2147483648,
																		 0,
																		 0,
																		 -2147483648});
			this.nudSignValue.Name = "nudSignValue";
			this.nudSignValue.Size = new System.Drawing.Size(184, 20);
			this.nudSignValue.TabIndex = 6;
			// 
			// nudUnsValue
			// 
			this.nudUnsValue.Location = new System.Drawing.Point(120, 56);
			this.nudUnsValue.Maximum = new System.Decimal(new int[] {
																		-1, 0, 0, 0});
			this.nudUnsValue.Name = "nudUnsValue";
			this.nudUnsValue.Size = new System.Drawing.Size(184, 20);
			this.nudUnsValue.TabIndex = 5;
			// 
			// nudFloatValue
			// 
			this.nudFloatValue.DecimalPlaces = 4;
			this.nudFloatValue.Location = new System.Drawing.Point(120, 56);
			this.nudFloatValue.Maximum = new System.Decimal(new int[] {
																		  4194302,
																		  0,
																		  0,
																		  0});
			this.nudFloatValue.Minimum = new System.Decimal(new int[] {
																		  1,
																		  0,
																		  0,
																		  -2147483648});
			this.nudFloatValue.Name = "nudFloatValue";
			this.nudFloatValue.Size = new System.Drawing.Size(184, 20);
			this.nudFloatValue.TabIndex = 4;
			// 
			// cbbValue
			// 
			this.cbbValue.Location = new System.Drawing.Point(120, 56);
			this.cbbValue.Name = "cbbValue";
			this.cbbValue.Size = new System.Drawing.Size(176, 21);
			this.cbbValue.TabIndex = 3;
			// 
			// txtValue
			// 
			this.txtValue.Location = new System.Drawing.Point(8, 56);
			this.txtValue.Name = "txtValue";
			this.txtValue.Size = new System.Drawing.Size(96, 23);
			this.txtValue.TabIndex = 2;
			this.txtValue.Text = "Value:";
			this.txtValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cbbLdType
			// 
			this.cbbLdType.Location = new System.Drawing.Point(120, 25);
			this.cbbLdType.Name = "cbbLdType";
			this.cbbLdType.Size = new System.Drawing.Size(184, 21);
			this.cbbLdType.TabIndex = 1;
			this.cbbLdType.SelectedIndexChanged += new System.EventHandler(this.cbbLdType_SelectedIndexChanged);
			// 
			// txtLdType
			// 
			this.txtLdType.Location = new System.Drawing.Point(8, 24);
			this.txtLdType.Name = "txtLdType";
			this.txtLdType.Size = new System.Drawing.Size(96, 23);
			this.txtLdType.TabIndex = 0;
			this.txtLdType.Text = "Type of Value:";
			this.txtLdType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// grpStatusFlags
			// 
			this.grpStatusFlags.Controls.Add(this.buStatusFlags);
			this.grpStatusFlags.Controls.Add(this.tbSfFlags);
			this.grpStatusFlags.Location = new System.Drawing.Point(8, 400);
			this.grpStatusFlags.Name = "grpStatusFlags";
			this.grpStatusFlags.Size = new System.Drawing.Size(328, 64);
			this.grpStatusFlags.TabIndex = 27;
			this.grpStatusFlags.TabStop = false;
			this.grpStatusFlags.Text = "Status Flags";
			// 
			// buStatusFlags
			// 
			this.buStatusFlags.Location = new System.Drawing.Point(16, 24);
			this.buStatusFlags.Name = "buStatusFlags";
			this.buStatusFlags.Size = new System.Drawing.Size(56, 24);
			this.buStatusFlags.TabIndex = 0;
			this.buStatusFlags.Text = "Set";
			this.buStatusFlags.Click += new System.EventHandler(this.buStatusFlags_Click);
			// 
			// tbSfFlags
			// 
			this.tbSfFlags.Location = new System.Drawing.Point(120, 26);
			this.tbSfFlags.Name = "tbSfFlags";
			this.tbSfFlags.Size = new System.Drawing.Size(184, 20);
			this.tbSfFlags.TabIndex = 8;
			this.tbSfFlags.Text = "";
			this.tbSfFlags.TextChanged += new System.EventHandler(this.tbSfFlags_TextChanged);
			// 
			// frmBACnetLogRecord
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.bu_Cancel;
			this.ClientSize = new System.Drawing.Size(346, 511);
			this.Controls.Add(this.grpStatusFlags);
			this.Controls.Add(this.grpLogDatum);
			this.Controls.Add(this.grpTimstamp);
			this.Controls.Add(this.bu_Cancel);
			this.Controls.Add(this.bu_OK);
			this.Controls.Add(this.pa_Seperator_001);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmBACnetLogRecord";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "BACnetLogRecord";
			this.Load += new System.EventHandler(this.frmBACnetLogRecord_Load);
			this.grpTimstamp.ResumeLayout(false);
			this.grpLogDatum.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.nudSignValue)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudUnsValue)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudFloatValue)).EndInit();
			this.grpStatusFlags.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void frmBACnetLogRecord_Load(object sender, System.EventArgs e)
		{
			// Items are added in LogTypes order, so each combo index equals its type number.
			foreach (ObjectPropertyType objLd in LogTypes)
			{
				cbbLdType.Items.Add(objLd);
			}
			// Both assignments change the index, so SelectedIndexChanged runs and the log-status
			// controls are the visible ones before scanning.
			cbbLdType.SelectedIndex = 1;
			cbbLdType.SelectedIndex = 0;

			foreach (ObjectPropertyType objLd in BACnetBoolean.Boolean)
			{
				cbbValue.Items.Add(objLd);
			}
			// Boolean[0] stays the default until the scan picks another.
			cbbValue.SelectedIndex = 0;

			// The flags box starts hidden because TextChanged does not fire for its initial empty
			// text.
			tbSfFlags.Hide();

			// Scanning must come after both combo boxes are filled, because it selects items from
			// them. Any exception is swallowed, which leaves whatever fields were scanned before
			// it.
			try
			{
				ScanPropertyString();
			}
			catch {}
		}

		private void bu_OK_Click(object sender, System.EventArgs e)
		{
			// Controls are read into sProperty before the dialog result is set, so the caller sees
			// the new text.
			BuildPropertyString();
			this.DialogResult = DialogResult.OK;
		}

		private void cbbLdType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// All value controls sit at the same spot in the group, so every one is hidden and
			// only the one for the chosen type is shown.
			ObjectPropertyType item = (ObjectPropertyType)cbbLdType.SelectedItem;
			nudFloatValue.Hide();
			cbbValue.Hide();
			nudSignValue.Hide();
			nudUnsValue.Hide();
			cbLsLogDisabled.Hide();
			cbLsBuffPurged.Hide();
			tbValue.Hide();
			txtNullValue.Hide();
			ctrlError.Hide();
			// A type outside these cases leaves every value control hidden.
			switch (item.type)
			{
				case LOG_STATUS:
					cbLsLogDisabled.Show();
					cbLsBuffPurged.Show();
					break;
				case BOOLEAN_VALUE:
					cbbValue.Show();
					break;
				case REAL_VALUE:
				case TIME_CHANGE:
					nudFloatValue.Show();
					break;
				case UNSIGNED_VALUE:
				case ENUMERATED_VALUE:
					nudUnsValue.Show();
					break;
				case INTEGER_VALUE:
					nudSignValue.Show();
					break;
				case BITSTRING_VALUE:
				case ANY_VALUE:
					tbValue.Show();
					break;
				case NULL_VALUE:
					txtNullValue.Show();
					break;
				case FAILURE:
					ctrlError.Show();
					break;
			}
		}

		private void buStatusFlags_Click(object sender, System.EventArgs e)
		{
			// The flag dialog is seeded with the current text; on cancel the text stays as it was.
			frmBACnetStatusFlags flags = new frmBACnetStatusFlags();
			flags.SetPropertyString( tbSfFlags.Text );
			if (flags.ShowDialog(this) == DialogResult.OK)
			{
				tbSfFlags.Text = flags.GetPropertyString();
			}
		}

		private void tbSfFlags_TextChanged(object sender, System.EventArgs e)
		{
			// Hidden when empty, so a record without flags shows only the Set button.
			if (tbSfFlags.Text=="") tbSfFlags.Hide();
			else					tbSfFlags.Show();
		}

	}
}
