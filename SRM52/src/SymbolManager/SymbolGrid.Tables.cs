/*
 * Styles each cell of a hierarchical Syncfusion grid of symbols and groups, and builds the
 * per-level DataTables that the grid binds to. ModelQueryCellInfo runs for every requested cell.
 * It reads the bound DataRow and combines IsReadOnlyColumn, IsChanged, SymbolIsReadOnly and state
 * held on m_Symbols to decide editability, colours, drop-down buttons, icons and error tooltips.
 * The building half keeps m_Tables as one table per outline level: AddRootItem seeds level 0,
 * GetNextLevel returns or creates the following level, and AddRelations links a new level to its
 * parent through GrID/GroupID and rebinds the grid. CreateGroupTables, CreateListTable,
 * AddGroupElements and AddReadOnlySymbols fill those tables from the symbol and group tables
 * through the active filter string. EnableUpdate counts nested suspend/resume calls in GUIEnabled
 * so that layout is saved and restored only at the outermost pair.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.IO;

using ElveRo.PG5.SymbolDB;

using Syncfusion.Windows.Forms.Grid;

namespace ElveRo.PG5.SymbolManager
{    
    public partial class SymbolGrid : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Grid callback that fills e.Style for one cell. bReadOnly collects the locking rules and
		/// is applied to the style only in the final pass, except on early-return branches that set
		/// ReadOnly themselves. bFillBkgObject is cleared only for marked rows so their white
		/// background survives that pass, and bExt flags scope 2 rows.
		/// </summary>
		void ModelQueryCellInfo(object sender, GridQueryCellInfoEventArgs e)
		{
			try
			{
                // With no symbol set loaded, every cell is greyed, locked and shown without
                // buttons.
                if (m_Symbols == null)
				{
					e.Style.ReadOnly	= true;
					e.Style.BackColor	= Color.LightGray;
					e.Style.ShowButtons	= GridShowButtons.Hide;
					return;
				}
                // When there is no data row behind the grid row, sType stays empty and the
                // row-dependent block below is skipped in favour of the locked else branch.
                var dr = gdbSyms.GetDataRow(e.RowIndex);
                var bReadOnly = false;
                var bFillBkgObject = true;
                var bExt = false;
                var sType = string.Empty;
                if (dr != null)
                {
                    sType = dr["Type"].ToString();
                }
                e.Style.Borders.All = new GridBorder(GridBorderStyle.Solid);

                // Row 1 is styled bold and clickable and returns before any column logic. For
                // other rows, a read-only model or a non-editable filter only presets bReadOnly;
                // the override branch further down is the one place that can clear it again.
                if (e.RowIndex == 1 || gdbSyms.Model.ReadOnly || !Filter.Editable)
				{
					bReadOnly = true;
					if (e.RowIndex == 1)
					{
						e.Style.TextColor = Color.Black;
						e.Style.Font.Bold = true;
						e.Style.Clickable = true;
						return;
					}
				}
				if (gdbSyms.Binder == null)
				{
					return;
				}
				// ColIndexToField maps the visual column to a bound field; -1 or an index past
				// GridBoundColumns leaves sColumnName empty, which matches none of the column
				// checks below.
				var iField  = gdbSyms.Binder.ColIndexToField(e.ColIndex);
				var sColumnName = "";
                if (iField > -1 && gdbSyms.GridBoundColumns.Count > iField)
                {
                    sColumnName = gdbSyms.GridBoundColumns[iField].MappingName;
                }
                var bChanged = false;
                // Change highlighting is limited to editable columns: a cell that IsSymbolChanged
                // or IsGroupChanged reports as changed is drawn bold.
                if (!IsReadOnlyColumn(sColumnName))
                {
                    bChanged = IsChanged(dr,sColumnName);
                }
                if (bChanged)
				{
					e.Style.Font.Bold = true;
				}
                if (IsReadOnlyColumn(sColumnName))
                {
                    e.Style.ReadOnly = true;
                    e.Style.BackColor = Color.LightGray;
                    bReadOnly = true;
                }
                // Address and Source are locked in every row and show no buttons. Returning here
                // skips icons, error tooltips and the final background pass.
                if (sColumnName == "Address" || sColumnName == "Source")
				{
					e.Style.ReadOnly = true;
					e.Style.BackColor = Color.LightGray;
					e.Style.ShowButtons = GridShowButtons.Hide;
					return;
				}
				e.Style.ShowButtons = GridShowButtons.Hide;
                if (dr != null && iField > -1 && gdbSyms.GridBoundColumns.Count > iField)
                {
                    // Column 2 of data rows carries the icon. Groups use image 0, placeholder rows
                    // (New = 1) get none, and other rows with a ScopeID get an index from
                    // GetImageIndex.
                    if (e.RowIndex > gdbSyms.Model.Rows.HeaderCount && e.ColIndex == 2)
                    {
                        e.Style.CellType = GridCellType;
                        e.Style.Tag = iconList;

                        if (sType == "GROUP")
                        {
                            e.Style.ImageIndex = 0;
                        }
                        else if ((int) dr["New"] == 1)
                        {
                            e.Style.ImageIndex = -1;
                        }
                        else if (dr["ScopeID"] != DBNull.Value)
                        {
                            e.Style.ImageIndex = GetImageIndex((int) dr["ScopeID"],
                                sType, dr);
                        }
                    }
                    if (sType == "GROUP")
                    {
                        // && binds tighter than ||, so a group cell is locked when it is not the
                        // Name column, or when the set is read-only and either override is off or
                        // the EditName flag of m_Symbols.m_st is false.
                        if (sColumnName != "Name" ||
                            m_Symbols.ReadOnly && (!m_Symbols.m_bUseOverride ||
                                                   !m_Symbols.m_st.EditName))
                        {
                            bReadOnly = true;
                        } 
                        else if (sColumnName == "Name" && m_Symbols.GroupIsReadOnly((int) dr["GrID"]))
                        {
                            bReadOnly = true;
                        }
                        else if (m_Symbols.IsGroupMarked((int) dr["GrID"]))
                        {
                            e.Style.TextColor = Color.DarkGray;
                            e.Style.Font.Italic = true;
                        }
                        // Group rows show the comment from GetGroupComment rather than the value
                        // bound in the row.
                        if (sColumnName == "Comment")
                        {
                            e.Style.Text = m_Symbols.GetGroupComment((int) dr["GrID"]);
                        }
                    }
                    else
                    {
                        // Symbols for which IsEdited is true are locked. Marked symbols, and
                        // symbols whose group is marked, are locked and drawn dark grey italic on
                        // white, with bFillBkgObject cleared so the final pass keeps the white.
                        if (m_Symbols.IsEdited((int) dr["ID"]))
                        {
                            bReadOnly = true;
                        }
                        else if (m_Symbols.IsMarked((int) dr["ID"]) ||
                                 m_Symbols.IsGroupMarked((int) dr["GroupID"]))
                        {
                            bReadOnly = true;
                            bFillBkgObject = false;
                            e.Style.BackColor = Color.White;
                            e.Style.TextColor = Color.DarkGray;
                            e.Style.Font.Italic = true;
                        }
                        else
                        {
                            // For existing rows, when any read-only source applies,
                            // SymbolIsReadOnly decides per column only if Filter.EditOverrides is
                            // set. Otherwise the row stays locked. New placeholder rows are locked
                            // only when the whole set is read-only.
                            if ((int) dr["New"] == 0)
                            {
                                if (bReadOnly || m_Symbols.ReadOnly || ReadOnly ||
                                    m_Symbols.SymbolIsReadOnly((int) dr["ID"], Filter.EditOverrides, false))
                                {
                                    if (!Filter.EditOverrides ||
                                        SymbolIsReadOnly((int) dr["ID"], sType,
                                            sColumnName))
                                    {
                                        bReadOnly = true;
                                    }
                                    else
                                    {
                                        bReadOnly = false;
                                    }
                                }
                            }
                            else if ((int) dr["New"] == 1)
                            {
                                if (m_Symbols.ReadOnly)
                                {
                                    bReadOnly = true;
                                }
                            }
                        }
                        // For scope 2 rows with EnableChangeExternalName off, only ScopeID stays
                        // editable; with it on, Name, ScopeID and Type stay editable. This block
                        // only adds locks and never lifts an earlier one.
                        if (dr["ScopeID"] != DBNull.Value && (int) dr["ScopeID"] == 2)
                        {
                            bExt = true;
                            if (!m_DB.Options.EnableChangeExternalName)
                            {
                                if (sColumnName != "ScopeID")
                                {
                                    bReadOnly = true;
                                }
                            }
                            else
                            {
                                if (sColumnName != "Name" && sColumnName != "ScopeID" &&
                                    sColumnName != "Type")
                                {
                                    bReadOnly = true;
                                }
                            }
                        }

                        // Buttons appear only on the current cell, so at most one drop-down button
                        // is visible. Type and ScopeID use the Exclusive drop-down style while
                        // current and DropDown otherwise. Read-only cells keep the hidden button
                        // set earlier.
                        if (sColumnName == "Tags" || sColumnName == "Type" || sColumnName == "ScopeID")
                        {
                            if (!bReadOnly)
                            {
                                if (gdbSyms.CurrentCell.ColIndex == e.ColIndex && gdbSyms.CurrentCell.RowIndex == e.RowIndex)
                                {
                                    e.Style.ShowButtons = GridShowButtons.Show;
                                    if (sColumnName == "Type" || sColumnName == "ScopeID")
                                    {
                                        e.Style.DropDownStyle = GridDropDownStyle.Exclusive;
                                    }
                                }
                                else
                                {
                                    e.Style.ShowButtons = GridShowButtons.Hide;
                                    if (sColumnName == "Type" || sColumnName == "ScopeID")
                                    {
                                        e.Style.DropDownStyle = GridDropDownStyle.DropDown;
                                    }
                                }
                            }
                        }
                        else if (sColumnName == "Expression")
                        {
                            // The Expression button applies only to DB, TEXT, DB RAM and TEXT RAM
                            // symbols outside scope 2, and ImportDB hides it. Tag starts at 0 and
                            // becomes 1 when the symbol's table row has a Size other than "-1".
                            if (sType == "DB" || sType == "TEXT" ||
                                sType == "DB RAM" || sType == "TEXT RAM")
                            {
                                if (dr["ScopeID"] == DBNull.Value || (int)dr["ScopeID"] != 2)
                                {
                                    if (m_DB.ImportDB)
                                    {
                                        e.Style.ShowButtons = GridShowButtons.Hide;
                                        e.Style.Clickable = false;
                                    }
                                    else
                                    {
                                        e.Style.ShowButtons = GridShowButtons.Show;
                                        e.Style.Clickable = true;
                                    }
                                    var newDr = m_Symbols.SymbolTable.FindByID((int)dr["ID"]);
                                    e.Style.Tag = 0;
                                    if (newDr != null)
                                    {
                                        // When the owner file's extension is .pcd or .pcx
                                        // (case-insensitive), a Size of "-1" also hides the button
                                        // and makes the cell not clickable. For example, an owner
                                        // named x.PCD with Size -1 shows no button; with another
                                        // extension the same row keeps its button and only has Tag
                                        // 0.
                                        if (string.Compare(Path.GetExtension(m_Symbols.FOwner), ".pcd", StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(Path.GetExtension(m_Symbols.FOwner), ".pcx", StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            if (newDr["Size"].ToString() != "-1")
                                            {
                                                e.Style.Tag = 1;
                                            }
                                            else
                                            {
                                                e.Style.ShowButtons = GridShowButtons.Hide;
                                                e.Style.Clickable = false;
                                            }
                                        }
                                        else if (newDr["Size"].ToString() != "-1")
                                        {
                                            e.Style.Tag = 1;
                                        }
                                    }
                                }
                                else
                                {
                                    e.Style.ShowButtons = GridShowButtons.Hide;
                                    e.Style.Clickable = false;
                                }
                            }
                            else
                            {
                                e.Style.ShowButtons = GridShowButtons.Hide;
                            }
                        }
                        if (sColumnName == "Name")
                        {
                            // The ";!" prefix is tested before ";" because it also starts with
                            // ";". Such names are drawn red or green on light yellow. The return
                            // applies only the read-only state and skips error icons and the final
                            // pass. ModelQueryCoveredRange spans these rows across the grid.
                            if (dr["Name"].ToString().StartsWith(";!"))
                            {
                                e.Style.TextColor = Color.Red;
                                e.Style.BackColor = Color.LightYellow;
                                e.Style.ReadOnly = bReadOnly;
                                return;
                            }
                            if (dr["Name"].ToString().StartsWith(";"))
                            {
                                e.Style.TextColor = Color.Green;
                                e.Style.BackColor = Color.LightYellow;
                                e.Style.ReadOnly = bReadOnly;
                                return;
                            }
                        }
                    }
                    // Errors are looked up only for existing rows and only when the error table
                    // has rows. A group is stored under SymbolID = GROUP_OFFSET + GrID, and a
                    // symbol under its ID; for example, ID 42 gives the filter "SymbolID = 42".
                    if ((int) dr["New"] == 0 && m_Symbols.SymbolErrorTable.Rows.Count > 0)
                    {
                        string sFilter;
                        if (sType == "GROUP")
                        {
                            sFilter = string.Format("SymbolID = {0}",
                                (Symbols.GROUP_OFFSET + (int) dr["GrID"]).ToString());
                        }
                        else
                        {
                            sFilter = string.Format("SymbolID = {0}", dr["ID"].ToString());
                        }
                        var errorRow = m_Symbols.SymbolErrorTable.Select(sFilter);
                        foreach (var dataRow in errorRow)
                        {
                            if (sColumnName == dataRow["ColName"].ToString())
                            {
                                // Only non-Name cells get iconList assigned here before the error
                                // image is set. Error IDs below 6044 use image 10 with red text,
                                // and others use image 11 with the text colour unchanged.
                                if (sColumnName != "Name")
                                {
                                    e.Style.ImageList = iconList;
                                }
                                if ((int) dataRow["ErrorID"] < 6044)
                                {
                                    e.Style.ImageIndex = 10;
                                    e.Style.TextColor  = Color.Red;
                                }
                                else
                                {
                                    e.Style.ImageIndex = 11;
                                }
                                // When m_Symbols has no language manager, the one on m_DB's data
                                // set is used. The message key is "@" followed by the error ID. If
                                // the returned text equals the bare ID (case-insensitive), "{0}"
                                // is used instead, so the tooltip is just the stored ErrorMessage.
                                // Otherwise the message is treated as a format string and filled
                                // with ErrorMessage.
                                var manager = m_Symbols.m_languageManager;
                                if (manager == null && m_DB.GetDataSet() != null)
                                {
                                    manager = ((Symbols)m_DB.GetDataSet()).m_languageManager;
                                }
                                if (manager != null)
                                {
                                    var sToolTip = manager.GetMessage(string.Format("@{0}",
                                        dataRow["ErrorID"].ToString()));
                                    if (string.Compare(sToolTip, dataRow["ErrorID"].ToString(),
                                        StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        sToolTip = "{0}";
                                    }
                                    e.Style.CellTipText = string.Format(sToolTip,
                                        dataRow["ErrorMessage"].ToString());
                                }
                            }
                        }
                    }

                    // Applies bReadOnly: locked cells turn light grey and editable ones white,
                    // unless bFillBkgObject was cleared. Editable scope 2 cells get the slightly
                    // darker 235,235,235 grey instead.
                    if (bReadOnly)
                    {
                        e.Style.ReadOnly = true;
                        if (bFillBkgObject)
                        {
                            e.Style.BackColor = Color.LightGray;
                        }
                    }
                    else
                    {
                        e.Style.ReadOnly = false;
                        if (bFillBkgObject)
                        {
                            e.Style.BackColor = Color.White;
                        }
                        if (bExt)
                        {
                            e.Style.BackColor = Color.FromArgb(235, 235, 235);
                        }
                    }
                }
                else
                {
                    // Cells without a data row or a mapped column are locked and greyed.
                    e.Style.ReadOnly = true;
                    e.Style.BackColor = Color.LightGray;
                    e.Style.ShowButtons = GridShowButtons.Hide;
                }
			}
            catch (Exception exc)
			{
				// Any exception is shown in a message box, and the cell keeps whatever style had
				// been set before it was thrown.
				MessageBox.Show(exc.Message);
			}
		}

		/// <summary>
		/// The base icon comes from the scope: 0 and unknown scopes give 3, scope 2 gives 4, and
		/// scope 1 gives 12 when IsLocalDeclared is true and 2 otherwise. The data type then adds
		/// an offset: fixed values 13 to 25 in steps of 3, or InternalFields plus 6 to 10 when the
		/// base is 12. Integer adds nothing. For example, scope 2 Bool gives 4 + 16 = 20, and scope
		/// 0 Float gives 3 + 25 = 28.
		/// </summary>
		int GetImageIndex(int pScope, string sType, DataRow dr)
		{
			int iIcon = 3;

			if(pScope == 0)
			{
				iIcon = 3;
			}
			else if(pScope == 1)
			{
				if(IsLocalDeclared((int)dr["ID"]))
				{
					iIcon = 12;
				}
				else
				{
					iIcon = 2;
				}
			}
			else if(pScope == 2)
			{
				iIcon = 4;
			}
			else
			{
				iIcon = 3;
			}

			SDataType dType = GetDataType(sType);
			switch(dType)
			{
				case SDataType.Bool:
					iIcon += iIcon == 12?InternalFields+7:16;
					break;
				case SDataType.Const:
					iIcon += iIcon == 12?InternalFields+8:19;
					break;
				case SDataType.Data:
					iIcon += iIcon == 12?InternalFields+9:22;
					break;
				case SDataType.Block:
					iIcon += iIcon == 12?InternalFields+6:13;
					break;
				case SDataType.Float:
					iIcon += iIcon == 12?InternalFields+10:25;
					break;
				default:		// SDataType.Integer:
					break;
			}
			return iIcon;
		}

		/// <summary>
		/// The match ignores case through ToUpper, so "db ram" gives Data. An empty type and any
		/// unlisted type both give Const.
		/// </summary>
		SDataType GetDataType(string sType)
		{
			switch(sType.ToUpper())
			{
				// Registers
				case "R":
					return SDataType.Integer;
				case "R FLOAT":
					return SDataType.Float;
				case "F":
					return SDataType.Bool;
				case "F VOL":
					return SDataType.Bool;
				case "I":
					return SDataType.Bool;
				case "O":
					return SDataType.Bool;
				// Constants
				case "":
					return SDataType.Const;
				case "CONST":
					return SDataType.Const;
				case "K":
					return SDataType.Const;
				// Data
				case "DB":
					return SDataType.Data;
				case "DB RAM":
					return SDataType.Data;
				case "TEXT":
					return SDataType.Data;
				case "TEXT RAM":
					return SDataType.Data;
				// Timer
				case "T":
					return SDataType.Integer;
				case "C":
					return SDataType.Integer;
				// Blocks
				case "PB":
					return SDataType.Block;
				case "FB":
					return SDataType.Block;
				case "ST":
					return SDataType.Block;
				case "TR":
					return SDataType.Block;
				case "COB":
					return SDataType.Block;
				case "XOB":
					return SDataType.Block;
				case "SB":
					return SDataType.Block;
				default:
					return SDataType.Const;
			}
		}

		/// <summary>
		/// The checks run in order: Address and Source, no symbol set, read-only set without
		/// override, then a filtered column in a filtered view. Only after these do the per-column
		/// override flags decide. Columns not listed in the switch, such as InitValue, fall through
		/// to editable.
		/// </summary>
		bool IsReadOnlyColumn(string sColumnName)
		{
			if(sColumnName == "Address" || sColumnName == "Source")
			{
				return true;
			}
			if(m_Symbols == null)
			{
				return true;
			}
			if (m_Symbols.ReadOnly && !(m_Symbols.m_bUseOverride) )
			{
				return true;
			}
			if (m_bFilteredView && IsColFiltered(sColumnName))
			{
				return true;
			}

			if (m_Symbols.ReadOnly && m_Symbols.m_bUseOverride)
			{
				switch (sColumnName)
				{
					case "Name":
						return !m_Symbols.m_st.EditName;
					case "Type":
						return !m_Symbols.m_st.EditType;
					case "Tags":
						return !m_Symbols.m_st.EditTags;
					case "ScopeID":
						return !m_Symbols.m_st.EditScope;
					case "Comment":
						return !m_Symbols.m_st.EditComment;
					case "Expression":
						return !m_Symbols.m_st.EditAddress;
				}
			}
			return false;
		}

		/// <summary>
		/// Group rows are checked by GrID and symbol rows by ID, with ImportDB passed along. A null
		/// row or a missing symbol set counts as unchanged.
		/// </summary>
		bool IsChanged(DataRow dr, string sColumnName)
		{
			if(dr != null && m_Symbols != null)
			{
                if (dr["Type"].ToString() == "GROUP")
                {
                    return m_Symbols.IsGroupChanged((int) dr["GrID"], sColumnName, m_DB.ImportDB);
                }
                return m_Symbols.IsSymbolChanged((int) dr["ID"], sColumnName, m_DB.ImportDB);
			}
			return false;
		}

		/// <summary>
		/// For data rows whose column 2 text starts with ";", columns 2 through the last are merged
		/// into one covered range, so these rows display as a single wide cell.
		/// </summary>
		void ModelQueryCoveredRange(object sender, GridQueryCoveredRangeEventArgs e)
		{
			if(e.RowIndex > gdbSyms.Model.Rows.HeaderCount)
			{
				if(gdbSyms.Model[e.RowIndex, 2].Text.StartsWith(";"))
				{
					e.Range = GridRangeInfo.Cells(e.RowIndex, 2, e.RowIndex, gdbSyms.Model.ColCount);
					e.Handled = true;
				}
			}
		}

		/// <summary>
		/// Returns true to lock the column. ID 0 and IDs not found in SymbolTable are editable.
		/// When the set, the control, the row or its group is read-only, only a symbol with an
		/// FOverride entry under EditOverrides can unlock individual columns through its flags.
		/// Columns not named there, such as Type, stay locked.
		/// </summary>
		bool SymbolIsReadOnly(int p_ID, string p_sType, string p_sColumn)
		{
			if(m_Symbols == null)
			{
				return true;
			}

			if(m_ReadOnly && !Filter.EditOverrides)
			{
				return true;
			}
			if(p_ID == 0)
			{
				return false;
			}

			DataRow dr = m_Symbols.SymbolTable.FindByID(p_ID);
			if(dr == null)
			{
				return false;
			}

			if(m_Symbols.ReadOnly || m_ReadOnly || (int) dr["ReadOnly"] == 1 || m_Symbols.GroupIsReadOnly((int) dr["GroupID"]))
			{
				// FOverride is keyed by the boxed symbol ID, so the int is cast to object for the
				// lookup.
				if(Filter.EditOverrides && m_Symbols.FOverride.ContainsKey((object)p_ID))
				{
					object objInfo  = m_Symbols.GetOverrideInfo(p_ID);
					if(objInfo != null && dr != null)
					{
						stOverride	st = (stOverride)objInfo;
						if(p_sColumn == "Expression")
						{
							return !st.EditAddress;
						}
						if(p_sColumn == "Name")
						{
							return !st.EditName;
						}
						if(p_sColumn == "Comment")
						{
							return !st.EditComment;
						}
						if(p_sColumn == "InitValue")
						{
							return !st.EditInit;
						}
						if(p_sColumn == "ScopeID")
						{
							return !st.EditScope;
						}
						if(p_sColumn == "Tags")
						{
							return !st.EditTags;
						}
					}
				}
				return true;
			}
			if(p_ID == 0)
			{
				return false;
			}
			if(dr != null)
			{
				// In local mode, scope 2 symbols allow only Name, ScopeID, Type and Comment, while
				// other symbols lock only Source and Address. Outside local mode they are editable.
				if(m_Symbols.FLocal)
				{
					if((int) dr["ScopeID"] == 2)
					{
						if(p_sColumn == "Name" || p_sColumn == "ScopeID" || p_sColumn == "Type" || p_sColumn == "Comment")
						{
							return false;
						}
						else
						{
							return true;
						}
					}
					else
					{
						if(p_sColumn == "Source" || p_sColumn == "Address")
						{
							return true;
						}
						return false;
					}
				}
			}
			else
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Builds a flat list. The root row sits at level 0, and every symbol passing the filter
		/// goes to level 1; without a filter, hidden and deleted symbols are excluded. Unless the
		/// set is read-only, a placeholder row with group -1 is added before binding.
		/// </summary>
		void CreateListTable()
		{
			var tblRoot = (ViewDataSet.LevelDataTableDataTable) AddRootItem();
			var tblNext = (ViewDataSet.LevelDataTableDataTable)GetNextLevel(tblRoot, true);

            string filter = m_Filter != null ? m_Filter.GetFilterString("") : "Hidden = 0 AND Deleted = 0";

            try
            {
                var drSelect = m_Symbols.SymbolTable.Select(filter);
                foreach (DataRow dr in drSelect)
                {
                    AddSymbol(tblNext, dr, true);
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
            if (!m_Symbols.ReadOnly)
            {
                AddNewSymbol(tblNext, -1);
            }
            ConnectToGrid();
        }

		void CreateGroupTables()
		{
			// Tables for each outline level
			var curCsr = Cursor;
			// The build starts from empty tables and group lookups. m_bInitSection stays true for
			// its duration, and the wait cursor is restored at the end.
			Cursor = Cursors.WaitCursor;
			m_Tables.Clear();
			m_Groups.Clear();
			m_bInitSection = true;

			var tblRoot = (ViewDataSet.LevelDataTableDataTable) AddRootItem();

            if (m_Symbols != null)
            {
                // Read-only sets, block view and non-editable filters get the flat
                // AddReadOnlySymbols layout. Otherwise the tree is filled from group -1 down, and
                // every level is sorted by the grid's current sort column before binding.
                if (m_Symbols.ReadOnly || Filter.BlockView == ViewType.block || !Filter.Editable)
                {
                    AddReadOnlySymbols();
                }
                else
                {
                    AddGroupElements(tblRoot, -1);
                }
                SortAllLevels(gdbSyms.SortColumnName, gdbSyms.SortAsc);
                ConnectToGrid();
            }
			m_bInitSection = false;
			m_Groups.Clear();
			Cursor = curCsr;
		}

		/// <summary>
		/// Disable calls increment GUIEnabled and enable calls decrement it. The step from 0 to 1
		/// freezes painting, saves layout and expanded state, begins an update, suspends change
		/// events and, when p_bReset is set, detaches the binder. Reaching 0 reverses this and
		/// refreshes. For example, disable, disable, enable, enable saves on the first call and
		/// restores on the last. An unmatched enable clamps the counter at 0 and returns without
		/// repainting.
		/// </summary>
		void EnableUpdate(bool p_bEnabled, bool p_bReset)
		{
			if(p_bEnabled)
			{
				GUIEnabled--;
				if(GUIEnabled < 0)
				{
					GUIEnabled = 0;
					return;
				}
			}
			else
			{
				GUIEnabled++;
			}
			if(GUIEnabled == 0)
			{
				// Restore to previous state
				gdbSyms.Model.ResumeChangeEvents();
				RestoreExpandedState(null);
				RestoreLayout(true);

				gdbSyms.FreezePaint = false;
				gdbSyms.EndUpdate();
                gdbSyms.Refresh();
			}
			else if(GUIEnabled == 1 && !p_bEnabled)
			{
				// Save current states
				GetGrid().FreezePaint = true;
				SaveLayout();
				SaveExpandedState(null);
				GetGrid().BeginUpdate();
				GetGrid().Model.SuspendChangeEvents();
				if(p_bReset)
				{
					GetGrid().Binder.DataSource = null;
					GetGrid().Binder.ResetHierarchyLevels();
				}
			}
		}

		void AddRelations(DataTable p_parent, DataTable p_child, int p_level)
		{
			// Adds the child table to the grid's DataSet and links it with the relation
			// "Relation<level>" from the parent's GrID to the child's GroupID, unless a relation
			// with that name already exists. This runs inside a suspend/resume pair so the rebind
			// happens with events suspended and the binder reset.
			var ds = (DataSet) gdbSyms.DataSource;
			if(p_parent != null && p_child != null && ds != null)
			{
				EnableUpdate(false, true);
				m_bNewLevel = true;
				ds.Tables.Add(p_child);
				var sRelationName = $"Relation{p_level.ToString()}";
				if(!ds.Relations.Contains(sRelationName))
				{
					ds.Relations.Add(new DataRelation(sRelationName, p_parent.Columns["GrID"], p_child.Columns["GroupID"]));
				}
				GetGrid().DataSource = ds;
				GetGrid().Binder.DataMember = ds.Tables[0].TableName;
				// m_Levels is rebuilt as the root level plus one level per relation, with headers
				// hidden. The list position becomes the level index handed to SetLevelColumns.
				m_Levels.Clear();
				m_Levels.Add(GetGrid().Binder.RootHierarchyLevel);

				GridHierarchyLevel	linkLevel;
				foreach (DataRelation relation in ds.Relations)
				{
					linkLevel = GetGrid().Binder.AddRelation(relation.RelationName);
					if(linkLevel != null)
					{
						linkLevel.ShowHeaders = false;
						m_Levels.Add(linkLevel);
					}
				}
				GridHierarchyLevel iLevel;
				var iIndex = 0;
				foreach(var item in m_Levels)
				{
					iLevel = (GridHierarchyLevel)item;
					SetLevelColumns(iLevel, iIndex);
					++iIndex;
				}
                EnableUpdate(true, true);
			}
		}

		DataTable AddRootItem()
		{
			// Clearing m_Tables makes GetNextLevel(null) create a fresh level 0. The single ROOT
			// row has GrID -1, so groups and symbols with GroupID -1 become its children through
			// the relation. Its name is Filter.Name when m_DB has a Symbols data set, and empty
			// otherwise.
			m_Tables.Clear();
			var tblRoot = (ViewDataSet.LevelDataTableDataTable)GetNextLevel(null, true);
			var drRoot	= tblRoot.NewRow();
            drRoot["Name"] = "";
            if (m_DB != null)
            {
                var o = (Symbols)m_DB.GetDataSet();
                if (o != null)
                {
                    drRoot["Name"] = Filter.Name;
                }
            }
            drRoot["Type"]		= "ROOT";
            drRoot["Expression"]	= "";
            drRoot["Comment"]		= "";
            drRoot["GroupID"]		= 0;
            drRoot["GrID"]			= -1;
            drRoot["Group"]		= 1;
            drRoot["BlockID"]		= Filter != null?Filter.Block:-1;
            drRoot["New"]			= 0;
            tblRoot.Rows.Add(drRoot);
            return tblRoot;
		}

        /// <summary>
        /// Selects the filtered symbols ordered by SortIndex. If the filter string fails, a message
        /// is shown and the default hidden/deleted filter is used without ordering. Each symbol is
        /// placed one level below its group's row.
        /// </summary>
        void AddReadOnlySymbols()
        {
            m_Groups.Clear();
            DataRow[] drSelect = null;
            try
            {
                string sFilter = m_Filter != null ? m_Filter.GetFilterString("") : "Hidden = 0 AND Deleted = 0";
                try
                {
                    drSelect = m_Symbols.SymbolTable.Select(sFilter, "SortIndex ASC");
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message);
                    sFilter = "Hidden = 0 AND Deleted = 0";
                    drSelect = m_Symbols.SymbolTable.Select(sFilter);
                }
                foreach (DataRow dr in drSelect)
                {
                    // AddGroupToTable creates the symbol's ancestor group rows as needed and
                    // returns the table that holds the group row.
                    var tblNext = AddGroupToTable((int) dr["GroupID"], true);
                    tblNext = (ViewDataSet.LevelDataTableDataTable) GetNextLevel(tblNext, true);
                    AddSymbol(tblNext, dr, ListMode);
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }

            // When nothing matches, one blank row is added under the root and the whole control
            // switches to read-only.
            if (drSelect != null && drSelect.Length == 0)
            {
                var tblNext = AddGroupToTable(-1, true);
                tblNext = (ViewDataSet.LevelDataTableDataTable) GetNextLevel(tblNext, true);
                var drx = tblNext.NewRow();
                drx["Name"]       = "";
                drx["Type"]       = "";
                drx["Expression"] = "";
                drx["Comment"]    = "";
                drx["GroupID"]    = -1;
                drx["Group"]      = 0;
                tblNext.Rows.Add(drx);
                ReadOnly          = true;
            }
        }

        /// <summary>
        /// Returns the table that holds the group's row. In list view, and for group -1, this is
        /// level 0. A group already recorded in m_Groups or found by GetGroupTable is returned as
        /// is. Otherwise the parent chain is placed first and the group goes one level below its
        /// parent. For example, group 7 with parent 3 with parent -1 puts 3 at level 1 and 7 at
        /// level 2. Unknown IDs give null, and the first group placed here is stored in m_RootID.
        /// </summary>
        DataTable AddGroupToTable(int p_groupID, bool p_bStart)
		{
			if(gdbSyms.m_bListView)
			{
				p_groupID = -1;
			}
			if(p_groupID == -1)
			{
				return (DataTable) m_Tables[0];
			}
			if(m_Groups.Contains(p_groupID))
			{
				return (DataTable) m_Groups[p_groupID];
			}
			DataTable dt = GetGroupTable(p_groupID);
			if(dt != null)
			{
				return dt;
			}
			var drGroup = m_Symbols.GroupTable.FindByID(p_groupID);
            if (drGroup != null)
            {
                dt = AddGroupToTable((int) drGroup["GroupID"], p_bStart);
                dt = (ViewDataSet.LevelDataTableDataTable) GetNextLevel(dt, p_bStart);
                if (dt != null)
                {
                    if (m_RootID == -1)
                    {
                        m_RootID = p_groupID;
                    }
                    AddGroup(dt, drGroup, false);
                    return dt;
                }
            }
            return null;
		}

		/// <summary>
		/// The table name carries the level index, and appending to m_Tables keeps the list
		/// position equal to that index. Expression and ScopeID accept nulls.
		/// </summary>
		ViewDataSet.LevelDataTableDataTable CreateNewTable(int p_index)
		{
			var dt = new ViewDataSet.LevelDataTableDataTable();
			dt.TableName = $"Table{p_index.ToString()}";
			dt.Columns["Expression"].AllowDBNull = true;
			dt.Columns["ScopeID"].AllowDBNull = true;
			dt.ColumnChanging += dta_ColumnChanging;
			m_Tables.Add(dt);
			return dt;
		}

		/// <summary>
		/// An empty proposed ScopeID is replaced with the current value, so clearing the scope in
		/// the grid leaves the old scope in place.
		/// </summary>
		void dta_ColumnChanging(object sender, DataColumnChangeEventArgs e)
		{
			if(e.Column != null && e.Column.ToString() == "ScopeID" && e.ProposedValue.ToString() == "")
			{
				e.ProposedValue = e.Row[e.Column];
			}
		}

		/// <summary>
		/// A null argument gives level 0, created on first use. Otherwise the result is the table
		/// after p_dt, created when p_dt is the last one. Only tables created with p_bStart false
		/// are linked right away through AddRelations.
		/// </summary>
		DataTable GetNextLevel(DataTable p_dt, bool p_bStart)
		{
			ViewDataSet.LevelDataTableDataTable dt = null;
			if (p_dt == null)
			{
				dt = m_Tables.Count == 0 ? CreateNewTable(0) : (ViewDataSet.LevelDataTableDataTable) m_Tables[0];
			}
			else
			{
				var iIndex = m_Tables.IndexOf(p_dt);
				if(iIndex < m_Tables.Count -1)
				{
					dt = (ViewDataSet.LevelDataTableDataTable) m_Tables[iIndex + 1];
				}
				else
				{
					iIndex = m_Tables.Count;
					dt = CreateNewTable(iIndex);
					if (!p_bStart)
					{
						AddRelations((DataTable) m_Tables[iIndex - 1], dt, iIndex);
					}
				}
			}
			return dt;
		}

		/// <summary>
		/// Fills the level below p_dt with group id's symbols, then an entry placeholder, then rows
		/// for its child groups. At the root in list mode, all filtered symbols are added flat;
		/// otherwise the "GroupID = id" condition is passed through the filter.
		/// </summary>
		void AddGroupElements(DataTable p_dt, int id)
		{
			var tblNext = (ViewDataSet.LevelDataTableDataTable) GetNextLevel(p_dt, true);

            DataRow[] drSelect = null;
            try
            {
                if (id == -1 && ListMode)
                {
                    var filter = m_Filter != null ? m_Filter.GetFilterString("") : "";
                    drSelect = m_Symbols.SymbolTable.Select(filter);
                    foreach (DataRow dr in drSelect)
                    {
                        AddSymbol(tblNext, dr, ListMode);
                    }
                }
                else
                {
                    var filter = m_Filter != null
                        ? m_Filter.GetFilterString(string.Format("GroupID = {0}", id.ToString()))
                        : string.Format("GroupID = {0}", id.ToString());
                    drSelect = m_Symbols.SymbolTable.Select(filter);
                    foreach (DataRow dr in drSelect)
                    {
                        AddSymbol(tblNext, dr, false);
                    }
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
            if (!m_Symbols.ReadOnly)
            {
                if (!m_Symbols.GroupIsReadOnly(id))
                {
                    AddNewSymbol(tblNext, id);
                }
            }
            // add all sub groups
            if (Filter.Block != 0)
            {
                if (Filter.BlockView == ViewType.block)
                {
                    drSelect = m_Symbols.GroupTable.Select(string.Format("GroupID = {0} AND BlockID = {1} AND Deleted = 0",
                        id.ToString(), Filter.Block));
                }
                else
                {
                    drSelect = m_Symbols.GroupTable.Select(string.Format(
                        "GroupID = {0} AND BlockID = {1} AND Hidden = false AND Deleted = 0",
                        id.ToString(), Filter.Block));
                }
            }
            else
            {
                if (Filter.BlockView == ViewType.block)
                {
                    drSelect = m_Symbols.GroupTable.Select(string.Format("GroupID = {0} AND Deleted = 0", id.ToString()));
                }
                else
                {
                    drSelect = m_Symbols.GroupTable.Select(string.Format("GroupID = {0} AND Hidden = false AND Deleted = 0",
                        id.ToString()));
                }
            }
            foreach (var dr in drSelect)
            {
                if (!ListMode)
                {
                    AddGroup(tblNext, dr, true);
                }
            }
        }

		/// <summary>
		/// The placeholder row has New = 1 and empty texts, which ModelQueryCellInfo treats as the
		/// entry row. It is added only when the set is editable and the view is not filtered, and
		/// the method returns null otherwise.
		/// </summary>
		DataRow AddNewSymbol(DataTable p_dt, int p_group)
        {
            DataRow dr = null;
            if (!m_Symbols.ReadOnly && !m_bFilteredView)
            {
                dr = p_dt.NewRow();
                dr["Name"] = "";
                dr["Type"] = "";
                dr["Expression"] = "";
                dr["Comment"] = "";
                dr["GroupID"] = p_group;
                dr["New"] = 1;
                p_dt.Rows.Add(dr);
            }
            return dr;
        }

		/// <summary>
		/// The full name is the parent's FullName joined with a dot, so parent "Motor" and name
		/// "Speed" give "Motor.Speed". Parent -1, or a parent that cannot be found, uses the bare
		/// name. The new group is created in the current filter block and its deleted state is
		/// reset before its row is returned.
		/// </summary>
		DataRow CreateGroup(int p_ParentID, string p_sName)
		{
			var fullName = p_sName;
			if(p_ParentID > -1)
			{
				var drParent = m_Symbols.GroupTable.FindByID(p_ParentID);
                if (drParent != null)
                {
                    fullName = string.Format("{0}.{1}", drParent["FullName"], p_sName);
                }
            }
			var iNewID	= m_Symbols.AddGroupI(fullName, "", Filter.Block, false, false, true, false);
			var drGR	= m_Symbols.GroupTable.FindByID(iNewID);
			m_Symbols.ResetGroupDeleted(iNewID);
			return drGR;
		}
	}
}
