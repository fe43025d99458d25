/*
 * Edits a BACnet list of property states in a modal grid dialog: a text value is parsed into rows,
 * the user edits them, and OK writes them back as text. On load, the type combo is filled, the
 * grid and its two-column table are built, and ScanPropertyString turns sProperty into rows of
 * (state type, value). Clicking a cell embeds a combo box or numeric control in that cell's edit
 * box, and their change events write straight into the current row of the shared table. The value
 * column holds an ObjectPropertyType for enumerated types and a numeric string for type 11, and
 * BuildPropertyString relies on that split when it serialises the rows.
 */
using System;
using System.Windows.Forms;
using System.Data;

namespace DrataVan
{
	/// <summary>
	/// Summary description for frmEVPPropertyStateList.
	/// </summary>
	public partial class frmEVPPropertyStateList : DatatypeBaseForm
	{
        /// <summary>
        /// Result of the last hit test on the grid, kept so the clicked row and column stay at
        /// hand.
        /// </summary>
        private DataGrid.HitTestInfo hitTestGrid;
        private DataGrid dataGrid;
        private DataGridTableStyle dataGridStyle;
        private DataGridTextBoxColumn dataType;
        private DataGridTextBoxColumn dataValue;
        /// <summary>
        /// Editors built in code rather than in the designer; the two combos share one change
        /// handler and are moved into the grid cell on each click.
        /// </summary>
        private ComboBox cbbType;
        private ComboBox cbbValue;
        private ExtendedComponents.ExtNumericUpDown nudValue;
        private System.Windows.Forms.Button bu_Cancel;
        private System.Windows.Forms.Button bu_OK;
        private System.Windows.Forms.Panel pa_Seperator_001;
        private System.Windows.Forms.ImageList ilButtonPics;
        private System.Windows.Forms.Button bu_Del;
        private System.Windows.Forms.Button bu_Add;
        private System.ComponentModel.IContainer components;

		/// <summary>
		/// Parses sProperty into table rows, which needs BuildGrid to have run first. Each
		/// element's tag is read as the up to two characters after its first '[' with a trailing
		/// ']' trimmed, so "[7] 2" gives tag "7" and value "2", and "[10] x" gives tag "10".
		/// Returns true whether or not any rows were added.
		/// </summary>
		protected override bool ScanPropertyString()
		{
            // An empty or "---" value counts as an empty list and is normalised to "".
            if ((sProperty == null) || (sProperty == "") || (sProperty == "---"))
            {
                sProperty = "";
                return true;
            }
            sProperty = DeleteOuterBrackets(sProperty);

            // Removing the outer brackets can leave nothing, which is treated the same as an empty
            // value.
            if((sProperty == null) || (sProperty == "") || (sProperty == "---"))
            {
                sProperty = "";
                return true;
            }

            string[] sSeq = ScanSequence(sProperty);
            if(sSeq != null)
            {
                foreach (string s in sSeq)
                {
                    string sEl = DeleteUnusedBrackets(s);
                    // IndexOf searches only the first character, so with no leading '[' it yields
                    // -1 and the substring starts at 0. A too-short element makes Substring throw,
                    // which ends parsing; the load handler swallows that and keeps the rows added
                    // so far.
                    string sType = sEl.Substring(sEl.IndexOf("[", 0, 1)+1, 2);
                    string sVal = sEl.Substring(sEl.IndexOf("]", 0)+1);
                    sType = sType.TrimEnd(new char[]{']'} );
                    sVal = sVal.Trim();

                    int iType = 0;
                    // State 0 is the starting type, replaced by a lookup on the tag's number or,
                    // if it is not numeric, its name.
                    ObjectPropertyType oType = BACnetPropertyStates.GetState(0);
                    if (IsNumeric(sType))
                    {
                        iType = int.Parse(sType);
                        oType = BACnetPropertyStates.GetState(iType);
                    }
                    else
                    {
                        oType = BACnetPropertyStates.GetState(sType);
                    }

                    // Unsigned16 entries keep their value as a numeric string; anything
                    // non-numeric becomes "0".
                    if (oType.type == 11)  //Nummeric
                    {
                        string sNum = "0";
                        if (IsNumeric(sVal)) sNum = sVal;
                        AddRow(oType, sNum);
                    }
                    else
                    {
                        // Enumerated entries are matched against the type's value list by number
                        // or by name.
                        ObjectPropertyType oVal;
                        if (IsNumeric(sVal))
                        {
                            oVal = GetValueObject(oType, int.Parse(sVal));
                        }
                        else
                        {
                            oVal = GetValueObject(oType, sVal);
                        }

                        // With no match, the first boolean entry is stored so the cell never holds
                        // null.
                        if (oVal == null)
                        {
                            oVal = BACnetBoolean.Boolean[0];
                        }

                        AddRow(oType, oVal);
                    }
                }
            }
            
            return true;
        }

