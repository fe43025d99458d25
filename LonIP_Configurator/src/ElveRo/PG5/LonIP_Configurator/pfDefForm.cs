/*
 * Edits a profile name and numeric key in a modal dialog and lets it close with OK only when both
 * pass CheckProfileSettings. Initialize fills the two text boxes and stores the starting name,
 * which the name box's Validated handler compares against. On OK, each rejection shows a localized
 * message box and marks the offending box with the ErrorProvider. The window's position and size
 * are restored in the constructor and saved on FormClosing, both under the same window key.
 */
namespace ElveRo.PG5.LonIP_Configurator
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Runtime.CompilerServices;
	using System.Windows.Forms;
	using System.Globalization;
    using System.Reflection;

	using ElveRo.PG5.LanguageManagement;
	using ElveRo.PG5.HelpManagement;
	using ElveRo.PG5.Build;
	using ElveRo.PG5.LonIP_Configurator;

	
	public class pfDefForm : Form
	{
		# region Fields (5) 
		
		/// <summary>
		/// Result codes of CheckProfileSettings; Accepted is the only value that makes
		/// OK_button_Click set DialogResult.OK.
		/// </summary>
		public enum ProfileErrors
		{
			Accepted,
			InvalidPrefix,
			InvalidName,
			InvalidKey,
			InvalidUserValue,
			ShortName,
			InvalidFirstChar,
			InvalidChar
		}
		
		
		HelpManager helpMan = new HelpManager();
		
		/// <summary>
		/// Name given to Initialize; profName_textBox_Validated skips its prefix warning while the
		/// text still equals this name, ignoring case.
		/// </summary>
		string ProfileName = string.Empty;
		
		public LanguageManager languageManager;
 		
		/// <summary>
		/// Puts an error icon with a localized message beside the text box that failed a check.
		/// </summary>
		ErrorProvider ep = new ErrorProvider();
        /// <summary>
        /// Key under which window placement is stored, shared by the constructor's restore and
        /// OnFormClosing's save.
        /// </summary>
        static string sWindowName = "pfDefFormWnd";

		# endregion Fields 

		# region Constructors (1) 

		public pfDefForm()
		{
			//
			// Required by the Windows Form Designer
			//
			InitializeComponent();

			// Runs after InitializeComponent because it translates controls that must already
			// exist, and it creates the LanguageManager used for all error messages.
			SetLanguage();
            
            // save + restore location of window
            LanverexLib.RestoreWindowPlacement(this, Assembly.GetExecutingAssembly().GetName().ToString(), sWindowName, true);

            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosing);
		}

		# endregion Constructors 

		# region Methods (9) 

		// Public methods (3) 

		public void Initialize(string sTitle, string sKey)
		{
			this.profName_textBox.Text = sTitle;
			this.ProfileName = sTitle;
			this.profKey_textBox.Text = sKey;
			// The name is uppercased with the invariant culture so "sfpt..." also matches; for
			// SFPT profiles the key box is read-only.
			if (sTitle.ToUpper(System.Globalization.CultureInfo.InvariantCulture).StartsWith("SFPT"))
			{
				this.profKey_textBox.Enabled = false;
			}
		}

        // save position + size of window on closing 
        // read it again on next open
        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            LanverexLib.SaveWindowPlacement(this, Assembly.GetExecutingAssembly().GetName().ToString(), sWindowName);
        }

		/// <summary>
		/// StartsWith here is case-sensitive, so callers pass an uppercased name, as
		/// OK_button_Click does. Checks run in this order: prefix, total length of at least 6,
		/// symbol validity of the text after the 4-character prefix, then the key. For example,
		/// "SFPTX" fails as ShortName before the symbol check runs.
		/// </summary>
		public static ProfileErrors CheckProfileSettings(string sName, string sKey)
		{
			if (!(sName.StartsWith("SFPT") || sName.StartsWith("UFPT")))
			{
				return ProfileErrors.InvalidPrefix;
			}
			if (sName.Length < 6)
			{
				return ProfileErrors.ShortName;
			}
			// Removing the prefix from a name of at least 6 characters leaves at least 2
			// characters to validate. Any SYMVALID result not listed falls through to the key
			// checks.
			switch ((Sasm52.SYMVALID) Sasm52.PcdIsSymbolValid(sName.Remove(0,4), false)) {
				
				case Sasm52.SYMVALID.ERR_SMALL_LEN:
					return ProfileErrors.ShortName;
				case Sasm52.SYMVALID.ERR_RESERVED:
					return ProfileErrors.InvalidName;
				case Sasm52.SYMVALID.ERR_FIRST_CHAR:
					return ProfileErrors.InvalidFirstChar;
				case Sasm52.SYMVALID.ERR_INVALID_CHAR:
					return ProfileErrors.InvalidChar;
				default:
					int i;
					// TryParse rejects empty, whitespace-only and non-numeric keys; MaxLength 5 on
					// the key box limits how many digits can be typed.
					if (!int.TryParse(sKey, out i))
					{
						// string is not a valid integer
						return ProfileErrors.InvalidKey;
					}
					// UFPT keys must be 20000 to 99999 and SFPT keys 0 to 19999, so key 20000 is
					// accepted for a UFPT name and rejected as InvalidUserValue for an SFPT name.
					if (sName.StartsWith("UFPT"))
					{
						if (i < 20000 || i > 99999)
						{
							// no number between 20000 and 99999
							return ProfileErrors.InvalidUserValue;
						}
					}
					if (sName.StartsWith("SFPT"))
					{
						if (i > 19999 || i < 0)
						{
							return ProfileErrors.InvalidUserValue;
						}
					}
					return ProfileErrors.Accepted;
			}
		}

		// Protectec methods (2) 

		protected override void Dispose (bool disposing)
		{
			if( disposing ) {
				if(components != null){
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		// Private methods (4) 

		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			this.profName_textBox = new System.Windows.Forms.TextBox();
			this.profKey_textBox = new System.Windows.Forms.TextBox();
			this.lblPrfName = new System.Windows.Forms.Label();
			this.lblPrfKey = new System.Windows.Forms.Label();
			this.OK_button = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// profName_textBox
			// 
			this.profName_textBox.Location = new System.Drawing.Point(97, 12);
			this.profName_textBox.MaxLength = 24;
			this.profName_textBox.Name = "profName_textBox";
			this.profName_textBox.Size = new System.Drawing.Size(186, 20);
			this.profName_textBox.TabIndex = 0;
			this.profName_textBox.Validated += new System.EventHandler(this.profName_textBox_Validated);
			// 
			// profKey_textBox
			// 
			this.profKey_textBox.Location = new System.Drawing.Point(97, 38);
			this.profKey_textBox.MaxLength = 5;
			this.profKey_textBox.Name = "profKey_textBox";
			this.profKey_textBox.Size = new System.Drawing.Size(60, 20);
			this.profKey_textBox.TabIndex = 1;
			// 
			// lblPrfName
			// 
			this.lblPrfName.Location = new System.Drawing.Point(12, 15);
			this.lblPrfName.Name = "lblPrfName";
			this.lblPrfName.Size = new System.Drawing.Size(79, 17);
			this.lblPrfName.TabIndex = 7;
			this.lblPrfName.Text = "Profile name";
			// 
			// lblPrfKey
			// 
			this.lblPrfKey.Location = new System.Drawing.Point(12, 41);
			this.lblPrfKey.Name = "lblPrfKey";
			this.lblPrfKey.Size = new System.Drawing.Size(79, 17);
			this.lblPrfKey.TabIndex = 8;
			this.lblPrfKey.Text = "Profile key  Nr.";
			// 
			// OK_button
			// 
			this.OK_button.Location = new System.Drawing.Point(129, 77);
			this.OK_button.Name = "OK_button";
			this.OK_button.Size = new System.Drawing.Size(75, 23);
			this.OK_button.TabIndex = 11;
			this.OK_button.Text = "OK";
			this.OK_button.UseVisualStyleBackColor = true;
			this.OK_button.Click += new System.EventHandler(this.OK_button_Click);
			// 
			// btCancel
			// 
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.Location = new System.Drawing.Point(210, 77);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(73, 23);
			this.btCancel.TabIndex = 12;
			this.btCancel.Text = "Cancel";
			this.btCancel.UseVisualStyleBackColor = true;
			this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
			// 
			// pfDefForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(295, 112);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.OK_button);
			this.Controls.Add(this.lblPrfKey);
			this.Controls.Add(this.lblPrfName);
			this.Controls.Add(this.profKey_textBox);
			this.Controls.Add(this.profName_textBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "pfDefForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "pfDefForm";
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.pfDefForm_HelpRequested);
			this.ResumeLayout(false);
			this.PerformLayout();
        }

		/// <summary>
		/// The name is uppercased and the key trimmed before checking; on any rejection the dialog
		/// stays open because DialogResult is left unchanged.
		/// </summary>
		void OK_button_Click(object sender, EventArgs e)
		{
			this.profKey_textBox.Refresh();
			this.profName_textBox.Refresh();
			string sName = this.profName_textBox.Text.ToUpper(System.Globalization.CultureInfo.InvariantCulture);
			string sKey = this.profKey_textBox.Text.Trim();
			ProfileErrors pfErrors = CheckProfileSettings(sName, sKey);
			if (pfErrors == ProfileErrors.InvalidName)
			{
				MessageBox.Show(this.languageManager.GetMessage("@INVALIDRESERVED"), "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				this.ep.SetError(this.profName_textBox, this.languageManager.GetMessage("@INVALIDRESERVED"));
			}
			if (pfErrors == ProfileErrors.InvalidChar)
			{
				MessageBox.Show(this.languageManager.GetMessage("@INVALIDCHAR"), "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				this.ep.SetError(this.profName_textBox, this.languageManager.GetMessage("@INVALIDCHAR"));
			}
			if (pfErrors == ProfileErrors.InvalidFirstChar)
			{
				MessageBox.Show(this.languageManager.GetMessage("@INVALIDFIRSTCHAR"), "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				this.ep.SetError(this.profName_textBox, this.languageManager.GetMessage("@INVALIDFIRSTCHAR"));
			}
			if (pfErrors == ProfileErrors.ShortName)
			{
				MessageBox.Show(this.languageManager.GetMessage("@INVALIDNAMELEN"), "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				this.ep.SetError(this.profName_textBox, this.languageManager.GetMessage("@INVALIDNAMELEN"));
			}
			if (pfErrors == ProfileErrors.InvalidPrefix)
			{
				MessageBox.Show(this.languageManager.GetMessage("@INVALIDPREFIX"), "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				this.ep.SetError(this.profName_textBox, this.languageManager.GetMessage("@INVALIDPREFIX"));
			}
			if (pfErrors == ProfileErrors.InvalidKey || pfErrors == ProfileErrors.InvalidUserValue)
			{
				MessageBox.Show(this.languageManager.GetMessage("@INVALIDVALUE"), "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				this.ep.SetError(this.profKey_textBox, this.languageManager.GetMessage("@INVALIDVALUE"));
			}
			if (pfErrors == ProfileErrors.Accepted)
			{
				this.DialogResult = DialogResult.OK;
			}
		}

		/// <summary>
		/// Setting DialogResult closes the modal dialog; the button is also the form's
		/// CancelButton, so Esc ends up here too.
		/// </summary>
		void btCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
		}

		
		/// <summary>
		/// The LanguageManager is created only if none was assigned, and the help manager's
		/// language is kept in step with it.
		/// </summary>
		public void SetLanguage()
		{
			if(this.languageManager == null)
			{
				this.languageManager = new LanguageManager(this);
			}
			this.languageManager.SetControlLanguage(this);
			this.helpMan.Language = this.languageManager.CurrentLanguage;
		}

		
		/// <summary>
		/// The help file path is read from settings on each request, so a changed setting takes
		/// effect without reopening the form.
		/// </summary>
		void pfDefForm_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			this.helpMan.HelpFiles = ElveRo.PG5.LonIP_Configurator.Properties.Settings.Default.HelpFile;
			this.helpMan.Language = this.languageManager.CurrentLanguage;
			this.helpMan.ShowTopic(this, "pfDefForm");
		}

		/// <summary>
		/// Runs after focus leaves the name box. The key box is enabled again when the name becomes
		/// UFPT, since Initialize disables it for SFPT names.
		/// </summary>
		void profName_textBox_Validated(object sender, EventArgs e)
		{
			string sName = this.profName_textBox.Text.ToUpper(System.Globalization.CultureInfo.InvariantCulture);
			if (string.Compare(this.ProfileName, sName, StringComparison.OrdinalIgnoreCase) != 0 && !sName.StartsWith("SFPT") && !sName.StartsWith("UFPT"))
			{
				MessageBox.Show(this.languageManager.GetMessage("@INVALIDPREFIX"), "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				this.ep.SetError(this.profName_textBox, this.languageManager.GetMessage("@INVALIDPREFIX"));
				return;
			}
			if (sName.StartsWith("UFPT") && !this.profKey_textBox.Enabled)
			{
				this.profKey_textBox.Enabled = true;
			}
		}


		# endregion Methods 
        public System.Windows.Forms.TextBox profName_textBox;
        public System.Windows.Forms.TextBox profKey_textBox;
        private System.Windows.Forms.Label lblPrfName;
        private System.Windows.Forms.Label lblPrfKey;
        private System.Windows.Forms.Button OK_button;
        public System.Windows.Forms.Button btCancel;
        private System.ComponentModel.IContainer components;
	}
}
