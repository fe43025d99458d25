/*
 * Edits a timestamp of one of three kinds, picked by radio buttons: a time, a sequence number, or
 * a date plus time. Each CheckedChanged event calls ChangeControls, which shows only the editors
 * for the chosen kind. On load, ScanPropertyString takes the digit after a leading "[" as the kind
 * and feeds the rest to the matching editors. OK calls BuildPropertyString, which writes "([tag]
 * value)" from them.
 */
using System; 
using System.Drawing; 
using System.ComponentModel; 
using System.Windows.Forms; 

using DrataVan.Strings;

namespace DrataVan
{
	/// <summary>
	/// Summary description for frmBACnetTimeStamp
	/// </summary>
	public class frmBACnetTimeStamp : DrataVan.DatatypeBaseForm 
	{ 
		private System.Windows.Forms.Panel pa_Seperator_001;
		private System.Windows.Forms.Button bu_Cancel;
		private System.Windows.Forms.Button bu_OK;
		private System.Windows.Forms.GroupBox grpType;
		private System.Windows.Forms.RadioButton rbTime;
		private System.Windows.Forms.RadioButton rbSequence;
		private System.Windows.Forms.RadioButton rbDateTime;
		private ctrlBACnetTime ctrlTime;
		private ctrlBACnetDate ctrlDate;
		private ExtendedComponents.ExtNumericUpDown nudSequence;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null; 
		/// <summary>
		/// Values equal the tags [0], [1] and [2] in the property string, so a parsed digit casts
		/// straight to this type.
		/// </summary>
		private enum StEntryType 
		{
			TIME = 0, 
			SEQ  = 1, 
			DATETIME = 2
		}

