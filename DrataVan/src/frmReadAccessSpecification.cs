/*
 * Edits a read-access specification string held in sProperty: an object identifier (object type
 * and instance number) followed by a list of property references, each with an optional array
 * index. On Load the grid is built, then ScanPropertyString parses sProperty into the object
 * combo, the instance box and grid rows; OK calls BuildPropertyString to write them back as text.
 * Grid cells are edited by placing cbbType or nudUnsValue inside the column text box on mouse up,
 * and their change handlers write into the row at the grid's current cell.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using DrataVan.Strings;

namespace DrataVan
{
	public class frmReadAccessSpecification : DatatypeBaseForm
	{
		private	DataGrid.HitTestInfo			hitTestGrid;
		private DataGrid dataGrid;
		private DataGridTableStyle dataGridStyle;
		private DataGridTextBoxColumn dataType;
		private DataGridTextBoxColumn dataValue;
		/// <summary>
		/// The table name "myDT" must match the grid style's MappingName, the grid's DataMember and
		/// every Tables["myDT"] lookup below.
		/// </summary>
		private DataSet dsData = new DataSet("myDs");
		private DataTable dtData = new DataTable("myDT");
		/// <summary>
		/// Stays false until BuildGrid runs, so handlers fired during construction (such as setting
		/// cbbObject.SelectedIndex) skip grid work.
		/// </summary>
		private bool isGridDone;
		private System.Windows.Forms.ComboBox cbbType;
		/// <summary>
		/// Range -1 to int.MaxValue; -1 means no array index, and BuildPropertyString leaves out an
		/// index of "-1".
		/// </summary>
		private ExtendedComponents.ExtNumericUpDown nudUnsValue;
		/// <summary>
		/// Sentinel shown as "---" with type -1: the first object entry, and the property of rows
		/// added by the Add button.
		/// </summary>
		private ObjectPropertyType objEmpty;
		/// <summary>
		/// Last accepted object, restored when the user cancels an object change that would affect
		/// existing rows.
		/// </summary>
		private ObjectPropertyType objOld;
		private System.Windows.Forms.Panel pa_Seperator_001;
		private System.Windows.Forms.Button bu_Cancel;
		private System.Windows.Forms.Button bu_OK;
		private ExtendedComponents.ExtNumericUpDown nudObjInst;
		private System.Windows.Forms.Label txtObject;
		private System.Windows.Forms.Label txtInstance;
		private System.Windows.Forms.ComboBox cbbObject;
		private System.Windows.Forms.Button bu_Add;
		private System.Windows.Forms.ImageList ilButtonPics;
		private System.Windows.Forms.Button bu_Del;
		private System.Windows.Forms.Panel panel1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		public frmReadAccessSpecification()
		{
			InitializeComponent();
			ToFlatStyle(this.Controls);

			isGridDone = false;

			dataGridStyle = new DataGridTableStyle();
			dataType = new DataGridTextBoxColumn();
			dataValue = new DataGridTextBoxColumn();
			cbbType = new ComboBox();
			cbbType.DropDownStyle = ComboBoxStyle.DropDownList;
			cbbType.SelectedIndexChanged +=new EventHandler(cbbSelectedIndexChanged);
			nudUnsValue = new ExtendedComponents.ExtNumericUpDown();
			nudUnsValue.Maximum = int.MaxValue;
			nudUnsValue.Minimum = -1;
			nudUnsValue.Value = -1;
			nudUnsValue.TextChanged +=new EventHandler(nudValueChanged);
			
			objEmpty = new ObjectPropertyType("---", -1);
			cbbObject.Items.Add(objEmpty);
			foreach(ObjectPropertyType obj in BACnetObjects.objects)
				cbbObject.Items.Add(obj);
			// This fires cbbObject_SelectedIndexChanged; with isGridDone still false, it only sets
			// enable states and leaves cbbType empty, because objEmpty has type -1.
			cbbObject.SelectedIndex = 0;
			nudObjInst.Enabled = false;
			
			objOld = objEmpty;
		}

		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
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
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmReadAccessSpecification));
			this.pa_Seperator_001 = new System.Windows.Forms.Panel();
			this.bu_Cancel = new System.Windows.Forms.Button();
			this.bu_OK = new System.Windows.Forms.Button();
			this.cbbObject = new System.Windows.Forms.ComboBox();
			this.nudObjInst = new ExtendedComponents.ExtNumericUpDown();
			this.txtObject = new System.Windows.Forms.Label();
			this.txtInstance = new System.Windows.Forms.Label();
			this.dataGrid = new System.Windows.Forms.DataGrid();
			this.bu_Add = new System.Windows.Forms.Button();
			this.ilButtonPics = new System.Windows.Forms.ImageList(this.components);
			this.bu_Del = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this.nudObjInst)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataGrid)).BeginInit();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// pa_Seperator_001
			// 
			this.pa_Seperator_001.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pa_Seperator_001.Location = new System.Drawing.Point(8, 328);
			this.pa_Seperator_001.Name = "pa_Seperator_001";
			this.pa_Seperator_001.Size = new System.Drawing.Size(368, 4);
			this.pa_Seperator_001.TabIndex = 19;
			// 
			// bu_Cancel
			// 
			this.bu_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bu_Cancel.Location = new System.Drawing.Point(296, 344);
			this.bu_Cancel.Name = "bu_Cancel";
			this.bu_Cancel.TabIndex = 23;
			this.bu_Cancel.Text = "Cancel";
			// 
			// bu_OK
			// 
			this.bu_OK.Location = new System.Drawing.Point(216, 344);
			this.bu_OK.Name = "bu_OK";
			this.bu_OK.TabIndex = 22;
			this.bu_OK.Text = "OK";
			this.bu_OK.Click += new System.EventHandler(this.bu_OK_Click);
			// 
			// cbbObject
			// 
			this.cbbObject.Location = new System.Drawing.Point(16, 32);
			this.cbbObject.Name = "cbbObject";
			this.cbbObject.Size = new System.Drawing.Size(152, 21);
			this.cbbObject.TabIndex = 24;
			this.cbbObject.Text = "---";
			this.cbbObject.SelectedIndexChanged += new System.EventHandler(this.cbbObject_SelectedIndexChanged);
			// 
			// nudObjInst
			// 
			this.nudObjInst.Location = new System.Drawing.Point(200, 32);
			this.nudObjInst.Maximum = new System.Decimal(new int[] {
                                                                       4194302,
                                                                       0,
                                                                       0,
                                                                       0});
			this.nudObjInst.Name = "nudObjInst";
			this.nudObjInst.TabIndex = 25;
			// 
			// txtObject
			// 
			this.txtObject.Location = new System.Drawing.Point(16, 8);
			this.txtObject.Name = "txtObject";
			this.txtObject.Size = new System.Drawing.Size(100, 16);
			this.txtObject.TabIndex = 26;
			this.txtObject.Text = "Object:";
			// 
			// txtInstance
			// 
			this.txtInstance.Location = new System.Drawing.Point(200, 8);
			this.txtInstance.Name = "txtInstance";
			this.txtInstance.Size = new System.Drawing.Size(100, 16);
			this.txtInstance.TabIndex = 27;
			this.txtInstance.Text = "Instance No.:";
			// 
			// dataGrid
			// 
			this.dataGrid.AllowSorting = false;
			this.dataGrid.BackgroundColor = System.Drawing.SystemColors.Window;
			this.dataGrid.CaptionText = "List of Property References";
			this.dataGrid.DataMember = "";
			this.dataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGrid.Location = new System.Drawing.Point(0, 0);
			this.dataGrid.Name = "dataGrid";
			this.dataGrid.ReadOnly = true;
			this.dataGrid.Size = new System.Drawing.Size(360, 216);
			this.dataGrid.TabIndex = 2;
			this.dataGrid.MouseUp += new System.Windows.Forms.MouseEventHandler(this.dataGrid_MouseUp);
			// 
			// bu_Add
			// 
			this.bu_Add.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.bu_Add.ImageIndex = 0;
			this.bu_Add.ImageList = this.ilButtonPics;
			this.bu_Add.Location = new System.Drawing.Point(8, 296);
			this.bu_Add.Name = "bu_Add";
			this.bu_Add.Size = new System.Drawing.Size(89, 25);
			this.bu_Add.TabIndex = 43;
			this.bu_Add.Text = "Add";
			this.bu_Add.Click += new System.EventHandler(this.bu_Add_Click);
			// 
			// ilButtonPics
			// 
			this.ilButtonPics.ImageSize = new System.Drawing.Size(15, 15);
			this.ilButtonPics.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilButtonPics.ImageStream")));
			this.ilButtonPics.TransparentColor = System.Drawing.Color.Aqua;
			// 
			// bu_Del
			// 
			this.bu_Del.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.bu_Del.ImageIndex = 2;
			this.bu_Del.ImageList = this.ilButtonPics;
			this.bu_Del.Location = new System.Drawing.Point(112, 296);
			this.bu_Del.Name = "bu_Del";
			this.bu_Del.Size = new System.Drawing.Size(88, 25);
			this.bu_Del.TabIndex = 44;
			this.bu_Del.Text = "Delete";
			this.bu_Del.Click += new System.EventHandler(this.bu_Del_Click);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.dataGrid);
			this.panel1.Location = new System.Drawing.Point(16, 72);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(360, 216);
			this.panel1.TabIndex = 45;
			// 
			// frmReadAccessSpecification
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.bu_Cancel;
			this.ClientSize = new System.Drawing.Size(386, 375);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.bu_Del);
			this.Controls.Add(this.txtInstance);
			this.Controls.Add(this.txtObject);
			this.Controls.Add(this.nudObjInst);
			this.Controls.Add(this.cbbObject);
			this.Controls.Add(this.bu_Cancel);
			this.Controls.Add(this.bu_OK);
			this.Controls.Add(this.pa_Seperator_001);
			this.Controls.Add(this.bu_Add);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmReadAccessSpecification";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "ReadAccessSpecification";
			this.Load += new System.EventHandler(this.frmReadAccessSpecification_Load);
			((System.ComponentModel.ISupportInitialize)(this.nudObjInst)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataGrid)).EndInit();
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		protected override bool ScanPropertyString()
		{
			// Null, empty or "---" means no specification: sProperty is cleared and parsing counts
			// as successful.
			if(sProperty == null || sProperty == "" || sProperty == "---")
			{
				sProperty = "";
				return true;
			}

			sProperty = DeleteUnusedBrackets(sProperty);
			if(sProperty == null || sProperty == "" || sProperty == "---")
			{
				sProperty = "";
				return true;
			}

			// The text must split into exactly two elements, used as object identifier and
			// property list, the same shape BuildPropertyString writes.
			string[] sSt = ScanSequence(sProperty);
			if(sSt.Length != 2)
			{
				MessageBox.Show(this, DtStrings.ERR_PARSE_READ_ACC_SPEC, 
					DtStrings.WARNING_HEAD, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		
			string obj = DeleteUnusedBrackets(sSt[0]);
			string[] objs = ScanSequence(obj);
			// If the identifier does not split into two parts, the object and instance keep their
			// current values and parsing goes on.
			if(objs != null && objs.Length == 2)
			{
				ObjectPropertyType o;
				if(IsNumeric(objs[0]))
					o = BACnetObjects.GetObject(int.Parse(objs[0]));
				else
					o = BACnetObjects.GetObject(objs[0]);

				if(o == null)
				{
					MessageBox.Show(this, DtStrings.ERR_OBJTYPE_NOT_SUPPORTED, 
						DtStrings.WARNING_HEAD, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}

				// Fires the object change handler; objOld is still objEmpty and the grid has no
				// rows yet, so no prompt appears.
				cbbObject.SelectedItem = o;
				if(IsNumeric(objs[1]))
					nudObjInst.Value = int.Parse(objs[1]);
				else
					nudObjInst.Value = 0;
			}

			obj = DeleteOuterBrackets(sSt[1]);
			objs = ScanSequence(obj);
			if(objs != null)
			{
				foreach(string s in objs)
				{
					// Each reference becomes a property (by number or name) and an optional index
					// string, stored unchanged; unknown properties are skipped silently.
					string sss = DeleteUnusedBrackets(s);
					if(sss != null)
					{
						string[] ss = ScanSequence(sss);
						if(ss != null && ss.Length > 0)
						{
							ObjectPropertyType type;
							if(IsNumeric(ss[0]))
								type = BACnetProperties.GetProperty(int.Parse(ss[0]));
							else
								type = BACnetProperties.GetProperty(ss[0]);
							
							if(type != null)
							{
								if(ss.Length > 1)
									AddRow(type, ss[1]);
								else
									AddRow(type, "");
							}
						}
					}
				}
			}
			return true;
		}

		protected override bool BuildPropertyString()
		{
			// Returns false only for null; with "---" selected the result is an empty string.
			if(sProperty == null)
				return false;
			
			sProperty = "";
			// Example: object X, instance 3, rows P (not an array) and Q (array, index "2") give
			// "((X,3),((P),(Q,2)))"; with no rows the result is "((X,3),())".
			if(cbbObject.SelectedIndex > 0)
			{
				sProperty = "(";
				this.sProperty += "(" +
					cbbObject.SelectedItem.ToString() + "," +
					nudObjInst.Text + "),";

				sProperty += "(";
				foreach(DataRow dr in dtData.Rows)
				{
					ObjectPropertyType o = (ObjectPropertyType)dr[0];
					if(o != null && o != objEmpty)
					{
						sProperty += "(";
						sProperty += o.name;
						if(o.isArray)
						{
							// Index text is written only for array properties, and "" or "-1" is
							// left out.
							string arrayIndex = (string)dr[1];
							if(arrayIndex != "" && arrayIndex != "-1")
								sProperty += "," + arrayIndex;
						}
						sProperty += "),";
					}
				}
				// Removes the comma after the last reference; with no rows the last character is
				// "(" and nothing is removed.
				if(sProperty != "" && sProperty[sProperty.Length - 1] == ',')
					sProperty = sProperty.Remove(sProperty.Length - 1, 1);
				sProperty += ")";
				sProperty += ")";
			}
			return true;
		}

		private void bu_OK_Click(object sender, System.EventArgs e)
		{
			BuildPropertyString();
			DialogResult = DialogResult.OK;
		}

		private void frmReadAccessSpecification_Load(object sender, System.EventArgs e)
		{
			// BuildGrid must come first: AddRow returns null until the table is in dsData, and
			// isGridDone gates the handlers. Any exception while parsing (for example an instance
			// above nudObjInst's maximum of 4194302) is swallowed, so the form opens with what was
			// parsed so far.
			BuildGrid();
			try
			{
				ScanPropertyString();
			}catch 
			{
			}
		}

		#region Grid
		private DataRow AddRow()
		{
			// Returns null before BuildGrid has added the table.
			if(dsData == null || dsData.Tables.Count < 1)
				return null;

			Cursor oldCursor = Cursor;
			Cursor = Cursors.WaitCursor;
			dtData.BeginLoadData();
			DataRow dr = dtData.NewRow();
			dr["type"] = objEmpty;
			dr["value"] = "";

			dtData.Rows.Add(dr);

			dtData.EndLoadData();
			Cursor = oldCursor;
			return dr;
		}
		
		private DataRow AddRow(ObjectPropertyType type, string val)
		{
			if(dsData == null || dsData.Tables.Count < 1)
				return null;

			Cursor oldCursor = Cursor;
			Cursor = Cursors.WaitCursor;
			dtData.BeginLoadData();
			DataRow dr = dtData.NewRow();
			dr["type"] = type;
			dr["value"] = val;

			dtData.Rows.Add(dr);

			dtData.EndLoadData();
			Cursor = oldCursor;
			return dr;
		}

		/// <summary>
		/// Must run only once, since it adds dtData to dsData. Column order matters: code elsewhere
		/// reads the property from column 0 and the index from column 1.
		/// </summary>
		protected void BuildGrid()
		{
			dataGridStyle.PreferredRowHeight = 24;
			dataGridStyle.MappingName = "myDT";
			dataGrid.TableStyles.Add(dataGridStyle);

			dataType.HeaderText = "Property";
			dataType.MappingName = "type";
			dataType.Width = 140;
			dataGridStyle.GridColumnStyles.Add(dataType);

			dataValue.HeaderText = "Array Index";
			dataValue.MappingName = "value";
			dataValue.Width = 140;
			dataGridStyle.GridColumnStyles.Add(dataValue);

			dsData.Tables.Add(dtData);

			// Typed as Object so the column holds ObjectPropertyType items, which the grid shows
			// through ToString.
			DataColumn dcType = new DataColumn("type", Type.GetType("System.Object"));
			dtData.Columns.Add(dcType);

			DataColumn dcVal = new DataColumn("value", Type.GetType("System.String"));
			dtData.Columns.Add(dcVal);

			dataGrid.DataMember = "myDT";
			dataGrid.DataSource = dsData;
			isGridDone = true;
		}

		private void dataGrid_MouseUp(object sender, MouseEventArgs e)
		{
			hitTestGrid = dataGrid.HitTest(e.X, e.Y);

			if(hitTestGrid == null)
				return;

			// Clicks outside a data cell (headers, empty area) are ignored.
			if(hitTestGrid.Column == -1 || hitTestGrid.Row == -1)
				return;

			switch (hitTestGrid.Column)
			{
				case 0:
					// cbbType is hosted inside the column's text box, and the entry whose text
					// matches the cell is selected.
					dataType.TextBox.Controls.Clear();
					dataType.TextBox.Controls.Add(cbbType);
					for(int i = 0; i < cbbType.Items.Count; i++)
					{
						if(cbbType.Items[i].ToString() == dataGrid[hitTestGrid.Row,hitTestGrid.Column].ToString())
						{
							cbbType.SelectedIndex = i;
							break;
						}
					}
					break;
				case 1:
					dataValue.TextBox.Controls.Clear();
					// The property is read from the column to the left, and the grid row number is
					// used directly as the table row index.
					ObjectPropertyType type = (ObjectPropertyType)dsData.Tables["myDT"].Rows[hitTestGrid.Row][hitTestGrid.Column - 1];
					string sVal = dataGrid[hitTestGrid.Row,hitTestGrid.Column].ToString();
				
					// The index editor appears only for array properties; for other properties the
					// cell is left without an editor.
					if(type != null && type.isArray)
					{
						if(IsNumeric(sVal))
							nudUnsValue.Value = int.Parse(sVal);
						else
							nudUnsValue.Value = -1;
						dataValue.TextBox.Controls.Add(nudUnsValue);
					}
					
					break;
			}
		}
		#endregion

		private void cbbObject_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(cbbObject.SelectedIndex == 0)
				nudObjInst.Enabled = false;
			else
				nudObjInst.Enabled = true;
			
			ObjectPropertyType o = (ObjectPropertyType)cbbObject.SelectedItem;
			cbbType.Items.Clear();
			// cbbType is refilled with the properties listed for the chosen object type; "---"
			// leaves it empty.
			if(o != null && o.type > -1)
			{
				foreach(int i in ObjectProps.prop[o.type])
					cbbType.Items.Add(BACnetProperties.GetProperty(i));
				cbbType.SelectedIndex = 0;
			}
			if(isGridDone)
			{
				// Prompts only when switching from a real object to a different one while rows
				// exist. Yes clears the rows, No keeps them, and Cancel reselects objOld, which
				// re-enters this handler and then just keeps objOld.
				if(objOld != objEmpty && objOld != o)
				{
					if(dsData.Tables["myDT"].Rows.Count != 0)
					{
						switch(MessageBox.Show(this, DtStrings.ASK_OBJ_CHANGE_DEL_LIST,
							DtStrings.OBJ_CHANGED_HEAD, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation,MessageBoxDefaultButton.Button3))
						{
							case DialogResult.Yes:
								dsData.Tables["myDT"].Rows.Clear();
								objOld = o;
								break;
							case DialogResult.No:
								objOld = o;
								break;
							case DialogResult.Cancel:
								cbbObject.SelectedItem = objOld;
								break;
						}
					}
					else
						objOld = o;
				}else
				{
					objOld = o;
				}
			}

			bu_Add.Enabled = !(cbbObject.SelectedItem == objEmpty);
		}

		private void cbbSelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(!isGridDone)
				return;

			if(dsData.Tables["myDT"].Rows.Count == 0)
				return;

			// Only changes made while the combo has focus are written, so a selection set in code
			// from dataGrid_MouseUp does not overwrite the cell.
			if(!cbbType.Focused)
				return;			

			ComboBox cbb = null;

			if(sender.GetType() == typeof(ComboBox))
				cbb = (ComboBox)sender;

			if(cbb != null)
				dsData.Tables["myDT"].Rows[dataGrid.CurrentCell.RowNumber][dataGrid.CurrentCell.ColumnNumber] = cbb.SelectedItem;
		}

		private void nudValueChanged(object sender, System.EventArgs e)
		{
			if(sender is NumericUpDown)
			{
				NumericUpDown nud = (NumericUpDown)sender;
				if(!nud.Focused)
					return;

				// Stored as the decimal's text, for example 2 becomes "2".
				dsData.Tables["myDT"].Rows[dataGrid.CurrentCell.RowNumber][dataGrid.CurrentCell.ColumnNumber] = nud.Value.ToString();
			}
		}

		private void bu_Add_Click(object sender, System.EventArgs e)
		{
			AddRow();
		}

		private void bu_Del_Click(object sender, System.EventArgs e)
		{
			// Deletes the table row at the grid's current row index, if one is selected.
			if(dsData != null && dsData.Tables.Count > 0 && dataGrid.CurrentRowIndex >= 0)
				dsData.Tables["myDT"].Rows[dataGrid.CurrentRowIndex].Delete();
		}
	}
}
