/*
 * A dialog that collects the settings for new objects: type, count, name pattern, first instance
 * number, increment, preset and group checkboxes. The caller passes the config to the constructor
 * and sets bServer, selectedObj and pcdDev before showing it. Load fills the type list and picks a
 * type. Each type change rebuilds the presets, the name, the group checkboxes and the dialog
 * height, and proposes a free instance number. OK checks the name pattern and sets DialogResult,
 * and the caller then reads the values from the public controls.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.IO;
using GalraRo.Strings;

namespace GalraRo
{
  public class frmNewObject : CallHelpForm
  {
    private System.Windows.Forms.Panel pa_Seperator_001;
    public System.Windows.Forms.ComboBox cb_ObjType;
    private System.Windows.Forms.Label la_Static_001;
    private System.Windows.Forms.Label la_Static_002;
    private System.Windows.Forms.Label la_Static_003;
    private System.Windows.Forms.Label la_Static_004;
    public System.Windows.Forms.ComboBox cb_Mask;
    private System.Windows.Forms.Button bu_Cancel;
    private System.Windows.Forms.Button bu_OK;
    private System.Windows.Forms.Label la_Static_005;
    public System.Windows.Forms.TextBox tb_Name;
    private System.Windows.Forms.Label la_Static_006;
    public ExtendedComponents.ExtNumericUpDown ud_ObjCount;
    public ExtendedComponents.ExtNumericUpDown ud_StartInstanz;
    public ExtendedComponents.ExtNumericUpDown ud_Increment;
    /// <summary>
    /// Hidden and disabled. It only serves as the template for the position, size and tab order of
    /// the group checkboxes.
    /// </summary>
    private System.Windows.Forms.CheckBox cbDefault;
    /// <summary>
    /// The base dialog size without any group rows. It is captured on the first resize and restored
    /// before each rebuild.
    /// </summary>
    private Size orgSize;
    private System.ComponentModel.Container components = null;

    public PCD3Config pcd3Config = null;
    /// <summary>
    /// Selects the server or client definition list in Load. It also decides the default name
    /// format and whether OK demands a "{0}" placeholder.
    /// </summary>
    public bool bServer = false;
    /// <summary>
    /// When set, its type shortcut chooses the preselected entry in Load; otherwise the "AI" type
    /// is tried.
    /// </summary>
    public PCD3Object selectedObj = null;
    /// <summary>
    /// Its Standard filters the offered types, and its ObjList supplies the instance numbers
    /// already in use.
    /// </summary>
    public PCD3Device pcdDev = null;

    /// <summary>
    /// Holds the group checkboxes added by ResizeDialogByGroups, so the next type change can remove
    /// them from Controls again.
    /// </summary>
    public ArrayList groupBoxes = new ArrayList();

    public frmNewObject(PCD3Config cfg)
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
      // Must follow InitializeComponent, because it restyles the controls that call creates.
      SystemTools.ToFlatStyle(this.Controls);
      pcd3Config = cfg;
      // sHelpKey is inherited from CallHelpForm and names the help topic for this dialog.
      sHelpKey = PcdStrings.HELPKEY_NEW_OBJECT;
    }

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

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.cb_ObjType = new System.Windows.Forms.ComboBox();
      this.la_Static_001 = new System.Windows.Forms.Label();
      this.la_Static_002 = new System.Windows.Forms.Label();
      this.la_Static_003 = new System.Windows.Forms.Label();
      this.pa_Seperator_001 = new System.Windows.Forms.Panel();
      this.cb_Mask = new System.Windows.Forms.ComboBox();
      this.la_Static_004 = new System.Windows.Forms.Label();
      this.bu_Cancel = new System.Windows.Forms.Button();
      this.bu_OK = new System.Windows.Forms.Button();
      this.la_Static_005 = new System.Windows.Forms.Label();
      this.tb_Name = new System.Windows.Forms.TextBox();
      this.la_Static_006 = new System.Windows.Forms.Label();
      this.ud_ObjCount = new ExtendedComponents.ExtNumericUpDown();
      this.ud_StartInstanz = new ExtendedComponents.ExtNumericUpDown();
      this.ud_Increment = new ExtendedComponents.ExtNumericUpDown();
      this.cbDefault = new System.Windows.Forms.CheckBox();
      ((System.ComponentModel.ISupportInitialize)(this.ud_ObjCount)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.ud_StartInstanz)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.ud_Increment)).BeginInit();
      this.SuspendLayout();
      // 
      // cb_ObjType
      // 
      this.cb_ObjType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.cb_ObjType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cb_ObjType.Location = new System.Drawing.Point(163, 18);
      this.cb_ObjType.Name = "cb_ObjType";
      this.cb_ObjType.Size = new System.Drawing.Size(183, 21);
      this.cb_ObjType.TabIndex = 1;
      this.cb_ObjType.SelectedIndexChanged += new System.EventHandler(this.cb_ObjType_SelectedIndexChanged);
      // 
      // la_Static_001
      // 
      this.la_Static_001.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.la_Static_001.Location = new System.Drawing.Point(10, 18);
      this.la_Static_001.Name = "la_Static_001";
      this.la_Static_001.Size = new System.Drawing.Size(144, 25);
      this.la_Static_001.TabIndex = 9;
      this.la_Static_001.Text = "Object Type:";
      this.la_Static_001.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // la_Static_002
      // 
      this.la_Static_002.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.la_Static_002.Location = new System.Drawing.Point(10, 129);
      this.la_Static_002.Name = "la_Static_002";
      this.la_Static_002.Size = new System.Drawing.Size(144, 23);
      this.la_Static_002.TabIndex = 13;
      this.la_Static_002.Text = "First Instance Number:";
      this.la_Static_002.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // la_Static_003
      // 
      this.la_Static_003.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.la_Static_003.Location = new System.Drawing.Point(10, 166);
      this.la_Static_003.Name = "la_Static_003";
      this.la_Static_003.Size = new System.Drawing.Size(144, 27);
      this.la_Static_003.TabIndex = 14;
      this.la_Static_003.Text = "Increment Value:";
      this.la_Static_003.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // pa_Seperator_001
      // 
      this.pa_Seperator_001.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
      this.pa_Seperator_001.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.pa_Seperator_001.Location = new System.Drawing.Point(10, 276);
      this.pa_Seperator_001.Name = "pa_Seperator_001";
      this.pa_Seperator_001.Size = new System.Drawing.Size(336, 5);
      this.pa_Seperator_001.TabIndex = 16;
      // 
      // cb_Mask
      // 
      this.cb_Mask.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.cb_Mask.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cb_Mask.Location = new System.Drawing.Point(163, 203);
      this.cb_Mask.Name = "cb_Mask";
      this.cb_Mask.Size = new System.Drawing.Size(183, 21);
      this.cb_Mask.TabIndex = 7;
      // 
      // la_Static_004
      // 
      this.la_Static_004.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.la_Static_004.Location = new System.Drawing.Point(10, 203);
      this.la_Static_004.Name = "la_Static_004";
      this.la_Static_004.Size = new System.Drawing.Size(144, 27);
      this.la_Static_004.TabIndex = 15;
      this.la_Static_004.Text = "Preset:";
      this.la_Static_004.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // bu_Cancel
      // 
      this.bu_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.bu_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.bu_Cancel.Location = new System.Drawing.Point(259, 295);
      this.bu_Cancel.Name = "bu_Cancel";
      this.bu_Cancel.Size = new System.Drawing.Size(90, 26);
      this.bu_Cancel.TabIndex = 0;
      this.bu_Cancel.Text = "Cancel";
      // 
      // bu_OK
      // 
      this.bu_OK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.bu_OK.Location = new System.Drawing.Point(163, 295);
      this.bu_OK.Name = "bu_OK";
      this.bu_OK.Size = new System.Drawing.Size(90, 26);
      this.bu_OK.TabIndex = 99;
      this.bu_OK.Text = "OK";
      this.bu_OK.Click += new System.EventHandler(this.bu_OK_Click);
      // 
      // la_Static_005
      // 
      this.la_Static_005.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.la_Static_005.Location = new System.Drawing.Point(10, 55);
      this.la_Static_005.Name = "la_Static_005";
      this.la_Static_005.Size = new System.Drawing.Size(144, 25);
      this.la_Static_005.TabIndex = 11;
      this.la_Static_005.Text = "Number of Objects:";
      this.la_Static_005.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // tb_Name
      // 
      this.tb_Name.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.tb_Name.Location = new System.Drawing.Point(163, 92);
      this.tb_Name.Name = "tb_Name";
      this.tb_Name.Size = new System.Drawing.Size(183, 20);
      this.tb_Name.TabIndex = 4;
      this.tb_Name.Text = "Object {0}";
      // 
      // la_Static_006
      // 
      this.la_Static_006.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.la_Static_006.Location = new System.Drawing.Point(10, 92);
      this.la_Static_006.Name = "la_Static_006";
      this.la_Static_006.Size = new System.Drawing.Size(144, 27);
      this.la_Static_006.TabIndex = 12;
      this.la_Static_006.Text = "Name:";
      this.la_Static_006.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // ud_ObjCount
      // 
      this.ud_ObjCount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.ud_ObjCount.Location = new System.Drawing.Point(163, 55);
      this.ud_ObjCount.Maximum = new System.Decimal(new int[] {
                                                                999,
                                                                0,
                                                                0,
                                                                0});
      this.ud_ObjCount.Minimum = new System.Decimal(new int[] {
                                                                1,
                                                                0,
                                                                0,
                                                                0});
      this.ud_ObjCount.Name = "ud_ObjCount";
      this.ud_ObjCount.Size = new System.Drawing.Size(183, 20);
      this.ud_ObjCount.TabIndex = 3;
      this.ud_ObjCount.Value = new System.Decimal(new int[] {
                                                              1,
                                                              0,
                                                              0,
                                                              0});
      // 
      // ud_StartInstanz
      // 
      this.ud_StartInstanz.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.ud_StartInstanz.Location = new System.Drawing.Point(163, 129);
      this.ud_StartInstanz.Maximum = new System.Decimal(new int[] {
                                                                    4194302,
                                                                    0,
                                                                    0,
                                                                    0});
      this.ud_StartInstanz.Name = "ud_StartInstanz";
      this.ud_StartInstanz.Size = new System.Drawing.Size(183, 20);
      this.ud_StartInstanz.TabIndex = 5;
      // 
      // ud_Increment
      // 
      this.ud_Increment.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.ud_Increment.Location = new System.Drawing.Point(163, 166);
      this.ud_Increment.Minimum = new System.Decimal(new int[] {
                                                                 1,
                                                                 0,
                                                                 0,
                                                                 0});
      this.ud_Increment.Name = "ud_Increment";
      this.ud_Increment.Size = new System.Drawing.Size(183, 20);
      this.ud_Increment.TabIndex = 6;
      this.ud_Increment.Value = new System.Decimal(new int[] {
                                                               1,
                                                               0,
                                                               0,
                                                               0});
      // 
      // cbDefault
      // 
      this.cbDefault.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.cbDefault.Enabled = false;
      this.cbDefault.Location = new System.Drawing.Point(163, 240);
      this.cbDefault.Name = "cbDefault";
      this.cbDefault.Size = new System.Drawing.Size(183, 28);
      this.cbDefault.TabIndex = 17;
      this.cbDefault.Tag = "\"Default\"";
      this.cbDefault.Text = "Default";
      this.cbDefault.Visible = false;
      // 
      // frmNewObject
      // 
      this.AcceptButton = this.bu_OK;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6, 13);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.bu_Cancel;
      this.ClientSize = new System.Drawing.Size(357, 330);
      this.Controls.Add(this.cbDefault);
      this.Controls.Add(this.ud_Increment);
      this.Controls.Add(this.ud_StartInstanz);
      this.Controls.Add(this.ud_ObjCount);
      this.Controls.Add(this.tb_Name);
      this.Controls.Add(this.la_Static_006);
      this.Controls.Add(this.la_Static_005);
      this.Controls.Add(this.bu_Cancel);
      this.Controls.Add(this.bu_OK);
      this.Controls.Add(this.la_Static_004);
      this.Controls.Add(this.cb_Mask);
      this.Controls.Add(this.pa_Seperator_001);
      this.Controls.Add(this.la_Static_003);
      this.Controls.Add(this.la_Static_002);
      this.Controls.Add(this.la_Static_001);
      this.Controls.Add(this.cb_ObjType);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "frmNewObject";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "New Object";
      this.Load += new System.EventHandler(this.frmNewObject_Load);
      ((System.ComponentModel.ISupportInitialize)(this.ud_ObjCount)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.ud_StartInstanz)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.ud_Increment)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    private void frmNewObject_Load(object sender, System.EventArgs e)
    {
      // Without a config, the type list stays empty and no type is selected.
      if(pcd3Config == null) return;
      int i = 0;
      ArrayList sortedObjList;
      if(bServer)
      {
        //Default Objekte
        sortedObjList = pcd3Config.DefObjList;
      }
      else
      {
        //Client Objekte
        sortedObjList = pcd3Config.DefClObjList;
      }
      //load sorted List to avoid storage mess up

      for(int j = 0; j < sortedObjList.Count; j++)
      {
        //Default Vartypen
        PCD3Object tmpObj = (PCD3Object)sortedObjList[j];
        // pcdDev must be set before the dialog loads.
        if(!tmpObj.isStdNotSupported(this.pcdDev.Standard))
          i = cb_ObjType.Items.Add((object)(tmpObj));
        // Preselects the type whose shortcut matches the given object. Setting SelectedIndex
        // raises cb_ObjType_SelectedIndexChanged.
        if(selectedObj != null)
          if(tmpObj.ObjTypeShortCut == selectedObj.ObjTypeShortCut)
            cb_ObjType.SelectedIndex = i;
      }

      // Without a preselected object, the "AI" type is chosen.
      if(selectedObj == null)  // select first by default
      {
        // The index refers to DefObjList even in client mode. Only its shortcut is used, and it is
        // looked up among the entries actually shown, so a filtered-out type leaves the selection
        // unchanged.
        int iItemIndex = pcd3Config.GetDefObjIndexFromShortcut("AI");
        if(iItemIndex >= 0 && iItemIndex < pcd3Config.DefObjList.Count)
        {
          string sDefShortCut = ((PCD3Object)pcd3Config.DefObjList[iItemIndex]).ObjTypeShortCut;
          for(int k = 0; k < cb_ObjType.Items.Count; k++)
          {
            if(((PCD3Object)cb_ObjType.Items[k]).ObjTypeShortCut == sDefShortCut)
            {
              cb_ObjType.SelectedIndex = k;
              break;
            }
          }
        }
      }

      // Refreshes presets and name once the selection is settled. It does nothing when no type
      // ended up selected.
      cb_Mask_Update();
    }

    private void bu_OK_Click(object sender, System.EventArgs e)
    {
      // The control's range keeps the count between 1 and 999.
      int iObjCount = int.Parse(ud_ObjCount.Text);

      if(bServer && iObjCount > 1)
      {
        // Several server objects need "{0}" in the name. It is appended before asking, so OK keeps
        // it. Cancel leaves the dialog open with the edited name.
        if(tb_Name.Text.IndexOf("{0}") == -1)
        {
          tb_Name.Text += " {0}";
          if(MessageBox.Show(this, PcdStrings.ERR_NEW_OBJ_NO_INDEXER,
            PcdStrings.ERROR_HEAD, MessageBoxButtons.OKCancel, MessageBoxIcon.Error) == DialogResult.Cancel)
            return;
        }
      }

      //Save entries
      this.DialogResult = DialogResult.OK;
    }
    
    /// <summary>
    /// Rebuilds the preset list and resets the name field, so a type change overwrites whatever the
    /// user typed.
    /// </summary>
    private void cb_Mask_Update()
    {
      // Returns while no type is selected, for example while Load is still adding items.
      if(cb_ObjType.SelectedIndex < 0) return; // ComboBox Wird mittendrin gefördert
      cb_Mask.Items.Clear();

      // The order fixes the prefixes: server presets come first, then project presets.
      string[] sPresetPath = new string[] {pcd3Config.sServerPresetPath, pcd3Config.sProjectPresetPath};
      
      for(int j = 0; j < 2; j++)   //server and project presets
      {
        // An empty path skips that list. Index 0 gives the "[S]" entries and index 1 the "[P]"
        // entries.
        if(sPresetPath[j] != "")
        {
          // Any error while reading a directory drops only that list, and the other list still
          // loads.
          try
          {
            DirectoryInfo dir = new DirectoryInfo(sPresetPath[j]);

            //check for all presets
            foreach(FileInfo file in dir.GetFiles("*.bnv"))                
            {
              string sTypeLongName = this.cb_ObjType.SelectedItem.ToString();
              string sTypeShortName = ((PCD3Object)this.cb_ObjType.SelectedItem).sShortcut;
              // The config decides for each .bnv file whether it belongs to the selected type,
              // given both its display text and its shortcut.
              if(pcd3Config.CheckIfPresetIsType(sPresetPath[j], file.Name, sTypeLongName, sTypeShortName))
              {
                //--- 2 preset lists -------------------
                if(j == 0) this.cb_Mask.Items.Add("[S] "+file.Name);
                else this.cb_Mask.Items.Add("[P] "+file.Name);
                //---------------------------------------------------
              }
            }
          }
          catch(Exception)
          {
          }
        }
      }

      // The first preset is preselected. With none found, cb_Mask stays without a selection.
      if(this.cb_Mask.Items.Count >= 1) this.cb_Mask.SelectedIndex = 0;

      // Server names get the "{0}" placeholder that bu_OK_Click requires for several objects.
      // Client names use the type shortcut and no placeholder.
      if(bServer)
        tb_Name.Text = cb_ObjType.SelectedItem.ToString() + " {0}";
      else
        tb_Name.Text = "Object: " + ((PCD3Object)cb_ObjType.SelectedItem).ObjTypeShortCut;
    }

    private void cb_ObjType_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      cb_Mask_Update();
      ResizeDialogByGroups();

      // Find the lowest instance number not yet used by objects of the selected type. Types are
      // compared only on the text before the first "-". After each hit the scan restarts, so the
      // order of ObjList does not matter. With IDs 0, 1 and 3 in use, the result is 2.
      int newIndex = 0;
      if(pcdDev != null)
      {
        bool again = true;
        while(again)
        {
          again = false;
          foreach(PCD3Object obj in pcdDev.ObjList)
          {
            // Keeps the text before the first "-", so a shortcut "AV-2" compares as "AV".
            string bc1 = obj.ObjTypeShortCut.IndexOf("-") == -1?
              obj.ObjTypeShortCut : obj.ObjTypeShortCut.Substring(0, obj.ObjTypeShortCut.IndexOf("-"));
            
            string bc2 = "";
            if(cb_ObjType.SelectedItem is PCD3Object)
            {
              bc2 = ((PCD3Object)cb_ObjType.SelectedItem).ObjTypeShortCut;
            }

            bc2 = bc2.IndexOf("-") == -1? 
              bc2 : bc2.Substring(0, bc2.IndexOf("-"));

            if(bc1 == bc2 && newIndex == obj.nID)
            {
              newIndex++;
              again = true;
              break;
            }
          }
        }

        // When pcdDev is null, the start instance keeps its previous value.
        this.ud_StartInstanz.Value = newIndex;
      }
    }

    private void cb_ClientType_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      cb_Mask_Update();
    }

    /// <summary>
    /// Marks that orgSize has not been captured yet.
    /// </summary>
    private bool bFirstSize = true;

    /// <summary>
    /// Puts one checkbox per group of the selected type below the preset row and grows the dialog
    /// by one row for each.
    /// </summary>
    private void ResizeDialogByGroups()
    {
      //delete old checkBoxes
      while(groupBoxes.Count > 0)
      {
        // Only checkboxes tagged "Group" are removed. The hidden cbDefault is never in this list.
        if(groupBoxes[0] is CheckBox && ((CheckBox)groupBoxes[0]).Tag.ToString() == "Group")
        {
          this.Controls.Remove((CheckBox)groupBoxes[0]);
          groupBoxes.Remove(groupBoxes[0]);
        }
      }
      
      //set to original
      if(bFirstSize == false)
      {
        // Later calls go back to the base size before the new rows are added.
        this.Size = orgSize;
      }

      // The row pitch is the checkbox height plus the gap above it. At the designer layout this is
      // 28 + (240 - 224) = 44.
      int iOffset =  cbDefault.Bounds.Height;
      iOffset += cbDefault.Bounds.Top - cb_Mask.Bounds.Bottom;

      Size newSize = this.Size;
      // The first call saves the designer size minus the row for the hidden cbDefault as the base
      // size. Every later call starts again from that base, so repeated type changes do not keep
      // growing the dialog.
      if(bFirstSize == true)
      {
        newSize.Height -= iOffset;
        orgSize = newSize;
        bFirstSize = false;
      }
              
      if(this.cb_ObjType.SelectedItem is PCD3Object)
      {
        //get groups for objType
        PCD3Object objType = (PCD3Object)this.cb_ObjType.SelectedItem;
        ArrayList groups = objType.GetGroups();
        
        if(groups.Count > 0)
        {
          int i = 0;
          CheckBox cBox;
          Rectangle rec;
          foreach(string groupName in groups)
          {
            cBox = new CheckBox();
            cBox.Text = groupName;
            cBox.Tag = "Group";
            cBox.Size = cbDefault.Size;
            // Tab indices continue from cbDefault's, so the groups are tabbed through in list
            // order.
            cBox.TabIndex = cbDefault.TabIndex + i;
            rec = cbDefault.Bounds;
            // Rows are stacked from cbDefault's position. With the designer layout, the third
            // group (i = 2) lands at 240 + 2 * 44 = 328.
            rec.Y += i*iOffset;


            // Each group adds one pitch. Two groups give the base plus 88, which is the designer
            // height plus 44.
            newSize.Height += iOffset;
            i++;
            cBox.Bounds = rec;
            this.Controls.Add(cBox);
            this.groupBoxes.Add(cBox);
          }
        }
      }

      // The computed height is applied once, after all rows are placed. With no groups, the dialog
      // shrinks to the base size.
      this.Size = newSize;
    }
  }
}