		public frmBACnetTimeStamp() 
		{
			// 
			// Required for Windows Form Designer support
			// 
			InitializeComponent(); 
			ToFlatStyle(this.Controls);
			// This fires rbButtons_CheckedChanged, which hides the date and sequence editors and
			// leaves only ctrlTime visible.
			rbTime.Checked = true;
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


		private void InitializeComponent()      
		{ 
			pa_Seperator_001 = new System.Windows.Forms.Panel();
			bu_Cancel = new System.Windows.Forms.Button();
			bu_OK = new System.Windows.Forms.Button();
			grpType = new System.Windows.Forms.GroupBox();
			rbDateTime = new System.Windows.Forms.RadioButton();
			rbSequence = new System.Windows.Forms.RadioButton();
			rbTime = new System.Windows.Forms.RadioButton();
			ctrlTime = new DrataVan.ctrlBACnetTime();
			ctrlDate = new DrataVan.ctrlBACnetDate();
			nudSequence = new ExtendedComponents.ExtNumericUpDown();
			grpType.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(nudSequence)).BeginInit();
			SuspendLayout();
			// 
			// pa_Seperator_001
			// 
			pa_Seperator_001.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			pa_Seperator_001.Location = new System.Drawing.Point(8, 328);
			pa_Seperator_001.Name = "pa_Seperator_001";
			pa_Seperator_001.Size = new System.Drawing.Size(320, 4);
			pa_Seperator_001.TabIndex = 19;
			// 
			// bu_Cancel
			// 
			bu_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			bu_Cancel.Location = new System.Drawing.Point(248, 352);
			bu_Cancel.Name = "bu_Cancel";
			bu_Cancel.TabIndex = 23;
			bu_Cancel.Text = "Cancel";
			// 
			// bu_OK
			// 
			bu_OK.Location = new System.Drawing.Point(160, 352);
			bu_OK.Name = "bu_OK";
			bu_OK.TabIndex = 22;
			bu_OK.Text = "OK";
			bu_OK.Click += new System.EventHandler(bu_OK_Click);
			// 
			// grpType
			// 
			grpType.Controls.Add(rbDateTime);
			grpType.Controls.Add(rbSequence);
			grpType.Controls.Add(rbTime);
			grpType.Location = new System.Drawing.Point(16, 16);
			grpType.Name = "grpType";
			grpType.Size = new System.Drawing.Size(304, 128);
			grpType.TabIndex = 24;
			grpType.TabStop = false;
			grpType.Text = "Type of Entry";
			// 
			// rbDateTime
			// 
			rbDateTime.Location = new System.Drawing.Point(16, 88);
			rbDateTime.Name = "rbDateTime";
			rbDateTime.Size = new System.Drawing.Size(152, 24);
			rbDateTime.TabIndex = 2;
			rbDateTime.Text = "Date and Time";
			rbDateTime.CheckedChanged += new System.EventHandler(rbButtons_CheckedChanged);
			// 
			// rbSequence
			// 
			rbSequence.Location = new System.Drawing.Point(16, 56);
			rbSequence.Name = "rbSequence";
			rbSequence.Size = new System.Drawing.Size(152, 24);
			rbSequence.TabIndex = 1;
			rbSequence.Text = "Sequence Number";
			rbSequence.CheckedChanged += new System.EventHandler(rbButtons_CheckedChanged);
			// 
			// rbTime
			// 
			rbTime.Location = new System.Drawing.Point(16, 24);
			rbTime.Name = "rbTime";
			rbTime.Size = new System.Drawing.Size(152, 24);
			rbTime.TabIndex = 0;
			rbTime.Text = "Time";
			rbTime.CheckedChanged += new System.EventHandler(rbButtons_CheckedChanged);
			// 
			// ctrlTime
			// 
			ctrlTime.Location = new System.Drawing.Point(16, 224);
			ctrlTime.Name = "ctrlTime";
			ctrlTime.PropertyString = "(?:?:?.?)";
			ctrlTime.Size = new System.Drawing.Size(264, 96);
			ctrlTime.TabIndex = 25;
			// 
			// ctrlDate
			// 
			ctrlDate.Location = new System.Drawing.Point(16, 152);
			ctrlDate.Name = "ctrlDate";
			ctrlDate.PropertyString = "(?,?-?-?)";
			ctrlDate.Size = new System.Drawing.Size(304, 64);
			ctrlDate.TabIndex = 26;
			// 
			// nudSequence
			// 
			nudSequence.Location = new System.Drawing.Point(24, 184);
			nudSequence.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
			nudSequence.Name = "nudSequence";
			nudSequence.Size = new System.Drawing.Size(56, 20);
			nudSequence.TabIndex = 27;
			// 
			// frmBACnetTimeStamp
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(330, 383);
			Controls.Add(nudSequence);
			Controls.Add(ctrlDate);
			Controls.Add(ctrlTime);
			Controls.Add(grpType);
			Controls.Add(bu_Cancel);
			Controls.Add(bu_OK);
			Controls.Add(pa_Seperator_001);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "frmBACnetTimeStamp";
			ShowInTaskbar = false;
			StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			Text = "BACnetTimeStamp";
			Load += new System.EventHandler(frmBACnetTimeStamp_Load);
			grpType.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(nudSequence)).EndInit();
			ResumeLayout(false);
		}


		protected override bool ScanPropertyString()
		{
			if(sProperty == null || sProperty == "" || sProperty == "---")
			{
				sProperty = "";
				return true;
			}

			// DeleteUnusedBrackets runs when a "[" exists and either no "(" exists or a "(" comes
			// before it.
			if(sProperty.IndexOf("(", 0) < sProperty.IndexOf("[", 0))
				sProperty = DeleteUnusedBrackets(sProperty);

			if(sProperty == null || sProperty == "" || sProperty == "---")
			{
				sProperty = "";
				return true;
			}

			// Choose Type of entry, start with [0]
			string strTmp = sProperty.Substring(sProperty.IndexOf("[", 0, 1) + 1, 1);

			// strEntry holds everything after the first "]". For example, "[1] 42" gives " 42".
			string strEntry = sProperty.Substring(sProperty.IndexOf("]", 0) + 1);

			int iType = -1;

			try
			{
				iType = Convert.ToInt32(strTmp);
			}
			catch(System.FormatException)
			{
				MessageBox.Show(this, DtStrings.ERR_PARSE_TIMESTAMP, DtStrings.WARNING_HEAD,
								MessageBoxButtons.OK, MessageBoxIcon.Error);
				iType = -1;

				// A non-digit kind returns true without touching the editors. A digit outside 0..2
				// is skipped by the IsDefined check below.
				return true;
			}
			
			if(Enum.IsDefined(typeof(StEntryType), iType))
			{
				SetStEntryType((StEntryType)iType);
				switch((StEntryType)iType)
				{
					case StEntryType.TIME:
						ctrlTime.PropertyString = strEntry;
						break;

					case StEntryType.SEQ:
					{
						strEntry = strEntry.Trim();
						strEntry = DeleteUnusedBrackets(strEntry);

						if(IsNumeric(strEntry))
						{
							nudSequence.Value = int.Parse(strEntry);
						}
						break;
					}

					case StEntryType.DATETIME:
					{
						strEntry = DeleteUnusedBrackets(strEntry);

						// Exactly two parts are needed: the first goes to the date editor and the
						// second to the time editor. Any other result leaves both editors
						// unchanged.
						string[] strTmps = ScanSequence(strEntry);

						if(strTmps != null && strTmps.Length == 2)
						{
							ctrlDate.PropertyString = strTmps[0];
							ctrlTime.PropertyString = strTmps[1];
						}

						break;
					}
				}
			}
			
			return true;
		}


