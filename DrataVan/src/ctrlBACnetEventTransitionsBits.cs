/*
 * Edits the three BACnet event-transition flags (off-normal, fault and normal) as check boxes and
 * converts them to and from a "(x,y,z)" property string. Setting the base PropertyString stores
 * the text and calls ScanPropertyString, which sets the boxes from it. Reading PropertyString
 * calls BuildPropertyString, which rebuilds the stored text from the boxes. The value order
 * matches the top-to-bottom order of the boxes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace DrataVan
{
	/// <summary>
	/// Ctrl for displaying BACnetEventTransitionBits.
	/// 
	/// the Bits may be changed by the user here.
	/// </summary>
	public class ctrlBACnetEventTransitionsBits : DataTypeBaseCtrl
	{
		#region Private Members
		private System.Windows.Forms.CheckBox cb_Normal;
		private System.Windows.Forms.CheckBox cb_Fault;
		private System.Windows.Forms.CheckBox cb_OffNormal;
		private System.ComponentModel.IContainer components = null;
		#endregion

		#region Constructors
		/// <summary>
		/// constructor
		/// </summary>
		public ctrlBACnetEventTransitionsBits()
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
			this.cb_Normal = new System.Windows.Forms.CheckBox();
			this.cb_Fault = new System.Windows.Forms.CheckBox();
			this.cb_OffNormal = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// cb_Normal
			// 
			this.cb_Normal.Location = new System.Drawing.Point(8, 56);
			this.cb_Normal.Name = "cb_Normal";
			this.cb_Normal.Size = new System.Drawing.Size(144, 24);
			this.cb_Normal.TabIndex = 26;
			this.cb_Normal.Text = "Normal";
			// 
			// cb_Fault
			// 
			this.cb_Fault.Location = new System.Drawing.Point(8, 32);
			this.cb_Fault.Name = "cb_Fault";
			this.cb_Fault.Size = new System.Drawing.Size(144, 24);
			this.cb_Fault.TabIndex = 25;
			this.cb_Fault.Text = "Fault";
			// 
			// cb_OffNormal
			// 
			this.cb_OffNormal.Location = new System.Drawing.Point(8, 8);
			this.cb_OffNormal.Name = "cb_OffNormal";
			this.cb_OffNormal.Size = new System.Drawing.Size(144, 24);
			this.cb_OffNormal.TabIndex = 24;
			this.cb_OffNormal.Text = "Off-Normal";
			// 
			// ctrlBACnetEventTransitionsBits
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																																	this.cb_Normal,
																																	this.cb_Fault,
																																	this.cb_OffNormal});
			this.Name = "ctrlBACnetEventTransitionsBits";
			this.Size = new System.Drawing.Size(160, 88);
			this.Load += new System.EventHandler(this.ctrlBACnetEventTransitionsBits_Load);
			this.ResumeLayout(false);

		}
		#endregion

		#region worker methods

		/// <summary>
		/// method that scans the propertystring and puts its
		/// data inside the controls.
		/// </summary>
		/// <returns>true for success</returns>
		protected override bool ScanPropertyString()
		{
			// A null, empty or "---" string, or a control with no parent form, clears the string
			// and reports success without touching the boxes, so they keep their previous state.
			if (sPropertyString == null || sPropertyString == "" || sPropertyString == "---" || this.ParentForm == null)
			{
				sPropertyString = "";
				return true;
			}

			
			Char[] cSeparator = new Char[] {','};
			String[] sSubstrings;
			
			// The parentheses are removed first, so "(1,0,T)" becomes "1,0,T" before splitting.
			sPropertyString = sPropertyString.Replace("(", "");
			sPropertyString = sPropertyString.Replace(")", "");
			
			// With a limit of 3, any further commas stay in the third piece: "1,0,1,1" gives "1,1"
			// there, which is not a true token, so Normal is unchecked. Fewer than two commas
			// fails the length check.
			sSubstrings = sPropertyString.Split(cSeparator, 3);
			if (sSubstrings.Length != 3)
			{
				MessageBox.Show(this, Strings.DtStrings.ERR_PARSE_EVENT_TRANSITION_BITS, Strings.DtStrings.WARNING_HEAD, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			try
			{
				sSubstrings[0] = sSubstrings[0].Trim();
				// Only "t", "T" or "1" after trimming checks a box; any other text, such as "true"
				// or "0", unchecks it.
				if (sSubstrings[0] == "t" || sSubstrings[0] == "T" || sSubstrings[0] == "1")
					cb_OffNormal.Checked = true;
				else
					cb_OffNormal.Checked = false;

				sSubstrings[1] = sSubstrings[1].Trim();
				if (sSubstrings[1] == "t" || sSubstrings[1] == "T" || sSubstrings[1] == "1")
					cb_Fault.Checked = true;
				else
					cb_Fault.Checked = false;

				sSubstrings[2] = sSubstrings[2].Trim();
				if (sSubstrings[2] == "t" || sSubstrings[2] == "T" || sSubstrings[2] == "1")
					cb_Normal.Checked = true;
				else
					cb_Normal.Checked = false;
			}
			catch(System.Exception)
			{
				MessageBox.Show(this, Strings.DtStrings.ERR_PARSE_EVENT_TRANSITION_BITS, Strings.DtStrings.WARNING_HEAD, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			return true;	
		}

		/// <summary>
		/// method that builds the propertystring that can
		/// be written into the db.
		/// </summary>
		/// <returns>true for success</returns>
		protected override bool BuildPropertyString()
		{
			// The field starts as null, so reading PropertyString before any value has been set
			// returns null instead of a built string. Any set through the setter leaves at least
			// an empty string.
			if (sPropertyString == null)
				return false;

			// Writes one digit per flag, in the same order ScanPropertyString reads them; for
			// example, only Fault checked gives "(0,1,0)".
			sPropertyString = "(";
			if (cb_OffNormal.Checked)
				sPropertyString += "1,";
			else
				sPropertyString += "0,";
			if (cb_Fault.Checked)
				sPropertyString += "1,";
			else
				sPropertyString += "0,";
			if (cb_Normal.Checked)
				sPropertyString += "1";
			else
				sPropertyString += "0";
			sPropertyString += ")";

			return true;
		}
		#endregion

        private void ctrlBACnetEventTransitionsBits_Load(object sender, System.EventArgs e)
        {
        }
    }

}
