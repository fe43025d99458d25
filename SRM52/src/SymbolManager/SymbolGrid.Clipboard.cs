/*
 * Part of the SymbolGrid control that turns pasted tab-separated lines into symbol and group rows
 * in the m_Symbols tables, picking free names and addresses when pasted ones clash, and that sends
 * Copy, Paste and Cut to whichever control has focus. SymbolFromClipboard moves a marked symbol,
 * overwrites a matching one, or builds a new row, calling GetNextSymbolName and GetNextAddress to
 * avoid duplicates; GroupFromClipboard does the same for groups through GetNextGroupName. Cut
 * copies the grid selection and then MarkToDelete marks those rows, and those marks are what
 * SymbolFromClipboard checks with IsMarked to treat a same-database paste as a move. The file also
 * builds the bound columns of a hierarchy level and hides internal columns.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Data;
using Syncfusion.Windows.Forms.Grid;
using ElveRo.PG5.SymbolDB;
using Syncfusion.Windows.Forms;

namespace ElveRo.PG5.SymbolManager
{
	public partial class SymbolGrid : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Returns the ID of the moved or newly added symbol, or 0 when the target group is neither
		/// found nor -1 (the root), when the line has the wrong field count, when a marked ID has
		/// no row, or when an existing row was overwritten, since that path never sets iRes. Fields
		/// used: 0 ID, 1 name or dotted relative path, 2 type, 3 expression, 4 comment, 5 scope, 6
		/// tags, 7 init value, 8 size, 9 text format, 10 element list, 11 full name.
		/// </summary>
		private int SymbolFromClipboard(string p_sLine, int p_target, int p_SortIndex, int p_SortID, 
						 bool p_bSameDB, bool p_bOverWrite, bool p_bGroup, bool p_bLink, bool p_bAddWithSameName)
		{
			int iRes = 0;
			DataRow drG = m_Symbols.GroupTable.FindByID(p_target);
			if(drG != null || p_target == -1)
			{
				int iGroup = p_target;
				string[] aLine = p_sLine.Split('\t');
				if(aLine.Length == InternalFields)
				{
					int iSymbolID;
					// Move case: in the same database a symbol whose ID is still marked by a Cut
					// is relocated rather than copied, so its row, ID and other fields are kept.
					if(p_bSameDB && int.TryParse(aLine[0], out iSymbolID) && m_Symbols.IsMarked(iSymbolID))
					{
						DataRow drR = m_Symbols.SymbolTable.FindByID(iSymbolID);
						if(drR != null)
						{
							int iGroupID = p_target;
							// Example: "Motor.Speed" gives iPos 5, so group "Motor" is found or
							// added under the target and the name becomes "Speed"; a name with a
							// leading dot (iPos 0) is kept whole.
							int iPos = aLine[1].LastIndexOf('.');
							string sName = aLine[1];
							if(iPos > 0)
							{
								string sSubGroup = aLine[1].Substring(0, iPos);
								iGroupID = m_Symbols.AddGroupTo(sSubGroup, p_target, true);
								sName = aLine[1].Substring(iPos + 1);
							}

							string sFilter = string.Format("Name LIKE '{0}' AND GroupID = {1}", sName, iGroupID);
							DataRow[] rows = m_Symbols.SymbolTable.Select(sFilter);
							// Only a different symbol with the same name in the group forces a
							// rename; the moved symbol matching itself is no clash.
							if(rows.Length > 0 && (int)rows[0]["ID"] != iSymbolID)
							{
								drR["Name"] = GetNextSymbolName(sName, iGroupID);
							}
							drR["GroupID"] = iGroupID;
							drR["SortID"] = p_SortID;
							drR["SortIndex"] = p_SortIndex;
							// Clearing the mark makes a second paste of the same line take the
							// copy path instead of moving the row again.
							m_Symbols.SetMarked(iSymbolID, false);
							
							iRes =(int)drR["ID"];
						}
					}
					else
					{
						// Copy case: in the same database the name is relative to the target
						// group, so the target's FullName is prefixed; from another database field
						// 11 already holds the full name.
						string sPrefix = "";
						if (p_target != -1)
						{
							DataRow drL = m_Symbols.GroupTable.FindByID(p_target);
							if (drL != null)
							{
								sPrefix = string.Format("{0}.", drL["FullName"]);
							}
						}
						string sFullName= string.Format("{0}{1}", sPrefix, aLine[1]);
						if (!p_bSameDB)
						{
							sFullName = aLine[11];
						}
						DataRow drSym = null;
						DataRow drFound = null;
						string sFilter= string.Format("FullName LIKE '{0}'", sFullName);
						// A symbol without a name is matched by type and expression instead of by
						// full name.
						if(aLine[1].Length == 0)
						{
							sFilter= string.Format("Type LIKE '{0}' AND Expression LIKE '{1}'", aLine[2], aLine[3]);
						}
						DataRow[] rows = m_Symbols.SymbolTable.Select(sFilter);
						if(rows.Length > 0)
						{
							drFound = rows[0];
						}
						// The match is only reused when overwriting; otherwise drSym stays null
						// and a new row is always added, even when a match exists.
						if(p_bOverWrite)
						{
							drSym = drFound;
						}
						if(drSym != null)
						{
							// Text fields are compared ignoring case and written only when they
							// differ, so pasted values that differ only in letter case leave the
							// stored value as it is.
							if(String.Compare(drSym["Type"].ToString(), aLine[2], StringComparison.OrdinalIgnoreCase) != 0)
							{
								drSym["Type"] = aLine[2];
							}
							if(String.Compare(drSym["Expression"].ToString(),  aLine[3], StringComparison.OrdinalIgnoreCase) != 0)
							{
								drSym["Expression"] = aLine[3];
							}
							if(String.Compare(drSym["Comment"].ToString(),  aLine[4], StringComparison.OrdinalIgnoreCase) != 0)
							{
								drSym["Comment"] = aLine[4];
							}
							int iScope;
							if(int.TryParse(aLine[5], out iScope) && (int)drSym["ScopeID"] != iScope)
							{
								drSym["ScopeID"] = iScope;
							}
							if(String.Compare(drSym["Tags"].ToString(),  aLine[6], StringComparison.OrdinalIgnoreCase) != 0)
							{
								drSym["Tags"] = aLine[6];
							}

							// Carriage returns in the init value become line feeds; InitValue and
							// Size are written unconditionally.
							drSym["InitValue"]= aLine[7].Replace("\r", "\n");
							drSym["Size"]= aLine[8];
							if(int.TryParse(aLine[9], out iScope))
							{
								drSym["TextFormat"] = iScope;
							}
							// Restoring a symbol flagged as deleted also resets the deleted state
							// of its group through ResetGroupDeleted.
							if((int)drSym["Deleted"] == 1)
							{
								drSym["Deleted"] = 0;
								m_Symbols.ResetGroupDeleted((int)drSym["GroupID"]);
							}
						}
						else
						{
							drSym = m_Symbols.SymbolTable.NewRow();
							// A block filter of 0 is stored as BlockID -1.
							int iBlockID = Filter.Block != 0 ? Filter.Block : -1;
							string sName;
							// In list mode the dotted path is resolved from sFullName through
							// AddGroupI, and a name without a dot goes to the root group -1.
							if(ListMode)
							{
								int iPos = sFullName.LastIndexOf('.');
								if(iPos > 0)
								{
									string sSubGroup = sFullName.Substring(0, iPos);
									sName = sFullName.Substring(iPos + 1);
									iGroup = m_Symbols.AddGroupI(sSubGroup, "", iBlockID,false,false, false,true);
								}
								else
								{
									sName = sFullName;
									iGroup = -1;
								}
							}
							else
							{
								// Otherwise the path is resolved relative to the target group; a
								// name without a dot keeps iGroup equal to p_target.
								string sFull = p_bSameDB ? aLine[1] : aLine[11];
								int iPos = sFull.LastIndexOf('.');
								if(iPos > 0)
								{
									string sGroup = sFull.Substring(0, iPos);
									 sName = sFull.Substring(iPos + 1);
									iGroup = m_Symbols.AddGroupTo(sGroup, p_target, p_bGroup);
								}
								else
								{
									sName = sFull;
								}
							}
							// Naming order: keep the name when adding with the same name, let
							// GetNextSymbolName choose a free one when not overwriting, otherwise
							// keep it.
							if(p_bAddWithSameName)
							{
								drSym["Name"] = sName;
							}
							else if(!p_bOverWrite)
							{
								drSym["Name"] = GetNextSymbolName(sName, iGroup);
							}
							else
							{
								drSym["Name"] = sName;
							}
							drSym["Type"] = aLine[2];
							// Link mode never sets Expression, Tags, InitValue or Size, forces the
							// Imported scope and adds no element rows.
							if(!p_bLink)
							{
								// A new address is derived only when GetNextSymbolName changed the
								// name, so a renamed copy gets the next free address of the same
								// type while an unchanged name keeps the pasted expression.
								if(String.Compare(drSym["Name"].ToString(), sName, StringComparison.OrdinalIgnoreCase) != 0 &&
									!p_bOverWrite)
								{
									drSym["Expression"] = GetNextAddress(aLine[3], aLine[2]);
								}
								else
								{
									drSym["Expression"] = aLine[3];
								}
							}
							drSym["Comment"] = aLine[4];
							// Nameless symbols are always placed in the root group.
							if(sName.Length > 0)
							{
								drSym["GroupID"] = iGroup;
							}
							else
							{
								drSym["GroupID"] = -1;
							}
							drSym["BlockID"] = iBlockID;
							int iScope;
							if(int.TryParse(aLine[5], out iScope))
							{
								drSym["ScopeID"] = iScope;
							}
							if(p_bLink)
							{
								drSym["ScopeID"] = Symbols.Scopes.Imported;
							}
							if(!p_bLink)
							{
								drSym["Tags"] = aLine[6];
							}
							if(!p_bLink)
							{
								drSym["InitValue"]= aLine[7].Replace("\r", "\n");
							}
							if(!p_bLink)
							{
								drSym["Size"]= aLine[8];
							}
							if(int.TryParse(aLine[9], out iScope))
							{
								drSym["TextFormat"] = iScope;
							}
							drSym["SortID"] = p_SortID;
							drSym["SortIndex"] = p_SortIndex;
							m_Symbols.SetIsInsertion(true);
							m_Symbols.SymbolTable.Rows.Add(drSym);
							// The ID is read only after Rows.Add, once the row belongs to the
							// table; element rows below need it as their SymbolID.
							iRes = (int)drSym["ID"];
							// Field 10 lists elements separated by '÷', each with four '~' parts:
							// name, index, comment, init value. For "A~0~x~1÷B~1~y~2" two element
							// rows are added, both pointing to the new symbol; entries without
							// exactly four parts are skipped.
							if(aLine[10].Length > 0 && !p_bLink)
							{
								string[] aRow = aLine[10].Split('÷');
								foreach(string sRow in aRow)
								{
									string[] aField = sRow.Split('~');
									if(aField.Length == 4)
									{
										DataRow drItem = m_Symbols.DBElementTable.NewRow();
										drItem["Name"] = aField[0];
										if(int.TryParse(aField[1], out iScope))
										{
											drItem["Index"] = iScope;
										}									
										drItem["Comment"] = aField[2];
										drItem["InitValue"] = aField[3];
										drItem["SymbolID"] = iRes;
										m_Symbols.DBElementTable.Rows.Add(drItem);
									}
								}
							}
						}
					}
				}
			}
			return iRes;
		}

		/// <summary>
		/// Adds a child group under p_target, or under the root when it is -1, with a name made
		/// unique by GetNextGroupName and the current block filter. It copies the parent's Source
		/// and returns the new ID, or 0 when the target is not found.
		/// </summary>
		private int GroupFromClipboard(string p_sName, int p_target)
		{
			int iRes = 0;
			DataRow drG = m_Symbols.GroupTable.FindByID(p_target);
			if(drG != null || p_target == -1)
			{
				int iBlockID = Filter.Block != 0 ? Filter.Block : -1;
				DataRow drNew = m_Symbols.GroupTable.NewRow();
				drNew["Name"] = GetNextGroupName(p_sName, p_target);
				drNew["GroupID"] = p_target;
				drNew["BlockID"] = iBlockID;
				if(drG != null)
				{
					drNew["Source"] = drG["Source"];
				}
				m_Symbols.GroupTable.Rows.Add(drNew);
				iRes = (int)drNew["ID"];
			}
			return iRes;
		}

		/// <summary>
		/// Returns p_sName unchanged when no symbol has that full name in the group, and "" for an
		/// empty name. A group of -1, or one not found, means the name is checked without a group
		/// prefix.
		/// </summary>
		private string GetNextSymbolName(string p_sName, int p_GroupID)
		{
			if(p_sName.Length > 0)
			{
				string sName = p_sName;
				DataRow[] rows = null;
				string sGroup = string.Empty;
				if(p_GroupID > -1)
				{
					DataRow drGroup = m_Symbols.GroupTable.FindByID(p_GroupID);
					if(drGroup != null)
					{
						sGroup = string.Format("{0}.", drGroup["FullName"].ToString());
					}
				}
				string sFilter= string.Format("FullName LIKE '{0}{1}'", sGroup, sName);
				rows = m_Symbols.SymbolTable.Select(sFilter);
				if(rows.Length == 0)
				{
					return p_sName;
				}

				// The text GetNumeric removes from the name is replaced by an increasing number
				// padded to the removed width. For example, if "Lamp07" becomes "Lamp" with 7
				// returned, iPrefix is 2 and Lamp08, Lamp09 and so on are tried until one is free.
				int iLength0= sName.Length;
				int iStart = ExcelLikeUI.ExcelMarkerMouseController.GetNumeric(ref sName);
				int iPrefix =iLength0 - sName.Length;
				int iNew = iStart;
				do
				{
					iNew++;
					sFilter= string.Format("FullName LIKE '{0}{1}{2}'", sGroup, sName, iNew.ToString(string.Format("D{0}", iPrefix)));
					rows = m_Symbols.SymbolTable.Select(sFilter);
				} while(rows.Length > 0);
				return string.Format("{0}{1}", sName, iNew.ToString(string.Format("D{0}", iPrefix)));
			}
			return "";
		}

		/// <summary>
		/// Returns an address of the same type not yet used by any symbol, or p_sAddress unchanged
		/// when it cannot be parsed or no symbol of that type has exactly that expression; an empty
		/// address gives "".
		/// </summary>
		private string GetNextAddress(string p_sAddress, string p_sType)
		{
			if(p_sAddress.Length > 0)
			{
				string sAddress = p_sAddress;
				int iStart;
				string sDimension;
				string sState;
				string sScope;
				// A parsed address is rebuilt from its number alone, and iStart moves to the last
				// cell of its range: start 100 with dimension 10 gives iStart 109, so the search
				// begins at 110.
				if(ElveRo.PG5.SymbolDB.Symbols.GetAddressSizeValue(sAddress, out iStart, out sDimension, out sState, out sScope))
				{
					sAddress = "";
					int iSize = 0;
					if(sDimension.Length > 0 && int.TryParse(sDimension, out iSize))
					{
						iStart = iStart + iSize - 1;
					}
				}
				else if(sState.Length > 0 && sScope.Length == 0 && sDimension.Length == 0)
				{
					// An address with only a state part is split by GetNumeric into prefix and
					// number, and its other parts are dropped.
					iStart = ExcelLikeUI.ExcelMarkerMouseController.GetNumeric(ref sAddress);
					sDimension = string.Empty;
					sState = string.Empty;
					sScope = string.Empty;
				}
				else
				{
					iStart = -1;
				}
				if(iStart == -1)
				{
					return p_sAddress;
				}

				DataRow[] rows = null;
				string sFilter= string.Format("Type LIKE '{0}' AND Expression LIKE '{1}'", p_sType, p_sAddress);
				rows = m_Symbols.SymbolTable.Select(sFilter);
				if(rows.Length == 0)
				{
					return p_sAddress;
				}
				// Each pass looks for symbols of the type at the candidate, alone or followed by a
				// space and more text; a match with a dimension there pushes the candidate past
				// its range. Example: candidate 110 and a symbol "110 [5]" give 114, then 115; if
				// nothing uses 115 the result is "115 [10]".
				int iNew = iStart + 1;
				int iLength;
				do
				{
					sFilter= string.Format("Type LIKE '{0}' AND (Expression LIKE '{1}{2}' OR Expression LIKE '{1}{2} *')", 
						p_sType, sAddress, iNew.ToString());
					rows = m_Symbols.SymbolTable.Select(sFilter);
					int iMax1 = iNew;
					foreach(DataRow row in rows)
					{
						string sQ = row["Expression"].ToString();
						int iStart1;
						string sDimension1;
						string sState1;
						string sScope1;
						if(ElveRo.PG5.SymbolDB.Symbols.GetAddressSizeValue(sQ, out iStart1, out sDimension1, out sState1, out sScope1) && iStart1 == iNew &&
							sDimension1.Length > 0 && int.TryParse(sDimension1, out iLength))
						{
							iNew = iNew + iLength - 1;
							if(iNew > iMax1)
							{
								iMax1 = iNew;
							}
						}
					}
					// A match without a usable dimension still moves the candidate on by one; the
					// loop ends on the first candidate with no matches.
					iNew = rows.Length > 0 ? iMax1 + 1 : iMax1;
				} while(rows.Length > 0);
				// Output order is prefix and number, " [dimension]", " scope", then " (state)";
				// Trim removes spaces left by empty parts.
				StringBuilder sb = new StringBuilder();
				sb.AppendFormat("{0}{1}", sAddress, iNew.ToString());
				if(sDimension.Length > 0)
				{
					sb.AppendFormat(" [{0}]", sDimension);
				}
				if(sScope.Length > 0)
				{
					sb.AppendFormat(" {0}", sScope);
				}
				if(sState.Length > 0)
				{
					sb.AppendFormat(" ({0})", sState);
				}
				return sb.ToString().Trim();

			}
			return "";
		}

		/// <summary>
		/// Unlike GetNextSymbolName this checks only Name within the parent GroupID and adds no
		/// zero padding: "Pump" taken gives "Pump" plus the next number after GetNumeric's value.
		/// </summary>
		private string GetNextGroupName(string p_sName, int p_GroupID)
		{
			string sName = p_sName;
			DataRow[] rows = null;
			string sFilter= string.Format("Name LIKE '{0}' AND GroupID = {1}", sName, p_GroupID.ToString());
			rows = m_Symbols.GroupTable.Select(sFilter);
			if(rows.Length == 0)
			{
				return p_sName;
			}

			int iStart = ExcelLikeUI.ExcelMarkerMouseController.GetNumeric(ref sName);
			int iNew = iStart;
			do
			{
				iNew++;
				sFilter= string.Format("Name LIKE '{0}{1}' AND GroupID = {2}", sName, iNew.ToString(), p_GroupID.ToString());
				rows = m_Symbols.GroupTable.Select(sFilter);
			} while(rows.Length > 0);
			return string.Format("{0}{1}", sName, iNew.ToString());
		}

		#region others
		/// <summary>
		/// Replaces the bound columns of a hierarchy level with a fixed set read through the
		/// CurrencyManager of table "Table{iLevel}" in the grid's DataSet. Type, Scope and Block
		/// use exclusive combo boxes bound to lookup tables, while Actual Value and File Name are
		/// read-only and gray.
		/// </summary>
		private void SetLevelColumns(GridHierarchyLevel level, int iLevel)
		{
			DataSet ds = (DataSet)gdbSyms.DataSource;
			string sTabel = string.Format("Table{0}", iLevel);
			CurrencyManager cm = (CurrencyManager)BindingContext[ds, sTabel];
			PropertyDescriptorCollection propertyDescriptors = cm.GetItemProperties();
			level.GridBoundColumns.Clear();

			PropertyDescriptor pd = propertyDescriptors["Name"];
			GridComboBoxCellRenderer renderer = gdbSyms.CellRenderers["ComboBox"] as GridComboBoxCellRenderer;
			GridComboBoxListBoxPart listBoxPart = renderer.ListBoxPart as GridComboBoxListBoxPart;
			// The drop-down row count is set on the grid's shared ComboBox renderer, so it applies
			// to every combo box cell, not only this column.
			listBoxPart.DropDownRows = 25;
			GridBoundColumn column = new GridBoundColumn(pd);
			column.HeaderText = "Symbol Name";
			column.StyleInfo.Borders.Bottom = new GridBorder(GridBorderStyle.Solid);
			column.StyleInfo.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
			column.StyleInfo.WrapText = false;
			level.GridBoundColumns.Add(column);
			
			pd = propertyDescriptors["Type"];
			column = new GridBoundColumn(pd);
			column.HeaderText = "Type";
			column.StyleInfo.CellType = "ComboBox";
			column.StyleInfo.DropDownStyle = GridDropDownStyle.Exclusive;
			column.StyleInfo.ShowButtons = GridShowButtons.Show;
			// The type list offered depends on whether a block filter is active.
			column.StyleInfo.DataSource= m_Symbols.GetTypeTable(Filter.Block > 0);
			column.StyleInfo.DisplayMember = "Name";
			column.StyleInfo.ValueMember = "Name";
			column.StyleInfo.ExclusiveChoiceList = true;
			column.StyleInfo.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
			column.StyleInfo.WrapText = false;
			level.GridBoundColumns.Add(column);

			pd = propertyDescriptors["Expression"];
			column = new GridBoundColumn(pd);
			column.HeaderText = "Expression";
			column.StyleInfo.CellType = "EllipsisText";
			column.StyleInfo.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
			column.StyleInfo.WrapText = false;
			level.GridBoundColumns.Add(column);

			pd = propertyDescriptors["Comment"];
			column = new GridBoundColumn(pd);
			column.HeaderText = "Comment";
			column.StyleInfo.TextColor = Color.Green;
			column.StyleInfo.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
			column.StyleInfo.WrapText = false;
			level.GridBoundColumns.Add(column);

			pd = propertyDescriptors["Address"];
			column = new GridBoundColumn(pd);
			column.HeaderText = "Actual Value";
			column.StyleInfo.ReadOnly = true;
			column.StyleInfo.BackColor = Color.LightGray;
			column.StyleInfo.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
			column.StyleInfo.WrapText = false;
			level.GridBoundColumns.Add(column);

			pd = propertyDescriptors["Source"];
			column = new GridBoundColumn(pd);
			column.HeaderText = "File Name";
			column.StyleInfo.ReadOnly = true;
			column.StyleInfo.BackColor = Color.LightGray;
			column.StyleInfo.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
			column.StyleInfo.WrapText = false;
			level.GridBoundColumns.Add(column);

			pd = propertyDescriptors["Tags"];
			column = new GridBoundColumn(pd);
			column.HeaderText = "Tags";
			column.StyleInfo.CellType = "EllipsisText";
			column.StyleInfo.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
			column.StyleInfo.WrapText = false;
			column.StyleInfo.ShowButtons = GridShowButtons.Show;
			level.GridBoundColumns.Add(column);

			pd = propertyDescriptors["ScopeID"];
			column = new GridBoundColumn(pd);
			column.StyleInfo.CellType = "ComboBox";
			column.StyleInfo.DropDownStyle = GridDropDownStyle.Exclusive;
			column.StyleInfo.ShowButtons = GridShowButtons.Show;
			// The scope list is narrowed when a block filter is active or the filter is not
			// editable.
			column.StyleInfo.DataSource= m_Symbols.GetScopeTable(Filter.Block > 0 || !Filter.Editable);
			column.StyleInfo.DisplayMember = "Scope";
			column.StyleInfo.ValueMember = "ScopeID";
			column.StyleInfo.ExclusiveChoiceList = true;
			column.HeaderText = "Scope";
			column.StyleInfo.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
			column.StyleInfo.WrapText = false;
			level.GridBoundColumns.Add(column);

			
			pd = propertyDescriptors["BlockID"];
			column = new GridBoundColumn(pd);
			column.StyleInfo.CellType = "ComboBox";
			column.StyleInfo.DropDownStyle = GridDropDownStyle.Exclusive;
			column.StyleInfo.ShowButtons = GridShowButtons.Hide;
			column.StyleInfo.DataSource= m_Symbols.BlockTable;
			column.StyleInfo.DisplayMember = "FullName";
			column.StyleInfo.ValueMember = "BlockID";
			column.HeaderText = "Block";
			column.StyleInfo.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
			column.StyleInfo.WrapText = false;
			level.GridBoundColumns.Add(column);
			
			pd = propertyDescriptors["Override"];
			column = new GridBoundColumn(pd);
			column.HeaderText = "Override";
			column.StyleInfo.TextColor = Color.Blue;
			column.StyleInfo.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
			column.StyleInfo.WrapText = false;
			level.GridBoundColumns.Add(column);

			gdbSyms.Model.ColWidths[0]=30;
		}

		/// <summary>
		/// The Source column is hidden only when a filter exists, is not global, and neither the
		/// filter name nor the owner file has a .pcd or .pcx extension in any letter case; with no
		/// filter it stays visible.
		/// </summary>
		private void SetDefaultColumnSettings()
		{
			if (Filter != null && Filter.DataSource != UsedDataSource.global && 
				String.Compare(System.IO.Path.GetExtension(Filter.Name),".pcd",StringComparison.OrdinalIgnoreCase) != 0 &&	
				String.Compare(System.IO.Path.GetExtension(Filter.Name),".pcx", StringComparison.OrdinalIgnoreCase) != 0 &&
				String.Compare(System.IO.Path.GetExtension(m_Symbols.FOwner),".pcd",StringComparison.OrdinalIgnoreCase) != 0 &&	
				String.Compare(System.IO.Path.GetExtension(m_Symbols.FOwner),".pcx", StringComparison.OrdinalIgnoreCase) != 0)
			{
				gdbSyms.Model.Cols.Hidden["Source"] = true;
			}
			// Internal columns get zero width; Override is always hidden, the others only when
			// NameToColIndex finds them.
			gdbSyms.Model.ColWidths["Override"] = 0;
			gdbSyms.Model.ColWidths["SortID"] = 0;
			gdbSyms.Model.ColWidths["BlockID"] = 0;
			gdbSyms.Model.ColWidths["SortIndex"] = 0;
			gdbSyms.Model.Cols.Hidden["Override"] = true;
			
			if (gdbSyms.Model.NameToColIndex("SortID") > -1)
			{
				gdbSyms.Model.Cols.Hidden["SortID"] = true;
			}
			if (gdbSyms.Model.NameToColIndex("BlockID") > -1)
			{
				gdbSyms.Model.Cols.Hidden["BlockID"] = true;
			}
			if (gdbSyms.Model.NameToColIndex("SortIndex") > -1)
			{
				gdbSyms.Model.Cols.Hidden["SortIndex"] = true;
			}
			// The last column is also given zero width.
			gdbSyms.Model.ColWidths[gdbSyms.Model.ColCount] = 0;
		}
		#endregion

		#region Copy & Past & ..
		public bool IsEditing()
		{
			return gdbSyms.CurrentCell != null && gdbSyms.CurrentCell.IsEditing;
		}

		/// <summary>
		/// Copy goes to the focused part: the find box's selected text, the replace form, the
		/// selected text of a cell being edited, or else the grid selection through CutPaste.Copy.
		/// </summary>
		public void Copy()
		{
			if(tsFind.Focused)
			{
				if(!string.IsNullOrEmpty(tsFind.SelectedText))
				{
					Clipboard.SetText(tsFind.SelectedText);
				}
			}
			else if(m_ReplaceForm != null && m_ReplaceForm.IsFocused())
			{
				m_ReplaceForm.Copy();
			}
			else if (gdbSyms.CurrentCell != null && gdbSyms.CurrentCell.Renderer != null && gdbSyms.CurrentCell.IsEditing)
			{
				string sText;
				gdbSyms.CurrentCell.Renderer.GetSelectedText(out sText);
				if (!string.IsNullOrEmpty(sText))
				{
					try
					{
						// Clipboard calls can throw when the clipboard is held by another process,
						// so failures are shown to the user instead of propagating.
						Clipboard.Clear();
						Clipboard.SetText(sText, TextDataFormat.UnicodeText);
					}
					catch (Exception x)
					{
						MessageBox.Show(x.Message, "Symbol Editor");
					}
				}
				NavigateToCurrentCell();
			}
			else
			{
				NavigateToCurrentCell();
				gdbSyms.Model.CutPaste.Copy();
			}
		}

		/// <summary>
		/// Paste fills the find box with the whole clipboard text, falling back to the Text data
		/// format; failures of a grid paste are swallowed.
		/// </summary>
		public void Paste()
		{
			if(tsFind.Focused)
			{
				if(Clipboard.ContainsText())
				{
					tsFind.Text = Clipboard.GetText();
				}
				else if(Clipboard.ContainsData(System.Windows.Forms.DataFormats.Text))
				{
					tsFind.Text = Clipboard.GetData(System.Windows.Forms.DataFormats.Text).ToString();
				}
			}
			else if(m_ReplaceForm != null && m_ReplaceForm.IsFocused())
			{
				m_ReplaceForm.Paste();
			}
			else if (gdbSyms.CurrentCell != null && gdbSyms.CurrentCell.IsEditing)
			{
				NavigateToCurrentCell();
				gdbSyms.CurrentCell.Renderer.Paste();
			}
			else
			{
				try
				{
					gdbSyms.Model.CutPaste.Paste();
				}
				catch{}
			}
		}

		/// <summary>
		/// In the find box Cut takes the whole text, not only the selection. For the grid it copies
		/// first and then marks the rows, with tree updates switched off while marking and on again
		/// afterwards.
		/// </summary>
		public void Cut()
		{
			if(tsFind.Focused)
			{
				Clipboard.SetText(tsFind.Text);
				tsFind.Text = string.Empty;
			}
			else if(m_ReplaceForm != null && m_ReplaceForm.IsFocused())
			{
				m_ReplaceForm.Copy();
				m_ReplaceForm.Delete();
			}
			else if (gdbSyms.CurrentCell != null && gdbSyms.CurrentCell.IsEditing)
			{
				NavigateToCurrentCell();
				gdbSyms.CurrentCell.Renderer.Cut();
			}
			else
			{
				Copy();
				InitClipboardChecking();
				SetUpdateTree(false);
				MarkToDelete();
				SetUpdateTree(true);
				gdbSyms.Invalidate();
			}
		}

		/// <summary>
		/// Does nothing unless CanDelete allows it, and records a single Delete undo step.
		/// Whole-table and row selections collect data rows to mark, while any other range collects
		/// single cells, which are blanked instead.
		/// </summary>
		private void MarkToDelete()
		{
			if(CanDelete())
			{
				this.Cursor = Cursors.WaitCursor;
				m_Symbols.SetUndoStep(UndoStep.Delete);
				if(!gdbSyms.Selections.Ranges.ActiveRange.IsEmpty)
				{
					int iRow = gdbSyms.CurrentCell.RowIndex;
					ArrayList re = new ArrayList();
					ArrayList rf = new ArrayList();
					ArrayList aCell = new ArrayList();
					GridRangeInfoList list = gdbSyms.Selections.Ranges;
					foreach (GridRangeInfo selection in list)
					{
						if (selection.IsTable)
						{

							for (int tmpRow2 = 1; tmpRow2 <= gdbSyms.Model.RowCount; tmpRow2++)
							{
								DataRow dr = gdbSyms.GetDataRow(tmpRow2);
								// A whole-table selection skips rows whose New flag is not 0,
								// while a row selection skips only rows whose flag is 1.
								if (dr != null && (int)dr["New"] == 0 && !re.Contains(dr))
								{
									re.Add(dr);
								}
							}

						}
						else
						{
							if (selection.IsRows)
							{
								for (int tmpRow = selection.Top; tmpRow <= selection.Bottom; tmpRow++)
								{
									DataRow dr = gdbSyms.GetDataRow(tmpRow);
									if (dr != null && (int)dr["New"] != 1)
									{
										re.Add(dr);
									}
								}
							}
							else
							{
								int iR;
								int iC;
								if (selection.GetFirstCell(out iR, out iC))
								{
									aCell.Add(new Point(iR, iC));
									while (selection.GetNextCell(ref iR, ref iC))
									{
										aCell.Add(new Point(iR, iC));
									}

								}
							}
						}
					}
					// The selection is cleared before marking so rows that fail can be reselected
					// below; SyntaxCheck stays on only while rows are marked.
					gdbSyms.Model.Selections.Clear();
					m_Symbols.SyntaxCheck = true;

					foreach (object o in re)
					{
						DataRow dr = o as DataRow;
						// Rows already detached or deleted are skipped.
						if (dr.RowState != DataRowState.Detached && dr.RowState != DataRowState.Deleted)
						{
							// Group rows mark their group and go through MarkDeleteGroup; other
							// rows are marked by ID; any that fail are kept in rf.
							if (dr["Type"].ToString() == "GROUP")
							{
								m_Symbols.SetGroupMarked((int)dr["GrID"], true);
								if (!this.MarkDeleteGroup(dr))
								{
									rf.Add(dr);
								}
							}
							else if ((int)dr["New"] == 0)
							{
								if(!m_Symbols.SetMarked((int)dr["ID"], true))
								{
									rf.Add(dr);
								}
							}
						}
					}

					m_Symbols.SyntaxCheck = false;
					foreach(object o in aCell)
					{
						Point pt = (Point)o;
						SetColumnValue( pt.X, pt.Y, "");
					}
					if(re.Count > 0)
					{
						// Rows that could not be marked are selected again and the current cell
						// moves to them; otherwise the current row stays at its index, or the one
						// before the last row when the index has reached RowCount.
						if(rf.Count > 0)
						{
							foreach(object o in rf)
							{
								DataRow dr = o as DataRow;
								int index1 = -1;
								if(dr["Type"].ToString() == "GROUP")
								{
									index1 = gdbSyms.GetRowIndex(true, (int)dr["GrID"]);
								}
								else
								{
									index1 = gdbSyms.GetRowIndex(false, (int)dr["ID"]);
								}
								if (index1 > -1)
								{
									gdbSyms.Selections.Add(GridRangeInfo.Row(index1));
									gdbSyms.CurrentCell.MoveTo(index1, 2);
								} 
							}
						}
						else
						{
							if (iRow < gdbSyms.Model.RowCount)
							{
								gdbSyms.CurrentCell.MoveTo(iRow, 2);
							}
							else
							{
								gdbSyms.CurrentCell.MoveTo(gdbSyms.Model.RowCount - 1, 2);
							}
						}
					}
				}
				else
				{
					// With no selection range only the current cell is blanked.
					GridCurrentCell cc = gdbSyms.CurrentCell;
					if(cc != null)
					{
						SetColumnValue(cc.RowIndex, cc.ColIndex, "");
					}
				}
				this.Cursor = Cursors.Default;
			}
		}

		#endregion
	}
}