        /// <summary>
        /// Writes each row as "([tag] value)" joined by commas inside one outer pair of brackets.
        /// Example: a row of state type 3 with a value whose type is 1, then a type 11 row holding
        /// "42", gives "(([3] 1),([11] 42))"; an empty table gives "()". Returns false only when
        /// sProperty is null.
        /// </summary>
        protected override bool BuildPropertyString()
        {
            if (sProperty == null) return false;

            //PropertyStates ::= SEQUENCE OF PropertyState (mindestens 1x) 
			//  PropertyState ::= CHOICE ( booleanValue [0] BOOLEAN ( True / False ),
			//                             binaryValue  [1] BinaryPV ( Inactive / Active ), 
			//                             eventType    [2] EventType ( change-of-bitstring / change-of-state /... ), 
			//                             polarity     [3] Polarity ( NORMAL / REVERSE ), 
			//                             programChange[4] ProgramRequest (ready / load / run /...), 
			//                             programState [5] ProgramState ( idle / loading / running /...), 
			//                             reasonForHalt[6] ProgramError ( normal / io-faild / ....),
			//                             reliability  [7] Reliability ( NO-FAULT-DETECTED /...), 
			//                             state        [8] EventState ( normal, fault, ..),
			//                             systemStatus [9] DeviceStatus ( operational / ...),
			//                             units        [10] EngineeringUnits ( degrees-Celsius /...),
			//                             unsigned16   [11] Unsigned16)
            //  PropertyState ( EnumeratedValue / Unsigned16 )
            sProperty = "(";
            foreach(DataRow row in dtData.Rows)
            {
                sProperty += "([";
                int oType = 0;
                // A null type cell is written as tag 0.
                ObjectPropertyType oTyp = (ObjectPropertyType)row[0];
                if (oTyp != null)
                {
                    oType = oTyp.type;
                }
                sProperty += Convert.ToString(oType);
                sProperty += "] ";

                oTyp = null;
                string oVal = "0";
                // An enumerated value is written as its number; otherwise the cell is cast to
                // string, which holds because numeric values are only ever stored as strings.
                object o = row[1];
                if (o.GetType() == typeof(ObjectPropertyType))
                {
                    oTyp = (ObjectPropertyType)o;
                }
                else
                {
                    oVal = (string)o;
                }

                if (oTyp != null)
                {
                    oVal = Convert.ToString(oTyp.type);
                }
                sProperty += oVal;

                sProperty += "),";
            }

            //Letztes Komma löschen
            if ((sProperty != "") && (sProperty[sProperty.Length - 1] == ',')) 
                sProperty = sProperty.Remove(sProperty.Length - 1, 1);

            //schließende Klammer setzen
            sProperty += ")";

            return true;
        }

        /// <summary>
        /// The grid binds through these names: the table style's MappingName and the grid's
        /// DataMember must both stay "myDT".
        /// </summary>
        private DataSet dsData = new DataSet("myDs");
        private DataTable dtData = new DataTable("myDT");

