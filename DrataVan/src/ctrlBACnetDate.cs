/*
 * Edits a date whose weekday, day, month and year may each be left unspecified, using four combo
 * boxes whose first entry is "unsp.". ScanPropertyString reads text into the selections, and
 * BuildPropertyString writes them back as "(weekday,day-month-year)" with "?" for unspecified
 * parts. Every selection change runs CorrectDate, which clamps the day to the month's length and
 * updates a specified weekday once day, month and year are concrete.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace DrataVan
{
	public class ctrlBACnetDate : DataTypeBaseCtrl
	{
        private System.Windows.Forms.ComboBox cbDayOfMonth;
        private System.Windows.Forms.ComboBox cbMonth;
        private System.Windows.Forms.ComboBox cbYear;
        private System.Windows.Forms.ComboBox cbDayOfWeek;
        private System.Windows.Forms.Label txtDayOfMonth;
        private System.Windows.Forms.Label txtMonth;
        private System.Windows.Forms.Label txtYear;
        private System.Windows.Forms.Label txtDayOfWeek;
        
        /// <summary>
        /// ScanPropertyString clamps parsed years below yearMin or above yearMax to the ends of the
        /// year list.
        /// </summary>
        private int yearMin;
        private int yearMax;

		private System.ComponentModel.IContainer components        = null;

		public ctrlBACnetDate()
		{
			InitializeComponent();
            DateTime  today = DateTime.Now;
            int       year  = today.Year;
            yearMin = year - 10;
            yearMax = 2099;
            cbYear.Items.Clear();
            cbYear.Items.Add("unsp.");
            // The loop stops before yearMax, so the list holds "unsp." followed by the years from
            // ten before the current year up to 2098.
            for(int i=yearMin; i<yearMax; i++)
            {
                cbYear.Items.Add(Convert.ToString(i));
            }
            cbYear.SelectedIndex = 0;
		}

		#region Component Designer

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

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.cbDayOfMonth = new System.Windows.Forms.ComboBox();
            this.cbMonth = new System.Windows.Forms.ComboBox();
            this.cbYear = new System.Windows.Forms.ComboBox();
            this.cbDayOfWeek = new System.Windows.Forms.ComboBox();
            this.txtDayOfMonth = new System.Windows.Forms.Label();
            this.txtMonth = new System.Windows.Forms.Label();
            this.txtYear = new System.Windows.Forms.Label();
            this.txtDayOfWeek = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // cbDayOfMonth
            // 
            this.cbDayOfMonth.Items.AddRange(new object[] {
                                                              "unsp.",
                                                              "1",
                                                              "2",
                                                              "3",
                                                              "4",
                                                              "5",
                                                              "6",
                                                              "7",
                                                              "8",
                                                              "9",
                                                              "10",
                                                              "11",
                                                              "12",
                                                              "13",
                                                              "14",
                                                              "15",
                                                              "16",
                                                              "17",
                                                              "18",
                                                              "19",
                                                              "20",
                                                              "21",
                                                              "22",
                                                              "23",
                                                              "24",
                                                              "25",
                                                              "26",
                                                              "27",
                                                              "28",
                                                              "29",
                                                              "30",
                                                              "31",
                                                              "last day"});
            this.cbDayOfMonth.Location = new System.Drawing.Point(8, 32);
            this.cbDayOfMonth.Name = "cbDayOfMonth";
            this.cbDayOfMonth.Size = new System.Drawing.Size(56, 21);
            this.cbDayOfMonth.TabIndex = 0;
            this.cbDayOfMonth.Text = "unsp.";
            this.cbDayOfMonth.SelectedIndexChanged += new System.EventHandler(this.cb_SelectedIndexChanged);
            // 
            // cbMonth
            // 
            this.cbMonth.Items.AddRange(new object[] {
                                                         "unsp.",
                                                         "January",
                                                         "February",
                                                         "March",
                                                         "April",
                                                         "May",
                                                         "June",
                                                         "July",
                                                         "August",
                                                         "September",
                                                         "October",
                                                         "November",
                                                         "December",
                                                         "Odd Month",
                                                         "Even Month"});
            this.cbMonth.Location = new System.Drawing.Point(72, 32);
            this.cbMonth.Name = "cbMonth";
            this.cbMonth.Size = new System.Drawing.Size(72, 21);
            this.cbMonth.TabIndex = 1;
            this.cbMonth.Text = "unsp.";
            this.cbMonth.SelectedIndexChanged += new System.EventHandler(this.cb_SelectedIndexChanged);
            // 
            // cbYear
            // 
            this.cbYear.Location = new System.Drawing.Point(152, 32);
            this.cbYear.Name = "cbYear";
            this.cbYear.Size = new System.Drawing.Size(56, 21);
            this.cbYear.TabIndex = 2;
            this.cbYear.Text = "unsp.";
            this.cbYear.SelectedIndexChanged += new System.EventHandler(this.cb_SelectedIndexChanged);
            // 
            // cbDayOfWeek
            // 
            this.cbDayOfWeek.Items.AddRange(new object[] {
                                                             "unsp.",
                                                             "Monday",
                                                             "Tuesday",
                                                             "Wednesday",
                                                             "Thursday",
                                                             "Friday",
                                                             "Saturday",
                                                             "Sunday"});
            this.cbDayOfWeek.Location = new System.Drawing.Point(216, 32);
            this.cbDayOfWeek.Name = "cbDayOfWeek";
            this.cbDayOfWeek.Size = new System.Drawing.Size(80, 21);
            this.cbDayOfWeek.TabIndex = 3;
            this.cbDayOfWeek.Text = "unsp.";
            this.cbDayOfWeek.SelectedIndexChanged += new System.EventHandler(this.cb_SelectedIndexChanged);
            // 
            // txtDayOfMonth
            // 
            this.txtDayOfMonth.Location = new System.Drawing.Point(8, 8);
            this.txtDayOfMonth.Name = "txtDayOfMonth";
            this.txtDayOfMonth.Size = new System.Drawing.Size(64, 23);
            this.txtDayOfMonth.TabIndex = 4;
            this.txtDayOfMonth.Text = "Day";
            this.txtDayOfMonth.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtMonth
            // 
            this.txtMonth.Location = new System.Drawing.Point(72, 8);
            this.txtMonth.Name = "txtMonth";
            this.txtMonth.Size = new System.Drawing.Size(50, 23);
            this.txtMonth.TabIndex = 5;
            this.txtMonth.Text = "Month";
            this.txtMonth.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtYear
            // 
            this.txtYear.Location = new System.Drawing.Point(152, 8);
            this.txtYear.Name = "txtYear";
            this.txtYear.Size = new System.Drawing.Size(50, 23);
            this.txtYear.TabIndex = 6;
            this.txtYear.Text = "Year";
            this.txtYear.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtDayOfWeek
            // 
            this.txtDayOfWeek.Location = new System.Drawing.Point(216, 8);
            this.txtDayOfWeek.Name = "txtDayOfWeek";
            this.txtDayOfWeek.Size = new System.Drawing.Size(80, 23);
            this.txtDayOfWeek.TabIndex = 7;
            this.txtDayOfWeek.Text = "Day of Week";
            this.txtDayOfWeek.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ctrlBACnetDate
            // 
            this.Controls.Add(this.txtDayOfWeek);
            this.Controls.Add(this.txtYear);
            this.Controls.Add(this.txtMonth);
            this.Controls.Add(this.txtDayOfMonth);
            this.Controls.Add(this.cbDayOfWeek);
            this.Controls.Add(this.cbYear);
            this.Controls.Add(this.cbMonth);
            this.Controls.Add(this.cbDayOfMonth);
            this.Name = "ctrlBACnetDate";
            this.Size = new System.Drawing.Size(304, 64);
            this.Load += new System.EventHandler(this.ctrlBACnetDate_Load);
            this.ResumeLayout(false);

        }
		#endregion

        //-------------------------------------------------------------------
        protected override bool ScanPropertyString()
        {
            // Null, empty or "---" text, or a control not yet placed on a form, counts as no
            // value: the string is cleared and the selections stay as they are.
            if(sPropertyString == null || sPropertyString == "" || sPropertyString == "---" || this.ParentForm == null)
            {
                sPropertyString = "";
                return true;
            }
            sPropertyString = DeleteUnusedBrackets(sPropertyString);
            if(sPropertyString == null || sPropertyString == "" || sPropertyString == "---")
            {
                sPropertyString = "";
                return true;                
            }
            // Turning commas into dashes lets one split handle both separators: "3,05-07-2030"
            // becomes four fields "3", "05", "07", "2030". Any other field count sets nothing.
            sPropertyString = sPropertyString.Replace(",","-");
            char[] sep = {'-'};
            string[] arZone = sPropertyString.Split(sep, 4);
            string sZone = "";
            if(arZone != null && arZone.Length==4)
            {
                sZone = arZone[0].Trim();
                // A weekday number 1 to 7 is the list index directly (1 Monday to 7 Sunday). Text
                // is matched with FindString, and "?" or an unmatched value keeps the current
                // selection.
                if(sZone != "?" && this.IsNumeric(sZone))
                {
                    int iZone = Int32.Parse(sZone);
                    if(iZone >= 1 && iZone <= 7)
                    {
                        this.cbDayOfWeek.SelectedIndex = iZone;
                    }
                }
                else if(sZone != "?" && !IsNumeric(sZone))
                {
                    int iZone=0;
                    iZone = cbDayOfWeek.FindString(sZone);
                    if(iZone > -1) cbDayOfWeek.SelectedIndex = iZone;
                }
                sZone = arZone[1].Trim();
                if(sZone != "?" && this.IsNumeric(sZone))
                {
                    int iZone = Int32.Parse(sZone);
                    // Day 32 selects the "last day" entry.
                    if(iZone >= 1 && iZone <= 32)
                    {
                        this.cbDayOfMonth.SelectedIndex = iZone;
                    }
                }
                sZone = arZone[2].Trim();
                if(sZone != "?" && this.IsNumeric(sZone))
                {
                    int iZone = Int32.Parse(sZone);
                    // Months 13 and 14 select the odd and even month entries; text is matched by
                    // name as for the weekday.
                    if(iZone >= 1 && iZone <= 14)
                    {
                        this.cbMonth.SelectedIndex = iZone;
                    }
                }
                else if(sZone != "?" && !IsNumeric(sZone))
                {
                    int iZone=0;
                    iZone = cbMonth.FindString(sZone);
                    if(iZone > -1) cbMonth.SelectedIndex = iZone;
                }
                sZone = arZone[3].Trim();
                if(sZone != "?" && this.IsNumeric(sZone))
                {
                    int iZone = Int32.Parse(sZone);
                    // A year below the list selects the earliest listed year, one above yearMax
                    // selects the last entry, and otherwise the exact year text is looked up.
                    if(iZone < yearMin)
                    {
                        cbYear.SelectedIndex = 1;
                    }
                    else if(iZone > yearMax)
                    {
                        cbYear.SelectedIndex = cbYear.Items.Count-1;
                    }
                    else
                    {
                        int iZone2=0;
                        iZone2 = cbYear.FindString(System.Convert.ToString(iZone));
                        if(iZone2 > -1) cbYear.SelectedIndex = iZone2;
                    }
                }
                // Each assignment above already ran CorrectDate through the change handler; this
                // call checks the finished combination.
                CorrectDate();
            }
            return true;
        }

        //-------------------------------------------------------------------
        protected override bool BuildPropertyString()
        {
            // Example: Wednesday, day 5, July and 2030 give "(3,05-07-2030)"; all parts
            // unspecified give "(?,?-?-?)".
            sPropertyString = "(";
            if(cbDayOfWeek.SelectedIndex == 0)
            {
                sPropertyString += "?,";
            }
            else
            {
                sPropertyString += Convert.ToString(cbDayOfWeek.SelectedIndex)+",";
            }
            string sIndex;
            if(cbDayOfMonth.SelectedIndex == 0)
            {
                sPropertyString += "?-";
            }
            else
            {
                // The index is the day number, so "last day" is written as 32; single digits get a
                // leading zero.
                sIndex = Convert.ToString(cbDayOfMonth.SelectedIndex);
                if(sIndex.Length == 1) sIndex = "0" + sIndex;
                sPropertyString += sIndex+"-";
            }

            if(cbMonth.SelectedIndex == 0)
            {
                sPropertyString += "?-";
            }
            else
            {
               sIndex = Convert.ToString(cbMonth.SelectedIndex);
                if(sIndex.Length == 1) sIndex = "0" + sIndex;
                sPropertyString += sIndex+"-";
            }        

            if(cbYear.SelectedIndex == 0)
            {
                sPropertyString += "?";
            }
            else
            {
                sPropertyString += cbYear.Text;
            }        

            sPropertyString += ")";
            return true;
        }

		private void ctrlBACnetDate_Load(object sender, System.EventArgs e)
		{
			
		}

        //-------------------------------------------------------------------
        private void CorrectDate()
        {
            // Correction applies only to a numeric day, a month from January to December and a
            // numeric year.
            bool bErr = false;
            if(!IsNumeric((string)cbDayOfMonth.SelectedItem)) bErr = true;
            if(cbMonth.SelectedIndex < 1 || cbMonth.SelectedIndex >12) bErr=true;
            if(!IsNumeric((string)cbYear.SelectedItem)) bErr = true;
            if(!bErr)
            {
                DateTime tm;
                try
                {
                    // DateTime throws ArgumentOutOfRangeException when the day exceeds the month's
                    // length, for example day 31 in April.
                    tm = new DateTime(int.Parse((string)cbYear.SelectedItem),cbMonth.SelectedIndex,int.Parse((string)cbDayOfMonth.SelectedItem));
                    if((string)cbDayOfWeek.SelectedItem != "unsp.")
                    {
                        // DayOfWeek counts Sunday as 0 while the list puts Sunday at index 7, so 0
                        // becomes 7; a weekday left "unsp." stays unspecified.
                        int tmWD = (int)tm.DayOfWeek;
                        if(tmWD==0)
                        {
                            tmWD=7;
                        }
                        // Changing the selection raises SelectedIndexChanged, which re-enters
                        // CorrectDate.
                        cbDayOfWeek.SelectedIndex = tmWD;
                    }
                }
                catch(System.ArgumentOutOfRangeException exc)
                {
                    string suexc = exc.ToString();
                    switch(cbMonth.SelectedIndex)
                    {
                        case 1:             // Jan
                            break;
                        case 2:             // Feb
                        {
                            // February has 29 days when the year is divisible by 4 and either not
                            // by 100 or by 400, otherwise 28.
                            int y    = int.Parse((string)cbYear.SelectedItem);
                            int days = 28;
                            if ((y%4 == 0) &&
                                 (y%100 != 0  ||  y%400 == 0)) 
                            {
                                 days=29;
                            }
                            if(cbDayOfMonth.SelectedIndex > days)
                            {
                                cbDayOfMonth.SelectedIndex = days;
                            }
                            break;
                        }
                        case 3:             // Mar
                            break;
                        case 4:             // Apr
                        case 6:             // Jun
                        case 9:             // Sep
                        case 11:            // Nov
                            // Only these 30-day months need clamping, since every day up to 31 is
                            // valid in the others.
                            if(cbDayOfMonth.SelectedIndex > 30)
                                    cbDayOfMonth.SelectedIndex = 30; // only 30 days
                            break;
                        case 5:             // May
                        case 7:             // Jul
                        case 8:             // Aug
                        case 10:            // Oct
                        case 12:            // Dec
                            break;
                    }
                    try
                    {
                        // Retries with the clamped day; a second failure shows a message and
                        // leaves the selections as they are.
                        tm = new DateTime(int.Parse((string)cbYear.SelectedItem),cbMonth.SelectedIndex,int.Parse((string)cbDayOfMonth.SelectedItem));
                        if((string)cbDayOfWeek.SelectedItem != "unsp.")
                        {
                            int tmWD2 = (int)tm.DayOfWeek;
                            if(tmWD2==0)
                            {
                                tmWD2=7;
                            }
                            cbDayOfWeek.SelectedIndex = tmWD2;
                        }
                    }
                    catch(Exception exc2)
                    {
                        string suexc2 = exc2.ToString();
                        MessageBox.Show("Date-Error!");
                    }
                }
            }
        }

        //-------------------------------------------------------------------
        private void cb_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // All four combo boxes share this handler, so any selection change, including one made
            // by code, rechecks the date.
            CorrectDate();
        }
	}
}
