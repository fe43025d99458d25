/*
 * Shows a fixed dialog that edits a two-flag limit-enable property held as text in sProperty. On
 * load it parses that text into the low and high check boxes. On OK it rewrites sProperty from the
 * boxes as "(x,y)" with 1 or 0 and closes with OK. Cancel closes the dialog without rebuilding the
 * text.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace DrataVan
{
	/// <summary>
	/// Zusammenfassung für frmBACnetLimitEnable.
	/// </summary>
	public class frmBACnetLimitEnable : DatatypeBaseForm
	{
		private System.Windows.Forms.Panel pa_Seperator_001;
		private System.Windows.Forms.Button bu_Cancel;
		private System.Windows.Forms.Button bu_OK;
		private System.Windows.Forms.CheckBox cbLow;
		private System.Windows.Forms.CheckBox cbHigh;
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public frmBACnetLimitEnable()
		{
			//
			// Erforderlich für die Windows Form-Designerunterstützung
			//
			InitializeComponent();
			ToFlatStyle(this.Controls);
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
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

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.pa_Seperator_001 = new System.Windows.Forms.Panel();
			this.bu_Cancel = new System.Windows.Forms.Button();
			this.bu_OK = new System.Windows.Forms.Button();
			this.cbLow = new System.Windows.Forms.CheckBox();
			this.cbHigh = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// pa_Seperator_001
			// 
			this.pa_Seperator_001.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pa_Seperator_001.Location = new System.Drawing.Point(8, 64);
			this.pa_Seperator_001.Name = "pa_Seperator_001";
			this.pa_Seperator_001.Size = new System.Drawing.Size(160, 4);
			this.pa_Seperator_001.TabIndex = 19;
			// 
			// bu_Cancel
			// 
			this.bu_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bu_Cancel.Location = new System.Drawing.Point(88, 80);
			this.bu_Cancel.Name = "bu_Cancel";
			this.bu_Cancel.TabIndex = 23;
			this.bu_Cancel.Text = "Cancel";
			// 
			// bu_OK
			// 
			this.bu_OK.Location = new System.Drawing.Point(8, 80);
			this.bu_OK.Name = "bu_OK";
			this.bu_OK.TabIndex = 22;
			this.bu_OK.Text = "OK";
			this.bu_OK.Click += new System.EventHandler(this.bu_OK_Click);
			// 
			// cbLow
			// 
			this.cbLow.Location = new System.Drawing.Point(8, 8);
			this.cbLow.Name = "cbLow";
			this.cbLow.Size = new System.Drawing.Size(160, 24);
			this.cbLow.TabIndex = 24;
			this.cbLow.Text = "enable Low Limit";
			// 
			// cbHigh
			// 
			this.cbHigh.Location = new System.Drawing.Point(8, 34);
			this.cbHigh.Name = "cbHigh";
			this.cbHigh.Size = new System.Drawing.Size(160, 24);
			this.cbHigh.TabIndex = 25;
			this.cbHigh.Text = "enable High Limit";
			// 
			// frmBACnetLimitEnable
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.bu_Cancel;
			this.ClientSize = new System.Drawing.Size(178, 119);
			this.Controls.Add(this.cbHigh);
			this.Controls.Add(this.cbLow);
			this.Controls.Add(this.bu_Cancel);
			this.Controls.Add(this.bu_OK);
			this.Controls.Add(this.pa_Seperator_001);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmBACnetLimitEnable";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "BACnetLimitEnable";
			this.Load += new System.EventHandler(this.frmBACnetLimitEnable_Load);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Returns true with sProperty emptied when the text is null, empty or "---", either before
		/// or after the outer brackets are removed. Otherwise it sets both boxes from the first two
		/// comma sections and returns true, or shows an error and returns false.
		/// </summary>
		protected override bool ScanPropertyString()
		{
			// clear data
			if (sProperty == null || sProperty =="" || sProperty == "---")
			{
				sProperty = "";
				return true;
			}

			// clip outer brackets
			sProperty = DeleteUnusedBrackets(sProperty);

			// clear data after clipping
			if (sProperty == null || sProperty =="" || sProperty == "---")
			{
				sProperty = "";
				return true;
			}

			// seperate sections
			char[] sep = new char[1]{','};
			// The limit of 2 keeps any further commas in the second section, so sections "T" and "
			// 0, x" check low and leave high unchecked instead of failing.
			string[] sections = sProperty.Split(sep, 2);

			// seperation failed ?
			if (sections.Length != 2) 
			{ 
				MessageBox.Show(this, Strings.DtStrings.ERR_PARSE_LIMIT_ENABLE, Strings.DtStrings.WARNING_HEAD, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			// scan...
			try
			{
				// Low Limit Enable
				sections[0] = sections[0].Trim();
				// Only t, T or 1 count as enabled; any other token, including "true", clears the
				// box.
				if (sections[0] == "t" || sections[0] == "T" || sections[0] == "1" ) cbLow.Checked = true;
				else                                                                 cbLow.Checked = false;
				// High Limit Enable
				sections[1] = sections[1].Trim();
				if (sections[1] == "t" || sections[1] == "T" || sections[1] == "1" ) cbHigh.Checked = true;
				else                                                                 cbHigh.Checked = false;
			}
			catch
			{
				MessageBox.Show(this, Strings.DtStrings.ERR_PARSE_LIMIT_ENABLE, Strings.DtStrings.WARNING_HEAD, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		
			return true;
		}

		protected override bool BuildPropertyString()
		{
			// A null sProperty stays null and is reported as failure. Otherwise old text is
			// replaced, so low checked and high unchecked gives "(1,0)".
			if (sProperty==null) return false;

			// (1, 1)
			sProperty = "(";
			if (cbLow.Checked)  sProperty += "1,";
			else				sProperty += "0,";
			if (cbHigh.Checked) sProperty += "1";
			else				sProperty += "0";
			sProperty += ")";

			return true;
		}

		private void bu_OK_Click(object sender, System.EventArgs e)
		{
			// The dialog closes with OK whatever BuildPropertyString returns.
			BuildPropertyString();
			this.DialogResult = DialogResult.OK;
		}

		private void frmBACnetLimitEnable_Load(object sender, System.EventArgs e)
		{
			try
			{
				// Parse errors already show a message, and the form still opens; the empty catch
				// keeps any other exception from stopping the load.
				ScanPropertyString();
			}
			catch {}
		}
	}
}