        /// <summary>
        /// The combos and numeric control are created here but only become visible once a cell
        /// click places them inside a column's edit box.
        /// </summary>
        public frmEVPPropertyStateList()
		{
			InitializeComponent();
			ToFlatStyle(this.Controls);

            dataGridStyle = new DataGridTableStyle();
            dataType = new DataGridTextBoxColumn();
            dataValue = new DataGridTextBoxColumn();

            cbbType = new ComboBox();
            cbbType.DropDownStyle = ComboBoxStyle.DropDownList;
            cbbType.SelectedIndexChanged += new EventHandler(cbbSelectedIndexChanged);

            cbbValue = new ComboBox();
            cbbValue.DropDownStyle = ComboBoxStyle.DropDownList;
            cbbValue.SelectedIndexChanged += new EventHandler(cbbSelectedIndexChanged);

            nudValue = new ExtendedComponents.ExtNumericUpDown();
            // Raises the upper bound so any int value can be edited.
            nudValue.Maximum = int.MaxValue;
            nudValue.ValueChanged += new EventHandler(nudValueChanged);

		}

		/// <summary> 
		/// Bereinigung der verwendeten Ressourcen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only managed components are released on an explicit dispose; the base class handles
			// the rest.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        /// <summary>
        /// The order matters: the combo list and the grid table must exist before parsing, since
        /// AddRow returns null without adding anything when the data set has no table. Any
        /// exception while parsing is swallowed, leaving whatever rows were already added.
        /// </summary>
        private void frmEVPPropertyStateList_Load(object sender, EventArgs e)
        {
            foreach (ObjectPropertyType op in BACnetPropertyStates.states)
            {
                cbbType.Items.Add(op);
            }
            BuildGrid();
            try
            {
                ScanPropertyString();
            }
            catch
            { }
        }

        /// <summary>
        /// Builds the grid style and the bound table once; calling it again would add dtData to the
        /// data set a second time and throw.
        /// </summary>
        protected void BuildGrid()
        {
            dataGridStyle.PreferredRowHeight = 24;
            dataGridStyle.MappingName = "myDT";
            dataGrid.TableStyles.Add(dataGridStyle);
            dataType.HeaderText = "Type";
            dataType.MappingName = "type";
            dataType.Width = 160;
            dataGridStyle.GridColumnStyles.Add(dataType);

            dataValue.HeaderText = "Value";
            dataValue.MappingName = "value";
            dataValue.Width = 160;
            dataGridStyle.GridColumnStyles.Add(dataValue);

            dsData.Tables.Add(dtData);
            // Both columns are typed as Object so a cell can hold either an ObjectPropertyType or
            // a numeric string.
            DataColumn dc = new DataColumn("type", System.Type.GetType("System.Object"));
            dtData.Columns.Add(dc);
            dc = new DataColumn("value", System.Type.GetType("System.Object"));
            dtData.Columns.Add(dc);
            dataGrid.DataMember = "myDT";
            dataGrid.DataSource = dsData;
        }

