/*
 * A dialog that edits an options object through a property grid. The caller must call SetOptions
 * before any button is used. OK closes the dialog only when the options pass Validate; otherwise
 * the validation message is shown as an error icon on the grid. The window position is restored
 * when the form loads and saved when it closes, both under the same keys.
 */
using ElveRo.PG5.HelpManagement;
using ElveRo.PG5.LanguageManagement;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ElveRo.PG5.SymbolManager
{
    public class OptionForm : Form
    {
        /// <summary>
        /// Set by SetOptions. The OK and Set Defaults handlers dereference it, so it must be
        /// assigned before the dialog is shown.
        /// </summary>
        private SEOptions m_options;
        private HelpManager helpMan = new HelpManager();
        private ErrorProvider m_ep = new ErrorProvider();
        public LanguageManager languageManager;

        public OptionForm()
        {
            InitializeComponent();
            this.Load += new EventHandler(OptionForm_Load);
            this.FormClosing += new FormClosingEventHandler(OptionForm_FormClosing);
        }
        /// <summary>
        /// The language manager is created on the first call only and reused on later calls.
        /// </summary>
        public void SetLanguage()
        {
            if (this.languageManager == null)
                this.languageManager = new LanguageManager(this);

            languageManager.SetControlLanguage(this);
        }

        public void SetOptions(SEOptions p_options)
        {
            this.propGrid.Text = "Prop";
            m_options = p_options;
            // The grid edits whatever object Properties returns. It does not edit m_options
            // itself.
            propGrid.SelectedObject = m_options.Properties;
        }

        private void OptionForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // These are the same keys that OptionForm_Load reads, so the placement saved here is
            // restored the next time the form opens.
            LanverexLib.SaveWindowPlacement(this, "SymbolEditor", "SEOptions");
        }

        private void OptionForm_Load(object sender, EventArgs e)
        {
            LanverexLib.RestoreWindowPlacement(this, "SymbolEditor", "SEOptions", true);
        }

        private void btOK_Click(object sender, EventArgs e)
        {

            string s;
            // When validation fails, DialogResult is left unset, so the dialog stays open and
            // shows the returned message next to the grid.
            if (m_options.Validate(out s))
            {
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                m_ep.SetError(propGrid, s);
            }
        }

        private void btCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void btDefault_Click(object sender, EventArgs e)
        {
            m_options.SetDefaults();
            // SelectedObject is assigned again so the grid redisplays the values after
            // SetDefaults.
            propGrid.SelectedObject = m_options.Properties;
        }

        private void btHelp_Click(object sender, EventArgs e)
        {
            helpMan.HelpFiles = global::ElveRo.PG5.SymbolManager.Properties.Settings.Default.HelpFile;
            helpMan.ShowTopic(this, "SEOptions");
        }

        private IContainer components = null;
        private Button btHelp;
        private Button btCancel;
        private Button btOK;
        private PropertyGrid propGrid;
        private Button btDefault;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btHelp = new Button();
            this.btCancel = new Button();
            this.btOK = new Button();
            this.propGrid = new PropertyGrid();
            this.btDefault = new Button();
            this.SuspendLayout();
            // btHelp
            this.btHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btHelp.Location = new Point(15, 232);
            this.btHelp.Name = "btHelp";
            this.btHelp.Size = new Size(75, 23);
            this.btHelp.TabIndex = 7;
            this.btHelp.Text = "&Help";
            this.btHelp.UseVisualStyleBackColor = true;
            this.btHelp.Click += new EventHandler(this.btHelp_Click);
            // btCancel
            this.btCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btCancel.DialogResult = DialogResult.Cancel;
            this.btCancel.Location = new Point(295, 232);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new Size(75, 23);
            this.btCancel.TabIndex = 5;
            this.btCancel.Tag = "";
            this.btCancel.Text = "Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new EventHandler(this.btCancel_Click);
            // btOK
            this.btOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btOK.Location = new Point(214, 232);
            this.btOK.Name = "btOK";
            this.btOK.Size = new Size(75, 23);
            this.btOK.TabIndex = 4;
            this.btOK.Tag = "";
            this.btOK.Text = "OK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new EventHandler(this.btOK_Click);
            // propGrid
            this.propGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.propGrid.Location = new Point(15, 14);
            this.propGrid.Name = "propGrid";
            this.propGrid.PropertySort = PropertySort.Categorized;
            this.propGrid.Size = new Size(355, 209);
            this.propGrid.TabIndex = 6;
            this.propGrid.ToolbarVisible = false;
            // btDefault
            this.btDefault.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btDefault.Location = new Point(96, 232);
            this.btDefault.Name = "btDefault";
            this.btDefault.Size = new Size(75, 23);
            this.btDefault.TabIndex = 8;
            this.btDefault.Tag = "";
            this.btDefault.Text = "Set &Defaults";
            this.btDefault.UseVisualStyleBackColor = true;
            this.btDefault.Click += new EventHandler(this.btDefault_Click);
            // OptionForm
            this.AcceptButton = this.btOK;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btCancel;
            this.ClientSize = new Size(384, 270);
            this.Controls.Add(this.btDefault);
            this.Controls.Add(this.btHelp);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.propGrid);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(400, 306);
            this.Name = "OptionForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Symbol Editor Options";
            this.ResumeLayout(false);
        }
   }
}
