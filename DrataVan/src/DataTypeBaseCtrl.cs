using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace DrataVan
{
	/// <summary>
	/// Base class for all BACnet Datatypes
	/// </summary>
	public class DataTypeBaseCtrl : System.Windows.Forms.UserControl
	{
        /// <summary>
        /// the culture specific number decimal separator.
        /// </summary>
        public static string decimalSep = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        
        /// <summary>
        /// Defaults to AnyType.Any and is replaced on Load only when the control sits on a
        /// DatatypeBaseForm.
        /// </summary>
        protected AnyType TypeAny = AnyType.Any;

        /// <summary>
		/// can be used to protect user inputs when they have not been scanned
		/// yet.
		/// </summary>
		protected string sPropertyString;

		private System.ComponentModel.Container components = null;

        #region Constructors
        /// <summary>
		/// constructor.
		/// </summary>
		public DataTypeBaseCtrl()
		{
			// This call is required by the Windows.Forms Form Designer.
			InitializeComponent();
		}
		#endregion

		#region CleanUp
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
		#endregion
		
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.Name = "DataTypeBaseCtrl";
            this.Size = new System.Drawing.Size(192, 168);
            this.Load += new System.EventHandler(this.DataTypeBaseCtrl_Load);
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// property that contains the propertystring of the control.
		/// the method BuildPropertyString() is provided for the
		/// building of the PropertyString.
		/// </summary>
		public String PropertyString
		{
			// Reading rebuilds the string from the current control state first, so the stored text
			// never lags behind user edits.
			get
			{
				BuildPropertyString();
				return sPropertyString;
			}
			// Store first so ScanPropertyString can read the new text; any exception from scanning
			// is swallowed, so a bad value leaves the control unchanged rather than failing the
			// assignment.
			set
			{
				sPropertyString = value;
				try
				{
					ScanPropertyString();
				}
				catch(System.Exception)
				{
				}
			}
		}
		#endregion


		#region worker methods
		/// <summary>
		/// method that should build the propertystring which is
		/// to be written into the database.
		/// </summary>
		/// <returns>true for success</returns>
		protected virtual bool BuildPropertyString()
		{
			// Base version yields an empty string; subclasses override to serialize their fields.
			sPropertyString = "";
			
			return true;
		}

		/// <summary>
		/// method that should scan the propertystring and put the
		/// data into the control - one field each.
		/// </summary>
		/// <returns>true for success</returns>
		protected virtual bool ScanPropertyString()
		{
			// Base version discards the input; subclasses override to fill their fields from
			// sPropertyString.
			sPropertyString = "";

			return true;
		}

		/// <summary>
		/// parses a given string on separators "<" and ">" into its brackets
		/// returns all of it's pieces in a stringarray
		/// </summary>
		/// <param name="sSrc">string that needs parsing</param>
		/// <returns>stringarray containing all parsed pieces of sSrc</returns>
		public String[] ParseBrackets(String sSrc)
		{
			// All parsing helpers delegate to the hosting DatatypeBaseForm. ParentForm is null
			// until the control is placed on a form, so calls made earlier fall through to the
			// fallback value.
			if (this.ParentForm is DatatypeBaseForm) 
			{
				// Without a DatatypeBaseForm host this returns null, so callers must check before
				// indexing.
				return ((DatatypeBaseForm)this.ParentForm).ParseBrackets(sSrc);
			}
			else
				return null;
		}

		/// <summary>
		/// deletes all 'empty' brackets "()" and "<>" in a given string
		/// </summary>
		/// <param name="sSrc">string to be parsed</param>
		/// <returns>parsed string</returns>
		public String DeleteUnusedBrackets(String sSrc)
		{
			if (this.ParentForm is DatatypeBaseForm) 
			{
				// Without a DatatypeBaseForm host this returns an empty string, not the input.
				return ((DatatypeBaseForm)this.ParentForm).DeleteUnusedBrackets(sSrc);
			}
			else
				return "";
		}

		/// <summary>
		/// deletes the outer brackets of a given string
		/// </summary>
		/// <param name="sSrc">string to be parsed</param>
		/// <returns>string without outer brackets</returns>
		public String DeleteOuterBrackets(String sSrc)
		{
			if (this.ParentForm is DatatypeBaseForm) 
			{
				return ((DatatypeBaseForm)this.ParentForm).DeleteOuterBrackets(sSrc);
			}
			else
				return "";
		}
		
		/// <summary>
		/// scans a Databasestring from the format that can be found in the DB
		/// into a real DateTime variable.
		/// </summary>
		/// <param name="sDate">DB-format string</param>
		/// <returns>DateTime variable</returns>
		public DateTime ScanDateString(String sDate)
		{
			if (this.ParentForm is DatatypeBaseForm) 
			{
				// Without a DatatypeBaseForm host this returns the current time, not a parsed
				// value.
				return ((DatatypeBaseForm)this.ParentForm).ScanDateString(sDate);
			}
			else
				return System.DateTime.Now;
		}

		/// <summary>
		/// builds a Databasestring from the given DateTime variable
		/// </summary>
		/// <param name="dtDate">DateTime variable</param>
		/// <returns>String to be written in DB</returns>
		public String BuildDateString(DateTime dtDate)
		{
			if (this.ParentForm is DatatypeBaseForm) 
			{
				// Without a DatatypeBaseForm host this returns an empty string.
				return ((DatatypeBaseForm)this.ParentForm).BuildDateString(dtDate);
			}
			else
				return "";
		}

		/// <summary>
		/// scans a sequence, that is delimited with the separator "<" into
		/// a stringarray.
		/// the outer brackets of the currently selected language
		/// are deleted automatically.
		/// </summary>
		/// <param name="sToParse">string to be parsed</param>
		/// <returns>stringarray of values</returns>
		public String[] ScanSequence(string sToParse)
		{
			if (this.ParentForm is DatatypeBaseForm) 
			{
				return ((DatatypeBaseForm)this.ParentForm).ScanSequence(sToParse);
			}
			else
				return null;
		}

		/// <summary>
		/// returns wether a given String is numeric or not
		/// </summary>
		/// <param name="s">string to be checked</param>
		/// <returns>true if numeric</returns>
		public bool IsNumeric(String s)
		{
			if (this.ParentForm is DatatypeBaseForm) 
			{
				// Without a DatatypeBaseForm host every input counts as non-numeric.
				return ((DatatypeBaseForm)this.ParentForm).IsNumeric(s);
			}
			else
				return false;
		}

		#endregion

		#region Events
        private void DataTypeBaseCtrl_Load(object sender, System.EventArgs e)
        {
            if (this.ParentForm is DatatypeBaseForm)
            {
                // Read on Load rather than in the constructor because ParentForm is not available
                // before the control is sited.
                TypeAny = (this.ParentForm as DatatypeBaseForm).TypeAny;
            }
        }
        #endregion
    }
}