		protected override bool BuildPropertyString()
		{
			if(sProperty == null) return false;

			sProperty = "(";

			switch(GetStEntryType())
			{
				case StEntryType.TIME:	// Time
				{
					string strTime = ctrlTime.PropertyString;

					// "(?:?:?.?)" is the time editor's unset placeholder, and in that case the
					// result is just "()". Otherwise the result looks like "([0] (10:20:30.0))".
					if(string.Compare(strTime, "(?:?:?.?)") != 0)
						sProperty += "[0] " + strTime;
					break;
				}

				case StEntryType.SEQ:	// Sequene number
				{
					sProperty += "[1] " + nudSequence.Text;
					break;
				}

				case StEntryType.DATETIME:	// Date time
				{
					string strDate = ctrlDate.PropertyString;
					string strTime = ctrlTime.PropertyString;

					// The value is written if either part differs from its placeholder, so a date
					// with an unset time still yields a "[2]" entry.
					if((string.Compare(strTime, "(?:?:?.?)") != 0) ||
					   (string.Compare(strDate, "(?,?-?-?)") != 0))
					{
						sProperty = sProperty + "[2] (" + strDate + "," + strTime + ")";
					}

					break;
				}
			}

			sProperty += ")";

			return true;
		}

		#region Handler

		private void bu_OK_Click(object sender, System.EventArgs e)
		{
			BuildPropertyString();
			DialogResult = DialogResult.OK;
		}

		#endregion


		private void frmBACnetTimeStamp_Load(object sender, System.EventArgs e)
		{
			try
			{
				ScanPropertyString();
			}
			catch
			{
			}
		}


		private StEntryType GetStEntryType()
		{
			if(rbTime.Checked) return StEntryType.TIME;
			if(rbSequence.Checked) return StEntryType.SEQ;

			// Returns DATETIME whenever neither of the first two buttons is checked.
			return StEntryType.DATETIME;
		}

		private void SetStEntryType(StEntryType type)
		{
			// All three buttons are cleared first, and each change runs ChangeControls through
			// rbButtons_CheckedChanged.
			rbTime.Checked = false;
			rbSequence.Checked = false;
			rbDateTime.Checked = false;

			switch(type)
			{
				case StEntryType.TIME:
					rbTime.Checked = true;
					break;

				case StEntryType.SEQ:
					rbSequence.Checked = true;
					break;

				case StEntryType.DATETIME:
					rbDateTime.Checked = true;
					break;
			}
		}


		private void ChangeControls()
		{
			ctrlDate.Hide();
			ctrlTime.Hide();
			nudSequence.Hide();

			switch(GetStEntryType())
			{
				case StEntryType.TIME:
					ctrlTime.Show();
					break;
				
				case StEntryType.SEQ:
					nudSequence.Show();
					break;

				case StEntryType.DATETIME:
					ctrlDate.Show();
					ctrlTime.Show();
					break;
			}
		}


		private void rbButtons_CheckedChanged(object sender, System.EventArgs e)
		{
			ChangeControls();
		}
	}
}
