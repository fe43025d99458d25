/*
 * Dialog for entering a device's ID, name, client/server mode, preset, character set and standard,
 * checked against a PCD3Config when OK is pressed. The caller passes the config to the constructor
 * and sets the public fields (preset paths, bEditDev, bForceServer, devSelf) before showing the
 * form. On Load the preset list is filled from the preset folders, and the charset and standard
 * lists from the config XML; the selections then come from devSelf or from the server/client
 * choice. Switching mode reloads the presets and resets both lists. OK checks that the ID is
 * unique and that a server has a name, closes the dialog, and may warn about a changed standard.
 */
using GalraRo.Components;
using GalraRo.Strings;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace GalraRo
{
    public class frmNewDevice : CallHelpForm
    {
        private Label la_Static_001;
        public TextBox tb_Name;
        private Label la_Static_002;
        private Button bu_OK;
        private Button bu_Cancel;
        private Panel pa_Seperator_001;
        private Label la_Static_003;
        public ComboBox cb_Mask;
        /// <summary>
        /// Device being edited; null for a new device. Read by the two Set methods to choose
        /// between matching its values and setting defaults.
        /// </summary>
        private PCD3Device _devSelf;
        public ExtendedComponents.ExtNumericUpDown ud_ID;
        public GroupBox gb_CSMode;
        public RadioButton rb_Client;
        public RadioButton rb_Server;
        private Label la_Static_004;
        private Label txtEdit;
        private Label label1;
        public ComboBox cb_CharSet;

        public PCD3Device devSelf
        {
            get { return _devSelf; }
            // If set before Load, both lists are still empty, so no matching entry can be found;
            // Load runs the Set methods again once the lists are filled.
            set
            {
                _devSelf = value;
                SetCbCharSet();
                SetCbStandard();
            }
        }

        /// <summary>
        /// Variable designer required.
        /// </summary>
        private Container components = null;
        /// <summary>
        /// Folders scanned for presets; an empty string means that folder is skipped by LoadCbMask.
        /// </summary>
        public string sServerPresetPath = "";
        public string sProjectPresetPath = "";
        public PCD3Config pcd3Config = null;
        public bool bEditDev = false;
        public bool bForceServer = false;
        /// <summary>
        /// Display value of the standard an existing server device had, stored by SetCbStandard and
        /// read by Check_standard_change; stays null for new devices.
        /// </summary>
        private string last_selected_standard = null;
        public ComboBox cb_Standard;
        private Label label2;

        public frmNewDevice(PCD3Config cfg)
        {
            InitializeComponent();
            //additional form initialization
            SystemTools.ToFlatStyle(this.Controls);
            pcd3Config = cfg;

            // help
            sHelpKey = PcdStrings.HELPKEY_NEW_DEVICE;
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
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


        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.la_Static_001 = new System.Windows.Forms.Label();
            this.tb_Name = new System.Windows.Forms.TextBox();
            this.la_Static_002 = new System.Windows.Forms.Label();
            this.bu_OK = new System.Windows.Forms.Button();
            this.bu_Cancel = new System.Windows.Forms.Button();
            this.pa_Seperator_001 = new System.Windows.Forms.Panel();
            this.cb_Mask = new System.Windows.Forms.ComboBox();
            this.la_Static_003 = new System.Windows.Forms.Label();
            this.ud_ID = new ExtendedComponents.ExtNumericUpDown();
            this.gb_CSMode = new System.Windows.Forms.GroupBox();
            this.rb_Server = new System.Windows.Forms.RadioButton();
            this.rb_Client = new System.Windows.Forms.RadioButton();
            this.la_Static_004 = new System.Windows.Forms.Label();
            this.txtEdit = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.cb_CharSet = new System.Windows.Forms.ComboBox();
            this.cb_Standard = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.ud_ID)).BeginInit();
            this.gb_CSMode.SuspendLayout();
            this.SuspendLayout();
            // 
            // la_Static_001
            // 
            this.la_Static_001.Location = new System.Drawing.Point(8, 64);
            this.la_Static_001.Name = "la_Static_001";
            this.la_Static_001.Size = new System.Drawing.Size(72, 20);
            this.la_Static_001.TabIndex = 7;
            this.la_Static_001.Text = "Device ID:";
            this.la_Static_001.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tb_Name
            // 
            this.tb_Name.Location = new System.Drawing.Point(88, 96);
            this.tb_Name.MaxLength = 255;
            this.tb_Name.Name = "tb_Name";
            this.tb_Name.Size = new System.Drawing.Size(160, 20);
            this.tb_Name.TabIndex = 3;
            // 
            // la_Static_002
            // 
            this.la_Static_002.Location = new System.Drawing.Point(8, 96);
            this.la_Static_002.Name = "la_Static_002";
            this.la_Static_002.Size = new System.Drawing.Size(72, 20);
            this.la_Static_002.TabIndex = 8;
            this.la_Static_002.Text = "Name:";
            this.la_Static_002.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // bu_OK
            // 
            this.bu_OK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.bu_OK.Location = new System.Drawing.Point(96, 264);
            this.bu_OK.Name = "bu_OK";
            this.bu_OK.Size = new System.Drawing.Size(75, 23);
            this.bu_OK.TabIndex = 5;
            this.bu_OK.Text = "OK";
            this.bu_OK.Click += new System.EventHandler(this.bu_OK_Click);
            // 
            // bu_Cancel
            // 
            this.bu_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.bu_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bu_Cancel.Location = new System.Drawing.Point(176, 264);
            this.bu_Cancel.Name = "bu_Cancel";
            this.bu_Cancel.Size = new System.Drawing.Size(75, 23);
            this.bu_Cancel.TabIndex = 0;
            this.bu_Cancel.Text = "Cancel";
            // 
            // pa_Seperator_001
            // 
            this.pa_Seperator_001.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pa_Seperator_001.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pa_Seperator_001.Location = new System.Drawing.Point(8, 248);
            this.pa_Seperator_001.Name = "pa_Seperator_001";
            this.pa_Seperator_001.Size = new System.Drawing.Size(240, 4);
            this.pa_Seperator_001.TabIndex = 10;
            // 
            // cb_Mask
            // 
            this.cb_Mask.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_Mask.Location = new System.Drawing.Point(88, 128);
            this.cb_Mask.Name = "cb_Mask";
            this.cb_Mask.Size = new System.Drawing.Size(160, 21);
            this.cb_Mask.TabIndex = 4;
            // 
            // la_Static_003
            // 
            this.la_Static_003.Location = new System.Drawing.Point(8, 128);
            this.la_Static_003.Name = "la_Static_003";
            this.la_Static_003.Size = new System.Drawing.Size(72, 23);
            this.la_Static_003.TabIndex = 9;
            this.la_Static_003.Text = "Preset:";
            this.la_Static_003.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ud_ID
            // 
            this.ud_ID.Location = new System.Drawing.Point(88, 64);
            this.ud_ID.Maximum = new decimal(new int[] {
            4194302,
            0,
            0,
            0});
            this.ud_ID.Name = "ud_ID";
            this.ud_ID.Size = new System.Drawing.Size(160, 20);
            this.ud_ID.TabIndex = 2;
            // 
            // gb_CSMode
            // 
            this.gb_CSMode.Controls.Add(this.rb_Server);
            this.gb_CSMode.Controls.Add(this.rb_Client);
            this.gb_CSMode.Location = new System.Drawing.Point(88, 8);
            this.gb_CSMode.Name = "gb_CSMode";
            this.gb_CSMode.Size = new System.Drawing.Size(160, 48);
            this.gb_CSMode.TabIndex = 1;
            this.gb_CSMode.TabStop = false;
            // 
            // rb_Server
            // 
            this.rb_Server.Checked = true;
            this.rb_Server.Location = new System.Drawing.Point(8, 16);
            this.rb_Server.Name = "rb_Server";
            this.rb_Server.Size = new System.Drawing.Size(72, 24);
            this.rb_Server.TabIndex = 0;
            this.rb_Server.TabStop = true;
            this.rb_Server.Text = "Server";
            this.rb_Server.CheckedChanged += new System.EventHandler(this.rb_Server_CheckedChanged);
            // 
            // rb_Client
            // 
            this.rb_Client.Location = new System.Drawing.Point(96, 16);
            this.rb_Client.Name = "rb_Client";
            this.rb_Client.Size = new System.Drawing.Size(56, 24);
            this.rb_Client.TabIndex = 1;
            this.rb_Client.Text = "Client";
            // 
            // la_Static_004
            // 
            this.la_Static_004.Location = new System.Drawing.Point(8, 16);
            this.la_Static_004.Name = "la_Static_004";
            this.la_Static_004.Size = new System.Drawing.Size(72, 40);
            this.la_Static_004.TabIndex = 6;
            this.la_Static_004.Text = "Client/ServerMode:";
            this.la_Static_004.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtEdit
            // 
            this.txtEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtEdit.Location = new System.Drawing.Point(8, 264);
            this.txtEdit.Name = "txtEdit";
            this.txtEdit.Size = new System.Drawing.Size(80, 23);
            this.txtEdit.TabIndex = 11;
            this.txtEdit.Text = "Edit Device";
            this.txtEdit.Visible = false;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 168);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(72, 23);
            this.label1.TabIndex = 12;
            this.label1.Text = "Char Set:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cb_CharSet
            // 
            this.cb_CharSet.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_CharSet.Location = new System.Drawing.Point(86, 167);
            this.cb_CharSet.Name = "cb_CharSet";
            this.cb_CharSet.Size = new System.Drawing.Size(160, 21);
            this.cb_CharSet.TabIndex = 13;
            // 
            // cb_Standard
            // 
            this.cb_Standard.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_Standard.Location = new System.Drawing.Point(86, 208);
            this.cb_Standard.Name = "cb_Standard";
            this.cb_Standard.Size = new System.Drawing.Size(160, 21);
            this.cb_Standard.TabIndex = 15;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(8, 209);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(72, 23);
            this.label2.TabIndex = 14;
            this.label2.Text = "Standard";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // frmNewDevice
            // 
            this.AcceptButton = this.bu_OK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bu_Cancel;
            this.ClientSize = new System.Drawing.Size(258, 297);
            this.Controls.Add(this.cb_Standard);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cb_CharSet);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtEdit);
            this.Controls.Add(this.la_Static_004);
            this.Controls.Add(this.gb_CSMode);
            this.Controls.Add(this.ud_ID);
            this.Controls.Add(this.la_Static_003);
            this.Controls.Add(this.cb_Mask);
            this.Controls.Add(this.pa_Seperator_001);
            this.Controls.Add(this.bu_Cancel);
            this.Controls.Add(this.bu_OK);
            this.Controls.Add(this.tb_Name);
            this.Controls.Add(this.la_Static_002);
            this.Controls.Add(this.la_Static_001);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmNewDevice";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "New Device";
            this.Load += new System.EventHandler(this.frmNewDevice_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ud_ID)).EndInit();
            this.gb_CSMode.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private void bu_OK_Click(object sender, EventArgs e)
        {
            string sTitle = PcdStrings.ERROR_HEAD;

            // The duplicate-ID check comes first; if it fails, the dialog stays open and no
            // further checks or warnings run.
            if (pcd3Config.CheckIfDevExist(devSelf, (int)ud_ID.Value))
            {
                MessageBox.Show(this, PcdStrings.ERR_DEV_ID_EXIST, sTitle,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Only servers need a name; a client with an empty name is accepted.
            if (tb_Name.Text == "" && rb_Server.Checked == true)
            {
                MessageBox.Show(this, PcdStrings.ERR_ENTER_DEV_NAME, sTitle,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                DialogResult = DialogResult.OK;
            }

            // Runs whether or not the name check passed, so the warning can appear while the
            // dialog stays open.
            Check_standard_change();
        }

        private void frmNewDevice_Load(object sender, EventArgs e)
        {
            // Forced server mode removes every way to cancel (button, Esc via CancelButton,
            // control box) and blocks choosing client.
            if (bForceServer)
            {
                bu_Cancel.Enabled = false;
                CancelButton = null;

                rb_Client.Enabled = false;

                ControlBox = false;
            }

            // Edit mode takes its title from the hidden txtEdit label, allows changing the ID only
            // outside SimpleMode, and locks the preset choice.
            if (bEditDev)
            {
                Text = txtEdit.Text;
                ud_ID.Enabled = !pcd3Config.SimpleMode;
                cb_Mask.Enabled = false;
            }
            else
            {
                LoadCbMask();
            }

            // Each list must be loaded before it is set, because the Set methods select among the
            // items already present.
            LoadCbCharSet();
            SetCbCharSet();
            LoadCbStandard();
            SetCbStandard();
        }

        private void LoadCbCharSet()
        {
            cb_CharSet.Items.Clear();
            // Each entry read from the config XML is a ChoiceValueType, which holds a display
            // value and a value written to the device.
            foreach (PCD3Config.ChoiceValueType cv in pcd3Config.ReadValueListXML(pcd3Config.sXmlConfigFile, "", "CharacterSet"))
            {
                cb_CharSet.Items.Add(cv);
            }
            // The first entry is a default until SetCbCharSet overrides it.
            if (cb_CharSet.Items.Count>0)cb_CharSet.SelectedIndex = 0;
        }
        private void LoadCbStandard()
        {
            cb_Standard.Items.Clear();
            foreach (PCD3Config.ChoiceValueType cv in pcd3Config.ReadValueListXML(pcd3Config.sXmlConfigFile, "", "Standard"))
            {
                cb_Standard.Items.Add(cv);
            }
            if (cb_Standard.Items.Count > 0) cb_Standard.SelectedIndex = 0;
        }
        /// <summary>
        /// An existing server gets the entry whose sWriteVal equals its Standard; if none match,
        /// the earlier selection stays. Any other case, including an existing client device, falls
        /// to the second branch.
        /// </summary>
        private void SetCbStandard()
        {
            // 1. if we already have a server the combo boxes should be correspondent to the current device
            if (_devSelf != null && _devSelf.IsServer())
            {
                foreach (object item in cb_Standard.Items)
                {
                    PCD3Config.ChoiceValueType cv = item as PCD3Config.ChoiceValueType;
                    if (cv != null)
                    {
                        if (cv.sWriteVal == _devSelf.Standard) // if the current device uses the current standard
                        {
                            cb_Standard.SelectedItem = cv;
                            last_selected_standard = cv.sDispVal;
                            break;
                        }
                    }
                }
            }
            else  //2. if this is a new device set the combobox to a proper state
            {
                // New or client devices can choose a standard only in server mode; otherwise the
                // selection is cleared.
                cb_Standard.Enabled = rb_Server.Checked;
                if (rb_Server.Checked && cb_Standard.Items.Count > 0)
                {
                    cb_Standard.SelectedItem = cb_Standard.Items[0];
                }
                else
                {
                    cb_Standard.SelectedItem = null;
                }
            }
        }
        private void ud_ID_ValueChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Fires on both check and uncheck, so it runs on every mode switch; presets are reloaded
        /// because GetPresetDevice filters by the current mode.
        /// </summary>
        private void rb_Server_CheckedChanged(object sender, EventArgs e)
        {
            if (!bEditDev)
            {
                cb_Mask.Enabled = true;
                LoadCbMask();
            }
            SetCbCharSet();
            SetCbStandard();
        }

        /// <summary>
        /// Mirrors SetCbStandard for the character set, but stores no previous value.
        /// </summary>
        private void SetCbCharSet() 
        {
            // 1. if we already have a server the combo boxes should be correspondent to the current device
            if (_devSelf != null && _devSelf.IsServer())
            {
                foreach (object item in cb_CharSet.Items)
                {
                    PCD3Config.ChoiceValueType cv = item as PCD3Config.ChoiceValueType;
                    if (cv!=null)
                    {
                        if (cv.sWriteVal == _devSelf.CharacterSet) // if the current device supports the current charset
                        {
                            cb_CharSet.SelectedItem = cv;
                            break;
                        }
                    }
                }
            } 
            else  //2. if this is a new device set the combobox to a proper state
            {
                cb_CharSet.Enabled = rb_Server.Checked;
                if (rb_Server.Checked && cb_CharSet.Items.Count>0)
                {
                    cb_CharSet.SelectedItem = cb_CharSet.Items[0];
                }
                else
                {
                    cb_CharSet.SelectedItem = null;
                }
            }
        }

        private void LoadCbMask()
        {
            // Entries carry "[S] " for the server folder or "[P] " for the project folder,
            // followed by the file name. Only .bnv files that GetPresetDevice can load for the
            // current mode are added.
            cb_Mask.Items.Clear();

            string[] aspath = { sServerPresetPath, sProjectPresetPath };
            for (int i = 0; i < 2; i++)
            {
                if (aspath[i] != "")
                {
                    // Any exception while reading a folder or its presets is swallowed, so an
                    // unreadable folder just adds fewer entries.
                    try
                    {
                    DirectoryInfo DI = new DirectoryInfo(aspath[i]);
                    FileInfo[] FIs = DI.GetFiles("*.bnv");
                    foreach (FileInfo FI in FIs)
                    {
                        PCD3Device Dev = null;
                        Dev = pcd3Config.GetPresetDevice(aspath[i], FI.Name, -1, rb_Server.Checked);
                        if (Dev != null)
                        {
                            if (i == 0)
                                cb_Mask.Items.Add("[S] " + FI.Name);
                            else
                                cb_Mask.Items.Add("[P] " + FI.Name);
                        }
                    }
                    }
                    catch (System.Exception) { };
                    // Runs after each folder, so the selection ends on the first entry whenever
                    // any entry exists.
                    if (cb_Mask.Items.Count >= 1)
                        cb_Mask.SelectedIndex = 0;
                }
            }
        }
        /// <summary>
        /// Warns only when an existing server that used display value "2008" is now set to "2004".
        /// New devices never warn because last_selected_standard is null.
        /// </summary>
        private void Check_standard_change() 
        {
            PCD3Config.ChoiceValueType cv = cb_Standard.SelectedItem as PCD3Config.ChoiceValueType;
            if (cv != null)
            {
                if (cv.sDispVal == "2004" && last_selected_standard == "2008")
                {
                    MessageBox.Show(this, PcdStrings.WARNING_2008_2004, PcdStrings.WARNING_2008_2004_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }
    }
}
