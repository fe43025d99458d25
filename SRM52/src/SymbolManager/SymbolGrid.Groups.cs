using ElveRo.PG5.Build;
using ElveRo.PG5.SymbolDB;
using Syncfusion.Windows.Forms.Grid;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace ElveRo.PG5.SymbolManager
{
	public partial class SymbolGrid : UserControl
	{
		#region New grp/group functions

		/// <summary>
		/// Creates a child of p_ParentID (-1 = top level) with the first free name p_sName0,
		/// p_sName1 and so on. Returns null when the parent ID is not found.
		/// </summary>
		private DataRow CreateNewGroup(int p_ParentID, string p_sName)
		{
			m_Symbols.SetNewSession();
			// Save current state 
			List<int> ExpandedList = new List<int>();
			SaveExpandedState(ExpandedList);

			DataRow drP = m_Symbols.GroupTable.FindByID(p_ParentID);

			if (drP != null || p_ParentID == -1)
			{
				DataRow[] found = null;
				int i = -1;
				string expr;
				// Check if the group name does not exist, if already exists append with an index until new 
				do
				{
					// Starts at 0, so a suffix is always added; with "Group0" and "Group1" present
					// the new group is "Group2".
					i++;
					expr = string.Format("Name LIKE '{0}{1}' AND GroupID = {2}", p_sName, i.ToString(), p_ParentID.ToString());
					found = m_Symbols.GroupTable.Select(expr);
				} while (found.Length > 0);

				SetUpdateTree(false);
				gdbSyms.FreezePaint = true;
				// Cleared before CreateGroup, so only a change made by this call restores the
				// saved expansion after CollapseAll.
				m_bNewLevel = false;
				// Create the new group
				DataRow dr = CreateGroup(p_ParentID, string.Format("{0}{1}", p_sName, i.ToString()));
				int iGrp = (int)dr["ID"];
				SetUpdateTree(true);

				gdbSyms.CollapseAll();
				if (m_bNewLevel)
					RestoreExpandedState(ExpandedList);

				ExpandGroup eG = new ExpandGroup(DoExpandGroup);
				// Expanding is posted so it runs after the grid has processed the new row.
				BeginInvoke(eG, new object[] { iGrp });
				gdbSyms.FreezePaint = false;
				return dr;
			}
			else
				return null;
		}

		private void DoExpandGroup(int p_GroupID)
		{
			// -1 means the group has no row in the grid, and nothing is selected then.
			int iRow = gdbSyms.GetRowIndex(true, p_GroupID);
			if (iRow > -1)
			{
				gdbSyms.Model.Selections.Clear();
				gdbSyms.ExpandAtRowIndex( iRow );
				gdbSyms.CurrentCell.MoveTo( iRow, 2);
			}
		}

		private DataRow AddNewGroup(int p_group)
		{
			return CreateNewGroup(p_group, m_DB.Options.DefaultGroupName);
		}

		#endregion

		#region Symbol table functions

		/// <summary>
		/// If SetSymbolFields throws, the message is shown and no row is added.
		/// </summary>
		private void AddSymbol(DataTable p_dt, DataRow p_dr, bool p_bListView)
		{
			DataRow drT = p_dt.NewRow();
			try
			{
				bool bIsCaptured;
				SetSymbolFields(drT, p_dr, p_bListView, true, out bIsCaptured);
				p_dt.Rows.Add(drT);
			}
			catch (Exception er)
			{
				MessageBox.Show(er.Message);
			}
		}

		/// <summary>
		/// Adds the group row and, with bAddSym, its symbols. GrID carries the group's own ID and
		/// GroupID its parent.
		/// </summary>
		private void AddGroup(DataTable p_dt, DataRow p_dr, bool bAddSym)
		{
			DataRow drT = p_dt.NewRow();
			drT["Name"] = p_dr["Name"];
			drT["FullName"] = p_dr["FullName"];
			drT["Type"] = "GROUP";
			drT["GroupID"] = p_dr["GroupID"];
			drT["BlockID"] = p_dr["BlockID"];
			drT["GrID"] = p_dr["ID"];
			drT["New"] = 0;
			drT["Group"] = 1;
			drT["SortIndex"] = Symbols.GROUP_OFFSET;
			
			p_dt.Rows.Add(drT);

			if (bAddSym) AddGroupElements(p_dt, (int)p_dr["ID"]);

			if (m_bInitSection) m_Groups.Add(p_dr["ID"], p_dt);
		}

		/// <summary>
		/// Returns true only for a name or parent change; a differing FullName is copied but not
		/// reported.
		/// </summary>
		private bool SetGroupFields(DataRow p_dr, DataRow p_tr)
		{
			bool bUpdated = false;				
			// compare the fields and updated if necessary 
			if (p_tr["Name"].ToString() != p_dr["Name"].ToString())
			{
				p_dr["Name"] = p_tr["Name"];
				bUpdated = true;
			}
			if (p_tr["FullName"].ToString() != p_dr["FullName"].ToString())
				p_dr["FullName"] = p_tr["FullName"];

			if (p_tr["GroupID"].ToString() != p_dr["GroupID"].ToString())
			{
				// Check if the group has to be moved
				MoveGroups(p_dr, p_tr);
				bUpdated = true;
			}
			return bUpdated;
		}

		/// <summary>
		/// Moves a group row and everything under it below the parent in p_tr's GroupID. Rows are
		/// copied level by level into hData (value = depth); when a table holds the new parent, the
		/// top row is removed and the copies are rebuilt under that table.
		/// </summary>
		private void MoveGroups(DataRow p_dr, DataRow p_tr)
		{
			ArrayList IdL = new ArrayList();
			// store in a large array to easily handle the copying
			Hashtable hData = new Hashtable();
			object list = p_dr.ItemArray.Clone();
			SMMoveObject newObj = new SMMoveObject();
			newObj.m_ID = (int)p_dr["GrID"];
			newObj.m_object = list;
			newObj.m_iLevel = 0;
			hData.Add(newObj, 0);
			DataTable dt = p_dr.Table;
			DataTable dtData = GetNextLevel(dt, false);
			dt = dtData;

			int level = 0;
			// save this first level id
			IdL.Add((int)p_dr["GrID"]);

			bool bItems = true;
			DataRow[] drs;
			while (bItems)
			{
				bItems = false;
				foreach (int i0 in IdL)
				{
					drs = dtData.Select(string.Format("GroupID = {0}", i0.ToString()));
					foreach (DataRow dr in drs)
					{
						list = dr.ItemArray.Clone();
						newObj = new SMMoveObject();
						newObj.m_ID = (int)dr["GrID"];
						newObj.m_iLevel = level + 1;
						newObj.m_object = list;
						hData.Add(newObj, level + 1);
						bItems = true;
					}
				}
				if (bItems)
				{
					bItems = false;
					level++;
					IdL.Clear();
					// save this level of ids
					foreach (object o in hData.Keys)
					{
						// Only IDs below the GrID seed are searched for children on the next
						// level; rows with GrID from the seed upward add no deeper level.
						if ((int)hData[o] == level && (o as SMMoveObject).m_ID < dt.Columns["GrID"].AutoIncrementSeed)
						{
							IdL.Add((o as SMMoveObject).m_ID);
							bItems = true;
						}
					}
					if (bItems)
					{
						// now get the next subgroup level now all the data boundaries
						dtData = GetNextLevel(dt, false);
						dt = dtData;
					}
				}
			}
			// put this data in the correct table
			string str = string.Format("GrID = {0}", p_tr["GroupID"].ToString());
			DataTable dtM = null;
			foreach (DataTable table in m_Tables)
			{
				drs = table.Select(str);
				if (drs.Length > 0)
				{
					dtM = table;
					bItems = true;
					break;
				}
			}
			level = 0;
			
			// Now add the group. It leaves its place only when a loaded table holds its new
			// parent, so that it is not lost.
			if (dtM != null)
			{
				p_dr.Table.Rows.Remove(p_dr);
				dtM = GetNextLevel(dtM, false);
				// Each pass adds every saved row of one depth, so parents are always inserted
				// before their children. The loop ends on the first depth with no rows.
				while (bItems)
				{
					bItems = false;
					foreach (object o in hData.Keys)
					{
						if ((o as SMMoveObject).m_iLevel == level)
						{
							DataRow dr = dtM.NewRow();
							// NewRow fills ID and GrID from the auto-increment columns; these
							// fresh values are saved before the copy overwrites them.
							int id = (int)dr["ID"];
							int grid = (int)dr["GrID"];
							object[] items = (o as SMMoveObject).m_object as object[];
							for (int i = 0; i < items.Length; i++)
							{
								dr[i] = items[i];
							}
							// restore the old IDs, the will change when a new row is added
							if (dr["Type"].ToString() == "GROUP" || (int)dr["New"] == 1)
								dr["ID"] = id;
							{
								if (dr["Type"].ToString() != "GROUP")
									dr["GrID"] = grid;
							}
							// Only the moved group itself changes parent; deeper rows keep their
							// GroupID.
							if ((o as SMMoveObject).m_iLevel == 0)
							{
								// change the top one to the new parent
								dr["GroupID"] = (int)p_tr["GroupID"];
							}
							dtM.Rows.Add(dr);
							bItems = true;
						}
					}

					level++;
					dtM = GetNextLevel(dtM, false);
				}
			}
		}
		#endregion

		#region import functions

		/// <summary>
		/// Maps an assembler scope keyword, ignoring case. For anything else it returns false and
		/// leaves p_iScope unchanged.
		/// </summary>
		private bool IsScope(string sEQU, ref int p_iScope)
		{
			bool bRetVal = false;
			if (string.Compare(sEQU, "equ", StringComparison.OrdinalIgnoreCase) == 0)
			{
				bRetVal = true;
				p_iScope = (int)Symbols.Scopes.Local;
			}
			else if (string.Compare(sEQU, "lequ", StringComparison.OrdinalIgnoreCase) == 0)
			{
				bRetVal = true;
				p_iScope = 0;
			}
			else if (string.Compare(sEQU, "tequ", StringComparison.OrdinalIgnoreCase) == 0)
			{
				bRetVal = true;
				p_iScope = 4;
			}
			else if (string.Compare(sEQU, "pequ", StringComparison.OrdinalIgnoreCase) == 0)
			{
				bRetVal = true;
				p_iScope = (int)Symbols.Scopes.Public;
			}
			else if (string.Compare(sEQU, "publ", StringComparison.OrdinalIgnoreCase) == 0)
			{
				bRetVal = true;
				p_iScope = (int)Symbols.Scopes.Public;
			}
			else if (string.Compare(sEQU, "extn", StringComparison.OrdinalIgnoreCase) == 0)
			{
				bRetVal = true;
				p_iScope = (int)Symbols.Scopes.External;
			}
			return bRetVal;
		}

		/// <summary>
		/// Parses one typed line into its fields. Returns true when anything beyond a bare name was
		/// found (comment, second word, tab record or range); the caller then lets the parsed
		/// fields override the row.
		/// </summary>
		private bool SplitName(string p_sString, out string p_sGroup, out string p_sName, out string p_sType, out string p_sExpr, out string p_sComment, out int p_iNum, out int p_iScope, out int p_iDigit)
		{
			bool retValue = false;
			p_sName = string.Empty;
			p_sType = string.Empty;
			p_sExpr = string.Empty;
			p_sComment = string.Empty;
			p_iNum = 0;
			p_iDigit = 0;
			p_sGroup = string.Empty;
			p_iScope = -1;
			bool bQ = false;

			if (p_sString.Length > 0)
			{
				// Text after the first ';' is the comment. A line that starts with ';' is kept
				// whole as the name and returns false.
				int index = p_sString.IndexOf(';');
				if (index > 0)
				{
					p_sComment = p_sString.Substring(index + 1);
					p_sString = p_sString.Remove(index);
					retValue = true;
				}
				else if (index == 0)
				{
					p_sName = p_sString;
					return false;
				}

				// The PG5 split field with \t
				if (p_sString.Contains("\t"))
				{
					string[] sParts = p_sString.Split('\t');
					// Only a record of exactly six tab-separated fields is read field by field:
					// name, type, expression, comment, scope. The sixth field is ignored and an
					// unknown scope stays Local. Any other tab count is read as spaces.
					if (sParts.Length == 6)
					{
						p_sName = sParts[0];
						p_sType = sParts[1];
						p_sExpr = sParts[2];
						p_sComment = sParts[3];
						p_iScope = (int)Symbols.Scopes.Local;
						if (string.Compare(sParts[4], "Public", StringComparison.OrdinalIgnoreCase) == 0)
                            p_iScope = (int)Symbols.Scopes.Public;
						else if (string.Compare(sParts[4], "External", StringComparison.OrdinalIgnoreCase) == 0)
							p_iScope = (int)Symbols.Scopes.External;
						else if (string.Compare(sParts[4], "Local", StringComparison.OrdinalIgnoreCase) == 0)
							p_iScope = (int)Symbols.Scopes.Local;
						retValue = true;
						bQ = true;
					}
					else
						p_sString = p_sString.Replace('\t', ' ');
				}
				if (!bQ)
				{
					index = p_sString.IndexOf(' ');
					if (index > 0)
					{
						retValue = true;
						p_sName = p_sString.Substring(0, index);
						p_sString = p_sString.Remove(0, index + 1);
						p_sString = p_sString.Trim();
						index = p_sString.IndexOf(' ');
						if (index > 0 || p_sString.Length > 0)
						{
							// try for EQU type
							if (p_sString.Length > 0 && index < 1) index = p_sString.Length;
							string sEQU = p_sString.Substring(0, index);
							bool bRV = false;
							// The scope keyword may come first ("PUBL Name ...") or second ("Name
							// EQU ..."). When it comes first, the second word becomes the name.
							if (IsScope(p_sName, ref p_iScope))
							{
								p_sName = sEQU;
								bRV = true;
							}
							else
								bRV = IsScope(sEQU, ref p_iScope);

							if (bRV)
							{
								p_sString = p_sString.Remove(0, index);
								p_sString = p_sString.Trim();
								index = p_sString.IndexOf(' ');
							}
						}

						if (index > 0 || p_sString.Length > 0)
						{
							// try for DB DW...
							if (p_sString.Length > 0 && index < 1) index = p_sString.Length;
							// Two words are tried as one type before one word, so a type with a
							// value in front is matched whole.
							if (index != p_sString.Length)
							{
								// try for bit, word ... with a value in front
								int index1 = p_sString.IndexOf(' ', index + 1);
								if (index1 < 1) index1 = p_sString.Length;
								if (m_Symbols.FMediaTypes.ContainsKey(p_sString.Substring(0,index1).ToUpper()))
								{
									index = index1;
								}
							}
							p_sType = p_sString.Substring(0, index);
							// Text that does not start with a known type becomes the expression
							// unchanged; a known type is replaced by its mapped value.
							if (!m_Symbols.FMediaTypes.ContainsKey(p_sType.ToUpper()))
							{
								p_sType = "";
								p_sExpr = p_sString;
							}
							else
							{
								p_sType = m_Symbols.FMediaTypes[p_sType.ToUpper()].ToString();
								if (p_sString.Length > index) p_sExpr = p_sString.Substring(index + 1);
								else p_sExpr = "";
							}
						}
					}
					else
						p_sName = p_sString;
				}
			
				
				// Ranges are expanded only when bNumSymAllowed is false and no database import is
				// running.
				bool bNumSymAllowed = (m_DB.GetGlobalDataSet() == null && m_Symbols.ReadOnly &&
							Filter.EditOverrides && m_Symbols.FOwner.Length == 0);
										
				if (!bNumSymAllowed && !m_DB.ImportDB && p_sName.Length > 0)
				{
					// check to see if this is a series of symbols
					index = p_sName.IndexOf("..");
					if (index > -1)
					{
						retValue = true;
						string num = p_sName.Substring(index+2);
						string sName = p_sName.Substring(0, index);
						// the name part must be a symbol
						if (int.TryParse(num, out p_iNum))
						{
							if (Sasm52.PcdIsSymbolValid(sName, true) == 0)
							{
								string sNum = sName;
								// p_iDigit is the count of characters GetNumeric removed and is
								// used later as zero padding. If it yields 5 from "Sym5" and
								// removes one character, "Sym5..12" gives p_iNum 7, p_iDigit 1 and
								// name "Sym5".
								int iRes = ExcelLikeUI.ExcelMarkerMouseController.GetNumeric(ref sName);
								p_iDigit = sNum.Length - sName.Length;
								p_iNum = (p_iNum - iRes);
								// A count above MaxSymbolNumber sets p_iNum to 0 and leaves the
								// ".." text in the name.
								if (p_iNum > MaxSymbolNumber) p_iNum = 0;
								else p_sName = p_sName.Substring(0, index);
							}
							else
							{
								p_iNum = -1;
								retValue = false;
							}
						}
					}
				}
			
				if (p_sName.Length > 0)
				{
					// Try for group 
					index = p_sName.LastIndexOf('.');
					// "A.B.Motor" gives group "A.B" and name "Motor". A dot at index 0 or 1, or
					// one preceded by another dot, does not split.
					if (index > 1 && p_sName[index-1] != '.')
					{
						p_sGroup = p_sName.Substring(0, index);
						p_sName = p_sName.Substring(index + 1);
					}
				}
			}
			return retValue;
		}

		#endregion

		#region ReCreateSymbols
		/// <summary>
		/// Adds a copy of p_dr shifted by p_iOffset and returns the new row's ID, even when an
		/// overflow error keeps the row out of the table. p_index moves only the SortIndex;
		/// p_iOffset moves the name, comment and address.
		/// </summary>
		private int AddSymbolFrom(DataRow p_dr, int p_index, int p_iOffset, int p_iGroupID, int p_iBlockID, 
			bool p_bReference, bool p_bFreeName, int p_iDigit, bool p_bCheckSize)
		{
			DataRow dr = m_Symbols.SymbolTable.NewRow();

			if (p_bFreeName)
				dr["Name"] = GetNextSymbolName(p_dr["Name"].ToString(), p_iGroupID);
			else if (p_iOffset > 0)
			{
				// nearly the same as normal however this time the offset of index is added not the symbol offset
				string sName = p_dr["Name"].ToString();
				int iRes = ExcelLikeUI.ExcelMarkerMouseController.GetNumeric(ref sName);
				if (iRes > -1)
				{
					// The trailing number is advanced and padded to p_iDigit digits. With no
					// trailing number the offset is appended, so "Valve" at offset 2 with two
					// digits becomes "Valve02".
					dr["Name"] = string.Format("{0}{1}", sName, (iRes + p_iOffset).ToString(string.Format("D{0}", p_iDigit)));
				}
				else
					dr["Name"] = string.Format("{0}{1}", sName, p_iOffset.ToString( string.Format("D{0}", p_iDigit)));
			}
			else
				dr["Name"] = p_dr["Name"].ToString();
			dr["Type"] = p_dr["Type"];
			dr["ScopeID"] = p_dr["ScopeID"];
			dr["GroupID"] = p_iGroupID;
			if (p_iBlockID == 0)
				dr["BlockID"] = p_dr["BlockID"];
			else
				dr["BlockID"] = p_iBlockID;
			dr["Tags"] = p_dr["Tags"];

			string sComment = p_dr["Comment"].ToString();
			// now check for numerics at the end of the comment
			int num;
			string sFront; string sEnd;
			int iLast = ExcelLikeUI.ExcelMarkerMouseController.GetLastNumeric(sComment, out sFront, out sEnd, out num);
			if (iLast > -1)
			{
				// The last number in the comment moves by the same offset and keeps its digit
				// count.
				dr["Comment"] = string.Format("{0}{1}{2}", sFront, (iLast+p_iOffset).ToString(string.Format("D{0}", num)), sEnd);
			}
			else
				dr["Comment"] = p_dr["Comment"];

			dr["Tags"] = p_dr["Tags"];

			string sExpr = p_dr["Expression"].ToString();
			if (string.IsNullOrEmpty(sExpr)) p_bReference = false;
			bool bError = false;

			if (sExpr.Length > 0)
			{
				int iVal = 0;
				string sSize;
				string sInit = "";
				string sScope;
				bool bIsValue = Symbols.GetAddressSizeValue(sExpr, out iVal, out sSize, out sInit, out sScope);
				// With p_bCheckSize, an expression without a size is shifted as an address instead
				// of referenced.
				if (p_bCheckSize && sSize.Length == 0) p_bReference = false;
				if (p_bReference)
				{
					// symbol ?
					if (sInit.Length > 0)
					{
						int ival = ExcelLikeUI.ExcelMarkerMouseController.GetNumeric(ref sInit);
						dr["Expression"] = string.Format("{0}{1}", sInit, (ival + p_iOffset));
					}
					else
					{
						if (p_dr["FullName"].ToString().Length == 0 && p_dr["Name"].ToString().Length > 0)
							dr["Expression"] = string.Format("{0}+{1}", p_dr["Name"], p_iOffset);
						else
							dr["Expression"] = string.Format("{0}+{1}", p_dr["FullName"], p_iOffset);
						int iSize;
						if (int.TryParse(sSize, out iSize))
						{
							// check no overflow
							if (p_iOffset > iSize - 1) bError = true;
						}
					}
				}
				else
				{
					int iSize;
					if (int.TryParse(sSize, out iSize))
					{
						if (bIsValue)
						{
							// Addresses advance by whole elements, so value 100 with size 4 at
							// offset 2 becomes "108 [4]".
							iVal = iVal + (p_iOffset * iSize);
							dr["Expression"] = string.Format("{0} [{1}]", iVal, iSize);
						}
						else
							dr["Expression"] = string.Format("[{0}]", iSize);
					}
					else if (bIsValue)
					{
						iVal = iVal + p_iOffset;
						dr["Expression"] = string.Format("{0}", iVal.ToString());
					}
				}
				if (sScope.Length > 0)
				{
					dr["Expression"] = string.Format("{0} {1}", dr["Expression"], sScope).Trim();
				}
			}
			else if (p_bReference)
			{
				if (!string.IsNullOrEmpty(p_dr["FullName"].ToString()))
					dr["Expression"] = string.Format("{0}+{1}", p_dr["FullName"], p_iOffset);
				else if (!string.IsNullOrEmpty(p_dr["Name"].ToString()))
					dr["Expression"] = string.Format("{0}+{1}", p_dr["Name"], p_iOffset);
			}

			dr["SortIndex"] = (int)p_dr["SortIndex"] + p_index;
			dr["SortID"] = dr["SortIndex"];
			if (bError)
			{
				m_DB.SendErrorMessage(6038, (string)dr["Name"], 0);
			}
			else
				m_Symbols.SymbolTable.Rows.Add(dr);

			return (int)dr["ID"];
		}
		#endregion

		/// <summary>
		/// Copies an edited grid row (p_dr) into its table row (p_tr). A changed name is parsed as
		/// a symbol line, which may create groups, set the scope and add numbered symbols after
		/// p_tr. Returns false when only a group was entered or when anything throws.
		/// </summary>
		private bool UpdateSymbolFromTable(DataRow p_dr, DataRow p_tr)
		{
			// using the Symbol name field to create the groups and check the type 
			// making sure it is in the hardware type section and is the correct type
			// and to calculate the scope ID.
			bool bRetVal = true;
			try
			{
				// check the symbol fields first
				string sType = "";
				string sExpr = "";
				string sComment = "";
				string sGroup = "";
				string sInit = "";
				int iScope = (int)Symbols.Scopes.Local;
				int iNum = 0;
				int iDigit = 1;
				bool bNumSym = false;
				string sName = p_dr["Name"].ToString();
				if (gdbSyms.m_bListView)
					sName = p_dr["FullName"].ToString();
				List<int> ReCreateSym = new List<int>();
				SetUpdateTree(false);
				if (p_tr["Name"].ToString() != p_dr["Name"].ToString())
				{
					string sSym = p_dr["Name"].ToString();
					if (sSym.Length > 0)
					{
						bNumSym = SplitName(sSym, out sGroup, out sName, out sType, out sExpr, out sComment, out iNum, out iScope, out iDigit);
						// If it is not a valid assembly line then copy it to the expression
						if (string.IsNullOrEmpty(sType) && string.IsNullOrEmpty(sExpr))
						{
							sType = p_dr["Type"].ToString();
							sExpr = p_dr["Expression"].ToString();
						}
					}
				}

				int iParent = (int)p_dr["GroupID"];
				
				if (gdbSyms.m_bListView)
				{
					iParent = -1;
					// Group paths of one character are ignored in both views.
					if (sGroup.Length > 1)
					{
						// If in the list view, simply add the group to the manager and set the ID, do not place 
						// it in the group tree.
						// Added the AddNew flag to to fix the addition of new groups.
						iParent = m_Symbols.AddGroupI(sGroup, "", Filter.Block, false, 
							false, false, true);
					}

					if ((int)p_tr["GroupID"] != iParent)
					{
						p_tr["GroupID"] = iParent;
					}
					if (p_tr["Name"].ToString() != sName)
					{
						p_tr["Name"] = sName;
					}
				}
				else
				{
					if (sGroup.Length > 1)
					{
						// If not in the ListView then just create the groups
                        
						DataRow drp = CreateGroup(iParent, sGroup);
						iParent = (int)drp["ID"];
						
						m_iOpenGroup.Add(iParent);
						// m_iOpenGroup ends up ordered from the root down to the new group.
						while (drp != null && (int)drp["GroupID"] != -1)
						{
							m_iOpenGroup.Insert(0, (int)drp["GroupID"]);
							drp = m_Symbols.GroupTable.FindByID((int)drp["GroupID"]);
						}
						if(sName.Length == 0)
						{
							m_sSelectedSymbol = (string)drp["FullName"];
							// Returning here still runs the finally block, so tree updates are
							// switched back on.
							return false;
						}
					}
					if ((int)p_tr["GroupID"] != iParent) p_tr["GroupID"] = iParent;
					// now check to see if this is a symbol list
					int index = sName.IndexOf('[');
					// "Name[...]" is a symbol list, and '[' must be at index 3 or later. With
					// empty brackets and size 4, copies get offsets 1, 2 and 3. "Name[2,5]" gives
					// 2 and 5; duplicates are dropped and a non-number clears the list.
					if (index > 2)
					{
						string str = string.Empty;
						int index1 = sName.IndexOf(']');
						if (index1 > index && index > 2)
						{
							str = sName.Substring(index + 1, index1 - index - 1);
						}
						else
						{
							m_DB.SendErrorMessage(6042, sName, (int)p_tr["ID"]);
						}
						// A missing ']' reports 6042, but the name is still cut at '['.
						sName = sName.Remove(index);
						string i1;
						string lstr = GetSizeDef(sExpr, out i1);
						int ival;
						if (int.TryParse(lstr, out ival))
						{
							if (str.Length == 0)
							{
								for (int i = 1; i < ival; i++) ReCreateSym.Add(i);
							}
							else
							{
								string[] sn = str.Split(',');
								for (int i = 0; i < sn.Length; i++)
								{
									if (int.TryParse(sn[i], out index))
									{
										if (!ReCreateSym.Contains(index)) ReCreateSym.Add(index);
									}
									else
									{
										m_DB.SendErrorMessage(6042, sName, (int)p_tr["ID"]);
										ReCreateSym.Clear();
										break;
									}
								}
							}
						}
						else
						{
							m_DB.SendErrorMessage(6043, string.Format("{0} : {1}", sName, sExpr), (int)p_tr["ID"]);
						}
					}
					if (p_tr["Name"].ToString() != sName)
					{
						p_tr["Name"] = sName;
					}
				}
				// Fix the symbol name to the actual symbol to be displayed in the table
				string sGlobal = sName;
				if (iParent != -1)
				{
					DataRow drG = m_Symbols.GroupTable.FindByID(iParent);
					if (drG != null)
						sGlobal = string.Format("{0}.{1}", drG["FullName"], sName);
				}
				m_sSelectedSymbol = sGlobal;
				
				// Internal symbols overide the hardware types 
				if (p_dr["ScopeID"] != DBNull.Value && p_dr["ScopeID"].ToString().Length > 0)
				{
					if ((int)p_tr["ScopeID"] != (int)p_dr["ScopeID"])
					{
						p_tr["ScopeID"] = p_dr["ScopeID"];
					}
				}
				else
				{
					// scope will depend on the BlockID in the Filter Node, the filter block must be set FIRST
					if (Filter.Block == -1)
					{
						if (m_DB.AddToGlobal)
							p_tr["ScopeID"] = (int)Symbols.Scopes.Public;
						else
							p_tr["ScopeID"] = (int)Symbols.Scopes.Local;

					}
					else if (Filter.Block == 0)
					{
						p_tr["ScopeID"] = (int)Symbols.Scopes.Public;
					}
					else
					{
						p_tr["ScopeID"] = 0;
					}
					// check symbol does not exist at some other level
					if (sGlobal.Length > 0 && m_DB.GlobalSelect(
						string.Format("FullName LIKE '{0}'", sGlobal), "").Length > 0)
						p_tr["ScopeID"] = (int)Symbols.Scopes.External;
				}
				// Hardware identifiers, if this is the internal registers or has been coded 
				// needs to keep the base type
				if (bNumSym)
				{
					// need to make the changes to other symbols during the import
					int i = (int)p_tr["ID"];

					// if a new symbol allow type to change
					if ((int)p_dr["New"] == 1) i = 0;
					if (!SymbolIsReadOnly(i, p_tr["Type"].ToString(), "Type") && p_tr["Type"].ToString() != sType)
					{
						p_tr["Type"] = sType;
					}
					// if the symbol has got an int type or has  a local scope do not change 
					// and it is not the start or end of block when importing
					if ( !SymbolIsReadOnly(i, p_tr["Type"].ToString(), "Expression") &&
							p_tr["Expression"].ToString() != sExpr)
					{
						string sAddress;
						if (Utils.FormatAddressValue(sExpr, out sAddress))
						{
							if (TypeHasContent(sType))
							{
								sInit = GetContentDef(ref sAddress);
							}
                            p_tr["Expression"] = sAddress;
                        }
						else
							p_tr["Expression"] = sExpr;
					}
					// An empty parsed comment never clears the existing one.
					if (!SymbolIsReadOnly(i, p_tr["Type"].ToString(), "Comment") &&
						p_tr["Comment"].ToString() != sComment && sComment.Length > 0)
					{
						p_tr["Comment"] = sComment;
					}
			
					// check the scope
					if (!SymbolIsReadOnly(i, p_tr["Type"].ToString(), "ScopeID") &&
						iScope != -1 && (int)p_tr["ScopeID"] != iScope)
					{
						p_tr["ScopeID"] = iScope;
					}
				}
				else // not a number so just copy the new settings 
				{
                    // check for valid data type
                    if (p_tr["Type"].ToString() != p_dr["Type"].ToString() &&
                        (int)m_Symbols.GetDataType(p_dr["Type"].ToString()) != -1)
                    {
                        p_tr["Type"] = p_dr["Type"];
                    }
					if (p_tr["Expression"].ToString() != p_dr["Expression"].ToString())
					{
						string sAddress;
						if (Utils.FormatAddressValue(p_dr["Expression"].ToString(), out sAddress))
							p_tr["Expression"] = sAddress;
						else
							p_tr["Expression"] = p_dr["Expression"].ToString();
								
						if (m_DB.AddressMode)
						{
							int i;// can use a dummy for size because already set
							string ss1, ss2;
							if (Symbols.GetAddressSizeValue(p_dr["Expression"].ToString(), out i, out ss1, out ss2, out sInit))
								p_tr["LastAddress"] = i;
							else
								p_tr["LastAddress"] = m_DB.GetDynamicRangeStart(p_dr["Type"].ToString());
						}
					}
					if (p_tr["Comment"].ToString() != p_dr["Comment"].ToString())
					{
						p_tr["Comment"] = p_dr["Comment"];
					}
				}
			
				if (p_tr["Tags"].ToString() != p_dr["Tags"].ToString().Trim())
				{
					p_tr["Tags"] = p_dr["Tags"].ToString().Trim();
				}
				m_Symbols.DisableUndo = true;
				if ((int)p_tr["SortID"] != (int)p_dr["SortID"])
					p_tr["SortID"] = (int)p_dr["SortID"];
				// SortID is never left at 0.
				if ((int)p_tr["SortID"] == 0)
					p_tr["SortID"] = 1;
				m_Symbols.DisableUndo = false;
				// Check if the initial value has to be added now.
				if (!string.IsNullOrEmpty(sInit) && TypeHasContent(sType))
					AddTextDBInitValue(sType, sInit, p_tr);

				if (ReCreateSym.Count > 0)
				{
					m_DB.IgnoreMessage = true;
					// change all the SortIndex here of the table to allow space
					// move this by 
					m_Symbols.OffsetSortIndex((int)p_tr["SortIndex"], ReCreateSym.Count + 1, (int)p_tr["GroupID"]);
					OffsetSortID( (int)p_tr["SortID"], ReCreateSym.Count + 1, (int)p_tr["GroupID"]);
					m_DB.IgnoreMessage = false;
					m_bDisableUpdate = true;
					for (int j = 0; j < ReCreateSym.Count; j++)
					{
						// use reference in the import for both these case
						AddSymbolFrom(p_tr, j + 1, ReCreateSym[j], iParent, (int)p_dr["BlockID"], true, false, iDigit, true);
					}
					m_bDisableUpdate = false;
					// Moves the next-line cursor past the added rows.
					m_iGotoNextLine += ReCreateSym.Count;
				}
				if (bNumSym && iNum > 0)
				{
					// need to create 
					m_DB.IgnoreMessage = true;
					// change all the SortIndex here of the table to allow space
					// move this by 
					m_Symbols.OffsetSortIndex((int)p_tr["SortIndex"], iNum + 1, (int)p_tr["GroupID"]);
					OffsetSortID((int)p_tr["SortID"], iNum + 1, (int)p_tr["GroupID"]);
					m_DB.IgnoreMessage = false;
					m_bDisableUpdate = true;
					for (int j = 0; j < iNum; j++)
					{
						// A range such as "Sym5..12" with p_iNum 7 adds copies at offsets 1 to 7
						// as shifted values, not references.
						AddSymbolFrom(p_tr, j + 1, j + 1, iParent, (int)p_dr["BlockID"], false, false, iDigit, true);
					}
					m_bDisableUpdate = false;
					m_iGotoNextLine += iNum;
				}
			}
			catch 
			{
				m_DB.SendToStatusBar("GRIDERROR", true);
				bRetVal = false;
			}
			finally
			{
				SetUpdateTree(true);
			}
			return bRetVal;
		}

		#region Initial values

		/// <summary>
		/// Stores the initial value of a DB or TEXT symbol. The size part must be empty, an integer
		/// or a valid symbol name. Returns false after sending an error message.
		/// </summary>
		private bool AddTextDBInitValue(string sType, string sDef, DataRow dr)
		{
			string sInit;
			string sSize = GetSizeDef(sDef, out sInit);
			int ival = -1;
			if (!string.IsNullOrEmpty(sSize) && !int.TryParse(sSize, out ival)
				&& Sasm52.PcdIsSymbolValid(sSize, true) != 0)
			{
				m_DB.SendErrorMessage(6014, sDef, (int)dr["ID"]);
				return false;
			}
			
			if (sType == "DB" || sType == "DB RAM")
			{
				// if DB the item must have tehse items
				int sid = (int)dr["ID"];
				if (!string.IsNullOrEmpty(sSize))
				{
					// A DB size must be 0 to 16383. A symbol-name size leaves ival at -1 and is
					// rejected here.
					if (ival < 0 || ival > 16383)
					{
						m_DB.SendErrorMessage(6014, sDef, (int)dr["ID"]);
						return false;
					}
				}
				// put items in the db table
				if (sInit.Contains(","))
				{
					string[] db = sInit.Split(',');
					if (string.IsNullOrEmpty(sSize)) 
						sSize = db.Length.ToString();
					// check here that if there is a string present it is correct format
					for (int i = 0; i < db.Length; i++)
					{
						string s = db[i].Trim();
						if (!ElveRo.PG5.SymbolDB.Symbols.EvaluateDBItem(s))
						{
							m_DB.SendErrorMessage(6041, sDef, (int)dr["ID"]);
							return false;
						}
					}
					// create the DB data
					for (int i = 0; i < db.Length; i++)
					{
						string str = db[i].Trim();
						m_DB.AddDBElement(sid, "", i, "", (str.Length > 0) ? str : "0", "");
					}
				}
				dr["Size"] = sSize;
			}
			else if (sType == "TEXT" || sType == "TEXT RAM")
			{ 
				// A TEXT size defaults to "0", and the initial text is stored as given.
				dr["Size"] = (sSize.Length > 0) ? sSize : "0";
				dr["InitValue"] = sInit;
			}
			return true;
		}

		private string GetSizeDef(string sDef, out string sInit)
		{
			int iVal;
			string sSize;
			string sScope;
			Symbols.GetAddressSizeValue(sDef, out iVal, out sSize, out sInit, out sScope);
			return sSize;
		}

		/// <summary>
		/// Splits "expr := init" at the first ":=", leaving the address in sExpr and returning the
		/// rest. Spaces next to ":=" stay on both parts. Returns null when there is no ":=".
		/// </summary>
		private string GetContentDef(ref string sExpr)
		{
			string retVal = null;
			int iS = sExpr.IndexOf(":=");
			if (iS > - 1)
			{
				retVal = sExpr.Substring(iS + 2);
				sExpr = sExpr.Remove(iS);
			}
			return retVal;
		}

		/// <summary>
		/// Exact, case-sensitive match on the four content types.
		/// </summary>
		bool TypeHasContent(string sType)
		{
			if (sType == "DB" || sType == "DB RAM" || sType == "TEXT" || sType == "TEXT RAM")
				return true;
			else 
				return false;
		}
		#endregion
	}
}
