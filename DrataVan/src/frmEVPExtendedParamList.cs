/*
 * Edits a list of typed parameters held in the inherited property string sProperty. On load the
 * string is parsed into a two-column DataTable of type and value, which a read-only DataGrid
 * shows; OK writes the rows back into the string. Clicking a cell places one shared editor (combo
 * box, numeric up-down, text box or a "..." button) inside that column's text box, and the
 * editor's change handler writes into the row at the grid's current cell. The static extTypes
 * table links each type name to the numeric tag used in the string, with -1 marking references
 * stored without a tag. Real and double values use decimalSep in the table and a dot in the
 * string.
 */
namespace DrataVan
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
  using System.Data;
  using ExtendedComponents;

  /// <summary>
  /// Summary description for frmEVPExtendedParamList.
  /// </summary>
  public class frmEVPExtendedParamList : DatatypeBaseForm
	{
    /// <summary>
    /// Each entry pairs the name shown in the Type column with the tag written into the string.
    /// Entry 0 is the type given to new rows and to parsed items whose tag or name matches nothing.
    /// The combo box lists the entries in this order.
    /// </summary>
    static ObjectPropertyType[] extTypes = {
      new ObjectPropertyType("null", 0),
      new ObjectPropertyType("real", 4),
      new ObjectPropertyType("integer", 2),
      new ObjectPropertyType("boolean", 1),
      new ObjectPropertyType("double", 5),
      new ObjectPropertyType("octet", 6),
      new ObjectPropertyType("bitstring", 8),
      new ObjectPropertyType("enum", 9),
      new ObjectPropertyType("reference", -1)
    };

    /// <summary>
    /// dtData is added to dsData in BuildGrid, and the grid binds to it through the DataMember
    /// "myDT".
    /// </summary>
    private DataSet dsData = new DataSet("myDs");
    private DataTable dtData = new DataTable("myDT");
    /// <summary>
    /// Result of the latest click, overwritten on every MouseUp.
    /// </summary>
    private DataGrid.HitTestInfo hitTestGrid;

    #region DataGrid specific

    private DataGrid dataGrid;
    private DataGridTableStyle dataGridStyle;
    private DataGridTextBoxColumn dataType;
    private DataGridTextBoxColumn dataValue;
    /// <summary>
    /// One instance of each editor serves every row; it is moved into the clicked cell's text box
    /// on each click.
    /// </summary>
    private ComboBox cbbType;
    private ComboBox cbbValue;
    private ExtNumericUpDown nudUnsValue;
    private ExtNumericUpDown nudFloatValue;
    private TextBox tbTextValue;
    private Button buValue;

    #endregion

    private Button bu_Cancel;
    private Button bu_OK;
    private Panel pa_Seperator_001;
    private Button bu_Del;
		private Button bu_Add;
    private ImageList ilButtonPics;
    private System.ComponentModel.IContainer components;

    public frmEVPExtendedParamList()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

      // Apply flat style to all controls
      ToFlatStyle(Controls);

      #region Building the grid
      // Building the grid:

      // First create a DataGridTableStyle instance.
			dataGridStyle = new DataGridTableStyle();

			// Create two DataGridTextBoxColumn objects.
			dataType = new DataGridTextBoxColumn();
			dataValue = new DataGridTextBoxColumn();

      cbbType = new ComboBox();
      cbbType.DropDownStyle = ComboBoxStyle.DropDownList;
      // Both combo boxes share one handler, which tells them apart by reference.
      cbbType.SelectedIndexChanged += new EventHandler(cbbSelectedIndexChanged);

      cbbValue = new ComboBox();
      cbbValue.DropDownStyle = ComboBoxStyle.DropDownList;
      cbbValue.SelectedIndexChanged += new EventHandler(cbbSelectedIndexChanged);

      nudUnsValue = new ExtNumericUpDown();
      // The upper bound of int.MaxValue matches the int.Parse used when a value is loaded into
      // this editor.
      nudUnsValue.Maximum = int.MaxValue;
      // Both numeric editors share nudValueChanged, which writes the control's Value as text into
      // the current cell.
      nudUnsValue.TextChanged += new EventHandler(nudValueChanged);

      nudFloatValue = new ExtNumericUpDown();
      nudFloatValue.DecimalPlaces = 4;
      nudFloatValue.Maximum = 4194302;
      nudFloatValue.Minimum = 0;
      nudFloatValue.TextChanged += new EventHandler(nudValueChanged);

      tbTextValue = new TextBox();
      tbTextValue.TextChanged += new EventHandler(tbTextChanged);

      buValue = new Button();
      buValue.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
      buValue.Name = "buValue";
      buValue.Size = new Size(24, 20);
      buValue.Text = "...";
      buValue.BackColor = System.Drawing.SystemColors.Control;
      // Only reference rows get this button; it opens the reference dialog for the current cell.
      buValue.Click += new EventHandler(bu_Value_Click);

      #endregion
		}

    #region IDisposable Support

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if( disposing )
      {
        if(components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }
    #endregion

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container ();
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager (typeof (frmEVPExtendedParamList));
      this.bu_Cancel = new System.Windows.Forms.Button ();
      this.bu_OK = new System.Windows.Forms.Button ();
      this.pa_Seperator_001 = new System.Windows.Forms.Panel ();
      this.dataGrid = new System.Windows.Forms.DataGrid ();
      this.bu_Del = new System.Windows.Forms.Button ();
      this.ilButtonPics = new System.Windows.Forms.ImageList (this.components);
      this.bu_Add = new System.Windows.Forms.Button ();
      ((System.ComponentModel.ISupportInitialize) (this.dataGrid)).BeginInit ();
      this.SuspendLayout ();
      // 
      // bu_Cancel
      // 
      this.bu_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.bu_Cancel.Location = new System.Drawing.Point (376, 264);
      this.bu_Cancel.Name = "bu_Cancel";
      this.bu_Cancel.TabIndex = 1;
      this.bu_Cancel.Text = "Cancel";
      // 
      // bu_OK
      // 
      this.bu_OK.Location = new System.Drawing.Point (296, 264);
      this.bu_OK.Name = "bu_OK";
      this.bu_OK.TabIndex = 0;
      this.bu_OK.Text = "OK";
      this.bu_OK.Click += new System.EventHandler (this.bu_OK_Click);
      // 
      // pa_Seperator_001
      // 
      this.pa_Seperator_001.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.pa_Seperator_001.Location = new System.Drawing.Point (8, 248);
      this.pa_Seperator_001.Name = "pa_Seperator_001";
      this.pa_Seperator_001.Size = new System.Drawing.Size (448, 4);
      this.pa_Seperator_001.TabIndex = 24;
      // 
      // dataGrid
      // 
      this.dataGrid.AllowSorting = false;
      this.dataGrid.BackgroundColor = System.Drawing.SystemColors.Window;
      this.dataGrid.CaptionText = "Parameters";
      this.dataGrid.DataMember = "";
      this.dataGrid.Dock = System.Windows.Forms.DockStyle.Top;
      this.dataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
      this.dataGrid.Location = new System.Drawing.Point (0, 0);
      this.dataGrid.Name = "dataGrid";
      this.dataGrid.ReadOnly = true;
      this.dataGrid.Size = new System.Drawing.Size (466, 192);
      this.dataGrid.TabIndex = 2;
      this.dataGrid.MouseUp += new System.Windows.Forms.MouseEventHandler (this.dataGrid_MouseUp);
      // 
      // bu_Del
      // 
      this.bu_Del.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.bu_Del.ImageIndex = 2;
      this.bu_Del.ImageList = this.ilButtonPics;
      this.bu_Del.Location = new System.Drawing.Point (112, 208);
      this.bu_Del.Name = "bu_Del";
      this.bu_Del.Size = new System.Drawing.Size (88, 25);
      this.bu_Del.TabIndex = 42;
      this.bu_Del.Text = "Delete";
      this.bu_Del.Click += new System.EventHandler (this.bu_Del_Click);
      // 
      // ilButtonPics
      // 
      this.ilButtonPics.ImageSize = new System.Drawing.Size (15, 15);
      this.ilButtonPics.ImageStream = ((System.Windows.Forms.ImageListStreamer) (resources.GetObject ("ilButtonPics.ImageStream")));
      this.ilButtonPics.TransparentColor = System.Drawing.Color.Aqua;
      // 
      // bu_Add
      // 
      this.bu_Add.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.bu_Add.ImageIndex = 0;
      this.bu_Add.ImageList = this.ilButtonPics;
      this.bu_Add.Location = new System.Drawing.Point (8, 208);
      this.bu_Add.Name = "bu_Add";
      this.bu_Add.Size = new System.Drawing.Size (89, 25);
      this.bu_Add.TabIndex = 41;
      this.bu_Add.Text = "Add";
      this.bu_Add.Click += new System.EventHandler (this.bu_Add_Click);
      // 
      // frmEVPExtendedParamList
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF (6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.bu_Cancel;
      this.ClientSize = new System.Drawing.Size (466, 303);
      this.Controls.Add (this.bu_Add);
      this.Controls.Add (this.bu_Cancel);
      this.Controls.Add (this.bu_OK);
      this.Controls.Add (this.pa_Seperator_001);
      this.Controls.Add (this.dataGrid);
      this.Controls.Add (this.bu_Del);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "frmEVPExtendedParamList";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "List of Extended Parameters";
      this.Load += new System.EventHandler (this.frmEVPExtendedParamList_Load);
      ((System.ComponentModel.ISupportInitialize) (this.dataGrid)).EndInit ();
      this.ResumeLayout (false);
    }
    #endregion

    #region --- Init ---------------------------------------------------------

    /// <summary>
    /// cbbType must be filled before ScanPropertyString runs, because its name lookup loops over
    /// the combo box's item count. BuildGrid must run first as well, since AddRow needs the table
    /// inside the dataset.
    /// </summary>
    private void frmEVPExtendedParamList_Load (object sender, EventArgs e)
    {
      foreach(ObjectPropertyType opt in extTypes)
        cbbType.Items.Add(opt);

      // "F" takes index 0 and "T" index 1; dataGrid_MouseUp selects by these indices.
      cbbValue.Items.Add("F");
      cbbValue.Items.Add("T");

      BuildGrid();

      // Fill grid from property string
      try
      {
        // A parse failure is swallowed and keeps any rows added before the failure.
        ScanPropertyString();
      }

      catch(Exception)
      {}
    }

    #region DataGrid specific
    /// <summary>
    /// Runs once, from Load. A second call would add the style again and add dtData to dsData a
    /// second time.
    /// </summary>
    protected void BuildGrid()
    {
      dataGridStyle.PreferredRowHeight = 24;
      // The style's MappingName equals the table name, so the grid applies these columns to
      // dtData.
      dataGridStyle.MappingName = dtData.TableName;
      dataGrid.TableStyles.Add(dataGridStyle);

      // Set the MappingName to type so the type column
      // displays information in the Type field.
      dataType.HeaderText = "Type";
      dataType.MappingName = "type";
      dataType.Width = 140;

      // Set other column formatting.
      dataGridStyle.GridColumnStyles.Add(dataType);

      // Set the MappingName to value so the value column
      // displays data in the Value field.
      dataValue.HeaderText = "Value";
      dataValue.MappingName = "value";
      dataValue.Width = 280;

      // Set other column formatting.
      dataGridStyle.GridColumnStyles.Add(dataValue);

      /////////////////////////////////////////////////////////////////////////
      // Begin CREATE DataTable 
      dsData.Tables.Add(dtData);
      // The type column holds ObjectPropertyType objects rather than text. The grid shows their
      // ToString, and MouseUp matches that text against the combo items.
      DataColumn dtc1 = new DataColumn("type", System.Type.GetType("System.Object"));
      dtData.Columns.Add(dtc1);
      DataColumn dtc2 = new DataColumn("value", System.Type.GetType("System.String"));
      dtData.Columns.Add(dtc2);

      // End CREATE DataTable
      /////////////////////////////////////////////////////////////////////////
      dataGrid.DataMember = "myDT";
      dataGrid.DataSource = dsData;
    }
    #endregion

    #endregion

    #region --- Overrides ----------------------------------------------------

    /// <summary>
    /// Turns sProperty into rows and always returns true. Elements without "[" become reference
    /// rows. Every other element is split into a tag or type name and a value.
    /// </summary>
    protected override bool ScanPropertyString()
    {
      // Null, empty or "---" means an empty list; sProperty is normalised to "" and no rows are
      // added.
      if(sProperty == null || sProperty == "" || sProperty == "---")
      {
        sProperty = "";
        return true;
      }

      // remove outer bracket (if needed)
      sProperty = DeleteOuterBrackets(sProperty);

      // The same test is repeated on the string left once the outer brackets are removed.
      if(sProperty == null || sProperty == "" || sProperty == "---")
      {
        sProperty = "";
        return true;
      }

      string[] parms = ScanSequence(sProperty);

      if(parms != null)
      {
        foreach(string parm in parms)
        {
          // The whole element text is stored as the value of the -1 (reference) type.
          if(parm.IndexOf("[") == -1)
          {
            for(int ii = 0; ii < extTypes.Length; ii++)
            {
              if(extTypes[ii].type == -1)
              {
                AddRow(extTypes[ii], parm);
              }
            }
          }
          else
          {
            string p = DeleteUnusedBrackets(parm);

            if(p != null)
            {
              // "[" is looked for only at p's first character. For p = "[2] 5", itm = Substring(1,
              // 2) = "2]", which trims to "2", and val = " 5", which trims to "5".
              string itm = p.Substring(p.IndexOf("[", 0, 1) + 1, 2);
              string val = p.Substring(p.IndexOf("]", 0) + 1);
              itm = itm.TrimEnd(new char[] { ']' });
              val = val.Trim();

              int myNum = 0;
              // A tag or name that matches no entry leaves the "null" type, but the value is kept.
              ObjectPropertyType myType = extTypes[0];

              // Numeric text is matched against the tags, so "[2]" selects integer. Other text is
              // matched against the names, so "[real]" selects real.
              if(IsNumeric(itm))
              {
                myNum = int.Parse(itm);
                for(int ii = 0; ii < extTypes.Length; ii++)
                {
                  if(extTypes[ii].type == myNum)
                  {
                    myType = extTypes[ii];
                    break;
                  }
                }
              }
              else
              {
                for(int ii = 0; ii < cbbType.Items.Count; ii++)
                {
                  if(extTypes[ii].name == itm)
                  {
                    myType = extTypes[ii];
                    break;
                  }
                } 
              }
        
              // Real and double values get the local decimal separator so they display and parse
              // locally; BuildPropertyString turns it back into a dot.
              if(myType.type == 4 || myType.type == 5)
              {
                val = val.Replace(".", decimalSep);
              }

              AddRow(myType, val);
            }
          }
        }
      }

      return true;
    }

    /// <summary>
    /// Writes each row as "([tag] value)" and each reference row as its stored text, joins them
    /// with commas and wraps the result in parentheses. For an integer row "5" followed by a
    /// reference row "(x)", it builds "(" + "([2] 5)," + "(x)," and then trims the comma and
    /// closes, giving "(([2] 5),(x))".
    /// </summary>
    protected override bool BuildPropertyString()
    {
      // When sProperty is null, it stays null and false is returned without building anything.
      if(sProperty == null) return false;

      sProperty = "(";

      foreach(DataRow dr in dtData.Rows)
      {
        int tag = 0;
        // A null type object leaves the tag at 0.
        ObjectPropertyType opt = (ObjectPropertyType)dr[0];
        if(opt != null)
        {
          tag = opt.type;
        }

        if(tag == -1)
        {
          object o2 = dr[1];
          // Only string cells are copied; any other value makes the reference write "()".
          if(o2 != null && o2 is string)
            sProperty += (string)o2;
          else
            sProperty += "()";

          sProperty += ",";
          continue;
        }

        sProperty += "([";
        sProperty += Convert.ToString(tag);
        sProperty += "] ";
    
        // A non-string value cell is written as "0".
        object o = dr[1];
        if(o != null && o is string)
        {
          string val = (string)o;

          if(tag == 4 || tag == 5)
          {
            val = val.Replace(decimalSep, ".");
          }

          sProperty += val;
        }
        else
          sProperty += "0";

        sProperty += "),";
      }

      // Removes the trailing comma. With no rows the string stays "(" and ends as "()".
      if(sProperty != "" && sProperty[sProperty.Length - 1] == ',') sProperty = sProperty.Remove(sProperty.Length - 1, 1);

      sProperty += ")";

      return true;
    }
    #endregion

    #region --- Specials -----------------------------------------------------

    /// <summary>
    /// Picks the editor from the clicked column and, for the Value column, from the row's type.
    /// Clicks on headers or empty space give -1 and change nothing.
    /// </summary>
    private void dataGrid_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
    {
      hitTestGrid = dataGrid.HitTest(e.X, e.Y);
      if(hitTestGrid != null)
      {
        if(hitTestGrid.Column == -1 || hitTestGrid.Row == -1) return;

        switch(hitTestGrid.Column)
        {
          case 0:       // Type
          {
            // Clearing removes the editor left by an earlier click before the new one is added.
            dataType.TextBox.Controls.Clear();
            dataType.TextBox.Controls.Add(cbbType);

            for(int ii = 0; ii < cbbType.Items.Count; ii++)
            {
              // Changing SelectedIndex raises cbbSelectedIndexChanged, which rewrites the type and
              // normalises the value.
              if(cbbType.Items[ii].ToString() == dataGrid[hitTestGrid.Row, hitTestGrid.Column].ToString())
              {
                cbbType.SelectedIndex = ii;
                break;
              }
            }
          }
          break;

          case 1:       // Value
          {
            dataValue.TextBox.Controls.Clear();

            // The type object is read from the table row, in the column to the left of the value.
            ObjectPropertyType opt = (ObjectPropertyType)dsData.Tables[0].Rows[hitTestGrid.Row][hitTestGrid.Column - 1];
            string itm = (string)dataGrid[hitTestGrid.Row, hitTestGrid.Column].ToString();
            switch(opt.type)
            {
              // Null rows get no editor, so their value stays as it is.
              case 0:   // NULL
              {
              }
              break;

              case 4:   // Real
              case 5:   // Double
              {
                try
                {
                  decimal myDecimal = Convert.ToDecimal(itm);
                  nudFloatValue.Value = myDecimal;
                }
              
                catch(Exception)
                {
                  // A value that does not parse or lies outside the editor's range of 0 to
                  // 4194302 resets the editor to 0.
                  nudFloatValue.Value = 0;
                }
                dataValue.TextBox.Controls.Add(nudFloatValue);
              }
              break;

              case 2:   // Integer
              case 9:   // Enum
              {
                if(IsNumeric(itm))
                {
                  // IsNumeric alone does not bound the value, so a number outside int or below
                  // the editor's minimum resets the editor to 0.
                  try
                  {
                    nudUnsValue.Value = (decimal)int.Parse(itm);
                  }
                  catch(Exception)
                  {
                    nudUnsValue.Value = 0;
                  }
                }
                else
                {
                  nudUnsValue.Value = 0;
                }
                dataValue.TextBox.Controls.Add(nudUnsValue);
              }
              break;

              case 1:   // Boolean
              {
                // Any text other than "T" is shown as "F".
                if(itm == "T")    // Set index
                {
                  cbbValue.SelectedIndex = 1;
                }
                else
                {
                  cbbValue.SelectedIndex = 0;
                }
                dataValue.TextBox.Controls.Add(cbbValue);
              }
              break;

              // Octet and bit strings are edited as free text, with no format check here.
              case 6:   // Octetstring
              case 8:   // Bitstring
              {
                tbTextValue.Text = itm;
                dataValue.TextBox.Controls.Add(tbTextValue);
              }
              break;

              // Reference values are changed only through the "..." button's dialog.
              case -1:   // Proprietary (Reference)
              {
                dataValue.TextBox.Controls.Add(buValue);
              }
              break;
            }
          }
          break;

          default:
            break;
        }
      }
    }


    // Add
    private DataRow AddRow()
    {
      // Returns null when the dataset has no table. The wait cursor is shown during the add and
      // the previous cursor is restored afterwards.
      if(dsData == null || dsData.Tables.Count < 1) return null;
  
      Cursor tmp = this.Cursor;
      this.Cursor = Cursors.WaitCursor;

      // Add a DataRow to the DataTable.
      dtData.BeginLoadData();

      DataRow myDR = dtData.NewRow();
      myDR["type"] = extTypes[0];
      myDR["value"] = "0";

      dtData.Rows.Add(myDR);
      dtData.EndLoadData();

      this.Cursor = tmp;

      return myDR;
    }

    /// <summary>
    /// Adds a row with the given type and value, as used by the parser. It shares the guard and
    /// cursor handling of the parameterless overload.
    /// </summary>
    private DataRow AddRow(ObjectPropertyType type, string val)
    {
      if(dsData == null || dsData.Tables.Count < 1) return null;
      
      Cursor tmp = this.Cursor;
      this.Cursor = Cursors.WaitCursor;

      // Add a DataRow to the DataTable.
      dtData.BeginLoadData();
      DataRow myDR = dtData.NewRow();
      myDR["type"] = type;
      myDR["value"] = val;
      dtData.Rows.Add(myDR);
      dtData.EndLoadData();

      this.Cursor = tmp;

      return myDR;
    }

    //events
    private void cbbSelectedIndexChanged(object sender, System.EventArgs e)
    {
      ComboBox cbb = null;
      // The type must be exactly ComboBox.
      if(sender.GetType() == typeof(ComboBox)) cbb = (ComboBox)sender;
      if(cbb != null)
      {
        // The selected item is written into the cell currently selected in the grid.
        dsData.Tables[0].Rows[dataGrid.CurrentCell.RowNumber][dataGrid.CurrentCell.ColumnNumber] = cbb.SelectedItem;
      }

      // After a type change, the value beside it is adjusted to suit the new type. Null forces
      // "0". Boolean maps "1" or "T" to "T" and anything else to "F". A reference value without
      // "(" becomes "()".
      if(cbb == cbbType)
      {
        ObjectPropertyType opt = (ObjectPropertyType)cbbType.SelectedItem;
        string val = (string)dsData.Tables[0].Rows[dataGrid.CurrentCell.RowNumber][dataGrid.CurrentCell.ColumnNumber + 1];
        switch(opt.type)
        {
          case 0:   // NULL
          {
            val = "0";
          }
          break;

          case 4:   // Real
          case 5:   // Double
          {
            try
            {
              // The parsed number is discarded; the parse only tests the text. Text that is not a
              // number becomes "0" + decimalSep + "0000", so "0.0000" when decimalSep is a dot.
              decimal myDecimal = Convert.ToDecimal(val);
            }
              
            catch(FormatException)
            {
              val = "0" + decimalSep + "0000";
            }
          }
          break;

          case 2:   // Integer
          case 9:   // Enum
          {
            // Integer and enum values that are not numeric become "0".
            if(!IsNumeric(val))
            {
              val = "0";
            }
          }
          break;

          case 1:   // Boolean
          {
            if(val == "1" || val == "T")    // Set index
            {
              val = "T";
            }
            else
            {
              val = "F";
            }
          }
          break;

          case 6:   // Octetstring
          case 8:   // Bitstring
          {
          }
          break;

          case -1:   // Proprietary (Reference)
          {
            if(val.IndexOf("(") == -1) val = "()";
          }
          break;
        }
        dsData.Tables[0].Rows[dataGrid.CurrentCell.RowNumber][dataGrid.CurrentCell.ColumnNumber + 1] = val;
      }
    }

    private void nudValueChanged(object sender, System.EventArgs e)
    {
      if(sender is NumericUpDown)
      {
        NumericUpDown nud = (NumericUpDown)sender;
        // Writes into the current cell, which is the Value column while this editor is shown.
        dsData.Tables[0].Rows[dataGrid.CurrentCell.RowNumber][dataGrid.CurrentCell.ColumnNumber] = nud.Value.ToString();
      }
    }

    private void tbTextChanged(object sender, System.EventArgs e)
    {
      if(sender is TextBox)
      {
        TextBox tb = (TextBox)sender;
        dsData.Tables[0].Rows[dataGrid.CurrentCell.RowNumber][dataGrid.CurrentCell.ColumnNumber] = tb.Text;
      }
    }


    //Buttons
    private void bu_Add_Click(object sender, System.EventArgs e)
    {
      // New rows get the "null" type and the value "0".
      AddRow();
    }

    private void bu_Del_Click(object sender, System.EventArgs e)
    {
      // CurrentRowIndex is -1 when there is no current row. Delete marks the row as deleted in the
      // table.
      if(dsData != null && dsData.Tables.Count > 0 && dataGrid.CurrentRowIndex >= 0)
        dsData.Tables[0].Rows[dataGrid.CurrentRowIndex].Delete();
    }

    private void bu_OK_Click(object sender, System.EventArgs e)
    {
      BuildPropertyString();
      // Setting DialogResult closes the modal dialog with OK once sProperty has been rebuilt.
      this.DialogResult = DialogResult.OK;
    }

    private void bu_Value_Click(object sender, System.EventArgs e)
    {
      // The current cell's text seeds the dialog, and a non-string cell starts it empty. The cell
      // changes only if the dialog returns OK.
      frmBACnetDevObjPropReference f = new frmBACnetDevObjPropReference();
      object o = dsData.Tables[0].Rows[dataGrid.CurrentCell.RowNumber][dataGrid.CurrentCell.ColumnNumber];
      if(o is string)
      {
        f.SetPropertyString((string)o);
      }
      else
      {
        f.SetPropertyString("");
      }
      if(f.ShowDialog(this) == DialogResult.OK)
      {
        dsData.Tables[0].Rows[dataGrid.CurrentCell.RowNumber][dataGrid.CurrentCell.ColumnNumber] = f.GetPropertyString();
      }
    }
    #endregion
  }
}
