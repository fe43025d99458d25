/*
 * Print setup dialog, built on the base page setup dialog, where the user picks which report
 * sections to print, which station's symbols to include and the print font. SpecificPrintSettings
 * must be assigned before the form loads. OnLoad copies it into the controls and the OK handler
 * writes the controls back into it. The font is written to it as soon as the font dialog is
 * confirmed.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using ElveRo.PG5.Printing;

namespace ElveRo.PG5.SRIO.Printing
{
	public class PrintSetupForm : ElveRo.PG5.Printing.CustomPageSetupDialog
	{
		#region Windows Designer Generated Fields
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.CheckBox checkBoxNetworkSummary;
		private System.Windows.Forms.CheckBox checkBoxDataTransferRatesOverview;
		private System.Windows.Forms.CheckBox checkBoxMasterSymbols;
		private System.Windows.Forms.CheckBox checkBoxMasterDiagnosticFlags;
		private System.Windows.Forms.ComboBox comboBoxRIOList;
		private System.Windows.Forms.CheckBox checkBoxRIOSymbols;
		private System.Windows.Forms.Button buttonFont;
		private System.Windows.Forms.Label labelFont;
		private System.Windows.Forms.GroupBox groupBox4;
		#endregion
		
		/// <summary>
		/// Settings object that is read on load and edited in place on OK and on font selection. It
		/// must not be null when the form loads.
		/// </summary>
		public SpecificPrintSettings SpecificPrintSettings;
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		
		#region Windows Forms Designer generated code
		
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			this.checkBoxNetworkSummary = new System.Windows.Forms.CheckBox();
			this.checkBoxRIOSymbols = new System.Windows.Forms.CheckBox();
			this.comboBoxRIOList = new System.Windows.Forms.ComboBox();
			this.checkBoxMasterDiagnosticFlags = new System.Windows.Forms.CheckBox();
			this.checkBoxMasterSymbols = new System.Windows.Forms.CheckBox();
			this.checkBoxDataTransferRatesOverview = new System.Windows.Forms.CheckBox();
			this.buttonFont = new System.Windows.Forms.Button();
			this.labelFont = new System.Windows.Forms.Label();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.panel1.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.checkBoxDataTransferRatesOverview);
			this.panel1.Controls.Add(this.checkBoxMasterSymbols);
			this.panel1.Controls.Add(this.checkBoxMasterDiagnosticFlags);
			this.panel1.Controls.Add(this.comboBoxRIOList);
			this.panel1.Controls.Add(this.checkBoxRIOSymbols);
			this.panel1.Controls.Add(this.checkBoxNetworkSummary);
			this.panel1.Controls.Add(this.groupBox4);
			// 
			// checkBoxNetworkSummary
			// 
			this.checkBoxNetworkSummary.AutoSize = true;
			this.checkBoxNetworkSummary.Location = new System.Drawing.Point(20, 11);
			this.checkBoxNetworkSummary.Name = "checkBoxNetworkSummary";
			this.checkBoxNetworkSummary.Size = new System.Drawing.Size(112, 17);
			this.checkBoxNetworkSummary.TabIndex = 0;
			this.checkBoxNetworkSummary.Text = "&Network Summary";
			this.checkBoxNetworkSummary.UseVisualStyleBackColor = true;
			// 
			// checkBoxRIOSymbols
			// 
			this.checkBoxRIOSymbols.AutoSize = true;
			this.checkBoxRIOSymbols.Location = new System.Drawing.Point(20, 112);
			this.checkBoxRIOSymbols.Name = "checkBoxRIOSymbols";
			this.checkBoxRIOSymbols.Size = new System.Drawing.Size(108, 17);
			this.checkBoxRIOSymbols.TabIndex = 4;
			this.checkBoxRIOSymbols.Text = "&RIO Symbols For:";
			this.checkBoxRIOSymbols.UseVisualStyleBackColor = true;
			this.checkBoxRIOSymbols.CheckedChanged += new System.EventHandler(this.OnRIODetailsCheckedChanged);
			// 
			// comboBoxRIOList
			// 
			this.comboBoxRIOList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxRIOList.FormattingEnabled = true;
			this.comboBoxRIOList.Location = new System.Drawing.Point(129, 109);
			this.comboBoxRIOList.Name = "comboBoxRIOList";
			this.comboBoxRIOList.Size = new System.Drawing.Size(174, 21);
			this.comboBoxRIOList.TabIndex = 5;
			// 
			// checkBoxMasterDiagnosticFlags
			// 
			this.checkBoxMasterDiagnosticFlags.AutoSize = true;
			this.checkBoxMasterDiagnosticFlags.Location = new System.Drawing.Point(20, 57);
			this.checkBoxMasterDiagnosticFlags.Name = "checkBoxMasterDiagnosticFlags";
			this.checkBoxMasterDiagnosticFlags.Size = new System.Drawing.Size(149, 17);
			this.checkBoxMasterDiagnosticFlags.TabIndex = 2;
			this.checkBoxMasterDiagnosticFlags.Text = "&Manager Diagnostic Flags";
			this.checkBoxMasterDiagnosticFlags.UseVisualStyleBackColor = true;
			// 
			// checkBoxMasterSymbols
			// 
			this.checkBoxMasterSymbols.AutoSize = true;
			this.checkBoxMasterSymbols.Location = new System.Drawing.Point(20, 80);
			this.checkBoxMasterSymbols.Name = "checkBoxMasterSymbols";
			this.checkBoxMasterSymbols.Size = new System.Drawing.Size(110, 17);
			this.checkBoxMasterSymbols.TabIndex = 3;
			this.checkBoxMasterSymbols.Text = "Manager &Symbols";
			this.checkBoxMasterSymbols.UseVisualStyleBackColor = true;
			// 
			// checkBoxDataTransferRatesOverview
			// 
			this.checkBoxDataTransferRatesOverview.AutoSize = true;
			this.checkBoxDataTransferRatesOverview.Location = new System.Drawing.Point(20, 34);
			this.checkBoxDataTransferRatesOverview.Name = "checkBoxDataTransferRatesOverview";
			this.checkBoxDataTransferRatesOverview.Size = new System.Drawing.Size(144, 17);
			this.checkBoxDataTransferRatesOverview.TabIndex = 1;
			this.checkBoxDataTransferRatesOverview.Text = "&Transfer Rates Overview";
			this.checkBoxDataTransferRatesOverview.UseVisualStyleBackColor = true;
			// 
			// buttonFont
			// 
			this.buttonFont.Location = new System.Drawing.Point(96, 39);
			this.buttonFont.Name = "buttonFont";
			this.buttonFont.Size = new System.Drawing.Size(99, 23);
			this.buttonFont.TabIndex = 1;
			this.buttonFont.Text = "Select &Font...";
			this.buttonFont.UseVisualStyleBackColor = true;
			this.buttonFont.Click += new System.EventHandler(this.OnSelectFontButton);
			// 
			// labelFont
			// 
			this.labelFont.AutoEllipsis = true;
			this.labelFont.Location = new System.Drawing.Point(12, 16);
			this.labelFont.Name = "labelFont";
			this.labelFont.Size = new System.Drawing.Size(268, 18);
			this.labelFont.TabIndex = 0;
			this.labelFont.Text = "Arial, 10pt, Normal";
			this.labelFont.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.labelFont);
			this.groupBox4.Controls.Add(this.buttonFont);
			this.groupBox4.Location = new System.Drawing.Point(12, 143);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(291, 73);
			this.groupBox4.TabIndex = 6;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "Font";
			// 
			// PrintSetupForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(377, 431);
			this.Name = "PrintSetupForm";
			this.ShowIcon = false;
			this.Text = "Print Setup";
			this.Load += new System.EventHandler(this.OnLoad);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.groupBox4.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
		
		public PrintSetupForm() : base()
		{
			InitializeComponent();

			SetLanguage();
		}
		
		private void OnLoad(object sender, EventArgs e)
		{
			// Network settings
			this.checkBoxNetworkSummary.Checked			= SpecificPrintSettings.NetworkSummary;

			// Manager settings
			this.checkBoxMasterDiagnosticFlags.Checked	= SpecificPrintSettings.MasterDiagnosticFlags;
			this.checkBoxMasterSymbols.Checked			= SpecificPrintSettings.MasterSymbols;

			// Transfer rate settings
			this.checkBoxDataTransferRatesOverview.Checked		= SpecificPrintSettings.DataTransferSummary;

			// RIO settings
			this.checkBoxRIOSymbols.Checked				= SpecificPrintSettings.RIOSymbols;

			// The station list can only be used while RIO symbols are selected, and
			// OnRIODetailsCheckedChanged keeps this in step afterwards.
			this.comboBoxRIOList.Enabled				= SpecificPrintSettings.RIOSymbols;

			// Index 0 stands for all stations, and the OK handler maps it back to an empty name.
			this.comboBoxRIOList.Items.Add("All RIOS");
			foreach( Network.Station station in Program.Network.Stations ) {
				int n = this.comboBoxRIOList.Items.Add( station.StationName );
				// Names are matched ignoring case, and if several stations share the saved name,
				// the last one is selected. A null or unmatched name leaves no selection, so the
				// check below falls back to all stations.
				if( SpecificPrintSettings.sRIOName != null && String.Compare( station.StationName, SpecificPrintSettings.sRIOName, true ) == 0 ) {
					this.comboBoxRIOList.SelectedIndex = n;
				}
			}
			if( this.comboBoxRIOList.SelectedIndex < 0 ) {
				this.comboBoxRIOList.SelectedIndex = 0;
			}

			this.labelFont.Text							= FontToString( SpecificPrintSettings.Font );
		}

		private void OnRIODetailsCheckedChanged(object sender, System.EventArgs e)
		{
			this.comboBoxRIOList.Enabled = this.checkBoxRIOSymbols.Checked;
		}
		
		string FontToString( Font font )
		{
			// For example, a 10 point bold Arial font gives "Arial, 10pt, Bold". The size text
			// follows the current culture's number format.
			return String.Format( "{0}, {1}pt, {2}", font.Name, font.SizeInPoints.ToString(), font.Style.ToString() );
		}

		protected override void ShowHelpOnContents()
		{
			helpManager.ShowTopic( Name );
		}

		void FontDialogHelpRequest(object sender, System.EventArgs e)
		{
			helpManager.ShowTopic( Name + "Font" );
		}

		void OnSelectFontButton(object sender, System.EventArgs e)
		{
			FontDialog dlg = new FontDialog();
			// The dialog starts from the current print font. On OK the new font is stored in the
			// settings right away, without waiting for the form's own OK button.
			dlg.Font = SpecificPrintSettings.Font;
			dlg.FontMustExist = true;
			dlg.ShowEffects = false;
			dlg.ShowHelp = true;
			dlg.HelpRequest += new System.EventHandler( FontDialogHelpRequest );

			if( dlg.ShowDialog( this ) == DialogResult.OK ) {
				SpecificPrintSettings.Font = dlg.Font;

				this.labelFont.Text = FontToString( dlg.Font );
			}
		}

		protected override void btn_Ok_Click(object sender, System.EventArgs e)
		{
			// check that something has been selected to print
			bool anythingSelected =
				this.checkBoxNetworkSummary.Checked |
				this.checkBoxMasterDiagnosticFlags.Checked |
				this.checkBoxMasterSymbols.Checked |
				this.checkBoxDataTransferRatesOverview.Checked |
				this.checkBoxRIOSymbols.Checked;
			// An empty selection is rejected before any setting changes: the first tab is shown
			// and the handler returns without calling the base handler.
			if( !anythingSelected ) {
				MessageBox.Show( "Nothing has been selected to print.", Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
				tabPageSetup.SelectedIndex = 0;
				return;
			}

			// Network settings
			SpecificPrintSettings.NetworkSummary			= this.checkBoxNetworkSummary.Checked;

			// Manager settings
			SpecificPrintSettings.MasterDiagnosticFlags		= this.checkBoxMasterDiagnosticFlags.Checked;
			SpecificPrintSettings.MasterSymbols				= this.checkBoxMasterSymbols.Checked;

			// Transfer rate settings
			SpecificPrintSettings.DataTransferSummary			= this.checkBoxDataTransferRatesOverview.Checked;

			// RIO settings
			SpecificPrintSettings.RIOSymbols				= this.checkBoxRIOSymbols.Checked;

			int n = this.comboBoxRIOList.SelectedIndex;
			// Index 0, the all-stations entry, is stored as an empty name, and any other index
			// stores the station name shown.
			SpecificPrintSettings.sRIOName = ( n == 0 ) ? String.Empty : (string)comboBoxRIOList.SelectedItem;

			// The base handler runs last, after every setting has been written back.
			base.btn_Ok_Click (sender, e);
		}
	}
}
