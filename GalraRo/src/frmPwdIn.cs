/*
 * Shows a modal password prompt with an optional, hidden identification field. Enter and Escape
 * trigger OK and Cancel through AcceptButton and CancelButton, and OK sets the result in its click
 * handler. The caller reads the public text boxes after the dialog closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using GalraRo.Strings;

namespace GalraRo
{
	/// <summary>
	/// Summary description for frmPwdIn.
	/// </summary>
	public class frmPwdIn : CallHelpForm
	{

        private Button bu_Cancel;
        private Button bu_OK;
        private Panel pa_Seperator_001;
        private Label la_Static_001;
        /// <summary>
        /// Public so that the caller reads the typed values after ShowDialog returns.
        /// </summary>
        public TextBox tb_Pwd;
        /// <summary>
        /// Hidden by default together with its label; a caller has to make both visible itself.
        /// </summary>
        public TextBox tb_Ident;
        private Label la_Static_002;

        private System.ComponentModel.Container components = null;

		public frmPwdIn()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
			// This runs after InitializeComponent because it works on this.Controls, which stays
			// empty until InitializeComponent adds the buttons, labels and text boxes.
			SystemTools.ToFlatStyle(this.Controls);

		}

		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.bu_Cancel              = new System.Windows.Forms.Button();
			this.bu_OK                  = new System.Windows.Forms.Button();
			this.pa_Seperator_001       = new System.Windows.Forms.Panel();
            this.la_Static_001 = new System.Windows.Forms.Label();
            this.tb_Pwd = new System.Windows.Forms.TextBox();
            this.tb_Ident = new System.Windows.Forms.TextBox();
            this.la_Static_002 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // bu_Cancel
            // 
            this.bu_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bu_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bu_Cancel.Location = new System.Drawing.Point(200, 66);
            this.bu_Cancel.Name = "bu_Cancel";
            this.bu_Cancel.Size = new System.Drawing.Size(75, 23);
            this.bu_Cancel.TabIndex = 20;
            this.bu_Cancel.Text = "Cancel";
            // 
            // bu_OK
            // 
            this.bu_OK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bu_OK.Location = new System.Drawing.Point(120, 66);
            this.bu_OK.Name = "bu_OK";
            this.bu_OK.Size = new System.Drawing.Size(75, 23);
            this.bu_OK.TabIndex = 19;
            this.bu_OK.Text = "OK";
            this.bu_OK.Click += new System.EventHandler(this.bu_OK_Click);
            // 
            // pa_Seperator_001
            // 
            this.pa_Seperator_001.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pa_Seperator_001.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pa_Seperator_001.Location = new System.Drawing.Point(8, 50);
            this.pa_Seperator_001.Name = "pa_Seperator_001";
            this.pa_Seperator_001.Size = new System.Drawing.Size(264, 4);
            this.pa_Seperator_001.TabIndex = 18;
            // 
            // la_Static_001
            // 
            this.la_Static_001.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.la_Static_001.Location = new System.Drawing.Point(8, 8);
            this.la_Static_001.Name = "la_Static_001";
            this.la_Static_001.Size = new System.Drawing.Size(80, 23);
            this.la_Static_001.TabIndex = 21;
            this.la_Static_001.Text = "Password:";
            this.la_Static_001.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tb_Pwd
            // 
            this.tb_Pwd.Location = new System.Drawing.Point(96, 8);
            this.tb_Pwd.Name = "tb_Pwd";
            this.tb_Pwd.Size = new System.Drawing.Size(176, 20);
            this.tb_Pwd.TabIndex = 22;
            this.tb_Pwd.UseSystemPasswordChar = true;
            // 
            // tb_Ident
            // 
            this.tb_Ident.Location = new System.Drawing.Point(96, 40);
            this.tb_Ident.Name = "tb_Ident";
            this.tb_Ident.Size = new System.Drawing.Size(176, 20);
            this.tb_Ident.TabIndex = 24;
            this.tb_Ident.Visible = false;
            // 
            // la_Static_002
            // 
            this.la_Static_002.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.la_Static_002.Location = new System.Drawing.Point(8, 40);
            this.la_Static_002.Name = "la_Static_002";
            this.la_Static_002.Size = new System.Drawing.Size(80, 23);
            this.la_Static_002.TabIndex = 23;
            this.la_Static_002.Text = "Identification:";
            this.la_Static_002.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.la_Static_002.Visible = false;
            // 
            // frmPwdIn
            // 
            this.AcceptButton = this.bu_OK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bu_Cancel;
            this.ClientSize = new System.Drawing.Size(280, 99);
            this.Controls.Add(this.tb_Ident);
            this.Controls.Add(this.la_Static_002);
            this.Controls.Add(this.tb_Pwd);
            this.Controls.Add(this.la_Static_001);
            this.Controls.Add(this.bu_Cancel);
            this.Controls.Add(this.bu_OK);
            this.Controls.Add(this.pa_Seperator_001);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmPwdIn";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Password";
            this.Load += new System.EventHandler(this.frmPwdIn_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

        private void bu_OK_Click(object sender, EventArgs e)
		{
			// Setting DialogResult closes the modal dialog; Cancel gets its result from the button
			// property instead.
			DialogResult = DialogResult.OK;
		}

		private void frmPwdIn_Load(object sender, System.EventArgs e)
		{
		
		}
        
    }
}
