/*
 * A modal dialog edits a list of VT classes in a DataGrid bound to a one-column DataTable whose
 * cells hold ObjectPropertyType objects. On Load the combo box is filled from
 * BACnetVTClass.vtclass, the grid is built, and the incoming string is parsed into rows. Clicking
 * a cell in the type column embeds the combo box, so a choice writes back to that cell. OK joins
 * the type names into "(a,b)" before closing.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.Resources;

using DrataVan.Strings;

namespace DrataVan
{
	public class frmBACnetVtClassList : DatatypeBaseForm
	{
		//Datagrid
		private System.Windows.Forms.DataGrid.HitTestInfo hitTestGrid;
		private System.Windows.Forms.DataGrid dataGrid;
		private System.Windows.Forms.DataGridTableStyle dataGridStyle;
		private System.Windows.Forms.DataGridTextBoxColumn dataType;
		private System.Windows.Forms.ComboBox cbbType;
		private System.Windows.Forms.Button bu_Cancel;
		private System.Windows.Forms.Button bu_OK;
		private System.Windows.Forms.Panel pa_Seperator_001;
		private System.Windows.Forms.Button bu_Del;
		private System.Windows.Forms.Button bu_Add;
		private System.Windows.Forms.ImageList ilButtonPics;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// BuildGrid must run before ScanPropertyString, because AddRow needs dtData inside dsData.
		/// Parse exceptions are swallowed, keeping the rows added so far.
		/// </summary>
		private void frmBACnetVtClassList_Load(object sender, System.EventArgs e)
		{
			// Load ComboBox
			foreach(ObjectPropertyType type in BACnetVTClass.vtclass)
			{
				cbbType.Items.Add(type);
			}

			// Initialize Grid
			BuildGrid();

			// Scan PropertyString
			try
			{
				ScanPropertyString();
			}
			catch
			{
			}
		}

		protected override bool ScanPropertyString()
		{
			//identified the empty string
			if(sProperty == null || sProperty == "" || sProperty == "---")
			{
				sProperty = "";
				return true;
			}

			// ckecks if there are bracketed brackets ( at the first and last position )
			sProperty = DeleteOuterBrackets(sProperty);

			//identified the empty string
			if(sProperty == null || sProperty == "" || sProperty == "---")
			{
				sProperty = "";
				return true;
			}

			// list auseinander nehmen
			string[] strLines = ScanSequence(sProperty);

			// Each element may be a number or a name for BACnetVTClass.GetClass; elements that
			// give null are skipped silently.
			if(strLines != null)
			{
				foreach(string strElement in strLines)
				{
					ObjectPropertyType oType = null;

					if(IsNumeric(strElement))
						oType = BACnetVTClass.GetClass(int.Parse(strElement));
					else{
						oType = BACnetVTClass.GetClass(strElement);
					}
					
					// String ins Grid uebertragen
					if(oType != null)
						AddRow(oType);
				}
			}
			return true;
		}

		protected override bool BuildPropertyString()
		{
			// A null sProperty returns false and stays null; otherwise the old text is replaced,
			// and an empty table yields "()".
			if(sProperty == null)
				return false;

			sProperty = "(";

			foreach(DataRow dr in dtData.Rows)
			{
				ObjectPropertyType type = (ObjectPropertyType)dr[0];
				if(type != null)
				{
					sProperty += type.name + ",";
				}
			}

			//remove a last comma
			if(sProperty != "" && sProperty[sProperty.Length - 1] == ',')
				sProperty = sProperty.Remove(sProperty.Length - 1, 1);

			sProperty += ")";
			return true;
		}

/// <summary>
/// The name "myDT" ties dtData to the style's MappingName, the grid's DataMember and the Rows
/// lookups.
/// </summary>
private System.Data.DataSet dsData = new System.Data.DataSet("myDs");
		private System.Data.DataTable dtData = new System.Data.DataTable("myDT");

		/// <summary>
		/// The styles and combo box are created here, outside InitializeComponent, so they exist
		/// before Load calls BuildGrid. DropDownList limits choices to the loaded classes.
		/// </summary>
		public frmBACnetVtClassList()
		{
			InitializeComponent();

			ToFlatStyle(this.Controls);	

			dataGridStyle = new System.Windows.Forms.DataGridTableStyle();

			dataType = new DataGridTextBoxColumn();

			cbbType = new ComboBox();
			cbbType.DropDownStyle = ComboBoxStyle.DropDownList;
			cbbType.SelectedIndexChanged += new System.EventHandler(this.cbbSelectedIndexChanged);
		}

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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmBACnetVtClassList));
			this.bu_Cancel = new System.Windows.Forms.Button();
			this.bu_OK = new System.Windows.Forms.Button();
			this.pa_Seperator_001 = new System.Windows.Forms.Panel();
			this.dataGrid = new System.Windows.Forms.DataGrid();
			this.bu_Del = new System.Windows.Forms.Button();
			this.bu_Add = new System.Windows.Forms.Button();
			this.ilButtonPics = new System.Windows.Forms.ImageList(this.components);
			((System.ComponentModel.ISupportInitialize)(this.dataGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// bu_Cancel
			// 
			this.bu_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bu_Cancel.Location = new System.Drawing.Point(168, 216);
			this.bu_Cancel.Name = "bu_Cancel";
			this.bu_Cancel.TabIndex = 1;
			this.bu_Cancel.Text = "Cancel";
			// 
			// bu_OK
			// 
			this.bu_OK.Location = new System.Drawing.Point(88, 216);
			this.bu_OK.Name = "bu_OK";
			this.bu_OK.TabIndex = 0;
			this.bu_OK.Text = "OK";
			this.bu_OK.Click += new System.EventHandler(this.bu_OK_Click);
			// 
			// pa_Seperator_001
			// 
			this.pa_Seperator_001.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pa_Seperator_001.Location = new System.Drawing.Point(8, 200);
			this.pa_Seperator_001.Name = "pa_Seperator_001";
			this.pa_Seperator_001.Size = new System.Drawing.Size(240, 4);
			this.pa_Seperator_001.TabIndex = 24;
			// 
			// dataGrid
			// 
			this.dataGrid.AllowSorting = false;
			this.dataGrid.BackgroundColor = System.Drawing.SystemColors.Window;
			this.dataGrid.CaptionText = "VT-Class";
			this.dataGrid.DataMember = "";
			this.dataGrid.Dock = System.Windows.Forms.DockStyle.Top;
			this.dataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGrid.Location = new System.Drawing.Point(0, 0);
			this.dataGrid.Name = "dataGrid";
			this.dataGrid.ReadOnly = true;
			this.dataGrid.Size = new System.Drawing.Size(250, 152);
			this.dataGrid.TabIndex = 2;
			this.dataGrid.MouseUp += new System.Windows.Forms.MouseEventHandler(this.dataGrid_MouseUp);
			// 
			// bu_Del
			// 
			this.bu_Del.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.bu_Del.ImageIndex = 2;
			this.bu_Del.ImageList = this.ilButtonPics;
			this.bu_Del.Location = new System.Drawing.Point(112, 160);
			this.bu_Del.Name = "bu_Del";
			this.bu_Del.Size = new System.Drawing.Size(88, 25);
			this.bu_Del.TabIndex = 42;
			this.bu_Del.Text = "Delete";
			this.bu_Del.Click += new System.EventHandler(this.bu_Del_Click);
			// 
			// bu_Add
			// 
			this.bu_Add.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.bu_Add.ImageIndex = 0;
			this.bu_Add.ImageList = this.ilButtonPics;
			this.bu_Add.Location = new System.Drawing.Point(8, 160);
			this.bu_Add.Name = "bu_Add";
			this.bu_Add.Size = new System.Drawing.Size(89, 25);
			this.bu_Add.TabIndex = 41;
			this.bu_Add.Text = "Add";
			this.bu_Add.Click += new System.EventHandler(this.bu_Add_Click);
			// 
			// ilButtonPics
			// 
			this.ilButtonPics.ImageSize = new System.Drawing.Size(15, 15);
			this.ilButtonPics.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilButtonPics.ImageStream")));
			this.ilButtonPics.TransparentColor = System.Drawing.Color.Aqua;
			// 
			// frmBACnetVtClassList
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.bu_Cancel;
			this.ClientSize = new System.Drawing.Size(250, 247);
			this.Controls.Add(this.bu_Add);
			this.Controls.Add(this.bu_Cancel);
			this.Controls.Add(this.bu_OK);
			this.Controls.Add(this.pa_Seperator_001);
			this.Controls.Add(this.dataGrid);
			this.Controls.Add(this.bu_Del);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmBACnetVtClassList";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "List of BACnetVTClass";
			this.Load += new System.EventHandler(this.frmBACnetVtClassList_Load);
			((System.ComponentModel.ISupportInitialize)(this.dataGrid)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Runs once from Load; a second call would throw because dtData already belongs to dsData.
		/// The object column keeps the ObjectPropertyType itself.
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

			dsData.Tables.Add(dtData);

			DataColumn dcType = new DataColumn("type", Type.GetType("System.Object"));

			dtData.Columns.Add(dcType);

			dataGrid.DataMember = "myDT";
			dataGrid.DataSource = dsData;
		}

		private void dataGrid_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			hitTestGrid = dataGrid.HitTest(new Point(e.X, e.Y));
			if(hitTestGrid != null)
			{
				// A hit on a header or outside the cells reports -1 and is ignored.
				if(hitTestGrid.Column == -1 || hitTestGrid.Row == -1)
					return;

				switch(hitTestGrid.Column){
					case 0:
						// The combo box is hosted in the column's edit box and preselected by
						// matching text; setting SelectedIndex fires cbbSelectedIndexChanged,
						// which writes the same item back.
						dataType.TextBox.Controls.Clear();
						dataType.TextBox.Controls.Add(cbbType);

						for(int i=0; i<cbbType.Items.Count; i++)
						{
							if(cbbType.Items[i].ToString() == dataGrid[hitTestGrid.Row, hitTestGrid.Column].ToString())
							{
								cbbType.SelectedIndex = i;
								break;
							}
						}
						break;
					default:
						break;
				}
			}
		}

		/// <summary>
		/// New rows default to class 0; both overloads return null while dsData holds no table.
		/// </summary>
		private DataRow AddRow()
		{
			if (dsData == null || dsData.Tables.Count < 1)
				return null;

			Cursor cTemp = this.Cursor;
			this.Cursor = Cursors.WaitCursor;

			dtData.BeginLoadData();
			DataRow dr = dtData.NewRow();
			
			dr["type"] = BACnetVTClass.GetClass(0);			

			dtData.Rows.Add(dr);
			dtData.EndLoadData();

			this.Cursor = cTemp;
			return dr;
		}

		private DataRow AddRow(ObjectPropertyType type)
		{
			if (dsData == null || dsData.Tables.Count < 1)
				return null;

			Cursor cTemp = this.Cursor;
			this.Cursor = Cursors.WaitCursor;

			dtData.BeginLoadData();
			DataRow dr = dtData.NewRow();
			
			dr["type"] = type;			

			dtData.Rows.Add(dr);
			dtData.EndLoadData();

			this.Cursor = cTemp;
			return dr;
		}

		private void cbbSelectedIndexChanged(object sender, System.EventArgs e)
		{
			ComboBox cbb = null;

			if(sender.GetType() == typeof(ComboBox))
				cbb = (ComboBox)sender;

			if(cbb != null)
			{
				dsData.Tables["myDT"].Rows[dataGrid.CurrentCell.RowNumber][dataGrid.CurrentCell.ColumnNumber] = cbb.SelectedItem;
			}
		}

		private void bu_Add_Click(object sender, System.EventArgs e)
		{
			AddRow(); 
		}

		private void bu_Del_Click(object sender, System.EventArgs e)
		{
			if(dsData != null && dsData.Tables.Count > 0 && dataGrid.CurrentRowIndex >= 0)
				dsData.Tables["myDT"].Rows[dataGrid.CurrentRowIndex].Delete();
		}

		private void bu_OK_Click(object sender, System.EventArgs e)
		{
			// Setting DialogResult closes the dialog; Cancel closes it without rebuilding
			// sProperty.
			BuildPropertyString();
			DialogResult = DialogResult.OK;
		}
	}
}
