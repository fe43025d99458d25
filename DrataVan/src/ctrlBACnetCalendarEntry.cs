/*
 * Edits one calendar entry as text: three radio buttons choose a single date, a date range or a
 * month-week-day pattern, and ChangeControls shows only the editors for that choice.
 * ScanPropertyString reads a string such as "[1] (from,to)" into the radio buttons, the two nested
 * date controls and the three combo boxes. BuildPropertyString writes the current state back in
 * the same shape. The digit in square brackets is the numeric value of CalEntryType, so both
 * methods depend on that enum's member order.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace DrataVan
{
	public class ctrlBACnetCalendarEntry : DataTypeBaseCtrl
	{
		private System.Windows.Forms.GroupBox gpType;
		private System.Windows.Forms.RadioButton rbDate;
		private System.Windows.Forms.RadioButton rbRange;
		private System.Windows.Forms.RadioButton rbWeekDay;
		private System.Windows.Forms.Label txtTo;
		private System.Windows.Forms.ComboBox cbbWeek;
		private System.Windows.Forms.ComboBox cbbDay;
		private System.Windows.Forms.ComboBox cbbMonth;
		private ctrlBACnetDate ctrlDateFrom;
		private ctrlBACnetDate ctrlDateTo;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Checking rbDate fires rbButtons_CheckedChanged, so ChangeControls hides the range and
		/// week-day editors that InitializeComponent left visible.
		/// </summary>
		public ctrlBACnetCalendarEntry()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Initialize viriables
			rbDate.Checked = true;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if ( components != null )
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
			this.gpType = new System.Windows.Forms.GroupBox();
			this.rbWeekDay = new System.Windows.Forms.RadioButton();
			this.rbRange = new System.Windows.Forms.RadioButton();
			this.rbDate = new System.Windows.Forms.RadioButton();
			this.txtTo = new System.Windows.Forms.Label();
			this.cbbWeek = new System.Windows.Forms.ComboBox();
			this.cbbDay = new System.Windows.Forms.ComboBox();
			this.cbbMonth = new System.Windows.Forms.ComboBox();
			this.ctrlDateFrom = new ctrlBACnetDate();
			this.ctrlDateTo = new ctrlBACnetDate();
			this.gpType.SuspendLayout();
			this.SuspendLayout();
			// 
			// gpType
			// 
			this.gpType.Controls.Add(this.rbWeekDay);
			this.gpType.Controls.Add(this.rbRange);
			this.gpType.Controls.Add(this.rbDate);
			this.gpType.Location = new System.Drawing.Point(8, 8);
			this.gpType.Name = "gpType";
			this.gpType.Size = new System.Drawing.Size(176, 104);
			this.gpType.TabIndex = 0;
			this.gpType.TabStop = false;
			this.gpType.Text = "Type of Entry";
			// 
			// rbWeekDay
			// 
			this.rbWeekDay.Location = new System.Drawing.Point(16, 72);
			this.rbWeekDay.Name = "rbWeekDay";
			this.rbWeekDay.Size = new System.Drawing.Size(144, 24);
			this.rbWeekDay.TabIndex = 2;
			this.rbWeekDay.Text = "Week and Day";
			this.rbWeekDay.CheckedChanged += new System.EventHandler(this.rbButtons_CheckedChanged);
			// 
			// rbRange
			// 
			this.rbRange.Location = new System.Drawing.Point(16, 48);
			this.rbRange.Name = "rbRange";
			this.rbRange.Size = new System.Drawing.Size(144, 24);
			this.rbRange.TabIndex = 1;
			this.rbRange.Text = "Date Range";
			this.rbRange.CheckedChanged += new System.EventHandler(this.rbButtons_CheckedChanged);
			// 
			// rbDate
			// 
			this.rbDate.Location = new System.Drawing.Point(16, 24);
			this.rbDate.Name = "rbDate";
			this.rbDate.Size = new System.Drawing.Size(144, 24);
			this.rbDate.TabIndex = 0;
			this.rbDate.Text = "Date";
			this.rbDate.CheckedChanged += new System.EventHandler(this.rbButtons_CheckedChanged);
			// 
			// txtTo
			// 
			this.txtTo.Location = new System.Drawing.Point(16, 184);
			this.txtTo.Name = "txtTo";
			this.txtTo.Size = new System.Drawing.Size(168, 16);
			this.txtTo.TabIndex = 4;
			this.txtTo.Text = "to";
			// 
			// cbbWeek
			// 
			this.cbbWeek.Items.AddRange(new object[] {
															 "Any Week",
															 "1st Week",
															 "2nd Week",
															 "3rd Week",
															 "4th Week",
															 "5th Week",
															 "Last Week"});
			this.cbbWeek.Location = new System.Drawing.Point(8, 120);
			this.cbbWeek.Name = "cbbWeek";
			this.cbbWeek.Size = new System.Drawing.Size(80, 21);
			this.cbbWeek.TabIndex = 5;
			this.cbbWeek.Text = "Any Week";
			// 
			// cbbDay
			// 
			this.cbbDay.Items.AddRange(new object[] {
															"Any Day",
															"Monday",
															"Tuesday",
															"Wednesday",
															"Thursday",
															"Friday",
															"Saturday",
															"Sunday"});
			this.cbbDay.Location = new System.Drawing.Point(96, 120);
			this.cbbDay.Name = "cbbDay";
			this.cbbDay.Size = new System.Drawing.Size(80, 21);
			this.cbbDay.TabIndex = 6;
			this.cbbDay.Text = "Any Day";
			// 
			// cbbMonth
			// 
			this.cbbMonth.Items.AddRange(new object[] {
															  "Any Month",
															  "January",
															  "February",
															  "March",
															  "April",
															  "May",
															  "June",
															  "July",
															  "August",
															  "Semptember",
															  "October",
															  "November",
															  "December",
															  "Any odd Month",
															  "Any even Month"});
			this.cbbMonth.Location = new System.Drawing.Point(176, 120);
			this.cbbMonth.Name = "cbbMonth";
			this.cbbMonth.Size = new System.Drawing.Size(121, 21);
			this.cbbMonth.TabIndex = 7;
			this.cbbMonth.Text = "Any Month";
			// 
			// ctrlDateFrom
			// 
			this.ctrlDateFrom.Location = new System.Drawing.Point(8, 120);
			this.ctrlDateFrom.Name = "ctrlDateFrom";
			this.ctrlDateFrom.PropertyString = "(?,?-?-?)";
			this.ctrlDateFrom.Size = new System.Drawing.Size(304, 64);
			this.ctrlDateFrom.TabIndex = 8;
			// 
			// ctrlDateTo
			// 
			this.ctrlDateTo.Location = new System.Drawing.Point(8, 200);
			this.ctrlDateTo.Name = "ctrlDateTo";
			this.ctrlDateTo.PropertyString = "(?,?-?-?)";
			this.ctrlDateTo.Size = new System.Drawing.Size(304, 64);
			this.ctrlDateTo.TabIndex = 9;
			// 
			// ctrlBACnetCalendarEntry
			// 
			this.Controls.Add(this.ctrlDateTo);
			this.Controls.Add(this.ctrlDateFrom);
			this.Controls.Add(this.cbbMonth);
			this.Controls.Add(this.cbbDay);
			this.Controls.Add(this.cbbWeek);
			this.Controls.Add(this.txtTo);
			this.Controls.Add(this.gpType);
			this.Name = "ctrlBACnetCalendarEntry";
			this.Size = new System.Drawing.Size(320, 272);
			this.gpType.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void rbButtons_CheckedChanged(object sender, System.EventArgs e)
		{
			ChangeControls();
		}

		/// <summary>
		/// The three combo boxes sit at the same place as ctrlDateFrom, so everything is hidden
		/// first and then only the set for the current type is shown.
		/// </summary>
		private void ChangeControls()
		{
			// Hide all
			ctrlDateFrom.Hide();
			ctrlDateTo.Hide();
			txtTo.Hide();
			cbbDay.Hide();
			cbbMonth.Hide();
			cbbWeek.Hide();

			switch(GetCalEntryType())
			{
				case CalEntryType.DATE:
					ctrlDateFrom.Show();
					break;
				case CalEntryType.RANGE:
					ctrlDateFrom.Show();
					ctrlDateTo.Show();
					txtTo.Show();
					break;
				case CalEntryType.WEEKNDAY:
					cbbDay.Show();
					cbbMonth.Show();
					cbbWeek.Show();
					break;
			}
		}

		/// <summary>
		/// Returns the type of CalendarEntry
		/// </summary>
		private CalEntryType GetCalEntryType()
		{
			// If neither rbDate nor rbRange is checked, including when no button is checked at
			// all, the result is WEEKNDAY.
			if(rbDate.Checked)
				return CalEntryType.DATE;
			else if(rbRange.Checked)
				return CalEntryType.RANGE;
			else
				return CalEntryType.WEEKNDAY;
		}

		/// <summary>
		/// Sets the type of CalendarEntry
		/// </summary>
		private void SetCalEntryType(CalEntryType type)
		{
			// Clearing all three first leaves exactly one checked for a defined type, and each
			// change fires rbButtons_CheckedChanged, so the visible editors follow the new type.
			rbDate.Checked = false;
			rbRange.Checked = false;
			rbWeekDay.Checked = false;

			switch(type)
			{
				case CalEntryType.DATE:
					rbDate.Checked = true;
					break;
				case CalEntryType.RANGE:
					rbRange.Checked = true;
					break;
				case CalEntryType.WEEKNDAY:
					rbWeekDay.Checked = true;
					break;
			}
		}

		/// <summary>
		/// Returns true on every path, even after showing a parse error. A null ParentForm clears
		/// the string without parsing it.
		/// </summary>
		protected override bool ScanPropertyString()
		{
			// identified the empty string
			if (sPropertyString == null || sPropertyString == "" || sPropertyString == "---" || this.ParentForm == null)
			{
				sPropertyString = "";
				return true;
			}

			// delete leading and trailing whitespaces
			sPropertyString = sPropertyString.Trim();

			// ckecks if there are bracketed brackets ( at the first and last position )
			sPropertyString = DeleteUnusedBrackets(sPropertyString);

			// identified the empty string
			if (sPropertyString == null || sPropertyString == "" || sPropertyString == "---")
			{
				sPropertyString = "";
				return true;
			}

			// Scans the calendarentry type
			int iBracketPos = sPropertyString.IndexOf("[",0,1);
			// IndexOf("[",0,1) looks only at the first character, so "[2] (3-?-5)" gives 0 and the
			// type is the single character at index 1, "2". Without a leading bracket it gives -1
			// and the first character is read.
			string strType = sPropertyString.Substring(sPropertyString.IndexOf("[",0,1)+1,1);
			// Everything after the first "]", " (3-?-5)" in that example; with no "]" the whole
			// string is kept.
			string strEntry = sPropertyString.Substring(sPropertyString.IndexOf("]",0)+1);

			// Shows error because of invalid argument
			int iType = -1;
			try
			{
				iType = Convert.ToInt32(strType);
			}
			catch(System.FormatException)
			{
				MessageBox.Show(this.ParentForm, Strings.DtStrings.ERR_PARSE_CAL_ENTRY, Strings.DtStrings.WARNING_HEAD, MessageBoxButtons.OK, MessageBoxIcon.Stop);
				iType = -1;
				return true;
			}
				
			// Only 0, 1 and 2 are defined; another digit such as 7 is ignored without a message
			// and leaves the controls as they were.
			if(Enum.IsDefined(typeof(CalEntryType), iType))
			{
				SetCalEntryType((CalEntryType)iType);

				switch((CalEntryType)iType)
				{
					case CalEntryType.DATE:
						ctrlDateFrom.PropertyString = strEntry;
						break;
					case CalEntryType.RANGE:
						// Applied only when the sequence has exactly two elements; otherwise both
						// date controls keep their previous values.
						string[] strDates = ScanSequence(DeleteUnusedBrackets(strEntry));
						if(strDates.Length == 2)
						{
							ctrlDateFrom.PropertyString = strDates[0];
							ctrlDateTo.PropertyString = strDates[1];
						}
						else
						{
							// Shows error because of invalid argument
							MessageBox.Show(this.ParentForm, Strings.DtStrings.ERR_PARSE_CAL_ENTRY, Strings.DtStrings.WARNING_HEAD, MessageBoxButtons.OK, MessageBoxIcon.Stop);
						}
						break;
					case CalEntryType.WEEKNDAY:

						char[] splitter = {'-'};
						strEntry = DeleteUnusedBrackets(strEntry);
						// At most three parts, month, week and day; with fewer parts all combo
						// boxes stay at index 0, Any.
						string[] strWND = strEntry.Split(splitter, 3);

						// Initialize combo boxes
						cbbMonth.SelectedIndex = 0;
						cbbWeek.SelectedIndex = 0;
						cbbDay.SelectedIndex = 0;

						if(strWND.Length == 3)
						{
							try
							{
								char[] ch = {'0'};
								int pos = 0;
						
								// Scans Month
								if(strWND[0] == "?")
								{
									pos = 0;
								}
								else
								{
									// Leading zeros are dropped, and a number is used directly as
									// the item index, which works because index 0 is the Any
									// entry, so "03" selects March. Other text is matched against
									// the item names, and an unknown name falls back to 0.
									string strTemp = strWND[0].TrimStart(ch);
									if(IsNumeric(strTemp))
										pos = Convert.ToInt32(strTemp);
									else
										pos = cbbMonth.Items.IndexOf(strTemp);
									if(pos == -1)
										pos = 0;
								}
								// A number past the list end, such as month 20, makes
								// SelectedIndex throw an out-of-range exception, which the
								// handler below reports as a parse error.
								cbbMonth.SelectedIndex = pos;

								// Scans Week, "Last Week" is not defined in the standard!
								if(strWND[1] == "?")
								{
									pos = 0;
								}
								else
								{
									string strTemp = strWND[1].TrimStart(ch);
									if(IsNumeric(strTemp))
										pos = Convert.ToInt32(strTemp);
									else
										pos = cbbWeek.Items.IndexOf(strTemp);
									if(pos == -1)
										pos = 0;
								}
								// Week 1 to 5 select the numbered weeks, 6 selects Last Week, and
								// a larger number throws like the month case.
								cbbWeek.SelectedIndex = pos;

								// Scans Day
								if(strWND[2] == "?")
								{
									pos = 0;
								}
								else
								{
									string strTemp = strWND[2].TrimStart(ch);
									if(IsNumeric(strTemp))
										pos = Convert.ToInt32(strTemp);
									else
										pos = cbbDay.Items.IndexOf(strTemp);
									if(pos == -1)
										pos = 0;
								}
								cbbDay.SelectedIndex = pos;

							}
							catch(System.Exception ex)
							{
								// Other exceptions propagate to the caller. After the message all
								// three boxes return to Any, even ones that were already set.
								if(!(ex is System.FormatException || ex is System.ArgumentOutOfRangeException))
									throw;

								// Shows error because of invalid argument
								MessageBox.Show(this.ParentForm, Strings.DtStrings.ERR_PARSE_CAL_ENTRY, Strings.DtStrings.WARNING_HEAD, MessageBoxButtons.OK, MessageBoxIcon.Stop);
								// Initialize combo boxes
								cbbMonth.SelectedIndex = 0;
								cbbWeek.SelectedIndex = 0;
								cbbDay.SelectedIndex = 0;
							}
						}
						break;
				}
			}
			return true;
		}

		protected override bool BuildPropertyString()
		{
			CalEntryType iType = GetCalEntryType();
			sPropertyString = "[" + (int) iType + "] ";

			switch(iType)
			{
				case CalEntryType.DATE:
					sPropertyString += ctrlDateFrom.PropertyString;
					break;
				case CalEntryType.RANGE:
					sPropertyString += "(";
					sPropertyString += ctrlDateFrom.PropertyString + ",";
					sPropertyString += ctrlDateTo.PropertyString;
					sPropertyString += ")";
					break;
				case CalEntryType.WEEKNDAY:
					sPropertyString += "(";

					string strMonth = Convert.ToString(cbbMonth.SelectedIndex);
					string strWeek = Convert.ToString(cbbWeek.SelectedIndex);
					string strDay = Convert.ToString(cbbDay.SelectedIndex);
					
					// Index 0 is written as "?": March, any week and Friday give "[2] (3-?-5)",
					// which ScanPropertyString maps back to the same indices.
					if(cbbMonth.SelectedIndex == 0)
						strMonth = "?";
					if(cbbWeek.SelectedIndex == 0)
						strWeek  = "?";
					if(cbbDay.SelectedIndex == 0)
						strDay = "?";

					sPropertyString += strMonth + "-" + strWeek + "-" + strDay;
					sPropertyString += ")";
					break;
			}
			return true;
		}

		/// <summary>
		/// The values 0, 1 and 2 are the type digits in the property string, so reordering members
		/// changes the format.
		/// </summary>
		private enum CalEntryType
		{
			DATE, RANGE, WEEKNDAY
		}
}
}