        /// <summary>
        /// Puts the right editor into the clicked cell and preselects the cell's current value. The
        /// change handlers then write to dataGrid.CurrentCell, so they assume the click also made
        /// this cell current.
        /// </summary>
        private void dataGrid_MouseUp(object sender, MouseEventArgs e)
        {

            hitTestGrid = dataGrid.HitTest(e.X, e.Y);
            if (hitTestGrid != null)
            {
                // Clicks on headers or outside the rows report -1 and are ignored.
                if ((hitTestGrid.Column == -1) || (hitTestGrid.Row == -1)) return;

                switch (hitTestGrid.Column)
                {
                    case 0:      // Type
                        dataType.TextBox.Controls.Clear();
                        dataType.TextBox.Controls.Add(cbbType);
                        // Matches by display text; setting SelectedIndex to a new index fires
                        // cbbSelectedIndexChanged, which writes that item back into the cell.
                        for (int i = 0; i < cbbType.Items.Count; i++)
                        {
                            if (cbbType.Items[i].ToString() == dataGrid[hitTestGrid.Row, hitTestGrid.Column].ToString())
                            {
                                cbbType.SelectedIndex = i;
                                break;
                            }
                        }
                        break;
                    case 1:     // Value
                        // Reads the row's type from the table by the grid row number, which
                        // assumes grid and table row order agree; sorting is switched off in the
                        // designer.
                        ObjectPropertyType oType = (ObjectPropertyType)dsData.Tables["myDT"].Rows[hitTestGrid.Row]
                            [hitTestGrid.Column - 1];
                        if (oType.type == 11)  // Numeric
                        {
                            string item = dataGrid[hitTestGrid.Row, hitTestGrid.Column].ToString();
                            if (IsNumeric(item))
                            {
                                // Setting Value fires ValueChanged when it differs, which writes
                                // the number back into the current cell.
                                nudValue.Value = int.Parse(item);
                            }
                            dataValue.TextBox.Controls.Clear();
                            dataValue.TextBox.Controls.Add(nudValue);
                        }
                        else
                        {
                            // Refilling the list for this row's type means the value combo always
                            // offers only that type's members.
                            LoadCbbValue(oType);
                            // When no item text matches the cell, the first item is selected,
                            // which writes it into the cell through the change handler.
                            int iSel = 0;
                            for (int i = 0; i < cbbValue.Items.Count; i++)
                            {
                                string item = cbbValue.Items[i].ToString();
                                string itemGrid = dataGrid[hitTestGrid.Row, hitTestGrid.Column].ToString();
                                if (string.Compare(item, itemGrid) == 0)
                                {
                                    iSel = i;
                                    break;
                                }
                            }
                            cbbValue.SelectedIndex = iSel;
                            dataValue.TextBox.Controls.Clear();
                            dataValue.TextBox.Controls.Add(cbbValue);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Appends a default row of state 0 with the first boolean entry, shown with a wait cursor
        /// that is then restored.
        /// </summary>
        private DataRow AddRow()
        {
            if ((dsData == null) || (dsData.Tables.Count < 1)) return null;

            System.Windows.Forms.Cursor c = this.Cursor;
            this.Cursor = Cursors.WaitCursor;
            dtData.BeginLoadData();
            DataRow r = dtData.NewRow();
            r["type"] = BACnetPropertyStates.GetState(0);
            r["value"] = BACnetBoolean.Boolean[0];
            dtData.Rows.Add(r);
            dtData.EndLoadData();
            this.Cursor = c;
            return r;
        }
        /// <summary>
        /// Appends a row with the given type and value; as with the default overload, nothing is
        /// added and null is returned if the data set has no table.
        /// </summary>
        private DataRow AddRow(ObjectPropertyType type, object val)
        {
            if ((dsData == null) || (dsData.Tables.Count < 1)) return null;

            System.Windows.Forms.Cursor c = this.Cursor;
            this.Cursor = Cursors.WaitCursor;
            dtData.BeginLoadData();
            DataRow r = dtData.NewRow();
            r["type"] = type;
            r["value"] = val;
            dtData.Rows.Add(r);
            dtData.EndLoadData();
            this.Cursor = c;
            return r;
        }

        /// <summary>
        /// Fills cbbValue with the members for a state tag 0 to 10. Any other tag, including 11 for
        /// Unsigned16, leaves it empty. The lookup helpers below call this too, so every lookup
        /// also replaces the combo's contents.
        /// </summary>
        private void LoadCbbValue(ObjectPropertyType oType)
        {
            cbbValue.Items.Clear();

            switch (oType.type)
            {
                case 0:  //Boolean
                    foreach (ObjectPropertyType op in BACnetBoolean.Boolean)
                    {
                        cbbValue.Items.Add(op);
                    }
                    break;
                case 1:  //BinaryPV
                    foreach (ObjectPropertyType op in BACnetBinaryPV.Binary)
                    {
                        cbbValue.Items.Add(op);
                    }
                    break;
                case 2:  //EventType
                    foreach (ObjectPropertyType op in BACnetEventTypes.EventTypes)
                    {
                        cbbValue.Items.Add(op);
                    }
                    break;
                case 3:  //Polarity
                    foreach (ObjectPropertyType op in BACnetPolarity.Polarity)
                    {
                        cbbValue.Items.Add(op);
                    }
                    break;
                case 4:  //ProgramRequest
                    foreach (ObjectPropertyType op in BACnetProgramRequest.Request)
                    {
                        cbbValue.Items.Add(op);
                    }
                    break;
                case 5:  //ProgramState
                    foreach (ObjectPropertyType op in BACnetProgramState.State)
                    {
                        cbbValue.Items.Add(op);
                    }
                    break;
                case 6:  //ProgramError
                    foreach (ObjectPropertyType op in BACnetProgramError.Error)
                    {
                        cbbValue.Items.Add(op);
                    }
                    break;
                case 7:  //Reliability
                    foreach (ObjectPropertyType op in BACnetReliability.Reliability)
                    {
                        cbbValue.Items.Add(op);
                    }
                    break;
                case 8:  //EventState
                    foreach (ObjectPropertyType op in BACnetEventState.State)
                    {
                        cbbValue.Items.Add(op);
                    }
                    break;
                case 9:  //DeviceStatus
                    foreach (ObjectPropertyType op in BACnetDeviceStatus.Status)
                    {
                        cbbValue.Items.Add(op);
                    }
                    break;
                case 10:  //EngineeringUnits
                    foreach (ObjectPropertyType op in BACnetEngineeringUnits.Units)
                    {
                        cbbValue.Items.Add(op);
                    }
                    break;
                default:  //Numeric
                    break;
            }
        }
        /// <summary>
        /// Returns the name of the member whose number equals val in the given type's list, or ""
        /// when none matches.
        /// </summary>
        private string GetValueString(ObjectPropertyType oType, int val)
        {
            string name = "";
            LoadCbbValue(oType);

            for (int zaehl = 0; zaehl < cbbValue.Items.Count; zaehl++)
            {
                ObjectPropertyType op = (ObjectPropertyType)cbbValue.Items[zaehl];
                if (op.type == val)
                {
                    return op.name;
                }
            }
            return name;
        }
        /// <summary>
        /// Returns the number of the member whose name equals val exactly, or 0 when none matches.
        /// </summary>
        private int GetValueType(ObjectPropertyType oType, string val)
        {
            int type = 0;
            LoadCbbValue(oType);

            for (int zaehl = 0; zaehl < cbbValue.Items.Count; zaehl++)
            {
                ObjectPropertyType op = (ObjectPropertyType)cbbValue.Items[zaehl];
                if (string.Compare(op.name, val) == 0)
                {
                    return op.type;
                }
            }
            return type;
        }
        /// <summary>
        /// Returns the member whose number equals val, or null when there is none, including for
        /// Unsigned16 where the list is empty.
        /// </summary>
        private ObjectPropertyType GetValueObject(ObjectPropertyType oType, int val)
        {
            LoadCbbValue(oType);

            for (int zaehl = 0; zaehl < cbbValue.Items.Count; zaehl++)
            {
                ObjectPropertyType op = (ObjectPropertyType)cbbValue.Items[zaehl];
                if (op.type == val)
                {
                    return op;
                }
            }
            return null;
        }
        /// <summary>
        /// Name lookup uses an ordinal, case-sensitive string.Compare, so "Active" and "active"
        /// differ.
        /// </summary>
        private ObjectPropertyType GetValueObject(ObjectPropertyType oType, string val)
        {
            LoadCbbValue(oType);

            for (int zaehl = 0; zaehl < cbbValue.Items.Count; zaehl++)
            {
                ObjectPropertyType op = (ObjectPropertyType)cbbValue.Items[zaehl];
                if (string.Compare(op.name, val) == 0)
                {
                    return op;
                }
            }
            return null;
        }

        /// <summary>
        /// Stores the chosen item in the current cell. When the type changes, the value cell is
        /// converted to fit the new type so type and value stay consistent.
        /// </summary>
        private void cbbSelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox cbb = null;
            // An exact type check: a combo subclass would not be treated as a combo here.
            if (sender.GetType() == typeof(ComboBox)) cbb = (ComboBox)sender;

            if (cbb != null)
            {
                dsData.Tables["myDT"].Rows[dataGrid.CurrentCell.RowNumber]
                    [dataGrid.CurrentCell.ColumnNumber] = cbb.SelectedItem;
            }

            if (cbb == cbbType)
            {
                ObjectPropertyType oType = (ObjectPropertyType)cbbType.SelectedItem;

                // The value cell is the column to the right of the type cell just changed.
                object o = dsData.Tables["myDT"].Rows[dataGrid.CurrentCell.RowNumber]
                        [dataGrid.CurrentCell.ColumnNumber + 1];
                ObjectPropertyType oVal = null;
                string oNum = "0";
                if (o.GetType() == typeof(ObjectPropertyType))
                {
                    oVal = (ObjectPropertyType)o;
                }
                else
                {
                    oNum = (string)o;
                }
                
                // Switching to Unsigned16 turns an enumerated value into its number as a string,
                // for example a member with type 2 becomes "2"; a numeric string is kept.
                if (oType.type == 11)  // Numeric
                {
                    if (oVal != null)
                    {
                        dsData.Tables["myDT"].Rows[dataGrid.CurrentCell.RowNumber][dataGrid.CurrentCell.ColumnNumber + 1] =
                            Convert.ToString(oVal.type);
                    }
                    else
                    {
                        dsData.Tables["myDT"].Rows[dataGrid.CurrentCell.RowNumber][dataGrid.CurrentCell.ColumnNumber + 1] =
                            oNum;
                    }
                }
                else
                {
                    // Switching to an enumerated type keeps the same number if the new list has
                    // it. Otherwise it falls back to the list's member 0, and if that is missing
                    // too, to the first boolean entry.
                    if (oVal != null)
                    {
                        ObjectPropertyType oPerTyp = GetValueObject((ObjectPropertyType)cbbType.SelectedItem,
                            oVal.type);
                        if (oPerTyp != null) dsData.Tables["myDT"].Rows[dataGrid.CurrentCell.RowNumber]
                            [dataGrid.CurrentCell.ColumnNumber + 1] = oPerTyp;
                        else
                        {
                            oPerTyp = GetValueObject((ObjectPropertyType)cbbType.SelectedItem, 0);
                            if (oPerTyp == null)
                            {
                                oPerTyp = BACnetBoolean.Boolean[0];
                            };

                            dsData.Tables["myDT"].Rows[dataGrid.CurrentCell.RowNumber][dataGrid.CurrentCell.ColumnNumber + 1] =
                            oPerTyp;
                        }
                    }
                    else
                    {
                        // A numeric string moved to an enumerated type is looked up by its number,
                        // with the same fallbacks as above.
                        int iNum = int.Parse(oNum);
                        ObjectPropertyType oPerTyp = GetValueObject((ObjectPropertyType)cbbType.SelectedItem, iNum);
                        if (oPerTyp != null) dsData.Tables["myDT"].Rows[dataGrid.CurrentCell.RowNumber]
                            [dataGrid.CurrentCell.ColumnNumber + 1] = oPerTyp;
                        else
                        {
                            oPerTyp = GetValueObject((ObjectPropertyType)cbbType.SelectedItem, 0);
                            if (oPerTyp == null)
                            {
                                oPerTyp = BACnetBoolean.Boolean[0];
                            };

                            dsData.Tables["myDT"].Rows[dataGrid.CurrentCell.RowNumber][dataGrid.CurrentCell.ColumnNumber + 1] =
                            oPerTyp;
                        }

                    }

                }
            }

        }

        /// <summary>
        /// Writes the control's value into the current cell as a string, matching how
        /// ScanPropertyString stores Unsigned16 values.
        /// </summary>
        private void nudValueChanged(object sender, EventArgs e)
        {
            if (sender is NumericUpDown)
            {
                NumericUpDown nLabel = (NumericUpDown)sender;
                dsData.Tables["myDT"].Rows[dataGrid.CurrentCell.RowNumber]
                    [dataGrid.CurrentCell.ColumnNumber] = nLabel.Value.ToString();
            }
        }

        /// <summary>
        /// A new row always starts as state 0 with the first boolean entry.
        /// </summary>
        private void bu_Add_Click(object sender, EventArgs e)
        {
            AddRow();
        }

        /// <summary>
        /// Rows are never accepted, so Delete removes an added row from the table at once rather
        /// than leaving it marked as deleted.
        /// </summary>
        private void bu_Del_Click(object sender, EventArgs e)
        {
            if( (dsData != null) && (dsData.Tables.Count > 0) && (dataGrid.CurrentRowIndex >= 0) )
                dsData.Tables["myDT"].Rows[dataGrid.CurrentRowIndex].Delete();
        }

        /// <summary>
        /// The string is rebuilt before DialogResult is set, so the caller reads the edited value
        /// after the dialog closes.
        /// </summary>
        private void bu_OK_Click(object sender, EventArgs e)
        {
            BuildPropertyString();
            this.DialogResult = DialogResult.OK;
        }

	}
}
