/*
 * Edits a four-field time held in the inherited sPropertyString. ScanPropertyString splits text
 * such as "14:05:30.25" into the hour, minute, second and hundredths up-downs, and
 * BuildPropertyString writes their current values back into the same string. Parse problems are
 * reported in a message box over the parent form. Unspecified fields appear as "?" in the text and
 * as -1 in the controls.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DrataVan.Strings;

namespace DrataVan
{
	/// <summary>
	/// Edits a time as hour:minute:second.hundredths; -1 in any field means unspecified and is
	/// written as "?".
	/// </summary>
	public class ctrlBACnetTime : DataTypeBaseCtrl
	{
		private System.Windows.Forms.Label txtHour;
		private System.Windows.Forms.Label txtMinute;
		private System.Windows.Forms.Label txtSecond;
		private System.Windows.Forms.Label txtHundred;
		/// <summary>
		/// Each up-down spans -1 up to its field maximum (23, 59, 59, 99) and starts at -1, so an
		/// untouched control builds "?:?:?.?".
		/// </summary>
		private ExtendedComponents.ExtNumericUpDown nudHour;
		private ExtendedComponents.ExtNumericUpDown nudMinute;
		private ExtendedComponents.ExtNumericUpDown nudSecond;
		private ExtendedComponents.ExtNumericUpDown nudHundreths;
		private System.Windows.Forms.Label txtUnsp;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public ctrlBACnetTime()
		{
			// InitializeComponent creates and lays out the labels and up-downs; no text is parsed
			// until ScanPropertyString is called.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.txtHour = new System.Windows.Forms.Label();
			this.txtMinute = new System.Windows.Forms.Label();
			this.txtSecond = new System.Windows.Forms.Label();
			this.txtHundred = new System.Windows.Forms.Label();
			this.nudHour = new ExtendedComponents.ExtNumericUpDown();
			this.nudMinute = new ExtendedComponents.ExtNumericUpDown();
			this.nudSecond = new ExtendedComponents.ExtNumericUpDown();
			this.nudHundreths = new ExtendedComponents.ExtNumericUpDown();
			this.txtUnsp = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.nudHour)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudMinute)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudSecond)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudHundreths)).BeginInit();
			this.SuspendLayout();
			// 
			// txtHour
			// 
			this.txtHour.Location = new System.Drawing.Point(8, 16);
			this.txtHour.Name = "txtHour";
			this.txtHour.Size = new System.Drawing.Size(56, 23);
			this.txtHour.TabIndex = 0;
			this.txtHour.Text = "Hour";
			// 
			// txtMinute
			// 
			this.txtMinute.Location = new System.Drawing.Point(72, 16);
			this.txtMinute.Name = "txtMinute";
			this.txtMinute.Size = new System.Drawing.Size(64, 23);
			this.txtMinute.TabIndex = 1;
			this.txtMinute.Text = "Minute";
			// 
			// txtSecond
			// 
			this.txtSecond.Location = new System.Drawing.Point(136, 16);
			this.txtSecond.Name = "txtSecond";
			this.txtSecond.Size = new System.Drawing.Size(64, 23);
			this.txtSecond.TabIndex = 2;
			this.txtSecond.Text = "Second";
			// 
			// txtHundred
			// 
			this.txtHundred.Location = new System.Drawing.Point(200, 16);
			this.txtHundred.Name = "txtHundred";
			this.txtHundred.Size = new System.Drawing.Size(72, 23);
			this.txtHundred.TabIndex = 3;
			this.txtHundred.Text = "Hundreths";
			// 
			// nudHour
			// 
			this.nudHour.Location = new System.Drawing.Point(8, 40);
			this.nudHour.Maximum = new System.Decimal(new int[] {
                                                                    23,
                                                                    0,
                                                                    0,
                                                                    0});
			this.nudHour.Minimum = new System.Decimal(new int[] {
                                                                    1,
                                                                    0,
                                                                    0,
                                                                    -2147483648});
			this.nudHour.Name = "nudHour";
			this.nudHour.Size = new System.Drawing.Size(48, 20);
			this.nudHour.TabIndex = 4;
			this.nudHour.Value = new System.Decimal(new int[] {
                                                                  1,
                                                                  0,
                                                                  0,
                                                                  -2147483648});
			// 
			// nudMinute
			// 
			this.nudMinute.Location = new System.Drawing.Point(72, 40);
			this.nudMinute.Maximum = new System.Decimal(new int[] {
                                                                      59,
                                                                      0,
                                                                      0,
                                                                      0});
			this.nudMinute.Minimum = new System.Decimal(new int[] {
                                                                      1,
                                                                      0,
                                                                      0,
                                                                      -2147483648});
			this.nudMinute.Name = "nudMinute";
			this.nudMinute.Size = new System.Drawing.Size(48, 20);
			this.nudMinute.TabIndex = 5;
			this.nudMinute.Value = new System.Decimal(new int[] {
                                                                    1,
                                                                    0,
                                                                    0,
                                                                    -2147483648});
			// 
			// nudSecond
			// 
			this.nudSecond.Location = new System.Drawing.Point(136, 40);
			this.nudSecond.Maximum = new System.Decimal(new int[] {
                                                                      59,
                                                                      0,
                                                                      0,
                                                                      0});
			this.nudSecond.Minimum = new System.Decimal(new int[] {
                                                                      1,
                                                                      0,
                                                                      0,
                                                                      -2147483648});
			this.nudSecond.Name = "nudSecond";
			this.nudSecond.Size = new System.Drawing.Size(48, 20);
			this.nudSecond.TabIndex = 6;
			this.nudSecond.Value = new System.Decimal(new int[] {
                                                                    1,
                                                                    0,
                                                                    0,
                                                                    -2147483648});
			// 
			// nudHundreths
			// 
			this.nudHundreths.Location = new System.Drawing.Point(200, 40);
			this.nudHundreths.Maximum = new System.Decimal(new int[] {
                                                                         99,
                                                                         0,
                                                                         0,
                                                                         0});
			this.nudHundreths.Minimum = new System.Decimal(new int[] {
                                                                         1,
                                                                         0,
                                                                         0,
                                                                         -2147483648});
			this.nudHundreths.Name = "nudHundreths";
			this.nudHundreths.Size = new System.Drawing.Size(48, 20);
			this.nudHundreths.TabIndex = 7;
			this.nudHundreths.Value = new System.Decimal(new int[] {
                                                                       1,
                                                                       0,
                                                                       0,
                                                                       -2147483648});
			// 
			// txtUnsp
			// 
			this.txtUnsp.Location = new System.Drawing.Point(80, 72);
			this.txtUnsp.Name = "txtUnsp";
			this.txtUnsp.TabIndex = 8;
			this.txtUnsp.Text = "(-1 = unspecified)";
			this.txtUnsp.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// ctrlBACnetTime
			// 
			this.Controls.Add(this.txtUnsp);
			this.Controls.Add(this.nudHundreths);
			this.Controls.Add(this.nudSecond);
			this.Controls.Add(this.nudMinute);
			this.Controls.Add(this.nudHour);
			this.Controls.Add(this.txtHundred);
			this.Controls.Add(this.txtSecond);
			this.Controls.Add(this.txtMinute);
			this.Controls.Add(this.txtHour);
			this.Name = "ctrlBACnetTime";
			this.Size = new System.Drawing.Size(264, 104);
			((System.ComponentModel.ISupportInitialize)(this.nudHour)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudMinute)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudSecond)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudHundreths)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		protected override bool ScanPropertyString()
		{
			// Without a parent form no error can be shown, so the text is treated as empty.
			if(sPropertyString == null || sPropertyString == "" || sPropertyString == "---" || this.ParentForm == null)
			{
				sPropertyString = "";
				return true;
			}
			
			// Stripping brackets may leave the text empty, so the same empty checks are repeated
			// on the result.
			sPropertyString = DeleteUnusedBrackets(sPropertyString);
			if(sPropertyString == null || sPropertyString == "" || sPropertyString == "---" || this.ParentForm == null)
			{
				sPropertyString = "";
				return true;
			}
			
			// Both separators become commas so "hh:mm:ss.hh" splits into four fields.
			sPropertyString = sPropertyString.Replace(":" , ",");
			sPropertyString = sPropertyString.Replace("." , ",");			

			string[] sSt = ScanSequence(sPropertyString);
			// Anything other than exactly four fields, for example from a missing separator, is
			// rejected with an error.
			if(sSt == null || sSt.Length != 4)
			{
				MessageBox.Show(this.ParentForm, DtStrings.ERR_PARSE_TIME_STRING, 
					DtStrings.WARNING_HEAD, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return true; //Fehler
			}
			
			// A non-numeric field such as "?" becomes -1, unspecified.
			try
			{
				// decimal.Parse turns a field such as "7" into 7; the range check happens only
				// when it is assigned to Value.
				if(IsNumeric(sSt[0]))
					nudHour.Value = decimal.Parse(sSt[0]);
				else
					nudHour.Value = -1;
				if(IsNumeric(sSt[1]))
					nudMinute.Value = decimal.Parse(sSt[1]);
				else
					nudMinute.Value = -1;
				if(IsNumeric(sSt[2]))
					nudSecond.Value = decimal.Parse(sSt[2]);
				else
					nudSecond.Value = -1;
				if(IsNumeric(sSt[3]))
					nudHundreths.Value = decimal.Parse(sSt[3]);
				else
					nudHundreths.Value = -1;
			}
			catch(ArgumentOutOfRangeException)
			{
				// Reached when a value lies outside its field's range, such as hour 24; fields
				// assigned before it keep their new values.
				MessageBox.Show(this.ParentForm, DtStrings.ERR_PARSE_TIME_STRING, 
					DtStrings.WARNING_HEAD, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return true; //Fehler
			}

			return true; //alles ok
		}

		protected override bool BuildPropertyString()
		{
			// Hour 9, minute -1, second 5, hundredths 0 gives "09:-1:05.00", then "09:?:05.00".
			sPropertyString = "";
			
			// Single digits are padded to two; "-1" already has length 2 and stays unpadded.
			sPropertyString +=(nudHour.Text.Length < 2)?"0":"";
			sPropertyString += nudHour.Text + ":";
			sPropertyString +=(nudMinute.Text.Length < 2)?"0":"";
			sPropertyString += nudMinute.Text + ":";
			sPropertyString +=(nudSecond.Text.Length < 2)?"0":"";
			sPropertyString += nudSecond.Text + ".";
			sPropertyString += (nudHundreths.Text.Length < 2)?"0":"";
			sPropertyString += nudHundreths.Text;
			
			//edit unspecified values
			sPropertyString = sPropertyString.Replace("-1", "?");

			// Building cannot fail, so the result is true in every case.
			return true;
		}
	}
}
