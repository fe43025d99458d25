/*
 * Modal dialog that edits an object's ID and name, shows its type read-only, and adds one checkbox
 * per group the object reports. Load fills the fields from pcd3Obj, but only when the caller has
 * assigned pcd3Config and it has a DefaultServerDevice. OK asks pcd3Config whether a changed
 * address or name collides before closing. Group checkboxes live in groupBoxes, and their Tag
 * strings record toggles that decide whether preset files are offered in cb_Mask.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.IO;
using GalraRo.Components;
using GalraRo.Strings;

namespace GalraRo
{
	public class frmEditObject: CallHelpForm
	{
		private Button bu_Cancel;
		private Button bu_OK;
		private Label la_Static_005;
		private Panel pa_Seperator_001;
		private Label la_Static_001;
		private System.ComponentModel.Container components = null;
		public ComboBox cb_ObjType;
		/// <summary>
		/// Null until the caller assigns it; Load and OK both depend on it being set before the
		/// dialog is shown.
		/// </summary>
		public PCD3Config pcd3Config = null;
		private PCD3Device pcdDev;
		public TextBox tb_ObjName;
		private Label label1;
		public ExtendedComponents.ExtNumericUpDown ud_ObjID;
		private CheckBox cbDefault;
		/// <summary>
		/// Filled by ResizeDialogByGroups and scanned by cbDefault_CheckedChanged to find changed
		/// groups.
		/// </summary>
		public ArrayList groupBoxes = new ArrayList();
	    private PCD3Object pcd3Obj;
		private Label la_Static_004;
		public ComboBox cb_Mask;
		
		public frmEditObject(PCD3Device dev, PCD3Object obj)
		{
			this.pcdDev = dev;
			pcd3Obj = obj;
			
			InitializeComponent();
			// Runs after InitializeComponent so that the designer controls already exist in
			// Controls.
			SystemTools.ToFlatStyle(Controls);
		}

		// [Summary]
		//     Clean up any resources being used.
		// [Returns]
		//     no return value
	 	protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.bu_Cancel = new System.Windows.Forms.Button();
			this.bu_OK = new System.Windows.Forms.Button();
			this.la_Static_005 = new System.Windows.Forms.Label();
			this.tb_ObjName = new System.Windows.Forms.TextBox();
			this.pa_Seperator_001 = new System.Windows.Forms.Panel();
			this.la_Static_001 = new System.Windows.Forms.Label();
			this.cb_ObjType = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.ud_ObjID = new ExtendedComponents.ExtNumericUpDown();
			this.cbDefault = new System.Windows.Forms.CheckBox();
			this.la_Static_004 = new System.Windows.Forms.Label();
			this.cb_Mask = new System.Windows.Forms.ComboBox();
			((System.ComponentModel.ISupportInitialize)(this.ud_ObjID)).BeginInit();
			this.SuspendLayout();
			// 
			// bu_Cancel
			// 
			this.bu_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.bu_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bu_Cancel.Location = new System.Drawing.Point(237, 219);
			this.bu_Cancel.Name = "bu_Cancel";
			this.bu_Cancel.Size = new System.Drawing.Size(75, 23);
			this.bu_Cancel.TabIndex = 0;
			this.bu_Cancel.Text = "Cancel";
			// 
			// bu_OK
			// 
			this.bu_OK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.bu_OK.Location = new System.Drawing.Point(157, 219);
			this.bu_OK.Name = "bu_OK";
			this.bu_OK.Size = new System.Drawing.Size(75, 23);
			this.bu_OK.TabIndex = 4;
			this.bu_OK.Text = "OK";
			this.bu_OK.Click += new System.EventHandler(this.bu_OK_Click);
			// 
			// la_Static_005
			// 
			this.la_Static_005.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.la_Static_005.Location = new System.Drawing.Point(8, 72);
			this.la_Static_005.Name = "la_Static_005";
			this.la_Static_005.Size = new System.Drawing.Size(80, 21);
			this.la_Static_005.TabIndex = 7;
			this.la_Static_005.Text = "Name:";
			this.la_Static_005.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tb_ObjName
			// 
			this.tb_ObjName.Location = new System.Drawing.Point(96, 72);
			this.tb_ObjName.Name = "tb_ObjName";
			this.tb_ObjName.Size = new System.Drawing.Size(160, 20);
			this.tb_ObjName.TabIndex = 3;
			// 
			// pa_Seperator_001
			// 
			this.pa_Seperator_001.Anchor = (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.pa_Seperator_001.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pa_Seperator_001.Location = new System.Drawing.Point(8, 203);
			this.pa_Seperator_001.Name = "pa_Seperator_001";
			this.pa_Seperator_001.Size = new System.Drawing.Size(301, 4);
			this.pa_Seperator_001.TabIndex = 8;
			// 
			// la_Static_001
			// 
			this.la_Static_001.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.la_Static_001.Location = new System.Drawing.Point(8, 8);
			this.la_Static_001.Name = "la_Static_001";
			this.la_Static_001.Size = new System.Drawing.Size(80, 21);
			this.la_Static_001.TabIndex = 5;
			this.la_Static_001.Text = "Type:";
			this.la_Static_001.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cb_ObjType
			// 
			this.cb_ObjType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cb_ObjType.Location = new System.Drawing.Point(96, 8);
			this.cb_ObjType.Name = "cb_ObjType";
			this.cb_ObjType.Size = new System.Drawing.Size(160, 21);
			this.cb_ObjType.TabIndex = 1;
			// 
			// label1
			// 
			this.label1.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.label1.Location = new System.Drawing.Point(8, 40);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(80, 21);
			this.label1.TabIndex = 6;
			this.label1.Text = "ID:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// ud_ObjID
			// 
			this.ud_ObjID.Location = new System.Drawing.Point(96, 40);
			this.ud_ObjID.Maximum = new System.Decimal(new int[] {
																	 4194302,
																	 0,
																	 0,
																	 0});
			this.ud_ObjID.Name = "ud_ObjID";
			this.ud_ObjID.Size = new System.Drawing.Size(160, 20);
			this.ud_ObjID.TabIndex = 2;
			this.ud_ObjID.Value = new System.Decimal(new int[] {
																   1,
																   0,
																   0,
																   0});
			// 
			// cbDefault
			// 
			this.cbDefault.Enabled = false;
			this.cbDefault.Location = new System.Drawing.Point(93, 139);
			this.cbDefault.Name = "cbDefault";
			this.cbDefault.Size = new System.Drawing.Size(160, 24);
			this.cbDefault.TabIndex = 9;
			this.cbDefault.Text = "Default";
			this.cbDefault.Visible = false;
			// 
			// la_Static_004
			// 
			this.la_Static_004.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.la_Static_004.Location = new System.Drawing.Point(8, 104);
			this.la_Static_004.Name = "la_Static_004";
			this.la_Static_004.Size = new System.Drawing.Size(71, 23);
			this.la_Static_004.TabIndex = 17;
			this.la_Static_004.Text = "Preset:";
			this.la_Static_004.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cb_Mask
			// 
			this.cb_Mask.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cb_Mask.Location = new System.Drawing.Point(96, 104);
			this.cb_Mask.Name = "cb_Mask";
			this.cb_Mask.Size = new System.Drawing.Size(160, 21);
			this.cb_Mask.TabIndex = 16;
			// 
			// frmEditObject
			// 
			this.AcceptButton = this.bu_OK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.bu_Cancel;
			this.ClientSize = new System.Drawing.Size(319, 250);
			this.Controls.Add(this.la_Static_004);
			this.Controls.Add(this.cb_Mask);
			this.Controls.Add(this.cbDefault);
			this.Controls.Add(this.ud_ObjID);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.tb_ObjName);
			this.Controls.Add(this.la_Static_005);
			this.Controls.Add(this.pa_Seperator_001);
			this.Controls.Add(this.la_Static_001);
			this.Controls.Add(this.cb_ObjType);
			this.Controls.Add(this.bu_Cancel);
			this.Controls.Add(this.bu_OK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmEditObject";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Properties";
			this.Load += new System.EventHandler(this.EditObject_Load);
			((System.ComponentModel.ISupportInitialize)(this.ud_ObjID)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void EditObject_Load(object sender, EventArgs e)
		{
			// Without a config or server device the form keeps its designer defaults and adds no
			// group boxes.
			if(pcd3Config == null || pcd3Config.DefaultServerDevice == null) return;
		
			ud_ObjID.Enabled = !pcd3Config.SimpleMode;
						
			ud_ObjID.Text = pcd3Obj.nID.ToString();
			tb_ObjName.Text = pcd3Obj.sName;
			
			// The list holds only the object's own type, so index 0 is always selected and
			// cb_Mask_Update passes its index check.
			cb_ObjType.Items.Add(pcd3Obj.sType);
			cb_ObjType.SelectedIndex = 0;
			cb_ObjType.Enabled = false;
			ResizeDialogByGroups();
            cb_Mask.Enabled = false;
		}

		private void bu_OK_Click(object sender, EventArgs e)
		{
			
			// The collision check runs only if the ID or name differs from the stored values.
			if((int.Parse(ud_ObjID.Text) != pcd3Obj.nID) || (tb_ObjName.Text != pcd3Obj.sName))
			{
				string addr = pcd3Config.BuildObjAddr(int.Parse(ud_ObjID.Text), pcd3Obj.sShortcut);
				if(pcd3Config.CheckIfObjExist(pcdDev, pcd3Obj, addr, tb_ObjName.Text))
				{
					string sMsgHead = PcdStrings.ERR_ADDRESS_HEAD;
					string sMsg = string.Format(PcdStrings.ERR_ADDRESS_FORMAT, addr, tb_ObjName.Text);
					MessageBox.Show(this, sMsg, sMsgHead, MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return;
				}
			}
			// Assigning DialogResult closes the modal dialog; the early return above keeps it
			// open.
			DialogResult = DialogResult.OK;
		}
		
		private void ResizeDialogByGroups()
		{
			ArrayList al = pcd3Obj.GetGroups();
			
			// cbDefault
			int iGroupBoxHeight = cbDefault.Bounds.Height;
		    // Row height is the checkbox height plus its gap below cb_Mask; with designer bounds
		    // this is 24 + (139 - 125) = 38.
		    iGroupBoxHeight += cbDefault.Bounds.Top - cb_Mask.Bounds.Bottom;
			
			// SeperatorBar
			int iBottomDistance = pa_Seperator_001.Bounds.Top - cbDefault.Bounds.Bottom;
			
			Size size = this.Size;
			// Removes the hidden cbDefault row; each group adds one back, so 3 groups grow the
			// form by 2 × 38 = 76.
			size.Height -= iGroupBoxHeight;
			
			if(al.Count > 0)
			{
				int i = 0;
				foreach(String sGroup in al)
				{
					CheckBox cb = new CheckBox();
					
					cb.Text = sGroup;
					cb.Checked = pcd3Obj.IsOfGroup(sGroup)  || pcd3Obj.IsShowGroup(sGroup) ;
					// "Group" marks the unchanged state that cbDefault_CheckedChanged toggles.
					cb.Tag = "Group";
					cb.Size = cbDefault.Size;
					cb.CheckedChanged += new System.EventHandler(this.cbDefault_CheckedChanged);
					
					Rectangle rec = cbDefault.Bounds;
					// Row i sits i rows below cbDefault, e.g. i = 2 gives Y = 139 + 76 = 215.
					rec.Y += i * iGroupBoxHeight;
					size.Height += iGroupBoxHeight;
					i++;
					
					cb.Bounds = rec;
					this.Controls.Add(cb);
					
					groupBoxes.Add(cb);					
				}
			}
			
			this.Size = size;
		}

        private void cbDefault_CheckedChanged(object sender, System.EventArgs e)
        {
            if (sender is CheckBox)
            {
                CheckBox cb = sender as CheckBox;
                // Each click flips the Tag, so a box clicked twice reads "Group" again.
                if (cb.Tag.ToString() == "Group") cb.Tag = "Group_Changed";
                else cb.Tag = "Group";

                bool boChanged = false;
                foreach (CheckBox groupbox in groupBoxes)
                {
                    // Presets are offered only while some box has an odd number of toggles and is
                    // currently checked.
                    if (groupbox.Tag.ToString() == "Group_Changed" &&
                        groupbox.Checked)
                    {
                        boChanged = true;
                        break;
                    }
                }

                if (boChanged)
                {
                    cb_Mask_Update();
                    cb_Mask.Enabled = true;
                }
                else
                {
                    cb_Mask.Items.Clear();
                    cb_Mask.Enabled = false;
                }

            }
        }

        private void cb_Mask_Update()
        {
            if (cb_ObjType.SelectedIndex < 0) return;

            cb_Mask.Items.Clear();
            // Server presets come first and get the "[S]" prefix; project presets get "[P]".
            string[] sPreset = { pcd3Config.sServerPresetPath, pcd3Config.sProjectPresetPath };
            for (int iPreset = 0; iPreset < 2; iPreset++)
            {
                // An empty path contributes no entries.
                if (sPreset[iPreset] != "")
                {
                    // Any exception while listing a directory leaves that directory's entries out
                    // without a message.
                    try
                    {
                        DirectoryInfo di = new DirectoryInfo(sPreset[iPreset]);
                        FileInfo[] files = di.GetFiles("*.bnv");
                        foreach (FileInfo f in files)
                        {
                            string sType = pcd3Obj.sShortcut;
                            if (pcd3Config.CheckIfPresetIsType(sPreset[iPreset], f.Name, pcd3Obj.sType, sType))
                            {
                                if (iPreset == 0) cb_Mask.Items.Add("[S] " + f.Name);
                                else cb_Mask.Items.Add("[P] " + f.Name);
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            // Preselects the first preset; an empty list keeps no selection.
            if (cb_Mask.Items.Count >= 1) cb_Mask.SelectedIndex = 0;
        }
	
    }
}
