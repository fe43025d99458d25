/*
 * Runs a fixed-size dialog for editing a network variable: its name, its nvi or nvo direction, its
 * read-only type, its profile member number and its poll flag. Callers fill the public controls,
 * show the dialog and read the controls back after OK. The number present at Load is kept as the
 * baseline, so OK can ask the user to confirm a change to it. The window position is restored in
 * the constructor and saved on closing under the assembly name and "nvDefFormWnd".
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ElveRo.PG5.LanguageManagement;
using ElveRo.PG5.HelpManagement;
using System.ComponentModel;

namespace ElveRo.PG5.LonIP_Configurator
{
	public class nvDefForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Its language is set in SetLanguage and set again on each help request.
        /// </summary>
        HelpManager helpMan = new HelpManager();

 		private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Button OK_button;
		public System.Windows.Forms.TextBox textBoxType;
		public System.Windows.Forms.TextBox textName;
        public System.Windows.Forms.RadioButton nviRB;
        public System.Windows.Forms.RadioButton nvoRB;
        private System.Windows.Forms.Label label1;
        private Label lbl_name;
        private Label lbl_type;
        public TextBox profNr_textBox;
        private Label lbl_prof_NR;
        public System.Windows.Forms.CheckBox checkPollFlag;
        public System.Windows.Forms.Button btCancel;
        public LanguageManager languageManager;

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

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(nvDefForm));
            this.OK_button = new System.Windows.Forms.Button();
            this.textBoxType = new System.Windows.Forms.TextBox();
            this.textName = new System.Windows.Forms.TextBox();
            this.nviRB = new System.Windows.Forms.RadioButton();
            this.nvoRB = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.lbl_name = new System.Windows.Forms.Label();
            this.lbl_type = new System.Windows.Forms.Label();
            this.profNr_textBox = new System.Windows.Forms.TextBox();
            this.lbl_prof_NR = new System.Windows.Forms.Label();
            this.checkPollFlag = new System.Windows.Forms.CheckBox();
            this.btCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // OK_button
            // 
            this.OK_button.Location = new System.Drawing.Point(102, 115);
            this.OK_button.Name = "OK_button";
            this.OK_button.Size = new System.Drawing.Size(75, 23);
            this.OK_button.TabIndex = 0;
            this.OK_button.Text = "OK";
            this.OK_button.UseVisualStyleBackColor = true;
            this.OK_button.Click += new System.EventHandler(this.OK_button_Click);
            // 
            // textBoxType
            // 
            this.textBoxType.Location = new System.Drawing.Point(164, 29);
            this.textBoxType.Name = "textBoxType";
            this.textBoxType.ReadOnly = true;
            this.textBoxType.Size = new System.Drawing.Size(100, 20);
            this.textBoxType.TabIndex = 1;
            // 
            // textName
            // 
            this.textName.Location = new System.Drawing.Point(23, 29);
            this.textName.MaxLength = 24;
            this.textName.Name = "textName";
            this.textName.Size = new System.Drawing.Size(135, 20);
            this.textName.TabIndex = 2;
            // 
            // nviRB
            // 
            this.nviRB.AutoSize = true;
            this.nviRB.Location = new System.Drawing.Point(23, 55);
            this.nviRB.Name = "nviRB";
            this.nviRB.Size = new System.Drawing.Size(39, 17);
            this.nviRB.TabIndex = 3;
            this.nviRB.TabStop = true;
            this.nviRB.Text = "nvi";
            this.nviRB.UseVisualStyleBackColor = true;
            this.nviRB.CheckedChanged += new System.EventHandler(this.nviRB_CheckedChanged);
            // 
            // nvoRB
            // 
            this.nvoRB.AutoSize = true;
            this.nvoRB.Location = new System.Drawing.Point(80, 55);
            this.nvoRB.Name = "nvoRB";
            this.nvoRB.Size = new System.Drawing.Size(43, 17);
            this.nvoRB.TabIndex = 4;
            this.nvoRB.TabStop = true;
            this.nvoRB.Text = "nvo";
            this.nvoRB.UseVisualStyleBackColor = true;
            this.nvoRB.CheckedChanged += new System.EventHandler(this.nvoRB_CheckedChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(23, 17);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(0, 13);
            this.label1.TabIndex = 5;
            // 
            // lbl_name
            // 
            this.lbl_name.AutoSize = true;
            this.lbl_name.Location = new System.Drawing.Point(20, 9);
            this.lbl_name.Name = "lbl_name";
            this.lbl_name.Size = new System.Drawing.Size(48, 13);
            this.lbl_name.TabIndex = 6;
            this.lbl_name.Text = "nv name";
            // 
            // lbl_type
            // 
            this.lbl_type.AutoSize = true;
            this.lbl_type.Location = new System.Drawing.Point(161, 9);
            this.lbl_type.Name = "lbl_type";
            this.lbl_type.Size = new System.Drawing.Size(42, 13);
            this.lbl_type.TabIndex = 7;
            this.lbl_type.Tag = "";
            this.lbl_type.Text = "nv type";
            // 
            // profNr_textBox
            // 
            this.profNr_textBox.Location = new System.Drawing.Point(143, 78);
            this.profNr_textBox.MaxLength = 3;
            this.profNr_textBox.Name = "profNr_textBox";
            this.profNr_textBox.Size = new System.Drawing.Size(34, 20);
            this.profNr_textBox.TabIndex = 8;
            // 
            // lbl_prof_NR
            // 
            this.lbl_prof_NR.AutoSize = true;
            this.lbl_prof_NR.Location = new System.Drawing.Point(23, 81);
            this.lbl_prof_NR.Name = "lbl_prof_NR";
            this.lbl_prof_NR.Size = new System.Drawing.Size(114, 13);
            this.lbl_prof_NR.TabIndex = 9;
            this.lbl_prof_NR.Text = "Profile member number";
            // 
            // checkPollFlag
            // 
            this.checkPollFlag.AutoSize = true;
            this.checkPollFlag.Location = new System.Drawing.Point(164, 56);
            this.checkPollFlag.Name = "checkPollFlag";
            this.checkPollFlag.Size = new System.Drawing.Size(79, 17);
            this.checkPollFlag.TabIndex = 10;
            this.checkPollFlag.Text = "set poll flag";
            this.checkPollFlag.UseVisualStyleBackColor = true;
            // 
            // btCancel
            // 
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Location = new System.Drawing.Point(191, 115);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(73, 23);
            this.btCancel.TabIndex = 11;
            this.btCancel.Text = "Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // nvDefForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(276, 145);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.checkPollFlag);
            this.Controls.Add(this.lbl_prof_NR);
            this.Controls.Add(this.profNr_textBox);
            this.Controls.Add(this.lbl_type);
            this.Controls.Add(this.lbl_name);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.nvoRB);
            this.Controls.Add(this.nviRB);
            this.Controls.Add(this.textName);
            this.Controls.Add(this.textBoxType);
            this.Controls.Add(this.OK_button);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "nvDefForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "nvDefForm";
            this.Load += new System.EventHandler(this.nvDefForm_Load);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.nvDefForm_HelpRequested);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Creates the LanguageManager the first time only and applies the current language to the
        /// form's controls and to help.
        /// </summary>
        public void SetLanguage()
        {
            if (this.languageManager == null)
            {
                this.languageManager = new LanguageManager(this);
            }
            this.languageManager.SetControlLanguage( this);
            helpMan.Language = languageManager.CurrentLanguage;
        }

        private static string sWindowName = "nvDefFormWnd";
        /// <summary>
        /// Profile number as it was when the form loaded; OK_button_Click compares the edited text
        /// against it.
        /// </summary>
        private string sProfNr = string.Empty;
        /// <summary>
        /// Marks the profile number box when OK finds the number invalid.
        /// </summary>
        private ErrorProvider ep = new ErrorProvider();

		public nvDefForm()
		{
			InitializeComponent();
            LanverexLib.RestoreWindowPlacement(this, System.Reflection.Assembly.GetExecutingAssembly().GetName().ToString(), sWindowName, true);
            // Only the width is checked: when the restored width is not 282, the size is reset to
            // 282 by 173 so a saved size cannot stretch the fixed layout.
            if (Width != 282)
            {
                Size = new Size(282, 173);
            }
            SetLanguage();
            this.FormClosing += new FormClosingEventHandler(this.OnFormClosing);
        }

        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            LanverexLib.SaveWindowPlacement(this, System.Reflection.Assembly.GetExecutingAssembly().GetName().ToString(), sWindowName);
        }

        private void nvDefForm_Load(object sender, EventArgs e)
        {            
            this.ShowInTaskbar = false;
           
            // Captured at Load, after the caller has filled the controls, so the value passed in
            // becomes the baseline.
            sProfNr = this.profNr_textBox.Text;
        }       
      
        /// <summary>
        /// Passing false also clears ReadOnly on the type box, which the designer sets to true.
        /// </summary>
        public void SetReadOnly(bool bSet)
        {
            this.profNr_textBox.ReadOnly = bSet;
            this.textName.ReadOnly = bSet;
            this.textBoxType.ReadOnly = bSet;
            this.checkPollFlag.Enabled = !bSet;
            this.nviRB.Enabled = !bSet;
            this.nvoRB.Enabled = !bSet;
        }

        /// <summary>
        /// OK_button has no DialogResult of its own, so the dialog closes only where DialogResult
        /// is set; an invalid name or number, or Cancel on the confirmation, keeps it open. The
        /// name prefix check is case-sensitive, and the number must parse as Int16 and be above
        /// zero, so "0" and "abc" are rejected.
        /// </summary>
        private void OK_button_Click(object sender, System.EventArgs e)
        {
            this.textName.Refresh();
            this.profNr_textBox.Refresh();
            this.checkPollFlag.Refresh();

            if( !this.textName.Text.StartsWith("nvi") && !this.textName.Text.StartsWith("nvo"))
            {
                MessageBox.Show(this.textName.Text + "needs to start with nvi or nvo", "NV name not valid");
                return;
            }

            //Check that the Profile number is valid
            short tempNum;
            if ((System.Int16.TryParse(this.profNr_textBox.Text, out tempNum))&&(tempNum > 0))
            {
                //Check if the profile number has been edited by the user
                if (String.Compare(sProfNr, this.profNr_textBox.Text.Trim(), StringComparison.OrdinalIgnoreCase) != 0)
                {
                    DialogResult dResult = MessageBox.Show(languageManager.GetMessage("@NVNUMBERCHANGED"), "NV number changed", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
                    if (dResult == DialogResult.Yes)
                    {
                        this.DialogResult = DialogResult.OK;
                    }
                    else if (dResult == DialogResult.No)
                    {
                        // No puts the original number back and still accepts the dialog.
                        profNr_textBox.Text = sProfNr;
                        this.DialogResult = DialogResult.OK;
                    }
                }
                else 
                {
                    this.DialogResult = DialogResult.OK;
                }
            }
            else
            {
                MessageBox.Show(languageManager.GetMessage("@INVALIDNUMBER"), "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                this.ep.SetError(this.profNr_textBox, languageManager.GetMessage("@INVALIDNUMBER"));
            }
        }


		/// <summary>
		/// Replace changes every "nvo" in the name, not only the prefix, and acts only when the
		/// name starts with "nv".
		/// </summary>
		private void nviRB_CheckedChanged(object sender, System.EventArgs e)
		{
			if (nviRB.Checked)
            {
                this.textName.Refresh();
                if (this.textName.Text.StartsWith("nv"))
                {
                    this.textName.Text = this.textName.Text.Replace("nvo", "nvi");
                    this.textName.Update();
                }
            }
		}

		/// <summary>
		/// Mirror of the nvi handler: every "nvi" in the name becomes "nvo".
		/// </summary>
		private void nvoRB_CheckedChanged(object sender, System.EventArgs e)
		{
			if (nvoRB.Checked)
            {
                this.textName.Refresh();
                if (this.textName.Text.StartsWith("nv"))
                {
                    this.textName.Text = this.textName.Text.Replace("nvi", "nvo");
                    this.textName.Update();
                }
            }
		}

		private void btCancel_Click(object sender, System.EventArgs e)
		{
            this.DialogResult = DialogResult.Cancel;
		}

        /// <summary>
        /// The help file path is read from settings each time, and the topic "nvDefForm" is shown
        /// in the current language.
        /// </summary>
        private void nvDefForm_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            helpMan.HelpFiles = Properties.Settings.Default.HelpFile;
            helpMan.Language = languageManager.CurrentLanguage;
            helpMan.ShowTopic(this, "nvDefForm");
        }

	}
}
